using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;
using BaseTable;

namespace Simulator
{
    public partial class BattleUnit {
        #region 상수 or 멤버
        // 상수
        private const  int   CALLBACKPATHFIND_LEASTTOKEN = 10;   // 계산 정책으로 우선 설정
        private const  int   ATTACK_ROUND_ANGLE          = 360;
        private const  bool  DEBUG_SWITCH                = true;
        private const  int   showSize                    = 1;
        #endregion

        #region 변수
        // 멤버
        private BattlePlayer  curPlayer;                     // 자신의 player.
        private short         id                             = 0;      // 유니크 ID (유닛의 배열 인덱스)
        private long          idx                            = 0;      // 고유 ID   (연산에서 사용X)
        private int           teamID                         = -1;
        private long          uid                            = 0;      // 자신의 uid old : 아래 originUid
        public  long          originUid                      = -1;     // 서버 원본 uid
        private int           m_i32RemoveCompleteFrame;                // 제거 명령을 받은 프레임
                                     
        public bool dbgExtraVal;
        public bool isBeaconUnit;

        public  NavSimAgent          agent;
        public  BattleBulletManager  bulletMgr;

        public  Vector3 createPos;                       // 유닛을 만드는 위치
        public  Vector3 movePoint;

        public  bool createFinish;
        public  bool stopUpdate;


        public  BattleUnit isGetOnVehicle;
        public  BattleUnit isReservedVehicle;
        public  BattleUnit Born_Building;
        public  int Born_TechKind;

        private int                  kind;
        private int                  subkind;
        private ACStat               acstat       = new ACStat();       // 유닛 상태(Simulator)

        public bool isTrap;

        private byte                 buildstatus;

        private float                attackRange;
        private float                attackRange_Min;
        private float                bound;

        private eState               state        = eState.Idle;

        private float                defensePowerPer;
        private float                sight;
        private float                battleSight;

        private BaseTable.NrUnitInfo.eAttackType  attackType;
        private string[]             attackEffect; // 이펙트 #
        private float                effectParam;

        private GameDef.eUnitType    unitType     = GameDef.eUnitType.Building;

		public BaseTable.NrUnitInfo.eMoveType      moveType;       // 이동타입
		public BaseTable.NrUnitInfo.eAttackMoveType attackMoveType;       // 이동타입

		private float                attackspeed;
        private float                movespeed;
        private float                deadTime;
        private BattleUnit           target;

        private NrCharAniInfo        aniInfo;
        private NrUnitInfo           unitInfo;
        private NrBuildingInfo       buildingInfo;
        private NrPvpBuffObject      buffObject;
        private float                buffObjectRemoveTime = -1.0f;

        private long                 lootResource;

        private float                attackAniTime;
        private float                attackKeyTime= -1.0f;
        private float                attackEndTime= -1.0f;
        private float                nextmovesound;

        public int regist_status;                              // 미리 등록해주는지..
        public bool invincible = false;        
        public Dictionary<int,float >      magicsMultiHitCheck= new Dictionary<int,float >();     // 매직타격체크(쿨타임 초기화용)
        public List<BattleMagicObj>   magics             = new List<BattleMagicObj>();     // 발동되는 매직오브젝트들(소멸될때 소멸된 매직 이펙트 리스트 정보 전달 이때 넉백 멈추고 해제해줌)
        public BattleUnitBuffManager buffs;        // 버프 효과 리스트
        public bool isAttackTypeNormal = false;           // 유닛의 공격타입이 Normal인지 확인

        private int                   HealAmount = 0;  // 치유량(초기화, 특정유닛이 이 값에 영향을 줌)
        private float                 HealingStateTime; // 치유체크타임
        
        //-- 특수유닛
        public bool       isSummonUnit                  = false;  // 이 유닛이 소환유닛인지(디펜스 컨트롤 타워에 소환유닛 숫자 관리)
        public Queue<BattleUnit>  SummonUnitQue        = new Queue<BattleUnit>();  // 이 유닛들(어쌔신,수송,프리고,죤,마운트,광산,부활) 들이 죽을때 바로 텍스트가 사라지게 하기위해서
        public List<BattleUnit> linkUnitList          = new List<BattleUnit>(); // 연동되는 유닛 리스트
        public int linkUnitCount; // 연동(추가) 유닛 숫자 초기값
        public BattleUnit hostLink = null; // 연동유닛의 호스트(죽을 때 이 객체에 알려줘야 함)
        public bool bedeceived            = false;
        
        //-- 수송기 관련
        private WarpPortal   rideLift;    // 수송기 소유자만 

        private float  resourceDropTime;
        private int  accruedDamage;  // 피해누적량(광산에서 사용)

        // Aggro관련
        private Dictionary<long, int>   aggro = new Dictionary<long, int>();   // 어그로 테이블

        // 수송기용 가능 유닛 갯수
        private int attacklimit = -1;

        // 재건 관련
        private float     buildup_time;    // 건설 시작 시간(파괴 타운에서 자동으로 건설 시작하는 부분 때문에 사용)
        private float     buildrepair_time; // 수리 시간

        private bool              extensionCreate = false;  // 확장팩 유무

        private float             angle;  // 돌아가는 이펙트용
        
        //-- 유닛 스폰관련
        public float completeTime         = -1f; // 초기값 -1f
        public float makeTime             = -1f; // 초기값 -1f
        public float removeTime           = -1f; // 초기값 -1f
        public BattleUnit start_parentbuilding      = null;

		private SimBattleRoom        battleRoom;
        // 화면 출력용 유닛 클래스
        public ISimUnitViewer      simViewer; 
        
        //시뮬레이터 설정
        private float                elapsedTime;
        private float                deltaTime;
        private float                logicDeltaTime;
        private int                  simFrame;
        
        private bool alert_worked = false;			// 경보발령 작동여부
		private bool alert = false;					// 경보발령 체크
		private float alert_time = 0.0f;				// 경보 시간
        // 웨이트
        private float                totalwaittime;
        private bool                 IsWaitTimeStop;

        private Vector3              mapTargetPos = Vector3.zero;

        private float                initAngle;
        private bool                 isShowFingerDropEffect;
        private float                initSpeed = 1.0f;
        private float                initDistanceX;
        private float                initDistanceY;
        private bool                 initStop;

        public List<BattleUnit> divideUnitList; // 분신 유닛 리스트

        private MapCell            Prev_Cell;
        private bool               bUsePortal;

        public short         campID       = -1; // 진영 ID
        public short         towerID      = -1; // 포이션 ID
        public bool          usemapUnit   = false;

        public int effectKey;     // 서버로부터 결정되는 이펙트 코드
        public int extraValue;
        public float extraValue2;

		public Dictionary<int, int> manufactureUnitLevel = new Dictionary<int, int>();
		public Dictionary<int, bool> upgradeComplete = new Dictionary<int, bool>();
		public Dictionary<int, float> upgradingTime = new Dictionary<int, float>();
		
		// Cloaking 정보
		private bool                 _cloaking;                           // 유닛 투명여부
		public  float                _deCloakingTime = -1.0f;             // 투명해제 남은 시간

		private float                beImmortalTime       = -1.0f;               // 불사조 상태 체크
        private float                nonTargetTime        = -1.0f;               // 어그로 무시
        private float                immuneBadStatusTime  = -1.0f;               // 상태이상 회피/증폭
		private float                beReflect            = -1.0f;               // 피해반사
		private float                beKnockbackTime      = -1.0f;               // 넉백
		private float                beStunTime           = -1.0f;               // 기절 체크
		private float                beFreezingTime       = -1.0f;               // 빙결 체크
		private float                burningTime          = -1.0f;			   // 화상 체크
		private float                beTrapTime           = -1.0f;               // 함정

		public bool                  weatherNonAction            = false;        // 날씨로 인한 기술봉인
		public bool                 UseMagicNonAttack           = false;        // 매직효과에 의한 기본공격 봉인
		private float                nonAttackTime        = -1.0f;               // 공격불가 체크
        private bool                 forceNonAttack       = false; // 기본 공격프레임 이벤트에 명령있을 시 true

		private float                nonMoveTime          = -1.0f;               // 이동불가 체크
		private bool                 forceNonMove         = false; // 기본 공격프레임 이벤트에 명령있을 시 true

		private float                nonSkillTime         = -1.0f;               // 스킬봉인 체크
        private bool                 forceNonSkill        = false; // 기본 공격프레임 이벤트에 명령있을 시 true

		private float                castTime             = -1.0f;               // 시전시간 체크 (시전 중에 넉백등 발생시 캔슬되기에 추가)
		public  float                forceSkillFinish     = -1.0f; // 특정 스킬명에 의해 바로 state로 스킬을 종료해야하기 때문에..
		public  bool                 callBackStopSkillCancel;          // stopskillcancel 스킬명과는 무관하게 시전 스킬사용 체크
        public  bool                 MagicUnCancel=false;// stop스킬 안먹히는 상태       
        private float                magicUnCancelTime    =-1.0f;// stop불능 텀

		private bool                 ignoreUserCommand    = false;               // 매직캔슬 체크

		// 정크야드독
        private float                 junkYardDogPosX      = 0.0f;
        private float                 junkYardDogPosX2     = 0.0f;
        private float                 junkYardDogPosZ      = 0.0f;
        private float                 junkYardDogPosZ2     = 0.0f;
        private float                 lastJunkYardDog      = 0.0f;
        private float                 junkYardDogMin       = -1f;
        private float                 junkYardDogMax       = -1f;

        public SimBattleRoom.MultiPos mulTiChecker;
        public BattleUnit             hostTarget;
		public Vector3                targetPos = UnityEngine.Vector3.zero;
		public Vector3                lastTargetPos = UnityEngine.Vector3.zero;
        public float                  lastSetTargetTime;

        public BattleUnit             SubTarget;
        public BattleUnit             ObstacleTarget;

        public bool                   searchTarget;
        public Dictionary<int , float>marking = new Dictionary<int , float>();          // 적을 마크한다를 해놓은 시간(마크가 해제되기 전까지 적을 마크함)

        public float  sizeX=0;
        public float  sizeY=0;
        
        private bool  isQuestDescriptionUnit = false;  // 유닛 kind string, 값에 따라서 임무 클리어 판단용
        private bool  issuperunit = false;

        public string[] createParam = null;
        
        //-- 공격자 -------------------------------------------------
        private int   attackEffect_Key          = -1;  // 적에게 타격시 적용될 이펙트
        private bool  attackEffect_Repeat;             // 타격이펙트 여러번 타격 체크
        private float attackEffect_Time          = 3f;  // 타격이펙트 지속시간
        private float attackEffect_TargetLvTime  = -1f; // 목표 레벨 정보 이펙트 지속시간
        private float attackEffect_channelingTime= -1f; // 채널링 이펙트 지속시간
        private float attackEffect_channelingStart=0.5f; // 채널링 이펙트 시작시간
        private float attackEffect_channelingTime_Last; // 채널링 이펙트 마지막 타격시간
        private float attackEffect_channelingTime_LastTime;//채널링 이펙트 마지막 타격 발생한 시간
        
        private bool  attackEffect_Freeze;               // 타격시 빙결
        private bool  attackEffect_Burn;				 // 타격시 방화
        private bool  attackEffect_Stun;                 // 타격시 기절
        private float attackEffect_DotDmg        = -1f;  // 지속데미지
        private float attackEffect_KnockBackDist = -1f;  // 넉백(밀림) 거작
        private float attackEffect_KnockBackTime = 0.5f; // 넉백 지속 시간
		//----------------------------------------------------------

		// 생산사령관
		private int                  generalkind;                    // 사령관 계열
		private int                  generallevel;                   // 사령관 생산 유닛 레벨
        private bool                 iscreategeneral = false;        // 현재 생산 중인가
        private float                generalmaketime;                // 생산하는데 걸리는 시간
        
        private float                generalcooltime;                // 생산주기
        private float                generalcooltime_Start;

        private Vector3              beforePos        = UnityEngine.Vector3.zero; // 사령관 유닛(로봇,드론,머신건캐리어 체크용)
        private float                lastUpdateRideTime;    // 현재 유닛이 탑승유닛이라고 호스트 유닛에 알려주는 타이밍(업데이트 계속돔)
		
		private float                generalIdleTime;                // 생산권 유닛이 해당 유닛의 죽음으로 인한 해방 체크용

		private float                floatingBuildHP  = 0f;

        private bool                 isNonDieMotion   = false;       // 때려서 죽이지마라(사로잡혀있는 중)
		
		// 워프포탈
		private UnityEngine.Vector3  portal_pos;                     // 워프포탈 위치정보

		// PVE용
		private int                  soundIdx                    = 0;                               // 사운드 출력 인덱스
        private bool                 firstMoveFlag;                                                 // 첫 이동인지 체크용    
		
		// roadpoint 사용 (path 관련)
		private Vector3              requestPos                  = UnityEngine.Vector3.zero;
		private bool                 requestRoadPoint;
		private Stack<Vector3>       rpPath                      = new Stack<Vector3>(CALLBACKPATHFIND_LEASTTOKEN);
		public BattleSpecialAttack	 specialAttack;						// 특수공격
		public float                 lastAttackTime;                   // 마지막으로 공격한 시간
		
		public ATTACKACTION          AttackAction;                     // 공격시 해야할 처리

        private BattleUnit           attackProcessTarget;              // 공격시 목표
        private Vector3              attackProcessTargetPos;           // 공격할 목표의 위치
        
        // 유닛에게 피해를 줄때 사용
        public List<BuffOption>    buffShield = new List<BuffOption>();

        public float                 lastOnDamagedTime = 0.0f;         // 마지막으로 공격 당한 시간
        public float                 lastMoveTime      = 0.0f;         // 마지막으로 움직인 시간
        public bool                  callBackStopChance = true;        // 오직 CallBackStop에서만 쓰는 이짝으로 옮겨야함
        public float                 lastStopTime      = 0.0f;         // 마지막으로 멈춘 시간   
		public BattleUnit            pullTarget                = null;			// 끌려가는 유닛 ( targetPos 도 마찬가지로 사용 )
		private float                pullPower = 0.0f;                 // 끌려가는 파워

        // Weighting 공격관련
        private Dictionary<int, float>   dicAttackWeight    = new Dictionary<int, float>();
        // 사령관을 제외한 사령관용 유닛 정보
        public List<BattleUnit>      generalSoldiers        = null;
		
		public BattleUnit[,] generalSoldiersPos    = null;

		public int                   generalUnitSpace      = 0;
		public int                   generalMaxUnitSpace   = 0;
		private List<BattleUnit>     FindGeneralList       = new List<BattleUnit>();
		// 사령관 릴레이 방식
		private Dictionary<int , int >       local_allunit_kind      = new Dictionary<int , int >(); // 자신에 속한 유닛 종류 dic
		private Dictionary<int ,BaseTable.NrUnitInfo>  local_unitinfo         = new Dictionary<int ,BaseTable.NrUnitInfo >();
		private Dictionary<int ,float >      local_temp_rate         = new Dictionary<int ,float >();
		private Dictionary<int , int >       local_rate_unit_num     = new Dictionary<int , int >();

		// 따라가기용 유닛종류 정보
		public bool nonFollowFlag = false;
		private float searchFollowTime  = 0.0f;
		private List<int>            local_followlist      = new List<int>();

        private Dictionary<int ,List<BattleUnit>> local_barrackUnit = new Dictionary<int ,List<BattleUnit>>();  // 병영타입유닛
        private List<BattleUnit>     local_AllUnit           = new List<BattleUnit>();                          // 모든 유닛
		private Dictionary<int , int >       local_my_unit_kind      = new Dictionary<int , int >();                    // 
		private Dictionary<int , int >       local_addUnitCount      = new Dictionary<int , int >();                    // 추가된 유닛 종류 카운트
		private Dictionary<int , int >       local_removeUnitCount   = new Dictionary<int , int >();                    // 소멸된 유닛 종류 카운트

		// 추가/소멸 대기 리스트
		private List<BattleUnit>     local_AddUnit           = new List<BattleUnit>();
		private List<BattleUnit>     local_RemoveUnit        = new List<BattleUnit>();

		// 유닛 종류 별 생산수 비율 Dic
		private Dictionary<int , int >       local_decide_kind       = new Dictionary<int , int >();

		// 정리된 결과가 저장
		private Dictionary<int , int >       local_unit_change       = new Dictionary<int , int >();
        private Dictionary<int , List<BattleUnit>> local_general_unit      = new Dictionary<int , List<BattleUnit>>();
        private List<int > local_generalSoldiersPosTemp   = new List<int >();

        public  Vector3              followPos              = UnityEngine.Vector3.zero;
        public float                 lastFollowTime;                     // 따라가는 타이밍을 체크
        public bool                  CallFollow;
        
        public Vector3               targetingPosition      = UnityEngine.Vector3.zero;
		public Vector3               lastTargetingPosition  = UnityEngine.Vector3.zero;

		public BattleUnit            targetAggroUnit        = null;							// 원거리 유닛이 부여받은 목표 #1.캐스팅 마법이 종료되는 시간 #2.타겟팅 될만한 보병유닛 #3. 주거시설 ( 본진공격용 )
        private Vector2[]            magicPos               = new [] { Vector2.zero, Vector2.zero, Vector2.zero };
        private BattleUnit[]         useMagicTarget         = new BattleUnit[3]; // 최대 3회 타겟팅

        public bool                  CallForever            = false;   // 멈춰라 명령을 만나기 전까지 이동
        public bool                  CallFlag               = false;   // 지점 이동이 끝났는지 체크
        public bool                  CallForceMove          = false;   // 이동명령으로 강제로 이동

        public BattleUnit            CallWayPointObj;
        public Vector3               CallWayPointPos;                    // 이 지점까지 이동
        public float                 CallDist = 0.5f;

        private float                callTimeCheck;                      // 이동설정후 바로 isSetTarget하는 현상 방지, 웨이포인트에서 이상하게 시간 다썼다고 판단될때가 있음

        private float                lastUpdateRtsOverLap;               // 현재 유닛을 침범했는지 check한 TIME
        private int                  beforeSoldierOverLap;               // 이전에 침범한 유닛(원거리라 비교해서 침범시키지 않아야함, #1.물리간섭 처리를 할 수 없음 #2.질량을 설정해도 가짜같음)
        private Vector3              beforeDirVec           = UnityEngine.Vector3.zero;			// 유닛이 이동한 방향의 반대방향으로 공중유닛을 돌릴때 첫 이전 방향(이걸로 AirUnit 회전할때 방향 지정)

        private float                lastAirUnitOverLapTimeCheck;      // 공중유닛의 Overlap 타이밍설정을 2초단위로 한다.
        
        private byte[]               targetMachanicRound    = new byte[12];     // 메카닉(우주선 바로 예약가능) 주변에 몇개 예약되었는지
		private byte[]               targetMeleeRound       = new byte[18];     // 근접(우주선 주변으로만 예약가능) 주변에 몇개 예약되었는지
		private byte[]               targetRangeRound       = new byte[24];     // 원거리(우주선 주변에서 사거리만큼 띄워서 예약가능) 주변에 몇개 예약되었는지
        private BattleUnit           beforeTarget;
        private int                  beforeMinIndex     = -1;

        public int                   versusUnitAggro;
        private float                climbDist          = -1;

        private bool                 climbCheck;
        private GridCell             climbCell;

        private Vector3[]            debugVec           = new Vector3[5];
        private Color[]              debugCol           = new Color[5];
        private int                  debugSize;

        public BulletRemoveCallBack OnBulletRemoveCallBack;

        // 탈것 관련
        public Vector3               vehicleGetOffPos   = UnityEngine.Vector3.zero; // 하차위치(설정 될 시 이 지점에 내려줌)
        public int                   vehicleMaxRideCnt  = 1;
        public int                   vehicleRideCnt;
		public List<BattleUnit>      vehicleReserve;
		public List<BattleUnit>      vehicleRide;

        public  BattleUnit           vehicleTarget;         // 본진타격 대상

        public  List<Vector3>        targetPath = new List<Vector3>();      // Path Find 바탕인 대상지까지의 경로

        private float lastSearchTime = 0.0f; //// 테스트검색 시간체크
        private float lastBuffObjectCheck = 0.0f;


        private bool       checkAddFog = false;
        private int        checkFogCoodX = -1;
        private int        checkFogCoodY = -1;
        private int        checkFogSight = -1;
        private int        checkTeamID = -1;

        private float                lastTimeStatTime;
        private int                  timeStatStack;
		private BaseTable.NrPvpTimeStat   nrPvpTimeStat;

		#region PvP바락
		// 귀환해야 할 유닛 큐
		private List<WaitUnitInfo>   waitlist               = new List<WaitUnitInfo>();

		// 생산지 ai 업데이트 함수
		private AIUPDATE             Barrack_AiUpdate;

		// 유닛 생산시작 ID
		private float                barrack_ai_start;
		
		// 배럭 유닛 생산
		private int                  barrack_makingUnitKind      = -1;           // 생산 유닛 종류
		private int                  barrack_makingUnitCount     = 0;            // 생산 유닛 갯수
		private long                 barrack_makingUnitHostID    = -1;        // 생산시킨 유저
		private float                barrack_makeUnitTime        = -1f;          // 유닛 생산 시간
		private float                deffence_num                = 0;
		
		private BaseTable.NrPvPMakeUnitInfo PvPMakeUnitInfo;                  // 유닛 생산 정보
		private BaseTable.NrBuildingInfo    PvPBarrackinfo;                   // 배럭 정보
		private List<UnitPlacementInfo>     BarrackPlacementInfo    = new List<UnitPlacementInfo>(); // 병영 웨이포인트 정보
		#endregion
		
		private bool                 isInitialize = false;                  // BattleUnit 함수 설정 체크
		#endregion // 변수
		
		// ----------------------------------------------------------------------------------------

		#region 생성자1 (초기자)
		public BattleUnit(SimBattleRoom room, short id, long uid, int kind, int subkind, float x, float y, int level, string[] param)
		{
			// Registers this unit's status object before anything else, so it is registered even
			// when the constructor returns early on a missing table row.
			AC.Instance.AddACO(acstat);
			// The null check only matters if an initializer has already created the manager; a
			// fresh object always reaches the creation here.
			if (buffs == null) {
				buffs = new BattleUnitBuffManager(this);
			}
			createParam= param;
			
			battleRoom	= room;
			// Both the player and the team come from the uid, so the room must already hold a
			// player for this uid or the next line throws.
			curPlayer	= battleRoom.GetPlayer(uid);
			teamID		= curPlayer.teamID;

			// The 2D spawn point maps onto the XZ plane, so y becomes z and height is always 0.
			createPos	= new Vector3(x, 0, y);
			// In RTS battles, a reinforcement level set on the player raises the requested level,
			// but never lowers it. For example, a request of 2 with a reinforcement level of 5
			// becomes 5, while a request of 7 stays 7.
			if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS) {
				var si = curPlayer.GetReinForceInfo(kind);
				if (si != null && si.Level > 0 && level < si.Level)
				{
					level = si.Level;
				}
			}
			// The reinforcement raise happens before this ceiling, so a reinforcement level above
			// the table's maximum is still capped here.
			int lastLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetTargetMaxLevel(kind, battleRoom.Type);
			if (level > lastLevel)
			{
				level = lastLevel;
			}

			// The floor of 1 is applied last, so a table maximum below 1 still ends up as level 1.
			if (level < 1)
			{
				level = 1;
			}

			unitInfo    = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, battleRoom.Type);

			// Returning here leaves unitInfo null, so Info, CellSize and IsDefenseTower would
			// throw if they were used on this object.
			if (unitInfo == null) {
				MPLOG.LogServerError(string.Format("[BattleUnit] unitInfo is null. kind:{0} leve:{1} Type:{2}", kind, level, battleRoom.Type));
				return;
			}
			unitType = (GameDef.eUnitType)unitInfo.Type;
			acstat.Level = level;
            
			this.id			= id;
			this.kind		= kind;
			this.subkind	= subkind;
			this.uid		= uid;
			this.originUid	= uid;
			isTrap = unitInfo.istrap > 0;

			buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, battleRoom.Type);
			if (buildingInfo != null)
			{
				// Bound is half of the larger footprint side. For example, a 4 by 6 building gets
				// a bound of 3.
				bound = buildingInfo.SizeX > buildingInfo.SizeY ? buildingInfo.SizeX / 2.0f : buildingInfo.SizeY / 2.0f;
                // For kind 17 with subkind 1 or 3, the table's X and Y are swapped so the
                // footprint matches the rotated placement.
                if(kind == 17 && (subkind == 1 || subkind == 3))
                {
                    sizeX = buildingInfo.SizeY;
                    sizeY = buildingInfo.SizeX;
                }
                else
                {
                    sizeX = buildingInfo.SizeX;
                    sizeY = buildingInfo.SizeY;
                }
            }
			else
			{
				// Without a building row, all three values become half the table size. The second
				// constructor sets sizeX and sizeY to the full size instead.
				sizeX = sizeY = bound = unitInfo.Size / 2f;
			}

			aniInfo = NrTSingleton<BaseTable.TableCharAniInfo>.Instance.Get(kind);
			if (aniInfo != null)
				attackAniTime = aniInfo.AniTime("Attack");
			// ai
			Barrack_AiUpdate            = Barrack_State_Idle;
		}
        #endregion

        #region 생성자2
        /// <summary>
        /// Secondary constructor: the caller supplies the team, the build status, a camp id and a
        /// completion frame, instead of taking the team from the player.
        /// </summary>
        public BattleUnit(SimBattleRoom room, short id, long idx, int teamid, long uid, int kind, int subkind, float x, float y, int level, int hpLevel, byte buildstatus, short campbuid, int completeFrame, bool isQuestDescriptionUnit, BattleUnit start_parentbuilding)
        {
            AC.Instance.AddACO(acstat);
            battleRoom  = room;
            curPlayer   = battleRoom.GetPlayer(uid);
			if (buffs == null) {
				buffs = new BattleUnitBuffManager(this);
			}

			// Both table type keys are resolved once from the room type and reused for the level
			// cap and the row lookups below.
			BaseTable.NrUnitInfoType tmpType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(battleRoom.Type);
			BaseTable.NrBuildingInfoType tmpType1 = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(battleRoom.Type);

			if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS) {
				var si = curPlayer.GetReinForceInfo(kind);
				if (si != null && si.Level > 0 && level < si.Level)
				{
					level = si.Level;
				}
			}
			int lastLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetTargetMaxLevel(kind, tmpType);
			if (level > lastLevel)
			{
				level = lastLevel;
			}

			if (level < 1)
			{
				level = 1;
			}

            // Room id 0 always uses the clamped level. Other rooms use hpLevel when it is positive
            // and fall back to the clamped level otherwise. hpLevel is not clamped, so it can
            // select a row beyond the cap.
            if(room.RoomID == 0)
			    unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, tmpType);
            else
			    unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, hpLevel <= 0 ? level : hpLevel, tmpType);
            if(unitInfo==null)
            {
                // This early return happens before id, kind, uid and teamID are assigned, so those
                // fields keep their defaults (for example, teamID stays -1).
                MPLOG.LogWarning(string.Format("UnitInfo is null kind {0}, level {1}", kind, level));
                return;
            }
            // The building row is looked up by the same level that selected the unit row
            // above.
            buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, (room.RoomID == 0 || hpLevel <= 0) ? level : hpLevel, tmpType1);

			if (buildingInfo != null)
	        {
		        bound = buildingInfo.SizeX > buildingInfo.SizeY ? buildingInfo.SizeX / 2.0f : buildingInfo.SizeY / 2.0f;
                if (kind == 17 && (subkind == 1 || subkind == 3))
                {
                    sizeX = buildingInfo.SizeY;
                    sizeY = buildingInfo.SizeX;
                }
                else
                {
                    sizeX = buildingInfo.SizeX;
                    sizeY = buildingInfo.SizeY;
                }
            }
            else
            {
		        bound = unitInfo.Size / 2f;
				// Unlike the first constructor, only the bound is halved here. For example, a size
				// of 4 gives a bound of 2 and a footprint of 4 by 4.
				sizeX = sizeY = unitInfo.Size;
			}

	        aniInfo = NrTSingleton<BaseTable.TableCharAniInfo>.Instance.Get(kind);
	        if (aniInfo != null)
		        attackAniTime = aniInfo.AniTime("Attack");

	        this.id			= id;
	        this.idx			= idx;
			this.kind		= kind;
			this.subkind	= subkind;
	        acstat.Level	= level;
			this.buildstatus= buildstatus;
			// The team comes from the argument and may differ from the owning player's team.
			teamID			= teamid;
			this.uid		= uid;
			this.originUid	= uid;
			isTrap = unitInfo.istrap > 0;

			// Converts an absolute completion frame into seconds remaining from the current frame.
			// For example, frame 300 at sim frame 180 gives 120 frames, which is 4 seconds at 30
			// fps. The value is negative if the frame has already passed, and a completion frame
			// of 0 or less leaves completeTime at -1.
			if (completeFrame > 0)
				completeTime    =   (float) (completeFrame - BattleRoom.SimFrame) / GameDef.SIMULATOR_FPS;
			createPos		= new Vector3(x, 0, y);
			unitType		= (GameDef.eUnitType)unitInfo.Type;
			campID			= campbuid;
            // ai
            Barrack_AiUpdate = Barrack_State_Idle;

            // This must be assigned before the check below, which reads the argument rather than
            // the property.
            IsQuestDescriptionUnit = isQuestDescriptionUnit;

            if (isQuestDescriptionUnit)
            {
                // Quest description units add their table space to the owner's total space. The
                // constructor never subtracts it.
                curPlayer.Total_UnitSpace += Info.Space;
            }

            this.start_parentbuilding = start_parentbuilding;

            issuperunit = false;
        }
        #endregion
        
		public void Log(string msg)
		{
		}

		public void Log(string msg, UnityEngine.Color strColor)
		{

		}

        public BattlePlayer CurPlayer
        {
            get
            {
                return curPlayer;
            }
            set
            {
                curPlayer   = value;
            }
        }

        public short ID
		{
			get
			{
				return id;
			}
		}

        public long IDX
		{
			get { return idx; }
		}

		public int TeamID
		{
			get
			{
				return teamID;
			}
			set { teamID = value; }
		}

		public long UID
		{
			get
			{
				return uid;
			}
			set { uid = value; }
		}

		public int Level
		{
			get
			{
				return acstat.Level;
			}
		}

		public eState State
		{
			get
			{
				return state;
			}

			set
			{
                // Once the unit is dead, any state at or below Dead in enum order is ignored, so a
                // dead unit cannot return to an earlier state. Only states ordered after Dead are
                // still accepted.
                if(Dead && value <= eState.Dead)
                    return;

				// 로그용
				if (battleRoom.simulator.FrameHashLogger.active)
				{
					var t = string.Format("[ChangeState: {0}{1}.{2} before:{3} after:{4}]", curPlayer.NickName, ID, Info.Name,
						state, value);
					battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, t);
				}

                state = value;
			}
		}

		internal SimBattleRoom BattleRoom
		{
			get
			{
				return battleRoom;
			}
		}

        public float TotalWaitTime
        {
            get { return totalwaittime; }
        }

        public Vector3 MapTargetPos
        {
            get { return mapTargetPos; }
            set { mapTargetPos = value; }
        }

        public float InitAngle
        {
            get { return initAngle; }
            set { initAngle = value; }
        }

        public bool IsShowFingerDropEffect
        {
            get {return isShowFingerDropEffect;}
            set{ isShowFingerDropEffect = value; }
        }


        public float InitSpeed
        {
            get { return initSpeed; }
            set { initSpeed = value; }
        }

        public float InitDistanceX
        {
            get { return initDistanceX; }
            set { initDistanceX = value; }
        }

        public float InitDistanceY
        {
            get { return initDistanceY; }
            set{ initDistanceY = value; }
        }

        public bool InitStop
        {
            get { return initStop; }
            set { initStop = value; }
        }

        public void SetSimViewer(ISimUnitViewer viewer)
		{
			simViewer = viewer;
		}

		public ISimUnitViewer GetSimViewer()
		{
			return simViewer;
		}

		public int CellSize()
		{
			return Info.Size;
		}

		public MapCell GetCurCell()
		{
			// Returns null until an agent is attached, even though the cell is looked up from
			// CenterPos rather than from the agent.
			if (agent == null)
				return null;

			var t = battleRoom.CellManager.GetCell(CenterPos.x, CenterPos.z);
            return t;
		}

		public GridCell GetGridCell()
		{
			return battleRoom.NavService.GetCell(Pos);
		}

		public BaseTable.NrUnitInfo Info
		{
			get
			{
				return unitInfo;
			}
		}

		public Vector3 GetSteeringPosition()
		{
			// Throws if no agent has been set.
			return agent.steeringTarget;
		}

		public bool IsDefenseTower()
		{
			return Info.IsDefenseTower();
		}
    }
}
