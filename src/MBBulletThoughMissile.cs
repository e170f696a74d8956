/*
 * Moves a bouncing missile from target to target along iTween paths, dealing damage at the end of
 * each leg. Init arms the base bullet with no velocity and starts the first leg from the spawn
 * cell. Fire picks the next target and builds a curved path from the last end point, and iTween
 * calls OnFinish on arrival. OnFinish damages that target and either ends the missile after hitNum
 * legs or calls Fire again. When no target is found, the missile flies straight at fLinearSpeed
 * until FixedUpdateEx sees it leave the map.
 */
using UnityEngine;
using MB;

public class MBBulletThoughMissile : MBBullet
{
    private readonly float fLinearSpeed = 10.0f;

    private Quaternion mRotate;

    /// <summary>
    /// Legs started so far; compared with hitNum to decide when to stop.
    /// </summary>
    private int m_nCurHitTimes;
    /// <summary>
    /// m_end is where the current leg ends, m_begin where it starts, and m_oldDir the previous
    /// leg's direction.
    /// </summary>
    private Vector2 m_end;
    private Vector2 m_begin = Vector2.zero;
    private Vector2 m_oldDir = Vector2.zero;
    /// <summary>
    /// Side of the straight line the curve bulges to; it starts from the parity of nTimes and is
    /// flipped in Fire.
    /// </summary>
    private bool m_bReverse;
    private int m_nTimes;
    /// <summary>
    /// Set once no target remains, switching FixedUpdateEx to straight flight.
    /// </summary>
    private bool m_checkRange;

    private Ballbase mTarget;

    public void Init(Ballbase owner, MBSkill weapon, Vector3 _cellPos, int nTimes)
    {
        base.Init(owner, weapon, Vector3.zero, Vector3.zero, _cellPos);
        m_nCurHitTimes = 0;
        // Even nTimes start reversed, e.g. nTimes 2 bends one way and nTimes 3 the other.
        m_bReverse = nTimes % 2 == 0;
        m_checkRange = false;
        // Setting m_end to the spawn cell makes the first Fire start there.
        m_end = _cellPos;
        m_nTimes = nTimes;
        gameObject.SetActive(true);
        Fire(true);
    }

    public void Fire(bool bFirst)
    {
        Vector2 last = m_begin;
        // Keeps the finished leg's direction before the start point moves; skipped on the first
        // leg and on a zero-length leg.
        if (!bFirst && m_end != m_begin)
        {
            m_oldDir = m_end - m_begin;
        }
        m_begin = m_end;

        // One-hit skills take the target from GetTargetByLife; multi-hit skills take the target
        // for the current hit index from GetTargetsByOrder.
        mTarget = (m_param.hitNum == 1)? MBGame.GetTargetByLife(m_Owner): MBGame.GetTargetsByOrder(m_Owner, m_nCurHitTimes);

        if (mTarget == null)
        {
            // Maxing the hit count and enabling range checks means no more legs, so the missile
            // leaves in a straight line.
            m_nCurHitTimes = m_param.hitNum;
            m_checkRange = true;
            if (bFirst)
            {
                // The first shot heads nTimes × 30 degrees from +x, e.g. nTimes 2 flies at 60
                // degrees with speed 10.
                m_velocity = Quaternion.Euler(0, 0, m_nTimes * 30) * Vector3.right * fLinearSpeed;
            }
            else
            {
                m_velocity = m_oldDir.normalized * fLinearSpeed;
            }
        }
        else
        {
            m_end = mTarget.CellPos;
            bool isToPos = (m_end == m_begin);
            Vector3 vmiddlepos = Vector3.zero;
            Vector3 vfinalpos = Vector3.zero;
            // When the target sits on the start cell, the path loops two cells out along the
            // previous direction and back through two side points.
            if (isToPos)
            {
                Vector2 vontarget = m_begin + m_oldDir.normalized * 2.0f;
                vfinalpos = vontarget - m_begin;
                if (last != m_begin)
                {
                    m_bReverse = !m_bReverse;
                }
                // Side points sit at (L/2, ±L/2) before rotation, 45 degrees either side of the
                // loop axis; with L = 2 they are (1,1) and (1,-1).
                Vector2 pos1 = new Vector2(vfinalpos.magnitude * 0.5f, m_bReverse ? (-vfinalpos.magnitude * 0.5f) : (vfinalpos.magnitude * 0.5f));
                Vector2 pos2 = new Vector2(vfinalpos.magnitude * 0.5f, m_bReverse ? (vfinalpos.magnitude * 0.5f) : (-vfinalpos.magnitude * 0.5f));
                // 旋转角度
                float angle = Vector2.Angle(vfinalpos, Vector3.right);
                // Vector2.Angle gives 0..180, so a point below the start negates it to rotate the
                // other way.
                if(vontarget.y < m_begin.y)
                {
                    angle = -angle;
                }
                pos1 = (Vector2)(Quaternion.Euler(0, 0, angle) * pos1) + m_begin;
                pos2 = (Vector2)(Quaternion.Euler(0, 0, angle) * pos2) + m_begin;

                Vector3[] path = new Vector3[5];
                Vector3 startpostion = MBMap.CellToWorld(m_begin);
                myTrans.position = startpostion;
                path[0] = startpostion;
                path[1] = MBMap.CellToWorld(pos1);
                path[2] = MBMap.CellToWorld(vontarget);
                path[3] = MBMap.CellToWorld(pos2);
                path[4] = startpostion;
                iTween.MoveTo(this.gameObject, iTween.Hash("path", path, "islocal", false,
                    "time", 0.8f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "movetopath", false, "onComplete", "OnFinish"));
            }
            else
            {
                vfinalpos = m_end - m_begin;
                float fLen = vfinalpos.magnitude;
                // The bulge side flips when the new leg points the same way as the previous one
                // (positive dot product), e.g. a leg from (0,0) to (4,0) after a leg that also
                // headed +x.
                if (!bFirst)
                if (Vector2.Dot(vfinalpos, m_begin == last ? m_oldDir : m_begin - last) > 0)
                {
                    m_bReverse = !m_bReverse;
                }

                // 曲率点坐标
                vmiddlepos = new Vector2(fLen * 0.5f, m_bReverse ? -fLen * 0.5f : fLen * 0.5f);
                // 旋转角度
                float angle = Vector2.Angle(vfinalpos, Vector3.right);
                if (m_end.y < m_begin.y)
                {
                    angle = -angle;
                }
                // Example: begin (0,0) and end (4,0) give angle 0 and a middle point of (2,2), or
                // (2,-2) when reversed.
                vmiddlepos = (Vector2)(Quaternion.Euler(0, 0, angle) * vmiddlepos) + m_begin;

                Vector3[] path = new Vector3[3];
                Vector3 startpostion = MBMap.CellToWorld(m_begin);

                vmiddlepos = MBMap.CellToWorld(vmiddlepos); // 曲率点
                Vector3 endpos = MBMap.CellToWorld(m_end); // 终点

                myTrans.position = startpostion;
                path[0] = startpostion;
                path[1] = vmiddlepos;
                path[2] = endpos;

                // The 0.8-second linear move calls OnFinish by name on this object when it
                // completes.
                iTween.MoveTo(this.gameObject, iTween.Hash("path", path, "islocal", false,
                            "time", 0.8f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "movetopath", false, "onComplete", "OnFinish"));
            }
            // Only legs that had a target are counted.
            m_nCurHitTimes++;
        }
    }


	// 飞镖的对象销毁的时间修改 iTween.MoveTo   "onComplete", "OnFinish"
	public override void OnFinish()
	{
        // Damages the leg's target directly, without the base tag filter or weak-point check.
        GameProcedure.PlaySound("battle_hurt1");

        var damage = MBDamageFormula.CalcDamage(GetSkill(), mTarget);
        mTarget.AddDamage(damage);          // 扣除伤害
        EffectManager.Instance().AddCellEffectByRecycle(GetHitEffectName(), mTarget.CellPos);

        if (m_Owner.IsPlayer())
        {
            var player = MBGame.Instance().CurActivePlayer;
            player.HitNum++;
            // Vector3.Angle is unsigned, so the value stays within 0..180 and shot_down is never
            // chosen here.
            TargetBeHit(mTarget, Vector3.Angle(m_velocity, Vector3.right));
        }
        else
        {
            mTarget.ChangeState(Ballbase.PlayState.behit);
        }

        // After hitNum legs the missile ends; otherwise the next leg starts from this target.
        if (m_nCurHitTimes >= m_param.hitNum)
        {
            OnOver();
        }
        else
        {
            Fire(false);
        }
    }

	protected override void FixedUpdateEx ()
    {
        if (Stop)
            return;

        // Only free flight moves the transform here; during iTween legs the tween moves it.
        if (m_checkRange)
        {
            if (MBMap.HitTestWorld(myTrans.position))
            {
                myTrans.position += MBGame.FrameDelta * m_velocity * MBMap.cellWorldLen;
                cellPos += MBGame.FrameDelta * m_velocity;
            }
            else
            {
                OnOver();
                return;
            }

        }
	}
}
