/*
 * A shared confirmation dialog. Open shows the window named by strWnd, writes the message text and
 * picks which of five buttons are visible. The buttons then close the dialog through OnOK or
 * OnCancel. One lazily created instance holds the looked-up controls and the current confirm type.
 * Init must fill the control fields before Open is used, because OnOpen writes to them directly.
 */
using UnityEngine;

/// <summary>
/// 一般确认提示框，多个类型共用，特殊的不用，用CUIConfirm
/// </summary>
class CUIConfirmEx : UIBase
{
     /// <summary>
     /// Created on the first Instance() call. The static Open and the string-registered button
     /// handlers both reach the same object through it.
     /// </summary>
     static CUIConfirmEx        s_Instance = null;

    private UILabel m_Label;
    private GameObject m_Cancel;
    private GameObject m_OK;
    private GameObject m_centerOK;
    private GameObject m_Yes;
    private GameObject m_No;


    private ConfirmType m_eType = ConfirmType.CONFIRMTYPE_NONE;

    public static readonly string strWnd = "window_messageconfirm";

    public static CUIConfirmEx Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new CUIConfirmEx();
        }

        return s_Instance;
    }
    public override void Init()
    {
        base.Init();
        m_Label = MyGui.GetLabel("Label_MessageConfirm");
        m_Cancel = MyGui.GetCtrl("Button_MessageConfirm_no");
        m_OK = MyGui.GetCtrl("Button_MessageConfirm_yes1");
        m_centerOK = MyGui.GetCtrl("Button_MessageConfirm_yes2");
        m_Yes = MyGui.GetCtrl("Button_MessageConfirm_yes3");
        m_No = MyGui.GetCtrl("Button_MessageConfirm_no1");

        // Handlers are bound by a "Class:Method()" string. All three confirm-style buttons lead to
        // OnOK and both negative buttons lead to OnCancel, so the button layouts differ only in
        // which buttons are shown.
        MyGui.RegCSharp(m_Yes, "CUIConfirmEx:OnOK()");
        MyGui.RegCSharp(m_No, "CUIConfirmEx:OnCancel()");
        MyGui.RegCSharp(m_Cancel, "CUIConfirmEx:OnCancel()");
        MyGui.RegCSharp(m_OK, "CUIConfirmEx:OnOK()");
        MyGui.RegCSharp(m_centerOK, "CUIConfirmEx:OnOK()");
    }

    public static void Open(ConfirmType eType, ConfirmBtnType eBtnType, string labelInfo, int nValue, int nValueEx)
    {
        UI.UIManager.OpenWnd(strWnd);
        Instance().OnOpen(eType, eBtnType, labelInfo, nValue, nValueEx);
        Instance().Refresh();
    }

    void OnOpen(ConfirmType eType, ConfirmBtnType eBtnType, string labelInfo, int nValue, int nValueEx)
    {
        m_Label.text = labelInfo;
        m_eType = eType;
        // Each case sets all five buttons: BUTTON_OK leaves only the centred OK, BUTTON_OKCANCEL
        // the OK/Cancel pair, BUTTON_YESNO the Yes/No pair, and BUTTON_NO none. Any other value
        // leaves visibility as the previous open set it.
        switch(eBtnType)
        {
            case ConfirmBtnType.BUTTON_NO:
                m_Cancel.SetActive(false);
                m_OK.SetActive(false);
                m_centerOK.SetActive(false);
                m_Yes.SetActive(false);
                m_No.SetActive(false);
                break;
            case ConfirmBtnType.BUTTON_OK:
                m_Cancel.SetActive(false);
                m_OK.SetActive(false);
                m_centerOK.SetActive(true);
                m_Yes.SetActive(false);
                m_No.SetActive(false);
                break;
            case ConfirmBtnType.BUTTON_OKCANCEL:
                m_Cancel.SetActive(true);
                m_OK.SetActive(true);
                m_centerOK.SetActive(false);
                m_Yes.SetActive(false);
                m_No.SetActive(false);
                break;
            case ConfirmBtnType.BUTTON_YESNO:
                m_Cancel.SetActive(false);
                m_OK.SetActive(false);
                m_centerOK.SetActive(false);
                m_Yes.SetActive(true);
                m_No.SetActive(true);
                break;
        }
    }

    public void OnOK()
    {
        switch (m_eType)
        {
            case ConfirmType.CONFIRMTYPE_SOUL_CHANGE:
                break;

            case ConfirmType.CONFIRMTYPE_SOUL_LVLOW:
                break;

            default:
                break;
        }
        // Resetting to CONFIRMTYPE_NONE before hiding keeps a stale type from carrying into the
        // next dialog. OnCancel does the same.
        m_eType = ConfirmType.CONFIRMTYPE_NONE;
        Show(false);
    }

    public void OnCancel()
    {
        m_eType = ConfirmType.CONFIRMTYPE_NONE;
        Show(false);
    }
}
