using UnityEngine;

/// <summary>
/// Tutorial overlay. GameMain builds it only while a tutorial step is still unfinished (see
/// GameMain.CheckNewLessionIdEnd), so Inst stays null once every step is done; callers check it
/// first. While it is shown, taps on the map, the battle and the eat screen are ignored.
/// </summary>
public class UI030_NewLession : MonoBehaviour
{
    public static UI030_NewLession Inst;

    /// <summary>
    /// ID of the lesson step on show, e.g. "1_3"; the battle compares it to move the tutorial on.
    /// </summary>
    public string CurrentLession;

    void Awake()
    {
        Inst = this;
        // Hidden until a lesson is opened; Inst is already set, so other screens can reach it
        // while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the lesson step with this ID ("1_1" … "9", the same names as the save's
    /// NewTeachIsOvered_ flags).
    /// </summary>
    public void Open(string Lession)
    {
    }
}
