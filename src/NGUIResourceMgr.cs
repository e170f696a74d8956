/*
 * Singleton that loads and caches UI resources: fonts, sounds and first-stage prefabs from
 * Resources; atlases and UI prefabs through WWWLoader's "atlas" bundle; model prefabs from
 * Resources or per-name bundle files; sounds on demand; large textures from persistent storage.
 * LoadResource starts startup loading, and IsDone turns true only after OnUIXmlLoaded runs at the
 * end of the UI data sync that the atlas bundle callback starts. Big textures share a path-keyed
 * cache with a deferred-unload list that UnloadBigTextureCache trims. Commands queued with
 * AddCommand wait until OnDelayLoadFinished reports their asset.
 */
using UnityEngine;
using System.Collections;
using NGUIPlus;
using System;
using System.Collections.Generic;
using MySync;

public class NGUIResourceMgr
{
    /// <summary>
    /// Set by LoadResource from Resources/Font and searched by exact name in GetFont, so
    /// LoadResource must run before GetFont is asked for an ordinary font.
    /// </summary>
    public UIFont[] mFonts = null;
    public UIAtlas[] mAtlas = null;

    /// <summary>
    /// Set by LoadResource from Resources/UI/audio; GetAudioClip searches only this array, not
    /// mmapAudio.
    /// </summary>
    public AudioClip[] mAudioClips = null;

    public AnimationClip[] mAnimations = null;

    /// <summary>
    /// From Resources/UI/prefabs, read by GetFirstPrefab.
    /// </summary>
    public GameObject[] mUIFirstPrefabs = null;
    /// <summary>
    /// Set by OnLoadPrefabXmlFinish once the XML prefab build finishes; GetPrefab searches it
    /// before the bundle, and RemovePrefab nulls entries in place.
    /// </summary>
    public GameObject[] mUIPrefabs = null;

    private Texture mTk2dTrailTexutre = null;

    /// <summary>
    /// Keyed by each prefab's own name, not by the requested name, and filled by LoadModelPrefab;
    /// GetGameObject only reads it.
    /// </summary>
    private Dictionary<string, GameObject> m_mapPrefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// Holds the battle clips from LoadResource plus clips loaded on demand; entries are added with
    /// Add, so a clip name already present throws.
    /// </summary>
    private Dictionary<string, AudioClip> mmapAudio = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Remembers only the last sound name requested on demand, so a repeat request for that name
    /// returns null instead of starting another load.
    /// </summary>
    private string mstrCurLoadAudio = string.Empty;

    /// <summary>
    /// Keyed by path relative to StreamingAssets/Texture; each loaded texture's name is set to that
    /// key so CloseBigTexture can find it again.
    /// </summary>
    private Dictionary<string, Texture> mmapTexture = new Dictionary<string, Texture>();
    /// <summary>
    /// Paths of textures no longer shown, oldest first; SetBigTexture can add the same path more
    /// than once.
    /// </summary>
    private List<string> mlistUnloadBigTexture = new List<string>();

    /// <summary>
    /// Commands waiting for an asset; removed by OnDelayLoadFinished.
    /// </summary>
    private List<DELAY_COMMAND> mListCommand = new List<DELAY_COMMAND>();

    public void AddCommand(DELAY_COMMAND command)
    {
        // A command with the same name, asset and target object as a queued one is dropped, so
        // repeated requests for one widget run once.
        for (int i = mListCommand.Count - 1; i >= 0; --i)
        {
            DELAY_COMMAND com = mListCommand[i];
            if (command.strCommand == com.strCommand && command.strAssetName == com.strAssetName
                && command.GetObject("object") == com.GetObject("object"))
            {
                return;
            }
        }

        mListCommand.Add(command);
    }

    public void OnDelayLoadFinished(string strcommand, string asset)
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited; ProcessCommand
        // returns true on every path, so each matching command runs once and is removed.
        for (int i = mListCommand.Count - 1; i >= 0; --i)
        {
            DELAY_COMMAND com = mListCommand[i];
            if (com.strCommand == strcommand && com.strAssetName == asset && ProcessCommand(com))
            {
                mListCommand.RemoveAt(i);
            }
        }
    }

    public bool ProcessCommand(DELAY_COMMAND command)
    {
        if (command.strCommand == "SetTexture")
        {
            // Width and height arrive as text and must parse as integers; int.Parse throws
            // otherwise and the command stays queued.
            int width = int.Parse(command.GetString("width"));
            int height = int.Parse(command.GetString("height"));
            GameObject obj = command.GetObject("object");
            // A missing target object just skips the work; the command still counts as processed.
            if (obj != null)
            {
                // Without a Lua name the texture is set from strResName; with one, the callback
                // variant gets strLua instead.
                if (string.IsNullOrEmpty(command.strLua))
                {
                    MyGui.SetTexture(obj, command.strAssetName, command.strResName, width, height);
                }
                else
                {
                    MyGui.SetTextureCallBack(obj, command.strAssetName, command.strLua, width, height);
                }
            }
        }
        else if (command.strCommand == "SetTextureFromLocal")
        {
            int width = int.Parse(command.GetString("width"));
            int height = int.Parse(command.GetString("height"));
            GameObject obj = command.GetObject("object");
            if (obj != null)
            {
                MyGui.SetTextureFromLocal(obj, command.strResName, width, height);
            }
        }

        // Command names other than the two handled also return true and are dropped.
        return true;
    }

    /// <summary>
    /// Private, so Instance() is the only way to get an object.
    /// </summary>
    private NGUIResourceMgr()
    {

    }

    private static NGUIResourceMgr s_Instance = null;

    private Dictionary<string, UIAtlas> m_mapAtlas = new Dictionary<string, UIAtlas>();

    /// <summary>
    /// Created lazily on first call; there is no locking.
    /// </summary>
    public static NGUIResourceMgr Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new NGUIResourceMgr();
        }

        return s_Instance;
    }

    /// <summary>
    /// Keeps the input length; any element that is not a T becomes null in the result.
    /// </summary>
    private static T[] CoverTo<T>(UnityEngine.Object[] objs) where T : UnityEngine.Object
    {
        T[] resource = new T[objs.Length];
        for (int i = 0; i < objs.Length; ++i)
        {
            resource[i] = objs[i] as T;
        }

        return resource;
    }

    public static T[] GetResourceFiles<T>(string strDir) where T : UnityEngine.Object
    {
        // Loads every asset of type T under the given Resources folder.
        UnityEngine.Object[] objs = UnityEngine.Resources.LoadAll(strDir, typeof(T));
        return CoverTo<T>(objs);
    }

    /// <summary>
    /// AssetBundle资源专用获取接口
    /// </summary>
    public static T[] GetAssetBundleResFiles<T>(GameObject[] objs) where T : Component
    {
        // Skips destroyed or missing objects and those without a T, so the result can be shorter
        // than the input; order is kept.
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < objs.Length; ++i)
        {
            GameObject obj = objs[i];
            if (obj)
            {
                Component com = obj.GetComponent<T>();
                if (com)
                {
                    arrayList.Add(com);
                }
            }
        }
        T[] resource = new T[arrayList.Count];
        for (int i = 0; i < arrayList.Count; ++i)
        {
            resource[i] = arrayList[i] as T;
        }
        return resource;
    }

    public void OnLoadPrefabXmlFinish(GameObject[] prefabs)
    {
        // Registered as the NGUIPlus finish callback in the XmlToNGUI constructor; replaces the
        // whole array.
        mUIPrefabs = prefabs;
    }

    /// <summary>
    /// Resource 资源的加载
    /// </summary>
    public void LoadResource()
    {
        float start = Time.realtimeSinceStartup;

        ///音效资源，暂时不要打包的bundle里面
        mAudioClips = GetResourceFiles<AudioClip>("UI/audio");
        // Battle clips go into mmapAudio by clip name so LoadAudioClip finds them without a
        // download; two clips with one name throw here.
        AudioClip[] clips = GetResourceFiles<AudioClip>("Audio/BattleSystem/");
        foreach (AudioClip clip in clips)
        {
            mmapAudio.Add(clip.name, clip);
        }

        /// 字体资源存放在Resources
        mFonts = GetResourceFiles<UIFont>("Font");

        /// UI上Prefabs存放在Resources
        mUIFirstPrefabs = GetResourceFiles<GameObject>("UI/prefabs");

        /// 加载图集Bundle
        string strPath;
        // A jar:file URL into the application package's assets/bundle folder, as used on Android.
        strPath = "jar:file://" + Application.dataPath + "!/assets/bundle/";

        // Cleared before the atlas bundle is requested. The UI XML sync that its loader callback
        // starts sets it again, and IsDone reports it.
        mbDone = false;
        // The callback is EventDelegateAtlas.
        WWWLoader.Instance().LoadRes(strPath + "atlas_a.bun", "atlas_a", EventDelegateAtlas);

        MySync.DataSync.Sync();

        Debug.Log("Load Resource:" + (Time.realtimeSinceStartup - start));
    }

    /// <summary>
    /// 主线程上需要执行的资源创建
    /// </summary>
    public void LoadInMain()
    {
        if (!mbLoadDone)
        {
            mbLoadDone = true;
        }
    }

    public void ClearTk2dTrailRes()
    {
    }


    /// <summary>
    /// 判断资源加载是否完成
    /// </summary>
    /// <returns></returns>
    public bool IsDone()
    {
        return mbDone;
    }

    public float GetProgress()
    {
        return WWWLoader.Instance().GetProgress();
    }

    /// <summary>
    /// 异步加载UIPrefabXml
    /// </summary>
    private void LoadUIPrefab()
    {
        MySync.DataSync.SyncUnityData();
    }

    private bool mbLoadDone = false;
    private bool mbDone = false;
    public void EventDelegate(AssetBundle bundle)
    {
        LoadUIPrefab();
    }

    /// <summary>
    /// Both bundle callbacks ignore the bundle and do the same thing: start the UI data sync, which
    /// marks loading done (OnUIXmlLoaded) once the prefab and delay XML are in.
    /// </summary>
    public void EventDelegateAtlas(AssetBundle bundle)
    {
        LoadUIPrefab();
    }

    public void OnUIXmlLoaded()
    {
        mbDone = true;
    }

    public void LoadAtlasRes(string name)
    {
        // The "update" atlas is owned by UIUpdate, not by this cache.
        if(name == "update")
        {
            UIUpdate.Instance().ActiveUpdateAtlas();
            return;
        }

        // Acts only on atlases already cached by GetAtlas whose texture was removed, for example
        // by ClearAtlasRes; other names are ignored.
        if (m_mapAtlas.ContainsKey(name) && m_mapAtlas[name].spriteMaterial.mainTexture == null)
        {
            Texture res = WWWLoader.Instance().GetResource<Texture>("atlas", name);
            if(res == null)
            {
                // If the bundle has no such texture, the atlas stays without one.
                return;
            }
            m_mapAtlas[name].spriteMaterial.mainTexture = res;
        }
    }

    public void ClearAtlasRes(string name)
    {
        if (name == "update")
        {
            UIUpdate.Instance().ClearAtlas();
            return;
        }

        if (m_mapAtlas.ContainsKey(name))
        {
            // The texture is read before the reference is cleared, so it can be unloaded; the
            // atlas stays in m_mapAtlas so GetAtlas or LoadAtlasRes can put a texture back later.
            Texture tex = m_mapAtlas[name].spriteMaterial.mainTexture;
            if(tex)
            {
                Resources.UnloadAsset(tex);
            }
            m_mapAtlas[name].spriteMaterial.mainTexture = null;
            WWWLoader.Instance().UnloadRes("atlas",name);
        }
    }

    public void LoadModelPublic()
    {
        string strPath = GameProcedure.PersistentPath() + "/StreamingAssets/model/";
        strPath += "material_a.bun";
        // Synchronous load from the persistent path; a missing file gives null and the method
        // returns.
        AssetBundle pack = AssetBundle.CreateFromFile(strPath);

        if (pack == null)
        {
            return;
        }

        pack.LoadAll(typeof(GameObject));
    }

    public GameObject LoadModelPrefab(string strName)
    {
        // Cache hits need the requested name to equal the prefab's own name.
        if (m_mapPrefabs.ContainsKey(strName))
        {
            return m_mapPrefabs[strName];
        }

        // Resources/Prefabs/Build is tried first; a hit is cached and the bundle file is never
        // opened.
        string strPath = "Prefabs/Build/";
        GameObject prefab = (GameObject)Resources.Load(strPath + strName, typeof(GameObject));

        if (prefab != null)
        {
            m_mapPrefabs.Add(prefab.name, prefab);
            return prefab;
        }

        // The block always runs, so the bundle path is fixed: "tree" becomes
        // <persistent>/StreamingAssets/model/build/tree_a.bun.
        string strBundlePath = strName;
        {
            strPath = GameProcedure.PersistentPath() + "/StreamingAssets/model/build/";
            strBundlePath = strName + "_a";
        }

        AssetBundle bundle = AssetBundle.CreateFromFile(strPath + strBundlePath + ".bun");

        if (bundle == null)
        {
            return null;
        }

        GameObject prefabReturn = null;

        UnityEngine.Object[] objs = bundle.LoadAll(typeof(GameObject));
        GameObject[] res = CoverTo<GameObject>(objs);

        // Only objects tagged "GameResource" are cached; with several the last is returned, with
        // none the result is null; a name already in the cache throws in Add.
        for(int i = 0; i < res.Length; ++i)
        {
            if (res[i].tag == "GameResource")
            {
                m_mapPrefabs.Add(res[i].name, res[i]);
                prefabReturn = res[i];
            }
        }

        // Unload(false) releases the bundle but keeps the loaded objects, so the cached prefabs
        // stay usable.
        bundle.Unload(false);

        return prefabReturn;
    }

    public AudioClip LoadAudioClip(string strName)
    {
        if (mmapAudio.ContainsKey(strName))
        {
            return mmapAudio[strName];
        }

        //下载运行时下载
        if (mstrCurLoadAudio == strName)
        {
            //正在加载
            return null;
        }
        // The first miss returns null; the coroutine plays the clip itself once loaded and caches
        // it for later calls.
        mstrCurLoadAudio = strName;
        GameProcedure.Instance().StartCoroutine(PlaySoundCoroutine(strName));

        return null;
    }

    //获取预置
    public GameObject GetGameObject(string name)
    {
        if (m_mapPrefabs.ContainsKey(name))
        {
            return m_mapPrefabs[name];
        }

        return null;
    }

    public static GameObject GetCtrl(string name)
    {
        // Null or empty names return null without asking XmlToNGUI.
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        return XmlToNGUI.Instance().GetCtrl(name);
    }

    public static void AddCtrl(GameObject obj)
    {
        XmlToNGUI.Instance().AddCtrl(obj);
    }

    public static void DelCtrl(string objName)
    {
        XmlToNGUI.Instance().DelCtrl(objName);
    }

    static public UIFont GetFont(string strName)
    {
        // These two font names come from the "rookie" bundle; every other name is searched in
        // mFonts.
        if (strName == "diermu" || strName == "diyimu")
        {
            return WWWLoader.Instance().GetResource<UIFont>("rookie", strName);
        }

        return NGUIResourceMgr.GetResource<UIFont>(strName, Instance().mFonts);
    }

    static public UIAtlas GetAtlas(string strName)
    {
        // The "rookie" atlas comes straight from its bundle and is not cached.
        if (strName == "rookie" )
        {
            return WWWLoader.Instance().GetResource<UIAtlas>("rookie", strName);
        }

        // A cached atlas whose texture was cleared gets it back from the "atlas" bundle; if that
        // fails the caller gets null even though the atlas stays cached.
        if (Instance().m_mapAtlas.ContainsKey(strName))
        {
            if(Instance().m_mapAtlas[strName].spriteMaterial.mainTexture == null)
            {
                Texture res = WWWLoader.Instance().GetResource<Texture>("atlas", strName);
                if (res == null)
                {
                    return null;
                }
                Instance().m_mapAtlas[strName].spriteMaterial.mainTexture = res;
            }
            return Instance().m_mapAtlas[strName];
        }
        // First request for a name: only a non-null result is cached, so a miss is retried on the
        // next call.
        UIAtlas atlas = WWWLoader.Instance().GetResource<UIAtlas>("atlas", strName);
        if (atlas != null)
            Instance().m_mapAtlas[strName] = atlas;
        return atlas;
    }

    static public AudioClip GetAudioClip(string strName)
    {
        return NGUIResourceMgr.GetResource<AudioClip>(strName, Instance().mAudioClips);
    }

    static public AnimationClip GetAnimation(string strName)
    {
        return NGUIResourceMgr.GetResource<AnimationClip>(strName, Instance().mAnimations);
    }

    static public GameObject GetFirstPrefab(string strName)
    {
        return NGUIResourceMgr.GetResource<GameObject>(strName, Instance().mUIFirstPrefabs);
    }

    static public GameObject GetPrefab(string strName)
    {
        // The prefabs built from xml/prefab come first, then the "atlas" bundle.
        GameObject[] prefabs = Instance().mUIPrefabs;
        // The null check allows calls before OnLoadPrefabXmlFinish; destroyed or removed slots
        // fail the Unity bool test and are skipped.
        for (int i = 0; prefabs != null && i < prefabs.Length; ++i)
        {
            if (prefabs[i] && prefabs[i].name == strName)
                return prefabs[i];
        }
        return WWWLoader.Instance().GetResource<GameObject>("atlas", strName);
    }

    static public void RemovePrefab(string strName)
    {
        // Requires mUIPrefabs to be set; after the first match is destroyed, its slot is nulled so
        // GetPrefab falls back to the bundle.
        for (int i = 0; i < Instance().mUIPrefabs.Length; ++i)
        {
            GameObject obj = Instance().mUIPrefabs[i];
            if (obj)
            {
                if (obj.name == strName)
                {
                    //替换其中的预置
                    GameObject.Destroy(obj);
                    Instance().mUIPrefabs[i] = null;
                    break;
                }
            }
        }

    }

    static public GameObject GetTK2DPrefab(string strName)
    {
        return null;
    }

    static public GameObject GetTK2DTrailPrefab(string strName)
    {
        return null;
    }

    static public T GetResource<T>(string name, T[] resource) where T : UnityEngine.Object
    {
        // An empty name returns null silently; otherwise a linear search by exact name, with an
        // error logged on a miss. The array must not be null.
        if (string.IsNullOrEmpty(name) == true)
        {
            return null;
        }

        for (int i = 0; i < resource.Length; ++i)
        {
            T obj = resource[i];
            if (obj && obj.name == name)
            {
                return obj;
            }
        }

        Debug.LogError("GetResource Failed! name:" + name);
        return null;
    }

    public void SetBigTexture(UITexture tex, string fullPath)
    {
        // Null widgets and null or empty paths are ignored.
        if (tex == null || fullPath == null || fullPath.Length == 0)
        {
            return;
        }

        // The widget's current texture is about to be replaced, so every cache path holding it is
        // queued for unloading.
        if (tex.mainTexture != null)
        {
            foreach (string path in mmapTexture.Keys)
            {
                if (mmapTexture[path] == tex.mainTexture)
                {
                    mlistUnloadBigTexture.Add(path);
                }
            }
        }

        // A cached path is assigned at once and taken off the unload list; Remove drops only its
        // first occurrence.
        if (mmapTexture.ContainsKey(fullPath))
        {
            tex.mainTexture = mmapTexture[fullPath];
            if (mlistUnloadBigTexture.Contains(fullPath))
            {
                mlistUnloadBigTexture.Remove(fullPath);
            }
        }
        else
        {
            // On a miss the widget keeps its old texture until the coroutine assigns the new one.
            GameProcedure.Instance().StartCoroutine(LoadBigTextureCoroutine(tex, fullPath));
        }
    }

    public void CloseBigTexture(UITexture tex)
    {
        if (tex == null || tex.mainTexture == null)
        {
            return;
        }

        // Relies on the texture name set by LoadBigTextureCoroutine being the cache key; a texture
        // named otherwise is queued under that name and never matches a cache entry.
        string path = tex.mainTexture.name;
        if (path == null || path.Length == 0)
        {
            return;
        }

        tex.mainTexture = null;
        if (!mlistUnloadBigTexture.Contains(path))
        {
            mlistUnloadBigTexture.Add(path);
        }
    }

    public void UnloadBigTextureCache()
    {
        // Keeps the 10 newest entries: with 14 queued, the first 4 paths leave the cache, the list
        // shrinks to 10, and UnloadUnusedAssets frees textures no longer referenced. At 10 or
        // fewer nothing happens.
        if (mlistUnloadBigTexture.Count > 10)
        {
            for (int i = 0; i < mlistUnloadBigTexture.Count - 10; ++i)
            {
                string path = mlistUnloadBigTexture[i];
                if (mmapTexture.ContainsKey(path))
                {
                    mmapTexture.Remove(path);
                }
            }
            mlistUnloadBigTexture.RemoveRange(0, mlistUnloadBigTexture.Count - 10);

            Resources.UnloadUnusedAssets();
        }
    }

    private IEnumerator LoadBigTextureCoroutine(UITexture tex, string fullPath)
    {
        // A file URL under the persistent path's StreamingAssets/Texture folder.
        string basePath = "file:///" + GameProcedure.PersistentPath() + "/StreamingAssets/Texture/";
        
        WWW www = NGUITools.OpenURL(basePath + fullPath);
        while (!www.isDone)
        {
            yield return www;
        }

        // On error only a log is written; the widget and cache are left unchanged.
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        else
        {
            Texture texture = www.texture;
            if (texture != null)
            {
                texture.name = fullPath;
                // Two loads of the same path may overlap, because both miss the cache in
                // SetBigTexture; the later one replaces the entry.
                mmapTexture[fullPath] = texture;
                tex.mainTexture = texture;
            }
        }
    }

    private IEnumerator PlaySoundCoroutine(string strName)
    {
        // Sounds are read as <name>.mp3 from the application package's assets/Sound folder.
        string basePath = "jar:file://" + Application.dataPath + "!/assets/Sound/";

        WWW www = NGUITools.OpenURL(basePath + strName + ".mp3");

           yield return www;

        // The false argument asks for a 2D clip.
        AudioClip ObjClip = www.GetAudioClip(false);
        if (ObjClip != null && www.error == null)
        {
            // Another request may have cached this name meanwhile, so Add is guarded.
            if (!mmapAudio.ContainsKey(strName))
            {
                mmapAudio.Add(strName, ObjClip);
            }
            NGUITools.PlaySound(ObjClip);
            yield break;
        }
        else
        {
            // Fallback to Resources/Audio/Sound/<name>; if that fails too, nothing is cached or
            // played.
            ObjClip = (AudioClip)Resources.Load("Audio/Sound/" + strName, typeof(AudioClip));
            if (ObjClip != null)
            {
                if (!mmapAudio.ContainsKey(strName))
                {
                    mmapAudio.Add(strName, ObjClip);
                }
                NGUITools.PlaySound(ObjClip);
            }
            yield break;
        }
    }

}
