/*
 * Runs timed per-ball events, each stored as a Hashtable with a "name" key and frame counts, and
 * checks them against the current frame fFrame. ProcessEvent walks the list backwards so that a
 * finished event can be removed without skipping the next entry. An event stays in the list while
 * its check or handler reports that it is not done yet. Multi-step events such as death and escape
 * work out each step's frame as "start" plus the delays before it, and they fire one-time effects
 * only on that exact frame. When the list becomes empty, the ball's isCoroutineIng flag is
 * cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MB;

namespace MB
{
	class BallEvent
	{
		/// <summary>
		/// True once fFrame has reached start plus last. For example, start 10 and last 5 keep the
		/// event waiting until frame 15.
		/// </summary>
		private static bool TestOK(System.Collections.Hashtable param, float fFrame) 
		{
			int nStart = (int)param["start"];
			int nLast = (int)param["last"];
			if( (nStart + nLast) > fFrame )
				return false;

			return true;
		}


		public static void ProcessEvent(Ballbase obj, List<Hashtable> mListEvent, float fFrame) 
		{
			// An empty list returns at once and leaves isCoroutineIng as it was.
			if (mListEvent.Count == 0)
				return;

			for (int i = mListEvent.Count - 1; i >= 0; --i)
			{	
				Hashtable param = mListEvent[i];
				// Empty tables are skipped and never removed, so they keep the list non-empty.
				if (param.Count == 0)
					continue;

				string strName = param["name"] as string;

				if(strName == "MoveOtherByHit")	// 球-球碰撞产生的推动效果
				{	
					if (!TestOK(param, fFrame))
						continue;

					// Both casts require the ball and the "target" to be PlayerBall instances.
					PlayerBall player = (PlayerBall)obj;
					PlayerBall player1 = (PlayerBall)param["target"];
					Vector2 delayVel = (Vector2)param["speed"];

					MoveOtherByHit(player, player1, delayVel);
				}
				else if(strName == "DeadAction")	// 球挂
				{
					if (!DeadAction(obj, param, fFrame))
						continue;
				}
				else if(strName == "DisableBallInMove")
				{	
					if (!TestOK(param, fFrame))
						continue;

					Vector3 pos = (Vector3)param["pos"];
					Vector2 outVelocity = (Vector2)param["speed"];

					DisableBallInMove(obj, pos, outVelocity);
				}
				else if(strName == "DoBlackHoleAction")
				{	
					if (!TestOK(param, fFrame))
						continue;

					DoBlackHoleAction(obj, (DynamicObjBase)param["dyobj"]);
				}
				else if(strName == "EscapeAction")	// 怪物逃跑
				{	
					if (!EscapeAction(obj, param, fFrame))
						continue;
				}
					
				// Reached by finished events and also by names that match no branch, so unknown
				// events are dropped after one pass.
				mListEvent.RemoveAt(i);
			}

			if (mListEvent.Count == 0)
				obj.isCoroutineIng = false;
		}



		private static void MoveOtherByHit(PlayerBall player, PlayerBall other, Vector2 delayVel)
		{
			player.CalcWakeUpTrigger();

			other.velocity = delayVel;
			other.CalcWakeUpTrigger();	//计算唤醒条件
		}

		private static bool DeadAction(Ballbase obj, Hashtable eventObj, float fFrame)
		{
			int nStart = (int)eventObj["start"];

			// With an "elite" delay, the exact frame start+elite resets TimeFactor to 1 and plays
			// the HP animation. All later steps are then shifted by that delay.
			if( eventObj.ContainsKey("elite") )		// 精英怪保留死亡效果时间
			{
				int nDelay = (int)eventObj["elite"];
				if( (nStart + nDelay) > fFrame )
					return false;
				else if( (nStart + nDelay) == fFrame )
				{
					MBGame.TimeFactor = 1f;

					MonsterBall ms = (MonsterBall)obj;
					ms.PlayHpAniOnDead();

					return false;
				}
				
				nStart += nDelay;
			}

			// Adding the "drop" key means HandlDrop runs only once, even though this method runs
			// again on every frame.
			if(obj.IsMonster() && !eventObj.ContainsKey("drop"))
			{
				eventObj.Add("drop", true);
				obj.HandlDrop();
			}

			// Example without elite: start 100, step1 10 and step2 20 switch the ball to the dead
			// state at frame 110 and play the effect and sound at 130. The event then finishes at
			// 130 unless "monsterdead" delays it further.
			int nDelay1 = (int)eventObj["step1"];
			if( (nStart + nDelay1) > fFrame )
				return false;
			else if( (nStart + nDelay1) == fFrame )
			{
				obj.PlayHurtHud();
				obj.ChangeState(Ballbase.PlayState.dead, true);
				obj.FlagCollect = false;

				System.Collections.ArrayList guards = obj.GetGuards();
				for( int i = 0; i < guards.Count; ++i )
				{
					Ballbase guard = guards[i] as Ballbase;
					
					guard.PlayHurtHud();
					guard.FlagCollect = false;
				}

				if(obj.IsMonster())
				{
					((MonsterBall)obj).ShowWeaks(false);
				}

                obj.GetSkillModule().Show(false);

				return false;
			}

			nStart += nDelay1;
			nDelay1 = (int)eventObj["step2"];
			if( (nStart + nDelay1) > fFrame )
				return false;
			else if( (nStart + nDelay1) == fFrame )
			{
				if(obj.IsNormalMonster())	// 金币怪等无特效播放需求
					EffectManager.Instance().AddCellEffectByRecycle("effect", "dead", obj.CellPos);

                GameProcedure.PlaySound("battle_dead");
			}

			nStart += nDelay1;
			if( eventObj.ContainsKey("monsterdead") )
			{
				 nDelay1 = (int)eventObj["monsterdead"];
				 if( (nStart + nDelay1) > fFrame )
					return false;

				 nStart += nDelay1;
			}

			// Players keep their GameObject and only lose their dynamic HUD; any other ball is
			// deactivated.
			if(obj.IsPlayer())
				((PlayerBall)obj).ClearDynamicHud();
			else
				obj.gameObject.SetActive(false);
            
			return true;
		}

		private static void DisableBallInMove(Ballbase obj, Vector3 pos, Vector2 inVelocity)
		{
			obj.velocity = inVelocity;
			obj.CellPos = pos;
			obj.myTrans.position = MBMap.CellToWorld(pos);

			((PlayerBall)obj).CalcWakeUpTrigger();
		}

		private static void DoBlackHoleAction(Ballbase obj, DynamicObjBase blackHole)
		{
			System.Collections.ArrayList blackHoles = MBGame.Instance().GetBlackHoles();
			int nCurIdx = blackHoles.IndexOf(blackHole);

			// Picks the black hole after the one entered, wrapping around. With three holes,
			// entering index 2 moves the ball to index 0. If blackHole is not in the list, IndexOf
			// returns -1 and index 0 is chosen.
			nCurIdx = ++nCurIdx % blackHoles.Count;
			for( int i = 0; i < blackHoles.Count; ++i )
			{
				DynamicObjBase dy = blackHoles[i] as DynamicObjBase;
				if( i == nCurIdx )
				{
					obj.CellPos = dy.cellPos;
					obj.myTrans.position = dy.myTrans.position;

					// Equivalent to scaling velocity by (1 - blackHoleMinus).
					obj.velocity -= MBCfg.blackHoleMinus * obj.velocity;

					obj.ChangeState(Ballbase.PlayState.release);
					((PlayerBall)obj).CalcWakeUpTrigger();	//计算唤醒条件
					
					break;
				}
			}

            GameProcedure.PlaySound("battle_hole2");
		}

		/// <summary>
		/// At start+last1 it plays the hurt, HP-escape and sound effects. Once start+last1+last2 is
		/// reached, it hides and destroys the monster, clears FlagCollect on its guards and returns
		/// true.
		/// </summary>
		private static bool EscapeAction(Ballbase obj, Hashtable eventObj, float fFrame)
		{
			int nStart = (int)eventObj["start"];
			int nDelay1 = (int)eventObj["last1"];
			if( (nStart + nDelay1) > fFrame )
				return false;
			else if( (nStart + nDelay1) == fFrame )
			{

				obj.PlayHurtHud();
				((MonsterBall)obj).ShowWeaks(false);
                obj.GetSkillModule().Show(false);

                ((MonsterBall)obj).PlayHpAniOnEscape();

				GameProcedure.PlaySound("battle_run");
			}

			nStart += nDelay1;
			nDelay1 = (int)eventObj["last2"];
			if( (nStart + nDelay1) > fFrame )
				return false;

			obj.Show(false);
			obj.OnDestroy();

			System.Collections.ArrayList guards = obj.GetGuards();
			for( int i = 0; i < guards.Count; ++i )
			{
				Ballbase guard = guards[i] as Ballbase;
				
				guard.PlayHurtHud();
				guard.FlagCollect = false;
			}


			return true;
		}
	}
}
