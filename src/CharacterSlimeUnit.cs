using UnityEngine;

/// <summary>
/// The slime walking on a camp map, added to the slime model by LocalCampStage.InitTile.
/// </summary>
public class CharacterSlimeUnit : MonoBehaviour
{
    /// <summary>
    /// Facing of the slime; the value is its Y angle in degrees.
    /// </summary>
    public enum Forward
    {
        forward,
    }

    public Animator Anim;

    /// <summary>
    /// The camp tile the slime stands on.
    /// </summary>
    public HexCellLocal Cell;
    public Forward Direction;

    void Awake()
    {
        Anim = GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Whether the slime can walk onto the cell.
    /// </summary>
    public bool IsCellTraversable(HexCellLocal cell)
    {
        return false;
    }

    #region 動畫與方向
    public void PlayAnim(string animName)
    {
    }

    /// <summary>
    /// Length in seconds of the clip whose name contains clipName.
    /// </summary>
    public float GetAnimClipTime(string clipName)
    {
        return 0;
    }

    /// <summary>
    /// Turns the slime to face the cell it steps to next.
    /// </summary>
    public void Turned(HexCellLocal cell)
    {
    }

    public void SetCharacterForward(Vector3 eulerAngles)
    {
    }
    #endregion

    /// <summary>
    /// Takes value from the slime's HP.
    /// </summary>
    public void LessHp(int value)
    {
    }
}
