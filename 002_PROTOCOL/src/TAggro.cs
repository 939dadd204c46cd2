/*
 * Tracks the single unit the player is currently focusing attacks on, counts repeated focus taps
 * from 1 up to 5, and shows a grid effect and hit effect that change with that count. Aggro
 * filters the target, lets SelectTarget decide whether to keep the current unit or reset and
 * switch, stamps a time window, then reports the choice to the simulator or server before updating
 * the effects. Remove clears the effect object, the count, the unit and the window together.
 */
using UnityEngine;
using Teldetec.Framework.Stage;

public class TAggro : NrTSingleton<TAggro>
{
	public TBaseObj nowAggroUnit;
	public int aggroCnt=0;

	GameObject	aggro_eff;
	float		lastAggroTime=0;

	private TAggro()
	{
	}

	/// <summary>
	/// Clears any leftover aggro state.
	/// </summary>
	public bool Initialize()
	{
		Remove();
		return true;
	}

	public void Aggro( TBaseObj target, long uid)
	{
		#region 토큰 배틀 관전시에는 어그로 부분 뷰어에서 구현 x
		if (BattleRoomViewer.IsRTS)
			return;
		#endregion

		// Untargetable kinds and units whose body is inactive are ignored without touching the
		// current state.
		if( GameDef.IsNonTargetUnit( target.kind))
			return;
		if( target.body != null)
		{
			if( target.body.activeSelf == false)
				return;
		}

		// A null result leaves nowAggroUnit null and returns before the count changes.
		nowAggroUnit = SelectTarget( target);
		if( nowAggroUnit == null)
			return;

		// After a reset in SelectTarget the count restarts at 1; repeated taps on a kept unit
		// climb 1, 2, 3, 4, 5 and then stay at 5.
		aggroCnt++;
		if( aggroCnt > 5)
			aggroCnt = 5;

		float aggroDeltaTime = 1.0f;

		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			// In the tutorial the window is one million seconds, so a repeat on the same unit is
			// kept for the rest of the session.
			aggroDeltaTime = 1000000.0f;
		}


		// SelectTarget compares this deadline with Time.time to decide whether a repeat tap on the
		// same unit keeps its count.
		lastAggroTime = Time.time + aggroDeltaTime;

		AggroMessageSend( uid);
		ShowAggro();
		ShowAggroEffect();
	}

	void Remove()
	{
		if( aggro_eff != null)
		{
			InstantObjectManager.Remove( "Prefabs/Effects/eff_attack_agro2", aggro_eff);
			aggro_eff = null;
		}

		aggroCnt = 0;
		nowAggroUnit = null;
		lastAggroTime = 0;
	}

	/// <summary>
	/// 파라메터로 넘어온 타겟을 어그로 강제 해제 한다.
	/// </summary>
	/// <param name="target"></param>
	public void Remove( TBaseObj target)
	{
		if( nowAggroUnit != target)
			return;
		Remove();
	}

	/// <summary>
	/// Choosing a new unit calls Remove first, so the old effect is discarded and the count starts
	/// again; keeping a unit leaves both untouched.
	/// </summary>
	TBaseObj SelectTarget( TBaseObj target)
	{
		if( nowAggroUnit == target && lastAggroTime > Time.time)
		{
			return target;
		}
		if( target.unitType == GameDef.eUnitType.BYNARY || target.unitType == GameDef.eUnitType.CARRIER)
		{
			Remove();
			return target;
		}

		if( GameDef.IsSoldier( target.kind) || GameDef.IsGeneral( target.kind))
		{
			if( nowAggroUnit != null)
			{
				if( GameDef.IsSoldier( nowAggroUnit.kind) || GameDef.IsGeneral( nowAggroUnit.kind))
				{
					// A soldier or general tap within 1.5 units of a current soldier or general
					// keeps focus on the current unit and its count.
					if( NkUtil.Distance2DFromVec3( nowAggroUnit.CenterPos, target.CenterPos) < 1.5f)
					{
						return nowAggroUnit;
					}
				}
			}
			Remove();
			return target;
		}
		return null;
	}

	void ShowAggroEffect()
	{
		if( aggroCnt == 0)
			return;

		// The hit effect is placed at the unit's dm_target position each time; the sound is played
		// on the grid effect object.
		GameObject hitEffect = InstantObjectManager.Make( "Prefabs/Effects/eff_attack_hit", nowAggroUnit.dm_target.position, 0.5f);
		if( null != hitEffect)
		{
			hitEffect.SetActive( true);
			Animator anim = hitEffect.GetComponentInChildren<Animator>();
			if(!anim.gameObject.activeInHierarchy)
				return;
			if( Random.Range( 0, 2) == 0)
			{
				anim.Play( "ef_attack_hit01");
				AudioManager.Instance.PlaySFX( aggro_eff, "ETC/ef_attack_ugro01");
			}
			else
			{
				anim.Play( "ef_attack_hit02");
				AudioManager.Instance.PlaySFX( aggro_eff, "ETC/ef_attack_ugro01");
			}
		}
	}
	void ShowAggro()
	{
		if( aggroCnt == 0 || nowAggroUnit == null)
		{
			Remove();
			return;
		}
		// The grid effect is created once per focused unit, parented to the "dm_target" child when
		// found, otherwise to baseGO, otherwise left unparented.
		if( aggro_eff == null)
		{
			string load_name = "Prefabs/Effects/eff_attack_agro2";

			if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
			{
				load_name = "Prefabs/Effects/eff_attack_agro2";
			}				

			GameObject ef_parent = null;
			if( nowAggroUnit.baseGO != null)
			{
				ef_parent = NkUtil.GetChild( nowAggroUnit.baseGO, "dm_target");
				if( ef_parent != null)
					aggro_eff = InstantObjectManager.Make( load_name, nowAggroUnit.dm_target.position, 0, ef_parent);
				else
					aggro_eff = InstantObjectManager.Make( load_name, nowAggroUnit.CenterPos, 0, nowAggroUnit.baseGO);
			}
			else
			{
				aggro_eff = InstantObjectManager.Make( load_name, nowAggroUnit.CenterPos, 0, null);
			}
		}

		Animator anim = aggro_eff.GetComponentInChildren<Animator>();
		if( anim == null)
			return;
		if(!anim.gameObject.activeInHierarchy)
			return;
		if( aggroCnt == 1)
		{
			anim.Play( "eff_grid_attack_agro01");
		}
		else if( aggroCnt == 2)
		{
			anim.Play( "eff_grid_attack_agro02");
		}
		else if( aggroCnt == 3)
		{
			anim.Play( "eff_grid_attack_agro03");
		}
		else if( aggroCnt == 4)
		{
			anim.Play( "eff_grid_attack_agro04");
		}
		else if( aggroCnt == 5)
		{
			// At the maximum count the animation is restarted from normalized time 0 on layer 0,
			// so each further tap replays it.
			anim.Play( "eff_grid_attack_agro05", 0, 0);
		}
	}	

	void AggroMessageSend( long uid)
	{
		if( Scene.CurScene == Scene.Type.BENCHMARK_BATTLE)
			return;

		if (SimBattleStage.battleRoom.IsSoloPlay)
		{
			// Both the local simulator message and the server request target two frames ahead of
			// the current simulation frame so every side applies the aggro on the same frame.
			SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgAggro(SimBattleStage.simulator.curSimFrame + 2, uid, 
				nowAggroUnit.ID, aggroCnt));
		}

		if( Scene.CurScene == Scene.Type.BATTLE)
		{
			PROTOCOL.GAME.GS_ATTACK_TARGET_SELECT_REQ aggroReq = new PROTOCOL.GAME.GS_ATTACK_TARGET_SELECT_REQ();
			aggroReq.i64UID = NrTSingleton<CUser>.Instance.UID;
			aggroReq.i16BuildID = nowAggroUnit.ID;
			aggroReq.i32AggroCnt = aggroCnt;
			aggroReq.i32FrameSync = SimBattleStage.simulator.curSimFrame + 2; // 프레임 sync.
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ATTACK_TARGET_SELECT_REQ, aggroReq);
		}
	}
}
