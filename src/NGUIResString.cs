/*
 * Name strings for UI objects and atlases used by chat entries, character boards, the message box
 * and other panels, kept as public static fields so every caller looks them up by one shared
 * value.
 */
using UnityEngine;

/// <summary>
/// NGUI所需字符串
/// </summary>
internal static class NGUIResString
{
    public static string CHATUIITEM = "ChatUI_Item"; //聊天的每条条目
    public static string CHATUIITEM_LABEL = "ChatUI_Item_Label"; //聊天的每条条目的文字控件
    public static string CHATUIITEM_SPRITE = "ChatUI_Item_Sprite"; //聊天的每条条目的图片控件

    public static string MAINCHATUI_ITEM = "MainChatUI_Item"; //主界面左下角聊天条目
    public static string HYPERLINKSBTN = "HyperlinksBtn"; //超链接控件

    #region 角色Board

    public static string WINDOW_BOARD = "window_board"; //拥有血条MP条的板
    public static string SLAVE_TALK = "slave_talk"; //说话板

    /// <summary>
    /// The enemy and main-role board names differ from WINDOW_BOARD only by their suffix.
    /// </summary>
    public static string WINDOW_BOARD_ENEMY = "window_board_Enemy"; //Ally or Enemy
    public static string WINDOW_BOARD_MAINROLE = "window_board_MainRole"; //Ally or Enemy

    #endregion

    #region MessageBox

    public static string MESSAGEBOX = "Window_MessageBox"; //通用MessageBox

    #endregion

    #region GoldTreeUI

    public static string UIGOLDTREE = "window_goldtree";//摇钱树界面

    #endregion

    #region BuildingShow

    public static string UIBUILDINGSHOW = "window_buildingshow";

    #endregion



    #region server_list_Item

    public static string UISERVER_LISTITEM = "server_list_Item";

    #endregion server_list_Item

    public static string THINGS = "Things";

    /// <summary>
    /// Names an atlas, unlike the control and window names above.
    /// </summary>
    public static string ATLAS_SKILL = "skill";

}
