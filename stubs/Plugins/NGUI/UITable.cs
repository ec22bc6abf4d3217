// Part of the NGUI stand-in: UITable, which lays its children out in rows and columns that fit their widgets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the children out in rows of `columns` cells; a column is as wide and a row as high as its
/// largest child (the rectangle its widgets cover). At start, on Reposition, or after repositionNow.
/// </summary>
public class UITable : UIWidgetContainer
{
    public enum Direction { Down, Up }

    /// <summary>Cells per row; 0 for one row.</summary>
    public int columns;

    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;

    /// <summary>The rectangle (min x, min y, max x, max y) the child's active widgets cover, in its own space.</summary>
    static Vector4 CellBounds(Transform child)
    {
        bool any = false;
        Vector4 r = Vector4.zero;
        foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            Vector3 s = w.transform.lossyScale, ps = child.lossyScale;
            float hw = w.width * 0.5f * (ps.x != 0f ? s.x / ps.x : 1f);
            float hh = w.height * 0.5f * (ps.y != 0f ? s.y / ps.y : 1f);
            Vector3 c = child.InverseTransformPoint(w.transform.position);
            Vector4 b = new Vector4(c.x - hw, c.y - hh, c.x + hw, c.y + hh);
            if (!any) { r = b; any = true; }
            else r = new Vector4(Mathf.Min(r.x, b.x), Mathf.Min(r.y, b.y), Mathf.Max(r.z, b.z), Mathf.Max(r.w, b.w));
        }
        return r;
    }

    public override void Reposition()
    {
        repositionNow = false;
        List<Transform> children = GetChildList();
        if (children.Count == 0) return;
        int cols = columns > 0 ? columns : children.Count;
        int rows = (children.Count + cols - 1) / cols;
        Vector4[] bounds = new Vector4[children.Count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < children.Count; i++)
        {
            Vector4 b = bounds[i] = CellBounds(children[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.z - b.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.w - b.y);
        }
        float y = 0f;
        for (int row = 0; row < rows; row++)
        {
            float x = 0f;
            for (int col = 0; col < cols; col++)
            {
                int i = row * cols + col;
                if (i >= children.Count) break;
                Transform t = children[i];
                Vector4 b = bounds[i];
                float px = x + padding.x - b.x;
                float py = direction == Direction.Down ? y - padding.y - b.w : y + padding.y - b.y;
                t.localPosition = new Vector3(px, py, t.localPosition.z);
                x += colWidth[col] + padding.x * 2f;
            }
            float step = rowHeight[row] + padding.y * 2f;
            y += direction == Direction.Down ? -step : step;
        }
    }
}
