/*
 * Static quest hooks: GoToQuest, OnQuestStatusChange and AttachNpcQuestEffect do nothing, and
 * GetNpcQuestStatus returns QUEST_STATUS_NONE for every NPC id.
 */
using UnityEngine;

public class CQuestManager
{
    public CQuestManager()
    {
    }

    /// <summary>
    /// 执行任务的 UI 显示
    /// </summary>
    /// <param name="iIDQuest">任务ID</param>
    public static void GoToQuest(int iIDQuest)
    {
    }

    public static QUEST_STATUS GetNpcQuestStatus(int nIDNpc)
    {
        return QUEST_STATUS.QUEST_STATUS_NONE;
    }

    public static void OnQuestStatusChange(int nIDQuest)
    {
    }

    public static void AttachNpcQuestEffect(int nIDNpc)
    {
    }
}
