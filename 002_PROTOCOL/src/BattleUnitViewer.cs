/*
 * Presents one simulator battle unit in the Unity scene and routes simulator callbacks to visuals,
 * audio, UI, packets and event triggers. Create must run first: it pairs the Simulator.BattleUnit
 * with a TBaseObj built by TObjectManager, settles owner and ally flags for the local user,
 * registers the viewer with BattleRoomViewer and attaches a TargetTrailer; nearly every other
 * member dereferences that obj. Update runs per frame. It pushes the position stored by
 * SetPosition into the obj unless a quick-walk dash owns it, refreshes HP bars, ends skill effects
 * once casting stops and advances the cast line, charm-song chain and dash. Get* members read
 * unitData live.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BaseTable;
using Quest;
using PROTOCOL.GAME;
using Simulator;

/// <summary>
/// Instances come from the static Creator factory and stay inert until Create assigns unitData and
/// obj; BattleRoomViewer then finds them by unit ID through GetUnit, which is how one viewer
/// reaches another unit's obj for effects, bullets and trailers.
/// </summary>
public class BattleUnitViewer :  ISimUnitViewer
{
    /// <summary>
    /// Set in Create and never replaced; every Get* accessor and CheckSkillTimeLife read through
    /// it, so they need Create to have run.
    /// </summary>
    private Simulator.BattleUnit		unitData;
    /// <summary>
    /// Owner player UID, copied from the unit in Create and rewritten by TeamChange; IsClientAlly,
    /// ObserveColorSetting, SetTrailerTarget and ActiveMechanicBtn compare against it.
    /// </summary>
    private long            UID;
    /// <summary>
    /// Filled with unit.ID near the end of Create, the same ID used to register this viewer in
    /// BattleRoomViewer.
    /// </summary>
    private short           id;
    private long            idx;
    private TBaseObj        obj;

    /// <summary>
    /// Holds the BoxCollider size captured in Create for General units; it stays Vector3.zero for
    /// every other unit type.
    /// </summary>
    private Vector3         defaultBoxcolScale = Vector3.zero;

    /// <summary>
    /// Last position received through SetPosition; Update copies it into the obj's logic position,
    /// and Skill_QuickWalk uses it as the dash start.
    /// </summary>
    private Vector3         pos = Vector3.zero;
    /// <summary>
    /// Stored together with pos whenever pos changes.
    /// </summary>
    private Vector3         steeringTarget = Vector3.zero;
    /// <summary>
    /// Tracks the last command given by Stop, Move, Attack, Die or RemoveUnit; Update re-aims the
    /// obj only while this is move.
    /// </summary>
    private eState          state;
    /// <summary>
    /// Head-up panel fetched on the first ShowCollectCount call and reused by later calls.
    /// </summary>
    private GameObject      panelCollect = null;
    /// <summary>
    /// Three fill-level markers found under the building body in Create (capacity_01 to
    /// capacity_03); ChangeResourceCapacity hides them all and then shows at most one.
    /// </summary>
    private Transform[]     resource_capacity = new Transform[3];
    public TargetTrailer target_trailer { get; set; }
	/// <summary>
	/// Starts true and is only read and written through SetCullingFlag and GetCullingFlag.
	/// </summary>
	private bool		bCullingFlag = true;
	/// <summary>
	/// Pairs a spawned skill effect with the end time later passed to
	/// InstantObjectManager.RemoveEndPlay when casting stops.
	/// </summary>
	private class EffectSkillLifeData
	{
		public GameObject effect;
		public float endTime;
	}
	private enum eState
	{
		idle = 0,
		move = 1,
		attack = 2,
	}
	/// <summary>
	/// Effects created by ShowEffectKey, keyed by "prefab.key"; a key maps to at most one live
	/// effect because an existing one is removed before a new one is added.
	/// </summary>
	private Dictionary<string, GameObject> effectKeyShow = new Dictionary<string, GameObject>();
	/// <summary>
	/// Effects from ShowEffectSkillTime that stay alive until CheckSkillTimeLife sees the unit dead
	/// or no longer casting.
	/// </summary>
	private List<EffectSkillLifeData> effectSkillTimeList = new List<EffectSkillLifeData>();
	private float boxcol_checktime;
	/// <summary>
	/// Timestamps from Time.realtimeSinceStartup that throttle SetEventUnitDistanceCheck and
	/// SetEventUnitSkillEnableCheck to about one event per second each.
	/// </summary>
	private float distace_checktime;
	private float skilluse_checktime;
    /// <summary>
    /// True while a quick-walk dash drives the logic position; Update then skips copying pos into
    /// the obj so the two writers do not fight.
    /// </summary>
    private bool nonAgentPos;
    /// <summary>
    /// Sets the same values as the field initializers; skill_QuickWalkMoveComplete true means no
    /// dash segment is in progress.
    /// </summary>
    public BattleUnitViewer()
    {
        skill_prefName = string.Empty;
		skill_QuickWalkTime = -1;
		skill_QuickWalkMoveComplete = true;
    }

	/// <summary>
	/// Factory matching the ISimUnitViewer creation pattern; the returned viewer has no obj until
	/// Create is called.
	/// </summary>
	public static ISimUnitViewer Creator()
	{
		return ( new BattleUnitViewer() );
	}
	public short ID
	{
		get
		{
			return ( this.id );
		}
	}
    public long IDX
    {
        get
        {
            return (this.idx);
        }
    }
    public TBaseObj get_obj()
    {
        return (this.obj);
    }

    //일반몬스터 따라오는 유닛 수.
    public void SetGeneralFollowUnitList( System.Collections.Generic.Dictionary<int, float> GeneralFollowUnitRate)
    {
        // Only the local user's units may change the shared follow-rate table, and only for a kind
        // that already has an entry in AllGeneral_FollowUnitRate; any other kind is ignored rather
        // than added.
        if (false == NrTSingleton<CUser>.Instance.IsOwnerUserID(UID))
        {
            return;
        }

        if (false == BattleRoomViewer.Instance.AllGeneral_FollowUnitRate.ContainsKey(obj.kind))
        {
            return;
        }

        // Replaces the whole per-kind dictionary reference, so every unit of this kind reads the
        // same new rates.
        BattleRoomViewer.Instance.AllGeneral_FollowUnitRate[obj.kind] = GeneralFollowUnitRate;
    }

    public void SizeUpBoxCollider( Vector3 scale )
    {
        // A zero scale is treated as "leave the collider as it is".
        if (scale == Vector3.zero)
        {
            return;
        }
        if (obj.baseGO.gameObject == null)
        {
            return;
        }

        // Only a BoxCollider on the base object is resized; any other collider type or none leaves
        // the method without effect. The size is in the collider's local space.
        BoxCollider box = obj.baseGO.gameObject.collider as BoxCollider;
        if (box == null)
        {
            return;
        }

        box.size = scale;
    }

    public void SetPositionForce(Vector3 pos)
    {
        // Moves the transform directly without touching this.pos.
        obj.baseGO.transform.position = pos;
        // Because the logic position is reset to zero here, the next Update sees it differ from
        // this.pos (unless pos is also zero) and writes pos back into the obj.
        obj.SetLogicPosition(Vector3.zero);			//renewal
    }
    public void SetPosition(Vector3 pos, Vector3 steeringTarget)
    {
        // An unchanged position leaves steeringTarget unchanged too, even if a new target was
        // passed; nothing is applied to the obj until Update runs.
        if (pos != this.pos)
        {
            this.pos = pos;
            this.steeringTarget = steeringTarget;
        }
    }

    public void Update()
    {
        // The trailer is advanced before the kind check below, so even kind 1025 keeps its trailer
        // updated.
        if (this.target_trailer != null)
        {
            this.target_trailer.update();
        }

        // Kind 1025 returns here, skipping position sync, the HP bar, skill-effect expiry and
        // UpdateSpecialEffect for this unit.
        if( obj.kind == 1025 )
        {
            //렌더 순서 관련 처리 하지 않는다.
            return;
        }

        // The sync is skipped while nonAgentPos is set, because Skill_QuickWalk_Update writes the
        // logic position itself during a dash.
        if( !nonAgentPos && obj.GetLogicPosition() != pos )
        {
            obj.SetLogicPosition( pos );

            // 서버->서버 포지션 보간에서 보정 중이라면 방향도 보정하도록 한다.
            if (this.state == eState.move)
            {
                obj.LookAt(obj.GetLogicPosition(), false);
            }
        }

		// Controllable units feed the distance event (throttled inside SetEventUnitDistanceCheck)
		// with their position truncated to int, e.g. x 12.7 and z 4.2 give 12 and 4.
		if(obj.canControl > 0)
		{
			SetEventUnitDistanceCheck(obj.owner_uid, obj.kind, (int)obj.Pos.x, (int)obj.Pos.z);

            //살아 있는 유닛이면서 RTS 타입의 모드에서만 체력바를 강제로 묻히게 보이게 해준다
            if ( (BattleRoomViewer.IsRTS == true) &&  (obj.isVisible ==true) )
            {
                if (obj.unitInfo.Type == (int)GameDef.eUnitType.Soldier ||
                    obj.unitInfo.Type == (int)GameDef.eUnitType.General ||
                    obj.unitInfo.Type == (int)GameDef.eUnitType.WORKER   )
                {
                    // A duration of 1,000,000 is passed and re-sent every frame, so the bar is
                    // refreshed for as long as the RTS, visibility and unit-type conditions hold.
                    float fTime = 1000000.0f;
                    ShowHP(this.GetHP(), GetMaxHp(), fTime);
                }
            }
		}

		// Runs after position sync so that skill effects are ended in the same frame casting
		// stops, then the continuous effects are advanced.
		CheckSkillTimeLife();
        UpdateSpecialEffect();
	}
    public void Create( Simulator.BattleUnit unit )
    {
        this.UID = unit.UID;
		this.unitData = unit;

        // bOwner marks the local user's unit and bAlly marks the local user's side; both are
        // passed to TObjectManager and bOwner also decides whether the target trailer is created
        // hidden.
        bool bOwner = false;
        bool bAlly = false;
        // A null player means the local user is not a participant of this room, which is the only
        // path where replay and observer rules apply.
        Simulator.BattlePlayer cPlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (null == cPlayer)
        {
            // 리플레이 
            Simulator.BattlePlayer cPlayerB = SimBattleStage.battleRoom.GetPlayer(GlobalFunc.SharedReplayUser);
            // In that path the shared replay user's units, or the room chief's units, are shown as
            // owned and allied.
            if (null != cPlayerB && unit.UID == cPlayerB.uid)
            {
                bOwner = true;
                bAlly = true;
            }
            else if (SimBattleStage.battleRoom.ChiefUID == unit.UID)    // 옵저버 
            {
                bOwner = true;
                bAlly = true;
            }
        }

        // The ordinary ownership check; it cannot undo bOwner already set by the replay or
        // observer branch.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(unit.UID) && bOwner == false)
        {
            bOwner = true;
        }

        // Same team ID as the local user makes the unit allied; in replay or observe mode
        // GetTeamID is called for a non-participant UID.
        if (SimBattleStage.battleRoom.GetTeamID(NrTSingleton<CUser>.Instance.UID) == unit.TeamID)
        {
            bAlly = true;
        }

        // Observer mode unit alley check
        if (NrTSingleton<CUser>.Instance.IsObserveMode && SimBattleStage.battleRoom.Type == SimBattleRoom.eType.eTUTORIAL_RTS && unit.UID != -1L)
        {
            bAlly = true;
        }
        
        // Buildings, walls and supply depots go through the building table; everything else takes
        // the unit path below.
        if ( unit.UnitType == GameDef.eUnitType.Building || unit.UnitType == GameDef.eUnitType.WALL ||
            unit.UnitType == GameDef.eUnitType.SUPPLY_DEPOT)
        {
            // The building table type follows the room type; SIEGE is kept when no room exists.
            NrBuildingInfoType type = NrBuildingInfoType.SIEGE;
            if( SimBattleStage.battleRoom != null )
                type = NrTSingleton<TableBuildingInfo>.Instance.GetInfoType( SimBattleStage.battleRoom.Type );

            int MaxLevel = NrTSingleton<TableBuildingInfo>.Instance.GetBuildingMaxLevel(unit.Kind, type);
            if (MaxLevel <= 0)
            {
                NDebug.LogError("BuildingInfo not have level data " + unit.Kind + " " + unit.Level);
            }
            // The level is clamped to the table maximum, e.g. unit level 7 with MaxLevel 5 becomes
            // 5. If MaxLevel is 0 or less the logged error is followed by a lookup at that level.
            int Level = (unit.Level > MaxLevel) ? MaxLevel : unit.Level;

            NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(unit.Kind, Level, type);
            // Without a table row Create returns here, before obj exists, so the viewer is never
            // registered in BattleRoomViewer and no trailer is made.
            if (info == null)
            {
                NDebug.LogError("BuildingInfo is null " + unit.Kind + " " + Level);
                return;
            }

            obj = TObjectManager.CreateBuilding(unit.UID, unit.ID, unit.IDX, unit.createPos.x, unit.createPos.z, unit.Kind, unit.SubKind, Level, bAlly, bOwner, (int)GameDef.GetBattleType(SimBattleStage.battleRoom.Type));
            // For these listed kinds the upgrade marker is shown as soon as the unit reports
            // IsBuild.
            if (unit.Kind == 1000 || unit.Kind == 1001 || unit.Kind == 1002 || unit.Kind == 9 || unit.Kind == 41 ||
                unit.Kind == 998 || unit.Kind == 999 || unit.Kind == 1003 || unit.Kind == 997)
            {
                if (unit.IsBuild)
                    ((TBuildingObj)obj).ShowUpgrade(true);
            }

			// BuildStatus 4 is the state that turns on the reinforce marker.
			if (unit.BuildStatus == 4)
			{
				((TBuildingObj)obj).ShowReinforce(true);
			}

            // Traps are hidden entirely in ONLY_BASE rooms, and there the local owner's traps with
            // SubKind 0 are also switched inactive; in RTS battles enemy traps are drawn at 0.4
            // visibility instead.
            if( unit.isTrap )
            {
                if (BattleRoomViewer.Type == SimBattleRoom.eType.ONLY_BASE)
                {
	                obj.Show( false );		// 덫은 내성에서 숨겨져 있아야 합니다.
					if (NrTSingleton<CUser>.Instance.IsOwnerUserID(unit.UID) && unit.SubKind == 0)
					{
						((TBuildingObj)obj).set_trap_active(false);
					}
                }
                else if (BattleRoomViewer.BattleType == SimBattleRoom.eBattleType.RTS && bAlly == false)
                {
                    obj.SetVisiblelity(0.4f);
                }
            }

            // The territory component gets a back reference to this viewer; its direction is set
            // further down, after resource markers are found.
            TerritoryObject territory = obj.baseGO.GetComponent<TerritoryObject>();
            if( territory != null )
                territory.UnitViewer = this;

            // A missing child leaves that slot null, which makes ChangeResourceCapacity stop
            // before showing any marker.
            if( null != obj.body )
            {
                resource_capacity[0] = NkUtil.GetChild(obj.body.transform, "capacity_01");
                resource_capacity[1] = NkUtil.GetChild(obj.body.transform, "capacity_02");
                resource_capacity[2] = NkUtil.GetChild(obj.body.transform, "capacity_03");
            }

            // Kinds 0 and 4 show their initial fill level straight away from the room's saved
            // resources and farm total.
            if (unit.Kind == 0 || unit.Kind == 4 )
            {
                ChangeResourceCapacity(SimBattleStage.battleRoom.ResourceSaved, SimBattleStage.battleRoom.FarmTotal);
            }

            if (territory != null)
            {
                territory.SetDirection(unit.GetAngle());
            }
        }
        else if ( obj == null )
        {
            // Beacon units are created with observe type 1, all others with 0.
            int nObserveType = 0;
            if( unit.isBeaconUnit )
                nObserveType = 1;
            obj = TObjectManager.CreateUnit(unit.UID, unit.ID, unit.createPos.x, unit.createPos.z, unit.Kind, nObserveType, unit.Level, bAlly, bOwner, ( int )GameDef.GetBattleType( SimBattleStage.battleRoom.Type ));

            // 유닛 머리 위치 추출.
            tk2dSprite child = obj.baseGO.GetComponentInChildren<tk2dSprite>();
            // hpPos is the head position: 0.15 below the first tk2dSprite child if there is one,
            // otherwise 0.2 above the object's position; it is only used as the spawn point of the
            // general-drop effect.
            Vector3 hpPos = Vector3.zero;
            if (child != null)
            {
                hpPos = new Vector3(child.transform.position.x, child.transform.position.y - 0.15f, child.transform.position.z);
            }
            else
            {
                hpPos = new Vector3(this.obj.Pos.x, this.obj.Pos.y + 0.2f, this.obj.Pos.z);
            }

            // Workers keep the facing TObjectManager gave them; all other units get an initial
            // facing here.
            if( unit.UnitType != GameDef.eUnitType.WORKER )
            {
                // 초기 방향을 진형으로 해서 가장 반대편으로 바라보게 함
                if (bAlly)
                {
                    // Allies in RTS battles face the point x=0 on their own z row; in other battle
                    // types they face the map centre cell, e.g. CELL_NUM 64 gives (32, 0, 32).
                    Vector3 target = SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS ? new Vector3(0, 0, obj.Pos.z) : new Vector3(TerritoryMap.CELL_NUM / 2, 0, TerritoryMap.CELL_NUM / 2);
                    this.obj.LookAt(target, true);
                }
                else
                {
                    // Enemies face a random map cell, chosen with the float Range overload.
                    float x = UnityEngine.Random.Range(0, TerritoryMap.CELL_NUM);
                    float y = UnityEngine.Random.Range(0, TerritoryMap.CELL_NUM);

                    this.obj.LookAt(new Vector3(x, 0, y), false);
                }
            }

            // Generals are registered in PvPGeneralUnitPlan and their collider size is remembered
            // before any SizeUpBoxCollider call changes it.
            if (unit.UnitType == GameDef.eUnitType.General )
            {
                NrTSingleton<PvPGeneralUnitPlan>.Instance.AddGeneral(obj.ID);

                BoxCollider box = obj.baseGO.gameObject.collider as BoxCollider;
                if (box != null)
                {
                    defaultBoxcolScale = box.size;
                }

                // In RTS rooms the drop effect lasts 1.5 and is parented to the unit; the side UI
                // effect is played only for the local client's own object.
                if( BattleRoomViewer.IsRTS )
                {
                    InstantObjectManager.Make("Prefabs/Effects/eff_cast_generaldrop", hpPos, 1.5f, obj.baseGO);

                    if (obj.clientObj == true)
                    {
                        AttackMainPvPDlg attackmainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
                        attackmainDlg.ShowGeneralUIEffect(unit.Kind, "Prefabs/Effects/eff_ui_generaldrop");
                    }
                }
            }           
        }

        // Units whose info has a buff object kind start in the ABILITY_FOLLOW animation, for
        // buildings and units alike.
        if( unit.Info.BuffObjectKind > 0 )
            obj.PlayAnimation( GameDef.eAni.ABILITY_FOLLOW );

        // Registration happens last, after obj is fully set up, so other viewers that look this
        // unit up by ID find a complete obj.
        id = unit.ID;
        obj.IsSummonUnit = unit.isSummonUnit;

        BattleRoomViewer.Instance.AddUnit(unit.ID, this);
		// Raised on every successful Create, building or unit.
		BattleRoomViewer.Instance.simReadyDeployReserveUnit = true;

        this.CreateTargetTrailer( bOwner );
    }
    public void CreateTargetTrailer(bool bOwner)
    {
        // The trailer hangs from the obj's dm_attack transform; the second argument is true for
        // units the local user does not own.
        this.target_trailer = new TargetTrailer(this.obj.dm_attack.transform, !bOwner);
    }

    public void ShowAggro(int aggro)
    {
        NrTSingleton<TAggro>.Instance.Aggro(this.obj, NrTSingleton<CUser>.Instance.UID);
    }
    public void SetAggro(long aggroPlayerUid)
    {
        NrTSingleton<TAggro>.Instance.Aggro(this.obj, aggroPlayerUid);
    }
    public void Blink(bool run, float value)
    {
        this.obj.Blink(run, value);
    }
    public void BuildUp(bool bShow)
    {
        this.obj.BuildUp(bShow);
    }
    public void ShowAttackLimit(int value)
    {
        this.obj.ShowAttackLimit(value);
    }
    public void ShowRange(bool bShow)
    {
        this.obj.ShowRange(bShow, false);
    }
    public void ShowRange(float time)
    {
        this.obj.ShowRange(time, false);
    }
    public void Rotate(float angle, float time)
    {
        this.obj.Rotate(angle, time);
    }
    /// <summary>
    /// Only kind 3001 reacts; for it the object is shown.
    /// </summary>
    public void ShowGoldBox()
    {
        if (this.obj.kind == 3001)
            this.obj.Show(true);

    }

	public void AddMoatList()
	{
		// Non-moat kinds return here; the cast below requires the moat obj to be a TBuildingObj.
		if (GameDef.IsMoat(obj.kind) == false)
		{
			return;
		}

		MonoBehaviourSingleTon<TMoatManager>.Instance.AddMoatList((TBuildingObj)(obj));
	}
    public void RemoveUnit()
    {
        // Aggro is cleared before the obj is removed so TAggro still receives the live obj
        // reference.
        this.ResetAggro();
        this.obj.RemoveUnit();

        this.state = eState.idle;

		// Only drops references to the cast line and charm-song objects; the effects themselves
		// are not destroyed here.
		ReleaseSpecialEffect();
    }
    public void Kill( short targetID )
    {
        // Only the local owner reports kills, so each client sends at most its own count.
        if( obj.owner_uid == NrTSingleton<CUser>.Instance.UID )
        {
            Simulator.BattlePlayer UserData = SimBattleStage.battleRoom.GetPlayer(obj.owner_uid);
            if (UserData != null)
            {
                GS_PVP_KILLCOUNT_NFY kill_count = new GS_PVP_KILLCOUNT_NFY();
                kill_count.RoomID = SimBattleStage.battleRoom.RoomID;

                // The reported count is the sum of four categories, e.g. 3 soldiers, 1 general, 0
                // workers and 2 buildings give KillCnt 6.
                kill_count.KillCnt = UserData.GetKillUnit(GameDef.eUnitType.Soldier) +
                                    UserData.GetKillUnit(GameDef.eUnitType.General) +
                                    UserData.GetKillUnit(GameDef.eUnitType.WORKER) +
                                    UserData.GetKillUnit(GameDef.eUnitType.Building);

                PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_KILLCOUNT_NFY, kill_count);
            }
        }
    }
    public void SetRunAwayMotion(bool val)
    {
        if( this.obj == null || this.obj.baseGO == null )
        {
            return;
        }

        this.obj.isRunAwayMotion = val;     
    }   
    public void Die()
    {
        // Packets and the aggro reset happen before the null guard, so they are attempted even
        // when no scene object is left to animate.
        this.DieEventPacket();
        this.ResetAggro();
        if (this.obj == null || this.obj.baseGO == null)
        {
            return;
        }
        // The base object is forced active before Die so the death is played on an active object
        // even if it had been hidden.
        this.obj.baseGO.SetActive(true);

		// Controllable units are taken out of the camera's multi-selection list so a dead unit
		// cannot stay selected.
		if (this.obj.canControl > 0)
		{
			MainCameraController cameraController = GlobalFunc.GetCamera();
			List<GameObject> selectGameObjs = cameraController.Get_SelectGameObjList();
			for (int i = 0; i < selectGameObjs.Count; ++i)
			{
				if (selectGameObjs[i] == this.obj.baseGO)
				{
					selectGameObjs.Remove(selectGameObjs[i]);
				}
			}
		}

        this.obj.Die();

        this.state = eState.idle;

		// Skill effects are ended first, then the special-effect references are dropped.
		CheckSkillTimeLife();
		ReleaseSpecialEffect();
    }

    public void DieEventPacket()
    {
        // Only the BATTLE scene sends these packets, so replays and other scenes never report
        // deaths.
        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.BATTLE)
        {
            return;
        }

        NrUnitInfo unit_info = NrTSingleton<TableUnitInfo>.Instance.Get(obj.kind, SimBattleStage.battleRoom.Type);

		// All three packets below are limited to ONLY_BASE rooms, and which ones go out depends on
		// the unit table type and the ally and client flags.
		if( SimBattleStage.battleRoom.Type == SimBattleRoom.eType.ONLY_BASE )
		{
			// Building deaths send their IDX and kind so the server knows which building was
			// destroyed.
			if (unit_info.Type == ( int )GameDef.eUnitType.Building)
			{
				GS_BUILD_DESTROY_REQ req = new GS_BUILD_DESTROY_REQ();
				req.Idx = this.obj.IDX;
				req.BuildKind = this.obj.kind;

				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_DESTROY_REQ, req);
			}

			// Enemy units of table type 2 send a destroy request that carries only the kind.
			if( !this.obj.teamAlly && unit_info.Type == 2 )
			{
				GS_BUILD_DESTROY_REQ req1 = new GS_BUILD_DESTROY_REQ();
				req1.BuildKind = this.obj.kind;

				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_DESTROY_REQ, req1);
			}

			// The local client's own units of table type 2 send a general-death notice with the
			// kind.
			if( this.obj.clientObj == true && unit_info.Type == 2 )
			{
				GS_GENERAL_DIE_NFY req = new GS_GENERAL_DIE_NFY();
				req.DieKind = this.obj.kind;
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GENERAL_DIE_NFY, req);
			}
		}
    }

    public void ResetAggro()
    {
        NrTSingleton<TAggro>.Instance.Remove(this.obj);
    }

    public void Stop()
    {
        this.state = eState.idle;
        this.obj.Stop();
    }
    public void Move()
    {
        this.state = eState.move;
        this.obj.Move();
    }
    public void Attack(short id, bool playAttackSound)
    {
        // The state becomes attack even when the target ID has no viewer; in that case no attack
        // is played.
        this.state = eState.attack;

        BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(id);
        if( target != null )
            this.obj.Attack( target.obj, playAttackSound );
    }
    public void ShowHP( float hp, float MaxHP, float time )
    {
        // The ratio assumes MaxHP is positive; with hp 0 it stays 0 and the bar shows empty.
        float ratio = hp / MaxHP ;

        // A tiny positive ratio is raised to 1% so a nearly dead unit still shows a sliver, e.g.
        // hp 3 of 1000 gives 0.003, which becomes 0.01.
        if (ratio > 0 && ratio < 0.01f)
        {
            ratio = 0.01f;
        }
        this.obj.ShowHP( ratio, time );
    }

    public void ShowRiceHit(int hp, int maxhp)
    {
        if( this.obj is TBuildingObj )
        {
            // Integer percentage, truncated: 250 of 1000 gives 25, 999 of 1000 gives 99.
            int ratio = ( hp * 100) / maxhp ;

            ((TBuildingObj)this.obj).ShowRiceHpAction( ratio );
        }
    }

    public void Hit(int attackerKind, int hp, int maxhp, int lootResource, int damage, bool playHitSound)
    {
        // The loot amount is stored on the building before the hit so the hit handling can use it
        // for the coin drop.
        if( this.obj is TBuildingObj )
            ((TBuildingObj)this.obj).DropCoin = lootResource;

        this.obj.Hit(attackerKind, hp, maxhp, damage, playHitSound);
    }
    public void OpenGate()
    {
        this.obj.OpenGate();
    }
    public void Heal( short target_id )
    {
        // An unknown target ID does nothing; only TUnitObj healers play the heal.
        BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(target_id);
        if (target == null)
            return;

        if( this.obj is TUnitObj )
            ((TUnitObj)this.obj).Heal(target.obj);;
    }

    public void Deceive(short target_id)
    {
        if( this.obj is TUnitObj )
            ((TUnitObj)this.obj).Deceive(null);
    }
    public void BeDeceived(bool show)
    {
        if( this.obj is TUnitObj )
            ((TUnitObj)this.obj).BeDeceived(show);
    }

    public void Knockback( Vector3 pos, float distance, float speed )
    {
        NDebug.Log("Knockback");
        // Only unit objects are knocked back; buildings ignore it.
        if( this.obj is TUnitObj )
        {
            this.obj.Knockback(pos, distance, speed);
        }
    }

    public void ShowBullet( short target_id, Vector3 targetPos, int hitCode )
    {
        NrHitInfo Hit = NrTSingleton<TableHitInfo>.Instance.Get(hitCode);
        // A hit whose bullet prefab name is "NONE" has no visible projectile, so nothing is
        // spawned.
        if (Hit.bulletPrefName == "NONE")
        {
            return;
        }
        
        // The target must still have both a viewer and an obj, otherwise no bullet is shown.
        BattleUnitViewer targetViewer = BattleRoomViewer.Instance.GetUnit(target_id);
        if (targetViewer == null)
        {
            return;
        }
        TBaseObj target = targetViewer.get_obj();
        if (target == null)
        {
            return;
        }

        this.obj.ShowBullet(target, targetPos, hitCode);
    }

    public void ShowBullet( int hitCode, Simulator.BattleBullet bullet )
    {
        this.obj.ShowBullet(hitCode, bullet);
    }

    public void ShowDropUnit( Vector3 pos, int kind, long uid )
    {
        UnitDrop.Instance.UnitDropEnd(pos, kind, uid, this.obj.baseGO);
    }

    public void SetCatapultAngle( Vector3 pos )
    {
        // Only kind 1018 has a fire direction; the angle is stored in lastAngle before it is
        // applied.
        if( obj.kind != 1018 )
            return;

        TUnitObj catapult = (TUnitObj)obj;
        catapult.lastAngle = catapult.GetTargetAngle(pos);
        catapult.SetFireDirection(catapult.lastAngle);
    }

    public void ChangeCatapultTargetBlink( long targetID, long newtargetID )
    {
        if( obj.kind != 1018 )
            return;

        TUnitObj catapult = ( TUnitObj ) obj;
        catapult.ChangeCatapultTargetBlink(targetID, newtargetID);
    }

    public void Show( bool isshow )
    {
        this.obj.Show(isshow);
    }

    /// <summary>
    /// Both the local player and this unit's owner must be participants with the same teamID; in
    /// replays or for a non-participant the result is false, so callers pick enemy variants.
    /// </summary>
    private bool IsClientAlly()
    {
        if( NrTSingleton<CUser>.Instance != null )
        {
            Simulator.BattlePlayer cPlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            Simulator.BattlePlayer cTargetPlayer = SimBattleStage.battleRoom.GetPlayer(UID);
            if (cPlayer != null && cTargetPlayer != null && cPlayer.teamID == cTargetPlayer.teamID)
            {
                return true;
            }
        }
        return false;
    }

    public void ShowEffectEndTime( string prefName, Vector3 position, float scale, float time, float endTime, short id )
    {
        GameObject owner = null;
        // An id of -1 means the effect is not attached to any unit; otherwise it is parented to
        // that unit's base object.
        if( id != -1 )
        {
            BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(id);
            owner = target.obj.baseGO;

            // Vector3.down is used as a marker meaning "place at the owner's centre", so a genuine
            // position of (0,-1,0) cannot be passed.
            if (position == Vector3.down)
                position = target.obj.CenterPos;
        }
        
        // Seen from an enemy client, these two prefabs swap to their "_enemy" variants, e.g.
        // "Prefabs/Effects/arrowshower" becomes "Prefabs/Effects/arrowshower_enemy".
        if( IsClientAlly() == false )
        {
            if( "Prefabs/Effects/eff_skill_wideheal" == prefName )
            {
                prefName += "_enemy";
            }
            else if ("Prefabs/Effects/arrowshower" == prefName)
            {
                prefName += "_enemy";
            }
        }

        InstantObjectManager.MakeWideMagic(prefName, position, time, endTime, owner, scale, false);
    }

    public void ShowEffect( string prefName, Vector3 position, float scale, float time, short id )
    {
        GameObject owner = null;
        if( id != -1 )
        {
            BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(id);
            owner = target.obj.baseGO;

            if(position == Vector3.down)
                position = target.obj.CenterPos;
        }

        // Same placement rules as ShowEffectEndTime but with no end time and no enemy variant
        // swap.
        InstantObjectManager.MakeWideMagic(prefName, position, time, owner, scale);
    }

	public void ShowEffectLook( string prefName, Vector3 posOwner, Vector3 posTarget, float scale, float time, short id )
	{
		GameObject owner = null;
		if( id != -1 )
		{
			BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(id);
			owner = target.obj.baseGO;

			if(posOwner == Vector3.down)
				posOwner = target.obj.CenterPos;
		}
		
		if( IsClientAlly() == false )
		{
			// Only this prefab has an enemy variant in this method.
			if( "Prefabs/Effects/eff_skill_moneymany" == prefName )
			{
				prefName += "_enemy";
			}
		}

        // The spawned effect replaces owner as the local reference, and is then turned toward
        // posTarget.
        owner = InstantObjectManager.MakeWideMagic(prefName, posOwner, time, owner, scale);
        if( owner != null )
        {
            owner.transform.LookAt(posTarget);
        }
	}
	
	public void ShowEffectLookAllyColor( string prefName, Vector3 posOwner, Vector3 posTarget, int teamID, float scale, float time, short id )
    {
        // Uses one scale for both X and Z and no filter string.
        ShowEffectLookAllyColor(prefName, posOwner, posTarget, teamID, scale, scale, time, id, string.Empty);
    }
    
    public void ShowEffectLookAllyColor( string prefName, Vector3 posOwner, Vector3 posTarget, int teamID, float scaleX, float scaleZ, float time, short id )
    {
        ShowEffectLookAllyColor(prefName, posOwner, posTarget, teamID, scaleX, scaleZ, time, id, string.Empty);
    }
	
	/// <summary>
	/// Spawns a team-tinted, ground-aligned effect; unlike the other effect methods, the
	/// Vector3.down marker resolves to this viewer's own centre, not the target's.
	/// </summary>
	public void ShowEffectLookAllyColor( string prefName, Vector3 posOwner, Vector3 posTarget, int teamID, float scaleX, float scaleZ, float time, short id, string containStr )
    {
        GameObject owner = null;
        if( id != -1)
        {
            BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit( id );
            owner = target.obj.baseGO;
        }

		if(posOwner == Vector3.down)
        {
			posOwner = this.obj.CenterPos;
			// The target is levelled to the new origin so the later LookAt does not tilt the
			// effect.
			posTarget.y = posOwner.y;
        }

        owner = InstantObjectManager.MakeEffectInActiveString( prefName, posOwner, time, 0f, owner, 1f, containStr );
        if( owner != null )
        {
			// Setting the target height to the effect's own height keeps LookAt a rotation about
			// the vertical axis only.
			posTarget.y = owner.transform.position.y;
            owner.transform.LookAt(posTarget);
        }

        // Default colour is red; it turns blue when the local participant's team matches teamID,
        // outside replays only.
        Color TeamColor = new Color(200f/255f, 0f/255f, 1f/255f, 1f);

        // 진영 색상.
        if( Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.REPLAY )
        {
            Simulator.BattlePlayer cPlayer = SimBattleStage.battleRoom.GetPlayer( NrTSingleton<CUser>.Instance.UID );
            if(cPlayer != null && cPlayer.teamID == teamID)
            {
                TeamColor = new Color( 0f/255f, 143f/255f, 210f/255f, 1f );//blue
            }
        }

        // In observe mode the chosen colour is replaced by the owner's combat colour.
        this.ObserveColorSetting(ref TeamColor);

        if( owner != null )
        {
            // Y scale is fixed at 1; only X and Z follow the arguments.
            owner.transform.localScale = new Vector3(scaleX, 1f, scaleZ);
            Renderer[] rendererchild = owner.GetComponentsInChildren<Renderer>();
            if( rendererchild != null )
            {
                // _TintColor is set only for the one particle shader named below, while _TeamColor
                // is set on any material that has it. Renderer.material gives each renderer its
                // own material instance.
                for(int i= 0; i<rendererchild.Length;++i)
                {
                    if(rendererchild[i].material.shader.name == "TT/FX/NMEFF_ParticleAdd_AlphaControl_NoZ")
                    {
                        if(rendererchild[i].material.HasProperty("_TintColor"))
                        {
                            rendererchild[i].material.SetColor("_TintColor", TeamColor);
                        }
                    }
                    if(rendererchild[i].material.HasProperty("_TeamColor"))
                    {
                        rendererchild[i].material.SetColor("_TeamColor", TeamColor);
                    }
                }
            }
        }
    }

	public void ShowEffectKey( string prefName, Vector3 position, float scale, float time, float endtime, short id, int key, bool show)
	{
		// The key combines prefab and number, e.g. prefab "Prefabs/Effects/x" with key 3 gives
		// "Prefabs/Effects/x.3".
		string dicKey = string.Format("{0}.{1}", prefName, key.ToString());
		// Any earlier effect under the same key is removed first, so show=false hides it and
		// show=true replaces it, and the Add below cannot meet a duplicate key.
		if(effectKeyShow.ContainsKey(dicKey) == true)
		{
			if( effectKeyShow[dicKey] != null )
			{
				InstantObjectManager.Remove( prefName, effectKeyShow[dicKey] );
				effectKeyShow[dicKey] = null;
			}
			effectKeyShow.Remove(dicKey);
		}

		if( show == false )
			return;

		GameObject owner = null;
		if( id != -1 )
		{
			BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(id);
			// A missing target returns after the old effect has already been removed.
			if( null == target ) return;
			owner = target.obj.baseGO;
		}
		GameObject effWorld = InstantObjectManager.MakeWideMagic(prefName, position, time, endtime, owner, scale, false);
		effectKeyShow.Add( dicKey, effWorld );
	}

	public void ShowEffectSkillTime( string prefName, Vector3 position, float scale, float time, float endtime, short id )
	{
		GameObject owner = null;
		// The marker is resolved to this unit's centre before the target lookup.
		if(position == Vector3.down)
			position = this.obj.CenterPos;
		if( id != -1 )
		{
			BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(id);
			if( null == target ) return;
			owner = target.obj.baseGO;
			if(position == Vector3.down)
			{
				position = target.obj.CenterPos;
			}
		}
		GameObject effWorld = InstantObjectManager.MakeWideMagic(prefName, position, time, endtime, owner, scale, false);
		// Only effects that actually spawned are tracked for CheckSkillTimeLife.
		if(effWorld != null)
		{
			EffectSkillLifeData data = new EffectSkillLifeData();
			data.effect = effWorld;
			data.endTime = endtime;
			effectSkillTimeList.Add(data);
		}
	}

	private void CheckSkillTimeLife()
	{
		if(this.effectSkillTimeList.Count > 0)
		{
			// Tracked effects end as soon as the unit is dead or its simulator data stops casting;
			// while casting continues the list is left as it is.
			if((GameDef.IsTargetDead(this.unitData)) || (this.unitData.Casting == false))
			{
				for(int i = 0; i < this.effectSkillTimeList.Count; ++i)
				{
					EffectSkillLifeData data = this.effectSkillTimeList[i];
					if(data.effect != null)
					{
						// RemoveEndPlay receives the "end" state and the stored end time; the
						// index is stepped back after RemoveAt so the next entry is not skipped.
						InstantObjectManager.RemoveEndPlay( data.effect, "end", data.endTime );
						this.effectSkillTimeList.RemoveAt(i);
						--i;
					}
				}
			}
		}
	}

    private void ObserveColorSetting( ref Color EffectColor )
    {
        // Outside observe mode the caller's colour is kept.
        if( NrTSingleton<CUser>.Instance.IsObserveMode == false)
        {
            return;
        }

        Simulator.BattlePlayer cPlayer = SimBattleStage.battleRoom.GetPlayer(this.UID);
        EffectColor = TeamManager.Instance.GetTeamColor( BaseTable.TableColorInfo.eColorType.Combat, cPlayer );
    }

    public void ShowLookDmAttackEffect(string prefName, string audioName, Vector3 pos, float scale, float time, short id)
    {
        GameObject owner = null;
        if( id != -1 )
        {
            BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(id);
            owner = target.obj.baseGO;
        }

        owner = InstantObjectManager.MakeWideMagic(prefName, pos, time, owner, scale);
        // The effect faces this unit's dm_attack point, and the sound is played from the effect
        // object rather than the unit.
        if( owner != null && obj.dm_attack != null)
        {
            owner.transform.LookAt( obj.dm_attack.position );

            if (string.IsNullOrEmpty(audioName) == false)
            {
                // 항상 발사체 유닛 입장에서 사운드를 플레이하도록 한다
                AudioManager.Instance.PlaySFX(owner, audioName, false, AudioManager.ePlayType.OVERLAP);
            }
        }
    }

	public void ShowLookDmAttackEffectForItem(string prefName, string audioName, Vector3 pos, float scale, float time, short id)
	{
		GameObject owner = null;
		if( id != -1 )
		{
			BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(id);
			owner = target.obj.baseGO;
		}
		
		owner = InstantObjectManager.MakeWideMagic(prefName, pos, time, owner, scale);
		if( owner != null && obj.dm_attack != null)
		{
			owner.transform.LookAt( obj.dm_attack.position );
			// Same as ShowLookDmAttackEffect, except that a "fx_gateguard01" child is given a
			// fixed world rotation of (-50, 225, 0) after the LookAt.
			GameObject obg_gateEff = null;
			obg_gateEff = NkUtil.GetChild(owner, "fx_gateguard01");
			
			if(obg_gateEff != null)
			{
				obg_gateEff.transform.eulerAngles = new Vector3(-50f, 225, 0f);
			}

            if (string.IsNullOrEmpty(audioName) == false)
            {
                // 항상 발사체 유닛 입장에서 사운드를 플레이하도록 한다
                AudioManager.Instance.PlaySFX(owner, audioName, false, AudioManager.ePlayType.OVERLAP);
            }
			
		}
	}

    public void ChangeUnitScale(float value)
    {
        this.obj.ChangeScale(value);
    }

    public void SetUnitScale(float value)
    {
        this.obj.SetScale(value);
    }

    public void SetUnitBlink(float value, float r, float g, float b)
    {
        ((TUnitObj)this.obj).SetBlink(value, r, g, b);
    }

    /// <summary>
    /// Holds one weather effect; a second MakeWeatherEffectForUnit overwrites the reference to the
    /// first.
    /// </summary>
    private GameObject weatherEffect = null;
    public void MakeWeatherEffectForUnit(string prefName, Vector3 position, float scale)
    {
        if (obj == null)
            return;

        // A time of -1 is passed and the effect is parented to this unit.
        weatherEffect = InstantObjectManager.Make(prefName, position, -1, this.obj.baseGO, scale);
    }

    public void RemoveWeatherEffectForUnit(string prefName)
    {
        // The prefab name must match the one used to make the effect.
        if (weatherEffect != null)
            InstantObjectManager.Remove(prefName, weatherEffect);

        weatherEffect = null;
    }

    /// <summary>
    /// Set only by the colour overload of MakeInstantObject, and destroyed by
    /// DestroyMagicEffectObj.
    /// </summary>
    private GameObject instantObject = null;
    public void MakeInstantObject(string prefName, Vector3 position, float scale, float time)
    {
        // Vector3.down again stands for this unit's own position; the effect is not parented.
        if(position == Vector3.down)
            position = obj.Pos;

        InstantObjectManager.Make(prefName, position, time, null, scale);
    }

    public void MakeInstantObject(string prefName, Vector3 position, float scale, float time, short unitID)
    {
        if(position == Vector3.down)
            position = this.obj.Pos;

        // Unlike the first overload, the effect is parented to the given unit, and an unknown unit
        // cancels it.
        BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(unitID);
        if (target == null)
            return;

        GameObject createTarget = target.obj.baseGO;
        InstantObjectManager.Make(prefName, position, time, createTarget, scale);
    }

    public void MakeInstantObject(string prefName, Vector3 position, Color color, float scale, float time, short unitID)
    {
       if(position == Vector3.down)
            position = this.obj.Pos;

        GameObject createTarget = null;
        // A negative unitID leaves the effect unparented; a non-negative one must resolve,
        // otherwise nothing is made.
        if (unitID >= 0)
        {
            BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(unitID);

            if (target == null)
                return;

            createTarget = target.obj.baseGO;
        }

        instantObject = InstantObjectManager.Make(prefName, position, time, createTarget, scale);

        if (instantObject != null)
        {
            Renderer[] rendererchild = instantObject.GetComponentsInChildren<Renderer>();
            if (rendererchild != null)
            {
                for (int i = 0; i < rendererchild.Length; ++i)
                {
                    // Tinted with the same shader and property rules as ShowEffectLookAllyColor.
                    if (rendererchild[i].material.shader.name == "TT/FX/NMEFF_ParticleAdd_AlphaControl_NoZ")
                    {
                        if (rendererchild[i].material.HasProperty("_TintColor"))
                        {
                            rendererchild[i].material.SetColor("_TintColor", color);
                        }
                    }
                    if (rendererchild[i].material.HasProperty("_TeamColor"))
                    {
                        rendererchild[i].material.SetColor("_TeamColor", color);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spell-line state: the instantiated prefab, its LineRenderer and that renderer's child
    /// renderers, used again by UpdateMagicCastLine each frame.
    /// </summary>
    private GameObject go_trailer = null;
    private LineRenderer line_renderer;
    private Renderer[] LineRenderer_renders;
    public void MakeLineRenderer(string prefName, Vector3 src, Vector3 dest, Color color, float time, short srcID, short dstID)
    {
        if (src == Vector3.down)
        {
            src = this.obj.Pos;
        }

        // Nothing is drawn when the fog system exists and hides both ends.
        if (FOWSystem.instance != null && FOWSystem.instance.IsVisible(src) == false && FOWSystem.instance.IsVisible(dest) == false )
        {
            return;
        }

        // This prefab is loaded and instantiated directly instead of through InstantObjectManager,
        // so its lifetime is handled here with Destroy calls.
        UnityEngine.Object spellloaded = TsLoaderManager.Instance.Load_Object(prefName,TsLoadRequest.LoadType.None);
        go_trailer = UnityEngine.Object.Instantiate(spellloaded) as GameObject;
        if( go_trailer != null )
        {
            Renderer[] rendererchild = go_trailer.GetComponentsInChildren<Renderer>();
            if (rendererchild != null)
            {
                for (int i = 0; i < rendererchild.Length; ++i)
                {
                    if (rendererchild[i].material.shader.name == "TT/FX/NMEFF_ParticleAdd_AlphaControl_NoZ")
                    {
                        if (rendererchild[i].material.HasProperty("_TintColor"))
                        {
                            rendererchild[i].material.SetColor("_TintColor", color);
                        }
                    }
                    if (rendererchild[i].material.HasProperty("_TeamColor"))
                    {
                        rendererchild[i].material.SetColor("_TeamColor", color);
                    }
                }
            }
        }

        // The prefab must contain a direct child named "eff_grid_spellline" that holds the
        // LineRenderer.
        Transform effect = NkUtil.GetChildNoRecursive( go_trailer.transform, "eff_grid_spellline" );
        line_renderer = effect.GetComponentInChildren<LineRenderer>();
        LineRenderer_renders = line_renderer.GetComponentsInChildren<Renderer>(true);
        // Texture tiling grows with length, three repeats per unit of 2D distance, e.g. a distance
        // of 5 gives X tiling 15.
        float dist = NkUtil.Distance2DFromVec3(src, dest) * 3f;
        foreach ( Renderer ren in LineRenderer_renders)
        {
            foreach (Material mat in ren.materials)
            {         
                mat.mainTextureScale = new Vector2(dist, mat.mainTextureScale.y);
            }
        }


        line_renderer.gameObject.SetActive(true);
        line_renderer.SetPosition(0, src);
        line_renderer.SetPosition(1, dest);

        // A non-negative srcID makes the start point follow that unit; an unknown unit destroys
        // the line immediately.
        if (srcID >= 0)
        {
            BattleUnitViewer target_src = BattleRoomViewer.Instance.GetUnit(srcID);
            if (target_src == null)
            {
                this.line_renderer = null;
                UnityEngine.Object.DestroyImmediate( go_trailer );
                this.go_trailer = null;
                return;
            }

            castLine_src = target_src.obj;
        }

        // A non-negative dstID makes the end point follow that simulator unit; a dead target also
        // destroys the line immediately.
        if (dstID >= 0)
        {
            castLine_dst = SimBattleStage.battleRoom.GetUnit(dstID);
            if (GameDef.IsTargetDead(castLine_dst))
            {
                this.line_renderer = null;
                UnityEngine.Object.DestroyImmediate( go_trailer );
                this.go_trailer = null;
                return;
            }
        }

        // Otherwise the line object is destroyed after the given time.
        UnityEngine.Object.DestroyObject(go_trailer, time);
    }

    private TBaseObj castLine_src;
    private Simulator.BattleUnit castLine_dst;
    private void UpdateMagicCastLine()
    {
        // A cleared line also drops both tracked ends, so they cannot be reused by a later line.
        if (this.line_renderer == null)
        {
            castLine_src = null;
            castLine_dst = null;
            return;
        }

        // The offset cycles 0 to 2 once per second, e.g. at time 3.3 the value is 6.6 % 2 = 0.6,
        // so the texture is shifted by -0.6 and appears to flow along the line.
        float Time = UnityEngine.Time.time * 2 % 2f;
        for (int i = 0; i < LineRenderer_renders.Length; ++i)
        {
            Renderer ren = LineRenderer_renders[i];

            for (int j = 0; j < ren.materials.Length; ++j)
            {
                Material mat = ren.materials[j];
                mat.mainTextureOffset = new Vector2(-Time, mat.mainTextureOffset.y);
            }
        }

        // Endpoints follow the tracked units' centres every frame; without a tracked unit the
        // point set at creation stays.
        if (castLine_src != null)
        {
            line_renderer.SetPosition(0, castLine_src.CenterPos);
        }

        if (castLine_dst != null)
        {
            line_renderer.SetPosition(1, castLine_dst.CenterPos);
        }
    }
    
    public void DestroyMagicEffectObj()
    {
        UnityEngine.Object.DestroyImmediate(go_trailer);
        UnityEngine.Object.DestroyImmediate(instantObject);

        // Clearing line_renderer makes the next UpdateMagicCastLine also clear the tracked
        // endpoints.
        this.line_renderer = null;
    }

    public void MakeInstantObjectDmPos(string prefName, float scale, float time, short id)
    {
        Transform pos = null;
        // A negative id or a target without dm_target makes nothing; the effect is placed at
        // dm_target's current world position and not parented.
        if (id >= 0)
        {
            BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(id);

            if (target == null)
                return;

            pos = target.obj.dm_target;
        }

        if (pos != null)
        {
            InstantObjectManager.Make(prefName, pos.position, time, null, scale);
        }
    }

    public void PlayAudio(bool isListeningOnlyMine, string audioName, bool randompitch = true, int playType = 1)
    {
        if (this.obj == null)
            return;

        // With isListeningOnlyMine set, only the local client's own objects make sound.
        if (isListeningOnlyMine && this.obj.clientObj == false)
            return;

        // Fog of War 에 가려서 보이지 않는 경우에는 사운드를 들리지 않도록 한다.
        if (FOWSystem.IsActiveVisible(this.obj.CenterPos) == false)
        {
            // FOWSystem.IsActiveVisible gates the sound by this unit's centre.
            return;
        }

        AudioManager.Instance.PlaySFX(this.obj.baseGO, audioName, randompitch, (AudioManager.ePlayType)playType);
    }

    public void PlayAudio(bool isListeningOnlyMine, string audioName, string code, bool randompitch = true)
    {
        if (this.obj == null)
            return;

        if (isListeningOnlyMine && this.obj.clientObj == false)
            return;
        
        // Fog of War 에 가려서 보이지 않는 경우에는 사운드를 들리지 않도록 한다.
        if (FOWSystem.IsActiveVisible(this.obj.CenterPos) == false)
        {
            return;
        }

        // audioName is a format string whose {0} is filled with the building code mapped by
        // ChangeBuildingCode; this overload always uses OVERLAP.
        AudioManager.Instance.PlaySFX(
            this.obj.baseGO, string.Format(audioName, AudioManager.Instance.ChangeBuildingCode(code)), randompitch,
              AudioManager.ePlayType.OVERLAP);
    }

    public void PlayAudioDelayNpc(string audioName, bool randompitch = true)
    {
        // Plays from the camera's follow target, so there is no fog or ownership check;
        // PlayAudio2D differs only in using OVERLAP instead of NONE.
        AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, audioName, randompitch, AudioManager.ePlayType.NONE);
    }

    public void PlayAudio2D(string audioName, bool randompitch = true)
    {
        AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, audioName, randompitch, AudioManager.ePlayType.OVERLAP);
    }

	public void PlayAudioGroup(bool isListeningOnlyMine, string groupName, float lifeTime = 0.0f)
	{
		if (this.obj == null)
			return;
		
		if (isListeningOnlyMine && this.obj.clientObj == false)
			return;

		// The AudioGroup component is added on first use and reused afterwards; there is no fog
		// check here.
		AudioGroup comp = this.obj.baseGO.GetComponent<AudioGroup>();
		if (null == comp)
		{
			comp = this.obj.baseGO.AddComponent<AudioGroup>();
		}

		comp.Play(groupName, lifeTime);
	}

    //헤드업 관련
    public void ShowLabel(string labelName, string text)
    {
        // The cast assumes a unit object; a missing label is ignored.
        UILabel label = UITool.GetControl<UILabel>(((TUnitObj)this.obj).baseGO, labelName);
        if (label == null)
        {
            return;
        }
        label.text = text;
    }

    public void ShowSlidePanel(string panelName, string text, float fillAmount)
    {
        // Head-up names are looked up under the "Building/" prefix, e.g. "progress" becomes
        // "Building/progress".
        panelName = string.Format("Building/{0}", panelName);
        GameObject headUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(((TUnitObj)this.obj).baseGO, panelName, true);
        if (headUp == null)
        {
            Debug.LogError(string.Format("Not Find {0}", panelName));
            return;
        }
        UILabel textLabel = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(headUp, "Label");
        if (textLabel != null)
            textLabel.text = text;
        else
            Debug.LogError("레이블이 없어요");

        UISprite unitAnimationProgress = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(headUp, "Foreground");
        if (unitAnimationProgress == null)
        {
            Debug.LogError("슬라이드가 없어요");
            return;
        }
        // fillAmount is the NGUI fill fraction, 0 to 1.
        unitAnimationProgress.fillAmount = fillAmount;
    }

    public void DeleteUnitHeadUp(string strHeadUpName)
    {
        // Only unit objects with a live base object carry these head-ups; anything else returns.
        if (this.obj.baseGO == null || this.obj is TUnitObj == false)
        {
            return;
        }
        strHeadUpName = string.Format("Building/{0}", strHeadUpName);
        NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(((TUnitObj)this.obj).baseGO, strHeadUpName, true);
    }

    public void ClosePanel(string panelName)
    {
        if (this.obj.baseGO == null || this.obj is TUnitObj == false)
        {
            return;
        }

        UIPanel panel = UITool.GetPanel(((TUnitObj)this.obj).baseGO, panelName);
        if (panel == null)
        {
            return;
        }
        UITool.ClosePanel(panel);
    }

    public void LookAt(Vector3 pos)
    {
        this.obj.LookAt(pos, false);
    }

    public void LookAt(float angle)
    {
        this.obj.LookAt(angle);
    }

    public void Rotate(float angle)
    {
        this.obj.Rotate(angle);
    }
    public void GeneralSkillButtonUpdate(float percent)
    {
    }

    public void GeneralUseSkill(GameDef.eMAGIC_RESULT result, Vector3 magicTargetPos, int aniMotionNum)
    {
        if( this.obj is TUnitObj == false )
            return;

        ((TUnitObj)this.obj).GeneralUseSkill(result, magicTargetPos, aniMotionNum);
    }

	public void Show_PVP_BuildingGuage( bool showGage, float completeTime, float makeTime)
    {
        // The building head-up receives the remaining fraction, e.g. makeTime 3 of completeTime 12
        // gives 1 - 0.25 = 0.75.
        float fTemp = makeTime / completeTime;

		// Hiding the gauge also makes sure the building's base object is active.
		if (showGage == false)
		{
			get_obj().baseGO.SetActive(true);
		}
        ((TBuildingObj)obj).Show_PVP_BuildHeadup(showGage, 1 - fTemp);
    }
    public void PVP_MakeUnitComplete(long i64UID, int iWaitUnitCnt )
    {
        ((TBuildingObj)obj).PVP_MakeUnitComplete(i64UID, iWaitUnitCnt);
    }

    public void PVP_BuidCompelte(long i64UID)
    {
        if( this.obj is TBuildingObj )
            ((TBuildingObj)obj).PVP_BuidCompelte(i64UID);
    }
    public void UpdateGeneralSelectUI( long UID )
    {
        // These dialog updates share one pattern: owner check, dialog lookup, and after the game
        // ends or without a room they only update a dialog that is still active in the hierarchy.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(UID) == false)
        {
            return;
        }
        AttackMainPvPDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        if (attackMainDlg == null)
        {
            return;
        }

        if( SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.IsEndGame == true )
        {
            if (attackMainDlg.gameObject.activeInHierarchy == false)
            {
                return;
            }
        }

        attackMainDlg.UpdateGeneralSideUI();
    }

	public void Update_All_Select_UI( long UID )
	{
		
		if (NrTSingleton<CUser>.Instance.IsOwnerUserID(UID) == false)
		{
			return;
		}
		AttackMainPvPDlg updateselectUI = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
		if (updateselectUI == null)
		{
			return;
		}
        if( SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.IsEndGame == true )
        {
            if (updateselectUI.gameObject.activeInHierarchy == false)
            {
                return;
            }
        }

		updateselectUI.update_all_select_ui();
	}

	public void Update_DeSelect_UI( long UID, Simulator.BattleUnit _unit )
	{
		// Uses a direct UID comparison with the local user instead of IsOwnerUserID.
		if (UID != NrTSingleton<CUser>.Instance.UID)
		{
			return;
		}
		AttackMainPvPDlg deselectUI = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
		if (deselectUI == null)
		{
			return;
		}
        if( SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.IsEndGame == true )
        {
            if (deselectUI.gameObject.activeInHierarchy == false)
            {
                return;
            }
        }

		deselectUI.update_deselect_ui( _unit );
	}

	public void ActiveMechanicBtn( bool active )
	{
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(UID) == false)
        {
            return;
        }
        AttackMainPvPDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        if (attackMainDlg == null)
        {
            return;
        }
        if( SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.IsEndGame == true )
        {
            if (attackMainDlg.gameObject.activeInHierarchy == false)
            {
                return;
            }
        }

        attackMainDlg.ActiveMechanicBtn(active);
	}

	public void Refresh_MakeGeneralUI( long a_lUID, int a_nGeneralkind, bool a_bIsProceed )
	{
        AttackMainPvPDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        if (attackMainDlg != null)
        {
            // The ownership check is made only after the dialog has been found.
            if (NrTSingleton<CUser>.Instance.IsOwnerUserID(a_lUID) == false)
            {
                return;
            }
            attackMainDlg.ReFresh_GeneralMakeUI(a_nGeneralkind, a_bIsProceed);
        }
	}

    public void UpdateMakeUnitUI(long a_lUID)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(a_lUID) == false)
        {
            return;
        }

        // Uses whichever building TSelectBuildingManager has selected, not this viewer's obj; the
        // update is skipped while IsDrawBuilding is set.
        TBuildingObj buildObj = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;

        AttackMainPvPDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        if( BattleRoomViewer.Instance.IsDrawBuilding )
            return;

        if (attackMainDlg != null)
        {            
            attackMainDlg.Update_MakeUnitUI(buildObj);
        }

    }

    public void UpdateTotalWaitTime(bool isShow)
    {
        AttackMainPvPDlg formDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        // The dialog is fetched with GetUIForm instead of FindUIForm, and obj must be a building
        // for the cast.
        formDlg.SetRemainTime((TBuildingObj)obj, isShow);
    }
    public void SetDummyRange(float angle, float rangeMax, float rangeMin)
    {
        // Dummy range display applies only to the local client's buildings.
        if (obj.clientObj == false)
        {
            return;
        }
        if (obj is TBuildingObj)
        {
            ((TBuildingObj)obj).SetDummyRange(angle, rangeMax, rangeMin);
        }
    }
    public void ShowDummyRange(bool bShow)
    {
		if (obj.clientObj == false)
        {
            return;
        }
        if (obj is TBuildingObj)
        {
			((TBuildingObj)obj).ShowDummyRange(bShow, false);
        }
    }
	public void SetChangeRotate(bool active)
	{
        // Replays never change rotation UI; the one-argument overload uses active both for the
        // flag and for the rotation UI and range.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY)
            return;
        if (obj.clientObj == false)
        {
            return;
        }
        if (obj is TBuildingObj)
        {
			((TBuildingObj)obj).isChangeRotate = active;
			((TBuildingObj)obj).ShowPvPRotateUI( active );
			((TBuildingObj)obj).ShowDummyRange(active, false);
        }
	}
    public void SetChangeRotate(bool active, bool isShow)
    {
        // Separates the rotate flag from the visibility of the rotation UI and range.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY)
            return;
        if (obj.clientObj == false)
        {
            return;
        }
        if (obj is TBuildingObj)
        {
            ((TBuildingObj)obj).isChangeRotate = active;
            ((TBuildingObj)obj).ShowPvPRotateUI(isShow);
            ((TBuildingObj)obj).ShowDummyRange(isShow, false);
        }
    }
	public void SetCullingFlag( bool flag )
	{
		this.bCullingFlag = flag;
	}
	public bool GetCullingFlag()
	{
		return ( this.bCullingFlag );
	}

    public void ShowRotateUI(bool show)
    {
        // Only kind 1018 has rotation UI; it also becomes the camera's selected object.
        if( obj.kind != 1018 )
            return;

        ((TUnitObj)obj).ShowRotateUI( show );

        MainCameraController camera = GlobalFunc.GetCamera();
        if( camera != null )
        {
            camera.SelectGameObject = obj.baseGO;
        }
    }

    public void ShowUpgrade(bool bShow, bool extension)
    {
        ((TBuildingObj)obj).isExtension = extension;
        ((TBuildingObj)obj).ShowUpgrade(bShow);
    }

    public void SetBuildUp(bool isBuidup)
    {
        ((TBuildingObj)obj).isBuildup = isBuidup;
    }


	public void ShowGeneralCapacity( int cur_soldier_num, int max_soldier_num, bool show )
	{
		// Only general kinds show soldier capacity, and only when the obj is a unit.
		if (GameDef.IsGeneral(obj.kind) == false)
        {
            return;
        }

        if( obj is TUnitObj )
        {
            ((TUnitObj)obj).ShowGeneralCapacity( cur_soldier_num, max_soldier_num, show );
        }
	}
	public void ShowCampCapacity( int cur_soldier_num, int max_soldier_num, bool show )
	{
		if (obj is TBuildingObj)
		{
			( ( TBuildingObj )obj ).ShowCampCapacity(cur_soldier_num, max_soldier_num, show);
		}
	}

    public void BuildDropEnd(long i64UID, Vector3 position)
    {
        // The drop visual ends for every caller.
        UnitDrop.Instance.BuildDropEnd(position);

        // A building owned by the local user stops here; every other case is switched to the
        // BS_BUILDUP state.
        if ((obj is TBuildingObj) && NrTSingleton<CUser>.Instance.IsOwnerUserID(i64UID))
        {
            return;
        }

        ((TBuildingObj)obj).SetBuildingState(TBuildingObj.eBuildingState.BS_BUILDUP);
    }

    public void SetTrailerTarget( short target_id )
    {
        BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(target_id);
        if (target == null)
        {
            return;
        }
	    
        bool bShow = false;

        if(this.obj.baseGO == null || target.obj.baseGO == null)
        {
            return;
        }

        // The trailer is aimed only if there is no fog system or either end is visible through
        // fog.
        if(FOWSystem.instance == null || (FOWSystem.instance != null && (FOWSystem.instance.IsVisible(this.obj.baseGO.transform.position) || FOWSystem.instance.IsVisible(target.obj.baseGO.transform.position))))
        {
            // It is shown for the local user's own units, or for a non-998 unit targeting the
            // local user's unit of kind 1006.
            if( NrTSingleton<CUser>.Instance.IsOwnerUserID( UID ) )
            {
                bShow = true;
            }
            else if( NrTSingleton<CUser>.Instance.IsOwnerUserID( target.UID ) && this.obj.kind != 998 && target.obj.kind == 1006 )
            {
                bShow = true;
            }
        }

        if(bShow)
        {
            if( this.target_trailer == null )
            {
                return;
            }
            // The trailer is pointed at the target's dm_target with 0.7 as the second argument; a
            // target without dm_target leaves it unchanged.
            if( target.obj.dm_target)
            {
                this.target_trailer.set_target( target.obj.dm_target.gameObject, 0.7f );
            }
        }
    }
    public void ShowCollectCount( long amount )
    {
        // Fogged buildings show no collect count.
        if( BattleRoomViewer.Instance.CheckFogVisible(this.obj.CenterPos) == false )
            return;

        if( NrTSingleton<HeadUpManager>.Instance == null )
        {
            return;
        }
        if( null == this.panelCollect )
        {
			this.panelCollect = NrTSingleton<HeadUpManager>.Instance.GetHeadUp( this.obj.baseGO, "Building/get_resource", true );
        }

        UILabel label = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>( panelCollect, "get_resource_Label" );
        if( label == null )
        {
            return;
        }

        string str = string.Empty;
        // Amounts use thousands grouping from the current culture, e.g. 1234 shows "+1,234" and
        // -500 shows "-500".
        if( amount >= 0 )
        {
            str = string.Format("+{0:N0}", amount);
        }
        else
        {
            str = string.Format("{0:N0}", amount);
        }
        label.text = str;

        // Both tweens are restarted on every call so repeated collections replay the float-up
        // animation.
        TweenPosition TweenPos = label.GetComponent<TweenPosition>();
        TweenAlpha TweenA = label.GetComponent<TweenAlpha>();

        TweenPos.ResetToBeginning();
        TweenPos.PlayForward();
        TweenA.ResetToBeginning();
        TweenA.PlayForward();


        //들어온 돈 => 리플레이일때 플레이 노티스 통합 다이얼로그에 반영함.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY)
        {
            // In replays the amount is also reported to the replay notice dialog as plundered
            // gold.
            ReplayNoticeDlg replayNoticeDlg = UIFormManager.Instance.GetUIForm<ReplayNoticeDlg>("ReplayNotice_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (replayNoticeDlg != null)
            {
                replayNoticeDlg.SetPlunderGoldText(amount);
            }            
        }
    }
    
    public void DeleteMinimapObject()
    {
        if( null != this.obj.minimapUnit )
        {
            UnityEngine.GameObject.Destroy( this.obj.minimapUnit.gameObject );
        }
    } 

    public void ChangeResourceCapacity(int hp, int maxHp, long amount)
    {
        // Only kind 4 reacts, and it recomputes from the room's ResourceSaved and FarmTotal.
        if (this.obj.kind != 4)
            return;

        ChangeResourceCapacity(SimBattleStage.battleRoom.ResourceSaved, SimBattleStage.battleRoom.FarmTotal);
    }

    public void ChangeResourceCapacity(int totalcollectcnt, int total_farm)
    {
        // Fill markers exist only in ONLY_BASE rooms and need a building body.
        if (SimBattleStage.battleRoom.Type != SimBattleRoom.eType.ONLY_BASE)
            return;

        if (null == this.obj.body)
        {            
            return;
        }

        Simulator.BattleUnit BattleUnitData = SimBattleStage.battleRoom.GetUnit(this.obj.ID);
        float percent = 0.0f;
        NrBuildingInfo Building = NrTSingleton<TableBuildingInfo>.Instance.Get(this.obj.kind, this.obj.level, NrBuildingInfoType.SIEGE);
        // Kind 0 uses its loot against table capacity, e.g. 450 of 1000 gives 0.45; kind 4 uses
        // the uncollected share, e.g. 1000 collected and 300 farm give 0.7. Other kinds stay at 0.
        if( this.obj.kind == 0 ) 
        {
            percent = (float)BattleUnitData.LootResource / (float)Building.CapacityResource;
        }
        else if( this.obj.kind == 4 )
        {
            percent = ((float)totalcollectcnt - (float)total_farm) / (float)totalcollectcnt;
        }

        // All markers are hidden first; if any slot is null the method returns with the earlier
        // slots already hidden.
        for(int i = 0;i < resource_capacity.Length; ++i)
        {
            if( null == resource_capacity[i] )
            {
                return;
            }

            resource_capacity[i].gameObject.SetActive(false);
        }

        // 0.8 and above shows the third marker, 0.3 up to 0.8 the second, above 0 the first, and 0
        // or NaN, from 0 of 0, none.
        if( percent >= 0.8f )
        {
            resource_capacity[2].gameObject.SetActive(true);
        }
        else if( percent >= 0.3f )
        {
            resource_capacity[1].gameObject.SetActive(true);
        }
        else if( percent > 0 )
        {
            resource_capacity[0].gameObject.SetActive(true);
        }

        return;
    }

    public void ShowAlert(bool show)
    {
        // Alerts belong to ONLY_BASE rooms; with no room at all they are still handled.
        if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type != SimBattleRoom.eType.ONLY_BASE)
        {
            return;
        }
        // Showing restarts the scale tween of the alert head-up; hiding reactivates the base
        // object and deletes that head-up.
        if (show == true)
        {
            GameObject headUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(obj.baseGO, "Building/alert", true);
            if (headUp != null)
            {
                TweenScale tsc = headUp.GetComponent<TweenScale>();
                if (null != tsc)
                {
                    tsc.ResetToBeginning();
                    tsc.PlayForward();
                }
            }
        }
        else if (obj != null && obj.baseGO != null)
        {
            obj.baseGO.SetActive(true);
            NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(obj.baseGO, "Building/alert", true);
        }
    }

    public void ShowExclamation(float time)
    {
        // Only unit objects show the exclamation effect.
        if( (obj is TUnitObj) == false )
			return;

        TUnitObj unit = obj as TUnitObj;
        unit.ShowExclamationEffect( time );
    }

    public void WatchTower_Attack( short target_id )
    {
        // The bullet uses the hit code from the unit table for this kind and room type, aimed at
        // the target's current position; any missing piece cancels it.
        if( SimBattleStage.battleRoom == null )
            return;

        BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(target_id);
        if (target == null)
            return;
        TBaseObj targetObj = target.get_obj();

        if ( targetObj == null )
            return;

        NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get( obj.kind, SimBattleStage.battleRoom.Type );
        if (info == null)
            return;

        this.obj.ShowBullet( targetObj, targetObj.Pos, info.HitCode );
    }

    public void WatchTower_Stop()
    {
        this.obj.EndBullet();
    }

    public void WatchTower_ChangeTarget( short target_id )
    {
        BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(target_id);
        if ( target == null)
            return;

        TBaseObj targetObj = target.get_obj();
        NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get( obj.kind, SimBattleStage.battleRoom.Type );
        obj.ShowBullet(targetObj, this.pos, info.HitCode);
    }

    public void UpdateReservedBuildCountUI()
    {
        if (this.obj.clientObj == false)
            return;

        BattleRoomViewer.Instance.UpdateReservedBuildCountUI( obj.ID );
    }

	public void DeleteBuildingHeadup()
    {
		// The HP object head-up is deactivated and then the building HP head-up is deleted.
		NrTSingleton<HeadUpManager>.Instance.HeadUpActive( this.obj.HP_Object, false);		
        NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(this.obj.baseGO, "Building/HP_Building2", true);
    }

    public void HideFireEffect()
    {
        ((TBuildingObj)this.obj).HideFireEffect();
    }

    public void ShowMinimapEffect( long uid, Vector3 position, string prefName, float time )
    {
        // Only the local owner sees minimap effects for its units.
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid))
        {
            PvpMiniMap.Instance.ShowMinimapEffect(position, prefName, time);
        }
    }

    
    public void ShowGeneralSideUIEffect(long uid, int _kind , string prefName)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
        {
            return;
        }
        // Besides ownership, the kind must be a general kind.
        if (GameDef.IsGeneral(_kind) == false)
        {
            return;
        }

        AttackMainPvPDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

        attackMainDlg.ShowGeneralUIEffect( _kind, prefName );
        
    }

    
    public void ShowPalaceSideUIEffect(long uid, string prefName)
    {

        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
        {
            return;
        }

        AttackMainPvPDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

        attackMainDlg.ShowPalaceUIEffect(prefName);
    }

    public void ControlPalaceFillSprite( long uid, bool active )
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
        {
            return;
        }

        AttackMainPvPDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        attackMainDlg.ControlPalaceFillSprite( active );
    }

	public void TeamChange( long new_uid )
	{
		// Without a CUser instance the new owner is treated as the local user.
		long Myuid = new_uid;

		if( NrTSingleton<CUser>.Instance != null )
		{
			Myuid = NrTSingleton<CUser>.Instance.UID;
		}

		// Ownership is switched on both the obj and this viewer, so later ownership checks use
		// new_uid.
		obj.owner_uid = new_uid;
		this.UID = new_uid;

        // Becoming the local user's unit makes it a client object that reveals fog and is allied.
        if (new_uid == Myuid)
        {
            obj.clientObj = true;
            obj.AddFOWRevealer();
            obj.teamAlly = true;

            // The "center" child is activated for the new owner's view.
            Transform ChildObj = obj.baseGO.transform.FindChild("center");
            if (ChildObj != null)
            {
                ChildObj.gameObject.SetActive(true);
            }

            if (obj.body != null)
            {
                // Every mesh renderer is turned on, and for units also skinned mesh renderers and
                // the HP object, so the object is drawn again under its new owner.
                MeshRenderer[] meshrender = obj.baseGO.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer m in meshrender)
                {
                    if (m != null)
                    {
                        m.enabled = true;
                    }
                }

				if (obj is TUnitObj)
				{
					//Skinned Mesh Renderer 처리
					SkinnedMeshRenderer[] SrenderList = obj.baseGO.GetComponentsInChildren<SkinnedMeshRenderer>();
					foreach (SkinnedMeshRenderer S in SrenderList)
					{
						if (S != null)
						{
							S.enabled = true;
						}
					}
					obj.HP_Object.SetActive(true);
				}

                // Renderers under the HP object are enabled only if their GameObject is active and
                // the renderer itself is off.
                if (obj.HP_Object != null)
                {
                    Renderer[] CHRender = obj.HP_Object.GetComponentsInChildren<Renderer>();
                    for (int i = 0; i < CHRender.Length; ++i)
                    {
                        if (CHRender[i].gameObject.activeSelf && !CHRender[i].renderer.enabled)
                        {
                            CHRender[i].enabled = true;
                        }
                    }
                }

            }
        }
        else
        {
            // Another owner's unit is deselected and becomes a fog revealer if on the local team,
            // or a fog-rendered enemy otherwise.
            obj.clientObj = false;
            if (obj is TUnitObj)
            {
                ((TUnitObj)obj).UnitSelect(false);
            }

            if (SimBattleStage.battleRoom.GetTeamID(Myuid) == SimBattleStage.battleRoom.GetTeamID( new_uid ))
			{
				obj.AddFOWRevealer();
                obj.teamAlly = true;
			}
			else
			{
				obj.AddFOWRenderer();
                obj.teamAlly = false;

			}
        }

        Color TeamColor = Color.black;
        // ONLY_BASE rooms use fixed colours: blue for the local client's objects, red for all
        // others.
        if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.ONLY_BASE)
        {
            if (obj.clientObj)
            {
                TeamColor = new Color(55f / 255f, 130f / 255f, 245f / 255f, 1f); //blue
            }
            else
            {
                TeamColor = new Color(205f / 255f, 76f / 255f, 76f / 255f, 1f); //Red
            }

            MaterialController.ChangeColor(this.obj.baseGO, "_DyeColor", TeamColor);//OPTIMIZE_BATTLE
            obj.HPBarColorSetting(obj.teamAlly);
            // Keep runs after the colour change so the material controller holds on to the dyed
            // materials.
            obj.materialcontroller.Keep(this.obj.baseGO);
        }
        else if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
        {
            Simulator.BattleUnit cBattleunit = SimBattleStage.battleRoom.GetUnit(this.obj.ID);
            Simulator.BattlePlayer cPlayer = SimBattleStage.battleRoom.GetPlayer(new_uid);
            Color pColor;
            pColor = new Color();
            // Forest rooms colour by the owner's userColor, using building colours for buildings
            // and SPEC for everything else; other RTS rooms use team colours in multi-team games
            // or the owner's userNum otherwise.
            if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.FOREST )
			{
				BaseTable.TableColorInfo.eColorType eType = BaseTable.TableColorInfo.eColorType.SPEC;
				if (cBattleunit.UnitType == GameDef.eUnitType.Building)
				{
					eType = BaseTable.TableColorInfo.eColorType.CT_BUILDING;
				}
				pColor = GlobalFunc.GetColor(eType, cPlayer.userColor );				
			}
			else
			{
				if (TeamManager.Instance.GetMultiTeam())
				{
					pColor = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.CT_BUILDING, cPlayer);
				}
				else
				{
					pColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_BUILDING, cPlayer.userNum);
				}
			}

            MaterialController.ChangeColor(this.obj.baseGO, "_DyeColor", pColor );//OPTIMIZE_BATTLE
			this.obj.HPBarColorSetting( this.obj.teamAlly );
			this.obj.materialcontroller.Keep( this.obj.baseGO );

            //미니맵 유닛색상 변경
            this.obj.RemoveMinimapUnit();
            // The minimap icon is rebuilt so it picks up the new owner.
            this.obj.AddMinimapUnit(this.obj.kind, true);
        }
    }
    public Simulator.BattleUnit GetBattleUnit()
	{
		// These accessors read the live simulator unit, so they reflect the latest simulation step
		// and need Create to have run.
		return(this.unitData);
	}
    public Vector3 GetPos()
    {
        return ( this.unitData.Pos );
    }
    public string GetPosition()
    {
		// Puts the agent position next to the transform position, so differences between
		// simulation and scene show up in one string.
		return( string.Format( "ag:{0} tr:{1}", this.unitData.Pos.ToString(), obj.baseGO.transform.position ) );
    }
    public string GetCenterPosition()
    {
        return (this.unitData.CenterPos.ToString());
    }
    public Vector3 GetCenterPositionVec()
    {
        return (this.unitData.CenterPos);
    }
    public string GetMovePoint()
    {
        return ( this.unitData.movePoint.ToString() );
    }
    public string GetTargetPoint()
    {
        return ( this.unitData.targetPos.ToString() );
    }
    public float GetBound()
	{
		return( this.unitData.Bound );
	}
    public int GetLevel()
    {
        return (this.unitData.Level);
    }
    public int GetKind()
    {
        return (this.unitData.Kind);
    }
   
    public int GetSubKind()
    {
        return (this.unitData.SubKind);
    }

    public short GetID()
    {
        return (this.unitData.ID);
    }
    public string GetName()
    {
        return (this.unitData.Info.Name);
    }
    public long GetUID()
    {
        return ( this.unitData.UID );
    }
    public long GetTeamID()
    {
        return ( this.unitData.TeamID );
    }
    public int GetMaxHp()
    {
        return ( this.unitData.MaxHP );
    }
    public int GetHP()
    {
        return ( this.unitData.HP );
    }
    public float GetSight()
    {
        return ( this.unitData.Sight );
    }
    public float GetBattleSight()
    {
        return (this.unitData.Info.BattleSight);
    }
    public int GetAttackPower()
    {
        return ( this.unitData.AttackPower );
    }
    public float GetAttackSpeed()
    {
        return ( this.unitData.AttackSpeed );
    }
    public float GetMoveSpeed()
    {
        return ( this.unitData.agent.speed );
    }
    public float GetAttackRangeMax()
    {
        return ( this.unitData.AttackRange );
    }
    public float GetAttackRangeMin()
    {
        return ( this.unitData.AttackRangeMin );
    }
    public float GetAttackAngle()
    {
        return ( this.unitData.GetAngle() );
    }
    public string GetState()
    {
        return ( this.unitData.State.ToString() );
    }
    public string GetAgentState()
    {
        return (this.unitData.agent.State.ToString());
    }
    public int GetBuildStatus()
    {
        return ( this.unitData.BuildStatus );
    }
    public string GetTarget()
    {
        // Formats the target as "ID Name Pos", or the literal "NULL" when there is none; the next
        // three members follow the same format.
        if (this.unitData.Target == null )
        {
            return ("NULL");
        }
        return (string.Format(  "{0} {1} {2}", this.unitData.Target.ID, this.unitData.Target.Info.Name, this.unitData.Target.Pos  ) );
    }
    public string GetSubTarget()
    {
        if (this.unitData.SubTarget == null )
        {
            return ("NULL");
        }
        return (string.Format(  "{0} {1} {2}", this.unitData.SubTarget.ID, this.unitData.SubTarget.Info.Name, this.unitData.SubTarget.Pos  ) );
    }
    public string GetHostTarget()
    {
        if (this.unitData.hostTarget == null )
        {
            return ("NULL");
        }
        return (string.Format(  "{0} {1} {2}", this.unitData.hostTarget.ID, this.unitData.hostTarget.Info.Name, this.unitData.hostTarget.Pos  ) );
    }
    public string GetTargetAggro()
    {
        if (this.unitData.targetAggroUnit == null )
        {
            return ("NULL");
        }
        return (string.Format(  "{0} {1} {2}", this.unitData.targetAggroUnit.ID, this.unitData.targetAggroUnit.Info.Name, this.unitData.targetAggroUnit.Pos  ) );
    }
    public int GetExtraValue()
    {
        return ( this.unitData.extraValue );
    }
    public bool GetIsSummonUnit()
    {
        return (this.unitData.isSummonUnit);
    }
    public float GetMagicCoolTime( int num )
    {
        // An out-of-range or empty slot gives -1, e.g. with two magics num 2 returns -1.
        if (this.unitData.magics == null || this.unitData.magics.Count <= num || this.unitData.magics[num] == null)
        {
            return (-1.0f);
        }

        return this.unitData.magics[num].GetMagicCoolTime();
    }
    public int GetMagicKind( int num )
    {
        if (this.unitData.magics == null || this.unitData.magics.Count <= num || this.unitData.magics[num] == null)
        {
            return (-1);
        }

        return this.unitData.magics[num].magicInfo.MAGICKIND;
    }
    public string GetNonAttack()
    {
        return ( this.unitData.NonAttack.ToString() );
    }
	public float GetNonAttackTime()
	{
		// Remaining time is clamped at zero, e.g. end 12.5 at elapsed 10 gives 2.5, and at elapsed
		// 14 gives 0.
		float f = (this.unitData.NonAttackTime - SimBattleStage.battleRoom.ElapsedTime);
		return f > 0 ? f : 0;
	}
	public string GetNonMove()
    {
        return ( this.unitData.NonMove.ToString() );
    }
	public float GetNonMoveTime()
	{
		float f = (this.unitData.NonMoveTime - SimBattleStage.battleRoom.ElapsedTime);
		return f > 0 ? f : 0;
	}
	public string GetImmortal()
	{
		return ( this.unitData.BeImmortal.ToString() );
	}
    public float GetImmortalTime()
    {
        float f = (this.unitData.BeImmortalTime - SimBattleStage.battleRoom.ElapsedTime);
        return f > 0 ? f : 0;
    }
    public string GetUnitType()
    {
        return ( this.unitData.UnitType.ToString() );
    }
    public string GetAgentUnitType()
    {
        return ( this.unitData.agent.UnitType.ToString() );
    }
    public string GetMoveType()
    {
        return ( this.unitData.moveType.ToString() );
    }
    public string GetAttackMoveType()
    {
        return ( this.unitData.attackMoveType.ToString() );
    }
    public string GetSearchTarget()
    {
        return ( this.unitData.searchTarget.ToString() );
    }

    public List<Simulator.BattleUnit> GetGeneralSoldier()
    {
        return (unitData.generalSoldiers);
    }
    public NavSimAgent GetAgent()
    {
        return (this.unitData.agent);
    }
    public void MagicCasting( Vector3 targetPos, int aniMotionNum )
    {
        // A zero target means no facing change; otherwise the unit turns toward it over 0.2.
        if (targetPos != Vector3.zero)
        {
            this.obj.LookTo(targetPos, 0.2f);
        }
        
        // The animation is picked by offset from ABILITY_START, so aniMotionNum selects one of a
        // run of consecutive enum values.
        if( obj is TUnitObj )
        {
            ((TUnitObj)this.obj).PlayAnimation(GameDef.eAni.ABILITY_START + aniMotionNum);
        }
    }

    public void MagicUse(Vector3 targetPos, int aniMotionNum)
    {
        if (targetPos != Vector3.zero)
        {
            this.obj.LookTo(targetPos, 0.2f);
        }

        // Same as MagicCasting but offset from ABILITY_IDLE.
        if (obj is TUnitObj)
        {
            ((TUnitObj)this.obj).PlayAnimation(GameDef.eAni.ABILITY_IDLE + aniMotionNum);
        }
    }

	public void SetTrap( bool bShow, float time )
	{
		// Each status setter records the flag on the obj; SetStun sets only the flag, the others
		// also play the matching visual with the given duration.
		obj.Status_Trap = bShow;
		this.obj.ShowBeTrapped(bShow, time);
	}
	public void SetStun(bool bShow)
	{
		obj.Status_Stun = bShow;
	}
    public void SetFreezing(bool bShow, float a_fFreezingTime)
    {
        obj.Status_Freeze = bShow;
		this.obj.ShowBeFreezed(bShow, a_fFreezingTime);
	}
	public void SetBurning(bool bShow, float burnTime)
	{
		obj.Status_Burn = bShow;
		this.obj.ShowBurn(bShow, burnTime);
	}

	public void PlayAnimation(int animation)
	{
		( ( TUnitObj )obj ).PlayAnimation((GameDef.eAni)animation);
	}

    public void PlayAnimation(int animation, bool forcePlay, float aniTime)
    {
        ((TUnitObj)obj).PlayAnimation((GameDef.eAni)animation, forcePlay, aniTime);
    }
    
    //tutorial methods

    public bool TutorialIsUpdatable()
    {

        // Reads the tutorial's IsUnbeatable flag.
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsUnbeatable)
        {
            return true;
        }
        return false;
    }

    public void DoTutorialHpCheck(int targetHp, int targetMaxHp, int targetKind)
    {
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
            return;

        // Non-positive HP counts as 0%, otherwise the integer percentage, e.g. 350 of 1000 gives
        // 35.
        int hpProgress = (0 >= targetHp) ? 0 : (int)(100f * targetHp / targetMaxHp);
        // Each call at or below the configured rate for the configured kind triggers the tutorial
        // step, so later hits can trigger it again.
        if (hpProgress <= NrTSingleton<QuestManager>.Instance.TutorialInfo.DestroyBuildHpRate && targetKind == NrTSingleton<QuestManager>.Instance.TutorialInfo.DestroyBuildKind)
        { 
            // 별도의 패킷 없이 튜토리얼 입장에서는 이벤트 트리거를 진행한다.
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
		}
    }

    public void DoTutorialOpenGateCheck()
    {
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
			// The unit's position and maximum attack range are stored before the step is
			// triggered.
			NrTSingleton<QuestManager>.Instance.TutorialInfo.vSoldierMoverPos = this.GetPos();
            NrTSingleton<QuestManager>.Instance.TutorialInfo.AttackRange = this.GetAttackRangeMax();
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
        }
    }


	public void SetEventBuildingDestroyed(int createPosX, int createPosY, int kind)
	{
		//입장할때 걸러지면 체크 필요 없음.
		if(SimBattleStage.battleRoom.Type != SimBattleRoom.eType.PVP10 && SimBattleStage.battleRoom.Type != SimBattleRoom.eType.ONLY_BASE) 
			return;

		// Event arguments are boxed into an object array in a fixed order the trigger classes
		// read.
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent( typeof(Event_BuildingDestroyed),
									new object[]{createPosX, createPosY, kind});
	}
	public void SetEventBuildingHp(int createPosX, int createPosY, int kind, int hp )
	{
		//입장할때 걸러지면 체크 필요 없음.
		if(SimBattleStage.battleRoom.Type != SimBattleRoom.eType.PVP10 && SimBattleStage.battleRoom.Type != SimBattleRoom.eType.ONLY_BASE) 
			return;

		EventTriggerSystem.EventTriggerManager.Instance.OnEvent( typeof(Event_BuildingHp),
									new object[]{createPosX, createPosY, kind, hp});
	}
	public void SetEventBuildComplete(long uid, int _kind)
	{
		//입장할때 걸러지면 체크 필요 없음.
		if(SimBattleStage.battleRoom.Type != SimBattleRoom.eType.PVP10) 
			return;

		// The owner UID is cast to int for the event.
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent( typeof(Event_BuildComplete),
									new object[]{(int)uid, _kind});
	}
	public void SetEventUnitCreate(long uid, int _kind)
	{
		//입장할때 걸러지면 체크 필요 없음.
		if(SimBattleStage.battleRoom.Type != SimBattleRoom.eType.PVP10) 
			return;

		EventTriggerSystem.EventTriggerManager.Instance.OnEvent( typeof(Event_UnitCreate),
									new object[]{(int)uid, _kind});
	}

	public void SetEventUnitDistanceCheck(long uid,int _kind, int Pos_x, int Pos_y)
	{
		//입장할때 걸러지면 체크 필요 없음.
		if(SimBattleStage.battleRoom.Type != SimBattleRoom.eType.PVP10) 
			return;

		// Only the local owner's units produce distance events.
		if(!NrTSingleton<CUser>.Instance.IsOwnerUserID(this.obj.owner_uid)) 
			return;

		// Throttle: at most about one event per second, e.g. last 10.2 and now 10.9 is skipped,
		// now 11.3 fires and stores 11.3.
		if(Math.Abs(this.distace_checktime-Time.realtimeSinceStartup) < 1)
			return;

		this.distace_checktime = Time.realtimeSinceStartup;

		EventTriggerSystem.EventTriggerManager.Instance.OnEvent( typeof(Event_UnitDistanceCheck),
									new object[]{(int)uid, _kind, Pos_x, Pos_y});
	}

	public void SetEventUnitSkillEnableCheck( long uid,int _kind, Simulator.BattleUnit.eState state, bool canuseskill )
	{
		//입장할때 걸러지면 체크 필요 없음.
		if(SimBattleStage.battleRoom.Type != SimBattleRoom.eType.PVP10) 
			return;

		// Uses a direct UID comparison, with its own timestamp separate from the distance check.
		if(NrTSingleton<CUser>.Instance.UID != this.obj.owner_uid) 	//시전하는 놈만 체크합니다.
			return;

		if(Math.Abs(this.skilluse_checktime-Time.realtimeSinceStartup) < 1)
			return;

		this.skilluse_checktime = Time.realtimeSinceStartup;
		
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent( typeof(Event_EnableSkillCheck),
									new object[]{_kind, state, canuseskill});
	}
	public void SetEventUnitSkillUse(long uid, int _kind )
	{
		//입장할때 걸러지면 체크 필요 없음.
		if(SimBattleStage.battleRoom.Type != SimBattleRoom.eType.PVP10) 
			return;

		if(NrTSingleton<CUser>.Instance.UID != this.obj.owner_uid) 	//시전하는 놈만 체크합니다.
			return;

		EventTriggerSystem.EventTriggerManager.Instance.OnEvent( typeof(Event_SkillUseCheck),
									new object[]{_kind});
	}

	public void SetEventUnitKilling( int kind )
	{
		// Kills count toward the quest mission with a count of 1 and also fire the trigger event.
		NrTSingleton<QuestManager>.Instance.OnMissionEvent( QuestMission.MISSION.KILLUNIT, new int [] { kind, 1 } );

		EventTriggerSystem.EventTriggerManager.Instance.OnEvent( typeof(Event_UnitKilling),
									new object[]{kind});
	}

	public void SetDirection(float angle)
	{
		if(obj == null)
			return;

        // Passes true as the second argument for every call.
        this.obj.SetDirection(angle, true);
	}

	public void ShowFingerDropEffect()
	{
		if(obj == null)
			return;
		
		// Spawns at the unit's centre raised by 0.1 for 2 seconds, not parented.
		InstantObjectManager.Make("Prefabs/Effects/eff_FingerDrop", this.obj.CenterPos + new Vector3(0, 0.1f, 0), 2.0f, null );
	}

	public void SetAniControlState( int aniState )
	{
		if(obj == null)
			return;
		
		// The obj must be a unit; a missing animation controller is ignored.
		if(null == ((TUnitObj)this.obj).aniControl)
		{
			return;
		}

		((TUnitObj)this.obj).aniControl.SetState( (AnimationController.eState)aniState );
	}
	public void SetAniControlForceStart()
	{
		if(obj == null)
			return;
		
		if(null == ((TUnitObj)this.obj).aniControl)
		{
			return;
		}

		((TUnitObj)this.obj).aniControl.ForceStart();
	}


	public void SetActive( bool active )
    {
		if(obj == null)
			return;

        // Deactivation clears unit selection and rotation UI, or cancels building selection, and
        // drops the object from the camera's current and previous selection.
        if (active == false)
        {
            if (obj is TUnitObj)
            {
                ((TUnitObj)obj).ShowRotateUI(false);
                ((TUnitObj)obj).UnitSelect(false);
            }
            else if (obj is TBuildingObj)// PVP 파괴됬을 때 리사이 체크 해제 하기 위함.
            {
                ((TBuildingObj)obj).CancelSelect();
            }
            MainCameraController camera = GlobalFunc.GetCamera();
            if (camera.Pre_SelectGameObject == obj.baseGO)
            {
                camera.Pre_SelectGameObject = null;
            }
            if (camera.SelectGameObject == obj.baseGO)
            {
                camera.SelectGameObject = null;
            }
        }

        // Only a real change of active state does the work, so repeated calls are cheap.
        if (active != this.obj.baseGO.activeSelf)
        {
            // Reactivated visible units in RTS rooms get their HP bar shown again with the same
            // long duration Update uses.
            if (active && BattleRoomViewer.IsRTS && this.obj.isVisible == true)
            {
                float fTime = 1000000.0f;
                ShowHP(this.GetHP(), GetMaxHp(), fTime);
            }
			
			// The minimap sprite follows the active state.
			if( null != this.obj.minimapUnit )
			{
				this.obj.minimapUnit.ShowSprite( active );
			}
			if( null!= this.obj.baseGO )
			{
                this.obj.baseGO.SetActive(active);
            }
        }
    }

	public void DefenseTowerResume()
	{
		if (this.obj is TBuildingObj)
		{
            ((TBuildingObj)obj).DefenseTowerResume();
		}
	}

    public void SetTowerAngle(float angle)
    {
        if (this.obj is TBuildingObj)
        {
            ((TBuildingObj)this.obj).SetTowerAngle(angle);
        }
    }

    public void SetVisiblelity(float value)
    {
        this.obj.SetVisiblelity(value);
    }

    public void SetWorkerRice(int gather)
    {
        // Only worker kinds visible through fog show carried rice.
        if (GameDef.IsWorker(this.obj.kind) && BattleRoomViewer.Instance.CheckFogVisible(this.obj.CenterPos))
        {
            ((TUnitObj)this.obj).SetWorkerRice(gather);
        }
    }

    public void PlayBuildingEffect( bool isPlay )
    {
        if (this.obj is TBuildingObj)
        {
            ((TBuildingObj)obj).isStateWork = isPlay;
            ((TBuildingObj)this.obj).PlayBuildingEffect( isPlay );
        }
    }

    public bool isUnitDead()
    {
        // No unitData or a unit GameDef does not count as live both count as dead.
        if (unitData != null && GameDef.IsTargetLive(this.unitData) == true)
        {
            return false;
        }

        return true;
    }

    public bool isBuilding()
    {
        return this.obj is TBuildingObj;
    }

    public void SetUnitSelectEffect( bool show, bool chkSelObj, short chkID )
    {
        TUnitObj tUnitObj = this.obj as TUnitObj;
        if( tUnitObj != null )
        {
			// With chkSelObj set, the effect changes only if unit chkID currently has a select
			// object.
			if( chkSelObj && !CheckSelectUnit( chkID ) )
				return;

            tUnitObj.SetUnitSelectEffect( show );
        }
    }

    public void PlaySoldierCastEffect() {
        TUnitObj tUnitObj = this.obj as TUnitObj;
        if( tUnitObj != null ) {
            tUnitObj.SoldierCastEffect();
        }
    }

    public void PlaySoldierReloadEffect( float rate ) {
        TUnitObj tUnitObj = this.obj as TUnitObj;
        if( tUnitObj != null ) {
            tUnitObj.SoldierReloadEffect( rate );
        }
    }

	private bool CheckSelectUnit( short chkID )
	{
		BattleUnitViewer target = BattleRoomViewer.Instance.GetUnit(chkID);
		if( target == null )
			return false;

		TUnitObj tUnitObj = target.get_obj() as TUnitObj;
		if( tUnitObj != null && tUnitObj.selectObject != null )
			return true;

		return false;
	}

    public void BuildingBroken( bool active )
    {
        TBuildingObj build = this.obj as TBuildingObj;
        if( build != null )
        {
            build.BuildingBroken( active );
        }
    }

    public void ShowRemoveBuilding(bool bActive , long i64OwnerUID)
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(i64OwnerUID) == false)
        {
            return;
        }

        AttackMainPvPDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        if (attackMainDlg != null)
        {
            TBuildingObj build = null;
            if (obj is TBuildingObj)
            {
                build = obj as TBuildingObj;
            }
            // Non-building objects pass null to the dialog.
            attackMainDlg.ShowRemoveBuilding( build, bActive );
        }
    }

    public void InvalidateMagicInfo( long _uid )
    {
        if (NrTSingleton<CUser>.Instance.IsOwnerUserID(_uid) == false)
        {
            return;
        }

        // Limited to the local owner; a missing obj is skipped.
        if (obj != null)
        {
            this.obj.InvalidateMagicInfo();
        }
    }

	public void ShowGauge( bool show, float progress, float deltaSpeed, int gaugeType )
	{
		this.obj.ShowGauge( show, progress, deltaSpeed, gaugeType );
	}

	public void UnitCameraTracking(bool tracking, long uid )
	{
		if(NrTSingleton<CUser>.Instance.IsOwnerUserID(uid) == false)
		{
			return;
		}

		MainCameraController camera = GlobalFunc.GetCamera();
		if(camera != null)
		{
			// Only the local owner can make the camera follow this unit; false clears tracking.
			if(tracking == true)
			{
				camera.SetUnitTracking(this.obj);
			}
			else
			{
				camera.SetUnitTracking(null);
			}
		}
	}

	public void DeActiveTarget( bool deActive )
	{
        // The deactive animation is forced before the flag changes.
        this.obj.PlayAnimation(GameDef.eAni.DEACTIVE, true);
        this.obj.SetDeActive(deActive);
	}

    public void ShowSubRangeForReplay( float time, float angle)
    {
        // Only in replays with a room.
        if (SimBattleStage.battleRoom == null || Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.REPLAY)
        {
            return;
        }
        this.obj.ShowSubRange(time, angle, false);
    }

    //건물 철거 조건 ( NkBattleRoom.InitBuilding() )
    public void SetDemolish(bool value)
    {
        if (obj is TBuildingObj == false)
        {
            return;
        }

        ((TBuildingObj)obj).CanRemoveBuilding = value;
    }

	public void SetCloaking( bool cloak )
	{
        this.obj.cloak = cloak;
    }

    public void SetDeCloaking( bool deCloak )
    {
        // No change returns early.
        if (this.obj.decloak == deCloak)
            return;

        if (SimBattleStage.battleRoom == null)
            return;

        Simulator.BattlePlayer cPlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        // Only participants tracking enemy units record decloak state; observers and same-team
        // units are ignored.
        if (cPlayer == null || cPlayer.teamID == unitData.TeamID)
            return;

        this.obj.decloak = deCloak;

        // The decloak timer of 0.6 runs only for units that are currently cloaked.
        if( this.obj.cloak == true )
            this.obj.SetDecloakTime(deCloak, 0.6f);
    }

	public void ReleaseSpecialEffect()
	{
        // Only references are cleared; UpdateMagicCastLine and Skill_CharmSong_Update then stop on
        // their null checks, but the effect objects keep their own lifetimes.
        go_trailer = null;
        line_renderer = null;
        LineRenderer_renders = null;
        castLine_src = null;
        castLine_dst = null;

        skill_charmSong = null;
        skill_charmSong_target = null;
        skill_charmSong_chain = null;
        skill_cahrmSong_renderer = null;
        skill_targetObj = null;
        skill_charmSong_bullet = null;
    }

    /// <summary>
    /// 외부에서 계속 지속적으로 특수 효과를 갱신해준다.
    /// </summary>
    public void UpdateSpecialEffect()
    {
        // Runs from Update after position sync; the quick walk runs last so its forced position
        // wins for the frame.
        if (this.obj.baseGO == null)
            return;

        UpdateMagicCastLine();
        Skill_CharmSong_Update();
        Skill_QuickWalk_Update();
    }

	//차밍썽
	private string skill_prefName = string.Empty;
	/// <summary>
	/// Charm-song state: the spawned chain effect, its "target" marker, LineRenderer and renderer,
	/// the bullet in flight and the unit it reached.
	/// </summary>
	private Vector3 skill_charmSongTargetPos;
    private BattleUnitViewer skill_targetObj = null;
    private GameObject skill_charmSong = null;
    private Transform skill_charmSong_target;
    private LineRenderer skill_charmSong_chain;
    private Renderer skill_cahrmSong_renderer;
    private Simulator.BattleBullet skill_charmSong_bullet;
    private Simulator.BattleUnit skill_charmSong_targetUnit;

    private float skill_charmSong_offset = 0f;
    public void Skill_CharmSong(string prefName, Vector3 targetPos, float time, Simulator.BattleBullet bullet)
    {
        skill_prefName = prefName;
        skill_charmSongTargetPos = targetPos;
        skill_charmSong_bullet = bullet;
        // The chain effect is parented to this unit at its centre; if it fails to spawn, nothing
        // else is set.
        skill_charmSong = InstantObjectManager.Make(prefName, this.obj.CenterPos, time, this.obj.baseGO);

        if (skill_charmSong == null)
        {
            return;
        }

        // The prefab needs a "target" child; without it the effect is abandoned.
        GameObject target = NkUtil.GetChild(skill_charmSong, "target");
        if (target == null)
        {
            skill_charmSong = null;
            return;
        }
        skill_charmSong_target = target.transform;

        // The marker stays hidden until the bullet's target is alive.
        skill_charmSong_target.gameObject.SetActive(false);

        skill_charmSong_bullet = bullet;

        skill_charmSong_offset = 0f;
        skill_charmSong_chain = skill_charmSong.GetComponentInChildren<LineRenderer>();

        skill_cahrmSong_renderer = skill_charmSong_chain.GetComponent<Renderer>();

        // Called once at once so the chain has valid endpoints in the first frame.
        Skill_CharmSong_Update();
    }

    private void Skill_CharmSong_Update()
    {
        if (skill_charmSong == null)
        {
            return;
        }

        // A dead caster stops the chain.
        if (this.obj.objectState == TBaseObj.eObjState.Dead)
        {
            Skill_CharmSong_Stop();
        }

        // While a bullet is tracked, the chain end follows the bullet rather than the original
        // target position.
        Vector3 TargetPos = skill_charmSongTargetPos;
        if (skill_charmSong_bullet != null)
        {
            TargetPos = skill_charmSong_bullet.bulletPosition;
        }

        Vector3 vec = this.obj.Pos;
        Vector3 Calctargetpos = TargetPos;

        // Once the bullet's target is alive, the marker is shown, the target viewer is resolved,
        // and the bullet reference is dropped so later frames follow the unit.
        if (skill_charmSong_bullet != null && GameDef.IsTargetLive(skill_charmSong_bullet.target) == true)
        {
            if (skill_charmSong_target.gameObject.activeSelf == false)
            {
                skill_charmSong_target.gameObject.SetActive(true);
            }

            if (skill_charmSong_bullet != null && skill_targetObj == null)
            {
                skill_charmSong_targetUnit = skill_charmSong_bullet.target;
                skill_targetObj = BattleRoomViewer.Instance.GetUnit(skill_charmSong_targetUnit.ID);
                skill_charmSong_bullet = null;
            }
        }

        // The chain stays on the unit while it and its pullTarget are alive, follows an arrived
        // bullet, and otherwise stops.
        if (GameDef.IsTargetLive(skill_charmSong_targetUnit) &&
            GameDef.IsTargetLive(skill_charmSong_targetUnit.pullTarget)==true)
        {
            if (skill_targetObj != null)
            {
                skill_charmSong_target.transform.position = skill_targetObj.obj.Pos;
                Calctargetpos = skill_targetObj.obj.Pos;
            }
        }
        else if (skill_charmSong_bullet != null && skill_charmSong_bullet.result == Simulator.STATE_BULLET.ARRIVED)
        {
            Calctargetpos = skill_charmSong_bullet.bulletPosition;
        }
        else
        {
            Skill_CharmSong_Stop();
            return;
        }

        // Both ends are raised by 1.5 so the chain is drawn above ground.
        vec.y += 1.5f;
        Calctargetpos.y += 1.5f;

        skill_charmSong_chain.SetPosition(0, vec);
        skill_charmSong_chain.SetPosition(1, Calctargetpos);

        // Tiling is twice the length, e.g. length 4 gives 8; the offset moves by -0.15 each
        // update, so scroll speed follows the frame rate.
        float dis = Vector3.Distance(vec, Calctargetpos);
        float dist = dis * 2;
        skill_cahrmSong_renderer.material.mainTextureScale = new Vector2(dist, 1);            
        skill_cahrmSong_renderer.material.mainTextureOffset = new Vector2(skill_charmSong_offset, 0);
        skill_charmSong_offset = skill_charmSong_offset - 0.15f;
    }

    public void Skill_CharmSong_Stop()
    {
        if (skill_charmSong == null)
        {
            return;
        }

        // The stored prefab name is needed to return the effect to InstantObjectManager.
        InstantObjectManager.Remove(skill_prefName, skill_charmSong);
        skill_charmSong = null;
        skill_charmSong_target = null;
        skill_charmSong_chain = null;
        skill_cahrmSong_renderer = null;
        skill_targetObj = null;
        skill_charmSong_bullet = null;
    }

	/// <summary>
	/// Quick-walk dash state: end time, circle centre and radius, the segment being moved, the
	/// effect trigger point, and the flags for wait and blocked moves.
	/// </summary>
	private bool skill_QuickWalkPlay = false;
	private bool skill_QuickWalkLeft = false;
	private float skill_QuickWalkTime = -1;
	private float skill_QuickWalkRadius = 0;
	private float skill_QuickWalkMoveSpeed = 0;
	private Vector3 skill_QuickWalkCenterPos;
	private Vector3 skill_QuickWalkStartPos;

	private bool skill_QuickWalkFirst = false;
	private Vector3 skill_QuickWalkDirection;

	private Vector3 skill_QuickWalkNowPos;
	private Vector3 skill_QuickWalkSrcPos;
	private Vector3 skill_QuickWalkDstPos;

	private float skill_QuickWalkGoalTime;
	private float skill_QuickWalkMoveTime;
	private float skill_QuickWalkEffectProgress;
	private bool skill_QuickWalkMoveComplete = true;	//이동 완료 체크
	private float skill_QuickWalkMoveWait = 0;			//딜레이 타임
	private float skill_QuickWalkBeforeProgress = 0;

	private bool skill_QuickWalkFailMove = false;
	private int skill_QuickWalkFailMoveCnt = 0;

	public void Skill_QuickWalk(Vector3 targetPos, float radius, float time, float moveSpeed)
	{
        nonAgentPos = true;

		// End time is on the room's ELAPSEDTIME clock.
		skill_QuickWalkTime = SimBattleStage.battleRoom.ELAPSEDTIME + time;
		skill_QuickWalkRadius = radius;
		skill_QuickWalkCenterPos = targetPos;
		skill_QuickWalkMoveSpeed = moveSpeed;

		skill_QuickWalkStartPos = this.pos;

		skill_QuickWalkPlay = true;
		skill_QuickWalkFirst = true;

		// The selection marker is hidden during the dash and shown again in Skill_QuickWalkEnd.
		if( ((TUnitObj)this.obj).selectObject != null )
			((TUnitObj)this.obj).selectObject.SetActive(false);

		// The first dash overshoots the target by 85% of the approach, e.g. pos (0,0,0) to target
		// (10,0,0) ends at (18.5,0,0).
		Vector3 norm = (targetPos - this.pos) * 0.85f;

        //강제로 이동해야 되므로.. 서버랑 비동기 되는 코드(갱신해온 값으로 계속 포지션 바꾸는 형식)
        
        skill_QuickWalkDstPos = targetPos + norm;

		// Random side, 0 or 1 from the int overload, sets which way the next rotation goes.
		if( UnityEngine.Random.Range(0, 2) == 0)
		{
			skill_QuickWalkLeft = true;
		}
		else
		{
			skill_QuickWalkLeft = false;
		}

		// The first segment takes 0.3.
		Skill_QuickWalkAttack( this.pos, targetPos + norm, 0.3f);
	}
	private void Skill_QuickWalkEnd()
	{
        // Clearing nonAgentPos hands position control back to Update, and the stored pos is
        // written at once.
        nonAgentPos = false;

		skill_QuickWalkPlay = false;

		if(((TUnitObj)this.obj).selectObject != null)
			((TUnitObj)this.obj).selectObject.SetActive(true);

		this.obj.SetLogicPosition(this.pos);			//renewal
	}

	private void Skill_QuickWalk_Update()
	{
		if(skill_QuickWalkPlay == false)
			return;

		// A negative remaining time ends the dash.
		float remainTime = skill_QuickWalkTime - SimBattleStage.battleRoom.ELAPSEDTIME;
		if(remainTime < 0)
		{
			Skill_QuickWalkEnd();
		}

		// A new segment starts only after the last one finished and its wait passed; each starts
		// where the last ended.
		if(skill_QuickWalkMoveComplete == true && skill_QuickWalkMoveWait < SimBattleStage.battleRoom.ElapsedTime)
		{
			Vector3 srcPos = skill_QuickWalkDstPos;
			Vector3 dstPos = skill_QuickWalkStartPos;

			// With more than 0.3 left, a blocked segment flips side and returns to its start;
			// otherwise the last end is rotated 135 degrees around the centre and placed at the
			// radius, e.g. radius 3 puts it 3 units from the centre.
			if(remainTime > 0.3f)	//마지막 이동은 그대로 바로 이동하기위해
			{
				Vector3 norm = Vector3.zero;
				if(skill_QuickWalkFailMove == true)
				{
					skill_QuickWalkFailMove = false;
					skill_QuickWalkLeft = !skill_QuickWalkLeft;
					dstPos = skill_QuickWalkSrcPos;
				}
				else
				{
					float angle = skill_QuickWalkLeft ? 135 : -135;
					norm = NkUtil.RotateAngle(skill_QuickWalkDstPos - skill_QuickWalkCenterPos, angle).normalized;
					dstPos = skill_QuickWalkCenterPos + norm * skill_QuickWalkRadius;
				}

				PlayAnimation( 10 , true, 1);

				Skill_QuickWalkAttack(srcPos, dstPos, skill_QuickWalkMoveSpeed);
			}
			else
			{
				// The final segment heads to the dash start and takes all remaining time.
				PlayAnimation(9 , true, 1);
				Skill_QuickWalkAttack(srcPos, dstPos, remainTime);
			}

		}
		
		Skill_QuickWalkAttackUpdate();

        //강제로 이동
		this.obj.SetLogicPosition(skill_QuickWalkNowPos);			//renewal
		this.obj.LookAt(skill_QuickWalkDstPos + skill_QuickWalkDirection, false);
	}

	private void Skill_QuickWalkAttack(Vector3 src, Vector3 dst, float time)
	{
		skill_QuickWalkNowPos = src;
		skill_QuickWalkSrcPos = src;
		skill_QuickWalkDstPos = dst;

		// The direction is kept so Skill_QuickWalk_Update can face along the segment.
		skill_QuickWalkDirection = dst - src;

		skill_QuickWalkMoveComplete = false;
		skill_QuickWalkGoalTime = SimBattleStage.battleRoom.ElapsedTime + time;
		skill_QuickWalkMoveTime = time;

		// The trail effect fires once at a random point 10% to 80% of the segment.
		skill_QuickWalkEffectProgress = UnityEngine.Random.Range(0.1f, 0.8f);
		skill_QuickWalkBeforeProgress = 0;
	}
	private void Skill_QuickWalkAttackUpdate()
	{
		if(skill_QuickWalkMoveComplete == true)
			return;

		float remain = skill_QuickWalkGoalTime - SimBattleStage.battleRoom.ElapsedTime;

		if(remain < 0)
			remain = 0;

		//progress class
		float progress = 1 - (remain / skill_QuickWalkMoveTime);
		skill_QuickWalkNowPos = Vector3.Lerp(skill_QuickWalkSrcPos, skill_QuickWalkDstPos, progress);

		// A null cell, weight 255 or a height gap over 0.5 ends the segment early and cuts it back
		// to the last progress, e.g. progress 0.4 from 0 toward 10 ends at 4.
		NavMeshPlus.Plugin.GridCell cell = SimBattleStage.battleRoom.NavService.GetCell( skill_QuickWalkNowPos );
		if(skill_QuickWalkEffectProgress < progress && skill_QuickWalkEffectProgress > 0)
		{
			// Setting -1 keeps the effect from spawning twice in one segment.
			skill_QuickWalkEffectProgress = -1;
			Skill_QuickWalkEffect(skill_QuickWalkNowPos, skill_QuickWalkDstPos);
		}

		//다음 이펙트 위치가 못가는 곳이거나 높이가 많이 차이나면 느낌표 표시.
		if (cell == null || cell.weight == 255 || Math.Abs(cell.height - skill_QuickWalkNowPos.y ) > 0.5f)
		{
			remain = 0;
			skill_QuickWalkFailMove = true;
			skill_QuickWalkDstPos	= skill_QuickWalkSrcPos + (( skill_QuickWalkDstPos - skill_QuickWalkSrcPos ) * skill_QuickWalkBeforeProgress);
		}


		if(remain == 0)
		{
			float wait = 0; 
			// Only the first segment waits 0.25 before the next starts.
			if(skill_QuickWalkFirst == true)
			{
				skill_QuickWalkFirst = false;
				wait = 0.25f;
			}
			skill_QuickWalkMoveWait = SimBattleStage.battleRoom.ElapsedTime + wait;
			skill_QuickWalkNowPos = skill_QuickWalkDstPos;
			skill_QuickWalkMoveComplete = true;
			
		}

		// Saved so a blocked cell next frame can cut back to this progress.
		skill_QuickWalkBeforeProgress = progress;
	}

	private void Skill_QuickWalkEffect(Vector3 _pos, Vector3 _tpos)
	{
		// The effect is jittered by up to 0.5 on X and Z and faces the segment end.
		float randomX = UnityEngine.Random.Range(-0.5f, 0.5f);
		float randomZ = UnityEngine.Random.Range(-0.5f, 0.5f);
		_pos.x += randomX;
		_pos.z += randomZ;
		
		GameObject go = InstantObjectManager.Make("Prefabs/Effects/eff_skill_quickwalk", _pos, 3f, null, 1);
		if(go != null)
		{
			go.transform.LookAt(_tpos);
			Animator ani = go.GetComponentInChildren<Animator>();
            // The int Range excludes its maximum, so clips 1 to 4 are chosen.
            int rIdx = UnityEngine.Random.Range(1, 5);
			ani.Play("eff_skill_quickwalk_0" + rIdx);
		}
	}
}
