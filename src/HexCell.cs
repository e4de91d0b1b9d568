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
        DefaultDisable,
        Visible,
    }

    public HexCoordinates coordinates;
    public TileData TData;

    /// <summary>
    /// A unit stands on this cell.
    /// </summary>
    public bool IsTaken;
    public TileVisibleType IsVisible = TileVisibleType.Visible;
    public int MovementCost = 1;

    #region 格子提示
    public GameObject MoveTileMask;
    public GameObject AtkTileMask;
    public GameObject SkillTileMask;
    public GameObject NoneHexMask;
    public GameObject ArrowObj;
    #endregion

    void Awake()
    {
        MoveTileMask = FindMask("MoveMask");
        AtkTileMask = FindMask("AtkMask");
        SkillTileMask = FindMask("SkillMask");
        NoneHexMask = FindMask("NoneMask");
        ArrowObj = FindMask("Arrow");
    }

    GameObject FindMask(string maskName)
    {
        Transform t = transform.Find(maskName);
        return t != null ? t.gameObject : null;
    }

    /// <summary>
    /// The unit standing on this cell, or null.
    /// </summary>
    public CharacterUnit GetCellCharacter()
    {
        return StageInfo.Inst.CellToExangeCharacter(this);
    }

    /// <summary>
    /// Steps between this cell and other on the hex grid.
    /// </summary>
    public int DistanceTo(HexCell other)
    {
        int dx = Mathf.Abs(coordinates.X - other.coordinates.X);
        int dy = Mathf.Abs(coordinates.Y - other.coordinates.Y);
        int dz = Mathf.Abs(coordinates.Z - other.coordinates.Z);
        return (dx + dy + dz) / 2;
    }

    /// <summary>
    /// The cells of Maps next to this one; hidden corner cells are left out.
    /// </summary>
    public List<HexCell> GetNeighbours(List<HexCell> Maps)
    {
        return Maps.FindAll(x => x != null && x.IsVisible != TileVisibleType.DefaultDisable && DistanceTo(x) == 1);
    }

    #region 提示開關
    public void OpenArrow()
    {
        if (ArrowObj) ArrowObj.SetActive(true);
    }

    public void CloseArrow()
    {
        if (ArrowObj) ArrowObj.SetActive(false);
    }

    public void ShowMoveMask()
    {
        MoveTileMask.SetActive(true);
    }

    public void CloseMoveMask()
    {
        MoveTileMask.SetActive(false);
    }

    public void CloseAtkMask()
    {
        AtkTileMask.SetActive(false);
    }

    public void CloseSkillMask()
    {
        SkillTileMask.SetActive(false);
    }

    public void ShowNoneMask()
    {
        NoneHexMask.SetActive(true);
    }

    public void CloseNoneMask()
    {
        NoneHexMask.SetActive(false);
    }
    #endregion
}
