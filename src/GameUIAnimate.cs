/*
 * Flies a sprite from an atlas across the HUD. Animate checks its inputs and clamps the duration,
 * and AnimateThingImg packs positions, curves and time into an AnimateParam. It then attaches a
 * GameUIAnimateImpl under HUDRoot.go, which moves, scales and fades the sprite each frame until
 * the time is up. At the end the component runs the optional Lua string through LuaSystem and
 * destroys its own GameObject, so each call owns one short-lived object.
 */
using System;
using UnityEngine;

internal class GameUIAnimate
{
    private static GameUIAnimate s_Instance = null;

    public GameObject uiAnchor;

    public UIAtlas thingAtlas;

    public GameObject aniPrefab;

    /// <summary>
    /// Private, so the single instance comes only from Instance().
    /// </summary>
    private GameUIAnimate()
    {

    }

    public static GameUIAnimate Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new GameUIAnimate();
        }

        return s_Instance;
    }

    public void AnimateThingImg(float fDelayTime, float fTotalTime, Vector3 posBegin, Vector3 posEnd, AnimationCurve factor, AnimationCurve scale, AnimationCurve alpha, string strAtlas, string strImg, String onFinished)
    {
        GameUIAnimateImpl script = NGUITools.AddChild(HUDRoot.go, "GameUIAnimateImpl") as GameUIAnimateImpl;
        AnimateParam param = new AnimateParam();
        param.posBegin = posBegin;
        param.posEnd = posEnd;
        param.factor = factor;
        param.scale = scale;
        param.alpha = alpha;
        param.fAnimateTime = fTotalTime;
        UIAtlas atlas = NGUIResourceMgr.GetAtlas(strAtlas);
        // The start time is Time.time plus the delay, so the elapsed time Update computes stays
        // negative until the delay has passed.
        script.SetParam(atlas, Time.time+fDelayTime, strImg, onFinished, param);
    }

    /// <summary>
    /// 直接演示，需要额外资源预先加载index2d还有引用atlas资源
    /// </summary>
    /// <param name="fTotalTime"></param>
    /// <param name="posBegin"></param>
    /// <param name="posEnd"></param>
    /// <param name="strAtlas"></param>
    /// <param name="strImg"></param>
    /// <param name="factor"></param>
    /// <param name="alpha"></param>
    /// <param name="scale"></param>

    public static void Animate(float fTotalTime, Vector3 posBegin, Vector3 posEnd, string strAtlas, string strImg, AnimationCurve factor, AnimationCurve alpha, AnimationCurve scale, float fDelayTime, String onFinished)
    {
        // Nothing is created when either name is empty, so the onFinished script does not run
        // either.
        if (string.IsNullOrEmpty(strAtlas) || string.IsNullOrEmpty(strImg))
        {
            return;
        }

        // Negative durations become 0. With no delay, the first Update then sees elapsed 0 >= 0
        // and finishes at once.
        fTotalTime = fTotalTime < 0f ? 0f : fTotalTime;

        // Alpha and scale arrive in the opposite order from AnimateThingImg's parameters and are
        // passed here in its order.
        GameUIAnimate.Instance().AnimateThingImg(fDelayTime,fTotalTime, posBegin, posEnd, factor, scale, alpha, strAtlas, strImg, onFinished);
    }
}

public class AnimateParam
{
    public AnimationCurve factor;
    public AnimationCurve scale;
    public AnimationCurve alpha;
    public Vector3 posBegin;
    public Vector3 posEnd;
    public float fAnimateTime;
    /// <summary>
    /// Defaults: factor rises linearly from 0 to 1, scale and alpha stay at 1, and both positions
    /// are Vector3.one.
    /// </summary>
    public AnimateParam()
    {
        posBegin = Vector3.one;
        posEnd = Vector3.one;
        factor = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        scale = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        alpha = AnimationCurve.Linear(0f, 1f, 1f, 1f);
    }
}

internal class GameUIAnimateImpl : MonoBehaviour
{
    private String mOnFinished;
    AnimateParam mParam;
    float mfStartTime;
    public GameUIAnimateImpl()
    {

    }

    UIAtlas atlas;
    string spriteName;
    UISprite mSprite;
    UIWidget mWidget;
    Transform myTrans;

    // Use this for initialization
    void Start()
    {
        // Update is called directly so the sprite is placed on the first frame. SetParam runs
        // right after the component is added, before Start, so mParam is already set.
        myTrans = transform;
        Update();
    }

    // Update is called once per frame
    void Update()
    {
        //实时时间
        float fCurTime = Time.time;

        //动画已执行时间
        float fAnimatedTime = fCurTime - mfStartTime;
        if (fAnimatedTime >= mParam.fAnimateTime)
        {
            if (!string.IsNullOrEmpty(mOnFinished))
            {
                LuaSystem.Instance().RunScript(mOnFinished);
            }
            GameObject.Destroy(gameObject);
            return;
        }

        // Progress is stretched over the factor curve's key span. With 2 s total and 0.5 s elapsed
        // the ratio is 0.25, which maps to time 0.25 on a 0..1 curve but 1.0 on a curve whose keys
        // run 0..4.
        float fRatio = fAnimatedTime / mParam.fAnimateTime;
        Keyframe[] keys = mParam.factor.keys;
        float fMapTime = fRatio * (keys[keys.Length - 1].time - keys[0].time);
        float fFactor = mParam.factor.Evaluate(fMapTime);

        // Each axis is interpolated separately, so factor values above 1 or below 0 push the
        // sprite past the end points.
        Vector3 vPoint = new Vector3(mParam.posBegin.x + (mParam.posEnd.x - mParam.posBegin.x) * fFactor,
        mParam.posBegin.y + (mParam.posEnd.y - mParam.posBegin.y) * fFactor,
        mParam.posBegin.z + (mParam.posEnd.z - mParam.posBegin.z) * fFactor);
        // Sets the world position, not the local position.
        myTrans.position = vPoint;

        // Scale and alpha are read at elapsed seconds, not at the mapped ratio, so their key times
        // are in seconds.
        float fScale = mParam.scale.Evaluate(fAnimatedTime);
        Vector3 vScale = new Vector3(fScale, fScale, 1f);
        myTrans.localScale = vScale;

        // mWidget stays null when no atlas was given, and alpha is then left alone.
        if (mWidget != null)
        {
            float fAlpha = mParam.alpha.Evaluate(fAnimatedTime);
            mWidget.alpha = fAlpha;
        }
    }

    public void SetParam(UIAtlas atlas, float startTime, string spriteName, string onFinished, AnimateParam param)
    {
        mfStartTime = startTime;
        mParam = param;
        mOnFinished = onFinished;

        // Without an atlas the animation runs with no sprite and still ends.
        if (atlas==null)
        {
            Debug.LogWarning("GameUIAnimateImpl Atlas NULL!!");
            return;
        }

        // The sprite is added only once per component; a later SetParam reuses it and keeps its
        // first sprite name.
        if (mSprite == null)
        {
            mSprite = NGUITools.AddSprite(gameObject, atlas, spriteName);
        }

        mSprite.MakePixelPerfect();
        mWidget = mSprite.GetComponent<UIWidget>();
        if (mWidget != null)
        {
            // The TopLeft pivot makes the animated position the sprite's top-left corner.
            mWidget.pivot = UIWidget.Pivot.TopLeft;
        }
    }
}
