/*
 * Keeps inactive UI controls in a pool keyed by prefab name, so they can be reused instead of
 * rebuilt. DestroyCtrl parks an object under a hidden singleton root and records it. SpawnCtrl
 * hands back the first parked object for that name, or instantiates a fresh copy of the prefab
 * when none is parked. The singleton is created on first use and survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGarbage : MonoBehaviour
{
    public Transform cachedTransform { get; private set; }

    private static UIGarbage mInst;
    List<CtrlRef> m_ListPrefabCtrl = new List<CtrlRef>();

    void Add(string _prefab, GameObject _obj)
    {
        if (_obj == null) return;
        m_ListPrefabCtrl.Add(new CtrlRef(_prefab, _obj));
    }

    GameObject GetPrefabCtrl(string _prefab)
    {
        for (int i = 0; i < m_ListPrefabCtrl.Count; ++i)
        {
            CtrlRef item = m_ListPrefabCtrl[i];
            if (item.prefab == _prefab)
            {
                // Removing an entry inside the loop is harmless here because the method returns
                // right after.
                m_ListPrefabCtrl.Remove(item);
                return item.obj;
            }
        }
        return null;
    }

    void ClearAll()
    {
        for (int i = 0; i < m_ListPrefabCtrl.Count; ++i)
        {
            CtrlRef item = m_ListPrefabCtrl[i];
            // Every parked object is destroyed, not just hidden. Later spawns will instantiate
            // from the prefab again.
            NGUITools.Destroy(item.obj);
        }
        m_ListPrefabCtrl.Clear();
    }

    public static UIGarbage Instance
    {
        get
        {
            if (mInst == null) Spawn();
            return mInst;
        }
    }

    static void Spawn()
    {
        GameObject go = new GameObject("_UIGarbage");
        // DontDestroyOnLoad keeps the pool root, and every control parked under it, alive across
        // scene changes.
        DontDestroyOnLoad(go);
        mInst = go.AddComponent<UIGarbage>();
        mInst.cachedTransform = mInst.gameObject.transform;
    }

    //! 生成控件
    public static GameObject SpawnCtrl(string _name)
    {
        // A pooled object comes back still inactive and still parented under the pool root. The
        // caller must reparent and activate it.
        GameObject pObj = Instance.GetPrefabCtrl(_name);
        if (pObj != null)
        {
            return pObj;
        }

        pObj = NGUIResourceMgr.GetPrefab(_name);
        // Returns null when neither the pool nor NGUIResourceMgr has anything under this name.
        if (pObj != null) return Instantiate(pObj) as GameObject;
        return null;
    }

    //! 销毁控件
    public static void DestroyCtrl(string _name, GameObject _obj)
    {
        // Moving the object under the pool root before deactivating it detaches it from its old UI
        // hierarchy. Destroying that hierarchy later then leaves the pooled copy intact.
        _obj.transform.parent = Instance.cachedTransform;
        _obj.SetActive(false);

        Instance.Add(_name, _obj);
    }

    public static void Clear()
    {
        Instance.ClearAll();
    }

    //! 控件数据
    class CtrlRef
    {
        public string prefab;
        public GameObject obj;

        public CtrlRef(string _prefab, GameObject _obj)
        {
            prefab = _prefab;
            obj = _obj;
        }
    }
}
