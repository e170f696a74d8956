/*
 * Spawns black-hole objects on random free grid cells for the skill owner. PreBorn picks one cell
 * per emit through BornPos and records it in the static s_holePos, so later picks by any instance
 * keep clear of it. It then either sends the cell over the network in multiplayer or stores it
 * through SavePreBornInfo into the per-instance mHolePos. Execute later creates one hole per
 * stored cell, tweened from the owner to that cell. ResetSyncFlag empties both lists before the
 * next round.
 */
using UnityEngine;
using System.Collections;
using ESKILLSYNCTYPE = msg.MsgSkill.axmSkillType;

namespace MB
{
    internal class MBSkillBlackHole : MBSkill
    {
        /// <summary>
        /// Cells this instance will spawn holes on, boxed as Vector2 in the ArrayList; Execute
        /// creates exactly one hole per entry.
        /// </summary>
        ArrayList mHolePos = new ArrayList();
        /// <summary>
        /// Shared by every instance of this class, so holes picked for different owners also keep
        /// apart; ResetSyncFlag clears it.
        /// </summary>
        static ArrayList s_holePos = new ArrayList();

        protected override void Execute(string strAsset, string strPrefab, GameObject prefab, int nTimes)
        {
            SkillParam param = m_skillParam;
            for (int i = 0; i < mHolePos.Count; i++)
            {
                GameObject go = InstantiatePrefab(
                    strAsset,
                    strPrefab,
                    MBMap.Root,
                    prefab,
                    PosEmit);

                TweenPosition pos = go.GetComponentInChildren<TweenPosition>();
                pos.worldSpace = true;
                pos.from = GetOwner().myTrans.position;

                pos.to = MBMap.CellToWorld((Vector2)mHolePos[i]);
                NGUITools.PlayGroupTween(go, 0);
                BlackHole hole = NGUITools.AddMissingComponent<BlackHole>(go);
                // The index i given to Init is the entry's position in mHolePos.
                hole.Init(strPrefab, param, i, GetOwner());
                hole.cellPos = (Vector2)mHolePos[i];
            }
        }

        public override void SavePreBornInfo(int[] param)
        {
            m_bSynced = true;
            // Params arrive as flat x,y pairs; an odd trailing value is dropped by the integer
            // division, so [3,5,7] adds only (3,5). Entries are appended, so repeated calls
            // accumulate.
            for (int i = 0; i < param.Length / 2; i++)
            {
                mHolePos.Add(new Vector2(param[2 * i], param[2 * i + 1]));
            }
        }

        //检查是否生成在敌人附近
        bool IsPosValid(int posX, int posY)
        {
            //黑洞技能不能与其他黑洞出生点在同一格
            for (int i = 0; i < s_holePos.Count; i++)
            {
                Vector2 pos = (Vector2)s_holePos[i];
                // Rejects any cell within one step on both axes of an existing hole, i.e. the 3x3
                // block around it: for a hole at (4,6), x 3..5 by y 5..7 is blocked.
                if (Mathf.Abs(posX - pos.x) <= 1 &&
                    Mathf.Abs(posY - pos.y) <= 1)
                {
                    return false;
                }
            }

            // The cell is valid only if no enemy is found within 0.5 of it.
            return MBGame.Instance().IsInEnemyRange(new Vector3(posX, posY, 0), 0.5f) == null;
        }

        Vector2 BornPos()
        {
            int minX = 1;
            int maxX = 9;
            int minY = 2;
            int maxY = 12;

            // Random.Range on ints excludes the upper bound, hence the +1, giving x 1..9 and y
            // 2..12.
            int x = Random.Range(minX, maxX + 1);
            int y = Random.Range(minY, maxY + 1);
            if (!IsPosValid(x,y) && HasValidPos(minX, maxX, minY, maxY))
            {
                // Retries by recursion until a valid cell turns up; when the grid is so crowded
                // that no cell is valid, the random cell is kept.
                return BornPos();
            }

            return new Vector2(x, y);
        }

        bool HasValidPos(int minX, int maxX, int minY, int maxY)
        {
            // Scans the whole 9 by 11 area and stops at the first valid cell.
            for (int x = minX; x <= maxX; x++)
            {
                for (int y = minY; y <= maxY; y++)
                {
                    if (IsPosValid(x, y))
                        return true;
                }
            }
            return false;
        }

        public override void PreBorn()
        {
            for (int i = 0; i < m_skillParam.nEmitNum; i++)
            {
                Vector2 pos = BornPos();
                // Recorded inside the loop, so the next BornPos in this same loop already avoids
                // this cell.
                s_holePos.Add(pos);
                if (MBGame.Instance().IsMultiPlayer())
                {

                    msg.MsgBattle msg = new msg.MsgBattle();
                    msg.CreateSyncMsg((int)ESKILLSYNCTYPE.HOLEPOS, m_Owner.id, GetIndex());
                    msg.AppendParam((int)pos.x);
                    msg.AppendParam((int)pos.y);
                    msg.SendMsg();
                }
                else
                {
                    // Single player stores the cell at once, which also sets m_bSynced, instead of
                    // waiting for a network message.
                    SavePreBornInfo(new int[] { (int)pos.x, (int)pos.y });
                }
            }
        }

        public override void ResetSyncFlag()
        {
            s_holePos.Clear();
            mHolePos.Clear();
            m_bSynced = true;
            // In multiplayer, when the skill fires next turn, the flag stays false until
            // SavePreBornInfo receives the positions.
            if (IsNextturnEmit() && MBGame.Instance().IsMultiPlayer())
            {
                m_bSynced = false;
            }
        }
    }
}
