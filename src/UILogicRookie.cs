/*
 * Runs a step-by-step guide. Open loads the steps for an id from MBCfg, and each step moves a hint
 * window onto a target control, shows the step text, and sets the hint's click to run either the
 * step's lua or the target's own lua, followed by GuideClick(). Click advances to the next step,
 * and running past the last step closes the guide. While a step is shown, the target's UIMessage
 * is disabled; it is re-enabled when the step changes or the guide closes.
 */
using UnityEngine;
using MB;
public class UILogicRookie : UIBase
{
    private Transform mTrans;
    private GameObject mRookie;
    private UILabel mDesc;
    private UIMessage mTargetScript;
    private UIMessage mScript;

    private static UILogicRookie s_Instance = null;
    public static UILogicRookie Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new UILogicRookie();
            }
            return s_Instance;
        }
    }
    /// <summary>
    /// Builds the window once under the Front_NormalCenter anchor and caches the label and the
    /// hint's UIMessage. Open calls this whenever mWnd is null.
    /// </summary>
    public override void Init()
    {
        GameObject obj = WWWLoader.Instance().GetResource<GameObject>("atlas", "window_rookie");
        mWnd = NGUITools.AddChild(MyGui.GetAnchor("Front_NormalCenter"), obj);
        mWnd.name = "window_rookie";
        mTrans = mWnd.transform;
        MySync.DataSync.RecordUI(mTrans);
        mRookie = MyGui.GetCtrl("helplabel_rookie");
        mDesc = MyGui.GetLabel("Label_rookie");
        mScript = mRookie.GetComponent<UIMessage>();
    }
    MB.LogicRookieNode[] mNodes;
    MB.LogicRookieNode mCurNode;
    private void OnUpdate()
    {
        // Stepping past the last node ends the guide.
        if (mIndex>=mNodes.Length)
        {
            OnClose();
            return;
        }
        // Re-enables the previous target before the next one is looked up, so at most one control
        // is disabled at a time.
        if (mTargetScript)
        {
            mTargetScript.enabled = true;
        }
        mCurNode = mNodes[mIndex];
        mDesc.text = mCurNode.info;
        // With an empty parent, ctrl is looked up directly; otherwise it is searched as a child of
        // the parent control.
        Transform goTo = string.IsNullOrEmpty(mCurNode.parent)?MyGui.GetCtrl(mCurNode.ctrl).transform:NGUITools.FindChild(MyGui.GetCtrl(mCurNode.parent),mCurNode.ctrl);
        mTargetScript = goTo.GetComponent<UIMessage>();
        if (mTargetScript == null && string.IsNullOrEmpty(mCurNode.lua))
        {
            UnityEngine.Debug.LogError(string.Format("目标控件[{0}]没有uimessage脚本或者请配置lua字段", mCurNode.ctrl));
            OnClose();
            return;
        }
        // A step's lua replaces the target's own handler; otherwise the hint repeats the target's
        // handler.
        if (!string.IsNullOrEmpty(mCurNode.lua))
        {
            mScript.functionLua = mCurNode.lua + ";GuideClick();";
        }
        else {
            mScript.functionLua = mTargetScript.functionLua+";GuideClick();";
        }
        if (mTargetScript)
        {
            mTargetScript.enabled = false;
        }
        // Parenting the window to the target and zeroing its local position places the hint
        // exactly on the control.
        mTrans.parent = goTo;
        mTrans.localPosition = Vector3.zero;
    }
    private UIWidget.Pivot CalcLabelPivot()
    {
        if (mCurNode == null)
        {
            return UIWidget.Pivot.Center;
        }
        switch (mCurNode.dir)
        {
            // Maps dir 0 to 3 onto Top, Left, Bottom and Right. Any other value, or no current
            // step, gives Center.
            case 0:
                return UIWidget.Pivot.Top;
            case 1:
                return UIWidget.Pivot.Left;
            case 2:
                return UIWidget.Pivot.Bottom;
            case 3:
                return UIWidget.Pivot.Right;
            default:
                return UIWidget.Pivot.Center;
        }
    }
    public bool Open(int id)
    {
        if (mWnd == null)
        {
            Init();
        }
        mNodes = NGUITools.ToArray<MB.LogicRookieNode>(Singleton<MBCfg>.Instance.GetLogicRookie(id));
        // A null or empty step list returns false and leaves the window as it was.
        if (mNodes == null || mNodes.Length <= 0)
        {
            return false;
        }
        mIndex = 0;
        mCurNode = null;
        mWnd.gameObject.SetActive(true);
        OnUpdate();
        return true;
    }
    public void Click()
    {
        mIndex++;
        OnUpdate();
    }
	/// <summary>
	/// Can run before Init: the target is re-enabled and the step is cleared even when no window
	/// exists yet.
	/// </summary>
	public void OnClose()
	{
        if (mTargetScript)
        {
            mTargetScript.enabled = true;
        }
        mCurNode = null;
        if (mWnd == null)
        {
            return;
        }
        // Moves the window back under its anchor, so it is no longer a child of the last target
        // control.
        NGUITools.SetChild(MyGui.GetAnchor("Front_NormalCenter"),mWnd);
		mWnd.SetActive(false);
	}

    private int mIndex;
    /// <summary>
    /// Static entry points that create the instance on first use.
    /// </summary>
    public static void OnOpen(int id)
    {
        Instance.Open(id);
    }
    public static void OnClick()
    {
        Instance.Click();
    }
}
