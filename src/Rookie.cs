using MB;
using UnityEngine;

/// <summary>
/// The battle tutorial. The first time a situation comes up (remembered in PlayerPrefs), its step
/// from the rookie table opens in UIBattleRookie. A paused step freezes the battle and lets the
/// event go on after OK; an unpaused one (BOSSDIE at the win) takes the event over and runs the
/// win again on OK.
/// </summary>
internal class Rookie : Singleton<Rookie>
{
    private const string PREFS_KEY = "BattleRookie";

    private BattleRookieAttr mCur;
    private bool mbPause;

    private bool Show(RookieType eType, bool bPause)
    {
        string key = PREFS_KEY + (int)eType;
        BattleRookieAttr attr = Singleton<MBCfg>.Instance.GetBattleRookie((int)eType);
        if (mCur != null || attr == null || MBGame.Instance().IsMultiPlayer() || PlayerPrefs.GetInt(key, 0) != 0)
            return false;
        PlayerPrefs.SetInt(key, 1);
        mCur = attr;
        mbPause = bPause;
        if (bPause)
            MBGame.Pause();
        UIBattleRookie.Instance.Open(attr);
        return true;
    }

    // Runs every frame while the active ball aims; true holds the frame.
    public bool DoBattle()
    {
        PlayerBall player = MBGame.Instance().CurActivePlayer;
        MonsterBall boss = MBGame.Instance().GetBoss();
        return mCur != null
            || Show(RookieType.FIRST_BATTLE, true)
            || (player.IsThroughBall() && Show(RookieType.THROUGH_BALL, true))
            || (boss != null && !boss.IsDead() && Show(RookieType.BOSS, true))
            || (MBBuffMgr.Instance.Count > 0 && Show(RookieType.BUFF, true))
            || (player.IsOffSkillAvilable() && Show(RookieType.OFFSKILL, true));
    }

    public bool DoBattleRookie(RookieType eType, MyRaycastHit2D hit, bool bPause = true)
    {
        return Show(eType, bPause) && !bPause;
    }

    public void OnOK()
    {
        if (mCur == null)
            return;
        RookieType eType = (RookieType)mCur.type;
        mCur = null;
        if (mbPause && MBGame.IsInMap)
            MBGame.Resume();
        if (eType == RookieType.BOSSDIE)
            MBGame.Instance().Win();
    }
}
