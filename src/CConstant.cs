/*
 * Gathers shared numeric limits, position-offset indices, status identifiers and building status
 * codes in one class so that other code uses them by name. All but one are const, so their values
 * are fixed at compile time.
 */
using UnityEngine;
using System;

public class CConstant
{
    public const int	SOLDIER_NUM				= 4;
    public const int	MAX_NAME				= 32;
    public const int	MAX_QUESTNAME			= 16;
    public const int	MAX_QUESTDESC			= 100;
    public const int    MAX_ITEMNAME			= 16;
    public const int	MAX_ITEMDESC			= 100;
    /// <summary>
    /// This and ATTACK_MIN_DISTANCE are floats, unlike the integer limits around them.
    /// </summary>
    public const float    MAX_ATTACKRANGE	    = 3.0f;
    /// <summary>
    /// The six POS_OFFSET indices run from 0 to 5. POS_OFFSET_MAX, 6, is their count, so it sizes
    /// an array indexed by them and is not itself a valid index.
    /// </summary>
    public const int    POS_OFFSET_LEFT_TOP     = 0;
    public const int    POS_OFFSET_LEFT         = 1;
    public const int    POS_OFFSET_LEFT_BOTTOM  = 2;
    public const int    POS_OFFSET_RIGHT_TOP    = 3;
    public const int    POS_OFFSET_RIGHT        = 4;
    public const int    POS_OFFSET_RIGHT_BOTTOM = 5;
    public const int	POS_OFFSET_MAX			= 6;
    public const int    MAX_PET                 = 6;
    public const int    MAX_SKILLBATTLE         = 3;
    public const int    MAX_UISKILLBTN          = 11;                   // UI上技能按钮的最大数量
    public const int    MAX_UISKILLNAME         = 7;					// 技能名称最大数量
    public const int    DELAY_SEC               = 2;
    /// <summary>
    /// Both alpha values lie in the 0 to 1 range. 0.165 is the dim level and 1.0 is fully opaque.
    /// </summary>
    public const float  ALPHA_DARK              = 0.165f;
    public const float  ALPHA_BRIGHT            = 1.0f;
    public const float  ATTACK_MIN_DISTANCE     = 1.0f;
    public const int    WARRIOR_BASESKILL = 101;
    public const int    MAGIC_BASESKILL = 201;
    public const float  GRIDUNIT_TO_WORLDUNIT = 1.0f;



    // Status define in Lua
    public	const	int  STATUS_WHIRLWIND		= 1;
    public	const	int  STATUS_SKILLCOLDDOWN1	= 2;
    public	const	int  STATUS_SKILLCOLDDOWN2	= 3;
    public	const	int  STATUS_SKILLCOLDDOWN3	= 4;
    public	const	int  STATUS_DIZZY			= 5;
    public	const	int  STATUS_BEATBACK		= 6;
    public	const	int  STATUS_SELF_EXPLODE	= 7;
    public	const	int  STATUS_HUDUN			= 8;
    public	const	int  STATUS_LUABEGIN		= 10000;


    /// <summary>
    /// This is a static field, not a const, so it can be reassigned at run time.
    /// </summary>
    public static	String ANIMATION_WHIRLWIND		= "Whirlwind";


    // BUilding Status
    public    const    int    BUILDING_STATUS_NONE   = -1;
    /**< 建筑状态-不确定 */
    public    const    int    BUILDING_STATUS_WAITCONFIRM    = 0;
    /**< 建筑状态-等待确定 */
    public    const    int    BUILDING_STATUS_BUILDING       =    2;    /**< 建筑状态-修或建建中 */
    public    const    int    BUILDING_STATUS_PRODUCT        =    4;    /**< 建筑状态-生产*/
    public    const    int    BUILDING_STATUS_GAIN           =    8;    /**< 建筑状态-收获 */
    public    const    int    BUILDING_STATUS_SLAVE_WAR      =    16;   /**< 建筑状态-外敌抢夺 */
    public    const    int    BUILDING_STATUS_SLAVE_IDLE     =    32;   /**< 建筑状态-奴隶空闲 */
    public    const    int    BUILDING_STATUS_SLAVE_WORK     =    64;   /**< 建筑状态-奴隶工作  */
    public    const    int    BUILDING_STATUS_SLAVE_OCCUPY   =    128;  /**< 奴隶在忙   */
    /// <summary>
    /// DESTROY, 6, is not a single bit: it has the same bits as BUILDING (2) and PRODUCT (4)
    /// together.
    /// </summary>
    public    const    int    BUILDING_STATUS_DESTROY        =    6;

    public const int BUILDINGTYPE_GOLDTREE = 54001;
}
