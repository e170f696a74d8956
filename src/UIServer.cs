/*
 * Runs a server-selection screen. It fetches the server list over HTTP, stores the parsed entries
 * in CServerInfo, and fills nine fixed on-screen slots from that store. Init binds the click
 * handlers by name, caches the slot widgets, and sends a first request when m_DNS is set. Update
 * then polls that request each frame until it completes or the retry count reaches three, and each
 * parsed section of the reply redraws the slots. Slot 0 shows the last-used server. Slots 1 to 8
 * show either one page of normal servers or the recommended servers, as chosen by m_CurKind, and a
 * clicked slot is written back to CServerInfo for the login step.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class UIServer : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake, so Init and every Instance() call must come after this object has awoken.
    /// </summary>
    public static UIServer s_Instance = null;

    private GameObject m_ListItem = null;
    private GameObject m_ListPanel = null;
    /// <summary>
    /// This and the next four maps hold one widget per slot, keyed 0 to MAX_PAGE_NUM, which makes
    /// nine entries each.
    /// </summary>
    private Dictionary<int, GameObject> m_ServerObj = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_ServerBg = new Dictionary<int, GameObject>();
    private Dictionary<int, UILabel> m_ServerLabel = new Dictionary<int, UILabel>();
    private Dictionary<int, UISprite> m_ServerSpriteBusy = new Dictionary<int, UISprite>();
    private Dictionary<int, UISprite> m_ServerSpriteFlag = new Dictionary<int, UISprite>();
    /// <summary>
    /// Keyed by page index rather than slot, and rebuilt from scratch by each ShowList call.
    /// </summary>
    private Dictionary<int, UIToggle> m_ServerListCheck = new Dictionary<int, UIToggle>();
    /// <summary>
    /// Number of servers per page and the highest slot key; slot 0 sits outside the page and is
    /// kept for the last server.
    /// </summary>
    private const int MAX_PAGE_NUM = 8;
    private int m_CurPage = 0;
    /// <summary>
    /// Together with m_CurPage, this decides what ShowInfo puts into slots 1 to 8.
    /// </summary>
    private eServerKind m_CurKind = eServerKind.SERVER_KIND_INTRO;
    public static string m_Platform = string.Empty;
    public static string m_Key = string.Empty;
    /// <summary>
    /// Together with m_Platform, this forms the request address; while it is empty, Init sends no
    /// request.
    /// </summary>
    public static string m_DNS = string.Empty;

    private void Awake()
    {
        s_Instance = this;
    }

    public static UIServer Instance() { return s_Instance; }

    public void Init()
    {
        // These names are the strings the widgets invoke, such as the
        // "UIServer.OnServerListClick(n)" text ShowList writes into each page toggle, so a
        // registered name and its callers must change together.
        NGUIPlus.FunctionDefinder.Define("UIServer.OnServerFresh", new NGUIPlus.Function(Instance().OnServerFresh));
        NGUIPlus.FunctionDefinder.Define_I("UIServer.OnServerListClick", new NGUIPlus.FunctionI(Instance().OnServerListClick));
        NGUIPlus.FunctionDefinder.Define_I("UIServer.OnServerClick", new NGUIPlus.FunctionI(Instance().OnServerClick));
        NGUIPlus.FunctionDefinder.Define("UIServer.OnIntro", new NGUIPlus.Function(Instance().OnIntro));
        NGUIPlus.FunctionDefinder.Define("UIServer.OnEnter", new NGUIPlus.Function(Instance().OnEnter));
        NGUIPlus.FunctionDefinder.Define_B("UIServer.Show", new NGUIPlus.FunctionB(Instance().Show));

        m_ListItem = NGUIResourceMgr.GetFirstPrefab(NGUIResString.UISERVER_LISTITEM);
        m_ListPanel = MyGui.GetCtrl(GUIStringDefine.GUI_SERVER_LIST_PANEL);

        // Dictionary.Add throws on a repeated key, so Init may run only once per instance.
        for (int i=0; i<=MAX_PAGE_NUM; ++i)
        {
            m_ServerObj.Add(i, MyGui.GetCtrl("sever" + i + "_LoginInfo"));
            m_ServerBg.Add(i, MyGui.GetCtrl("bg2_btn_LoginInfo_sever" + i));
            m_ServerSpriteFlag.Add(i, MyGui.GetSprite("pic3_LoginInfo_sever" + i));
            m_ServerSpriteBusy.Add(i, MyGui.GetSprite("pic1_LoginInfo_sever" + i));
            m_ServerLabel.Add(i, MyGui.GetLabel("lab_btn_LoginInfo_sever" + i));
        }

        ClearCheck();

        if (m_DNS.Length>0)
        {
            RequestServerList(0);
        }
    }

    public void Show(bool bShow)
    {
        if (bShow)
        {
            gameObject.SetActive(true);
            // ShowList runs first so the page toggles exist before ShowInfo and the click handlers
            // use them.
            ShowList();
            ShowInfo();
            MyGui.Refresh(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
            // Hiding this screen hands the display back to the logo screen.
            UILogo.Instance().SetVisiable(true);
        }
    }

    public void OnServerFresh()
    {
        UILogo.Instance().SetVisiable(false);
        RequestServerList(0);
        Show(true);
    }

    /// <summary>
    /// An index of -1 turns every page toggle off and allows the current page's toggle to be empty.
    /// Any other index turns off every toggle except that one and stops it from being switched off,
    /// so the chosen page stays selected.
    /// </summary>
    private void ClearListCheck(int index)
    {
        if (index == -1)
        {
            // Requires m_CurPage to be a key that ShowList created, or the lookup throws.
            m_ServerListCheck[m_CurPage].optionCanBeNone = true;
        }
        foreach(int key in m_ServerListCheck.Keys)
        {
            if (index!=key)
            {
                m_ServerListCheck[key].value = false;
            }
            else
            {
                m_ServerListCheck[key].optionCanBeNone = false;
            }
        }
    }

    private void ClearCheck()
    {
        for (int i=0; i<=MAX_PAGE_NUM; ++i)
        {
            m_ServerBg[i].SetActive(false);
        }
    }

    private void ClearPage()
    {
       for (int i=0; i<=MAX_PAGE_NUM; ++i)
       {
           m_ServerObj[i].SetActive(false);
       }
    }

    private void ShowList()
    {
        UIGrid grid = m_ListPanel.GetComponent<UIGrid>();
        UIScrollView scroll = m_ListPanel.GetComponent<UIScrollView>();

        // Old toggles refer to items destroyed below, so the map is emptied along with them.
        m_ServerListCheck.Clear();
        // The pages of an earlier Show are removed, so each page is listed once.
        while (grid.transform.childCount > 0)
        {
            DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }

        int nServerCount = CServerInfo.Instance().MaxServerId;
        // Yields the highest page index. For example, MaxServerId 20 gives 19 / 8 = 2, so pages 0
        // to 2 are labelled "1 -- 8", "9 -- 16" and "17 -- 24". MaxServerId 0 gives -1 / 8, which
        // truncates to 0, so one page is still listed.
        int nTotalCount = (nServerCount - 1) / MAX_PAGE_NUM;
        int nTotalIndex = nTotalCount;
        // Items are added from the highest page down, so the newest servers come first in the
        // grid; nTotalCount and nTotalIndex start equal and step down together.
        while (nTotalCount >= 0)
        {
            GameObject newItem = NGUITools.AddChild(grid.gameObject, m_ListItem);
            newItem.GetComponent<UIToggle>().functionCSharp = string.Format("UIServer.OnServerListClick({0})", nTotalIndex);

            UILabel label = newItem.GetComponentInChildren<UILabel>();
            if (label == null)
            {
                // An item with no label ends the build early, and the grid is then not
                // repositioned.
                return;
            }

            label.text = (nTotalCount*MAX_PAGE_NUM + 1).ToString() + " -- " + (nTotalCount*MAX_PAGE_NUM + MAX_PAGE_NUM).ToString() + "区";

            // The key is the page index that OnServerListClick receives from the toggle's call
            // string.
            m_ServerListCheck.Add(nTotalIndex, newItem.GetComponentInChildren<UIToggle>());

            nTotalCount--;
            nTotalIndex--;
        }

        grid.Reposition();
        // Resets the scroll view to its start after the rebuild.
        scroll.SetDragAmount(0, 0, false);
    }

    public void ShowInfo()
    {
        Dictionary<int, SERVER_NODE> serverList = new Dictionary<int, SERVER_NODE>();
        // Slot 0 holds the last-used server in both modes.
        serverList.Add(0, CServerInfo.Instance().GetNode(CServerInfo.Instance().LastServerId));

        if (m_CurKind == eServerKind.SERVER_KIND_NORMAL)
        {
            for (int i=1; i<=MAX_PAGE_NUM; ++i)
            {
                // Page p, slot i maps to server id p*8+i; for example, page 2, slot 3 is server
                // 19.
                serverList.Add(i, CServerInfo.Instance().GetNode(m_CurPage*MAX_PAGE_NUM + i));
            }
        }
        else
        {
            // Recommended servers fill slots in the map's key order starting at 1. Entries past
            // slot 8 are added to serverList but are never drawn by the loop below.
            int nIndex = 1;
            foreach(int key in CServerInfo.Instance().m_mapIntroServer.Keys)
            {
                serverList.Add(nIndex, CServerInfo.Instance().m_mapIntroServer[key]);
                nIndex++;
            }
        }

        for (int i=0; i<=MAX_PAGE_NUM; ++i)
        {
            // A slot is drawn only when it has a node with a positive id; every other slot is
            // hidden.
            if (serverList.ContainsKey(i) && serverList[i].idServer > 0)
            {
                m_ServerObj[i].SetActive(true);
                m_ServerLabel[i].text = serverList[i].strName;

                // Normal state is the default icon, and only busy and offline states change it.
                string strSpriteName = "icon_loginState1";
                if (serverList[i].state == eServerState.SEVER_STATE_BUSY)
                {
                    strSpriteName = "icon_loginState2";
                }
                else if (serverList[i].state == eServerState.SEVER_STATE_OFFLINE)
                {
                    strSpriteName = "icon_loginState3";
                }
                m_ServerSpriteBusy[i].spriteName = strSpriteName;

                // The flag icon is hidden unless the server is marked new or recommended.
                strSpriteName = string.Empty;
                if (serverList[i].flag == eServerSpecialFlag.SEVER_SPECIAL_NEW)
                {
                    strSpriteName = "icon_loginNew";
                }
                else if (serverList[i].flag == eServerSpecialFlag.SEVER_SPECIAL_INTRO)
                {
                    strSpriteName = "icon_loginHot";
                }

                if (strSpriteName.Length > 0)
                {
                    m_ServerSpriteFlag[i].gameObject.SetActive(true);
                    m_ServerSpriteFlag[i].spriteName = strSpriteName;
                }
                else
                {
                    m_ServerSpriteFlag[i].gameObject.SetActive(false);
                }
            }
            else
            {
                m_ServerObj[i].SetActive(false);
            }
        }

        MyGui.Refresh(gameObject);
    }

    public void OnServerListClick(int index)
    {
        // The toggle also fires when it is switched off, and that event is ignored here.
        if (!m_ServerListCheck[index].value)
        {
            return;
        }

        // Requests from the page's first id, for example index 2 asks from 17. ShowInfo below
        // draws the cached data at once, and the reply redraws it when it arrives.
        RequestServerList(index*MAX_PAGE_NUM + 1);

        ClearPage();
        ClearCheck();
        ClearListCheck(index);

        m_CurKind = eServerKind.SERVER_KIND_NORMAL;
        m_CurPage = index;
        ShowInfo();
    }

    public void OnIntro()
    {
        ClearPage();
        ClearCheck();
        // -1 turns off the selection of every page toggle, since the intro view has no page.
        ClearListCheck(-1);

        m_CurKind = eServerKind.SERVER_KIND_INTRO;

        ShowInfo();
    }

    public void OnEnter()
    {
        Show(false);
        UILogo.Instance().SetVisiable(false);
        UILogo.Instance().StartLogin();
    }

    public void OnServerClick(int index)
    {
        // Slot 0 holds a server id, so the kind is normal whatever mode is shown.
        if (index == 0) // Last
        {
            CServerInfo.Instance().CurServerKind = eServerKind.SERVER_KIND_NORMAL;
            CServerInfo.Instance().CurServerId = CServerInfo.Instance().LastServerId;
        }
        else if (m_CurKind == eServerKind.SERVER_KIND_NORMAL)
        {
            CServerInfo.Instance().CurServerKind = m_CurKind;
            // Converts the slot to a server id the same way ShowInfo does, so both must keep using
            // m_CurPage*MAX_PAGE_NUM + index.
            CServerInfo.Instance().CurServerId = CServerInfo.Instance().GetNode(m_CurPage*MAX_PAGE_NUM + index).idServer;
        }
        else if (m_CurKind == eServerKind.SERVER_KIND_INTRO)
        {
            CServerInfo.Instance().CurServerKind = m_CurKind;
            // In intro mode, the slot number itself is stored, and CurServerKind marks it as an
            // intro entry rather than a server id.
            CServerInfo.Instance().CurServerId = index;
        }

        ClearCheck();
        // Only the clicked slot keeps its highlight.
        m_ServerBg[index].SetActive(true);
    }

    /// <summary>
    /// The pending request; each RequestServerList call replaces it.
    /// </summary>
    WWW www = null;
    bool m_bUpdate = false;
    /// <summary>
    /// Counts failed requests. It is never reset, so the limit of three applies across all requests
    /// made by this component.
    /// </summary>
    int m_nCurTry = 0;

    /// <summary>
    /// Kept so that a retry asks for the same page again.
    /// </summary>
    int m_nBeginId = 0;

    void Update()
    {
        if (m_bUpdate)
        {
            CheckLoadingServerList();
        }
    }

    /// <summary>
    /// The sign is the MD5 of platform + start id + key, in lowercase hex. Setting m_bUpdate makes
    /// Update start polling the new request.
    /// </summary>
    public void RequestServerList(int idBegin)
    {
        m_nBeginId = idBegin;
        www = new WWW(m_DNS + m_Platform + "/queryserverlist.php?platform=" + m_Platform + "&idServerBegin=" + idBegin.ToString()
                                       + "&sign=" +GetMd5String(m_Platform + idBegin.ToString() + m_Key));

        m_bUpdate = true;
    }

    void OnError(string strError)
    {
        m_nCurTry++;

        // At the limit, polling stops and no further attempt is made.
        if (m_nCurTry >= 3)
        {
            m_bUpdate = false;
            return;
        }

        RequestServerList(m_nBeginId);
    }

    void CheckLoadingServerList()
    {
        // Errors are checked before isDone, so a failed request goes to OnError rather than being
        // parsed.
        if (www.error != null && www.error.Length>0)
        {
            OnError(www.error);
            return;
        }

        if (www.isDone)
        {
            // Polling stops before parsing, so this reply is handled only once even if parsing
            // fails.
            m_bUpdate = false;

            byte[] data = www.bytes;
            string utf8 = Encoding.UTF8.GetString(data);

            // The reply must be a JSON object whose numeric fields arrive as strings, since each
            // one is cast to string before parsing.
            Hashtable jsonHash = (Hashtable)NGUIJson.jsonDecode(utf8);

            if (jsonHash == null)
            {
                return;
            }

            if (jsonHash.ContainsKey("MaxServerId"))
            {
                // ShowList reads this value the next time the screen is shown, to size the page
                // list.
                CServerInfo.Instance().MaxServerId = int.Parse((string)jsonHash["MaxServerId"]);
            }

            if (jsonHash.ContainsKey("serverlast"))
            {
                Hashtable curServer = jsonHash["serverlast"] as Hashtable;
                if (curServer != null)
                { 
                    short nServerId = short.Parse((string)curServer["id"]);
                    string strServerName = (string)curServer["name"];
                    string strLoginDns = (string)curServer["logindns"];
                    eServerState eSatate = (eServerState)(int.Parse((string)curServer["state"]));
                    eServerSpecialFlag eFlag = (eServerSpecialFlag)(int.Parse((string)curServer["flag"]));

                    SERVER_NODE node = new SERVER_NODE(nServerId, strServerName, strLoginDns, eSatate, eFlag);
                    CServerInfo.Instance().AddServerNode(node);
                    // Slot 0 and the "last" click handler both read this value.
                    CServerInfo.Instance().LastServerId = nServerId;
                }
            }

            if (jsonHash.ContainsKey("recommendserver"))
            {
                Hashtable recommendServer = jsonHash["recommendserver"] as Hashtable;
                if (recommendServer != null)
                {
                    // Recommended servers are numbered from 1 in the hashtable's enumeration
                    // order, and that order is the one ShowInfo uses for slots.
                    int nIndex = 1;
                    foreach (string strKey in recommendServer.Keys)
                    {
                        Hashtable server = recommendServer[strKey] as Hashtable;

                        short nServerId = short.Parse((string)server["id"]);
                        string strServerName = (string)server["name"];
                        string strLoginDns = (string)server["logindns"];
                        eServerState eSatate = (eServerState)(int.Parse((string)server["state"]));
                        // The reply's flag is ignored, so every recommended server gets the hot
                        // icon.
                        eServerSpecialFlag eFlag = eServerSpecialFlag.SEVER_SPECIAL_INTRO;

                        SERVER_NODE node = new SERVER_NODE(nServerId, strServerName, strLoginDns, eSatate, eFlag);
                        CServerInfo.Instance().AddIntroServerNode(nIndex, node);

                        nIndex++;
                    }

                    // Each section redraws on its own, so the screen updates as soon as that part
                    // of the reply is stored.
                    Instance().ShowInfo();
                }
            }

            if (jsonHash.ContainsKey("serverlist"))
            {
                Hashtable serverList = jsonHash["serverlist"] as Hashtable;
                if (serverList != null)
                {
                    foreach (string strKey in serverList.Keys)
                    {
                        Hashtable curServer = serverList[strKey] as Hashtable;

                        short nServerId = short.Parse((string)curServer["id"]);
                        string strServerName = (string)curServer["name"];
                        string strLoginDns = (string)curServer["logindns"];
                        eServerState eSatate = (eServerState)(int.Parse((string)curServer["state"]));
                        eServerSpecialFlag eFlag = (eServerSpecialFlag)(int.Parse((string)curServer["flag"]));

                        SERVER_NODE node = new SERVER_NODE(nServerId, strServerName, strLoginDns, eSatate, eFlag);
                        CServerInfo.Instance().AddServerNode(node);
                    }

                    Instance().ShowInfo();
                }
            }
        }
    }

    public string GetMd5String(string str)
    {
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        // The input is encoded as UTF-8 before hashing, so the key and the server must agree on
        // that encoding.
        byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // Two lowercase hex digits per byte, giving a 32-character string for MD5's 16 bytes.
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
