/*
 * An obstacle that keeps a damage unit through the base class. On StartDmg it plays that skill's
 * attack animation on itself and the hit animation on the target, then applies the skill's first
 * effect to the target.
 */
using UnityEngine;

public class MagmaUnit : ObstacleUnit
{
    private Animator Anim;

    private void Awake()
    {
        Anim = transform.GetComponent<Animator>();
    }

    public override void Init(HexCell parent, TileData TData)
    {
        base.Init(parent,TData);
    }

    public override void CatchData(DmgUnit dmg)
    {
        base.CatchData(dmg);
    }

    public override void StartDmg()
    {
        Anim.Play(ObstacleDmg.skillData.AtkAnim);
        ObstacleDmg.AtkTarget.PlayAnim(ObstacleDmg.skillData.HitAnim);
        ObstacleDmg.ExcuteEffects(ObstacleDmg.skillData.Effect1, ObstacleDmg.AtkTarget);
    }
}
