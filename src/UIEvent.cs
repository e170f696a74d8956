/*
 * Holds UI event handlers on a MonoBehaviour, and the most recent Awake sets the static instance,
 * so Instance returns null until one has woken. Most handlers and commands do nothing. The logo
 * confirm loads scene index 1, a bag click adds a sprite to a named object, and OnUICMD forwards
 * only the scene-change-finished command to HUDRoot.
 */
using UnityEngine;

public class UIEvent : MonoBehaviour
{
	public static UIEvent s_Instance = null;

	void Start ()
	{

	}

	public static UIEvent Instance()
	{
		return s_Instance;
	}

	void Awake()
	{
		s_Instance = this;
	}

	void Update ()
	{
	
	}

	public void OnSceneLoadFinished()
	{
	}

	void OnLogoUIConfirmClick()
	{
		Debug.Log("LogoUIConfirm");

		Application.LoadLevel(1);
	}

	void OnBagItem1Click()
	{
		// Returns quietly when no object with this name exists in the scene.
		GameObject obj = GameObject.Find("bagitem-2");
		if(obj == null)
			return;
		UIAtlas atlas = (UIAtlas)Resources.Load("Atlases/Main/MainAtlas", typeof(UIAtlas));
		UISprite sprit = NGUITools.AddSprite(obj, atlas, "face");
		sprit.transform.localScale = new Vector3(1, 1, 1);
		sprit.transform.localPosition = new Vector3(0,0,0);
		sprit.MakePixelPerfect();

	}

	public void OnQuestEvent()
	{
	}

	public void OnClose(GameObject obj)
	{
		// Hides the parent of the clicked object, so the button must be a direct child of the
		// window it closes.
		NGUITools.SetActive(obj.transform.parent.gameObject, false);
	}

	//弹出窗口对白
	public void ShowEventDialog(string strContent, int nSprite, int nSpritePos)
	{
	}

	public void OnUICMD(UI_CMD eCmd, int nParam1, int nParam2)
	{
		switch (eCmd) {
		case UI_CMD.UI_CMD_NPCTALK_TEXT:
			break;

		case UI_CMD.UI_CMD_NPCTALK_LINKUPDATE:
			break;

		case UI_CMD.UI_CMD_STATUS_CHANGED:
			break;

		case UI_CMD.UI_CMD_QUEST:
			break;

		case UI_CMD.UI_CMD_QUESTINFO:
			break;

		case UI_CMD.UI_CMD_REPETIONINFO:
			break;


		case UI_CMD.UI_CMD_CREATEROLE:
			break;

		case UI_CMD.UI_CMD_ONSCENECHGFINISHED:
				HUDRoot.OnSceneLoadFinished();
			break;

		case UI_CMD.UI_CMD_UPDATEBATTLE_COLDDOWN:
			break;

		case UI_CMD.UI_CMD_SKILL:
			break;

		default:
			break;
		}
	}
}
