// Stand-in for NGUI's widgets, panels, atlases, fonts, UIRoot, UIAnchor and UIStretch (nothing is drawn here).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    Transform mTrans;

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }

    public abstract float alpha { get; set; }

    public float finalAlpha
    {
        get
        {
            UIRect parent = NGUITools.FindInParents<UIRect>(cachedTransform.parent);
            return parent == null ? alpha : alpha * parent.finalAlpha;
        }
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int width = 100;
    public int height = 100;
    public int depth;
    public float aspectRatio = 1f;
    public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public UIPanel panel
    {
        get { return NGUITools.FindInParents<UIPanel>(gameObject); }
    }

    public Vector3[] localCorners
    {
        get
        {
            float x0 = -((int)pivot % 3) * 0.5f * width;
            float y0 = -(1f - (int)pivot / 3 * 0.5f) * height;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y0 + height), new Vector3(x0 + width, y0 + height), new Vector3(x0 + width, y0) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; ++i)
            {
                c[i] = cachedTransform.TransformPoint(c[i]);
            }
            return c;
        }
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = cachedTransform.localPosition;
        cachedTransform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        Vector3 ls = cachedTransform.localScale;
        cachedTransform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
    }

    public bool isVisible
    {
        get
        {
            UIPanel p = panel;
            return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f && (p == null || p.IsVisible(this));
        }
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
    public enum Crispness { Never, OnDesktop, Always }

    public string text = "";
    public int fontSize = 16;
    public FontStyle fontStyle;
    public UIFont bitmapFont;
    public int maxLineCount;
    public bool supportEncoding = true;
    public Effect effectStyle;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public Overflow overflowMethod;
    public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;
    public int spacingX;
    public int spacingY;
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum AdvancedType { Invisible, Sliced, Tiled }

    public Type type;
    public FillDirection fillDirection = FillDirection.Radial360;
    public float fillAmount = 1f;
    public bool invert;
    public AdvancedType centerType = AdvancedType.Sliced;
    public AdvancedType leftType = AdvancedType.Sliced;
    public AdvancedType rightType = AdvancedType.Sliced;
    public AdvancedType topType = AdvancedType.Sliced;
    public AdvancedType bottomType = AdvancedType.Sliced;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mainTexture != null)
        {
            width = mainTexture.width;
            height = mainTexture.height;
        }
    }
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}

public class UIFont : MonoBehaviour
{
}

public class UIDrawCall
{
    public enum Clipping { None = 0, AlphaClip = 2, SoftClip = 3, ConstrainButDontClip = 4 }
}

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    public OnClippingMoved onClipMove;
    public UIDrawCall.Clipping clipping;
    public Vector4 baseClipRegion;
    public Vector2 clipSoftness = new Vector2(4f, 4f);
    public int depth;
    public bool showInPanelTool = true;
    public bool generateNormals;
    public bool widgetsAreStatic;
    public bool cullWhileDragging;
    public bool alwaysOnScreen;
    public bool anchorOffset;
    float mAlpha = 1f;
    Vector2 mClipOffset;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset != value)
            {
                mClipOffset = value;
                if (onClipMove != null)
                {
                    onClipMove(this);
                }
            }
        }
    }

    public Vector4 finalClipRegion
    {
        get { return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, baseClipRegion.z, baseClipRegion.w); }
    }

    // Widgets are not batched into draw calls here, so there is nothing to rebuild.
    public void Refresh()
    {
    }

    public bool IsVisible(UIWidget w)
    {
        if (clipping == UIDrawCall.Clipping.None || clipping == UIDrawCall.Clipping.ConstrainButDontClip)
        {
            return true;
        }
        Vector4 cr = finalClipRegion;
        Bounds b = NGUITools.WidgetBounds(cachedTransform, new[] { w }, true);
        return b.max.x > cr.x - cr.z * 0.5f && b.min.x < cr.x + cr.z * 0.5f && b.max.y > cr.y - cr.w * 0.5f && b.min.y < cr.y + cr.w * 0.5f;
    }

    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        Vector2 minArea = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
        Vector2 maxArea = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
        if (clipping == UIDrawCall.Clipping.SoftClip)
        {
            minArea += clipSoftness;
            maxArea -= clipSoftness;
        }
        Vector2 offset = Vector2.zero;
        float diffX = (max.x - min.x) - (maxArea.x - minArea.x);
        float diffY = (max.y - min.y) - (maxArea.y - minArea.y);
        if (diffX > 0f)
        {
            minArea.x -= diffX;
            maxArea.x += diffX;
        }
        if (diffY > 0f)
        {
            minArea.y -= diffY;
            maxArea.y += diffY;
        }
        if (min.x < minArea.x) offset.x += minArea.x - min.x;
        if (max.x > maxArea.x) offset.x -= max.x - maxArea.x;
        if (min.y < minArea.y) offset.y += minArea.y - min.y;
        if (max.y > maxArea.y) offset.y -= max.y - maxArea.y;
        return offset;
    }

    public void ConstrainTargetToBounds(Transform target)
    {
        Bounds b = NGUITools.CalculateRelativeWidgetBounds(cachedTransform, target, false);
        target.localPosition += CalculateConstrainOffset(b.min, b.max);
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    public int activeHeight
    {
        get
        {
            int h = Mathf.Max(2, Screen.height);
            // FixedSizeOnMobiles gives manualHeight on every platform here, while NGUI uses that
            // fixed height only on mobile platforms and falls back to the PixelPerfect clamp
            // elsewhere. With the defaults, a 1080-pixel screen under PixelPerfect gives
            // Clamp(1080, 320, 1536) = 1080, so pixelSizeAdjustment is 1 and the root scale is
            // 2/1080.
            return scalingStyle == Scaling.PixelPerfect ? Mathf.Clamp(h, minimumHeight, maximumHeight) : manualHeight;
        }
    }

    public float pixelSizeAdjustment
    {
        get { return (float)activeHeight / Mathf.Max(2, Screen.height); }
    }

    void Start()
    {
        Update();
    }

    void Update()
    {
        float size = 2f / activeHeight;
        transform.localScale = new Vector3(size, size, size);
    }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Camera uiCamera;
    public GameObject container;
    public Side side = Side.Center;
    public bool runOnlyOnce = true;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;

    void Update()
    {
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraByLayer(gameObject.layer);
        }
        if (uiCamera == null)
        {
            return;
        }
        Rect r = UIStretch.ScreenRect(uiCamera, container);
        int s = (int)side;
        float x = s <= 2 ? r.xMin : s >= 4 && s <= 6 ? r.xMax : r.center.x;
        float y = s == 0 || s == 6 || s == 7 ? r.yMin : s >= 2 && s <= 4 ? r.yMax : r.center.y;
        Vector3 v = new Vector3(x + pixelOffset.x + relativeOffset.x * r.width, y + pixelOffset.y + relativeOffset.y * r.height, uiCamera.WorldToScreenPoint(transform.position).z);
        transform.position = uiCamera.ScreenToWorldPoint(v);
        if (runOnlyOnce)
        {
            enabled = false;
        }
    }
}

public class UIStretch : MonoBehaviour
{
    public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }

    public Camera uiCamera;
    public GameObject container;
    public Style style;
    public bool runOnlyOnce = true;
    public Vector2 relativeSize = Vector2.one;
    public Vector2 initialSize = Vector2.one;
    public Vector2 borderPadding = Vector2.zero;

    internal static Rect ScreenRect(Camera cam, GameObject container)
    {
        // Only a UIWidget on the container is read. A container that holds a UIPanel and no widget
        // is measured as the whole screen here, whereas NGUI's anchor uses a clipping panel's clip
        // region. A null container also gives the full screen rectangle, so side Center then lands
        // on the screen's middle.
        UIWidget w = container != null ? container.GetComponent<UIWidget>() : null;
        if (w == null)
        {
            return new Rect(0f, 0f, Screen.width, Screen.height);
        }
        Vector3[] c = w.worldCorners;
        Vector3 a = cam.WorldToScreenPoint(c[0]), b = cam.WorldToScreenPoint(c[2]);
        return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
    }

    void Update()
    {
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraByLayer(gameObject.layer);
        }
        if (uiCamera == null || style == Style.None)
        {
            return;
        }
        Rect r = ScreenRect(uiCamera, container);
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        float adjust = root != null ? root.pixelSizeAdjustment : 1f;
        float rw = (r.width * relativeSize.x - borderPadding.x) * adjust;
        float rh = (r.height * relativeSize.y - borderPadding.y) * adjust;
        UIWidget widget = GetComponent<UIWidget>();
        Vector2 size = widget != null ? new Vector2(widget.width, widget.height) : new Vector2(transform.localScale.x, transform.localScale.y);
        if (style == Style.BasedOnHeight)
        {
            size = new Vector2(relativeSize.x * rh, rh);
        }
        else if (style == Style.FillKeepingRatio || style == Style.FitInternalKeepingRatio)
        {
            float scale = (initialSize.x / initialSize.y < rw / rh) == (style == Style.FillKeepingRatio) ? rw / initialSize.x : rh / initialSize.y;
            size = initialSize * scale;
        }
        else
        {
            if (style != Style.Vertical) size.x = rw;
            if (style != Style.Horizontal) size.y = rh;
        }
        if (widget != null)
        {
            widget.width = Mathf.RoundToInt(size.x);
            widget.height = Mathf.RoundToInt(size.y);
        }
        else
        {
            transform.localScale = new Vector3(size.x, size.y, 1f);
        }
        if (runOnlyOnce)
        {
            enabled = false;
        }
    }
}
