/*
 * Keeps the client's server lists and current selection in a lazily created singleton. A main map
 * and an intro-display map hold nodes; the Add methods insert or overwrite, the Get methods return
 * a zero-id offline node for absent keys, and GetCurNode picks the current node, which
 * GetServerDNS turns into a login address.
 */
using System.Collections.Generic;

/// <summary>
/// Value type, so nodes returned from the maps are copies; editing one does not change the stored
/// entry.
/// </summary>
public struct SERVER_NODE
{
    public int idServer;
    public string strName;
    public string strDNS;
    public eServerState state;
    public eServerSpecialFlag flag;

    public SERVER_NODE(int argidserver, string argname, string argstrDNS, eServerState argstate, eServerSpecialFlag argflag)
    {
        idServer = argidserver;
        strName = argname;
        strDNS = argstrDNS;
        state = argstate;
        flag = argflag;
    }
}

public class CServerInfo     //  当前选择的服务器信息
{
    public static CServerInfo s_Instance = null;

    private int m_MaxServerId;                      //  已经开启服务器最高id
    private int m_LastServerId;                     //  账户上一次登陆服务器
    private int m_CurServerId;                      //  当前选择服务器物理ID
    private eServerKind m_CurServerKind;                    //  当前模式是客户端分组设定还是数据库
    public Dictionary<int, SERVER_NODE> m_mapServer = new Dictionary<int, SERVER_NODE>();               //  服务器列表
    public Dictionary<int, SERVER_NODE> m_mapIntroServer = new Dictionary<int, SERVER_NODE>();           //  服务器列表(用于介绍展示中)

    public int MaxServerId       //  已经开启服务器最高id
    {
        get { return m_MaxServerId; }
        set { m_MaxServerId = value; }
    }
    public int LastServerId     //  账户上一次登陆服务器
    {
        get { return m_LastServerId; }
        set { m_LastServerId = value; }
    }
    public int CurServerId      //  当前选择服务器物理ID
    {
        get { return m_CurServerId; }
        set { m_CurServerId = value; }
    }
    public eServerKind CurServerKind        //  当前模式是客户端分组设定还是数据库
    {
        get { return m_CurServerKind; }
        set { m_CurServerKind = value; }
    }

    /// <summary>
    /// Creates the instance on first call; s_Instance is public, so other code can also replace or
    /// clear it.
    /// </summary>
    public static CServerInfo Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new CServerInfo();
        }

        return s_Instance;
    }

    /// <summary>
    /// Keyed by the node's own idServer; a repeated id replaces the earlier node.
    /// </summary>
    public void AddServerNode(SERVER_NODE server)
    {
         if (m_mapServer.ContainsKey(server.idServer))
         {
             m_mapServer[server.idServer] = server;
         }
         else
         {
             m_mapServer.Add(server.idServer, server);
         }
    }
    
    /// <summary>
    /// Keyed by the caller's key, which need not equal server.idServer; GetCurNode looks nodes up
    /// by CurServerId, so that key is the one a selection must use.
    /// </summary>
    public void AddIntroServerNode(int key, SERVER_NODE server)
    {
        if (m_mapIntroServer.ContainsKey(key))
        {
            m_mapIntroServer[key] = server;
        }
        else
        {
            m_mapIntroServer.Add(key, server);
        }
    }

    /// <summary>
    /// Uses the current node's strDNS only when its idServer is above 0; GetCurNode's fallbacks
    /// have id 0, so they yield the built-in default.
    /// </summary>
    public string GetServerDNS()
    {
        string str_dns = "http://203.0.113.10:8080/game/login.php?idserver=1";   //  默认服务器
        SERVER_NODE node = GetCurNode();

        if (node.idServer > 0)
        {
            str_dns = node.strDNS;
        }

        return str_dns;
    }

    public string GetServerIP()
    {
        return "203.0.113.10";
    }

    public int GetServerPort()
    {
        return 10002;
    }

    /// <summary>
    /// True if either map holds the id, so GetNode can still return the empty node for an id that
    /// exists only in the intro map.
    /// </summary>
    public bool IsServerExsit(int nServer)
    {
        if (m_mapServer.ContainsKey(nServer) || m_mapIntroServer.ContainsKey(nServer))
        {
            return true;
        }

        return false;
    }

    public SERVER_NODE GetNode(int nServer)
    {
        if (m_mapServer.ContainsKey(nServer))
        {
            return m_mapServer[nServer];
        }

        return new SERVER_NODE(0, string.Empty, string.Empty, eServerState.SEVER_STATE_OFFLINE, eServerSpecialFlag.SEVER_SPECIAL_NORMAL);
    }

    public SERVER_NODE GetIntroNode(int nServer)
    {
        if (m_mapIntroServer.ContainsKey(nServer))
        {
            return m_mapIntroServer[nServer];
        }

        return new SERVER_NODE(0, string.Empty, string.Empty, eServerState.SEVER_STATE_OFFLINE, eServerSpecialFlag.SEVER_SPECIAL_NORMAL);
    }

    /// <summary>
    /// CurServerId 0 means nothing is selected: the last-used server from the main map is returned,
    /// otherwise a default node with id 0. A nonzero id is looked up directly in the map chosen by
    /// CurServerKind, so it must be present there; any other kind gives the empty offline node.
    /// </summary>
    public SERVER_NODE GetCurNode()
    {
        if (m_CurServerId == 0)
        {
            if (m_mapServer.ContainsKey(m_LastServerId))
            {
                return m_mapServer[m_LastServerId];
            }

            // 如果没有找到，直接返回默认服
            return new SERVER_NODE(0, "203.0.113.10", "203.0.113.10", eServerState.SEVER_STATE_NORMAL, eServerSpecialFlag.SEVER_SPECIAL_NORMAL);
        }
        else if (m_CurServerKind == eServerKind.SERVER_KIND_DB)
        {
            return m_mapServer[m_CurServerId];
        }
        else if (m_CurServerKind == eServerKind.SERVER_KIND_INTRO)
        {
            return m_mapIntroServer[m_CurServerId];
        }

        return new SERVER_NODE(0, string.Empty, string.Empty, eServerState.SEVER_STATE_OFFLINE, eServerSpecialFlag.SEVER_SPECIAL_NORMAL);
    }
}
