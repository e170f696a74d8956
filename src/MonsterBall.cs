/*
 * Runs one enemy ball on the battle map. Init sets up a monster and InitShield sets up a shield.
 * Born starts the OnBorn coroutine, which picks weak-point slots, shows the HP bars and places the
 * weak points. Elite monsters carry weak-point markers on their rim at one of 12 slots, 30 degrees
 * apart. The first slot index is the main weak point and any further indexes become extra ones.
 * Indexes are either generated locally or received through SaveWeakInfo, and the m_bWeakSync flag
 * decides whether BornWeak may apply them. Hit queries test the body, the optional gravity field
 * and every weak point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MB;

public class MonsterBall : Ballbase
{
	/// <summary>
	/// Shows the current hp fraction; m_anihpBar is the trailing bar that PlayHpBarAnimate moves
	/// toward this value.
	/// </summary>
	UIProgressBar m_hpBar;
	UIProgressBar m_anihpBar;
	/// <summary>
	/// The main weak point, built from entry 0 of the index list; it is created once and then
	/// moved, never respawned.
	/// </summary>
	WeakInfo m_weakObj = null;
	/// <summary>
	/// Extra weak points for index entries after the first; ClearWeakBuff returns them to the pool
	/// before each rebuild.
	/// </summary>
	List<WeakInfo> m_weakObjs = new List<WeakInfo>();
	/// <summary>
	/// Number of angular slots: 12 slots times 30 degrees covers the full circle.
	/// </summary>
	const int WEAK_NUM = 12;
	/// <summary>
	/// Slot of the last main weak point, -1 before any; BornWeakIndex uses it to avoid placing the
	/// main weak point in the same slot twice in a row.
	/// </summary>
	int m_nWeakPosIndex = -1;
	/// <summary>
	/// Gravity field parameters from the map data's shield entry; null means this ball has no
	/// field.
	/// </summary>
	MB.EmitParam m_gravity;
	public Collider2D mGravityCollider;
	/// <summary>
	/// Weak slot indexes that BornWeak applies; SaveWeakInfo replaces the list reference itself, so
	/// in single player this becomes the same list object as tempIndexs.
	/// </summary>
	ArrayList m_indexs = new ArrayList(4);
	/// <summary>
	/// Hit radius of each weak point, in cell units, used in every range test and cast.
	/// </summary>
	readonly float weakRadius = 0.35f;
	ArrayList tempIndexs = new ArrayList(4);
	
	/// <summary>
	/// Assigned only by InitShield; SetHpAction swaps its texture as the shield takes damage.
	/// </summary>
	UITexture mTexture;
	public void Init(BallMapData info, int nIndex)
	{
		mMapData = info;
        Init(info.serverid, info.id, (BallObjDef)info.type, info.life, nIndex);
		CellPos = mMapData.pos;
		m_gravity = info.shield;

		GameObject obj = NGUITools.FindChild(this.gameObject, "bg_e_monster").gameObject;
		UITexture tex = obj.GetComponent<UITexture>();
		tex.mainTexture = WWWLoader.Instance().GetResource<Texture> (CfgData.typeData.strBig, CfgData.typeData.strBig);
		// Converts texture pixels to cells, then to local length, and divides by the object's
		// scale so the picture keeps its map size at any scale.
		tex.width = Mathf.RoundToInt(tex.mainTexture.width / CELLPIXEL * MBMap.cellLocalLen / myTrans.localScale.x);
		tex.height = Mathf.RoundToInt(tex.mainTexture.height / CELLPIXEL * MBMap.cellLocalLen / myTrans.localScale.x);
		obj = NGUITools.FindChild(this.gameObject, "bg2_e_monster").gameObject;
		// Both bg2 and the blood bar sit half the texture width below the centre.
		obj.transform.localPosition = new Vector3(0, -tex.width * 0.5f, 0);
		UITexture tex2 = obj.GetComponent<UITexture>();		
		tex2.mainTexture = tex.mainTexture;
		tex2.width = tex.width;
		tex2.height = tex.height;
		obj = NGUITools.FindChild(this.gameObject, "blood1_monster1").gameObject;
		obj.transform.localPosition = new Vector3(0, -tex.width * 0.5f, 0);
		GetSkillModule().InitMonsterSkill(info.weapons);
		// Skills stay hidden and the ball inactive until Born; Fire and GetFireTime both check
		// Active.
		GetSkillModule().Show(false);
		Active = false;
		InitEx();
	}
	/// <summary>
	/// Sets up a shield with a fixed texture and one life, and no InitEx call, so no HP bars are
	/// bound; its damage is shown only through the texture swaps in SetHpAction.
	/// </summary>
	public void InitShield(BallMapData info)
	{
		mMapData = info;
		Init(info.serverid, info.id, BallObjDef.Shield, 1, -1);
		CellPos = mMapData.pos;

		GameObject obj = NGUITools.FindChild(this.gameObject, "bg_e_monster").gameObject;
		UITexture tex = obj.GetComponent<UITexture>();
		tex.mainTexture = WWWLoader.Instance().GetResource<Texture>("shield_1", "shield_1");
		tex.width = Mathf.RoundToInt(tex.mainTexture.width / CELLPIXEL * MBMap.cellLocalLen / myTrans.localScale.x);
		tex.height = Mathf.RoundToInt(tex.mainTexture.height / CELLPIXEL * MBMap.cellLocalLen / myTrans.localScale.x);
		mTexture = tex;
		obj = NGUITools.FindChild(this.gameObject, "bg2_e_monster").gameObject;
 		UITexture tex2 = obj.GetComponent<UITexture>();
		tex2.mainTexture = tex.mainTexture;
		tex2.width = tex.width;
		tex2.height = tex.height;
		obj = NGUITools.FindChild(this.gameObject, "blood1_monster1").gameObject;
		myTrans.tag = "MONSTER";
		obj.SetActive(false);
	}
	

	protected void InitEx()
	{
		myTrans.tag = "MONSTER";
		// Elite balls use the shared battle-screen bars and hide their own child bar; other balls
		// use their own child bars.
		if(IsElite())
		{				
			m_hpBar = MyGui.GetSlider("Slider_enemy_battle");
			m_anihpBar = MyGui.GetSlider("slider2_enemy_battle");
			
			GameObject  obj = NGUITools.FindChild(this.gameObject, "blood_monster1").gameObject;
			obj.SetActive(false);
			// For a multi-life boss the foreground takes the current life's colour and the
			// background the next lower life's, so draining the bar reveals the colour of the life
			// to come.
			if (IsBoss() && IsMulitLife())
			{
				UISlider slider1 = MyGui.GetSlider("Slider_enemy_battle");
				slider1.foregroundWidget.color = Singleton<MBCfg>.Instance.GetLifeColor(mLife);
				UISprite sprite = MyGui.GetSprite("bg4_e_battle");
				sprite.color = Singleton<MBCfg>.Instance.GetLifeColor(mLife - 1);
			}
			else
			{
				UISlider slider1 = MyGui.GetSlider("Slider_enemy_battle");
				slider1.foregroundWidget.color = Singleton<MBCfg>.Instance.GetLifeColor(1);
				UISprite sprite = MyGui.GetSprite("bg4_e_battle");
				sprite.color = Singleton<MBCfg>.Instance.GetLifeColor(0);
			}
		}
		else
		{
			Transform hpTrans = NGUITools.FindChild (this.gameObject, "blood_monster1");
			m_hpBar = hpTrans.GetComponent<UISlider>();
			// Inverse parent scale keeps the bar a constant size whatever the ball's scale.
			hpTrans.localScale = new Vector3(1.0f/myTrans.localScale.x, 1.0f/myTrans.localScale.y, 1.0f/myTrans.localScale.z);
			m_hpBar.value = 1.0f;
			
			hpTrans = NGUITools.FindChild (this.gameObject, "blood_monster2");
			m_anihpBar = hpTrans.GetComponent<UISlider>();
			m_anihpBar.value = 1.0f;

			hpTrans = NGUITools.FindChild(this.gameObject, "bg4_blood_monster");
			UISprite spr = hpTrans.GetComponent<UISprite>();
			NGUITools.SetSprite(spr, "battle2", "type"+attrType);
			ShowHpBar(false);
		}
		m_hpBar.value = 1.0f;
		m_anihpBar.value = 1.0f;
	}

	/// <summary>
	/// Spawns the pooled gravity effect as a child, scaled to the field's diameter (radius times
	/// two); its collider is used by CircleCast and is pooled again in OnDestroy.
	/// </summary>
	void BornShield()
	{
		if(m_gravity == null)
		{
			return;
		}
		GameObject effect = Singleton<MBGarbage>.Instance.Spawn("effect", "gravity");
		effect.name = "gravity";
		effect.tag = "OTHER";
		NGUITools.SetChild(this.gameObject, effect);		
		effect.transform.localScale = new Vector3(m_gravity.radius * 2f, m_gravity.radius * 2f, 1f);
		mGravityCollider = effect.collider2D;
	}

	public void ClearAllWeaks()
	{
		ClearWeakBuff();
		if(m_weakObj != null)
		{
			Singleton<MBGarbage>.Instance.Add("weak", m_weakObj.transform.gameObject);
		}
		m_weakObj = null;
	}

	/// <summary>
	/// Only elite balls toggle their weak points; for other balls this does nothing.
	/// </summary>
	public void ShowWeaks(bool bShow)
	{
		if(!IsElite())
		{
			return;
		}
		if(m_weakObj != null)
		{
			m_weakObj.transform.gameObject.SetActive(bShow);
		}
		for(int i = 0; i < m_weakObjs.Count; i++)
		{
			m_weakObjs[i].transform.gameObject.SetActive(bShow);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		ClearAllWeaks();
		if(mGravityCollider != null)
		{
			Singleton<MBGarbage>.Instance.Add("gravity", mGravityCollider.gameObject);
		}
		mGravityCollider = null;
		m_weakObj = null;
	}

	public override void Revive()
	{
		gameObject.SetActive(true);
		GetSkillModule().Show(true);
		ChangeState(PlayState.stand, true);

		// Refills hp and raises FlagCollect when the ball returns.
		hp = maxHp;		//恢复血量
		FlagCollect = true;   //生成标志
	}
	public override void Born()
	{				
		// Shields skip showing skills and never get a gravity field.
		if(IsShield())
		{
			gameObject.SetActive(true);
			StartCoroutine(OnBorn());
		}
		else
		{
			GetSkillModule().Show(true);
			gameObject.SetActive(true);
			BornShield();
			StartCoroutine(OnBorn());
		}
	}

	IEnumerator OnBorn()
	{
		if(IsShield())
		{
			ChangeState(PlayState.born);
			yield return new WaitForSeconds(0.3f);
		}
		else
		{
			// Slot indexes must be chosen before BornWeak below reads them.
			BornIndex();
			if(IsBoss())
			{
				EffectManager.Instance().AddEffectByRecycle("effect", "bosstalk1", myTrans.position, MBMap.EffectRootTrans);
			}
			ChangeState(PlayState.born, true);
			// Waits for the born animation, then either shows the own bar (normal monster) or
			// flies in the shared boss bar and places the weak points.
			yield return new WaitForSeconds(0.5f);
			if(IsNormalMonster())
			{
				ShowHpBar(true);
			}
			else
			{
				PlayHpAniOnBorn();
				BornWeak();               
			}
			EffectManager.Instance().AddEffectByRecycle("dust", myTrans.position);
		}
		// The random 0 to 1 value is passed with the stand state so that balls don't enter it in
		// lockstep.
		ChangeState(PlayState.stand, Random.Range(0f, 1f));
		MBGame.CheckPlayerPos(this);
	}

	Transform SpawnWeakObj()
	{
		GameObject obj = Singleton<MBGarbage>.Instance.Spawn("effect", "weak");
		obj.name = "weak";
		obj.tag = "OTHER";
		NGUITools.SetChild(this.gameObject, obj);
		obj.SetActive(true);
		// Inverse parent scale keeps each marker the same size on balls of any scale.
		obj.transform.localScale = new Vector3(1.0f/myTrans.localScale.x, 1.0f/myTrans.localScale.y, 1.0f/myTrans.localScale.z);

		return obj.transform;
	}

	void ClearWeakBuff()
	{
		if(m_weakObjs.Count <= 0)
		{
			return ;
		}
		for(int i = 0; i < m_weakObjs.Count; i++)
		{
			Singleton<MBGarbage>.Instance.Add("weak", m_weakObjs[i].transform.gameObject);
		}
			
		m_weakObjs.Clear();
	}

	void BornWeakBuff(int index)
	{				
		Transform newTrans = SpawnWeakObj();
		
		WeakInfo info = new WeakInfo();
		info.transform = newTrans;
		// Rotates +x by index*30 degrees; for example index 3 gives 90 degrees, (0,1,0), so
		// cellPos lands on the top of the rim at cellRadius from the centre.
		Vector3 pos = Quaternion.Euler(0, 0, index * 30)*Vector3.right;
		info.cellPos = CellPos + pos * cellRadius;
		info.position = MBMap.CellToWorld(info.cellPos);
		m_weakObjs.Add(info);
	}

	public void SaveWeakInfo(ArrayList indexs)
	{
		m_indexs = indexs;
		// Marks the indexes as ready so the next BornWeak applies them.
		m_bWeakSync = true;		
	}

	void BornWeakIndex(ArrayList array)
	{
		array.Clear();
		// The integer Range excludes its maximum, so rolls are 0 to 10; slot 11 is reached only by
		// stepping past a repeat, for example previous 10 and a roll of 10 gives 11.
		int index = Random.Range(0, WEAK_NUM - 1);
		if(m_nWeakPosIndex == index)
		{ 
			index = (++index) % WEAK_NUM;
		}
		array.Add(index);
		m_nWeakPosIndex = index;
		MBStatus status = GetStatusModule().GetStatus((int)MBStatus.Type.RepulseWeakNum);
		if(status == null || !status.IsValid())
		{
			return ;
		}
		// No extras when Power exceeds 10. Together with the main slot, at most 11 distinct values
		// are then needed, so GetUnquieIndex always finds a free one.
		if(status.Power > 10)
		{
			return ;
		}	

		for(int i = 0; i < status.Power; i++)
		{
			index = GetUnquieIndex(array);
			array.Add(index);
		}
	}

	public void BornWeak()
	{
		// In multiplayer this stays false after ResetSyncFlag until the room's indexes arrive
		// through SaveWeakInfo, so stale slots are never reused.
		if(!m_bWeakSync)
		{
			return;
		}

		ArrayList indexs = m_indexs;
		ClearWeakBuff();
		for(int i = 0; i < indexs.Count; i++)
		{
			if(i == 0)
			{
				// The main weak point object is created lazily and afterwards only repositioned.
				if(m_weakObj == null)
				{
					m_weakObj = new WeakInfo();
					m_weakObj.transform = SpawnWeakObj();
				}
				m_nWeakPosIndex = (int)indexs[i];
				Vector3 pos = Quaternion.Euler(0, 0, m_nWeakPosIndex * 30)*Vector3.right;
				m_weakObj.cellPos = CellPos + pos * cellRadius;
				m_weakObj.position = MBMap.CellToWorld(m_weakObj.cellPos);
			}
			else
			{
				BornWeakBuff((int)indexs[i]);
			}
		}
	}

	int GetUnquieIndex(ArrayList array)
	{
		// Rerolls by recursion until it draws a slot from 0 to 10 that is not already in the list.
		int index = Random.Range(0, WEAK_NUM - 1);
		if(array.Contains(index))
		{
			return GetUnquieIndex(array);
		}
		return index;
	}

	public override bool WillHitWeak(Ballbase player)
	{
		Vector3 dir = player.velocity.normalized;
		Vector3 cellPos = player.CellPos;
		// Sweeps the player's circle 10 units along its direction of motion.
		List<MyRaycastHit2D> list = MBGame.Instance().CircleCastAllEnemyObjs(player, cellPos, player.cellRadius, dir, 10f);
		if(list.Count == 0)
		{
			return false;
		}
		for(int i = 0; i < list.Count; i++)
		{
			MyRaycastHit2D hit = list[i];
			// Weak colliders are cast with this monster's transform, so the hit must carry both
			// the "weak" name and myTrans to count.
			if(hit.collider.name == "weak" && hit.transform == myTrans)
			{
				return true;
			}
		}
		return false;
	}

	public override bool IsHitWeak(Vector3 pos, float radius)
	{
		// Without a main weak point the result is false, even if extras exist.
		if(!IsElite() || m_weakObj == null)
		{
			return false;
		}
		WeakInfo info = m_weakObj;
		if(MBMap.IsInRange(pos, radius, info.cellPos, weakRadius))
		{
			return true;
		}
		for(int i = 0; i < m_weakObjs.Count; i++)
		{
			info = m_weakObjs[i];
			if(MBMap.IsInRange(pos, radius, info.cellPos, weakRadius))
			{
				return true;
			}
		}
		return false;
	}

	public override void ToMyTrun(bool bStart)
	{
		base.ToMyTrun(bStart);
		
		// The trailing bar catches up at the start of each turn, then skills and statuses advance,
		// and finally elite weak points are re-placed from the current indexes.
		PlayHpBarAnimate();
		GetSkillModule().ToMyTrun();

		GetStatusModule().OnRoundEnd();

		if(IsElite())
		{
			BornWeak();
		}
	}

	public override void Fire(float fTime)
	{
		if (!Active || !gameObject.activeSelf)
			return;
		if(IsBoss())
		{
			ChangeState(PlayState.conjure);
			iTween.ShakePosition(MyGui.GetCtrl("window_battle"), new Vector3(0.01f, 0.01f, 0f), 0.5f);
		}
		GetSkillModule().MonsterFire(fTime);
		GameProcedure.PlaySound ("battle_down");
	}

	public override float GetFireTime()
	{
		if(!Active)
		{
			return 0;
		}
		return GetSkillModule().GetMonsterFireTime();
	}

	public override void CoolDown()
	{
		GetSkillModule().MonsterCoolDown();
	}

	public override void PlayHpBarAnimate()
	{
		m_anihpBar.PlayAnimateBg(m_hpBar.value);
	}

	public void PlayHpAniOnBorn()
	{
		MBUIBattle.Instance.UpdateBossAttr();
		GameObject obj = MyGui.GetCtrl("bossbg_battle");
		obj.SetActive(true);
		TweenPosition tween = obj.GetComponentInChildren<TweenPosition>();
		// Maps the monster's world position to the UI camera's local space so the boss bar tween
		// starts at the monster.
		Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(MBMap.WorldToScreen(myTrans.position));
		tween.from = UICamera.currentCamera.transform.InverseTransformPoint(pos);
		NGUITools.PlayGroupTween (MyGui.GetCtrl ("enemyblood_battle"), 0);
	}
	
	public void PlayHpAniOnEscape()
	{
		// Group tweens: 0 is born, 1 is escape or normal death, 2 is boss death.
		NGUITools.PlayGroupTween (MyGui.GetCtrl ("enemyblood_battle"), 1);
	}

	public void PlayHpAniOnDead()
	{
		GameObject obj = MyGui.GetCtrl ("enemyblood_battle");
		NGUITools.PlayGroupTween (obj, IsBoss() ? 2 : 1);
	}

	protected override void SetHpAction()
	{
		if(IsShield())
		{
			// Example: maxHp 10 and hp 5 gives 5 < 6, so shield_2; hp 2 gives shield_3; at 6 or
			// above the texture is unchanged.
			if((float)hp < maxHp * 0.3f)
			{
				mTexture.mainTexture = WWWLoader.Instance().GetResource<Texture>("effect", "shield_3");
			}
			else if((float)hp < maxHp * 0.6f)
			{
				mTexture.mainTexture = WWWLoader.Instance().GetResource<Texture>("effect", "shield_2");
			}
		}
		else
		{
			float rate = (float)hp / (float)maxHp;
			if (m_hpBar)
				m_hpBar.value = (float)hp / (float)maxHp;
			// The trailing bar snaps only when hp is full, for example after Revive; otherwise
			// PlayHpBarAnimate moves it.
			if(rate == 1)
			{
				m_anihpBar.value = rate;
			}
			// A boss below 70% switches to music track 2 once; the current-ID check prevents
			// restarting the track.
			if (IsBoss() && rate < 0.7 && !MBGame.Instance().CanTurnToNextRound() && GameHandler.GetMusicHandler().GetCurrentID() != 2)
			{
				GameHandler.GetMusicHandler().Play (2);
			}
		}
	}

	public override void ShowHpBar(bool bShow)
	{
		// Only the current-hp bar object is toggled; on show, both bars refresh right away.
		m_hpBar.gameObject.SetActive(bShow);
		if(bShow)
		{
			m_hpBar.ForceUpdate();
			m_anihpBar.ForceUpdate();
		}
	}

	public override void ResetSyncFlag()
	{
		if(MBGame.Instance().IsMultiPlayer() && IsElite())
		{
			m_bWeakSync = false;
		}
        GetSkillModule().ResetSyncFlag();
	}

	void BornIndex()
	{
		m_bWeakSync = true;
		if (!IsElite())
			return;
		// In multiplayer the initial main slot is fixed at 0 so every client agrees before synced
		// indexes arrive.
		if(MBGame.Instance().IsMultiPlayer())
		{
			m_indexs.Clear();
			{
				int index = 0;
				m_nWeakPosIndex = index;
				m_indexs.Add(index);
			}
		}
		else
		{
			BornWeakIndex(m_indexs);
		}
	}

	public override void PreBorn()
	{
		PreBornWeak();
		GetSkillModule().PreBorn();
	}

	public void PreBornWeak()
	{
		if(!IsElite())
		{
			return;
		}
		// BornWeakIndex always adds at least one index, so the last-element read below has an
		// entry, for example [3,7] becomes "3,7".
		BornWeakIndex(tempIndexs);
	
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		
		for(int i = 0; i < tempIndexs.Count - 1; i++)
		{
			sb.Append((int)tempIndexs[i]);
			sb.Append(",");
		}
		sb.Append((int)tempIndexs[tempIndexs.Count - 1]);

		if(MBGame.Instance().IsMultiPlayer())
		{
			// Only the room owner broadcasts the slots; the other clients keep their flag unset
			// and wait for the message.
			if (!MBGame.Instance().IsRoomOwner())
			{
				return;
			}
			msg.MsgBattle msg = new msg.MsgBattle();
			msg.CreateSubWeak(0, sb.ToString());
			msg.SendMsg();			
		}
		else
		{
			SaveWeakInfo(tempIndexs);
		}
	}

	public void CircleCast(List<MyRaycastHit2D> list, Vector3 origin, float radius, Vector3 direction, float distance)
	{
		// Adds hits for the body, gravity field, main weak point and extras, each tagged with
		// myTrans so callers can tell which monster was hit.
		MBMap.CircleCast(list, origin, radius, direction, distance, CellPos, cellRadius, colliderBall, myTrans);

		if(mGravityCollider != null)
		{
			MBMap.CircleCast(list, origin, radius, direction, distance, CellPos, m_gravity.radius, mGravityCollider, myTrans);
		}
		if(m_weakObj != null)
		{
			MBMap.CircleCast(list, origin, radius, direction, distance, m_weakObj.cellPos, weakRadius, m_weakObj.collider2D, myTrans);
		}
		for(int i = 0; i < m_weakObjs.Count; i++)
		{
			Collider2D weakCollider = m_weakObjs[i].collider2D;
			MBMap.CircleCast(list, origin, radius, direction, distance, m_weakObjs[i].cellPos, weakRadius, weakCollider, myTrans);
		}
	}

	public bool IsInGravityRange(Vector3 pos, float radius)
	{
		if(m_gravity == null)
		{
			return false;
		}
		return MBMap.IsInRange(CellPos, m_gravity.radius, pos, radius);
	}

	public void GetWeakByRange(ArrayList result, Vector3 pos, float radius)
	{
		// Like IsHitWeak, but it collects every overlapping weak collider instead of stopping at
		// the first.
		if(!IsElite() || m_weakObj == null)
		{
			return;
		}
		WeakInfo info = m_weakObj;
		if(MBMap.IsInRange(pos, radius, info.cellPos, weakRadius))
		{
			result.Add(m_weakObj.collider2D);
		}
		for(int i = 0; i < m_weakObjs.Count; i++)
		{
			info = m_weakObjs[i];
			if(MBMap.IsInRange(pos, radius, info.cellPos, weakRadius))
			{
				result.Add(info.collider2D);
			}
		}
	}

	/// <summary>
	/// Pairs the logical cell position used by hit tests with the pooled marker transform; position
	/// reads and writes the transform's world position.
	/// </summary>
	class WeakInfo
	{
		public Vector3 cellPos;
		public Transform transform;
		
		public WeakInfo()
		{
		}
		
		public Vector3 position
		{
			get{return transform.position;}
			set{transform.position = value;}
		}
		
		public Collider2D collider2D
		{
			get{return transform.collider2D;}
		}
		
	}
}
