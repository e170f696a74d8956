/*
 * Spawns one missile bullet per Execute pass at the emit point, hands it the pass number and
 * starts all its particles. Sprite names join the skill prefix with the attack type name.
 */
using UnityEngine;

namespace MB
{
    internal class MBSkillThoughMissile : MBSkill
    {
        public MBSkillThoughMissile()
        {
        }

        public override string GetSpriteName()
        {
            return this.m_skillParam.prefix + this.GetAttTypeName();
        }

        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            // The loop runs exactly once per pass.
            for (int i = 0; i < 1; i++)
            {
                GameObject go = base.InstantiatePrefab(strAsset, strPrefab, MBMap.EffectRoot, prefab, this.PosEmit);
                MBBulletThoughMissile missile = NGUITools.AddMissingComponent<MBBulletThoughMissile>(go);
                missile.Init(this.m_Owner, this, this.CellPosEmit, nTimes);
                NGUITools.PlayAllParticle(go);
            }
        }
    }
}
