/*
 * Turns a bullet into a laser that strikes along a line instead of moving. Init fixes the
 * direction from the transform's rotation and sizes the beam from the skill. It records one long
 * circle cast for weak-point checks and finds the TweenScale that drives the beam. Each step
 * recasts with a length that follows that tween's curve and feeds every hit through the base hit
 * logic, whose ray bookkeeping keeps each target to one hit. The laser ends once more than 1.2 of
 * MBGame time has passed since Init.
 */
using System.Collections.Generic;
using UnityEngine;
using MB;

public class MBBulletRay:MBBullet
{
    private TweenScale mLaser;
    private Quaternion mRotate;
    private Vector3 mDir;

    protected List<MyRaycastHit2D> m_lastHit;

    private Vector2 mSize = new Vector2(500 * 0.009f, 150 * 0.01f);

    /// <summary>
    /// Sets the shared fields itself instead of calling the base Init; the hit radius comes from
    /// the beam height rather than an AniEvent.
    /// </summary>
    public override void Init(Ballbase owner, MBSkill weapon, Vector3 velocity, Vector3 angularVelocity, Vector3 _cellPos)
    {
        m_Owner = owner;
        m_skill = weapon;
        m_param = m_skill.Param;
        m_BeginTime = MBGame.CurTime;
        m_angularVelocity = angularVelocity;
        m_nLastFrame = 0.0f;
        Stop = false;

        cellPos = _cellPos;
        NGUITools.SetLayer(this.gameObject, 15);

        myTrans.localScale = new Vector3(m_skill.GetSize().x, m_skill.GetSize().y, 1.0f);
        mTriggerTarget.Clear();

        // Example: skill size (2,1) gives a beam 9 by 1.5 cells and, below, a radius of 0.75.
        mSize.x = 500 * 0.009f * m_skill.GetSize().x;
        mSize.y = 150 * 0.01f * m_skill.GetSize().y;

        // 射线射出移动方向向量  因为射线是没有碰撞的
        mRadius = mSize.y * 0.5f;
        mDir = (myTrans.rotation * Vector3.right).normalized;
        m_velocity = mDir;

        // The cast starts one radius ahead along the beam, so the circle's back edge sits at
        // cellPos.
        Vector3 vRayOrigin = cellPos + mDir * mRadius;
        m_lastHit = MBGame.Instance().CircleCastAllEnemyObjs(m_Owner, vRayOrigin, mRadius, mDir,100);

        Transform laserTran = NGUITools.FindChild(gameObject, "laserB1");
        var tweens = laserTran.GetComponentsInChildren<TweenScale>(true);
        for (int i = 0; i < tweens.Length; ++i)
        {
            // Among tweens in group 1 under laserB1, the last one found drives the beam length.
            if (tweens[i].tweenGroup == 1)
            {
                mLaser = tweens[i];
            }
        }
        NGUITools.PlayAllGroupTween(this.gameObject);
        NGUITools.PlayAllParticle(this.gameObject);
        
        m_skill.RegBullet(this);
    }

    /// <summary>
    /// True when the initial cast also hit a different collider named weak on the same transform,
    /// so the plain body collider is skipped and the weak one is handled instead.
    /// </summary>
    public bool IsWillHitWeak(Collider2D other)
    {
        if (m_lastHit.Count == 0)
            return false;

        for (int i = 0; i < m_lastHit.Count; ++i)
        {
            MyRaycastHit2D last = m_lastHit[i];
            if (last.collider != null && other != last.collider && last.transform == other.transform && last.collider.name == "weak")
            {
                return true;
            }
        }
        return false;
    }

    protected void OnTriggerEnter2DEx(MyRaycastHit2D last)
    {
        Collider2D other = last.collider;

        if(FilterTag(other))
        {
            return;
        }
        if (IsWillHitWeak(other))
        {
            return;
        }
        OnTriggerEnterEx(other, last.point);
    }

    public override void OnOver()
    {
        Stop = true;
        Singleton<MBGarbage>.Instance.Add(m_skill.GetPrefabName(), this.gameObject);
    }
    
    protected override void FixedUpdateEx()
    {
        if (Stop)
        {
            return;
        }

        AnimationCurve curve = mLaser.animationCurve;
        float t = MBGame.CurTime - m_BeginTime;
        // Example: duration 0.5 with 0.25 elapsed gives progress 0.5; clamping holds the curve at
        // its end value afterwards.
        float progress = 1.0f / mLaser.duration * t;
        float value = curve.Evaluate(Mathf.Clamp01(progress));

        // 伸缩动画curveValue对应的值
        Vector3 scale = mLaser.from * (1.0f - value) + mLaser.to * value;

        Vector3 dir = (myTrans.rotation * Vector3.right).normalized;

        Vector3 vRayOrigin = cellPos + dir * mRadius;

        // Cast length is the beam's full length scaled by the tween's current y scale.
        List<MyRaycastHit2D> lastHit = MBGame.Instance().CircleCastAllEnemyObjs(m_Owner, vRayOrigin, mRadius, dir, mSize.x * scale.y);

        if (lastHit != null && lastHit.Count > 0)
        {
            for(int i = 0; i < lastHit.Count; ++i)
            {
                OnTriggerEnter2DEx(lastHit[i]);
            }
        }

        if (t > 1.2f)
        {
            OnOver();
        }
    }
}
