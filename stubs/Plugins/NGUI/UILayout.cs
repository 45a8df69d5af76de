// Stand-in for NGUI 2.x layout: UIGrid, UITable, UIDraggablePanel, NGUIMath (NGUI is not available here).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow = false;
    public bool sorted = false;
    public bool hideInactive = true;

    bool mStarted = false;

    void Start() { mStarted = true; Reposition(); }
    void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

    /// <summary>Places the children cell by cell (maxPerLine per row or column), sorted by name when sorted.</summary>
    public void Reposition()
    {
        if (!mStarted) { repositionNow = true; return; }
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (t != null && (!hideInactive || NGUITools.GetActive(t.gameObject))) list.Add(t);
        // Ordinal order puts every capital letter before every lowercase one, so "Zeta" comes
        // before "alpha". NGUI sorts with string.Compare, which puts "alpha" first.
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null) drag.UpdateScrollbars(true);
    }
}

/// <summary>Lays children out in columns by their widget bounds (a widget's size is its localScale in NGUI 2.x).</summary>
public class UITable : MonoBehaviour
{
    public delegate void OnReposition();
    public enum Direction { Down, Up }

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
    public bool sorted = false;
    public bool hideInactive = true;
    public bool repositionNow = false;
    public bool keepWithinPanel = false;
    public OnReposition onReposition;

    bool mStarted = false;

    public List<Transform> children
    {
        get
        {
            var list = new List<Transform>();
            foreach (Transform t in transform)
                if (t != null && t.gameObject != null && (!hideInactive || NGUITools.GetActive(t.gameObject))) list.Add(t);
            // Ordinal comparison, as in UIGrid; NGUI's string.Compare orders mixed-case names
            // differently.
            if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
            return list;
        }
    }

    void Start() { mStarted = true; Reposition(); }
    void LateUpdate() { if (repositionNow) { repositionNow = false; Reposition(); } }

    public void Reposition()
    {
        if (!mStarted) { repositionNow = true; return; }
        List<Transform> list = children;
        if (list.Count > 0) RepositionVariableSize(list);
        // Only UpdateScrollbars is called, and it does nothing here. NGUI's table with
        // keepWithinPanel also moves its content back within the panel's bounds.
        if (keepWithinPanel)
        {
            UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
            if (drag != null) drag.UpdateScrollbars(true);
        }
        if (onReposition != null) onReposition();
    }

    void RepositionVariableSize(List<Transform> list)
    {
        float xOffset = 0, yOffset = 0;
        int cols = columns > 0 ? list.Count / columns + 1 : 1;
        int rows = columns > 0 ? columns : list.Count;
        var bounds = new Bounds[cols, rows];
        var boundsRows = new Bounds[rows];
        var boundsCols = new Bounds[cols];
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t);
            Vector3 scale = t.localScale;
            b.min = Vector3.Scale(b.min, scale);
            b.max = Vector3.Scale(b.max, scale);
            bounds[y, x] = b;
            boundsRows[x].Encapsulate(b);
            boundsCols[y].Encapsulate(b);
            if (++x >= columns && columns > 0) { x = 0; ++y; }
        }
        x = 0; y = 0;
        foreach (Transform t in list)
        {
            Bounds b = bounds[y, x], br = boundsRows[x], bc = boundsCols[y];
            Vector3 pos = t.localPosition;
            pos.x = xOffset + b.extents.x - b.center.x + b.min.x - br.min.x + padding.x;
            float adjust = (b.max.y - b.min.y - bc.max.y + bc.min.y) * 0.5f - padding.y;
            pos.y = direction == Direction.Down ? -yOffset - b.extents.y - b.center.y + adjust : yOffset + b.extents.y - b.center.y + adjust;
            xOffset += br.max.x - br.min.x + padding.x * 2f;
            t.localPosition = pos;
            if (++x >= columns && columns > 0) { x = 0; ++y; xOffset = 0f; yOffset += bc.size.y + padding.y * 2f; }
        }
    }
}

/// <summary>Scrolls its content by moving its transform against the panel's clip range.</summary>
public class UIDraggablePanel : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
    public Vector2 relativePositionOnReset = Vector2.zero;

    UIPanel mPanel;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    void Awake() { mPanel = GetComponent<UIPanel>(); }

    public void ResetPosition()
    {
        SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
        SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
    }

    /// <summary>0..1 across the content in each direction: moves the content and the clip range to match.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        // NGUI first stops any SpringPanel that is moving the content (DisableSpring); this stub
        // does not.
        if (panel == null) return;
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 cr = panel.clipRange;
        float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
        float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
        if (panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= panel.clipSoftness.x; right += panel.clipSoftness.x;
            bottom -= panel.clipSoftness.y; top += panel.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);
        if (!updateScrollbars)
        {
            Vector3 pos = transform.localPosition;
            if (scale.x != 0f) pos.x += cr.x - ox;
            if (scale.y != 0f) pos.y += cr.y - oy;
            transform.localPosition = pos;
        }
        cr.x = ox; cr.y = oy;
        panel.clipRange = cr;
        if (updateScrollbars) UpdateScrollbars(false);
    }

    /// <summary>
    /// This body is empty, so no scrollbar is ever updated. NGUI's UIDraggablePanel sets its
    /// horizontal and vertical scrollbar values here from the content bounds and the clip range.
    /// </summary>
    public void UpdateScrollbars(bool recalculateBounds) { }
}

public static class NGUIMath
{
    /// <summary>Bounds of the active widgets under content, in relativeTo's local space (a widget spans its localScale around its pivot).</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (UIWidget w in widgets)
        {
            Vector2 po = w.pivotOffset;
            Vector2 size = w.relativeSize;
            float x0 = -po.x * size.x, x1 = (1f - po.x) * size.x, y0 = -po.y * size.y, y1 = (1f - po.y) * size.y;
            foreach (Vector3 c in new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) })
            {
                Vector3 v = relativeTo.InverseTransformPoint(w.transform.TransformPoint(c));
                vMin = Vector3.Min(vMin, v);
                vMax = Vector3.Max(vMax, v);
            }
        }
        var b = new Bounds(vMin, Vector3.zero);
        b.Encapsulate(vMax);
        return b;
    }
}
