using UnityEngine;

/// <summary>
/// Game-end page, shown by UI006_LocalMap once the ending sequence has played.
/// </summary>
public class UI031_GameEndPage : MonoBehaviour
{
    public static UI031_GameEndPage Inst;

    void Awake()
    {
        Inst = this;
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by GameMain.ShowUI right after the screen is activated.
    /// </summary>
    public void Open()
    {
        transform.Find("TitleLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(51030);
        transform.Find("ContentLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(51031);
        transform.Find("BackBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50027);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
    }

    /// <summary>
    /// Back to the hub, where every world is open now.
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        SoundManager.Inst.PlayMusic("Sound/Music/Main");
        GameMain.Inst.ShowUI(UIMember.UI002_Main);
    }
}
