using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tutorial overlay. GameMain builds it only while a tutorial step is still unfinished (see
/// GameMain.CheckNewLessionIdEnd), so Inst stays null once every step is done; callers check it
/// first. While it is shown, taps on the map, the battle and the eat screen are ignored.
/// </summary>
public class UI030_NewLession : MonoBehaviour
{
    #region Field
    public static UI030_NewLession Inst;

    /// <summary>
    /// ID of the lesson step last opened, e.g. "1_3". It stays after the panel closes, so the
    /// battle can move the tutorial on from the step the player is doing.
    /// </summary>
    public string CurrentLession;

    UILabel TextLabel;
    UILabel CloseLabel;

    /// <summary>String ID of each step's text.</summary>
    static readonly Dictionary<string, uint> LessionTextIDs = new Dictionary<string, uint>()
    {
        { "1_1", 50330 }, { "1_2", 50331 }, { "1_3", 50332 }, { "1_4", 50333 }, { "1_4_1", 50334 },
        { "1_5", 50335 }, { "2_1", 50336 }, { "3", 50337 }, { "4", 50338 }, { "5_1", 50339 },
        { "7", 50340 }, { "7_1", 50341 }, { "7_2", 50342 }, { "7_3", 50343 }, { "8", 50344 },
        { "9", 50345 },
    };
    #endregion

    #region Event
    void Awake()
    {
        Inst = this;
        TextLabel = transform.Find("Board/TextLabel").GetComponent<UILabel>();
        CloseLabel = transform.Find("Board/CloseBtn/Label").GetComponent<UILabel>();
        // Hidden until a lesson is opened; Inst is already set, so other screens can reach it
        // while inactive.
        gameObject.SetActive(false);
    }
    #endregion

    #region UI Functions
    /// <summary>
    /// Shows the lesson step with this ID ("1_1" … "9", the same names as the save's
    /// NewTeachIsOvered_ flags).
    /// </summary>
    public void Open(string Lession)
    {
        CurrentLession = Lession;

        uint textID;
        TextLabel.text = LessionTextIDs.TryGetValue(Lession, out textID) ? DataTableManager.GetTableString(textID) : string.Empty;
        CloseLabel.text = DataTableManager.GetTableString(50063);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// The close button. Closing a lesson's last step marks the lesson done; lesson 1 goes on from
    /// 1_4 to 1_4_1, and its other steps are opened by the camp and the battle.
    /// </summary>
    public void Close()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        gameObject.SetActive(false);

        switch (CurrentLession)
        {
            case "1_4":
                Open("1_4_1");
                break;
            case "1_5":
                GameMain.saveData.NewTeachIsOvered_1 = true;
                break;
            case "2_1":
                GameMain.saveData.NewTeachIsOvered_2 = true;
                break;
            case "3":
                GameMain.saveData.NewTeachIsOvered_3 = true;
                break;
            case "4":
                GameMain.saveData.NewTeachIsOvered_4 = true;
                break;
            case "5_1":
                GameMain.saveData.NewTeachIsOvered_5_1 = true;
                break;
            case "7":
                GameMain.saveData.NewTeachIsOvered_7 = true;
                break;
            case "7_1":
                GameMain.saveData.NewTeachIsOvered_7_1 = true;
                break;
            case "7_2":
                GameMain.saveData.NewTeachIsOvered_7_2 = true;
                break;
            case "7_3":
                GameMain.saveData.NewTeachIsOvered_7_3 = true;
                break;
            case "8":
                GameMain.saveData.NewTeachIsOvered_8 = true;
                break;
            case "9":
                GameMain.saveData.NewTeachIsOvered_9 = true;
                break;
        }
    }
    #endregion
}
