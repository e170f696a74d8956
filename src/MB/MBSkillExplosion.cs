/*
 * Plays the explosion effect at the emit point and applies damage. With a zero radius and a set
 * target, only that target is hit. Otherwise every target within fRadius of the emit cell is
 * damaged and the player's hit count grows by their number. For player owners, each partner in the
 * radius also gets FriendSkillEmit with the current time. The parameterless Execute repeats this
 * nTimes.
 */
using UnityEngine;
using System.Collections;

namespace MB
{
    internal class MBSkillExplosion : MBSkill
    {
        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            EffectManager.Instance().AddEffectByRecycle(strPrefab, PosEmit);

            // A zero radius with no target falls through to the area branch with radius 0.
            if (m_skillParam.fRadius == 0 && m_Target != null)
            {
                m_Target.AddDamage(MBDamageFormula.CalcDamage(this, m_Target));
                if (GetOwner().IsPlayer())
                {
                    ++MBGame.Instance().CurActivePlayer.HitNum;
                }
            }
            else
            {
                ArrayList targets = MBGame.GetTargets(m_Owner, CellPosEmit, m_skillParam.fRadius);
                if (targets != null)
                {
                    for (int i = 0; i < targets.Count; ++i)
                    {
                        Ballbase ball = targets[i] as Ballbase;
                        int damage = MBDamageFormula.CalcDamage(this, ball);
                        ball.AddDamage(damage);
                    }
                    if (GetOwner().IsPlayer())
                    {
                        // Adds the whole count: three balls caught raise HitNum by 3.
                        MBGame.Instance().CurActivePlayer.HitNum += targets.Count;
                    }
                }

                if (m_Owner.IsPlayer())
                {
                    // Partners are triggered even when no target was found.
                    ArrayList parterners = MBGame.GetParterners(m_Owner, CellPosEmit, m_skillParam.fRadius);
                    if (parterners != null && parterners.Count > 0)
                    {
                        for (int i = 0; i < parterners.Count; ++i)
                        {
                            PlayerBall partner = parterners[i] as PlayerBall;
                            partner.FriendSkillEmit(MBGame.CurTime);
                        }
                    }
                }
            }
        }

        protected override void Execute()
        {
            for (int i = 0; i < m_skillParam.nTimes; ++i)
            {
                Execute(
                    "effect",
                    m_skillParam.prefab,
                    null,
                    i);
            }
        }
    }
}
