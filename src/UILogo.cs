/*
 * Drives the login screen. Init looks up its controls by name through MyGui, fills account,
 * password and IP from the saved game config, shows the server panel instead of the test panel,
 * and labels the current server node. A confirm click rejects an empty account or password, then
 * StartLogin reads the server address, stops if a new app version is needed, and hands control to
 * the login procedure state.
 */
using UnityEngine;


#region -> UILogo
public class UILogo : MonoBehaviour
{
    //////////////////////////////////////////////////////////////////////////
    #region Var & Property
    public static UILogo s_Instance;
    public GameObject m_Btn_Confirm;
    public GameObject m_TestCtrl;       // 测试版登陆界面，为了区分iShare界面
    public GameObject m_ServerCtrl;     // 同上

    public UILabel m_Input_Accounts;    // 账号输入
    public UILabel m_Input_Password;    // 密码输入
    public UILabel m_Input_IP;          // IP输入

    public UILabel m_Label_Warning;     // 警告标记
    public UILabel m_Label_Server;      // iShare服务器选择

    public GameObject m_ObjInputIP;     // 测试版，IP输入框，用来绑定事件
    #endregion


    //////////////////////////////////////////////////////////////////////////
    #region MonoBehaviours
    void Start()
    {
    }
    #endregion


    //////////////////////////////////////////////////////////////////////////
    #region Normal Methods
    public static UILogo Instance()
    {
        return s_Instance;
    }

    public void Init()
    {
        // Every field below is assigned from a lookup by name and then dereferenced directly, so
        // Init has to run once the screen's controls exist.
        m_Btn_Confirm = MyGui.GetCtrl(GUIStringDefine.GUI_LOGO_BTN);

        m_Input_Accounts = MyGui.GetLabel(GUIStringDefine.GUI_LOGO_ACC);
        m_Input_Password = MyGui.GetLabel(GUIStringDefine.GUI_LOGO_PSW);
        m_Input_IP = MyGui.GetLabel(GUIStringDefine.GUI_LOGO_IP);

        m_Label_Warning = MyGui.GetLabel(GUIStringDefine.GUI_LOGO_WARNING);
        m_Label_Server = MyGui.GetLabel(GUIStringDefine.GUI_LOGO_SEVER);

        m_TestCtrl = MyGui.GetCtrl(GUIStringDefine.GUI_LOGO_TEST_CTRL);
        m_ServerCtrl = MyGui.GetCtrl(GUIStringDefine.GUI_LOGO_LOGIN_CTRL);

        m_ObjInputIP = MyGui.GetCtrl("Input_IP_logo");

        m_Input_Accounts.text = CGameConfig.Instance().GetAccounts();
        m_Input_Password.text = CGameConfig.Instance().GetPsd();
        m_Input_IP.text = CGameConfig.Instance().GetIP();

        m_TestCtrl.SetActive(false);
        m_ServerCtrl.SetActive(true);

        m_Label_Server.text = CServerInfo.Instance().GetCurNode().strName;
    }

    void Awake()
    {
        s_Instance = this;
    }

    public void SetVisiable(bool bVisiable)
    {
        if (bVisiable)
        {
            // When shown, the object is activated first and then its GUI state is refreshed
            // through MyGui.
            base.gameObject.SetActive(true);

            MyGui.Refresh(base.gameObject);
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 登录
    /// </summary>
    public void OnBtnConfirmClick(GameObject ObjBtn)
    {
        // Clears any earlier warning so a retry that succeeds leaves no stale message; an empty
        // account or password stops here without contacting the server.
        m_Label_Warning.text = string.Empty;
        if (string.IsNullOrEmpty(m_Input_Accounts.text) || string.IsNullOrEmpty(m_Input_Password.text))
        {
            m_Label_Warning.text = "Please Enter Account Or Password";
            return;
        }

        StartLogin();
    }

    /// <summary>
    /// 正式开始login
    /// </summary>
    public void StartLogin()
    {
        // The address comes from the selected server node in CServerInfo, not from the IP label
        // filled in Init.
        string ip = CServerInfo.Instance().GetServerIP();
        int nPort = CServerInfo.Instance().GetServerPort();

        //检查本地资源
        if (GameProcedure.m_ProUpdate.IsNeedNewAppVersion())
        {
            return;
        }

        if (GameProcedure.m_ProUpdate.IsNeedNewAppVersion())
        {
            return;
        }

        // The address must be set before DoLogin, which uses it; the login state handles the reply.
        GameProcedure.Instance().ChangeState(GameProcedure.m_ProLogin);
        GameProcedure.m_ProLogin.SetIPPort(ip, nPort);
        GameProcedure.m_ProLogin.DoLogin(m_Input_Accounts.text, m_Input_Password.text);
    }
    #endregion

}
#endregion
