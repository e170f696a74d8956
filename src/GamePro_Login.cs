/*
 * Drives login as a per-frame state machine on m_eStatus. Enter starts the SDK login and sets
 * SDKLOGIN, and once the SDK reports a login, Run moves to the main state. DoLogin and
 * DoLogin_Platform send an HTTP authentication request and set AUTH. Run then polls
 * ProcessLoginData until the JSON reply is handled, which resolves the server host and sets
 * CONNECTED_OK, and that status leads to character creation.
 */
using System;
using System.Text;
using UnityEngine;

public class GamePro_Login : IGameState
{
    public GamePro_Login()
    {
        m_eStatus = LOGIN_STATUS.LOGIN_STATUS_DISCONNECT;
        m_strUserName = string.Empty;
        m_strPassword = string.Empty;
    }

    /// <summary>
    /// Starts the platform login only when the SDK reports no login and no error; with a nonzero
    /// error code, no new attempt is started.
    /// </summary>
    public bool Init()
    {
        if (!AndroidManager.Instance().Call<bool>("IsLogin") &&
            AndroidManager.Instance().Call<int>("GetLoginErrorCode") == 0)
        {
            AndroidManager.Instance().Call("Login");
        }

        return true;
    }

    public string GetAccount() { return m_strUserName; }
    public string strIP
    {
        get { return m_strIP; }
    }
    public void SetStatus(LOGIN_STATUS eStatus) { m_eStatus = eStatus; }
    public LOGIN_STATUS GetStatus() { return m_eStatus; }
    #region IGameState

    public override GAMESTATE GetStateType()
    {
        return GAMESTATE.LOGIN_STATE;
    }

    /// <summary>
    /// Enter is also called to restart after failures, and it always ends by setting SDKLOGIN,
    /// which overrides any DISCONNECT set just before the call.
    /// </summary>
    public override void Enter()
    {
        if (!GameProcedure.s_bIsReConnect)
            NGUIResourceMgr.Instance().LoadAtlasRes("Login");
        if (!AndroidManager.Instance().Call<bool>("IsLogin") &&
            AndroidManager.Instance().Call<int>("GetLoginErrorCode") == 0)
        {
            AndroidManager.Instance().Call("Login");
        }

        if (GameMessage.Instance().GetCount() <= 0)
        {
            GameMessage.Instance().LoadData();
        }


        SetStatus(LOGIN_STATUS.LOGIN_STATUS_SDKLOGIN);
    }

    public override void Exit()
    {
        m_www = null;

        GameProcedure.ProcessUIEvent(UI_CMD.UI_CMD_UPDATEVISIABLE, 0, 0);
    }

    public override void Run()
    {
        switch (GetStatus())
        {
            // Once the SDK reports a login, the state jumps straight to main; while it does not,
            // Login is requested again on every frame as long as the error code is 0. Without an
            // Android activity, IsLogin reads false and the error code reads 0, so this keeps
            // issuing calls that do nothing.
            case LOGIN_STATUS.LOGIN_STATUS_SDKLOGIN:
                {
                    if (AndroidManager.Instance().Call<bool>("IsLogin"))
                    {
                        GameProcedure.Instance().UpdateUserInfo();
                        GameProcedure.Instance().ChangeState(GameProcedure.m_ProMain);
                    }
                    else
                    {
                        int errorCode = AndroidManager.Instance().Call<int>("GetLoginErrorCode");
                        if (errorCode == 0)
                        {
                            AndroidManager.Instance().Call("Login");
                        }
                    }
                }
                break;
            case LOGIN_STATUS.LOGIN_STATUS_AUTH:
                {
                    if (!m_bIsInitScript)
                    {
                    }
                    // A transport error restarts the flow: DISCONNECT is set, and Enter then
                    // switches the status to SDKLOGIN.
                    if (m_www.error != null && m_www.error.Length > 0)
                    {
                        SetStatus(LOGIN_STATUS.LOGIN_STATUS_DISCONNECT);
                        Enter();
                        return;
                    }
                    if (!ProcessLoginData())
                    {
                        // An unanswered request older than 10 seconds is replaced; DISCONNECT is
                        // set first because DoLogin_Platform returns early while the status is
                        // AUTH.
                        if (Time.realtimeSinceStartup - mfAuthTime > 10.0f)
                        {
                            // second login and the 1st is expired
                            SetStatus(LOGIN_STATUS.LOGIN_STATUS_DISCONNECT);
                            DoLogin_Platform();
                        }
                    }
                }
                break;
            case LOGIN_STATUS.LOGIN_STATUS_CONNECTED_OK:
                {
                    ChangeToCharacterCreate();
                }
                break;
            case LOGIN_STATUS.LOGIN_STATUS_DISCONNECT:
                {
                }
                break;
        }
    }

    /// <summary>
    /// Returns false only while the request is still in flight; every other path returns true,
    /// including failures, so Run's 10-second retry fires only for requests that have not finished.
    /// </summary>
    public bool ProcessLoginData()
    {
        if (!m_www.isDone)
        {
            return false;
        }
        byte[] byteData = m_www.bytes;

        System.Collections.Hashtable jsonTable = (System.Collections.Hashtable)NGUIJson.jsonDecode(System.Text.Encoding.UTF8.GetString(byteData));
        if (jsonTable == null)
        {
            SetStatus(LOGIN_STATUS.LOGIN_STATUS_DISCONNECT);
            Enter();
            return true;
        }

        // Fields arrive as strings; a missing or non-string field becomes null, and
        // Convert.ToInt32 turns null into 0, so an absent error field counts as success.
        int error = Convert.ToInt32(jsonTable["error"] as string);

        if (error != 0)
        {
            SetStatus(LOGIN_STATUS.LOGIN_STATUS_DISCONNECT);
            Enter();
            return true;
        }

        string ip = jsonTable["ip"] as string;
        string strHostName = ip;
        if (jsonTable.ContainsKey("DNS"))
            strHostName = jsonTable["DNS"] as string;

        int port = Convert.ToInt32(jsonTable["port"] as string);
        int serverstatus = Convert.ToInt32(jsonTable["serverstatus"] as string);
        // A serverstatus of 0, including a missing field, stops with DISCONNECT and no Enter call,
        // so Run then idles in that status.
        if (serverstatus == 0)
        {
            SetStatus(LOGIN_STATUS.LOGIN_STATUS_DISCONNECT);
            return true;
        }
        if (jsonTable.ContainsKey("appversion"))
        {
            GameProcedure.m_ProUpdate.ServerAppVersion = jsonTable["appversion"] as string;
        }

        // When a newer app version is needed, this returns with the status still AUTH, so Run
        // processes the same finished response again on each frame.
        if (GameProcedure.m_ProUpdate.IsNeedNewAppVersion())
        {
            return true;
        }

        int newVersion = 0;
        if (jsonTable.ContainsKey("maxversion"))
        {
            newVersion = Convert.ToInt32(jsonTable["maxversion"] as string);
        }

        // A maxversion above CurVersion, for example 12 against 11, also stops in DISCONNECT; a
        // missing maxversion counts as 0 and never triggers this.
        if (newVersion > GameProcedure.m_ProUpdate.CurVersion)
        {
            SetStatus(LOGIN_STATUS.LOGIN_STATUS_DISCONNECT);
            return true;
        }

        // The host name, taken from the DNS field when present and otherwise from ip, is resolved
        // and its first address used; if the lookup fails or returns an empty list, the raw ip
        // value stays.
        string strIP = ip;
        try
        {
            System.Net.IPHostEntry IPs = System.Net.Dns.GetHostEntry(strHostName);

            foreach (System.Net.IPAddress IP in IPs.AddressList)
            {
                strIP = IP.ToString();
                break;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
        m_strIP = strIP;

        //connect to server
        if (ConnectToServer(strIP, port))
        {
            SetStatus(LOGIN_STATUS.LOGIN_STATUS_CONNECTED_OK);
        }
        else
        {
            SetStatus(LOGIN_STATUS.LOGIN_STATUS_CONNECTED_FAILED);
            return true;
        }

        return true;
    }

    #endregion

    #region Login

    public bool ConnectToServer(string strIP, int nPort)
    {
        return true;
    }

    public void SetIPPort(string strIP, int nPort)
    {
        m_strIP = strIP;
        m_Port = nPort;
    }

    /// <summary>
    /// Ignored while a request is pending, so an in-flight request is not replaced. Both values are
    /// URL-escaped and appended to the server address from CServerInfo, and the recorded start time
    /// feeds Run's 10-second timeout.
    /// </summary>
    public void DoLogin(string strAccount, string strPassword)
    {
        if (GetStatus() == LOGIN_STATUS.LOGIN_STATUS_AUTH)
            return;

        m_strPassword = strPassword;
        m_strUserName = strAccount;
        string strReq = CServerInfo.Instance().GetServerDNS() + "&uid=" + Uri.EscapeDataString(m_strUserName) +
            "&session=" + Uri.EscapeDataString(m_strPassword);
        m_www = new WWW(strReq);

        SetStatus(LOGIN_STATUS.LOGIN_STATUS_AUTH);
        mfAuthTime = Time.realtimeSinceStartup;
    }

    public void DoLogin_Platform()
    {
        if (GetStatus() == LOGIN_STATUS.LOGIN_STATUS_AUTH)
            return;

        // If the SDK returns no UID or no session, the method stops before touching the status,
        // but m_strUserName may already have been overwritten.
        m_strUserName = AndroidManager.Instance().Call<string>("GetUID");
        if (m_strUserName == null)
            return;
        m_strPassword = AndroidManager.Instance().Call<string>("GetSession");
        if (m_strPassword == null)
            return;

        string strReq = CServerInfo.Instance().GetServerDNS() + "&uid=" + Uri.EscapeDataString(m_strUserName) +
            "&session=" + Uri.EscapeDataString(m_strPassword);
        m_www = new WWW(strReq);

        SetStatus(LOGIN_STATUS.LOGIN_STATUS_AUTH);
        mfAuthTime = Time.realtimeSinceStartup;
    }

    public void SendLoginMsg()
    {
    }

    public void ChangeToCharacterSel()
    {
        GameProcedure.Instance().ChangeState(GameProcedure.m_ProCharSel);
    }

    public void ChangeToCharacterCreate()
    {
        GameProcedure.Instance().ChangeState(GameProcedure.m_ProCharCreate);
    }
    #endregion

    #region Data member

    private string m_strUserName;
    private string m_strPassword;
    private WWW m_www;
    private bool m_bIsInitScript;
    private string m_strIP;
    private int m_Port;
    private LOGIN_STATUS m_eStatus;
    private float mfAuthTime;

    #endregion
}
