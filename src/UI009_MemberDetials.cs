/*
 * Shows the detail screen for one monster unit. Awake caches every label and sprite under fixed
 * child paths and hides the panel, and Open fills them from the unit's master data, its ability
 * state and the save data. AdvanceClick changes the held unit's tier and coin balance, then calls
 * Open again so the whole screen redraws from the changed unit. The 3D model is loaded once per
 * opening, revealed by OpenShow, turned by touch drags in Update, played through its attack clip
 * by Charac3DClick and destroyed by Back. Open and Back both branch on
 * GameMain.Inst.MonDetailFromState, which picks tutorial prompts on the way in and the screen to
 * return to on the way out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI009_MemberDetials : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other screens can reach this panel and call Open; it always refers to
    /// the most recently awakened instance.
    /// </summary>
    public static UI009_MemberDetials Inst;
    UILabel CoinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;
    UILabel PlayerLevel;
    UISprite PlayerExp;
    UILabel HeartLabel;
    UILabel HeartMaxLabel;
    UILabel MoveLabel;
    UILabel MoveMaxLabel;
    UILabel EnergyRcTimeLabel;
    UISprite AttributeIcon;
    UISprite OccupationIcon;
    UISprite MoveTypeIcon;
    UISprite AtkGraphes;
    UISprite MoveGraphes;

    UILabel CostLabel;
    UILabel OccuLabel;
    UILabel RaceLabel;
    UILabel HpLabel;
    UILabel AtkLabel;
    UILabel HpPlusLabel;
    UILabel AtkPlusLabel;
    UILabel IncLabel;
    /// <summary>
    /// Indexes into HpPlusString taken modulo its count; each tween completion raises the matching
    /// counter by one, so a label steps through the bonus lines in a loop.
    /// </summary>
    int HpPlusCounter = 0;
    int AtkPlusCounter = 0;
    UILabel CostTextLabel;
    UILabel OccuTextLabel;
    UILabel RaceTextLabel;
    UILabel HpTextLabel;
    UILabel AtkTextLabel;
    UILabel IncTextLabel;
    GameObject AdvBtnObj;
    UILabel AdvCurrentUpLabel;
    UILabel AdvCoinLabel;
    UILabel UpgradeDesLabel;
    GameObject CoinObj;

    /// <summary>
    /// Unit passed to the latest Open call; AdvanceClick reads its rarity, tier and level, raises
    /// its tier and reopens the screen with it.
    /// </summary>
    PlayerBaseUnit DetialPBData;

    UISprite AbilityIcon;
    UILabel AbilityTitleLabel;
    UILabel AbilityDescriptLabel;
    UISprite SkillIcon;
    UILabel SkillTitleLabel;
    UILabel SkillDescriptLabel;
    /// <summary>
    /// Rarity markers in child order under ChaRareObj; the marker at index i stands for rarity i +
    /// 1.
    /// </summary>
    List<GameObject> Rares = new List<GameObject>();
    UISprite AdvBtnSpri;
    /// <summary>
    /// Bonus lines shown by both the HP and attack labels; Open builds a fresh list each time.
    /// </summary>
    List<string> HpPlusString = new List<string>();


    /// <summary>
    /// Open loads a model only while this is null and Back destroys it; Unity's overloaded equality
    /// treats a destroyed object as null, so the next Open after Back loads a new model.
    /// </summary>
    public GameObject CharacModel;
    GameObject EvoTargetCharacModel;


    UILabel BackBtnLabel;
    GameObject ConfirmBtn;

    /// <summary>
    /// Every lookup uses a fixed child path, so a renamed or moved child leaves Find returning null
    /// and the GetComponent call throws before the panel is ready.
    /// </summary>
    void Awake()
    {
        Inst = this;
        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        PlayerExp = transform.Find("UpPanel/ExpUpLine").GetComponent<UISprite>();
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
        AttributeIcon = transform.Find("PlayerAttribute").GetComponent<UISprite>();
        OccupationIcon = transform.Find("RightInfo/OccuIcon").GetComponent<UISprite>();
        MoveTypeIcon = transform.Find("RightInfo/MoveIcon").GetComponent<UISprite>();
        AtkGraphes = transform.Find("RightInfo/AtkGraphaic").GetComponent<UISprite>();
        MoveGraphes = transform.Find("RightInfo/MoveGraphaic").GetComponent<UISprite>();
        CostLabel = transform.Find("RightInfo/CostLabel").GetComponent<UILabel>();
        OccuLabel = transform.Find("RightInfo/OccuLabel").GetComponent<UILabel>();
        RaceLabel = transform.Find("RightInfo/RaceLabel").GetComponent<UILabel>();
        HpLabel = transform.Find("RightInfo/HpLabel").GetComponent<UILabel>();
        AtkLabel = transform.Find("RightInfo/AtkLabel").GetComponent<UILabel>();
        HpPlusLabel = transform.Find("RightInfo/HpPlusLabel").GetComponent<UILabel>();
        AtkPlusLabel = transform.Find("RightInfo/AtkPlusLabel").GetComponent<UILabel>();
        IncLabel = transform.Find("RightInfo/IncLabel").GetComponent<UILabel>();
        CostTextLabel = transform.Find("RightInfo/CostText").GetComponent<UILabel>();
        OccuTextLabel = transform.Find("RightInfo/OccuText").GetComponent<UILabel>();
        RaceTextLabel = transform.Find("RightInfo/RaceText").GetComponent<UILabel>();
        HpTextLabel = transform.Find("RightInfo/HpText").GetComponent<UILabel>();
        AtkTextLabel = transform.Find("RightInfo/AtkText").GetComponent<UILabel>();
        IncTextLabel = transform.Find("RightInfo/IncText").GetComponent<UILabel>();


        // The markers are collected in hierarchy order, so the child order under ChaRareObj sets
        // which rarity each marker represents.
        Transform RareObj = transform.Find("ChaRareObj");
        for (int i = 0; i < RareObj.childCount; i++)
        {
            Rares.Add(RareObj.GetChild(i).gameObject);
        }


        AbilityIcon = transform.Find("AbilityIcon").GetComponent<UISprite>();
        AbilityTitleLabel = transform.Find("AbilityInfoTitle").GetComponent<UILabel>();
        AbilityDescriptLabel = transform.Find("AbilityInfoContant").GetComponent<UILabel>();
        SkillIcon = transform.Find("skillIcon").GetComponent<UISprite>();
        SkillTitleLabel = transform.Find("skillInfoTitle").GetComponent<UILabel>();
        SkillDescriptLabel = transform.Find("skillInfoContant").GetComponent<UILabel>();
        AdvBtnObj = transform.Find("UpgradeObj").gameObject;
        AdvBtnSpri = transform.Find("UpgradeObj/CurrentBtnObj/Btn").GetComponent<UISprite>();
        AdvCurrentUpLabel = transform.Find("UpgradeObj/CurrentBtnObj/CurrentUpLabel").GetComponent<UILabel>();
        AdvCoinLabel = transform.Find("UpgradeObj/CoinObj/UpgradeCoinLabel").GetComponent<UILabel>();
        UpgradeDesLabel = transform.Find("UpgradeObj/UpgradeDesLabel").GetComponent<UILabel>();
        CoinObj = transform.Find("UpgradeObj/CoinObj").gameObject;


        BackBtnLabel = transform.Find("BackObj/Label").GetComponent<UILabel>();

        // The panel stays hidden until Open activates it while loading the model.
        gameObject.SetActive(false);
    }



    /// <summary>
    /// SetPlayer set to false, or a model already held, makes Open only refresh the widgets,
    /// without activating the panel or starting OpenShow. AdvanceClick relies on this: it reopens
    /// with a model still held, so only the text and icons redraw.
    /// </summary>
    public void Open(PlayerBaseUnit pbData, bool SetPlayer = true)
    {
        DetialPBData = pbData;

        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(pbData.MData.NameID);

        PlayerLevel.text = pbData.Lv.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + GameMain.SLIME_HP_LIMIT;
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue;
        // The evolution count is shown as MAX once it reaches GameMain.EVO_COUNT_LIMIT, and as a
        // number below that.
        if (pbData.Ability.EvoCount >= GameMain.EVO_COUNT_LIMIT)
        {
            IncLabel.text = "MAX";
        }
        else
        {
            IncLabel.text = pbData.Ability.EvoCount.ToString();
        }

        AttributeIcon.spriteName = pbData.MData.GetAttributeIcon();
        OccupationIcon.spriteName = pbData.MData.GetOccuIcon();
        AtkGraphes.spriteName = pbData.AtkGraphisStr();
        MoveGraphes.spriteName = pbData.MoveGraphisStr();
        MoveTypeIcon.spriteName = pbData.MData.GetFlyIcon();

        CostLabel.text = pbData.MData.Cost.ToString();
        OccuLabel.text = pbData.OccupationStr();
        RaceLabel.text = pbData.RaceStr();
        HpLabel.text = pbData.GetHp().ToString();
        AtkLabel.text = pbData.GetAtk().ToString();

        CostTextLabel.text = DataTableManager.GetTableString(50020);
        OccuTextLabel.text = DataTableManager.GetTableString(50024);
        RaceTextLabel.text = DataTableManager.GetTableString(50018);
        HpTextLabel.text = DataTableManager.GetTableString(50022);
        AtkTextLabel.text = DataTableManager.GetTableString(50023);
        IncTextLabel.text = DataTableManager.GetTableString(50043);

        BackBtnLabel.text = DataTableManager.GetTableString(50027);

        // The bar fill is current experience over the experience needed for the ability level, for
        // example 30 of 120 gives 0.25. The float cast makes the division fractional.
        PlayerExp.fillAmount = (float)pbData.Ability.currentExp / pbData.ToolLevelTransExp(pbData.Ability.Lv);

        // Rebuilt on every Open so lines from a previous unit or tier do not pile up.
        HpPlusString = new List<string>();
        // A unit with no tier and no evolution shows no bonus. Both labels are hidden and their
        // tweens disabled, so nothing keeps cycling over the empty list.
        if (pbData.Ability.Tier == 0 && pbData.Ability.EvoCount == 0)
        {
            AtkPlusLabel.text = string.Empty;
            HpPlusLabel.gameObject.SetActive(false);
            HpPlusLabel.GetComponent<TweenAlpha>().enabled = false;


            AtkPlusLabel.gameObject.SetActive(false);
            AtkPlusLabel.GetComponent<TweenAlpha>().enabled = false;
      
        }
        else
        {
            // Each tier adds 15 percent and each evolution 3 percent. For example, tier 2 with one
            // evolution gives the lines UP. +30% and INC. +3%.
            if (pbData.Ability.Tier > 0)
                HpPlusString.Add("UP. +" + (pbData.Ability.Tier * 15) + "%");
            if (pbData.Ability.EvoCount > 0)
                HpPlusString.Add("INC. +" + (pbData.Ability.EvoCount * 3) + "%");

            HpPlusLabel.gameObject.SetActive(true);
            AtkPlusLabel.gameObject.SetActive(true);
            // Counters start at the list count, so count modulo count selects entry 0 first and
            // both labels begin on the same line.
            HpPlusCounter = HpPlusString.Count;
            AtkPlusCounter = HpPlusString.Count;
            HpPlusLabel.text = HpPlusString[HpPlusCounter % HpPlusString.Count];
            AtkPlusLabel.text = HpPlusString[HpPlusCounter % HpPlusString.Count];
            // Each tween is restarted from its start so every Open begins a fresh fade cycle; the
            // end callbacks below keep it looping.
            TweenAlpha hpTween = HpPlusLabel.GetComponent<TweenAlpha>();
            hpTween.enabled = true;
            hpTween.ResetToBeginning();
            hpTween.PlayForward();
            TweenAlpha atkTween = AtkPlusLabel.GetComponent<TweenAlpha>();
            atkTween.enabled = true;
            atkTween.ResetToBeginning();
            atkTween.PlayForward();
        }


        // Rarity 5 allows no advancement: the coin cost is hidden and the button takes the
        // BTN_TURN2 sprite with the non-advance description string.
        if (pbData.MData.Rare == 5)
        {
            CoinObj.SetActive(false);
            AdvBtnSpri.spriteName = "BTN_TURN2";
            AdvCurrentUpLabel.text = DataTableManager.GetTableString(50026);
            UpgradeDesLabel.text = DataTableManager.GetTableString(50235); ;
        }
     else
        {
            // Remaining advancements are 5 minus rarity minus current tier. For example, rarity 3
            // at tier 1 leaves 1, while rarity 3 at tier 2 leaves 0 and takes the maxed branch
            // below.
            int upgradesLeft = 5 - pbData.MData.Rare - pbData.Ability.Tier;
            if (upgradesLeft > 0)
            {
                AdvBtnObj.SetActive(true);
                CoinObj.SetActive(true);
                // The level placed into the description template follows the tier: LV.10, 20, 30
                // and 40 for tiers 0 to 3. These are the same thresholds that AdvanceClick checks.
                if (pbData.Ability.Tier == 0)
                {
                    AdvBtnSpri.spriteName = "BTN_TURN";
                    UpgradeDesLabel.text = DataTableManager.GetTableString(50234)
                        .Replace("{#a}", "LV.10");
                }
                else if(pbData.Ability.Tier == 1)
                {
                    AdvBtnSpri.spriteName = "BTN_TURN";
                    UpgradeDesLabel.text = DataTableManager.GetTableString(50234)
                        .Replace("{#a}", "LV.20");
                }
                else if (pbData.Ability.Tier == 2)
                {
                    AdvBtnSpri.spriteName = "BTN_TURN";
                    UpgradeDesLabel.text = DataTableManager.GetTableString(50234)
                        .Replace("{#a}", "LV.30");
                }
                else if (pbData.Ability.Tier == 3)
                {
                    AdvBtnSpri.spriteName = "BTN_TURN";
                    UpgradeDesLabel.text = DataTableManager.GetTableString(50234)
                        .Replace("{#a}", "LV.40");
                }
                else
                {
                    CoinObj.SetActive(false);
                    AdvBtnSpri.spriteName = "BTN_TURN2";
                    AdvCurrentUpLabel.text = DataTableManager.GetTableString(50026);
                    UpgradeDesLabel.text = DataTableManager.GetTableString(50235); 
                }
            }
            else
            {
                CoinObj.SetActive(false);
                AdvBtnSpri.spriteName = "BTN_TURN2";
                AdvCurrentUpLabel.text = DataTableManager.GetTableString(50026);
                UpgradeDesLabel.text = DataTableManager.GetTableString(50235);
            }

            // The displayed cost is 10000, 15000, 30000 or 50000 for tiers 0 to 3, matching what
            // AdvanceClick charges. Any other tier leaves coin at 0.
            if (upgradesLeft > 0)
            {
                int coin = 0;
                if (DetialPBData.Ability.Tier == 0)
                {
                    coin = 10000;
                }
                else if(DetialPBData.Ability.Tier == 1)
                {
                    coin = 15000;
                }
                else if (DetialPBData.Ability.Tier == 2)
                {
                    coin = 30000;
                }
                else if (DetialPBData.Ability.Tier == 3)
                {
                    coin = 50000;
                }
                AdvCoinLabel.text = coin.ToString();
            }
            else
            {
                AdvCoinLabel.text ="0";
            }
        }

        // The ability panel uses the unit's natural skill from its ability state, while the skill
        // panel below uses Skill1 from the master data.
        SkillData natureSkill = DataTableManager.GetSkillData(pbData.Ability.NartualSkill);
        AbilityIcon.spriteName = natureSkill.Art;
        AbilityTitleLabel.text = pbData.DetialAbilityTitle();
        AbilityDescriptLabel.text = DataTableManager.GetTableString(natureSkill.Descripts);

        SkillData SlotSkl = DataTableManager.GetSkillData(pbData.MData.Skill1);

        SkillIcon.spriteName = SlotSkl.Art;
        SkillTitleLabel.text = pbData.DetialSkillTitle();
        SkillDescriptLabel.text = DataTableManager.GetTableString(SlotSkl.Descripts);

        // This replaces the text set for AdvCurrentUpLabel above. Below rarity 5 it appends the
        // tier and the maximum 5 minus rarity as subscript, for example rarity 3 at tier 1 gives 1
        // over 2.
        if (pbData.MData.Rare == 5)
        {
            AdvCurrentUpLabel.text = DataTableManager.GetTableString(50026);
        }
        else
        {
            AdvCurrentUpLabel.text = DataTableManager.GetTableString(50026)
                + " " + pbData.Ability.Tier
                + "/[sub]" + (5 - pbData.MData.Rare) + "[/sub]";
        }


        // The entry source decides what Open adds. Catching a new monster and the general eat
        // screen open lesson 7_3, town and hero show open lesson 5_1, and each only does so when
        // the lesson panel exists and its save flag is unset. Ability selection opens the alpha
        // mask, and a plain catch adds nothing.
        if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI018_EatCatchMon)
        {

        }
        else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI018_EatCatchMon_GetNewMon)
        {
            if (UI030_NewLession.Inst != null &&
    !GameMain.saveData.NewTeachIsOvered_7_3)
            {
                UI030_NewLession.Inst.Open("7_3");
            }
        }
        else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI002_Town ||
            GameMain.Inst.MonDetailFromState == MonDetailFrom.UI020_HeroShow)
        {
            if (UI030_NewLession.Inst != null &&
                !GameMain.saveData.NewTeachIsOvered_5_1)
            {
                UI030_NewLession.Inst.Open("5_1");
            }
        }
        else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI012_EatMain_General)
        {
            if (UI030_NewLession.Inst != null &&
    !GameMain.saveData.NewTeachIsOvered_7_3)
            {
                UI030_NewLession.Inst.Open("7_3");
            }
        }
        else if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI023_AbilitySelectHero)
        {
            UI000_Common.Inst.OpenAlphaMask(1f, 1);
        }


        // At most one marker is active: rarity 3 turns on index 2 only, and a rarity outside 1 to
        // Rares.Count hides all of them.
        for (int i = 0; i < Rares.Count; i++)
        {
            if (i+1== pbData.MData.Rare)
            {
                Rares[i].SetActive(true);
            }
            else
            {
                Rares[i].SetActive(false);
            }
        }

        // The panel is activated before StartCoroutine because Unity cannot start a coroutine on
        // an inactive object. A model name that GetModel cannot resolve falls back to monster_016.
        if (SetPlayer &&
            CharacModel == null)
        {
            CharacModel = GameMain.Inst.GetModel("Models/Monster", pbData.MData.Model);
            if (CharacModel == null)
            {
                CharacModel = GameMain.Inst.GetModel("Models/Monster", "monster_016");
            }
            gameObject.SetActive(true);
            StartCoroutine(OpenShow());
        }
    }

    /// <summary>
    /// Runs with the tween that just finished, moves to the next bonus line and restarts the fade,
    /// which forms an endless loop. With two lines, the counter goes from 2 to 3 for index 1, then
    /// to 4 for index 0.
    /// </summary>
    public void HpPlusLabelEnd(TweenAlpha ta)
    {
        HpPlusCounter++;
        HpPlusLabel.text = HpPlusString[HpPlusCounter % HpPlusString.Count];
        ta.ResetToBeginning();
        ta.PlayForward();
    }

    /// <summary>
    /// Same loop as HpPlusLabelEnd, but with its own counter, so the two labels can drift apart if
    /// their tweens finish at different times.
    /// </summary>
    public void AtkPlusLabelEnd(TweenAlpha ta)
    {
        AtkPlusCounter++;
        AtkPlusLabel.text = HpPlusString[AtkPlusCounter % HpPlusString.Count];
        ta.ResetToBeginning();
        ta.PlayForward();
    }

    /// <summary>
    /// Waits half a second, places the model at a fixed world position and turns on the UI 3D
    /// camera. After a further 0.3 seconds it plays an effect on the ability icon, but only when
    /// the screen was entered from ability selection.
    /// </summary>
    IEnumerator OpenShow()
    {
        yield return new WaitForSeconds(0.5f);

        CharacModel.transform.position = new Vector3(-35, -5, -25);


        gameObject.SetActive(true);
        GameMain.Inst._UI3DCamera.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI023_AbilitySelectHero)
        {
            FXMotion FX = ParticlePool.Inst.LoadParticle(9828);
            if (FX != null)
            {
                // The icon's local UI position is turned into a world position through the alert
                // UI camera, then z is forced to 0 on the next line.
                FX.transform.position = GameMain.Inst.UIPosTransWorldPos(AbilityIcon.transform.localPosition, GameMain.Inst._UICamAlert);
                FX.transform.position = new Vector3(FX.transform.position.x, FX.transform.position.y, 0);
                FX.gameObject.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Advancing needs an advancement left and a level at or above the threshold for the current
    /// tier, for example level 20 or more at tier 1 for 15000 coins. Otherwise it only plays the
    /// click sound and changes nothing.
    /// </summary>
    public void AdvanceClick()
    {
        int upgradesLeft = 5 - DetialPBData.MData.Rare - DetialPBData.Ability.Tier;
        int coin = 0;
        if (upgradesLeft > 0)
        {
            if (DetialPBData.Ability.Tier == 0
                && DetialPBData.Ability.Lv >= 10)
            {
                coin = 10000;
            }
            else if (DetialPBData.Ability.Tier == 1
                && DetialPBData.Ability.Lv >= 20)
            {
                coin = 15000;
            }
            else if (DetialPBData.Ability.Tier == 2
                && DetialPBData.Ability.Lv >= 30)
            {
                coin = 30000;
            }
            else if (DetialPBData.Ability.Tier == 3
                && DetialPBData.Ability.Lv >= 40)
            {
                coin = 50000;
            }
            else
            {
                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                return;
            }
        }
        else
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            return;
        }

        // The coin check comes before any change, so a short balance shows the dialog and leaves
        // both tier and coins untouched.
        if (GameMain.saveData.Coin < coin)
        {
            UI000_Common.Inst.ShowConfirmDialog(
            DataTableManager.GetTableString(50102), null);
            return;
        }

        // The effect is chosen by adding the unit's attribute to the base id 9900 as an unsigned
        // short.
        ushort effectId = 9900;
        effectId += DetialPBData.MData.Attribute;
        FXMotion FX = ParticlePool.Inst.LoadParticle(effectId);
        if (FX != null)
        {
            FX.transform.position = CharacModel.transform.position;

            FX.gameObject.SetActive(true);
        }
        SoundManager.Inst.PlayAudio("Sound/Audio/upgrade");
        // The tier is raised and the coins spent before Open runs, so the redraw shows the new
        // tier, the next cost and the new balance.
        DetialPBData.Ability.Tier += 1;
        GameMain.saveData.Coin -= coin;
        Open(DetialPBData);
    }


    /// <summary>
    /// Tears down the model and the 3D camera, hides the panel and fades the mask before showing
    /// the screen that matches the entry source. Town returns to team edit, and both eat-related
    /// sources return to the eat main screen. Ability selection shows loading and switches after
    /// half a second; a source with no branch shows no new screen.
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        Destroy(CharacModel);
        GameMain.Inst._UI3DCamera.SetActive(false);
        gameObject.SetActive(false);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
        if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI002_Town)
        {
            GameMain.Inst.ShowUI(UIMember.UI007_TeamEdit);
        }
        else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI004_BattleTeam)
        {
            GameMain.Inst.ShowUI(UIMember.UI004_BattleTeam);
        }
        else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI018_EatCatchMon)
        {
            GameMain.Inst.ShowUI(UIMember.UI018_EatCatchMon);
        }
        else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI018_EatCatchMon_GetNewMon)
        {
            GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
        }
        else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI020_HeroShow)
        {
            GameMain.Inst.ShowUI(UIMember.UI020_HeroShow);
        }
        else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI012_EatMain_General)
        {
            GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
        }
        else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI023_AbilitySelectHero)
        {
            UI000_Common.Inst.ShowLoading(true);
            CorutineInstance.Inst.TimeWaitEvent(OpenLocalCamp, 0.5f);
        }
    }
    /// <summary>
    /// The local area is set to the town map id before the local camp screen opens.
    /// </summary>
    void OpenLocalCamp()
    {
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
        gameObject.SetActive(false);
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }


    /// <summary>
    /// Touch state for the model: press and release record the touch axis so a tap can be told
    /// apart from a drag, and AttackTime holds the time left on the current attack clip.
    /// </summary>
    bool Charac3DPressOn = false;
    Vector2 Charac3DPressVec = new Vector2();
    Vector2 Charac3DReleaseVec = new Vector2();
    float AttackTime = 0;
    /// <summary>
    /// Sets the flag that makes Update rotate the model and stores the axis at press time for the
    /// tap test.
    /// </summary>
    public void Charac3DPress()
    {
        Charac3DPressOn = true;
        Charac3DPressVec = GameMain.Inst.GetTouchAxis();
    }

    /// <summary>
    /// Clears the rotation flag and stores the axis at release time; Charac3DClick compares it with
    /// the press value.
    /// </summary>
    public void Charac3DRelease()
    {
        Charac3DPressOn = false;
        Charac3DReleaseVec = GameMain.Inst.GetTouchAxis();
    }

    public void Charac3DClick()
    {
        // Only an unchanged axis between press and release counts as a tap, so a drag that turns
        // the model does not also trigger an attack.
        if (Charac3DPressVec == Charac3DReleaseVec)
        {
            Animator watchAnimator = CharacModel.GetComponentInChildren<Animator>();
            // AttackTime counts down in FixedUpdate by the fixed step and stops below one step. A
            // new attack starts only once the previous attack clip has nearly run out, so taps
            // cannot restart the animation midway.
            if (AttackTime < Time.fixedDeltaTime)
            {
                foreach (AnimationClip AC in watchAnimator.runtimeAnimatorController.animationClips)
                {
                    if (AC.name.Contains("attack"))
                    {
                        // Clip length divided by state speed gives the real playing time, for
                        // example a 1.2 second clip at speed 2 sets AttackTime to 0.6. If several
                        // clip names contain attack, the last one in the list sets the value.
                        float SpeedRate = 1 / watchAnimator.GetCurrentAnimatorStateInfo(0).speed;
                        AttackTime = AC.length * SpeedRate;
                    }
                }
                SoundManager.Inst.PlayAudio("Sound/Audio/Monster/" + DetialPBData.MData.Race);
                CharacModel.GetComponentInChildren<Animator>().Play("attack");
            }
        }
    }

    /// <summary>
    /// While pressed, the model turns 6 degrees per frame against the drag direction: a positive
    /// horizontal axis rotates by minus 6 and a negative one by plus 6.
    /// </summary>
    private void Update()
    {
        if (Charac3DPressOn)
        {
            float horizontal;
            horizontal = GameMain.Inst.GetTouchAxis().x;
            if (horizontal != 0)
            {
                if (GameMain.Inst.GetTouchAxis().x > 0.0f)
                {
                    CharacModel.transform.Rotate(0, -6, 0);
                }
                else if (GameMain.Inst.GetTouchAxis().x < 0.0f)
                {
                    CharacModel.transform.Rotate(0, 6, 0);
                }
            }
        }
    }

    /// <summary>
    /// Energy and its recovery timer refresh every fixed step, so the counters stay current while
    /// the panel is open.
    /// </summary>
    void FixedUpdate()
    {
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.GetRecoverPointTimer();

        // The countdown stops once less than one step remains, so AttackTime never drops below
        // zero.
        if (AttackTime >= Time.deltaTime)
            AttackTime -= Time.deltaTime;
    }

    public void AddAllAdvanceValue()
    {

    }
}
