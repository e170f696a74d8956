/*
 * Drives one player ball in a turn-based bouncing battle. It turns the player's drag into an aimed
 * launch, then on each step predicts the collisions along the next stretch of movement and
 * resolves them against walls, monsters and their weak points, other player balls, buffs, gravity
 * fields, black holes, land mines and damage walls. Run calls UpdateEx for end-of-shot bookkeeping
 * and then Simulate, whose SimulateEnter gathers hits with GetEnterTrriger before SimulateMove
 * advances CellPos and the trigger handlers react. Passive attributes loaded from config into a
 * four-slot array decide which obstacles are ignored and scale damage, some only once the
 * shaped-charge value reaches a threshold. The offensive skill counts down over turns in
 * m_NextTurn, is armed by showing the go control, and fires through DoOffensiveSkill at hits,
 * bounces and launch. In multiplayer, aiming and launching are sent as battle messages instead of
 * starting the shot locally.
 */
using UnityEngine;
using MB;
using msg;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerBall : Ballbase
{
    /// <summary>
    /// Number of passive attribute slots. OnStart fills slot i from the ball config key
    /// sp_attr(i+1), so keys sp_attr1 to sp_attr4 are read, and every passive query loops over
    /// exactly this many slots.
    /// </summary>
    const int MAX_PASSIVEATTR = 4;

    /// <summary>
    /// Set by BeginFight when the ball is launched and cleared in UpdateEx only once the ball has
    /// stopped and no game action is running. While it is set, the press, drag and release handlers
    /// and TurnGoStatus ignore input.
    /// </summary>
    bool mbHasBeenShot = false;
    /// <summary>
    /// True from a press that passed MBMap.HitTest in OnPressed until the release in OnUnPressed.
    /// OnDrag and OnUnPressed return early without it, and UpdateEx uses it to keep sending the
    /// arrow angle while a multiplayer player is aiming.
    /// </summary>
    bool m_bHittest = false;

    /// <summary>
    /// Friend-skill icon on the ball (child bg3_e_hero), hidden by ShowIcon(false) at start.
    /// </summary>
    UISprite mSkillSprite;

    /// <summary>
    /// Hero textures faded and restored by the PlayOffensiveSkill cutscene; mSprite is bg_e_hero
    /// and mSpriteBg is bg2_e_hero, both sized in Init.
    /// </summary>
    UITexture mSprite;
    UITexture mSpriteBg;

    GameObject mTurnObjNum;
    GameObject mBtnObj;
    /// <summary>
    /// The active state of this control works as the "offensive skill armed" flag for the whole
    /// class: DoOffensiveSkill, IsThroughBall, the stay checks for FIRSTHIT_MONSTER_STOP, the
    /// EVERYHIT_WALL bonus and the shot message all test mGoObj.activeInHierarchy.
    /// </summary>
    GameObject mGoObj;
    /// <summary>
    /// Countdown label for the multiplayer aiming time, driven by UpdateMultiTime.
    /// </summary>
    UILabel mMultiTime;
    UILabel mTurnNumLabel;

    msg.BattleSoldier mData;
    /// <summary>
    /// Walls struck during the current shot. It is reset in BeginFight and scales monster damage
    /// when the armed skill's type is EVERYHIT_WALL.
    /// </summary>
    int hitWallNum;
    /// <summary>
    /// Most recent ball this one struck, set both for player pushes and for monster hits.
    /// </summary>
    Ballbase lastBall;
    /// <summary>
    /// First monster met in the current turn, recorded when MeetNum is still 0 (MeetNum is reset in
    /// ToMyTrun).
    /// </summary>
    Ballbase firstMeetBall;
    /// <summary>
    /// RealTime deadline for aiming in multiplayer, set 18 seconds ahead by SetMultiTimeStart and
    /// checked by IsLocalTimeOut.
    /// </summary>
    float m_endTime;
    /// <summary>
    /// True for the first simulation step after a launch, and on a ball pushed by another player.
    /// It lets GetEnterTrriger and GetRayHit react to colliders the ball already overlaps.
    /// SimulateEnter clears it after every step, so those overlap reactions happen at most once.
    /// </summary>
    bool mbBeginFight;
    /// <summary>
    /// Set when a multiplayer shot message is sent and cleared by BeginFight, so TurnGoStatus
    /// cannot toggle the skill while that shot is pending.
    /// </summary>
    bool mbSkillLock;
    /// <summary>
    /// Elements start null and are created in OnStart. Every passive query indexes all four slots,
    /// so those queries must not run before OnStart.
    /// </summary>
    PASSIVEATTR[] mVecPassiveAttr = new PASSIVEATTR[MAX_PASSIVEATTR];

    /// <summary>
    /// Shared static buffer returned by GetEnterTrriger. It is cleared on every call from any
    /// PlayerBall, so a caller must finish with the list before the next call.
    /// </summary>
    static List<MyRaycastHit2D> s_result = new List<MyRaycastHit2D>(8);

    /// <summary>
    /// Set by FriendSkillEmit so the friend skill fires only once per turn; reset in ToMyTrun and
    /// OnReborn. OnPlayerHit also reads it on the struck ball to choose between a queued push and a
    /// direct velocity change.
    /// </summary>
    public bool bFriendSkillEmit { get; set; }
    /// <summary>
    /// Charge level written by MBUIBattle.StopCharged when a long enough drag is released. Type-7
    /// passive entries take effect only while it is at least their fTriggerValue.
    /// </summary>
    float mfShapedCharged = 0;

    public float ShapedCharged
    {
        get { return mfShapedCharged; }
        set { mfShapedCharged = value; }
    }

    /// <summary>
    /// True means the ball passes through monsters instead of bouncing. Normally that is bouncetype
    /// 1, but while the skill is armed with off-type TRANSFORM the result is inverted: bouncetype 1
    /// then gives false, and any other bouncetype gives true.
    /// </summary>
    public override bool IsThroughBall()
    {
        if ( mGoObj.activeInHierarchy && GetSkillModule().GetOffSkillParam().eOffType == OffExecuteType.TRANSFORM)
        {
            return CfgData.typeData.bouncetype != 1;
        }

        return CfgData.typeData.bouncetype == 1;
    }

    /// <summary>
    /// Status 10 alone is enough. Otherwise the slots are scanned in order and the first entry of
    /// type 4 wins, as does a type-7 entry with trigger type 4 whose threshold the charge has
    /// reached. For example, threshold 50 with a charge of exactly 50 passes, because the test is
    /// &gt;=.
    /// </summary>
    public bool IsIgnoreBlackHole()
    {
        if (GetStatusModule().TestStatus(10))
        {
            return true;
        }

        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i].nType == 4)
            {
                return true;
            } 

            if (mVecPassiveAttr[i].nType == 7 &&
                mVecPassiveAttr[i].nTriggerType == 4 &&
                mfShapedCharged >= mVecPassiveAttr[i].fTriggerValue)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same scan as IsIgnoreBlackHole for type 6, with no status shortcut. In the type-7 branch
    /// nTriggerType names the direct type, so a charged entry acts like the direct one only above
    /// its threshold.
    /// </summary>
    public bool IsIgnoreGravity()
    {
        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i].nType == 6)
            {
                return true;
            }

            if (mVecPassiveAttr[i].nType == 7 &&
                mVecPassiveAttr[i].nTriggerType == 6 &&
                mfShapedCharged >= mVecPassiveAttr[i].fTriggerValue)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Same scan for type 1. GetEnterTrriger uses it to skip land-mine hits.
    /// </summary>
    public bool IsHasFly()
    {
        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i].nType == 1)
            {
                return true;
            }

            if (mVecPassiveAttr[i].nType == 7 &&
                mVecPassiveAttr[i].nTriggerType == 1 &&
                mfShapedCharged >= mVecPassiveAttr[i].fTriggerValue)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Same scan for type 5. OnTriggerEnterLandMine uses it to remove a mine without letting it
    /// attack.
    /// </summary>
    public bool IsMineSweeping()
    {
        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i].nType == 5)
            {
                return true;
            }

            if (mVecPassiveAttr[i].nType == 7 &&
                mVecPassiveAttr[i].nTriggerType == 5 &&
                mfShapedCharged >= mVecPassiveAttr[i].fTriggerValue)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Same scan for type 2. OnTriggerEnterDamageWall returns before any damage when it matches.
    /// </summary>
    public bool IsIgnoreDamageWall()
    {
        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i].nType == 2)
            {
                return true;
            }

            if (mVecPassiveAttr[i].nType == 7 &&
                mVecPassiveAttr[i].nTriggerType == 2 &&
                mfShapedCharged >= mVecPassiveAttr[i].fTriggerValue)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// On a type-3 match, or a charged type-7 entry with trigger type 3, writes that entry's nValue
    /// into nTimes, which callers use as a damage multiplier. Without a match nTimes keeps the
    /// caller's value, so callers start it at 0.
    /// </summary>
    public bool IsBreakShield(ref float nTimes)
    {
        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i].nType == 3)
            {
                nTimes = mVecPassiveAttr[i].nValue;
                return true;
            }

            if (mVecPassiveAttr[i].nType == 7 &&
                mVecPassiveAttr[i].nTriggerType == 3 &&
                mfShapedCharged >= mVecPassiveAttr[i].fTriggerValue)
            {
                nTimes = mVecPassiveAttr[i].nValue;
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Like IsBreakShield, but the entry's nRace must also equal nRace. The first matching slot
    /// wins, so two matching entries never stack.
    /// </summary>
    public bool IsDevilKiller(int nRace, ref float nTimes)
    {
        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i].nType == 51 &&
                mVecPassiveAttr[i].nRace == nRace)
            {
                nTimes = mVecPassiveAttr[i].nValue;
                return true;
            }

            if (mVecPassiveAttr[i].nType == 7 &&
                mVecPassiveAttr[i].nTriggerType == 51 &&
                mfShapedCharged >= mVecPassiveAttr[i].fTriggerValue &&
                mVecPassiveAttr[i].nRace == nRace)
            {
                nTimes = mVecPassiveAttr[i].nValue;
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Same pattern for type 52. The entry's nRace field holds the base type that is compared with
    /// nBaseType.
    /// </summary>
    public bool IsBaseTypeKiller(int nBaseType, ref float nTimes)
    {
        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i].nType == 52 &&
                mVecPassiveAttr[i].nRace == nBaseType)
            {
                nTimes = mVecPassiveAttr[i].nValue;
                return true;
            }

            if (mVecPassiveAttr[i].nType == 7 &&
                mVecPassiveAttr[i].nTriggerType == 52 &&
                mfShapedCharged >= mVecPassiveAttr[i].fTriggerValue &&
                mVecPassiveAttr[i].nRace == nBaseType)
            {
                nTimes = mVecPassiveAttr[i].nValue;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True for any type-7 entry, whatever its trigger type or the current charge. OnDrag and
    /// OnUnPressed use it to drive the charge bar.
    /// </summary>
    public bool IsShapedCharge()
    {
        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i].nType == 7)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Copies the threshold and name of the first type-7 entry. With no such entry both refs keep
    /// their incoming values.
    /// </summary>
    public void GetShapedChargeValue(ref float fTriggerValue,ref string strname)
    {
        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i].nType == 7)
            {
                fTriggerValue = mVecPassiveAttr[i].fTriggerValue;
                strname = mVecPassiveAttr[i].name;

                return;
            }
        }
    }

    /// <summary>
    /// Picks one of two shared arrow transforms from the current IsThroughBall. Arming or disarming
    /// a TRANSFORM skill therefore switches which arrow the aiming code moves.
    /// </summary>
    Transform myArrowTrans
    {
        get { return IsThroughBall() ? MBGame.ThroughArrow() : MBGame.ReflectArrow(); }
    }
    
    /// <summary>
    /// Must be called with the battle data before anything else. The base Init runs first, the stat
    /// bonuses are copied before hp is set to maxHp, both hero textures are sized to the grid, and
    /// OnStart then wires the HUD and loads the passives.
    /// </summary>
    public void Init(int _id, int _idType, msg.BattleSoldier data, int nIndex)
    {
        Init(_id, _idType, BallObjDef.Player, 1, nIndex);
        idUser = data.iduser;
        nAppedLuckValue = data.nLuckValue;
        nAppedLifeValue = data.nLifeValue;
        nAppedAttackValue = data.nAttackValue;
        nAppedSpeedValue = data.nSpeedValue;
        mHp = maxHp;
        mData = data;
        
        GameObject obj1 = NGUITools.FindChild(gameObject, "bg_e_hero").gameObject;
		UITexture tex1 = obj1.GetComponent<UITexture> ();
        tex1.mainTexture = WWWLoader.Instance().GetResource<Texture>("effect", CfgData.typeData.strBall);
		// Pixel size becomes cells by dividing by CELLPIXEL, then local units by multiplying by
		// cellLocalLen, and is divided by the object's x scale so the drawn size follows the map
		// grid rather than the parent scale.
		tex1.width = Mathf.RoundToInt (tex1.mainTexture.width / CELLPIXEL * MBMap.cellLocalLen / myTrans.localScale.x);
		tex1.height = Mathf.RoundToInt (tex1.mainTexture.height / CELLPIXEL * MBMap.cellLocalLen / myTrans.localScale.x);

        obj1 = NGUITools.FindChild(gameObject, "bg2_e_hero").gameObject;
		UITexture tex2 = obj1.GetComponent<UITexture> ();
		// The background texture reuses the same image and size as the hero texture.
		tex2.mainTexture = tex1.mainTexture;
		tex2.width = tex1.width;
		tex2.height = tex1.height;

        OnStart();
    }

	/// <summary>
	/// Binds the ball to its numbered HUD controls, sets up the friend and offensive skills, loads
	/// the passive attributes from config, and ends in the stand state.
	/// </summary>
	protected void OnStart()
    {
        // The PLAYER tag is what GetEnterTrriger, GetRayHit and SimulateEnter test to tell player
        // balls apart from monsters, buffs and walls.
        myTrans.tag = "PLAYER";

        GetSkillModule().InitFriendSkill(CfgData.typeData.idFriendSkill);
        GetSkillModule().InitOffSkill(CfgData.typeData.idOffSkill);

        if (!TestEffect("effect", "blink"))
            AddEffect("effect", "blink", false);
        // HUD controls are looked up by name with index+1, so the ball at index 0 uses
        // battle_trun1, Label_h_battle1, head_battle1 and go_battle1.
        mTurnObjNum = MyGui.GetCtrl("battle_trun" + (index+1));
		mTurnNumLabel = MyGui.GetLabel("Label_h_battle" + (index+1));
        mBtnObj = MyGui.GetCtrl("head_battle" + (index+1));
        mGoObj = MyGui.GetCtrl("go_battle" + (index+1));
        mMultiTime = MyGui.FindChildLabel(gameObject, "Label_player");
        mMultiTime.gameObject.SetActive(false);
        // A long press on the head button runs a Lua call that opens the attribute view for this
        // idType; the UIMessage added below closes it on release.
        mBtnObj.GetComponent<UIMessage>().functionLuaLongPress = "CheckLoadLua('window_battleattribute');CUIBattleAttr:OnHeadLook(" + idType + ")";

        NGUITools.PlayGroupTween(mBtnObj, 4);
        // DoActive branches on the _Active field rather than on its argument, so this call only
        // resets the visual state to match the current field.
        DoActive(false);

        UIMessage msg = mBtnObj.AddComponent<UIMessage>();
        msg.trigger = UIMessage.Trigger.OnRelease;
        msg.functionLua = "CheckLoadLua('window_battleattribute');CUIBattleAttr:OnHeadLookClose(" + idType + ")";

        UISprite sprite1 = MyGui.GetSprite("pic_h_battle" + (index + 1));
        UISprite sprite2 = MyGui.GetSprite("bg3_h_battle" + (index + 1));
        UISprite sprite3 = MyGui.GetSprite("bg_h_battle" + (index + 1));
        // idType / 1000 is the row id used for every ball config lookup. Integer division drops
        // the remainder, so 12003 and 12999 both read row 12.
        NGUITools.SetSprite(sprite1, GameProcedure.GetData("ball", idType / 1000, "icon_atlas"),
            GameProcedure.GetData("ball", idType / 1000, "icon"));
        NGUITools.SetSprite(sprite2, "battle2", "quality" + GameProcedure.GetData("ball", idType / 1000, "base_type"));
        NGUITools.SetSprite(sprite3, "battle2", "att_" + GameProcedure.GetData("ball", idType / 1000, "base_type"));

        Transform trans = NGUITools.FindChild(gameObject, "bg3_e_hero");
        mSkillSprite = trans.GetComponent<UISprite>();
        trans = NGUITools.FindChild(gameObject, "bg_e_hero");
        mSprite = trans.GetComponent<UITexture>();
        trans = NGUITools.FindChild(gameObject, "bg2_e_hero");
        mSpriteBg = trans.GetComponent<UITexture>();

        // Only the first friend skill's icon is shown; with no friend skills the sprite keeps its
        // default.
        if (CfgData.typeData.idFriendSkill.Length > 0)
        {
            MB.SkillParam sp = Singleton<MB.MBCfg>.Instance.GetSkillData(CfgData.typeData.idFriendSkill[0]);
            MyGui.SetSprite(mSkillSprite, sp.atlas, sp.icon);
        }

        velocity = Vector3.zero;
        ShowIcon(false);

        // The countdown starts at the offensive skill's CD and is shown right away, with the go
        // control hidden.
        m_NextTurn = GetSkillModule().GetOffCD();
        mGoObj.SetActive(false);
        mTurnObjNum.SetActive(true);
        mTurnNumLabel.text = m_NextTurn.ToString();
        NGUITools.StopUITween(mTurnObjNum, true);

        trans = NGUITools.FindChild(gameObject, "bg4_e_hero");
        // In multiplayer the badge sprite is named from the player's position plus one followed by
        // "p", so position 0 shows "1p".
        if (MBGame.Instance().IsMultiPlayer())
        {
            UISprite sprite = trans.GetComponent<UISprite>();
            MyGui.SetSprite(sprite, "effect", (MBGame.Instance().GetPlayerPos(idUser) + 1) + "p");
            trans.gameObject.SetActive(true);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }

        int nID = idType / 1000;
        // Each slot is reset to zeros and an empty name first, so nothing from an earlier OnStart
        // survives. A missing or non-positive sp_attr id leaves type 0, which no passive query
        // matches. int.Parse and float.Parse throw a FormatException on malformed config text.
        for (int i = 0; i < MAX_PASSIVEATTR; ++i)
        {
            if (mVecPassiveAttr[i] == null)
            {
                mVecPassiveAttr[i] = new PASSIVEATTR();
            }

            mVecPassiveAttr[i].nType = 0;
            mVecPassiveAttr[i].nValue = 0;
            mVecPassiveAttr[i].nRace = 0;
            mVecPassiveAttr[i].nTriggerType = 0;
            mVecPassiveAttr[i].fTriggerValue = 0;
            mVecPassiveAttr[i].name = string.Empty;
            string strData = GameProcedure.GetData("ball", nID, "sp_attr" + (i + 1));
            if (string.IsNullOrEmpty(strData))
            {
                continue;
            }

            int nAttrID = int.Parse(strData);
            if (nAttrID <= 0)
            {
                continue;
            }

            strData = GameProcedure.GetData("ballattr", nAttrID, "type");
            if (!string.IsNullOrEmpty(strData))
            {
                mVecPassiveAttr[i].nType = int.Parse(strData);
            }

            strData = GameProcedure.GetData("ballattr", nAttrID, "value");
            if (!string.IsNullOrEmpty(strData))
            {
                mVecPassiveAttr[i].nValue = float.Parse(strData);
            }

            strData = GameProcedure.GetData("ballattr", nAttrID, "race");
            if (!string.IsNullOrEmpty(strData))
            {
                mVecPassiveAttr[i].nRace = int.Parse(strData);
            }

            strData = GameProcedure.GetData("ballattr", nAttrID, "triggertype");
            if (!string.IsNullOrEmpty(strData))
            {
                mVecPassiveAttr[i].nTriggerType = int.Parse(strData);
            }

            strData = GameProcedure.GetData("ballattr", nAttrID, "triggervalue");
            if (!string.IsNullOrEmpty(strData))
            {
                mVecPassiveAttr[i].fTriggerValue = float.Parse(strData);
            }

            strData = GameProcedure.GetData("ballattr", nAttrID, "name"); 
            if (!string.IsNullOrEmpty(strData))
            {
                mVecPassiveAttr[i].name = strData;
            }
        }

        // Enters the stand state, passing a random value from 0 to 1.
        ChangeState(PlayState.stand, UnityEngine.Random.Range(0f, 1f));
    }

    /// <summary>
    /// Returns a revived ball to the stand state with its friend skill re-armed for the turn and
    /// FlagCollect set, then plays the hurt HUD.
    /// </summary>
    public void OnReborn()
    {
        bFriendSkillEmit = false;
        FlagCollect = true;
        ChangeState(PlayState.stand, true);

        PlayHurtHud();
    }

    /// <summary>
    /// While active, swaps the blink effect for the current effect, brings the ball to the top and
    /// plays tween group 3 on the head button. Otherwise it reverses all of that with group 4,
    /// adding blink only if it is not already present.
    /// </summary>
    public override void DoActive(bool bActive)
    {
        if (_Active)
        {
            AddEffect("effect", "current", false);
            DelEffect("effect", "blink");
            BringToTop(true);
            NGUITools.PlayGroupTween(mBtnObj, 3);
        }
        else
        {
            DelEffect("effect", "current");
            if (!TestEffect("effect", "blink"))
                AddEffect("effect", "blink", false);
            BringToTop(false);
            NGUITools.PlayGroupTween(mBtnObj, 4);
        }
    }

    public void ShowIcon(bool bShow)
    {
        mSkillSprite.cachedGameObject.SetActive(bShow);
    }

    public bool HasBeenShot()
    {
        return mbHasBeenShot;
    }

    /// <summary>
    /// Toggles between showing the go control (skill armed) and the turn countdown. This works only
    /// for the local player's ball, before launch, with no multiplayer shot pending and with the
    /// countdown at 0.
    /// </summary>
    public void TurnGoStatus()
    {
        if (mbHasBeenShot || mbSkillLock || !IsOffSkillAvilable() || !IsMine())
        {
            return;
        }

        bool bShowGo = mGoObj.activeInHierarchy;
        mGoObj.SetActive(!bShowGo);
        mTurnObjNum.SetActive(bShowGo);

        GameProcedure.PlaySound("batle_ready1");
    }

    /// <summary>
    /// Flushes the damage-number HUDs: they are played, then recycled after 0.5 s. If the skill was
    /// armed, it is also disarmed and the countdown restarts from the skill's CD. If it was not
    /// armed, the countdown is left unchanged.
    /// </summary>
    public void ResetCD()
    {
        StartCoroutine(PlayDynamicHudEnd());
        
        if (!mGoObj.activeInHierarchy)
        {
            return;
        }

        mGoObj.SetActive(false);
        mTurnObjNum.SetActive(true);
        m_NextTurn = GetSkillModule().GetOffCD();
        mTurnNumLabel.text = m_NextTurn.ToString();
        NGUITools.StopUITween(mTurnObjNum, true);
    }

    /// <summary>
    /// Always shows the countdown and hides go. The tween group index is the TurnType cast to int,
    /// and OK replaces the number with the text OK and plays a sound.
    /// </summary>
    public override void PlayTurnNum(int nNum, TurnType type)
    {
        mGoObj.SetActive(false);
        mTurnObjNum.SetActive(true);

        switch (type)
        {
            case TurnType.Begin:
                mTurnNumLabel.text = nNum.ToString();
                NGUITools.PlayGroupTween(mTurnObjNum, (int)type);
                break;
            case TurnType.Change:
                NGUITools.PlayGroupTween(mTurnObjNum, (int)type);
                mTurnNumLabel.text = nNum.ToString();
                break;
            case TurnType.OK:
                GameProcedure.PlaySound("battle_ok");
                NGUITools.PlayGroupTween(mTurnObjNum, (int)type);
                mTurnNumLabel.text = "OK";
                break;
        }
    }

    /// <summary>
    /// Fires the friend skill once per turn; a repeat call before the flag is reset does nothing.
    /// </summary>
    public void FriendSkillEmit(float fTime)
    {
        if (bFriendSkillEmit)
        {
            return;
        }

        bFriendSkillEmit = true;
        
        GameProcedure.PlaySound("battle_touch");
        GetSkillModule().FriendSkillEmit(fTime);
    }
    

    /// <summary>
    /// Flips each velocity component that points into a wall the circle already touches. For
    /// example, (-3, 2) at the left wall becomes (3, 2). The return value says whether any
    /// component was flipped. The method is static so GetRayHit, OnPlayerHit and CalcWakeUpTrigger
    /// can share it.
    /// </summary>
    public static bool CalcDir(ref Vector2 dir, Vector3 pos, float cellRadius)
    {
        bool bRef = false;
        if (dir.x < 0 && MBGame.Instance().IsInLeftWall(pos, cellRadius))
        {
            dir.x = -dir.x;
            bRef = true;
        }

        if (dir.x > 0 && MBGame.Instance().IsInRightWall(pos, cellRadius))
        {
            dir.x = -dir.x;
            bRef = true;
        }

        if (dir.y > 0 && MBGame.Instance().IsInUpWall(pos, cellRadius))
        {
            dir.y = -dir.y;
            bRef = true;
        }

        if (dir.y < 0 && MBGame.Instance().IsInDownWall(pos, cellRadius))
        {
            dir.y = -dir.y;
            bRef = true;
        }

        return bRef;
    }

    /// <summary>
    /// Pushes the struck player ball and leaves this ball's own velocity unchanged. The push has
    /// length 5 and follows the hitter's direction. It is turned 90 degrees one way or the other
    /// when the hit is glancing, that is, when the angle between the contact offset and the
    /// velocity rounds to 6 to 174 degrees.
    /// </summary>
    public void OnPlayerHit(MyRaycastHit2D hit)
    {
        PlayerBall other = hit.transform.GetComponent<PlayerBall>();
        lastBall = other;

        Vector3 point = hit.point;
        Vector3 oldVelocity = velocity;
        Vector2 delayVel = Vector2.zero;

        //calc
        float angle = Vector2.Angle(point - CellPos, velocity);
        if (Mathf.RoundToInt(angle) > 5 && Mathf.RoundToInt(angle) < 175)
        {
            // The side is chosen by testing whether turning the contact offset by +angle lines up
            // with the velocity direction; if it does the push turns -90 degrees, otherwise +90.
            if (velocity.normalized == (Quaternion.Euler(0, 0, angle) * (point - CellPos)).normalized)
            {
                delayVel = Quaternion.Euler(0, 0, -90) * (oldVelocity).normalized * 5;
            }
            else
            {
                delayVel = Quaternion.Euler(0, 0, 90) * (oldVelocity).normalized * 5;
            }
        }
        else
        {
            delayVel = (oldVelocity).normalized * 5;
        }

        // Status 8 on the struck ball scales the push by its Power and sets BeActive, which lets
        // that ball damage monsters even though it is not the shooter.
        MBStatus ts = other.GetStatusModule().GetStatus(8);
        if (ts != null)
        {
            delayVel *= ts.Power;
            other.BeActive = true;
        }

        // The pushed ball reacts to colliders it already overlaps on its next step.
        other.mbBeginFight = true;
        
        // The first push in a turn also fires the other ball's friend skill and queues a timed
        // move event. After that, the push only sets its velocity, flipped away from any wall it
        // touches.
        if (!other.bFriendSkillEmit)
        {
            MoveOtherByHit(other, oldVelocity, delayVel);
        }
        else
        {
            Vector2 dir = delayVel;
            CalcDir(ref dir, other.CellPos, other.cellRadius);
            other.velocity = dir;
        }
    }

    /// <summary>
    /// Applies wall flips to this ball's own velocity. On a flip, refMinus is taken off as a
    /// fraction of speed, so refMinus 0.1 keeps 90 percent.
    /// </summary>
    public void CalcWakeUpTrigger()
    {
        Vector2 dir = velocity;
        bool refwall = CalcDir(ref dir, CellPos, cellRadius);

        velocity = dir;

        if (refwall)
        {
            velocity *= (1 - MBCfg.refMinus);
            GameProcedure.PlaySound("battle_wall");
            EffectManager.Instance().AddEffectByRecycle("wallref", myTrans.position);
        }
    }

    public Ballbase GetFirstMeetBall()
    {
        return firstMeetBall;
    }

    public Ballbase GetLastHitBall()
    {
        return lastBall;
    }

    /// <summary>
    /// Weak-point hit found while settling a ball that came to rest inside a monster. A through
    /// ball skips a weak point already hit from the same direction. Otherwise it counts a hit, runs
    /// HIT_WEEKPOINT, deals weak damage and plays the through or bounce effects.
    /// </summary>
    void OnThroughEnd(MyRaycastHit2D hit)
    {
        Ballbase obj = hit.transform.GetComponent<Ballbase>();
        if (obj == null)
        {
            return;
        }

        if (IsThroughBall())
        {
            if (obj.IsLastHitWeak(lastNormalVelocity))
            {
                return;
            }
        }

        EffectManager.Instance().AddEffectByRecycle("foible", hit.transform.position);
        obj.SaveWeakHitInfo(lastNormalVelocity.normalized);

        HitNum++;
        DoOffensiveSkill(OffExecuteType.HIT_WEEKPOINT); 

        int damage = MBDamageFormula.CalcWeakDamage(this, obj);
        obj.AddDamage(damage);

        if (IsThroughBall())
        {
            GameObject eff = EffectManager.Instance().AddCellEffectByRecycle("throughhit", hit.transform.position);
            // Vector2.Angle is unsigned (0 to 180), so it is negated for downward travel to give a
            // signed angle. For example, direction (1, -1) gives -45 degrees.
            float angle = Vector2.Angle(new Vector2(1, 0), lastNormalVelocity);
            angle = lastNormalVelocity.y < 0 ? -angle : angle;
            eff.transform.localRotation = Quaternion.Euler(0, 0, angle);

            if (obj.IsDead())
                GameProcedure.PlaySound("battle_cut2");
            else
                GameProcedure.PlaySound("battle_cut1");
        }
        else
        {
            EffectManager.Instance().AddCellEffectByRecycle("refhit", hit.transform.position);
            DoOffensiveSkill(OffExecuteType.EVERY_REF);

            GameProcedure.PlaySound("battle_hit3");
        }
    }

    /// <summary>
    /// Runs when the ball comes to rest. If it rests inside an enemy collider, it casts backward
    /// from a point 10 units ahead along the last travel direction to find where it entered. On the
    /// way it applies a through ball's weak-point hit, then moves CellPos just outside the entry
    /// point.
    /// </summary>
    void CalcEndThroughPos()
    {
        Collider2D collider = MBGame.Instance().IsInEnemyRange(CellPos, cellRadius);

        if (collider == null)
        {
            return;
        }

        var results = MBGame.Instance().CircleCastAll(this, CellPos + lastNormalVelocity * 10, cellRadius, -lastNormalVelocity, 100);
        if (results == null)
        {
            return;
        }

        for (int i = 0; i < results.Count; ++i)
        {
            MyRaycastHit2D hit = results[i];
            if (IsThroughBall() && hit.transform == collider.transform && hit.collider.name == "weak")
            {
                OnThroughEnd(hit);
            }

            if (hit.collider == collider)
            {                
                // With the FIRSTHIT_MONSTER_STOP skill armed, the ball is left where it stopped
                // inside the monster.
                if (mGoObj.activeInHierarchy)
                {
                    if (GetSkillModule().GetOffSkillParam().eOffType == OffExecuteType.FIRSTHIT_MONSTER_STOP)
                    {                        
                        break;
                    }
                }

                // Offset is radius + 0.01 from GetPosByHit plus another 0.1 along the normal, so
                // the settled ball does not overlap the collider on the next cast.
                CellPos = GetPosByHit(hit.point, hit.normal) + hit.normal * 0.1f;
                myTrans.position = MBMap.CellToWorld(CellPos);
                break;
            }
        }
    }

    /// <summary>
    /// The reflection keeps the speed, then loses refMinus as a fraction. The ball is moved clear
    /// of the wall, EVERY_REF runs and the wall count used by the EVERYHIT_WALL bonus goes up.
    /// </summary>
    public void OnTriggerEnterWall(MyRaycastHit2D hit)
    {
        Vector2 point = hit.point;
        velocity = Vector3.Reflect(velocity, hit.normal).normalized * velocity.magnitude;
        velocity *= (1 - MBCfg.refMinus);
        CellPos = GetPosByHit(hit.point, hit.normal);

        GameProcedure.PlaySound("battle_wall");
        EffectManager.Instance().AddCellEffectByRecycle("wallref", point);

        DoOffensiveSkill(OffExecuteType.EVERY_REF);
        hitWallNum++;

        // Every damage wall overlapping the new position deals damage. Each gets the same wall
        // hit, so their numbers share the HUD keyed by that wall collider.
        ArrayList result = MBGame.Instance().GetDamageWallsInRange(CellPos, cellRadius);
        for (int i = 0; i < result.Count; ++i)
        {
            OnTriggerEnterDamageWall(hit, result[i] as DamageWall);
        }
    }

    /// <summary>
    /// Ignored unless this ball is the shooter or was activated by a push. A through ball skips a
    /// weak point it already hit from the same direction.
    /// </summary>
    public void OnTriggerEnterMonsterWeak(MyRaycastHit2D hit)
    {
        if (!Active && !BeActive)
        {
            return;
        }

        Ballbase obj = hit.transform.GetComponent<Ballbase>();
        if (obj == null)
        {
            return;
        }

        if (IsThroughBall())
        {
            if (obj.IsLastHitWeak(velocity.normalized))
            {
                return;
            }
        }

        obj.SaveWeakHitInfo(velocity.normalized);
        HitNum++;
        // The first monster met in a turn is recorded and fires FIRSTMEET_MONSTER before the count
        // is increased.
        if (MeetNum == 0)
        {
            firstMeetBall = obj;
            DoOffensiveSkill(OffExecuteType.FIRSTMEET_MONSTER);
        }
        MeetNum++;
        DoOffensiveSkill(OffExecuteType.HIT_WEEKPOINT);


        int damage = MBDamageFormula.CalcWeakDamage(this, obj);
        EffectManager.Instance().AddCellEffectByRecycle("foible", hit.point);
        obj.AddDamage(damage);
        // An armed FIRSTHIT_MONSTER_STOP skill forces the bounce path even for a through ball.
        bool stay = false;
        if (mGoObj.activeInHierarchy && GetSkillModule().GetOffSkillParam().eOffType == OffExecuteType.FIRSTHIT_MONSTER_STOP)
        {
            stay = true;
        }

        if (IsThroughBall() && !stay)
        {
            GameObject eff = EffectManager.Instance().AddCellEffectByRecycle("throughhit", hit.point);
            float angle = Vector2.Angle(new Vector2(1, 0), velocity);
            angle = velocity.y < 0 ? -angle : angle;
            eff.transform.localRotation = Quaternion.Euler(0, 0, angle);

            // Passing through costs ThroughMinus as a fraction of speed. DisableBallInMove then
            // holds the ball for the through-specific duration instead of the bounce duration.
            velocity *= (1 - MBCfg.ThroughMinus);
            DisableBallInMove(CellPos, velocity, true);
            if (obj.IsDead())
                GameProcedure.PlaySound("battle_cut2");
            else
                GameProcedure.PlaySound("battle_cut1");
        }
        else
        {
            // The bounce normal comes from GetRefNormalByMonster, and the ball is moved clear of
            // the contact before it is held.
            Vector3 reflectDir = Vector3.Reflect(velocity, GetRefNormalByMonster(obj, hit, velocity)).normalized;
            velocity = reflectDir * velocity.magnitude * (1 - MBCfg.refMinus);
            CellPos = GetPosByHit(hit.point, hit.normal);
            EffectManager.Instance().AddCellEffectByRecycle("refhit", hit.point);
            DoOffensiveSkill(OffExecuteType.EVERY_REF);

            DisableBallInMove(CellPos, velocity);
            GameProcedure.PlaySound("battle_hit3");
        }
    }

    /// <summary>
    /// Constant deceleration from config. GetWillDistance and SimulateMove both use it as a =
    /// -Drag.
    /// </summary>
    public float Drag
    {
        get { return CfgData.typeData.fDrag; }
    }

    public void OnTriggerExitGravity()
    {
        DelEffect("gravitybuff1");
        DelEffect("gravitybuff2");
        DelEffect("gravitybuff3");
    }

    /// <summary>
    /// With status 10 or the ignore-gravity passive, only the resist effect and sound play.
    /// Otherwise each call cuts speed by the gravityMinus fraction, so 0.3 leaves 70 percent, and
    /// the two slow-down effects are added if they are missing.
    /// </summary>
    public void OnTriggerEnterGravity(MyRaycastHit2D hit)
    {
        MBStatus ts = GetStatusModule().GetStatus(10);
        if (IsIgnoreGravity() || ts != null)
        {
            if (!TestEffect("effect", "gravitybuff1"))
            {
                AddEffect("effect", "gravitybuff1");
            }
            GameProcedure.PlaySound("battle_heavy3");
            return;
        }

        if (!TestEffect("effect", "gravitybuff2"))
        {
            AddEffect("effect", "gravitybuff2", false);
        }
        if (!TestEffect("effect", "gravitybuff3"))
        {
            AddEffect("effect", "gravitybuff3");
        }

        velocity = velocity * (1 - MBCfg.gravityMinus);
        GameProcedure.PlaySound("battle_heavy2");
    }

    /// <summary>
    /// Subtracts wall damage from hp and shows a running total. Each wall collider gets one HUD in
    /// m_dynamicHud, placed on first contact. Later hits add the HUD's current end number, so hits
    /// of 20 and then 15 show 35. ClearDynamicHud recycles these HUDs.
    /// </summary>
    public void OnTriggerEnterDamageWall(MyRaycastHit2D hit, DamageWall wall)
    {
        if (!Active)
        {
            return;
        }

        if (IsIgnoreDamageWall())
        {
            return;
        }

        int damage = MBDamageFormula.CalcDamage(wall, this);
        hp -= damage;
        bool newHud = false;
        if (!m_dynamicHud.ContainsKey(hit.collider))
        {
            m_dynamicHud.Add(hit.collider, SpwanHud());
            newHud = true;
        }

        MBHud hud = m_dynamicHud[hit.collider];
        if (newHud)
        {
            hud.InitPos(hit.point, wall.wallDir);
        }
        else
        {
            damage += hud.GetEndNumber();
        }

        hud.Show(damage, newHud);
        GameProcedure.PlaySound("battle_fire2");
    }

    /// <summary>
    /// Queues the absorb event, then picks a state from the signed travel angle: moving right picks
    /// absorbed_left, up picks absorbed_top, down picks absorbed_bottom and left picks
    /// absorbed_right.
    /// </summary>
    public void OnTriggerEnterBlackHole(MyRaycastHit2D hit)
    {
        if (!Active)
        {
            return;
        }

        DoBlackHoleAction(hit.transform.GetComponent<DynamicObjBase>());

        float fAngle = Vector3.Angle(velocity, Vector3.right);
        fAngle = velocity.y < 0 ? -fAngle : fAngle;
        if (fAngle > -45 && fAngle <= 45)
        {
            ChangeState(PlayState.absorbed_left);
        }
        else if (fAngle > 45 && fAngle <= 135)
        {
            ChangeState(PlayState.absorbed_top);
        }
        else if (fAngle > -135 && fAngle <= -45)
        {
            ChangeState(PlayState.absorbed_bottom);
        }
        else if ((fAngle > 135 && fAngle <= 180) || (fAngle > -180 && fAngle <= -135))
        {
            ChangeState(PlayState.absorbed_right);
        }
    }

    /// <summary>
    /// With the mine-sweeping passive, the mine is destroyed without attacking. Otherwise an
    /// explosion effect plays at PosEmit and the mine attacks this ball first. Either way the mine
    /// is unregistered from the dynamic objects.
    /// </summary>
    public void OnTriggerEnterLandMine(MyRaycastHit2D hit)
    {
        if (!Active)
        {
            return;
        }

        LandMine mine = hit.transform.GetComponent<DynamicObjBase>() as LandMine;

        if (IsMineSweeping())
        {
            mine.Destroy();
            MBGame.Instance().UnRegToDynamic(mine);
            return;
        }

        EffectManager.Instance().AddEffectByRecycle("bomb", PosEmit);
        mine.Attack(this);

        mine.Destroy();
        MBGame.Instance().UnRegToDynamic(mine);
    }
    
    /// <summary>
    /// True when the travel direction changed since the start of this step; otherwise the monster
    /// decides from the hit and the direction.
    /// </summary>
    bool IsFirstHit(Ballbase obj, MyRaycastHit2D hit)
    {
        if (lastNormalVelocity != velocity.normalized)
        {
            return true;
        }

        return obj.IsFirstHit(hit, velocity.normalized);
    }

    /// <summary>
    /// Chooses the bounce normal for a monster hit. The contact point's angle from the monster
    /// centre snaps to one of four axis normals, for example 30 degrees to right and 100 degrees to
    /// up. The axis normal is used when bouncing off it heads within 90 degrees of the real hit
    /// normal; otherwise the real hit normal is used.
    /// </summary>
    Vector2 GetRefNormalByMonster(Ballbase obj, MyRaycastHit2D hit, Vector2 speed)
    {
        Vector2 objDir = hit.point - (Vector2)obj.CellPos;

        float objAngle = Vector2.Angle(objDir, Vector2.right);
        objAngle = objDir.y < 0 ? -objAngle : objAngle;

        Vector2 vecObjDir = Vector2.zero;
        if (objAngle > -45 && objAngle <= 45)
        {
            vecObjDir = Vector3.right;
        }
        else if (objAngle > 45 && objAngle <= 135)
        {
            vecObjDir = Vector3.up;
        }
        else if (objAngle > -135 && objAngle <= -45)
        {
            vecObjDir = Vector3.down;
        }
        else
        {
            vecObjDir = Vector3.left;
        }

        float hitAngle = Vector2.Angle(hit.normal, Vector2.right);
        hitAngle = hit.normal.y < 0 ? -hitAngle : hitAngle;
        // Example: speed (-1, -1) on the monster's right side reflects off right to (1, -1), at
        // -45 degrees. With a hit normal of (1, 0) at 0 degrees the difference is 45, so the axis
        // normal is returned.
        Vector3 reflectDir = Vector3.Reflect(speed, vecObjDir);
        float reflectAngle = Vector2.Angle(reflectDir, Vector2.right);
        reflectAngle = reflectDir.y < 0 ? -reflectAngle : reflectAngle;

        // The signed angles differ by less than 90 degrees either way round the circle, so a
        // normal near ±180 compares across the seam.
        float diffAngle = Mathf.Abs(reflectAngle - hitAngle);
        if (diffAngle < 90 || diffAngle > 270)
        {
            return vecObjDir;
        }
        else
        {
            return hit.normal;
        }
    }

    /// <summary>
    /// A ball that is neither the shooter nor pushed-active only bounces, with no damage or skills.
    /// Otherwise the order is: a through ball headed for a weak point that is not forced to stay
    /// just records it and shakes the monster; a contact that falls on a weak point goes to the
    /// weak handler; anything else is a normal hit with damage.
    /// </summary>
    public void OnTriggerEnterMonster(MyRaycastHit2D hit)
    {
        if (!Active && !BeActive)
        {
            Ballbase obj1 = hit.transform.GetComponent<Ballbase>();
            Vector3 reflectDir = Vector3.Reflect(velocity, GetRefNormalByMonster(obj1, hit, velocity)).normalized;
            velocity = reflectDir * velocity.magnitude * (1 - MBCfg.refMinus);
            CellPos = GetPosByHit(hit.point, hit.normal);

            return;
        }


        float fAngle = Vector3.Angle(velocity, Vector3.right);
        fAngle = velocity.y < 0 ? -fAngle : fAngle;

        Ballbase obj = hit.transform.GetComponent<Ballbase>();

        bool stay = false;
        if (mGoObj.activeInHierarchy)
        {
            if (GetSkillModule().GetOffSkillParam().eOffType == OffExecuteType.FIRSTHIT_MONSTER_STOP)
            {
                stay = true;
            }
        }

        if (IsThroughBall() && obj.WillHitWeak(this) && !stay)
        {
            obj.SaveWeakHitInfo(Vector3.zero);
            MonsterBeHit(obj, fAngle);

            return;
        }

        lastBall = obj;
        lastBall.BeMeeted = true;
        if (obj.IsHitWeak(GetPosByHit(hit.point, hit.normal), cellRadius))
        {
            OnTriggerEnterMonsterWeak(hit);
            MonsterBeHit(obj, fAngle);

            return;
        }

        // HitNum is read before it is increased, so FIRSTHIT_MONSTER fires only when this is the
        // shot's first hit of any kind.
        DoOffensiveSkill(HitNum == 0 ? OffExecuteType.FIRSTHIT_MONSTER : OffExecuteType.EVERYHIT_MONSTER);

        if (MeetNum == 0)
        {
            firstMeetBall = obj;
            DoOffensiveSkill(OffExecuteType.FIRSTMEET_MONSTER);
        }
        MeetNum++;
        HitNum++;

        int damage = MBDamageFormula.CalcDamage(this, obj);

        if (mGoObj.activeInHierarchy)
        {
            if (GetSkillModule().GetOffSkillParam().eOffType == OffExecuteType.EVERYHIT_WALL)
            {
                // EVERYHIT_WALL bonus: damage += floor(damage x walls hit x value). For example,
                // 100 damage after 3 walls with value 0.1 becomes 130.
                damage += Mathf.FloorToInt(damage * hitWallNum * GetSkillModule().GetOffSkillParam().value);
            }
        }

        // The race, base-type and shield multipliers apply in that order, each cut to an int. For
        // example, 130 x 1.5 gives 195, then x 1.2 gives 234. Each rate is reset to 0 before its
        // query because a miss leaves it untouched.
        float fRate = 0.0f;
        if (IsDevilKiller(obj.race, ref fRate))
        {
            damage = (int)(damage * fRate);
            obj.AddEffect("effect", "attack");
        }

        fRate = 0.0f;
        if (IsBaseTypeKiller(obj.attrType, ref fRate))
        {
            damage = (int)(damage * fRate);
            obj.AddEffect("effect", "attack");
        }

        fRate = 0.0f;
        if (obj.IsShield() && IsBreakShield(ref fRate))
        {
            damage = (int)(damage * fRate);
        }

        obj.AddDamage(damage);

        // A through ball keeps going at reduced speed and is held briefly. Otherwise it bounces
        // with refMinus loss and fires EVERY_REF, as in the weak-point handler.
        if (IsThroughBall() && !stay)
        {
            EffectManager.Instance().AddCellEffectByRecycle("throughhit", hit.point);
            velocity *= (1 - MBCfg.ThroughMinus);
            DisableBallInMove(CellPos, velocity, true);
            GameProcedure.PlaySound(obj.IsDead() ? "battle_cut2" : "battle_cut1");
        }
        else
        {
            Vector3 reflectDir = Vector3.Reflect(velocity, GetRefNormalByMonster(obj, hit, velocity)).normalized;
            velocity = reflectDir * velocity.magnitude * (1 - MBCfg.refMinus);
            CellPos = GetPosByHit(hit.point, hit.normal);
            EffectManager.Instance().AddCellEffectByRecycle("refhit", hit.point);
            DoOffensiveSkill(OffExecuteType.EVERY_REF);

            DisableBallInMove(CellPos, velocity);
            GameProcedure.PlaySound("battle_hit3");
        }

        MonsterBeHit(obj, fAngle);
    }

    /// <summary>
    /// Shakes a monster toward the direction of the hit, using the same four 90-degree sectors as
    /// the black-hole states. Player balls are never shaken.
    /// </summary>
    public void MonsterBeHit(Ballbase monster, float angle)
    {
        if (monster.IsPlayer())
        {
            return;
        }

        if (angle > -45 && angle <= 45)
        {
            monster.ChangeState(PlayState.shake_right);
        }
        else if (angle > 45 && angle <= 135)
        {
            monster.ChangeState(PlayState.shake_up);
        }
        else if (angle > -135 && angle <= -45)
        {
            monster.ChangeState(PlayState.shake_down);
        }
        else if ((angle > 135 && angle <= 180) || (angle > -180 && angle <= -135))
        {
            monster.ChangeState(PlayState.shake_left);
        }
    }

    /// <summary>
    /// When this ball is not the shooter, it stops only if the other ball is also inactive. For the
    /// shooter, a tutorial step may take over the hit; otherwise ALLHIT_PLAYER fires and the other
    /// ball is pushed.
    /// </summary>
    public void OnTriggerEnterPlayer(MyRaycastHit2D hit)
    {
        if (!Active)
        {
            PlayerBall other = hit.transform.GetComponent<PlayerBall>();
            if (!other.Active)
            {
                velocity = Vector3.zero;
            }

            return;
        }

        if (Singleton<Rookie>.Instance.DoBattleRookie(RookieType.FIRST_HITPLAYER,hit))
        {
            return;
        }

        DoOffensiveSkill(OffExecuteType.ALLHIT_PLAYER);
        OnPlayerHit(hit);
    }

    /// <summary>
    /// The praise effects show only when HitNum is exactly 50, 100 or 150, not at every count in
    /// between.
    /// </summary>
    protected override void ShowHitEffect()
    {
        if (HitNum == 150)
        {
            EffectManager.Instance().AddEffectByRecycle("atlas", "excellent", Vector3.zero, MBMap.EffectRootTrans);
        }
        else if (HitNum == 100)
        {
            EffectManager.Instance().AddEffectByRecycle("atlas", "amazing", Vector3.zero, MBMap.EffectRootTrans);
        }
        else if (HitNum == 50)
        {
            EffectManager.Instance().AddEffectByRecycle("atlas", "great", Vector3.zero, MBMap.EffectRootTrans);
        }
    }

    /// <summary>
    /// Turns left before the offensive skill can be armed. The clamps keep it at 0 or above, and 0
    /// means available.
    /// </summary>
    int m_NextTurn;
    /// <summary>
    /// Resets the per-turn flags. At battle start the countdown reloads from the CD and shows
    /// Begin. On later turns it drops by one and shows Change, or OK on reaching 0 (2, then 1, then
    /// OK). Once already at 0 the method returns before the status module's OnMyTurn.
    /// </summary>
    public override void ToMyTrun(bool bStart)
    {
        base.ToMyTrun(bStart);
        GetSkillModule().ToMyTrun();
        BeActive = false;
        MeetNum = 0;
        bFriendSkillEmit = false;

        lastNormalVelocity = Vector3.zero;
        if (!bStart && m_NextTurn == 0)
        {
            return;
        }

        if (bStart)
        {
            m_NextTurn = GetSkillModule().GetOffCD();
        }
        else
        {
            m_NextTurn--;
        }

        m_NextTurn = m_NextTurn < 0 ? 0 : m_NextTurn;
        if (bStart)
        {
            PlayTurnNum(m_NextTurn, TurnType.Begin);
        }
        else
        {
            if (m_NextTurn == 0)
            {
                PlayTurnNum(m_NextTurn, TurnType.OK);
            }
            else
            {
                PlayTurnNum(m_NextTurn, TurnType.Change);
            }
        }

        GetStatusModule().OnMyTurn();
    }

    /// <summary>
    /// Plays every damage HUD, waits 0.5 s, then recycles them.
    /// </summary>
    IEnumerator PlayDynamicHudEnd()
    {
        PlayDynamicHud();
        yield return new WaitForSeconds(0.5f);
        ClearDynamicHud();
    }

    public override void PlayDynamicHud()
    {
        foreach (KeyValuePair<Collider2D, MBHud> kv in m_dynamicHud)
        {
            MBHud hud = kv.Value;

            NGUITools.PlayGroupTween(hud.gameObject, 3);
        }
    }

    /// <summary>
    /// Returns each HUD object to the garbage pool under "bloodnum" and empties the map, so the
    /// next damage-wall hit creates a new HUD.
    /// </summary>
    public void ClearDynamicHud()
    {
        foreach (KeyValuePair<Collider2D, MBHud> kv in m_dynamicHud)
        {
            MBHud hud = kv.Value;
            Singleton<MBGarbage>.Instance.Add("bloodnum", hud.gameObject);
        }

        m_dynamicHud.Clear();
    }

    /// <summary>
    /// One damage HUD per damage-wall collider, keyed by collider, filled in
    /// OnTriggerEnterDamageWall.
    /// </summary>
    Dictionary<Collider2D, MBHud> m_dynamicHud = new Dictionary<Collider2D, MBHud>();

    /// <summary>
    /// Sets the countdown directly; a negative value is clamped to 0 and shows OK.
    /// </summary>
    public void SetNextTurn(int nValue)
    {
        m_NextTurn = nValue;
        m_NextTurn = m_NextTurn < 0 ? 0 : m_NextTurn;
        if (m_NextTurn == 0)
        {
            PlayTurnNum(m_NextTurn, TurnType.OK);
        }
        else
        {
            PlayTurnNum(m_NextTurn, TurnType.Change);
        }
    }

    /// <summary>
    /// Has no effect once the countdown is 0. A negative change is blocked while status 3 is
    /// present. The result is clamped, so 3 plus -5 gives 0 and shows OK.
    /// </summary>
    public void AddNextTurn(int nValue)
    {
        if (m_NextTurn == 0)
        {
            return;
        }

        if (nValue < 0)
        {
            MBStatus ts = GetStatusModule().GetStatus(3);
            if (ts != null)
            {
                return;
            }
        }

        m_NextTurn += nValue;

        m_NextTurn = m_NextTurn < 0 ? 0 : m_NextTurn;
        if (m_NextTurn == 0)
        {
            PlayTurnNum(m_NextTurn, TurnType.OK);
        }
        else
        {
            PlayTurnNum(m_NextTurn, TurnType.Change);
        }
    }

    /// <summary>
    /// Distance covered in one frame under constant deceleration, stopping early if speed would go
    /// below zero. With v0 2, Drag 10 and FrameDelta 0.5, t becomes 0.2 and s = 0.4 - 0.2 = 0.2.
    /// </summary>
    public float GetWillDistance()
    {
        // v = v0 + at  v = 0 when t = -v0 / a  T max = MBGame.FrameDelta
        // s = v0t + 0.5at^2
        float a = -Drag;
        float t = MBGame.FrameDelta;
        float v0 = velocity.magnitude;
        if (v0 + t * a < 0)
        {
            t = -v0 / a;
        }

        return v0 * t + 0.5f * a * t * t;
    }

    /// <summary>
    /// Colliders the ball overlaps now but would not overlap after this frame's movement, compared
    /// by reference.
    /// </summary>
    public Collider2D[] GetLeaveTrriger()
    {
        float distance = GetWillDistance();
        Vector3 pos = CellPos;
        ArrayList curRange = MBGame.Instance().GetObjInRange(this, pos, cellRadius, false);
        ArrayList nextRange = MBGame.Instance().GetObjInRange(this, pos + velocity.normalized * distance, cellRadius, false);
        ArrayList noinRange = new ArrayList();

        for (int i = 0; i < curRange.Count; ++i)
        {
            bool find = false;
            object col = curRange[i];
            for (int j = 0; j < nextRange.Count; ++j)
            {
                if (col == nextRange[j])
                {
                    find = true;
                    break;
                }
            }
            if (!find)
            {
                noinRange.Add(col);
            }
        }

        return noinRange.ToArray(typeof(Collider2D)) as Collider2D[];
    }

    /// <summary>
    /// True only when the wall lies on a side the ball is heading toward. GetEnterTrriger skips
    /// walls that are behind or to the side.
    /// </summary>
    bool FilterWall(Vector3 dir, GameObject gameObject)
    {

        bool filter = false;
        filter |= dir.x < 0 && MBGame.Instance().IsLeft(gameObject);
        filter |= dir.x > 0 && MBGame.Instance().IsRight(gameObject);
        filter |= dir.y > 0 && MBGame.Instance().IsUp(gameObject);
        filter |= dir.y < 0 && MBGame.Instance().IsDown(gameObject);

        return filter;
    }

    /// <summary>
    /// Reference comparison through object, so only the same collider instance matches.
    /// </summary>
    bool ContainCollider(ArrayList objs, Collider2D collider)
    {
        for(int i = 0; i < objs.Count; ++i)
        {
            if ((object)collider == objs[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sweeps the circle over this frame's distance and filters the hits, in cast order, into
    /// s_result. Returns null when the cast finds nothing, and otherwise the shared list, which may
    /// be empty. Hits on this ball's own transform are skipped.
    /// </summary>
    public List<MyRaycastHit2D> GetEnterTrriger()
    {
        float distance = GetWillDistance();
        Vector3 pos = CellPos;
        List<MyRaycastHit2D> allCast = MBGame.Instance().CircleCastAll(this, pos, cellRadius, velocity.normalized, distance);

        if (allCast.Count == 0)
        {
            return null;
        }

        s_result.Clear();
        ArrayList curRange = MBGame.Instance().GetObjInRange(this, pos, cellRadius, false);
        for (int i = 0; i < allCast.Count; ++i)
        {
            MyRaycastHit2D hit = allCast[i];
            if (hit.transform == myTrans)
            {
                continue;
            }

            if (ContainCollider(curRange, hit.collider))
            {
                // Colliders overlapped at the start count only on a launch or push step. Players,
                // buffs and monsters get a normal opposite the velocity and the ball's own
                // position as the point. A non-through ball stops scanning at an overlapped
                // monster, and an overlapped black hole ends the list unless ignored.
                if (mbBeginFight)
                {
                    if (hit.collider.CompareTag("PLAYER") ||
                        hit.collider.CompareTag("BUFF") ||
                        hit.collider.CompareTag("MONSTER"))
                    {
                        hit.normal = (Quaternion.Euler(0, 0, 180) * velocity).normalized;
                        hit.point = pos;
                        s_result.Add(hit);
                        if (hit.collider.CompareTag("MONSTER") && !IsThroughBall())
                        {
                            break;
                        }
                    }

                    if (hit.collider.name == "blackhole")
                    {
                        if (IsIgnoreBlackHole())
                        {
                            continue;
                        }
                        s_result.Add(hit);
                        break;
                    }

                    if (hit.collider.name == "gravity")
                    {
                        s_result.Add(hit);
                    }
                }
            }
            else
            {
                // New contacts: the first wall ahead ends the list, and a non-through ball ends at
                // the first monster. Weak points count only for through balls, a black hole ends
                // the list unless ignored, and flying balls skip land mines. Everything else, such
                // as gravity, buffs and players, is added and the scan goes on.
                if (hit.collider.CompareTag("WALL"))
                {
                    if (!FilterWall(velocity, hit.collider.gameObject))
                    {
                        continue;
                    }
                    s_result.Add(hit);
                    break;
                }


                if (hit.collider.CompareTag("MONSTER") && !IsThroughBall())
                {
                    s_result.Add(hit);
                    break;
                }

                if (hit.collider.name == "weak")
                {
                    if (!IsThroughBall())
                    {
                        continue;
                    }
                }
                else if (hit.collider.name == "blackhole")
                {
                    if (IsIgnoreBlackHole())
                    {
                        continue;
                    }
                    s_result.Add(hit);
                    break;
                }
                else if (hit.collider.name == "landmine")
                {
                    if (IsHasFly())
                        continue;
                }

                s_result.Add(hit);
            }
        }

        return s_result;
    }

    /// <summary>
    /// Treats each element as a RaycastHit2D and compares transforms. A cast to RaycastHit2D fails
    /// on elements of any other type.
    /// </summary>
    bool IsInHitArray(ArrayList array, Transform trans)
    {
        for (int i = 0; i < array.Count; ++i)
        {
            if (((RaycastHit2D)array[i]).transform == trans)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ball centre placed just clear of a contact. For example, point (5, 0), normal (-1, 0) and
    /// radius 0.5 give (4.49, 0).
    /// </summary>
    public Vector2 GetPosByHit(Vector2 hitPos, Vector2 normal)
    {
        return hitPos + normal * (cellRadius + 0.01f);
    }

    /// <summary>
    /// Moves CellPos by GetWillDistance along the direction held before this step. The old vector
    /// is kept because velocity changes first: speed drops by Drag x FrameDelta, or is set to zero
    /// instead of reversing. For example, speed 3 with Drag 2 and FrameDelta 0.5 gives 2.
    /// </summary>
    public void SimulateMove()
    {
        if (velocity == Vector3.zero)
        {
            return;
        }

        float distance = GetWillDistance();

        float a = -Drag;
        Vector3 pos = CellPos;
        Vector3 v0 = velocity;
        float t = MBGame.FrameDelta;
        float v = velocity.magnitude;
        if (v + t * a < 0)
        {
            velocity = Vector3.zero;
        }
        else
        {
            velocity = velocity + velocity.normalized * a * t;
        }

        CellPos = pos + v0.normalized * distance;
    }

    /// <summary>
    /// The skill can be armed only when the countdown has reached 0.
    /// </summary>
    public bool IsOffSkillAvilable()
    {
        return m_NextTurn == 0;
    }

    /// <summary>
    /// Runs only while the skill is armed, so every trigger point in the collision handlers does
    /// nothing otherwise.
    /// </summary>
    public void DoOffensiveSkill(OffExecuteType type)
    {
        if (!mGoObj.activeInHierarchy)
        {
            return;
        }

        GetSkillModule().OffSkillExecute(type);
    }

    /// <summary>
    /// Skill cutscene. Over 0.5 s the hero sprite fades and the camera moves from the origin to the
    /// ball while zooming from 20 to 10. It holds for 1.2 s, then restores the camera and sprites,
    /// fires BEGIN, returns the window to the pool and clears isCoroutineIng so simulation resumes.
    /// </summary>
    IEnumerator PlayOffensiveSkill()
    {
        var obj = Singleton<MBGarbage>.Instance.Spawn("atlas", "window_skill");
        NGUITools.SetChild(GameRef.GetRef("Main Camera"), obj);
        obj.SetActive(true);

        Transform trans = NGUITools.FindChild(obj, "panel_bg_skill");
        NGUITools.SetLayer(trans.gameObject, 8);
        trans = NGUITools.FindChild(obj, "head_skill");
        UITexture tex = trans.GetComponent<UITexture>();

        tex.mainTexture = WWWLoader.Instance().GetResource<Texture>("effect", CfgData.typeData.strBig);
        tex.width = 100;
        tex.height = 100;

        DelEffect("effect", "current");
        DelEffect("effect", "blink");
        NGUITools.PlayGroupTween(obj, 0);
        MBGame.Instance().ShowObj(false, this);

        trans = NGUITools.FindChild(obj, "Label1_skill");
        UILabel label = trans.GetComponent<UILabel>();
        label.text = GetSkillModule().GetOffSkillParam().name;

        float _start = Time.time;
        Camera cameraObj = GameRef.GetRef("BattleCamera").camera;

        float aniTime = 0.5f;
        Vector3 velocityCamera = myTrans.position / aniTime;
        float velocitySize = 20;

        mSpriteBg.alpha = 0;
        while (Time.time - _start < aniTime)
        {
            float delta = (Time.time - _start);
            mSprite.alpha = 1 - delta;
            cameraObj.transform.position = velocityCamera * delta;
            cameraObj.orthographicSize = 20 - velocitySize * delta;

            yield return null;
        }

        cameraObj.orthographicSize = 10;
        mSprite.alpha = 0;

        yield return new WaitForSeconds(1.2f);

        cameraObj.orthographicSize = 20;
        cameraObj.transform.position = Vector3.zero;
        mSprite.alpha = 1;
        mSpriteBg.alpha = 0.3f;

        DoOffensiveSkill(OffExecuteType.BEGIN);
        obj.SetActive(false);
        Singleton<MBGarbage>.Instance.Add("window_skill", obj);
        MBGame.Instance().ShowObj(true, null);

        Active = Active;
        isCoroutineIng = false;
        AddEffect("effect", "skill_" + attrType, false);
    }
    /// <summary>
    /// Nothing moves while the ball sleeps or while a queued event or coroutine holds it.
    /// </summary>
    void Simulate(float fTime)
    {
        if (isSleeping || isCoroutineIng)
            return;
        
        SimulateEnter();
    }

    /// <summary>
    /// Order matters: hits are gathered from the current position before SimulateMove advances the
    /// ball, then dispatched. The wall-flip check is skipped if a handler has queued an event.
    /// mbBeginFight is cleared so overlap reactions happen once, and the transform is synced to the
    /// new cell position.
    /// </summary>
    void SimulateEnter()
    {
        // The start-of-step direction is kept before any handler changes velocity; IsFirstHit and
        // CalcEndThroughPos read it later.
        lastNormalVelocity = velocity.normalized;

        List<MyRaycastHit2D> outHits = GetEnterTrriger();
        SimulateMove();

        if ((outHits != null) && outHits.Count != 0)
        {
            for (int i = 0; i < outHits.Count; ++i)
            {
                MyRaycastHit2D hit = outHits[i];
                // Monsters are matched by their own test. The other contacts are routed by tag,
                // and for the OTHER tag by collider name.
                if (hit.collider.CompareTag("MONSTER"))
                {
                    OnTriggerEnterMonster(hit);
                }
                if (hit.collider.CompareTag("PLAYER"))
                {
                    OnTriggerEnterPlayer(hit);
                }
                else if (hit.collider.CompareTag("BUFF"))
                {
                    Singleton<MBBuffMgr>.Instance.OnSimulateCollisionEnter2D(this, hit.collider.gameObject);
                }
                else if (hit.collider.CompareTag("WALL"))
                {
                    OnTriggerEnterWall(hit);
                }
                else if (hit.collider.CompareTag("OTHER"))
                {
                    if (hit.collider.name == "blackhole")
                    {
                        OnTriggerEnterBlackHole(hit);
                    }
                    else if (hit.collider.name == "gravity")
                    {
                        OnTriggerEnterGravity(hit);
                    }
                    else if (hit.collider.name == "weak")
                    {
                        OnTriggerEnterMonsterWeak(hit);
                    }
                    else if (hit.collider.name == "landmine")
                    {
                        OnTriggerEnterLandMine(hit);
                    }
                }
            }

            if (!isCoroutineIng)
            {
                CalcWakeUpTrigger();
            }
        }

        mbBeginFight = false;
        myTrans.position = MBMap.CellToWorld(CellPos);
    }

    /// <summary>
    /// Aim-preview ray. It flips dir off walls already touched, casts 1000 units, and skips self,
    /// buffs and players. It returns the first wall, a black hole that is not ignored, or, for a
    /// non-through ball, a monster; an overlapped monster counts only once because mbBeginFight is
    /// cleared there. With no match it logs an error and returns a default hit.
    /// </summary>
    MyRaycastHit2D GetRayHit(Vector3 pos, ref Vector2 dir, Transform except)
    {
        CalcDir(ref dir, pos, cellRadius);

        var results = MBGame.Instance().CircleCastAll(this, pos, cellRadius, dir, 1000);
        ArrayList curRange = MBGame.Instance().GetObjInRange(this, pos, cellRadius, false);
        for (int i = 0; i < results.Count; ++i)
        {
            MyRaycastHit2D hit = results[i];
            if (hit.transform == except)
            {
                continue;
            }

            if (hit.collider.CompareTag("BUFF"))
            {
                continue;
            }

            if (hit.collider.CompareTag("PLAYER"))
            {
                continue;
            }

            if (ContainCollider(curRange, hit.collider) && mbBeginFight)
            {
                mbBeginFight = false;
                if (hit.collider.CompareTag("MONSTER") && !IsThroughBall())
                {
                    return hit;
                }
            }

            if (hit.collider.CompareTag("WALL"))
            {
                return hit;
            }
            else if (hit.collider.name == "blackhole")
            {
                if (!IsIgnoreBlackHole())
                {
                    return hit;
                }
            }

            if (IsThroughBall())
            {
                continue;
            }

            if (!hit.collider.CompareTag("MONSTER"))
            {
                continue;
            }

            return hit;
        }

        Debug.LogError("GetRayHitPos Failed!");
        return new MyRaycastHit2D();
    }

    /// <summary>
    /// Draws a two-segment preview: to the first contact, then reflected (monsters through
    /// GetRefNormalByMonster) to the second contact, through the three points in world space.
    /// </summary>
    void SimRay(Vector2 dir)
    {
        Vector3 pos = CellPos;

        mbBeginFight = true;

        MyRaycastHit2D hit1 = GetRayHit(pos, ref dir, myTrans);
        Vector2 nextpos = GetPosByHit(hit1.point, hit1.normal);

        MonsterBall obj = hit1.transform.GetComponent<MonsterBall>();
        dir = Vector3.Reflect(dir, obj == null ? hit1.normal : GetRefNormalByMonster(obj, hit1, dir)).normalized;

        MyRaycastHit2D hit2 = GetRayHit(nextpos, ref dir, myTrans);
        Vector2 endpos = GetPosByHit(hit2.point, hit2.normal);
        MBLineRender.Instance().SetPos(MBMap.CellToWorld(pos), MBMap.CellToWorld(nextpos), MBMap.CellToWorld(endpos));
        MBLineRender.Instance().Show(true);
    }

    /// <summary>
    /// Ends a multiplayer aiming turn: deactivates the ball, hides the timer, arrow and preview
    /// line, and disarms the skill display.
    /// </summary>
    public void TimeOut()
    {
        Active = false;
        HideMultiTimeStart();
        CancelRotateArrow();
        MBLineRender.Instance().Show(false);
        mGoObj.SetActive(false);
        mTurnObjNum.SetActive(true);
    }

    /// <summary>
    /// Starts the 18-second aiming window and shows its label.
    /// </summary>
    public void SetMultiTimeStart()
    {
        m_endTime = RealTime.time + 18;
        mMultiTime.gameObject.SetActive(true);
    }

    public void HideMultiTimeStart()
    {
        mMultiTime.gameObject.SetActive(false);
    }

    /// <summary>
    /// The label shows whole seconds only at 15 or less, so 17.6 s left displays nothing and 15.9
    /// shows 15. Once time runs out, each call hides the arrow again.
    /// </summary>
    public void UpdateMultiTime()
    {
        if (!MBGame.Instance().IsMultiPlayer())
        {
            return;
        }

        int valueTime = (int)Mathf.Clamp(m_endTime - RealTime.time, 0, 100);
        mMultiTime.text = valueTime <= 15 ? valueTime.ToString() : string.Empty;

        if (IsLocalTimeOut())
        {
            CancelRotateArrow();
        }
    }

    /// <summary>
    /// Always false in single player; in multiplayer, true once the deadline has passed.
    /// </summary>
    public bool IsLocalTimeOut()
    {
        if (!MBGame.Instance().IsMultiPlayer())
        {
            return false;
        }

        return m_endTime - RealTime.time < 0;
    }

    /// <summary>
    /// An inactive ball drops its gravity effects once it is asleep. While a multiplayer owner is
    /// aiming, each call sends the arrow angle and returns. After a shot, once the ball is asleep
    /// with no coroutine, an armed skill still firing or with a follow-up to start delays the
    /// wrap-up. The wrap-up then ends the round, settles the position and re-arms input only when
    /// no game action is running.
    /// </summary>
    public void UpdateEx()
    {
        if (!Active)
        {
            if (isSleeping && isMoving)
            {
                DelEffect("gravitybuff1");
                DelEffect("gravitybuff2");
                DelEffect("gravitybuff3");

                isMoving = false;
            }

            return;
        }

        if (!mbHasBeenShot && m_bHittest && IsMine() && MBGame.Instance().IsMultiPlayer())
        {
            MsgBattle battleMsg = new MsgBattle();

            battleMsg.CreateSubPlayer((ushort)2, (ushort)myArrowTrans.eulerAngles.z, 0, 0);
            battleMsg.SendMsg();
            return;
        }

        if (mbHasBeenShot && !isCoroutineIng && isSleeping)
        {
            if (mGoObj.activeInHierarchy)
            {
                if (GetSkillModule().IsFireIng())
                {
                    return;
                }

                if (!GetSkillModule().IsOffSkillNextStart())
                {
                    GetSkillModule().DoNextOff();
                    return;
                }
            }

            isMoving = false;
            DelEffect("gravitybuff1");
            DelEffect("gravitybuff2");
            DelEffect("gravitybuff3");
            DelEffect("skill_" + attrType);

            GetStatusModule().OnRoundEnd();
            CalcEndThroughPos();
            ChangeState(PlayState.stand);

            if (!MBGame.Instance().IsActionIng())
            {
                mbHasBeenShot = false;
                Active = false;
            }
        }
    }

    /// <summary>
    /// Launches along rotateZ degrees at full speed, so 90 gives velocity (0, speed); a second call
    /// in the same shot is ignored. With bOffSkill the skill is armed and BEGIN fires; otherwise
    /// Shoot runs and velocity is flipped off touching walls at once. Hit and wall counters restart
    /// for the new shot.
    /// </summary>
    public void BeginFight(ushort rotateZ, bool bOffSkill)
    {
        if (mbHasBeenShot)
        {
            return;
        }

        mbSkillLock = false;
        HideMultiTimeStart();
        myArrowTrans.eulerAngles = new Vector3(0.0f, 0.0f, rotateZ);
        Vector3 dir = Quaternion.Euler(new Vector3(0.0f, 0.0f, rotateZ)) * Vector3.right;
        velocity = dir.normalized * speed;
        mbHasBeenShot = true;
        mbBeginFight = true;

        HitNum = 0;
        hitWallNum = 0;

        // An x scale of 0 hides the arrow; OnDrag, CancelRotateArrow and OnUnPressed use the same
        // convention.
        myArrowTrans.localScale = new Vector3(0, 20, 1);

        if (bOffSkill)
        {
            mGoObj.SetActive(true);
            DoOffensiveSkill(OffExecuteType.BEGIN);
            AddEffect("effect", "skill_" + attrType, false);
        }
        else
        {
            Shoot();
            CalcWakeUpTrigger();
        }

        GetStatusModule().OnRoundBegin();

        MBGame.Instance().ResetSyncFlag();
    }

    /// <summary>
    /// Compares the ball's owner with the logged-in user id from HtttpManager.
    /// </summary>
    public bool IsMine()
    {
        return idUser == HtttpManager.Instance().idUser;
    }

    /// <summary>
    /// Mirrors a remote player's aim at a fixed length of 50; the local player's own arrow is
    /// driven by OnDrag instead.
    /// </summary>
    public void RotateArrow(ushort usRotateZ)
    {
        if (IsMine())
        {
            return;
        }

        myArrowTrans.position = myTrans.position;
        myArrowTrans.localScale = new Vector3(50, 20, 1);
        myArrowTrans.eulerAngles = new Vector3(0, 0, usRotateZ);
    }

    public void CancelRotateArrow()
    {
        myArrowTrans.localScale = new Vector3(0, 20, 1);
        MBGame.ShowPlayerSkillIcon(false);
    }

    /// <summary>
    /// World position where the current press began; OnDrag and OnUnPressed measure the drag from
    /// here.
    /// </summary>
    Vector3 m_posBegin;
    /// <summary>
    /// Throttles the arrow sound to 0.15 s and the multiplayer angle sync to 1 s. Both start in
    /// OnPressed and are cleared on release.
    /// </summary>
    CTimer mTimerArrowSound = new CTimer();
    CTimer mTimerSync = new CTimer();

    /// <summary>
    /// Pull-back aiming: the arrow points opposite the drag. A drag straight right gives 180
    /// degrees, a drag up gives 270 and a drag down gives 90. Drags shorter than 4 units hide the
    /// arrow; longer ones draw it at 10 times the distance.
    /// </summary>
    public void OnDrag()
    {
        if (mbHasBeenShot)
        {
            return;
        }

        if (!m_bHittest)
        {
            return;
        }

        if (!IsMine())
        {
            return;
        }

        if (IsLocalTimeOut())
        {
            return;
        }

        Vector3 posEnd = MBMap.ScreenToWorld(Input.mousePosition);
        Vector3 vecDir = posEnd - m_posBegin;
        float distance = Vector3.Distance(posEnd, m_posBegin);
        float referScale = myArrowTrans.localScale.x;

        myArrowTrans.position = myTrans.position;
        myArrowTrans.localScale = new Vector3(distance < 4 ? 0 : distance * 10, 20, 1);


        // The ushort cast drops fractional degrees before the rotation is set.
        ushort angle = (ushort)Vector3.Angle(vecDir, Vector3.right);
        Vector3 lastRotate = myArrowTrans.eulerAngles;
        myArrowTrans.eulerAngles = new Vector3(0, 0, vecDir.y < 0 ? 180 - angle : 180 + angle);
        
        // With status 4 the two-bounce preview line follows the arrow.
        if (distance >= 4 && GetStatusModule().TestStatus(4))
        {
            SimRay((Quaternion.Euler(new Vector3(0.0f, 0.0f, (ushort)myArrowTrans.eulerAngles.z)) * Vector3.right).normalized);
        }
        else
        {
            MBLineRender.Instance().Show(false);
        }

        // The charge bar and shield targets show only while the drag is long enough to shoot, and
        // hide again when it is pulled back under 4.
        if (distance >= 4)
        {
            if (IsShapedCharge())
            {
                MBUIBattle.Instance.StartCharged();
            }

            float fRate = 0.0f;
            if (IsBreakShield(ref fRate))
            {
                MBGame.Instance().OnShieldShowTarget(true);
            }
        }
        else if (distance < 4)
        {
            if (IsShapedCharge())
            {
                MBUIBattle.Instance.HideChargedBar();
            }

            float fRate = 0.0f;
            if (IsBreakShield(ref fRate))
            {
                MBGame.Instance().OnShieldShowTarget(false);
            }
        }

        // In multiplayer the angle is sent at most once per timer interval while dragging.
        if (MBGame.Instance().IsMultiPlayer() && mTimerSync.IsActive() && mTimerSync.ToNextTime())
        {
            MsgBattle battleMsg = new MsgBattle();

            battleMsg.CreateSubPlayer((ushort)2, (ushort)myArrowTrans.eulerAngles.z, 0, 0);
            battleMsg.SendMsg();
        }

        // The arrow sound plays when the arrow first appears. After that it plays only on turns of
        // more than 3 degrees, rate-limited by the timer.
        if (referScale == 0 && myArrowTrans.localScale.x > 0)
        {
            MBGame.ShowPlayerSkillIcon(true);
            GameProcedure.PlaySound("battle_arrow");
        }
        else
        {
            float degree = Math.Abs(lastRotate.z - myArrowTrans.eulerAngles.z);
            if (degree > 3.0f)
            {
                if (myArrowTrans.localScale.x > 0 && mTimerArrowSound.IsActive() && mTimerArrowSound.ToNextTime())
                {
                    GameProcedure.PlaySound("battle_arrow");
                }
            }
        }

    }

    /// <summary>
    /// Starts aiming only for the local player's ball, before launch, and only when the press
    /// passes MBMap.HitTest.
    /// </summary>
    public void OnPressed()
    {
        if (mbHasBeenShot)
        {
            return;
        }

        if (!IsMine())
        {
            return;
        }

        if (!MBMap.HitTest(Input.mousePosition))
        {
            return;
        }

        m_bHittest = true;

        m_posBegin = MBMap.ScreenToWorld(Input.mousePosition);
        ChangeState(PlayState.drag);

        mTimerArrowSound.StartUp(0.15f);
        if (MBGame.Instance().IsMultiPlayer())
            mTimerSync.StartUp(1f);
    }

    /// <summary>
    /// Release. Under 4 units the shot is cancelled and the ball returns to stand, with a cancel
    /// message (action 4) in multiplayer. Otherwise the charge is reset to 0 and filled by
    /// StopCharged. Multiplayer sends a type-3 message with the angle, the armed flag as a byte and
    /// the charge, and locks the skill. Single player launches directly.
    /// </summary>
    public void OnUnPressed()
    {
        if (mbHasBeenShot)
        {
            return;
        }

        if (!m_bHittest)
        {
            return;
        }

        if (!IsMine())
        {
            return;
        }

        if (IsLocalTimeOut())
        {
            return;
        }

        float fRate = 0.0f;
        if (IsBreakShield(ref fRate))
        {
            MBGame.Instance().OnShieldShowTarget(false);
        }


        m_bHittest = false;

        mTimerArrowSound.Clear();
        mTimerSync.Clear();
        Vector3 posEnd = MBMap.ScreenToWorld(Input.mousePosition);
        float distance = Mathf.Min(Vector3.Distance(posEnd, m_posBegin), 10f);
        MBGame.ShowPlayerSkillIcon(false);
        if (distance >= 4)
        {
            if (IsShapedCharge())
            {
                float fValue = 0.0f;
                string strName = string.Empty;
                GetShapedChargeValue(ref fValue, ref strName);

                mfShapedCharged = 0;

                MBUIBattle.Instance.StopCharged(ref mfShapedCharged, fValue, strName);
            }

            if (IsMine() && MBGame.Instance().IsMultiPlayer())
            {
                mbSkillLock = true;
                MsgBattle battleMsg = new MsgBattle();

                battleMsg.CreateSubPlayer((ushort)3,
                    (ushort)myArrowTrans.eulerAngles.z,
                    mGoObj.activeInHierarchy ? (byte)1 : (byte)0,
                    mfShapedCharged);

                battleMsg.SendMsg();
            }
            else
            {
                BeginFight((ushort)myArrowTrans.eulerAngles.z, mGoObj.activeInHierarchy);
            }
        }
        else
        {
            ChangeState(PlayState.stand);
            if (IsMine() && MBGame.Instance().IsMultiPlayer())
            {
                MsgBattle battleMsg = new MsgBattle();

                battleMsg.CreateSubAction(4);

                battleMsg.SendMsg();
            }
        }

        MBLineRender.Instance().Show(false);
        myArrowTrans.localScale = new Vector3(0, 20, 1);
    }

    /// <summary>
    /// Besides the base teardown, returns any damage HUDs still held to the pool.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        ClearDynamicHud();
    }

    /// <summary>
    /// Queues a named timed event (start value and duration 5) that carries the pushed ball and the
    /// push velocity, and fires that ball's friend skill. isCoroutineIng is set, so Simulate skips
    /// this ball while it stays set.
    /// </summary>
    void MoveOtherByHit(PlayerBall other, Vector2 oldVelocity, Vector2 delayVel)
    {
        isCoroutineIng = true;
        other.FriendSkillEmit(MBGame.CurTime);
        mEventParam = new Hashtable(16);
        mEventParam.Add("name", "MoveOtherByHit");
        mEventParam.Add("start", MBGame.PerEndFrame);
        mEventParam.Add("last", 5);
        mEventParam.Add("target", other);
        mEventParam.Add("speed", delayVel);
        mListEvent.Add(mEventParam);
    }

    /// <summary>
    /// Queues a hold event recording the position and velocity. Its duration is throughMoveStop
    /// after passing through and refMoveStop after a bounce.
    /// </summary>
    void DisableBallInMove(Vector3 pos, Vector2 inVelocity, bool bThrough = false)
    {
        isCoroutineIng = true;
        mEventParam = new Hashtable(16);
        mEventParam.Add("name", "DisableBallInMove");
        mEventParam.Add("start", MBGame.PerEndFrame);
        mEventParam.Add("last", bThrough ? MBCfg.throughMoveStop : MBCfg.refMoveStop);
        mEventParam.Add("pos", pos);
        mEventParam.Add("speed", inVelocity);
        mListEvent.Add(mEventParam);
    }

    /// <summary>
    /// Adds the slow-down effects if missing, then queues a 15-long absorb event that carries the
    /// black hole. Simulation of this ball pauses while isCoroutineIng is set.
    /// </summary>
    void DoBlackHoleAction(DynamicObjBase blackHole)
    {
        if (!TestEffect("effect", "gravitybuff2"))
            AddEffect("effect", "gravitybuff2", false);
        if (!TestEffect("effect", "gravitybuff3"))
            AddEffect("effect", "gravitybuff3", false);

        isCoroutineIng = true;
        mEventParam = new Hashtable(16);
        mEventParam.Add("name", "DoBlackHoleAction");
        mEventParam.Add("start", MBGame.PerEndFrame);
        mEventParam.Add("last", 15);
        mEventParam.Add("dyobj", blackHole);
        mListEvent.Add(mEventParam);

        GameProcedure.PlaySound("battle_hole1");
    }

    /// <summary>
    /// Context-menu helper that reads CellPos back from the transform, the reverse of the
    /// CellToWorld sync in SimulateEnter.
    /// </summary>
    [ContextMenu("Play")]
    public void StartPlay()
    {
        CellPos = MBMap.WorldToCell(myTrans.position);
    }

    public override float GetArrowRotate()
    {
        return myArrowTrans.localEulerAngles.z;
    }

    public override string GetName()
    {
        return mData.strName;
    }

    /// <summary>
    /// UpdateEx runs before Simulate, so end-of-shot handling sees the state left by the previous
    /// step.
    /// </summary>
    public override void Run(float fTime)
    {
        base.Run(fTime);
        UpdateEx();
        Simulate(fTime);
    }

    /// <summary>
    /// Reassigns the ball to another user, reloads that player's battle data and, in multiplayer,
    /// redraws the position badge.
    /// </summary>
    public override void ResetIDUser(long _idUser)
    {
        idUser = _idUser;
        mData = MBGame.Instance().GetPlayerData(_idUser);

        if (MBGame.Instance().IsMultiPlayer())
        {
            Transform trans = NGUITools.FindChild(gameObject, "bg4_e_hero");
            UISprite sprite = trans.GetComponent<UISprite>();
            MyGui.SetSprite(sprite, "effect", (MBGame.Instance().GetPlayerPos(idUser) + 1) + "p");
        }
    }
}
