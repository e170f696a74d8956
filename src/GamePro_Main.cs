/*
 * Runs the main in-game state. The first Enter loads the UI, starts the timers and initialises the
 * game, and every Enter tries to log in to the game server through LoginGS. Run then handles, in
 * priority order, an account-change check, a wait for an Android web view and a periodic
 * keep-alive message. The first two return early, so keep-alive pauses while either is active.
 */
using System;
using msg;
using UnityEngine;

public class GamePro_Main : IGameState
{
    public bool mbIsCouldLogin = false;
    private bool mbIsHasLogin = false;
    private bool mbIsCheckingWebDone = false;
    private bool mbIsCheckingAcount = false;
    private bool mbInit = false;

    public GamePro_Main()
    {
    }
    string mCheckAcount = string.Empty;

    private CTimer m_tTimerInterval = new CTimer();

    public bool Init()
    {
        return true;
    }

    /// <summary>
    /// Setting this property also runs LoginGS, so enabling login while already in the main state
    /// sends the login at once.
    /// </summary>
    public bool IsCouldLogin
    {
        get { return mbIsCouldLogin; }
        set
        {
            mbIsCouldLogin = value;
            LoginGS();
        }
    }

    #region IGameState

    public override GAMESTATE GetStateType() { return GAMESTATE.MAIN_STATE; }
    public override void Enter()
    {
        if (!mbInit)
        {
            mbInit = true;
            float fLoadStart = Time.realtimeSinceStartup;
            NGUILoader.Instance().LoadUI(false);
            Debug.Log("NGUILoader.Instance().LoadUI(false):" + (Time.realtimeSinceStartup - fLoadStart));
            CUINotice.Instance();

            m_tTimerInterval.StartUp(0.3f);
            ResetKeepAliveTime();

            MBGame.Instance().InitGame();
        }
        else
        {
            CUINotice.Instance().Init();
        }
        // Reports entering the map to the Android side, along with the server IP resolved during
        // login.
        AndroidManager.Instance().CallStatic("OnEvent", new string[] { "identermap", GameProcedure.m_ProLogin.strIP });
        LoginGS();
        GameHandler.GetMusicHandler().Play(1);
    }
    /// <summary>
    /// Sends the login message only when login is allowed, the current state is MAIN, and either no
    /// login has been sent yet or a reconnect is pending; the reconnect flag is then cleared so the
    /// reconnect login fires once.
    /// </summary>
    public void LoginGS()
    {
        if (IsCouldLogin)
        {
            if (!mbIsHasLogin || GameProcedure.s_bIsReConnect)
            {
                if (GameProcedure.Instance().GetCurState() == GAMESTATE.MAIN_STATE)
                {
                    string acc = GameProcedure.GetAccount();
                    CMsgLoginHttp msg = new CMsgLoginHttp();
                    msg.CreateLoginMsg(acc);
                    msg.SendMsg();
                    mbIsHasLogin = true;
                    GameProcedure.s_bIsReConnect = false;
                }

            }
        }
    }

    public override void Exit()
    {
        ObjectManager.Instance().OnExitMainState();
        LuaSystem.Instance().RunScript("OnExitMainState()");
        GameProcedure.m_ProCharSel.ClearCharacter();
    }

    CTimer mTimerCheck = new CTimer();
    CTimer mTimerKeepAlive = new CTimer();
    public void ResetKeepAliveTime()
    {
        // The int overload excludes 16, so the interval is a whole number of seconds from 10 to
        // 15.
        mTimerKeepAlive.StartUp(UnityEngine.Random.Range(10, 16));
    }
    public void StartCheckWebDone()
    {
        mbIsCheckingWebDone = true;
        mTimerCheck.StartUp(0.1f);
    }

    public void StartCheckAccount(string Account)
    {
        mCheckAcount = Account;
        mbIsCheckingAcount = true;
    }
    
    public override void Run()
    {
        if (mbIsCheckingAcount)
        {
            bool bAccountReady = true;
            // While the SDK reports an account change, the check waits. When the player is logged
            // out, the wait prompt is shown: an error code of 0 abandons the check, while a
            // nonzero code keeps it waiting.
            if (AndroidManager.Instance().Call<bool>("isChanging"))
            {
                bAccountReady = false;
            }
            else if (!AndroidManager.Instance().Call<bool>("IsLogin"))
            {
                bAccountReady = false;
                LuaSystem.Instance().RunScript("CheckStartWait(true)");
                if (AndroidManager.Instance().Call<int>("GetLoginErrorCode") == 0)
                {
                    mbIsCheckingAcount = false;
                    LuaSystem.Instance().RunScript("CheckStartWait(false)");
                    return;
                }
            }
            
            if (bAccountReady)
            {
                GameProcedure.Instance().UpdateUserInfo();
                // A different account after the change forces ReLogin, while the same account just
                // ends the check.
                if (!mCheckAcount.Equals(GameProcedure.GetAccount()))
                {
                    GameProcedure.ReLogin();
                }
                mbIsCheckingAcount = false;
                LuaSystem.Instance().RunScript("CheckStartWait(false)");
            }
            return;
        }

        if (mbIsCheckingWebDone)
        {
            LuaSystem.Instance().RunScript("CheckStartWait(true)");
            // The wait prompt script runs every frame, but the web view is polled only when the
            // 0.1 s timer ticks.
            if (mTimerCheck.IsActive() && mTimerCheck.ToNextTime())
            {
                if (AndroidManager.Instance().Call<bool>("isWebViewDone"))
                {
                    mbIsCheckingWebDone = false;
                    LuaSystem.Instance().RunScript("CheckStartWait(false)");
                }
            }
            return;
        }

        if (mTimerKeepAlive.IsActive() && mTimerKeepAlive.IsTimeOut()) 
        {
            // The keep-alive timer restarts only when these conditions hold.
            if (mbIsHasLogin && !string.IsNullOrEmpty(HtttpManager.Instance().strUID)
                && !MBGame.IsInMap)
            {
                // A keep-alive is skipped, though the timer still restarts, while a request awaits
                // its reply or others are queued.
                if (!HtttpManager.Instance().IsWaitReturn() && HtttpManager.Instance().GetTobeSendCount() <=0 )
                {
                    CMsgLoginHttp msg = new CMsgLoginHttp();
                    msg.CreateAction(LOGINCMD.KEEP_ALIVE);
                    LuaNetHttp.SendMsg(false);
                }
                ResetKeepAliveTime();
            }
        }

    }

    #endregion
}
