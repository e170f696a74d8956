/*
 * Quest information window with one static instance set in Awake. Helpers write a quest's title,
 * target and prize into named child labels of a given item object. Showing the window and pressing
 * the accepted and can-accept buttons run the quest check methods, hiding it deactivates the
 * object, and the auto-walk and quit buttons do nothing.
 */
using UnityEngine;

public class UIQuestInfo : MonoBehaviour
{
    public const int MAX_QUESTSHOW = 4;

    static UIQuestInfo s_Instance;

    public void Init()
    {
    }

    public static UIQuestInfo Instance()
    {
        return s_Instance;
    }

    void Awake()
    {
        s_Instance = this;
    }

    void SetQuestTitle(GameObject ObjWndItem, string strTitle)
    {
        // When the child label is not found, nothing is written and no error is raised; the target
        // and prize helpers behave the same way.
        Transform ObjInfo = ObjWndItem.transform.FindChild("UILabel_QuestTitle");
        if (ObjInfo != null)
        {
            NGUITools.SetWindowText(ObjInfo.gameObject, strTitle);
        }
    }

    void SetQuestTarget(GameObject ObjWndItem, string strTarget)
    {
        Transform ObjInfo = ObjWndItem.transform.FindChild("UILabel_Target");
        if (ObjInfo != null)
        {
            NGUITools.SetWindowText(ObjInfo.gameObject, strTarget);
        }
    }

    void SetQuestPrize(GameObject ObjWndItem, string strPrize)
    {
        Transform ObjInfo = ObjWndItem.transform.FindChild("UILabel_Prize");
        if (ObjInfo != null)
        {
            NGUITools.SetWindowText(ObjInfo.gameObject, strPrize);
        }
    }


    void CheckAcceptedQuest()
    {
    }

    void CheckCanAcceptedQuest()
    {
    }

    public void SetVisiable(bool bVisiable)
    {
        if (bVisiable)
        {
            CheckAcceptedQuest();
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }

    public void OnBtnAutoWalk(GameObject objBtn)
    {
    }

    public void OnBtnAccpetedClick(GameObject objBtn)
    {
        CheckAcceptedQuest();
    }

    public void OnBtnCanAcceptedClick(GameObject objBtn)
    {
        CheckCanAcceptedQuest();
    }

    public void OnBtnQuitup(GameObject objBtn)
    {
    }
}
