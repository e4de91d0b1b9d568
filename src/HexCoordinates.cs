using UnityEngine;

/// <summary>
/// Cube coordinates of a hex cell, where X + Y + Z = 0. Cells are sqrt(3) wide and rows 1.5
/// apart, every odd row shifted half a cell, as StageInfo and LocalCampStage lay out their tiles.
/// </summary>
[System.Serializable]
public struct HexCoordinates
{
    //一格的內半徑與外半徑
    const float InnerRadius = 0.8660254f;
    const float OuterRadius = 1f;

    [SerializeField]
    private int x, z;

    public int X
    {
        get { return x; }
    }

    public int Z
    {
        get { return z; }
    }

    public int Y
    {
        get { return -x - z; }
    }

    public HexCoordinates(int x, int z)
    {
        this.x = x;
        this.z = z;
    }

    /// <summary>
    /// Column and row of the grid to cube coordinates. Every two rows move the row start one
    /// step back in X, e.g. column 1, row 2 gives X = 0, Z = 2.
    /// </summary>
    public static HexCoordinates FromOffsetCoordinates(int x, int z)
    {
        return new HexCoordinates(x - z / 2, z);
    }

    /// <summary>
    /// Position in the grid's local space to the coordinates of the cell it falls in.
    /// </summary>
    public static HexCoordinates FromPosition(Vector3 position)
    {
        float x = position.x / (InnerRadius * 2f);
        float y = -x;

        // Each row moves half a cell along X, so the row offset is taken off both axes.
        float offset = position.z / (OuterRadius * 3f);
        x -= offset;
        y -= offset;

        int iX = Mathf.RoundToInt(x);
        int iY = Mathf.RoundToInt(y);
        int iZ = Mathf.RoundToInt(-x - y);

        // Near a cell edge the rounded values may not add up to zero; the axis that was rounded
        // the most is rebuilt from the other two.
        if (iX + iY + iZ != 0)
        {
            float dX = Mathf.Abs(x - iX);
            float dY = Mathf.Abs(y - iY);
            float dZ = Mathf.Abs(-x - y - iZ);

            if (dX > dY && dX > dZ)
            {
                iX = -iY - iZ;
            }
            else if (dZ > dY)
            {
                iZ = -iX - iY;
            }
        }

        return new HexCoordinates(iX, iZ);
    }
}
