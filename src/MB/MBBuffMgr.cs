using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MB;

/// <summary>
/// The buff pick-ups on the board. Weights and drop rates come from game.xml (buff, and buff1 when
/// HP is low). syncFlag holds the turn until the buffs are agreed: always in single player; in
/// multiplayer the room owner rolls, and the server relays the roll and then the owner's OK.
/// </summary>
public class MBBuffMgr : Singleton<MBBuffMgr>
{
    private const int FREE_TRIES = 20;

    public int mDropRate;
    public int mDropRate1;
    public bool syncFlag = true;

    private int[] mRates = new int[(int)BUFF_TYPE.MAX];
    private int[] mRates1 = new int[(int)BUFF_TYPE.MAX];
    private List<MBBuff> mListBuff = new List<MBBuff>();

    public int Count
    {
        get { return mListBuff.Count; }
    }

    public void SetBuffRate(BUFF_TYPE eType, int nRate)
    {
        mRates[(int)eType] = nRate;
    }

    public void SetBuffRate1(BUFF_TYPE eType, int nRate)
    {
        mRates1[(int)eType] = nRate;
    }

    public void PreBornBuf()
    {
        PreBorn(mDropRate, mRates);
    }

    public void PreBornBuf1()
    {
        PreBorn(mDropRate1, mRates1);
    }

    /// <summary>
    /// A buff appears with a chance of nDropRate percent, its type picked by weight, on a random
    /// cell with nothing within one cell. In multiplayer only the room owner rolls and sends it.
    /// </summary>
    private void PreBorn(int nDropRate, int[] rates)
    {
        if ((MBGame.Instance().IsMultiPlayer() && !MBGame.Instance().IsRoomOwner()) || Random.Range(0, 100) >= nDropRate)
            return;

        int total = 0;
        foreach (int rate in rates)
        {
            total += rate;
        }
        if (total <= 0)
            return;

        int roll = Random.Range(0, total);
        int nType = 0;
        while (roll >= rates[nType])
        {
            roll -= rates[nType++];
        }

        for (int i = 0; i < FREE_TRIES; i++)
        {
            Vector3 pos = new Vector3(Random.Range(1, 10), Random.Range(2, 12), 0);
            if (MBGame.Instance().GetObjInRange(null, pos, 1f).Count == 0)
            {
                if (MBGame.Instance().IsMultiPlayer())
                {
                    msg.MsgBattle MsgBattle = new msg.MsgBattle();
                    MsgBattle.CreateBuff(nType, pos);
                    MsgBattle.SendMsg();
                }
                else
                    CreateBuff(nType, pos);
                return;
            }
        }
    }

    public void ResetSyncFlag()
    {
        syncFlag = !MBGame.Instance().IsMultiPlayer();
    }

    public void CreateBuff(int eType, Vector3 cellPos)
    {
        MBBuff buff = MBBuff.CreateBuff(eType, cellPos);
        if (buff != null)
        {
            mListBuff.Add(buff);
        }
    }

    public void RemoveFromList(MBBuff buff)
    {
        mListBuff.Remove(buff);
        Object.Destroy(buff.gameObject);
    }

    // A copy, because a buff that levels up removes itself and adds its successor.
    public void OnNewTurn(int SubRound)
    {
        foreach (MBBuff buff in mListBuff.ToArray())
        {
            buff.OnNewTurn(SubRound);
        }
    }

    // A new wave scrolls to a fresh stretch of map, so the old pick-ups go.
    public void OnNewRound(int nRound)
    {
        Clear();
    }

    public void Clear()
    {
        foreach (MBBuff buff in mListBuff)
        {
            if (buff)
            {
                Object.Destroy(buff.gameObject);
            }
        }
        mListBuff.Clear();
        syncFlag = true;
    }

    public void GetBufByRange(ArrayList list, Vector3 pos, float radius)
    {
        foreach (MBBuff buff in mListBuff)
        {
            if (buff.IsInRange(pos, radius))
            {
                list.Add(buff.myCollider);
            }
        }
    }

    public void CircleCast(List<MyRaycastHit2D> list, Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance)
    {
        foreach (MBBuff buff in mListBuff)
        {
            MBMap.CircleCast(list, origin, radius, direction, distance, buff.CellPos, buff.cellRadius, buff.myCollider, buff.myTrans);
        }
    }

    /// <summary>
    /// The running ball takes the buff it touched; the buff goes once its pick-up tween (1 s)
    /// has played.
    /// </summary>
    public void OnSimulateCollisionEnter2D(PlayerBall player, GameObject hit)
    {
        MBBuff buff = mListBuff.Find(b => b.myCollider.gameObject == hit);
        if (buff == null || !player.Active)
            return;
        mListBuff.Remove(buff);
        buff.OnSimulateCollisionEnter2D(player);
        Object.Destroy(buff.gameObject, 1f);
    }
}

/// <summary>
/// The attack, speed, time and guide pick-ups: a NORMAL one becomes its BIG type after
/// LEVELUP_ROUND turns; touching one shows its tips and grants its effect.
/// </summary>
public abstract class MBBuffPickUp : MBBuff
{
    private const int LEVELUP_ROUND = 3;

    private int round;

    protected void LevelUp()
    {
        if (++round < LEVELUP_ROUND)
            return;
        var pos = CellPos;
        Singleton<MBBuffMgr>.Instance.RemoveFromList(this);
        Singleton<MBBuffMgr>.Instance.CreateBuff(meType + 1, pos);
    }

    protected void PlayPickUp(string strTips)
    {
        GameProcedure.PlaySound("battle_item");
        EffectManager.Instance().AddEffectByRecycle("atlas", strTips, Vector3.zero, MBMap.EffectRootTrans);
        NGUITools.PlayGroupTween(gameObject, 1);
    }

    // Begun at once, so it counts from the shot that took it.
    protected static void Attach(PlayerBall ObjPlayer, int id, int power, int rounds, string strEffect)
    {
        MBStatusModule.AttachStatus(ObjPlayer, id, power, rounds, "effect", strEffect).OnRoundBegin(ObjPlayer.GetStatusModule());
    }
}

// Attack up by 100% for this shot and the next.
public class MBBuffAttack_Big : MBBuffPickUp
{
    public override void OnSimulateCollisionEnter2D(PlayerBall ObjPlayer)
    {
        PlayPickUp("bufftips_attack");
        Attach(ObjPlayer, StatusFlag.AddDamage, 100, 2, "attackup");
    }
}

// When a team mate knocks this ball, it runs twice as fast and hits (status 8).
public class MBBuffSpeed_Normal : MBBuffPickUp
{
    public override void OnNewTurn(int SubRound)
    {
        LevelUp();
    }

    public override void OnSimulateCollisionEnter2D(PlayerBall ObjPlayer)
    {
        PlayPickUp("bufftips_speed");
        Attach(ObjPlayer, 8, 2, 2, "speedup");
    }
}

public class MBBuffSpeed_Big : MBBuffPickUp
{
    public override void OnSimulateCollisionEnter2D(PlayerBall ObjPlayer)
    {
        PlayPickUp("bufftips_speed");
        Attach(ObjPlayer, 8, 3, 3, "speedup");
    }
}

// Brings the special skill one turn nearer.
public class MBBuffTime_Normal : MBBuffPickUp
{
    public override void OnNewTurn(int SubRound)
    {
        LevelUp();
    }

    public override void OnSimulateCollisionEnter2D(PlayerBall ObjPlayer)
    {
        PlayPickUp("bufftips_time");
        ObjPlayer.AddNextTurn(-1);
    }
}

public class MBBuffTime_Big : MBBuffPickUp
{
    public override void OnSimulateCollisionEnter2D(PlayerBall ObjPlayer)
    {
        PlayPickUp("bufftips_time");
        ObjPlayer.AddNextTurn(-2);
    }
}

// Shows the aim guide line (status 4) at the next aim, or the next three for the big one.
public class MBBuffGuild_Normal : MBBuffPickUp
{
    public override void OnNewTurn(int SubRound)
    {
        LevelUp();
    }

    public override void OnSimulateCollisionEnter2D(PlayerBall ObjPlayer)
    {
        PlayPickUp("bufftips_guild");
        Attach(ObjPlayer, 4, 0, 2, "guide");
    }
}

public class MBBuffGuild_Big : MBBuffPickUp
{
    public override void OnSimulateCollisionEnter2D(PlayerBall ObjPlayer)
    {
        PlayPickUp("bufftips_guild");
        Attach(ObjPlayer, 4, 0, 4, "guide");
    }
}
