/*
 * Client-side view of one battle unit. It builds the unit's components, moves and animates it each
 * frame, shows its effects and UI, and turns touch input into battle commands. OnCreate reads the
 * unit's table data, adds a NavGridAgent (not in every scene), colliders and effects, and binds a
 * UnitController whose input callbacks lead back into ClickUnit, DragUnit, PressUnit,
 * PressSubButton and PressCancelUnit. In the STAGE_LAB scene those handlers only raise the public
 * event fields; in the ATTACK scene they select units, aim kind 1018, and on release send a
 * targeting or angle request. In solo play the same command is also queued into the local
 * simulator two frames ahead. MoveTo raises isMoveStart, OnUpdate turns it into isMove once the
 * agent has a path and calls Stop once the path is gone; Die and RemoveUnit clear selection, UI
 * and effects, mark the object Dead and destroy baseGO.
 */
using UnityEngine;
using System.Collections;
using BaseTable;
using System;
using Simulator;
using System.Collections.Generic;
using ValtaNix;

public class TUnitObj : TBaseObj
{
	//===============================================================================
	//_LIFECYCLE_
	//===============================================================================	
	public TUnitObj()
	{
	}

	/// <summary>
	/// Added to baseGO by OnCreate, which points its click, drag, press, press-cancel and
	/// sub-button callbacks at this object's handlers; OnRemove detaches it again by clearing its
	/// obj.
	/// </summary>
	public UnitController unitController;
	/// <summary>
	/// Stays null for kinds below 1000, when unitInfo is missing, and in the ATTACK and GUILD_RAID
	/// scenes, where MakeNavAgent is never called. IsMoving, ForceMove, Warp, SetAutoDetour,
	/// SetRadius, CallBackJumped and MoveTo use it directly, so they need a unit that has one.
	/// </summary>
	private NavGridAgent agent;
	private GameObject moveEffect;
	private GameObject eff_betrapped;
	private GameObject eff_deceived;
	/// <summary>
	/// ClickEvent, PressEvent, PressCancelEvent, DragEvent and PressSubEvent are raised only in the
	/// STAGE_LAB scene, and only when a handler is attached.
	/// </summary>
	public System.Action ClickEvent;
	public System.Action<bool> PressEvent;
	public System.Action PressCancelEvent;
	public System.Action<Vector2> DragEvent;
	public System.Action<string> PressSubEvent;
	/// <summary>
	/// Deadline in Time.realtimeSinceStartup seconds, set by ShowBeTrapped; IsTrapped reports true
	/// until the clock passes it.
	/// </summary>
	private float time_trap;
	/// <summary>
	/// Deadline in Time.time for the general's speech line; CheckTimeValue clears the label once it
	/// passes, and 0 means no line is pending.
	/// </summary>
	public float time_unitText;
	private GameObject buildup;
	/// <summary>
	/// isMoveStart is raised by MoveTo; OnUpdate turns it into isMove on the first frame the agent
	/// reports a path, so a path that is still being computed does not trigger Stop.
	/// </summary>
	private bool isMoveStart;
	private bool isMove;
	public bool is3DChar;
	public float doghouse_PosX;
	public float doghouse_PosY;
	/// <summary>
	/// Earliest Time.time at which the next running sound for kinds 1020, 1017 and 1052 may play;
	/// each sound pushes it 0.5 s ahead.
	/// </summary>
	private float nextmovesound;
	/// <summary>
	/// The agent radius as MakeNavAgent left it, kept so the value can still be read after
	/// SetRadius has changed the live radius.
	/// </summary>
	public float origin_agent_radius;
	public bool isTowerUnit;
	/// <summary>
	/// Time.time at creation; LookTo ignores every request for the first 0.5 s after this.
	/// </summary>
	private float bornTime;
	private GameObject exclamationEffect;
	/// <summary>
	/// Time.time after which CheckTimeValue hides the exclamation effect; ShowExclamationEffect
	/// sets it.
	/// </summary>
	private float exclamationTime;
	public GameObject selectObject;
	private UnitControlTrailer unitControlTrailer;
	/// <summary>
	/// Drag target in world space; Vector3.zero means no target, both when nothing was dragged and
	/// when the drag ended within 0.5 of the unit.
	/// </summary>
	private Vector3 unitDragPosition;
	private GameObject movestandby;
	/// <summary>
	/// When set, the next release in UnitControl sends selection ID -1 instead of -10000 and clears
	/// the flag again.
	/// </summary>
	public bool unitMoveClick;
	/// <summary>
	/// Time.time before which UnitControl ignores a release; every accepted release pushes it 0.3 s
	/// ahead.
	/// </summary>
	private float lastGeneralControlTime;
	private GameObject panelRotate;
	/// <summary>
	/// Three rice child objects, found lazily by SetWorkerRice; element 0 holds "worker_rice_03"
	/// and element 2 holds "worker_rice_01".
	/// </summary>
	private GameObject[] workerRice = new GameObject[3];

	public NavGridAgent Agent
	{
		get { return agent; }
	}

	/// <summary>
	/// Reading gives false when there is no agent, and setting is silently dropped in that case.
	/// </summary>
	public bool Jumpable
	{
		get
		{
			if(agent != null)
				return agent.jumpAble;
			return false;
		}
		set
		{
			if(agent != null)
				agent.jumpAble = value;
		}
	}
	//===============================================================================
	// implement TBaseObj
	//===============================================================================		
	private string moveStandbyEffectName = string.Empty;
	

	/// <summary>
	/// Order matters here: unitInfo and aniInfo must be loaded before canControl, attackAniTime and
	/// MakeNavAgent read them, and is3DChar must be known before the AnimationController is chosen
	/// and before MakeNavAgent sets updateRotation from it.
	/// </summary>
	public override void OnCreate ()
	{
		// Without a battle room the info type stays at its default, so the table lookup uses the
		// default variant of the unit.
		NrUnitInfoType t = default(NrUnitInfoType);
		if(SimBattleStage.battleRoom != null)
			t = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind,t);

		// get animation
		aniInfo = NrTSingleton<TableCharAniInfo>.Instance.Get(kind);

		//			tutorial용.
		canControl = unitInfo.canControl;

		// Length of the "Attack" clip, or 0 without animation info; Attack divides it by the
		// simulator's attack speed to scale playback.
		attackAniTime = 0.0f;
		if(aniInfo != null )
		{
			attackAniTime = aniInfo.AniTime("Attack");
		}

		// A unit whose prefab has no tk2d sprite animator is treated as 3D; 2D units get an
		// AnimationController, 3D units are animated through PlayAnimation and the body Animator.
		tk2dSpriteAnimator animator = baseGO.GetComponentInChildren<tk2dSpriteAnimator>();
		if (animator == null)
			is3DChar = true;

		// base_scale starts at 1, so the 2D multiply below leaves the scale unchanged; only the
		// RTS branch further down actually shrinks the unit.
		base_scale = 1;

		// animation controller
		if (!is3DChar)
		{
			aniControl = baseGO.AddComponent<AnimationController>();
			baseGO.transform.localScale *= base_scale;
		}

		Transform buildup_tf = NkUtil.GetChild(baseGO.transform, "BuildUp");
		if(buildup_tf != null)
		{
			buildup = buildup_tf.gameObject;
		}

		// Any Unity NavMeshAgent on the prefab is removed; movement in this class goes through the
		// NavGridAgent that MakeNavAgent adds.
		NavMeshAgent nav = baseGO.GetComponent<NavMeshAgent>();
		if (nav != null)
		{
			UnityEngine.Object.Destroy(nav);
		}

		// In ATTACK and GUILD_RAID scenes no agent is made, so OnUpdate returns before its
		// movement logic and the agent-based getters return defaults.
		if(Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.ATTACK
			&& Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.GUILD_RAID)
		{
			MakeNavAgent();
		}
		MakeExclamationEffect();
		MakeMoveEffect();
		MakeCollider();

		SpecialUnitCreateSetting();

		// Range visuals are built only for these kinds; ShowMinRange, ShowMaxRange and
		// ShowDropLimitRange return early for a unit that has none.
		if(kind == 1020
			|| kind == 1017
			|| kind == 1018
			|| kind == 19
			|| kind == 1052)
			MakeRange();

		// Only controllable units get a trailer; UnitTargeting and the release branch of
		// UnitControl do nothing visible for others.
		if(this.canControl > 0)
		{
			this.unitControlTrailer = new UnitControlTrailer(this.baseGO.transform);
			this.unitControlTrailer.reset_target();
		}

		unitController = NkUtil.GuarranteeComponent<UnitController>(baseGO);
		unitController.Set(this);
		unitController.ClickEvent = new System.Action(ClickUnit);
		unitController.DragEvent = new System.Action<Vector3>(DragUnit);
		unitController.PressEvent = new System.Action<bool>(PressUnit);
		unitController.PressCancelEvent = new System.Action(PressCancelUnit);
		unitController.PressSubEvent = new System.Action<string>(PressSubButton);

		CreateEffect();

		time_trap = 0;
		// Stored so LookTo can ignore requests during the first 0.5 s of the unit's life.
		bornTime = Time.time;

		// PVP 유닛 사이즈 조정.
		if(BattleRoomViewer.BattleType == SimBattleRoom.eBattleType.RTS)
		{ 
			base_scale *= (0.85f); 
			baseGO.transform.localScale *= base_scale;
		} 


		// Set last, so createFinish only becomes true once every component and effect above is in
		// place.
		createFinish = true;
	}

	/// <summary>
	/// Workers start with every rice object hidden, and units of kinds 1010 and 1007 with a general
	/// skill get their casting effect.
	/// </summary>
	private void SpecialUnitCreateSetting()
	{
		// worker
		if(GameDef.IsWorker(this.kind))
			this.SetWorkerRice(0);

		this.InitSoldierCastEffect();
	}	

	/// <summary>
	/// Kind 1016 grows from 0.4 of its size to its full size over 0.3 s with an ease-out, while a
	/// drop effect lasting 5 s and an uncloaking sound play.
	/// </summary>
	private void CreateEffect()
	{
		// 포 데바스의 등장 이펙트
		if(kind == 1016)
		{
			Hashtable table0 = new Hashtable();
			table0.Add("time", 0.3f );
			table0.Add("scale", new Vector3(0.4f, 0.4f, 0.4f));
			table0.Add("easetype", iTween.EaseType.easeOutQuad );
			iTween.ScaleFrom(body, table0 );
			InstantObjectManager.Make("prefabs/effects/eff_cast_fourdevasdrop", CenterPos, 5 );
			AudioManager.Instance.PlaySFX(baseGO, "char/sfx_cast_unclocking", true, AudioManager.ePlayType.OVERLAP);
		}
	}
	//　implement IClickable
	public override void ClickUnit()
	{
		if(objectState == eObjState.Dead)
			return;

		if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.STAGE_LAB)
		{
			if(ClickEvent != null)
				ClickEvent();
		}
		else if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ATTACK)
		{
			ShowRotateUI(true);

			SoldierAggro();
		}
	}

	/// <summary>
	/// In the ATTACK scene a drag feeds both catapult aiming, which acts only for kind 1018, and
	/// the movement trailer, which acts only for client objects.
	/// </summary>
	public override void DragUnit(Vector3 position)
	{
		if(objectState == eObjState.Dead)
			return;

		if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.STAGE_LAB)
		{
			if(DragEvent != null)
				DragEvent(position);
		}
		else if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ATTACK)
		{
			CatapultTargeting(position);
			UnitTargeting(position);
		}
	}

	/// <summary>
	/// On press the unit is selected before the general buttons are enabled. On release
	/// CatapultControl sends the aim angle and UnitControl issues the move or attack order.
	/// </summary>
	public override void PressUnit(bool isPressed)
	{
		if(objectState == eObjState.Dead)
			return;

		if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.STAGE_LAB)
		{
			if(PressEvent != null)
				PressEvent(isPressed);
		}
		else if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ATTACK)
		{
			if(isPressed)
				this.UnitSelect(true);

			CatapultControl(isPressed);
			
			GeneralButtonActive(true);
			
			UnitControl(isPressed);
		}
	}
	/// <summary>
	/// The name must match exactly; "btn_general_skill" only closes the general buttons, while
	/// "btn_general_call" issues the call first and then closes them.
	/// </summary>
	public override void PressSubButton(string name)
	{
		if (objectState == eObjState.Dead) return;

		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.STAGE_LAB)
		{
			if (PressSubEvent != null)
				PressSubEvent(name);
		}
		else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ATTACK)
		{
			if (string.Compare(name, "btn_general_skill") == 0)
			{
				GeneralButtonActive(false);
			}
			else if (string.Compare(name, "btn_general_call") == 0)
			{
				GeneralUseCall();
				GeneralButtonActive(false);
			}
		}
	}

	/// <summary>
	/// A cancelled press closes the general buttons and drops the selection without sending any
	/// order.
	/// </summary>
	public override void PressCancelUnit()
	{
		if(objectState == eObjState.Dead)
			return;

		if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.STAGE_LAB)
		{
			if(PressCancelEvent != null)
				PressCancelEvent();
		}
		else if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ATTACK)
		{
			GeneralButtonActive(false);
			this.UnitSelect(false);
		}
	}

	/// <summary>
	/// Relies on the agent, so the unit must have one.
	/// </summary>
	public override bool IsMoving ()
	{
		return agent.hasPath;
	}

	/// <summary>
	/// The base update, timers, a pending catapult send, the death fade and the trailer run every
	/// frame, even for units without an agent; the movement part below needs both baseGO and the
	/// agent.
	/// </summary>
	public override void OnUpdate()
	{
		base.OnUpdate();

		this.CheckTimeValue();

		// Sends a catapult release that arrived too soon: with a send at t=10.0 and a release at
		// t=10.2 the release is held, and the first update at t=10.5 or later sends it.
		if(catapultControlPending && lastCatapultControlTime + 0.5f <= Time.time)
			CatapultControl(false);

		this.UnitDieVisible();

		if(this.unitControlTrailer != null) {
			this.unitControlTrailer.update();
		}

		if(baseGO == null || agent == null)
			return;

		// The flag handover waits for hasPath, so the frame right after MoveTo, before a path
		// exists, is not mistaken for arrival.
		if(isMoveStart && agent.hasPath)
		{
			isMove = true;
			isMoveStart = false;
		}

		if ( isMove )
		{
			// Kind 6010 only turns its body toward the agent's face direction and is never stopped
			// from here.
			if (kind == 6010)
			{
				if( body != null )
				{
					body.transform.LookAt( baseGO.transform.position + agent.faceDirection );
				}
			}
			else if(agent.enabled && !agent.hasPath)
			{
				Stop();
			}
			else
			{
				this.LookAt(agent.steeringTarget, false);

				// 성곽 경사면 올라가기
				this.ClimbCastleStair();

				//------------------------------------------------------------
				// 1020 : gatedestroyer
				//------------------------------------------------------------
				if (kind == 1020 && Time.time >= nextmovesound)
				{
					// Random.Range with int bounds excludes the upper bound, so the clip suffix is
					// "01" or "02", played at most once every 0.5 s.
					AudioManager.Instance.PlaySFX(body, string.Format("Char/gatedestroyer_run_0{0}", UnityEngine.Random.Range(1, 3)), true, AudioManager.ePlayType.OVERLAP);
					nextmovesound = Time.time + 0.5f;
				}

				//------------------------------------------------------------
				// 1017, 1052 : ladder
				//------------------------------------------------------------
				if (kind == 1017 || kind == 1052)
				{
					if(Time.time >= nextmovesound)
					{
						AudioManager.Instance.PlaySFX(body, string.Format("Char/ladder_run_0{0}", UnityEngine.Random.Range(1, 3)), true, AudioManager.ePlayType.OVERLAP);
						nextmovesound = Time.time + 0.5f;
					}
				}
			}
		}
	}

	/// <summary>
	/// A removed unit lets go of its controller, whose Update runs no more on it.
	/// </summary>
	public override void OnRemove()
	{
		unitController.obj = null;
		base.OnRemove();
	}


	/// <summary>
	/// The soldier cast effect follows visibility. A hidden worker has every rice object turned
	/// off, and a shown one gets the count stored in lastWorkerGather.
	/// </summary>
	public override void  CheckShow (bool show)
	{
		if(this.soldierCastEff != null)
		{
			this.soldierCastEff.SetActive(show);
		}

		if(GameDef.IsWorker(this.kind))
		{
			if(show)
				this.SetWorkerRice(this.lastWorkerGather);
			else
				this.SetWorkerRice(0);
		}
	}
	



	/// <summary>
	/// The time_unitText &gt; 0 check keeps the label from being cleared again on every frame once
	/// a deadline has been handled.
	/// </summary>
	public void CheckTimeValue()
	{
		if(time_unitText < Time.time && time_unitText > 0)
		{
			this.GeneralText(string.Empty, 3.0f);
			time_unitText = 0;
		}

		// Called each frame from OnUpdate; it only deactivates and never destroys, so
		// ShowExclamationEffect can reuse the same object.
		if(this.exclamationEffect != null && this.exclamationTime < Time.time)
		{
			if (this.exclamationEffect.activeSelf == true)
				this.exclamationEffect.SetActive(false);
		}
	}


	/// <summary>
	/// These callbacks are registered on the agent in MakeNavAgent and do nothing here.
	/// </summary>
	void CallBackStick ( NavGridAgent agent  )
	{
	}
	void CallDetourStart( NavGridAgent agent )
	{
	}

	void CallDetourEnd( NavGridAgent agent )
	{
	}

	void CallBackCompletePath( NavGridAgent agent )
	{
	}

	/// <summary>
	/// After a jump the agent resumes only if it still has a path.
	/// </summary>
	public void CallBackJumped()
	{
		if ( agent.hasPath )
		{
			agent.Resume();
		}
	}

	void CallBackFail( NavGridAgent agent, NavGridObstacle obstacle )
	{
	}
	//===============================================================================
	// member function
	//===============================================================================		
	//-------------------------------------------------------------------------------
	/// @brief
	///		충돌체를 만든다.
	/// @param
	///		없다.
	/// @return
	///		없다.
	//------------------------------------------------------------------------------- 	
	private void MakeCollider()
	{
		if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.STAGE_LAB
			|| Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ATTACK
			|| NrTSingleton<CUser>.Instance.ReplayMode == CUser.eReplayMode.RM_RTS)
		{
			if(kind == 1018)
			{
				col = baseGO.GetComponent<BoxCollider>();
				if(col == null)
					col = baseGO.AddComponent<BoxCollider>();
				col.center = new Vector3(0, 1.5f, 0);
				col.size = new Vector3(2.5f, 3, 2.5f);
				this.MakeRigidbody();
			}
			else if(GameDef.IsWorker(kind) || kind == 1027)
			{
				col = baseGO.GetComponent<BoxCollider>();
				if(col == null)
					col = baseGO.AddComponent<BoxCollider>();
				col.center = new Vector3(0, 0.5f, 0);
				col.size = new Vector3(2.5f, 2.5f, 2.5f);
				this.MakeRigidbody();
			}
			else if(kind == 1028 || kind == 1051 || kind == 1050)
			{
				col = baseGO.GetComponent<BoxCollider>();
				if(col == null)
					col = baseGO.AddComponent<BoxCollider>();
				col.center = new Vector3(0, 7, 0);
				col.size = new Vector3(2.5f, 5, 2.5f);
				this.MakeRigidbody();
			}
			else if(this.unitType == GameDef.eUnitType.Attacker)
			{
				// Kinds that GameDef treats as non-hit get no collider at all.
				if(GameDef.IsNonHitUnit(kind))
				{
		
				}
				else if(!this.clientObj || unitInfo.canControl > 0)
				{
					col = baseGO.GetComponent<BoxCollider>();
					if(col == null )
						col = baseGO.AddComponent<BoxCollider>();
					col.center = new Vector3(0, 0.5f, 0);
					col.size = new Vector3(1.0f, 2f, 1.0f);
					
					this.MakeRigidbody();
				}
			}
			else if(this.unitType == GameDef.eUnitType.Defender)
			{
				if(!this.clientObj)
				{
					col = baseGO.GetComponent<BoxCollider>();
					if(col == null)
						col = baseGO.AddComponent<BoxCollider>();
					col.center = new Vector3(0, 1.0f, 0);
					col.size = new Vector3(1.5f, 2f, 1.5f);
					
					this.MakeRigidbody();
				}
			}
			else if(this.unitType == GameDef.eUnitType.General)
			{
				col = baseGO.GetComponent<BoxCollider>();
				if(col == null)
					col = baseGO.AddComponent<BoxCollider>();
				col.center = new Vector3(0, 1.0f, 0);
				col.size = new Vector3(2.5f, 3, 2.5f);
				this.MakeRigidbody();
			}
			
			GameDef.eBattleType battleType = this.GetBattleType();
			// Runs after the type branches, so in FRONTLINE and SKIRMISH battles kind 1016 ends
			// with this taller box even if a branch above already sized it.
			if(battleType == GameDef.eBattleType.FRONTLINE || battleType == GameDef.eBattleType.SKIRMISH) 
			{
				if(kind == 1016)
				{
					col = baseGO.GetComponent<BoxCollider>();
					if(col == null )
						col = baseGO.AddComponent<BoxCollider>();
					col.center = new Vector3(0, 2.0f, 0);
					col.size = new Vector3(2.5f, 4f, 2.5f);
					this.MakeRigidbody();
				}
			}
		}
		
		// The AnimationController collider is added only for 2D units of kind 6000 and above.
		if(null == aniControl)
			return;

		if (kind < 6000)
			return;
		
		aniControl.MakeCollider();

	}
	//-------------------------------------------------------------------------------
	/// @brief
	///		rigidbody를 만든다.
	/// @param
	///		없다.
	/// @return
	///		없다.
	//------------------------------------------------------------------------------- 	
	private void MakeRigidbody()
	{
		if(rigidbody == null)
		{
			rigidbody = baseGO.AddComponent<Rigidbody>();
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
			rigidbody.angularDrag = 0.0f;
		}
	}
	//-------------------------------------------------------------------------------
	/// @brief
	///		move용 agent를 만든다.
	/// @param
	///		없다.
	/// @return
	///		없다.
	//------------------------------------------------------------------------------- 	
	private void MakeNavAgent()
	{
		if(kind < 1000)
			return;


		if ( unitInfo == null )
		{
			NDebug.Log( "MakeNavMeshAgent info == null = " + kind );
			return;
		}

		agent = baseGO.AddComponent<NavGridAgent>();

		if (kind == 6010)
			agent.State_BirdFlyMove();
		else
			agent.State_Move();

		// A* search and detour on blocking are set before the callbacks, and the grid service is
		// set last.
		agent.algorithm = NavMeshPlus.Plugin.AgentSearchAlgorithm.AStar;
		agent.useAvoidancePriority = false;

		agent.searchDepth = 0;
		
		agent.blockedSqrtVelocity = 0.975f;
		agent.checkBlockingTime = 3.0f;
		agent.autoDetour = true;
		
		agent.callbackInterruptedness = CallBackStick;
		agent.callbackDetourStart = CallDetourStart;
		agent.callbackDetourEnd = CallDetourEnd;
		agent.callbackPathComplete = CallBackCompletePath;
		agent.callbackFail = CallBackFail;
		
		agent.blockCondition = NavMeshPlus.Plugin.BlockCondition.Both;
		agent.chkeckFowardDist = 2.75f;
		agent.navService = NavMeshPlus.Plugin.NavGridMain.GetService();
		
		if(agent == null)
			return;

		// Only the STAGE_LAB, STAGE_PVP and RTS scenes give the agent a real radius and
		// medium-quality avoidance; every other scene uses the near-zero radius below and no
		// avoidance.
		bool considerObstacles = false;
		if( Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.STAGE_LAB
			|| Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.STAGE_PVP
			|| Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.RTS)
			considerObstacles = true;
		
		if(considerObstacles)
		{
			agent.radius = 0.2f;
			agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			
			// Within those scenes kind 1018 gets radius 2.0 and kinds 1017, 1020 and 1052 radius
			// 1.0, in place of the default 0.2.
			if(kind == 1018)
				agent.radius = 2.0f;
			
			if(kind == 1017)
				agent.radius = 1.0f;
			
			if(kind == 1020)
				agent.radius = 1.0f;

			if(kind == 1052)
				agent.radius = 1.0f;
		}
		else
		{
			agent.radius = 0.00001f;
			agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		}
		
		agent.acceleration = 100.0f;
		agent.speed = unitInfo.MoveSpeed;
		// The agent turns the unit only for 3D characters; 2D units face through their
		// AnimationController instead.
		agent.updateRotation = this.is3DChar; // 애니메이션 method와 충돌이 발생한다. 스크립트 레벨에서 써야함.
		agent.updatePosition = true;

		agent.autoBreaking = true;

		// With a stopping distance of 0 the agent keeps its path until it reaches the exact target
		// point, which is when OnUpdate calls Stop.
		agent.stoppingDistance = 0;
		agent.angularSpeed = 360.0f;		
		
		origin_agent_radius = agent.radius;
	}	
	//-------------------------------------------------------------------------------
	/// @brief
	///		이동하기 전에 생기는 이펙트
	/// @param
	///		없다.
	/// @return
	///		없다.
	//------------------------------------------------------------------------------- 	
	public void MakeExclamationEffect()
	{
		float exclamationOffset = 0.0f;
		exclamationEffect = InstantObjectManager.Make("prefabs/Effects/eff_ui_exclamation", CenterPos, exclamationOffset, baseGO);
		if ( exclamationEffect == null )
			return;
		exclamationEffect.SetActive( false );
	}
	/// <summary>
	/// The deadline is set even if no effect exists. With time 2 at t=5 the effect hides on the
	/// first update after t=7, and calling again extends the deadline.
	/// </summary>
	public void ShowExclamationEffect(float time)
	{
		if(this.exclamationEffect != null)
		{
			if(this.exclamationEffect.activeSelf == false)
				this.exclamationEffect.SetActive(true);
		}
		
		this.exclamationTime = Time.time + time;
	}


	//-------------------------------------------------------------------------------
	/// @brief
	///		움직일 때 나오는 먼지 이펙트
	/// @param
	///		없다.
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public void MakeMoveEffect()
	{
		if(body == null)
			return;

		Transform walkEffect = NkUtil.GetChild(body.transform, "walkeffect");
		if(walkEffect == null)
			return;

		moveEffect = walkEffect.gameObject;
	}

	public void ShowMoveEffect(bool bshow)
	{
		if(moveEffect == null)
			return;

		moveEffect.SetActive(bshow);
	}

	/// <summary>
	/// Clears the agent's path and shows idle by one of three routes: PlayAnimation for table-3D
	/// units, the AnimationController for 2D units, or the body Animator for other 3D bodies.
	/// </summary>
	public override void Stop()
	{
		if(agent != null)
		{
			agent.Stop();
			agent.ResetPath();
		}

		ShowMoveEffect(false);

		if(unitInfo.Is3D > 0)
		{
			PlayAnimation(GameDef.eAni.Idle, true);
		}
		else if(!is3DChar)
		{
			aniControl.SetState(AnimationController.eState.Idle);
		}
		else if(body != null)
		{
			// Kinds 1017 and 1052 keep their current Animator state when stopped.
			if(kind != 1017 && kind != 1052)
			{
				Animator bodyAnimator = body.GetComponent<Animator>();
				if(bodyAnimator != null)
				{
					// Playing on an inactive Animator is skipped, so the method returns here right
					// after clearing the movement flags.
					if(!bodyAnimator.gameObject.activeInHierarchy)
					{
						isMove = false;
						isMoveStart = false;
						return;
					}

					bodyAnimator.speed = 1.0f;
					bodyAnimator.Play("Idle", 0);
				}
			}
		}

		// The movement flags are cleared last, and the early return for an inactive Animator above
		// clears them too.
		isMove = false;
		isMoveStart = false;
	}

	/// <summary>
	/// Turns toward the target's centre, or the unit's own centre when the target is null, before
	/// the base class handles the attack itself.
	/// </summary>
	public override void Attack(TBaseObj obj, bool playAttackSound)
	{
		ShowMoveEffect(false);

		Vector3 targetPos = CenterPos;
		if(obj != null)
			targetPos = obj.CenterPos;

		if(!is3DChar && aniControl != null)
		{
			aniControl.LookAt(targetPos, kind);
			aniControl.SetState(AnimationController.eState.Attack);
			aniControl.ForceStart();
		}
		else if(body != null)
		{
			// Playback speed is the clip length divided by the simulator's attack interval: a 1.0
			// s clip with AttackSpeed 0.5 plays at speed 2. Any missing or zero value leaves speed
			// 1.
			Simulator.BattleUnit bu = SimBattleStage.battleRoom.GetUnit(ID);
			if(unitInfo.Is3D > 0)
			{
				float speed = 1.0f;
				if(bu != null && bu.AttackSpeed > 0 && attackAniTime > 0)
					speed = attackAniTime / bu.AttackSpeed;

				PlayAnimation(GameDef.eAni.Attack, true, speed);
				LookTo(targetPos, 0.2f);
			}
			else
			{
				// These kinds turn smoothly over 1 s; the others snap to the target at once.
				if(kind == 1018 || kind == 1001 || kind == 1000 || kind == 1020 || kind == 997)
					iTween.LookTo(body, targetPos, 1.0f);
				else
					body.transform.LookAt(targetPos);

				float speed = 1.0f;
				if(bu != null && bu.AttackSpeed > 0 && attackAniTime > 0)
					speed = attackAniTime / bu.AttackSpeed;

				PlayAnimation(GameDef.eAni.Attack, true, speed);
			}
		}

		base.Attack(obj, playAttackSound);
	}

	/// <summary>
	/// Uses the AnimationController, so only 2D units can call it. Type 2 units pick a talk clip
	/// from 1 to 4; other types pick from 1 to 7 and only when the target has a GameObject.
	/// </summary>
	public void Heal(TBaseObj obj)
	{
		Stop();

		if(obj != null)
			aniControl.LookAt(obj.CenterPos, kind);

		aniControl.SetState(AnimationController.eState.Attack);
		aniControl.ForceStart();

		if(this.unitInfo.Type == 2)
		{
			if(obj != null)
				InstantObjectManager.Make("Prefabs/Effects/eff_hit_heal", obj.baseGO.transform.position, 2.0f, obj.baseGO);
			int r = UnityEngine.Random.Range(1, 5);
			AudioManager.Instance.PlaySFXInterval(baseGO, string.Format("CHAR/{0}_attack_talk_0{1}", this.code, r), true, AudioManager.ePlayType.OVERLAP);
		}
		else if(obj != null && obj.baseGO != null)
		{
			InstantObjectManager.Make("Prefabs/Effects/eff_hit_heal", obj.baseGO.transform.position, 2.0f, obj.baseGO);
			int r = UnityEngine.Random.Range(1, 8);
			AudioManager.Instance.PlaySFXInterval(baseGO, string.Format("CHAR/{0}_attack_talk_0{1}", this.code, r), true, AudioManager.ePlayType.OVERLAP);
		}
	}

	/// <summary>
	/// Uses the AnimationController like Heal, so only 2D units can call it; it stops the unit,
	/// faces the target and plays a talk clip from 1 to 7.
	/// </summary>
	public void Deceive(TBaseObj obj)
	{
		Stop();

		if(obj != null)
			aniControl.LookAt(obj.CenterPos, kind);

		int r = UnityEngine.Random.Range(1, 8);
		AudioManager.Instance.PlaySFXInterval(baseGO, string.Format("CHAR/{0}_attack_talk_0{1}", this.code, r), true, AudioManager.ePlayType.OVERLAP);
	}

	private bool _bedeceived = false;
	public bool bedeceived { get { return _bedeceived; } }
	/// <summary>
	/// The flag always follows show. Showing makes at most one daze effect and none for type 2
	/// units; hiding removes the effect through its InstantObject and clears the reference so it
	/// can be made again.
	/// </summary>
	public void BeDeceived(bool show)
	{
		_bedeceived = show;

		if (show)
		{
			if (null != this.eff_deceived)
				return;

			if(this.unitInfo.Type == 2)
				return;

			string path = "Prefabs/Effects/eff_debuff_headup_daze";
			this.eff_deceived = InstantObjectManager.Make(path, dm_headup.position, 0, dm_headup.gameObject);
		}
		else
		{
			if (null != this.eff_deceived)
			{
				InstantObject io = this.eff_deceived.GetComponent<InstantObject>();
				if (io != null)
				{
					io.Remove();
				}
				this.eff_deceived = null;
			}
		}
	}

	
	/// <summary>
	/// Type 2 units pick a talk clip from 1 to 4 and others from 1 to 7; the stun effect sits on
	/// the head-up point and lasts 2 s.
	/// </summary>
	public void Stun(UnityEngine.Vector3 targetPos)
	{
		if(this.unitInfo.Type == 2)
		{
			int r = UnityEngine.Random.Range(1, 5);
			AudioManager.Instance.PlaySFXInterval(baseGO, string.Format("CHAR/{0}_attack_talk_0{1}", this.code, r), true, AudioManager.ePlayType.OVERLAP);
		}
		else
		{
			int r = UnityEngine.Random.Range(1, 8);
			AudioManager.Instance.PlaySFXInterval(baseGO, string.Format("CHAR/{0}_attack_talk_0{1}", this.code, r), true, AudioManager.ePlayType.OVERLAP);
		}

		string path = "Prefabs/Effects/eff_debuff_headup_stun";
		InstantObjectManager.Make(path, dm_headup.position, 2.0f, dm_headup.gameObject);
	}

	/// <summary>
	/// Turns on the walk dust. A 3D unit in a battle room plays its walk at the simulator's
	/// AniMoveSpeed when that is positive, otherwise at normal speed.
	/// </summary>
	public override void Move()
	{
		ShowMoveEffect(true);
		
		if ( !is3DChar )
		{
			aniControl.SetState( AnimationController.eState.Walk );
		}
		else
		{
			if(SimBattleStage.battleRoom != null)
			{
				Simulator.BattleUnit bu = SimBattleStage.battleRoom.GetUnit(ID);
				float speed = 1;
				if(bu != null && bu.AniMoveSpeed > 0)
					speed = bu.AniMoveSpeed;
				
				this.PlayAnimation(GameDef.eAni.Walk,speed);
			}
			else
			{
				this.PlayAnimation( GameDef.eAni.Walk);
			}
		}		
	}

	public Vector3 foward = Vector3.zero;
	//-------------------------------------------------------------------------------
	/// @brief
	///		지정한 위치로 오브젝트를 이동시킨다.
	/// @param
	///		pos	: 도착위치
	/// @return
	///		int: pathfind id
	//-------------------------------------------------------------------------------	
	public override int MoveTo (Vector3 pos, bool usePathFind = true)
	{
		int pahtfindid = -1;
		if(this.isTowerUnit)
		{
			pos.y = 3.5f;
			this.agent.destination = pos;
		}
		else
		{
			if(usePathFind)
				agent.SetDestinationBlindly( pos, out pahtfindid );
			else
				agent.destination = pos;
		}
		Move();
		// Raised after the destination is set; OnUpdate turns it into isMove once the agent
		// reports a path.
		isMoveStart = true;
		return pahtfindid;
	}
	
	
	//-------------------------------------------------------------------------------
	/// @brief
	///		넉백당한다
	/// @param
	///		넉백
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------		
	public override void Knockback(Vector3 _pos, float distance, float speed)
	{
		if(agent != null)
			agent.State_KnockBack(_pos, distance, speed);
	}
	
	//-------------------------------------------------------------------------------
	/// @brief
	///		강제로 이동한다
	/// @param
	///		강제 이동
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public void ForceMove(Vector3 _pos, float distance, float speed)
	{
		agent.State_ForceMove(_pos, distance, speed);
	}
	
	
	//-------------------------------------------------------------------------------
	/// @brief
	///		agent(NavMeshAgent)의 비틀기 값을 구한다.
	/// @param
	///		없다.
	/// @return
	///		agent의 비틀기 값
	//-------------------------------------------------------------------------------
	public override float GetBound()
	{
		if(agent == null)
			return 0.0f;
		
		return agent.radius;
	}

	
	//===============================================================================
	// function
	//===============================================================================
	//-------------------------------------------------------------------------------
	/// @brief
	///		오브젝트를 제거한다.
	/// @param
	///		없다.
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public override void RemoveUnit()
	{
		base.RemoveUnit();

		this.Stop();
		ShowMoveEffect(false);
		ShowRotateUI(false);
		this.UnitSelect(false);
		this.SetUnitSelectEffect(false);
		this.BeDeceived(false);
		
		if(unitControlTrailer != null)
			unitControlTrailer.Die();
		
		if(this.exclamationEffect != null)
			InstantObjectManager.Remove("prefabs/Effects/eff_ui_exclamation", exclamationEffect);
		
		objectState = eObjState.Dead;
		
		UnityEngine.Object.Destroy(baseGO);

		ReleaseSetting();
	}


	//-------------------------------------------------------------------------------
	/// @brief
	///		오브젝트를 die.
	/// @param
	///		없다.
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public override void Die()
	{
		base.Die();

		float removeTime = 3.0f;

		this.Stop();
		ShowMoveEffect(false);
		this.ReleaseSoldierCastEffect();
		ShowRotateUI(false);
		this.UnitSelect(false);
		this.SetUnitSelectEffect(false);
		this.BeDeceived(false);

		if(unitControlTrailer != null)
			unitControlTrailer.Die();

		// With no unitInfo the method returns here, so nothing below runs, including the Dead
		// state and the destroy.
		if(null == unitInfo)
			return;

		//-------------------------------------------------------------------
		// 2D 캐릭터
		//-------------------------------------------------------------------
		if( !is3DChar )
		{
			if (kind == 1023 || kind == 1053)
			{
				aniControl.disable_support_die_ani_manual();
			}

			if (aniControl.is_support_die_ani() == false)
			{
				if(this.IsGeneral() && !this.IsSummonUnit)
					InstantObjectManager.Make("Prefabs/char/general_tombstone", CenterPos, 4);
			}

			// A dieAfterTime of 1.2 starts the fade in UnitDieVisible: alpha stays clamped at 1
			// for the first ten updates and then falls by 0.02 per update until it reaches 0.
			aniControl.SetState( AnimationController.eState.Die );
			dieAfterTime = 1.2f;
		}

		//-------------------------------------------------------------------
		// 3D 캐릭터
		//-------------------------------------------------------------------
		else if(unitInfo.Is3D > 0)
		{
			if(!isRunAwayMotion)
			{
				PlayAnimation(GameDef.eAni.Die_2);
			}
			else
			{
				PlayAnimation(GameDef.eAni.Run);
				
				// The run-away point is a random offset of up to 15 on both x and z, reached with
				// a spring ease over removeTime.
				float a = UnityEngine.Random.Range(-5.0f, 5.0f) * 3;
				float b = UnityEngine.Random.Range(-5.0f, 5.0f) * 3;
				
				Vector3 runopos = new Vector3(Pos.x + a, Pos.y, Pos.z + b);
				iTween.LookTo(body, runopos, 0.01f);
				
				Hashtable ht = new Hashtable();
				ht.Add("position", runopos);
				ht.Add("easetype", iTween.EaseType.spring);
				ht.Add("speed", unitInfo.MoveSpeed);
				ht.Add("time", removeTime);
				
				iTween.MoveTo(body, ht);
			}

			this.SpecialDieMotion(kind);
		}
		//-------------------------------------------------------------------
		// 기계류
		//-------------------------------------------------------------------
		else
		{
			// Machines of these kinds swap body for a "wreckage" child, hide the build-up model
			// and show an explosion.
			switch (kind)
			{
				case 1017: case 1018:
				case 1020: case 1052:
				{
					body.gameObject.SetActive(false);
					Transform waste = baseGO.transform.Find("wreckage");
					if (waste != null)
						waste.gameObject.SetActive(true);

					if (buildup != null)
						buildup.SetActive(false);
					
					this.ShowExplosion();
					break;
				}
			}
		}

		// A dead general closes its buttons and empties the soldier count. Outside RTS it also
		// refreshes the next-life indicator, and in every case it leaves the camera's selection.
		if(this.IsGeneral())
		{
			GeneralButtonActive(false);	
			this.ShowGeneralCapacity(0, 0, false);

			if (!BattleRoomViewer.IsRTS)
				GeneralUntilNextLifeButtonActive();

			MainCameraController gamecamera = GlobalFunc.GetCamera();
			gamecamera.Remove_SelectObj(baseGO);
		}

		//-------------------------------------------------------------------
		if(unitInfo.Type == 2)
		{
			AudioManager.Instance.PlaySFX(baseGO, string.Format("CHAR/{0}_vox_die_01", unitInfo.Code), true, AudioManager.ePlayType.OVERLAP);
		}
		else if(unitInfo.Type == 1)
		{
			if (false == GameDef.IsWorker(this.kind))
			{
				// 죽었을때 소리 재생
				if (this.kind == 1023 || this.kind == 1053)
				{
					// Kinds 1023 and 1053 use the archer die voice; Random.Range(1, 6) picks a
					// suffix from 01 to 05.
					string _strsndpachname = string.Format("CHAR/{0}_vox_die_0{1}", "archer", UnityEngine.Random.Range(1, 6));
					AudioManager.Instance.PlaySFX(baseGO, _strsndpachname, true, AudioManager.ePlayType.OVERLAP);
				}
				else if (this.kind != 9999 && this.kind != 6002 && this.kind != 6003)
				{
					AudioManager.Instance.PlaySFX(baseGO, string.Format("CHAR/{0}_vox_die_0{1}", unitInfo.Code, UnityEngine.Random.Range(1, 6)), true, AudioManager.ePlayType.OVERLAP);
				}
			}

			// 유령 이펙트 - 1
			InstantObjectManager.Make("Prefabs/Effects/eff_ghost", CenterPos, 3.0f);
			
			if (GameDef.IsWorker(this.kind))
			{
				AudioManager.Instance.PlaySFX(baseGO, string.Format("CHAR/worker_pvp_die_0{0}",UnityEngine.Random.Range(1,4)), true, AudioManager.ePlayType.OVERLAP);
			}

			if(kind == 1016)
			{
				AudioManager.Instance.PlaySFX(baseGO, "char/sfx_cast_unclocking", true, AudioManager.ePlayType.OVERLAP);
				InstantObjectManager.Make("prefabs/effects/eff_cast_fourdevasdie", CenterPos, 5 );
				// Kind 1016 stores the current time here; UnitDieVisible uses it as a timestamp
				// and plays a shrink 2 s later, shortly before the 2.5 s destroy.
				this.dieAfterTime = Time.time;
				removeTime = 2.5f;
			}
		}
		else if(unitInfo.Type == 4)	// 기계류
		{
			if (kind == 1017 || kind == 1052 
				|| kind == 1020 || kind == 1018)
			{
				AudioManager.Instance.PlaySFX(baseGO, "sfx_catapult_break", true, AudioManager.ePlayType.OVERLAP);
			}
			else if (kind == 1028 || kind == 1050)
			{
				AudioManager.Instance.PlaySFX(baseGO, "sfx_baloon_die_01", true, AudioManager.ePlayType.OVERLAP);
			}

			if(kind == 1017)
			{
				PlayAnimation(GameDef.eAni.Die_2, true);
				dieAfterTime = 1.2f;
				removeTime = 2.0f;
			}
			else if(kind == 1052)
			{
				PlayAnimation(GameDef.eAni.Die_2, true);
				dieAfterTime = 1.2f;
				removeTime = 2.0f;
			}
			else if(kind == 1016)
			{
				AudioManager.Instance.PlaySFX(baseGO, string.Format("CHAR/fourdevas_vox_die_0{0}", UnityEngine.Random.Range(1, 4)), true, AudioManager.ePlayType.OVERLAP);
			}
		}

		objectState = eObjState.Dead;

		this.ReleaseSetting();

		// The delay lets the death animation or effect play before the object is removed.
		UnityEngine.Object.Destroy(baseGO, removeTime);

		
	}
	//-------------------------------------------------------------------------------
	/// @brief
	///		공성병기 사용시 atacker를 향하여 문을 연다
	/// @param
	///		없다.
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public override void OpenGate()
	{
		if(body == null)	return;
		ShowMoveEffect( false);
		Stop();
		this.PlayAnimation(GameDef.eAni.Attack, true);
		// 문열림 이펙트 공성 병기에서 뛰우면 됨.
		Transform specialEffect = NkUtil.GetChild(body.transform, "specialeffect");
		if(specialEffect != null)
		{
			specialEffect.gameObject.SetActive(true);
		}
	}							
	//-------------------------------------------------------------------------------
	/// @brief
	///		아군 대상으로 힐을 준다.
	/// @param
	///		없다.
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public override void Healed()
	{
		InstantObjectManager.Make("Prefabs/Effects/monk_effect_02", baseGO.transform.position, 2.0f, baseGO);
	}

	/// <summary>
	/// Shows either the build-up model or the body. The drop-limit range follows, except that kind
	/// 1018 keeps it when the build-up is hidden.
	/// </summary>
	public override void BuildUp(bool bshow)
	{
		body.SetActive(!bshow);
		buildup.SetActive(bshow);
		buildup.transform.rotation = Quaternion.identity;
		
		if(kind == 1018 && bshow == false)
			return;
		
		this.ShowDropLimitRange(bshow);
	}
	/// <summary>
	/// Writes "X" and the limit into the catapult head-up label.
	/// </summary>
	public override void ShowAttackLimit(int limit)
	{
		GameObject headup = NrTSingleton<HeadUpManager>.Instance.GetHeadUp( this.baseGO, "Building/building_headuptext_catapult");
		UILabel name = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(headup, "building_name");
		if(name != null)
			name.text = string.Format("X {0}", limit);
	}


	/// <summary>
	/// 3D units get the middle explosion and 2D units the small one, each lasting 5 s.
	/// </summary>
	public void ShowExplosion()
	{
		string effectpath = string.Empty;
		
		if(is3DChar)
		{
			effectpath = "Prefabs/Effects/eff_grid_explosion_middle";
		}
		else
		{
			effectpath = "Prefabs/Effects/eff_grid_explosion_small";
		}
		
		InstantObjectManager.Make(effectpath, CenterPos, 5.0f);
	}
		
	/// <summary>
	/// The effect is offset by half the unit's size on x and z; the trap deadline uses real time,
	/// so it runs on even if game time is scaled.
	/// </summary>
	public void ShowBeTrapped(float time)
	{
		InstantObjectManager.Make("Prefabs/Effects/eff_explosion_Small_g", baseGO.transform.position + new Vector3(sizeX/2.0f, 0, sizeY/2.0f), 2.0f, baseGO, 0.2f);
		this.time_trap = time + Time.realtimeSinceStartup;
	}
	
	public void SetColor(Color _color)
	{
		if (null == aniControl)
			return;
		
		aniControl.SetColor(_color);
	}

	/// <summary>
	/// Places the agent at pos and then moves it by 0.1 on x and z.
	/// </summary>
	public void Warp(Vector3 pos)
	{
		agent.Warp(pos);
		agent.Move(new Vector3(0.1f, 0, 0.1f));
	}

	public void SetAutoDetour(bool bset)
	{
		agent.autoDetour = bset;
	}

	/// <summary>
	/// False when there is no agent; otherwise true whenever the agent holds no path.
	/// </summary>
	public bool IsArrived()
	{	
		return (agent != null && agent.hasPath == false);
	}

	public void SetSpeed(float speed)
	{
		if(null == agent)
			return;

		agent.speed = speed;
	}	

	public bool IsDetouring()
	{
		if(agent == null)
			return false;
		
		return agent.isDetouring;
	}

	/// <summary>
	/// Tower units are pinned at height 3.5 and placed directly; other units are warped through
	/// their agent when they have one, otherwise placed directly.
	/// </summary>
	public override void SetPosition(Vector3 pos)
	{
		if(this.isTowerUnit)
		{
			pos.y = 3.5f;
			base.SetPosition(pos);
		}
		else if(agent != null)
			agent.Warp(pos);
		else
			base.SetPosition(pos);
	}

	public void SetRadius(float radius)
	{
		agent.radius = radius;
	}

	public override NavGridAgent GetAgent()
	{
		return agent;
	}

	
	/// <summary>
	/// True while the ShowBeTrapped deadline is running or while the Status_Trap flag is set.
	/// </summary>
	public bool IsTrapped()
	{
		if(Time.realtimeSinceStartup < time_trap)
			return true;
		
		if(Status_Trap)
			return true;
		
		return false;
	}

	/// <summary>
	/// The point at AttackRangeMax in the direction of lastAngle, with y left at 0. With lastAngle
	/// 0 it lies at +z from the centre, and with 90 at +x, matching GetTargetAngle.
	/// </summary>
	public Vector3 GetEndPos()
	{
		Vector3 pos = Vector3.zero;
		
		double radian = (lastAngle + 90.0f) * (Math.PI / 180.0f);
		
		pos.x = CenterPos.x + unitInfo.AttackRangeMax* (float)Math.Cos(radian) * -1;
		pos.z = CenterPos.z + unitInfo.AttackRangeMax* (float)Math.Sin(radian);
		
		return pos;
	}
	
	//-------------------------------------------------------------------------------
	/// @brief		GetDirection()
	///				AI의 agent가 보고 있는 방향을 구한다(NavMeshAgent.faceDirection 사용)
	///	@param		없다.
	///	@return		AI의 agent가 보고 있는 방향 -360~360
	//-------------------------------------------------------------------------------
	public override Vector3 GetDirection()
	{
		if(this.agent == null)
			return Vector3.zero;

		return this.agent.faceDirection;
	}

	/// <summary>
	/// Only a 3D kind 1018 with a sub range turns that range; subkind keeps the angle truncated to
	/// whole degrees.
	/// </summary>
	public override void SetFireDirection(float angle)
	{
		if(this.is3DChar && this.kind == 1018)
		{
			if(subRange == null)
				return;
			
			subRange.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
			this.subkind = (int)angle;
		}
	}

	/// <summary>
	/// 3D units turn their body about the y axis; 2D units set the AnimationController direction,
	/// restarting its animation when forceUpdate is set.
	/// </summary>
	public override void SetDirection(float angle,  bool forceUpdate = false )
	{
		if(this.is3DChar)
		{
			if(body)
			{
				body.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
			}
		}	
		else
		{
			aniControl.SetDirection(angle, kind);
			if (forceUpdate)
				aniControl.ForceStart();
		}

		this.lastAngle = angle;
	}
	
	//-------------------------------------------------------------------------------
	/// @brief
	///		주어진 위치를 향해 회전
	/// @param
	///		pos: 회전할 방향
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------	
	public override void SetDirection(Vector3 dir, bool forceUpdate)
	{
		if(this.is3DChar)
		{
			LookAt(Pos + dir);
		}	
		else
		{
			aniControl.SetDirection(dir, -1);
			if (forceUpdate)
				aniControl.ForceStart();
		}

		lastAngle = GetTargetAngle(dir);
	}

	/// <summary>
	/// Only 3D units with a body turn. Running tweens on body are stopped first so only the new
	/// turn is active, and y is held so the unit turns only about the vertical axis.
	/// </summary>
	public override void LookTo(Vector3 pos, float time)
	{
        if (null == body || !this.is3DChar)
            return;


        // 생성하자마자 lookAt하면, 엉엉뚱한 회전으로 커지는 경우가 있음.
        if (this.bornTime + 0.5f > Time.time)
            return;

        iTween.Stop(body);
        iTween.LookTo(body, new Vector3(pos.x, body.transform.position.y, pos.z), time);
	}

	/// <summary>
	/// Chooses between body and AnimationController by the table's Is3D value rather than is3DChar.
	/// lastAngle is updated even when neither exists.
	/// </summary>
	public override void LookAt(Vector3 pos,  bool forceUpdate = false)
	{
		if(this.unitInfo.Is3D > 0)
		{
			if(body != null)
			{
				Vector3 lookPos = new Vector3(pos.x, body.transform.position.y, pos.z);
				body.transform.LookAt(lookPos);
			}
		}
		else
		{
			if(aniControl != null)
			{
				aniControl.LookAt(pos, kind);
				if (forceUpdate)
					aniControl.ForceStart();
			}
		}

		this.lastAngle = GetTargetAngle(pos);
	}

	/// <summary>
	/// Sets an absolute facing; lastAngle takes the given value directly.
	/// </summary>
	public override void LookAt(float angle)
	{
		if(this.unitInfo.Is3D > 0)
		{
			if(body != null)
			{
				body.transform.eulerAngles = new Vector3(0, angle, 0);
			}
		}
		else
		{
			if(aniControl != null)
			{
				aniControl.SetDirection(angle, -1);
			}
		}

		this.lastAngle = angle;
	}

	/// <summary>
	/// lastAngle accumulates without wrapping, so it can leave 0–360 after repeated turns.
	/// </summary>
	public override void Rotate(float angle)
	{
		if(this.unitInfo.Is3D > 0)
		{
			if(body != null)
			{
				body.transform.Rotate(Vector3.up, angle);
			}
		}
		else
		{
			if(aniControl != null)
			{
				aniControl.SetDirection(this.lastAngle + angle,-1);
			}
		}

		this.lastAngle += angle;
	}
	

	/// <summary>
	/// Sums unit steps toward each of the eight neighbouring grid cells whose user-info flag is 0,
	/// then halves them. With only the east cell free the unit looks 0.5 to +x; with all eight free
	/// the steps cancel and it does not turn.
	/// </summary>
	public override void LookOut()
	{
		NavMeshPlus.Plugin.Point pos = default(NavMeshPlus.Plugin.Point); 

		Vector3 lookPos = CenterPos;
		float x=0; float y=0;
		if (NavMeshPlus.Plugin.NavGridMain.GetGridCoord(CenterPos, out pos))
		{
			if(NavMeshPlus.Plugin.NavGridMain.GetCell(pos.x+1, pos.y).GetUserInfoFlag() == 0) 
				x += 1;
			if(NavMeshPlus.Plugin.NavGridMain.GetCell(pos.x-1, pos.y).GetUserInfoFlag() == 0) 
				x -= 1;
			
			if(NavMeshPlus.Plugin.NavGridMain.GetCell(pos.x, pos.y+1).GetUserInfoFlag() == 0) 
				y += 1;
			if(NavMeshPlus.Plugin.NavGridMain.GetCell(pos.x, pos.y-1).GetUserInfoFlag() == 0) 
				y -= 1;
			
			if(NavMeshPlus.Plugin.NavGridMain.GetCell(pos.x+1, pos.y+1).GetUserInfoFlag() == 0) 
			{
				x += 1;
				y += 1;
			}
			if(NavMeshPlus.Plugin.NavGridMain.GetCell(pos.x-1, pos.y+1).GetUserInfoFlag() == 0) 
			{
				x -= 1;
				y += 1;
			}
			
			if(NavMeshPlus.Plugin.NavGridMain.GetCell(pos.x+1, pos.y-1).GetUserInfoFlag() == 0) 
			{
				x += 1;
				y -= 1;
			}
			if(NavMeshPlus.Plugin.NavGridMain.GetCell(pos.x-1, pos.y-1).GetUserInfoFlag() == 0) 
			{
				x -= 1;
				y -= 1;
			}
			
			x /= 2;
			y /= 2;
			
			lookPos.x += x;
			lookPos.z += y;
		}
		

		if(lookPos != CenterPos)
			aniControl.LookAt(lookPos, kind);
	}
	
	//===============================================================================
	//===============================================================================
	private bool climbCheck = false;
	/// <summary>
	/// The grid cell where the current climb began; ClimbCastleStair keeps climbCheck set until the
	/// unit leaves this cell.
	/// </summary>
	private NavMeshPlus.Plugin.GridCell climbCell;
	//===============================================================================
	// member function
	//===============================================================================
	private void ClimbCastleStair()
	{
		if(kind == 1009 || kind == 1008)
			return;
		
		Vector3 targetPos = this.agent.steeringTarget;
		
		
		NavMeshPlus.Plugin.GridCell oricell = NavMeshPlus.Plugin.NavGridMain.GetCell(CenterPos);
		NavMeshPlus.Plugin.GridCell deskcell = NavMeshPlus.Plugin.NavGridMain.GetCell(targetPos);

		if(!climbCheck)
		{
			if(oricell != null && deskcell != null && oricell != deskcell)
			{
				// 현재 위치가 갈수 없고 타겟 위치가 갈수 있는 곳이면,.
				if(!NavMeshPlus.Plugin.NavGridMain.CanGo(CenterPos, targetPos))
				{
					if(oricell.GetFlagMask(128) == true && 
					   deskcell.GetFlagMask(128) == true)
					{
						this.agent.State_ClimbStair(NavMeshPlus.Plugin.NavGridMain.GetWorldPosition(deskcell.coord));
						climbCheck = true;
						climbCell = oricell;
					}
				}
			}
		}
		else
		{
			if(oricell != null && oricell.coord != climbCell.coord)
			{
				climbCheck = false;
			}
		}
	}


	/// <summary>
	/// An AnimatedObject on baseGO takes the blink; otherwise an AnimationController is tinted only
	/// while it is a power object.
	/// </summary>
	public void SetBlink(float blinkValue, float r, float g, float b)
	{
		var ao = baseGO.transform.GetComponent<AnimatedObject>();
		if(null != ao)
		{
			ao.StartBlink(blinkValue, r, g, b);
			return;
		}
		
		var ui = baseGO.transform.GetComponent<AnimationController>();
		if(null != ui)
		{
			Color uiColor = new Color(r, g, b);
			if(ui.IsNowPowerObj)
				ui.SetPowerObject(true, uiColor);
		}
	}
	//---------------------------------------------------------------------------
	//
	//---------------------------------------------------------------------------
	public void GeneralUseSkill(GameDef.eMAGIC_RESULT result, Vector3 magicTargetPos, int aniMotionNum)
	{
		if(result == GameDef.eMAGIC_RESULT.SUCCESS)
		{
			// 3D 캐릭터
			if(unitInfo.Is3D > 0)
			{
				this.LookTo(magicTargetPos, 0.2f);
				this.PlayAnimation((GameDef.eAni)(9+aniMotionNum));
			}
			// 2D 캐릭터
			else
			{
				this.LookAt(magicTargetPos, false);
			}
		}
	}
	
	/// <summary>
	/// Registers aggro only for live, non-client soldiers, generals or machines that can be
	/// targeted. RTS passes the first check, but the inner check requires a running PVE_R battle.
	/// </summary>
	public void SoldierAggro()
	{
		if(SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.RTS 
		   && SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.PVE_R )
			return;
		
		if(this.clientObj)
			return;

		if(this.objectState == TBaseObj.eObjState.Dead)
			return;

		if(!GameDef.IsSoldier(this.kind) && !GameDef.IsGeneral(this.kind) && !GameDef.IsMechanic(this.kind))
			return;
		
		if(!GameDef.IsNonTargetUnit(this.kind))
		{
			if(this.objectState == TBaseObj.eObjState.Live)
			{
				if(SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.PVE_R && SimBattleStage.battleRoom.IsBattleRun == true)
					NrTSingleton<TAggro>.Instance.Aggro(this, NrTSingleton<CUser>.Instance.UID);
			}
		}
	}

	/// <summary>
	/// Showing makes the effect only when none exists, and hiding removes it only when one exists,
	/// so repeated calls do nothing. In RTS the effect is scaled to 0.7 for generals and 0.3 for
	/// soldiers.
	/// </summary>
	public  void SetUnitSelectEffect(bool select)
	{
		string effectpath = "Prefabs/Effects/eff_grid_select";

		if(this.kind == 1016)
		{
			effectpath = "Prefabs/Effects/eff_grid_select";
		}
		else if(GameDef.IsSoldier(this.kind))
		{
			effectpath = "Prefabs/Effects/eff_grid_soldier";
		}

		if (true == select && this.selectObject == null)
		{
			Vector3 pos = this.CenterPos;
			float aspect = 1;

			// PVP 의 경우 크기 축소
			if(SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				if(GameDef.IsGeneral(kind))
				{
					aspect = 0.7f;
				}
				else if(this.kind == 1016)
				{
					aspect = 1.0f;
				}
				else if(GameDef.IsSoldier(this.kind))
				{
					aspect = 0.3f;
				}
			}

			this.selectObject = InstantObjectManager.Make(effectpath, pos, -1, baseGO, aspect);
		}
		else if (false == select && this.selectObject != null)
		{
			InstantObjectManager.Remove(effectpath, this.selectObject);
			this.selectObject = null;
		}
	}
	
	
	/// <summary>
	/// Acts only for controllable client units whose simulator unit exists and is not deceived.
	/// Selecting is skipped when a select effect is already shown, and deselecting when none is.
	/// </summary>
	public void UnitSelect(bool select)
	{
		if (false == this.clientObj)
			return;

		if (0 == this.canControl)
			return;

		Simulator.BattleUnit bu = null;
		if(SimBattleStage.battleRoom != null)
			bu = SimBattleStage.battleRoom.GetUnit(this.ID);
		
		if(bu == null || bu.bedeceived )
			return;
		
		if (true == select && this.selectObject == null)
		{
			if(SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				if( attackMainPvPDlg != null)
				{
					attackMainPvPDlg.selObj = this;
					// The type test has an empty body and changes nothing.
					if(this.attackMainPvPDlg.selObj is TUnitObj)
					{
					}
				}
				
				BattleRoomViewer.Instance.ShowGeneralUI(this, true);
				
				if(GameDef.IsGeneral(this.kind))
				{
					string sound = string.Format("CHAR/{0}_click", unitInfo.Code);
					if(attackMainPvPDlg != null)
						AudioManager.Instance.PlayUI(attackMainPvPDlg.gameObject, sound);

					AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, string.Format("Etc/general_pvp_click"));
				}


				if(GameDef.IsWorker(this.kind))
				{
					AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, string.Format("Etc/general_pvp_click"));

					int r = UnityEngine.Random.Range(1, 6);
					AudioManager.Instance.PlaySFX(baseGO, string.Format("CHAR/worker_pvp_answer_{0:D2}", r));
				}
			}
			
			// Selecting a unit cancels any building selection and hides every unit's rotate UI.
			NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
			
			BattleRoomViewer.Instance.ShowRotateAllUnitUI(false);
		}
		else	if (false == select && this.selectObject != null )
		{
			if(SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				if(this.attackMainPvPDlg != null && this.attackMainPvPDlg.selObj is TUnitObj
				   && this.attackMainPvPDlg.selObj != null && this.attackMainPvPDlg.selObj.ID == this.ID)
				{
					this.attackMainPvPDlg.selObj = null;
				}
				
				BattleRoomViewer.Instance.ShowGeneralUI(this, false);
			}
		}
		
		this.SetUnitSelectEffect(select);
		this.SelectEffectForSoldier(select);
	}

	public void UnitSelect_Observe(bool bSelect)
	{
		this.SetUnitSelectEffect(bSelect);
		this.SelectEffectForSoldier(bSelect);
	}

	/// <summary>
	/// In RTS, a general passes its selection state on to each of its soldiers that has a TUnitObj
	/// view.
	/// </summary>
	private void SelectEffectForSoldier(bool select)
	{
		if(!GameDef.IsGeneral(this.kind))
			return;
		
		if(SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS )
		{
			Simulator.BattleUnit bu = SimBattleStage.battleRoom.GetUnit(this.ID) ;
			if(bu != null)
			{
				List<Simulator.BattleUnit> arr = bu.generalSoldiers;
				if(arr != null)
				{
					for(int i=0; i<arr.Count; ++i)
					{
						BattleUnitViewer us = BattleRoomViewer.Instance.GetUnit(arr[i].ID);
						if(us != null)
						{
							TUnitObj soldier = us.get_obj() as TUnitObj;
							if(soldier != null)
							{
								soldier.SetUnitSelectEffect(select);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A drag ending within 0.5 of the unit's centre counts as no target, so UnitControl later
	/// sends nothing. The trailer points at the drag point and is told whether an object lies under
	/// it.
	/// </summary>
	public void UnitTargeting(Vector3 pos)
	{
		if (false == this.clientObj)
			return;
		
		// 목표지점이 내 위치와 같으면,
		this.unitDragPosition = pos;
		if(NkUtil.Distance2DFromVec3(this.CenterPos, this.unitDragPosition) < 0.5f)
		{
			this.unitDragPosition = Vector3.zero;
		}
		
		// UI를 잡아서 이동할 수 있도록.
		MainCameraController.Show_CameraPASSUI(true);
		
		// 이동지점
		MainCameraController camera = GlobalFunc.GetCamera();
		TBaseObj affectObj = camera.CheckPickObject();
		
		if(this.unitControlTrailer != null && this.unitDragPosition != Vector3.zero)
		{
			this.unitControlTrailer.set_target(this.unitDragPosition, (affectObj != null));
		}
		else if(this.unitControlTrailer != null)
		{
			this.unitControlTrailer.reset_target();
		}
	}

	/// <summary>
	/// The previous standby effect is removed first, so at most one exists per unit; the new one
	/// lasts 3 s and faces lookPos horizontally.
	/// </summary>
	public void MoveStandbyEffect(int effectType, Vector3 lookPos)
	{
		if(this.movestandby != null)
		{
			InstantObjectManager.Remove(this.moveStandbyEffectName, this.movestandby);
			this.movestandby = null;
		}

		this.moveStandbyEffectName = "Prefabs/Effects/eff_grid_movestandby";

		this.movestandby = InstantObjectManager.Make(this.moveStandbyEffectName, this.CenterPos, 3.0f, this.baseGO);
		if(this.movestandby != null)
		{
			lookPos.y = this.CenterPos.y;
			this.movestandby.transform.LookAt(lookPos);
		}
	}

	/// <summary>
	/// A release in a PVE_R or RTS battle turns the drag point into one order: selection ID -10000
	/// for no target, -1 after unitMoveClick, or the picked enemy's ID. A rejected release returns
	/// early.
	/// </summary>
	public void UnitControl(bool isPress)
	{
		if (false == this.clientObj)
			return;
		
		if (true == isPress)
		{
		}
		else if(false == isPress)
		{
			if(this.unitControlTrailer == null)
				return;
			
			MainCameraController.Show_CameraPASSUI(false);
			
			MainCameraController camera = GlobalFunc.GetCamera();
			
			this.unitControlTrailer.reset_target();
			
			if(this.unitDragPosition == Vector3.zero)
				return;
			
			// Releases closer together than 0.3 s are dropped: after an order at t=4.0 a release
			// at t=4.2 is ignored and also clears unitMoveClick.
			if(lastGeneralControlTime > Time.time)
			{
				unitMoveClick = false;
				return;
			}
			lastGeneralControlTime = Time.time + 0.3f;

			if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.PVE_R 
			    || SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				int selID = -10000;
				if(unitMoveClick)
				{
					selID = -1;
					unitMoveClick = false;
				}
				
				// A drop point on the bottom UI in RTS shows a system message and sends nothing.
				bool isInUI = IsUnitDragPosInUI();
				if(isInUI)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "281"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
					
					// 어떻게할지 리셋
					unitDragPosition = Vector3.zero;
					return;
				}

				// A drop on the RTS minimap moves the target to the matching world x and z and
				// flashes a minimap alarm.
				if(SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS && UICamera.hoveredObject == PvpMiniMap.Instance.UiMiniMap.gameObject)
				{
					Vector3 pos = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
					
					unitDragPosition.x = pos.x;
					unitDragPosition.z = pos.z;
					
					PvpMiniMap.Instance.ShowMinimapEffect(unitDragPosition, "eff_ui_PvpMinimap_alarm01", 1f);
					
					if (this.clientObj)
					{
						if (this.unitInfo.Type == 2)
						{
							bool isMain = true;
							GameObject go = camera.GetRandomObjForFrame();
							if(go != null && go != baseGO)
							{
								isMain = false;
							}
							
							if(isMain == true)
							{
								int r = UnityEngine.Random.Range(1, 6);
								AudioManager.Instance.PlaySFX(baseGO, string.Format("Char/{0}_pvp_command_{1:D2}", code, r), false, AudioManager.ePlayType.FORCE);
							}
						}
						else if(GameDef.IsWorker(this.kind))
						{
							int r = UnityEngine.Random.Range(1, 6);
							AudioManager.Instance.PlaySFX(baseGO, string.Format("Char/worker_pvp_command_{0:D2}", r), false, AudioManager.ePlayType.FORCE);
						}
					}
				}
				else
				{
					TBaseObj affectObj = camera.CheckPickObject();
					
					string effectname = "Prefabs/Effects/eff_grid_target_green";
					
					if(affectObj != null)
					{
						// Picking the unit the camera already has selected, or any unit in the
						// camera's selection list, ends the release without an order.
						if(affectObj.baseGO == camera.SelectGameObject)
						{
							return;
						}
						else
						{
							List<GameObject> list = camera.Get_SelectGameObjList();
							for(int i=0; i<list.Count; ++i)
							{
								if(list[i] == affectObj.baseGO)
									return;
							}
						}
						
						if(SimBattleStage.battleRoom != null)
						{
							// In RTS a picked non-structure under fog of war is ignored and the
							// order becomes a plain move.
							if(SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS &&
								FOWSystem.IsActiveVisible(affectObj.CenterPos) == false && 
								affectObj.unitType != GameDef.eUnitType.Structure)
							{
								affectObj = null;
							}
						
							if(affectObj != null)
							{
								int priority = NrTSingleton<TableBattlePriority>.Instance
									.GetPriority(this.kind, affectObj.kind, SimBattleStage.battleRoom.Type);

								bool cannotAttk = affectObj.teamAlly;
								bool canView = affectObj.fowRenderer == null ||
										affectObj.fowRenderer.isVisible || 
										FOWSystem.instance.IsExplored(affectObj.CenterPos);
								// A pick becomes the target only if the priority table allows it,
								// it is not an ally and it can be seen or has been explored.
								if(priority > 0 && cannotAttk == false && canView)
								{
									effectname = "Prefabs/Effects/eff_grid_target";
									affectObj.Blink(4, 20, 0.2f);
									selID = affectObj.ID;
								}
							}
						}
					}
					
					if(selID == -10000)
						effectname = "Prefabs/Effects/eff_grid_target_red";
					
					// 유닛 0 구역  1 이펙트로 표시  -1
					if(selID == -10000)
					{
						MoveStandbyEffect(1, this.unitDragPosition );
					}
					else if(selID == -1)
					{
						MoveStandbyEffect(0, this.unitDragPosition );
					}
					else
					{
						MoveStandbyEffect(2, this.unitDragPosition );	
					}
					
					if(this.clientObj)
					{
						bool isMain = true;
						
						// Only the object the camera returns for this frame, or any unit when none
						// is returned, plays the command voice and the target marker.
						GameObject go = camera.GetRandomObjForFrame();
						
						if(unitInfo.Type == 2)
						{
							if(go != null && go != baseGO)
							{
								isMain = false;
							}
							
							if(isMain == true)
							{
								int r = UnityEngine.Random.Range(1, 6);
								AudioManager.Instance.PlaySFX(baseGO, string.Format("Char/{0}_pvp_command_{1:D2}", code, r), false, AudioManager.ePlayType.FORCE);
							}
						}
						else if(GameDef.IsWorker(this.kind))
						{
							int r = UnityEngine.Random.Range(1, 6);
							AudioManager.Instance.PlaySFX(baseGO, string.Format("Char/worker_pvp_command_{0:D2}", r), false, AudioManager.ePlayType.FORCE);
						}
						
						if(go == null || go == baseGO)
						{
							InstantObjectManager.Make(effectname, this.unitDragPosition, 0.6f, 0, null, Vector3.zero, 0, 1, false, false, true);
						}
					}
				}
				
				// 이동 횟수 카운팅
				this.MoveCount += 1;
				
				// 반올림
				this.unitDragPosition.x = (float)SyncData.Round3(this.unitDragPosition.x);
				this.unitDragPosition.z = (float)SyncData.Round3(this.unitDragPosition.z);
				
				Vector3 destpos = this.unitDragPosition;
				destpos.x -= 0.5f;
				destpos.z -= 0.5f;
				
				// 그룹무빙
				MainCameraController cc = GlobalFunc.GetCamera();
				destpos = cc.GetUnitGroupMovePos(baseGO, destpos, unitInfo.Size);
				
				// In a multi-move the order is reserved with the camera; otherwise it is sent as a
				// targeting packet, unless GlobalFunc.isSendTargeting is set.
				if(camera.IsMultiMove)
				{
					camera.AddMultiMoveReserved(ID, selID, destpos.x, destpos.z);
				}
				else if(!GlobalFunc.isSendTargeting)
				{
					// 서버에 유닛 타겟 위치 보내기.
					PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ req = new PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ();
					req.i32RoomID = SimBattleStage.battleRoom.RoomID;
					req.i32UnitID = this.ID;
					req.i32SelUnitID = selID;
					req.x = destpos.x;
					req.y = destpos.z;
					if(SimBattleStage.battleRoom.IsSoloPlay)
					{
						// Solo play stamps the request two frames after the current one, the same
						// frame used for the local simulator message below.
						req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
					}
					
					PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_TARGETING_REQ, req);
				}
				
				if(SimBattleStage.battleRoom.IsSoloPlay && !GlobalFunc.isSendTargeting)
				{
					SimBattleStage.simulator.EnqueSyncMessage(new SimMsgUnitTargeting(SimBattleStage.simulator.curSimFrame+2,
					                                                                  this.ID,
					                                                                  selID,
					                                                                  destpos.x,
					                                                                  destpos.z));
				}
			}
			
			// The drag target is cleared after each handled release so the next release starts
			// from no target.
			this.unitDragPosition = Vector3.zero;
		}
	}



	/// <summary>
	/// Only in RTS: true when the drag point's screen position has x below the bottom UI's width
	/// and y below its height.
	/// </summary>
	private bool IsUnitDragPosInUI()
	{
		if(SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
			return false;
		
		AttackMainPvPDlg attackMainPvPDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);	
		if( null != attackMainPvPDlg)
		{
			Vector2 wh = attackMainPvPDlg.Get_BottomUI_WH();
			
			MainCameraController camera = GlobalFunc.GetCamera();
			Vector2 screenPosition = Vector2.zero;
			if( null != camera)
			{
				screenPosition = camera.Convert_WolrdToScreenPoint_V2(this.unitDragPosition);
			}
			
			if(wh.y > screenPosition.y && screenPosition.x < wh.x)
			{
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// The unit ID comes from the first '_'-separated part of baseGO's name, parsed with int.Parse.
	/// PVE_R calls the battle room directly; RTS sends a request and, in solo play, also queues it
	/// locally.
	/// </summary>
	public void GeneralUseCall()
	{
		string[] splited = baseGO.name.Split('_');
		
		if(SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.PVE_R)
		{
			SimBattleStage.battleRoom.UseCall(int.Parse(splited[0]));
		}
		else if(SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
		{
			PROTOCOL.GAME.GS_UNIT_CALL_REQ req = new PROTOCOL.GAME.GS_UNIT_CALL_REQ();
			req.UnitID = int.Parse(splited[0]);
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_CALL_REQ, req);

			if(SimBattleStage.battleRoom.IsSoloPlay)
			{
				SimBattleStage.simulator.EnqueSyncMessage(new SimMsgUnitCall(SimBattleStage.simulator.curSimFrame+2,
				                                                             req.UnitID));
			}

		}

		NrGeneralSpeakInfo gsinfo = NrTSingleton<TableGeneralSpeak>.Instance.Get(this.kind);
		// Shows the general's call line; the text is cleared later only if time_unitText has been
		// set.
		this.GeneralText(NTextManager.Instance.GetText("GeneralSpeak",gsinfo.CallTextKey), 3.0f);
		
		GeneralButtonActive(false);
	}
	
	/// <summary>
	/// Writes "current/max" to the quantity label, or "0/0" when hidden; it returns quietly if the
	/// UI or label is missing.
	/// </summary>
	public void ShowGeneralCapacity(int cur_soldier_num, int max_soldier_num, bool show)
	{
		GameObject ui = GameObject.Find("Main_PVP10_Unit_UI");
		if(ui == null)
			return;
		
		UILabel label = NrTSingleton<NUIManager>.Instance.UGUIGetChildControl<UILabel>(ui, "Main_PVP10_Quantity");
		if(label == null)
			return;
		
		if(show)
			label.text = string.Format("{0}/{1}", cur_soldier_num, max_soldier_num);
		else
			label.text = string.Format("0/0");		
	}
	

	//-------------------------------------------------------------------------------
	/// @brief
	///		장군 마법 대사
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public void GeneralMagicSpeak(GameDef.eMAGIC_RESULT result)
	{
		if(!IsGeneral())
			return;
		
		NrGeneralSpeakInfo info = NrTSingleton<TableGeneralSpeak>.Instance.Get(this.kind);
		if(result == GameDef.eMAGIC_RESULT.SUCCESS)
		{
			GeneralText(NTextManager.Instance.GetText("GeneralSpeak", info.SuccessTextKey), 3.0f);
		}
		else if(result == GameDef.eMAGIC_RESULT.COOLTIME)
		{
			GeneralText(NTextManager.Instance.GetText("GeneralSpeak", info.CoolTimeTextKey), 3.0f);
		}
		else if(result == GameDef.eMAGIC_RESULT.NOT_ENOUGH_RESOURCE)
		{
		}
		else
		{
			Debug.Log("해당 대사가 없습니다.");
		}
		
		time_unitText = Time.time + 3f;
	}
	//-------------------------------------------------------------------------------
	/// @brief
	///		장군 대사 알림(opasity 효과)
	/// @param
	///		text: 대사, time: 사라질때까지 걸리는 시간
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public void GeneralText(string text, float time = 3.0f)
	{
		GameObject ui = GameObject.Find("Main_PVP10_Unit_UI");
		if(ui == null)
			return;
		
		UILabel label = NrTSingleton<NUIManager>.Instance.UGUIGetChildControl<UILabel>(ui, "Main_PVP10_General_Speak");
		if(label == null)
			return;
		
		label.gameObject.SetActive(true);
		
		label.text = text;
	}
	

	/// <summary>
	/// Acts only for client units or in observe mode; turning the buttons on is refused for a dead
	/// unit, while turning them off always goes through.
	/// </summary>
	public void GeneralButtonActive(bool active)
	{
		if(!clientObj && !NrTSingleton<CUser>.Instance.IsObserveMode)
			return;
		
		if(active && objectState == eObjState.Dead)
			return;
		
		GeneralCallButtonActive(active);
		GeneralMagicButtonActive(active);
	}
	//-------------------------------------------------------------------------------
	/// @brief
	///		장군 마법 버튼 on,off
	/// @param
	///		active
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public void GeneralMagicButtonActive(bool active)
	{
		GameObject ui = GameObject.Find("Main_PVP10_Unit_UI");
		if(ui == null)
			return;
		
		string pathToSprite = string.Format("{0}_{1}", this.kind, unitInfo.MagicID);

		UIButtonEx button = NrTSingleton<NUIManager>.Instance.UGUIGetChildControl<UIButtonEx>(ui, "Main_PVP10_Button_Skill");
		NTextureLoader tex = NrTSingleton<NUIManager>.Instance.UGUIGetChildControl<NTextureLoader>(ui, "Main_PVP10_Button_Skill", true);
		if(button != null)
		{
			if(active == false)
			{
				NrTSingleton<CTextureManager>.Instance.RemoveTexture(tex.mTexturePackParent, tex.mKey);

				button.SetState = NUIButton.eBtnState.DISABLE;
			}
			else
			{
				NrMagicInfo minfo = NrTSingleton<TableMagicInfo>.Instance.Get(unitInfo.MagicID, SimBattleStage.battleRoom.Type);
				if(minfo == null)
				{
					NDebug.Log("해당 마법의 정보가 없습니다.");
					return;
				}

				BaseTable.SummonInfo sinfo = NrTSingleton<TableSummonInfo>.Instance.Get(minfo.Summon);
				if(sinfo == null)
				{
					NDebug.Log("해당 소환 정보가 없습니다.");
					return;
				}

				button.SetState = NUIButton.eBtnState.NORMAL;
				button.RemoveAllTaskList();
				button.AddTaskList(new SetInfoButton(sinfo.SummonText));
				button.AddTaskList(new UIButtonClick(BTN_GENERAL_SKILL));


			}
		}
	}
	//-------------------------------------------------------------------------------
	/// @brief
	///		장군 소환 버튼 on,off
	/// @param
	///		active
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public void GeneralCallButtonActive(bool active)
	{
		GameObject ui = GameObject.Find("Main_PVP10_Unit_UI");
		if(ui == null)
			return;
		
		string pathToSprite = string.Format("{0}_{1}", this.kind, unitInfo.CallCardID);

		UIButtonEx button = NrTSingleton<NUIManager>.Instance.UGUIGetChildControl<UIButtonEx>(ui, "Main_PVP10_Button_Call");
		NTextureLoader tex = NrTSingleton<NUIManager>.Instance.UGUIGetChildControl<NTextureLoader>(ui, "Main_PVP10_Button_Call", true);

		if(button != null)
		{
			if(active == false)
			{
				NrTSingleton<CTextureManager>.Instance.RemoveTexture(tex.mTexturePackParent, tex.mKey);

				
				button.SetState = NUIButton.eBtnState.DISABLE;
				
				button.RemoveAllTaskList();
				button.AddTaskList(new SetInfoButton(unitInfo.CallInfo));
				
				return;
			}




			CallInfo cinfo = NrTSingleton<TableCallInfo>.Instance.Get(this.unitInfo.CallSkill);
			if(cinfo == null)
			{
				NDebug.Log("callinfo null : "+this.unitInfo.Code);
				return;
			}

			NrUnitInfo ut = NrTSingleton<TableUnitInfo>.Instance.Get(cinfo.SummonKind, NrTSingleton<TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type));
			if(ut == null)
			{
				NDebug.Log("unitinfo null : "+this.unitInfo.Code);
				return;
			}

			button.RemoveAllTaskList();
			button.SetState = NUIButton.eBtnState.NORMAL;
			button.AddTaskList(new SetInfoButton(unitInfo.CallInfo));
			button.AddTaskList(new UIButtonClick(BTN_GENERAL_CALL));


		}

	}

	// The skill and call buttons of the general's panel do what its head-up sub buttons do.
	private void BTN_GENERAL_SKILL()
	{
		PressSubButton("btn_general_skill");
	}

	private void BTN_GENERAL_CALL()
	{
		PressSubButton("btn_general_call");
	}


	


	//-------------------------------------------------------------------------------
	/// @brief
	///		다음 라이프 까지 대기 표시 on,off
	/// @param
	///		없다.
	/// @return
	///		없다.
	//-------------------------------------------------------------------------------
	public void GeneralUntilNextLifeButtonActive()
	{
		if(!clientObj)
			return;
		
		AttackMainDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5");	
		if( null != attackMainDlg)
		{
			attackMainDlg.UpdateGeneralUntilNextLifeButtonActive(this.kind);
		}
	}

	/// <summary>
	/// While the unit survives, attackers and generals of small or middle size show a red hit
	/// effect for 2 s; the base class always handles the hit.
	/// </summary>
	public override void Hit (int attackerKind, int hp, int maxhp, int damage, bool playHitSound)
	{
		if(hp > 0)
		{
			NrUnitInfoType type = default(NrUnitInfoType);
			if(SimBattleStage.battleRoom != null)
				type = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(this.kind, type);
			GameDef.eUnitType t = (GameDef.eUnitType)info.Type;

			if( t == GameDef.eUnitType.Attacker || t == GameDef.eUnitType.General)
			{
				if(NrTSingleton<TableUnitInfo>.Instance.is_middlesize_unit(this.kind, type))
				{
					string path = "Prefabs/Effects/eff_hit_red";
					InstantObjectManager.Make(path, this.CenterPos, 2.0f);
				}
				else if( NrTSingleton<TableUnitInfo>.Instance.is_smallsize_unit(this.kind, type))
				{
					string path = "Prefabs/Effects/eff_hit_red";
					InstantObjectManager.Make(path, this.CenterPos, 2.0f);
				}
			}
		}
		
		base.Hit (attackerKind, hp, maxhp, damage, playHitSound);
	}
	
	/// <summary>
	/// The world x and z become the Vector2's x and y, so the overload below compares them with the
	/// centre's x and z.
	/// </summary>
	public float GetTargetAngle(Vector3 target)
	{
		Vector2 t = new Vector3(target.x, target.z);
		return GetTargetAngle(t);
    }

	/// <summary>
	/// Degrees clockwise from +z in the range 0 up to but not including 360: a target at +x gives
	/// 90, and one at -x gives -90, wrapped to 270.
	/// </summary>
	public float GetTargetAngle(Vector2 target)
	{
		float radian = Mathf.Atan2(target.x-this.CenterPos.x, target.y-this.CenterPos.z);
		float angle = radian * 180.0f / Mathf.PI;

		if(angle < 0)
			angle += 360;

		return angle;
	}
	//-------------------------------------------------------------------------------
	/// @brief		ShowMinRange( bool bshow )
	/// 			유닛의 최소 사거리를 보여주는 함수
	///				
	///	@param		bshow	표시되면 true
	///								아니면 false
	///	@return		없다.
	//-------------------------------------------------------------------------------
	public void ShowMinRange( bool bshow )
	{
		// Showing turns on the range root as well; hiding turns off only the minimum part and
		// leaves the root as it is.
		if( range == null || range_min == null)
			return ;

		if(bshow)
			range.SetActive(true);

		range_min.SetActive(bshow);
	}

	//-------------------------------------------------------------------------------
	/// @brief		
	/// 			대포가 찍을 수 있는 위치를 표시해준다
	///				
	///	@param		bshow	
	///	@return		없다.
	//-------------------------------------------------------------------------------
	public void ShowDropLimitRange( bool bshow )
	{
		// Showing turns on the range root as well; hiding turns off only the drop-limit part.
		if( range == null || range_dropLimit == null)
			return ;

		if(bshow)
			range.SetActive(true);

		range_dropLimit.SetActive(bshow);
	}

	//-------------------------------------------------------------------------------
	/// @brief		ShowRange(bool bshow)
	/// 			유닛의 사거리를 보여주는 함수
	///				
	///	@param		bshow	켜진다면 true
	///								꺼진다면 false
	///	@return		없다.
	//-------------------------------------------------------------------------------
	public void ShowMaxRange( bool bshow )
	{
		// Showing turns on the range root as well; hiding turns off only the maximum part.
		if( range == null || range_max == null)
			return ;

		if(bshow)
			range.SetActive(true);

		range_max.SetActive(bshow);
	}

	public void DeleteHeadUp()
	{
		if(null != this.panelRotate)
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelRotate);
		}
	}
	//-------------------------------------------------------------------------------
	/// @brief		ShowRotateUI( bool bShow )
	/// 			유닛 버튼 ( 사거리, 회전 ) UI를 보여주는 함수
	///				
	///	@param		bshow	표시되면 true
	///								아니면 false
	///	@return		없다.
	//-------------------------------------------------------------------------------	
	public void ShowRotateUI(bool bShow)
	{
		if(null == this.unitInfo)
			return;
		
		if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.GUILD_RAID 
			|| Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.STAGE_MAINMENU)
			return;
		
		if (this.kind != 1018)
			return;
		
		if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			this.ShowMinRange(true);
			this.ShowMaxRange(false);
			return;
		}
		
		if(bShow)
		{
			// Any other catapult's rotate UI is closed first, then both buttons send their
			// messages to this unit's baseGO.
			BattleRoomViewer.Instance.OffRotateUICatapult();
			
			panelRotate = NrTSingleton<HeadUpManager>.Instance.GetHeadUp( this.baseGO, "Building/Btn_attack_fov_button");
			UIButton btn1 = UITool.GetControl<UIButtonEx>(panelRotate, "Button1");
			if (null != btn1)
			{
				UIButtonMessage[] msg = btn1.GetComponents<UIButtonMessage>();
				for (int i=0; i<msg.Length; ++i)
				{
					msg[i].target = baseGO;
				}
			}
			
			UIButton btn2 = UITool.GetControl<UIButtonEx>(panelRotate, "Button2");
			if (null != btn2)
			{
				UIButtonMessage[] msg = btn2.GetComponents<UIButtonMessage>();
				for (int i=0; i<msg.Length; ++i)
				{
					msg[i].target = baseGO;
				}
			}
		}
		else
		{
			// Hiding stops the previous target's blink and deletes the head-up panel.
			if (null != prev_targetobj)
			{
				this.prev_targetobj.Blink(false, 0);
			}
			
			DeleteHeadUp();
		}
		
		this.ShowMinRange(bShow);
		this.ShowMaxRange(bShow);
		this.ShowSubRange(bShow);
	}
	
	
	
	/// <summary>
	/// Returns how far the target lies from the current facing, folded into 0–180; a null target
	/// gives 0. With lastAngle 350 and the target at 10, the gap is 340, which folds to 20.
	/// </summary>
	public float GetAngle(TBaseObj target)
	{
		if(target == null)
			return 0;
		
		float radian = Mathf.Atan2(target.CenterPos.x-this.CenterPos.x, target.CenterPos.z-this.CenterPos.z);
		float angle = radian * 180.0f / Mathf.PI;

		float result = Mathf.Abs((this.lastAngle - angle) % 360);
		if(result > 180.0f)
		{
			result = (360.0f - result);
		}
		
		return result;
	}
	
	/// <summary>
	/// Same as the overload above, but for a point. The raw atan2 angle runs from -180 to 180, so
	/// lastAngle 270 with a target at -x gives |360 % 360| = 0.
	/// </summary>
	public float GetAngle(Vector3 targetPos)
	{
		float radian = Mathf.Atan2(targetPos.x-this.CenterPos.x, targetPos.z-this.CenterPos.z);
		float angle = radian * 180.0f / Mathf.PI;
		
		float result = Mathf.Abs((this.lastAngle - angle) % 360);
		if(result > 180.0f)
		{
			result = (360.0f - result);
		}
		
		return result;
	}
	private int lastWorkerGather = 0;
	/// <summary>
	/// The first gather objects are shown and the rest hidden: gather 2 shows "worker_rice_03" and
	/// "worker_rice_02", and any value of 3 or more shows all three. The value is stored in
	/// lastWorkerGather.
	/// </summary>
	public void SetWorkerRice(int gather)	// 0,1,2,3
	{
		if(this.baseGO == null)
			return;

		if(this.workerRice[0] == null)
		{
			this.workerRice[0] = NkUtil.GetChild(this.baseGO, "worker_rice_03");
			this.workerRice[1] = NkUtil.GetChild(this.baseGO, "worker_rice_02");
			this.workerRice[2] = NkUtil.GetChild(this.baseGO, "worker_rice_01");
		}

		for(int i=0; i<this.workerRice.Length; ++i)
		{
			if(this.workerRice[i] != null)
			{
				if(i < gather)
				{
					this.workerRice[i].SetActive(true);
				}
				else
				{
					this.workerRice[i].SetActive(false);
				}
			}
		}

		this.lastWorkerGather = gather;
	}
	
	private float dieAfterTime = 0.0f;
	/// <summary>
	/// Called every OnUpdate. The 2D fade steps by 0.02 per update, not per second. The 3D branch
	/// only acts for kind 1016, where dieAfterTime holds a timestamp.
	/// </summary>
	public void UnitDieVisible()
	{
		if(this.dieAfterTime > 0)
		{
			if(!this.is3DChar)
			{
				this.SetVisiblelity(dieAfterTime > 1 ? 1 : dieAfterTime);
				dieAfterTime -= 0.02f;
			}
			else
			{
				if(this.kind == 1016)
				{
					if(this.dieAfterTime > 0 && this.dieAfterTime + 2.0f < Time.time)
					{
						// Clearing the timestamp first makes the shrink and spring-back run once.
						this.dieAfterTime = 0;
						this.baseGO.transform.localScale *= 0.2f;
						
						Hashtable table = new Hashtable();
						table.Add("time", 0.5f );
						table.Add("scale", new Vector3(1.0f, 1.0f, 1.0f));
						table.Add("easetype", iTween.EaseType.spring );
						iTween.ScaleFrom(baseGO, table );
					}
				}
			}
		}
	}

	private bool unitCullingInit = true;
	private GameObject _transCulling_CastAction = null;
	/// <summary>
	/// Looks up the "eff_cast_action" child once; if it is missing, later calls do nothing.
	/// </summary>
	public void UnitCulling(bool active)
	{
		if(unitCullingInit == true)
		{
			_transCulling_CastAction = NkUtil.GetChild(baseGO, "eff_cast_action");
			
			unitCullingInit = false;
		}
		
		if(_transCulling_CastAction != null)
		{
			_transCulling_CastAction.SetActive(active);
		}
		
	}
	private bool unit2DCullingInit = true;
	private Transform[] _transformArray = null;
	/// <summary>
	/// The child list is taken once, on the first call, so children added later are not toggled.
	/// Index 0 is skipped, since GetComponentsInChildren puts baseGO's own transform first.
	/// </summary>
	public void Unit2DCulling(bool active)
	{
		if(unit2DCullingInit == true)
		{
			_transformArray = baseGO.gameObject.transform.GetComponentsInChildren<Transform>();
			
			unit2DCullingInit = false;
		}
		
		if(_transformArray.Length > 0)
		{
			for(int i = 1; i < _transformArray.Length; i++)
			{
				_transformArray[i].gameObject.SetActive(active);
			}
		}
	}	
	///---------------------- 특별한 죽음의 모션들 -----------------------///
	private void SpecialDieMotion(int kind)
	{
		
		switch (kind)
		{
			case 1027:
			{
				body.gameObject.SetActive(false);
				Transform waste = baseGO.transform.Find("wreckage");
				if (waste != null)
					waste.gameObject.SetActive(true);
				
				if (buildup != null)
					buildup.SetActive(false);
				
				ShowExplosion();
				break;
			}
		}
	}

	///--------------------------- 병사 모션 공격 --------------------////
	private string soldierCastEffName = string.Empty;
	private GameObject soldierCastEff = null;
	private Animator soldierCastAnimator = null;
	private float soldierCastAnimationTime = 1.0f;
	
	/// <summary>
	/// Ten reload states; SoldierReloadEffect picks one from a progress rate.
	/// </summary>
	private string[] soldierCastState = new string[]{"reload_01", "reload_02", "reload_03", "reload_04", "reload_05", "reload_06", "reload_07", "reload_08", "reload_09", "reload_10"};
	
	/// <summary>
	/// Kind 1010 uses the flagman effect and kind 1007 the monk effect. The first nonzero general
	/// skill decides whether the effect is made, and its reuse and cast times set the reload speed.
	/// </summary>
	private void InitSoldierCastEffect()
	{
		if(SimBattleStage.battleRoom == null)
			return;
		
		this.soldierCastEff = null;
		
		switch(kind)
		{
			case 1010:
				this.soldierCastEffName = "eff_cast_flagman";
				break;
				
			case 1007:
				this.soldierCastEffName = "eff_cast_monk";
				break;
		}
		
		if(this.soldierCastEffName != string.Empty && SimBattleStage.battleRoom != null )
		{
			int skill = this.unitInfo.GeneralSkill1;
			if(skill == 0)
				skill = this.unitInfo.GeneralSkill2;
			if(skill == 0)
				skill = this.unitInfo.GeneralSkill3;
			
			if(skill > 0)
			{
				this.soldierCastEff = InstantObjectManager.MakeForce(this.soldierCastEffName, this.Pos, -1, -1, this.baseGO, 1.0f);
				this.soldierCastAnimator = this.soldierCastEff.GetComponentInChildren<Animator>() ;
				
				NrMagicInfo minfo = NrTSingleton<TableMagicInfo>.Instance.Get(skill, SimBattleStage.battleRoom.Type);
				if(minfo != null)
				{
					// Speed is the inverse of the reload interval: with REUSETIME 5 and
					// CASTING_TIME 1 it is 0.25, so a 1 s clip takes 4 s.
					this.soldierCastAnimationTime = 1.0f / (minfo.REUSETIME - minfo.CASTING_TIME);
				}
			}
		}
	}
	
	/// <summary>
	/// The soldierCastEff reference is kept after removal.
	/// </summary>
	public void ReleaseSoldierCastEffect()
	{
		if(this.soldierCastEff != null)
		{
			InstantObjectManager.Remove(this.soldierCastEffName, this.soldierCastEff);
		}
	}
	
	/// <summary>
	/// Plays "attack" from its start at normal speed.
	/// </summary>
	public void SoldierCastEffect()
	{
		if(this.soldierCastAnimator != null)
		{
			this.soldierCastAnimator.speed = 1.0f;
			
			this.soldierCastAnimator.Play("attack", 0, 0);
		}
	}
	
	/// <summary>
	/// The rate is expected to be 0 or more. It maps to a state by truncating rate*10 and clamping
	/// to the last entry: 0.37 gives "reload_04", and 1.0 gives "reload_10".
	/// </summary>
	public void SoldierReloadEffect(float rate)
	{
		
		if(this.soldierCastAnimator != null)
		{
			int index = (int)(rate * 10.0f);
			if(index >= soldierCastState.Length)
				index = soldierCastState.Length - 1;
			
			this.soldierCastAnimator.speed = this.soldierCastAnimationTime;
			this.soldierCastAnimator.Play(this.soldierCastState[index], 0, 0);
		}
	}
	
	///---------------------------- 투석기 회전 -----------------------////
	
	private Vector3 catapultDragPosition = Vector3.zero;
	/// <summary>
	/// Time.time of the last angle request sent; CatapultControl allows one send per 0.5 s after
	/// it.
	/// </summary>
	private float lastCatapultControlTime = 0;
	/// <summary>
	/// Set when a release arrives inside the 0.5 s window; OnUpdate sends it once the window has
	/// passed.
	/// </summary>
	private bool catapultControlPending = false;
	
	/// <summary>
	/// Only client units of kind 1018 aim: the body and fire direction turn toward the drag point.
	/// </summary>
	public void CatapultTargeting(Vector3 pos)
	{
		if (false == this.clientObj)
			return;
		
		if(this.kind == 1018)
		{
			this.catapultDragPosition = new Vector3(pos.x, 0, pos.y);
			
			this.SetDirection(GetTargetAngle(pos), true);
			this.SetFireDirection(GetTargetAngle(pos));
		}
	}
	
	/// <summary>
	/// Sends lastAngle as the aim angle on release, and in solo play also queues it locally two
	/// frames ahead; pressing only starts the aim.
	/// </summary>
	private void CatapultControl(bool isPressed)
	{
		if (false == this.clientObj)
			return;
		
		if( this.kind == 1018 )
		{
			if(isPressed == false)
			{
				// Angle requests are rate limited to one per 0.5 s. A release inside that window
				// is sent once the window has passed.
				catapultControlPending = lastCatapultControlTime + 0.5f > Time.time;
				if(catapultControlPending)
					return;
				else
					lastCatapultControlTime = Time.time;
				
				// subkind keeps the angle truncated to whole degrees, while the request carries
				// the full float value.
				this.subkind = (int)this.lastAngle;
				PROTOCOL.GAME.GS_ATTACK_ANGLE_REQ req = new PROTOCOL.GAME.GS_ATTACK_ANGLE_REQ();
				req.i32RoomID = SimBattleStage.battleRoom.RoomID;
				req.i32BuildID = this.ID;
				req.fAngle = this.lastAngle;
				
				if(SimBattleStage.battleRoom.IsSoloPlay)
				{
					req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
				}
				
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ATTACK_ANGLE_REQ, req);
				
				if(SimBattleStage.battleRoom.IsSoloPlay)
				{
					SimBattleStage.simulator.EnqueSyncMessage(new SimMsgBattleAngle(SimBattleStage.simulator.curSimFrame+2,
					                                                                (int)this.ID, 
					                                                                this.lastAngle));
				}
				
			}
		}
	}
}
