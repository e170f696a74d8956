/*
 * Holds and drives the skills of one ball: a list of emit skills built from EmitParam entries, a
 * list of friend skills and a single off skill, the last two built from configured skill ids. Init
 * must set the owner before any skill is added, because every MBSkill is created with mOwner. Each
 * turn, ToMyTrun counts down the emit skills' NextEmitNum, and only skills that have reached zero
 * are fired, timed and cooled down by MonsterFire, GetMonsterFireTime and MonsterCoolDown.
 * PreBorn, SavePreBorn, ResetSyncFlag and IsMonsterSynced let the due skills prepare per-shot data
 * and report when it has arrived. Run and IsFireIng step and query all three groups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MB
{
    public class MBSkillModel
    {
        /// <summary>
        /// Emit skills in creation order; each was created with the list count at that moment as
        /// its index, which SavePreBorn later matches against GetIndex.
        /// </summary>
        private List<MBSkill> m_MonsterEmitList = new List<MBSkill>();
        private Ballbase mOwner;
        /// <summary>
        /// Skills built by InitFriendSkill and fired together by FriendSkillEmit, with no turn
        /// countdown.
        /// </summary>
        private List<MBSkill> m_FriendList = new List<MBSkill>();
        /// <summary>
        /// Single off skill; the Off* accessors below use it without a null check, so they need
        /// InitOffSkill to have set it.
        /// </summary>
        private MBSkill m_OffSkill;

        public MBSkillModel()
        {
        }

        public Ballbase GetOwner()
        {
            return this.mOwner;
        }

        /// <summary>
        /// Must run before InitMonsterSkill, InitFriendSkill or InitOffSkill, since each creates
        /// skills with this owner.
        /// </summary>
        public void Init(Ballbase owner)
        {
            this.mOwner = owner;
        }

        /// <summary>
        /// A null list adds nothing; otherwise entries go through AddMonsterSkill in order.
        /// </summary>
        public void InitMonsterSkill(List<EmitParam> skills)
        {
            if (skills == null)
            {
            }
            else
            {
                for (int i = 0; i < skills.Count; i++)
                {
                    this.AddMonsterSkill(skills[i]);
                }
            }
        }

        /// <summary>
        /// Destroys and clears only the emit skills; the friend list and the off skill are left as
        /// they are.
        /// </summary>
        public void Destroy()
        {
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                MBSkill skill = this.m_MonsterEmitList[i];
                if (skill != null)
                {
                    skill.Destroy();
                }
            }
            this.m_MonsterEmitList.Clear();
        }

        public void Show(bool bShow)
        {
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                MBSkill skill = this.m_MonsterEmitList[i];
                if (skill != null)
                {
                    skill.Show(bShow);
                }
            }
        }

        /// <summary>
        /// The index given is the current count, so it equals the skill's position once added; if
        /// CreateNew yields null, the next skill reuses that index. Returns true even when nothing
        /// was added.
        /// </summary>
        public bool AddMonsterSkill(EmitParam param)
        {
            MBSkill skill = MBSkill.CreateNew(this.mOwner, param, this.m_MonsterEmitList.Count);
            if (skill != null)
            {
                this.m_MonsterEmitList.Add(skill);
            }
            return true;
        }

        public void ToMyTrun()
        {
            // For a monster whose status 3 exists and is valid, the whole update is skipped: no
            // countdown and no off-skill turn.
            if (this.GetOwner().IsMonster())
            {
                MBStatus status = this.GetOwner().GetStatusModule().GetStatus(3);
                if (status != null && status.IsValid())
                {
                    return;
                }
            }
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                MBSkill skill = this.m_MonsterEmitList[i];
                if (skill != null)
                {
                    // Example: NextEmitNum 2 becomes 1 on this call and 0 on the next; on reaching
                    // 0 the owner is set Active. Skills already at 0 are left untouched.
                    if (skill.NextEmitNum > 0)
                    {
                        skill.NextEmitNum--;
                        if (skill.NextEmitNum <= 0)
                        {
                            this.mOwner.Active = true;
                        }
                    }
                }
            }
            if (this.m_OffSkill != null)
            {
                this.m_OffSkill.ToMyTurn();
            }
        }

        /// <summary>
        /// Fires only skills whose countdown is at zero, the same set GetMonsterFireTime and
        /// MonsterCoolDown look at.
        /// </summary>
        public void MonsterFire(float fTime)
        {
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                MBSkill skill = this.m_MonsterEmitList[i];
                if (skill != null && skill.NextEmitNum <= 0)
                {
                    skill.Fire(fTime);
                }
            }
        }

        /// <summary>
        /// Longest fire time among the due skills, so a caller can wait for all of them; 0 when
        /// none is due. Example: due skills taking 0.5 and 1.2 give 1.2.
        /// </summary>
        public float GetMonsterFireTime()
        {
            float fMaxTime = 0f;
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                MBSkill skill = this.m_MonsterEmitList[i];
                if (skill != null && skill.NextEmitNum <= 0)
                {
                    fMaxTime = Mathf.Max(fMaxTime, skill.GetFireTime());
                }
            }
            return fMaxTime;
        }

        public void MonsterCoolDown()
        {
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                MBSkill skill = this.m_MonsterEmitList[i];
                if (skill != null && skill.NextEmitNum <= 0)
                {
                    skill.ToNextTurn();
                }
            }
        }

        /// <summary>
        /// Every emit skill whose GetIndex equals idIndex, the index assigned in AddMonsterSkill,
        /// receives the data.
        /// </summary>
        public void SavePreBorn(int idIndex, int[] param)
        {
            if (this.m_MonsterEmitList.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                if (this.m_MonsterEmitList[i].GetIndex() == idIndex)
                {
                    this.m_MonsterEmitList[i].SavePreBornInfo(param);
                }
            }
        }

        /// <summary>
        /// True as soon as one skill reports IsNextturnEmit; an empty list gives false.
        /// </summary>
        public bool IsNeedToSync()
        {
            if (this.m_MonsterEmitList.Count <= 0)
            {
                return false;
            }
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                MBSkill skill = this.m_MonsterEmitList[i];
                if (skill != null)
                {
                    if (skill.IsNextturnEmit())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike IsNeedToSync this keeps looping after the first match, so every skill due next
        /// turn runs its PreBorn; the result says whether any did.
        /// </summary>
        public bool PreBorn()
        {
            if (this.m_MonsterEmitList.Count <= 0)
            {
                return false;
            }
            bool bAnyDue = false;
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                MBSkill skill = this.m_MonsterEmitList[i];
                if (skill != null)
                {
                    if (skill.IsNextturnEmit())
                    {
                        bAnyDue = true;
                        skill.PreBorn();
                    }
                }
            }
            return bAnyDue;
        }

        /// <summary>
        /// Lets each emit skill decide its own sync flag; the result is always true.
        /// </summary>
        public bool ResetSyncFlag()
        {
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                MBSkill skill = this.m_MonsterEmitList[i];
                if (skill != null)
                {
                    skill.ResetSyncFlag();
                }
            }
            return true;
        }

        /// <summary>
        /// True when no non-null skill reports unsynced, which includes an empty list.
        /// </summary>
        public bool IsMonsterSynced()
        {
            for (int i = 0; i < this.m_MonsterEmitList.Count; i++)
            {
                MBSkill skill = this.m_MonsterEmitList[i];
                if (skill != null)
                {
                    if (!skill.IsSynced())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Ids of 0 and ids with no config data are skipped; each remaining id adds one friend
        /// skill.
        /// </summary>
        public void InitFriendSkill(int[] idSkill)
        {
            if (idSkill == null)
            {
                return;
            }
            for (int i = 0; i < idSkill.Length; i++)
            {
                if (idSkill[i] == 0)
                {
                }
                else
                {
                    SkillParam skillData = Singleton<MBCfg>.Instance.GetSkillData(idSkill[i]);
                    if (skillData == null)
                    {
                    }
                    else
                    {
                        MBSkill skill = MBSkill.CreateNew(this.mOwner, skillData);
                        if (skill != null)
                        {
                            this.m_FriendList.Add(skill);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every friend skill fires with the same time on each call.
        /// </summary>
        public void FriendSkillEmit(float fTime)
        {
            if (this.m_FriendList.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < this.m_FriendList.Count; i++)
            {
                this.m_FriendList[i].Fire(fTime);
            }
        }

        /// <summary>
        /// Each valid id overwrites m_OffSkill, so with several valid ids only the last is kept;
        /// null or all-zero input leaves it unchanged.
        /// </summary>
        public void InitOffSkill(int[] idSkill)
        {
            if (idSkill == null)
            {
                return;
            }
            for (int i = 0; i < idSkill.Length; i++)
            {
                if (idSkill[i] == 0)
                {
                }
                else
                {
                    SkillParam skillData = Singleton<MBCfg>.Instance.GetSkillData(idSkill[i]);
                    if (skillData == null)
                    {
                    }
                    else
                    {
                        this.m_OffSkill = MBSkill.CreateNew(this.mOwner, skillData);
                    }
                }
            }
        }

        public SkillParam GetOffSkillParam()
        {
            return this.m_OffSkill.m_skillParam;
        }

        public void OffSkillExecute(OffExecuteType type)
        {
            this.m_OffSkill.Execute(type);
        }

        public int GetOffCD()
        {
            return this.m_OffSkill.GetCD();
        }

        /// <summary>
        /// True when the off skill has no next step, or when it has started and its next skill has
        /// been called; &amp;&amp; binds tighter than ||.
        /// </summary>
        public bool IsOffSkillNextStart()
        {
            return (!this.m_OffSkill.HasNext()) || this.m_OffSkill.IsStart() && this.m_OffSkill.IsNextSkillCalled();
        }

        public void DoNextOff()
        {
            this.m_OffSkill.DoNext();
        }

        /// <summary>
        /// Checks against the shared clock MBGame.CurTime, not a passed-in time.
        /// </summary>
        private bool IsFireIng(List<MBSkill> skillModel)
        {
            for (int i = 0; i < skillModel.Count; i++)
            {
                MBSkill skill = skillModel[i];
                if (skill != null)
                {
                    if (skill.IsFireIng(MBGame.CurTime))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Friend skills are checked first, then emit skills, then the off skill if present; the
        /// first one still firing ends the check.
        /// </summary>
        public bool IsFireIng()
        {
            return this.IsFireIng(this.m_FriendList) || this.IsFireIng(this.m_MonsterEmitList) || (this.m_OffSkill != null && this.m_OffSkill.IsFireIng(MBGame.CurTime));
        }

        /// <summary>
        /// Steps friend skills, then emit skills, then the off skill if present, all with the same
        /// frame time.
        /// </summary>
        public void Run(float fTime)
        {
            this.Run(this.m_FriendList, fTime);
            this.Run(this.m_MonsterEmitList, fTime);
            if (this.m_OffSkill != null)
            {
                this.m_OffSkill.Run(fTime);
            }
        }

        private void Run(List<MBSkill> skillModel, float fTime)
        {
            for (int i = 0; i < skillModel.Count; i++)
            {
                MBSkill skill = skillModel[i];
                if (skill != null)
                {
                    skill.Run(fTime);
                }
            }
        }
    }
}
