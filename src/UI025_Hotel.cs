using UnityEngine;

/// <summary>
/// The hotel on the camp map (tile class 21): a night's rest refills the hearts for coins.
/// </summary>
public class UI025_Hotel : MonoBehaviour
{
    #region Field
    public static UI025_Hotel Inst;

    /// <summary>Coins a night's rest costs.</summary>
    public const int HOTEL_PRICE = 500;

    UILabel TitleLabel;
    UILabel DesLabel;
    UILabel HeartLabel;
    UILabel CoinLabel;
    #endregion

    #region Event
    void Awake()
    {
        Inst = this;
        TitleLabel = transform.Find("Board/TitleLabel").GetComponent<UILabel>();
        DesLabel = transform.Find("Board/DesLabel").GetComponent<UILabel>();
        HeartLabel = transform.Find("Board/HeartLabel").GetComponent<UILabel>();
        CoinLabel = transform.Find("Board/CoinLabel").GetComponent<UILabel>();
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opened straight from LocalCampStage when the hotel tile is tapped.
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
        TitleLabel.text = DataTableManager.GetTableString(51240);
        DesLabel.text = DataTableManager.GetTableString(51241).Replace("{#n}", HOTEL_PRICE.ToString());
        transform.Find("Board/RestBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(51242);
        transform.Find("Board/BackBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50027);
        ReviewUI();
    }

    void ReviewUI()
    {
        HeartLabel.text = GameMain.saveData.Hp + " / " + GameMain.SLIME_HP_LIMIT;
        CoinLabel.text = GameMain.saveData.Coin.ToString();
    }

    /// <summary>
    /// The rest button: pays HOTEL_PRICE coins and refills the hearts; refused when short of coins.
    /// </summary>
    public void RestClick()
    {
        if (GameMain.saveData.Coin < HOTEL_PRICE)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(51202));
            return;
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click06");
        GameMain.saveData.Coin -= HOTEL_PRICE;
        GameMain.saveData.Hp = GameMain.SLIME_HP_LIMIT;
        ReviewUI();
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(51243));
        if (UI014_LocalCamp.Inst != null && UI014_LocalCamp.Inst.gameObject.activeSelf)
            UI014_LocalCamp.Inst.ReviewUI();
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        gameObject.SetActive(false);
    }
    #endregion
}
