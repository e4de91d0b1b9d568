using UnityEngine;

/// <summary>
/// Talent screen: spends talent points on the player's talents. Opened from the eat screen and from
/// the talent tile on the camp map.
/// </summary>
public class UI017_Talent : MonoBehaviour
{
    #region Field
    public static UI017_Talent Inst;

    /// <summary>
    /// Where the screen was opened from, set just before GameMain.ShowUI: 1 = UI012_EatMain,
    /// 2 = the camp map (LocalCampStage).
    /// </summary>
    public int FromEatMainOrLocalMap;

    /// <summary>Number of talents (GameMain.saveData.TalentLevel, TalentData IDs 0 to 8).</summary>
    public const int TALENT_COUNT = 9;

    GameObject TalentInst;
    Transform TalentGrid;
    UILabel TitleLabel;
    UILabel PointLabel;
    UILabel BackLabel;
    #endregion

    #region Event
    void Awake()
    {
        Inst = this;
        TalentInst = transform.Find("Talent").gameObject;
        TalentGrid = transform.Find("Talents/Grid");
        TitleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
        PointLabel = transform.Find("PointLabel").GetComponent<UILabel>();
        BackLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by GameMain.ShowUI right after the screen is activated.
    /// </summary>
    public void Open()
    {
        // One card per talent, named after its index for the add buttons.
        if (TalentGrid.childCount == 0)
        {
            for (int i = 0; i < TALENT_COUNT; i++)
            {
                GameObject card = NGUITools.AddChild(TalentGrid.gameObject, TalentInst);
                card.name = i.ToString();
                card.SetActive(true);
            }
            TalentGrid.GetComponent<UIGrid>().repositionNow = true;
        }
        ReviewUI();
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
    }

    void ReviewUI()
    {
        TitleLabel.text = DataTableManager.GetTableString(51220);
        BackLabel.text = DataTableManager.GetTableString(50027);
        PointLabel.text = DataTableManager.GetTableString(51221) + GetTalentPointAmount();

        for (int i = 0; i < TALENT_COUNT; i++)
        {
            Transform card = TalentGrid.GetChild(i);
            byte level = GameMain.saveData.TalentLevel[i];
            card.Find("NameLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString((uint)(51222 + i));
            card.Find("LevelLabel").GetComponent<UILabel>().text = "Lv." + level + " / " + GameMain.TALENT_LEVEL_LIMIT;
            card.Find("ValueLabel").GetComponent<UILabel>().text = "+" + DataTableManager.GetTalentData((uint)i).GetTalentPercect(level);
            card.Find("AddBtn").gameObject.SetActive(level < GameMain.TALENT_LEVEL_LIMIT && GetTalentPointAmount() > 0);
        }
    }

    /// <summary>
    /// A talent's add button: spends one point to raise that talent a level, up to
    /// GameMain.TALENT_LEVEL_LIMIT.
    /// </summary>
    public void AddClick(int Index)
    {
        if (GetTalentPointAmount() <= 0 || GameMain.saveData.TalentLevel[Index] >= GameMain.TALENT_LEVEL_LIMIT)
            return;

        SoundManager.Inst.PlayAudio("Sound/Audio/Click06");
        GameMain.saveData.TalentLevel[Index]++;
        ReviewUI();
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, BackFinish);
    }

    void BackFinish()
    {
        if (FromEatMainOrLocalMap == 1)
            GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
        else
            GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }
    #endregion

    #region Points
    /// <summary>
    /// Talent points the player has not spent yet; UI012_EatMain shows them when above 0. One
    /// point is earned with each level past the first.
    /// </summary>
    public int GetTalentPointAmount()
    {
        int spent = 0;
        for (int i = 0; i < GameMain.saveData.TalentLevel.Count; i++)
            spent += GameMain.saveData.TalentLevel[i];

        return System.Math.Max(GameMain.saveData.Level - 1 - spent, 0);
    }
    #endregion
}
