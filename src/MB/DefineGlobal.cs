#pragma warning disable 414

namespace MB
{
	/// <summary>
	/// Values 0..3 line up with DefenceType (Hero, Normal, Piercing, Magic); index 4 is Horse here
	/// but Wall there.
	/// </summary>
	public enum AttackType
	{
		Attack_Hero = 0,
		Attack_Normal,
		Attack_Piercing,
		Attack_Magic,
		Attack_Horse,
	}

	public enum BallObjDef
	{
		Player,
		Monster,
		Elite,
		Boss,
		Shield,
	}

	public enum BounceType
	{
		Reflect = 0,
		Through = 1,
	}

	public enum DefenceType
	{
		Defence_Hero = 0,
		Defence_Normal,
		Defence_Piercing,
		Defence_Magic,
		Defence_Wall,
	}

	public enum FriendSkillType
	{
		Strong = 1,
		Normal = 2,
		Speed = 3,
		Skill = 4,
	}

	public enum OffExecuteType
	{
		/// <summary>
		/// Implicit values run from BEGIN 0 to ALLMEETED_MONSTER 13.
		/// </summary>
		BEGIN = 0,
		FIRSTHIT_MONSTER,				//对第一个怪击中时
		EVERYHIT_MONSTER,				//每次击中怪
		FIRSTHIT_PLAYER,				//对击中的第一个角色
		ALLHIT_PLAYER,					//给角色类加buff(整个系统的类型加buff)
		EVERY_REF,						//整个过程(全程生命周期)
		TRANSFORM,						//变形中 
		FIRSTHIT_MONSTER_STOP,			//对第一个击中的怪，给出一个眩晕
		ALLHITTED_MONSTER,				//所有被击中的怪
		SELF,							//自身
		EVERYHIT_WALL,					//每次击中玻璃墙
		HIT_WEEKPOINT,					//击中弱点
		FIRSTMEET_MONSTER,				// 第一次碰到怪
		ALLMEETED_MONSTER,				// 所有碰撞到的怪
	};

	//影响被动性技能
	public enum PASSIVE_TYPE
	{
		FLY = 1,			//飞行
		ANTI_DAMAGEWALL = 2,//免疫毒墙
		BREAK_SHIELD = 3,//破盾
		ANTI_TRANSFORM = 4,//免疫变形
		MINE_SWEEPING = 5,//扫雷
		ANTI_GRAVITY = 6,  //对抗引力
		SHAPED_CHARGE = 7, //聚能弹
		/// <summary>
		/// Numbering jumps from 7 to 51.
		/// </summary>
		RACE_KILLER = 51,	//种族杀手
		BASETYPE_KILLER = 52, //基础类型杀手
	};

	public enum ReplayAction
	{
		EMIT = 0,				//释放技能
		WEAK = 1,				//类型1
		BUF = 2,				//类型2
		DAMAGEWALL = 3,			//类型3
		PLAYEROK = 4,			//类型4
		POS = 5,				//类型5
		SKILLARC = 6,			//类型6
		/// <summary>
		/// From here the values are implicit: SKILLRAY 7, HIT 8, REBORN 9, BLACKHOLE 10, LANDMINE
		/// 11, SKILLREVIVE 12.
		/// </summary>
		SKILLRAY,           //类型7
		HIT,					//命中
		REBORN,					//复活
		BLACKHOLE,				//黑洞
		LANDMINE,				//陷阱
		SKILLREVIVE,    //再生
	};

	public enum SkillType
	{
		NONE = 0,		//无效果
		CIRCLE,		//圆
		RAY,		//直线
		SCREW,		//螺旋
		ARC,		//弧线
		EXPLOSION,  //爆炸
		MISSILE,    //导引弹
		ATTACH_STATUS, //状态附加
		BLACKHOLE,  //黑洞
		THORNS,		//地刺
		REVIVE,		//再生
		DAMAGE_TIMES,	//击中造成的伤害
		HPLOW_ATTACK,	//加多少次
		HIT_FLY,	//击飞怪
		HIT_MANYTIMES,
		LANDMINE,	//陷阱
		THOUGH_MISSILE,	//穿透导引弹
	};

	//方向
	public enum WALLDIR
	{
		/// <summary>
		/// The walls go round in order, so (dir + 2) % 4 is the opposite wall: Left 0 pairs with
		/// Right 2, and Up 1 with Down 3.
		/// </summary>
		Left = 0,//左墙
		Up,//上墙
		Right,//右墙
		Down,//下墙
	}
}
