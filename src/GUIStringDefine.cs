/*
 * Holds the name strings by which windows and their child controls are looked up. Each GUI_X field
 * names a window and GUI_X_Y fields name controls inside it, grouped by screen: chat, quest
 * tracking, target and player status, NPC dialogue, quest rewards, login, role creation, message
 * box and server list. The strings must match the object names in the UI layout exactly. Because
 * the fields are public static but not readonly, reassigning one at runtime changes the name every
 * later lookup uses.
 */
using System;

public class GUIStringDefine
{

    public static string GUI_TIPS = "window_tips";	//弹出物品信息提示


    //////////各种聊天窗体////////////
    public static string GUI_WNDCHAT = "window_chat";	//左下角的继续悬浮窗口2
    public static string GUI_WNDCHAT_PANEL = "window_chat_Panel";	//单条聊天容器显示
    public static string GUI_WNDCHAT_GUILDPANEL = "window_guildchat_Panel";	//道会聊天
    public static string GUI_WNDMAINCHAT = "window_mainchat";	//主界面左下角聊天界面
    public static string GUI_WNDMAINCHAT_PANEL = "window_mainChatPanel";	//主界面聊天条目容器
    //////////各种聊天窗体/////////////////////////////

    public static String GUI_QuestTrace = "window_QuestTrace";	//任务右侧跟踪窗口
    /// <summary>
    /// These three name controls inside the window named by GUI_QuestTrace and follow the same
    /// prefix-plus-window-suffix pattern as the other groups.
    /// </summary>
    public static String GUI_QuestTrace_Label = "btn_MainQuestLabel";	//任务右侧跟踪窗口文本
    public static String GUI_QuestTrace_Background = "btn_MainQuestBackground";	//任务右侧跟踪窗口背景
    public static String GUI_QuestTrace_Label_Quest = "btn_MainQuestLabel_Quest";	//任务右侧跟踪窗口背控件


    public static String GUI_Targetui = "window_Targetui";	//打开目标人物头像窗口
    /// <summary>
    /// Target and player status use parallel names that differ only by the _Targetui or _statusui
    /// suffix, so a control added to one screen needs its own string for the other.
    /// </summary>
    public static String GUI_Targetui_LabelName = "Label_Name_Targetui";	//目标人物名字
    public static String GUI_Targetui_HeadImg = "Sprite_head_Targetui";	//目标人物头像
    public static String GUI_Targetui_SliderHP = "Slider_HP_Targetui";	//目标人物血量
    public static String GUI_Targetui_SliderMP = "Slider_MP_Targetui";	//目标人物magic

    public static String GUI_Statusui = "window_statusui";	//打开主角头像窗口
    public static String GUI_Statusui_LabelName = "Label_Name_statusui";	//主角名字
    public static String GUI_Statusui_HeadImg = "Sprite_head_statusui";	//主角头像
    public static String GUI_Statusui_LabelLV = "Label_LV_statusui";	//主角等级
    public static String GUI_Statusui_LabelGold = "Sprite_gold_statusui";	//主角的金币数
    public static String GUI_Statusui_LabelSilver = "Label_SilverVal_statusui";	//主角的银币数

    public static String GUI_EventTalk = "window_eventTalk_left";	//左侧对话框
    public static String GUI_EventTalk_Label = "label_eventTalk";	//左侧对话框文本
    public static String GUI_EventTalk_Img = "Sprite_eventTalk"; //左侧对话框图片

    public static string GUI_Dialog = "window_npcTalk";	//NPC对话界面
    /// <summary>
    /// Five option buttons, numbered 1 to 5 in both the field names and the strings.
    /// </summary>
    public static string GUI_Dialog_LinkBtn1 = "Button_Link1_npcTalk";	//选项1按钮
    public static string GUI_Dialog_LinkBtn2 = "Button_Link2_npcTalk";	//选项2按钮
    public static string GUI_Dialog_LinkBtn3 = "Button_Link3_npcTalk";	//选项3按钮
    public static string GUI_Dialog_LinkBtn4 = "Button_Link4_npcTalk";	//选项4按钮
    public static string GUI_Dialog_LinkBtn5 = "Button_Link5_npcTalk";	//选项5按钮
    public static string GUI_Dialog_TalkLabel = "label_npcTalk";	//对话文本
    public static string GUI_Dialog_Title = "label_title_npcTalk";	//标题栏

    public static String GUI_Quest = "Window_Quest";	//接取任务奖励窗口
    /// <summary>
    /// The field names count from 1 but the strings count from 0, so GUI_Quest_ItemBtn1 names
    /// "Item0_Quest" and GUI_Quest_ItemBtn4 names "Item3_Quest".
    /// </summary>
    public static String GUI_Quest_ItemBtn1 = "Item0_Quest";	//任务奖励
    public static String GUI_Quest_ItemBtn2 = "Item1_Quest";	//任务奖励
    public static String GUI_Quest_ItemBtn3 = "Item2_Quest";	//任务奖励
    public static String GUI_Quest_ItemBtn4 = "Item3_Quest";	//任务奖励
    public static String GUI_Quest_AcceptBtn = "Button_Accepted_Quest";	//接受按钮
    public static String GUI_Quest_CanAcceptBtn = "Button_CanAccepted_Quest";	//交取按钮


    public static String GUI_SYSBAR = "window_sysbar";	//加文字滚动条

    public static String GUI_LOGO = "Window_Logo";	//logo
    public static String GUI_LOGO_BTN = "Button_Confirm_logo";	//logo登陆按钮
    public static String GUI_LOGO_ACC = "Label_Input_Accounts";	//logo账号说明
    public static String GUI_LOGO_IP = "Label_Input_IP";	//logoIP说明
    public static String GUI_LOGO_PSW = "Label_Input_Password";	///logo密码说明
    //文本提示字体替换为控件
    public static String GUI_LOGO_WARNING = "Label_Warning_Logo";	//logo警告提示
    /// <summary>
    /// Two alternative control groups in the logo window: "groups2" is the test group and "groups1"
    /// the login group, so the numbers in the strings do not follow their order here.
    /// </summary>
    public static String GUI_LOGO_TEST_CTRL = "groups2_Logo";	//logo测试版控件
    public static String GUI_LOGO_LOGIN_CTRL = "groups1_Login";	//logo登录版控件
    public static String GUI_LOGO_SEVER = "lab_btn1_group1_Login";	//登陆区服选择


    public static String GUI_RoleCreate = "Window_RoleCreate";	//创建角色
    public static String GUI_RoleCreate_Name = "RoleCreate_Label_Name";	//创建角色界面，建角色控件
    /// <summary>
    /// Each checkbox selects one of the two role choices on the creation screen.
    /// </summary>
    public static String GUI_RoleCreate_WarrailCheck = "RoleCreate_Checkbox_Warrail";	//创建角色界面，选择角色一
    public static String GUI_RoleCreate_MagicChek = "RoleCreate_Checkbox_Magic";	//创建角色界面，选择角色二

    /// <summary>
    /// The matching window name "Window_MessageBox" is kept in NGUIResString.MESSAGEBOX, not in
    /// this class.
    /// </summary>
    public static String GUI_MessageBox_TitleLabel = "Label_Title_MessageBox";	//通用弹出框，标题文字
    public static String GUI_MessageBox_InfoLabel = "Label_info_MessageBox";	//通用弹出框，信息文字

    #region INCLUD POPUPLIST

    //NGUI:window_xml上的panel，用来在设置完区服列表后显示或隐藏
    public static String GUI_SERVER_LIST_PANEL = "server_list_panel";

    //NGUI:当前选择的服务器的情况介绍button
    public static String GUI_SERVER_INTRO_BTN = "btn_LoginInfo_intro_sever";

    #endregion
}
