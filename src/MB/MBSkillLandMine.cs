/*
 * Places land mines at cells taken from the owner's map data. PreBorn reads the first nEmitNum
 * entries of landminepos and records them in the static s_holePos. It then sends each pair in
 * multiplayer or stores it through SavePreBornInfo. Execute creates one mine per stored cell,
 * skipping any mine whose id already exists, tweens it from the owner to its cell and applies the
 * attribute sprite. ResetSyncFlag empties both position lists before the next round.
 */
using System;
using System.Collections;
using UnityEngine;
using ESKILLSYNCTYPE = msg.MsgSkill.axmSkillType;

namespace MB
{
    /// <summary>
    ///     放置地雷，等地雷被怪物踩到爆炸
    /// </summary>
    internal class MBSkillLandMine : MBSkill
    {
        /// <summary>
        /// Cells received for this instance; Execute walks them by index.
        /// </summary>
        ArrayList mHolePos = new ArrayList();
        /// <summary>
        /// Shared by every instance of this class and cleared by ResetSyncFlag.
        /// </summary>
        static ArrayList s_holePos = new ArrayList();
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
            for (int i = 0; i < mHolePos.Count; i++)
            {
                // Mine ids are owner id times ten plus index: owner 3's mines are 30, 31 and so
                // on. Ids stay distinct between owners only while each has fewer than ten mines.
                DynamicObjBase obj = MBGame.Instance().GetLandMine(GetOwner().id*10 + i);
                if (obj != null)
                {
                    // An existing mine is kept, so mines outlive the turn and only missing ones
                    // are laid again.
                    continue;
                }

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
                LandMine mine = NGUITools.AddMissingComponent<LandMine>(go);
                mine.Init(strPrefab, param, GetOwner().id*10 + i, GetOwner());
                // The cell comes from the owner's map data at the same index, not from the
                // received list.
                mine.cellPos = (Vector2)GetOwner().MapData.landminepos[i];
                //spriteName
                if (!string.IsNullOrEmpty(GetSpriteName()))
                {
                    UISprite sprite = go.GetComponentInChildren<UISprite>();
                    if (sprite != null)
                    {
                        // Applies the attribute-based sprite name from GetSpriteName.
                        MyGui.SetSprite(sprite, "flicker" , GetSpriteName());
                    }
                }
            }
        }

        public override void SavePreBornInfo(int[] param)
        {
            m_bSynced = true;
            // Params are flat x,y pairs; an odd trailing value is dropped and repeated calls
            // append.
            for (int i = 0; i < param.Length / 2; i++)
            {
                mHolePos.Add(new Vector2(param[2 * i], param[2 * i + 1]));
            }
        }

        //检查是否生成在敌人附近
        bool IsPosValid(int posX, int posY)
        {
            for (int i = 0; i < s_holePos.Count; i++)
            {
                Vector2 pos = (Vector2)s_holePos[i];
                // Rejects the 3x3 block around each recorded cell.
                if (Mathf.Abs(posX - pos.x) <= 1 &&
                    Mathf.Abs(posY - pos.y) <= 1)
                {
                    return false;
                }
            }

            return MBGame.Instance().IsInEnemyRange(new Vector3(posX, posY, 0), 0.5f) == null;
        }

        Vector2 BornPos()
        {
            int minX = 1;
            int maxX = 9;
            int minY = 2;
            int maxY = 12;

            // The int overload excludes the upper bound, giving x 1..9 and y 2..12.
            int x = UnityEngine.Random.Range(minX, maxX + 1);
            int y = UnityEngine.Random.Range(minY, maxY + 1);
            if (!IsPosValid(x, y))
            {
                return BornPos();
            }

            return new Vector2(x, y);
        }

        public override void PreBorn()
        {
            for (int i = 0; i < m_skillParam.nEmitNum; i++)
            {
                // landminepos must hold at least nEmitNum entries.
                Vector2 pos = (Vector2)(GetOwner().MapData.landminepos[i]);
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
                    // Single player stores the cell at once, which also sets m_bSynced.
                    SavePreBornInfo(new int[] { (int)pos.x, (int)pos.y });
                }
            }
        }

        public override void ResetSyncFlag()
        {
            s_holePos.Clear();
            mHolePos.Clear();
            m_bSynced = true;
            // In multiplayer, when the skill fires next turn, the flag stays false until the
            // positions arrive.
            if (IsNextturnEmit() && MBGame.Instance().IsMultiPlayer())
            {
                m_bSynced = false;
            }
        }
    }
}
