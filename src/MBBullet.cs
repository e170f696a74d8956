/*
 * Drives one fired projectile on a reused GameObject. Init arms it from a skill, the owner calls
 * Run each step, and FixedUpdateEx moves it in both world and cell coordinates before testing the
 * opposing side's range. A hit goes through OnTriggerEnterEx, which filters by tag and decides
 * whether a weak point was struck. It then applies state changes, damage and effects, and ends the
 * bullet unless it is a ray. OnOver stops further steps and hands the object to MBGarbage under
 * the skill's prefab name, while missile-type skills skip the straight-line step and resolve
 * through their own paths.
 */
using System.Collections.Generic;
using UnityEngine;
using MB;

public class MBBullet : MonoBehaviour
{
    protected Ballbase m_Owner;
    protected MBSkill m_skill;
    protected SkillParam m_param;

    public Transform myTrans;
    public bool bOver;

    /// <summary>
    /// Game time at Init; MBBulletRay measures elapsed laser time from it.
    /// </summary>
    protected float m_BeginTime;
    /// <summary>
    /// Velocity in cells per unit of MBGame time; FixedUpdateEx scales it by MBMap.cellWorldLen for
    /// the transform.
    /// </summary>
    protected Vector3 m_velocity;
    protected Vector3 m_angularVelocity;

    private UISprite mSprite;

    /// <summary>
    /// Position in map cell units, kept in step with the transform so range and weak-point tests
    /// use cell coordinates.
    /// </summary>
    protected Vector3 cellPos;
    /// <summary>
    /// Hit radius in cells, taken from the child AniEvent radius; it is left as it was when the
    /// child has no AniEvent.
    /// </summary>
    protected float mRadius;

    private AniEvent mobjEvent;

    /// <summary>
    /// Targets already struck by a ray; cleared in Init so a reused object starts empty.
    /// </summary>
    protected List<Ballbase> mTriggerTarget = new List<Ballbase>();

    protected float m_nLastFrame;
    /// <summary>
    /// Relies on Awake having cached myTrans, the sprite and the AniEvent, and resets every
    /// per-shot field because the same object can be fired again after OnOver.
    /// </summary>
    public virtual void Init(Ballbase owner, MBSkill weapon, Vector3 velocity, Vector3 angularVelocity, Vector3 _cellPos)
    {
        m_Owner = owner;
        m_skill = weapon;
        m_param = m_skill.Param;
        m_BeginTime = MBGame.CurTime;
        m_velocity = velocity;
        m_angularVelocity = angularVelocity;
        m_nLastFrame = 0.0f;
        Stop = false;
        bOver = false;

        cellPos = _cellPos;

        mTriggerTarget.Clear();

        myTrans.localScale = new Vector3(m_skill.GetSize().x, m_skill.GetSize().y, 1.0f);

        if( mSprite != null && !string.IsNullOrEmpty(m_skill.GetSpriteName()) )
        {
            MyGui.SetSprite(mSprite, "effect", m_skill.GetSpriteName());
        }

        if (mobjEvent)
        {
            // Converts the local radius to cells and rounds to one decimal, e.g. radius 0.25 with
            // cellLocalLen 0.1 gives 2.5.
            mRadius = (float)System.Math.Round(mobjEvent.radius / MBMap.cellLocalLen, 1);
        }

        m_skill.RegBullet(this);
    }

    public MBSkill GetSkill()
    {
        return m_skill;
    }

    void Awake()
    {
        myTrans = gameObject.transform;
        NGUITools.SetLayer(gameObject, 15);
        mSprite = GetComponentInChildren<UISprite>();
        mobjEvent = GetComponentInChildren<AniEvent>();
    }

    /// <summary>
    /// Stop is set first so any later Run call returns at once, then the object is handed back
    /// under the skill's prefab name.
    /// </summary>
    public virtual void OnOver()
    {
        Stop = true;
        Singleton<MBGarbage>.Instance.Add(m_skill.GetPrefabName(), gameObject);
    }

    public bool Stop { get; protected set; }

    /// <summary>
    /// Each call advances one step by MBGame.FrameDelta through FixedUpdateEx.
    /// </summary>
    public void Run(float fTime)
    {
        FixedUpdateEx();
    }

    protected virtual void FixedUpdateEx()
    {
        if (Stop)
            return;
            
        // Missile skills are moved and resolved elsewhere, by a subclass override or by OnFinish,
        // so no straight-line step happens here.
        if (m_param.eType == SkillType.MISSILE || m_param.eType == SkillType.THOUGH_MISSILE)
        {
            return;
        }

        // Leaving the map ends the bullet before it moves any further.
        if (!MBMap.HitTestWorld(myTrans.position))
        {
            OnOver();
            return;
        }

        if (m_velocity != Vector3.zero)
        {
            // Example: velocity (2,0,0), FrameDelta 0.02 and cellWorldLen 0.5 move cellPos by 0.04
            // cells and the transform by 0.02 world units.
            myTrans.position += MBGame.FrameDelta * m_velocity * MBMap.cellWorldLen;
            cellPos += MBGame.FrameDelta * m_velocity;
        }

        if (m_angularVelocity != Vector3.zero)
        {
            myTrans.Rotate(MBGame.FrameDelta * m_angularVelocity);
        }

        // Player bullets test enemies and every other owner's bullets test the player; only the
        // one returned collider is handled per step.
        var hitCollider = m_Owner.IsPlayer() ?
            MBGame.Instance().IsInEnemyRange(cellPos, mRadius) :
            MBGame.Instance().IsInPlayerRange(cellPos, mRadius);
        if (hitCollider != null)
        {
            OnTriggerEnterEx(hitCollider, cellPos);
        }
    }

    /// <summary>
    /// Returns true when the collider must be ignored: player shots accept MONSTER tags or
    /// colliders named weak, other shots accept only PLAYER tags.
    /// </summary>
    protected bool FilterTag(Collider2D collider)
    {
        if(m_Owner.IsPlayer())
        {
            if(!collider.CompareTag("MONSTER") && collider.name != "weak")
            {
                return true;
            }
        }
        else
        {
            if(!collider.CompareTag("PLAYER"))
            {
                return true;
            }
        }
        return false;
    }

    public string GetHitEffectName()
    {
        return "hited_" + m_Owner.attrType ;
    }

    protected void OnTriggerEnterEx(Collider2D collider, Vector3 hitPos)
    {
        if(FilterTag(collider))
        {
            return;
        }
        var obj = collider.GetComponentInParent<Ballbase>();
        if (null == obj)
        {
            return;
        }

        // MISSILE hits never count as weak; otherwise a collider named weak or the target's own
        // weak-point test at the hit position decides.
        var weak = m_param.eType != SkillType.MISSILE && (collider.name == "weak" || obj.IsHitWeak(hitPos, mRadius));

        // A ray stays alive across steps, so remembering each target limits it to one hit per
        // shot.
        if (m_param.eType == SkillType.RAY)
        {
            if (mTriggerTarget.Contains(obj))
            {
                return;
            }
            mTriggerTarget.Add(obj);
        }

        // For the player's shot the hit direction is the signed angle of the velocity from +x
        // (-180..180), so a bullet moving down gives shot_down.
        if (m_Owner.IsPlayer())
        {
            var player = MBGame.Instance().CurActivePlayer;
            player.HitNum++;
            TargetBeHit(obj, Mathf.Atan2(m_velocity.y, m_velocity.x) * Mathf.Rad2Deg);
        }
        else if (!m_Owner.IsPlayer())
        {
            // Enemy shots with ALLHIT_PLAYER also attach the configured status, but only when one
            // is set and the target is a player.
            if (m_param.eOffType == OffExecuteType.ALLHIT_PLAYER)
            {
                if (m_param.idstatus > 0 && obj.IsPlayer())
                {
                    MBStatusModule.AttachStatus(obj, m_param.idstatus);
                }
            }
            obj.ChangeState(Ballbase.PlayState.behit);
        }
        GameProcedure.PlaySound("battle_hurt1");

        var damage = 0;
        if (weak)
        {   // 命中弱点
            damage = MBDamageFormula.CalcWeakDamage(this, obj);
            EffectManager.Instance().AddCellEffectByRecycle("foible", hitPos);
        }
        else
        {   // 命中没有弱点
            damage = MBDamageFormula.CalcDamage(GetSkill(), obj);
        }
        obj.AddDamage(damage);      // 扣除伤害
        EffectManager.Instance().AddCellEffectByRecycle(GetHitEffectName(), hitPos);

        // Ordinary bullets end at their first handled hit; rays end on their own timer.
        if (m_param.eType != SkillType.RAY)
        {
            OnOver();
        }

    }
    /// <summary>
    /// 玩家消除星球之后 怪物受击
    /// </summary>
    public void TargetBeHit(Ballbase obj, float angle)
    {
        // Players get no directional reaction. The ranges split the circle into four 90-degree
        // sectors, e.g. 90 gives shot_up and -90 gives shot_down.
        if (obj.IsPlayer())
        {
            return;
        }
        if (angle > -45.0f && angle <= 45.0f)
            obj.ChangeState(Ballbase.PlayState.shot_right);
        else if (angle > 45.0f && angle <= 135.0f)
            obj.ChangeState(Ballbase.PlayState.shot_up);
        else if (angle > -135.0f && angle <= -45.0f)
            obj.ChangeState(Ballbase.PlayState.shot_down);
        else if ((angle > 135.0f && angle <= 180.0f) || (angle > -180.0f && angle <= -135.0f))
            obj.ChangeState(Ballbase.PlayState.shot_left);
    }
	
    public virtual void OnFinish()
    {
        // Only MISSILE bullets resolve here; Stop is set so Run no longer steps them.
        if (m_param.eType != SkillType.MISSILE)
        {
            return;
        }

        Stop = true;

        if (m_skill.Target == null)
        {
            OnOver();
            return;
        }

        // Hits the skill's target at its cell position; since MISSILE is not a ray, a handled hit
        // also ends the bullet.
        OnTriggerEnterEx(m_skill.Target.colliderBall, m_skill.Target.CellPos);
    }
}
