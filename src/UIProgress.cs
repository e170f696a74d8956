/*
 * Runs a loading window that is polled through Run, which mirrors GameProcedure.Progress into a
 * label and a slider. Progress 100 is drawn once and bumped to 101, so on the next Run the finish
 * handler fires and Progress resets to 0. For the login-to-main type, the finish handler hides the
 * window, activates the terrain and object root, loads message data, notifies Lua and frees login
 * and update atlases. Show records the type and picks a random tip, and it uses the window
 * directly, so Init must run first.
 */
using System;
using System.Text;
using UnityEngine;

public class UIProgress
{
	public const int PROGRESS_LOGINMAIN = 1;
	public const int PROGRESS_DOWNAPK = 2;
	public static class TYPE
	{
		public const int TYPE_ENTER = PROGRESS_LOGINMAIN;
	}
	public const float TIPCHECKTIME = 3.0f;
	UILabel mLabelProgress;
	UILabel mLabelTips;
	UISlider mSlider;
	GameObject mWnd;
	static UIProgress s_Instance = null;
	int mProgressType = 0;
	int mTipNum = 0;
	int mLastTipIndex = -1;
	public void Init()
	{
		mWnd = MyGui.GetCtrl("window_progress");
		mLabelProgress = MyGui.GetLabel("Label_progress");
		mLabelTips = MyGui.GetLabel("Label_tips_progress");
		mSlider = MyGui.GetCtrl("Slider_progress").GetComponent<UISlider>();
	}

	public void Run()
	{
		// Run does nothing until Init has found the window, and nothing while the window is
		// hidden.
		if (mWnd == null)
		{
			return;
		}
		if (!mWnd.activeSelf) 
		{
			return;
		}
		if (GameProcedure.Instance().Progress > 100)
		{
			OnProgressFinished();
			GameProcedure.Instance().Progress = 0;
			return;
		}
		mLabelProgress.text = GameProcedure.Instance().Progress.ToString() + "/100";
		// Example: Progress 45 shows "45/100" and sets the slider to 0.45.
		mSlider.value = GameProcedure.Instance().Progress / 100.0f; 
		if (GameProcedure.Instance().Progress == 100)
		{
			GameProcedure.Instance().Progress = 101;
		}
	}

	void OnProgressFinished()
	{
		if (mProgressType == PROGRESS_LOGINMAIN)
		{
			float fStartTime = Time.realtimeSinceStartup;
			UIProgress.Instance().Show(0, false);
			if (GameCamera.Instance().ObjTerrain != null)
			{
				GameCamera.Instance().ObjTerrain.SetActive(true);
			}
			GameMessage.Instance().LoadData();

			ObjectManager.Instance().MyRoot().SetActive(true);
			GameProcedure.ProcessUIEvent(UI_CMD.UI_CMD_UPDATEVISIABLE, 0, 0);
			LuaSystem.Instance().CallFunction("OnLoadFinish");

            NGUIResourceMgr.Instance().ClearAtlasRes("update");
            NGUIResourceMgr.Instance().ClearAtlasRes("Login");

            Resources.UnloadUnusedAssets();


			Debug.Log("OnProgressFinished:" + (Time.realtimeSinceStartup - fStartTime));
		}
		else if(mProgressType == PROGRESS_DOWNAPK)
		{
			UIProgress.Instance().Show(0, false);
		}
	}

	public static UIProgress Instance()
	{
		if (s_Instance == null)
			s_Instance = new UIProgress();
		return s_Instance;
	}

	public void Show(int nProgressType, bool bVisiable)
	{
		if (bVisiable)
		{
			mProgressType = nProgressType;
			GeneratorTip();
			mWnd.SetActive(true);
		}
		else
		{
			mWnd.SetActive(false);
		}
	}

	public void SetTip(string strTip)
	{
		mLabelTips.text = strTip;
	}

	void GeneratorTip()
	{
		// The tip count is parsed from the message table on first use and cached; a count of zero
		// is read again on every call and leaves the tip text unchanged.
		if (mTipNum == 0)
		{
			mTipNum = int.Parse(GameMessage.GetString("progresstipnum"));
		}
		if (mTipNum > 0)
		{
			int index = -1;
			// Up to three draws try to avoid repeating the previous tip; with one tip, or three
			// unlucky draws, the repeated index is used. Example: with mTipNum 5, index 2 reads
			// the key ending in 3.
			for(int i = 0; i < 3; i++)
			{
				index = UnityEngine.Random.Range(0, mTipNum);
				if (index != mLastTipIndex)
				{
					mLastTipIndex = index;
					break;
				}
			}
			if (index < 0)
			{
				return;
			}
			mLabelTips.text = GameMessage.GetString("progresstip" + (index + 1).ToString());
		}
	}
}
