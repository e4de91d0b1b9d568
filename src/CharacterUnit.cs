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

    public Animator Anim;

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
        Anim = GetComponentInChildren<Animator>();
        TotalyAtk = pbData.GetAtk();
        Hp_base = pbData.GetHp();
        Hp_cur = Hp_base;
        Hp_max = Hp_base;

        Skills = new List<DmgUnit>();
        uint[] ids = GetSkillIDs();
        for (int i = 0; i < ids.Length; i++)
        {
            SkillData sData = DataTableManager.GetSkillData(ids[i]);
            if (sData != null)
                Skills.Add(new DmgUnit(sData) { AtkFrom = this });
        }

        // 自然技能 : its effect row becomes the nature buff
        NatureBuff = new BuffInfo();
        NatureBuff.Owner = this;
        SkillData nature = DataTableManager.GetSkillData(pbData.Ability.NartualSkill);
        if (nature != null && nature.Effect1 != 0)
            NatureBuff.effData = DataTableManager.GetEffectsData(nature.Effect1);

        // Enemies and the slime start on their cell; party units wait in the pack.
        if (Cell != null)
            PutIntoStage(Cell);
    }

    /// <summary>
    /// Skill IDs: the occupation's attack (1000 + occupation) first, then the monster's own skill.
    /// </summary>
    protected virtual uint[] GetSkillIDs()
    {
        if (MData.Skill1 != 0)
            return new uint[] { 1000u + MData.Occupation, MData.Skill1 };
        return new uint[] { 1000u + MData.Occupation };
    }

    public int GetHP()
    {
        return Hp_cur;
    }

    public int GetMaxHP()
    {
        return Hp_max;
    }

    void Update()
    {
        // A shadow copy leaves the board when its rounds run out.
        if (IsShadow && ShadowLastRound <= 0 && Cell != null)
        {
            Hp_cur = 0;
            StageInfo.Inst.RemovePlayer(this);
        }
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
        return WalkHoles(Maps, BattleMain.Inst.OccuTransWalk(MData.Occupation));
    }

    /// <summary>
    ///  不可走範圍
    /// </summary>
    public virtual List<HexCell> GetCannotMoveHoles(List<HexCell> Maps)
    {
        int range = BattleMain.Inst.OccuTransWalk(MData.Occupation);
        List<HexCell> canMove = GetMoveHoles(new List<HexCell>(Maps));
        return Maps.FindAll(x => x != null && x != Cell && x.IsVisible != HexCell.TileVisibleType.DefaultDisable && x.DistanceTo(Cell) <= range && !canMove.Contains(x));
    }

    /// <summary>
    /// Cells reachable within steps, walking only over cells the unit can stand on.
    /// </summary>
    protected List<HexCell> WalkHoles(List<HexCell> Maps, int steps)
    {
        List<HexCell> result = new List<HexCell>();
        List<HexCell> front = new List<HexCell>();
        front.Add(Cell);
        for (int s = 0; s < steps; s++)
        {
            List<HexCell> next = new List<HexCell>();
            for (int i = 0; i < front.Count; i++)
            {
                List<HexCell> around = front[i].GetNeighbours(Maps);
                for (int j = 0; j < around.Count; j++)
                {
                    HexCell c = around[j];
                    if (result.Contains(c) || !IsCellCanPut(c))
                        continue;
                    result.Add(c);
                    next.Add(c);
                }
            }
            front = next;
        }
        return result;
    }

    /// <summary>
    /// Units standing on board cells whose distance from this unit is within min..max; straight
    /// keeps only the cells on the six straight lines.
    /// </summary>
    protected List<CharacterUnit> UnitsInDistance(int min, int max, bool straight)
    {
        List<CharacterUnit> units = new List<CharacterUnit>();
        units.AddRange(StageInfo.Inst.Players);
        units.AddRange(StageInfo.Inst.Enemys);
        return units.FindAll(x =>
        {
            if (x == this || x.Cell == null || Cell == null)
                return false;
            int d = Cell.DistanceTo(x.Cell);
            if (d < min || d > max)
                return false;
            return !straight || x.Cell.coordinates.X == Cell.coordinates.X || x.Cell.coordinates.Y == Cell.coordinates.Y || x.Cell.coordinates.Z == Cell.coordinates.Z;
        });
    }

    /// <summary>
    /// Whether the unit may stand on the cell: a free cell, not a hidden corner nor an obstacle,
    /// and water only for flying monsters.
    /// </summary>
    public bool IsCellCanPut(HexCell cell)
    {
        if (cell == null || cell.IsTaken || cell.IsVisible == HexCell.TileVisibleType.DefaultDisable || cell.MovementCost >= 99)
            return false;
        if (cell.TData.TileClass == 1 || cell.TData.TileClass == 2)
            return false;
        if (cell.TData.TileClass == 4 && MData.MoveType != (byte)MonsterMoveType.Fly)
            return false;
        return true;
    }

    /// <summary>
    /// The path from the unit's cell to target (target last, the start left out), or null when
    /// there is none.
    /// </summary>
    public List<HexCell> FindPath(List<HexCell> Maps, HexCell target)
    {
        Dictionary<HexCell, HexCell> from = new Dictionary<HexCell, HexCell>();
        Queue<HexCell> open = new Queue<HexCell>();
        open.Enqueue(Cell);
        from[Cell] = null;
        while (open.Count > 0)
        {
            HexCell c = open.Dequeue();
            if (c == target)
            {
                List<HexCell> path = new List<HexCell>();
                for (HexCell p = target; p != Cell; p = from[p])
                    path.Insert(0, p);
                return path;
            }
            List<HexCell> around = c.GetNeighbours(Maps);
            for (int i = 0; i < around.Count; i++)
            {
                HexCell n = around[i];
                if (from.ContainsKey(n) || !IsCellCanPut(n))
                    continue;
                from[n] = c;
                open.Enqueue(n);
            }
        }
        return null;
    }
    #endregion

    #region 行動
    /// <summary>
    /// Puts a unit from the pack on the board at cell.
    /// </summary>
    public void PutIntoStage(HexCell cell)
    {
        Cell = cell;
        cell.IsTaken = true;
        transform.position = cell.transform.position;
        gameObject.SetActive(true);
        PlayAnim("idle");
    }

    /// <summary>
    /// Walks unit along path to target, then calls onEnd.
    /// </summary>
    public IEnumerator PlayMove(CharacterUnit unit, List<HexCell> path, HexCell target, EventDelegate.Callback onEnd)
    {
        unit.Cell.IsTaken = false;
        unit.Cell = target;
        target.IsTaken = true;
        unit.PlayAnim("move");
        for (int i = 0; i < path.Count; i++)
        {
            unit.transform.LookAt(path[i].transform);
            unit.transform.position = path[i].transform.position;
            yield return new WaitForSeconds(0.2f / GameMain.saveData.BattleFrameRate);
        }
        unit.PlayAnim("idle");
        if (onEnd != null)
            onEnd();
    }

    /// <summary>
    /// Uses skill on targets, then calls onEnd. When an enemy dies, its drop (EnemyDeadDropItem)
    /// ends the action instead.
    /// </summary>
    public void OnSkillShot(List<CharacterUnit> targets, SkillData skill, EventDelegate.Callback onEnd)
    {
        IsThisRoundAttacked = true;
        StartCoroutine(SkillShot(targets, skill, onEnd));
    }

    protected IEnumerator SkillShot(List<CharacterUnit> targets, SkillData skill, EventDelegate.Callback onEnd)
    {
        if (targets.Count > 0 && targets[0] != this && targets[0].Cell != null)
            transform.LookAt(targets[0].transform);
        PlayAnim(skill.AtkAnim);
        yield return new WaitForSeconds(0.5f / GameMain.saveData.BattleFrameRate);

        bool enemyDied = false;
        for (int i = 0; i < targets.Count; i++)
        {
            CharacterUnit target = targets[i];
            if (target == null || target.Cell == null)
                continue;
            DmgUnit dmg = new DmgUnit(skill);
            dmg.AtkFrom = this;
            dmg.AtkTarget = target;
            dmg.ExcuteEffects(skill.Effect1, target);
            if (target.Hp_cur <= 0 && target.CharacterFaction == Faction.Enemy)
                enemyDied = true;
        }
        PlayAnim("idle");
        yield return new WaitForSeconds(0.3f / GameMain.saveData.BattleFrameRate);
        if (!enemyDied && onEnd != null)
            onEnd();
    }

    /// <summary>
    /// Takes value from the HP; a unit at 0 HP leaves the board (the slime stays, for
    /// GameEndCheck).
    /// </summary>
    public void LessHp(int value)
    {
        if (Cell == null || Hp_cur <= 0)
            return;
        if (GetBuffInBody(BuffType.Number28) != null)
            value /= 2;
        Hp_cur = System.Math.Max(0, Hp_cur - value);
        PlayAnim("hit");
        print(MData.ID + " @" + Cell.name + " -" + value + " HP " + Hp_cur + "/" + Hp_max);
        if (Hp_cur > 0 || this is SlimeUnit)
            return;
        if (CharacterFaction == Faction.Enemy)
            StageInfo.Inst.RemoveEnemy(this);
        else
            StageInfo.Inst.RemovePlayer(this);
    }

    public void AddHp(int value)
    {
        Hp_cur = Mathf.Min(Hp_max, Hp_cur + value);
    }

    public void PlayAnim(string animName)
    {
        if (Anim != null && !string.IsNullOrEmpty(animName))
            Anim.Play(animName);
    }
    #endregion

    #region Buff
    /// <summary>
    /// The buff of that type on the unit, or null.
    /// </summary>
    public BuffInfo GetBuffInBody(BuffType type)
    {
        return BuffInfoList.Find(x => x.Type == type);
    }

    /// <summary>
    /// Puts the buff on the unit; a buff of the same type is renewed.
    /// </summary>
    public void AddBuff(BuffInfo buff)
    {
        BuffInfo old = GetBuffInBody(buff.Type);
        if (old != null)
            BuffInfoList.Remove(old);
        buff.Owner = this;
        BuffInfoList.Add(buff);
    }

    /// <summary>
    /// Shows the unit's ability tip when one applies; isTriggered shows it for an ability that
    /// has just fired.
    /// </summary>
    public void ToCheckAbilityTip(bool isTriggered)
    {
        UISprite[] tips = UI003_Battle.Inst.playerUseTip;
        if (CharacterFaction != Faction.Player || ListIndex < 0 || ListIndex >= tips.Length)
            return;
        bool hasAbility = NatureBuff.effData != null && NatureBuff.effData.ID != 0;
        tips[ListIndex].gameObject.SetActive(isTriggered || hasAbility);
    }
    #endregion

    #region 血條瞄準
    /// <summary>
    /// Whether the aim mark on this unit's HP bar may open for attacker.
    /// </summary>
    public bool CheckAimCanOpen(CharacterUnit attacker)
    {
        return attacker != null && attacker.CharacterFaction != CharacterFaction && Hp_cur > 0;
    }

    public void SetHpBarAim(bool isOpen)
    {
        if (Hp_Inst == null)
            return;
        Transform aim = Hp_Inst.transform.Find("Aim");
        if (aim != null)
            aim.gameObject.SetActive(isOpen);
    }
    #endregion
}
