using UnityEngine;

/// <summary>
/// Second step of teaching an innate skill: lists the skill books (GameMain.Inst.NaturePack) and
/// teaches the chosen one to the monster picked in UI023_AbilitySelectHero
/// (GameMain.Inst.NatureAbSelectMonBase).
/// </summary>
public class UI024_AbilitySelectToMon : MonoBehaviour
{
    #region Field
    public static UI024_AbilitySelectToMon Inst;

    GameObject SlotInst;
    Transform BookGrid;
    UILabel TitleLabel;
    UILabel MonLabel;
    UILabel EmptyLabel;
    #endregion

    #region Event
    void Awake()
    {
        Inst = this;
        SlotInst = transform.Find("Slot").gameObject;
        BookGrid = transform.Find("NaturePack/Grid");
        TitleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
        MonLabel = transform.Find("MonLabel").GetComponent<UILabel>();
        EmptyLabel = transform.Find("EmptyLabel").GetComponent<UILabel>();
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by GameMain.ShowUI right after the screen is activated.
    /// </summary>
    public void Open()
    {
        GameMain.Inst.NatureAbSelectAbBase = null;
        TitleLabel.text = DataTableManager.GetTableString(51270);
        EmptyLabel.text = DataTableManager.GetTableString(51271);
        transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50063);
        transform.Find("BackObj/BackLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50027);

        PlayerBaseUnit mon = GameMain.Inst.NatureAbSelectMonBase;
        SkillData skill = DataTableManager.GetSkillData(mon.Ability.NartualSkill);
        MonLabel.text = DataTableManager.GetTableString(mon.MData.NameID) + " : " + (skill != null ? DataTableManager.GetTableString(skill.NameID) : string.Empty);

        while (BookGrid.childCount > 0)
            DestroyImmediate(BookGrid.GetChild(0).gameObject);

        // NatureAbilitySlot.Init names each cell after the book's UID.
        foreach (NatureAbilityUnit book in GameMain.Inst.NaturePack.Values)
        {
            GameObject cell = NGUITools.AddChild(BookGrid.gameObject, SlotInst);
            cell.SetActive(true);
            cell.GetComponent<NatureAbilitySlot>().Init(book);
            cell.transform.Find("NameLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(book.SData.NameID);
        }
        EmptyLabel.gameObject.SetActive(GameMain.Inst.NaturePack.Count == 0);
        BookGrid.GetComponent<UIGrid>().repositionNow = true;
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
    }

    /// <summary>
    /// A book cell: chooses that book (GameMain.Inst.NatureAbSelectAbBase).
    /// </summary>
    public void BookClick(NatureAbilitySlot Slot)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        for (int i = 0; i < BookGrid.childCount; i++)
            BookGrid.GetChild(i).GetComponent<NatureAbilitySlot>().CloseHilight();
        Slot.SetHilight();
        GameMain.Inst.NatureAbSelectAbBase = Slot.nUnit;
    }

    /// <summary>
    /// Makes the chosen book the monster's natural skill and uses the book up.
    /// </summary>
    public void OKPress()
    {
        NatureAbilityUnit book = GameMain.Inst.NatureAbSelectAbBase;
        if (book == null)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50249));
            return;
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click06");
        GameMain.Inst.NatureAbSelectMonBase.Ability.NartualSkill = book.ID;
        NatureAbilityUnit.DeleteNatureSkill(book.Uid);
        Open();
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(51272).Replace("{#a}", DataTableManager.GetTableString(book.SData.NameID)));
    }

    /// <summary>
    /// Back to the town camp, as UI023_AbilitySelectHero.Back does; the choices are dropped.
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.NatureAbSelectMonBase = null;
        GameMain.Inst.NatureAbSelectAbBase = null;
        UI000_Common.Inst.ShowLoading(true);
        CorutineInstance.Inst.TimeWaitEvent(OpenLocalCamp, 0.5f);
    }

    void OpenLocalCamp()
    {
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }
    #endregion
}
