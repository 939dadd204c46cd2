/*
 * Sits on a building in the scene and routes clicks and per-frame work to its TBuildingObj or, in
 * observe mode, to its BattleUnit. OnClick first passes tutorial and guide gates, then acts by the
 * current scene: aggro or range display in battle and RTS, PvP selection, visit selection,
 * observer aggro, or a select/cancel toggle elsewhere. For defense towers, Update turns held
 * rotate-button flags into 10-degree steps and an idle sway. SetDirection rounds the angle,
 * applies it, stores it on the territory record and, after a press once both buttons are up, sends
 * one request to the server.
 */
using PROTOCOL.GAME;
using Simulator;
using System;
using UnityEngine;
using BaseTable;

[AddComponentMenu("TT/TerritoryObject")]
public class TerritoryObject : MonoBehaviour 
{
	/// <summary>
	/// Update does nothing while this is null, but OnClick outside observe mode, OnRelease and
	/// SetDirection use it directly.
	/// </summary>
	private TBuildingObj baseObj = null;	
	/// <summary>
	/// Filled by GetBuildingInfo on its first call and reused afterwards, so a later change of room
	/// type does not refresh it.
	/// </summary>
	private NrBuildingInfo buildingInfo = null;
	
	/// <summary>
	/// Only the OBSERVE branch of OnClick reads this unit.
	/// </summary>
	private BattleUnit battleUnit = null;
	private BattleUnitViewer battleUnitViewer = null;

	public TBuildingObj BaseObj
	{
		set { baseObj = value; }
		get { return baseObj; }
	}

	public BattleUnit Unit
	{
		set { battleUnit = value; }
		get { return battleUnit; }
	}
	
	public BattleUnitViewer UnitViewer
	{
		set { battleUnitViewer = value; }
		get { return battleUnitViewer; }
	}

	/// <summary>
	/// Degrees; Update wraps it after each step and SetDirection stores it through SyncData.Round3.
	/// </summary>
	public float direction;

	/// <summary>
	/// Sway amplitude in degrees; Update flips its sign at each sway, and zero turns the sway off.
	/// </summary>
	public float angle;

	public bool updatePivot = true;

	/// <summary>
	/// 방향 변경용
	/// </summary>
	private float _start;

	/// <summary>
	/// Seconds until the next sway; Start draws 3 to 5, later sways draw 3 to 3.5.
	/// </summary>
	private float _interval;

	private bool isPressedLeft;

	private bool isPressedRight;

	/// <summary>
	/// Wall-clock time of the last rotate step, used to allow one step per 100 ms.
	/// </summary>
	private DateTime lastUpdated;

	/// <summary>
	/// Set by either press handler and cleared by SetDirection when it sends, so a request goes out
	/// only after a press and only once both buttons are released.
	/// </summary>
	private bool pressRotate;

	#region 유니티 함수

	void Start()
	{
		// Each object draws its own first interval, so towers started together sway at different
		// moments.
		_interval = UnityEngine.Random.Range(3.0f, 5.0f);
		lastUpdated = DateTime.Now;
	}

	void OnClick()
	{
		if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnablePickBuilding)			// 해당 건물을 제외한 나머지 건물은 클릭을 막는다.
			return;

		if (!NrTSingleton<NpcGuide>.Instance.IsEnablePickBuilding)							// 가이드 퀘스트 시에 건물을 클릭 할 수 있는지 체크
			return;

		// With the unbeatable option on, only the tutorial's target building kind responds, and
		// clicking it advances the tutorial before the normal handling below.
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsUnbeatable)	// 무적 옵션이 켜졌다면
		{
			if (baseObj.kind != NrTSingleton<QuestManager>.Instance.TutorialInfo.TargetBuildKind)			// 해당 건물이 아니면 클릭을 막는다.
				return;
			else
			{
				NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial();								// 이펙트 지운다.
			}
		}

		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE_ROOM || BattleRoomViewer.IsRTS || NrTSingleton<CUser>.Instance.ReplayMode == CUser.eReplayMode.RM_RTS)
		{
			if (baseObj != null)
			{
				// The user's own building outside observe mode acts only in SOLO battles; client
				// objects or observe mode fall to PvP selection.
				if (baseObj.clientObj == false && NrTSingleton<CUser>.Instance.IsObserveMode == false)
				{
					BoxCollider collider = gameObject.GetComponent<BoxCollider>();
					if (collider == null)
					{
						return;
					}

					if (GameDef.IsNonTargetUnit(baseObj.kind) == true)
						return;

					if (baseObj.objectState == TBaseObj.eObjState.Dead)
						return;

					if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.SOLO)
					{
						// A running battle sends aggro for this building with the user's UID;
						// before the battle starts the click shows the ranges of every unit of the
						// same kind instead.
						if (SimBattleStage.battleRoom.IsBattleRun == true)
						{
							NrTSingleton<TAggro>.Instance.Aggro(baseObj, NrTSingleton<CUser>.Instance.UID);
						}
						else
						{
							baseObj.SelectMotion();
							BattleRoomViewer.Instance.ShowRangeAllUnitUI(false);
							BattleRoomViewer.Instance.ShowRangeAllSameKindUnitUI(true, baseObj.kind);
						}
					}
				}
				// PVP모드일때 다른사람 빌딩 선택 막기
				else
				{
					// In GRADE_PVP_ATTACK rooms, kinds on the quest manager's select-limit list
					// ignore the click.
					if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type == SimBattleRoom.eType.GRADE_PVP_ATTACK)
					{
						for( int i = 0; i < NrTSingleton<QuestManager>.Instance.GetSelectLimitList().Count; ++i)
						{
							if (baseObj.kind == NrTSingleton<QuestManager>.Instance.GetSelectLimitList()[i])
								return;
						}
					}

					baseObj.SelectPvPBuilding();
				}
			}
		}
		else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.VISIT)
		{
			baseObj.SelectInVisit();
		}
        else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.OBSERVE)
        {
			// Observe mode checks battleUnit rather than baseObj, returning for dead units,
			// non-attack objects, bunkers, the listed kinds, kind 3001 before the battle starts,
			// and traps.
			BoxCollider collider = gameObject.GetComponent<BoxCollider>();
			if (collider == null)
			{
				return;
			}
			if (battleUnit.Dead)
				return;

			if (battleUnit.UnitType == GameDef.eUnitType.NONATTACK_OBJECT || battleUnit.UnitType == GameDef.eUnitType.BUNKER)
				return;

			if (battleUnit.Kind == 20 || battleUnit.Kind == 27 || battleUnit.Kind == 2001 || battleUnit.Kind == 2002 || battleUnit.Kind == 2003 || battleUnit.Kind == 17)
				return;

			if (NrTSingleton<BattleRoom>.Instance.IsBattleStarted() == false && battleUnit.Kind == 3001)
				return;

			if (battleUnit.Info.istrap > 0)
				return;


			// One unit holds click aggro at a time: the previous holder is reset unless it is this
			// same unit, which then gets another 40 added with no reset.
			if (NrTSingleton<BattleRoom>.Instance.lastAggroUnit != null)
			{
                // 이전에 어그로 설정되있던 객체의 어그로를 초기화해준다.
				if (NrTSingleton<BattleRoom>.Instance.lastAggroUnit != battleUnit)
				{
					NrTSingleton<BattleRoom>.Instance.lastAggroUnit.ResetAggro();
				}
			}

			// 지정하는 대상이 내 병력일 경우 어그로 설정
			if (!battleUnit.Dead && battleUnit.Kind != 20)
			{
				NrTSingleton<BattleRoom>.Instance.lastAggroUnit = battleUnit;
				battleUnit.AddAggro(40);
			}
		}

		else if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.PATTERN_EDIT) // 패턴 만들기 모드에서는 조건을 안걸어줌
		{
			// While CTerritory holds a temporary building, clicks on existing buildings are
			// ignored.
			if (NrTSingleton<CTerritory>.Instance.GetTempBuildling() != null)
			{
				return;
			}

			if (baseObj.IsShowSelectBuild == true)
				baseObj.CancelSelect();
			else
				baseObj.Select();
			
		}
	}

	void OnRelease()
	{
        baseObj.Release();
	}
	
	/// <summary>
	/// 매 프레임 업데이트
	/// </summary>
	void Update()
	{
		if (baseObj == null)
			return;

		baseObj.OnUpdate();

		if (!GameDef.IsDefenseTower(baseObj.kind))
			return;

		// Both times become milliseconds (10,000 ticks each); with the last step at 5,000 ms, a
		// frame at 5,090 ms does nothing and one at 5,100 ms steps.
		long current = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		long target = lastUpdated.Ticks / TimeSpan.TicksPerMillisecond;
		if (current >= target + 100)
		{
			// Left adds 10 and right subtracts 10, so holding both leaves the angle unchanged; 355
			// + 10 = 365 wraps to 5.
			if (isPressedLeft)
			{
				direction += 10.0f;
				if (direction > 360.0f)
					direction -= 360.0f;
			}
			if (isPressedRight)
			{
				direction -= 10.0f;
				if (direction < 0.0f)
					direction += 360.0f;
			}

			lastUpdated = DateTime.Now;
			// Runs every 100 ms even with no button held, so the first tick after a release is the
			// one that sends the rotate request.
			SetDirection(direction);
		}
		
		if (updatePivot)
		{
			if (angle == 0) return;

			if (Time.time >= _start + _interval)
			{
				// With direction 90 and angle 15 the tower turns to 105, then to 75 at the next
				// sway; the turn takes 0.1 s less than the interval, so it ends before the next
				// sway begins.
				angle = angle * -1;
				_start = Time.time;
				_interval = UnityEngine.Random.Range(3.0f, 3.5f);
				BaseObj.Rotate(direction + angle, _interval - 0.1f);
			}
		}
	}

	#endregion

	/// <summary>
	/// The info type comes from the battle room's type when a room exists, otherwise NONE, but it
	/// only matters on the first call that fills the cache.
	/// </summary>
	private NrBuildingInfo GetBuildingInfo()
	{
		NrBuildingInfoType InfoType = NrBuildingInfoType.NONE;
		if (SimBattleStage.battleRoom != null)
            InfoType = NrTSingleton<TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);

		if (buildingInfo == null)
            buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(baseObj.kind, InfoType);
		return buildingInfo;
	}

	/// <summary>
	/// Press handlers set a held flag and pressRotate; release handlers clear only their own flag
	/// and leave pressRotate for SetDirection to consume.
	/// </summary>
	private void OnPressRotateLeft(GameObject sender)
	{
		isPressedLeft = true;
		pressRotate = true;
	}
	private void OnPressRotateRight(GameObject sender)
	{
		isPressedRight = true;
		pressRotate = true;
	}
	private void OnReleaseRotateLeft(GameObject sender)
	{
		isPressedLeft = false;
	}
	private void OnReleaseRotateRight(GameObject sender)
	{
		isPressedRight = false; 
	}

	/// <summary>
	/// Leaves pressRotate set, so a pending send still happens on the next SetDirection in MAIN or
	/// RTS.
	/// </summary>
	public void ReleaseRotate()
	{
		isPressedLeft = false;
		isPressedRight = false;
	}
	public void SetDirection( float _direction)
	{
		direction = SyncData.Round3(_direction);
		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.MAIN)
		{
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(BaseObj.IDX);
			BaseObj.SetDirection(direction, false);
			if (building != null)
				building.subkind = (int)direction;


			// In MAIN the rotation is saved with GS_BUILDING_ROTATE_SET_REQ once the buttons are
			// released.
			if(isPressedLeft == false && isPressedRight == false && pressRotate)
			{
				pressRotate = false;
				GS_BUILDING_ROTATE_SET_REQ req = new GS_BUILDING_ROTATE_SET_REQ();
				req.BIDX = BaseObj.IDX;
				req.Angle = direction;
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILDING_ROTATE_SET_REQ, req);
			}
		}
		else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BASE_EDIT
			|| Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.ROOM_CREATE)
		{
			// Edit and room-creation scenes update the local record only and send nothing.
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(BaseObj.IDX);
			BaseObj.SetDirection(direction, false);
			if (building != null)
				building.subkind = (int)direction;
		}
		else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.QUEST_EDIT)
		{
			// Quest editing reads its buildings from CQuestTerritoryEdit instead of CTerritory.
			CTerritoryBuilding building = NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuilding(BaseObj.IDX);
			BaseObj.SetDirection(direction, false);
			if (building != null)
				building.subkind = (int)direction;
		}
		else if(BattleRoomViewer.IsRTS)
		{
            // In RTS the angle goes to the server for frame current + 2, and solo play also queues
            // the same angle message locally for that frame.
            BaseObj.SetDirection(direction, false);

	        if (isPressedLeft == false && isPressedRight == false && pressRotate)
	        {
		        pressRotate = false;
		        GS_ATTACK_ANGLE_REQ req = new GS_ATTACK_ANGLE_REQ();
		        req.i32RoomID = SimBattleStage.battleRoom.RoomID;
		        req.i32BuildID = baseObj.ID;
		        req.fAngle = SyncData.Round3(direction);
                req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
		        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ATTACK_ANGLE_REQ, req);
                if (SimBattleStage.battleRoom.IsSoloPlay == true)
                {
                    SimBattleStage.simulator.EnqueSyncMessage(new SimMsgBattleAngle(SimBattleStage.simulator.curSimFrame + 2, (int)baseObj.ID, req.fAngle));
                }
	        }
		}
        
    }

}
