using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tile of the battle board, added to the tile model by StageInfo.InitCell. Holds the tile
/// data, its hex coordinates and the masks that mark move, attack and skill targets.
/// </summary>
public class HexCell : MonoBehaviour
{
    /// <summary>
    /// Visibility of a board cell. StageInfo.InitTile hides every cell still at the default value.
    /// </summary>
    public enum TileVisibleType
    {
        None,
        Visible,
        DefaultDisable,
    }

    public HexCoordinates coordinates;
    public TileData TData;

    /// <summary>
    /// A unit stands on this cell.
    /// </summary>
    public bool IsTaken;
    public TileVisibleType IsVisible = TileVisibleType.Visible;
    public int MovementCost;

    #region 格子提示
    public GameObject MoveTileMask;
    public GameObject AtkTileMask;
    public GameObject SkillTileMask;
    public GameObject NoneHexMask;
    #endregion

    /// <summary>
    /// The unit standing on this cell, or null.
    /// </summary>
    public CharacterUnit GetCellCharacter()
    {
        return null;
    }

    /// <summary>
    /// The cells of Maps next to this one.
    /// </summary>
    public List<HexCell> GetNeighbours(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    #region 提示開關
    public void OpenArrow()
    {
    }

    public void CloseArrow()
    {
    }

    public void ShowMoveMask()
    {
    }

    public void CloseMoveMask()
    {
    }

    public void CloseAtkMask()
    {
    }

    public void CloseSkillMask()
    {
    }

    public void ShowNoneMask()
    {
    }

    public void CloseNoneMask()
    {
    }
    #endregion
}
