/*
 * Level-up reward panel. Open fills in the reward labels, plays the intro tweens and effects, and
 * places a 3D slime in front of the slime camera. The player may watch a reward ad first: ViewAds
 * checks that the ad is ready, RewardLoadComplete shows it, and AdRewardPlayEnd sets IsViewAds.
 * ConformClick then pays coins equal to level times 500, plus gold that the ad doubles. It refills
 * hearts and energy, clears the visuals and calls the callback that Open received.
 */
using UnityEngine;
using System;

public class UI028_LevelUpPanel : MonoBehaviour {

    #region Field
    public static UI028_LevelUpPanel Inst;
    UILabel CoinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;
    UILabel HpLabel;
    UILabel EnergyLabel;
    UILabel APLabel;
    UILabel AbilityPoingLabel;
    UILabel WatchContentLabel;
    UILabel OKBtnLabel;
    bool IsViewAds;
    TweenAlpha StartTa;
    TweenScale BoardTs;
    /// <summary>
    /// Base gold for a level-up; a watched ad doubles it to 20 when it is paid in ConformClick.
    /// </summary>
    int LevelUpGetGold = 10;
    public OnLevelUpEndToDo LevelUpEndDel;
    public delegate void OnLevelUpEndToDo();
    FXMotion fx;
    FXMotion fx1;
    GameObject Slime;
    #endregion
    #region Event

    void Awake()
    {
        Inst = this;
        TitleLabel = transform.Find("ClearVew/front/Board/TitleLabel").GetComponent<UILabel>();
        CoinLabel = transform.Find("ClearVew/front/Board/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("ClearVew/front/Board/GoldLabel").GetComponent<UILabel>();
        HpLabel = transform.Find("ClearVew/front/Board/HpLabel").GetComponent<UILabel>();
        EnergyLabel = transform.Find("ClearVew/front/Board/EnergyLabel").GetComponent<UILabel>();
        APLabel = transform.Find("ClearVew/front/Board/APLabel").GetComponent<UILabel>();
        AbilityPoingLabel = transform.Find("ClearVew/front/Board/ABPLabel").GetComponent<UILabel>();
        WatchContentLabel = transform.Find("ClearVew/front/Board/WatchLabel").GetComponent<UILabel>();
        OKBtnLabel = transform.Find("ClearVew/front/BtnObj/Label").GetComponent<UILabel>();

        StartTa = transform.Find("ClearVew").GetComponent<TweenAlpha>();
        BoardTs = transform.Find("ClearVew/front/Board").GetComponent<TweenScale>();
        gameObject.SetActive(false);
    }

    public void Open(OnLevelUpEndToDo del)
    {
        // The callback is stored and run at the end of ConformClick, so whatever the caller does
        // next waits until the player confirms.
        LevelUpEndDel = del;
        TitleLabel.text = DataTableManager.GetTableString(50068);
        // The coin amount shown here must match what ConformClick pays, since both use Level*500;
        // at level 12 this is 6000.
        CoinLabel.text = (GameMain.saveData.Level * 500).ToString();
        GoldLabel.text = LevelUpGetGold.ToString();
        HpLabel.text = DataTableManager.GetTableString(50217);
        EnergyLabel.text = DataTableManager.GetTableString(50217);
        WatchContentLabel.text = DataTableManager.GetTableString(50211);

        // The extra labels appear only at multiples of 30 and 5. Level 30 shows both, and level 25
        // shows only the ability-point line.
        if (GameMain.saveData.Level % 30 == 0)
            APLabel.text = DataTableManager.GetTableString(50256);
        else
            APLabel.text = string.Empty;
        if (GameMain.saveData.Level % 5 == 0)
            AbilityPoingLabel.text = DataTableManager.GetTableString(50255);
        else
            AbilityPoingLabel.text = string.Empty;

        OKBtnLabel.text = DataTableManager.GetTableString(50063);

        StartTa.ResetToBeginning();
        StartTa.PlayForward();
        StartTa.enabled = true;

        BoardTs.ResetToBeginning();
        BoardTs.PlayForward();
        BoardTs.enabled = true;

        gameObject.SetActive(true);

        // Reset on every Open so an ad watched at an earlier level does not double this reward.
        IsViewAds = false;

        fx = ParticlePool.Inst.LoadParticle(9813);
        if (fx != null)
            fx.gameObject.SetActive(true);

        fx1 = ParticlePool.Inst.LoadParticle(9816);
        if (fx1 != null)
            fx1.gameObject.SetActive(true);

        // 產生 3D 史萊姆
        Slime = UI012_EatMain.Inst.GetSlimeForData() ;
       
        GameMain.Inst._UI3DSlimeEatCamera.SetActive(true);
        Camera _UICamera = GameMain.Inst._UI3DSlimeEatCamera.GetComponent<Camera>();

        Slime.transform.position = new Vector3(0, 0.102f, 0);
        Slime.transform.localRotation = Quaternion.Euler(10, 180, 0);
        Slime.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // The slime root and all of its children, inactive ones included, are put on the same
        // layer.
        foreach (Transform t in Slime.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = 13;
        }
        Slime.layer = 13;

        SoundManager.Inst.PlayAudio("Sound/Audio/Slime_LEVELUP");
    }

    public void ConformClick()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.saveData.Coin += GameMain.saveData.Level* 500;
        int lGoldCount = LevelUpGetGold;
        if (IsViewAds)
            lGoldCount = LevelUpGetGold*2;
        GameMain.saveData.Gold += lGoldCount;

        // The refill sets energy to its cap and resets the recovery bookkeeping to now, so the
        // recovery timer starts fresh.
        GameMain.saveData.Hp = GameMain.SLIME_HP_LIMIT;
        GameMain.saveData.Energy = GameMain.saveData.EnergyLimitValue;
        GameMain.saveData.EnergyLessPointTime = 0;//清空計時 讓Value自行歸0
        long Now = DateTime.Now.Ticks;
        GameMain.saveData.EnergyRecoverFullTime = Now;
        GameMain.saveData.EnergyOffLineTime = Now;
        GameMain.Inst.RecoverTime = TimeSpan.Zero;
        // These clean up everything Open created or turned on, before the panel hides and the
        // callback runs.
        if (Slime != null)
            Destroy(Slime);
        if (fx != null)
            fx.gameObject.SetActive(false);
        if (fx1 != null)
            fx1.gameObject.SetActive(false);
        GameMain.Inst._UI3DSlimeEatCamera.SetActive(false);
        
        gameObject.SetActive(false);
        if (LevelUpEndDel != null)
            LevelUpEndDel();
    }

    public void ViewAds()
    {
        // The guard stops a second ad once the reward is already doubled.
        if (IsViewAds)
            return;
        print("開始確認影片可否撥放");
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.ShowLoading(true);
        // The two callbacks split the flow: RewardLoadComplete plays the ad, while RewardLoadFault
        // clears the loading state and shows an error.
        ADManager.Inst.CheckRewardIsReady(new ADManager.OnAdRewardLoadComplete(RewardLoadComplete), new ADManager.OnAdRewardLoadFault(RewardLoadFault));
    }

    void RewardLoadComplete()
    {
        print("回傳影片下載 - 成功");
        UI000_Common.Inst.ShowLoading(false);
        ADManager.Inst.ShowRewardAD(new ADManager.OnAdRewardFinishCallBack(AdRewardPlayEnd));
    }

    void RewardLoadFault()
    {
        print("回傳影片下載 - 失敗");
        UI000_Common.Inst.ShowLoading(false);
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50288), null);
    }

    void AdRewardPlayEnd()
    {
        UI000_Common.Inst.ShowLoading(false);
        IsViewAds = true;
        // Only the label changes here; ConformClick reads IsViewAds to pay the doubled gold.
        GoldLabel.text = (LevelUpGetGold*2).ToString();
    
    }
    #endregion
}
