/*
 * Defines buff pickups placed on map cells and the factory that creates them. CreateBuff picks an
 * effect and an MBBuff subclass by BUFF_TYPE, initialises it with its cell position and radius,
 * tags it and plays a sound; unknown types return null. The HP and attack buffs shown use two
 * hooks. OnNewTurn counts turns and replaces the buff with the next type through MBBuffMgr, and
 * OnSimulateCollisionEnter2D applies the effect when an active player touches it. IsInRange lets
 * callers test overlap in cell units.
 */
using UnityEngine;
using MB;

public class MBBuff : MonoBehaviour 
{
    /// <summary>
    /// Buff type as passed to Init; subclasses read it as a level and add one to upgrade.
    /// </summary>
    protected int meType;

    public Transform myTrans;
    public CircleCollider2D myCollider;

    public Vector3 CellPos ;
    public float cellRadius;

    /// <summary>
    /// Caches the transform and child collider. The cell radius is the collider radius in cells,
    /// rounded to one decimal, e.g. 0.35 / 0.1 gives 3.5.
    /// </summary>
    public void Init(int eType, Vector3 _cellPos)
    {
        meType = eType;
        myTrans = transform;
        myCollider = GetComponentInChildren<CircleCollider2D>();
        cellRadius = (float)System.Math.Round(myCollider.radius / MBMap.cellLocalLen, 1);
        CellPos = _cellPos;
    }

    public static MBBuff CreateBuff(int eType, Vector3 vPos)
    {
        GameObject go = null;
        MBBuff mbBuff = null;

        // Every case spawns its effect at vPos, plays tween group 0 and adds the matching
        // component; a type with no case leaves both null.
        switch ((BUFF_TYPE)eType)
        {
            case BUFF_TYPE.HP_SMALL:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_blood1", vPos);
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffHP>();
                break;
            case BUFF_TYPE.HP_BIG:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_blood2", vPos);
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffHP>();
                break;
            case BUFF_TYPE.HP_GOLD:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_blood3", vPos);
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffHP>();
                break;  
            case BUFF_TYPE.ATTACK_NORMAL:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_attack", vPos);
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffAttack_Normal>();
                break;
            case BUFF_TYPE.ATTACK_BIG:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_attack", vPos);
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffAttack_Big>();
                break;
            case BUFF_TYPE.SPEED_NORMAL:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_speed", vPos);
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffSpeed_Normal>();
                break;
            case BUFF_TYPE.SPEED_BIG:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_speed", vPos); 
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffSpeed_Big>();
                break;
            case BUFF_TYPE.TIME_NORMAL:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_time1", vPos);
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffTime_Normal>();
                break;
            case BUFF_TYPE.TIME_BIG:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_time2", vPos);
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffTime_Big>();
                break;
            case BUFF_TYPE.GUILD_NORMAL:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_ref1", vPos);
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffGuild_Normal>();
                break;
            case BUFF_TYPE.GUILD_BIG:
                go = EffectManager.Instance().AddCellEffect("atlas", "buff_ref2", vPos);
                NGUITools.PlayGroupTween(go, 0);
                mbBuff = go.AddComponent<MBBuffGuild_Big>();
                break;
            default:
                break;
        }

        if (null != mbBuff)
        {
            mbBuff.Init(eType, vPos);
            // The tag (on the root and on the collider PlayerBall tests) and the sound apply only
            // when a buff was actually created.
            mbBuff.myCollider.tag = go.tag = GameDef.BallTag.BUFF.ToString();
            GameProcedure.PlaySound("battle_fruit1");
        }

        return mbBuff;
    }


    /// <summary>
    /// Overlap test in cell units against the collider-derived radius.
    /// </summary>
    public bool IsInRange(Vector3 pos, float radius)
    {
        return MBMap.IsInRange(CellPos, cellRadius, pos, radius);
    }


    public virtual int GetBuffType()
    {
        return meType;
    }

    /// <summary>
    /// The default hooks do nothing, so a buff type without overrides never upgrades or reacts to
    /// contact.
    /// </summary>
    public virtual void OnNewTurn(int SubRound)
    {

    }

    public virtual void OnSimulateCollisionEnter2D(PlayerBall ObjPlayer)
    {

    }
}

/// <summary>
/// 血包1号  修复15%的血量
/// </summary>
public class MBBuffHP : MBBuff
{
    private const int LEVELUP_ROUND = 2;// 跺脚几次可以升级为下一个道具

    /// <summary>
    /// Turns counted since the last upgrade check.
    /// </summary>
    private int round;

    public override void OnNewTurn(int SubRound)
    {
        ++round;
        // Example: the second OnNewTurn call reaches 2 and resets the count. If meType is below 2,
        // it then swaps this buff for type meType + 1 at the same cell.
        if (round >= LEVELUP_ROUND)
        {
            round = 0;
            if (meType < 2)
            {
                var pos = CellPos;
                int nType = meType + 1;

                Singleton<MBBuffMgr>.Instance.RemoveFromList(this);
                Singleton<MBBuffMgr>.Instance.CreateBuff( nType, pos);
                GameProcedure.PlaySound("battle_fruit2");
            }
        }
    }

    public override void OnSimulateCollisionEnter2D(PlayerBall ObjPlayer)
    {
        // Inactive players get no heal and the pickup animation does not play.
        if (!ObjPlayer.Active)
            return;

        NGUITools.PlayGroupTween(this.gameObject, 1);
        GameProcedure.PlaySound("battle_hp");

        int addHp = 0;
        // The heal uses integer math on maxHp, e.g. maxHp 250 gives 250 × 15 / 100 = 37 for type
        // 0, 75 for type 1 and 150 for type 2.
        if (meType == 0)
        {
            addHp = MBGame.Instance().maxHp * 15 / 100;
            EffectManager.Instance().AddEffectByRecycle("atlas", "hp1", Vector3.zero, MBMap.EffectRootTrans);
            EffectManager.Instance().AddEffectByRecycle("effect", "heart", transform.position, MBMap.EffectRootTrans);
        }
        else if (meType == 1)
        {
            addHp = MBGame.Instance().maxHp * 30 / 100;
            EffectManager.Instance().AddEffectByRecycle("atlas", "hp2", Vector3.zero, MBMap.EffectRootTrans);
            EffectManager.Instance().AddEffectByRecycle("effect", "heart", transform.position, MBMap.EffectRootTrans);
        }
        else if (meType == 2)
        {
            addHp = MBGame.Instance().maxHp * 60 / 100;
            EffectManager.Instance().AddEffectByRecycle("atlas", "hp3", Vector3.zero, MBMap.EffectRootTrans);
            // The largest heal shows a heart on every existing player, not just the one that
            // touched it.
            var count = MBGame.Instance().GetPlayerCount();
            for (var i = 0; i < count; ++i)
            {
                var ball = MBGame.Instance().GetPlayerByIndex(i);
                if (ball != null)
                {
                    ball.AddEffect("effect", "heart", true);
                }
            }
        }
        {
            // The hp setter caps the heal at maxHp.
            ObjPlayer.hp = ObjPlayer.hp + addHp;
        }
    }
}
    
// 攻击buff
public class MBBuffAttack_Normal : MBBuff
{
    private const int LEVELUP_ROUND = 3;    // 跺脚几次可以升级为下一个道具

    private int round;

    /// <summary>
    /// Same turn counter as the HP buff, but the upgrade comes every third turn while meType is
    /// below 4.
    /// </summary>
    public override void OnNewTurn(int SubRound)
    {
        ++round;
        if (round >= LEVELUP_ROUND)
        {
            round = 0;
            if (meType < 4)
            {
                var pos = CellPos;
                int nType = meType + 1;

                Singleton<MBBuffMgr>.Instance.RemoveFromList(this);
                Singleton<MBBuffMgr>.Instance.CreateBuff( nType, pos);
            }
        }
    }

    public override void OnSimulateCollisionEnter2D(PlayerBall ObjPlayer)
    {
        if(!ObjPlayer.Active)
            return;
        GameProcedure.PlaySound("battle_item");
        EffectManager.Instance().AddEffectByRecycle("atlas", "bufftips_attack", Vector3.zero, MBMap.EffectRootTrans);
        NGUITools.PlayGroupTween(this.gameObject, 1);
        // Attaches status 2 to the player with the values given here, then runs its round-begin
        // step at once with the player's status module.
        var status = MBStatusModule.AttachStatus(ObjPlayer, 2, 50, 2, "effect", "attackup");
        if (status != null)
        {
            status.OnRoundBegin(ObjPlayer.GetStatusModule());
        }
    }
}
