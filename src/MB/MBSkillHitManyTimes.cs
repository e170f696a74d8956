/*
 * Hits the first ball the owner met, if it is an enemy. It applies formula damage and plays one
 * sound for a kill, another for a surviving ball above three stars and a third otherwise. For a
 * player owner it also triggers a hit reaction at the owner's travel angle and counts one hit.
 */
using UnityEngine;

namespace MB
{
    internal class MBSkillHitManyTimes : MBSkill
    {
        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            EffectManager.Instance().AddEffectByRecycle(strPrefab, PosEmit);
            Ballbase ball = (GetOwner() as PlayerBall).GetFirstMeetBall();
            if (ball != null && ball.IsEnemy())
            {
                ball.AddDamage(MBDamageFormula.CalcDamage(GetOwner(), ball));

                if (ball.IsDead())
                {
                    GameProcedure.PlaySound("battle_hit2");
                }
                else
                {
                    if (ball.star > 3)
                    {
                        GameProcedure.PlaySound("battle_hit3");
                    }
                    else
                    {
                        GameProcedure.PlaySound("battle_hit1");
                    }
                }
                    

                if (GetOwner().IsPlayer())
                {
                    float beatAngle = Vector3.Angle(GetOwner().velocity, Vector3.right);
                    // Vector3.Angle is unsigned; a downward velocity makes it negative, giving a
                    // signed angle from -180 to 180.
                    beatAngle = GetOwner().velocity.y < 0 ? -beatAngle : beatAngle;

                    (GetOwner() as PlayerBall).MonsterBeHit(ball, beatAngle);
                    ++MBGame.Instance().CurActivePlayer.HitNum;
                }
            }
        }

        protected override void Execute()
        {
            // Only sets the firing fields and resets the counters; no hit is applied in this
            // method.
            mbFire = true;
            m_nCurTimes = 0;
            m_bNextSkillStart = false;
        }
    }
}
