/*
 * For a player owner, damages the ball it last hit with a one-second delay, switches that ball to
 * the jump state and counts one hit per volley. Nothing happens without a last-hit ball or for a
 * non-player owner.
 */
using UnityEngine;

namespace MB
{
    /// <summary>
    ///     高伤害飞过去
    /// </summary>
    internal class MBSkillHitFly : MBSkill
    {
        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            if (GetOwner().IsPlayer())
            {
                Ballbase ball = (GetOwner() as PlayerBall).GetLastHitBall();
                if (ball != null)
                {
                    // Damage is computed now, with this skill as the source, and only applied
                    // after the delay.
                    int damage = MBDamageFormula.CalcDamage(this, ball);
                    ball.AddDamageDelay(damage, 1.0f);
                    ball.ChangeState(Ballbase.PlayState.jump);
                    ++MBGame.Instance().CurActivePlayer.HitNum;
                }
            }
        }

        protected override void Execute()
        {
            for (int i = 0; i < m_skillParam.nTimes; ++i)
            {
                Execute("effect",
                    m_skillParam.prefab,
                    null,
                    i);
            }
        }
    }
}
