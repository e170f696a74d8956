/*
 * Drives the start-button screen and an on-demand texture atlas. Start enables login, finds the
 * version label inside UIUpdate's hierarchy, fills the labels and hides the screen. OnClick first
 * asks the Android bridge whether the network is available. During the update state, it
 * re-requests the remote config when maintenance, a required new app version or an empty server
 * list holds. Otherwise, it hides the screen and sets the login flag for the current game state.
 */
using UnityEngine;
public class  UIStarter : MonoBehaviour
{

    public static UIStarter s_Instance = null;
    private UIAtlas m_atlasUpdate = null;
    public UILabel m_IDLabel;
    public UILabel m_VerLabel;

    

    void Start()
    {
        GameProcedure.m_ProMain.mbIsCouldLogin = true;

        // Looks the label up by child names under UIUpdate, so renaming those objects makes this
        // line throw.
        m_VerLabel = UIUpdate.Instance().transform.FindChild("Button_g_update").FindChild("Label_version_update").GetComponent<UILabel>();
        
        UpdateInfo();

        // The screen starts hidden until other code activates it.
        gameObject.SetActive(false);
    }

    public static UIStarter Instance() { return s_Instance; }

    void Awake()
    {
        s_Instance = this;
    }

    /// <summary>
    /// The name is ignored, and the result is whatever ActiveUpdateAtlas loaded, or null before
    /// that.
    /// </summary>
    public UIAtlas GetAtlas(string name)
    {
        return m_atlasUpdate;
    }

    /// <summary>
    /// Instantiates the atlas prefab only once and reloads its texture whenever ClearAtlas has
    /// emptied it.
    /// </summary>
    public void ActiveUpdateAtlas()
    {
        if (m_atlasUpdate == null)
        {
            GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("UI/atlas/Update/update") as GameObject);

            if(go != null)
            m_atlasUpdate = go.GetComponent<UIAtlas>();
        }
        if (m_atlasUpdate.spriteMaterial.mainTexture == null)
        {
            m_atlasUpdate.spriteMaterial.mainTexture = Resources.Load("UI/atlas/Update/updatet") as Texture;
            
        }

    }

    public void ClearAtlas()
    {
        m_atlasUpdate.spriteMaterial.mainTexture = null;
    }

    public void UpdateInfo()
    {
        if (m_VerLabel)
        {
            m_VerLabel.text = GamePro_Update.APP_VERSION;
        }

        if (m_IDLabel)
        {
            m_IDLabel.text = "ID:" + GameProcedure.Instance().Account;
        }
        
    }

    public void OnClick()
    {
        if (!AndroidManager.Instance().CallStatic<bool>("isNetworkAvailable"))
        {
			
            AndroidManager.Instance().CallStatic("tipNetworkUnavailable");
            return;
        }

        // Once the config request is pending, the status check lets later clicks pass through
        // instead of sending it again.
        if (GameProcedure.Instance().GetCurState() == GAMESTATE.UPDATE_STATE &&
            GameProcedure.m_ProUpdate.GetStatus() != UPDATE_STATUS.UPDATE_CHECK_JALVEDOR_CONFIG)
        {
            if (GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.isMaintain ||
                GameProcedure.m_ProUpdate.IsNeedJALVEDORNewAppVersion() ||
                GameProcedure.m_ProUpdate.mJALVEDORServerInfoList.Count == 0)
            {
				GameProcedure.m_ProUpdate.RequestJALVEDORConfig();
				// Recording the status marks a request as in flight, and the click ends without
				// leaving the screen.
				GameProcedure.m_ProUpdate.SetStatus(UPDATE_STATUS.UPDATE_CHECK_JALVEDOR_CONFIG);
                return;
            }
        }

        gameObject.SetActive(false);

        // The main state sets the IsCouldLogin property, while other states set the mbIsCouldLogin
        // field directly.
        if (GameProcedure.Instance().GetCurState() == GAMESTATE.MAIN_STATE)
        {
            GameProcedure.m_ProMain.IsCouldLogin = true;
        }
        else
        {
            GameProcedure.m_ProMain.mbIsCouldLogin = true;
        }

        if (GameProcedure.Instance().GetCurState() == GAMESTATE.UPDATE_STATE)
        {
                GameProcedure.m_ProUpdate.SetStatus(UPDATE_STATUS.UPDATE_CLICK_START);
        }
       
        
    }

    public void OnLiveSupport()
    {
        string strURL = AndroidManager.Instance().Call<string>("GetLivechatURL");
        // A fixed address is used when the Android side returns none.
        if (string.IsNullOrEmpty(strURL))
            strURL = "http://livechat.example/mobile/livesupport.php?gid=GAME_ID_PLACEHOLDER&uid=&username=&game_info=";
        if (!string.IsNullOrEmpty(strURL))
        {
            GameProcedure.OpenURLOutSide(strURL);
        }
    }
}
