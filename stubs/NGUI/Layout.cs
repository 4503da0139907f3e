// Stand-in for NGUI: UIGrid and UITable, which lay out their active children on Reposition (or on the next frame
// after repositionNow), and UIScrollView with UIDragScrollView, which move the clipped panel they are on.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    // Cells in a line before the next line begins; 0 for one line.
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    // Puts the active children in cells, in their order, lines going right (or down) from the grid's origin.
    public void Reposition()
    {
        repositionNow = false;
        int x = 0, y = 0;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf) continue;
            float depth = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
    // Cells in a row before the next row begins; 0 for one row.
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    static Vector2 SizeOf(Transform t)
    {
        UIWidget w = t.GetComponent<UIWidget>();
        if (w == null) return Vector2.zero;
        Vector3 s = t.localScale;
        return new Vector2(w.width * Mathf.Abs(s.x), w.height * Mathf.Abs(s.y));
    }

    // Puts the active children in rows and columns sized to the largest widget of each, with padding round each.
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> cells = new List<Transform>();
        foreach (Transform t in transform)
            if (t.gameObject.activeSelf) cells.Add(t);
        int cols = columns > 0 ? columns : Mathf.Max(cells.Count, 1);
        int rows = (cells.Count + cols - 1) / cols;
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < cells.Count; i++)
        {
            Vector2 size = SizeOf(cells[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < cells.Count; c++)
            {
                Transform t = cells[r * cols + c];
                t.localPosition = new Vector3(x + padding.x, -(y + padding.y), t.localPosition.z);
                x += colWidth[c] + padding.x * 2f;
            }
            y += rowHeight[r] + padding.y * 2f;
        }
    }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement = Movement.Horizontal;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    Vector3 mStartPosition;
    Vector2 mStartOffset;
    bool mStartKept;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    void Awake() { KeepStart(); }

    void KeepStart()
    {
        if (mStartKept) return;
        mStartKept = true;
        mStartPosition = transform.localPosition;
        mStartOffset = panel.clipOffset;
    }

    // Moves the content by the amount; the panel's clip region moves the other way so it stays on screen.
    public void MoveRelative(Vector3 relative)
    {
        KeepStart();
        transform.localPosition += relative;
        Vector2 co = panel.clipOffset;
        panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
    }

    // Back to where the content started.
    public void ResetPosition()
    {
        KeepStart();
        transform.localPosition = mStartPosition;
        panel.clipOffset = mStartOffset;
    }

    // A drag over the view moves the content along the view's movement.
    public void Drag(Vector2 delta)
    {
        if (!enabled) return;
        if (movement == Movement.Horizontal) delta.y = 0f;
        else if (movement == Movement.Vertical) delta.x = 0f;
        MoveRelative(new Vector3(delta.x, delta.y, 0f));
    }
}

// On a widget inside a scroll view: dragging the widget drags the view.
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && scrollView != null) scrollView.Drag(delta);
    }
}
