/*
 * Attaches status idstatus to a player owner and scales its Power by missing health divided by
 * value. Example: maxHp 1000, hp 400 and value 0.5 give 0.6 / 0.5 = 1.2, so Power 50 becomes 60.
 * At full health Power is left unchanged.
 */
using UnityEngine;

namespace MB
{
    internal class MBSkillHPLowAttack : MBSkill
    {
        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            if (GetOwner().IsPlayer())
            {
                MBStatus status = MBStatusModule.AttachStatus(GetOwner(), m_skillParam.idstatus);
                if (status != null)
                {
                    float percent = ((float)(MBGame.Instance().maxHp - MBGame.Instance().hp)) / MBGame.Instance().maxHp;
                    if (percent > 0)
                    {
                        float result = percent / m_skillParam.value;
                        status.Power = (int)(status.Power * result);
                    }
                }
                // Counted even when the status failed to attach.
                ++MBGame.Instance().CurActivePlayer.HitNum;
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
