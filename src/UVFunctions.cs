/*
 * Points a four-vertex quad's UVs at one rectangular cell of a texture sheet, optionally flipped
 * left to right. SetUVByPixelSizes turns a cell column and row, counted from the top-left in cell
 * units, into UV units with origin bottom-left and passes them to SetUV.
 */
using UnityEngine;

public static class UVFunctions
{
    public static void SetUV(Vector2 start, Vector2 uvCellSize, bool mirrored, Mesh mesh)
    {
        var newUVs = new Vector2[4];

        if (mirrored == false)
        {
            newUVs[0] = start + uvCellSize;
            newUVs[1] = start + (Vector2.right * uvCellSize.x);
            newUVs[2] = start + (Vector2.up * uvCellSize.y);
            newUVs[3] = start;
        }
        else
        {
            newUVs[0] = start + (Vector2.up * uvCellSize.y);
            newUVs[1] = start;
            newUVs[2] = start + uvCellSize;
            newUVs[3] = start + (Vector2.right * uvCellSize.x);
        }

        mesh.uv = newUVs;
    }

    public static void SetUVByPixelSizes(Vector2 startingCell, Vector2 cellPXSize, bool mirror, Mesh mesh, Texture texture)
    {
        // Example: cell (3, 0) with 48-pixel cells on a 480 × 48 texture gives start (0.3, 0) and
        // size (0.1, 1).
        var realStart = new Vector2((startingCell.x * cellPXSize.x) / texture.width, (texture.height - (startingCell.y + 1) * cellPXSize.y) / texture.height);
        var realUVCellSize = new Vector2(cellPXSize.x / texture.width, cellPXSize.y / texture.height);

        SetUV(realStart, realUVCellSize, mirror, mesh);
    }
}
