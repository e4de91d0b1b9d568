using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The enemy side of a battle: keeps the enemy AP and plays the enemy turn. It sits on
/// Map/BattleMain.
/// </summary>
public class AIPlayer : MonoBehaviour
{
    public static AIPlayer Inst;

    /// <summary>
    /// Enemy AP, capped at 6.
    /// </summary>
    public int APPoint_Cur = 3;

    void Awake()
    {
        Inst = this;
    }

    /// <summary>
    /// Plays the enemy turn.
    /// </summary>
    public void Play()
    {
        StartCoroutine(PlayTurn());
    }

    /// <summary>
    /// Each enemy in turn, while AP lasts: with no player unit in range it walks (1 AP) to the
    /// move cell nearest a player unit, then it attacks (1 AP) the weakest player unit in range
    /// with its skill 0. Then the turn goes back to the player.
    /// </summary>
    IEnumerator PlayTurn()
    {
        StageInfo stage = StageInfo.Inst;
        yield return new WaitForSeconds(0.5f / GameMain.saveData.BattleFrameRate);

        List<CharacterUnit> enemys = new List<CharacterUnit>(stage.Enemys);
        for (int i = 0; i < enemys.Count; i++)
        {
            CharacterUnit enemy = enemys[i];
            if (stage.BattleTurn != TurnEnum.Enemy || APPoint_Cur <= 0)
                break;
            if (enemy == null || enemy.Cell == null)
                continue;

            if (PlayerTargets(enemy).Count == 0 && enemy.IsCanMove)
            {
                HexCell goal = NearestMoveHole(enemy);
                if (goal != null)
                {
                    List<HexCell> path = enemy.FindPath(new List<HexCell>(stage.Tiles), goal);
                    if (path != null)
                    {
                        bool moved = false;
                        APPoint_Cur--;
                        enemy.IsThisRoundMoved = true;
                        StartCoroutine(enemy.PlayMove(enemy, path, goal, () => moved = true));
                        while (!moved)
                            yield return null;
                    }
                }
            }

            List<CharacterUnit> targets = PlayerTargets(enemy);
            if (targets.Count > 0 && enemy.IsCanAttack && APPoint_Cur > 0)
            {
                targets.Sort((a, b) => a.GetHP().CompareTo(b.GetHP()));
                bool done = false;
                APPoint_Cur--;
                enemy.OnSkillShot(new List<CharacterUnit>() { targets[0] }, enemy.Skills[0].skillData, () => done = true);
                while (!done)
                    yield return null;
                stage.GameEndCheck();
            }
        }

        if (stage.BattleTurn != TurnEnum.Enemy)
            yield break;
        yield return stage.StartCoroutine(stage.SwitchTurn());
        stage.StartRound();
    }

    List<CharacterUnit> PlayerTargets(CharacterUnit enemy)
    {
        return enemy.SearchCanAttackInRange().FindAll(x => x.CharacterFaction == Faction.Player && x.Cell != null);
    }

    /// <summary>
    /// The move cell closest to a player unit, if it is closer than where the enemy stands.
    /// </summary>
    HexCell NearestMoveHole(CharacterUnit enemy)
    {
        List<CharacterUnit> players = StageInfo.Inst.Players.FindAll(x => x.Cell != null);
        if (players.Count == 0)
            return null;
        System.Func<HexCell, int> dist = c =>
        {
            int best = int.MaxValue;
            for (int i = 0; i < players.Count; i++)
                best = Mathf.Min(best, c.DistanceTo(players[i].Cell));
            return best;
        };
        HexCell result = null;
        int bestDist = dist(enemy.Cell);
        List<HexCell> holes = enemy.GetMoveHoles(new List<HexCell>(StageInfo.Inst.Tiles));
        for (int i = 0; i < holes.Count; i++)
        {
            int d = dist(holes[i]);
            if (d < bestDist)
            {
                bestDist = d;
                result = holes[i];
            }
        }
        return result;
    }
}
