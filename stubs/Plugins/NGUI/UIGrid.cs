// Part of the NGUI stand-in: UIGrid, which lays its children out in cells of a fixed size.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the children out in rows (Horizontal) or columns (Vertical) of at most maxPerLine cells, at
/// start, on Reposition, or on the Update after repositionNow is set.
/// </summary>
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;

    /// <summary>Cells per row (Horizontal) or per column (Vertical); 0 for one unbroken line.</summary>
    public int maxPerLine;

    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public override void Reposition()
    {
        repositionNow = false;
        List<Transform> children = GetChildList();
        int x = 0, y = 0;
        foreach (Transform t in children)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
