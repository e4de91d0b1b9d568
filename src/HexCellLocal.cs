using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tile of a camp map, added to the tile model by LocalCampStage.InitTile. Holds the camp
/// tile data, its hex coordinates, the move mask and the decoration standing on it (an NPC, a
/// chest, a teleport).
/// </summary>
public class HexCellLocal : MonoBehaviour
{
    public HexCoordinates coordinates;
    public CampMapData CData;

    public GameObject MoveTileMask;

    public void Init(CampMapData data)
    {
        CData = data;
    }

    /// <summary>
    /// The cells of Maps next to this one.
    /// </summary>
    public List<HexCellLocal> GetNeighbours(List<HexCellLocal> Maps)
    {
        return new List<HexCellLocal>();
    }

    #region 可移動提示
    public void ShowMoveMask()
    {
    }

    public void CloseMoveMask()
    {
    }
    #endregion

    #region 地上物
    /// <summary>
    /// Puts obj on this tile as its decoration.
    /// </summary>
    public void SetDecorate(GameObject obj)
    {
    }

    /// <summary>
    /// The decoration on this tile, or null.
    /// </summary>
    public GameObject GetDecorate()
    {
        return null;
    }

    public void PlayDecorate()
    {
    }

    /// <summary>
    /// Opens the chest on this tile, with its particles at position.
    /// </summary>
    public void OpenTreasure(Vector3 position)
    {
    }

    public void DisableDecorate()
    {
    }
    #endregion
}
