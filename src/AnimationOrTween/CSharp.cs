/*
 * Declares the client's shared data shapes: records for characters, partners, monsters, player and
 * combat stats, items, equipment, quests and dungeons, plus enums for update, login, UI, battle,
 * HUD and tween settings and a few callback delegate types. Structs marked Sequential with Pack =
 * 1 lay their fields out in declaration order with no padding, so reordering or retyping a field
 * moves every byte after it. Several records nest others: MONSTER_INFO and SOLDIREN_INFO embed
 * PlayerFightProperty, and THING_INFO embeds EQUIP_ATTRIBUTE, so a change in an inner struct
 * changes the outer ones. ByValTStr strings occupy a fixed inline block of SizeConst characters.
 * NPC_INFO and JALVEDORUpdateInfo hold ordinary managed strings instead.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// All fields are int, so a ratio such as m_nCurHP / m_nMaxHP truncates in integer math: 30 / 100
/// gives 0. Convert to float before dividing.
/// </summary>
public struct DATA_CHARACTER
{
	public int m_nPortraitID;
	public int m_nCurHP; //当前HP
	public int m_nMaxHP; //最大HP
	public int m_nCurMP; //当前MP
	public int m_nMaxMP; //最大MP
	public int m_nLevel; //level
	public int m_nEnegy; //能量
}

//伙伴
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SOLDIREN_INFO
{
	public Int32 nIDType;           //curtype
	public Int32 nIDObj;            //curindex
	/// <summary>
	/// ByValTStr with SizeConst = 32 reserves a fixed 32-character block inline. When marshalled,
	/// text is cut to 31 characters plus the terminator.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string strModName;
	/// <summary>
	/// aiInfo comes before FightAttr here, while MONSTER_INFO stores them the other way round. With
	/// sequential packing, each struct's own order sets its byte offsets.
	/// </summary>
	public AI_INFO aiInfo;
	public PlayerFightProperty FightAttr;
};


//怪
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MONSTER_INFO
{
	public Int32 nIDType;           //curtype
	public Int32 nIDObj;            //curindex
	public Int32 nBornID;	        //end idx
	public Int32 prize_exp;
	public Int32 prize_item;
	public ushort usBattleID;
	/// <summary>
	/// Position, direction and score are 16-bit shorts, so they only hold values from -32768 to
	/// 32767.
	/// </summary>
	public short sPosX;
	public short sPosZ;
	public short sDir;
	public short sScore;
	public byte bBattleAgents;
	/// <summary>
	/// The fields before StrName take 31 bytes: five Int32 (20), one ushort (2), four shorts (8)
	/// and one byte (1). With Pack = 1 the name therefore starts at offset 31, with no alignment
	/// padding.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
	public string StrName;
	public PlayerFightProperty FightAttr;
	public AI_INFO aiInfo;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct PlayerBaseProperty
{
	/// <summary>
	/// The name block sits at offset 0, so changing its SizeConst shifts every later field.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string StrName;		// 玩家的名字
	/// <summary>
	/// These IDs are 64-bit and take 8 bytes each, unlike the Int32 type and object IDs in
	/// MONSTER_INFO and SOLDIREN_INFO.
	/// </summary>
	public long m_id;			// ID	
	public long idPartner;		// 主战英灵ID
	/// <summary>
	/// Profession, gender, level and VIP level are single bytes, so each is limited to 0–255.
	/// </summary>
	public byte ucProfession;	// 职业
	public byte ucGender;		// 性别
	public byte ucLv;			// 等级
	public byte ucVipLv;		// vip等级
	/// <summary>
	/// Experience, currency and vigour are uint. Subtracting past zero in unchecked code wraps to a
	/// large value instead of going negative.
	/// </summary>
	public uint uiExp;			// 经验
	public uint uiMaxExp;		// 最大经验
	public uint uiMoney;		// 金钱，铜币
	public uint uiGold;			// 元宝
	public uint uiBindingGold;	// 绑定元宝
	public uint uiCurVigour;	// 体力值，精力值
	public uint uiMaxVigour;	// 最大精力值
	/// <summary>
	/// HP, MP and the stats below are signed Int32. Adding one of them to a uint field above
	/// promotes the result to long.
	/// </summary>
	public Int32 lHP;			// 血量
	public Int32 lMP;			// 法术值
	public Int32 lMaxHP;		// 最大血量
	public Int32 lMaxMP;		// 最大法术值
	public Int32 uiGlory;		// 荣耀
	public Int32 nBrains;		// 智慧
	public Int32 nGrowthRate;	// 忿怒值
	public Int32 nHabitus;		// 体格
	public Int32 nPower;        // 力量
}

/// <summary>
/// The size is two 8-byte longs plus eleven 4-byte Int32s: 16 + 44 = 60 bytes with no padding.
/// MONSTER_INFO and SOLDIREN_INFO embed this struct whole, so adding a field here shifts their
/// layouts too.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct PlayerFightProperty
{
	public long m_id;			// id
	public long idPartner;		// 主战英灵
	public Int32 m_lMaxHP;		// 最大血量
	public Int32 m_lMaxMP;		// 最大法术值
	public Int32 m_lFight;		// 战斗力
	public Int32 m_lPhpAttck;	// 物理攻击
	public Int32 m_lMagicAttack;// 魔法攻击
	public Int32 m_lDefend;		// 物理防御
	public Int32 m_lMagicDefend;// 魔法防御
	public Int32 m_usHit;		// 命中
	public Int32 m_usEvade;		// 闪避
	public Int32 m_usCRIT;		// 暴击
	public Int32 m_usToughness;	// 韧性
}

//英灵生成ai信息
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SOLDIER_APPENDATTRIBUTE
{
	/// <summary>
	/// Five Int32 fields make 20 bytes, in this fixed order.
	/// </summary>
	public Int32 soldierType;		// 英灵类型
	public Int32 lifepoint;         // 生命值
	public Int32 attackpoint;       // 攻击值
	public Int32 defpoint;          // 防御值
	public Int32 skilldefpoint;     // 技防值
}

//角色所属阵营
public enum CLASS
{
	/// <summary>
	/// Members start at 0x01, so default(CLASS), which is 0, matches no named value.
	/// </summary>
	CLASS_WARRIAL = 0x01,// 战士
	CLASS_BOW = 0x02,    // 弓箭手
	CLASS_MAGIC = 0x03,    // 魔术师
};

/// <summary>
///	 apk更新信息
/// </summary>
public struct JALVEDORUpdateInfo
{
	/// <summary>
	/// Not a packed record: the strings are ordinary references and are all null in
	/// default(JALVEDORUpdateInfo).
	/// </summary>
	public string updateServer;
	public bool isMaintain;
	public string Message;
	public bool isUpdate;
	public string url;
	/// <summary>
	/// version, forceUpdateVersion and size are strings, so ordering them needs parsing. An ordinal
	/// string comparison puts "10" before "9".
	/// </summary>
	public string version;
	public string version_prompt;
	public string forceUpdateVersion;
	public string size;
	public string content;
	public bool CashShowFlag;
	public bool RateShowFlag;
	public bool OfferShowFlag;
	public bool VideoOfferShowFlag;
	public bool LinkShowFlag;
	public bool PromotionShowFlag;
	public string bulletin_content;
};

/// <summary>
///	 网关信息
/// </summary>
public struct JALVEDORServerInfo
{
	/// <summary>
	/// The gateway address is stored as text with an Int32 port. Valid TCP ports fit in 0–65535.
	/// </summary>
	public string ip;
	public Int32 port;
};

public enum UPDATE_STATUS
{
	/// <summary>
	/// Values run from 0 to 10 without gaps, so any int in that range converts to a named member.
	/// </summary>
	UPDATE_STATUS_NONE = 0,
	UPDATE_STATUS_LoadingServerConfig = 1,
	UPDATE_STATUS_LoadingZip = 2,
	UPDATE_STATUS_OVER = 3,

	LOADRES_SYNC = 4,

	UPDATE_DOWNLOAD_OVER = 5,
	UPDATE_DOWNLOAD_APK = 6,
	UPDATE_INSTALL_APK = 7,
	UPDATE_CLICK_START = 8,

	UPDATE_CHECK_JALVEDOR_CONFIG = 9,
	UPDATE_NETWORK_ERROR = 10,
}

public enum LOGIN_STATUS
{
	/// <summary>
	/// DISCONNECT is 0, so a default-initialised LOGIN_STATUS reads as disconnected.
	/// </summary>
	LOGIN_STATUS_DISCONNECT = 0,
	LOGIN_STATUS_CONNECTING = 1,
	LOGIN_STATUS_CONNECTED_OK = 2,
	LOGIN_STATUS_CONNECTED_FAILED = 3,
	LOGIN_STATUS_AUTH = 4,
	LOGIN_STATUS_SDKLOGIN = 5,
}

/// <summary>
/// 登陆命令
/// </summary>
public enum LOGINCMD
{
	/// <summary>
	/// The values are explicit and leave gaps: 6, 8–12, 14–20 and 22 are unused. Casting a number
	/// in a gap still yields a LOGINCMD, and Enum.IsDefined can tell it apart.
	/// </summary>
	LOGINCMD_RELOGIN = 1,
	LOGINCMD_LOGINGS = 2,
	LOGINCMD_ENERGAME = 3,
	LOGINCMD_CLIENTREADY = 4,
	LOGINCMD_SERVEROK = 5,
	// R-059 多个玩家 gs返回客户端
	LOGINCMD_KICK_PLAYER = 7,
	KEEP_ALIVE = 13,
	// 创建角色
	CREATEROLE = 21,
	CREATETEAM = 23,
	RESETNAME = 24,
};

// 副本命令
public enum REP_CMD
{
	/// <summary>
	/// SIMULATE_WIN is 0, so default(REP_CMD) equals it. The values 6 and 8–16 have no name.
	/// </summary>
	SIMULATE_WIN = 0,						//模拟战斗(仙灵试炼)
	ENTER = 1, 							// 进入副本
	ENTER_SUCC = 2,						// 副本进入成功 rep->ui
	ENTER_FAIL = 3,						// 副本进入失败 附带errcode rep->ui
	SUCC = 4,								// 副本成功
	FAIL = 5,								// 副本失败
	ACTIVITY_INFO = 7,					// 副本活动信息
	ENTER_MULTI_REP = 17,					// 进入多人副本
};

/// <summary>
/// ui命令类型, 需要跟引擎一致，特殊UI才用
/// </summary>
public enum UI_CMD
{
	/// <summary>
	/// Sixteen contiguous values run from 0x01 to 0x10; 0 is unnamed.
	/// </summary>
	UI_CMD_MAINTARGET_CHANGED = 0x01,
	UI_CMD_STATUS_CHANGED = 0x02,
	UI_CMD_QUEST = 0x03,
	UI_CMD_QUESTINFO = 0x04,
	UI_CMD_REPETIONINFO = 0x05,
	UI_CMD_CREATEROLE = 0x06,
	UI_CMD_LOGOVISIABLE = 0x07,
	UI_CMD_ONSCENECHGFINISHED = 0x08,
	UI_CMD_REPETION_SCORE = 0x09,
	UI_CMD_NPCTALK_TEXT = 0x0a,
	UI_CMD_NPCTALK_LINKUPDATE = 0x0b,
	UI_CMD_UPDATEVISIABLE = 0x0c,
	UI_CMD_UPDATEBATTLE_COLDDOWN = 0x0d,
	UI_CMD_SKILL = 0x0e,
	UI_CMD_SHOW_BUILDINGCONFIRM = 0x0f,
	UI_CMD_RANDOMNAME = 0x10,
};

// 逻辑侧事件
public enum LOGIC_EVENT
{
	/// <summary>
	/// There is no member for 0, 2 or 3.
	/// </summary>
	LOGIC_EVENT_ON_SCENELOADFINISHED = 1,
	LOGIC_EVENT_ON_NPC_CREATE = 4,
	LOGIC_EVENT_ON_BATTLE_END = 5,
	LOGIC_EVENT_ON_TARGET_CHANGED = 6,
};

//------------------------------------------------
//副本熟悉类
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct REPETION_TYPEINFO
{
	public Int32 nRepetionID;
	public Int32 nMapLevel;
	public Int32 nPrize_exp;
	public Int32 nPrize_item;
	public Int32 nPrize_money;
	public Int32 nPrize_Gen;
	public Int32 nIDQuestReq;
	/// <summary>
	/// Coordinates are stored in x, z, y order. With 4-byte fields, x is at offset 28, z at 32 and
	/// y at 36, for 40 bytes in all.
	/// </summary>
	public Int32 x;
	public Int32 z;
	public Int32 y;
};

/// <summary>
/// This struct has no StructLayout attribute and an unsized string, so it is a plain managed value
/// rather than a packed block.
/// </summary>
public struct NPC_INFO
{
	public Int32 nIDType;           //curtype
	public string StrName;
	public Int32 nIDModel;

	public float xPos;
	public float zPos;
	public float fDir;
	public Int32 idMapTemplate;
}

/// <summary>
/// Sixteen one-byte levels make 16 bytes, each level limited to 0–255.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TechnologyLevel
{
	public byte SpeedLevel;
	public byte LifeLevel;
	public byte NormalAtkLevel;
	public byte PiercingAtkLevel;
	public byte MagicAtkLevel;
	public byte HitLevel;
	public byte MissLevel;
	public byte CritLevel;
	public byte CritResLevel;
	public byte VertigoLevel;
	public byte VertigoResLevel;
	public byte WeakLevel;
	public byte WeakResLevel;
	public byte FreezeLevel;
	public byte FreezeResLevel;
	public byte AtkSpeedLevel;

};

/// <summary>
/// 道具信息
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct THING_INFO
{
	public UInt32 idItem;			//道具唯一id
	public UInt32 idItemType;       //道具物品类型
	/// <summary>
	/// usPosition is 2 bytes, so with Pack = 1 nAmount starts at offset 10. Default alignment would
	/// place it at 12.
	/// </summary>
	public UInt16 usPosition;	//物品位置信息
	public Int32 nAmount;			//物品数据
	public Int32 nSpecialFlag; //是否交易框道具
	/// <summary>
	/// This field is private, yet it still occupies the bytes from offset 18 in the sequential
	/// layout. Code outside this struct can neither read nor write it.
	/// </summary>
	private EQUIP_ATTRIBUTE pAppendAtr;
};

/// <summary>
/// 道具物品信息
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct THINGTYPE_INFO
{
	public UInt32 m_id;               //物品类型ID
	/// <summary>
	/// The name is a fixed 16-character block; longer names lose their tail when marshalled.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
	public string m_szName;             //物品名称
	public byte m_ucLevel;          //物品等级
	public Int32 m_Life;             //物品使用次数
	public Int32 m_nAmountLimit;     //物品数量上限
	public byte m_ucReqClass;       //物品的职业需求
	public byte m_ucReqSex;         //性别需求
	public Int64 m_n64ExpiredTime;   //过期时间限制
	public byte m_ucSaleCurrencyType; //出售物品的POINT类型
	public Int32 m_nSaleCurrencyValue;//出售的物品价格
	/// <summary>
	/// The comment's meanings, 0 for a single piece and 1 for a set, match EquipType.SINGLE and
	/// EquipType.MULTI numerically.
	/// </summary>
	public Int32 m_nEquipType;         //装备类型0代表单件 , 1代表套装；
	public UInt32           m_idModel;				// 装备时要显示的模型，指向此物品另外的类型
	public UInt32           m_idEffect;				//物品效果编号
	public Int32 m_nPower;              //物品的力量需求
	public Int32 m_nMinAttack;          //最小物理攻击
	public Int32 m_nMaxAttack;          //最大物理攻击
	public Int32 m_nDefence;            //物品的物理防御
	public Int32 m_nMinMagicAttack;     //物品的法术攻击
	public Int32 m_nMaxMagicAttack;     //物品的法术攻击
	public Int32 m_nHit;				//命中
	public Int32 m_nMiss;				//闪避
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string m_szDesc;         //物品描述
};

//最大属性数
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct EQUIP_ATTRIBUTE
{
	/// <summary>
	/// Four UInt32 fields plus one byte put attrdata at offset 17.
	/// </summary>
	public UInt32 unBijouId1;     //1宝石ID
	public UInt32 unBijouId2;     //2宝石ID
	public UInt32 unBijouId3;     //3宝石ID
	public UInt32 nStrongGrade;   //强化等级
	public byte ucNum;          //一件装备属性数量
	/// <summary>
	/// ByValArray with SizeConst = 8 stores exactly eight ATTRVALUE slots inline, whatever ucNum
	/// holds. In default(EQUIP_ATTRIBUTE) the managed array is null.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
	public ATTRVALUE[] attrdata;           //最大属性数
};

public enum SaveGameType
{
	PLAYER_PREFS,
	FILE
}

public enum PlayerControlType
{
	NONE = 0,
	DEFAULT,//默认按键
	MOBILE,//移动终端按键
}

public enum eServerSpecialFlag
{
	SEVER_SPECIAL_NORMAL = 0,//服务器无显示
	SEVER_SPECIAL_NEW,	//显示新
	SEVER_SPECIAL_INTRO,	//体验服务器
}

//游戏服务器状态
public enum eServerState
{
	SEVER_STATE_NORMAL = 0,//正常
	SEVER_STATE_BUSY,	//繁忙
	SEVER_STATE_OFFLINE,	//下线
}

//游戏服务器类型
public enum eServerKind
{
	SERVER_KIND_NORMAL = 0,//正常服务器
	SERVER_KIND_INTRO,//体验服务器
	/// <summary>
	/// SERVER_KIND_DB is an alias of SERVER_KIND_NORMAL, and both equal 0. The two compare equal,
	/// and ToString on 0 may print either name.
	/// </summary>
	SERVER_KIND_DB = SERVER_KIND_NORMAL,
}

// 任务类型
public enum QUEST_TYPE
{
	QUEST_TYPE_AUTO_COMPLETE = 1,		// 自动攻防任务，目标为某地
	QUEST_TYPE_TALK_WITHNPC = 2,		// 找NPC对话任务，目标为某NPC
	QUEST_TYPE_KILL_MONSTERBYID = 3,		// 杀某种怪任务，目标为某怪,
};

//任务动态信息 
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct USER_QUESTINFO
{
	public Int32 nIDQuestType;
	/// <summary>
	/// With Pack = 1 this byte sits at offset 4 and nObjectCount at offset 5, for 9 bytes in all.
	/// Default alignment would give 12.
	/// </summary>
	public byte bQuestStatus;
	public Int32 nObjectCount;  //击杀怪的数量
};

public enum DragType
{
	NONE = 0,
	ITEM,
	WEAPON,
	ARMOR,
	EQUIP_PART,
	SKILL,
	ATTACK,
}

//被拖动物品的来源
public enum DragOrigin
{
	NONE = 0,
	INVENTORY, //背包
	EQUIP,     //装备栏
	SHOP,      //商店
	BATTLE_MENU,      //战斗界面道具栏
}

//被掉落物品
public enum DropType
{
	NONE = 0,
	EQUIP_PART,
}

public enum MESSAGEBOX_TYPE
{
	MESSAGEBOX_TYPE_NONE = 0,
}

public enum BUTTON_TRANSLATE_ETC
{
	/// <summary>
	/// Each value comes from a CMessageBox constant, so it changes whenever that constant does. The
	/// constants must be compile-time integers.
	/// </summary>
	BUTTON_MAINTAINANCE_ETC = CMessageBox.SERVER_MAINTAIN,
	BUTTON_VERSIONUPDATE_ETC = CMessageBox.SERVER_UPDATE,
	BUTTON_OK_ETC = CMessageBox.SERVER_UPDATE_NET_ERROR,
}

internal enum ConfirmType
{
	/// <summary>
	/// CONFIRMTYPE_NONE is 1, not 0, so default(ConfirmType) matches no member.
	/// </summary>
	CONFIRMTYPE_NONE = 0x01,
	CONFIRMTYPE_SOUL_CHANGE = 46,
	CONFIRMTYPE_SOUL_LVLOW = 47,
}

internal enum ConfirmBtnType
{
	/// <summary>
	/// The value 2 has no name.
	/// </summary>
	BUTTON_NO = 0,		// 没有任何按钮
	BUTTON_OK = 1,		// 只有确定
	BUTTON_OKCANCEL = 3,	// 确定，取消
	BUTTON_YESNO = 4,	// 是，否
};

//技能的手
public enum WEAPON_HAND
{
	WEAPON_HAND_LEFT = 1,
	WEAPON_HAND_RIGHT = 2,
}

public enum GlobalEventType
{
	CALL = 0,
	AUTO,
}

public enum GameControl
{
	BOTH = 0,
	MOUSE,
	KEYBOARD,
}

internal enum MUSIC_SEQ
{
	START,
	MENU,
	FINAL,
	BATTLE_NORMAL,
	BOSS_NORMAL,
}
public enum EquipType
{
	SINGLE = 0,
	MULTI = 1,
}

/// <summary>
/// 生物当前动画状态
/// </summary>
public enum CombatantAnimation
{
	NONE = 0,
	IDLE,
	WALK,  //normal movements
	RUN,
	SPRINT,
	JUMP,		//movements in air
	FALL,
	LAND,
	ATTACK,		//commands
	DEFEND,
	ITEM,
	SKILL,
	DAMAGE,		//metabolics
	EVADE,
	DEATH,
	REVIVE,
}

public enum DamageDealerType
{
	TRIGGER_ENTER = 0,
	TRIGGER_EXIT = 1,
	TRIGGER_STAY = 2,
	COLLISION_ENTER = 3,
	COLLISION_EXIT = 4,
	COLLISION_STAY = 5,
};

public enum StatusOrigin
{
	USER = 0,
	TARGET = 1
}


public enum StatusNeeded
{
	STATUS_VALUE,
	ELEMENT,
	SKILL,
	RACE,
	SIZE
}

public enum StatusValueType
{
	NORMAL = 0,
	CONSUMABLE,
	EXPERIENCE
}

/// <summary>
/// Eleven ID and level pairs of ushort make 44 bytes, each value limited to 0–65535.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AvatarIO
{
	public ushort nBodyID;
	public ushort nBodyLevel;
	public ushort nHeadID;
	public ushort nHeadLevel;
	public ushort nGlovesID;
	public ushort nGlovesLevel;
	public ushort nBootsID;
	public ushort nBootsLevel;
	public ushort nTopID;
	public ushort nTopLevel;
	public ushort nShoulderID;
	public ushort nShoulderLevel;
	public ushort nNeckID;
	public ushort nNeckLevel;
	public ushort nBackID;
	public ushort nBackLevel;
	public ushort nLeftHoldID;
	public ushort nLeftHoldLevel;
	public ushort nRightHoldID;
	public ushort nRightHoldLevel;
	public ushort nShieldID;
	public ushort nShieldLevel;
}

public enum BUFF_TYPE
{
	HP_SMALL = 0,
	HP_BIG = 1,
	HP_GOLD = 2,
	ATTACK_NORMAL = 3,
	ATTACK_BIG = 4,
	SPEED_NORMAL = 5,
	SPEED_BIG = 6,
	TIME_NORMAL = 7,
	TIME_BIG = 8,
	GUILD_NORMAL = 9,
	GUILD_BIG = 10,
	/// <summary>
	/// MAX equals the number of members before it (0–10), so it can size an array indexed by
	/// BUFF_TYPE.
	/// </summary>
	MAX = 11,
}

public enum BattleAnimationObject
{
	USER = 0,
	TARGET = 1,
	ARENA = 2,
	PREFAB = 3,
}

public enum BattleMenuMode
{
	NONE = 0,
	BASE = 1,
	SKILL = 2,
	ITEM = 3,
	TARGET = 4,
}

public enum BattleMoveToTarget
{
	TARGET = 0,
	BASE = 1,
	CENTER = 2,
}

public enum BattleSystemType
{
	TURN = 0,
	ACTIVE = 1,
	REALTIME = 2,
}

public enum CURRENCYTYPE
{
	NONE = 0,
	MONEY = 1,
	STORAGE_MONEY = 2,
	/// <summary>
	/// GOLD jumps to 10; the values 3–9 have no name.
	/// </summary>
	GOLD = 10,
}

public enum CameraControlType
{
	NONE = 0,
	FOLLOW = 1,
	LOOK = 2,
	MOBILE = 3,
	FIRST_PERSON = 4,
}

public enum ColumnFill
{
	VERTICAL = 0,
	HORIZONTAL = 1,
}

public enum ControlType
{
	NONE = 0,
	FIELD = 1,
	BATTLE = 2,
	EVENT = 3,
	MENU = 4,
	SAVE = 5,
}

public enum EFFECT_TRACK
{
	EFFECT_TRACK_NONE = 0,
	EFFECT_TRACK_FOLLOW = 1,
}

public enum EFFECT_TYPE
{
	WORLD = 1,
	UI = 2,
	WORLD_TO_UI = 3,
	UI_TO_UI = 4,
}

public enum EaseType
{
	/// <summary>
	/// Twenty-two contiguous values, 0–21, cover Linear plus in, out and in-out forms of seven
	/// curve families.
	/// </summary>
	Linear = 0,
	EaseInQuad = 1,
	EaseOutQuad = 2,
	EaseInOutQuad = 3,
	EaseInCubic = 4,
	EaseOutCubic = 5,
	EaseInOutCubic = 6,
	EaseInQuart = 7,
	EaseOutQuart = 8,
	EaseInOutQuart = 9,
	EaseInQuint = 10,
	EaseOutQuint = 11,
	EaseInOutQuint = 12,
	EaseInSine = 13,
	EaseOutSine = 14,
	EaseInOutSine = 15,
	EaseInExpo = 16,
	EaseOutExpo = 17,
	EaseInOutExpo = 18,
	EaseInCirc = 19,
	EaseOutCirc = 20,
	EaseInOutCirc = 21,
}

public enum EquipSet
{
	NONE = 0,
	WEAPON = 1,
	ARMOR = 2,
}

/// <summary>
/// Takes a start, a distance, an elapsed time and a duration and returns one float.
/// </summary>
public delegate float Function(float start, float distance, float elapsedTime, float duration);

public enum GUIImageStretch
{
	POINT = 0,
	BILINEAR = 1,
}

public enum GUIScaleMode
{
	STRETCH_TO_FILL = 0,
	SCALE_AND_CROP = 1,
	SCALE_TO_FIT = 2,
	NO_SCALE = 3,
}

public enum GUISystemType
{
	UNITY = 0,
	ORK = 1,
}

public enum ItemDropType
{
	ITEM = 0,
	WEAPON = 1,
	ARMOR = 2,
}

public enum ItemSkillType
{
	NONE = 0,
	LEARN = 1,
	USE = 2,
}

public enum ItemVariableType
{
	NONE = 0,
	SET = 1,
	REMOVE = 2,
}

public enum MAILCMD
{
	LIST = 1,
	DRAW = 2,
	LOCAL_LIST = 3,
}

public enum MusicPlayType
{
	PLAY = 0,
	STOP = 1,
	FADE_IN = 2,
	FADE_OUT = 3,
	FADE_TO = 4,
}

public enum PATHFINDTYPE
{
	PATHFINDTYPE_GIVER = 0,
	PATHFINDTYPE_RESPONDER = 1,
	PATHFINDTYPE_TARGET = 2,
}

/// <summary>
/// This record is marked Serializable and also packed. Three 100-character text blocks follow the
/// numeric fields, so they make up most of its size.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct QUEST_TEMPLATE
{
	public Int32 nidQuestType;
	public Int32 nidQuestFlag;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
	public string StrName;
	public byte bIsAutoGo;
	public byte bIsMainLine;
	public Int32 nPrizeMoney;
	public Int32 nPrizeGold;
	public Int32 nPrizeExp;
	public Int32 nPrizeItem;
	public Int32 nObjectiveType;
	public Int32 nObjectiveCount;
	public Int32 nidGiver;
	public Int32 nidResponder;
	public Int32 nAutowayNpc;
	public Int32 nIdRep;
	public Int32 fTargetPosX;
	public Int32 fTargetPosZ;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string strQuestDesc;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string strQuestTargetDesc;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string strQuestPrizeDesc;
}

internal enum RookieType
{
	FIRST_BATTLE = 1,
	FIRST_HITPLAYER = 2,
	THROUGH_BALL = 3,
	BOSS = 4,
	BUFF = 5,
	BOSSDIE = 6,
	OFFSKILL = 7,
	END = 8,
}

public enum SEX
{
	SEX_MALE = 1,
	SEX_FEMAILE = 2,
}

public enum TargetRayOrigin
{
	USER = 0,
	SCREEN = 1,
}

public enum TargetType
{
	ALLY = 0,
	ENEMY = 1,
	SELF = 2,
}

public enum ThingType
{
	eTT_Unknow = 0,
	eTT_Item = 1,
	eTT_Equipment = 2,
}

public enum TipStyle
{
	Tips_RoleEquip = 0,
	Tips_Bag = 1,
}

namespace AnimationOrTween
{
	public enum Direction
	{
		/// <summary>
		/// Forward and Reverse are +1 and -1, opposite in sign, with Toggle at 0.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum DisableCondition
	{
		/// <summary>
		/// The values mirror Direction: DisableAfterForward is 1 like Forward, and
		/// DisableAfterReverse is -1 like Reverse.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}

	public enum Trigger
	{
		/// <summary>
		/// OnHover, OnPress, OnActivate and OnSelect each have True and False variants, numbered
		/// right after them.
		/// </summary>
		OnClick = 0,
		OnHover = 1,
		OnPress = 2,
		OnHoverTrue = 3,
		OnHoverFalse = 4,
		OnPressTrue = 5,
		OnPressFalse = 6,
		OnActivate = 7,
		OnActivateTrue = 8,
		OnActivateFalse = 9,
		OnDoubleClick = 10,
		OnSelect = 11,
		OnSelectTrue = 12,
		OnSelectFalse = 13,
		OnManual = 14,
	}
}

namespace GameDef
{
	public enum BallTag
	{
		WALL = 0,
		PLAYER,
		MONSTER,
		BULLET,
		BUFF,
	};

	public enum UnityLayerID
	{
		/// <summary>
		/// These are Unity layer indices. A LayerMask bit is 1 &lt;&lt; id, so UILayer 8 gives 256
		/// and OtherLayer 16 gives 65536.
		/// </summary>
		UILayer = 8,
		CameraColler = 9,
		Broad = 10,
		UIBottomLayer = 11,
		UIEffect = 12,
		UIFrontLayer = 13,
		MainLayer = 14,
		BulletLayer = 15,
		OtherLayer = 16
	};
}

namespace NGUIPlus
{
	/// <summary>
	/// Inside NGUIPlus, this parameterless Function hides the global four-float Function delegate.
	/// </summary>
	public delegate void Function();
	public delegate void FunctionB(bool param);
	public delegate void FunctionI(int param);
	public delegate void FunctionIII(int param1, int param2, int param3);
	public delegate void FunctionS(string param);
	public delegate void FunctionSB(string param1, bool param2);

	/// <summary>
	/// Holds a target name, control data and script parameters, a file string and a component. The
	/// component is a reference, so copies of this struct share it.
	/// </summary>
	public struct LaterRelation
	{
		public string strTargetName;
		public CtrlDataParam data;
		public CtrlScriptParam script;
		public string strFile;
		public UnityEngine.Component component;
	}
}
