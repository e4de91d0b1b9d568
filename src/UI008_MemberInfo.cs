using UnityEngine;

/// <summary>
/// Short info card for a monster, shown while its cell is held down in the team edit list.
/// </summary>
public class UI008_MemberInfo : MonoBehaviour
{
    public static UI008_MemberInfo Inst;

    #region UI宣告
    UISprite PicSprite;
    UISprite AttriSprite;
    UILabel NameLabel;
    UILabel LvLabel;
    UILabel HpLabel;
    UILabel AtkLabel;
    UILabel CostLabel;
    UILabel SkillLabel;
    #endregion

    void Awake()
    {
        Inst = this;

        PicSprite = transform.Find("Board/Pic").GetComponent<UISprite>();
        AttriSprite = transform.Find("Board/Attri").GetComponent<UISprite>();
        NameLabel = transform.Find("Board/NameLabel").GetComponent<UILabel>();
        LvLabel = transform.Find("Board/LvLabel").GetComponent<UILabel>();
        HpLabel = transform.Find("Board/HpLabel").GetComponent<UILabel>();
        AtkLabel = transform.Find("Board/AtkLabel").GetComponent<UILabel>();
        CostLabel = transform.Find("Board/CostLabel").GetComponent<UILabel>();
        SkillLabel = transform.Find("Board/SkillLabel").GetComponent<UILabel>();

        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the card for the pressed monster (UI007_TeamEdit's item press).
    /// </summary>
    public void Open(PlayerBaseUnit Pb)
    {
        if (Pb == null)
            return;

        PicSprite.spriteName = Pb.CharacIconStr();
        AttriSprite.spriteName = Pb.MData.GetAttributeIcon();
        NameLabel.text = DataTableManager.GetTableString(Pb.MData.NameID);
        LvLabel.text = DataTableManager.GetTableString(50021) + " " + Pb.Lv;
        HpLabel.text = DataTableManager.GetTableString(50022) + " " + Pb.GetHp();
        AtkLabel.text = DataTableManager.GetTableString(50023) + " " + Pb.GetAtk();
        CostLabel.text = DataTableManager.GetTableString(50020) + " " + Pb.MData.Cost;
        SkillLabel.text = Pb.DetialSkillTitle();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// 關閉按鈕
    /// </summary>
    public void Close()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        gameObject.SetActive(false);
    }
}
