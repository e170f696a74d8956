/*
 * Fires a ring of bullets around the owner. Each volley spreads nEmitNum bullets evenly over 360
 * degrees starting at fRotate, each moving at fLinearSpeed and spinning at angularVelocity, and
 * the parameterless Execute loads the prefab once and repeats the volley nTimes.
 */
using UnityEngine;

namespace MB
{
    /// <summary>
    ///     弹球站立原地，发射技能
    /// </summary>
    internal class MBSkillCircle : MBSkill
    {
        public override string GetSpriteName()
        {
            // An attrType of -1 means unset, so the owner's attribute picks the sprite suffix.
            if (m_skillParam.attrType != -1)
            {
                return m_skillParam.prefix + m_skillParam.attrType;
            }
            return m_skillParam.prefix + m_Owner.attrType;
        }

        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            SkillParam param = m_skillParam;
            for (int i = 0; i < param.nEmitNum; i++)
            {
                GameObject go = InstantiatePrefab(
                strAsset,
                strPrefab,
                MBMap.EffectRoot,
                prefab,
                PosEmit);
                // The angle step is 360/nEmitNum: with 4 bullets and fRotate 0 they head at 0, 90,
                // 180 and 270 degrees, measured from the +x axis.
                Quaternion rot = Quaternion.Euler(0, 0, param.fRotate + i * 360.0f / param.nEmitNum);
                Vector3 up = rot * Vector3.right;
                go.transform.localRotation = rot;
                Vector3 dir = up.normalized * param.fLinearSpeed;
                Vector3 angv = new Vector3(0, 0, param.angularVelocity);
                MBBullet bullet = NGUITools.AddMissingComponent<MBBullet>(go);
                bullet.Init(m_Owner, this, dir, angv, CellPosEmit);
            }
        }

        protected override void Execute()
        {
            GameObject prefab = WWWLoader.Instance().GetResource<GameObject>("effect", m_skillParam.prefab);
            for (int i = 0; i < m_skillParam.nTimes; ++i)
            {
                Execute(
                    "effect",
                    m_skillParam.prefab,
                    prefab,
                    i);
            }
        }
    }
}
