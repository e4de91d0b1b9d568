using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The battle screen: turn bar, AP, the selected unit's info and skills, the party icons, alerts,
/// drops and the win and lose panels. BattleMain shows it when a battle scene starts.
/// </summary>
public class UI003_Battle : MonoBehaviour
{
    public static UI003_Battle Inst;

    #region 回合列
    public UISprite TurnIcon;
    public UISprite GameTurnBg;
    public UILabel GameTurnCount;
    #endregion

    /// <summary>
    /// Tips over the party icons, hidden whenever the board tips are cleared.
    /// </summary>
    public UISprite[] playerUseTip = new UISprite[0];

    void Awake()
    {
        Inst = this;

        // Starts hidden; GameMain.ShowUI shows it.
        gameObject.SetActive(false);
    }

    #region 戰鬥開始與重置
    /// <summary>
    /// Sets the screen up for the battle BattleMain has just created.
    /// </summary>
    public void Init()
    {
    }

    public void StartPanelStart()
    {
    }

    public void StartNewLession()
    {
    }

    public void ResetStartPanel()
    {
    }

    public void ResetAllUI()
    {
    }
    #endregion

    #region 回合
    public void ResetAPPoint()
    {
    }

    public void SetCopyRoundText(string text)
    {
    }

    public IEnumerator TurnBtnRotate()
    {
        yield break;
    }

    /// <summary>
    /// Shows the screen for the turn that has just begun.
    /// </summary>
    public void TurnedUIShow()
    {
    }
    #endregion

    #region 角色資訊
    public void SetCharacterInfo(CharacterUnit unit)
    {
    }

    /// <summary>
    /// Opens the skills of unit; null closes them.
    /// </summary>
    public void OpenMonsterSkills(CharacterUnit unit)
    {
    }

    public void SelectCharacterIcon(CharacterUnit unit)
    {
    }

    /// <summary>
    /// Highlights the icon of unit; null clears the highlight.
    /// </summary>
    public void HilightSelectCharacterIcon(CharacterUnit unit)
    {
    }

    public void ResetSelectCharacterIcon()
    {
    }

    public void SetPlayerToDead(CharacterUnit unit)
    {
    }
    #endregion

    public void ShowAlertMessage(string message)
    {
    }

    #region 獲得
    public IEnumerator AddMoney(int plusValue)
    {
        yield break;
    }

    /// <summary>
    /// Shows the items dropped by the dead unit.
    /// </summary>
    public void ItemDrop(List<ItemData> items, CharacterUnit unit)
    {
    }
    #endregion

    #region 結算
    public IEnumerator OpenWinPanel()
    {
        yield break;
    }

    public IEnumerator OpenLosePanel()
    {
        yield break;
    }
    #endregion
}
