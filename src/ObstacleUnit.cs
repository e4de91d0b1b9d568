using UnityEngine;

/// <summary>
/// Base for a hex tile obstacle; subclasses override Init, CatchData and StartDmg.
/// </summary>
public class ObstacleUnit : MonoBehaviour {
    TileData data;
    public HexCell parentCell;
    protected DmgUnit ObstacleDmg;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public virtual void Init(HexCell parent,TileData TData)
    {
        data = TData;
        parentCell = parent;
    }

    /// <summary>
    /// Keeps the damage for a later StartDmg; the base StartDmg does nothing.
    /// </summary>
    public virtual void CatchData(DmgUnit dmg)
    {
        ObstacleDmg = dmg;
    }

    public virtual void StartDmg()
    {
    }
}
