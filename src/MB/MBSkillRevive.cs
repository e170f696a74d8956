/*
 * Plays a summon effect at the owner, then revives every monster the game reports as revivable,
 * with an appear effect on each. Execute repeats this nTimes without loading a prefab.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MB
{
    internal class MBSkillRevive : MBSkill
    {
        public MBSkillRevive()
        {
        }

        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            EffectManager.Instance().AddCellEffectByRecycle("summon", this.GetOwner().CellPos);
            ArrayList monsters = MBGame.Instance().GetAllCanBeReviveMonsters();
            // The summon effect has already played even when nothing can be revived.
            if (monsters.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < monsters.Count; i++)
            {
                Ballbase monster = (Ballbase)monsters[i];
                EffectManager.Instance().AddCellEffectByRecycle("appear", monster.CellPos);
                monster.Revive();
            }
        }

        protected override void Execute()
        {
            for (int i = 0; i < this.m_skillParam.nTimes; i++)
            {
                this.Execute("effect", this.m_skillParam.prefab, null, i);
            }
        }
    }
}
