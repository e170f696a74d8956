// Stand-in for NGUI's UIGrid, UITable, UIScrollView, UIDragScrollView and UICenterOnChild.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;
    public bool keepWithinPanel;
    public bool animateSmoothly;

    void Start()
    {
        Reposition();
    }

    internal static List<Transform> Children(Transform t, bool hideInactive, bool sorted)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            // The activeSelf test keeps a child whose own flag is on even while an ancestor is
            // inactive. NGUI's list goes through NGUITools.GetActive, which reads
            // activeInHierarchy.
            if (!hideInactive || child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        if (sorted)
        {
            list.Sort((a, b) => string.Compare(a.name, b.name));
        }
        return list;
    }

    public void Reposition()
    {
        int x = 0, y = 0;
        foreach (Transform t in Children(transform, hideInactive, sorted))
        {
            float z = t.localPosition.z;
            // animateSmoothly is never read, so children always jump to their cells. In NGUI,
            // setting it makes them spring toward their cells over time.
            t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (keepWithinPanel && panel != null)
        {
            panel.ConstrainTargetToBounds(transform);
        }
    }
}

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }

    public int columns;
    public Direction direction = Direction.Down;
    public bool sorted;
    public bool hideInactive = true;
    public bool keepWithinPanel;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    static Bounds Join(Bounds a, Bounds b)
    {
        Vector3 min = new Vector3(Mathf.Min(a.min.x, b.min.x), Mathf.Min(a.min.y, b.min.y), Mathf.Min(a.min.z, b.min.z));
        Vector3 max = new Vector3(Mathf.Max(a.max.x, b.max.x), Mathf.Max(a.max.y, b.max.y), Mathf.Max(a.max.z, b.max.z));
        return new Bounds((min + max) * 0.5f, max - min);
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> children = UIGrid.Children(transform, hideInactive, sorted);
        int cols = columns > 0 ? children.Count / columns + 1 : 1;
        int rows = columns > 0 ? columns : children.Count;
        Bounds[,] bounds = new Bounds[cols, rows];
        Bounds[] boundsRows = new Bounds[rows];
        Bounds[] boundsCols = new Bounds[cols];
        int x = 0, y = 0;
        foreach (Transform t in children)
        {
            Bounds b = NGUITools.CalculateRelativeWidgetBounds(t, t, !hideInactive);
            Vector3 s = t.localScale;
            b = new Bounds(new Vector3(b.center.x * s.x, b.center.y * s.y, b.center.z * s.z), new Vector3(b.size.x * s.x, b.size.y * s.y, b.size.z * s.z));
            bounds[y, x] = b;
            boundsRows[x] = Join(boundsRows[x], b);
            boundsCols[y] = Join(boundsCols[y], b);
            if (++x >= columns && columns > 0)
            {
                x = 0;
                ++y;
            }
        }
        x = 0;
        y = 0;
        float xOffset = 0f, yOffset = 0f;
        foreach (Transform t in children)
        {
            Bounds b = bounds[y, x], br = boundsRows[x], bc = boundsCols[y];
            Vector3 pos = t.localPosition;
            pos.x = xOffset + b.extents.x - b.center.x + b.min.x - br.min.x + padding.x;
            float shift = (b.max.y - b.min.y - bc.max.y + bc.min.y) * 0.5f - padding.y;
            pos.y = direction == Direction.Down ? -yOffset - b.extents.y - b.center.y + shift : yOffset + b.extents.y - b.center.y - shift;
            xOffset += br.max.x - br.min.x + padding.x * 2f;
            t.localPosition = pos;
            if (++x >= columns && columns > 0)
            {
                x = 0;
                ++y;
                xOffset = 0f;
                yOffset += bc.size.y + padding.y * 2f;
            }
        }
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (keepWithinPanel && panel != null)
        {
            panel.ConstrainTargetToBounds(transform);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    /// <summary>
    /// smoothDragStart, scrollWheelFactor, relativePositionOnReset and showScrollBars are never
    /// read in this stub. In NGUI they drive, in turn, the start of a drag, the scroll wheel step,
    /// the position used on reset and when the scroll bars are shown.
    /// </summary>
    public bool smoothDragStart = true;
    public float momentumAmount = 35f;
    public float scrollWheelFactor = 0.25f;
    public Vector2 relativePositionOnReset = Vector2.zero;
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public Vector3 currentMomentum = Vector3.zero;
    internal Action onDragFinished;
    UIPanel mPanel;
    bool mPressed;
    bool mSpring;
    Vector3 mSpringTarget;

    UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    Bounds bounds
    {
        get { return NGUITools.CalculateRelativeWidgetBounds(transform, transform, false); }
    }

    bool shouldMove
    {
        get
        {
            Vector4 cr = panel.finalClipRegion;
            Bounds b = bounds;
            bool h = canMoveHorizontally && (b.min.x < cr.x - cr.z * 0.5f || b.max.x > cr.x + cr.z * 0.5f);
            return h || (canMoveVertically && (b.min.y < cr.y - cr.w * 0.5f || b.max.y > cr.y + cr.w * 0.5f));
        }
    }

    Vector3 ConstrainOffset()
    {
        Bounds b = bounds;
        Vector3 c = panel.CalculateConstrainOffset(b.min, b.max);
        if (!canMoveHorizontally) c.x = 0f;
        if (!canMoveVertically) c.y = 0f;
        return c;
    }

    void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
        UpdateScrollbars();
    }

    internal void SpringTo(Vector3 localPosition)
    {
        mSpringTarget = localPosition;
        mSpring = true;
    }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Bounds b = bounds;
        Vector3 c = panel.CalculateConstrainOffset(b.min, b.max);
        if (!horizontal) c.x = 0f;
        if (!vertical) c.y = 0f;
        if (c.sqrMagnitude <= 0.1f)
        {
            return false;
        }
        // A non-instant restriction always springs here, even when dragEffect is Momentum. NGUI
        // springs only under MomentumAndSpring and otherwise moves the content at once.
        if (instant)
        {
            MoveRelative(c);
            currentMomentum = Vector3.zero;
        }
        else
        {
            SpringTo(transform.localPosition + c);
        }
        return true;
    }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        mSpring = false;
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y)
        {
            return;
        }
        Vector4 clip = panel.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
        if (panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= panel.clipSoftness.x;
            right += panel.clipSoftness.x;
            bottom -= panel.clipSoftness.y;
            top += panel.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);
        Vector3 rel = new Vector3(canMoveHorizontally ? clip.x - ox : 0f, canMoveVertically ? clip.y - oy : 0f, 0f);
        if (updateScrollbars)
        {
            MoveRelative(rel);
        }
        else
        {
            transform.localPosition += rel;
            panel.clipOffset = new Vector2(panel.clipOffset.x - rel.x, panel.clipOffset.y - rel.y);
        }
    }

    void UpdateScrollbars()
    {
        if (horizontalScrollBar == null && verticalScrollBar == null)
        {
            return;
        }
        Bounds b = bounds;
        Vector4 clip = panel.finalClipRegion;
        SetBar(horizontalScrollBar, clip.x - clip.z * 0.5f - b.min.x, b.max.x - clip.x - clip.z * 0.5f, b.size.x, clip.z, false);
        SetBar(verticalScrollBar, clip.y - clip.w * 0.5f - b.min.y, b.max.y - clip.y - clip.w * 0.5f, b.size.y, clip.w, true);
    }

    static void SetBar(UIProgressBar bar, float lo, float hi, float content, float view, bool inverted)
    {
        if (bar == null)
        {
            return;
        }
        float total = lo + hi;
        bar.value = total > 0.001f ? (inverted ? 1f - lo / total : lo / total) : 0f;
        UIScrollBar sb = bar as UIScrollBar;
        if (sb != null)
        {
            sb.barSize = content > 0f ? Mathf.Clamp01(view / content) : 1f;
        }
    }

    public void Press(bool pressed)
    {
        mPressed = pressed;
        if (pressed)
        {
            currentMomentum = Vector3.zero;
            mSpring = false;
            return;
        }
        if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None)
        {
            RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
        }
        if (currentMomentum == Vector3.zero && onDragFinished != null)
        {
            onDragFinished();
        }
    }

    public void Drag(Vector2 delta)
    {
        Camera cam = UICamera.currentCamera;
        if (cam == null || (disableDragIfFits && !shouldMove))
        {
            return;
        }
        float z = cam.WorldToScreenPoint(transform.position).z;
        Vector3 w0 = cam.ScreenToWorldPoint(new Vector3(0f, 0f, z));
        Vector3 w1 = cam.ScreenToWorldPoint(new Vector3(delta.x, delta.y, z));
        Transform parent = transform.parent;
        Vector3 offset = parent != null ? parent.InverseTransformPoint(w1) - parent.InverseTransformPoint(w0) : w1 - w0;
        if (!canMoveHorizontally) offset.x = 0f;
        if (!canMoveVertically) offset.y = 0f;
        offset.z = 0f;
        if (dragEffect != DragEffect.None)
        {
            currentMomentum = Vector3.Lerp(currentMomentum, currentMomentum + offset * (0.01f * momentumAmount), 0.67f);
        }
        if (restrictWithinPanel && dragEffect == DragEffect.MomentumAndSpring && ConstrainOffset().magnitude > 1f)
        {
            offset *= 0.5f;
            currentMomentum *= 0.5f;
        }
        MoveRelative(offset);
        if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None && dragEffect != DragEffect.MomentumAndSpring)
        {
            RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
        }
    }

    void LateUpdate()
    {
        float dt = Mathf.Min(RealTime.deltaTime, 1f);
        if (mSpring)
        {
            Vector3 pos = transform.localPosition;
            Vector3 next = Vector3.Lerp(pos, mSpringTarget, 1f - Mathf.Exp(-13f * dt));
            if ((next - mSpringTarget).sqrMagnitude < 0.01f)
            {
                next = mSpringTarget;
                mSpring = false;
            }
            MoveRelative(next - pos);
        }
        if (mPressed || currentMomentum == Vector3.zero)
        {
            return;
        }
        float damp = 1f - 9f * 0.001f;
        float total = Mathf.Pow(damp, Mathf.RoundToInt(dt * 1000f));
        Vector3 offset = currentMomentum * ((total - 1f) / Mathf.Log(damp)) * 0.06f;
        currentMomentum *= total;
        MoveRelative(offset);
        if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None && RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically))
        {
            currentMomentum = Vector3.zero;
        }
        if (currentMomentum.magnitude < 0.0001f)
        {
            currentMomentum = Vector3.zero;
            if (onDragFinished != null)
            {
                onDragFinished();
            }
        }
    }
}

/// <summary>
/// This stub has no OnScroll handler, so scroll wheel input over this object goes nowhere. NGUI's
/// version forwards it to the scroll view's Scroll.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null)
        {
            scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        }
    }

    void OnPress(bool pressed)
    {
        if (enabled && scrollView != null)
        {
            scrollView.Press(pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && scrollView != null)
        {
            scrollView.Drag(delta);
        }
    }
}

// Springs the scroll view so that the child of this object nearest to the panel's centre sits in the centre.
public class UICenterOnChild : MonoBehaviour
{
    UIScrollView mScrollView;

    void Start()
    {
        mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mScrollView != null)
        {
            mScrollView.onDragFinished += Recenter;
            Recenter();
        }
    }

    public void Recenter()
    {
        // mScrollView is not looked up or checked here, so a call with no UIScrollView above this
        // object throws. NGUI's Recenter searches for one and logs a warning when none is found.
        UIPanel panel = mScrollView.GetComponent<UIPanel>();
        Vector4 cr = panel.finalClipRegion;
        Vector3 center = panel.cachedTransform.TransformPoint(new Vector3(cr.x, cr.y));
        Transform closest = null;
        float min = float.MaxValue;
        foreach (Transform t in UIGrid.Children(transform, true, false))
        {
            float d = (t.position - center).sqrMagnitude;
            if (d < min)
            {
                min = d;
                closest = t;
            }
        }
        if (closest == null)
        {
            return;
        }
        Vector3 offset = panel.cachedTransform.InverseTransformPoint(closest.position) - new Vector3(cr.x, cr.y);
        if (mScrollView.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
        if (mScrollView.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
        offset.z = 0f;
        mScrollView.SpringTo(mScrollView.transform.localPosition - offset);
    }
}
