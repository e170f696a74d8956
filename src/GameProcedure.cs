/*
 * Runs as one persistent MonoBehaviour that drives the game's top-level flow and gives scripts a
 * large static facade. Awake registers the component in s_GameProcedure, reads the account,
 * session and storage paths through AndroidManager, and builds the procedure objects. Start then
 * enters the update procedure, and every later switch goes through ChangeState, which exits the
 * old state before entering the new one. Each frame, Update pumps the HTTP and network managers,
 * the current state, queued events and, at most twice a second, the Lua fixed update. The
 * remaining static methods mostly forward to DataMgr, EffectManager, iTween, NGUI and
 * AndroidManager, and several reach instance data through Instance(), which is null until Awake
 * has run.
 */
using UnityEngine;
using System.Text;

using BattleDll;
using MB;
using msg;
using MySync;

using System;
using System.Security.Cryptography;

using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Awake overwrites s_GameProcedure on every instance, so if a second copy were loaded it would
/// replace the first as the static instance.
/// </summary>
public class GameProcedure : MonoBehaviour{
	private const int TEM_MINUTE = 300;
    public static bool s_bIsCouldReConnect = true;
    static public bool s_bIsReConnect = false;
    /// <summary>
    /// InitEnv sets these two flags from the current volumes, where zero volume means off. SetBgm
    /// and SetSound keep them in step afterwards.
    /// </summary>
    public static bool s_bIsBgmPlaying = true;
    public static bool s_bIsSoundPlaying = true;
    /// <summary>
    /// Shared by FixedUpdate to throttle UnloadBigTextureCache: whenever the timer is inactive or
    /// timed out, the cache is unloaded and the timer is restarted for 30 seconds.
    /// </summary>
    static CTimer timer = new CTimer();

	public static GameProcedure s_GameProcedure;
    /// <summary>
    /// Awake creates these procedure objects. Static members such as ReLogin, ProcessLogicEvent and
    /// the GetUpdateInfo getters use them directly, so they fail if called before Awake.
    /// </summary>
    public static GamePro_Login m_ProLogin;
    public static GamePro_CharSel m_ProCharSel;
    public static GamePro_CharCreate m_ProCharCreate;
    public static GamePro_Main m_ProMain;
    public static GamePro_EnterScene m_ProEnterScene;
    public static GamePro_Update m_ProUpdate;

	/// <summary>
	/// InitEnv first sets this to the device identifier, and UpdateUserInfo replaces it whenever
	/// the bridge returns a non-empty UID.
	/// </summary>
	private string mstrAccount = string.Empty;
    private string mstrSession = string.Empty;
    private string mstrKey = "YOUR_KEY_HERE";
	/// <summary>
	/// Holds the external storage path from the bridge; an empty result falls back to the
	/// persistent path.
	/// </summary>
	private string mDIYDataPath = string.Empty;
	private string mPersistentDataPath = string.Empty;

	/// <summary>
	/// A pending Escape press is handled only if more than one second has passed since the last
	/// handled press; otherwise it is discarded.
	/// </summary>
	private float mfLastESCTime = 0.0f;
	private bool mbESCDown = false;
	/// <summary>
	/// Time of the last Lua fixed-update call, used by Update to throttle those calls to 0.5-second
	/// intervals.
	/// </summary>
	private float mfLastCallLuaTimer = 0.0f;
    /// <summary>
    /// Lists the windows whose activity enables the throttled Lua fixed update. AddTimeCheckWnd and
    /// RemoveTimeCheckWnd maintain it without duplicates.
    /// </summary>
    public List<GameObject> m_listWnd = new List<GameObject>();

	//是否是长按
	public bool s_bIsLongPress = false;

	private int mProgress = 0;
	/// <summary>
	/// Stays null until Start calls ChangeState; until then GetCurState reports GAMESTATE.NONE.
	/// </summary>
	private IGameState m_pCurState;
	public string PersistentDataPath{get{return mPersistentDataPath;}}
	public string KEY{get{return mstrKey;}}
	public string Account{get{return mstrAccount;}}
    /// <summary>
    /// A non-empty account in CGameConfig overrides the stored one. For example, an empty config
    /// value returns the UID or the device identifier instead.
    /// </summary>
    public static string GetAccount()
    {
        string strAccount = GameProcedure.Instance().Account;

        if (!string.IsNullOrEmpty(CGameConfig.Instance().GetAccounts()))
        {
            strAccount = CGameConfig.Instance().GetAccounts();
        }
        return strAccount;
    }

    /// <summary>
    /// Returns string.Empty when the bridge supplied no session.
    /// </summary>
    public static string GetSession()
    {
        return GameProcedure.Instance().mstrSession;
    }

    public static bool isBgmPlaying()
    {
        return s_bIsBgmPlaying;
    }

    public static bool isSoundPlaying()
    {
        return s_bIsSoundPlaying;
    }

    public int Progress
    {
        get { return mProgress; }
        set { mProgress = value; }
    }

    public static string PersistentPath()
    {
        return Instance().mPersistentDataPath;
    }

    public static string DIYPath()
    {
        return Instance().mDIYDataPath;
    }

    /// <summary>
    /// Returns the component most recently set by Awake, and null before any Awake has run.
    /// </summary>
    public static GameProcedure Instance()
    {
        return s_GameProcedure;
    }

    public GAMESTATE GetCurState()
    {
        if (m_pCurState == null)
        {
            return GAMESTATE.NONE;
        }

        return m_pCurState.GetStateType();
    }

    public bool IsInGameState()
    {
        return GetCurState() == GAMESTATE.MAIN_STATE;
    }

    /// <summary>
    /// Values are assigned in layers: Unity defaults first, then bridge results, and the bridge
    /// result wins when it is non-empty. BattleSpace.EnvPath ends up as the resolved persistent
    /// path, not Application.dataPath.
    /// </summary>
    private void InitEnv()
    {
		mstrAccount = SystemInfo.deviceUniqueIdentifier;
		mPersistentDataPath = Application.persistentDataPath;
		BattleSpace.EnvPath = Application.dataPath;

		// An Android internal storage path takes precedence; a null or empty result falls back to
		// Unity's persistentDataPath.
		mPersistentDataPath = AndroidManager.Instance().Call<string>("GetInternalStoragePath");
		if(string.IsNullOrEmpty(mPersistentDataPath))
			mPersistentDataPath = Application.persistentDataPath;
        UpdateUserInfo();
		BattleSpace.EnvPath = mPersistentDataPath;

		mDIYDataPath = AndroidManager.Instance().Call<string>("GetExternalStoragePath");
		// The comparison is equality with string.Empty, so a null result from the bridge is kept
		// as it is.
		if(mDIYDataPath == string.Empty)
			mDIYDataPath = mPersistentDataPath;

		// For example, a persistent path of /data/app gives the Lua root
		// /data/app/StreamingAssets/LuaRoot/.
		BattleSpace.EnvLuaPath = BattleSpace.EnvPath + "/StreamingAssets/LuaRoot/";

		// Keeps the screen from dimming or locking while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

        s_bIsBgmPlaying = (GameHandler.GetMusicHandler().mBgmVolume != 0);
        s_bIsSoundPlaying = (NGUITools.soundVolume != 0);
    }

    /// <summary>
    /// Is public, so it can run again after startup to refresh identity. A new UID reloads user
    /// data, an identical UID only reassigns it, and an empty UID leaves the account untouched and
    /// skips OnSaveLiveSupport. The session is always overwritten and becomes empty when the bridge
    /// returns none.
    /// </summary>
    public void UpdateUserInfo()
    {
        string strAccount = AndroidManager.Instance().Call<string>("GetUID");
        if (!string.IsNullOrEmpty(strAccount))
        {
            if (!mstrAccount.Equals(strAccount))
            {
                mstrAccount = strAccount;
				DataMgr.ReLoadUserData();
            }
            else
            {
                mstrAccount = strAccount;
            }

            UIUpdate.OnSaveLiveSupport();
        }

        string strSession = AndroidManager.Instance().Call<string>("GetSession");
        if (!string.IsNullOrEmpty(strSession))
        {
            mstrSession = strSession;
        }
        else
        {
            mstrSession = string.Empty;
        }

		// UIStarter may not exist yet during the first call from InitEnv, so it is refreshed only
		// when present.
		if (UIStarter.Instance() != null)
        	UIStarter.Instance().UpdateInfo();
    }
	
	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
		// Is set before InitEnv and before the procedures are built, so Instance() is already
		// non-null while they run.
		s_GameProcedure = this;

		InitEnv();

        m_pCurState = null;

        m_ProLogin = new GamePro_Login();
        m_ProCharSel = new GamePro_CharSel();
        m_ProCharCreate = new GamePro_CharCreate();
		m_ProMain = new GamePro_Main();
		m_ProEnterScene = new GamePro_EnterScene();
		m_ProUpdate = new GamePro_Update();

        // Five of the six procedures are initialised here; m_ProUpdate is only constructed.
        m_ProLogin.Init();
        m_ProCharSel.Init();
        m_ProCharCreate.Init();
		m_ProMain.Init();
		m_ProEnterScene.Init();

		AndroidManager.Instance();
	}

	/// <summary>
	/// Is meant to run once the update step is done. It attaches LuaSystem to GameStarterPrefab
	/// when that object exists, creates ObjectManager, loads the UI and initialises the startup
	/// windows. It always returns true.
	/// </summary>
	public bool InitAfterUpdate()
    {
		GameObject gamestater = GameObject.Find("GameStarterPrefab");
		if (gamestater != null)
			gamestater.AddComponent<LuaSystem>();

        ObjectManager.Instance();

		NGUILoader.Instance().LoadUI(true);

		UIProgress.Instance().Init();
		UILogo.Instance().Init();
		UIServer.Instance().Init();
		UIRoleCreate.Instance().Init();

		return true;
    }

	/// <summary>
	/// Exit on the old state always precedes Enter on the new one. Passing the current state exits
	/// and re-enters it, and passing null throws at Enter.
	/// </summary>
	public void ChangeState(IGameState newState)
	{
		if(m_pCurState != null)
			m_pCurState.Exit();
		
		m_pCurState = newState;
		m_pCurState.Enter();
	}
	
	/// <summary>
	/// Unity calls this after Awake, so the procedures already exist. The game starts with
	/// background music 0 and the update procedure.
	/// </summary>
	void Start()
	{
        GameHandler.Instance();
		DataHolder.Instance();
		GameHandler.GetMusicHandler().Play(0);

		ChangeState(m_ProUpdate);
	}
	
	/// <summary>
	/// In the main state, Escape is handed to Lua's OnQuit; in any other state the application
	/// quits. For example, presses at 10.0 s and 10.6 s: the first is handled, and the second is
	/// dropped because only 0.6 s has passed.
	/// </summary>
	void FixedUpdate()
	{
		if(mbESCDown)
		{
			mbESCDown = false;
			if(Time.realtimeSinceStartup - mfLastESCTime > 1.0f)
            {
				mfLastESCTime = Time.realtimeSinceStartup;
                if (GetCurState() == GAMESTATE.MAIN_STATE)
                {
                    LuaSystem.Instance().OnQuit();
                }
                else
                {
                    Application.Quit();
                }
            }
		}
		else if(Input.GetKeyDown(KeyCode.Menu))
		{
		}

		if (!timer.IsActive() || timer.IsTimeOut())
		{
			NGUIResourceMgr.Instance().UnloadBigTextureCache();
			timer.StartUp(30f);
		}
	}

	void Update()
	{
		// A key-down lasts one frame, which may run no FixedUpdate; the press is kept for the next one.
		if(Input.GetKeyDown(KeyCode.Escape))
			mbESCDown = true;
		// The HTTP and network queues are processed before the current state runs, and game events
		// and errors are processed after it.
		HtttpManager.Instance().Process();
		NetManager.Instance().Process();
		UIProgress.Instance().Run();
		
		if(m_pCurState != null)
			m_pCurState.Run();
		
		GameEvent.Instance().Process();
		ErrorHandle.Instance().Run();
        // At most one Lua call per 0.5 s, even when several listed windows are active. The
        // timestamp is reset even if no window is active; for example, windows [inactive, active]
        // give exactly one call.
        if (Time.realtimeSinceStartup - mfLastCallLuaTimer > 0.5f)
        {
            mfLastCallLuaTimer = Time.realtimeSinceStartup;
            for (int i = 0; i < m_listWnd.Count; ++i)
            {
                if (m_listWnd[i].activeSelf)
                {
                    LuaSystem.Instance().CallFixedUpdate();
                    break;
                }
            }
        }
	}
	
	/// <summary>
	/// On regaining focus, Lua's OnApplicationFocus runs only if more than a minute has passed
	/// since the last pause or since the last such call. If the app was never paused, the default
	/// DateTime lets the first focus through.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		if(focusStatus)
		{
			if(System.DateTime.Now.CompareTo(dLastPauseTime.AddMinutes(1)) > 0)
			{
				dLastPauseTime = System.DateTime.Now;
				if(LuaSystem.Instance() != null && LuaSystem.Instance().Lua != null)
					LuaSystem.Instance().CallFunction("OnApplicationFocus");
			}
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Written by OnApplicationPause and by OnApplicationFocus, which together use it to enforce
	/// the one-minute spacing.
	/// </summary>
	System.DateTime dLastPauseTime;
	
	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus)
		{
			dLastPauseTime = System.DateTime.Now;
		}
		else
		{
		}
	}

	/// <summary>
	/// Passes three strings to the bridge; the amount travels as the third string.
	/// </summary>
	public static void Charge(int nMoney)
    {
        string[] param = new string[3];
        param[0] = "1";
        param[1] = "1";
        param[2] = nMoney.ToString();
        AndroidManager.Instance().Call("Charge_JALVEDOR", param);
		Debug.LogWarning("charge" + nMoney.ToString());
    }

    #region 时间
    /// <summary>
    /// The epoch is converted to local time, so the argument is treated as local time. For example,
    /// at UTC+8 the local epoch is 08:00, and 08:00:10 that day yields 10.0; fractional seconds are
    /// kept.
    /// </summary>
    public static double ConvertDateTimeInt(System.DateTime time)
    {
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (time - startTime).TotalSeconds;
    }
    #endregion

    #region 界面及控件


    //添加需要计时器会消耗性能的窗口（窗口关闭必须remove）
    public static void AddTimeCheckWnd(string strWnd)
    {
        GameObject wndCtrl = MyGui.GetCtrlEx(strWnd);
        if (wndCtrl == null)
        {
            return;
        }
        if (Instance().m_listWnd.Contains(wndCtrl))
        {
            return;
        }
        Instance().m_listWnd.Add(wndCtrl);
    }

    /// <summary>
    /// A control that cannot be found is ignored, and removing an unlisted window does nothing.
    /// </summary>
    public static void RemoveTimeCheckWnd(string strWnd)
    {
        GameObject wndCtrl = MyGui.GetCtrlEx(strWnd);
        if (wndCtrl == null)
        {
            return;
        }
        Instance().m_listWnd.Remove(wndCtrl);
    }

    #endregion

	/// <summary>
	/// Only the scene-load-finished event is handled, and both integer parameters are unused. The
	/// enter-scene procedure is told only while it is the current state, after the HUD and
	/// ObjectManager and before UIEvent.
	/// </summary>
	public static void ProcessLogicEvent(LOGIC_EVENT eEvent, int nParam1, int nParam2)
	{
		switch (eEvent)
		{
			case LOGIC_EVENT.LOGIC_EVENT_ON_SCENELOADFINISHED:
			{
				HUDRoot.OnSceneLoadFinished();
				ObjectManager.Instance().OnSceneLoadFinished();
				if (GameProcedure.Instance().GetCurState() == GAMESTATE.ENTERSCENE_STATE)
				{
					m_ProEnterScene.OnSceneLoadFinished();
				}
				
				UIEvent.Instance().OnSceneLoadFinished();
			}
			break;
		}
	}

	/// <summary>
	/// A positive parameter means true. For example, (UPDATEVISIABLE, 1, 0) shows the update window
	/// with its sub window hidden.
	/// </summary>
	public static void ProcessUIEvent(UI_CMD eEvent, int nParam1, int nParam2)
	{
		switch(eEvent)
		{
			case UI_CMD.UI_CMD_CREATEROLE:
			{
				UIRoleCreate.Instance().SetVisiable(true);
                UIUpdate.Instance().ShowLogo(false);
			}
			break;
			
			case UI_CMD.UI_CMD_RANDOMNAME:
			{
				UIRoleCreate.Instance().UpdateRandomName();
			}
			break;
			
			case UI_CMD.UI_CMD_LOGOVISIABLE:
			{
				UILogo.Instance().SetVisiable(nParam1 > 0);
			}
			break;
			
			case UI_CMD.UI_CMD_UPDATEVISIABLE:
			{
				UIUpdate.Instance().SetVisiable(nParam1 > 0);
				UIUpdate.Instance().ShowSubWindow(nParam2 > 0);
			}
			break;
		}
	}
	
	public static WorldManager WorldManagerInstance()
	{
		return WorldManager.Instance();
	}

	public static ObjectManager ObjectManagerInstance()
	{
		return ObjectManager.Instance();
	}

    #region obj's itween
	public static void MoveFrom(GameObject target, Vector3 position, float time, bool isLocal)
    {
		if(isLocal)
        	iTween.MoveFrom(target, iTween.Hash("position", position, "time", time, "islocal", true));
		else
			iTween.MoveFrom(target, iTween.Hash("position", position, "time", time));
    }
    
    /// <summary>
    /// Unlike MoveFrom, it adds destroyedwhendisable to the tween.
    /// </summary>
    public static void MoveTo(GameObject target, Vector3 position, float time, bool isLocal)
    {
		if(isLocal)
        	iTween.MoveTo(target, iTween.Hash("position", position, "time", time, "islocal", true, "destroyedwhendisable", true));
		else
			iTween.MoveTo(target, iTween.Hash("position", position, "time", time, "destroyedwhendisable", true));
    }

    /// <summary>
    /// Expects a JSON object of string values; a missing time makes float.Parse throw. The mere
    /// presence of islocal makes the move local, whatever its value. easetype is an integer cast to
    /// iTween.EaseType, and looptype is an enum name matched case-insensitively, so "pingpong"
    /// works. Any other action is ignored.
    /// </summary>
    public static void Itween(GameObject target, string strParam)
    {
        Hashtable table = (Hashtable)NGUIJson.jsonDecode(strParam);
        if (table == null)
            return;
        if (!table.ContainsKey("action"))
            return;

        string action = table["action"] as string;
        float fTime = float.Parse(table["time"] as string);
        bool bIsLocal = false;
        if (table.ContainsKey("islocal"))
        {
            bIsLocal = true;
        }

        if (action == "MoveTo")
        {
            Vector3 vTo = Import.GetVec3(table["position"] as string);
            iTween.EaseType type = iTween.EaseType.easeInOutQuad;
            if (table.ContainsKey("easetype") == true)
            {
                type = (iTween.EaseType)(int.Parse(table["easetype"] as string));
            }
            iTween.MoveTo(target, iTween.Hash("position", vTo, "time", fTime, "islocal", bIsLocal, "easetype", type, "destroyedwhendisable", true));
        }
        else if (action == "RotateAdd")
        {
            Vector3 vTo = Import.GetVec3(table["amount"] as string);
            iTween.LoopType type = iTween.LoopType.none;
            if (table.ContainsKey("looptype"))
            {
                type = (iTween.LoopType)Enum.Parse(typeof(iTween.LoopType), (string)table["looptype"], true);
            }
            iTween.RotateAdd(target, iTween.Hash("amount", vTo, "time", fTime, "looptype", type, "easetype", iTween.EaseType.easeInBounce));
        }
    }
    #endregion

    #region obj tween
    /// <summary>
    /// Any existing TweenAlpha is destroyed first so the new tween starts with fresh settings. For
    /// example, {"alphaFrom":"0","alphaTo":"1","time":"0.5"} fades the target in over half a
    /// second.
    /// </summary>
    public static void AddTweenAlpha(GameObject target, string strParam)
    {
        Hashtable table = (Hashtable)NGUIJson.jsonDecode(strParam);
        if (table == null || target == null)
            return;
        if (!table.ContainsKey("alphaFrom") || !table.ContainsKey("alphaTo") || !table.ContainsKey("time"))
            return;

        float fFrom = float.Parse(table["alphaFrom"] as string);
        float fTo = float.Parse(table["alphaTo"] as string);
        float fTime = float.Parse(table["time"] as string);

        TweenAlpha ta = target.GetComponent<TweenAlpha>();
        if (ta != null)
            UnityEngine.Object.Destroy(ta);

        ta = target.AddComponent<TweenAlpha>();
        ta.from = fFrom;
        ta.to = fTo;
        ta.duration = fTime;
        ta.PlayForward();
    }
    #endregion

    #region obj scale
    public static void ScaleTo(GameObject target, Vector3 vScale, float time)
    {
        iTween.ScaleTo(target, vScale, time);
    }

    public static void ScaleFrom(GameObject target, Vector3 vScale, float time)
    {
        iTween.ScaleFrom(target, vScale, time);
    }

	#endregion

    #region effect
	public static GameObject CreateEffectObject(string strEffectType, string strEffectName)
	{
		return EffectManager.Instance().CreateEffect(strEffectType, strEffectName);
    }
	
	public static void CreateUIEffect(string strUIEffect, string strUICtrl)
    {
        GameObject wndCtrl = MyGui.GetCtrl(strUICtrl);
		if (wndCtrl == null) return;

        // NGUI's current UI camera converts the control's world position to the screen position
        // the effect expects.
        Vector3 pos = UICamera.currentCamera.WorldToScreenPoint(wndCtrl.transform.position);
		
		EffectManager.Instance().CreateUIEffect(strUIEffect, pos);
	}

	/// <summary>
	/// The prefab is looked up in the effect bundle, then in Resources under UIEFFECT_PATH, then in
	/// the atlas bundle; null is returned if none has it. The instance becomes a sibling of the
	/// control at the same local position, and its scale is multiplied, so a scale of 2 on a unit
	/// prefab gives 2.
	/// </summary>
	public static GameObject AddUIEffect(string strUIEffect, string strUICtrl, int layer, float scale)
    {
        GameObject wndCtrl = MyGui.GetCtrl(strUICtrl);
        if (wndCtrl == null) return null;
		GameObject obj = WWWLoader.Instance().GetResource<GameObject>("effect", strUIEffect);
		if(obj == null)
		{
			obj = Resources.Load(EffectManager.UIEFFECT_PATH + strUIEffect) as GameObject;
		}
		if(obj == null)
		{
			obj = WWWLoader.Instance().GetResource<GameObject>("atlas", strUIEffect);
		}
		if( obj == null ) return null;

        obj = Instantiate(obj) as GameObject;
        if (obj == null) return null;
        obj.layer = layer;
        obj.transform.parent = wndCtrl.transform.parent.transform;
        obj.transform.localPosition = wndCtrl.transform.localPosition;
        obj.transform.localScale *= scale;

        return obj;
	}

    public static void CreatePureUIEffect(string strUIEffect, Vector3 vSrcPos, GameObject ObjDst, 
        string strAtals, string strSprite, string strParam)
    {
        EffectManager.Instance().CreateUIFlyEffectFromUI(strUIEffect, vSrcPos, ObjDst, strAtals, strSprite, strParam);
    }

    public static void CreateMoveUIEffect(GameObject target, string strAtals, string strSprite, string strParam)
    {
        EffectManager.Instance().CreateUIMoveEffectFromUI(target, strAtals, strSprite, strParam);
    }
    #endregion
	
	/// <summary>
	/// OnClick is sent only when the tween window's active state differs from bShow, so repeated
	/// calls do not toggle the bar back.
	/// </summary>
	public static void ShowSysBar(bool bShow)
	{
        GameObject wndCtrl = MyGui.GetCtrlEx("window_sysbarButton");
		if(wndCtrl != null)
        {
            GameObject window = MyGui.GetCtrl("window_sysbarTween");
            if (window.activeSelf == bShow) return;
			wndCtrl.SendMessage("OnClick", bShow, SendMessageOptions.DontRequireReceiver);
        }
	}

	#region sprite
    /// <summary>
    /// Keeps one background sibling, named after the parent plus "_bg_sprite", created on first use
    /// one depth below the sprite and padded by width. For example, 100x40 with width 10 gives
    /// 110x50. Later calls reuse it without resizing, and an empty spriteName hides it.
    /// </summary>
    public static void SetBgSprite(UISprite sp, string atlasName, string spriteName, float width)
    {
        if (null == sp) return;
		
		GameObject target = sp.gameObject;
		GameObject root = target.transform.parent.gameObject;
		string strName = root.name + "_bg_sprite";
		
		Transform child = NGUITools.FindChild(root, strName);
		UISprite spBg;
		
		if(null != child)
		{
			spBg = child.gameObject.GetComponent<UISprite>();
		}
		else
		{
			GameObject go = NGUITools.AddChild(root);
			go.name = strName;
			spBg = go.AddComponent<UISprite>();
			spBg.depth = sp.depth - 1;
			spBg.transform.localPosition = new Vector3(sp.transform.localPosition.x, sp.transform.localPosition.y, 0);
			spBg.height = Mathf.RoundToInt(sp.height + width);
			spBg.width = Mathf.RoundToInt(sp.width + width);
		}
		
		if (spriteName.Length == 0)
		{
			spBg.gameObject.SetActive(false);
			return ;
		}
        NGUITools.SetSprite(spBg, NGUIResourceMgr.GetAtlas(atlasName), spriteName);
        spBg.gameObject.SetActive(true);
    }
	#endregion

	#region rotate

	/// <summary>
	/// Always returns true, whatever iTween does.
	/// </summary>
	public static bool RotateTo(GameObject Obj, Vector3 veulerAngles, float fTime)
	{
		iTween.RotateTo(Obj, veulerAngles , fTime);
		return true;
	}
	#endregion

	public static void ShowNotice(string strNotice)
    {
        // Notices are placed at the centre with z -10; ShowLabel lets the caller choose the
        // position.
        CUINotice.Instance().Add(strNotice, new Vector3(0, 0, -10)); 
    }

    public static void ShowLabel(string strNotice, Vector3 vPos)
    {
        CUINotice.Instance().Add(strNotice, vPos);
    }

	public static void Quit()
	{
		Application.Quit();
	}

	public static void OpenEntrancePage()
	{
	}

	public static void PlayMusic(int nMusic)
    {
        GameHandler.GetMusicHandler().Play(nMusic);
    }

    public static void PlaySound(string strSoundPath)
    {
        // A null path is ignored, and a clip that fails to load plays nothing.
        if (strSoundPath == null) return;
		
		AudioClip clip = NGUIResourceMgr.Instance().LoadAudioClip(strSoundPath);
        if (clip != null)
            NGUITools.PlaySound(clip);
    }

    /// <summary>
    /// Sets the volume to 1 or 0 and keeps the static flag in step for isBgmPlaying.
    /// </summary>
    public static void SetBgm( bool play )
    {
        s_bIsBgmPlaying = play;
		GameHandler.GetMusicHandler().SetBgmVolme(play ? 1 : 0);
    }

    public static void SetSound(bool play)
    {
        s_bIsSoundPlaying = play;
		NGUITools.soundVolume = play ? 1 : 0;
    }

    public static void SimulateUIEvent(GameObject ObjTarget, string strEvent, bool bParam)
    {
		UICamera.Notify(ObjTarget, strEvent, bParam);
    }

	/// <summary>
	/// Turns a local data file into a message table and feeds it to HtttpManager as though it came
	/// from the network. Hashtable.Add throws if the file data already contains MsgType or Action.
	/// </summary>
	public static void GetLocalData(string strFileName, int nMsgType, int nMsgAction)
	{
		Hashtable hash = DataMgr.Instance().LocalDataToNetworkHashTable(strFileName);
		
		if (hash == null)
		{
			return ;
		}
		
		hash.Add("MsgType", nMsgType.ToString());
		hash.Add("Action", nMsgAction.ToString());
		
		HtttpManager.Instance().SimilateMsg(hash);
	}
	
	/// <summary>
	/// Nothing happens unless the table holds strIDKey. The id is copied to "id" when that key is
	/// absent. A string id is parsed, a double id is truncated (12.7 becomes 12), and any other
	/// type is stored under id 0.
	/// </summary>
	public static void AddLocalData(string strFileName, string strHashKey, string strIDKey)
	{
		Hashtable hash = LuaNetHttp.GetHashKeyValue(strHashKey);
		
		if ((hash != null) && (hash.Contains(strIDKey)))
		{
			if (!hash.ContainsKey("id"))
			{
				hash["id"] = hash[strIDKey];
			}
			
			int nIDKey = 0;
			if (hash[strIDKey] is string)
			{
				nIDKey = int.Parse(hash[strIDKey] as string);
			}
			else if (hash[strIDKey] is double)
			{
				nIDKey = (int)((double)hash[strIDKey]);
			}
			
			DataMgr.Instance().AddLocalData(strFileName, nIDKey, hash);
		}
	}
	
	public static void SetLocalData(string strFileName, string strID, string strKey, string strValue)
	{
		// int.Parse throws on a non-numeric id, and then nothing is written.
		int nID = int.Parse(strID);
		DataMgr.Instance().SetLocalData(strFileName, nID, strKey, strValue);
	}
	
	public static void DelLocalData(string strFileName, string strIDKey)
	{
		int nIDKey = int.Parse(strIDKey);
		DataMgr.Instance().DelLocalData(strFileName, nIDKey);
	}
	
	public static void SaveLocalData(string strFileName)
	{
		DataMgr.Instance().SaveLocalData(strFileName);
	}
	
	public static string GetData(string filename,int id, string col)
	{
		return DataMgr.Instance().GetDataString(filename, id, col);
	}

    public static void LoadAssetResource(string strAsset, string strResName)
    {
	
	}

	public static void UnLoadAsset(string strAsset)
	{
		WWWLoader.Instance().ClearAssetBundle(strAsset);
	}
	
	public static void ShowRookieWnd(bool bShow)
	{
	}

    static public void SetBigTexture(UITexture tex, string texName)
    {
        NGUIResourceMgr.Instance().SetBigTexture(tex, texName);
    }
	
	/// <summary>
	/// Reuses an existing UITexture or adds one, then sizes it before loading the texture.
	/// </summary>
	static public void CreateBigTexture(GameObject obj, string texName, int width, int height, int depth)
	{
		UITexture tex = obj.GetComponent<UITexture>();
		if(tex == null) tex = obj.AddComponent<UITexture>();
		tex.width = width;
		tex.height = height;
		tex.depth = depth;
		SetBigTexture(tex, texName);
	}
	
	static public void CloseBigTexture(UITexture tex)
	{
		NGUIResourceMgr.Instance().CloseBigTexture(tex);
	}
	
	static public void CloseBigTextureEx(GameObject obj)
	{
		UITexture tex = obj.GetComponent<UITexture>();
		// An object without a UITexture has nothing to close.
		if(tex == null) return;
		NGUIResourceMgr.Instance().CloseBigTexture(tex);
	}
	
	/// <summary>
	/// The first UIWidget found decides visibility; an object without widgets falls back to its own
	/// activeSelf.
	/// </summary>
	static public bool IsObjectVisiable(GameObject obj)
	{
		UIWidget widget = obj.GetComponentInChildren<UIWidget>();
		if(widget != null)
			return widget.isVisible;
		return obj.activeSelf;
	}
	#region skill
	static public float GetSkillPower(int idSkill, int nStar, int nLv, int id)
	{
		return Singleton<MBCfg>.Instance.GetSkillPower(idSkill,nStar,nLv,id);
	}

	public static string GetSkillName(int idSkill)
	{
		return Singleton<MBCfg>.Instance.GetSkillName(idSkill);
	}

    public static string GetSkillDesc(int idSkill)
    {
        return Singleton<MBCfg>.Instance.GetSkillDesc(idSkill);
    }

	public static string GetSkillAtlasName(int idSkill)
	{
		return Singleton<MBCfg>.Instance.GetSkillAtlasName(idSkill);
	}
	
	public static string GetSkillSpriteName(int idSkill)
	{
		return Singleton<MBCfg>.Instance.GetSkillSpriteName(idSkill);
	}
	
	public static int GetSkillCD(int idSkill)
	{
		return Singleton<MBCfg>.Instance.GetSkillCD(idSkill);
	}
	#endregion

	/// <summary>
	/// The 16 hash bytes of the UTF-8 text become 32 lowercase hex characters.
	/// </summary>
	public static string GetMd5String(string str)
	{			
		MD5 md5Hash = MD5.Create();			
		byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(str));
		StringBuilder sBuilder = new StringBuilder();
		for (int i = 0; i < data.Length; i++)
		{
			sBuilder.Append(data[i].ToString("x2"));
		}
		return sBuilder.ToString();
	}
	
	/// <summary>
	/// Every UTF-8 byte is escaped as two hex digits, so "\n" becomes "%0a".
	/// </summary>
	public static string UrlEncode(string str)
	{
		StringBuilder sb = new StringBuilder();
		byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
		for (int i = 0; i < byStr.Length; i++)
		{
			sb.Append(@"%" + byStr[i].ToString("x2"));
		}
		
		return (sb.ToString());
	}

    /// <summary>
    /// The account is chosen by the same rule as GetAccount. After the create-role message is sent,
    /// step 8 is reported.
    /// </summary>
    public static void CreateRole(string name)
    {
        string strAccount = GameProcedure.Instance().Account;
        if (!string.IsNullOrEmpty(CGameConfig.Instance().GetAccounts()))
        {
            strAccount = CGameConfig.Instance().GetAccounts();
        }
        CMsgLoginHttp msg = new CMsgLoginHttp();
        msg.CreateRoleMsg(strAccount, name);
        msg.SendMsg();

        SendJALVEDORStep(8);
    }

    public static void FreshPayItem()
    {
        AndroidManager.Instance().Call("freshJALVEDORPayItem");   
    }

    public static int GetPayItemNum()
    {
        return AndroidManager.Instance().Call<int>("GetPayItemNum");
    }

    public static string GetPayItem(int index)
    {
        return AndroidManager.Instance().Call<string>("GetPayItem",index);
    }

    public static void SetNextNoticeDelay(int time)
    {
        AndroidManager.Instance().Call("SetNextNotice", time);
    }

    /// <summary>
    /// A failing bridge call is logged and reported as not bound.
    /// </summary>
    public static bool isBinded()
    {
        bool bBind = false;
        try
        {
             bBind = AndroidManager.Instance().Call<bool>("isBinded");
        }
        catch(Exception e)
        {
            Debug.LogWarning( e.Message);
        }

        return bBind;
    }

    public static void showGoogleAccount()
    {
        // The account check is started before the account dialog opens, so the main procedure can
        // notice when the account changes.
        GameProcedure.m_ProMain.StartCheckAccount(GetAccount());
        AndroidManager.Instance().Call("showGoogleAccount");
    }
	
	public static void ShowBindGoogle()
	{
		AndroidManager.Instance().Call("ShowBindGoogle");
	}
	
    //系统内部打开网页
    public static void OpenURL(string url, string title)
    {
        AndroidManager.Instance().Call("StartWebView", new string[2] { url, title });
        GameProcedure.m_ProMain.StartCheckWebDone();
    }

    //系统外部打开网页
    public static void OpenURLOutSide(string url)
    {
        AndroidManager.Instance().Call("OpenUrl", url);
    }

    public static void OpenForumURL()
    {
        // Nothing opens when the bridge returns no URL; the three methods below follow the same
        // rule.
        string strURL = AndroidManager.Instance().Call<string>("GetForumURL");
        if (!string.IsNullOrEmpty(strURL))
        {
            OpenURLOutSide(strURL);
        }
    }

    public static void OpenLCURL()
    {
        string strURL = AndroidManager.Instance().Call<string>("GetLivechatURL");
        if (!string.IsNullOrEmpty(strURL))
        {
            OpenURLOutSide(strURL);
        }
    }

    public static void OpenPayLCURL()
    {
        string strURL = AndroidManager.Instance().Call<string>("GetPaymentLivechatURL");
        if (!string.IsNullOrEmpty(strURL))
        {
            OpenURLOutSide(strURL);
        }
    }

    public static void OpenServiceURL()
    {
        string strURL = AndroidManager.Instance().Call<string>("GetServiceURL");
        if (!string.IsNullOrEmpty(strURL))
        {
            OpenURLOutSide(strURL);
        }
    }

    public static void OpenTermsOfServiceURL()
    {
        OpenURL("http://www.publisher.example/member/agreement.php", "Terms of service");
    }

    public static void OpenPrivacyPolicyURL()
    {
        OpenURL("http://publisher.example/about/privacy_policy.php", "Privacy policy");
    }

    /// <summary>
    /// Drops the session id, marks the next login as a reconnect, returns to the update procedure
    /// (exiting the current state) with the update window and its sub window visible, and reloads
    /// user data.
    /// </summary>
    public static void ReLogin()
    {
        GameProcedure.s_bIsReConnect = true;
        HtttpManager.Instance().strSessionID =null ;
        GameProcedure.Instance().ChangeState(GameProcedure.m_ProUpdate);
        GameProcedure.ProcessUIEvent(UI_CMD.UI_CMD_UPDATEVISIABLE, 1, 1);
		DataMgr.ReLoadUserData();
    }

    public static void CheckReLoginGoogle()
    {
        // Acts only while the bridge reports that an account change is in progress.
        if(AndroidManager.Instance().Call<bool>("isReChanging"))
        {
            GameProcedure.m_ProMain.StartCheckAccount(GetAccount());
            AndroidManager.Instance().Call("loginGoogleAccount");
        }
    }

    /// <summary>
    /// This getter and those below read the update info held by m_ProUpdate, so they are meaningful
    /// only after the update procedure has filled it.
    /// </summary>
    public static bool GetUpdateInfoIsMaintain()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.isMaintain;
    }

    public static string GetUpdateInfoMessage()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.Message;
    }

    public static bool GetUpdateInfoIsUpdate()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.isUpdate;
    }

    public static string GetUpdateInfoUrl()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.url;
    }

    public static string GetUpdateInfoVersion()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.version;
    }

	public static string GetForceUpdateInfoVersion()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.forceUpdateVersion;
    }

    public static string GetUpdateInfoVersion_prompt()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.version_prompt;
    }

    public static string GetUpdateInfoSize()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.size;
    }

    public static string GetUpdateInfoContent()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.content;
    }

    public static bool GetUpdateInfoCashShowFlag()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.CashShowFlag;
    }

    public static bool GetUpdateInfoRateShowFlag()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.RateShowFlag;
    }

    public static bool GetUpdateInfoOfferShowFlag()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.OfferShowFlag;
    }

    public static bool GetUpdateInfoVideoOfferShowFlag()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.VideoOfferShowFlag;
    }

    public static bool GetUpdateInfoLinkShowFlag()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.LinkShowFlag;
    }

    public static bool GetUpdateInfoPromotionShowFlag()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.PromotionShowFlag;
    }

    //公告
    public static string GetUpdateInfoBulletin_content()
    {
        return GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.bulletin_content;
    }

    /// <summary>
    /// The server address is applied and also saved as the last IP, so it persists into the next
    /// session.
    /// </summary>
    public static void SetNewIP(string ip)
    {
		HtttpManager.Instance().m_strServer = ip;
        CGameConfig.Instance().mstrLastIP = ip;
        MySync.DataSync.SaveGameConfig();
    }

    /// <summary>
    /// Resending is disabled while the server switches to the address from m_ProUpdate's DNS, and
    /// enabled again afterwards. The Lua login scripts that create a new server IP run only when a
    /// session exists.
    /// </summary>
    public static void ResetNewIP()
	{
        HtttpManager.Instance().mbReSend = false;
        HtttpManager.Instance().m_strServer = GameProcedure.m_ProUpdate.GetDNS();
		if (!string.IsNullOrEmpty(HtttpManager.Instance().strSessionID))
		{
			LuaSystem.Instance().RunScript("GetMsgClass(MSGTYPE.LOGIN)");
			LuaSystem.Instance().RunScript("CMsgLogin:CreateNewServerIP()");
		}
        HtttpManager.Instance().mbReSend = true;
    }

    /// <summary>
    /// Reports a progress step at most once per account and only when it rises. For example, with 5
    /// stored, step 8 is sent and stored, and a later step 3 is skipped. The step is recorded as
    /// soon as the request starts, not when it succeeds.
    /// </summary>
    public static void SendJALVEDORStep(int step)
    {
        string url = "http://stats.publisher.example:8088/?game_id=YOUR_GAME_ID&newbie=1&cookie_id=" + SystemInfo.deviceUniqueIdentifier + "&step=" + step;
        string strStepKey = "SendJALVEDORStep" + GetAccount();
        string strSessionID = PlayerPrefs.GetString("SendJALVEDORStep_session_id", string.Empty);
        if (string.IsNullOrEmpty(strSessionID))
        {
            // The tracking session id is generated once from the device, account and a random
            // number, then reused from PlayerPrefs.
            strSessionID = GetMd5String(SystemInfo.deviceUniqueIdentifier + GetAccount() + UnityEngine.Random.Range(0f, 10000f));
            PlayerPrefs.SetString("SendJALVEDORStep_session_id", strSessionID);
        }
        url += "&session_id=" + strSessionID;
        url += "&account=";
        string strAccount = AndroidManager.Instance().Call<string>("GetUID");
        if (!string.IsNullOrEmpty(strAccount))
        {
            url += strAccount;
        }

        url += "&client_type=";
        url += "1";

        if (step > PlayerPrefs.GetInt(strStepKey, 0))
        {
            new UnityEngine.WWW(url);
            PlayerPrefs.SetInt(strStepKey, step);
        }
    }

    /// <summary>
    /// A null result from the bridge is returned as an empty string.
    /// </summary>
    public static string GetMacAddress()
    {
        string strMac = AndroidManager.Instance().Call<string>("GetMac");
        if (string.IsNullOrEmpty(strMac))
            return string.Empty;
        return strMac;
    }

    public static string GetVersion()
    {
        return "v1.0.6";
    }
}
