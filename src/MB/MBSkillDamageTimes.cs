/*
 * For a player owner, deals extra damage to the ball it last hit: the formula damage is scaled by
 * value and truncated, so 120 at 1.5 gives 180. The active player's hit count also rises by one.
 * Without a last-hit ball, or for a non-player owner, nothing happens.
 */
using UnityEngine;

namespace MB
{
    internal class MBSkillDamageTimes : MBSkill
    {
        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            if (GetOwner().IsPlayer())
            {
                Ballbase ball = (GetOwner() as PlayerBall).GetLastHitBall();
                if (ball != null)
                {
                    int damage = MBDamageFormula.CalcDamage(GetOwner(), ball);
                    damage = (int)(damage * m_skillParam.value);
                    ball.AddDamage(damage);
                    ++MBGame.Instance().CurActivePlayer.HitNum;
                }
            }
        }

        protected override void Execute()
        {
            for (int i = 0; i < m_skillParam.nTimes; ++i)
            {
                // No prefab is loaded; null is passed through.
                Execute(
                    "effect",
                    m_skillParam.prefab,
                    null,
                    i);
            }
        }
    }
}
