/*
 * Base class for windows. Init runs once per object, loading the window's UI file through MyGui
 * and caching the root object and every UIPanel under it, including inactive ones. Show toggles
 * the root object's active state and calls Update when showing.
 */
using UnityEngine;
using System.Collections;

public abstract class UIBase
{
	protected GameObject mWnd;
    public string wndname;
    public bool isInit { get; private set; } 
    // 是否显示
    public virtual void Show(bool bShow)
    {
		// mWnd is set only by Init or InitEx, which UIManager.ShowWnd runs before the first Show.
		mWnd.SetActive(bShow);
        if (bShow)
            Update();
    }
    public virtual void Update() { }

	UIPanel[] mPanels;

    protected UIBase()
    {
    }
	
	public virtual void Init()
    {
        if (!isInit)
        {
            isInit = true;
            MyGui.LoadUIFile(wndname);
            mWnd = MyGui.GetCtrl(wndname);
			mPanels = mWnd.GetComponentsInChildren<UIPanel>(true);
        }
    }
    public IEnumerator InitEx()
    {
        if (!isInit)
        {
            isInit = true;
            MyGui.LoadUIFile(wndname);
            mWnd = MyGui.GetCtrl(wndname);
            mPanels = mWnd.GetComponentsInChildren<UIPanel>(true);
            // The yield happens after setup, so the coroutine always finishes its first step with
            // the window loaded.
            yield return null;
        }
    }
	protected bool IsActive()
	{
		return isInit && mWnd.activeSelf;
	}

	protected void Refresh()
	{
		if (mPanels == null)
			return;
		
		for(int i=0; i<mPanels.Length; i++)
		{
			mPanels[i].Refresh();
		}
	}
}
