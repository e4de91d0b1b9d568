using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List of the missions the player has taken, opened from the camp screen: one MissionSlot card
/// per mission in GameMain.saveData.MissionActionRecord, with its progress.
/// </summary>
public class UI015_MissionList : MonoBehaviour
{
    #region Field
    public static UI015_MissionList Inst;

    GameObject SlotInst;
    UIGrid MissionGrid;
    UILabel TitleLabel;
    UILabel EmptyLabel;
    #endregion

    #region Event
    void Awake()
    {
        Inst = this;
        SlotInst = transform.Find("Slot").gameObject;
        MissionGrid = transform.Find("Missions/Grid").GetComponent<UIGrid>();
        TitleLabel = transform.Find("Board/TitleLabel").GetComponent<UILabel>();
        EmptyLabel = transform.Find("Board/EmptyLabel").GetComponent<UILabel>();
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opened straight from UI014_LocalCamp.OpenMission, not through GameMain.ShowUI.
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
        TitleLabel.text = DataTableManager.GetTableString(51211);
        EmptyLabel.text = DataTableManager.GetTableString(51212);

        while (MissionGrid.transform.childCount > 0)
            DestroyImmediate(MissionGrid.transform.GetChild(0).gameObject);

        // Cards are named after the mission ID, so the confirm button finds its mission.
        for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
        {
            // A saved mission the table no longer holds gets no card.
            MissionData mData = DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);
            if (mData == null)
                continue;
            GameObject card = NGUITools.AddChild(MissionGrid.gameObject, SlotInst);
            card.name = GameMain.saveData.MissionActionRecord[i].ToString();
            card.SetActive(true);
            card.GetComponent<MissionSlot>().Init(mData);
        }
        EmptyLabel.gameObject.SetActive(GameMain.saveData.MissionActionRecord.Count == 0);
        MissionGrid.repositionNow = true;
    }

    /// <summary>
    /// A card's confirm button: a mission at its target moves to MissionCompleteRecord and leaves
    /// the list.
    /// </summary>
    public void ConfirmClick(MissionSlot Slot)
    {
        int index = GameMain.saveData.MissionActionRecord.IndexOf(Slot._mData.ID);
        if (index < 0 || !Slot.transform.Find("Confirm").gameObject.activeSelf)
            return;

        SoundManager.Inst.PlayAudio("Sound/Audio/Click06");
        GameMain.saveData.MissionActionRecord.RemoveAt(index);
        GameMain.saveData.MissionCourseRecord.RemoveAt(index);
        GameMain.saveData.MissionCompleteRecord.Add(Slot._mData.ID);
        Open();
        if (UI014_LocalCamp.Inst != null && UI014_LocalCamp.Inst.gameObject.activeSelf)
            UI014_LocalCamp.Inst.ReviewUI();
    }

    public void Close()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        gameObject.SetActive(false);
    }
    #endregion

    #region Progress
    /// <summary>
    /// Counts Amount toward every taken mission of that type (kill, collect, capture) asking for
    /// Request, up to its target.
    /// </summary>
    public static void AddMissionCourse(EnumMissionType Type, uint Request, int Amount)
    {
        for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
        {
            MissionData mData = DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);
            if (mData != null && mData.Type == (byte)Type && mData.Request == Request)
                GameMain.saveData.MissionCourseRecord[i] = (ushort)Mathf.Min(GameMain.saveData.MissionCourseRecord[i] + Amount, mData.Param);
        }
    }
    #endregion
}
