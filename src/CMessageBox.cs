/*
 * Shows the shared message box and acts on its OK button. ShowBox records the box type in mType
 * before passing the text to UIMessageBox. OnOK later branches on that recorded type to reconnect,
 * return to login, open an update link, download, quit or just close the box.
 */
using UnityEngine;

public class CMessageBox
{
    public static CMessageBox s_Instance = null;

    public static CMessageBox Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new CMessageBox();
        }
        return s_Instance;
    }

    public const int NET_BREAK = 1;
    public const int LINK_FAILED = 2;
    public const int LONGTIME_BREAK = 3;
    public const int BOX_NEWVERSION = 4;
    public const int ACCOUNT_AUTH_ERROR = 5;
    public const int PACK_NEWVERSION = 6;
    public const int BOX_NEWVERSION_ABSURL = 7;
	public const int BOX_INSTALL_APK_TIP = 8;
    public const int NET_BUSY_TIP = 9;

    public const int SERVER_MAINTAIN = 10;
    public const int SERVER_UPDATE = 11;
    public const int SERVER_UPDATE_DOWNLOADING = 12;
    public const int SERVER_UPDATE_NET_ERROR = 13;
    /// <summary>
    /// Types with no branch here, such as ACCOUNT_AUTH_ERROR, BOX_INSTALL_APK_TIP and
    /// SERVER_UPDATE_DOWNLOADING, do nothing on OK, and only some branches close the box.
    /// </summary>
    public void OnOK()
    {
        if (mType == NET_BREAK)
        {
        	// Re-showing the box with type 0 sets mType to 0, so pressing OK on this follow-up box
        	// takes no branch.
        	Instance().ShowBox("Message...", "Connect Server...", 0, MESSAGEBOX_TYPE.MESSAGEBOX_TYPE_NONE);
        }
        else if (mType == LONGTIME_BREAK)
        {
            GameProcedure.s_bIsCouldReConnect = true;
            GameProcedure.Instance().ChangeState(GameProcedure.m_ProLogin);
        }
        else if(mType==BOX_NEWVERSION)
        {
            AndroidManager.Instance().CallStatic("LauchNavator", GameProcedure.m_ProUpdate.APPURL);
        }
        else if (mType == LINK_FAILED)
        {
            GameProcedure.Instance().ChangeState(GameProcedure.m_ProLogin);
        }
        else if (mType == PACK_NEWVERSION)
        {
            Application.Quit();
        }
        else if(mType==BOX_NEWVERSION_ABSURL)
        {
            GameProcedure.m_ProUpdate.DownLoadApk();
        }
        else if (mType == NET_BUSY_TIP)
        {
            CloseBox();
        }
        else if (mType == SERVER_MAINTAIN)
        {
            CloseBox();
            GameProcedure.m_ProUpdate.SetStartState();
        }
        else if (mType == SERVER_UPDATE)
        {
            GameProcedure.OpenURLOutSide(GameProcedure.m_ProUpdate.mJALVEDORUpdateInfo.url);
        }
        else if (mType == SERVER_UPDATE_NET_ERROR)
        {
            CloseBox();
        }
    }
    /// <summary>
    /// Holds the type of the most recently shown box and keeps that value after CloseBox.
    /// </summary>
    private int mType;

    public void CloseBox()
    {
        UIMessageBox.Instance().SetVisiable(false);
    }

    public void ShowBox(string strTitle, string strContent, int uType, MESSAGEBOX_TYPE eType)
    {
        // 如果已有check提示在显示，这里则不再显示这个ShowBox
        if (UIMessageBox.Instance().IsVisiable() && mType == LONGTIME_BREAK)
        {
            return;
        }
        // mType is checked before it is overwritten, so a visible LONGTIME_BREAK box blocks every
        // later box until it is hidden.
        mType = uType;

        UIMessageBox.Instance().ShowBox(strTitle, strContent, uType, eType);
    }
}
