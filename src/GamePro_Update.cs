/*
 * Runs the startup update flow as a game state whose Run method is polled each frame and switches
 * on m_eStatus. It first fetches a remote config from each URL in mJALVEDORUpdateUrl in turn,
 * falling back to a copy kept in PlayerPrefs, and from it decides on maintenance, an app update
 * prompt or the login host. It then asks the update host for a package listing, queues .bun
 * bundles and newer packages, fetches them one at a time through the shared www field and saves
 * the highest applied version to config.ini. It ends by loading resources and switching to the
 * login state. Enter must run first, since it calls Init (except on reconnect) and SetStartState,
 * which starts the first request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;

//-------------------------------------------------------------------------------------
public class GamePro_Update : IGameState
{
    /// <summary>
    /// Compared by exact string inequality against the server "appversion" in IsNeedNewAppVersion,
    /// and numerically through CompareVersion against version_prompt and ForceVersion.
    /// </summary>
    public const string APP_VERSION = "v1.0.6";
    /// <summary>
    /// OnError resends the server config request until its counter reaches this value; the third
    /// consecutive failure shows the connection message instead.
    /// </summary>
    const int MAX_ERROR_TRY = 3;
    public const string TIP_DOWNLOAD = "如果加载资源时间太久,请尝试重新启动游戏";

    /// <summary>
    /// Appended to the decimal timestamp before hashing to build the sign query value, and also
    /// handed to UIServer.m_Key.
    /// </summary>
    public static string KEY = "your private key";
    /// <summary>
    /// Single in-flight request shared by the server config fetch, package downloads and the APK
    /// download; each starter overwrites it, and GetProgress reports its progress.
    /// </summary>
    WWW www = null;

    /// <summary>
    /// Selects which branch of Run executes on each frame.
    /// </summary>
    UPDATE_STATUS m_eStatus = UPDATE_STATUS.UPDATE_STATUS_NONE;

    /// <summary>
    /// Index of the next URL to try; RequestJALVEDORConfig post-increments it, so after each URL
    /// has been tried it exceeds the last index and the cache fallback begins.
    /// </summary>
    public int mJALVEDORUpdateUrlIndex = 0;
    /// <summary>
    /// Start time of the current attempt; CheckLoadingJALVEDORConfig moves on when more than 15
    /// seconds have passed since it.
    /// </summary>
    public float mJALVEDORUpdateUrlTime = 0.0f;
    /// <summary>
    /// True while the PlayerPrefs copy is being parsed in place of a network response; it is set
    /// only after each URL has been tried.
    /// </summary>
    public bool mbJALVEDORUpdateCache = false;
    public WWW wwwJALVEDOR = null;
    /// <summary>
    /// Filled with defaults in the constructor and overwritten only by keys present in the "Update"
    /// section, so absent keys keep their defaults.
    /// </summary>
    public JALVEDORUpdateInfo mJALVEDORUpdateInfo;

    /// <summary>
    /// Rebuilt from "LoginServer" on each successful parse, and only its first entry becomes the
    /// login host.
    /// </summary>
    public List<JALVEDORServerInfo> mJALVEDORServerInfoList = new List<JALVEDORServerInfo>();

    /// <summary>
    /// Tried in order by RequestJALVEDORConfig; when both have failed, the cached response is used.
    /// </summary>
    public string[] mJALVEDORUpdateUrl = { "http://config.publisher.example/appconf/APP_ID/server_config",
                                    "http://cdn.publisher.example/appconf/APP_ID/server_config" };

    /// <summary>
    /// 需要下载的资源
    /// </summary>
    List<UPDATE_NODE> m_listToBeDownload = new List<UPDATE_NODE>();

    /// <summary>
    /// 下载的当前版本
    /// </summary>
    int m_nCurVersion = 0;
    /// <summary>
    /// Highest version among packages applied in this run; SaveVersion writes it only when it
    /// exceeds m_nCurVersion.
    /// </summary>
    int m_nMaxVersion = 0;

    /// <summary>
    /// 总共要下载的包数
    /// </summary>
    int m_nAllPackageNum = 0;

    /// <summary>
    /// 当前已经下载的包数
    /// </summary>
    int m_nCurPackage = 0;

    /// <summary>
    /// Node being fetched; CheckDownloading reads its path, name and version once the request
    /// completes.
    /// </summary>
    UPDATE_NODE m_CurUpdateNode;

    /// <summary>
    /// Read by Init for the local version; Exit sets it to null.
    /// </summary>
    IniFile m_iniFile = new IniFile();

    /// <summary>
    /// Login host, replaced in Init by the last used IP and in CheckLoadingJALVEDORConfig by the
    /// first login server.
    /// </summary>
    string m_strHost = "http://203.0.113.10:9001/";
    /// <summary>
    /// Base of the listing request and APPURL; replaced by the value derived in Init and by the
    /// "UpdateServer" key.
    /// </summary>
    string m_strUpdateHost = "http://203.0.113.10:91/";
    /// <summary>
    /// Base for package downloads; reset to the update host on each listing and replaced by the
    /// "cdn" url when present.
    /// </summary>
    string m_strUpdateCDNHost = "http://203.0.113.10:91/";

    string m_strTip = string.Empty;
    string m_strServerAppVersion = string.Empty;
    string m_strAppURL = string.Empty;
    string m_strAppAbsURL = string.Empty;

    /// <summary>
    /// Time the APK download started, and later when it was written; the install branch waits 2
    /// seconds after the write.
    /// </summary>
    float mfApkTime;
    /// <summary>
    /// Consecutive request failures counted by OnError, reset to 0 when the limit is reached.
    /// </summary>
    int m_nCurTry = 0;

    //是否为高版本的包
    bool m_bIsHigherVersionThanServer = false;
    //是否跳过升级
    public bool mbSkipUpdate = false;

    //---------------------------------------------------------------------------------
    public GamePro_Update()
    {
        // Defaults let the parse in CheckLoadingJALVEDORConfig skip any missing key; the show
        // flags default to true, while content and bulletin_content hold placeholder text.
        mJALVEDORUpdateInfo.updateServer = string.Empty;
        mJALVEDORUpdateInfo.isMaintain = false;
        mJALVEDORUpdateInfo.Message = string.Empty;
        mJALVEDORUpdateInfo.isUpdate = false;
        mJALVEDORUpdateInfo.url = string.Empty;
        mJALVEDORUpdateInfo.version = string.Empty;
        mJALVEDORUpdateInfo.version_prompt = string.Empty;
        mJALVEDORUpdateInfo.forceUpdateVersion = string.Empty;
        mJALVEDORUpdateInfo.size = string.Empty;

        mJALVEDORUpdateInfo.content = "更新内容说明";
        mJALVEDORUpdateInfo.CashShowFlag = true;
        mJALVEDORUpdateInfo.RateShowFlag = true;
        mJALVEDORUpdateInfo.OfferShowFlag = true;
        mJALVEDORUpdateInfo.VideoOfferShowFlag = true;
        mJALVEDORUpdateInfo.LinkShowFlag = true;
        mJALVEDORUpdateInfo.PromotionShowFlag = true;
        mJALVEDORUpdateInfo.bulletin_content = "公告内容";

        // NONE makes Run call SetStartState once no message box is visible, which is also how the
        // flow restarts after an error prompt.
        SetStatus(UPDATE_STATUS.UPDATE_STATUS_NONE);
    }

    /// <summary>
    /// Filled from the listing's "appversion" in CheckLoadingServerConfig.
    /// </summary>
    public string ServerAppVersion
    {
        get { return m_strServerAppVersion; }
        set { m_strServerAppVersion = value; }
    }
    /// <summary>
    /// Version read from config.ini, or 1 when absent; SaveVersion raises it after packages are
    /// applied.
    /// </summary>
    public int CurVersion
    {
        get { return m_nCurVersion; }
    }

    public string APPURL
    {
        get
        {
            // For example, with update host "H/" and appurl "a.apk" this gives
            // "H/zhandouli/a.apk".
            return GetUpdateDNS() + GetPlatformName() + "/" + m_strAppURL;
        }
    }
    public string APPABSURL
    {
        get
        {
            // Set only when the listing's "default" section has "apkurl"; otherwise it stays
            // empty.
            return m_strAppAbsURL;
        }
    }

    public bool IsNeedNewAppVersion()
    {
        // Exact text inequality, so a server version that is lower or merely spelled differently
        // also counts as needing a new app.
        return m_strServerAppVersion != APP_VERSION;
    }

    //--------------------------------------------------------------------
    public string GetTip()
    {
        // Text set by SetTip at each phase: checking, loading resources, downloading the installer
        // or connection failure.
        return m_strTip;
    }

    //--------------------------------------------------------------------
    string GetResDirectory()
    {
        // Ends with "/", so every local path below is built by plain concatenation of a file or
        // entry name.
        return GameProcedure.PersistentPath() + "/";
    }

    //--------------------------------------------------------------------
    public string GetDNS()
    {
        // Login host, possibly replaced in Init or by the first login server.
        return m_strHost;
    }

    //--------------------------------------------------------------------
    public string GetUpdateDNS()
    {
        return m_strUpdateHost;
    }

    //--------------------------------------------------------------------
    public string GetUpdateCDNDNS()
    {
        return m_strUpdateCDNHost;
    }

    //--------------------------------------------------------------------
    void SetTip(string strTip)
    {
        m_strTip = strTip;
    }

    public string GetProjectName()
    {
        // Path segment placed after the update host in the listing, package and picture URLs.
        return "m1";
    }

    //--------------------------------------------------------------------
    public string GetPlatformName()
    {
        // Sent as the platform query value and used as a path segment in APPURL; also copied to
        // UIServer.m_Platform.
        return "zhandouli";
    }

    //--------------------------------------------------------------------
    public int GetAllPackageNum()
    {
        return m_nAllPackageNum;
    }

    //--------------------------------------------------------------------
    public int GetCurPackage()
    {
        return m_nCurPackage;
    }

    //--------------------------------------------------------------------
    public float GetProgress()
    {
        // During LOADRES_SYNC the resource manager's progress is reported; otherwise the current
        // request's progress, or 1.0 when no request exists.
        if ((GetStatus() == UPDATE_STATUS.LOADRES_SYNC))
        {
            return NGUIResourceMgr.Instance().GetProgress();
        }

        if (www != null)
        {
            return www.progress;
        }

        return 1.0f;
    }

    //--------------------------------------------------------------------
    public bool Init()
    {
        // A missing or unreadable config.ini is ignored, and the empty Version value then makes
        // the local version 1.
        try
        {
            m_iniFile.Load(GetResDirectory() + "config.ini");
        }
        catch (Exception)
        {
        }

        // A non-numeric Version value makes Convert.ToInt32 throw.
        string strVersion = m_iniFile.GetKeyValue("SYSTEM", "Version");
        if (strVersion == string.Empty)
            m_nCurVersion = 1;
        else
            m_nCurVersion = Convert.ToInt32(strVersion);

        string strIP = CGameConfig.Instance().GetLastIP();
        if (string.IsNullOrEmpty(strIP) == false)
        {
            m_strHost = strIP;
            m_strUpdateHost = strIP.Substring(0, strIP.Length - 1);
            int idx = m_strUpdateHost.LastIndexOf(":");
            if (idx > m_strUpdateHost.IndexOf("//"))
            {
                m_strUpdateHost = strIP.Substring(0, idx) + ":91/";
            }
            else
            {
                m_strUpdateHost = m_strUpdateHost + ":91/";
            }
        }

        // Called even when no last IP exists, so the default host is published.
        GameProcedure.SetNewIP(m_strHost);
        GameProcedure.SendJALVEDORStep(1);
        return true;
    }
    //--------------------------------------------------------------------
    public void SetStatus(UPDATE_STATUS eStatus)
    {
        // Only changes the branch; the request for the new phase has to be started separately.
        m_eStatus = eStatus;
    }
    //--------------------------------------------------------------------
    public UPDATE_STATUS GetStatus()
    {
        return m_eStatus;
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public override GAMESTATE GetStateType() { return GAMESTATE.UPDATE_STATE; }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public void CheckResource()
    {
        // Runs from the UPDATE_CLICK_START branch of Run; RequestServerConfig switches the status,
        // so this fires once per start.
        SetTip("检测更新...");
        RequestServerConfig();
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public override void Enter()
    {
        // On reconnect, Init is skipped, keeping the version and hosts from the earlier pass.
        if (GameProcedure.s_bIsReConnect == false)
        {
            Init();
        }

        SetStartState();
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public void SetStartState()
    {
        // Starts the request before switching status so that the check branch of Run has
        // wwwJALVEDOR to poll.
        RequestJALVEDORConfig();

        SetStatus(UPDATE_STATUS.UPDATE_CHECK_JALVEDOR_CONFIG);
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    void LoadRes()
    {
        // Loads nothing itself: DOWNLOAD_OVER makes Run wait for unzip threads, save the version
        // and then start resource loading.
        SetTip("加载资源...");
        SetStatus(UPDATE_STATUS.UPDATE_DOWNLOAD_OVER);
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public override void Exit()
    {
        // Disposes only the shared request; wwwJALVEDOR is left as is.
        if (www != null)
        {
            www.Dispose();
        }
        www = null;

        m_iniFile = null;
        m_listToBeDownload.Clear();

        // Post-update initialisation runs only on a normal start, matching the skipped Init and
        // resource load on reconnect.
        if (GameProcedure.s_bIsReConnect == false)
        {
            GameProcedure.Instance().InitAfterUpdate();
        }
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    void RequestServerConfig()
    {
        // UIServer is given the platform, key and login host before the listing request, as it is
        // filled by nothing else here.
        UIServer.m_Platform = GetPlatformName();
        UIServer.m_Key = KEY;
        UIServer.m_DNS = GetDNS();

        // The sign is the MD5 hex of the decimal timestamp followed by KEY; for a timestamp of
        // 1000 it is the hash of "1000" plus KEY.
        int nTime = (int)GameProcedure.ConvertDateTimeInt(System.DateTime.Now);
        string strSign = GetMd5String(nTime.ToString() + KEY);
        string strUrl = GetUpdateDNS() + GetProjectName() + "/update/update.php?platform=" + GetPlatformName() + "&time=" + nTime.ToString() + "&sign=" + strSign;
        Debug.LogWarning(strUrl);
        // Sets the shared www, so a package download in progress is replaced by this request, and
        // the status goes back to listing.
        www = new WWW(strUrl);
        SetStatus(UPDATE_STATUS.UPDATE_STATUS_LoadingServerConfig);
    }

    public void RequestJALVEDORConfig()
    {
        // With two URLs, the first call uses index 0 and the second index 1; the third finds index
        // 2 and enters cache mode; if the cache also fails, the fourth resets the index, shows the
        // failure message and sets NONE. In cache mode wwwJALVEDOR is not replaced.
        if (mJALVEDORUpdateUrlIndex > mJALVEDORUpdateUrl.Length - 1)
        {
            if (!mbJALVEDORUpdateCache)
            {
                mbJALVEDORUpdateCache = true;
                mJALVEDORUpdateUrlTime = Time.realtimeSinceStartup;
            }
            else
            {
                // Back at the first URL, so the retry that NONE triggers after the message box
                // closes starts the list over.
                mJALVEDORUpdateUrlIndex = 0;
                CMessageBox.Instance().ShowBox("Notice", "Connection failed! Please check your network status and try again.", (int)BUTTON_TRANSLATE_ETC.BUTTON_OK_ETC, MESSAGEBOX_TYPE.MESSAGEBOX_TYPE_NONE);
                SetStatus(UPDATE_STATUS.UPDATE_STATUS_NONE);
            }
            return;
        }

        // Resetting the start time gives each URL its own 15-second window.
        mJALVEDORUpdateUrlTime = Time.realtimeSinceStartup;
        // Post-increment leaves the index on the next URL for the following retry.
        wwwJALVEDOR = new WWW(mJALVEDORUpdateUrl[mJALVEDORUpdateUrlIndex++]);
        mbJALVEDORUpdateCache = false;
    }

    /// <summary>
    /// Package body pictures are served from the CDN host, under the project's update folder.
    /// </summary>
    public string GetPicDNS()
    {
        return GetUpdateCDNDNS() + GetProjectName() + "/update/package/body/";
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public string GetMd5String(string str)
    {
        // Each hash byte becomes two lowercase hex digits, for example 0x0a gives "0a", so the
        // result is always 32 characters.
        MD5 md5 = MD5.Create();
        byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(str));

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            sb.Append(data[i].ToString("x2"));
        }
        return sb.ToString();
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    void OnError(string strError)
    {
        // Every failure counts; below the limit the listing is requested again, and at the limit
        // the counter resets and the same URL is requested anew while the status stays unchanged.
        Debug.Log(strError);
        m_nCurTry++;
        if (m_nCurTry >= MAX_ERROR_TRY)
        {
            SetTip("连接服务器失败，请检查网络...");
            CMessageBox.Instance().ShowBox("Notice", "Connection failed! Please check your network status and try again.", (int)BUTTON_TRANSLATE_ETC.BUTTON_OK_ETC, MESSAGEBOX_TYPE.MESSAGEBOX_TYPE_NONE);
            m_nCurTry = 0;
            //重新初始化一下WWW下载,不然再下载的话,会有问题
            www = new WWW(www.url);
        }
        else
        {
            // Also used for failed package downloads, so such a failure restarts the whole listing
            // rather than the one package.
            RequestServerConfig();
        }
    }
    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public void DownLoadApk()
    {
        string strUrl = mJALVEDORUpdateInfo.url;

        // An empty external storage path means the APK cannot be stored, so the URL is passed to
        // the Android side and the flow returns to NONE.
        string strPath = AndroidManager.Instance().Call<string>("GetExternalStoragePath");
        //没有SD卡
        if (strPath == string.Empty)
        {
            SetStatus(UPDATE_STATUS.UPDATE_STATUS_NONE);
            AndroidManager.Instance().CallStatic("LauchNavator", new object[] { strUrl });
            return;
        }

        // The Run branch for UPDATE_DOWNLOAD_APK polls this request and writes the file once it is
        // done.
        www = new WWW(strUrl);
        SetStatus(UPDATE_STATUS.UPDATE_DOWNLOAD_APK);
        mfApkTime = Time.realtimeSinceStartup;
        SetTip("正在下载安装程序,请稍候...");
    }
    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    void CheckLoadingServerConfig()
    {
        // The error is checked before isDone, so a failed request is handled on the first frame it
        // reports an error.
        if (www.error != null && www.error.Length > 0)
        {
            OnError(www.error);
            return;
        }
        if (!www.isDone)
        {
            return;
        }

        // Counters and queue are reset on each parse, since OnError can repeat the listing
        // request.
        m_nCurPackage = 0;
        m_listToBeDownload.Clear();

        byte[] bytes = www.bytes;
        // The body is decoded as UTF-8 JSON; a body that does not decode to a table skips every
        // update and goes straight to loading.
        Hashtable data = (Hashtable)NGUIJson.jsonDecode(System.Text.Encoding.UTF8.GetString(bytes));
        if (data == null)
        {
            LoadRes();
            return;
        }

        // An "error" key stops the flow with a message box; NONE then restarts from the remote
        // config once the box is closed.
        if (data.ContainsKey("error"))
        {
            Debug.LogWarning("error" + data["error"]);
            SetStatus(UPDATE_STATUS.UPDATE_STATUS_NONE);
            CMessageBox.Instance().ShowBox("Notice", "Connection failed! Please check your network status and try again.", (int)BUTTON_TRANSLATE_ETC.BUTTON_OK_ETC, MESSAGEBOX_TYPE.MESSAGEBOX_TYPE_NONE);
            return;
        }

        //解析增量CDN地址
        m_strUpdateCDNHost = m_strUpdateHost;
        // The CDN host defaults to the update host and is replaced only when a "cdn" section
        // exists.
        if (data.ContainsKey("cdn"))
        {
            Hashtable ht_cdn = data["cdn"] as Hashtable;
            m_strUpdateCDNHost = ht_cdn["url"] as string;
        }

        // The "default" section is required and supplies the app version, app URL and optional
        // absolute APK URL before the package check.
        Hashtable ht = data["default"] as Hashtable;

        m_strServerAppVersion = ht["appversion"] as string;
        m_strAppURL = ht["appurl"] as string;
        if (ht.ContainsKey("apkurl"))
        {
            m_strAppAbsURL = ht["apkurl"] as string;
        }
        // Without a "package" count, the app fields are still kept but no package is fetched.
        if (!ht.ContainsKey("package"))
        {
            LoadRes();
            return;
        }

        // The maximum server id and the last server are passed to CServerInfo only when the
        // listing contains them.
        if (data.ContainsKey("MaxServerId"))
        {
            CServerInfo.Instance().MaxServerId = Int32.Parse(data["MaxServerId"].ToString());
        }

        // Every field of "serverlast" is parsed from a string; id is parsed as Int16, state and
        // flag are cast to their enums.
        if (data.ContainsKey("serverlast"))
        {
            Hashtable ht_serverlast = data["serverlast"] as Hashtable;
            if (ht_serverlast != null)
            {
                Int16 nServerId = Int16.Parse((string)ht_serverlast["id"]);
                string strName = (string)ht_serverlast["name"];
                string strDns = (string)ht_serverlast["logindns"];
                eServerState eState = (eServerState)(Int32.Parse((string)ht_serverlast["state"]));
                eServerSpecialFlag eFlag = (eServerSpecialFlag)(Int32.Parse((string)ht_serverlast["flag"]));
                CServerInfo.Instance().AddServerNode(new SERVER_NODE(nServerId, strName, strDns, eState, eFlag));

                CServerInfo.Instance().LastServerId = nServerId;
            }
        }


        // The count names nodes UPDATE0 up to UPDATE(count-1); missing nodes are skipped.
        m_nAllPackageNum = System.Convert.ToInt32(ht["package"] as string);
        for (int i = 0; i < m_nAllPackageNum; i++)
        {
            // For example, a count of 3 reads UPDATE0, UPDATE1 and UPDATE2.
            string strUpdateNode = string.Format("UPDATE{0}", i);
            ht = data[strUpdateNode] as Hashtable;

            if (ht != null)
            {
                int nVersion = System.Convert.ToInt32(ht["version"] as string);
                //获取本地版本号
                int localver = 0;
                if (ht.ContainsKey("localver"))
                {
                    localver = int.Parse(ht["localver"] as string);
                }
                string strPath = ht["url"] as string;
                // .bun entries are queued regardless of version, since their version decides
                // between the APK copy and the cache later; other entries are queued only when
                // newer. With a local version of 3 and zip nodes of versions 2, 3 and 4, only
                // version 4 is queued.
                if (NGUITools.IsTargetFileType(strPath, ".bun"))
                {
                    string strName = string.Empty;
                    if (ht.ContainsKey("name"))
                    {
                        strName = ht["name"] as string;
                    }
                    m_listToBeDownload.Add(new UPDATE_NODE(nVersion, strPath, strName, localver));
                }
                else if (nVersion > m_nCurVersion)
                {
                    string strName = string.Empty;
                    if (ht.ContainsKey("name"))
                    {
                        strName = ht["name"] as string;
                    }
                    m_listToBeDownload.Add(new UPDATE_NODE(nVersion, strPath, strName, localver));
                }
            }
        }
        // The total becomes the number actually queued, so progress counts only real downloads.
        m_nAllPackageNum = m_listToBeDownload.Count;
        // On reconnect, the queue is left unfetched and the flow goes straight to LoadRes.
        if (m_listToBeDownload.Count > 0 && GameProcedure.s_bIsReConnect == false)
        {
            SetStatus(UPDATE_STATUS.UPDATE_STATUS_LoadingZip);
            StartDownloading();
            SetTip("加载资源...");
        }
        else
        {
            LoadRes();
        }
    }

    public bool IsNeedJALVEDORNewAppVersion()
    {
        // A forced update always counts; otherwise the prompt applies only when not skipped,
        // isUpdate is set and APP_VERSION is below version_prompt, for example v1.0.6 against
        // v1.0.7.
        return IsNeedForceJALVEDORNewAppVersion() || (!mbSkipUpdate && mJALVEDORUpdateInfo.isUpdate == true && CompareVersion(GamePro_Update.APP_VERSION, mJALVEDORUpdateInfo.version_prompt) < 0);
    }

    public bool IsNeedForceJALVEDORNewAppVersion()
    {
        // Requires isUpdate as well, so a ForceVersion above APP_VERSION has no effect while
        // isUpdate is off.
        return mJALVEDORUpdateInfo.isUpdate == true && CompareVersion(GamePro_Update.APP_VERSION, mJALVEDORUpdateInfo.forceUpdateVersion) < 0;
    }

    // Versions compare part by part as numbers ("v1.0.10" is above "v1.0.6"); anything else compares as text.
    static int CompareVersion(string strA, string strB)
    {
        Version a, b;
        // TrimStart removes every leading 'v'; Version.TryParse needs at least a major and a minor
        // part, so "v2" fails and falls back to text.
        if (Version.TryParse(strA.TrimStart('v'), out a) && Version.TryParse(strB.TrimStart('v'), out b))
        {
            return a.CompareTo(b);
        }
        // The fallback is a culture-sensitive comparison of the untrimmed strings.
        return string.Compare(strA, strB);
    }

    public void CheckLoadingJALVEDORConfig()
    {
        // An error (outside cache mode) or more than 15 seconds since the attempt began moves on
        // to the next URL, to cache mode or to failure; the timer applies in cache mode too.
        if ((!mbJALVEDORUpdateCache && wwwJALVEDOR.error != null && wwwJALVEDOR.error.Length > 0) || (Time.realtimeSinceStartup - mJALVEDORUpdateUrlTime > 15.0f))
        {
            RequestJALVEDORConfig();
            return;
        }

        // Cache mode does not wait for the network request.
        if (!wwwJALVEDOR.isDone && !mbJALVEDORUpdateCache)
        {
            return;
        }

        // In cache mode the empty byte array is decoded first and then replaced by the PlayerPrefs
        // text, or by null when nothing was stored.
        byte[] bytes = mbJALVEDORUpdateCache ? new byte[0] : wwwJALVEDOR.bytes;
        Hashtable data = (Hashtable)NGUIJson.jsonDecode(System.Text.Encoding.UTF8.GetString(bytes));
        if (mbJALVEDORUpdateCache)
        {
            string updatestr = PlayerPrefs.GetString("JALVEDORUpdateInfoCache", string.Empty);
            if (updatestr != string.Empty)
            {
                data = (Hashtable)NGUIJson.jsonDecode(updatestr);
            }
            else
            {
                data = null;
            }
        }
        // An undecodable body or empty cache counts as a failed attempt and advances to the next
        // source.
        if (data == null)
        {
            RequestJALVEDORConfig();
            return;
        }

        if (data.ContainsKey("error"))
        {
            Debug.LogWarning("error" + data["error"]);

            RequestJALVEDORConfig();
            return;
        }

        // Only a network response is stored, so the cache always holds the last good response that
        // passed the error check.
        if (!mbJALVEDORUpdateCache)
            PlayerPrefs.SetString("JALVEDORUpdateInfoCache", System.Text.Encoding.UTF8.GetString(bytes));

        Hashtable ht = null;
        {
            // The "Update" section is required; every key inside it is optional.
            ht = data["Update"] as Hashtable;

            if (ht.ContainsKey("UpdateServer"))
            {
                mJALVEDORUpdateInfo.updateServer = ht["UpdateServer"] as string;
                if (mJALVEDORUpdateInfo.updateServer.IndexOf("http") == -1)
                {
                    mJALVEDORUpdateInfo.updateServer = "http://" + mJALVEDORUpdateInfo.updateServer;
                }
                if (mJALVEDORUpdateInfo.updateServer.Substring(mJALVEDORUpdateInfo.updateServer.Length - 1) != "/")
                {
                    mJALVEDORUpdateInfo.updateServer += "/";
                }
                m_strUpdateHost = mJALVEDORUpdateInfo.updateServer;
            }

            // Flags are "1" for true and anything else numeric for false; Convert.ToInt32 gives 0
            // for a null string, which also means false.
            if (ht.ContainsKey("isMaintain"))
            {
                int nisMaintain = System.Convert.ToInt32(ht["isMaintain"] as string);
                mJALVEDORUpdateInfo.isMaintain = (nisMaintain == 1);
            }

            if (ht.ContainsKey("Message"))
            {
                mJALVEDORUpdateInfo.Message = ht["Message"] as string;
            }

            if (ht.ContainsKey("isUpdate"))
            {
                int nisUpdate = System.Convert.ToInt32(ht["isUpdate"] as string);
                mJALVEDORUpdateInfo.isUpdate = (nisUpdate == 1);
            }

            if (ht.ContainsKey("url"))
            {
                mJALVEDORUpdateInfo.url = ht["url"] as string;
                if (mJALVEDORUpdateInfo.url.IndexOf("http") == -1)
                {
                    mJALVEDORUpdateInfo.url = "http://" + mJALVEDORUpdateInfo.url;
                }
            }
            if (ht.ContainsKey("version"))
            {
                mJALVEDORUpdateInfo.version = ht["version"] as string;
            }
            // version_prompt and ForceVersion are the two values checked against APP_VERSION in
            // the app update checks.
            if (ht.ContainsKey("version_prompt"))
            {
                mJALVEDORUpdateInfo.version_prompt = ht["version_prompt"] as string;
            }
            if (ht.ContainsKey("ForceVersion"))
            {
                mJALVEDORUpdateInfo.forceUpdateVersion = ht["ForceVersion"] as string;
            }
            if (ht.ContainsKey("size"))
            {
                mJALVEDORUpdateInfo.size = ht["size"] as string;
            }
            if (ht.ContainsKey("content"))
            {
                mJALVEDORUpdateInfo.content = ht["content"] as string;
            }

            // Each show flag follows the same rule: "1" sets it true, any other number false, and
            // a missing key keeps the default true.
            if (ht.ContainsKey("CashShowFlag"))
            {
                int nShowFlag = System.Convert.ToInt32(ht["CashShowFlag"] as string);
                mJALVEDORUpdateInfo.CashShowFlag = (nShowFlag == 1);
            }
            if (ht.ContainsKey("RateShowFlag"))
            {
                int nShowFlag = System.Convert.ToInt32(ht["RateShowFlag"] as string);
                mJALVEDORUpdateInfo.RateShowFlag = (nShowFlag == 1);
            }
            if (ht.ContainsKey("OfferShowFlag"))
            {
                int nShowFlag = System.Convert.ToInt32(ht["OfferShowFlag"] as string);
                mJALVEDORUpdateInfo.OfferShowFlag = (nShowFlag == 1);
            }
            if (ht.ContainsKey("VideoOfferShowFlag"))
            {
                int nShowFlag = System.Convert.ToInt32(ht["VideoOfferShowFlag"] as string);
                mJALVEDORUpdateInfo.VideoOfferShowFlag = (nShowFlag == 1);
            }
            if (ht.ContainsKey("LinkShowFlag"))
            {
                int nShowFlag = System.Convert.ToInt32(ht["LinkShowFlag"] as string);
                mJALVEDORUpdateInfo.LinkShowFlag = (nShowFlag == 1);
            }
            if (ht.ContainsKey("PromotionShowFlag"))
            {
                int nShowFlag = System.Convert.ToInt32(ht["PromotionShowFlag"] as string);
                mJALVEDORUpdateInfo.PromotionShowFlag = (nShowFlag == 1);
            }
            if (ht.ContainsKey("bulletin_content"))
            {
                mJALVEDORUpdateInfo.bulletin_content = ht["bulletin_content"] as string;
            }
        }

        // Cleared before parsing, so servers from an earlier response never survive into this one.
        mJALVEDORServerInfoList.Clear();

        {
            // Non-table entries in "LoginServer" become null in the foreach and are skipped.
            ArrayList arrLoginServer = data["LoginServer"] as ArrayList;
            if (arrLoginServer != null)
            {
                foreach (Hashtable jalvedorServerInfo in arrLoginServer)
                {
                    if (jalvedorServerInfo == null)
                        continue;

                    JALVEDORServerInfo newServerinfo = new JALVEDORServerInfo();
                    newServerinfo.ip = (string)jalvedorServerInfo["IP"];
                    if (newServerinfo.ip.IndexOf("http") == -1)
                    {
                        newServerinfo.ip = "http://" + newServerinfo.ip;
                    }
                    newServerinfo.port = int.Parse((string)jalvedorServerInfo["PORT"]);
                    mJALVEDORServerInfoList.Add(newServerinfo);
                }
            }
        }

        // Maintenance is checked before the app update, so a maintenance flag hides any update
        // prompt.
        if (mJALVEDORUpdateInfo.isMaintain)
        {
            //服务器维护中
            SetStatus(UPDATE_STATUS.UPDATE_STATUS_NONE);
            CMessageBox.Instance().ShowBox("Maintenance Announcement", mJALVEDORUpdateInfo.Message, (int)BUTTON_TRANSLATE_ETC.BUTTON_MAINTAINANCE_ETC, MESSAGEBOX_TYPE.MESSAGEBOX_TYPE_NONE);
            return;
        }

        // The message box shows the update content; NONE then waits for the box to close before
        // starting over.
        if (IsNeedJALVEDORNewAppVersion())
        {
            SetStatus(UPDATE_STATUS.UPDATE_STATUS_NONE);
            CMessageBox.Instance().ShowBox("Notice", mJALVEDORUpdateInfo.content, (int)BUTTON_TRANSLATE_ETC.BUTTON_VERSIONUPDATE_ETC, MESSAGEBOX_TYPE.MESSAGEBOX_TYPE_NONE);
            return;
        }

        // An empty server list is treated as maintenance and shows the same message.
        if (mJALVEDORServerInfoList.Count == 0)
        {
            //服务器维护中
            SetStatus(UPDATE_STATUS.UPDATE_STATUS_NONE);
            CMessageBox.Instance().ShowBox("Maintenance Announcement", mJALVEDORUpdateInfo.Message, (int)BUTTON_TRANSLATE_ETC.BUTTON_MAINTAINANCE_ETC, MESSAGEBOX_TYPE.MESSAGEBOX_TYPE_NONE);
            return;
        }

        JALVEDORServerInfo serverInfo = mJALVEDORServerInfoList[0];
        string ip = serverInfo.ip;
        if (serverInfo.port > 0)
        {
            ip += (":" + serverInfo.port.ToString() + "/");
        }
        else if (ip.Substring(ip.Length - 1) != "/")
        {
            ip += "/";
        }
        if (ip != null && ip != string.Empty)
        {
            m_strHost = ip;
            GameProcedure.SetNewIP(m_strHost);
        }

        // Next frame Run calls CheckResource, which starts the package listing.
        SetStatus(UPDATE_STATUS.UPDATE_CLICK_START);
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    void StartDownloading()
    {
        // An empty queue skips straight to loading.
        if (m_listToBeDownload.Count <= 0)
        {
            LoadRes();
            return;
        }

        // Nodes are taken from the front; files already on disk are unzipped and deleted without a
        // request, and the loop ends at the first node that needs fetching.
        while (m_listToBeDownload.Count > 0)
        {
            m_CurUpdateNode = m_listToBeDownload[0];
            m_listToBeDownload.RemoveAt(0);
            m_nCurPackage++;
            //首次处理,防止app移动到其他路径
            string strFileName = Path.GetFileName(m_CurUpdateNode.m_strPath);
            // Only the file name is kept, so the local path is always in the resource folder,
            // whatever folders the remote path holds.
            strFileName = GetResDirectory() + strFileName;
            //如果有新的zip文件，先删除旧文件
            if (File.Exists(strFileName))
            {
                //解压zip包
                if (UnZipFile(strFileName))
                {
                    // The version counts only when unzipping succeeds; on failure the file stays
                    // and the loop moves on.
                    File.Delete(strFileName);
                    if (m_CurUpdateNode.GetVersion() > m_nMaxVersion)
                    {
                        m_nMaxVersion = m_CurUpdateNode.GetVersion();
                    }
                }
            }
            else
            {
                //下载后缀名为bun的资源
                if (NGUITools.IsTargetFileType(m_CurUpdateNode.m_strPath, ".bun"))
                {
                    //判断资源本地版本同远程版本，如果相同
                    if (m_CurUpdateNode.m_nLocalVersion == m_CurUpdateNode.m_nVersion)
                    {
                        //读取安装包本地资源
                        string strName = Path.GetFileName(m_CurUpdateNode.m_strPath);
                        // When the local and remote versions match, the bundle is read from the
                        // app's own assets instead of the network.
                        string localPath = "jar:file://" + Application.dataPath + "!/assets/bundle/" + strName;
                        Debug.LogWarning("androidpath:" + localPath);

                        www = new WWW(localPath);
                    }
                    else
                    {
                        string strPath = GetUpdateCDNDNS() + GetProjectName() + "/update/" + m_CurUpdateNode.m_strPath;
                        Debug.LogWarning(strPath);
                        // The cache is keyed by the node's version, so an unchanged version is
                        // served from Unity's cache without downloading.
                        www = UnityEngine.WWW.LoadFromCacheOrDownload(strPath, m_CurUpdateNode.m_nVersion);
                    }
                }
                else if (NGUITools.IsTargetFileType(m_CurUpdateNode.m_strPath, ".zip"))
                {
                    //下载后缀名为zip的资源
                    string strPath = GetUpdateCDNDNS() + GetProjectName() + "/update/" + m_CurUpdateNode.m_strPath;
                    // Zip packages are fetched directly; CheckDownloading writes and unpacks them.
                    www = new WWW(strPath);
                }

                // Only one request runs at a time; Run's LoadingZip branch calls StartDownloading
                // again once CheckDownloading reports the node finished.
                return;
            }
        }
        // Every remaining package was already here and has been unzipped.
        LoadRes();
    }
    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public bool UnZipFile(string strZipFile)
    {
        try
        {
            // Entries are streamed one by one from the file; any exception is handed to
            // ErrorHandle and yields false, while entries already written stay on disk.
            using (ICSharpCode.SharpZipLib.Zip.ZipInputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(strZipFile)))
            {
                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                while ((theEntry = zipStream.GetNextEntry()) != null)
                {
                    // Each entry's full path must start with the resource folder's full path; for
                    // example "../x" resolves above it and throws, so the result is false.
                    if (!Path.GetFullPath(GetResDirectory() + theEntry.Name).StartsWith(Path.GetFullPath(GetResDirectory()), StringComparison.Ordinal))
                    {
                        throw new IOException("zip entry outside the resource folder: " + theEntry.Name);
                    }
                    // Folders named in the entry are created first, so writing a nested file does
                    // not fail.
                    string directoryName = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);
                    if (directoryName.Length > 0)
                    {
                        Directory.CreateDirectory(GetResDirectory() + directoryName);
                    }
                    if (fileName != string.Empty)
                    {
                        string strFile = GetResDirectory() + theEntry.Name;
                        // Any existing file is deleted and rewritten, so unzipped files always
                        // replace earlier ones.
                        File.Delete(strFile);
                        using (FileStream streamWriter = File.Create(strFile))
                        {
                            // Data is copied in 2048-byte chunks until Read returns 0 at the end
                            // of the entry.
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                size = zipStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Failures are reported and returned, not thrown, so StartDownloading keeps going with
            // the next node.
            ErrorHandle.Instance().HandleException(ex);
            return false;
        }
        return true;
    }
    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    bool CheckDownloading()
    {
        // A failed download goes through OnError, which requests the listing again and leaves this
        // node undone.
        if (www.error != null && www.error.Length > 0)
        {
            OnError(www.error);
            return false;
        }

        // False while pending keeps Run in LoadingZip without starting the next node.
        if (!www.isDone)
        {
            return false;
        }

        //WWW结束
        if (NGUITools.IsTargetFileType(m_CurUpdateNode.m_strPath, ".bun"))
        {
            // Bundles are registered under the node's name, without being written to disk.
            WWWLoader.Instance().AddAssetBundle(m_CurUpdateNode.m_strName, www.assetBundle);
        }
        else
        {
            // Other packages are written into the resource folder and unpacked by
            // MySync.DataSync.UnZipFile; Run's DOWNLOAD_OVER branch waits while
            // Loom.numUnzipThreads is above zero.
            byte[] bytes = www.bytes;

            string strFolder = GetResDirectory();
            string strFileName = Path.GetFileName(m_CurUpdateNode.m_strPath);
            string strFile = strFolder + strFileName;
            //写文件到本地
            File.WriteAllBytes(strFile, bytes);
            //解压zip包
            MySync.DataSync.UnZipFile(strFile);
        }

        // The highest finished version is what SaveVersion later stores.
        if (m_CurUpdateNode.GetVersion() > m_nMaxVersion)
        {
            m_nMaxVersion = m_CurUpdateNode.GetVersion();
        }
        return true;
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    void SaveVersion()
    {
        // With a local version of 3 and applied packages 4 and 5, Version=5 is written; the second
        // call from UPDATE_STATUS_OVER then does nothing, since the values are equal.
        if (m_nMaxVersion > m_nCurVersion)
        {
            m_nCurVersion = m_nMaxVersion;
            string strConfig = GetResDirectory() + "config.ini";
            using (FileStream fs = File.Create(strConfig))
            {
                // The file is replaced by one SYSTEM section with the Version key that Init reads
                // back.
                string strContent = string.Format("[SYSTEM]\r\nVersion={0}", m_nMaxVersion);
                fs.Write(Encoding.Default.GetBytes(strContent), 0, strContent.Length);

            }
        }
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public bool ProcessDownLoadAPK()
    {
        // Polled each frame from Run; errors are checked there before this call.
        if (!www.isDone)
        {
            return false;
        }

        // Any earlier app.apk is deleted before the new bytes are written.
        string strFile = GameProcedure.DIYPath() + "/app.apk";
        File.Delete(strFile);
        File.WriteAllBytes(strFile, www.bytes);

        // The recorded time makes the install branch wait 2 seconds before calling the installer.
        SetStatus(UPDATE_STATUS.UPDATE_INSTALL_APK);
        mfApkTime = Time.realtimeSinceStartup;
        return true;
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public override void Run()
    {
        // Each branch either polls a pending step or moves the status forward; nothing blocks
        // within a frame.
        switch (GetStatus())
        {
            case UPDATE_STATUS.UPDATE_CHECK_JALVEDOR_CONFIG:
                // The network is checked every frame of this phase; without it, a message is shown
                // and NONE restarts the flow after the box closes.
                if (AndroidManager.Instance().CallStatic<bool>("isNetworkAvailable") == false)
                {
                    CMessageBox.Instance().ShowBox("Notice", "Connection failed! Please check your network status and try again.", (int)BUTTON_TRANSLATE_ETC.BUTTON_OK_ETC, MESSAGEBOX_TYPE.MESSAGEBOX_TYPE_NONE);
                    SetStatus(UPDATE_STATUS.UPDATE_STATUS_NONE);
                } else
                {
                    CheckLoadingJALVEDORConfig();
                }
                break;
            case UPDATE_STATUS.UPDATE_STATUS_LoadingServerConfig:
                CheckLoadingServerConfig();
                break;
            case UPDATE_STATUS.UPDATE_DOWNLOAD_APK:
                // An APK download error hides the message box and returns to NONE, which then
                // starts the whole flow again.
                if (www.error != null && www.error.Length > 0)
                {
                    SetStatus(UPDATE_STATUS.UPDATE_STATUS_NONE);
                    UIMessageBox.Instance().SetVisiable(false);
                    break;
                }
                ProcessDownLoadAPK();
                break;
            case UPDATE_STATUS.UPDATE_INSTALL_APK:
                if (Time.realtimeSinceStartup - mfApkTime > 2.0f)
                {
                    string strFile = GameProcedure.DIYPath() + "/app.apk";
                    // A false result from the installer hides the box and returns to NONE.
                    if (!AndroidManager.Instance().Call<bool>("InstalAPK", new object[] { strFile }))
                    {
                        SetStatus(UPDATE_STATUS.UPDATE_STATUS_NONE);
                        UIMessageBox.Instance().SetVisiable(false);
                    }
                }
                break;
            case UPDATE_STATUS.LOADRES_SYNC:
                {
                    // Waits for the resource manager before the final version save and the state
                    // change.
                    if (NGUIResourceMgr.Instance().IsDone())
                    {
                        SetStatus(UPDATE_STATUS.UPDATE_STATUS_OVER);
                    }
                }
                break;
            case UPDATE_STATUS.UPDATE_DOWNLOAD_OVER:
                {
                    // Unzip threads must finish before the version is saved, so the stored version
                    // never runs ahead of the files on disk.
                    if (Loom.numUnzipThreads > 0)
                    {
                        break;
                    }
                    SaveVersion();
                    // On reconnect, no resources are loaded, but the flow still passes through
                    // LOADRES_SYNC.
                    if (!GameProcedure.s_bIsReConnect)
                    {
                        NGUIResourceMgr.Instance().LoadResource();
                    }
                    SetStatus(UPDATE_STATUS.LOADRES_SYNC);
                }
                break;
            case UPDATE_STATUS.UPDATE_STATUS_OVER:
                // Saved again before leaving, so the version is stored even on the path that
                // reached OVER directly.
                SaveVersion();
                ChangeToLoginState();
                break;
            case UPDATE_STATUS.UPDATE_STATUS_LoadingZip:
                // Downloads pause while a message box is visible and resume once it closes.
                if (!UIMessageBox.Instance().IsVisiable() && CheckDownloading())
                {
                    StartDownloading();
                }
                break;
            case UPDATE_STATUS.UPDATE_CLICK_START:
                CheckResource();
                break;
            case UPDATE_STATUS.UPDATE_STATUS_NONE:
                // Called on every frame spent in NONE, not only once.
                GameProcedure.Instance().UpdateUserInfo();
                // The restart waits for any error, maintenance or update box to close.
                if (!UIMessageBox.Instance().IsVisiable())
                {
                    //重新请求IGGSDK接口
                    SetStartState();
                }
                break;
            default:
                break;
        }
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public void ChangeToLoginState()
    {
        // Leaves the update state, which runs Exit and its post-update initialisation.
        GameProcedure.Instance().ChangeState(GameProcedure.m_ProLogin);
    }
};
