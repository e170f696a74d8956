/*
 * Fires pairs of missiles on curved paths at a target. Each volley picks a target, by life when
 * hitNum is 1 and otherwise by order using the volley number, then spawns two bullets at the emit
 * point. Tween sends each bullet through a control point two cells to one side of the direct line,
 * so the pair arcs apart and meets at the target. OnOver ends a missile only once the volley count
 * reaches hitNum, and otherwise just marks it over.
 */
using UnityEngine;

namespace MB
{
    /// <summary>
    /// 导弹: 对目标发射两枚导弹
    /// </summary>
    internal class MBSkillMissile : MBSkill
    {
        public MBSkillMissile()
        {
        }

        public override string GetSpriteName()
        {
            return m_skillParam.prefix + GetAttTypeName();
        }

        public override string GetPrefabName()
        {
            return m_skillParam.prefix + GetAttTypeName();
        }

        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            // nTimes is the volley index from the parameterless Execute, so volley 0 aims at
            // ordered target 0.
            m_nCurHitTimes = nTimes;
            // With hitNum 1 the target is chosen by life; otherwise volley n takes target n in
            // order.
            Target = Param.hitNum == 1 ? MBGame.GetTargetByLife(m_Owner) : MBGame.GetTargetsByOrder(m_Owner, m_nCurHitTimes);
            if (Target == null)
                return;

            // Stored so that both bullets of the pair start from the same point.
            m_beginPos = PosEmit;
            for (int index = 0; index < 2; ++index)
            {
                GameObject go = InstantiatePrefab(
                    strAsset,
                    strPrefab,
                    MBMap.EffectRoot,
                    prefab,
                    PosEmit);

                MBBullet bullet = NGUITools.AddMissingComponent<MBBullet>(go);
                // Index 0 curves to one side and index 1 to the other.
                Fire(bullet, index);
            }

            // After this increment, m_nCurHitTimes counts the volleys fired so far, which OnOver
            // compares with hitNum.
            ++m_nCurHitTimes;
        }

        protected override void Execute()
        {
            GameObject prefab = WWWLoader.Instance().GetResource<GameObject>("effect", GetPrefabName());
            for (int i = 0; i < m_skillParam.nTimes; ++i)
            {
                Execute(
                     "effect",
                     m_skillParam.prefab,
                     prefab,
                     i);
            }
        }

        /// <summary>
        /// 计算导弹轨迹
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="bLeft"></param>
        void Tween(MBBullet obj, bool bLeft)
        {
            Vector2 from = m_beginPos;      //中间向两边发射
            Vector2 to = Target.myTrans.position;
            Vector2 offset = to - from;

            float len = offset.magnitude;
            // The angle is unsigned, so it is negated when the target lies below the start.
            float angle = Vector2.Angle(offset, Vector3.right);
            if (to.y < from.y)
            {
                angle = -angle;
            }
            // Control point in line-aligned coordinates: forward 30% of the distance, but at least
            // one cell, and two cells to the side. With len 10 and a cell length of 1 it is (3,
            // ±2) before being rotated and moved into place.
            Vector2 middle = new Vector2(len * 0.3f > MBMap.cellWorldLen ? len * 0.3f : MBMap.cellWorldLen, bLeft ? MBMap.cellWorldLen * 2 : -MBMap.cellWorldLen * 2);
            middle = Quaternion.Euler(0, 0, angle) * middle;
            middle += from;

            Vector3[] paths = new Vector3[3];
            obj.myTrans.position = m_beginPos;
            paths[0] = m_beginPos;
            paths[1] = middle;
            paths[2] = to;
            // Linear motion through the three points over one second; OnFinish is called on
            // arrival.
            iTween.MoveTo(obj.gameObject, iTween.Hash(
                "path", paths,
                "islocal", false,
                "time", 1f,
                "easetype", iTween.EaseType.linear,
                "looptype", iTween.LoopType.none,
                "movetopath", false,
                "onComplete", "OnFinish"));
            // Straight direction from start to target, which Fire then passes to the bullet's
            // Init.
            mDir = to - m_beginPos;
        }

        void Fire(MBBullet obj, int index)
        {
            ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>(true);
            if (particles != null)
            {
                for (int i = 0; i < particles.Length; ++i)
                {
                    // Clear then Play restarts each particle system from empty, including inactive
                    // children.
                    particles[i].Clear();
                    particles[i].Play();
                }
            }

            // Tween has to run before Init because it sets mDir, which Init receives.
            Tween(obj, index == 0);

            obj.Init(m_Owner, this, mDir, Vector3.zero, Vector3.zero);
        }

        public override void OnOver(MBBullet missile)
        {
            // Until the volley count reaches hitNum, the missile is only flagged as over instead
            // of being finished.
            if (m_nCurHitTimes >= Param.hitNum)
            {
                missile.OnOver();
                return;
            }
            missile.bOver = true;
        }

        Vector3 mDir;

        private int m_nCurHitTimes;

        private Vector2 m_beginPos;
    }
}
