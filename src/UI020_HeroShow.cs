using UnityEngine;

/// <summary>
/// The hero screen: the player's monster collection, opened from the town and the camp. It shows
/// the monster list (MonItemManager); choosing a monster opens its details, whose Back returns
/// here through MonDetailFrom.UI020_HeroShow.
/// </summary>
public class UI020_HeroShow : MonoBehaviour
{
    public static UI020_HeroShow Inst;

    #region UI宣告
    UILabel CoinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;
    UILabel AmountLabel;
    UILabel BackBtnLabel;
    #endregion

    void Awake()
    {
        Inst = this;

        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        AmountLabel = transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("BackObj/Label").GetComponent<UILabel>();

        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by GameMain.ShowUI right after the screen is activated.
    /// </summary>
    public void Open()
    {
        // The detail page comes back here.
        GameMain.Inst.MonDetailFromState = MonDetailFrom.UI020_HeroShow;

        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50029);
        AmountLabel.text = GameMain.Inst.PlayerPack.Count + " / " + MonItemManager.PACKSIZE;
        BackBtnLabel.text = DataTableManager.GetTableString(50027);

        MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, false);
        MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, null);
    }

    #region 列表事件
    /// <summary>
    /// A monster chosen in the list opens its details.
    /// </summary>
    void ItemClick(PlayerBaseUnit Pb)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        UI000_Common.Inst.CloseMonPanel();
        gameObject.SetActive(false);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        UI009_MemberDetials.Inst.Open(Pb, true);
    }

    void ItemPress(PlayerBaseUnit Pb)
    {
        UI008_MemberInfo.Inst.Open(Pb);
    }
    #endregion

    #region UI按紐
    /// <summary>
    /// 返回目前主要頁面
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        UI000_Common.Inst.CloseMonPanel();
        if (GameMain.Inst.gameState == GameState.Main)
        {
            GameMain.Inst.ShowUI(UIMember.UI002_Main);
        }
        else
        {
            GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
        }
    }
    #endregion
}
