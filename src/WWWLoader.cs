/*
 * Loads asset bundles and keeps them in a name-keyed map, alongside a per-bundle cache of objects
 * already loaded from them; Instance() exposes the loader set in Awake, which persists across
 * scene loads. Bundles arrive three ways: from inside the application package by
 * LoadLocalResource, from the picture host by DownLoadResource, or from any URL by LoadRes. The
 * first two keep pending names in separate lists that block duplicate requests until the matching
 * finished handler removes them, and on success either cache the bundle's texture or keep the
 * bundle, then notify NGUIResourceMgr. The atlas bundle can wrap a second bundle inside a text
 * asset, which StartLoadAtals and LoadResInWWW unpack with Decryption.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WWWLoader : MonoBehaviour
{
    /// <summary>
    /// 单实例
    /// </summary>
	private static WWWLoader s_instance = null;


    /// <summary>
    /// 事件
    /// </summary>
	public delegate void EventDelegate(AssetBundle bundle);

    public EventDelegate completeDelegate;

    /// <summary>
    /// 资源容器
    /// </summary>
    private Dictionary<string, AssetBundle> m_mapAssetBundle = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// 场景资源向量
    /// </summary>
    private List<string> mListLocalToBeLoad = new List<string>();
    /// <summary>
    /// Names of bundles being downloaded; a name stays here until OnDownLoadingFinished removes it,
    /// and DownLoadResource refuses it meanwhile.
    /// </summary>
    private List<string> mListToBeLoad = new List<string>();
    /// <summary>
    /// Outer key is the bundle name, inner key the resource name; textures from the texture
    /// commands are stored under their own name as both keys.
    /// </summary>
    private Dictionary<string, Dictionary<string, Object>> m_mapPrefabs = new Dictionary<string, Dictionary<string, Object>>(); 


    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {

    }


    /// <summary>
    /// 获取当前的实例
    /// </summary>
    /// <returns>WWWLoader的实例</returns>
    public static WWWLoader Instance()
    {
        // Returns null until Awake has run on a loader.
        return s_instance;
    }


    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
		// Each Awake overwrites the instance, so the latest loader wins; the object then survives
		// scene changes and starts loading the effect bundle.
		s_instance = this;

		GameObject.DontDestroyOnLoad(gameObject);

        LoadEffectData();
    }

    public void AddAssetBundle(string strName, AssetBundle ObjAsset)
    {
        if( ObjAsset == null )
        {
            return;
        }

        // The first bundle stored under a name is kept; a later one with the same name is ignored
        // and not unloaded here.
        if (!m_mapAssetBundle.ContainsKey(strName) )
        {
            m_mapAssetBundle[strName] = ObjAsset;
        }
    }

    public bool IsHaveAsset(string strName)
    {
        bool bIs = false;
        // True when a texture cached under the bundle's own name exists, as the texture commands
        // store it, or the bundle itself is registered.
        if (m_mapPrefabs.ContainsKey(strName) && m_mapPrefabs[strName].ContainsKey(strName))
        {
            bIs = true;
        }

        if (m_mapAssetBundle.ContainsKey(strName))
        {
            bIs = true;
        }

        return bIs;
    }

    public void ClearAssetBundle(string strName)
    {
        ClearAssetBundle(strName, false);
    }

    /// <summary>
    /// With bUnloadAll true, objects already loaded from the bundle are destroyed too; cached
    /// entries in m_mapPrefabs are left untouched.
    /// </summary>
    public void ClearAssetBundle(string strName, bool bUnloadAll)
    {
        if (!m_mapAssetBundle.ContainsKey(strName))
        {
            return;
        }

        AssetBundle ObjAssetBundle = m_mapAssetBundle[strName];
        // The entry leaves the map with the unload, so the name can be loaded or added again.
        if (ObjAssetBundle)
        {
            ObjAssetBundle.Unload(bUnloadAll);
        }
        m_mapAssetBundle.Remove(strName);
    }

    public void LoadResource()
    {
        // Atlas unpacking runs only when an "atlas" bundle is registered; the effect coroutine
        // starts only when no "effect" bundle exists.
        if (m_mapAssetBundle.ContainsKey("atlas"))
        {
			StartCoroutine(StartLoadAtals());
        }

        //登录界面不卸载特效
        if (!m_mapAssetBundle.ContainsKey("effect"))
        {
            StartCoroutine(StartLoadEffect());
        }
    }

    public void LoadEffectData()
    {
        StartCoroutine(StartLoadEffectEx());
    }

    IEnumerator StartLoadEffectEx()
    {
        // Reads from inside the application package through a jar URL; Add throws if an "effect"
        // entry already exists.
        string path = "jar:file://" + Application.dataPath + "!/assets" + "/bundle/effect/effect_a.bun";
        WWW localwww = NGUITools.OpenURL( path );
        yield return localwww;

        m_mapAssetBundle.Add("effect", localwww.assetBundle);
    }



	IEnumerator StartLoadEffect()
	{
		yield return null;
	}

    public void UnloadRes(string strAssetBundle, string name)
    {
        if (!m_mapPrefabs.ContainsKey(strAssetBundle))
        {
            return;
        }
        if (!m_mapPrefabs[strAssetBundle].ContainsKey(name))
            return;


        Object ObjPrefab = m_mapPrefabs[strAssetBundle][name];
        // Only textures are released from memory; other objects are just dropped from the cache.
        if (ObjPrefab is Texture || ObjPrefab is Texture2D)
        {
            Resources.UnloadAsset(ObjPrefab);
        }


        m_mapPrefabs[strAssetBundle].Remove(name);
    }

    public T LoadRes<T>(string strAsset, string strResName) where T : Object
	{
        if (!m_mapAssetBundle.ContainsKey(strAsset))
        {
            return null;
        }
        // Loads straight from the bundle on every call without using the cache; an unknown bundle
        // name gives null.
        return m_mapAssetBundle[strAsset].Load(strResName, typeof(T)) as T;
	}

    public T GetResource<T>(string strAsset, string strResName) where T : Object
    {
        // Cache first; on a miss for an unknown bundle an empty inner map is created, then the
        // object is loaded and cached. A null result is not cached, so the next call tries again;
        // an exception is logged, reported to ErrorHandle and yields null.
        if (m_mapPrefabs.ContainsKey(strAsset))
        {
            if( m_mapPrefabs[strAsset].ContainsKey(strResName) )
            {
                Object ObjPrefab = m_mapPrefabs[strAsset][strResName];
                return ObjPrefab as T;
            }
        }
        else
        {
            m_mapPrefabs[strAsset] = new Dictionary<string, Object>();
        }

        try
        {
            if (m_mapAssetBundle.ContainsKey(strAsset))
            {
                T ResObj = m_mapAssetBundle[strAsset].Load(strResName, typeof(T)) as T;
                if (ResObj == null)
                {
                    return null;
                }

                m_mapPrefabs[strAsset][strResName] = ResObj;
                return ResObj;
            }
        }
        catch (System.Exception e)
        {
            string info = string.Format("GetResource[{0}][{1}] failed! {2}", strAsset, strResName, e.Message);
            Debug.LogError( info );
            ErrorHandle.Instance().HandleException(info);
        }

        return null;
    }


    IEnumerator StartLoadAtals()
    {
        if (!m_mapAssetBundle.ContainsKey("atlas"))
        {
            yield return null;
            yield break;
        }

        AssetBundle tempAtlas = m_mapAssetBundle["atlas"];
        TextAsset text = null;
        // The registered atlas bundle may wrap a second bundle as the text asset "atlas_a": its
        // bytes, after Decryption, become the real bundle, which replaces the entry, and the
        // wrapper is unloaded keeping loaded objects. Without that asset the registered bundle is
        // used as is.
        text = tempAtlas.Load("atlas_a", typeof(TextAsset)) as TextAsset;
		if(text != null)
		{
			AssetBundleCreateRequest bundle = AssetBundle.CreateFromMemory(Decryption(text.bytes));
			yield return bundle;
			m_mapAssetBundle.Remove("atlas");
			m_mapAssetBundle.Add("atlas", bundle.assetBundle);
			tempAtlas.Unload(false);
		}

        // Waits for "window_statusui" to finish loading before the bundle is handed to
        // NGUIResourceMgr.
        AssetBundleRequest request = m_mapAssetBundle["atlas"].LoadAsync("window_statusui", typeof(GameObject));
        while( !request.isDone)
        {
            yield return null;
        }
        NGUIResourceMgr.Instance().EventDelegate(m_mapAssetBundle["atlas"]);
		Debug.LogWarning("StartLoadAtals finished");
	}

    /// <summary>
    /// LoadResourceInLocal
    /// </summary>
    public bool LoadLocalResource(string asset, string strcommand)
    {
        // The name is recorded before the coroutine starts, so a second request for it is refused
        // until loading ends.
        if (IsLoading(asset))
        {
            return false;
        }
        mListLocalToBeLoad.Add(asset);
        StartCoroutine(LoadResourceInLocal(asset, strcommand));

        return true;
    }

    public bool IsLoading(string asset)
    {
        for (int i = mListLocalToBeLoad.Count - 1; i >= 0; i--)
        {
            if (mListLocalToBeLoad[i] == asset)
                return true;
        }
        return false;
    }

    public void OnLoadingFinished(string asset, bool bSucc)
    {
        // Walking backward lets RemoveAt drop every matching entry without skipping one.
        for (int i = mListLocalToBeLoad.Count - 1; i >= 0; i--)
        {
            if (mListLocalToBeLoad[i] == asset)
                mListLocalToBeLoad.RemoveAt(i);
        }
    }

    public int GetCurLoadCount()
    {
        return mListLocalToBeLoad.Count;
    }

	IEnumerator LoadResourceInLocal(string asset, string strcommand)
	{
		string strFullPath = "jar:file://" + Application.dataPath + "!/assets" + "/bundle/texture/" + asset + ".bun";
		WWW reswww = NGUITools.OpenURL(strFullPath);
        yield return reswww;
		// An error ends the load as failed; a loaded bundle either yields its texture to the cache
		// (command "SetTextureFromLocal") or is kept whole under its name, and NGUIResourceMgr is
		// then told with the same command.
		if (reswww.error != null && reswww.error.Length > 0)
		{
			Debug.LogError(reswww.error);
			OnLoadingFinished(asset, false);
		}
		else if (reswww != null && reswww.assetBundle != null)
		{
			if (strcommand == "SetTextureFromLocal")
			{
				// Replaces any earlier cache for this name; Unload(false) frees the bundle but
				// keeps the loaded texture.
				m_mapPrefabs[asset] = new Dictionary<string, Object>();
                Texture ObjTexture = reswww.assetBundle.Load(asset, typeof(Texture)) as Texture;
				if (ObjTexture != null)
				{
					m_mapPrefabs[asset][asset] = ObjTexture;
				}
				reswww.assetBundle.Unload(false);
			}
			else
			{
				m_mapAssetBundle[asset] = reswww.assetBundle;
			}
            OnLoadingFinished(asset, true);
            NGUIResourceMgr.Instance().OnDelayLoadFinished( strcommand, asset );
		}
		else
		{
			OnLoadingFinished(asset, false);
		}
	}

    /// <summary>
    /// DownLoadResourceInWWW
    /// </summary>
    public bool DownLoadResource(string asset, string strcommand )
    {
        if (IsDownLoading(asset))
        {
            return false;
        }
        mListToBeLoad.Add(asset);
        StartCoroutine(DownLoadResourceInWWW(asset, strcommand));

        return true;
    }

    public bool IsDownLoading(string asset)
    {
        for (int i = mListToBeLoad.Count - 1; i >= 0; i--)
        {
            if (mListToBeLoad[i] == asset)
                return true;
        }
        return false;
    }

    public void OnDownLoadingFinished(string asset, bool bSucc)
    {
        for (int i = mListToBeLoad.Count - 1; i >= 0; i--)
        {
            if (mListToBeLoad[i] == asset)
                mListToBeLoad.RemoveAt(i);
        }

        // A failed download during a battle wait marks the whole battle load as failed.
        if (!bSucc && MBGame.Instance().IsWaitBattleRes)
        {
            MBGame.Instance().IsLoadingResFail = true;
        }

        // Acts only when the last pending download ends. A battle wait finishes (failed if any of
        // its downloads failed); otherwise Lua is told to clear its wait.
        if (mListToBeLoad.Count <= 0)
        {
            if (MBGame.Instance().IsWaitBattleRes)
            {
                MBGame.Instance().OnDownLoadFinished();
            }
            else
            {
                if (LuaSystem.Instance() != null && LuaSystem.Instance().Lua != null)
                    LuaSystem.Instance().CallFunction("ClearWait");
            }
        }
    }

    public int GetCurDownLoadCount()
    {
        return mListToBeLoad.Count;
    }

	IEnumerator DownLoadResourceInWWW(string asset, string strcommand)
	{
		string strFullPath = GameProcedure.m_ProUpdate.GetPicDNS() + DataMgr.Instance().GetPicVersion(asset);
		// The URL is the picture host plus a per-asset version string; with the fixed version 1,
		// Unity's cache serves a copy already stored for this URL instead of downloading again.
		WWW reswww = WWW.LoadFromCacheOrDownload(strFullPath, 1);

		yield return reswww;
		if (reswww.error != null && reswww.error.Length > 0)
		{
            Debug.LogError(reswww.error);
            OnDownLoadingFinished(asset, false);
		}
		else if (reswww != null && reswww.assetBundle != null)
		{
			// SetTexture and BATTLE downloads keep only the texture, as the local texture path
			// does.
			if (strcommand == "SetTexture" || strcommand == "BATTLE")
			{
				m_mapPrefabs[asset] = new Dictionary<string, Object>();
                Texture ObjTexture = reswww.assetBundle.Load(asset, typeof(Texture)) as Texture;
				if (ObjTexture != null)
				{
					m_mapPrefabs[asset][asset] = ObjTexture;
				}
				reswww.assetBundle.Unload(false);
			}
            else
			{
				m_mapAssetBundle[asset] = reswww.assetBundle;
			}

            OnDownLoadingFinished(asset, true);

            NGUIResourceMgr.Instance().OnDelayLoadFinished( strcommand, asset );
		}
		else
		{
			OnDownLoadingFinished(asset, false);
		}
	}

	/// <summary>
	/// 加载资源v2
	/// </summary>
	/// <param name="fullPath">Full path.</param>
	/// <param name="textname">Textname.</param>
	/// <param name="complete">Complete.</param>
	public void LoadRes(string fullPath, string textname, EventDelegate complete)
	{
		// The callback receives the unpacked atlas bundle, or null when no text asset could be
		// read.
		StartCoroutine(LoadResInWWW(fullPath, textname, complete));
	}

	IEnumerator LoadResInWWW(string fullPath, string textname, EventDelegate completeDelegate)
	{
		WWW reswww = NGUITools.OpenURL(fullPath);
		yield return reswww;
		TextAsset text = null;
		if (reswww.assetBundle != null)
			text = reswww.assetBundle.Load(textname, typeof(TextAsset)) as TextAsset;
		// A failed download or a bundle without the text asset loads no atlas, but the caller is
		// still told, so the loading that waits on it goes on.
		if (text == null)
		{
			if (completeDelegate != null)
				completeDelegate(null);
			yield break;
		}
		AssetBundleCreateRequest bundle = AssetBundle.CreateFromMemory(Decryption(text.bytes));
		yield return bundle;
		// The unpacked bundle becomes the "atlas" entry before the callback runs.
		m_mapAssetBundle["atlas"] = bundle.assetBundle;
		AssetBundleRequest request = bundle.assetBundle.LoadAsync("window_statusui", typeof(GameObject));
		while(!request.isDone)
		{
			yield return null;
		}
		if (completeDelegate != null)
		{
			completeDelegate(bundle.assetBundle);
		}
		// The wrapper is unloaded with true only after the callback, which also destroys the text
		// asset read from it.
		reswww.assetBundle.Unload(true);
		Debug.LogWarning("LoadResInWWW finished");
	}

	private byte[] Decryption(byte[] data)
	{
		// Copies every byte but the last: 10 bytes in give 9 out. Empty input makes the array size
		// -1, which throws.
		byte[] decrydata = new byte[data.Length - 1];
		for(int i = 0; i < data.Length - 1; ++i)
		{
			decrydata[i] = data[i];
		}
		return decrydata;
	}

	public float GetProgress()
	{
		// Always reports loading as complete.
		return 1.0f;
	}
}
