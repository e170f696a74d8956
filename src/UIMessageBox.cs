/*
 * Shows a message in either a small or a big window, and both windows receive the same title and
 * text. ShowBox picks the layout and buttons from uType and then makes the box visible. Start
 * hides the box at launch, and the first instance to wake stays the static instance. The confirm
 * and skip-update handlers hide the box before acting through CMessageBox or the update procedure.
 */
using UnityEngine;

public class UIMessageBox : MonoBehaviour
{
    public GameObject m_label_Title;
    public GameObject m_label_info;
    public GameObject m_ObjBtn;
    //大窗口
    public GameObject m_label_Title_Big;
    public GameObject m_label_info_Big;
    public GameObject m_smallObj;
    public GameObject m_bigObj;
    public GameObject m_bigObjBtn_1;
    public GameObject m_bigObjBtn_2;
    public GameObject m_bigObjBtn_3;

    bool m_bInit;
    static UIMessageBox s_Instance = null;

    public void Init()
    {
        // Runs once per instance: the first call points every UISprite under the box, inactive
        // ones included, at the "main" atlas.
        if (!m_bInit)
        {
            UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>(true);
            foreach (UISprite sprite in sprites)
            {
                sprite.atlas = NGUIResourceMgr.GetAtlas("main");
            }
            m_bInit = true;
        }
    }
    // Use this for initialization
    void Start()
    {
        SetVisiable(false);
    }

    void Awake()
    {
        // A later instance does not replace the first one.
        if (s_Instance == null)
        {
            s_Instance = this;
        }
    }
    public static UIMessageBox Instance()
    {
        return s_Instance;
    }

    public void SetVisiable(bool bVisiable)
    {
        if (bVisiable)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public bool IsVisiable()
    {
        return gameObject.activeSelf;
    }

    public void OnBtnConfirmClick()
    {
        SetVisiable(false);
        CMessageBox.Instance().OnOK();
    }

    public void OnForum()
    {
        GameProcedure.OpenForumURL();
    }

    public void OnSkipUpdate()
    {
        SetVisiable(false);
        // Hides the box, marks the update as skipped, then puts the update procedure back into its
        // start state.
        GameProcedure.m_ProUpdate.mbSkipUpdate = true;

        GameProcedure.m_ProUpdate.SetStartState();
    }

    public void ShowBox(string strTitle, string strContent, int uType, MESSAGEBOX_TYPE eType)
    {
        //小窗口
        NGUITools.SetWindowText(m_label_Title, strTitle);
        NGUITools.SetWindowText(m_label_info, strContent);
        //大窗口
        NGUITools.SetWindowText(m_label_Title_Big, strTitle);
        NGUITools.SetWindowText(m_label_info_Big, strContent);

        //有按钮
        if (uType > 0)
        {
            m_ObjBtn.SetActive(true);
            //游戏开始了
            if (GameProcedure.Instance().IsInGameState())
            {

                Init();
            }
        }
        else
        {
            m_ObjBtn.SetActive(false);
        }

        // Two types pick the big window. Server maintenance shows only the second big button.
        // Server update hides the second button and shows the third when a forced new version is
        // needed, otherwise the first. Any other value, 0 included, uses the small window.
        if (uType == CMessageBox.SERVER_MAINTAIN)
        {
            m_smallObj.SetActive(false);
            m_bigObj.SetActive(true);

            m_bigObjBtn_1.SetActive(false);
            m_bigObjBtn_2.SetActive(true);
            m_bigObjBtn_3.SetActive(false);

        }
        //大窗口
        else if (uType == CMessageBox.SERVER_UPDATE)
        {
            m_smallObj.SetActive(false);
            m_bigObj.SetActive(true);

            m_bigObjBtn_2.SetActive(false);
            if (GameProcedure.m_ProUpdate.IsNeedForceJALVEDORNewAppVersion())
            {
                m_bigObjBtn_1.SetActive(false);
                m_bigObjBtn_3.SetActive(true);
            }
            else
            {
                m_bigObjBtn_1.SetActive(true);
                m_bigObjBtn_3.SetActive(false);
            }
        }
        else
        {
            m_smallObj.SetActive(true);
            m_bigObj.SetActive(false);
        }
        SetVisiable(true);
    }
}
