/*
 * Abstract base component for every ball on the battle map: the player, monsters, elites, bosses
 * and shields. A subclass calls Init, which loads config data, derives sizes from the map cell
 * length, spawns a pooled HUD and hooks animation completion; after that the hp setter is where
 * damage lands. It clamps the value, keeps the player's hp on MBGame instead of on the ball,
 * refreshes the HUD, and for non-players starts an escape or death sequence. Those sequences queue
 * Hashtable events on mListEvent, which Run hands to BallEvent.ProcessEvent each tick before
 * running the skill module. Effects are kept in two lists, in use and released, so instances can
 * be reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MB;

public abstract class Ballbase : MonoBehaviour
{
    /// <summary>
    /// Static, so one root is shared by all balls; it is found once from the parents of whichever
    /// ball reads Root first, so myTrans must already be set by Init. Unity's bool check on a
    /// destroyed object is false, so a destroyed root is searched for again.
    /// </summary>
    static UIRoot mRoot = null;
    public UIRoot Root
    {
        get
        {
            if (!mRoot)
            {
                mRoot = NGUITools.FindInParents<UIRoot>(myTrans);
            }
            return mRoot;
        }
    }

    protected MBHud mHudText;
	public GameObject mHudObj;
    [HideInInspector]
    public Transform myTrans;

    [HideInInspector]
    protected bool _Active = false;
    public bool Active
    {
        get { return _Active; }
        // DoActive runs only when the flag really changes; assigning the current value does
        // nothing.
        set { if (_Active == value) return; _Active = value; DoActive(value); }
    }

    protected bool _BeActive = false;
    public bool BeActive
    {
        get { return _BeActive; }
        set { _BeActive = value; }
    }

    /// <summary>
    /// Shifts the depth of every UIWidget on this object and its children by one, up for true and
    /// down for false; the shift adds up, so a true call followed by a false call restores the
    /// original depths.
    /// </summary>
    protected void BringToTop(bool bTop)
    {
        UIWidget[] sons = GetComponentsInChildren<UIWidget>();

        if (sons == null)
            return;

        for (int nIndex = 0; nIndex < sons.Length; ++nIndex)
        {
            if (bTop == true)
            {
                sons[nIndex].depth = sons[nIndex].depth + 1;
            }
            else
            {
                sons[nIndex].depth = sons[nIndex].depth - 1;
            }
        }
    }

    public CircleCollider2D colliderBall { get; private set; }    
    public bool FlagCollect = false;
    public long idUser { get; protected set; }
    public int id { get; protected set; }
    public int idType { get; protected set; }
    public int lv { get; protected set; }
    public int index { get; protected set; }
    public int race { get { return CfgData.typeData.race; } }
    public int attrType { get { return CfgData.typeData.attrType; } }
    public int killer{ get { return CfgData.typeData.killer; } }
    public int star { get { return CfgData.typeData.star; } }
    /// <summary>
    /// Relies on Unity's approximate Vector3 equality, so a tiny leftover velocity still counts as
    /// sleeping.
    /// </summary>
    public bool isSleeping { get { return velocity == Vector3.zero; } }
    /// <summary>
    /// Ready only when the weak-sync flag is set and the skill module reports its monsters synced.
    /// </summary>
    public bool isReady { get { return (m_bWeakSync == true && GetSkillModule().IsMonsterSynced()); }  }
    public bool isCoroutineIng = false;
    
    protected int mHp = 0;
    protected int mLife = 0;
    protected bool isMoving = false;

    public Vector3 CellPos;
    /// <summary>
    /// 这个层是专门用作存储没与任何物体碰撞时的速度
    /// </summary>
    public Vector3 lastNormalVelocity;
    protected Vector3 _velocity = Vector3.zero;
    public Vector3 velocity
    {
        get { return _velocity; }
        set
        {
            _velocity = value;
            // Any nonzero velocity sets isMoving, but setting zero never clears it; some other
            // code has to reset the flag.
            if (!isSleeping)
            {
                isMoving = true;
            }
        }
    }

	protected BallMapData mMapData;
	public BallMapData MapData{ get { return mMapData; } }

    public int nAppedLuckValue;
    public int nAppedLifeValue;
    public int nAppedAttackValue;
    public int nAppedSpeedValue;

	public int maxHp
	{
        // Enemies scale the configured hp by the map's lifeFactor and ignore nAppedLifeValue,
        // while the player adds nAppedLifeValue; e.g. hp 101 with lifeFactor 1.25 gives
        // floor(126.25) = 126, and hp 100 plus 20 gives 120. For enemies mMapData must be assigned
        // before this is read.
        get { return Mathf.FloorToInt(IsEnemy() ? mMapData.lifeFactor * CfgData.hp : CfgData.hp + nAppedLifeValue); }
	}
	public int attack
	{
        get { return Mathf.FloorToInt((CfgData.attack + nAppedAttackValue)); }
	}

	public int speed
	{
        get { 
            // Base speed plus the appended bonus, times MBCfg.speedFactor and floored, is handed
            // to the Lua function GLGetBallSpeed, and its integer result is returned; e.g. (10 +
            // 2) * 1.5 = 18 goes in.
            return LuaSystem.Instance().CallFunction_F_RetI("GLGetBallSpeed", Mathf.FloorToInt((CfgData.speed + nAppedSpeedValue) * MBCfg.speedFactor)); 
        }
	}

	public int skillatk
	{
        get { return Mathf.FloorToInt(CfgData.skillatk); }
	}

    protected float CELLPIXEL
    {
        get
        {
            if(IsPlayer())
            {
                return MBCfg.playerCellPixel;
            }
            // Non-players index cellPixel by star; a star past the end of the table logs an error
            // and falls back to entry 0.
            if (star >= MBCfg.cellPixel.Count)
            {
                Debug.LogError("cell pixel out of range");
                return (float)MBCfg.cellPixel[0];
            }
            else
            {                
                return (float)MBCfg.cellPixel[star];
            }
        }
    }

	public int hp
	{
		get
		{            
			// The player's hp lives on MBGame, so reads and writes for the player go to the game
			// state, not to mHp.
			return IsPlayer() ? MBGame.Instance().hp : this.mHp;
		}
		set
		{
			// An unchanged value returns early, so no HUD sync and no death check run.
			if (this.hp == value)
			{
				return;
			}
			int preValue = this.hp;
			// Clamps to 0..max before storing, with the player's max taken from MBGame rather than
			// this.maxHp; e.g. with max 150, 170 becomes 150 and -5 becomes 0.
			value = value < 0 ? 0 : value;			
            int _maxHp = IsPlayer() ? MBGame.Instance().maxHp : this.maxHp;
            value = value > _maxHp ? _maxHp : value;
			if (this.IsPlayer())
			{
				if (value <= 0)
				{
					MBGame.Instance().hp = 0;
				}
                else if (value > MBGame.Instance().maxHp)
                {
                    MBGame.Instance().hp = MBGame.Instance().maxHp;
                }
				else
				{
                    MBGame.Instance().hp = value;
				}
			}
			else if (value <= 0)
			{
				this.mHp = 0;
			}
            else
            {
                this.mHp = value > this.maxHp ? this.maxHp : value;
            }
            // Whether hp rose is judged from the clamped value against the value before the
            // change.
            SyncHp(value > preValue);
			// Only non-players react to reaching zero here: with more than one life the ball
			// escapes, otherwise it dies. mLife is not decremented on this path.
			if (!this.IsPlayer() && this.IsDead())
			{
                if (IsMulitLife())
                {
                    Escape();
                }
				else
				{
                    Dead();
				}
			}
		}
	}

    public bool IsMulitLife()
    {

        return mLife > 1;
    }

	public bool IsDead()
	{
		return this.hp <= 0;
	}

    public void SyncHp(bool bAdd)
    {
        // The player refreshes the battle UI bar; every other ball goes through the overridable
        // SetHpAction.
        if (type == BallObjDef.Player)
        {
            MBUIBattle.SetMyHp(hp, MBGame.Instance().maxHp, bAdd);
        }
        else
        {
            SetHpAction();
        }
	}
	public bool CanBeRevive()
	{
        return this.mMapData.bRevive;
	}
    public Vector3 worldSize { get; protected set; }
    public Vector3 localSize { get; protected set; }
    public float worldRadius { get; protected set; }
	public float cellRadius
	{
        get { return CfgData.typeData.radius; }
	}

    public BallObjDef type { get; protected set; }

	public bool IsPlayer()
	{
		return this.type == BallObjDef.Player;
	}
    public bool IsElite()
    {
        return this.type == BallObjDef.Elite || this.type == BallObjDef.Boss;
    }
    public bool IsBoss()
    {
        return this.type == BallObjDef.Boss;
    }
    public bool IsNormalMonster()
    {
        return this.type == BallObjDef.Monster;
    }
    public bool IsMonster()
    {
        // Everything that is neither player nor shield counts, so elites and bosses are monsters
        // too.
        return !IsPlayer() && !IsShield();
    }
    
    public bool IsShield()
    {
        return this.type == BallObjDef.Shield;
    }
    public bool IsEnemy()
    {
        return !IsPlayer();
    }

    /// <summary>
    /// Static twins of the instance checks, for when only a BallObjDef is at hand.
    /// </summary>
    public static bool IsPlayer(BallObjDef type)
    {
        return type == BallObjDef.Player;
    }
    public static bool IsElite(BallObjDef type)
    {
        return type == BallObjDef.Elite || type == BallObjDef.Boss;
    }
    public static bool IsBoss(BallObjDef type)
    {
        return type == BallObjDef.Boss;
    }
    public static bool IsNormalMonster(BallObjDef type)
    {
        return type == BallObjDef.Monster;
    }
    public static bool IsMonster(BallObjDef type)
    {
        return !IsPlayer(type) && !IsShield(type);
    }    
    public static bool IsEnemy(BallObjDef type)
    {
        return !IsPlayer(type);
    }

    public static bool IsShield(BallObjDef type)
    {
        return type == BallObjDef.Shield;
    }
    public BallData CfgData { get; private set; }

    public int HitNum
    {
        get { return _HitNum; }
        set
        {
            // Any positive count plays this ball's hit effect and the game-wide hit-count effect;
            // zero or negative values are only stored.
            _HitNum = value;
            if (_HitNum > 0)
            {
                ShowHitEffect();
                MBGame.Instance().ShowHitNumEffect(_HitNum);
            }
        }
    }

    public int MeetNum
    {
        get { return _MeetNum; }
        set { _MeetNum = value; }
    }

    MBStatusModule m_ModuleStatus = new MBStatusModule();
    public MBStatusModule GetStatusModule()
    {
        // The module is bound lazily: whenever its owner is not this ball it is re-initialised, so
        // the first call binds it.
        if (m_ModuleStatus.GetOwner() != this)
            m_ModuleStatus.Init(this);

        return m_ModuleStatus;
    }

    MBSkillModel m_ModuleSkill = new MBSkillModel();
    public MBSkillModel GetSkillModule()
    {
        if (m_ModuleSkill.GetOwner() != this)
            m_ModuleSkill.Init(this);

        return m_ModuleSkill;
    }

    /// <summary>
    /// Balls registered through RegGuards; nulls are skipped and Init clears the list.
    /// </summary>
    System.Collections.ArrayList mGuards = new System.Collections.ArrayList();

    private Transform effectNode { get; set; }

    private int _HitNum = 0;
    private int _MeetNum = 0;
    protected Animator mAnim;
    protected AniEvent mKeyEvent;

    public bool m_bWeakSync = true;

    protected List<Hashtable> mListEvent = new List<Hashtable>();
    protected Hashtable mEventParam = new Hashtable(16);

    private System.Collections.ArrayList mEffectUnUseArr = new System.Collections.ArrayList();  //  装载释放的特效实例
    private System.Collections.ArrayList mEffectUseArr = new System.Collections.ArrayList();    //  装载正在使用中的特效实例

    public bool IsFireIng()
    {
        return GetSkillModule().IsFireIng();
    }

    public bool IsActionIng()
    {
        // Busy while active, while a death or escape event sequence is pending, or while the skill
        // module is firing.
        if (Active == true || isCoroutineIng == true)
        {
            return true;
        }
        return IsFireIng();
    }
    public void Show(bool bShow)
    {

        // The HUD is a separate pooled object parented elsewhere, so it and the skill module have
        // to be toggled along with this object.
        mHudObj.SetActive(bShow);

        GetSkillModule().Show(bShow);

        gameObject.SetActive(bShow);
    }

	public virtual void OnDestroy()
	{
		// Hands the HUD back to the garbage pool under "bloodnum", the same key SpwanHud uses, and
		// empties both effect lists.
		Singleton<MBGarbage>.Instance.Add("bloodnum", mHudObj);
        mEffectUnUseArr.Clear();
        mEffectUseArr.Clear();
        GetSkillModule().Destroy();
        m_ModuleStatus.Init(this);
	}

    protected MBHud SpwanHud()
    {
        // A pooled object may keep tween state from earlier use, so its tweens are stopped and the
        // HUD is reset before it is reparented under the map's effect root.
        GameObject obj = Singleton<MBGarbage>.Instance.Spawn("atlas", "bloodnum");

        MBHud hud = obj.AddMissingComponent<MBHud>();

        NGUITools.StopUITween(obj, false);

        NGUITools.SetChild(MBMap.EffectRoot, obj);

        hud.Reset();

        return hud;
    }
    /// <summary>
    /// 初始化自己的属性数据
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_idType"></param>
    /// <param name="ballType"></param>
    /// <param name="nLife"></param>
    /// <param name="nIndex"></param>
    protected void Init(int _id, int _idType, BallObjDef ballType, int nLife, int nIndex)
    {
        // myTrans is set first because Root and PosEmit, used below, read it.
        myTrans = this.gameObject.transform;

        this.id = _id;
        this.idType = _idType;
        this.type = ballType;
        // Level is the last three digits of the type id; e.g. 12005 gives 5.
        this.lv = this.idType % 1000;

        // CfgData must be loaded before mHp because maxHp reads it.
        CfgData = Singleton<MBCfg>.Instance.GetBallData(idType);
        mHp = this.maxHp;
        mLife = nLife;
        index = nIndex;

        // The configured radius is in cells, so sizes are the diameter (2 * radius) times the
        // world or local cell length; e.g. radius 0.5 with cellWorldLen 1.2 gives 1.2 by 1.2 and
        // worldRadius 0.6. The z component stays 0.
        this.worldSize = new Vector3(MBMap.cellWorldLen * this.CfgData.typeData.radius * 2f, MBMap.cellWorldLen * this.CfgData.typeData.radius * 2f);
        this.worldRadius = MBMap.cellWorldLen * this.CfgData.typeData.radius;

        this.localSize = new Vector3(MBMap.cellLocalLen * this.CfgData.typeData.radius * 2f, MBMap.cellLocalLen * this.CfgData.typeData.radius * 2f);
        this.colliderBall = this.gameObject.GetComponent<CircleCollider2D>();

        mHudText = SpwanHud();
        mHudObj = mHudText.gameObject;
        mHudObj.transform.position = PosEmit;
		this.FlagCollect = true;

        // Effects added later are parented to this child, chosen by whether the ball is the
        // player.
        effectNode = NGUITools.FindChild(gameObject, type == BallObjDef.Player ? "player1" : "monster1");
        mAnim = gameObject.GetComponent<Animator>();
        mKeyEvent = gameObject.GetComponent<AniEvent>();
        mGuards.Clear();

        BeMeeted = false;

        m_TatalDamage = 0;

        if (mKeyEvent != null)
        {
            // When an animation finishes, the ball is forced back to stand, bypassing the
            // ChangeState guards.
            mKeyEvent.complete = OnAnimationComplete;
        }
    }

    public virtual void PlayDynamicHud()
    {
    }

    public void PlayHurtHud()
    {
        // The hook always runs; the HUD tween group 3 plays only if damage landed since the last
        // call, and the hurt flag is then cleared.
        PlayDynamicHud();

        if (IsHurt() == true)
        {
            NGUITools.PlayGroupTween(mHudObj, 3);
        }

        m_bHurt = false;
    }

    protected bool m_bBeMeeted = false;
    public bool BeMeeted
    {
        get { return m_bBeMeeted; }
        set { m_bBeMeeted = value; }
    }

    protected bool m_bHurt = false;
    public bool IsHurt()
    {
        return m_bHurt;
    }

    protected Vector3 PosEmit
    {
        get
        {   
            // Half a cell above the ball in world space; damage numbers and the HUD are placed
            // here.
            return myTrans.position + new Vector3(0, 0.5f * MBMap.cellWorldLen, 0);            
        }
    }
    
    protected int m_TatalDamage = 0;
    protected int m_nDamageRound = 0;
    protected int m_nDamageSubRound = 0;
    protected float m_nHudStart = 0f;

    public void AddDamageDelay(int value, float fSecond)
    {
        // An inactive object cannot run coroutines, so delayed damage sent to an inactive ball is
        // dropped.
        if(gameObject.activeSelf)
            StartCoroutine(AddDamageCoroute(value, fSecond));
    }
    IEnumerator AddDamageCoroute(int value, float fSecond)
    {
        yield return new WaitForSeconds(fSecond);
        AddDamage(value);
    }

    /// <summary>
    /// Damage is totalled per (Round, SubRound) for the HUD: the first hit in a new pair resets the
    /// total and shows it with a start flag, and later hits add to it. E.g. 30 then 20 in one
    /// subround show 30, then 50. A ball that is already dead still shows the number, but its hp is
    /// not changed.
    /// </summary>
    public void AddDamage(int value)
    {
        // Zero is ignored completely, so it neither marks the ball hurt nor touches the HUD.
        if (value == 0)
        {
            return;
        }

        m_bHurt = true;

        if (m_nDamageRound != MBGame.Instance().Round || m_nDamageSubRound != MBGame.Instance().SubRound)
        {
            m_nDamageRound = MBGame.Instance().Round;
            m_nDamageSubRound = MBGame.Instance().SubRound;

            m_nHudStart = Time.time;
           
            m_TatalDamage = value;
            mHudText.Show(m_TatalDamage, PosEmit, true);
            
        }
        else
        {
            m_TatalDamage += value;
            mHudText.Show(m_TatalDamage, PosEmit, false);
        }

        if (IsDead())
        {
            return;
        }
       
        // Goes through the hp setter, so clamping, HUD sync and death or escape all happen there;
        // a negative value raises hp.
        this.hp -= value;
    }

    /// <summary>
    /// Each name is passed via ToString to Animator.Play as a state name, so renaming a member
    /// changes which animator state plays.
    /// </summary>
    public enum PlayState
    {
        none = 0,

        stand = 1,

        atk = 2,

        dead = 3,

        win = 4,
		
		born = 5,

        shoot = 6,

        drag = 7,

        behit = 8,

        escape = 9,

        shake_up = 10,

        shake_down = 11,

        shake_left = 12,

        shake_right = 13,

        conjure = 14,

        jump = 15,

        absorbed_left = 16,

        absorbed_right = 17,

        absorbed_top = 18,

        absorbed_bottom = 19,

        release = 20,

        shot_up = 21,

        shot_down = 22,

        shot_left = 23,

        shot_right = 24,
    }

    private PlayState mCurState;

    public enum TurnType
    {
        Change = 1,

        OK = 2,

        Begin = 3,
    }

    void Play(string ani)
    {
        Play(ani, 0f);
    }

    /// <summary>
    /// Does nothing without an Animator; a boss's "dead" is swapped for "dead_boss", and playback
    /// speed is reset to 1 on layer 0.
    /// </summary>
    void Play(string ani, float normalizedTime)
    {
        if (!mAnim)
        {
            return;
        }

        if(this.IsBoss() && ani == "dead")
            ani = "dead_boss";

        mAnim.Play(ani, 0, normalizedTime);
        mAnim.speed = 1f;
    }

    public void OnAnimationComplete()
    {
        ChangeState(PlayState.stand, true);
    }

    /// <summary>
    /// This overload skips every guard and can start partway through the clip.
    /// </summary>
    public void ChangeState(PlayState state, float normalizedTime)
    {
        mCurState = state;

        Play(state.ToString(), normalizedTime);
    }

    bool IsShakeMotion(PlayState state)
    {
        return (state == PlayState.shake_up || state == PlayState.shake_left || state == PlayState.shake_right || state == PlayState.shake_down);
    }

    bool IsAbsorbedMotion(PlayState state)
    {
        return (state == PlayState.absorbed_left || state == PlayState.absorbed_right || state == PlayState.absorbed_top || state == PlayState.absorbed_bottom);
    }

    public void ChangeState(PlayState state, bool bInterrupt)
    {
        // Without interrupt, a request is dropped if the state is already current, if the ball is
        // dead or escaping, or if both states are shake or both are absorbed variants; e.g.
        // shake_up during shake_left is ignored.
        if (!bInterrupt)
        {
            if (mCurState == state)
                return;
            if (mCurState == PlayState.dead || mCurState == PlayState.escape)
                return;
            if (IsShakeMotion(state) && IsShakeMotion(mCurState))
                return;

            if (IsAbsorbedMotion(state) && IsAbsorbedMotion(mCurState))
                return;
        }

        mCurState = state;

        Play(state.ToString(), 0f);
    }

    public void ChangeState(PlayState state)
    {
        ChangeState(state, false);
    }

    public void Win()
    {
        ChangeState(PlayState.win);
    }

    public void Escape()
    {
        EscapeAction();
    }

    public void Dead()
    {
        // A boss's death ends the game before its death sequence is queued.
        if (IsBoss())
        {
            MBGame.GameOver();
        }

        if (IsShield())
        {
            GameProcedure.PlaySound("battle_break");
        }

         DeadAction();
    }

    public void Shoot()
    {
        GameProcedure.PlaySound("battle_launch");
        ChangeState(PlayState.shoot);
    }

    public string GetHitEffectName()
    {
        return "hited_" + attrType;
    }

    IEnumerator WaitForOver()
    {
        // Slows the game time factor to a quarter for half a second, then restores it to 1.
        MBGame.TimeFactor = 0.25f; 
        yield return new WaitForSeconds(0.5f);
        MBGame.TimeFactor = 1f;
    }

    public System.Collections.ArrayList GetGuards()
    {
        return mGuards;
    }

    public void RegGuards(Ballbase obj)
    {
        if (obj == null)
        { 
            return;
        }
        mGuards.Add(obj);
    }

    void EscapeAction()
    {
        // Clearing FlagCollect and marking the coroutine flag happen before the event is queued,
        // so IsActionIng reports busy until the event sequence is processed.
        FlagCollect = false;

        PlayHpBarAnimate();

        ChangeState(PlayState.escape, true);

        isCoroutineIng = true;
        // A fresh Hashtable is needed because mEventParam is a shared field, and reusing it would
        // alter entries already queued in mListEvent.
        mEventParam = new Hashtable(16);
        mEventParam.Add("name", "EscapeAction");
        mEventParam.Add("start", MBGame.PerEndFrame);
        mEventParam.Add("last1", 30);
        mEventParam.Add("last2", 30);
        mListEvent.Add(mEventParam);
    }
    /// <summary>
    /// Which keys go into the death event depends on type: elites and bosses get "elite" and an hp
    /// bar animation, "step2" is 60 for a boss and 15 otherwise, and only normal monsters get
    /// "monsterdead". A shield gets neither optional key.
    /// </summary>
    void DeadAction()
    {        
        isCoroutineIng = true;

        mEventParam = new Hashtable(16);
        mEventParam.Add("name", "DeadAction");
        mEventParam.Add("start", MBGame.PerEndFrame);
        if (this.IsElite())
        {
            PlayHpBarAnimate();
            mEventParam.Add("elite", 30);
        }
        mEventParam.Add("step1", 45);
        mEventParam.Add("step2", this.IsBoss() ? 60 : 15);
        if(IsNormalMonster())
            mEventParam.Add("monsterdead", 10);
        mListEvent.Add(mEventParam);

    }

    public void HandlDrop()
    {
        MBGame.Instance().HandleDrop(id, transform.localPosition);
    }

    GameObject GetEffectRes(string strAssetBundle, string strEffectName)
    {
        // Takes the first released instance with the same bundle and name, removes it from the
        // released list and reactivates it; returns null if none match.
        for (int i = 0; i < mEffectUnUseArr.Count; ++i)
        {
            EffectResNode node = (EffectResNode)mEffectUnUseArr[i];
            if (node.strAsset == strAssetBundle && node.strEffect == strEffectName)
            {
                mEffectUnUseArr.RemoveAt(i);
                node.obj.SetActive(true);
                return node.obj;
            }
        }

        return null;
    }

    public bool TestEffect(string strEffectName)
    {
        return TestEffect("effect", strEffectName);
    }
    public bool TestEffect(string strAssetBundle, string strEffectName)
    {
        // True if any in-use entry matches both bundle and name; the one-argument overload uses
        // the "effect" bundle.
        for (int i = 0; i < mEffectUseArr.Count; ++i)
        {
            EffectResNode node = (EffectResNode)mEffectUseArr[i];
            if (node.strAsset == strAssetBundle && node.strEffect == strEffectName)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 加载并播放效果
    /// </summary>
    /// <param name="strAssetBundle">效果分包名</param>
    /// <param name="strEffectName">效果文件名（不包含后缀名）</param>
    /// <returns>效果节点</returns>
    public GameObject AddEffect(string strAssetBundle, string strEffectName)
    {
        // This overload spawns through MBEffectManager and is recorded in neither list, so
        // TestEffect and DelEffect never find it.
        if (string.IsNullOrEmpty(strEffectName)) return null;

        //校验效果文件是否缺失
        GameObject goEffect = MBEffectManager.Spawn(strAssetBundle, strEffectName);
        if (goEffect == null) { Debug.LogError("CreateEffect Failed:" + strEffectName); return null; }

        NGUITools.SetChild(effectNode.gameObject, goEffect);

        return goEffect;
    }

    public GameObject AddEffect(string strAssetBundle, string strEffectName, bool bAuto)
    {
        if (string.IsNullOrEmpty(strEffectName)) return null;

        // With bAuto the untracked path above is used; otherwise a released instance is reused
        // with its tweens replayed, or the prefab is loaded and cloned under effectNode, and the
        // result is recorded as in use.
        if (bAuto == true)
        {
            return AddEffect(strAssetBundle, strEffectName);
        }

        GameObject goEffect = null;


        //查看未使用的池里是否有相同名字的实例

        goEffect = GetEffectRes(strAssetBundle, strEffectName);
        if (goEffect != null)
        {
            NGUITools.PlayAllGroupTween(goEffect);
            mEffectUseArr.Add(new EffectResNode(strAssetBundle, strEffectName, goEffect));
            return goEffect;
        }


        //加载效果动画
        goEffect = WWWLoader.Instance().GetResource<GameObject>(strAssetBundle, strEffectName);
        if (goEffect == null)
        { Debug.LogError("CreateEffect Failed:" + strEffectName); return null; }

        GameObject goClone = NGUITools.AddChild(effectNode.gameObject, goEffect);        
        mEffectUseArr.Add(new EffectResNode(strAssetBundle, strEffectName, goClone));

        return goClone;
    }

    public void DelEffect(string effect)
    {
        DelEffect("effect", effect);
    }

    public void DelEffect(string asset, string effect)
    {
        EffectResNode dest = null;

        // Only the first matching in-use entry is deactivated and moved to the released list, so
        // duplicates need repeated calls; with no match nothing happens.
        for (int i = 0; i < mEffectUseArr.Count; ++i)
        {
            EffectResNode node = (EffectResNode)mEffectUseArr[i];
            if (node.strAsset == asset && node.strEffect == effect)
            {
                mEffectUseArr.RemoveAt(i);
                dest = node;
                break;
            }
        }

        if (dest != null)
        {
            dest.obj.SetActive(false);
            mEffectUnUseArr.Add(dest);
        }
    }
    /// <summary>
    /// 受到打击时的动画
    /// </summary>
    protected virtual void ShowHitEffect()
    {

    }
    /// <summary>
    /// Empty hooks for subclasses; SyncHp calls SetHpAction for every non-player.
    /// </summary>
    protected virtual void SetHpAction()
    {

    }

    public virtual void Born()
    {

    }
    public virtual void ShowHpBar(bool bShow)
    {

    }
    public virtual void PlayTurnNum(int nNum, TurnType type)
    {

    }
    public virtual void PlayHpBarAnimate()
    {

    }
    public virtual void CoolDown()
    {

    }
    public virtual bool IsHitWeak(Vector3 pos, float radius)
    {
        return false;
    }
    /// <summary>
    /// 分析逻辑是否会打到弱点
    /// </summary>
    public virtual bool WillHitWeak(Ballbase player)
    {
        return false;
    }
    public virtual void Fire(float fTime)
    {

    }
    public virtual float GetFireTime()
    {
        return 0f;
    }
    public virtual bool IsThroughBall()
    {
        return false;
    }
    public virtual float GetArrowRotate()
    {
        return 0f;
    }

    public virtual void DoActive(bool bActive)
    {

    }

    public virtual void Run(float fTime)
    {
        // Queued events are processed before the death check, so death and escape sequences keep
        // advancing; the skill module is skipped for a dead ball unless it is the player's turn.
        BallEvent.ProcessEvent(this, mListEvent, fTime);
        if (IsDead() && !MBGame.Instance().isPlayerTurn)
        {
            return;
        }
        GetSkillModule().Run(MBGame.CurTime);
    }

    public virtual void ToMyTrun(bool bStart)
    {
        // At the start of each turn the meet flag is cleared and any pending hurt HUD is played.
        BeMeeted = false;
        PlayHurtHud();
	}

    public MyRaycastHit2D lastHit { get; set; }
    public Vector3 normalSpeed { get; set; }

    public virtual void PreBorn()
    {

    }

    public bool IsFirstHit(MyRaycastHit2D hit, Vector3 _normalSpeed)
    {
        // A hit counts as new when the movement direction differs from the saved one or the
        // collider differs from the last hit.
        if (normalSpeed != _normalSpeed)
            return true;

        if (hit.collider != lastHit.collider)
            return true;
        return false;
    }

    public virtual void ResetSyncFlag()
    {

    }

	public virtual string GetName()
	{
		return string.Empty;
	}

    public virtual void Revive()
    {

    }

    public virtual void ResetIDUser(long _idUser)
    {

    }

    Vector3 hitSpeed;
    public void SaveWeakHitInfo(Vector3 speed)
    {
        // IsLastHitWeak compares a speed with this saved value using Unity's approximate Vector3
        // equality.
        hitSpeed = speed;
    }
    public bool IsLastHitWeak(Vector3 speed)
    {
        return speed == hitSpeed;
    }

    
}
