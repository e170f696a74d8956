/*
 * Object pooling and spawn helpers behind a MonoBehaviour singleton that survives scene loads.
 * Awake registers the instance, initialises every ObjectCache and sizes the active-object table.
 * Spawn takes objects from the cache matching the prefab and records them, and Destroy deactivates
 * recorded objects instead of destroying them. The class also instantiates prefabs by name,
 * creates notice texts under HUDRoot.go, and keeps static active and free lists of MBHud
 * components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spawner : MonoBehaviour {

    public static Spawner s_Instance;

    public ObjectCache[] Caches;
    /// <summary>
    /// Maps each pooled GameObject to true while spawned and false after Destroy; keys are never
    /// removed, so a returned object is still deactivated on later Destroy calls.
    /// </summary>
    public Hashtable m_ActiveCachedObjects;

    public GameObject[] m_objPrefab;

    /// <summary>
    /// The table capacity is the sum of the cache sizes, so caches of 10 and 5 give 15. A second
    /// Spawner would overwrite s_Instance.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);

        s_Instance = this;

        int hashSize = 0;
        for (int i = 0; i < Caches.Length; i++)
        {
            Caches[i].Init();
            hashSize += Caches[i].m_nCacheSize;
        }

        m_ActiveCachedObjects = new Hashtable(hashSize);
    }

    // Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// The loop does not stop at the first match, so the last cache with this prefab wins. Without
    /// an instance or a matching cache, the object is plainly instantiated and untracked, and
    /// Destroy really destroys it. Position and rotation are set before SetActive(true).
    /// </summary>
    public static GameObject Spawn(GameObject Prefab, Vector3 position, Quaternion rotation)
    {

        ObjectCache theCache = null;
        if (s_Instance)
        {
            for (int i = 0; i < s_Instance.Caches.Length; i++)
            {
                if (s_Instance.Caches[i].prefab == Prefab)
                {
                    theCache = s_Instance.Caches[i];
                }
            }
        }

        //This can happen is Spawner is used but the Prefab wasn't
        //included in caches
        if (theCache == null)
        {
            return GameObject.Instantiate(Prefab, position, rotation) as GameObject;
        }
        GameObject newObject = theCache.GetNextObjectInCache();
        newObject.transform.position = position;
        newObject.transform.rotation = rotation;

        newObject.SetActive(true);

        s_Instance.m_ActiveCachedObjects[newObject] = true;

        return newObject;
    }

    /// <summary>
    /// Returns the first prefab whose name matches, skipping empty slots.
    /// </summary>
    public static GameObject GetPrefabByName(string nameprefab)
    {
        if (s_Instance)
        {
            for (int i = 0; i < s_Instance.m_objPrefab.Length; i++)
            {
                if (s_Instance.m_objPrefab[i])
                {
                    if (s_Instance.m_objPrefab[i].name == nameprefab)
                    {
                        return s_Instance.m_objPrefab[i];
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Instantiates a fresh copy each time; objects created this way are not pooled or tracked.
    /// </summary>
    public static GameObject SpawnByName(string nameprefab, Vector3 position, Quaternion rotation)
    {
        if (s_Instance)
        {
            for (int i = 0; i < s_Instance.m_objPrefab.Length; i++)
            {
                if (s_Instance.m_objPrefab[i])
                {
                    if (s_Instance.m_objPrefab[i].name == nameprefab)
                    {
                        return GameObject.Instantiate(s_Instance.m_objPrefab[i], position, rotation) as GameObject;
                    }
                }
            }
        }
        return null;
    }
    public static HUDText CreateHubText(string strName, Vector3 position)
    {
        return null;
    }
    /// <summary>
    /// The HUDText is named from the shared counter, which MBHud names also use with a "t" prefix.
    /// UIFollowTarget goes on the added child object and receives the world position.
    /// </summary>
    public static HUDText CreateNotice(Vector3 position)
    {
        if (s_Instance)
        {
            GameObject preObject = Spawner.GetPrefabByName("Notice");
            if (preObject == null)
            {
                return null;
            }
            if (HUDRoot.go == null)
            {
                return null;
            }
            GameObject uicText = NGUITools.AddChild(HUDRoot.go, preObject);
            HUDText newText = uicText.GetComponentInChildren<HUDText>();
             newText.name =(sUniqueID++).ToString();
            uicText.AddComponent<UIFollowTarget>().targetposition = position;

            return newText;
        }
        return null;
    }
    public static void Destroy(GameObject objToDestroy)
    {
        if (s_Instance && s_Instance.m_ActiveCachedObjects.ContainsKey(objToDestroy))
        {
            objToDestroy.SetActive(false);
            s_Instance.m_ActiveCachedObjects[objToDestroy] = false;
        }
        else
        {
            GameObject.Destroy(objToDestroy);
        }
    }
    private static int sUniqueID = 0;

    /// <summary>
    /// Static lists that outlive scenes: MBHud objects in use and deactivated ones ready for reuse.
    /// </summary>
    static List<MBHud> mMB2DList = new List<MBHud>();
    static List<MBHud> mMB2DUnused = new List<MBHud>();
    /// <summary>
    /// Walks from the end. Entries whose objects were destroyed compare equal to null under Unity's
    /// equality, so they are dropped instead of pooled.
    /// </summary>
    public static void ClearAllMBHud()
    {
        int nCnt = mMB2DList.Count;
        while (nCnt > 0)
        {
            MBHud obj = mMB2DList[--nCnt];
            mMB2DList.Remove(obj);
            if (obj != null)
            {
                obj.gameObject.SetActive(false);
                mMB2DUnused.Add(obj);
            }
        }
    }

    /// <summary>
    /// An object that is not in the active list is ignored.
    /// </summary>
    public static void DelMBHud(MBHud obj)
    {
        int nCnt = mMB2DList.Count;
        while (nCnt > 0)
        {
            MBHud theObj = mMB2DList[--nCnt];
            if (theObj == obj)
            {
                mMB2DList.Remove(theObj);
                theObj.gameObject.SetActive(false);
                mMB2DUnused.Add(theObj);
                return;
            }
        }
    }
    /// <summary>
    /// Reuses the most recently freed MBHud, reactivating and resetting it while it keeps its old
    /// name. A freed entry that has since been destroyed pops as null, so a new one is created
    /// instead. New ones are loaded from Resources and attached under HUDRoot.go, and null is
    /// returned when either is unavailable.
    /// </summary>
    public static MBHud CreateMBHudText()
    {
        MBHud ret = null;
        if (mMB2DUnused.Count > 0)
        {
            ret = mMB2DUnused[mMB2DUnused.Count - 1];
            mMB2DUnused.RemoveAt(mMB2DUnused.Count - 1);
        }
        if (ret != null)
        {
            ret.gameObject.SetActive(true);
            mMB2DList.Add(ret);
            ret.Reset();
            return ret;
        }

        GameObject preObject = Resources.Load("Font/MBHud", typeof(GameObject)) as GameObject;
        if (preObject == null)
        {
            return null;
        }

        if (HUDRoot.go == null)
        {
            return null;
        }

        GameObject uicText = NGUITools.AddChild(HUDRoot.go, preObject);

        MBHud newhud = uicText.GetComponentInChildren<MBHud>();
        newhud.name = "t"+(sUniqueID++).ToString();
        mMB2DList.Add(newhud);
        return newhud;
    }

}
