using UnityEngine;

/// <summary>
/// Fire trap on a board tile (tile class 3); it burns the unit standing on it at the end of
/// that unit's turn.
/// </summary>
public class TrapUnit : ObstacleUnit
{
    private Animator Anim;

    private void Awake()
    {
        Anim = transform.GetComponent<Animator>();
    }

    public override void Init(HexCell parent, TileData TData)
    {
        base.Init(parent, TData);
    }

    public override void CatchData(DmgUnit dmg)
    {
        base.CatchData(dmg);
    }

    /// <summary>
    /// Plays the damage kept by CatchData on its target.
    /// </summary>
    public override void StartDmg()
    {
        if (Anim != null)
            Anim.Play(ObstacleDmg.skillData.AtkAnim);
        ObstacleDmg.AtkTarget.PlayAnim(ObstacleDmg.skillData.HitAnim);
        ObstacleDmg.ExcuteEffects(ObstacleDmg.skillData.Effect1, ObstacleDmg.AtkTarget);
    }
}
