/*
 * Shows a speech bubble over a head. Awake sets the sprite to a 2 by 2 square from the main atlas.
 * In play mode, Start adds a TimerDisapper that hides the bubble after 4 seconds.
 */
using UnityEngine;

/// <summary>
/// 	menu: 头顶冒泡对话
/// </summary>
[ExecuteInEditMode]
public class GuardTalk : MonoBehaviour
{
	public UILabel mLabelTalk;
	public UISprite mSprite;
	
	void Awake()
	{
		mSprite.atlas = NGUIResourceMgr.GetAtlas("main");
		mSprite.height = 2;
		mSprite.width = 2;
		mSprite.depth = 0;
		mSprite.aspectRatio = 1;
	}
	
	void Start()
	{
		if (!Application.isPlaying)
			return;
		TimerDisapper timer = gameObject.AddComponent<TimerDisapper>();
		timer.SetDisapperTime(4);
	}
	
	public void SetTalk(string strTalk)
	{
	    mLabelTalk.text = strTalk;
	}
	
}
