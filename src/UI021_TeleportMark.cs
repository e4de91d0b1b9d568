using UnityEngine;

/// <summary>
/// Screen that saves the slime's current camp tile as a travel mark.
/// </summary>
public class UI021_TeleportMark : MonoBehaviour
{
    public static UI021_TeleportMark Inst;

    UILabel TitleLabel;
    UILabel StageLabel;
    UIInput DescriptInput;

    void Awake()
    {
        Inst = this;
        TitleLabel = transform.Find("Board/TitleLabel").GetComponent<UILabel>();
        StageLabel = transform.Find("Board/StageLabel").GetComponent<UILabel>();
        DescriptInput = transform.Find("Board/Input").GetComponent<UIInput>();
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opened straight from UI014_LocalCamp when a mark can still be added.
    /// </summary>
    public void Open()
    {
        StageData sData = DataTableManager.GetStageData(GameMain.Inst.LocalAreaID);
        TitleLabel.text = DataTableManager.GetTableString(51020);
        StageLabel.text = DataTableManager.GetTableString(sData.AreaNameID);
        transform.Find("Board/OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50063);
        transform.Find("Board/CancelBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50027);

        //預設的說明: 區域名稱
        DescriptInput.value = StageLabel.text;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Saves the slime's tile with the typed description; the three mark lists grow together.
    /// </summary>
    public void SaveMark()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click06");
        GameMain.saveData.MapMarkSrageID.Add((ushort)GameMain.Inst.LocalAreaID);
        GameMain.saveData.MapMarkTileID.Add(LocalCampStage.Inst.SlimeCharacter.Cell.CData.ID);
        GameMain.saveData.MapMarkDescript.Add(DescriptInput.value);
        gameObject.SetActive(false);
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(51021), null);
    }

    public void Close()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        gameObject.SetActive(false);
    }
}
