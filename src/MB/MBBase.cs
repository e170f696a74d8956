/*
 * Provides battle-map helpers for a Unity ball-battle scene: a lazily created pair of line
 * renderers that draw a two-segment polyline, a static facade that forwards map geometry and
 * coordinate conversions to IMBMap, a pooled countdown label shown at a skill's emit point, and
 * the skill base class with its type-based factory. A skill is built through CreateNew, which
 * picks a subclass from the skill type and runs Init. The EmitParam overload also sets the turn
 * countdown and spawns the WeaponEmit label. Fire opens a firing session. Run advances the
 * registered bullets and calls Execute, which emits waves until the configured count is reached;
 * IsFireIng closes the session when the fire time runs out or every bullet has stopped. Spawned
 * objects come from and return to the MBGarbage pool.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// Holds one shared pair of LineRenderers: the first draws v0 to v1 and the second draws v1 to v2,
/// so the two segments always join at v1. Get it through Instance() rather than the public
/// constructor, because only Instance runs Init to attach the renderers that SetPos and Show use.
/// </summary>
class MBLineRender
{
    /// <summary>
    /// Created on the first Instance() call and reused after that; Show checks it before touching
    /// the renderers.
    /// </summary>
    static MBLineRender instance;
    LineRenderer mLine1;
    LineRenderer mLine2;
    Vector3 v0 = Vector3.zero;
    Vector3 v1 = Vector3.zero;
    Vector3 v2 = Vector3.zero;
    public MBLineRender()
    {
    }
    /// <summary>
    /// Gives both lines a width of 0.4 at each end and puts them on layer 14. The render queue is
    /// set on sharedMaterial, so the change applies to every renderer that shares that material,
    /// not only these two lines.
    /// </summary>
    void Init( GameObject line1, GameObject line2 )
    {
        mLine1 = line1.GetComponent<LineRenderer> ();
        mLine1.SetWidth( 0.4f, 0.4f );
        NGUITools.SetLayer (line1, 14);

        // The render-queue change is skipped when the renderer or its material is missing; the
        // width and layer are still applied.
        if(mLine1.renderer != null && mLine1.renderer.sharedMaterial != null )
        {
            mLine1.renderer.sharedMaterial.renderQueue = 2601;   //苹果机型显示BUG，引射线换到底层
        }
        
        mLine2 = line2.GetComponent<LineRenderer> ();
        mLine2.SetWidth( 0.4f, 0.4f );
        
        NGUITools.SetLayer (line2, 14);
        if( mLine2.renderer != null && mLine2.renderer.sharedMaterial != null )
        {
            mLine2.renderer.sharedMaterial.renderQueue = 2601;
        }
    }

    /// <summary>
    /// Every point is flattened to z = 3, so both segments lie in one depth plane whatever z the
    /// caller passes. For example, SetPos((0,0,0),(1,1,5),(2,0,-1)) draws (0,0,3)–(1,1,3) and
    /// (1,1,3)–(2,0,3). The vertex count is reset to 2 on each call before positions are written.
    /// </summary>
    public void SetPos( Vector3 _v0, Vector3 _v1, Vector3 _v2 )
    {
        v0 = _v0;
        v1 = _v1;
        v2 = _v2;
        v0.z = 3;
        v1.z = 3;
        v2.z = 3;
        mLine1.SetVertexCount (2);
        mLine1.SetPosition (0, v0);
        mLine1.SetPosition (1, v1);

        mLine2.SetVertexCount (2);
        mLine2.SetPosition (0, v1);
        mLine2.SetPosition (1, v2);
    }

    /// <summary>
    /// Tests the static instance, not this object's fields, so before Instance() has ever run the
    /// call does nothing.
    /// </summary>
    public void Show( bool bShow )
    {
        if (instance == null)
            return;

        mLine1.gameObject.SetActive( bShow );
        mLine2.gameObject.SetActive( bShow );
    }

    /// <summary>
    /// Only on the first call, spawns two "line" objects from the "effect" pool and parents them
    /// under MBMap.EffectRoot, so MBMap.Init must already have run. Later calls return the same
    /// object.
    /// </summary>
    public static MBLineRender Instance()
    {
        if (instance == null)
        {
            GameObject obj1 = Singleton<MB.MBGarbage>.Instance.Spawn ("effect", "line");
            GameObject obj2 = Singleton<MB.MBGarbage>.Instance.Spawn ("effect", "line");
            
            NGUITools.SetChild(MB.MBMap.EffectRoot, obj1);
            NGUITools.SetChild(MB.MBMap.EffectRoot, obj2);

            instance = new MBLineRender();
            instance.Init( obj1, obj2 );
        }
        
        return instance;
    }
}



namespace MB
{
    /// <summary>
    /// Groups an asset name, an effect name and a spawned GameObject into one record.
    /// </summary>
    class EffectResNode
    {
        public string strAsset;
        public string strEffect;
        public GameObject obj;

        public EffectResNode(string _strAsset,string _strEffect,GameObject _obj)
        {
            strAsset = _strAsset;
            strEffect = _strEffect;
            obj = _obj;
        }

    }

    /// <summary>
    /// Every member passes straight through to the matching IMBMap member, so units, ranges and
    /// null behaviour are defined there. Init supplies IMBMap with the camera and the roots it
    /// works from.
    /// </summary>
    class MBMap
    {
        public static Camera camera
        {
            get
            {
                return IMBMap.camera;
            }
        }

        public static GameObject Root
        {
            get
            {
                return IMBMap.Root;
            }
        }

        public static Transform RootTrans
        {
            get
            {
                return IMBMap.RootTrans;
            }
        }

        public static GameObject EffectRoot
        {
            get
            {
                return IMBMap.EffectRoot;
            }
        }

        public static Transform EffectRootTrans
        {
            get
            {
                return IMBMap.EffectRootTrans;
            }
        }


        public static float cellLocalLen
        {
            get
            {
                return IMBMap.cellLocalLen;
            }
        }

        public static float cellWorldLen
        {
            get
            {
                return IMBMap.cellWorldLen;
            }
        }

        public static Rect gameScreenSize
        {
            get
            {
                return IMBMap.gameScreenSize;
            }
        }

        public static float yMin
        {
            get
            {
                return IMBMap.yMin;
            }
        }

        public static float yMax
        {
            get
            {
                return IMBMap.yMax;
            }
        }

        public static float xMin
        {
            get
            {
                return IMBMap.xMin;
            }
        }

        public static float xMax
        {
            get
            {
                return IMBMap.xMax;
            }
        }

        /// <summary>
        /// Reads the persistent resolution XML and applies the value windowed (the third argument
        /// false means not full screen). Only rows named "resolution" that have child nodes are
        /// searched, and only children named "node" are read. Because each match overwrites
        /// newReso, the last one wins. If the list has rows but none match, newReso stays zero and
        /// SetResolution(0, 0, false) is still called.
        /// </summary>
        public static void SetResolution()
        {
			ArrayList list = XMLHandler.LoadPersistentXmL("/StreamingAssets/xml/user/resolution");
			// An empty file list leaves the current resolution untouched.
			if (list.Count <= 0)
				return;
			
			Vector2 newReso = Vector2.zero;
			foreach (Hashtable row in list)
			{
				if ((row[XMLHandler.NODE_NAME] as string) != "resolution")
					continue;
				
				if (!row.ContainsKey(XMLHandler.NODES))
					continue;
				
				ArrayList nodeList = row[XMLHandler.NODES] as ArrayList;
				foreach (Hashtable node in nodeList)
				{
					if ((node[XMLHandler.NODE_NAME] as string) != "node")
						continue;
					
					newReso = NGuiPlusImport.GetVec2((string)node["value"]);
				}
			}

            // The int casts truncate, so a stored value of 1280.7 becomes 1280.
            Screen.SetResolution((int)newReso.x, (int)newReso.y, false);
        }
        /// <summary>
        /// Looks up scene objects by their GameRef names and hands the camera and the two roots to
        /// IMBMap, and the "MBGarbage" transform to the pool. Code that parents spawned objects
        /// under EffectRoot, such as MBLineRender.Instance and WeaponEmit.Init, depends on this
        /// having run.
        /// </summary>
        public static void Init()
        {
            IMBMap.Init(GameRef.GetRef("BattleCamera").camera, GameRef.GetRef("MBRoot"), GameRef.GetRef("MBEffectRoot"));
            Singleton<MBGarbage>.Instance.Init(GameRef.GetRef("MBGarbage").transform);
        }

        public static bool HitTest(Vector3 screen)
        {
            return IMBMap.HitTest(screen);
        }

        public static bool HitTestWorld(Vector3 pos)
        {
            return IMBMap.HitTestWorld(pos);
        }

        public static bool Contains(Rect big, Rect small)
        {
            return IMBMap.Contains(big, small);
        }

        public static Vector2 WorldToLocal(UnityEngine.Vector3 world)
        {
            return IMBMap.WorldToLocal(world);
        }

        public static float LocalToWorldLen(float fLocalLen)
        {
            return IMBMap.LocalToWorldLen(fLocalLen);
        }

        public static float WorldToLocalLen(float fLen)
        {
            return IMBMap.WorldToLocalLen(fLen);
        }

        public static Vector3 LocalToWorld(Transform obj, Vector3 local)
        {
            return IMBMap.LocalToWorld(obj, local);
        }

        public static Vector2 WorldToCell(Vector3 world)
        {
            return IMBMap.WorldToCell(world);
        }

        public static Vector2 ScreenToCell(Vector3 screen)
        {
            return IMBMap.ScreenToCell(screen);
        }

        public static Vector3 ScreenToWorld(Vector3 screen)
        {
            return IMBMap.ScreenToWorld(screen);
        }

        public static Vector3 WorldToScreen(Vector3 world)
        {
            return IMBMap.WorldToScreen(world);
        }

        public static Vector3 CellToScreen(Vector2 cell)
        {
            return IMBMap.CellToScreen(cell);
        }

        public static Vector3 CellToWorld(Vector2 cell)
        {
            return IMBMap.CellToWorld(cell);
        }

        public static float GetPointToLineDistance(Vector3 inPos, Vector3 pos, Vector3 dir)
        {
            return IMBMap.GetPointToLineDistance(inPos, pos, dir);
        }

        public static bool GetLineCircleSolution(ref Vector2 solution, Vector2 linePos, Vector2 lineDir, Vector2 origin, float radius, float distance)
        {
            return IMBMap.GetLineCircleSolution(ref solution, linePos, lineDir, origin, radius, distance);
        }

        public static bool GetLine2LineSolution(ref Vector2 solution, Vector2 linePos, Vector2 lineDir, Vector2 targetPos, Vector2 targetDir)
        {
            return IMBMap.GetLine2LineSolution(ref solution, linePos, lineDir, targetPos, targetDir);
        }

        public static bool IsInRange(Vector3 posFrom, float radiusFrom, Vector3 posTo, float radiusTo)
        {
            return IMBMap.IsInRange(posFrom, radiusFrom, posTo, radiusTo);

        }

        public static void CircleCast(List<MyRaycastHit2D> list, Vector3 origin, float radius, Vector3 direction, float distance, Vector3 target, float targetRadius, Collider2D collider, Transform transform)
        {
            IMBMap.CircleCast(list, origin, radius, direction, distance, target, targetRadius, collider, transform);
        }
        public static bool Circle2LineCast(List<MyRaycastHit2D> list, Vector3 origin, float radius, Vector3 direction, float distance, Vector3 targetPos, Vector3 targetDir, Collider2D collider, Transform transform)
        {
            return IMBMap.Circle2LineCast(list, origin, radius, direction, distance, targetPos, targetDir, collider, transform);
        }
    }
    
    /// <summary>
    /// A number label, spawned from the "atlas"/"balllabel" pool entry, that shows how many turns
    /// remain before a skill emits. It is built with Create, updated with ToNum and handed back
    /// with Destroy.
    /// </summary>
    public class WeaponEmit
    {
        private UILabel m_label;
        private GameObject m_obj;
        

        public static WeaponEmit Create(Vector3 PosEmit, int nNum)
        {
            WeaponEmit model = new WeaponEmit();
            model.Init(PosEmit, nNum);
            return model;
        }

        /// <summary>
        /// PosEmit is treated as a cell position: MBSkill passes CellPosEmit here, and CellToWorld
        /// converts it. The label is scaled 10×10 and its text and colour are set before it is
        /// activated, so it never shows the text left by a previous pooled use. It then plays tween
        /// group BEGIN.
        /// </summary>
        private void Init(Vector3 PosEmit, int nNum)
        {
            m_obj = Singleton<MBGarbage>.Instance.Spawn("atlas", "balllabel");
            NGUITools.SetChild(MBMap.EffectRoot, m_obj);
            m_obj.transform.position = MBMap.CellToWorld(PosEmit);
            m_obj.transform.localScale = new Vector3(10, 10, 1);
            
            m_label = m_obj.GetComponent<UILabel>();
            SetText(nNum);
            m_obj.SetActive(true);
            NGUITools.PlayGroupTween(m_obj, (int)ShowType.BEGIN);
        }

        private void SetText(int num)
        {
            m_label.text = num.ToString();
            // The colour comes from configuration per count value, so the same number always gets
            // the same colour.
            m_label.color = Singleton<MBCfg>.Instance.GetTurnColor(num);
        }

        /// <summary>
        /// Chooses the tween group from the new count: 0 plays DISAPPEAR, 1 plays BLINK, and any
        /// other value, including negatives and counts above 1, plays TWEEN. For example, ToNum(3)
        /// sets the text to "3" and plays group 2.
        /// </summary>
        public void ToNum(int num)
        {
            SetText(num);
            if (num == 0){
                NGUITools.PlayGroupTween(m_obj, (int)ShowType.DISAPPEAR);
            }else if (num == 1){
                NGUITools.PlayGroupTween(m_obj, (int)ShowType.BLINK);
            }else{
                NGUITools.PlayGroupTween(m_obj, (int)ShowType.TWEEN);
            }
        }

        //发射完弹幕就删除
        public void Destroy()
        {
                // Returns the label object to the pool under "balllabel" instead of destroying it.
                Singleton<MBGarbage>.Instance.Add("balllabel",m_obj);
        }

        public void Show(bool bShow)
        {
            m_obj.SetActive(bShow);
        }

        /// <summary>
        /// These numbers are cast to int and passed to PlayGroupTween as the tween group ids.
        /// </summary>
        private enum ShowType
        {
            BLINK = 1,
            TWEEN = 2,
            DISAPPEAR = 3,
            BEGIN = 4
        }
    }

    /// <summary>
    /// Base skill. It tracks the emission countdown, one firing session (start time, waves emitted,
    /// last wave time), the bullets it has spawned and an optional chained follow-up skill.
    /// Subclasses supply the per-wave Execute and the sync hooks.
    /// </summary>
    public class MBSkill
    {
        /// <summary>
        /// Bullets added through RegBullet. The NextEmitNum setter and Destroy call OnOver on each
        /// before clearing the list; IsFireIng clears it without calling OnOver once every bullet
        /// reports Stop.
        /// </summary>
        private ArrayList mBullets = new ArrayList(4);

        protected Ballbase	m_Owner;
        protected Ballbase	m_Target;
        protected int	m_idSkill;
        protected WeaponEmit emitModel;
        protected Vector3	emitInner;
        protected int		m_id;
        protected int		m_index;

        /// <summary>
        /// Set only in the FIRSTHIT_MONSTER_STOP branch of DoNext; Run forwards each tick to it.
        /// </summary>
        protected MBSkill	m_nextskill;
        /// <summary>
        /// Turns left until the next emission; IsNextturnEmit treats 1 or less as "emits next
        /// turn".
        /// </summary>
        protected int m_NextEmitNum;

        /// <summary>
        /// Zero means not started (see IsStart). Fire, DoNext and Execute(SELF) set it; the
        /// NextEmitNum setter resets it to 0.
        /// </summary>
        protected float		m_startTime;
        /// <summary>
        /// When true, GetFireTime reports the fire time of the follow-up skill instead of this one.
        /// </summary>
        protected bool		m_bNextSkillStart;
        protected bool		m_bLockTarget;
        /// <summary>
        /// Only MBSkillArc.ResetSyncFlag clears it; SavePreBornInfo sets it again.
        /// </summary>
        protected bool		m_bSynced = true;	//需要同步吗?

        private GameObject mPrefab;

        public SkillParam m_skillParam
        {
            get;
            private set;
        }

        protected bool mbFire;
        /// <summary>
        /// Number of waves already emitted in the current session, compared against nTimes.
        /// </summary>
        protected int m_nCurTimes;
        /// <summary>
        /// Time of the last emitted wave; the next wave waits fInterval from here.
        /// </summary>
        protected float m_lastTimes;

        public int GetIndex()
        {
            return m_index;
        }

        public int GetCD()
        {
            return m_skillParam.nCD;
        }

        public int NextEmitNum
        {
            get
            {
                return m_NextEmitNum;
            }

            // Any assignment cancels the running session state. It zeroes the start time, drops
            // the follow-up flag, ends every registered bullet with OnOver, empties the list and
            // updates the label. During Init(EmitParam) this runs before InitEmitModel, so
            // emitModel is still null on that first assignment, which is why the null check is
            // needed.
            set
            {
                m_NextEmitNum = value;
                m_startTime = 0;
                m_bNextSkillStart = false;
                for (int i = 0; i < mBullets.Count; i++ )
                {
                    ((MBBullet)mBullets[i]).OnOver();
                }
                mBullets.Clear();
                if (emitModel != null)
                    emitModel.ToNum(value);
            }
        }

		/// <summary>
		/// Reload value copied from param.nCD; ToNextTurn restores the countdown to it.
		/// </summary>
		public int NextEmitConstant
        {
            get;
            private set;
        }

        public SkillParam Param
        {
            get
            {
                return m_skillParam;
            }
        }

        public Vector3 PosEmit
        {
            get
            {
                return MBMap.CellToWorld(CellPosEmit);
            }
        }

        /// <summary>
        /// With target locking on and a target present, the skill emits from the target's cell.
        /// Otherwise, including locking on with a null target, it emits from the owner's cell plus
        /// emitInner. Only m_Target from Init matters here, not the Target property.
        /// </summary>
        public Vector3 CellPosEmit
        {
            get
            {
                return m_bLockTarget ?
                         m_Target != null ? m_Target.CellPos : (m_Owner.CellPos + emitInner) : (m_Owner.CellPos + emitInner);
            }
        }

        /// <summary>
        /// A follow-up id of 0 means no follow-up skill.
        /// </summary>
        public bool HasNext()
        {
            return m_skillParam.idNext != 0;
        }

        /// <summary>
        /// CreateNew(owner, EmitParam, index) calls this after the four-argument Init has already
        /// run with a null target and locking on, so CellPosEmit resolves to owner cell +
        /// emitInner. The countdown starts at beginCD and reloads to nCD. NextEmitNum is assigned
        /// before InitEmitModel so the new label shows beginCD.
        /// </summary>
        public void Init(Ballbase ObjOwner, EmitParam param,int nIndex)
        {
            m_Owner = ObjOwner;
            m_skillParam = param.skillData;
            emitInner = param.emitInner;
            m_id = param.id;
            m_index = nIndex;
            NextEmitNum = param.beginCD;
			NextEmitConstant = param.nCD;
            InitEmitModel();
        }

        /// <summary>
        /// Sets owner, target, parameters and locking only. The countdown and the label are
        /// untouched, so a skill built only this way has no emitModel, and ToNextTurn, Show and
        /// Destroy are meant for skills made with the EmitParam overload.
        /// </summary>
        public void Init(Ballbase ObjOwner, Ballbase ObjTarget,SkillParam param,bool bLockTarget)
        {
            m_Owner = ObjOwner;
            m_Target = ObjTarget;
            m_skillParam = param;
            m_id = param.idSkill;
            m_bNextSkillStart = false;
            m_bLockTarget = bLockTarget;
        }
        
        //全局计数控制
        public void ToNextTurn()
        {
            // Reloading through the property also ends any running bullets and resets the session
            // start.
            NextEmitNum = NextEmitConstant;
            emitModel.ToNum(NextEmitNum);
        }

        public void ToMyTurn()
        {
            // Clears only the follow-up flag, so GetFireTime goes back to this skill's own fire
            // time.
            m_bNextSkillStart = false;
        }
        
        //伤害计算公式：（炮台星级系数*基础伤害+炮台等级*成长伤害*炮台星级成长系数）*特性伤害倍率*关卡环境伤害倍率
        public float GetDamage()
        {
            // Worked example: star factor 1.5, damage 100, level 3, damageStep 10, star step
            // factor 2, skill factor 1.2 gives (1.5×100 + 3×10×2) × 1.2 = (150 + 60) × 1.2 = 252.
            float starFactor = Singleton<MBCfg>.Instance.GetStarFactor(m_Owner.star);//炮台星级系数
            float starStepFactor = Singleton<MBCfg>.Instance.GetStarStepFactor(m_Owner.star);//炮台星级成长系数
            return (starFactor * m_skillParam.damage + m_Owner.lv * m_skillParam.damageStep * starStepFactor) * GetOwner().CfgData.GetSkillFactor();
        }

        public void PlaySound()
        {
            if (string.IsNullOrEmpty(m_skillParam.strSound))
                return;
            GameProcedure.PlaySound(m_skillParam.strSound);
        }

        /// <summary>
        /// Opens a new session: it resets the wave counter and records fTime as both the start time
        /// and the last wave time. It loads the effect prefab when the skill names one (mPrefab
        /// keeps its previous value otherwise), plays the sound, and then calls Execute at once, so
        /// the first wave appears in the same tick because m_nCurTimes == 0 bypasses the interval.
        /// </summary>
        public void Fire(float fTime)
        {
            mbFire = true;
            m_bNextSkillStart = false;
            m_startTime = fTime;
            m_lastTimes = fTime;
            m_nCurTimes = 0;

            if (!string.IsNullOrEmpty(GetPrefabName()))
                mPrefab = WWWLoader.Instance().GetResource <GameObject>("effect", GetPrefabName());
            
            //音效
            PlaySound();
            
            Execute(fTime);
        }

        //全局计数控制
        public bool IsFireIng(float fTime)
        {
            // Once a session has ended, this keeps returning false until Fire is called again.
            if (!mbFire)
                return false;
            // Without bullets, the session lasts GetFireTime seconds from the start. With start 10
            // and fire time 2, it returns true at 11.9, and at 12 it returns false and clears
            // mbFire.
            if (mBullets.Count == 0)
            {
                //用时间判断判断播放逻辑修改
                return mbFire = m_startTime + GetFireTime() > fTime;
            }
           
            // With bullets, the session stays open while any bullet is not stopped, whatever the
            // elapsed time. When all have stopped, the list is cleared and the session ends.
            for (int i = 0; i < mBullets.Count; i++)
            {
                MBBullet bullet = mBullets[i] as MBBullet;
                if (!bullet.Stop)
                {
                    return true;
                }
            }
            mBullets.Clear();
            mbFire = false;
            
            return false;
        }

        public float GetFireFrame()
        {
            // Converts the fire time into a count of MBGame.FRAME steps; the result may be
            // fractional.
            return GetFireTime() / MBGame.FRAME;
        }

        public float GetFireTime()
        {
            if (m_bNextSkillStart)
            {
                // After DoNext, the follow-up skill's fire time is used. A missing follow-up
                // config returns 0, which ends a bullet-less session on the next IsFireIng check.
                SkillParam param = Singleton<MBCfg>.Instance.GetSkillData(m_skillParam.idNext);
                if (param == null)
                    return 0;
                return param.fFireTime;
            }
            else
            {
                return m_skillParam.fFireTime;
            }
            
        }

        public void RegBullet(MBBullet obj)
        {
            mBullets.Add(obj);
            
        }

        /// <summary>
        /// Order matters. Existing bullets move first, then this skill may emit a new wave, then
        /// the chained skill runs. Bullets registered during this tick's Execute are first run on
        /// the next call.
        /// </summary>
        public void Run(float fTime)
        {
            for (int i = 0; i < mBullets.Count;i++ )
            {
                MBBullet bullet = mBullets[i] as MBBullet;
                bullet.Run(fTime);
            }

           
            Execute(fTime);
           
            if (m_nextskill != null)
                m_nextskill.Run(fTime);
        }

        /// <summary>
        /// Emits at most one wave per call. The first wave fires immediately, and each later one
        /// fires once fInterval has passed since the previous wave. Because m_lastTimes takes the
        /// tick time, delay adds up: with interval 0.5 and ticks at 10.0, 10.3 and 10.6, waves fire
        /// at 10.0 and 10.6, and the next needs 11.1 or later.
        /// </summary>
        public void Execute(float fTime)
        {
            if(!IsFireIng(fTime))
                return;

            // With nTimes 0 no wave is ever emitted, although the session still runs out its fire
            // time.
            if (m_nCurTimes >= m_skillParam.nTimes)
                return;

            if (m_nCurTimes == 0 || (m_lastTimes + m_skillParam.fInterval <= fTime)){
                Execute("effect", GetPrefabName(),mPrefab, m_nCurTimes);
                //附加buff
                if (m_skillParam.idstatus > 0)
                {
                    int idstatus = m_skillParam.idstatus;
                    // A status is attached here only when the trigger type is SELF and the skill
                    // does not attach it itself; other trigger types are handled by subclasses.
                    if (m_skillParam.eOffType == OffExecuteType.SELF && m_skillParam.eType != SkillType.ATTACH_STATUS && m_skillParam.eType != SkillType.HPLOW_ATTACK)
                    {
                        MBStatusModule.AttachStatus(GetOwner(), idstatus);
                    }
                }
                // The counter and timestamp are updated only after a wave has been emitted, so a
                // skipped call does not count as a wave.
                m_nCurTimes++;
                m_lastTimes = fTime;
            }
        }

        /// <summary>
        /// Places the label at the emit cell as it is when this runs; the label does not follow
        /// later changes of the owner's position.
        /// </summary>
        public void InitEmitModel()
        {
            emitModel = WeaponEmit.Create(CellPosEmit, NextEmitNum);
        }

        /// <summary>
        /// Returns the label to the pool and ends and forgets every bullet.
        /// </summary>
        public void Destroy()
        {
            emitModel.Destroy();
            
            for (int i = 0; i < mBullets.Count; i++)
            {
                ((MBBullet)mBullets[i]).OnOver();
            }
            mBullets.Clear();
        }
        
        public void Show(bool bShow)
        {
            emitModel.Show( bShow );
        }


		protected GameObject InstantiatePrefab(string strAsset, string strPrefab, GameObject parent, GameObject prefab, Vector3 pos)
		{
			// Prefers a pooled object stored under the prefab name and instantiates the prefab
			// only when the pool has none.
			GameObject obj = Singleton<MBGarbage>.Instance.Get(strPrefab);
			if (obj == null)
            {
                obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
            }
            
            NGUITools.SetChild(parent, obj);
            
            // The position is set after parenting, so the value given is the final world position
            // under the new parent.
            obj.transform.position = pos;

			return obj;
		}

        public Vector2 GetSize()
        {
            return m_skillParam.size;
        }

        public Ballbase GetOwner()
        {
            return m_Owner;
        }

        public Ballbase Target
        {
            get;
            set;
        }

        /// <summary>
        /// Decides whether an event of the given trigger type should fire this skill. An exact
        /// match always passes. An EVERYHIT_MONSTER skill also answers FIRSTHIT_MONSTER events, and
        /// a FIRSTHIT_MONSTER_STOP skill answers both FIRSTHIT_MONSTER and FIRSTMEET_MONSTER
        /// events. Example: a FIRSTHIT_MONSTER_STOP skill receiving FIRSTMEET_MONSTER returns true.
        /// </summary>
        private bool FliterOffensive( OffExecuteType type )
        {
            if( m_skillParam.eOffType == type )
                return true;
            if (m_skillParam.eOffType == OffExecuteType.EVERYHIT_MONSTER && type == OffExecuteType.FIRSTHIT_MONSTER)
                return true;
            if (m_skillParam.eOffType == OffExecuteType.FIRSTHIT_MONSTER_STOP && type == OffExecuteType.FIRSTHIT_MONSTER)
                return true;
            if (m_skillParam.eOffType == OffExecuteType.FIRSTHIT_MONSTER_STOP && type == OffExecuteType.FIRSTMEET_MONSTER)
                return true;
            if( m_skillParam.eOffType == OffExecuteType.SELF && type == OffExecuteType.SELF )
                return true;
            return false;
        }

        /// <summary>
        /// A SELF event stamps the start time before filtering, so it is recorded even when this
        /// skill does not react to it. An accepted event then fires the skill at MBGame.CurTime.
        /// </summary>
        public void Execute( OffExecuteType type )
        {
            if( type == OffExecuteType.SELF )
                m_startTime = MBGame.CurTime;

            if( !FliterOffensive( type ) )
                return;
            //暂停的处理
            if( m_skillParam.eOffType == OffExecuteType.SELF ||
                m_skillParam.eOffType == OffExecuteType.FIRSTHIT_MONSTER_STOP )
            {
                // The check keeps an already-still owner from overwriting the saved direction with
                // zero.
                if(m_Owner.velocity.normalized != Vector3.zero)
                    m_Owner.lastNormalVelocity = m_Owner.velocity.normalized;
                m_Owner.velocity = Vector3.zero;
            }

            OffSkillFire();
        }

        public bool IsStart()
        {
            // Zero is the "not started" sentinel, so a session that really started at time 0 also
            // reads as not started.
            return m_startTime != 0;
        }

        public bool IsNextSkillCalled()
        {
            return m_bNextSkillStart;
        }

        /// <summary>
        /// Creates and fires the follow-up skill named by idNext, choosing the targets by this
        /// skill's trigger type. Hit or met monster lists produce one targeted skill per living
        /// ball. FIRSTHIT_MONSTER_STOP targets the player owner's last hit ball and does nothing
        /// for a non-player owner. Any other type fires one untargeted copy from the owner's cell.
        /// Only the FIRSTHIT_MONSTER_STOP copy is kept in m_nextskill and advanced by Run.
        /// </summary>
        public void DoNext()
        {
            if (m_skillParam.idNext == 0)
                return;
            
            SkillParam nexSkillParam = Singleton<MBCfg>.Instance.GetSkillData(m_skillParam.idNext);
            if (nexSkillParam == null)
                return;

            // Set before the children are created, so from now on this skill's GetFireTime reports
            // the follow-up's fire time.
            m_startTime = MBGame.CurTime;
            m_bNextSkillStart = true;
            
            if (m_skillParam.eOffType == OffExecuteType.ALLHITTED_MONSTER)
            {
                ArrayList balls = MBGame.Instance().GetAllHittedMonsters();

                for (int i = 0; i < balls.Count; i++)
                {
                    Ballbase obj = balls[i] as Ballbase;
                    if (obj.IsDead())
                        continue;
                    MBSkill skill = CreateNew(GetOwner(), balls[i] as Ballbase, nexSkillParam, m_skillParam.nextLockTarget);
                    skill.OffSkillFire();
                }
            }
            else if (m_skillParam.eOffType == OffExecuteType.ALLMEETED_MONSTER)
            {
                ArrayList meetBalls = MBGame.Instance().GetAllMeetedMonsters();
                for (int i = 0; i < meetBalls.Count; i++)
                {
                    Ballbase obj = meetBalls[i] as Ballbase;
                    if (obj.IsDead())
                        continue;
                    MBSkill skill = CreateNew(GetOwner(), meetBalls[i] as Ballbase, nexSkillParam, m_skillParam.nextLockTarget);
                    skill.OffSkillFire();
                }
            }
            else if (m_skillParam.eOffType == OffExecuteType.FIRSTHIT_MONSTER_STOP)
            {
                if (GetOwner().IsPlayer())
                {
                    PlayerBall obj = (PlayerBall)GetOwner();
                    Ballbase firstHitBall = obj.GetLastHitBall();
                    MBSkill skill = CreateNew(GetOwner(), firstHitBall, nexSkillParam, m_skillParam.nextLockTarget);
                    skill.OffSkillFire();
                    m_nextskill = skill;
                }
            }
            else
            {
                // With a null target and locking on, CellPosEmit falls back to the owner's cell;
                // emitInner is zero for skills built this way.
                MBSkill skill = CreateNew(GetOwner(), nexSkillParam);
                skill.OffSkillFire();
            }
        }

        private void OffSkillFire()
        {
            Fire(MBGame.CurTime);
        }

        public virtual string GetSpriteName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Subclasses may override this; Fire loads a prefab only when the result is not empty.
        /// </summary>
        public virtual string GetPrefabName()
        {
            return m_skillParam.prefab;
        }

        /// <summary>
        /// Receives values chosen in PreBorn, either locally or from a sync message; the base skill
        /// stores nothing.
        /// </summary>
        public virtual void SavePreBornInfo(int[] param)
        {
            
        }
        
        /// <summary>
        /// The base skill never waits for sync.
        /// </summary>
        public virtual void ResetSyncFlag()
        {
            m_bSynced = true;
        }

        public virtual void PreBorn()
        {

        }

        public string GetAttTypeName()
        {
            // An attrType of -1 means the skill uses its owner's attribute type.
            return m_skillParam.attrType != -1 ? m_skillParam.attrType.ToString():m_Owner.attrType.ToString();
        }

        public virtual void OnOver(MBBullet missile)
        {

        }

        public bool IsNextturnEmit()
        {
            // True when one turn or fewer remain: 1, 0 and negatives give true, 2 gives false.
            return NextEmitNum - 1 <= 0;
        }

        public bool IsSynced()
        {
            return m_bSynced;
        }

        /// <summary>
        /// Per-wave hook called from Execute(float); nTimes is the zero-based index of the wave.
        /// </summary>
        protected virtual void Execute(string strAsset, string strPrefab,GameObject prefab,int nTimes)
        {
            
        }
        protected virtual void Execute()
        {
            
        }


        protected virtual void Over()
        {
            
        }


        /// <summary>
        /// The three-argument factory already runs the four-argument Init with a null target and
        /// locking on; this overload then adds the index, the countdown and the label.
        /// </summary>
        public static MBSkill CreateNew(Ballbase ObjOwner, EmitParam param,int nIndex )
        {
            MBSkill obj = MBSkill.CreateNew(ObjOwner, param.skillData);
            if (obj != null)
                obj.Init(ObjOwner, param, nIndex);
            return obj;
        }
        public static MBSkill CreateNew(Ballbase ObjOwner, SkillParam param)
        {
            return MBSkill.CreateNew(ObjOwner, null, param, true);
        }

        /// <summary>
        /// Maps the skill type to its subclass. Unlisted types get a plain MBSkill, whose per-wave
        /// hook does nothing, although Execute(float) still attaches a SELF-triggered status.
        /// </summary>
        public static MBSkill CreateNew(Ballbase ObjOwner, Ballbase ObjTarget, SkillParam param, bool bLockTarget)
        {
            MBSkill obj = null;
            switch (param.eType)
            {
                case SkillType.CIRCLE:
                    obj = new MBSkillCircle();
                    break;
                case SkillType.SCREW:
                    obj = new MBSkillScrew();
                    break;
                case SkillType.RAY:
                    obj = new MBSkillRay();
                    break;
                case SkillType.ARC:
                    obj = new MBSkillArc();
                    break;
                case SkillType.MISSILE:
                    obj = new MBSkillMissile();
                    break;
                case SkillType.EXPLOSION:
                    obj = new MBSkillExplosion();
                    break;
                case SkillType.ATTACH_STATUS:
                    obj = new MBSkillAttchStatus();
                    break;
                case SkillType.BLACKHOLE:
                    obj = new MBSkillBlackHole();
                    break;

                case SkillType.THORNS:
                    obj = new MBSkillDamageWall();
                    break;
                case SkillType.REVIVE:
                    obj = new MBSkillRevive();
                    break;
                case SkillType.DAMAGE_TIMES:
                    obj = new MBSkillDamageTimes();
                    break;
                case SkillType.HPLOW_ATTACK:
                    obj = new MBSkillHPLowAttack();
                    break;

                case SkillType.HIT_FLY:
                    obj = new MBSkillHitFly();
                    break;
                case SkillType.HIT_MANYTIMES:
                    obj = new MBSkillHitManyTimes();
                    break;
                case SkillType.LANDMINE:
                    obj = new MBSkillLandMine();
                    break;
                case SkillType.THOUGH_MISSILE:
                    obj = new MBSkillThoughMissile();
                    break;
                

                default:
                    obj = new MBSkill();
                    break;
            }
            obj.Init(ObjOwner, ObjTarget, param, bLockTarget);

            return obj;
        }
    }

    /// <summary>
    /// Fires a fan of bullets. The sprite name is the configured prefix followed by the skill's
    /// attribute type, or the owner's when attrType is -1.
    /// </summary>
    class MBSkillArc : MBSkill
    {
        private int m_nRandomRotate;

        public override string GetSpriteName()
        {
            if( m_skillParam.attrType != -1 )
                return m_skillParam.prefix + ( m_skillParam.attrType );
            return m_skillParam.prefix + ( m_Owner.attrType );
        }

        /// <summary>
        /// Each wave spawns nEmitNum bullets. Bullet i is turned to i × fRotateInterval + base
        /// angle degrees about z, and moves along that direction at fLinearSpeed while spinning at
        /// angularVelocity. Example: 3 bullets, interval 30, fRotate 15 give 15°, 45° and 75°; at
        /// 45° the direction is about (0.707, 0.707, 0).
        /// </summary>
        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            SkillParam skillParam = m_skillParam;
            // The random base angle is whatever SavePreBornInfo last stored, and 0 if it has not
            // run yet.
            float fRotate = skillParam.randomRotate ? m_nRandomRotate : skillParam.fRotate;
            
            // 发射数
            for (int i = 0; i < skillParam.nEmitNum; i++)
            {
                GameObject obj = InstantiatePrefab(strAsset, strPrefab, MBMap.EffectRoot, prefab, PosEmit);

                Quaternion rot = Quaternion.Euler(0, 0, i * skillParam.fRotateInterval + fRotate);
                Vector3 dir = rot * Vector3.right;
                obj.transform.localRotation = rot;
                Vector3 linearVel = dir.normalized * skillParam.fLinearSpeed;
                Vector3 angularVel = new Vector3(0, 0, skillParam.angularVelocity);

                MBBullet bullet = NGUITools.AddMissingComponent<MBBullet>(obj);
                bullet.Init(m_Owner, this, linearVel, angularVel, CellPosEmit);
            }
        }
        /// <summary>
        /// Emits all nTimes waves at once with indices 0 to nTimes−1, with no interval timing and
        /// no status attaching.
        /// </summary>
        protected override void Execute()
        {
            GameObject prefab = WWWLoader.Instance().GetResource<GameObject>("effect", m_skillParam.prefab);
            for (int i = 0; i < m_skillParam.nTimes; ++i )
            {
                Execute("effect", m_skillParam.prefab, prefab, i);
            }
        }

        public override void SavePreBornInfo(int[] param)
        {
            m_bSynced = true;
            // param[0] is the base rotation in degrees.
            m_nRandomRotate = param[0];
        }
        
        /// <summary>
        /// Does something only for random-rotation skills, and picks an integer angle from 0 to
        /// 359. In multiplayer the angle is only sent, with the owner id and skill index, and
        /// m_nRandomRotate changes only when SavePreBornInfo later runs with it. In single player
        /// it is stored directly.
        /// </summary>
        public override void PreBorn()
        {
            if (!m_skillParam.randomRotate)
                return;

            int nRotate = UnityEngine.Random.Range(0, 360);
            if (MBGame.Instance().IsMultiPlayer())
            {
                msg.MsgBattle battleMsg = new msg.MsgBattle();
                battleMsg.CreateSyncMsg((int)msg.MsgSkill.axmSkillType.axmPreFire, m_Owner.id, GetIndex());
                battleMsg.AppendParam(nRotate);
                battleMsg.SendMsg();	
            }
            else
            {
                SavePreBornInfo(new int[] { nRotate });
            }
            
        }

        /// <summary>
        /// Marks the skill unsynced only when it rotates randomly, emits next turn and the game is
        /// multiplayer. It stays unsynced until SavePreBornInfo runs.
        /// </summary>
        public override void ResetSyncFlag()
        {
            m_bSynced = true;
            if (m_skillParam.randomRotate && IsNextturnEmit() && MBGame.Instance().IsMultiPlayer())
            {
                m_bSynced = false;
            }
        }
    }

    /// <summary>
    /// Applies a status effect instead of spawning anything. Because Execute(float) skips
    /// ATTACH_STATUS skills when attaching SELF statuses, the status is attached once, here.
    /// </summary>
    class MBSkillAttchStatus : MBSkill
    {
        /// <summary>
        /// The receiver depends on the trigger type. SELF gives the status to the owner.
        /// ALLHIT_PLAYER gives it to the last hit ball only if that ball is a player.
        /// EVERYHIT_MONSTER gives it to any last hit ball. Other trigger types attach nothing. The
        /// last two cast the owner to PlayerBall, so a non-player owner throws InvalidCastException
        /// there.
        /// </summary>
        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            if (m_skillParam.idstatus > 0)
            {
                int idstatus = m_skillParam.idstatus;
                if (m_skillParam.eOffType == OffExecuteType.SELF)
                {
                    MBStatusModule.AttachStatus(GetOwner(), idstatus);
                }
                else if (m_skillParam.eOffType == OffExecuteType.ALLHIT_PLAYER)
                {
                    PlayerBall obj = (PlayerBall)GetOwner();
                    if (obj.GetLastHitBall() != null && obj.GetLastHitBall().IsPlayer())
                        MBStatusModule.AttachStatus(obj.GetLastHitBall(), idstatus);
                }
                else if (m_skillParam.eOffType == OffExecuteType.EVERYHIT_MONSTER)
                {
                    PlayerBall obj = (PlayerBall)GetOwner();
                    if (obj.GetLastHitBall() != null)
                        MBStatusModule.AttachStatus(obj.GetLastHitBall(), idstatus);
                }
            }
        }

        protected override void Execute()
        {
            // No prefab is needed, so null is passed, along with the current wave counter as the
            // index.
            Execute("effect", GetPrefabName(), null, m_nCurTimes);
        }
    }
}
