// Stand-in for the HUD Text add-on of NGUI (HUDText, UIFollowTarget, HUDRoot) with the project's additions:
// HUDText.OnDelete/UpdateLastItemTime, UIFollowTarget.isUIPos/targetposition, HUDRoot.OnSceneLoadFinished.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    public delegate void EventDelegate(string text);

    class Entry
    {
        public float time;
        public float stay;
        public float offset;
        public UILabel label;
    }

    public UIFont bitmapFont;
    public int fontSize = 20;
    public FontStyle fontStyle;
    public UILabel.Effect effect;
    public AnimationCurve offsetCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(3f, 40f));
    public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(3f, 0f));
    public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f));
    public EventDelegate OnDelete;
    List<Entry> mList = new List<Entry>();
    int mCounter;

    /// <summary>
    /// Every call makes a new label from obj.ToString(); the HUD Text add-on instead adds an int or
    /// float to a recent numeric entry and ignores a zero.
    /// </summary>
    public void Add(object obj, Color c, float stayDuration)
    {
        if (!enabled)
        {
            return;
        }
        UILabel label = NGUITools.AddWidget<UILabel>(gameObject);
        label.name = (mCounter++).ToString();
        label.bitmapFont = bitmapFont;
        label.fontSize = fontSize;
        label.fontStyle = fontStyle;
        label.effectStyle = effect;
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        label.color = c;
        label.text = obj.ToString();
        label.cachedTransform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        mList.Add(new Entry { time = RealTime.time, stay = stayDuration, label = label });
    }

    public void UpdateLastItemTime()
    {
        if (mList.Count > 0)
        {
            mList[mList.Count - 1].time = RealTime.time;
        }
    }

    static float End(AnimationCurve curve)
    {
        Keyframe[] keys = curve.keys;
        return keys[keys.Length - 1].time;
    }

    void Update()
    {
        float time = RealTime.time;
        float totalEnd = Mathf.Max(End(scaleCurve), Mathf.Max(End(offsetCurve), End(alphaCurve)));
        for (int i = mList.Count; i > 0; )
        {
            Entry ent = mList[--i];
            float current = time - ent.time - ent.stay;
            ent.offset = offsetCurve.Evaluate(current);
            ent.label.alpha = alphaCurve.Evaluate(current);
            float s = Mathf.Max(0.001f, scaleCurve.Evaluate(time - ent.time));
            ent.label.cachedTransform.localScale = new Vector3(s, s, s);
            if (current > totalEnd)
            {
                mList.RemoveAt(i);
                Destroy(ent.label.gameObject);
                if (OnDelete != null)
                {
                    OnDelete(ent.label.text);
                }
            }
        }
        float offset = 0f;
        for (int i = mList.Count; i > 0; )
        {
            Entry ent = mList[--i];
            offset = Mathf.Max(offset, ent.offset);
            ent.label.cachedTransform.localPosition = new Vector3(0f, offset, 0f);
            offset += Mathf.Round(ent.label.cachedTransform.localScale.y * ent.label.fontSize);
        }
    }
}

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;
    public bool isUIPos;
    public Vector3 targetposition;

    void Update()
    {
        if (isUIPos)
        {
            transform.localPosition = targetposition;
            return;
        }
        if (gameCamera == null)
        {
            gameCamera = target != null ? NGUITools.FindCameraByLayer(target.gameObject.layer) : Camera.main;
        }
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraByLayer(gameObject.layer);
        }
        if (gameCamera == null || uiCamera == null)
        {
            return;
        }
        // The widget is always placed and never hidden here, while NGUI's UIFollowTarget turns it
        // off when the point is behind the game camera or, with disableIfInvisible, off screen.
        Vector3 pos = gameCamera.WorldToViewportPoint(target != null ? target.position : targetposition);
        transform.position = uiCamera.ViewportToWorldPoint(pos);
        pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y), 0f);
    }
}

public class HUDRoot : MonoBehaviour
{
    public static GameObject go;
    static HUDRoot mInst;

    void Awake()
    {
        mInst = this;
        go = gameObject;
    }

    // After a scene change the HUD parent is taken again from the HUDRoot that is alive.
    public static void OnSceneLoadFinished()
    {
        go = mInst != null ? mInst.gameObject : null;
    }
}
