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
    // The class-12 placeholder cells of InitTile are never given a row, so they keep this one.
    public CampMapData CData = new CampMapData { TileClass = 12 };

    public GameObject MoveTileMask;

    GameObject Decorate;

    public void Init(CampMapData data)
    {
        CData = data;

        //可移動提示, 平時關閉
        MoveTileMask = GameMain.Inst.GetModel("Tile", "MoveTileMask");
        if (MoveTileMask != null)
        {
            MoveTileMask.transform.SetParent(transform, false);
            MoveTileMask.SetActive(false);
        }
    }

    /// <summary>
    /// The cells of Maps next to this one.
    /// </summary>
    public List<HexCellLocal> GetNeighbours(List<HexCellLocal> Maps)
    {
        List<HexCellLocal> neighbours = new List<HexCellLocal>();
        for (int i = 0; i < Maps.Count; i++)
        {
            HexCellLocal cell = Maps[i];
            //空格子不算
            if (cell.CData.TileClass == 12 || cell == this)
            {
                continue;
            }

            int dx = cell.coordinates.X - coordinates.X;
            int dy = cell.coordinates.Y - coordinates.Y;
            int dz = cell.coordinates.Z - coordinates.Z;
            // Cube distance: a neighbour is one step away on two of the three axes.
            if ((Mathf.Abs(dx) + Mathf.Abs(dy) + Mathf.Abs(dz)) / 2 == 1)
            {
                neighbours.Add(cell);
            }
        }
        return neighbours;
    }

    #region 可移動提示
    public void ShowMoveMask()
    {
        MoveTileMask.SetActive(true);
    }

    public void CloseMoveMask()
    {
        MoveTileMask.SetActive(false);
    }
    #endregion

    #region 地上物
    /// <summary>
    /// Puts obj on this tile as its decoration.
    /// </summary>
    public void SetDecorate(GameObject obj)
    {
        Decorate = obj;
        // Kept local, so the rotation set before cancels the tile's own.
        obj.transform.SetParent(transform, false);
        obj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The decoration on this tile, or null.
    /// </summary>
    public GameObject GetDecorate()
    {
        return Decorate;
    }

    public void PlayDecorate()
    {
        if (Decorate != null && Decorate.GetComponentInChildren<Animator>() != null)
        {
            Decorate.GetComponentInChildren<Animator>().Play("attack");
        }
    }

    /// <summary>
    /// Opens the chest on this tile, with its particles at position.
    /// </summary>
    public void OpenTreasure(Vector3 position)
    {
        if (Decorate != null && Decorate.GetComponentInChildren<Animator>() != null)
        {
            Decorate.GetComponentInChildren<Animator>().Play("open");
        }

        FXMotion fx = ParticlePool.Inst.LoadParticle(9828);
        if (fx)
        {
            fx.transform.position = position;
            fx.gameObject.SetActive(true);
        }
    }

    public void DisableDecorate()
    {
        if (Decorate == null)
        {
            return;
        }

        //移除頭上的提示與對話
        NPCTipHint hint = Decorate.GetComponent<NPCTipHint>();
        if (hint != null)
        {
            hint.Remove();
        }
        NPCUnderTip under = Decorate.GetComponent<NPCUnderTip>();
        if (under != null && under.TalkObj)
        {
            under.RemoveTalk();
        }
        MonsterTalkSelf talk = Decorate.GetComponent<MonsterTalkSelf>();
        if (talk != null && talk.TalkObj)
        {
            talk.RemoveTalk();
        }

        Destroy(Decorate);
        Decorate = null;
    }
    #endregion
}
