/*
 * Spawns ray bullets from the effect prefab named by the skill prefix plus the attack type name.
 * Each Execute pass creates nEmitNum rays fanned out by fRotateInterval degrees from a base angle
 * taken from config, from a stored random value, from the nearest target or from the owner's last
 * movement. For random rotation, PreBorn rolls the angle; in multiplayer it is sent as a battle
 * message, otherwise it goes straight to SavePreBornInfo, and m_bSynced records whether it has
 * arrived.
 */
using System;
using UnityEngine;

namespace MB
{
    internal class MBSkillRay : MBSkill
    {
        /// <summary>
        /// Degrees stored by SavePreBornInfo from param[0]; used only when randomRotate is set.
        /// </summary>
        private int m_nRandomRotate;

        public MBSkillRay()
        {
        }

        public override string GetSpriteName()
        {
            return this.m_skillParam.prefix + this.GetAttTypeName();
        }

        public override string GetPrefabName()
        {
            return this.m_skillParam.prefix + this.GetAttTypeName();
        }

        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            // Movement direction is only used for player owners; every other owner passes false.
            this.Execute(strAsset, strPrefab, prefab, nTimes, (!this.GetOwner().IsPlayer()) ? false : this.m_skillParam.withdir);
        }

        private void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes, bool bWithDir)
        {
            SkillParam skillParam = this.m_skillParam;
            float fAngle = (!skillParam.randomRotate) ? skillParam.fRotate : this.m_nRandomRotate;
            // Aiming replaces the configured or random angle with the angle between the target
            // offset and +x, negated when the target is below the emit point because Vector3.Angle
            // is unsigned. Example: a target straight below gives 90, flipped to -90.
            if (skillParam.rotateAim)
            {
                Ballbase target = MBGame.GetTargetByNearestDis(this.GetOwner(), false);
                fAngle = Vector3.Angle(target.CellPos - this.CellPosEmit, Vector3.right);
                if (target.CellPos.y < this.CellPosEmit.y)
                {
                    fAngle = -fAngle;
                }
            }
            for (int i = 0; i < skillParam.nEmitNum; i++)
            {
                GameObject go = base.InstantiatePrefab(strAsset, strPrefab, MBMap.EffectRoot, prefab, this.PosEmit);
                // Recomputed for each ray from the owner's last velocity and overrides aiming,
                // with the same sign rule.
                if (bWithDir)
                {
                    Vector3 lastNormalVelocity = this.GetOwner().lastNormalVelocity;
                    float fVelocityAngle = Vector2.Angle(new Vector2(1f, 0f), lastNormalVelocity);
                    fAngle = ((lastNormalVelocity.y >= 0f) ? fVelocityAngle : (-fVelocityAngle));
                }
                // Example: base 30, interval 15 and three rays give 30, 45 and 60 degrees.
                Quaternion rot = Quaternion.Euler(0f, 0f, fAngle + i * skillParam.fRotateInterval);
                go.transform.localRotation = rot;
                MBBulletRay bullet = NGUITools.AddMissingComponent<MBBulletRay>(go);
                bullet.Init(this.m_Owner, this, Vector3.zero, Vector3.zero, this.CellPosEmit);
            }
        }

        /// <summary>
        /// Loads the prefab once and runs nTimes passes; this path passes withdir without the
        /// player-only check above.
        /// </summary>
        protected override void Execute()
        {
            GameObject resource = WWWLoader.Instance().GetResource<GameObject>("effect", this.GetPrefabName());
            for (int i = 0; i < this.m_skillParam.nTimes; i++)
            {
                this.Execute("effect", this.GetPrefabName(), resource, i, this.m_skillParam.withdir);
            }
        }

        /// <summary>
        /// param must hold at least one value; receiving it marks the skill synced.
        /// </summary>
        public override void SavePreBornInfo(int[] param)
        {
            this.m_bSynced = true;
            this.m_nRandomRotate = param[0];
        }

        public override void PreBorn()
        {
            if (!this.m_skillParam.randomRotate)
            {
                return;
            }
            // The integer Range excludes its upper bound, so the angle is 0 to 359.
            int nRotate = UnityEngine.Random.Range(0, 360);
            if (MBGame.Instance().IsMultiPlayer())
            {
                msg.MsgBattle msgBattle = new msg.MsgBattle();
                msgBattle.CreateSyncMsg((int)msg.MsgSkill.axmSkillType.axmPreFire, this.m_Owner.id, this.GetIndex());
                msgBattle.AppendParam(nRotate);
                msgBattle.SendMsg();
            }
            else
            {
                this.SavePreBornInfo(new int[]
					{
						nRotate
					});
            }
        }

        /// <summary>
        /// Only a random-rotation skill due next turn in multiplayer waits for its angle; every
        /// other case counts as synced.
        /// </summary>
        public override void ResetSyncFlag()
        {
            this.m_bSynced = true;
            if (this.m_skillParam.randomRotate && this.IsNextturnEmit() && MBGame.Instance().IsMultiPlayer())
            {
                this.m_bSynced = false;
            }
        }
    }
}
