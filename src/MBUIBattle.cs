/*
 * Battle screen singleton. Init builds the window from the atlas resource once, caching widgets
 * and sizing a clip panel to the map area, then on every call swaps in the wall and background of
 * the current map and leaves the window hidden. Open shows it and refreshes counters; static
 * helpers update player and boss HP sliders, the wall tween and the menu button through Instance.
 * The charge bar runs StartCharged, then StopCharged or HideChargedBar. MoveMap scrolls the
 * background by one map height; Close hides the window, unloads the wall atlas and destroys the
 * per-map objects.
 */
using System.Collections;
using MB;
using UnityEngine;

internal class MBUIBattle : UIBase
{
	public static readonly string strWnd = "window_battle";

	/// <summary>
	/// Number of player name slots; sizes both arrays and the lookups in Init.
	/// </summary>
	private static readonly int NUMBER = 4;

	private UILabel[] mNameLabel = new UILabel[MBUIBattle.NUMBER];

	private GameObject[] mNameObj = new GameObject[MBUIBattle.NUMBER];

	private Transform mTrans;

	private GameObject mWallParent;

	private GameObject mWall;

	private UITweener mWallTweener;

	private UIPanel mClipPanel;

	private Animator mAnimator;

	private GameObject mMapParent;

	private GameObject mMapBg;

	private static MBUIBattle s_Instance;

	/// <summary>
	/// Clip region height in the panel's local units, set on first Init; MoveMap scrolls by exactly
	/// this.
	/// </summary>
	private float m_fPerMapHeight;

	/// <summary>
	/// Clip panel centre from first Init, restored on every later Init.
	/// </summary>
	private Vector3 m_oldClipPos;

	private UISlider mBossSlider;

	private UISlider mMySlider;

	private UISlider mMyAniSlider;

	private UISprite mMyAniSprite;

	private UISprite mBossAttrSprite;

	private UISprite mBossHPBgSprite;

	private UILabel mMyLabel;

	private UIButton mMenu;

	private UILabel mLabelMoney;

	private UILabel mLabelItems;

	private UILabel mLabelGoldEgg;

	private UILabel mLabelSilverEgg;

	private UILabel mLabelRound;

	public GameObject mbossRoundObj;

	public GameObject mbossRoundBgObj;

	public GameObject mObjShapedCharge;

	public GameObject mObjChargeGood;

	public GameObject mObjChargeFanstnstic;

	public UILabel mLabelChargeSkill;

	public UILabel mbossRoundLabel;

	/// <summary>
	/// Atlas name of the current wall sprite, unloaded by Close.
	/// </summary>
	private string mStrBattleBg;

	/// <summary>
	/// Created lazily with new; mWnd stays null until Init runs.
	/// </summary>
	public static MBUIBattle Instance
	{
		get
		{
			if (MBUIBattle.s_Instance == null)
			{
				MBUIBattle.s_Instance = new MBUIBattle();
			}
			return MBUIBattle.s_Instance;
		}
	}

	public override void Init()
	{
		GameObject gameObject = null;
		// Widget lookup and clip setup run only on the first Init; later calls only swap the map
		// art.
		if (this.mWnd == null)
		{
			gameObject = WWWLoader.Instance().GetResource<GameObject>("atlas", MBUIBattle.strWnd);
			this.mWnd = NGUITools.AddChild(MyGui.GetAnchor("Anchor_Center"), gameObject);
			this.mWnd.name = MBUIBattle.strWnd;
			this.mTrans = this.mWnd.transform;
			MySync.DataSync.RecordUI(this.mTrans);
			this.mWallParent = MyGui.GetCtrl("wall_battle");
			this.mBossSlider = MyGui.GetSlider("Slider_enemy_battle");
			this.mMySlider = MyGui.GetSlider("Slider_myself_battle");
			this.mMyAniSlider = MyGui.GetSlider("slider2_myself_battle");
			this.mMyAniSprite = MyGui.GetSprite("bg4_m_battle");
			this.mBossAttrSprite = MyGui.GetSprite("bossroce_battle");
			this.mBossHPBgSprite = MyGui.GetSprite("bossbg_battle");
			this.mMyLabel = MyGui.GetLabel("Label_m_battle");
			this.mMenu = MyGui.GetButton("Button_menu_battle");
			this.mLabelMoney = MyGui.GetLabel("Label4_h_battle");
			this.mLabelItems = MyGui.GetLabel("Label1_h_battle");
			this.mLabelGoldEgg = MyGui.GetLabel("Label2_h_battle");
			this.mLabelSilverEgg = MyGui.GetLabel("Label3_h_battle");
			this.mLabelRound = MyGui.GetLabel("Label5_h_battle");
			this.mbossRoundObj = MyGui.GetCtrl("times_battle");
			this.mbossRoundBgObj = MyGui.GetCtrl("bg2_head_battle");
			this.mbossRoundLabel = MyGui.GetLabel("Label_times_battle");
			this.mObjShapedCharge = MyGui.GetCtrl("gathering_battle");
			this.mObjShapedCharge.SetActive(false);
			this.mObjChargeGood = MyGui.GetCtrl("good_battle");
			this.mObjChargeFanstnstic = MyGui.GetCtrl("fantastic_battle");
			this.mLabelChargeSkill = MyGui.GetLabel("Label_skillname_battle");
			for (int i = 0; i < MBUIBattle.NUMBER; i++)
			{
				this.mNameObj[i] = MyGui.GetCtrl("multi_head_battle" + (i + 1));
				this.mNameLabel[i] = MyGui.GetLabel("Label2_h_battle" + (i + 1));
			}
			this.mMySlider.value = 1f;
			this.mMyAniSlider.value = 1f;
			this.mWallTweener = MyGui.GetCtrl("wall_battle").GetComponent<UITweener>();
			this.mWallTweener.delay = 0f;
			this.mMapParent = MyGui.GetCtrl("battle_bgobj");
			gameObject = MyGui.GetCtrl("battlebg_battle");
			NGUITools.SetLayer(this.mWnd, 13);
			NGUITools.SetLayer(gameObject, 8);
			NGUITools.SetLayer(this.mWallParent, 8);
			this.mClipPanel = gameObject.GetComponent<UIPanel>();
			this.mClipPanel.clipping = UIDrawCall.Clipping.SoftClip;
			// Map bounds in screen pixels become world points, then panel-local points; the top
			// edge uses the full screen height.
			Vector3 vMin = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(MBMap.xMin, MBMap.yMin, 0f));
			Vector3 vMax = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(MBMap.xMax, (float)Screen.height, 0f));
			vMin = this.mClipPanel.cachedTransform.InverseTransformPoint(vMin);
			vMax = this.mClipPanel.cachedTransform.InverseTransformPoint(vMax);
			this.m_oldClipPos = 0.5f * (vMin + vMax);
			this.mClipPanel.cachedTransform.localPosition = 0.5f * (vMin + vMax);
			// Width gets 10 extra units; the region offset is zero because the panel itself sits
			// at the centre.
			this.mClipPanel.baseClipRegion = new Vector4(0f, 0f, vMax.x - vMin.x + 10f, vMax.y - vMin.y);
			this.m_fPerMapHeight = vMax.y - vMin.y;
		}
		this.mWnd.SetActive(true);
		// Removes the previous map's wall and background before adding new ones.
		NGUITools.Destroy(this.mWall);
		NGUITools.Destroy(this.mMapBg);
		BallMapKey mapKey = Singleton<MBCfg>.Instance.GetMapKey(MBGame.Instance().idMap);
		this.mWall = NGUITools.AddChild(this.mWallParent, MyGui.GetResource(mapKey.wall));
		this.mMapBg = NGUITools.AddChild(this.mMapParent, MyGui.GetResource(mapKey.mapbg));
		UISprite wallSprite = this.mWall.GetComponentInChildren<UISprite>();
		this.mStrBattleBg = wallSprite.atlas.name;
		Texture texture = WWWLoader.Instance().GetResource<Texture>("atlas", this.mStrBattleBg);
		// The loaded texture is set only when the atlas material has none.
		if (wallSprite.atlas.spriteMaterial.mainTexture == null)
		{
			wallSprite.atlas.spriteMaterial.mainTexture = texture;
		}
		this.mClipPanel.cachedTransform.localPosition = this.m_oldClipPos;
		Vector4 baseClipRegion = this.mClipPanel.baseClipRegion;
		// Clears any clip offset while keeping the size.
		this.mClipPanel.baseClipRegion = new Vector4(0f, 0f, baseClipRegion.z, baseClipRegion.w);
		this.mWallTweener.gameObject.SetActive(false);
		// Init leaves the window hidden; OnOpen shows it.
		this.mWnd.SetActive(false);
	}

	public void OnOpen()
	{
		this.mWnd.SetActive(true);
		NGUITools.StopUITween(MyGui.GetCtrl("bossbg_battle"), false);
		this.mbossRoundObj.SetActive(false);
		this.mbossRoundBgObj.SetActive(true);
		this.Update();
	}

	public void InitMulity()
	{
		for (int i = 0; i < MBUIBattle.NUMBER; i++)
		{
			this.mNameObj[i].SetActive(MBGame.Instance().IsMultiPlayer());
			// In multiplayer a name is read for each of the four indexes, so GetPlayerByIndex must
			// return a player for each.
			this.mNameLabel[i].text = ((!MBGame.Instance().IsMultiPlayer()) ? string.Empty : MBGame.Instance().GetPlayerByIndex(i).GetName());
		}
		MBUIBattle.SetMyHp(MBGame.Instance().hp, MBGame.Instance().maxHp, false);
		this.Update();
	}

	public void UpdateAllName()
	{
		// With no players the slots are left unchanged.
		if (MBGame.Instance().GetPlayerCount() == 0)
		{
			return;
		}
		for (int i = 0; i < MBUIBattle.NUMBER; i++)
		{
			this.mNameObj[i].SetActive(MBGame.Instance().IsMultiPlayer());
			this.mNameLabel[i].text = ((!MBGame.Instance().IsMultiPlayer()) ? string.Empty : MBGame.Instance().GetPlayerByIndex(i).GetName());
		}
	}

	public override void Update()
	{
		this.mLabelMoney.text = MBGame.Instance().money.ToString();
		this.mLabelItems.text = MBGame.Instance().itemnum.ToString();
		// Round is zero-based and shown one-based: Round 0 displays STAGE  1.
		this.mLabelRound.text = "STAGE  " + (MBGame.Instance().Round + 1).ToString();
		this.mLabelGoldEgg.text = MBGame.Instance().eggnum.ToString();
		this.mLabelSilverEgg.text = MBGame.Instance().normaleggnum.ToString();
	}

	public void UpdateBossAttr()
	{
		MonsterBall boss = MBGame.Instance().GetBoss();
		// Unity's object test is false for a null or destroyed boss.
		if (boss)
		{
			this.mBossHPBgSprite.spriteName = ((!boss.IsBoss()) ? "slider2" : "slider3");
			this.mBossAttrSprite.spriteName = "type" + boss.CfgData.GetAttrType().ToString();
		}
	}

	public void HideChargedBar()
	{
		if (!this.mObjShapedCharge.activeSelf)
		{
			return;
		}
		NGUITools.StopUITween(this.mObjShapedCharge, true);
		this.mObjShapedCharge.SetActive(false);
	}

	public void StartCharged()
	{
		if (this.mObjShapedCharge.activeSelf)
		{
			return;
		}
		this.mObjShapedCharge.SetActive(true);
		NGUITools.PlayGroupTween(this.mObjShapedCharge, 15);
	}

	/// <summary>
	/// Writes the slider value reached into fProgress; at or above fTriggerValue the fantastic
	/// banner shows with the skill name, below it the good banner.
	/// </summary>
	public void StopCharged(ref float fProgress, float fTriggerValue, string name)
	{
		if (!this.mObjShapedCharge.activeSelf)
		{
			return;
		}
		NGUITools.StopUITween(this.mObjShapedCharge, false);
		UISlider slider = this.mObjShapedCharge.GetComponent<UISlider>();
		fProgress = slider.value;
		if (fProgress >= fTriggerValue)
		{
			this.mObjChargeFanstnstic.SetActive(true);
			NGUITools.PlayGroupTween(this.mObjChargeFanstnstic, 13);
			this.mLabelChargeSkill.text = name;
		}
		else
		{
			this.mObjChargeGood.SetActive(true);
			NGUITools.PlayGroupTween(this.mObjChargeGood, 12);
		}
		NGUITools.PlayGroupTween(this.mObjShapedCharge, 10);
	}

	public void OnInitBossUI()
	{
		MyGui.GetCtrl("bossbg_battle").SetActive(false);
		MBUIBattle.ShowBossHp(false);
	}

	public void OnClick(int nIndex)
	{
		// Clicks are ignored outside the player's turn, for a missing player and for an inactive
		// one.
		if (!MBGame.Instance().isPlayerTurn)
		{
			return;
		}
		Ballbase player = MBGame.Instance().GetPlayerByIndex(nIndex);
		if (player == null)
		{
			return;
		}
		if (!player.Active)
		{
			return;
		}
		(player as PlayerBall).TurnGoStatus();
	}

	public void _MoveMap(bool first)
	{
		// Resets the background to y 0 so the scroll starts from there.
		this.mMapBg.transform.localPosition = new Vector3(this.mMapBg.transform.localPosition.x, 0f, this.mMapBg.transform.localPosition.z);
		MBGame.Instance().StartCoroutine(MBUIBattle.Instance.MoveMap());
	}

	public IEnumerator MoveMap()
	{
		Vector3 oldPos = this.mMapBg.transform.localPosition;
		float yOld = oldPos.y;
		float startTime = Time.time;
		// Moves at 150 units per second until past one map height, then snaps exactly to yOld
		// minus that height. Example: a height of 600 takes about 4 seconds.
		while (this.mMapBg.transform.localPosition.y > yOld - this.m_fPerMapHeight)
		{
			this.mMapBg.transform.localPosition = new Vector3(oldPos.x, yOld - (Time.time - startTime) * 150f, oldPos.z);
			yield return null;
		}
		this.mMapBg.transform.localPosition = new Vector3(oldPos.x, yOld - this.m_fPerMapHeight, oldPos.z);
	}

	public static void PlayWall(bool forward)
	{
		MBUIBattle.Instance.mWallTweener.gameObject.SetActive(true);
		// Starts at the end it plays away from: 0 forward, 1 in reverse.
		MBUIBattle.Instance.mWallTweener.tweenFactor = ((!forward) ? 1 : 0);
		MBUIBattle.Instance.mWallTweener.Play(forward);
	}

	public static void PlayBossHp()
	{
		MBUIBattle.Instance.mBossSlider.gameObject.SetActive(true);
	}

	public static void PlayMyHp()
	{
		// Both sliders animate toward the same ratio, e.g. 30 of 120 gives 0.25.
		float fRate = (float)MBGame.Instance().hp / (float)MBGame.Instance().maxHp;
		MBUIBattle.Instance.mMySlider.PlayAnimateBg(fRate);
		MBUIBattle.Instance.mMyAniSlider.PlayAnimateBg(fRate);
	}

	/// <summary>
	/// Does nothing until Init has built the window. A heal sets the animated slider and paints its
	/// sprite blue; damage sets the main slider and paints it red; full hp also fills the animated
	/// slider.
	/// </summary>
	public static void SetMyHp(int hp, int max, bool bAdd)
	{
		if (!MBUIBattle.Instance.mWnd)
		{
			return;
		}
		if (bAdd)
		{
			MBUIBattle.Instance.mMyAniSlider.value = (float)hp / (float)max;
			MBUIBattle.Instance.mMyAniSprite.color = new Color(0f, 0.588f, 1f);
			MBUIBattle.Instance.mMyLabel.text = hp.ToString() + "/" + max.ToString();
		}
		else
		{
			MBUIBattle.Instance.mMySlider.value = (float)hp / (float)max;
			MBUIBattle.Instance.mMyAniSprite.color = Color.red;
			MBUIBattle.Instance.mMyLabel.text = hp.ToString() + "/" + max.ToString();
		}
		if (hp == max)
		{
			MBUIBattle.Instance.mMyAniSlider.value = 1f;
		}
	}

	public static void SetBossHp(int hp, int max)
	{
		if (!MBUIBattle.Instance.mWnd)
		{
			return;
		}
		MBUIBattle.Instance.mBossSlider.value = (float)hp / (float)max;
	}

	public static void ShowBossHp(bool bActive)
	{
		MBUIBattle.Instance.mBossSlider.gameObject.SetActive(bActive);
	}

	public static void EnableMenu(bool bEnable)
	{
		MBUIBattle.Instance.mMenu.isEnabled = bEnable;
	}

	public new static void Open()
	{
		MBUIBattle.Instance.OnOpen();
	}

	public static void InitBossUI()
	{
		MBUIBattle.Instance.OnInitBossUI();
	}

	public new static void Close()
	{
		MBUIBattle.Instance.mWnd.SetActive(false);
		// Unloads the atlas recorded by Init.
		WWWLoader.Instance().UnloadRes("atlas", MBUIBattle.Instance.mStrBattleBg);
		NGUITools.Destroy(MBUIBattle.Instance.mWall);
		NGUITools.Destroy(MBUIBattle.Instance.mMapBg);
	}
}
