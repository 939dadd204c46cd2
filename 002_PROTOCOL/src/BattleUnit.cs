/*
 * Models one participant in a battle, whether a building, soldier, general, trap, resource or
 * magic object, by wrapping a scene object (baseObj) with combat stats, timed status effects, AI
 * and replay logging. A constructor reads the unit table; Create then builds or adopts the scene
 * object, loads stats, attaches the AI controller, registers navigation obstacles and, for kinds
 * 1017, 1018 and 1020, starts a timed build-up phase. Each frame, Update runs the build-up
 * countdown, hands dead units to their ally list, resolves pending attacks through AttackProcess
 * and ticks buffs and timed flags, while UpdateAI runs behaviour separately. Damage flows from
 * Attack through AttackProcess to Hit or a bullet, then OnDamaged and Die, which clears obstacles,
 * reports the loss and kills linked units. Units share per-target approach-sector counters, which
 * SurroundPosition claims and decreaseTargetRound releases, and a static toggle used to break
 * overlap ties.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NavMeshPlus.Plugin;

//--------------------------------------------------------------------
// 전투 유닛 객체

public class BattleUnit
{
	/// <summary>
	/// Scene object handed in at construction; _CreateObject adopts it instead of spawning a new
	/// one when it is not null.
	/// </summary>
	TBaseObj baseObj_prev;
	/// <summary>
	/// Stays null until Create succeeds, and nearly every property dereferences it, so positions,
	/// transforms and effects are only usable after Create.
	/// </summary>
	public TBaseObj	baseObj = null;
	/// <summary>
	/// aiBehavior is rebuilt by CreateAI and cleared on an ally change; orderBehavior only receives
	/// orders through AddOrder, while UpdateAI ticks aiBehavior alone.
	/// </summary>
	BattleAIBehaviour aiBehavior = new BattleAIBehaviour();
	BattleAIBehaviour orderBehavior = new BattleAIBehaviour();

	/// <summary>
	/// The order of the values matters: Dead tests state &gt;= Dead, so ReserveDestroy, EndBattle
	/// and ShowTime also count as dead, and Stop refuses any state below Idle, which means Buildup.
	/// </summary>
	public enum eState : int { Buildup,Idle, Move, Attack, Dead, ReserveDestroy, EndBattle, ShowTime };
	eState state = eState.Idle;

	public BattleAIBehaviour AIBehvior
	{
		get { return aiBehavior; }
	}

	/// <summary>
	/// Default Rect is all zero; attackPoint treats xMin &gt; 0 as the sign that SetTowerUnit
	/// assigned a real area.
	/// </summary>
	public UnityEngine.Rect moveAbleRect {set;get;}

	/// <summary>
	/// Battle-local short id written into every replay record; a value of 0 is logged by the
	/// constructors.
	/// </summary>
	public short id { get; private set; }
	public long IDX { get; private set; }
	
	/// <summary>
	/// Built by CreateTargetTrailer in Create and rebuilt after an ally change; fast_update calls
	/// it without a null check, so it needs Create to have run.
	/// </summary>
	public TargetTrailer target_trailer { set; get; }

	private BattleRoom.eAlly ally = BattleRoom.eAlly.Offense;
	
	/// <summary>
	/// Grid cell of the unit's corner; the obstacle loops offset from it, and createPos puts the
	/// grid y into world z.
	/// </summary>
	public int createPosX;
	public int createPosY;
	public Vector3 createPos;

	/// <summary>
	/// Set to the spawn position at the end of Create; CombackCamp walks back here.
	/// </summary>
	public Vector3 campPos;
	public Vector3 MapTargetPos;

	/// <summary>
	/// kind selects the AI type, sounds, obstacle layout and many special cases below.
	/// </summary>
	int kind;
	public int subkind;
	int level;
	byte buildstatus;

	/// <summary>
	/// Placeholder only; both constructors replace it with the table's Type.
	/// </summary>
	GameDef.eUnitType unitType = GameDef.eUnitType.BUILDING_DEFENSE;

	/// <summary>
	/// -1 means unlimited attacks. Create sets 10 for kind 1018; Attack counts it down while
	/// positive, and at 0 CanAttack refuses and AttackProcess shows the build-up visual again.
	/// </summary>
	int attacklimit = -1; // 공성 무기만 사용

	/// <summary>
	/// Facing in degrees, seeded from subkind by the constructors; GetAngle compares bearings
	/// against it and Create rotates the body to it.
	/// </summary>
	float angle = -1; // 대포 회전

	/// <summary>
	/// Both are filled from the table in Create; a minimum of 0 turns the minimum-range test in
	/// CanAttack off.
	/// </summary>
	float attackRange = 0f;
	float attackRange_Min = 0f;

	/// <summary>
	/// These defaults of 500 only survive when Create finds no table row.
	/// </summary>
	int hp = 500; // 현재 체력
	int maxhp = 500; // 최대 체력

	/// <summary>
	/// The setter takes an absolute Time.time deadline, not a duration, and any positive value sets
	/// NonAttack. CheckTimeValue clears NonAttack once Time.time passes it; for example, set to 12
	/// at time 10, attacks are blocked until the first check after 12.
	/// </summary>
	public float NonAttackTime
	{
		get { return nonAttackTime; }
		set
		{
			nonAttackTime = value;

			if (nonAttackTime <= 0)
				NonAttack = false;
			else
				NonAttack = true;
		}
	}
	/// <summary>
	/// Public, so callers such as CallSoldier can set it directly without a deadline, in which case
	/// CheckTimeValue never clears it.
	/// </summary>
	public bool NonAttack = false;
	float nonAttackTime = 0;

	/// <summary>
	/// Same deadline scheme as NonAttackTime, but it gates MoveTo through NonMove.
	/// </summary>
	public float NonMoveTime
	{
		get { return nonMoveTime; }
		set
		{
			nonMoveTime = value;

			if (nonMoveTime <= 0)
				NonMove = false;
			else
				NonMove = true;
		}
	}
	public bool NonMove = false;
	float nonMoveTime = 0;

	/// <summary>
	/// Radius taken from baseObj in Create when still 0; the overlap checks, approach slots and
	/// range tests all use it.
	/// </summary>
	float bound = 0f;
	float sizeWidth = 0;
	float sizeHeight = 0;
	/// <summary>
	/// defencePower is subtracted from each incoming hit in Hit; SplashHit raises it for one hit
	/// and then takes the bonus off again.
	/// </summary>
	int attackPower = 100;
	int defencePower = 0;
	/// <summary>
	/// Replaced in Create by get_sight, and again on every ally change.
	/// </summary>
	float sight = 1.25f;

	BaseTable.NrUnitInfo.eAttackType attackType = BaseTable.NrUnitInfo.eAttackType.GROUND;
	float effectParam = 0f;
	/// <summary>
	/// Seconds between starting an attack and landing it in AttackProcess, read from the table's
	/// attack key time.
	/// </summary>
	float ATTACK_TIME = 0.5f;

	public bool IsQuestDescriptionUnit = false;

	// 전투 특성
	float attackspeed = 0f;
	float movespeed = 0f;
	float deadTime = 0f;// 죽어가는 시간
	/// <summary>
	/// Only the second constructor sets this; the first keeps 5.
	/// </summary>
	byte RoofColor = 5;
	// 타겟
	BattleUnit target = null;
	BaseTable.NrUnitInfo unitInfo = null;
	// 기지자원 정보
	long lootResource;

	/// <summary>
	/// Absolute Time.time at which the pending attack lands; 0 means no attack is pending.
	/// </summary>
	private float attackKeyTime = 0;// key 시간 체크
	private float attackDelayTime = 0;// key 시간 체크
	private float attackDelayTimeCheck = 0;// key 시간 체크

	/// <summary>
	/// Created in the constructors before the table lookup, so it exists even when that lookup
	/// fails.
	/// </summary>
	public BattleUnitBuffManager buffs;

	/// <summary>
	/// Slot 0 is ticked every frame by UpdateMagic. Slot 1 is the active skill: defenders fire it
	/// from UpdateMagic, and offense generals fire it from the skill button or automatically.
	/// </summary>
	public List<BattleMagicObj> magics = new List<BattleMagicObj>(); // 저장만 해놓은 마법들이에요~

	/// <summary>
	/// Heals that arrive within one 300 ms window add up here, and UpdateHeal applies them
	/// together.
	/// </summary>
	int HealAmount = 0;// 참조 카운트 같은거에요~
	/// <summary>
	/// Millisecond stamp of the first heal in the current window; 0 means no window is open.
	/// </summary>
	long HealingStateTime = 0;

	public bool isSummonUnit = false;

	/// <summary>
	/// CombackCamp does nothing while this is false.
	/// </summary>
	bool firstMove = false; // 최초 이동 했는지?

	/// <summary>
	/// Trapped, stunned, knockback and deceived deadlines are millisecond stamps from
	/// PublicMethod.time_inms; freezing uses Time.time seconds and the alert uses
	/// realtimeSinceStartup.
	/// </summary>
	bool betrapped = false;
	long betrapped_time = 0;

	bool bestuned = false;
	long bestuned_time = 0;

	bool beknockbacked = false;
	long beknockbacked_time = 0;

	bool bedeceived = false;
	long bedeceived_time = 0;
	/// <summary>
	/// The ally held before the first deception; it is recorded only when not already deceived, so
	/// chained deceptions still revert to the true side.
	/// </summary>
	BattleRoom.eAlly bedeceived_oldally;

	bool freezing = false;
	float freezing_time = 0;

	/// <summary>
	/// Set on the first successful Alert, which makes the siren a one-time event for this unit.
	/// </summary>
	bool alert_worked = false;
	bool alert = false;
	float alert_time = 0f;

	/// <summary>
	/// Units that die along with this one: riders registered by SetTowerUnit and summons created by
	/// SummonUnit.
	/// </summary>
	public List<BattleUnit> linkUnitList = new List<BattleUnit>();

	/// <summary>
	/// -1 means no camp; change_ally resets it to -1.
	/// </summary>
	public short campID = -1;

	/// <summary>
	/// Portal reserved by RideTheLift; its waitUnitNum goes up when reserved and down in
	/// MoveToPortal when used.
	/// </summary>
	BattleRoom.WarpPortal rideLift = null;

	/// <summary>
	/// Together with accruedDamage, this batches loot drops into windows of at least half a second
	/// in CheckDropResource.
	/// </summary>
	float resourceDropTime = 0f;	// 자원 강탈 시간 체크
	int accruedDamage = 0;

	int aggro = 0;

	UnitFollow unitfollow;

	public BulletController curBullet;
	public Vector3 movePoint;

	GameObject panelCollect;
	/// <summary>
	/// Set once the unit has warped through a portal, so MoveToPortal stops acting afterwards.
	/// </summary>
	bool bUsePortal = false;

	/// <summary>
	/// Position from the previous check, so lookOut_UnitOnWallFloor can tell whether the unit
	/// moved.
	/// </summary>
	Vector3 lookOut_beforePos = Vector3.zero;

	/// <summary>
	/// Per-target-kind damage multipliers applied in Hit on top of the table weight.
	/// </summary>
	Dictionary<int, float> dicAttackWeight = new Dictionary<int, float>();

	/// <summary>
	/// Seconds of build-up; Update compares the elapsed value it receives directly with this.
	/// </summary>
	float buildup_time = 0f;

	/// <summary>
	/// Static, so all units share it; it alternates the sidestep vote when two soldiers stand on
	/// exactly the same spot.
	/// </summary>
	static int soldierRandom = 0;
	/// <summary>
	/// 0 means no sidestep last frame, 1 clockwise, 2 counter-clockwise; it stops a soldier
	/// flipping direction until a frame passes with no overlap.
	/// </summary>
	int beforeSoldierOverLap = 0;

	/// <summary>
	/// Looks up the unit row for kind and level. If there is none, it returns early, leaving id,
	/// IDX, ally, kind and position at their defaults, though buffs already exists. subkind also
	/// becomes the initial angle.
	/// </summary>
	public BattleUnit(short id, long idx, BattleRoom.eAlly ally, int kind, int subkind, int x, int y, int level, byte buildstatus, short campbuid, TBaseObj _baseObj_prev, bool isQuestDescriptionUnit = false)
	{
		if (id == 0)
		{
			NDebug.Log("ID is 0 : {0}, {1}", kind, level);
		}

		// buffs has no initializer, so this always creates the manager here.
		if (buffs == null)
		{
			this.buffs = new BattleUnitBuffManager(this);
		}

		unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, BaseTable.NrUnitInfoType.NORMAL);
		if (unitInfo == null)
		{
			return;
		}

		IDX = idx;
		this.id = id;
		this.ally = ally;
		this.kind = kind;
		this.subkind = subkind;
		this.level = level;
		this.buildstatus = buildstatus;
		this.IsQuestDescriptionUnit = isQuestDescriptionUnit;
		angle = subkind;

        if (kind == 1001)
            NDebug.Log(subkind.ToString());

		this.createPosX = x;
		this.createPosY = y;
		this.createPos = new Vector3(x, 0f, y);		

		// 유닛 타입 설정
		unitType = (GameDef.eUnitType)unitInfo.Type;

		campID = campbuid;

		this.baseObj_prev = _baseObj_prev;

	}

	/// <summary>
	/// Same as the first constructor except that a positive hpLevel picks the table row instead of
	/// level, RoofColor can be given, and the quest-description flag keeps its default.
	/// </summary>
	public BattleUnit(short id, long idx, BattleRoom.eAlly ally, int kind, int subkind, int x, int y, int level, int hpLevel, byte buildstatus, short campbuid, TBaseObj _baseObj_prev, byte _RoofColor = 5 )
	{
		if (id == 0)
		{
			NDebug.Log("ID is 0 : {0}, {1}", kind, level);
		}

		if (buffs == null)
		{
			this.buffs = new BattleUnitBuffManager(this);
		}
		unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, hpLevel <= 0 ? level : hpLevel, BaseTable.NrUnitInfoType.NORMAL);
		if (unitInfo == null)
		{
			return;
		}

		IDX = idx;
		this.id = id;
		this.ally = ally;
		this.kind = kind;
		this.subkind = subkind;
		this.level = level;
		this.buildstatus = buildstatus;
		
		angle = subkind;
		this.createPosX = x;
		this.createPosY = y;
		this.createPos = new Vector3(x, 0f, y);

		// 유닛 타입 설정
		unitType = (GameDef.eUnitType)unitInfo.Type;

		campID = campbuid;

		RoofColor = _RoofColor;

		this.baseObj_prev = _baseObj_prev;
	}

	public long GetIDX() 
	{
		return IDX;
	}

	public int CellSizeX()
	{
		return baseObj.sizeX;
	}

	public int CellSizeY()
	{
		return baseObj.sizeY;
	}

	/// <summary>
	/// Uses Trans, so it reads the body's position when a body exists.
	/// </summary>
	public MapCell GetCurCell()
	{
		return NrTSingleton<TerritoryMap>.Instance.GetCell(Trans.position.x, Trans.position.z);
	}

	public BaseTable.NrUnitInfo Info
	{
		get { return unitInfo; }
	}

	public bool IsDefenseTower()
	{
		return baseObj.IsDefenseTower();
	}

	public BattleUnit Target
	{
		get { return target; }
		set { target = value; }
	}

	/// <summary>
	/// Adds to the stored delay, so repeated calls accumulate.
	/// </summary>
	public void SetAttackDelay(float value)
	{
		attackDelayTime += value;
	}

	/// <summary>
	/// Puts a soldier on a tower: it flags the unit object, places it at height 3.5 with up to ±0.5
	/// of random jitter, stores the area attackPoint will use, and joins the tower's linkUnitList
	/// so it dies with the tower. baseObj must be a TUnitObj.
	/// </summary>
	public void SetTowerUnit(Rect movableRect, BattleUnit tower)
	{
		((TUnitObj)baseObj).isTowerUnit = true;
		Vector3 nPos = new Vector3(this.Pos.x + UnityEngine.Random.Range(-0.5f, 0.5f), 3.5f, this.Pos.z + UnityEngine.Random.Range(-0.5f, 0.5f));

		baseObj.SetPosition(nPos);

		this.moveAbleRect = movableRect;
		tower.linkUnitList.Add(this);
	}

	/// <summary>
	/// The first call jumps to 40 whatever the value; later calls add the value. Past 200 the aggro
	/// resets to 0, and the blink below then runs for 1 + (0 − 20) × 0.015 = 0.7 s; at 40 it runs
	/// 1.3 s.
	/// </summary>
	public void AddAggro(int value)
	{
		if(this.aggro == 0)
			this.aggro = 40;
		else
			this.aggro = this.aggro + value;

		if (this.aggro > 200)
		{
			ResetAggro();
		}

		baseObj.ShowAggroEffect();
		baseObj.ShowAggro(this.aggro);
		baseObj.Blink(true, 1.0f + ((float)this.aggro - 20.0f) * 0.015f);
		
	}

	public void ResetAggro()
	{
		this.aggro = 0;
		baseObj.ShowAggro(this.aggro);
		baseObj.Blink(false, 0.0f);
	}
	
	public int Aggro
	{
		get { return aggro; }
		set { aggro = value; }
	}
	
	public BattleRoom.eAlly Ally
	{
		get { return ally; }
	}

	public eState State
	{
		get { return state; }
	}

	public Vector3 Pos
	{
		get {
			return baseObj.Pos;
		}
	}

	public Vector3 CenterPos
	{
		get
		{
			return baseObj.CenterPos;
		}
	}

	/// <summary>
	/// The model body is optional, so this falls back to the root object's transform.
	/// </summary>
	public Transform Trans
	{
		get 
		{
			// body가 있을수 있고 없을 수도 있음
			return baseObj.body != null ? baseObj.body.transform : baseObj.baseGO.transform;			
		}
	}

	public Vector3 Foward
	{
		get { return baseObj.baseGO.transform.forward; }
	}

	public Transform Dm_Attack
	{
		get { return baseObj.dm_attack; }
	}

	public Transform DM_Target
	{
		get { return baseObj.dm_target; }
	}
	
	/// <summary>
	/// True for every state from Dead onward, including EndBattle and ShowTime.
	/// </summary>
	public bool Dead
	{
		get { return state >= eState.Dead; }
	}

	public bool Destroyed
	{
		get { return state == eState.ReserveDestroy; }
	}

	public float Bound
	{
		get { return bound; }
	}

	public float AttackRange
	{
		get { return attackRange; }
	}

	public float AttackRangeMin
	{
		get { return attackRange_Min; }
	}

	public int AttackPower
	{
		get { return attackPower; }
	}

	public BaseTable.NrUnitInfo.eAttackType AttackType
	{
		get { return attackType; }
	}

	public float Sight
	{
		get { return sight; }
		set { sight = value; }
	}

	public int Kind
	{
		get { return kind; }
	}

    public GameDef.eUnitType UnitType
	{
		get { return unitType; }
	}

	public int MaxHP
	{
		get { return maxhp; }
	}

	public int HP
	{
		get { return hp; }
	}

	public long LootResource
	{
		get { return lootResource; }
		set {lootResource=value ; }
	}

	public float AttackSpeed
	{
		get { return attackspeed; }
		set {attackspeed = value; }
	}

	public float MoveSpeed
	{
		get { return movespeed; }
		set {movespeed = value; }
	}

	public byte BuildStatus
	{
		get { return buildstatus; }
		set {buildstatus = value; }
	}

	public GameObject gameObject
	{
		get { return baseObj.baseGO; }
	}

    /// <summary>
    /// The trailer follows the attack dummy, and its enemy flag comes from whether this unit's ally
    /// is played as the enemy.
    /// </summary>
    public void CreateTargetTrailer()
    {
		var allyObj = NrTSingleton<BattleRoom>.Instance.GetAlly(this.ally);
        bool is_enemy = allyObj.GetPlayer() == BattleAlly.ePlayer.ENEMY;
        this.target_trailer = new TargetTrailer(this.Dm_Attack.transform, is_enemy);
    }

	/// <summary>
	/// Order matters: _CreateObject must leave a baseObj because everything after it uses one.
	/// Stats and bound are loaded before the AI controller is set up, and siege kinds enter Buildup
	/// instead of getting AI at once.
	/// </summary>
	public void Create()
	{
		_CreateObject(baseObj_prev);
        CreateTargetTrailer();
		
		AddRePlay(eReplayHead.Create, Pos.x, Pos.y, Pos.z, (int)id, (int)ally, kind, level, 0, 0);

		if (buffs == null)
		{
			this.buffs = new BattleUnitBuffManager(this);
		}

		// A bound set earlier is kept; otherwise the scene object's bound is used.
		if (this.bound == 0)
		{
			this.bound = baseObj.GetBound();		
		}

		BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, BaseTable.NrBuildingInfoType.NORMAL);
		
		if (buildingInfo != null)
		{
			// Kind 17 facing subkind 1 or 3 swaps the footprint: a 4×1 table size becomes width 1,
			// height 4.
			if (kind == 17)
			{
				if (subkind == 1 || subkind == 3)
				{
					this.sizeWidth = buildingInfo.SizeY;
					this.sizeHeight = buildingInfo.SizeX;
				}
				else
				{
					this.sizeWidth = buildingInfo.SizeX;
					this.sizeHeight = buildingInfo.SizeY;
				}
			}
			else
			{
				this.sizeWidth = buildingInfo.SizeX;
				this.sizeHeight = buildingInfo.SizeY;
			}
		} 
		else
		{
			// Units without a building row use half their bound for both sizes.
			this.sizeWidth = this.bound / 2;
			this.sizeHeight = this.bound / 2;
		}


		if (unitInfo != null)
		{
			this.attackPower = (int)unitInfo.AttackPower;
			this.hp = unitInfo.HP;
			this.maxhp = unitInfo.HP;
			this.attackRange = unitInfo.AttackRangeMax;
			this.attackRange_Min = unitInfo.AttackRangeMin;
			this.attackspeed = unitInfo.AttackSpeed;
			this.movespeed = unitInfo.MoveSpeed;
			this.attackType = unitInfo.GetAttackType();
			this.effectParam = unitInfo.EffectParam1;
			this.ATTACK_TIME = unitInfo.attack_KeyTime;
		}
		else
		{
			this.hp = 500;
			this.maxhp = 500;
		}

		// The controller is attached after IDX and sight are set, so ai.Set sees final values.
		BattleAIController ai = baseObj.baseGO.AddComponent<BattleAIController>();
		baseObj.IDX = IDX;
		this.sight = BattleUnit.get_sight(this.ally, this.unitInfo);
		ai.Set(this);

		TerritoryObject obj = baseObj.baseGO.GetComponent<TerritoryObject>();
		if (null != obj) obj.Unit = this;

		this.campPos = this.Pos;


		// Summons and quest-description units get no general skills.
		if (!this.isSummonUnit && !this.IsQuestDescriptionUnit)
		{
			if (unitInfo.GeneralSkill1 > 0)
			{
				this.magics.Add(new BattleMagicObj(this, unitInfo.GeneralSkill1));
			}
			if (unitInfo.GeneralSkill2 > 0)
			{
				this.magics.Add(new BattleMagicObj(this, unitInfo.GeneralSkill2));
			}
			if (unitInfo.GeneralSkill3 > 0)
			{
				this.magics.Add(new BattleMagicObj(this, unitInfo.GeneralSkill3));
			}
		}

		// 공성망치 전용
		if (kind == 1018)
		{
			attacklimit = 10;
			state = eState.Buildup;
			baseObj.BuildUp(true);
			
			this.baseObj.ShowAttackLimit(attacklimit);
			this.baseObj.ShowRange(3.0f);
			buildup_time = 10.0f;
		} 
		else if (kind == 1017)
		{
			state = eState.Buildup;
			baseObj.BuildUp(true);
			buildup_time = 5.0f;
		}
		else if (kind == 1020)
		{
			state = eState.Buildup;
			baseObj.BuildUp(true);
			buildup_time = 5.0f;
		}
		else
		{
			CreateAI();
		}

		// Soldiers get a follow helper and immediately try to reserve a lift portal.
		if (this.unitType == GameDef.eUnitType.SOLDIER_DEFENSE || this.unitType == GameDef.eUnitType.SOLDIER_OFFENSE)			// 병사
		{
			this.unitfollow = new UnitFollow(this);		
			
			RideTheLift();
		}

		if(this.Info.AttackAngle > 0)
			baseObj.Rotate(angle, 0.1f);
		// 방어타워 대포

		// Barricade - 0 : permanent block, 1 : don't block, 5 : block

		// 빌딩 배치
		if (unitType == GameDef.eUnitType.BUILDING_DEFENSE)
		{
			if (kind == 17)
			{
				for(int i=0; i<baseObj.sizeX; i++)
				{
					for(int j=0; j<baseObj.sizeY; j++)
					{
						NavGridMain.EnableObstacle(i + createPosX, j + createPosY, true, this.id, 5);
					}
				}
			}
			else if (kind == 20)
			{
				NavGridMain.EnableObstacle(createPosX, createPosY, true, this.id, 12);
			}
			else if (GameDef.IsDefenseTower(kind) || GameDef.IsNaturalObject(kind))
			{
				for (int i = 0; i < baseObj.sizeX; i++)
				{
					for (int j = 0; j < baseObj.sizeY; j++)
					{
						NavGridMain.EnableObstacle(i + createPosX, j + createPosY, true, this.id, 5);
					}
				}
			}
			else if (!GameDef.IsCamp(kind))
			{
				for (int i = 1; i < baseObj.sizeX - 1; i++)
				{
					for (int j = 1; j < baseObj.sizeY - 1; j++)
					{
						NavGridMain.EnableObstacle(i + createPosX, j + createPosY, true, this.id, 5);
					}
				}
			}
		}
		else if (unitType == GameDef.eUnitType.NATURAL_RESOURCES || unitType == GameDef.eUnitType.DEFENSE_MAG_OBJECT)
		{
			for (int i = 0; i < baseObj.sizeX; i++)
			{
				for (int j = 0; j < baseObj.sizeY; j++)
				{
					NavGridMain.EnableObstacle(i + createPosX, j + createPosY, true, this.id, 255);
				}
			}
		}
	}

	/// <summary>
	/// Spawns a scene object only when none was passed in: buildings, resources and magic objects
	/// come from the building factory, everything else from the unit factory. Then it wires touch
	/// events for soldiers and generals, applies ally colouring and makes summons translucent.
	/// </summary>
	public void _CreateObject(TBaseObj _obj)
	{
		if (this.unitType == GameDef.eUnitType.BUILDING_DEFENSE ||
			this.unitType == GameDef.eUnitType.NATURAL_RESOURCES ||
			this.unitType == GameDef.eUnitType.DEFENSE_MAG_OBJECT)
		{
			BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, BaseTable.NrBuildingInfoType.NORMAL);
			if (buildingInfo == null)
			{
				NDebug.LogError("BuildingInfo is null" + kind + " " + level);
				return;
			}
			if (_obj == null)
			{
				_obj = TObjectManager.CreateBuilding(0L, id, 0, (float)createPosX, (float)createPosY, (int)kind, subkind, level, true, true, 1);
			}

			// These kinds and camps show the upgrade marker whenever buildstatus is non-zero.
			if (kind == 1000 || kind == 1001 || kind == 1002 || kind == 999 ||
				kind == 1003 || kind == 997 || BaseTable.TableBuildingInfo.IsCamp((int)kind) )
			{
				if(this.buildstatus != 0)
					((TBuildingObj)_obj).ShowUpgrade(true);
			}
		}
		else
		{
			
			// The side flag passed to CreateUnit is true for Offense units in attack mode and for
			// Defense units in any other mode.
			if (NrTSingleton<BattleRoom>.Instance.IsABattleMode_ATTACK())
			{
				if (_obj == null)
				{
					_obj = TObjectManager.CreateUnit(0L, id, createPosX, createPosY, (int)kind, 0, 1, ally == BattleRoom.eAlly.Offense, true, 1);
				}
			}
			else
			{
				if (_obj == null)
				{
					_obj = TObjectManager.CreateUnit(0L, id, createPosX, createPosY, (int)kind, 0, 1, ally == BattleRoom.eAlly.Defense, true, 1);
				}
			}
		}

		// If no object exists, baseObj keeps its previous value and the rest of setup is skipped.
		if (_obj == null)
		{
			NDebug.Log("obj is null : {0}", kind);
			return;
		}

		baseObj = _obj;

		// Only soldiers and generals get touch handlers; the casts assume a TUnitObj for these
		// types.
		if (unitType == GameDef.eUnitType.SOLDIER_OFFENSE ||
			unitType == GameDef.eUnitType.SOLDIER_DEFENSE ||
			unitType == GameDef.eUnitType.General)
		{
			((TUnitObj)baseObj).ClickEvent = this.ClickEvent;
			((TUnitObj)baseObj).DragEvent = this.DragEvent;
			((TUnitObj)baseObj).PressEvent = this.PressEvent;
			((TUnitObj)baseObj).PressSubEvent = this.PressSubEvent;
			((TUnitObj)baseObj).PressCancelEvent = this.PressCancelEvent;
		}

		switch (ally)
		{
			case BattleRoom.eAlly.Offense:
				SetOffense();
				break;
			case BattleRoom.eAlly.Defense:
				SetDefense();
				break;
		}

		if(this.isSummonUnit)
		{
			// Summoned units are drawn at 70 % opacity.
			Color _color = new Color(1f, 1f, 1f, 0.7f);
			SetColor( _color );
		}


	}

	public void fast_update() {
        this.target_trailer.update();
    }

	// 유닛 업데이트
	public void Update ( float elapsed )
	{
		if (state == eState.ReserveDestroy)
			return;

		UpdateMechanicOverLap();
		UpdateSoldierOverLap();

		// elapsed is compared directly with buildup_time, so for the countdown to finish it must
		// be the time since build-up began, not a frame delta. With a time of 10 and elapsed 3.4,
		// the label shows 6 and the bar fills to 0.34. A missing head-up ends the whole Update for
		// that frame.
		if (state == eState.Buildup)
		{
			GameObject headUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.gameObject, "Building/build_ing_gauge2");
			if (headUp == null)
				return;
			if(elapsed < buildup_time)
			{
				UILabel label = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(headUp, "Label");
				label.text = string.Format("{0}초", (int)(buildup_time - elapsed));
				UISprite barSprite = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(headUp, "FilledSprite");
				barSprite.fillAmount = elapsed/buildup_time;
				return;
			}
			else
			{
				// Build-up done: the unit goes Idle, gets its AI, loses the gauge and plays a
				// completion sound for its kind.
				state = eState.Idle;
				baseObj.BuildUp(false);
				this.CreateAI();
				NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref headUp);

				if (kind == 1017)
					AudioManager.Instance.PlaySFX(gameObject, "CHAR/sfx_ladder_complete", true, AudioManager.ePlayType.OVERLAP);
				if(kind == 1020)
					AudioManager.Instance.PlaySFX(gameObject, "CHAR/sfx_gatedestroyer_complete", true, AudioManager.ePlayType.OVERLAP);
				if (kind == 1018)
					AudioManager.Instance.PlaySFX(gameObject, "CHAR/sfx_catapult_complete", true, AudioManager.ePlayType.OVERLAP);
			}
		}

		// 죽음
		if ( state == eState.Dead )
		{			
			state = eState.ReserveDestroy;
			baseObj.Die();

			BattleAlly ally = NrTSingleton<BattleRoom>.Instance.GetAlly(this.ally);
			ally.RemoveUnit(this);
		}

		AttackProcess();
		buffs.Update();
		
		UpdateBeTrapped();
		UpdateBeStuned();
		UpdateBeKnockbacked();
		UpdateHeal();
		UpdateMagic();
		UpdateBeDeceived();
		UpdateFreezing();
		UpdateAlert();

		UpdateCheckAfter();

		debugTest();
	}

	/// <summary>
	/// Checks that run after the status updates: deadline expiry, tower stalls, wall-floor
	/// stepping, general calls and the automatic general skill.
	/// </summary>
	public void UpdateCheckAfter()
	{
		CheckTimeValue();
		lookOut_UnitOnWallFloor();
		CheckOntheWallFloor();
		CheckGeneralCall();
		GeneralSkillButtonUpdate();
	}

	public void UpdateAI()
	{
		if (Dead)
		{
			return;
		}

		aiBehavior.Update();
	}

	/// <summary>
	/// Slot 0 ticks every frame. Slot 1 fires automatically only for defenders; on success, 3D
	/// units stop and lock attack and move for 2 s before the skill plays at the target or at their
	/// own centre.
	/// </summary>
	public void UpdateMagic()
	{
		if (null == this.magics)
			return;

		if( this.magics.Count > 0 )
		{
			this.magics[0].Update();
		}

		if( 1 < this.magics.Count &&
			this.ally == BattleRoom.eAlly.Defense)
		{
			BattleUnit magticTargetUnit = null;
			Vector3 magicPos = this.CenterPos;
			GameDef.eMAGIC_RESULT result = this.magics[1].UseActiveMagic(ref magticTargetUnit);

			if( result == GameDef.eMAGIC_RESULT.SUCCESS )
			{
				if(this.Info.Is3D > 0)
				{
					if (magticTargetUnit != null)
					{
						magicPos = magticTargetUnit.baseObj.CenterPos;
					}
					this.Stop();
					this.NonAttackTime = Time.time + 2f;
					this.NonMoveTime = Time.time + 2f;
					((TUnitObj)this.baseObj).GeneralUseSkill(result, magicPos, 0);
				}
			}
		}
	}

	/// <summary>
	/// Clears the trap once the millisecond clock reaches the deadline and plays a release effect
	/// sized by unit size.
	/// </summary>
	void UpdateBeTrapped()
	{
	    bool cleared = false;

	    if (!betrapped)//함정에 안걸림
		    return;

	    long elapsed = PublicMethod.time_inms();
	    if (elapsed >= betrapped_time)
	    {
		    //함정시간이 경과하여 제거됨
		    betrapped = false;
		    betrapped_time = 0;
		    cleared = true;
	    }

	    if (cleared)
	    {
		    if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.is_smallsize_unit(kind))
                InstantObjectManager.Make("Prefabs/Effects/eff_cleartrap_small", this.CenterPos, 2.0f, gameObject: this.baseObj.baseGO);
		    else
                InstantObjectManager.Make("Prefabs/Effects/eff_cleartrap_middle", this.CenterPos, 2.0f, gameObject: this.baseObj.baseGO);
	    }
	}

	void UpdateBeStuned()
	{
	    if (!bestuned)
		    return;

	    long elapsed = PublicMethod.time_inms();
	    if (elapsed >= bestuned_time)
	    {
		    bestuned = false;
		    bestuned_time = 0;
	    }
	}

	void UpdateBeKnockbacked()
	{
	    if (!beknockbacked)
		    return;

	    long time_elapsed = PublicMethod.time_inms();
	    if (time_elapsed >= beknockbacked_time)
	    {
		    beknockbacked = false;
		    beknockbacked_time = 0;
	    }
	}

	/// <summary>
	/// Does not clear the flag itself; once time is up, the room is asked to return the unit to the
	/// ally it had before the first deception.
	/// </summary>
	void UpdateBeDeceived()
	{
		if (!bedeceived)
		{
			return;
		}

		long time_elapsed = PublicMethod.time_inms();
		if (time_elapsed >= bedeceived_time)
		{
			NrTSingleton<BattleRoom>.Instance.ChangeUnitAlly(true, this, bedeceived_oldally);
		}
	}

	/// <summary>
	/// Alert only turns the flag on for building objects, so the cast here matches the units that
	/// reach it.
	/// </summary>
	void UpdateAlert()
	{
		if (!alert)
		    return;

		float elapsed = Time.realtimeSinceStartup;
		if (elapsed >= alert_time)
		{
		    ((TBuildingObj)baseObj).ShowAlert(false);
		    alert = false;
		    alert_time = 0f;
		}
	}
	/// <summary>
	/// Uses Time.time seconds, unlike the millisecond clocks of the other status effects.
	/// </summary>
	void UpdateFreezing()
	{
		bool cleared = false;

		if (!freezing)//~얼지 않았음
			return;

		float time_elapsed = Time.time;
		if (time_elapsed >= freezing_time)
		{//얼음 깸
			freezing = false;
			freezing_time = 0f;
			cleared = true;
		}

		if (cleared)
		{
			if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.is_smallsize_unit(kind))
                InstantObjectManager.Make("Prefabs/Effects/eff_clearfrozen_small", this.CenterPos, 2.0f, gameObject: this.baseObj.baseGO);
			else
                InstantObjectManager.Make("Prefabs/Effects/eff_clearfrozen_middle", this.CenterPos, 2.0f, gameObject: this.baseObj.baseGO);

			AudioManager.Instance.PlaySFX(this.baseObj.baseGO, "BUILDING/sfx_icetower_hit_break_01", true, AudioManager.ePlayType.OVERLAP);
		}
	}

	/// <summary>
	/// Any target or move resets the 3 s return timer. An idle, undeceived defending soldier more
	/// than 3 units from its spawn counts the timer down by deltaTime per call, then walks back and
	/// rearms the timer.
	/// </summary>
	public void ReturnToCamp()
	{
		if (target != null || this.state == eState.Move)
		{
			this.returnTime = 3f;
		}

		if (unitType == GameDef.eUnitType.SOLDIER_OFFENSE || unitType == GameDef.eUnitType.SOLDIER_DEFENSE)
		{
			if (this.target == null && this.state != eState.Move &&
				this.ally == BattleRoom.eAlly.Defense &&
				this.bedeceived == false &&
				NkUtil.Distance2DFromVec3(this.createPos, this.CenterPos) > 3f)
			{
				if (this.returnTime <= 0f)
				{
					this.returnTime = 3f;
					MoveTo(this.createPos);
				}
				else
				{
					this.returnTime -= Time.deltaTime;
				}
			}
		}
	}

	public void AddOrder(BattleAIOrder order)
	{
		orderBehavior.Add(order);
	}

	/// <summary>
	/// Checks status locks, the attack limit, target life and map cells first; kind 1023 then skips
	/// all geometry. Ground attackers need a height gap under 1.5 unless the target is a tower. Air
	/// soldiers need a line clear of walls, except at gates (kind 17), and gain reach by how much
	/// higher they stand.
	/// </summary>
	public bool CanAttack( BattleUnit _target )
	{
		if (NonAttack)
			return false;

		if (betrapped)
			return false;

		if (bestuned)
			return false;

		if (attacklimit == 0)
			return false;

		if ( _target == null || _target.Dead )
			return false;

		MapCell cell = GetCurCell();
		if (cell == null)
			return false;

		if(_target.GetCurCell() == null)
			return false;

		if (kind == 1023)
			return true;

        float dh = this.CenterPos.y - _target.CenterPos.y;
        float heightPlus = 0f;
        if (attackType == BaseTable.NrUnitInfo.eAttackType.GROUND )
        {
            if (Mathf.Abs(dh) >= 1.5f)
            {
                if (!_target.baseObj.IsDefenseTower())
                    return false;
            }
        }
        else if (attackType == BaseTable.NrUnitInfo.eAttackType.AIR )
        {
            if (unitType == GameDef.eUnitType.SOLDIER_DEFENSE || unitType == GameDef.eUnitType.SOLDIER_OFFENSE)
            {
                if (_target.Kind != 17)
                    if(CheckLineInWall(this.CenterPos, _target.CenterPos))
					    return false;
            }

            heightPlus = dh > 0.0f ? dh : 0.0f;
        }

		// The reach limit is (range + target bound) × the length of the square-perimeter vector ×
		// 0.85 + height bonus. With range 3 and bound 1, bearing 0 gives length 1 and a limit of
		// 3.4; bearing 45 gives length 1.414 and a limit of about 4.81, so reach is longer on
		// diagonals.
		float distance = this.DistanceTo(_target);
		float target_bound = _target.baseObj.GetBound();
		
		if (distance > (this.attackRange + target_bound)*Vector3.Distance(Vector3.zero, rotateSquareVec(this.GetTargetAngle(_target), 1.0f, 1.0f))*0.85f+heightPlus)
		{
			return false;
		}


		if (this.attackRange_Min > 0 && distance < this.attackRange_Min + target_bound)
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// 현재 타겟을 공격할 수 있는 상태인가?
	/// </summary>
	/// <returns>공격 가능</returns>
	public bool CanAttackTarget()
	{
		return CanAttack( Target );
	}

	public Vector3 GetDirection()
	{
		return baseObj.GetDirection();
	}

	public bool IsMoving()
	{
		return baseObj.IsMoving();
	}

	/// <summary>
	/// Only units with JoinSoldierMover look for a portal within 5.5. The portal with the fewest
	/// waiting units wins, and ties go to the nearer one: A (2 waiting, 4 away) loses to B (1
	/// waiting, 5 away). The winner is reserved and the unit walks to a circle slot beside the
	/// portal's unit.
	/// </summary>
	public void RideTheLift()
	{
		if (this.unitInfo.JoinSoldierMover != 0)
		{
			float distance;
			float minRange = 5.5f;
			int minWaitUnit = 999999;
			float minDistance = 999999.0f;
			BattleRoom.WarpPortal minPortal = null;

			foreach (var warp in NrTSingleton<BattleRoom>.Instance.GetWarpPortal())
			{
				distance = Vector3.Distance(this.CenterPos, warp.Src);
				  
				if (distance < minRange)
				{
					if (minWaitUnit == warp.waitUnitNum && minDistance > distance || minWaitUnit > warp.waitUnitNum)
					{
						minWaitUnit = warp.waitUnitNum;
						minDistance = distance;
						minPortal = warp;
					}
				}
			}

			if (minPortal != null)
			{
				this.rideLift = minPortal;
				this.rideLift.waitUnitNum++;

				target = null;
				Vector3 goal = SurroundPosition(minPortal.unit, 1.0f, rotateCircleVec);
				MoveTo(goal);
			}
		}
	}

	/// <summary>
	/// Stops the unit, then warps it to the nearest wall cell within a search size of 2, at ground
	/// height; nothing happens if no cell is found.
	/// </summary>
	public void WarpToWall(Vector3 pos)
	{
		if (Dead)
		{
			return;
		}
		baseObj.Stop();
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.FindNearestCell(pos, MapCell.eCELLATB.WALL, 2); 

		if( null == cell )
			return;

		((TUnitObj)this.baseObj).Warp(new Vector3(cell.X, 0f, cell.Y));
	}

	float returnTime = 0f;

	public void CombackCamp()
	{
		if (!firstMove)
		{
			return;
		}
		
		if (Vector3.Distance(Pos, campPos) < 0.2f)
		{
			return;
		}
		MoveTo(campPos);
	}

	/// <summary>
	/// Returns -1 when dead, immobile, trapped, stunned or move-locked. The state and movePoint are
	/// updated before the same-destination check, so repeating a destination keeps the Move state
	/// without issuing a new path or replay record.
	/// </summary>
	public int MoveTo(Vector3 pos)
	{
		if (Dead)
		{
			return -1;
		}

		if (this.MoveSpeed <= 0.0f)
			return -1;

		// 속박!
		if (this.betrapped)
			return -1;

		if (this.bestuned)
			return -1;

		if (NonMove)
			return -1;

		state = eState.Move;
		movePoint = pos;
		if (baseObj.GetAgent().targetPosition == pos)
			return -1;

		AddRePlay(eReplayHead.Move, pos.x, pos.y, pos.z, id, (int)ally, 0, 0, 0, 0);
		int ret = ((TUnitObj)baseObj).MoveTo(pos, true);
		return ret;
	}

	/// <summary>
	/// False means there is nothing to do with a portal; true means the unit is still approaching
	/// (over 3 away) or waiting out the cooldown. When close and ready, it warps to the wall, frees
	/// its reservation, starts the portal cooldown, and never uses a portal again.
	/// </summary>
	public bool MoveToPortal()
	{
		if (this.unitInfo.JoinSoldierMover == 0)
			return false;

		if (bUsePortal || this.Ally != BattleRoom.eAlly.Offense)
			return false;

		MapCell myCell = this.GetCurCell();

		if (myCell == null || myCell.IsBattleInsideWithWall())
			return false;

		if (this.rideLift == null || this.rideLift.unit == null || this.rideLift.unit.state == eState.Dead)
			return false;

		if (Vector3.Distance(this.CenterPos, rideLift.unit.CenterPos) > 3.0f)
			return true;

		if (rideLift.nextUseTime > Time.time)
			return true;

		this.Stop();
		this.WarpToWall(rideLift.Dst);
		this.rideLift.waitUnitNum--;
		this.rideLift.SetNextUseTime(Time.time + rideLift.delay);
		this.bUsePortal = true;
		Target = null;
		rideLift = null;


		return true;
	}

	//빌딩 위에 올라가있는 상태에서 이동중이라면?
	void lookOut_UnitOnWallFloor()
	{
		if (state != BattleUnit.eState.Move)
			return;
		//전망대 아닌놈들은 넘어감
		if (kind != 1005)
			return;

		GridCell gridcell = NavGridMain.GetCell(CenterPos);//여기서 유닛의 height를 가져옴
		if (null == gridcell)
			return;
		if (false == gridcell.GetFlagMask((ushort)TerritoryMap.eAttribute.EDGE_FLOOR))//문제는 도로위에도 갈수 있다는 것..
			return;

		if (lookOut_beforePos == CenterPos)
		{
			baseObj.LookOut();
		}
		lookOut_beforePos = CenterPos;
	}

	/// <summary>
	/// Aims one unit short of the closest edge-floor or wall point within 100, at height 0.1: from
	/// (0,0,0) to a wall at (5,0,0), the goal is (4,0.1,0). It drives baseObj directly, so state,
	/// movePoint and the move locks are not involved.
	/// </summary>
	public bool MoveToWallSide(Vector3 pos, out Vector3 goal)
	{
		goal = Vector3.zero;
		if (Dead)
		{
			return false;
		}

		if (baseObj as TBuildingObj != null)
		{
			return false;
		}

		Vector3 wallpos;
		if (NrTSingleton<TerritoryMap>.Instance.GetCloseATBPoint(pos, 100, out wallpos, (ushort)TerritoryMap.eAttribute.EDGE_FLOOR, (ushort)TerritoryMap.eAttribute.WALL) == false)
		{
			Debug.LogError("벽 속성을 찾을수 없습니다.");
			return false;
		}
		Vector3 temp = (wallpos - pos).normalized;
		goal = wallpos - temp;
		goal.y = 0.1f;
		baseObj.MoveTo(goal, true);
		//이펙트 경로를 보여줍시다
		InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", wallpos, 1.0f);
		AddRePlay(eReplayHead.Move, wallpos.x, wallpos.y, wallpos.z, id, (int)ally, 0, 0, 0, 0);
		return true;
	}

	/// <summary>
	/// Needs a non-null target, which it dereferences. The attack only starts here; it lands
	/// ATTACK_TIME later in AttackProcess. Stop runs first so the Idle it sets is replaced by
	/// Attack.
	/// </summary>
	public void Attack()
	{
		if (Dead || NonAttack)
		{
			return;
		}

		if (this.BuildStatus != 0)
			return;

		Stop();
		state = eState.Attack;
		this.attackKeyTime = Time.time + ATTACK_TIME;

		if (attacklimit > 0)
		{
			attacklimit--;
		}

		baseObj.Attack(target.baseObj, true);

		if (this.Kind == 1000)
			AudioManager.Instance.PlaySFX(this.gameObject, "BUILDING/sfx_watchtower_attack_01", true, AudioManager.ePlayType.OVERLAP);

		if (this.Kind == 1003)
			AudioManager.Instance.PlaySFX(this.gameObject, "BUILDING/sfx_icetower_attack_01", true, AudioManager.ePlayType.OVERLAP);

		if (target.kind == 1025)
		{
			AudioManager.Instance.PlaySFX(target.gameObject, "Etc/sfx_take_rice_01", true, AudioManager.ePlayType.OVERLAP);
		}

		AddRePlay(eReplayHead.Attack, Pos.x, Pos.y, Pos.z, id, (int)ally, target.id, 0, 0, 0);
	}
	/// <summary>
	/// Waits for the key time, then returns to Idle and resolves the hit. Kind 1018 only stops when
	/// the target is gone, not when it is dead. An exhausted attack limit returns the unit to its
	/// build-up look.
	/// </summary>
	public void AttackProcess()
	{		
		// 공격상태 아니면 리턴
		if (state != eState.Attack)
			return;

		if (NonAttack)
			return;

		if (this.attackKeyTime == 0)
			return;

		if (kind == 1018)
		{
			if (target == null)
			{
				Stop();
				return;
			}
		}
		else
		{
			if ( target == null || target.Dead )
			{
				Stop();
				return;
			}
		}

		if (Time.time < this.attackKeyTime)
		{
			return;
		}
		
		state = eState.Idle;
		this.attackKeyTime = 0f;

		if (attacklimit >= 0)
			this.baseObj.ShowAttackLimit(attacklimit);
			
		if (attacklimit == 0)
			baseObj.BuildUp(true);

		// Air attackers launch a projectile. Kind 1000 keeps a single bullet: it removes one aimed
		// at another target and fires only when none is active. Ground attackers hit at once.
		if (attackType == BaseTable.NrUnitInfo.eAttackType.AIR)
		{
			//발사체 날림
            if (kind == 1000)
            {
                if (this.curBullet && this.target != this.curBullet.get_target())
                {
                    this.curBullet.Remove();
                    this.curBullet = null;
                }

                if (this.curBullet == null)
                    NrTSingleton<BattleBulletManager>.Instance.Create(this, target, false);
            }
            else
            {
                NrTSingleton<BattleBulletManager>.Instance.Create(this, target, false);
            }
		}
		else
		{
			//바로때림
			Hit(false);
		}
	}

	/// <summary>
	/// Hits every living, non-hidden enemy within AttackArea of pos, skipping resources and magic
	/// objects; if the current target is kind 1023, nobody is hit. Target is reassigned to each
	/// victim in turn and ends on the last one.
	/// </summary>
	public void SplashHit(Vector3 pos)
	{
		float fltSplashRadius = Info.AttackArea;
		List<BattleUnit> attackEnemyList = new List<BattleUnit>();
		List<BattleUnit> battleHeavyManUnitList = new List<BattleUnit>();

		foreach (BattleUnit e in GetEnemies())
		{
			if (e.UnitType == GameDef.eUnitType.NATURAL_RESOURCES ||
				e.UnitType == GameDef.eUnitType.DEFENSE_MAG_OBJECT)
				continue;

			// 현위치를 기준으로 스플래시 반경 계산
			if (target != null && target.Kind == 1023)
				continue;

			if (Vector3.Distance(pos, e.CenterPos) <= fltSplashRadius)
			{
			    // 유닛이 hide 상태라면 스플래시 한지점에 있어도 대미지를 받지 않음!
			    if (e.Dead)
					continue;

			    if (e.IsHide())
			        continue;

				attackEnemyList.Add(e);
				if (e.kind == 1006)				// 중갑병
				{
					battleHeavyManUnitList.Add(e);
					InstantObjectManager.Make("Prefabs/Effects/eff_heavyman_shield", e.CenterPos, 2.0f, gameObject: e.baseObj.baseGO);
				}
			}
		}

		// A non-heavy victim within 2.5 of the first heavy unit found gets EffectParam1 % of this
		// unit's attack power as extra defence for this one hit; with 20 % and power 150, that is
		// +30, removed right after.
		for (int i = 0; i < attackEnemyList.Count; i++)
		{
			int nRebirthplusValue = 0;
			if (attackEnemyList[i].kind != 1006)			// 중갑병을 제외하고
			{
				for (int k = 0; k < battleHeavyManUnitList.Count; k++)
				{
					if (Vector3.Distance(battleHeavyManUnitList[k].CenterPos, attackEnemyList[i].CenterPos) < 2.5f)
					{
						BaseTable.NrUnitInfo HeavyMainunitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(battleHeavyManUnitList[k].kind, battleHeavyManUnitList[k].level, BaseTable.NrUnitInfoType.NORMAL);
						nRebirthplusValue = (int)((HeavyMainunitInfo.EffectParam1 * attackPower) * 0.01);
						attackEnemyList[i].StatusChange_DefencePower(nRebirthplusValue);
						break;
					}
				}
			}

			
			Target = attackEnemyList[i];
			Hit(false);
			attackEnemyList[i].StatusChange_DefencePower(-nRebirthplusValue);
		}
	}

	public void Hit( bool killinstantly )
	{
        Hit(killinstantly, this.AttackPower);
	}

    /// <summary>
    /// Damage = (int)(power × weight) − target defence, where the table weight defaults to 1 and is
    /// multiplied by any per-kind entry: 100 × 1.5 × 1.2 − 20 = 160. It is capped at the target's
    /// hp, and killinstantly uses the hp itself.
    /// </summary>
    public void Hit(bool killinstantly, int _apower)
    {
        if (target == null || target.Dead)
        {
            return;
        }

		if (target.kind == 1023)
			return;

        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsUnbeatable)
            _apower = 0;

        float weight = NrTSingleton<BaseTable.TableDamageWeight>.Instance.GetDamageWeight(kind, this.Target.kind, GameDef.eBattleType.FIELD);
        if (weight <= 0)
            weight = 1.0f;

        if( dicAttackWeight.ContainsKey(target.kind) )
            weight *= dicAttackWeight[target.kind];

        _apower = (int)(_apower * weight) - target.defencePower;

        if (killinstantly || _apower > target.hp)
            _apower = Target.hp;

        // Random.Range with ints excludes the upper bound, so kind 1004 picks hit sound 1–5 and
        // other kinds pick 1–2.
        int randRangeValue = (kind == 1004 ? 5 : 2) + 1;

        if (kind == 1018 || kind == 1001)
        {
            AudioManager.Instance.PlaySFX(target.gameObject, string.Format("CHAR/{0}_hit_01", unitInfo.Code), true, AudioManager.ePlayType.OVERLAP);
        }
        else if (this.Kind == 1003)
        {
            AudioManager.Instance.PlaySFX(target.gameObject, "BUILDING/sfx_icetower_hit_01", true, AudioManager.ePlayType.OVERLAP);
        }
        else if (this.Kind == 999)
        {
            AudioManager.Instance.PlaySFX(target.gameObject, "BUILDING/sfx_firewagon_hit_01", true, AudioManager.ePlayType.OVERLAP);
        }
        else if (this.Kind == 1023)
        {
            AudioManager.Instance.PlaySFX(target.gameObject, "CHAR/archer_hit_01", true, AudioManager.ePlayType.OVERLAP);
        }
        else if (this.Kind == 1021 || kind == 1015 || kind == 1010 || kind == 1007)
        {
            AudioManager.Instance.PlaySFX(target.gameObject, "CHAR/sfx_bullet_blue_hit_01", true, AudioManager.ePlayType.OVERLAP);
        }
        else if (kind == 1013 || kind == 1016)
        {
            AudioManager.Instance.PlaySFX(target.gameObject, "CHAR/sfx_bullet_red_hit_01", true, AudioManager.ePlayType.OVERLAP);
        }
        else if (kind == 1011 || kind == 1012)
        {
            AudioManager.Instance.PlaySFX(gameObject, String.Format("CHAR/{0}_hit_01", this.unitInfo.Code), false, AudioManager.ePlayType.OVERLAP);
        }
        else if (kind != 1000)
        {
            int randValue = UnityEngine.Random.Range(1, randRangeValue);
            AudioManager.Instance.PlaySFX(gameObject, String.Format("CHAR/{0}_hit_0{1}", unitInfo.Code, randValue), false, AudioManager.ePlayType.OVERLAP);
        }

        // Loot is checked before the damage is applied, so CheckDropResource sees the hp from
        // before the hit.
        if (target.unitType == GameDef.eUnitType.BUILDING_DEFENSE)			//방어건물 이면
        {
            target.CheckDropResource(_apower);											//자원 강탈
        }

        target.OnDamaged(this, _apower);


        bool strikeback = false;
        float speed = 0f;
        float distance = 0.0f;

        // Knockback comes from the attacker's kind in the table; generals are never pushed back. A
        // kill clears the target, and kind 1020 dies after killing.
        strikeback = NrTSingleton<BaseTable.TableKnockbackSpeed>.Instance.Get(kind, ref distance, ref speed);

        if (strikeback && this.target.UnitType == GameDef.eUnitType.General)     // 대장이 피격되었습니다 넉백처리 패스
            strikeback = false;

        if(strikeback)
            target.Knockback(this.CenterPos, distance, speed);			//타겟방향으로 밀기


        if (Target.Dead)
        {
            target = null;
            if (kind == 1020)
            {
                Die();
            }
        }
    }

	/// <summary>
	/// For buildings, a random offset with each axis drawn from −0.5 to 2.5 is scaled to half the
	/// bound plus 0.5 (2.5 for bound 4), so effects lean toward +x and +z; towers add 1.5 height.
	/// Soldiers get a red hit effect.
	/// </summary>
	private void show_behitted_effect()
	{
		if (this.unitType == GameDef.eUnitType.BUILDING_DEFENSE)			// 방어건물 이면
		{
			if(this.kind == 3001)
				return;

			Vector3 effectPos = CenterPos;
			if (this.baseObj as TBuildingObj != null)
			{
				Vector3 add_pos  = new Vector3(UnityEngine.Random.Range(-0.5f, 2.5f), 0f, UnityEngine.Random.Range(-0.5f, 2.5f));
				add_pos = add_pos.normalized * ((this.baseObj as TBuildingObj).GetBound() / 2 + 0.5f);

				if(this.IsDefenseTower())
					add_pos.y += 1.5f;
				
				effectPos += add_pos;

			}

			string path = string.Format("Prefabs/Effects/eff_hit_structure01");
			GameObject effobj = InstantObjectManager.Make(path, effectPos, 2.0f, scale: UnityEngine.Random.Range(0.7f, 1.0f));

			if (effobj != null)
				effobj.transform.Rotate(0.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f);
		}
		else if (this.unitType == GameDef.eUnitType.SOLDIER_OFFENSE || this.unitType == GameDef.eUnitType.SOLDIER_DEFENSE)		// 병사 타입
		{
			if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.is_middlesize_unit(kind, BaseTable.NrUnitInfoType.NORMAL))
			{
				string path = "Prefabs/Effects/eff_hit_red";
				InstantObjectManager.Make(path, CenterPos, 2.0f);
			}
			else if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.is_smallsize_unit(kind))
			{
				string path = "Prefabs/Effects/eff_hit_red";
				InstantObjectManager.Make(path, CenterPos, 2.0f);
			}
		}

		return;
	}

	/// <summary>
	/// damaged
	/// </summary>
	/// <param name="attacker">attacker</param>
	/// <param name="damage">damage</param>
	public void OnDamaged(BattleUnit attacker, int damage)
	{
		if (this.unitType == GameDef.eUnitType.NATURAL_RESOURCES || this.unitType == GameDef.eUnitType.DEFENSE_MAG_OBJECT)
			return;

		hp -= damage;
		ShowHP();
		
		int attackerid = -1;
		if (attacker != null)
			attackerid = attacker.kind;

		baseObj.Hit(attackerid, hp, maxhp, damage, true);
		AddRePlay(eReplayHead.Hit, Pos.x, Pos.y, Pos.z, id, HP, MaxHP, 0, 0, 0);

		if (hp <= 0)
		{
			Die();
		}
		else
		{
			if (kind == 3001)
			{
				Animator anim = baseObj.body.GetComponent<Animator>() as Animator;

				if (anim != null)
				{
					AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
						
					if (info.IsName("idle") && anim.gameObject.activeInHierarchy == true)
						anim.Play("open");
				}
			}

			show_behitted_effect();
		}

        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true)
        {
            int hpRate = (hp == 0 ? 0 : (int)((100.0f * hp) / maxhp));
            int tutorialStep = NrTSingleton<QuestManager>.Instance.TutorialInfo.DestroyBuildHpRate;

            if (hpRate <= tutorialStep
                && kind == NrTSingleton<QuestManager>.Instance.TutorialInfo.DestroyBuildKind)
            {
                NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(String.Empty);
            }
        }
	}

	/// <summary>
	/// Setting Dead first makes repeated or cascading calls return early. It releases obstacle
	/// cells, reports the destruction, updates room, quest and event state for the losing side,
	/// kills linked units, records the replay and frees its approach slot.
	/// </summary>
	public void Die()
	{
		if (Dead)
		{
			return;
		}

		state = eState.Dead;
		ResetAggro();
		buffs.RemoveAll();

		if (unitType == GameDef.eUnitType.BUILDING_DEFENSE)
		{
			if (kind == 17)
			{
				for (int i = 0; i < baseObj.sizeX; i++)
				{
					for (int j = 0; j < baseObj.sizeY; j++)
					{
						NavGridMain.EnableObstacle(i + createPosX, j + createPosY, false, this.id, 1);
					}
				}
			}
			else if (kind == 20)
			{
				NavGridMain.EnableObstacle(createPosX, createPosY, false, this.id, 1);
			}
			else if (GameDef.IsDefenseTower(kind) || GameDef.IsNaturalObject(kind))
			{
				for (int i = 0; i < baseObj.sizeX; i++)
				{
					for (int j = 0; j < baseObj.sizeY; j++)
					{
						NavGridMain.EnableObstacle(i + createPosX, j + createPosY, false, this.id, 1);
					}
				}
			}
			else
			{
				for (int i = 1; i < baseObj.sizeX - 1; i++)
				{
					for (int j = 1; j < baseObj.sizeY - 1; j++)
					{
						NavGridMain.EnableObstacle(i + createPosX, j + createPosY, false, this.id, 1);
					}
				}
			}
		}

		// Buildings report with their Idx; defending soldiers report with only their kind.
		if (this.unitInfo.Type == (int)GameDef.eUnitType.BUILDING_DEFENSE)
		{
			// 타워 파괴 이력 남기기
			PROTOCOL.GAME.GS_BUILD_DESTROY_REQ packet = new PROTOCOL.GAME.GS_BUILD_DESTROY_REQ();
			packet.Idx = IDX;
			packet.BuildKind = this.kind;

			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_DESTROY_REQ, packet);
		}

		if ((int)ally == (int)BattleRoom.eAlly.Defense &&
			(int)this.unitInfo.Type == (int)GameDef.eUnitType.SOLDIER_DEFENSE)
		{
			PROTOCOL.GAME.GS_BUILD_DESTROY_REQ packet = new PROTOCOL.GAME.GS_BUILD_DESTROY_REQ();
			packet.BuildKind = this.kind;

			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_DESTROY_REQ, packet);
		}

		if (this.ally == BattleRoom.eAlly.Defense)
		{
			// 파괴 포인트 적재~!
			if ((int)this.unitInfo.Type == (int)GameDef.eUnitType.BUILDING_DEFENSE)
			{
				NrTSingleton<BattleRoom>.Instance.AddBreakPoint(this.kind, this.unitType);

				MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(createPosX, createPosY);
				NrTSingleton<TerritoryMap>.Instance.RemoveBlock(cell, CellSizeX(), CellSizeY());

				if (kind == 20 )
					cell.Barricade = false;

				EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_BuildingDestroyed), createPosX, createPosY, kind);
				NrTSingleton<QuestManager>.Instance.OnMissionEvent(Quest.QuestMission.MISSION.BUILDING, this.kind, 1);
			}
			else if ((int)this.unitType == (int)GameDef.eUnitType.SOLDIER_OFFENSE ||
				(int)this.unitType == (int)GameDef.eUnitType.SOLDIER_DEFENSE)		// Unit 병사
			{
				NrTSingleton<QuestManager>.Instance.OnMissionEvent(Quest.QuestMission.MISSION.KILLUNIT, this.kind, 1);
				EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_UnitKilling), kind);
			}

			NrTSingleton<BattleRoom>.Instance.IncreaseCampCapacity(campID, kind);

			if (this.kind == 17)		// 성문이면
				NrTSingleton<BattleRoom>.Instance.DestroyGate();

			// Destroying kind 15 kills every kind 17 gate on the same side.
			if ((int)this.kind == 15)		// 용해로 파괴
			{
				var defenseAlly = NrTSingleton<BattleRoom>.Instance.GetAlly(this.ally);
				foreach (BattleUnit unit in defenseAlly.GetList())
				{
					if (unit.kind == 17)		// 성문이면 
						unit.Die();
				}
			}
		}

		if (this.ally == BattleRoom.eAlly.Offense)
		{
			if (this.unitInfo != null)
			{
				NrTSingleton<BattleRoom>.Instance.AddAngerGage(this.unitInfo.Space);
			}

			// Kind 1020 dying leaves a kind 1019 and a kind 1006 at its position.
			if (this.kind == 1020)		// 중갑병 공병 사망
			{
				NrTSingleton<BattleRoom>.Instance.CreateNewSoldier(-1, BattleRoom.eAlly.Offense, 1019, (int)this.Pos.x, (int)this.Pos.z, false);
				NrTSingleton<BattleRoom>.Instance.CreateNewSoldier(-1, BattleRoom.eAlly.Offense, 1006, (int)this.Pos.x, (int)this.Pos.z, false);
			}

			NrTSingleton<BattleRoom>.Instance.ChangeUnitDropLimit(this.unitInfo.Space / 2f);
		}

		if (this.kind == 1017)		// 사다리차 파괴
		{
			NrTSingleton<BattleRoom>.Instance.RemoveWarpPortal(this.id);
		}

		if (kind == 1017 || kind == 1020 || kind == 1018)
			AudioManager.Instance.PlaySFX(gameObject, "CHAR/sfx_catapult_break", true, AudioManager.ePlayType.OVERLAP);

		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.HUNT && this.ally == BattleRoom.eAlly.Defense)
		{
			Vector3 pos = baseObj.CenterPos + new Vector3(0, 1.5f, 0);
			GameObject item = InstantObjectManager.Make("Interface/get_item", pos, 0f, scale: 0.02f);
			HuntGetItemController getItem = NkUtil.GuarranteeComponent<HuntGetItemController>(item);
			getItem.monsterKind = this.kind;
		}

		foreach (BattleUnit unit in this.linkUnitList)
		{
			if (unit != null)
				unit.Die();
		}

		if (this.unitType == GameDef.eUnitType.SOLDIER_DEFENSE && isSummonUnit == false)
		{
			GeneralButtonDeActive();
		}

		this.AddRePlay(eReplayHead.Die, Pos.x, Pos.y, Pos.z, id, (int)ally, NrTSingleton<BattleRoom>.Instance.BreakPercent(), 0, 0, 0);

		if (unitType == GameDef.eUnitType.BUILDING_DEFENSE)
			NrTSingleton<BattleRoom>.Instance.OnBuildingDestroyed(kind, level);


		decreaseTargetRound();

		if(this.baseObj as TBuildingObj != null)
		{
			(this.baseObj as TBuildingObj).ShowAlert(false);
		}
		else if (this.baseObj as TUnitObj != null)
		{
			(this.baseObj as TUnitObj).BeDeceived(false);
		}
	}

	/// <summary>
	/// Units in Buildup cannot be stopped, because Buildup sorts below Idle.
	/// </summary>
	public void Stop()
	{
		if (Dead )
		{
			return;
		}

		if ((int)state < (int)eState.Idle )
		{
			return;
		}
		state = eState.Idle;
		baseObj.Stop();
		AddRePlay(eReplayHead.Wait, Pos.x, Pos.y, Pos.z, id, (int)ally, 0, 0, 0, 0);
	}

	public void OpenGate()
	{
		if (Dead)
		{
			return;
		}

		state = eState.Idle;
		baseObj.OpenGate();
		baseObj.ShowRange(true);
		AddRePlay(eReplayHead.OpenGate, Pos.x, Pos.y, Pos.z, id, 0, 0, 0, 0, 0);

        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            NrTSingleton<QuestManager>.Instance.TutorialInfo.vSoldierMoverPos = this.baseObj.Pos;     // 병사수송기 스캔을 위함
            NrTSingleton<QuestManager>.Instance.TutorialInfo.AttackRange = this.AttackRange;         // 공격범위 체크 스캔을 위함
            NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(String.Empty);
        }
	}

	public void SetOffense()
	{
		BattleAlly.ePlayer player = NrTSingleton<BattleRoom>.Instance.GetAlly(ally).GetPlayer();
		baseObj.SetAlly(player);
	}

	public void SetDefense()
	{
		BattleAlly.ePlayer player = NrTSingleton<BattleRoom>.Instance.GetAlly(ally).GetPlayer();
		baseObj.SetEnemy(player);
	}

	/// <summary>
	/// Planar distance between centres; a null target gives 0.
	/// </summary>
	public float DistanceTo( BattleUnit target )
	{
		if (target == null)
		{
			return 0;
		}
		return NkUtil.Distance2DFromVec3(target.CenterPos, CenterPos);
	}

	
	/// <summary>
	/// Any non-zero fraction under 10 % is shown as 10 %: hp 3 of 100 displays 0.1.
	/// </summary>
	public void ShowHP()
	{
		float frac = ((float)hp / (float)maxhp);

		if (frac > 0f && frac < 0.1)
		{
			frac = 0.1f;
		}
		baseObj.ShowHP(frac, 2f);
	}

	public void ShowMeteo()
	{   
        if (this.baseObj as TUnitObj != null)
        {
			(this.baseObj as TUnitObj).ShowExplosion();
        }
	}

#region AI
	/// <summary>
	/// Resources, magic objects and quest-description units get no AI; other kinds map to a
	/// behaviour, with basic AI as the fallback.
	/// </summary>
	public void CreateAI()
	{
		if (unitType == GameDef.eUnitType.NATURAL_RESOURCES || unitType == GameDef.eUnitType.DEFENSE_MAG_OBJECT)
			return;

		if (this.IsQuestDescriptionUnit)
		{
			return;
		}
            

		switch (this.kind)
		{
			case 2002:
			case 2003:
				{
					aiBehavior.CreateCaltropAI(this);
					break;
				}

			case 9:			// 본진 용해로
			case 41:			// 서브 용해로
				{
					aiBehavior.CreateCampAI(this);
					break;
				}

			case 2001:			// 일반 함정
				{
					aiBehavior.CreateTrapAI(this);
					break;
				}

			case 1017:			// 사다리차
				{
					aiBehavior.CreateLiftAI(this);
					break;
				}

			case 1007:			// 치유사
				{
					aiBehavior.CreateHealingAI(this);
					break;
				}

			case 1010:			// 사기술사
				{
					aiBehavior.CreateDeceiveAI(this);
					break;
				}

			case 1016:			// 사천왕
				{
					aiBehavior.CreateFourDevasAI(this);
					break;
				}

			case 1006:			// 중갑병
				{
					aiBehavior.CreateHeavymanAI(this);
					break;
				}

			case 19:			// 보물사냥의 봉화대
				{
					aiBehavior.CreateBeaconAI(this);
					break;
				}

			case 17:
				{
					aiBehavior.CreateCastleGateAI(this);
					break;
				}

			default:
				aiBehavior.CreateBasicAI(this);
				break;

		}
	}
#endregion

	public void Heal( BattleUnit _target )
	{
		if (baseObj as TUnitObj != null)
		{
			((TUnitObj)baseObj).Heal(_target.baseObj);
			AddRePlay(eReplayHead.Heal, Pos.x, Pos.y, Pos.z, id, _target.id, 0, 0, 0, 0);
		}
	}
	public void Deceive(BattleUnit _target)
	{
		if (baseObj as TUnitObj != null)
		{
			((TUnitObj)baseObj).Deceive(_target.baseObj);
			AddRePlay(eReplayHead.Deceive, Pos.x, Pos.y, Pos.z, id, _target.id, 0, 0, 0, 0);
		}
	}
	public void Stun(BattleUnit _target)
	{
		if (baseObj as TUnitObj != null)
		{
			((TUnitObj)baseObj).Stun(_target.baseObj.CenterPos);
			AddRePlay(eReplayHead.Stun, Pos.x, Pos.y, Pos.z, id, _target.id, 0, 0, 0, 0);
		}
	}

	public void Freezing( float duration)
	{
		freezing = true;
		freezing_time = Time.time + duration;
		Stop();
	}
	/// <summary>
	/// Rejected at full hp. Amounts add up, and only the first heal in a window stamps the time and
	/// plays the effect: heals of 20 and 30 within 100 ms add 50 at once, up to maxhp, about 300 ms
	/// after the first.
	/// </summary>
	public bool Healed(int amount)
	{
		if (hp >= maxhp)
		{
			return false;
		}

		this.HealAmount += amount;

		if (HealingStateTime != 0)
			return true;

		HealingStateTime = PublicMethod.time_inms();
		ShowHP();

		AddRePlay(eReplayHead.Healed, Pos.x, Pos.y, Pos.z, id, (int)ally, id, 0, 0, 0);
		baseObj.Healed();
		return true;
	}
	/// <summary>
	/// Locks moving and attacking for 7000 ms by the millisecond clock and stops the unit; baseObj
	/// must be a TUnitObj.
	/// </summary>
	public void BeTrapped()
	{
	    betrapped = true;
	    betrapped_time = PublicMethod.time_inms() + (long)(7000);
	    ((TUnitObj)(this.baseObj)).ShowBeTrapped(7.0f);
	    Stop();
	}
	/// <summary>
	/// n 초간 기절
	/// </summary>
	public void BeStuned()
	{
	    // Same pattern as the trap, with a 2000 ms lock.
	    bestuned = true;
	    bestuned_time = PublicMethod.time_inms() + (long)(2000);
		((TUnitObj)baseObj).ShowBeStuned(2.0f);
	    Stop();
	}

	/// <summary>
	/// Only building objects that are towers, kind 999 or traps sound the siren, for 1 s, and only
	/// once per unit.
	/// </summary>
	public void Alert()
	{
		bool is_siren = false;

		if (alert_worked)
			return;

		if ((this.baseObj is TBuildingObj) == false)
			return;

		TBuildingObj buildingObj = this.baseObj as TBuildingObj;

		if (IsDefenseTower() || kind == 999 || Info.istrap > 0)
		{
			is_siren = true;
		}

		if (!is_siren)
			return;

		if (alert)
		{
			return;
		}

		alert_worked = true;
	    alert = true;
	    alert_time = Time.realtimeSinceStartup + 1.0f;
		buildingObj.ShowAlert(true);
	}
	/// <summary>
	/// knockback되면 0.5초 AI처리중단 됨
	/// </summary>
	public void Knockback(Vector3 pos, float distance, float speed)
	{
		if (Dead)
		{
			return;
		}

		if ((baseObj as TUnitObj) == null)
		{
			return;
		}

		if (Kind == 1023)
			return;

		beknockbacked = true;
		beknockbacked_time = PublicMethod.time_inms() + 500L;
		Stop();
		((TUnitObj)this.baseObj).Knockback(pos, distance, speed);
	}
	/// <summary>
	/// 가운데 점에서 distance만큼 떨어진 곳으로 점프한다
	/// </summary>
	public void ForceMove(Vector3 pos, float distance, float speed)
	{
		((TUnitObj)this.baseObj).ForceMove(pos, distance, speed);
	}

	/// <summary>
	/// The unit passes itself as the attacker, so the hit effect sees its own kind; the knockback
	/// strength comes from the caltrop's kind.
	/// </summary>
	public void DamagedByCaltrop(int _damage, BattleUnit unit_caltrop)
	{
		Stop();
		OnDamaged(this, _damage);

		float distance = 0.0f;
		float speed = 0.0f;
		if (NrTSingleton<BaseTable.TableKnockbackSpeed>.Instance.Get(unit_caltrop.Kind, ref distance, ref speed) == true)
		{
			Knockback(unit_caltrop.CenterPos, distance, speed);
		}
	}
	
	public void DamagedByItem(int _damage)
	{
		OnDamaged(this, _damage);
	}

	/// <summary>
	/// Applies the pooled heal 300 ms after the window opened, capped at maxhp, and closes the
	/// window.
	/// </summary>
	public void UpdateHeal()
	{
		if (Dead)
			return;
		//힐 안받았음
		if (HealAmount == 0)
		{
			return;
		}

		long elapsed = PublicMethod.time_inms() - HealingStateTime;
		if (elapsed < 300)
		{
			return;
		}

		hp = Math.Min(hp + HealAmount, maxhp);
		ShowHP();

		HealAmount = 0;
		HealingStateTime = 0;
	}

	/// <summary>
	/// Each summon takes a fresh id, IDX -1, the summoner's level and no camp, is queued for
	/// deployment, linked so it dies with the summoner, and gets a buff bundle lasting
	/// unit_keepTime that sets its hp and attack and ends in death.
	/// </summary>
	public void SummonUnit(int _kind, int unit_num, int unit_hp, int unit_attack, float unit_keepTime )
	{
		for (int i = 0; i < unit_num; i++)
		{
			int randX = (int)CenterPos.x + UnityEngine.Random.Range(-1, 1);
			int randZ = (int)CenterPos.z + UnityEngine.Random.Range(-1, 1);
			short newid = NrTSingleton<BattleRoom>.Instance.NEW_BUID;
			BattleUnit child = new BattleUnit(newid, -1, ally, _kind, 0, randX, randZ, level, 0, -1, null);
			NrTSingleton<BattleRoom>.Instance.ReserveDeploySummonUnit(child);

			if (child != null)
			{
				if (child.buffs == null)
				{
					Debug.LogError("버프매니저가 없어요!");
				}

				child.isSummonUnit = true;
				
				this.linkUnitList.Add(child);
				
				child.buffs.Add( 123456 + this.kind, false, unit_keepTime, new BuffMAXHP(unit_hp, true),
					new BuffAttackPower(unit_attack, true),
					new BuffScale(-0.1f),
					new BuffBlink(5459f),			//R 55 G 59 B 68 작은 소용돌이
					new BuffDeath()
					);

			}
			else
			{
				UnityEngine.Debug.LogError("유닛 소환 실패! null 값 나왔어요! 재시도 합니다");
				i--;
			}
		}
	}

	public void SetColor(Color _color)
	{
		if (baseObj == null)
			return;

		if (null == baseObj.baseGO)
			return;

		if (baseObj as TUnitObj == null)
			return;
		
		TUnitObj unitObj = baseObj as TUnitObj;
		if (unitObj == null)
			return;

		unitObj.SetColor(_color);
	}

	/// <summary>
	/// Returns the other side's live list itself, so callers iterate the room's list directly.
	/// </summary>
	public List<BattleUnit> GetEnemies()
	{
		if (ally == BattleRoom.eAlly.Offense)
			return NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense).GetList();
		else
			return NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense).GetList();
	}
	public void Show(bool _show)
	{
		baseObj.Show(_show);
	}
	/// <summary>
	/// Deceiving the unit back to its remembered ally ends the deception. Otherwise the 10 s timer
	/// restarts: a defender deceived again 4 s in stays deceived for another 10 s and still
	/// remembers Defense.
	/// </summary>
	public void BeDeceived(BattleRoom.eAlly new_ally)
	{
		if (bedeceived && new_ally == this.bedeceived_oldally)
			DeceiveRecovery(new_ally);
		else
		{
			//이전 ally를 기억(예: 본성의 전쟁지도자 사기(중복 사기 가능함,중첩X))
			if (!bedeceived)
				bedeceived_oldally = this.Ally;
			bedeceived = true;
			bedeceived_time = PublicMethod.time_inms() + 10000L; //10초간 사기당함
			change_ally(new_ally);

			if ((baseObj as TUnitObj) != null)
			{
				(baseObj as TUnitObj).BeDeceived(true);
			}
		}
	}

	public void DeceiveRecovery(BattleRoom.eAlly new_ally)
	{
		bedeceived = false;
		bedeceived_time = 0L;
		change_ally(new_ally);

        if ((baseObj as TUnitObj) != null)
        {
            (baseObj as TUnitObj).BeDeceived(false);
        }
	}

	/// <summary>
	/// A defender leaving frees its camp slot. The unit drops its task and camp, recomputes sight
	/// for the new side before switching, rebuilds its AI, recolours, and rebuilds the trailer,
	/// whose enemy flag depends on the side.
	/// </summary>
	private void change_ally(BattleRoom.eAlly _newally)//AI 처리에 영향을 미치므로 AI특성을 바꾸는 것을 잊지 말 것
	{
		if (this.ally == BattleRoom.eAlly.Defense)
		{
			NrTSingleton<BattleRoom>.Instance.IncreaseCampCapacity(campID, kind);
		}
		Stop();//지금까지 하던 일 그만 둠
		target = null;//지금 목표 제거

		if (campID >= 0)
			campID = -1;

		this.sight = BattleUnit.get_sight(_newally, this.Info);//새 관점에서 시야 갱신
		ally = _newally;

		aiBehavior.Clear();
		CreateAI();//AI 새로 만듬(적의 적은 아군 프로세스)

		if (this.ally == BattleRoom.eAlly.Offense)//오브젝트의 칼라를 바꿈(사기!!)
			SetOffense();
		else
			SetDefense();

		CreateTargetTrailer();
	}

	///////////
	///유닛의 상태치 체크 함수들
	/// <summary>
	/// 속박 당함
	/// </summary>
	public bool IsTrapped()
	{
	    return betrapped;
	}
	/// <summary>
	/// 기절
	/// </summary>
	public bool IsStuned()
	{
	    return bestuned;
	}
	/// <summary>
	/// 넉백
	/// </summary>
	public bool IsKnockbacked()
	{
	    return (beknockbacked);
	}
	/// <summary>
	/// 냉동
	/// </summary>
	public bool IsFreezing()
	{
	    return (freezing);
	}

	/// <summary>
	/// Adding a kind that is already present keeps the first value.
	/// </summary>
	public void StatusChange_AttackWeight(bool addList, int kind, float value)
	{
		if (addList)
		{
			if (!dicAttackWeight.ContainsKey(kind))
			{
				dicAttackWeight.Add(kind, value);
			}
		}
		else
		{
			if (dicAttackWeight.ContainsKey(kind))
			{
				dicAttackWeight.Remove(kind);
			}
		}
	}

	/// <summary>
	/// Positive values heal up to maxhp. A lethal change clears the attacker's target first when
	/// the attacker was aiming at this unit, then calls Die.
	/// </summary>
	public void StatusChange_Hp(int value, BattleUnit attacker = null)
	{
		hp += value;

		if (hp <= 0)
		{
			if (attacker != null && attacker.Target == this)
			{
				attacker.Target = null;
			}

			Die();
		}
		else
		{
			if (hp > maxhp)
				hp = maxhp;

			ShowHP();
		}
	}

	public void StatusChange_MaxHp(int value)
	{
		maxhp += value;
	}

	public void StatusChange_AttackPower(int value)
	{
		attackPower += value;
	}

	public void StatusChange_DefencePower(int value)
	{
		defencePower += value;
	}

	public void StatusChange_AttackSpeed(float value)
	{
		attackspeed += value;
	}

	/// <summary>
	/// Changes the nav agent speed directly with a floor of 0.1 (1.0 − 1.5 gives 0.1), leaving the
	/// movespeed field untouched.
	/// </summary>
	public void StatusChange_MoveSpeed(float speed)
	{
		NavGridAgent nav = ((TUnitObj)baseObj).GetAgent();
		if (nav == null)
		{
			Debug.Log("agent가 없어요!");
			return;
		}
		float old_speed = nav.speed;
		if (nav.speed + speed < 0.1f)
		{
			nav.speed = 0.1f;
		}
		else
		{
			nav.speed += speed;
		}
	}

	public void StatusChange_Team(int value)
	{
	}

	public void StatusChange_Stun(float value)
	{
		BeStuned();
	}

	public void StatusChange_Freeze(float value)
	{
		Freezing(value);
	}

	public void StatusChange_Scale(float value)
	{
		((TUnitObj)baseObj).ChangeScale(value);
	}

	public void StatusChange_Blink(float value, float r, float g, float b)
	{
		((TUnitObj)baseObj).SetBlink(value, r, g, b);
	}

	public void SetSpeed(float speed)
	{
		if (baseObj as TUnitObj != null)
		{
			(baseObj as TUnitObj).SetSpeed(speed);
		}
	}

	/// <summary>
	/// Only resource buildings with non-zero maxhp drop loot. Damage builds up and is paid out once
	/// 0.5 s have passed since the last payout: hits of 40 at 1.0, 1.2 and 1.6 s pay out 120 at
	/// 1.6. A killing hit pays out immediately and skips the capacity update.
	/// </summary>
	public void CheckDropResource(int _damage)
	{
		// 베이스에 타격을 주면 자원을 흔들어 떨어트림	
		GameDef.eResourceType resourceType = BaseTable.TableBuildingInfo.GetResourceFromKind(Kind, BaseTable.NrBuildingInfoType.NORMAL);
		if (resourceType == GameDef.eResourceType.NONE)		// 자원이 없는 건물
			return;

		if (MaxHP == 0)
			return;

		int resourceDropPercent = NrTSingleton<BattleRoom>.Instance.PreLootResourceFromDepot(this, _damage);
		if (0f >= this.resourceDropTime)
		{
			this.resourceDropTime = Time.time;
			this.accruedDamage = 0;
		}

		this.accruedDamage += _damage;
		if (hp - _damage <= 0)
		{
			if (0 < resourceDropPercent && 0 < this.accruedDamage)
			{
				this.ShowCollectCount(resourceDropPercent);
				NrTSingleton<BattleRoom>.Instance.LootResourceFromDepot(this, this.accruedDamage);
				AudioManager.Instance.PlaySFX(this.baseObj.baseGO, "BUILDING/UI_SFX_TAKE_RICE", false, AudioManager.ePlayType.OVERLAP);
			}
        return;
		}
		
		if (0.5f <= Time.time - this.resourceDropTime && 0 < resourceDropPercent && 0 < this.accruedDamage)
		{
			this.ShowCollectCount(resourceDropPercent);
			NrTSingleton<BattleRoom>.Instance.LootResourceFromDepot(this, this.accruedDamage);
			AudioManager.Instance.PlaySFX(this.baseObj.baseGO, "BUILDING/UI_SFX_TAKE_RICE", false, AudioManager.ePlayType.OVERLAP);
			this.resourceDropTime = Time.time;
			this.accruedDamage = 0;
		}
		ChangeResourceCapacity();
	}
    
	/// <summary>
	/// Only kind 4 shows capacity. Without a selected quest, hp is scaled by the room's capacity
	/// ratio: hp 50 of 100 at 300 of 600 shows 0.25.
	/// </summary>
	private void ChangeResourceCapacity()
    {
		if (this.kind != 4)
			return;
		
		// 튜토리얼 의 경우 부분 채우기
		float currWork = (float)this.hp;
		float maxWork = (float)this.maxhp;
		string selQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
		if (string.IsNullOrEmpty(selQuest))
		{
			currWork = (float)this.hp * NrTSingleton<BattleRoom>.Instance.RiceLootInfo.capacity
							/ (float)NrTSingleton<BattleRoom>.Instance.RiceLootInfo.maxcapacity;
		}

		((TBuildingObj)this.baseObj).SetResourceCapcity(currWork / maxWork);
	}

	/// <summary>
	/// Caches the head-up panel, writes a signed thousands-grouped number, and restarts both tweens
	/// from the beginning.
	/// </summary>
	public void ShowCollectCount(long amount)
	{
		if (null == this.panelCollect)
		{
			this.panelCollect = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseObj.baseGO, "Building/get_resource");
		}
		
		UILabel label = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(this.panelCollect, "get_resource_Label");
		if (label == null)
			return;
		string text = string.Empty;

		if (0 <= amount)
		{
			text = string.Format("+{0:N0}", amount);
		}
		else
		{
			text = string.Format("{0:N0}", amount);
		}
		label.text = text;
		TweenPosition positionTweener = label.GetComponent<TweenPosition>();
		TweenAlpha alphaTweener = label.GetComponent<TweenAlpha>();

		positionTweener.ResetToBeginning();
		positionTweener.PlayForward();
		alphaTweener.ResetToBeginning();
		alphaTweener.PlayForward();
	}

	public int Level()
	{
		return level;
	}

	/// <summary>
	/// 재생소에 저장하련다~
	/// </summary>
	public void AddRePlay(eReplayHead ReplayHead, float x, float y, float z, int Para1, int Para2, int Para3, int Para4, int Para5, int Para6)
	{
		NrTSingleton<BattleReplayQue>.Instance.AddRePlay(ReplayHead, x, y, z, Para1, Para2, Para3, Para4, Para5, Para6);
	}

	/// <summary>
	/// Only soldiers qualify. The candidate cell must be navigable with weight at most 1, within
	/// 0.5 height of the unit when the target is a tower and of the target otherwise; air soldiers
	/// other than kind 1023 also need a line to the target that stays off walls, except at gates.
	/// </summary>
	public bool CanAttackPos(BattleUnit target, Vector3 pos)
	{
		GridCell unit_gridCell = NavGridMain.GetCell(CenterPos);
		GridCell target_gridCell = NavGridMain.GetCell(target.CenterPos);
		GridCell check_gridCell = NavGridMain.GetCell(pos);

		if (target_gridCell == null || check_gridCell == null)
			return false;

		if (unitType != GameDef.eUnitType.SOLDIER_DEFENSE &&
			unitType != GameDef.eUnitType.SOLDIER_OFFENSE)
			return false;

		if (check_gridCell.isNavigable == false)
			return false;

		if (check_gridCell.weight > 1)
			return false;

		// 공격가능한 범위안쪽의 벽타일 높이까지 체크
		if (target.IsDefenseTower() && Math.Abs(unit_gridCell.height - check_gridCell.height) > 0.5f)
			return false;

		if (!target.IsDefenseTower() && Math.Abs(check_gridCell.height - target_gridCell.height) > 0.5f)
			return false;

		if (attackType == BaseTable.NrUnitInfo.eAttackType.AIR && kind != 1023)
		{
			// 공격 가능한 범위내의 한점이 성벽 위?
			if (target.Kind != 17)
				if( CheckLineInWall(pos, target.CenterPos) )
					return false;
		}

		return true;
	}

	/// <summary>
	/// Called soldiers head to their general; a unit already within range stays where it is;
	/// otherwise attackPoint chooses a spot.
	/// </summary>
	public Vector3 GetAttackablePos(BattleUnit _target)
	{
		if (this.CallUnit)
			return this.CallGeneral.CenterPos;
		if (NkUtil.Distance2DFromVec3(this.CenterPos, _target.CenterPos) < this.attackRange)
			return this.CenterPos;
		else
            return attackPoint(_target);
    }

    public UnitFollow GetUnitFollow()
    {
        return this.unitfollow;
    }

    #region 대포 전용
    public float GetAngle()
    {
        return angle;
    }

    public void SetAngle(float angle)
    {
        this.angle = angle;
    }

	//타겟이 유닛과 정면에서 떨어진 각도를 구함
    public float GetAngle(BattleUnit target)
    {
        if (target == null)
        {
            return 0;
        }

        float rad = Mathf.Atan2(target.CenterPos.x - CenterPos.x, target.CenterPos.z - CenterPos.z);
        float atanAngle = rad * 180 / Mathf.PI;
        float getAbsAngle = Mathf.Abs((angle - atanAngle) % 360);

        if (getAbsAngle > 180)
        {
            getAbsAngle = 360 - getAbsAngle;
        }

        return getAbsAngle;
    }
    public bool IsHide()
    {
        if (Info.istrap == 1)
            return true;
        return false;
    }
    #endregion

    /// <summary>
    /// Kind 1016 and all defenders use the table's sight; other attackers get 999.
    /// </summary>
    private static float get_sight(BattleRoom.eAlly unit_ally, BaseTable.NrUnitInfo unitinfo)
	{
	    if(unitinfo.Kind == 1016)//사천왕
	        return unitinfo.Sight;
	    else if(unit_ally == BattleRoom.eAlly.Defense)
	        return unitinfo.Sight;
	    else
	        return 999;//유닛1기 or 건물1동
	}

	// 파티클 무기(벌컨 등) 관련 종료처리 추가.
	public void SetEndBattle()
	{
		if (curBullet != null)
			curBullet.Remove();
	}

	#region 유닛 터치 이벤트

	private void ClickEvent()
	{
		if(this.ally == BattleRoom.eAlly.Offense)
		{
		}
	}

	/// <summary>
	/// Stores the drag as a ground point, using screen y as world z.
	/// </summary>
	private void DragEvent(Vector2 position)
	{
		DragPosition = new Vector3(position.x, 0f, position.y);
		if (this.ally == BattleRoom.eAlly.Offense)
		{
			CatapultDrag(DragPosition);
		}
	}

	private void PressEvent(bool isPressed)
	{
		if (this.ally == BattleRoom.eAlly.Offense)
		{
			CatapultControl(isPressed);

            GeneralButtonActive(isPressed);

		}
	}
	private void PressSubEvent(string name)
	{
		if (this.ally == BattleRoom.eAlly.Offense)
		{
			GeneralSelectButton(name);
		}
	}
	private void PressCancelEvent()
	{
		if (this.selectUnit)
		{
			this.selectUnit = false;
			GeneralButtonDeActive();
		}
	}

	/// <summary>
	/// 방향타이 조정
	/// </summary>
	private void CatapultDrag(Vector3 position)
	{
		if (kind == 1018)
		{
            ((TUnitObj)baseObj).SetFireDirection(GetTargetAngle(position));
		}
	}

	/// <summary>
	/// stop일때 방향을 고정 시킴
	/// </summary>
	private void CatapultControl(bool isPressed)
	{
		if (kind == 1018)
		{
			baseObj.ShowRange(isPressed);
			baseObj.ShowSubRange(isPressed);
			if (!isPressed)
			{
				angle = GetTargetAngle(DragPosition);
				subkind = (int)angle;
			}
		}
	}

	/// <summary>
	/// 대장 버튼 체크
	/// </summary>
	private void GeneralSelectButton(string name)
	{
		if ((int)ally != (int)BattleRoom.eAlly.Offense)
			return;

		if (this.unitType == GameDef.eUnitType.SOLDIER_DEFENSE && isSummonUnit == false)
		{
			if (name == "btn_general_skill")		// 스킬 버튼
			{
				GeneralUseMagic(1);
			}
			else if (name == "btn_general_call")		// 콜버튼
			{
				GeneralCall();
			}
		}
	}

    /// <summary>
    /// 대장 버튼 활성
    /// </summary>
	private void GeneralButtonActive(bool isPressed)
	{
		if ((int)ally != (int)BattleRoom.eAlly.Offense)
			return;

		if (this.unitType == GameDef.eUnitType.SOLDIER_DEFENSE && isSummonUnit == false)
		{
			if (isPressed && selectUnit == false)
			{
				this.selectUnit = true;
				((TUnitObj)baseObj).GeneralMagicButtonActive(true);
				((TUnitObj)baseObj).GeneralCallButtonActive(true);
			}
		}
	}
    
	/// <summary>
	/// Clears the lock flags once their deadlines pass; it never resets the stored times.
	/// </summary>
	public void CheckTimeValue()
	{
		if (NonAttackTime > 0 && NonAttackTime < Time.time)
			NonAttack = false;

		if (NonMoveTime > 0 && NonMoveTime < Time.time)
			NonMove = false;
	}
    
    /// <summary>
    /// 대장 버튼 비활성
    /// </summary>
	private void GeneralButtonDeActive()
	{
		if (this.unitType == GameDef.eUnitType.SOLDIER_DEFENSE && isSummonUnit == false)
		{
			this.selectUnit = false;
			((TUnitObj)baseObj).GeneralButtonActive(false);
		}
	}

    /// <summary>
    /// 대장 스킬 2번 자동 실행
    /// </summary>
	private void GeneralSkillButtonUpdate()
	{
		if ((int)ally != (int)BattleRoom.eAlly.Offense)
			return;
		
		if( this.unitType == GameDef.eUnitType.SOLDIER_DEFENSE && isSummonUnit == false )
		{
			if (state == eState.Dead || state == eState.EndBattle)
				return;

			if (magics == null || magics.Count <= 1)
			{
				return;
			}
			if (magics[1].GetMagicCoolTimePercent() <= 0.0)
			{
				GeneralUseMagic(1);
			}
		}
	}

    /// <summary>
    /// 대장 스킬 버튼
    /// </summary>
	private void GeneralUseMagic(int buttonNum)
	{
		if ((int)ally != (int)BattleRoom.eAlly.Offense)
			return;
				
		if( magics == null || magics.Count <= buttonNum ) return;

		if (magics[buttonNum] != null)
		{
			BattleUnit magticTargetUnit = null;
			Vector3 magicPos = this.CenterPos;
			GameDef.eMAGIC_RESULT result = magics[buttonNum].UseActiveMagic(ref magticTargetUnit);

			if (result == GameDef.eMAGIC_RESULT.SUCCESS)
			{
				if (magticTargetUnit != null)
				{
					magicPos = magticTargetUnit.baseObj.CenterPos;
				}

				this.Stop();
				if (this.Info.Is3D > 0)
				{
					this.NonAttackTime = Time.time + 2f;
					this.NonMoveTime = Time.time + 2f;
				}
				this.GeneralButtonDeActive();
			}
			((TUnitObj)baseObj).GeneralUseSkill(result, magicPos, 0);
		}
		else
		{
			Debug.LogError("그런 마법 없음");
		}
	}

    /// <summary>
    /// 대장 호출
    /// </summary>
	public void GeneralCall()
	{
		BattleAlly ally = NrTSingleton<BattleRoom>.Instance.GetAlly(this.ally);
		foreach (BattleUnit unit in ally.GetList())
		{
			if (unit.unitType == GameDef.eUnitType.SOLDIER_OFFENSE && 
				NkUtil.Distance2DFromVec3(CenterPos, unit.CenterPos) <= 10)
			{
				unit.CallSoldier(this);
			} 
		}
		BaseTable.NrGeneralSpeakInfo generalSpeakInfo = NrTSingleton<BaseTable.TableGeneralSpeak>.Instance.Get(kind);
		((TUnitObj)baseObj).GeneralText(ValtaNix.NTextManager.Instance.GetText("GeneralSpeak", generalSpeakInfo.CallTextKey), 3.0f);
		GeneralButtonDeActive();
	}
    /// <summary>
    /// 대장 사용시 주변 병사 호출 받음
    /// </summary>
	public void CallSoldier(BattleUnit general)
	{
		this.NonAttack = true;
		this.CallUnit = true;
		this.CallGeneral = general;
		target = null;
	}
    /// <summary>
    /// 호출후 대장에게 다가감
    /// </summary>
	public void CheckGeneralCall()
	{
		if (this.CallUnit && this.CallGeneral != null)
		{
			if (NkUtil.Distance2DFromVec3(CenterPos, this.CallGeneral.CenterPos) < 2)
			{
				this.NonAttack = false;
				this.CallUnit = false;
				this.CallGeneral = null;
				target = null;
			} 
			else if (NkUtil.Distance2DFromVec3(movePoint, CallGeneral.CenterPos) > 2.0f && callTimeCheck < Time.time)
			{
				MoveTo(this.CallGeneral.CenterPos);
				callTimeCheck = Time.time + 0.5f;
			}
		}
		else if( this.CallUnit && this.CallGeneral == null )
		{
			this.NonAttack = false;
			this.CallUnit = false;
			target = null;

			Stop();
		}
	}
    private float callTimeCheck = 0f;
	#endregion
	//공성 망치나 2층에 올라간 놈이 비벼지는 현상을 막기 위한 용도
	#region 유닛 겹침 방지 알고리즘

    private Vector3 DragPosition;
    private bool selectUnit = false;
    public bool CallUnit = false;
    public BattleUnit CallGeneral = null;
    /// <summary>
    /// Twice the signed area of the triangle on the XZ plane. For a line from (0,0) heading +z to
    /// (0,1), the point (1,0) gives −1, so a negative value means the +x side and a positive one
    /// the −x side.
    /// </summary>
    private float CCW(Vector3 lineSrc, Vector3 lineDst, Vector3 target)
    {
        return lineSrc.x * lineDst.z + lineDst.x * target.z + target.x * lineSrc.z - (lineSrc.x * target.z + lineDst.x * lineSrc.z + target.x * lineDst.z);
    }

    delegate Vector3 calcAnglePosition(float angle, float xRate = 1, float zRate = 1);

    /// <summary>
    /// Rotates (1,1) by angle − 135 degrees and normalises, with the rates scaling each axis before
    /// normalising: 0 gives (0,0,−1), 90 gives (1,0,0).
    /// </summary>
    private Vector3 rotateCircleVec(float angle, float xRate = 1, float zRate = 1)
    {
        angle -= 135;
        float nRad = angle * Mathf.PI / 180;
        Vector3 check = Vector3.zero;
        check.x = (float)(Math.Cos(nRad) - Math.Sin(nRad)) * xRate;
        check.z = (float)(Math.Sin(nRad) + Math.Cos(nRad)) * zRate;
        check.Normalize();

        return check;
    }

    /// <summary>
    /// Walks the perimeter of a unit square with corners at 45, 135, 225 and 315 degrees: 0 gives
    /// (0,0,−1), 30 gives (−0.667,0,−1), 90 gives (−1,0,0), 180 gives (0,0,1) and 270 gives
    /// (1,0,0). Angles outside 0–360 give zero.
    /// </summary>
    private Vector3 rotateSquareVec(float angle, float xRate = 1, float zRate = 1)
    {
        Vector3 check = Vector3.zero;

        if (angle >= 0 && angle < 45)
        {
            check.z = -zRate;
            check.x += -angle / 45 * xRate;
        }
        else if (angle >= 45 && angle < 90)
        {
            check.x += -xRate;
            check.z += -(90 - angle) / 45 * zRate;
        }
        else if (angle >= 90 && angle < 135)
        {
            check.x += -xRate;
            check.z = (angle - 90) / 45 * zRate;
        }
        else if (angle >= 135 && angle < 180)
        {
            check.z = zRate;
            check.x += -(180 - angle) / 45 * xRate;
        }
        else if (angle >= 180 && angle < 225)
        {
            check.z = zRate;
            check.x = (angle - 180) / 45 * xRate;
        }
        else if (angle >= 225 && angle < 270)
        {
            check.x += -(-xRate);
            check.z = (270 - angle) / 45 * zRate;
        }
        else if (angle >= 270 && angle < 315)
        {
            check.x += -(-xRate);
            check.z += -(angle - 270) / 45 * zRate;
        }
        else if (angle >= 315 && angle < 360)
        {
            check.z = -zRate;
            check.x = (360 - angle) / 45 * xRate;
        }

        return check;
    }

    /// <summary>
    /// On a cell that is both wall floor and edge floor, while attacking or within 0.5 of its
    /// destination, the unit steps one grid cell. It moves along x if neither x-neighbour is wall
    /// floor, otherwise along grid y, going toward the target's side or at random when there is no
    /// target.
    /// </summary>
    private void CheckOntheWallFloor()
    {
        NavMeshPlus.Plugin.GridCell gridcell = NavMeshPlus.Plugin.NavGridMain.GetCell(CenterPos);
        Vector3 temp = CenterPos;
        Vector3 temp2 = movePoint;
        temp.y = 0;
        temp2.y = 0;

        NavMeshPlus.Plugin.Point point = new NavMeshPlus.Plugin.Point();

        if (null != gridcell && 
			gridcell.GetFlagMask((ushort)TerritoryMap.eAttribute.WALL_FLOOR) &&
			gridcell.GetFlagMask((ushort)TerritoryMap.eAttribute.EDGE_FLOOR ) )
        {
            if (state == eState.Attack || ((state == eState.Move) && (Vector3.Distance(temp, temp2) < 0.5f )))//다가왔거나 걸어오는 중
            {
                NavMeshPlus.Plugin.Point moveThis;
                moveThis = new NavMeshPlus.Plugin.Point();

                if (NavMeshPlus.Plugin.NavGridMain.GetGridCoord(CenterPos, out point))
                {
                    if (NavMeshPlus.Plugin.NavGridMain.GetCell(point.x + 1, (int)point.y).GetFlagMask((ushort)TerritoryMap.eAttribute.WALL_FLOOR) == false && 
						NavMeshPlus.Plugin.NavGridMain.GetCell(point.x - 1, (int)point.y).GetFlagMask((ushort)TerritoryMap.eAttribute.WALL_FLOOR) == false)
                    {
                        moveThis = point;
                        if (target == null)
                        {
                            if (UnityEngine.Random.Range(0, 2) == 0)
                            {
                                moveThis.x += 1;
                            }
                            else
                            {
                                moveThis.x -= 1;
                            }
                        }
                        else if (CenterPos.x > target.CenterPos.x)
                        {
                            moveThis.x -= 1;
                        }
                        else
                        {
                            moveThis.x += 1;
                        }
                    }
                    else
                    {
                        moveThis = point;
                        if (target == null)
                        {
                            if (UnityEngine.Random.Range(0, 2) == 0)
                            {
                                moveThis.y += 1;
                            }
                            else
                            {
                                moveThis.y -= 1;
                            }
                        }
                        else if (CenterPos.z > target.CenterPos.z)
                        {
                            moveThis.y -= 1;
                        }
                        else
                        {
                            moveThis.y += 1;
                        }
                    }

                    Vector3 nPos = NavMeshPlus.Plugin.NavGridMain.GetWorldPosition(moveThis);

                    MoveTo(nPos);


                }
            }
        }
    }

    /// <summary>
    /// For offense soldiers holding position with a target: neighbours under 0.3 away vote by which
    /// side of the target line they stand on, and exact overlaps alternate through the shared
    /// toggle. A net vote sidesteps 0.3 perpendicular to the target line, and the direction stays
    /// locked until a frame with no vote.
    /// </summary>
    private void UpdateSoldierOverLap()                        // 전투를 위해 멈추어 있을 때 병사간 겹침 임시 해결
    {
		if (this.kind == 1023)
			return;

        if (unitType != GameDef.eUnitType.SOLDIER_OFFENSE)
            return;

        if (target == null)
            return;
        
        if (state != eState.Attack && state != eState.Idle)
            return;

        BattleAlly unit = NrTSingleton<BattleRoom>.Instance.GetAlly(ally);

        Vector3 temp = CenterPos;
        temp.y = 0;

        Vector3 move = Vector3.zero;
        Vector3 temp2 = Vector3.zero;

        int angle = 0;
        foreach (BattleUnit u in unit.GetList())
        {
            if (u.unitType == GameDef.eUnitType.SOLDIER_OFFENSE)
            {
                if (u.state == eState.Attack || u.state == eState.Idle)
                {
                    if (u != this)
                    {
                        temp2 = u.CenterPos;
                        temp2.y = 0;

                        float dis = Vector3.Distance(temp, temp2);

                        if (dis == 0f)
                            angle += soldierRandom++ % 2 == 0 ? 1 : -1;
                        else if (dis < 0.3f)
                        {
                            float flt = CCW(CenterPos, target.CenterPos, u.CenterPos);
                            if (flt < 0)
                                angle++;
                            else if (flt > 0)
                                angle--;
                        }
                    }
                }
            }
        }

        if (angle != 0)
        {
            Vector3 target_line = target.CenterPos - CenterPos;
            target_line.Normalize();

            if (angle < 0)
            {                                 //시계방향
                if (beforeSoldierOverLap == 0 || beforeSoldierOverLap == 1)
                {
                    // Clockwise step: a target line of (0,0,1) becomes (1,0,0); the
                    // counter-clockwise branch below gives (−1,0,0).
                    target_line.y = target_line.x * -1;                  //바로 회전하지 않게 방향 체크
                    target_line.x = target_line.z;
                    target_line.z = target_line.y;
                    target_line.y = 0;

                    beforeSoldierOverLap = 1;

                    ForceMove(CenterPos + target_line, 0.3f, 0.1f);
                }
            }
            else if (angle > 0)
            {                          //반시계방향

                if (beforeSoldierOverLap == 0 || beforeSoldierOverLap == 2)
                {
                    target_line.y = target_line.x;
                    target_line.x = target_line.z * -1;
                    target_line.z = target_line.y;
                    target_line.y = 0;

                    beforeSoldierOverLap = 2;

                    ForceMove(CenterPos + target_line, 0.3f, 0.1f);
                }
            }
        }
        else
            beforeSoldierOverLap = 0;
    }

    /// <summary>
    /// Only generals push apart, and kinds 1017 and 1020 only while building up. Each other general
    /// inside this unit's bound adds a push, (bound − distance)/2 + 0.1 deep: bound 2 at distance
    /// 1.2 gives 0.5. Pushes accumulate across frames in beforeDirVec until the sum drops to 0.1 or
    /// below.
    /// </summary>
    private void UpdateMechanicOverLap()                        // 전투를 위해 멈추어 있을 때 병사간 겹침 임시 해결
    {

        if (unitType != GameDef.eUnitType.General)
            return;

        if (this.state != eState.Buildup)
        {
            if (kind == 1017 || kind == 1020)                    // 크레인, 사다리 차..는 건물인데 이동..
                return;
        }

        BattleAlly unit = NrTSingleton<BattleRoom>.Instance.GetAlly(ally);

        Vector3 move = Vector3.zero;
        float maxbound = 0;

        Vector3 temp = CenterPos;
        temp.y = 0;

        Vector3 temp2 = Vector3.zero;


        int count = 0;

        foreach (BattleUnit u in unit.GetList())
        {
            count += 1;

            if (u.unitType == GameDef.eUnitType.General)
            {
                if (u != this)
                {
                    temp2 = u.CenterPos;
                    temp2.y = 0;

                    float dis = Vector3.Distance(temp, temp2);

                    if (dis < this.bound)
                    {
                        dis = (this.bound - dis) / 2 + 0.1f;

                        if (maxbound < dis)
                            maxbound = dis;

                        Vector3 nMove = Vector3.zero;
                        if (Vector3.Distance(temp, temp2) < 0.2f)
                        {
                            nMove.x = UnityEngine.Random.Range(-1, 1);
                            nMove.z = UnityEngine.Random.Range(-1, 1);

                            nMove = Vector3.Normalize(nMove) * dis;
                        }
                        else
                            nMove = temp - temp2;

                        nMove.y = 0;
                        move += nMove;
                    }
                }
            }
        }

        if (Vector3.Distance(move, Vector3.zero) > 0.1f)
        {
            beforeDirVec += move;

            float droppow = Vector3.Distance(beforeDirVec.normalized * maxbound, Vector3.zero);

            ForceMove(temp + beforeDirVec, droppow, 0.1f);
        }
        else
            beforeDirVec = Vector3.zero;

    }

	Vector3 beforeDirVec = Vector3.zero;

	#endregion
    #region 안이동 관련 수정
	/// <summary>
	/// Claim counters per sector around this unit as a target: 18 sectors of 20° for melee and 36
	/// of 10° for ranged; sectors found unreachable are marked 123.
	/// </summary>
	byte[] targetMeleeRound = new byte[360 / 20];
	byte[] targetRangeRound = new byte[360 / 10];
	/// <summary>
	/// The sector and target this unit currently holds, so it can release them before claiming
	/// another.
	/// </summary>
	int beforeMinIndex = -1;
	BattleUnit beforeTarget = null;
	/// <summary>
	/// Width of the searched arc: 150/20 gives 7 melee sectors, 150/10 gives 15 ranged.
	/// </summary>
	const int ATTACK_ROUND_ANGLE = 150;

    /// <summary>
    /// Releases the old claim, then searches sectors in a zigzag from the bearing sector. A bearing
    /// of 95° for melee gives sector 4, then 5, 3, 6, 2, 7, 1, wrapping around 360. The
    /// least-claimed reachable sector wins, stopping at any empty one. Each candidate lies 0.75 ×
    /// (bound + radius) from the target centre.
    /// </summary>
    private UnityEngine.Vector3 SurroundPosition(BattleUnit _target, float radious, calcAnglePosition calfFunc)
    {
        if (_target == null) return this.CenterPos;
        GridCell targetGridCell = NavGridMain.GetCell(_target.CenterPos);
        if (targetGridCell == null || targetGridCell.GetFlagMask((ushort)TerritoryMap.eAttribute.EDGE_FLOOR)) return _target.CenterPos;       // 타겟이 벽위에 있을 때 에러 처리

        decreaseTargetRound();

        int size = 0;
        byte[] targetRound;
        if (AttackType == BaseTable.NrUnitInfo.eAttackType.GROUND)
        {
            targetRound = _target.targetMeleeRound;
            size = 20;
        }
        else
        {
            targetRound = _target.targetRangeRound;
            size = 10;
        }

        // 정면에서 추격하지 않도록 변경
        float angle = this.GetTargetAngle(_target);
        int index = (int)(angle / size);

        int minIndex = index;

        int maxIndex = 360 / size;
        int checkIndex = ATTACK_ROUND_ANGLE / size;
        byte minValue = 255;

        Vector3 minPosition = Vector3.zero;
        Vector3 answer = Vector3.zero;

        for (int i = 0; i < checkIndex; ++i)
        {
            index += i % 2 == 0 ? i * -1 : i;

            if (index < 0)
                index = maxIndex + index;
            else if (index >= maxIndex)
                index -= maxIndex;

            if (targetRound[index] < minValue)
            {
                minPosition = calfFunc(index * size);

                minPosition.x = _target.CenterPos.x + (_target.bound + radious) * minPosition.x * 0.75f;
                minPosition.z = _target.CenterPos.z + (_target.bound + radious) * minPosition.z * 0.75f;

				if (!CanAttackPos(_target, minPosition))	// 벽,물과 같은 진입 불가 지형이라면 인덱스 변경
				{	
					targetRound[index] = 123; // 유닛이 붙을 수없다고 미리 체크해놕
					continue;
				}
                
				minIndex = index;
                minValue = targetRound[index];
                
                answer = minPosition;

                if (minValue == 0)
                    break;
            }
        }

        // When every sector is blocked, the result is a point 0.1 from the target toward the
        // attacker, and no sector is claimed.
        if (answer == Vector3.zero)   // 여기로 들어온다는 건 사방이 막힘
        {
            answer = Vector3.Normalize(CenterPos - _target.CenterPos) / 10 + _target.CenterPos;
			return answer;
        }
			
        beforeMinIndex = minIndex;
        beforeTarget = _target;
        targetRound[minIndex]++;

        return answer;
    }

    /// <summary>
    /// Picks the array by this unit's current attack type, and never lets a counter go below 0.
    /// </summary>
    private void decreaseTargetRound()
    {
        if (beforeTarget != null)
        {
            if (AttackType == BaseTable.NrUnitInfo.eAttackType.GROUND)
            {
                if (beforeTarget.targetMeleeRound[beforeMinIndex] > 0)
                    beforeTarget.targetMeleeRound[beforeMinIndex]--;
            }
            else
            {
                if (beforeTarget.targetRangeRound[beforeMinIndex] > 0)
                    beforeTarget.targetRangeRound[beforeMinIndex]--;
            }
        }
    }
    #endregion

	#region 이동 관련 - 성벽등

	/// <summary>
	/// Steps from Pos1 toward pos2, starting further out the higher the unit stands. Cells higher
	/// than 2 or holding a live gate mark a wall crossing. It returns true if a cell lower than 1
	/// follows the crossing, if the endpoint is low after one, or if the endpoint is off the map.
	/// </summary>
	public bool CheckLineInWall(Vector3 Pos1, Vector3 pos2)
	{
		MapCell cell;
		Vector3 dirVec, startVec;
		bool Overwall = false;
		bool is_gate = false;

		startVec = Pos1;
		float dis = Vector3.Distance(Pos1, pos2);
		dirVec = pos2 - Pos1;
		dirVec.y = 0f;
		dirVec = Vector3.Normalize(dirVec) * 0.7f;

		startVec += dirVec * CenterPos.y;
		while (dis > .5f)
		{			
			dis -= .5f;
			startVec += dirVec;
			cell = NrTSingleton<TerritoryMap>.Instance.GetCell(startVec.x, startVec.z);
			if (cell == null)
				continue;

			BattleUnit gate = NrTSingleton<BattleRoom>.Instance.GetBuilding(cell.X, cell.Y);
			is_gate = gate != null && gate.Kind == 17 && gate.State < BattleUnit.eState.Dead;
			if (cell.gridCell.height > 2f || is_gate)
			{
				Overwall = true;
			}
			else if (Overwall && cell.gridCell.height < 1f)
			{
				dis = 1000000f;
				break;
			}
		}

		cell = NrTSingleton<TerritoryMap>.Instance.GetCell(pos2.x, pos2.z);

		if (cell == null)
		{
			Debug.LogError("좌표 문제 발생 " + pos2);
			return true;
		}


		if (Overwall && cell.gridCell.height < 1f)
			dis = 1000000f;

		if (dis > 100000f)
		{
			return true;
		}

		return false;

	}
	#endregion

	#region 타겟 각도 체크 함수
	private void debugPush(Vector3 line, Color color)
	{
		line.y = 100f;
		debugVec[debugSize] = line;
		debugCol[debugSize] = color;
		debugSize = (debugSize + 1) % 1;
	}
	Vector3[] debugVec = new Vector3[5];
	Color[] debugCol = new Color[5];
	int debugSize = 0;
	const int showSize = 1;
	const bool DEBUG_SWITCH = true;
	
	/// <summary>
	/// Bearing in degrees clockwise from +z toward +x, kept in 0–360: dx 1 gives 90, dz −1 gives
	/// 180, dx −1 gives 270.
	/// </summary>
	public float GetTargetAngle(BattleUnit target)
	{
		return GetTargetAngle(new Vector2(target.CenterPos.x, target.CenterPos.z));
	}
	
	public float GetTargetAngle(Vector3 target)
	{
		return GetTargetAngle(new Vector2(target.x, target.z));
	}

	public float GetTargetAngle(Vector2 target)
	{
		float rad = Mathf.Atan2(target.x - CenterPos.x, target.y - CenterPos.z);
        float atanAngle = rad * 180 / Mathf.PI;

        if (atanAngle < 0)
        {
            atanAngle += 360;
        }

		return atanAngle;
	}

	/// <summary>
	/// For tower riders, aims from the area's (xMax, yMax) corner toward the target at 0.7 × half
	/// the width: with xMin 10 and xMax 14, that is 1.4 along the direction, keeping the unit's
	/// height.
	/// </summary>
	Vector3 attackPointOnRect(BattleUnit _target)
	{
		Vector3 ret = Vector3.zero;
		float dis = (moveAbleRect.xMax - moveAbleRect.xMin) / 2;
		Vector3 voVec = new Vector3(moveAbleRect.xMax, 0, moveAbleRect.yMax);
		Vector3 tmVec = _target.CenterPos;
		tmVec.y = 0;

		ret = Vector3.Normalize(tmVec - voVec) * dis * 0.7f;
		ret = new Vector3(moveAbleRect.xMax, CenterPos.y, moveAbleRect.yMax) + ret;
		debugCheck(ret, Color.cyan);
		return ret;
	}

	/// <summary>
	/// Tower riders use their area first, then defenders inside the walls try to reach outside
	/// targets, and otherwise a sector around the target at attack range is used.
	/// </summary>
	Vector3 attackPoint(BattleUnit _target)
	{
		Vector3 ret = _target.CenterPos;

		if (moveAbleRect.xMin > 0)
		{
			return attackPointOnRect(_target);
		}
		//1, 성문-성벽(|<-> ,<-> |)을 경계로 안쪽에 있고
		//2, 대상이 바깥쪽에 있을경우 성벽에 공격하도록 처리

		if (attackInToOutCastle(_target, ref ret))
		{
			debugCheck(ret, Color.blue);
			return ret;
		}

		//	원으로 돌면서 체크 
		ret = SurroundPosition(_target, attackRange, rotateSquareVec);
		debugCheck(ret, Color.blue);
		return ret;
	}

    /// <summary>
    /// Applies only to non-offense units on a flagged cell whose target stands on an unflagged one.
    /// Air units other than 1008 and 1009 head for the closest edge-floor or wall point within 10
    /// of the target; ground units stay put if a wall lies between. Otherwise answerPos keeps its
    /// incoming value, and the result is still true.
    /// </summary>
    private bool attackInToOutCastle(BattleUnit _target, ref Vector3 answerPos)
	{
        NavMeshPlus.Plugin.GridCell targetCell = NavMeshPlus.Plugin.NavGridMain.GetCell(_target.Pos);
        NavMeshPlus.Plugin.GridCell unitGridCell = NavMeshPlus.Plugin.NavGridMain.GetCell(CenterPos);

        if (Ally == BattleRoom.eAlly.Offense || null == unitGridCell || _target == null || null == targetCell || unitGridCell.GetUserInfoFlag() == 0 || targetCell.GetUserInfoFlag() > 0)
        {
            return false;
        }

		NavMeshPlus.Plugin.Point wallPoint = new NavMeshPlus.Plugin.Point();
        if (AttackType == BaseTable.NrUnitInfo.eAttackType.AIR)
        {
			if (Kind == 1009 || Kind == 1008) //파수될&새창병은 안 넘어가도록
				return false;

			if (!NavMeshPlus.Plugin.NavGridMain.GetGridCoord(_target.CenterPos, out wallPoint))
				return false;

			if (!NrTSingleton<TerritoryMap>.Instance.GetCloseATBPoint(wallPoint, 10, out wallPoint, (ushort)TerritoryMap.eAttribute.EDGE_FLOOR, (ushort)TerritoryMap.eAttribute.WALL))
				return false;

			answerPos = NavMeshPlus.Plugin.NavGridMain.GetWorldPosition(wallPoint);
        }
        else
        {

            if (CheckLineInWall(this.CenterPos, _target.CenterPos))
                answerPos = this.CenterPos;
        }
       

        return true;
    }
	
	private void debugCheck(Vector3 position, Color color)
	{
		debugPush(position, color);
		return;
	}

	void debugTest()
	{
		if (DEBUG_SWITCH == false)
			return;
		
		for (int i = 0; i < showSize; i++)
		{
			Vector3 line = debugVec[i];
			line.y = 0;
			Debug.DrawLine(debugVec[i], line, debugCol[i]);
		}
	}
	#endregion
}
