using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A unit on the battle board, added to its monster model by BattleMain.CreateBattle and
/// StageInfo.InitEnemy. Each occupation has its own subclass that decides the attack and move
/// range.
/// </summary>
public class CharacterUnit : MonoBehaviour
{
    public PlayerBaseUnit PBData;
    public MonsterData MData;
    public Faction CharacterFaction;

    /// <summary>
    /// Party slot of a player unit, spawn order of an enemy; the slime is 999.
    /// </summary>
    public int ListIndex;

    /// <summary>
    /// The cell the unit stands on; null once it is dead.
    /// </summary>
    public HexCell Cell;

    #region 血量與攻擊
    public int Hp_base;
    public int Hp_cur;
    public int Hp_max;
    public int TotalyAtk;

    /// <summary>
    /// The unit's HP bar.
    /// </summary>
    public GameObject Hp_Inst;
    #endregion

    #region 回合行動
    public bool IsThisRoundMoved;
    public bool IsThisRoundAttacked;

    public bool IsCanMove
    {
        get { return !IsThisRoundMoved; }
    }

    public bool IsCanAttack
    {
        get { return !IsThisRoundAttacked; }
    }
    #endregion

    #region 分身
    public bool IsShadow;

    /// <summary>
    /// Rounds a shadow copy has left.
    /// </summary>
    public int ShadowLastRound;
    #endregion

    /// <summary>
    /// The unit's skills; the first one is its basic attack.
    /// </summary>
    public List<DmgUnit> Skills = new List<DmgUnit>();
    public List<BuffInfo> BuffInfoList = new List<BuffInfo>();
    public BuffInfo NatureBuff = new BuffInfo();

    public void Init(PlayerBaseUnit pbData)
    {
        PBData = pbData;
        MData = pbData.MData;
    }

    public int GetHP()
    {
        return Hp_cur;
    }

    public int GetMaxHP()
    {
        return Hp_max;
    }

    #region 範圍
    /// <summary>
    ///  可攻擊範圍內的單位
    /// </summary>
    public virtual List<CharacterUnit> SearchCanAttackInRange()
    {
        return new List<CharacterUnit>();
    }

    /// <summary>
    ///  可走範圍
    /// </summary>
    public virtual List<HexCell> GetMoveHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    /// <summary>
    ///  不可走範圍
    /// </summary>
    public virtual List<HexCell> GetCannotMoveHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    /// <summary>
    /// Whether the unit may stand on the cell.
    /// </summary>
    public bool IsCellCanPut(HexCell cell)
    {
        return false;
    }

    /// <summary>
    /// The path from the unit's cell to target, or null when there is none.
    /// </summary>
    public List<HexCell> FindPath(List<HexCell> Maps, HexCell target)
    {
        return null;
    }
    #endregion

    #region 行動
    /// <summary>
    /// Puts a unit from the pack on the board at cell.
    /// </summary>
    public void PutIntoStage(HexCell cell)
    {
    }

    /// <summary>
    /// Walks unit along path to target, then calls onEnd.
    /// </summary>
    public IEnumerator PlayMove(CharacterUnit unit, List<HexCell> path, HexCell target, EventDelegate.Callback onEnd)
    {
        yield break;
    }

    /// <summary>
    /// Uses skill on targets, then calls onEnd.
    /// </summary>
    public void OnSkillShot(List<CharacterUnit> targets, SkillData skill, EventDelegate.Callback onEnd)
    {
    }

    public void PlayAnim(string animName)
    {
    }
    #endregion

    #region Buff
    /// <summary>
    /// The buff of that type on the unit, or null.
    /// </summary>
    public BuffInfo GetBuffInBody(BuffType type)
    {
        return null;
    }

    /// <summary>
    /// Shows the unit's ability tip when one applies; isTriggered shows it for an ability that
    /// has just fired.
    /// </summary>
    public void ToCheckAbilityTip(bool isTriggered)
    {
    }
    #endregion

    #region 血條瞄準
    /// <summary>
    /// Whether the aim mark on this unit's HP bar may open for attacker.
    /// </summary>
    public bool CheckAimCanOpen(CharacterUnit attacker)
    {
        return false;
    }

    public void SetHpBarAim(bool isOpen)
    {
    }
    #endregion
}
