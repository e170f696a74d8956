/*
 * Lists HUD display styles, element kinds and content kinds, plus quest states.
 */
using UnityEngine;
using MB;

public enum HUDDisplayType
{
	TEXT,
	BAR,
}

/// <summary>
/// 显示信息类型，名字，状态条，标题，技能条，Buf，Mp，变量
/// </summary>
public enum HUDElementType
{
	TEXT,
	IMAGE,
	NAME,
	STATUS,
	TIMEBAR,
	CASTTIME,
	EFFECT,
	VARIABLE
}

public enum HUDContentType
{
	TEXT,
	ICON,
	BOTH
}

public enum QUEST_STATUS
{
	/// <summary>
	/// Members after NONE take implicit values 1–7, so inserting one shifts every later value.
	/// </summary>
	QUEST_STATUS_NONE = 0,
	QUEST_STATUS_AVAILABLE,       //可 接
	QUEST_STATUS_UNAVAILABLE,     //
	QUEST_STATUS_COMPLETE,        //可提交
	QUEST_STATUS_IMCOMPLETE,      //已接另一个任务
	QUEST_STATUS_FAILED,          //任务失败
	QUEST_STATUS_OVER,			  //已经完成任务
	QUEST_STATUS_WAIT_RESET,
};
