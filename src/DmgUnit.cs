using UnityEngine;

/// <summary>
/// One hit of a skill: the skill used, the unit using it, the unit it hits and the damage value
/// (a value set beforehand, as traps do, is dealt as it is).
/// </summary>
public class DmgUnit
{
    public SkillData skillData;
    public CharacterUnit AtkFrom;
    public CharacterUnit AtkTarget;
    public int value;

    public DmgUnit(SkillData sData)
    {
        skillData = sData;
    }

    /// <summary>
    /// Applies the effect with the given ID to the target.
    /// </summary>
    public void ExcuteEffects(uint effectID, CharacterUnit target)
    {
        EffectsData eff = DataTableManager.GetEffectsData(effectID);
        switch (eff.Type)
        {
            case 1:
                if (value <= 0 && AtkFrom != null)
                    value = System.Math.Max(1, Mathf.RoundToInt(AtkFrom.TotalyAtk * eff.ParmA / 100f));
                target.LessHp(value);
                break;
            case 2:
                target.AddHp(Mathf.CeilToInt(target.GetMaxHP() * eff.ParmA / 100f));
                break;
            case 3:
                BuffInfo buff = new BuffInfo();
                buff.effData = eff;
                buff.Type = (BuffType)eff.ParmB;
                buff.Counter = eff.Round;
                target.AddBuff(buff);
                break;
            case 4:
                ShadowCopy(target, eff);
                break;
        }
    }

    /// <summary>
    /// A copy of target on the first free placing cell, for eff.Round rounds.
    /// </summary>
    void ShadowCopy(CharacterUnit target, EffectsData eff)
    {
        StageInfo stage = StageInfo.Inst;
        for (int i = 0; i < stage.PlayerMonsterPlaceHole.Length; i++)
        {
            HexCell hole = stage.Tiles[stage.PlayerMonsterPlaceHole[i]];
            if (!target.IsCellCanPut(hole))
                continue;
            GameObject obj = GameMain.Inst.GetModel("Models/Monster", target.MData.Model);
            if (obj == null)
                obj = GameMain.Inst.GetModel("Models/Monster", "monster_016");
            CharacterUnit copy = obj.AddComponent(target.GetType()) as CharacterUnit;
            copy.ListIndex = target.ListIndex;
            copy.CharacterFaction = Faction.Player;
            copy.IsShadow = true;
            copy.ShadowLastRound = eff.Round;
            // The copy gets a UID of its own, so selecting it (BattleMain.CurrentSelectMon) finds it.
            PlayerAbility from = target.PBData.Ability;
            PlayerAbility ability = new PlayerAbility() { ID = from.ID, UID = from.UID | 0x80000000u, Lv = from.Lv, EvoCount = from.EvoCount, Tier = from.Tier, NartualSkill = from.NartualSkill };
            copy.Init(new PlayerBaseUnit(ability));
            stage.Players.Add(copy);
            copy.PutIntoStage(hole);
            UI003_Battle.Inst.CreateHpBar(copy);
            UI003_Battle.Inst.SetCopyRoundText(copy.ShadowLastRound.ToString());
            return;
        }
    }
}
