using UnityEngine;

/// <summary>
/// Screen where the slime eats a caught monster, opened from UI012_EatMain: it lists the rescue
/// box (GameMain.CatchPack) in the monster list (MonItemManager), shows a chosen one's details
/// through UI009_MemberDetials, and hands the choice to UI012_EatMain.ToRetrive.
/// UI009_MemberDetials returns here when it was opened from it.
/// </summary>
public class UI018_EatCatchMon : MonoBehaviour
{
    public static UI018_EatCatchMon Inst;

    UILabel TitleLabel;
    UILabel AmountLabel;
    UILabel DetailBtnLabel;
    UILabel EatBtnLabel;
    UILabel BackBtnLabel;

    /// <summary>UID of the chosen monster, 0 for none; kept while the details are shown.</summary>
    uint SelectUID;

    void Awake()
    {
        Inst = this;
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        AmountLabel = transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();
        DetailBtnLabel = transform.Find("UnderObj/DetailBtn/Label").GetComponent<UILabel>();
        EatBtnLabel = transform.Find("UnderObj/EatBtn/Label").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by GameMain.ShowUI right after the screen is activated.
    /// </summary>
    public void Open()
    {
        TitleLabel.text = DataTableManager.GetTableString(51853);
        DetailBtnLabel.text = DataTableManager.GetTableString(51854);
        EatBtnLabel.text = DataTableManager.GetTableString(51852);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        AmountLabel.text = GameMain.Inst.CatchPack.Count + " / " + GameMain.PLAYER_CATCH_LIMIT;
        // A choice eaten or gone since is dropped.
        if (!GameMain.Inst.CatchPack.ContainsKey(SelectUID))
            SelectUID = 0;
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        MonItemManager.Inst.ShowItem(GameMain.Inst.CatchPack, GameMain.Inst.MonsterSortItem, false);
        MonItemManager.Inst.AddEventCallbacks(ItemClick, null, null);
        MonItemManager.Inst.SetHilight(SelectUID);
    }

    /// <summary>
    /// A monster chosen in the list is lit, the one before it no longer.
    /// </summary>
    void ItemClick(PlayerBaseUnit Pb)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        MonItemManager.Inst.SetHilightDisable(SelectUID);
        SelectUID = Pb.Ability.UID;
        MonItemManager.Inst.SetHilight(SelectUID);
    }

    /// <summary>
    /// Shows the chosen monster on the detail screen, whose Back returns here.
    /// </summary>
    public void DetailClick()
    {
        if (SelectUID == 0)
            return;
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.CloseMonPanel();
        gameObject.SetActive(false);
        GameMain.Inst.MonDetailFromState = MonDetailFrom.UI018_EatCatchMon;
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        UI009_MemberDetials.Inst.Open(GameMain.Inst.CatchPack[SelectUID], true);
    }

    /// <summary>
    /// The slime eats the chosen monster on the eat screen.
    /// </summary>
    public void EatClick()
    {
        if (SelectUID == 0)
            return;
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        PlayerBaseUnit unit = GameMain.Inst.CatchPack[SelectUID];
        SelectUID = 0;
        UI000_Common.Inst.CloseMonPanel();
        gameObject.SetActive(false);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        UI012_EatMain.Inst.ToRetrive(unit);
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.CloseMonPanel();
        GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
    }
}
