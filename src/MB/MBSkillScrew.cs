/*
 * Spawns nEmitNum bullets spaced evenly around a circle at the emit point, each moving outward at
 * fLinearSpeed and spinning at angularVelocity. Execute loads the prefab once and repeats the ring
 * nTimes, turning each later ring by fRotateInterval.
 */
using UnityEngine;

namespace MB
{
    internal class MBSkillScrew : MBSkill
    {
        public MBSkillScrew()
        {
        }

        public override string GetSpriteName()
        {
            // An attrType of -1 falls back to the owner's attribute type for the sprite name.
            if (this.m_skillParam.attrType != -1)
            {
                return this.m_skillParam.prefix + this.m_skillParam.attrType;
            }
            return this.m_skillParam.prefix + this.m_Owner.attrType;
        }

        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            SkillParam skillParam = this.m_skillParam;
            for (int i = 0; i < skillParam.nEmitNum; i++)
            {
                GameObject go = base.InstantiatePrefab(strAsset, strPrefab, MBMap.EffectRoot, prefab, this.PosEmit);
                // Example: nEmitNum 4, fRotate 0, interval 10, pass 1 give 10, 100, 190 and 280
                // degrees.
                Quaternion rot = Quaternion.Euler(0f, 0f, nTimes * skillParam.fRotateInterval + skillParam.fRotate + i * 360f / skillParam.nEmitNum);
                Vector3 dir = rot * Vector3.right;
                go.transform.localRotation = rot;
                // Direction comes from the same rotation as the sprite, so bullets travel the way
                // they face.
                Vector3 linearVelocity = dir.normalized * skillParam.fLinearSpeed;
                Vector3 angularVelocity = new Vector3(0f, 0f, skillParam.angularVelocity);
                MBBullet bullet = NGUITools.AddMissingComponent<MBBullet>(go);
                bullet.Init(this.m_Owner, this, linearVelocity, angularVelocity, this.CellPosEmit);
            }
        }

        protected override void Execute()
        {
            GameObject resource = WWWLoader.Instance().GetResource<GameObject>("effect", this.m_skillParam.prefab);
            for (int i = 0; i < this.m_skillParam.nTimes; i++)
            {
                this.Execute("effect", this.m_skillParam.prefab, resource, i);
            }
        }
    }
}
