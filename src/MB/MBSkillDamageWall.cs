/*
 * Builds a damaging wall along one edge of the board. PreBorn draws a random side 0..3, then sends
 * it in multiplayer or stores it through SavePreBornInfo, and Execute builds only once m_bSynced
 * is set. Born turns fWallBegin and fWallLen, fractions of an edge, into cell coordinates. It
 * tweens the wall from its start to its midpoint while scaling it to full length, and attaches a
 * DamageWall with matching bounds. It then spawns a flame line that rotates from the emit point
 * across the wall.
 */
using UnityEngine;
using ESKILLSYNCTYPE = msg.MsgSkill.axmSkillType;

namespace MB
{
    internal class MBSkillDamageWall : MBSkill
    {
        /// <summary>
        /// Board edges in cell units: vertical walls stand at x 0.6 and 9.4, horizontal ones at y
        /// 13.4 and 1.0.
        /// </summary>
        static readonly float Left = 0.6f, Right = 9.4f, Up = 13.4f, Down = 1.0f;

        /// <summary>
        /// Set by Spawn and later passed to DamageWall.Init, so Spawn has to run before Init.
        /// </summary>
        string m_strPrefab;

        public override string GetPrefabName()
        {
            if (m_skillParam.attrType != -1)
            {
                return m_skillParam.prefabtitle + m_skillParam.attrType;
            }
            return m_skillParam.prefabtitle + m_Owner.attrType;
        }

        private string GetLineName()
        {
            if (m_skillParam.attrType != -1)
            {
                return "gline_" + m_skillParam.attrType;
            }
            return "gline_" + m_Owner.attrType;
        }

        public string GetPrefabNameByRotate(bool bRotate)
        {
            if (m_skillParam.attrType != -1)
            {
                // Vertical walls (Spawn(true)) use the _rotate variant of the prefab.
                return m_skillParam.prefabtitle + m_skillParam.attrType + (bRotate ? "_rotate" : string.Empty);
            }
            return m_skillParam.prefabtitle + m_Owner.attrType + (bRotate ? "_rotate" : string.Empty);
        }

        GameObject Spawn(bool bRotate)
        {
            m_strPrefab = GetPrefabNameByRotate(bRotate);
            GameObject go = MBGarbage.Instance.Spawn("effect", m_strPrefab);
            NGUITools.SetChild(MBMap.Root, go);
            // Placed at the world origin for now; the position tween below moves it into place.
            go.transform.position = Vector3.zero;
            return go;
        }

        int BornDir()
        {
            // The int overload excludes the upper bound, giving 0..3, which Born casts to WALLDIR.
            return UnityEngine.Random.Range(0, 4);
        }

        void Born(int dir, string strAsset, string strPrefab)
        {
            Vector2 from = Vector2.zero, to = Vector2.zero, result = Vector2.zero;
            Vector3 scale = Vector3.one;
            float len = 0;
            GameObject go = null;
            // Side edges span 14 cells and top and bottom edges 10. Left and Up run forward from
            // fWallBegin; Right and Down mirror it with (1 - fWallBegin) and run backward.
            // Example, Left with fWallBegin 0.2 and fWallLen 0.5: len 7, start y 2.8, midpoint y
            // 6.3, end y 9.8.
            switch ((WALLDIR)dir)
            {
                case WALLDIR.Left:
                    {
                        len = m_skillParam.fWallLen * 14;
                        from.x = Left;
                        from.y = m_skillParam.fWallBegin * 14;
                        to.x = Left;
                        to.y = from.y + len / 2;

                        result.x = Left;
                        result.y = from.y + len;

                        scale = new Vector3(1, len, 1);

                        go = Spawn(true);
                        break;
                    }
                case WALLDIR.Up:
                    {
                        len = m_skillParam.fWallLen * 10;
                        from.x = m_skillParam.fWallBegin * 10;
                        from.y = Up;
                        to.x = from.x + len / 2;
                        to.y = Up;

                        result.x = from.x + len;
                        result.y = Up;

                        scale = new Vector3(len, 1, 1);

                        go = Spawn(false);
                        break;
                    }
                case WALLDIR.Right:
                    {
                        len = m_skillParam.fWallLen * 14;
                        from.x = Right;
                        from.y = (1 - m_skillParam.fWallBegin) * 14;
                        to.x = Right;
                        to.y = from.y - len / 2;

                        result.x = from.x;
                        result.y = from.y - len;

                        scale = new Vector3(1, len, 1);

                        go = Spawn(true);
                        break;
                    }
                case WALLDIR.Down:
                    {
                        len = m_skillParam.fWallLen * 10;
                        from.x = (1 - m_skillParam.fWallBegin) * 10;
                        from.y = Down;
                        to.x = from.x - len / 2;
                        to.y = Down;

                        result.x = from.x - len;
                        result.y = Down;

                        scale = new Vector3(len, 1, 1);

                        go = Spawn(false);
                        break;
                    }
                // Any other dir leaves go null, so the code after the switch needs dir in 0..3.
                default:
                    {
                        break;
                    }
            }
            NGUITools.PlayAllParticle(go);
            TweenPosition pos = go.GetComponentInChildren<TweenPosition>();
            pos.worldSpace = true;
            pos.from = MBMap.CellToWorld(from);
            pos.to = MBMap.CellToWorld(to);

            TweenScale tween = go.GetComponentInChildren<TweenScale>();
            tween.from = new Vector3(1, 1, 1);
            // Only the axis along the edge grows, from 1 to the wall length.
            tween.to = scale;

            DamageWall wall = NGUITools.AddMissingComponent<DamageWall>(go);
            wall.Init(m_strPrefab, m_skillParam, dir, GetOwner());
            wall.cellPos = to;
            // Bounds are centred on the midpoint with the final size, for example 1 by 7 in the
            // Left case above.
            wall.bounds = new Bounds(to, (Vector2)scale);

            NGUITools.PlayGroupTween(go, 0);

            //火焰粒子发射路径
            go = MBEffectManager.Spawn("effect", GetLineName());
            NGUITools.SetChild(MBMap.EffectRoot, go);
            go.transform.position = new Vector3(PosEmit.x, PosEmit.y, -0.5f);

            Vector3 resultPos = MBMap.CellToWorld(result);
            TweenRotation rotationTween = go.GetComponentInChildren<TweenRotation>();
            // Vector3.Angle is unsigned (0..180), so the sign comes from whether the wall's start
            // lies above the emit point.
            float beginAngle = Vector3.Angle(pos.from - PosEmit, Vector3.right);
            beginAngle = pos.from.y > PosEmit.y ? beginAngle : -beginAngle;
            // The sweep covers the angle between the directions to the wall's start and end;
            // subtracting it turns clockwise. The -90 below is needed because the line extends
            // along its local y axis, as the Trail offset shows.
            float offset = Vector3.Angle(pos.from - PosEmit, resultPos - PosEmit);
            float endAngle = beginAngle - offset;
            rotationTween.from = new Vector3(0, 0, beginAngle-90);
            rotationTween.to = new Vector3(0, 0, endAngle-90);

            go.transform.localEulerAngles = new Vector3(0, 0, beginAngle - 90);

            //火焰根据路径的缩放
            float maxLen = Mathf.Max(Vector3.Distance(PosEmit, pos.from), Vector3.Distance(PosEmit, resultPos)) + MBMap.cellWorldLen;
            // The local length divided by 100 becomes the y scale; the x scale tweens from 0 to 1.
            float beginWidth = MBMap.WorldToLocalLen(maxLen) / 100;
            TweenScale scaleTween = go.GetComponentInChildren<TweenScale>();
            scaleTween.from = new Vector3(0, beginWidth, 0);
            scaleTween.to = new Vector3(1, beginWidth, 1);

            Transform line = go.transform.FindChild("Trail");
            // The trail sits halfway along the line's local y axis.
            line.localPosition = new Vector3(0, MBMap.WorldToLocalLen(maxLen) * 0.5f, 0);
            TrailRenderer trail = line.GetComponent<TrailRenderer>();
            trail.startWidth = beginWidth/2;
            trail.endWidth = beginWidth/2;

            NGUITools.PlayAllParticle(go);
        }

        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            // In multiplayer the side may not have arrived yet, and the wall is skipped until
            // SavePreBornInfo sets the flag.
            if (!m_bSynced)
            {
                return;
            }

            Born(m_nDir, "effect", m_skillParam.prefab);
        }

        protected override void Execute()
        {
            Execute(
                "effect",
                m_skillParam.prefab,
                null,
                1);
        }

        /// <summary>
        /// Wall side from the latest SavePreBornInfo; Born casts it to WALLDIR.
        /// </summary>
        int m_nDir;

        public override void SavePreBornInfo(int[] param)
        {
            m_bSynced = true;
            m_nDir = param[0];
        }

        public override void PreBorn()
        {
            int dir = BornDir();
            if (MBGame.Instance().IsMultiPlayer())
            {

                msg.MsgBattle msg = new msg.MsgBattle();
                // Sent under the HOLEPOS sync type with a single value, the side.
                msg.CreateSyncMsg((int)ESKILLSYNCTYPE.HOLEPOS, m_Owner.id, GetIndex());
                msg.AppendParam(dir);
                msg.SendMsg();
            }
            else
            {
                SavePreBornInfo(new int[] { dir });
            }
        }

        public override void ResetSyncFlag()
        {
            m_bSynced = true;
            // In multiplayer, when the skill fires next turn, Execute waits for the side to be
            // received again.
            if (IsNextturnEmit() && MBGame.Instance().IsMultiPlayer())
            {
                m_bSynced = false;
            }
        }
    }
}
