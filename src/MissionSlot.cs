/*
 * Fills one mission card from a MissionData row and the save data's mission progress. Awake caches
 * the card's child widgets once, and Init can then run many times on the same card. Each Init
 * clears every widget, sets the title, and lets the branch for the mission's Type choose the icon,
 * the progress text and whether the completion icon and confirm object show. Progress is read from
 * two parallel save lists: MissionActionRecord holds mission IDs, and MissionCourseRecord holds
 * each mission's counter at the same index.
 */
using UnityEngine;

public class MissionSlot : MonoBehaviour {

    UISprite _Pic;
    UILabel _Title;
    UILabel _Course;
    UISprite _CompleteIcon;
    GameObject _ConfirmObj;

    /// <summary>
    /// Set by Init and replaced on each call.
    /// </summary>
    public MissionData _mData; //卡片中的本篇任務資訊
    
    void Awake()
    {
        // Children are found by their exact names, so renaming a child in the prefab makes Find
        // return null and Awake throw before Init can run.
        _Pic  = transform.Find("icon").GetComponent<UISprite>();
        _Title  = transform.Find("MissionTitleLabel").GetComponent<UILabel>();
        _Course = transform.Find("MissionTargetLabel").GetComponent<UILabel>();
        _CompleteIcon = transform.Find("FinishIcion").GetComponent<UISprite>();   
        _ConfirmObj = transform.Find("Confirm").gameObject;
    }

    public void Init(MissionData mData)
    {
        // Cleared first so a type that matches none of the branches below, or a mission missing
        // from the record, leaves no icon, progress or completion from the card's previous use.
        _Pic.spriteName = "";
        _Course.text = "";
        _CompleteIcon.gameObject.SetActive(false);
        _ConfirmObj.gameObject.SetActive(false);
        _mData = mData;
        _Title.text = DataTableManager.GetTableString(mData.Name);

        // Story missions have no counter: the card shows as complete, with the confirm object
        // visible, as soon as Init runs.
        if (mData.Type == (byte)EnumMissionType.Story)
        {
            _Pic.spriteName = "icon_mission_story";
            _Course.text = DataTableManager.GetTableString(19000);
            _CompleteIcon.gameObject.SetActive(true);
            _ConfirmObj.gameObject.SetActive(true);
        }

        if (mData.Type == (byte)EnumMissionType.Kill)
        {
            _Pic.spriteName = "icon_mission_kill";
            // The index found here is also used to read MissionCourseRecord, so the two save lists
            // must stay the same length and in the same order.
            for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
            {
                if (GameMain.saveData.MissionActionRecord[i] == mData.ID)
                {
                    // Request is read as a monster ID here. The text is the monster's name, the
                    // counter and the target; for example, a counter of 3 with Param 5 shows "Name
                    // : 3 / 5".
                    _Course.text = DataTableManager.GetTableString(DataTableManager.GetMonsterData(mData.Request).NameID)  + " : " + GameMain.saveData.MissionCourseRecord[i].ToString() + " / " + mData.Param;

                    // Completion needs the counter to equal Param exactly.
                    if (GameMain.saveData.MissionCourseRecord[i] == mData.Param)
                    {
                        _CompleteIcon.gameObject.SetActive(true);
                        _ConfirmObj.gameObject.SetActive(true);
                    }
                    else
                    { 
                        _CompleteIcon.gameObject.SetActive(false);
                        _ConfirmObj.gameObject.SetActive(false);
                    }
                    break;
                }
            }
        }

        if (mData.Type == (byte)EnumMissionType.Collect)
        {
            _Pic.spriteName = "icon_mission_collect";
            for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
            {
                if (GameMain.saveData.MissionActionRecord[i] == mData.ID)
                {
                    // Same layout as Kill, but Request is an item ID, so the name comes from the
                    // item table.
                    _Course.text = DataTableManager.GetTableString(DataTableManager.GetItemData(mData.Request).NameID)  + " : " + GameMain.saveData.MissionCourseRecord[i].ToString() + " / " + mData.Param;

                    if (GameMain.saveData.MissionCourseRecord[i] == mData.Param)
                    {
                        _CompleteIcon.gameObject.SetActive(true);
                        _ConfirmObj.gameObject.SetActive(true);
                    }
                    else
                    { 
                        _CompleteIcon.gameObject.SetActive(false);
                        _ConfirmObj.gameObject.SetActive(false);
                    }
                    break;
                }
            }
        }

        if (mData.Type == (byte)EnumMissionType.Area)
        {
            _Pic.spriteName = "icon_mission_area";
            for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
            {
                if (GameMain.saveData.MissionActionRecord[i] == mData.ID)
                {
                    // For area missions Request is a stage ID. Only the stage's area name is used,
                    // and it is put in place of the {#a} placeholder of table string 19003.
                    StageData sData = DataTableManager.GetStageData(mData.Request);
                    string areaName = DataTableManager.GetTableString(sData.AreaNameID);

                    _Course.text = DataTableManager.GetTableString(19003).Replace("{#a}", areaName);

                    // The counter works as a flag here: 1 marks completion and any other value
                    // leaves the card incomplete. Param is not consulted.
                    if (GameMain.saveData.MissionCourseRecord[i] == 1)
                    {
                        _CompleteIcon.gameObject.SetActive(true);
                        _ConfirmObj.gameObject.SetActive(true);
                    }
                    else
                    { 
                        _CompleteIcon.gameObject.SetActive(false);
                        _ConfirmObj.gameObject.SetActive(false);
                    }
                    break;
                }
            }
        }

        // Capture
        if (mData.Type == (byte)EnumMissionType.Capture)
        {
            _Pic.spriteName = "icon_mission_capture";
            for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
            {
                if (GameMain.saveData.MissionActionRecord[i] == mData.ID)
                {
                    // The counter text is shown, and completion below checks it against Param.
                    string progress = DataTableManager.GetTableString(DataTableManager.GetMonsterData(mData.Request).NameID) + " : " + GameMain.saveData.MissionCourseRecord[i].ToString() + " / " + mData.Param;
                    // The whole "Name : counter / Param" piece replaces {#a} in table string
                    // 19004, so that table string decides where the counter appears.
                    _Course.text = DataTableManager.GetTableString(19004).Replace("{#a}", progress);

                    if (GameMain.saveData.MissionCourseRecord[i] == mData.Param)
                    {
                        _CompleteIcon.gameObject.SetActive(true);
                        _ConfirmObj.gameObject.SetActive(true);
                    }
                    else
                    { 
                        _CompleteIcon.gameObject.SetActive(false);
                        _ConfirmObj.gameObject.SetActive(false);
                    }
                    break;
                }
            }
        }

    }

    // Update is called once per frame
    void Update () {
	
	}
}
