// Stand-in for NGUI's UICamera: events are sent by name as NGUI does; the host program names the touched object
// (there are no screen raycasts here) through Press, Drag and Click.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    const float DragThreshold = 4f;
    const float ClickThreshold = 10f;

    internal static List<UICamera> list = new List<UICamera>();
    public static Camera currentCamera;
    public static GameObject hoveredObject;
    public static RaycastHit lastHit;
    static bool mNotifying;
    static GameObject mPressed;
    static Vector2 mTotalDelta;
    static bool mDragStarted;
    Camera mCam;

    internal Camera cachedCamera
    {
        get
        {
            if (mCam == null)
            {
                mCam = GetComponent<Camera>();
            }
            return mCam;
        }
    }

    public static Camera uicamera
    {
        get { return list.Count > 0 ? list[0].cachedCamera : null; }
    }

    void Awake()
    {
        list.Add(this);
        if (currentCamera == null)
        {
            currentCamera = cachedCamera;
        }
    }

    void OnDestroy()
    {
        list.Remove(this);
    }

    public static bool IsHighlighted(GameObject go)
    {
        return hoveredObject == go;
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (mNotifying || go == null || !go.activeInHierarchy)
        {
            return;
        }
        mNotifying = true;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        mNotifying = false;
    }

    // A touch goes down (pressed) or up on go; a disabled collider is skipped, as NGUI's raycast would miss it.
    // A release that has not been dragged further than the click threshold is a click.
    public static void Press(GameObject go, bool pressed)
    {
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled)
        {
            return;
        }
        Camera cam = NGUITools.FindCameraByLayer(go.layer);
        if (cam != null)
        {
            currentCamera = cam;
        }
        if (pressed)
        {
            mPressed = go;
            hoveredObject = go;
            mTotalDelta = Vector2.zero;
            mDragStarted = false;
            Notify(go, "OnPress", true);
            return;
        }
        GameObject target = mPressed != null ? mPressed : go;
        if (mDragStarted)
        {
            Notify(target, "OnDragEnd", null);
        }
        Notify(target, "OnPress", false);
        if (target == go && mTotalDelta.magnitude < ClickThreshold)
        {
            Notify(go, "OnClick", null);
        }
        mPressed = null;
        mDragStarted = false;
    }

    public static void Click(GameObject go)
    {
        Press(go, true);
        Press(go, false);
    }

    // The pressed touch moves by delta screen pixels; drag events go to the pressed object (else go).
    public static void Drag(GameObject go, Vector2 delta)
    {
        GameObject target = mPressed != null ? mPressed : go;
        mTotalDelta += delta;
        if (!mDragStarted && mTotalDelta.magnitude > DragThreshold)
        {
            mDragStarted = true;
            Notify(target, "OnDragStart", null);
        }
        if (mDragStarted)
        {
            Notify(target, "OnDrag", delta);
        }
    }
}
