/*
 * Creates visual effects from prefab assets and places them in the scene or the UI, then
 * optionally moves them along a path. Most methods get the prefab from WWWLoader; some fall back
 * to Resources under UIEFFECT_PATH or PREFAB_PATH, and the recycle variants take an object from
 * MBEffectManager.Spawn instead. Fly and move effects build a Vector3 path from a start point,
 * optional offsets read from a JSON parameter string, and an end point, then pass it to
 * iTween.MoveTo with OnCompleteUIEffect on s_Instance's object as the callback. Effects added with
 * bAuto false are recorded in mEffectArr so that TestEffect, DelEffect and ClearAll can reach them
 * later. TidyEffect drops dead entries before each tracked add and each test. The tween methods
 * dereference s_Instance, so Awake or Instance() must have set it first.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 用于管理特效，数据驱动
/// </summary>
public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Resources folder prefix for scene effects. CreateEffect with type SCENE and GetCursorObject
    /// append the asset name to it.
    /// </summary>
    public static string PREFAB_PATH = "effect/Sample/";
    /// <summary>
    /// Resources folder prefix for UI effects, used when WWWLoader has no such effect asset.
    /// CreateUILabelEffect also uses it to load the Effect_Label prefab.
    /// </summary>
    public static string UIEFFECT_PATH = "effect/uieffect/";
    /// <summary>
    /// Set by Awake, or lazily by Instance(). Every fly and move tween names this object's
    /// gameObject as its onComplete target.
    /// </summary>
    public static EffectManager s_Instance;

    /// <summary>
    /// Holds MB.EffectResNode entries, keyed by bundle and effect name, for effects created with
    /// bAuto false. An entry can outlive its GameObject, so TidyEffect and the other readers check
    /// node.obj or drop the entry.
    /// </summary>
    private ArrayList mEffectArr = new ArrayList();
    #region 当前场景使用的主UI Camera
    /// <summary>
    /// Filled on first use by GetEffectCamera and reused after that.
    /// </summary>
    private Camera mEffectCamera;
    #endregion
    public const int UI_LAYER = 8;
    /// <summary>
    /// Layer that GetEffectCamera searches to find the camera that draws UI effects.
    /// </summary>
    public const int UIEFFECT_LAYER = 12;
    /// <summary>
    /// Parent for CreateUIEffect and CreateUIFlyEffectFromUI. It is a separate transform from
    /// MB.MBMap.EffectRootTrans, which the AddEffect family uses. CreateUIEffect returns false
    /// while it is unassigned.
    /// </summary>
    public Transform EffectRootTrans;
    /// <summary>
    /// Before Awake has run this returns a new EffectManager on an object of its own instead of
    /// the scene component.
    /// </summary>
    public static EffectManager Instance()
    {
        if (null == s_Instance)
        {
            s_Instance = new GameObject("EffectManager").AddComponent<EffectManager>();
        }
        return s_Instance;
    }
    void Awake()
    {
        s_Instance = this;
    }
    private Camera GetEffectCamera()
    {
        // The search runs again on every call for as long as no camera on UIEFFECT_LAYER is found.
        if (mEffectCamera == null)
            mEffectCamera = NGUITools.FindCameraByLayer(UIEFFECT_LAYER);
        return mEffectCamera;
    }
    #region UI飞行特效

    /// <summary>
    /// Spawns a UI effect over the screen spot of world point vSrcPos and flies it for one second
    /// to the centre of ObjTarget's BoxCollider. Returns false if the prefab, the effect camera's
    /// Panel child or the collider is missing; in the collider case the spawned object is destroyed
    /// first.
    /// </summary>
    public bool CreateUIFlyEffect(string strEffectName, Vector3 vSrcPos, GameObject ObjTarget, string strSprite, string strParams)
    {
        // Looks in the asset bundle first and falls back to Resources under UIEFFECT_PATH.
        GameObject effectObj = WWWLoader.Instance().GetResource<GameObject>("effect", strEffectName);
        if (effectObj == null)
        {
            effectObj = Resources.Load(UIEFFECT_PATH + strEffectName) as GameObject;
        }
        if (effectObj == null)
            return false;
        GameObject goResult = GameObject.Instantiate(effectObj) as GameObject;
        if (goResult == null)
            return false;
        // A null strSprite keeps the prefab's own sprite. Otherwise the sprite is taken from the
        // atlas named main, but only if the root carries a UISprite.
        if (strSprite != null)
        {
            UISprite us = goResult.GetComponent<UISprite>();
            if (us != null)
            {
                us.atlas = NGUIResourceMgr.GetAtlas("main");
                us.spriteName = strSprite;
            }
        }
        // Parenting under the Panel child of the effect camera puts the effect in the space that
        // camera draws.
        Transform uiCamTransform = GetEffectCamera().gameObject.transform.FindChild("Panel");
        if (uiCamTransform == null)
            return false;
        goResult.transform.parent = uiCamTransform;
        // Projects the world start point through the main camera to screen pixels, keeps the
        // effect's own local z as depth, then unprojects through the effect camera. The effect
        // therefore appears over the same screen spot that vSrcPos occupies in the game view.
        vSrcPos = Camera.main.WorldToScreenPoint(vSrcPos);
        vSrcPos.z = goResult.transform.localPosition.z;
        vSrcPos = GetEffectCamera().ScreenToWorldPoint(vSrcPos);
        goResult.transform.position = vSrcPos;
        // A target with no BoxCollider gives no end point: the created effect goes and false is
        // returned.
        BoxCollider bc = ObjTarget.GetComponent<BoxCollider>();
        if (bc == null)
        {
            Object.DestroyObject(goResult);
            return false;
        }
        // The collider centre in world space goes to screen through the camera that raised the
        // current UI event, then to the effect camera's 0 to 1 viewport, then back to world at the
        // effect's depth.
        Vector3 vTargetPos = bc.transform.TransformPoint(bc.center);
        vTargetPos = UICamera.currentCamera.WorldToScreenPoint(vTargetPos);
        vTargetPos = GetEffectCamera().ScreenToViewportPoint(vTargetPos);
        vTargetPos.z = goResult.transform.localPosition.z;
        vTargetPos = GetEffectCamera().ViewportToWorldPoint(vTargetPos);

        // The path starts as the single start point. The optional offsets and the target are then
        // added with ArrayHelper.Add.
        Vector3[] path = new Vector3[1];
        //路径的起点
        path[0] = goResult.transform.position;
        // The decoded table gets the target position as the strings posx, posy and posz, and is
        // later handed to OnCompleteUIEffect. The JSON must not already hold those keys, because
        // Hashtable.Add throws on an existing key. A null table skips all extra path points.
        Hashtable hash = (Hashtable)NGUIJson.jsonDecode(strParams);
        if (hash != null)
        {
            if (hash["showtype"] as string == "target")
            {
                hash.Add("posx", vTargetPos.x.ToString());
                hash.Add("posy", vTargetPos.y.ToString());
                hash.Add("posz", vTargetPos.z.ToString());
            }
            else
            {
                hash.Add("posx", vTargetPos.x.ToString());
                hash.Add("posy", vTargetPos.y.ToString());
                hash.Add("posz", vTargetPos.z.ToString());
            }

            // Offsets are relative to the start position, with z left at zero. For example, path1x
            // 0.2 and path1y 0.5 from a start of (1,1,0) give (1.2,1.5,0). path1y must be present
            // whenever path1x is, and both must parse, or float.Parse throws.
            if (hash.ContainsKey("path1x"))
            {
                float w = float.Parse(hash["path1x"] as string);
                float h = float.Parse(hash["path1y"] as string);
                Vector3 p = goResult.transform.position + new Vector3(w, h, 0);
                path = ArrayHelper.Add(p, path);
            }
            if (hash.ContainsKey("path2x"))
            {
                float w = float.Parse(hash["path2x"] as string);
                float h = float.Parse(hash["path2y"] as string);
                Vector3 p = goResult.transform.position + new Vector3(w, h, 0);
                path = ArrayHelper.Add(p, path);
            }
        }

        //路径的目标地
        path = ArrayHelper.Add(vTargetPos, path);
        //加入动画曲线  和回调操作
        iTween.MoveTo(goResult, iTween.Hash("path", path,
                "time", 1,
                "easetype", iTween.EaseType.linear,
                "looptype", iTween.LoopType.none,
                "movetopath", false,
                "onComplete", "OnCompleteUIEffect",
                "onCompleteparams", hash,
                "onCompletetarget", s_Instance.gameObject,
                "isdestroy", true
            ));

        // True means the tween was started, not that the flight has finished.
        return true;
    }
    #endregion UI飞行特效

    #region 创建Effect, Create Effect
    /// <summary>
    /// Only instantiates the prefab: the result is not parented, positioned or tracked. UI falls
    /// back to UIEFFECT_PATH and SCENE falls back to PREFAB_PATH. Any other type string, or a
    /// prefab found in neither place, returns null.
    /// </summary>
    public GameObject CreateEffect(string strEffectType, string strEffectName)
    {
        if (strEffectType == "UI")
        {
            GameObject Obj = WWWLoader.Instance().GetResource<GameObject>("effect", strEffectName);
            if (Obj == null)
            {
                Obj = Resources.Load(UIEFFECT_PATH + strEffectName) as GameObject;
            }
            if (Obj == null)
                return null;
            GameObject goresult = GameObject.Instantiate(Obj) as GameObject;
            if (goresult == null)
                return null;
            return goresult;

        }
        else if (strEffectType == "SCENE")
        {
            GameObject Obj = WWWLoader.Instance().GetResource<GameObject>("effect", strEffectName);
            if (Obj == null)
            {
                Obj = Resources.Load(PREFAB_PATH + strEffectName) as GameObject;
            }
            if (Obj == null)
                return null;
            GameObject goresult = GameObject.Instantiate(Obj) as GameObject;
            if (goresult == null)
                return null;
            return goresult;
        }
        return null;
    }

    /// <summary>
    /// Places a one-off effect under EffectRootTrans at screen point vSrcPos, without any tween.
    /// The fallback is the atlas bundle, not Resources.
    /// </summary>
    public bool CreateUIEffect(string strEffectName, Vector3 vSrcPos)
    {
        if (EffectRootTrans == null)
            return false;
        GameObject effectObj = WWWLoader.Instance().GetResource<GameObject>("effect", strEffectName);
        if (effectObj == null)
        {
            effectObj = WWWLoader.Instance().GetResource<GameObject>("atlas",strEffectName);
        }
        if (effectObj == null)
        {
            Debug.LogError("CreateEffect Failed:" + strEffectName);
            return false;
        }
        GameObject goResult = NGUITools.AddChild(EffectRootTrans.gameObject, effectObj);
        //为了避免NGUI的特效也移动UI位置。把特效的位置调回屏幕位置，不然会有问题的
        vSrcPos = UICamera.uicamera.ScreenToWorldPoint(vSrcPos);
        goResult.transform.position = vSrcPos;
        return true;

    }
    #endregion

    #region UI飞行特效从UI开始
    /// <summary>
    /// Same one-second flight as CreateUIFlyEffect, but both ends are already world positions:
    /// vSrcPos is used as given and the end is ObjTarget's own position, so no collider is needed.
    /// The prefab search tries the effect bundle, then Resources, then the atlas bundle.
    /// </summary>
    public bool CreateUIFlyEffectFromUI(string strEffectName, Vector3 vSrcPos, GameObject ObjTarget, string strAtals, string strSprite, string strParams)
    {
        GameObject effectObj = WWWLoader.Instance().GetResource<GameObject>("effect", strEffectName);
        if (effectObj == null)
        {
            effectObj = Resources.Load(UIEFFECT_PATH + strEffectName) as GameObject;
        }
        if (effectObj == null)
        {
            effectObj = WWWLoader.Instance().GetResource<GameObject>("atlas", strEffectName);
        }
        if (effectObj == null)
            return false;
        // EffectRootTrans must already be assigned here, since this method reads it without a
        // check.
        GameObject goResult = NGUITools.AddChild(EffectRootTrans.gameObject, effectObj);
        if (goResult == null)
            return false;
        if (strSprite != null)
        {
            UISprite us = goResult.GetComponent<UISprite>();
            if (us == null)
            {
                // Falls back to the first UISprite found below the root. The sprite is then taken
                // from the atlas named by strAtals.
                us = goResult.GetComponentInChildren<UISprite>();
            }
            if (us != null)
            {
                us.atlas = NGUIResourceMgr.GetAtlas(strAtals);
                us.spriteName = strSprite;
            }
        }
        goResult.transform.position = vSrcPos;

        Vector3 vTargetPos = ObjTarget.transform.position;

        Vector3[] path = new Vector3[1];
        //路径的起点
        path[0] = goResult.transform.position;
        // The JSON rules are the same as in CreateUIFlyEffect: the target goes into posx, posy and
        // posz, and path1 and path2 are offsets from the start.
        Hashtable hash = (Hashtable)NGUIJson.jsonDecode(strParams);
        if (hash != null)
        {
            if (hash["showtype"] as string == "target")
            {
                hash.Add("posx", vTargetPos.x.ToString());
                hash.Add("posy", vTargetPos.y.ToString());
                hash.Add("posz", vTargetPos.z.ToString());
            }
            else
            {
                hash.Add("posx", vTargetPos.x.ToString());
                hash.Add("posy", vTargetPos.y.ToString());
                hash.Add("posz", vTargetPos.z.ToString());
            }

            if (hash.ContainsKey("path1x"))
            {
                float w = float.Parse(hash["path1x"] as string);
                float h = float.Parse(hash["path1y"] as string);
                Vector3 p = goResult.transform.position + new Vector3(w, h, 0);
                path = ArrayHelper.Add(p, path);
            }
            if (hash.ContainsKey("path2x"))
            {
                float w = float.Parse(hash["path2x"] as string);
                float h = float.Parse(hash["path2y"] as string);
                Vector3 p = goResult.transform.position + new Vector3(w, h, 0);
                path = ArrayHelper.Add(p, path);
            }
        }

        //路径的目标地
        path = ArrayHelper.Add(vTargetPos, path);
        //加入动画曲线  和回调操作
        iTween.MoveTo(goResult, iTween.Hash("path", path,
                "time", 1,
                "easetype", iTween.EaseType.linear,
                "looptype", iTween.LoopType.none,
                "movetopath", false,
                "onComplete", "OnCompleteUIEffect",
                "onCompleteparams", hash,
                "onCompletetarget", s_Instance.gameObject,
                "isdestroy", true
            ));
        // True means only that the tween was started.
        return true;
    }
    #endregion

    #region UI移动特效从UI开始

    /// <summary>
    /// Moves an existing object instead of spawning one. It can reset the object's sprite, then
    /// jumps it to the first path point and tweens it through the rest. Returns false when
    /// strParams yields no px0 and py0.
    /// </summary>
    public bool CreateUIMoveEffectFromUI(GameObject target, string strAtals, string strSprite, string strParams)
    {
        UISprite us = target.GetComponent<UISprite>();
        if (null != us)
        {
            NGUITools.SetSprite(us, strAtals, strSprite);
        }

        // Starts empty, so every point comes from the JSON.
        Vector3[] pathPoint = new Vector3[0];
        float flyTime = 1.0f;

        Hashtable hash = (Hashtable)NGUIJson.jsonDecode(strParams);
        if (hash != null)
        {
            if (hash.ContainsKey("time"))
            {
                // Flight time in seconds, given as a string in the JSON. It stays at 1 when the
                // key is absent.
                flyTime = float.Parse(hash["time"] as string);
            }

            // Reads consecutive indices from 0 and stops at the first gap; for example, px0, px1
            // and px3 yield two points. Each offset is added to the target's position before the
            // jump, because the jump happens only after the loop.
            int i = 0;
            while (hash.ContainsKey("px" + i))
            {
                Vector3 p = target.transform.position + new Vector3(float.Parse(hash["px" + i] as string),
                    float.Parse(hash["py" + i] as string), 0);
                pathPoint = ArrayHelper.Add(p, pathPoint);
                ++i;
            }

            if (i > 0)
            {
                // Starts the object on the first point so the tween does not begin from its old
                // position.
                target.transform.position = pathPoint[0];
            }
        }
        // Without px0/py0 there is no path to move along.
        if (pathPoint.Length == 0)
            return false;

        iTween.MoveTo(target
            , iTween.Hash("path", pathPoint
            , "time", flyTime
            , "easetype", iTween.EaseType.linear
            , "looptype", iTween.LoopType.none
            , "movetopath", false
            , "onComplete", "OnCompleteUIEffect"
            , "onCompleteparams", hash
            , "onCompletetarget", s_Instance.gameObject
            , "isdestroy", false
            ));

        return true;
    }

    #endregion

    /// <summary>
    /// iTween calls this by name after each fly or move tween and passes it the decoded parameter
    /// table. The name must match the onComplete string.
    /// </summary>
    private void OnCompleteUIEffect(Hashtable ht)
    {

    }

    #region UI显示
    /// <summary>
    /// Shows floating text using the Effect_Label prefab under the effect camera's Panel. The text
    /// starts 0.5 local units below vShowPos and rises to it over 1.6 seconds, and vShowPos is read
    /// as a local position in the Panel.
    /// </summary>
    public void CreateUILabelEffect(string strContent, Color color, Vector3 vShowPos)
    {
        GameObject showObj = (GameObject)Object.Instantiate(Resources.Load(UIEFFECT_PATH + "Effect_Label"));
        if (showObj == null)
            return;
        Transform uiCamTransform = GetEffectCamera().gameObject.transform.FindChild("Panel");
        if (uiCamTransform == null)
            return;
        showObj.transform.parent = uiCamTransform;

        UILabel label = showObj.GetComponent<UILabel>();
        if (label != null)
        {
            label.color = color;
            label.text = strContent;
        }
        Vector3 vStartPos = vShowPos;
        // For example, vShowPos (0,1,0) gives a start of (0,0.5,0).
        vStartPos.y = vStartPos.y - 0.5f;
        showObj.transform.localPosition = vStartPos;
        iTween.MoveTo(showObj, iTween.Hash("position", vShowPos, "time", 1.6, "delay", 0.0, "islocal", true, "isdestroy", true));
    }
    #endregion
    // Cursor Effect
    public GameObject GetCursorObject()
    {
        // Returns the loaded prefab asset itself rather than a scene instance, or null if it is
        // absent.
        return (GameObject)Resources.Load(PREFAB_PATH + "CursorObject");
    }

    /// <summary>
    /// Recursively sets _TintColor on every renderer in the hierarchy whose material has that
    /// property. Objects without a renderer are skipped, but their children are still visited.
    /// </summary>
    static void SetColor(GameObject go, Color color)
    {
        if (go == null)
            return;
        if (go.renderer && go.renderer.material && go.renderer.material.HasProperty("_TintColor"))
        {
            go.renderer.material.SetColor("_TintColor", color);
        }
        Transform ts = go.transform;
        int count = ts.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform child = ts.GetChild(i);
            SetColor(child.gameObject, color);
        }
    }

    //缩减空的数组
    void TidyEffect()
    {
        // Walks backwards so RemoveAt does not skip the entry after a removed one. An entry whose
        // effect was destroyed elsewhere goes too.
        for (int i = mEffectArr.Count - 1; i >= 0; i--)
        {
            MB.EffectResNode node = mEffectArr[i] as MB.EffectResNode;
            if (node == null || node.obj == null)
            {
                mEffectArr.RemoveAt(i);
            }
        }
    }

    #region 清空特效

    //清空所有特效
    public void ClearAll()
    {
        // Destroys every tracked effect and then empties the list. Effects made with bAuto true
        // were never recorded, so they are left alone.
        for (int i = mEffectArr.Count - 1; i >= 0; i--)
        {
            MB.EffectResNode node = mEffectArr[i] as MB.EffectResNode;
            if (node != null)
            {
                Object.DestroyObject(node.obj);
            }
        }
        mEffectArr.Clear();
    }


    //删除特定特效
    public void DelEffect(string strAsset,string strEffect)
    {
        // Scans from the end, so only the newest matching entry is destroyed and removed; older
        // entries with the same names stay.
        for (int i = mEffectArr.Count - 1; i >= 0; i--)
        {
            MB.EffectResNode node = mEffectArr[i] as MB.EffectResNode;
            if (node != null && node.strAsset == strAsset && node.strEffect == strEffect)
            {
                Object.DestroyObject(node.obj);
                mEffectArr.RemoveAt(i);
                return;
            }
        }
    }
    #endregion

    #region 通过资源添加特效
    //添加UI特效
    public GameObject AddEffect(string strEffectName)
    {
        // Overloads without a parent use MB.MBMap.EffectRootTrans, and those without bAuto default
        // to true, which leaves the effect untracked.
        return AddEffect("effect", strEffectName, MB.MBMap.EffectRootTrans, true);
    }

    //添加UI特效(3D)
    public GameObject AddEffect(string strAsset, string strEffectName)
    {
        return AddEffect(strAsset, strEffectName, MB.MBMap.EffectRootTrans, true);
    }

    //添加UI特效(3D)
    public GameObject AddEffect(string strAsset, string strEffectName, bool bAuto)
    {
        return AddEffect(strAsset, strEffectName, MB.MBMap.EffectRootTrans, bAuto);
    }


    /// <summary>
    /// 在对应父物体下添加一个特效
    /// </summary>
    /// <param name="strEffectName"></param>
    /// <param name="objParent"></param>
    /// <returns></returns>
    public GameObject AddEffect(string strEffectName, Transform objParent)
    {
        return AddEffect("effect", strEffectName, objParent, true);
    }

    /// <summary>
    /// Instantiates the bundle prefab as a child of objParent without moving it. With bAuto false
    /// the result is also recorded for TestEffect, DelEffect and ClearAll. Returns null for an
    /// empty name or a missing asset.
    /// </summary>
    public GameObject AddEffect(string strAssetBundle, string strEffectName, Transform objParent, bool bAuto)
    {
        if (string.IsNullOrEmpty(strEffectName))
            return null;
        GameObject uiObject = WWWLoader.Instance().GetResource<GameObject>(strAssetBundle, strEffectName);
        if (uiObject == null)
        {
            Debug.LogError("CreateEffect Failed:" + strEffectName);
            return null;
        }
        GameObject goResult = NGUITools.AddChild(objParent.gameObject, uiObject);
        //不自动回收的效果，加入容器管理
        if (!bAuto)
        {
            // Tidying first keeps the list from growing with entries whose effects are already
            // destroyed.
            TidyEffect();
            mEffectArr.Add(new MB.EffectResNode(strAssetBundle,strEffectName, goResult));
        }

        return goResult;
    }

    //添加屏幕特效
    public GameObject AddScreenEffect(string strEffectName, Vector3 pos, bool bAuto)
    {
        // MB.MBMap converts the screen point to a world point, which is then passed to the
        // world-position overload.
        return AddEffect(strEffectName, MB.MBMap.ScreenToWorld(pos), bAuto);
    }
    /// <summary>
    /// 添加3D特效
    /// </summary>
    /// <param name="strEffectName"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public GameObject AddEffect(string strEffectName, Vector3 pos)
    {
        return AddEffect("effect", strEffectName, pos, MB.MBMap.EffectRootTrans, true);
    }

    public GameObject AddEffect(string strEffectName, Vector3 pos, bool bAuto)
    {
        return AddEffect("effect", strEffectName, pos, MB.MBMap.EffectRootTrans, bAuto);
    }

    public GameObject AddEffect(string strAssetBundle, string strEffectName, Vector3 pos)
    {
        return AddEffect(strAssetBundle, strEffectName, pos, MB.MBMap.EffectRootTrans, true);
    }

    /// <summary>
    /// 动态加载特效
    /// </summary>
    /// <param name="strEffectName"></param>
    /// <param name="pos"></param>
    /// <param name="objParent"></param>
    /// <returns></returns>
    public GameObject AddEffect(string strAssetBundle, string strEffectName, Vector3 pos, Transform objParent, bool bAuto)
    {
        if (string.IsNullOrEmpty(strEffectName))
            return null;
        GameObject uiObject = WWWLoader.Instance().GetResource<GameObject>(strAssetBundle, strEffectName);

        if (uiObject == null)
        {
            Debug.LogError("CreateEffect Failed:" + strEffectName);
            return null;
        }
        GameObject goResult = NGUITools.AddChild(objParent.gameObject, uiObject);
        // Sets the world position after parenting, so the effect lands on pos whatever the
        // parent's transform is.
        goResult.transform.position = pos;
        //不自动回收的效果，加入容器管理
        if (!bAuto)
        {
            TidyEffect();
            mEffectArr.Add(new MB.EffectResNode(strAssetBundle, strEffectName, goResult));
        }
        return goResult;
    }

    //通过对象池添加特效
    public GameObject AddEffectByRecycle(string strEffectName, Vector3 pos)
    {
        return AddEffectByRecycle("effect", strEffectName, pos, MB.MBMap.EffectRootTrans);
    }
    /// <summary>
    /// Takes an object from MBEffectManager.Spawn instead of loading a new one and re-parents it
    /// with SetChild. The result is never tracked, so TestEffect and DelEffect do not see it.
    /// </summary>
    public GameObject AddEffectByRecycle(string strAssetBundle, string strEffectName, Vector3 pos, Transform objParent)
    {
        GameObject uiObject = MBEffectManager.Spawn(strAssetBundle, strEffectName);

        if (uiObject == null)
        {
            Debug.LogError("CreateEffect Failed:" + strEffectName);
            return null;
        }
        GameObject goResult = NGUITools.SetChild(objParent.gameObject, uiObject);
        goResult.transform.position = pos;
        return goResult;
    }
    //动态加载一个屏幕特效
    public GameObject AddLocalEffectByResycle(string strAsset, string strEffectName, Vector3 vLocalPos)
    {
        GameObject uiObject = MBEffectManager.Spawn(strAsset, strEffectName);

        if (uiObject == null)
        {
            Debug.LogError("CreateEffect Failed:" + strEffectName);
            return null;
        }
        GameObject goResult = NGUITools.SetChild(MB.MBMap.EffectRootTrans.gameObject, uiObject);
        // This is a local position, so vLocalPos is relative to MB.MBMap.EffectRootTrans.
        goResult.transform.localPosition = vLocalPos;
        return goResult;
    }
    /// <summary>
    /// Loads a new copy like AddEffect, but positions it in the local space of
    /// MB.MBMap.EffectRootTrans and never tracks it.
    /// </summary>
    public GameObject AddLocalEffect(string strAsset, string strEffectName, Vector3 vLocalPos)
    {
        if (string.IsNullOrEmpty(strEffectName))
            return null;
        GameObject uiObject = WWWLoader.Instance().GetResource<GameObject>(strAsset, strEffectName);

        if (uiObject == null)
        {
            Debug.LogError("CreateEffect Failed:" + strEffectName);
            return null;
        }
        GameObject goResult = NGUITools.AddChild(MB.MBMap.EffectRootTrans.gameObject, uiObject);
        goResult.transform.localPosition = vLocalPos;
        return goResult;
    }
    /// <summary>
    /// 创建轨迹动画
    /// </summary>
    /// <param name="strEffectName"></param>
    /// <param name="strAsset"></param>
    /// <param name="vecPath"></param>
    /// <param name="fTime"></param>
    /// <param name="fDelay"></param>
    /// <returns></returns>
    public GameObject CreateTrackEffect(string strAsset, string strEffectName, Vector3[] vecPath, float fTime, float fDelay)
    {
        if (string.IsNullOrEmpty(strEffectName))
            return null;
        GameObject uiObject = WWWLoader.Instance().GetResource<GameObject>(strAsset, strEffectName);

        if (uiObject == null)
        {
            Debug.LogError("CreateEffect Failed:" + strEffectName);
            return null;
        }
        GameObject goResult = NGUITools.AddChild(MB.MBMap.EffectRootTrans.gameObject, uiObject);
        // vecPath needs at least one point. The effect starts there, and because islocal is set,
        // the whole path is in the parent's local space. It waits fDelay seconds, then moves
        // linearly for fTime seconds.
        goResult.transform.localPosition = vecPath[0];
        //加入动画曲线  和回调操作
        iTween.MoveTo(goResult, iTween.Hash(
             "path", vecPath,
             "islocal", true,
             "time", fTime,
             "easetype", iTween.EaseType.linear,
             "looptype", iTween.LoopType.none,
             "movetopath", false,
             "delay", fDelay));
        return goResult;
    }

    #region 其他接口添加
    /// <summary>
    /// 测试特效是否存在
    /// </summary>
    /// <param name="strEffectName"></param>
    /// <returns></returns>
    public bool TestEffect(string strAssetBundle, string strEffectName)
    {
        // Only tracked effects count, that is, ones added with bAuto false and not destroyed.
        TidyEffect();
        for (int i = mEffectArr.Count - 1; i >= 0; i--)
        {
            MB.EffectResNode node = mEffectArr[i] as MB.EffectResNode;
            if (node != null && node.strAsset == strAssetBundle && node.strEffect == strEffectName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// pos is a cell coordinate that MB.MBMap.CellToWorld converts to a world position; the result
    /// is untracked.
    /// </summary>
    public GameObject AddCellEffect(string strEffectName, Vector3 pos)
    {
        return AddEffect("effect", strEffectName, MB.MBMap.CellToWorld(pos), MB.MBMap.EffectRootTrans, true);
    }
    public GameObject AddCellEffect(string strAssetBundle, string strEffectName, Vector3 pos)
    {
        return AddEffect(strAssetBundle, strEffectName, MB.MBMap.CellToWorld(pos), MB.MBMap.EffectRootTrans, true);
    }
    /// <summary>
    /// Cell variant of the spawn-based overload, placed under MB.MBMap.EffectRootTrans.
    /// </summary>
    public GameObject AddCellEffectByRecycle(string strEffectName, Vector3 pos)
    {
        return AddEffectByRecycle("effect", strEffectName, MB.MBMap.CellToWorld(pos), MB.MBMap.EffectRootTrans);
    }
    public GameObject AddCellEffectByRecycle(string strAssetBundle, string strEffectName, Vector3 pos)
    {
        return AddEffectByRecycle(strAssetBundle, strEffectName, MB.MBMap.CellToWorld(pos), MB.MBMap.EffectRootTrans);
    }
    #endregion
    #endregion
}
