/*
 * Range and movement rules on the hex grid for a mage unit, all read from the unit's current Cell.
 * SearchCanAttackInRange collects units from both sides that stand in the second-ring area built
 * from neighbours of neighbours. GetMoveHoles returns the adjacent cells that IsCellCanPut
 * accepts, and GetCannotMoveHoles returns the other adjacent cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicUnit : CharacterUnit {
    //-------------------------------------------------
    /// <summary>
    ///  可攻擊敵方範圍
    /// </summary>
    /// <returns></returns>
    public override List<CharacterUnit> SearchCanAttackInRange() {

        List<CharacterUnit> Unitlist = new List<CharacterUnit>();
        List<CharacterUnit> Returnlist = new List<CharacterUnit>();

        List<HexCell> Tileslist = new List<HexCell>(StageInfo.Inst.Tiles);

        // Both sides are searched, so the result can include allies as well as enemies.
        Unitlist.AddRange(StageInfo.Inst.Players);
        Unitlist.AddRange(StageInfo.Inst.Enemys);

        // The range is two rings: the unit's direct neighbours, then the neighbours of each of
        // those. The unit's own tile, a neighbour of every first-ring cell, is left out.
        List<HexCell> firstRing = Cell.GetNeighbours(new List<HexCell>(Tileslist));

        List<HexCell> range = new List<HexCell>();

        for (int i = 0; i < firstRing.Count; i++) {
            List<HexCell> ringNeighbours = firstRing[i].GetNeighbours(new List<HexCell>(Tileslist));
            for (int j = 0; j < ringNeighbours.Count; j++) {
                // The Contains check keeps each cell once, so a unit on a cell reached from two
                // first-ring cells is not added twice.
                if (!range.Contains(ringNeighbours[j]) && ringNeighbours[j] != Cell) {
                    range.Add(ringNeighbours[j]);
                }
            }
        }

        for (int i = 0; i < Unitlist.Count; i++) {
            CharacterUnit unit = Unitlist[i];
            for (int j = 0; j < range.Count; j++) {
                if (unit.Cell == range[j]) {
                    Returnlist.Add(unit);
                }
            }
        }

        return Returnlist;
    }

    /// <summary>
    ///  可走範圍
    /// </summary>
    /// <returns></returns>
    public override List<HexCell> GetMoveHoles(List<HexCell> Maps) {

        // Movement reaches only adjacent cells that pass IsCellCanPut, and the loop below keeps
        // one copy of each.
        List<HexCell> neighbours = Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(IsCellCanPut);
        List<HexCell> moveHoles = new List<HexCell>();

        for (int i = 0; i < neighbours.Count; i++) {
            if (!moveHoles.Contains(neighbours[i])) {
                moveHoles.Add(neighbours[i]);
            }
        }

        return moveHoles;
    }

    /// <summary>
    ///   不可走範圍
    /// </summary>
    /// <returns></returns>
    public override List<HexCell> GetCannotMoveHoles(List<HexCell> Maps) {

        List<HexCell> Neighbours = Cell.GetNeighbours(new List<HexCell>(Maps));
        // Removing the cells that pass IsCellCanPut from the neighbours leaves the adjacent cells
        // a move cannot use: with six neighbours of which four pass, two are returned.
        List<HexCell> result = Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(IsCellCanPut);
        List<HexCell> RemoveResult = new List<HexCell>();

        for (int i = 0;i < result.Count; i++)
        {
            if (Neighbours.Contains(result[i]))
            {
                RemoveResult.Add(result[i]);
            }
        }


        if (RemoveResult.Count > 0)
        {
            Neighbours.RemoveAll(
                delegate(HexCell x){
                    for (int i = 0; i < RemoveResult.Count; i++ )
                    {
                        if(x == RemoveResult[i])
                        {
                            return true;
                        }
                    }

                 return false; } );
        }
        
        return Neighbours;
   }
    
}
