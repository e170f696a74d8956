/*
 * Declares small value types for AI and combat: enums for when an AI rule fires (condition kind,
 * whether all or any condition must hold, which side is checked), attack direction, aggression
 * triggers and the action a unit chose, plus two byte-packed structs. Both structs use sequential
 * layout with Pack = 1, so their fields sit back to back with no padding.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
/////////////////////////////////////////////////////////////////////////////////////////////////////////
//ai
public enum AIConditionType
{
    /// <summary>
    /// Values count up from 0, so CHANCE is 4 and SIZE is 7.
    /// </summary>
    STATUS = 0, //某状态开始/结束时
    EFFECT, 	//目标有某效果/无某效果时
    ELEMENT,	//目标属性时
    TURN,		//多少回合时
    CHANCE,		//概率触发
    DEATH,		//死亡时
    RACE,		//目标种族时
    SIZE,		//目标体型时
}

public enum AIConditionNeeded
{
    ALL = 0,	//以下条件目标全满足时
    ONE,		//以下条件目标满足其中任意一条时
}

public enum AIConditionTarget
{
    SELF = 0, //自身
    ALLY,	//我方(不包括自身)
    ENEMY,	//敌方
}
/////////////////////////////////////////////////////////////////////////////////////////////////////////
//帧
public enum ATTACK_DIRECTION
{
    /// <summary>
    /// Numbering starts at 1, so a zeroed field holds no named direction.
    /// </summary>
    ATTACK_DIRECTION_RIGHT = 1,
    ATTACK_DIRECTION_LEFT = 2,
}
/////////////////////////////////////////////////////////////////////////////////////////////////////////
//packstruct(none)
public enum ActiveSelection
{
    INACTIVE = 0,
    ACTIVE = 1,
}

public enum AggressiveType
{
    ALWAYS = 0,				//总是吸引敌人攻击
    DAMAGE = 1,				//被攻击时吸引敌人攻击
    SELECTION = 2,			//被玩家选择攻击时吸引敌人攻击
    ACTION = 3,				//执行动作后，包括攻击、防御等，吸引敌人攻击	
}

public enum AttackSelection
{
    ATTACK = 0,				//攻击
    SKILL = 1,				//技能
    ITEM = 2,				//物品
    DEFEND	= 3,			//防御
    ESCAPE = 4,				//脱逃
    DEATH = 5,				/* 死亡后不再进行输入指令 */
    COUNTER = 6,			//反击
    NONE = 7,				//自动攻击
}
/////////////////////////////////////////////////////////////////////////////////////////////////////////
//pack
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AI_INFO
{
    /// <summary>
    /// Five 16-bit fields with no padding make this struct 10 bytes long.
    /// </summary>
    public Int16 atk_distance;
    public Int16 atk_frequency;
    public Int16 atk_skill;
    public Int16 walk_speed;
    public Int16 atk_policy;
}
/////////////////////////////////////////////////////////////////////////////////////////////////////////
//packstruct
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ATTRVALUE
{
    /// <summary>
    /// One byte, one byte and a 16-bit unsigned value give a 4-byte struct; value ranges from 0 to
    /// 65535.
    /// </summary>
    public byte type;
    public byte starlv;
    public ushort value;
}
