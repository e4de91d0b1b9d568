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
        //面向鏡頭
        forward = 180,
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
        // 2 and 11 are mountains, 12 the placeholders of empty slots.
        byte tileClass = cell.CData.TileClass;
        return tileClass != 2 && tileClass != 11 && tileClass != 12;
    }

    #region 動畫與方向
    public void PlayAnim(string animName)
    {
        Anim.SetBool("ToMove", animName == "move");
        Anim.Play(animName);
    }

    /// <summary>
    /// Length in seconds of the clip whose name contains clipName.
    /// </summary>
    public float GetAnimClipTime(string clipName)
    {
        AnimationClip[] clips = Anim.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name.Contains(clipName))
            {
                return clips[i].length;
            }
        }
        return 0;
    }

    /// <summary>
    /// Turns the slime to face the cell it steps to next.
    /// </summary>
    public void Turned(HexCellLocal cell)
    {
        transform.LookAt(new Vector3(cell.transform.position.x, transform.position.y, cell.transform.position.z));
    }

    public void SetCharacterForward(Vector3 eulerAngles)
    {
        transform.eulerAngles = eulerAngles;
    }
    #endregion

    /// <summary>
    /// Takes value from the slime's HP.
    /// </summary>
    public void LessHp(int value)
    {
        GameMain.saveData.Hp = System.Math.Max(0, GameMain.saveData.Hp - value);
    }
}
