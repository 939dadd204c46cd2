using System.Collections.Generic;

public static class GameDef
{
	public enum E_PVP_MAPTYPE
	{
		E_PVP_MAPTYPE_NONE = 0,
		E_PVP_MAPTYPE_NORMAL,
		E_PVP_MAPTYPE_QUEST,
		E_PVP_MAPTYPE_USEMAP,
		E_PVP_MAPTYPE_MAX
	}
	
	public enum E_DLG_TYPE
	{
		E_NONE = 0,
		E_PVP_MAINUI,
		E_PVP_ACHIEVEMENT,
		E_PVP_GUILDBATTLE,
		E_PVP_RESULTALL,
		E_PVP_RECOMMAND
	}
	
	public enum E_PVP_GUILDBATTLE_WIN
	{
		E_NONE = 0,
		E_WIN,
		E_LOSE,
		E_DRAW
	}
	
	public enum E_PVP_GUILDBATTLE_STATE
	{
		E_NONE = 0,
		E_NOW_JOIN,
		E_GUILD_MATCHING,
		E_GUILD_MATCHED,
		E_BATTLE_START,
		E_END,
		E_STATE_CHANGE_WAITING,
		E_DB_STATE_LOADING,
		E_DB_JOIN_LOADING,
		E_DB_MATCHING_LOADING,
		E_DB_MATCHED_LOADING,
		E_DB_USERJOIN_LOADING,
		// The league's phase before the battle where signing up is over and the join is checked;
		// it comes from the server like the others.
		PRE,
		E_MAX_SIZE
	}
	
	public enum E_PVP_UITUTORIAL_TYPE
	{
		E_NONE = 0,
		E_RAID_TUTORIAL,
		E_FREE_TUTORIAL1,
		E_FREE_TUTORIAL2,
		E_RANKING_TUTORIAL
	}

	/// <summary>
	/// Indexed by (int)eAni, so the order and count (33 names) must match eAni exactly; adding an
	/// animation means adding it to both in the same position.
	/// </summary>
	public static string[] strAniName = new string[]	{
		"None", "Start" , "Idle" , "Idle2" , "Idle3" , "Walk" , "Walk2" , "Run" , "Attack" ,
		"Skill" , "Skill2" , "Skill3" , "Skill4" , "Skill5" , "Casting" ,
		"Casting2" , "Casting3" , "Casting4" , "Casting5", "Freezing", "Trap", "Work", "Die",
		"Attack2", "WalkBase", "Delay", "DelayBase", "Victory", "Victory2", "FLY_UP", "Die_2", "ABILITY_FOLLOW", "DEACTIVE" };

	/// <summary>
	/// Each value is the index of its clip name in strAniName; None = 0 maps to "None".
	/// </summary>
	public enum eAni
	{
		None = 0,
		Start,
		Idle,
		Idle2,
		Idle3,
		Walk,
		Walk2,
		Run,
		Attack,
		Skill,
		Skill2,
		Skill3,
		Skill4,
		Skill5,
		Casting,
		Casting2,
		Casting3,
		Casting4,
		Casting5,
		Freezing,
		Trap,
		Work,
		Die,
		// The old battle's and the viewers' animations.
		Attack2,
		WalkBase,
		Delay,
		DelayBase,
		Victory,
		Victory2,
		FLY_UP,
		Die_2,
		ABILITY_FOLLOW,
		DEACTIVE,
		// A magic's casting and use play the n-th casting and skill motion (ABILITY_START + n,
		// ABILITY_IDLE + n); the win pose of a battle's end is the victory.
		ABILITY_START = Casting,
		ABILITY_IDLE = Skill,
		BATTLE_RESULT_WIN = Victory,
	}

    /// <summary>
    /// In milliseconds: 20000 ms is one keep-alive every 20 seconds.
    /// </summary>
    public const int SEND_KEEPALIVE_TICK = 20000;   // 20초마다 한번씩.

    /// <summary>
    /// Shares the value -10000 with GUEST_UID, DONTFINDPATH and ACTION_ATTACK, so these cannot be
    /// told apart by value alone.
    /// </summary>
    public const int GOLDBOX_IDX			= -10000;

    //---------------------------------
    //------- 사용되는 건물 종류 ---------
    //---------------------------------

    public const int KIND_FARM              = 0,	// 농장.	gov.gls
					        KIND_MILL				= 46,	// 방앗간.	gov.gls
                            KIND_LUMBER             = 1,    // 제제소.	gov.gls
                            KIND_BANK              = 3,    // 금광.	gov.gls
                            KIND_WAREHOUSE                    = 4,    // 알곡창고.	gov.gls
                            KIND_LUMBERDEPOT           = 5,    // 목재창고.	gov.gls
                            KIND_PRISONCAMP          = 7,    // 포로수용소.	gov.gls
                            KIND_CAMP              = 9,    // 병영.	usemap.gls
                            KIND_BARRACK              = 10,   // 무기창.	gov.gls
                            KIND_TEMPLE            = 12,   // 사찰.	gov.gls
                            KIND_FORGE             = 13,   // 공방.	usemap.gls
                            KIND_PALACE            = 15,   // 궁전.	gov.gls
                            KIND_CASTLEGATE       = 17,
                            KIND_BEACON   = 19,   // 통신탑.	usemap.gls
                            KIND_BARRICADE        = 20,   // 방책.	gov.gls
                            KIND_BARRICADE2 = 27, // 방책.
                            KIND_SCHOOL              = 21,   // 학교.	gov.gls
                            KIND_WORKSHOP           = 22,   // 대장간.	gov.gls
                            KIND_ITEMSTORAGE     = 23,   // 아이템창고.	gov.gls
                            KIND_LIFETREE = 24,   // 장생의나무.	gov.gls
                            KIND_QUICKTREE            = 25,   // 쾌속성장나무.	gov.gls
                            KIND_GIANTTREE     = 26,   // 거대한나무.	gov.gls
                            KIND_HORSEHOUSE   = 40,   // 마방.	usemap.gls
                            KIND_CAVALRYCAMP  = 41,   // 기병병영.	usemap.gls
                            KIND_GIANTTREE2X2    = 42,   // 거대한나무.	gov.gls
                            KIND_QUICKTREE2X2       = 43,   // 쾌속성장나무.	gov.gls
                            KIND_GIANTTREE3X3    = 44,   // 거대한나무.	gov.gls
                            KIND_QUICKTREE3X3       = 45,   // 쾌속성장나무.	gov.gls
                            KIND_MARKET    = 48,   // 시장.	gov.gls(assets/preset/database/init.sql)
                            KIND_MOAT    = 49,   // 해자
							KIND_DOGHOUSE    = 58,   // 개 우리.	gov.gls(assets/preset/database/init.sql)
							KIND_POONGSAN  = 1054,
	                        KIND_GOLDTURRET         = 997   // 황금포탑 (몇레벨의 포탑을 골드로 바꾼것이 아니라 이녀셕 04.12.02)
	                        ,KIND_TOWER01            = 998   // 타워	gov.gls(레벨1)
	                        ,KIND_FIREWAGON          = 999   // 화차.	gov.gls(레벨1)
	                        ,KIND_WATCHTOWER      = 1000,  // 감시탑.	gov.gls(레벨1)
	                        KIND_TURRET       = 1001,  // 망루.	gov.gls(레벨1)
	                        KIND_CROSSBOW     = 1002,  // 대노.	gov.gls(레벨1)
	                        KIND_ICETOWER   = 1003,   	// 얼음포

  //----------------------------
  // 일반 병졸 종류.
  //----------------------------
  KIND_SWORDMAN       = 1004,   // 칼잡이.	gov.gls
  KIND_ARCHER         = 1005,   // 궁수.	gov.gls
  KIND_HEAVYMAN       = 1006,   // 중무장병.	gov.gls
  KIND_MONK           = 1007,   // 스님.	gov.gls
  KIND_CAVALRYMAN     = 1008,   // 기병.	gov.gls
  KIND_GAEMAMUSA      = 1009,   // 개마무사.	gov.gls
  KIND_FLAGMAN        = 1010,   // 기수.	gov.gls
  KIND_ENGINEER       = 1019,   // 공병.
  KIND_WORKER         = 1024,   // 징발병.
  KIND_NPC_WORKER_PVP = 1031,   // 징발병, 그런데 PVP서지.
  KIND_FOURDEVAS      = 1016,   // 사천왕.	

  //----------------------------
  // 총사령관 종류.
  //----------------------------
  KIND_GENERAL001     = 1021;   // 허용.
  /// <summary>
  /// Declared short, unlike its neighbours; it still works as a case label in the int switches
  /// because the constant widens to int.
  /// </summary>
  public const short KIND_GENERAL002     = 1014;   // 온달.
  public const int KIND_GENERAL003     = 1013,   // 유리.
  KIND_GENERAL004     = 1011,   // 열기.
  KIND_GENERAL005     = 1015,   // 을지문덕.
  KIND_GENERAL006     = 1012,   // 무휼.
  KIND_GENERAL007     = 1030,   // 진평왕
  KIND_GENERAL008     = 1033,   // 광개토대왕
  KIND_GENERAL009     = 1034,   // 고국원왕
  KIND_GENERAL010     = 1035,   // 소수림왕
  KIND_GENERAL011     = 1036,   // 고구려 KIND_GENERAL004의 PVP 버젼
  KIND_GENERAL012     = 1037,
  KIND_GENERAL013     = 1038,
  KIND_GENERAL014     = 1040,
  KIND_GENERAL015     = 1041,
  KIND_GENERAL016     = 1042,
  KIND_GENERAL017     = 1043,
  KIND_GENERAL018     = 1044,
  KIND_GENERAL019     = 1045,

  //----------------------------
  // 기계류 종류.
  //----------------------------
  KIND_SOLDIERMOVER   = 1017,   // 병력수송거
  KIND_SIEGETOWER     = 1052,   // 운제
  KIND_CATAPULT       = 1018,   // 투석기.	gov.gls
  KIND_GATEDESTROYER  = 1020,   // 파괴차.
                        KIND_BALLOON        = 1028,   // 비거.
                        KIND_SPY        = 1029,   // 밀정.
                        KIND_BOMBER = 1050,   // 풍선보급
                        KIND_DROPSHIP = 1051,   // 풍선나리
                        // 도적
                        KIND_MERCHANT       = 1046,   // 행상(도적RTS에서 사용하는 유닛) 

	  // PVP_RTS
	  KIND_FIREWAGON_PVP = 1026,
	  KIND_CATAPULT_PVP = 1027,
	  KIND_TOWERARCHER = 1023,
	  KIND_SIEGETOWERARCHER = 1053,
	  KIND_SIEGEBOMBER = 1056,
	  KIND_FIREBAT = 1055,
	  
  //----------------------------
  // 방어구.
  //----------------------------
  KIND_TRAP           = 2001,   // 함정.	gov.gls
  KIND_CALTROP        = 2002,   // 마름쇠.	gov.gls
  KIND_BIG_CALTROP    = 2003,	// 업그레이드 마름쇠.
  KIND_HEALTREE         = 2004,   // 치료나무.
  KIND_NAJUNG         = 2005,	// 나졸
  KIND_GOLDBOX        = 3001,   // 골드박스.	gov.gls
  KIND_GOLDBOX2       = 3002,		// 골드박스2
  KIND_PUMPKIN		  = 3003,   // 호박.
  KIND_STONETOWER     = 3004,	// 입석.

  //-----------------------------
  // 논밭.
  //-----------------------------

  KIND_PVP_RICE       = 1025,   // 쌀(1000/5000/15000/50000)
  //-----------------------------
  // PVP_하수인.
  KIND_GENERAL999     = 1022,   // 으따 (실제골드박스랑 겹칠까봐 만듬.)

  //PVP MULTI 
  MAX_PVP_PALACE_CNT  = 8,

  //-----------------------------
  KIND_PVP_SANDBACK      = 9999,   // Pvp 모래주머니 (카운팅 팻말)
  KIND_PVP_SCOUT         = 9998,   // Pvp 정찰

  KIND_PVP_DEER          = 6002,   // 사슴	gov.gls
  KIND_PVP_WILDPIG       = 6003,   // 멧돼지	gov.gls

  //-----------------------------
  // 자연 오브젝트.
  //-----------------------------
  // 인공물.
  KIND_MARIONETTE     = 4000,   // 허수아비.	gov.gls
  // 자연물.
  KIND_OBJECT_1       = 4001,   // 나무.	gov.gls
  KIND_OBJECT_2       = 4002,   // 나무.	gov.gls
  KIND_OBJECT_3       = 4003,   // 나무.	gov.gls
  KIND_OBJECT_4       = 4004,   // 나무.	gov.gls
  KIND_OBJECT_5       = 4005,   // 나무.	gov.gls
  KIND_OBJECT_6       = 4006,   // 나무.	gov.gls
  KIND_OBJECT_7       = 4007,   // 나무.	gov.gls

  //---------------------------
  //---- 사냥 몬스터들 -----
  //---------------------------

  KIND_RABBIT         = 6001,   // 토끼	gov.gls
  KIND_DEER           = 6002,   // 사슴	gov.gls
  KIND_BOAR           = 6003,   // 멧돼지	gov.gls
  KIND_WOLF           = 6004,   // 늑대	gov.gls
  KIND_BEAR           = 6005,   // 곰	gov.gls
  KIND_TIGER          = 6006,   // 호랑이	gov.gls
  KIND_HORSE          = 6007,   // 말	gov.gls
  KIND_CHICKEN        = 6008,   // 닭	gov.gls
  KIND_FOX            = 6009,   // 여우	gov.gls
  KIND_HAWK           = 6010,   // 매	gov.gls

  KIND_PVP_QUESTIONMARK   =777 //pvp 미니맵 물음표 kind값.

                        ;
    /// <summary>
    /// Added to the anger gauge of nearby allies each time a unit dies.
    /// </summary>
    public const short
                        ADD_DEADUNIT_ANGERGAGE = 5;                        // 유닛이 죽으면 주위 아군의 분노를 상승시키는 량.

    public const int MAX_UNIT_LEVEL = 50;    // 최대 유닛 레벨
    public const int BUILDING_OWN_MAX = 250;    // 최대 건축물 갯수.
    public const int FIRST_BUILDING_MAX = 15;    // 첫 궁전 최대건설 갯수.

    public const int MAX_RECIPE_ITEM = 3;    // 조합서 아이템 갯수
    public const int MAX_ORDER_ITEM = 10;    // 장비 제조 대기 수

    public const int GUILD_CHAT_LIST_MAX = 50;    // 길드 채팅 로그의 최대 저장 갯수.

    public const byte ROOFCOLOR_RED = 1;
    public const byte ROOFCOLOR_ORANGE = 2;
    public const byte ROOFCOLOR_YELLOW = 3;
    public const byte ROOFCOLOR_GREEN = 4;
    public const byte ROOFCOLOR_BLUE = 5;
    public const byte ROOFCOLOR_VIOLET = 6;
    public const byte ROOFCOLOR_WINE = 7;
    public const byte ROOFCOLOR_WHITE = 8;
    public const byte ROOFCOLOR_GRAY = 9;
    public const byte ROOFCOLOR_BLACK = 10;
    public const byte ROOFCOLOR_BROWN = 11;

    public const int ITEM_OWN_MAX = 100;
    public const int ITEM_KIND_HORSE = 56;
    public const int BARRACK_DEFFENCE_NUM = 16;
    public const int MAX_REINFORCEMENT_COUNT = 50;
    public const int MAX_SELECT_UNIT_COUNT = 4;

    /// <summary>
    /// Values are explicit and shared with stored flag data, so existing numbers must not be
    /// reordered or reused; new flags go before END.
    /// </summary>
    public enum E_USER_ACTION_FLAG
    {
        E_USER_ACTION_FLAG_START                        = 0,
        E_USER_ACTION_FLAG_EXTEND_TERRITORY_GRADE2       = 1,
        E_USER_ACTION_FLAG_SCORE_GREATER_THAN_1          = 2,
        E_USER_ACTION_FLAG_SINGLE_BATTLE_START           = 3,
        E_USER_ACTION_FLAG_JOIN_NEW_GUILD                = 4,
        E_USER_ACTION_FLAG_GET_MAILBOX                   = 5,
		E_USER_ACTION_FLAG_GENERAL_COUNT_GREATER_THAN_1_SIEGE = 6,
		E_USER_ACTION_FLAG_SHOW_HELP_ARCHER				 = 7,
		E_USER_ACTION_FLAG_SHOW_HELP_HEAVYMAN			 = 8,
		E_USER_ACTION_FLAG_SHOW_HELP_ENGINEER			 = 9,
		E_USER_ACTION_FLAG_SHOW_HELP_CAVALRYMAN			 = 10,
		E_USER_ACTION_FLAG_SHOW_HELP_GAMAMUSA			 = 11,
		E_USER_ACTION_FLAG_SHOW_HELP_MONK				 = 12,
		E_USER_ACTION_FLAG_SHOW_HELP_FOURDEVAS			 = 13,
		E_USER_ACTION_FLAG_SHOW_HELP_SOLDIERMOVER		 = 14,
		E_USER_ACTION_FLAG_SHOW_HELP_CATAPULT			 = 15,
		E_USER_ACTION_FLAG_SHOW_HELP_GATEDESTROYER		 = 16,
		E_USER_ACTION_FLAG_SHOW_HELP_FLAGMAN			 = 17,
								
		E_USER_ACTION_FLAG_QUEST_COMPLETE_001_01_001 	 = 18, 
		E_USER_ACTION_FLAG_QUEST_COMPLETE_001_01_002 	 = 19,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_001_01_003 	 = 20,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_001_01_004 	 = 21,
		
		E_USER_ACTION_FLAG_BUILD_BUILDING_FORGE			 = 22,
		E_USER_ACTION_FLAG_BUILD_BUILDING_FIREWAGON		 = 23,
		E_USER_ACTION_FLAG_BUILD_BUILDING_FARM	      	 = 24,
		E_USER_ACTION_FLAG_BUILD_BUILDING_BARRACK	     = 25,
		E_USER_ACTION_FLAG_BUILD_BUILDING_WAREHOUSE		 = 26,
		
		E_USER_ACTION_FLAG_EXTEND_BUILDING_PALACE_3		 = 27,
		E_USER_ACTION_FLAG_EXTEND_BUILDING_WAREHOUSE_2   = 28,
		E_USER_ACTION_FLAG_EXTEND_BUILDING_CAMP_2      	 = 29,
		E_USER_ACTION_FLAG_EXTEND_BUILDING_FARM_2        = 30,
		E_USER_ACTION_FLAG_EXTEND_BUILDING_BARRACK_2     = 31,
		
		E_USER_ACTION_FLAG_EXTEND_BUILDING_PALACE_4		 = 32,
		E_USER_ACTION_FLAG_DEPLOY_GENERAL001			 = 33,
		
		E_USER_ACTION_FLAG_UNIT_CREATE_SOLDIERMOVER		 = 34,
		E_USER_ACTION_FLAG_UNIT_CREATE_ARCHER			 = 35,
		
		E_USER_ACTION_FLAG_RICE_GREATER_THAN_30000		 = 36,		
		E_USER_ACTION_FLAG_EXTEND_BUILDING_WAREHOUSE_3   = 37,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_001_01_011   	 = 38,

		E_USER_ACTION_FLAG_SHOW_HELP_SPY				 = 39,
		
		E_USER_ACTION_FLAG_PVP_OPEN_RANKING_BATTLE		 = 40,
		E_USER_ACTION_FLAG_PVP_OPEN_FREE_BATTLE			 = 41,
		E_USER_ACTION_FLAG_PVP_OPEN_TERRITORY			 = 42,
		
		E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_005 	 = 43,
		E_USER_ACTION_FLAG_PVP_FREE_BATTLE_START 		= 44,
		E_USER_ACTION_fLAG_PVP_RANKING_BATTLE_START 	= 45,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_014	= 46,
		
		E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_001 = 47,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_002 = 48,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_003 = 49,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_004 = 50,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_006 = 51,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_021 = 52,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_007 = 53,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_008 = 54,
		
		E_USER_ACTION_FLAG_PVP_FREE_BATTLE_WIN			 = 55,
		E_USER_ACTION_FLAG_PVP_RANKING_BATTLE_WIN		 = 56,		
		E_USER_ACTION_FLAG_PVP_INSERT_FRIEND			 = 57,
				
		E_USER_ACTION_FLAG_PVP_MILL_UPGRADE_COMPLETE			= 58,		// 방앗간 업그레이드 완료
		E_USER_ACTION_FLAG_PVP_ENGINEER_UPGRADE_COMPLETE		= 59,		// 공방 업그레이드 완료
		E_USER_ACTION_FLAG_PVP_WATCHTOWER_UPGRADE_COMPLETE		= 60,		// 감시탑 업그레이드 완료
		E_USER_ACTION_FLAG_PVP_FIREWAGON_BUILD_COMPLETE			= 61,		// 화차 10레벨 건설
		E_USER_ACTION_FLAG_PVP_REINFORCEMENT_SET				= 62,		// 원군 설정 완료
		E_USER_ACTION_FLAG_SHOW_ADVICE							= 63,		// 광고 보여줬음
		E_USER_ACTION_FLAG_GENERAL_COUNT_GREATER_THAN_1_RTS		= 64,		// RTS에서 사용할 총사령관빼오기 안내
		E_USER_ACTION_FLAG_SHOW_MONEY_PROMOTION_FIRST           = 65,       // [#72178], 020_01_008 퀘 퀘스트완료 버튼 누르고 첫 번제로 보여질 프로모션
		E_USER_ACTION_FLAG_SHOW_MONEY_PROMOTION_SECOND          = 66,       // [#72178], 020_01_011 퀘 퀘스트완료 버튼 누르고 두 번제로 보여질 프로모션
		E_USER_ACTION_FLAG_SHOW_HELP_SIEGETOWER					= 67,		// 운제 도움말
		E_USER_ACTION_FLAG_ATTACK_START							= 68,		// 실전 공격 시작

		//PVP론칭후 추가
		E_USER_ACTION_FLAG_CONQUEST_START						= 69,		

		E_USER_ACTION_FLAG_SHOW_REVIEW_UI				= 70,		// APP 평가하기 UI 출력 관련 정보
		E_USER_ACTION_FLAG_SHOW_HELP_FIREBAT			= 71,		// 불곰병 도움말

		ACTIONFLAG_TUTORIAL_PVP							= 72,		// the PvP tutorial is done
		ACTION_FLAG_FIELD_QUEST_UNLOCKING				= 73,		// the siege battle's unlock was shown
		ACTION_FLAG_PVP_UNLOCKING						= 74,		// the PvP's unlock was shown

		/// <summary>
		/// One past the last flag (74), usable as the flag count.
		/// </summary>
		E_USER_ACTION_FLAG_END                   = 75,

		// The unit making dialog's names for the help flags of the unit kinds it lists, by kind:
		// 1005 archer, 1006 heavy man, 1019 engineer, 1008 cavalryman, 1009 gaemamusa, 1007 monk,
		// 1016 four devas, 1010 flag man, 1017 soldier mover, 1018 catapult, 1020 gate destroyer,
		// 1029 spy, 1052 siege tower, 1055 firebat.
		CHECK_MEDIC = E_USER_ACTION_FLAG_SHOW_HELP_ARCHER,
		CHECK_ARCHER = E_USER_ACTION_FLAG_SHOW_HELP_HEAVYMAN,
		CHECK_ARMORED_SOLDIER = E_USER_ACTION_FLAG_SHOW_HELP_ENGINEER,
		CHECK_PIKEMAN = E_USER_ACTION_FLAG_SHOW_HELP_CAVALRYMAN,
		CHECK_SWORDMAN = E_USER_ACTION_FLAG_SHOW_HELP_GAMAMUSA,
		CHECK_CATAPULT = E_USER_ACTION_FLAG_SHOW_HELP_MONK,
		CHECK_BLADEMAN = E_USER_ACTION_FLAG_SHOW_HELP_FOURDEVAS,
		CHECK_BUCCANEER = E_USER_ACTION_FLAG_SHOW_HELP_FLAGMAN,
		CHECK_SCOUT = E_USER_ACTION_FLAG_SHOW_HELP_SOLDIERMOVER,
		CHECK_ASSASSIN = E_USER_ACTION_FLAG_SHOW_HELP_CATAPULT,
		CHECK_SPEARMAN = E_USER_ACTION_FLAG_SHOW_HELP_GATEDESTROYER,
		CHECK_CARNIVAL = E_USER_ACTION_FLAG_SHOW_HELP_SPY,
		CHECK_KNIGHT = E_USER_ACTION_FLAG_SHOW_HELP_SIEGETOWER,
		CHECK_HORSE_MESSAGER = E_USER_ACTION_FLAG_SHOW_HELP_FIREBAT,
    } ;

    public enum E_USER_ACTION_FLAG_TYPE : byte
    {
        E_USER_ACTION_FLAG_TYPE_SIEGE = 0,
        E_USER_ACTION_FLAG_TYPE_PVP = 1,
    }

    public enum Message_Keeper_Type
    {
        HUNT = 0,
    }

    public enum E_SPECIAL_MSG_TYPE
    {
        E_NONE = 0,
        E_DELAY_BATTLE,                 // [#55639] 지연 중 배틀 시작 시 결과 팝업 출력
        E_INVITE,                       // [#56733] 초대 이벤트 팝업 출력
        E_INSPECTION,                   // [#52820] 계정 차단/해제 관련 완료 팝업 출력.
        E_UPDATE_NOTIFY,                // 앱 업그레이드 요구 메시지
        E_DROPOUT,                      // 본진 탈주 패널티 메시지. E_S2C_SPECIAL_MESSAGE로 전달되는 msg_str 의 msg_type
        E_PVPGUILDBATTLE_JOIN,          // 길드가 관리해야하는 유저가 길드전 참가
    }

    public enum eCASHCOMMAND_TYPE : byte
    {
        IMMEDIATE_RICE			= 1,	// 선불금으로 쌀 수확
        IMMEDIATE_TREE			= 2,	// 선불금으로 나무 수확
        IMMEDIATE_BUILD			= 3,	// 선불금으로 건축
        IMMEDIATE_UNITUPGRADE	= 4,	// 선불금으로 유닛 업그레이드
        IMMEDIATE_WEAPONUPGRADE	= 5,	// 선불금으로 무기 업그레이드
        IMMEDIATE_NOT_USED		= 6,	// 선불금으로 보급 (Obsolete)
        IMMEDIATE_MAKEITEM		= 7,	// 선불금으로 아이템 제조
		IMMEDIATE_HORSE			= 8,	// 선불금으로 용병 고용
		IMMEDIATE_SIEGE_UPGRADE	= 9,	// 선불금으로 기계류 업그레이드

		// The territory worker's names for the same cash uses: finishing a build, a unit upgrade,
		// a siege upgrade or an equipment upgrade at once, and buying rice, wood or horses.
		CASH_USE_GOLD_BUY			= IMMEDIATE_RICE,
		CASH_USE_TREE_BUY			= IMMEDIATE_TREE,
		CASH_USE_BUILD_END			= IMMEDIATE_BUILD,
		CASH_USE_UPGRADE_END		= IMMEDIATE_UNITUPGRADE,
		CASH_USE_ITEM_EQUIP_END		= IMMEDIATE_WEAPONUPGRADE,
		CASH_USE_HORSE_BUY			= IMMEDIATE_HORSE,
		CASH_USE_SIEGE_UPGRADE_END	= IMMEDIATE_SIEGE_UPGRADE,
    }
    
    /// <summary>
    /// Values are not contiguous; they reuse the numbers of the matching entries in
    /// eACHIEVEMENT_TYPE (4, 8, 11, 23).
    /// </summary>
    public enum ePVP_ACHIEVEMENT_TYPE : byte
    {
        PVP_ACHIEVEMENT_RANKING_WIN_COUNT       = 4,
        PVP_ACHIEVEMENT_REINFORCE_COUNT         = 8,
        PVP_ACHIEVEMENT_RANKING_BATTLE_COUNT    = 11,
        PVP_ACHIEVEMENT_CAMPAIGN_COMPLETE_COUNT = 23,
    }

    public enum eACHIEVEMENT_TYPE : byte
    {
        ACHIEVE_RICE_STORAGE_LEVEL = 1,    // 알곡창고 레벨 달성
        ACHIEVE_PALACE_LEVEL = 2,    // 궁전 레벨 달성
        ACHIEVE_BATTLE_SCORE = 3,    // 전투점수 달성
        ACHIEVE_DEFENSE_COUNT = 4,    // 방어 성공 횟수 달성
        ACHIEVE_QUEST_CLEAR = 5,    // 퀘스트 클리어 달성
        ACHIEVE_PLUNDER_RICE = 6,    // 쌀 약탈 달성
        ACHIEVE_PLUNDER_TREE = 7,    // 나무 약탈 달성
        ACHIEVE_CASTLEGATE_DESTROY = 8,    // 성문 파괴 달성
        ACHIEVE_PALACE_DESTROY = 9,    // 궁전 파괴 달성
        ACHIEVE_TURRET_DESTROY = 10,   // 포탑 파괴 달성
        ACHIEVE_BATTLE_COUNT = 11,   // 교전 성공 수 달성
        ACHIEVE_PRISON_GET = 12,   // 포로 획득 달성
        ACHIEVE_ENGINEER_USE = 13,   // 공병 고용 달성
        ACHIEVE_GAEMAMUSA_USE = 14,   // 개마무사 고용 달성
        ACHIEVE_TRAP_USE = 15,   // 함정 사용 달성
        ACHIEVE_TREE_STORAGE_LEVEL = 16,   // 유실수 창고 레벨 달성
        ACHIEVE_QUEST_STAR_COUNT = 17,   // 퀘스트 획득 별 갯수 달성
        ACHIEVE_SOLDIER_SUPPORT = 18,   // 아군 지원 횟수 달성
        ACHIEVE_FRIEND_COUNT = 19,   // 친구 등록 수 달성
        ACHIEVE_GATEDESTROYER_USE = 20,	// 파괴차 고용 달성
        ACHIEVE_FOURDEVAS_USE = 21,	// 사방신 고용 달성
        ACHIEVE_ENEMY_GENERAL_KILL = 22,	// 적 장수 막타 달성
        ACHIEVE_QUEST_CLEAR_1 = 23,	// 캠페인 1주년 이벤트 [#57371] (이 업적 체크는 캠페인퀘스트만 체크해야 함!)

    };
    public enum eDAY_ACHIEVEMENT_TYPE
    {
        DAY_ACHIEVEMENT_SIEGE_STORY_CLEAR = 1,    // 환궁 스테이지 클리어
        DAY_ACHIEVEMENT_SIEGE_VICTORY_BATTLE = 2,    // 교전전투 승리하기
        DAY_ACHIEVEMENT_SIEGE_BATTLE_COUNT = 3,    // 교전전투 N회 수행하기
        DAY_ACHIEVEMENT_SIEGE_SOLDIER_SUPPORT = 4,    // 교전전투 아군 유닛 N회 지원하기
        DAY_ACHIEVEMENT_SIEGE_ALL_CLEAR = 5,    // 오늘 점령 목표에 상관없이 본진으로부터 영토를 9단계로 확장한다.
        DAY_ACHIEVEMENT_SIEGE_VICTORY_CONQUEST = 6,    // 점령 주둔지 N회 승리하기
        DAY_ACHIEVEMENT_SIEGE_VICTORY_HUNT_COUNT = 7,    // 사냥 Mb회 승리하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_BEACON = 8,    // 통신탑 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_MARKET = 9,    // 시장 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_PRISONCAMP = 10,   // 포로수용소 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_BANK = 11,   // 금광 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_MILL = 12,   // 방앗간 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_FIREWAGON = 13,   // 화차 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_TOWER01 = 14,   // 타워 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_ICETOWER = 15,   // 얼음포 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_TURRET = 16,   // 망루 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_CROSSBOW = 17,   // 대노 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_WATCHTOWER = 18,   // 감시탑 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_GOLDTURRET = 19,   // 금 포탑 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_TRAP = 20,   // 함정 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_CALTROP = 21,   // 마름쇠 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_BIG_CALTROP = 22,   // 업그레이드 마름쇠 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_MOAT = 23,   // 해자 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_GIANTTREE2X2 = 24,   // 거대한 나무 건설하기
        DAY_ACHIEVEMENT_SIEGE_BUILD_FORGE = 25,   // 공방 건설하기
        DAY_ACHIEVEMENT_RTS_STORY_CLEAR = 1001, // 출진 스테이지 클리어
        DAY_ACHIEVEMENT_RTS_VICTORY_BATTLE = 1002, // 전투 승리하기
        DAY_ACHIEVEMENT_RTS_BATTLE_COUNT = 1003, // 전투 N회 수행하기
        DAY_ACHIEVEMENT_RTS_REINFORCEMENT_COUNT = 1004, // 원군 M회 보내기
        DAY_ACHIEVEMENT_RTS_ALL_CLEAR = 1005  // 오늘 출진 목표에 상관없이, 오늘 N회 수행한 만큼 지역을 클리어 한다.

    }

    public enum eFRIEND_LIST_TYPE
    {
        UPDATE_LIST_AND_UI = 0,  // 친구 리스트와 UI를 업데이트
        UPDATE_LIST = 100,// 친구 리스트만 업데이트
    }

    public enum eFRIEND_RECOMMAND_TYPE
    {
        UPDATE_LIST_AND_UI = 0,  // 친구 리스트와 UI를 업데이트
        UPDATE_LIST = 100,// 친구 리스트만 업데이트
    }

    public enum eCONQUEST_STATE
    {
        E_CONQUEST_STATE_WAITING = 0,	// 예약중. 아직 출진대상이 아니다.
        E_CONQUEST_STATE_INPROGESS = 1,		// 점령 가능 상태. 출진가능 상태
        E_CONQUEST_STATE_FINISHED = 2		// A run that has ended: the next waits out the cooldown (ConquestWorker.CanStart)
    };

    public enum eOTPRequestType
    {
        OTPREQ_CHARPORTRAIT, OTPREQ_GUILDMARK, OTPREQ_REGION_SCHOOL_BBS,
        OTPREQ_NEWS, OTPREQ_CS, OTPREQ_REPORT, MAX_OTPREQ_TYPE_NUM
    };

    public const long GUEST_UID = -10000;

    /// <summary>
    /// Build state of a structure; BUILDED is the finished state.
    /// </summary>
    public enum eBUILD_STATUS { BUILDED, BUILDING, EXTENDING, REINFORCING, REINFORCED };
    /// <summary>
    /// Negative values so they cannot collide with real kind codes, which are all zero or positive.
    /// </summary>
    public enum eUsemapUnitType { AnyUnit = -1, Soldier = -2, General = -3, Mechanic = -4, Building = -5, Man = -6, ManButNotEtcUnit = -7, GetServerValueChecker = -10 }        // 용병맵 전용 타입.
    public enum eUnitType { Invalid = -1, Soldier = 1, General = 2, Building = 3, Mechanic = 4, Decoration = 5, Road = 6, HuntMonster = 7, SubUnit = 8,
        // Types that the old battle, its AIs and the result dialogs name and that no table row
        // has: they come after SubUnit, so no unit of the tables is of them.
        SOLDIER_DEFENSE, DEFENSE_MAG_OBJECT, PC, DUMMY, FLYER, GROUND, PENETRATE, BUILDING_GOLDMINE, BUILDING_GOLDCREATOR,
        WORKER, WALL, SUPPLY_DEPOT, Carry, Healer, Slave, BOSS, HELPER, TOWER, ACCUMULATOR, ARMY, BYNARY, CARRIER,
        NONATTACK_OBJECT, BUNKER, RESOURCE, Defender, UT_OCCUPATION, UT_CORE, All, SPY, GREDNOT, RANGER, Beacon,
        // The old battle's names for the table's types: its attacking (common) soldiers, the
        // defence buildings (structures), the natural objects, and the foot, mounted (the
        // generals) and giant (the machines) units whose attack voices it plays.
        SOLDIER_OFFENSE = Soldier, Common = Soldier, Attacker = Soldier, UNIT_INFANTRY = Soldier,
        BUILDING_DEFENSE = Building, Structure = Building, NATURAL_RESOURCES = Decoration, Prop = Decoration,
        UNIT_CAVALRY = General, UNIT_GIANT = Mechanic }
    //----------------------------------------------------
    public enum eCoolDieType { AnyUnit = -1, Soldier = -2, General = -3, Mechanic = -4, Building = -5 }    // 유닛 타입.
    /// <summary>
    /// The building kinds by name, the same codes as the KIND_ constants.
    /// </summary>
    public enum eBUILDING_ID
    {
        FARM = KIND_FARM,
        WAREHOUSE = KIND_WAREHOUSE,
        LUMBER_DEPOT = KIND_LUMBERDEPOT,
        PRISON = KIND_PRISONCAMP,
        ARMY_CAMP = KIND_CAMP,
        BARRACK = KIND_BARRACK,
        TEMPLE = KIND_TEMPLE,
        PALACE = KIND_PALACE,
        GATE = KIND_CASTLEGATE,
        BEACON = KIND_BEACON,
        SCHOOL = KIND_SCHOOL,
        WORKSHOP = KIND_WORKSHOP,
        ITEM_STORAGE = KIND_ITEMSTORAGE,
        HORSEHOUSE = KIND_HORSEHOUSE,
        CAVALRY_CAMP = KIND_CAVALRYCAMP,
        DOGHOUSE = KIND_DOGHOUSE,

        // The callers' other names for these kinds: the defence tent and camp are the cavalry
        // and army camps, the castle and the govern centre the palace, the base camp where
        // soldiers are made the barrack, the lookout tower the turret, the defence trap the trap.
        DEFENCE_TENT = CAVALRY_CAMP,
        DEFENCE_CAMP = ARMY_CAMP,
        CASTLE = PALACE,
        GovernCenter = PALACE,
        BASECAMP = BARRACK,
        LookoutTower = KIND_TURRET,
        DEFENSE_TRAP = KIND_TRAP,
        // The barn that item orders are traded in is the market.
        BUILDING_POS_TRADE_BARN = KIND_MARKET,

        // Kinds the callers name that no building of the tables has; negative, so that they
        // match no kind (a commander's upgrade, UPGRADE2 or RESIDENT, takes no building).
        OBSTACLE = -1,
        Fixture = -2,
        QuestOnly_Obstacle = -3,
        GUILD_HOUSE = -4,
        TECHTREE = -5,
        RTS_Settlement = -6,
        UPGRADE2 = -7,
        BUNKER = -8,
        RESIDENT = UPGRADE2,
    }

    /// <summary>
    /// Codes fall in three bands: plain commands below 100, cancels from 101 and instant completes
    /// from 201. Where a command has all three, they keep the same offset, e.g. build 1, cancel
    /// 101, instant complete 201.
    /// </summary>
    public enum eCOMMAND_TYPE : byte
    {
        EMPTY = 0, //--빈커맨드
        BUILD_TYPE = 1, //--건축
        EXTEND_TYPE = 2, //--건축 확장
        REMOVE_TYPE = 3, //--제거
        NOT_USED_01 = 4, //--OBSOLETE DO NOT USE
        UPGRADE_TYPE = 5, //--병력업그레이드
        ITEMUPGRADE_TYPE = 6, //--장비업그레이드
        REINFORCE_TYPE = 7, //--건축 강화
        SIEGE_UPGRADE_TYPE = 8, // --기계류 업그레이드

        CANCEL_TYPE_MIN = 100,		//--취소타입 시작
        BUILD_CANCEL_TYPE = 101, //--건축술 취소
        EXTEND_CANCEL_TYPE = 102, //--건축 확장 취소
        NOT_USED_02 = 103, //--OBSOLETE DO NOT USE
        UPGRADE_CANCEL_TYPE = 104, //--병력술 취소
        ITEMMAKE_CANCEL_TYPE = 105, //--장비 제조 취소
        ITEMUPGRADE_CANCEL_TYPE = 106, //--장비업 취소
        REINFORCE_CANCEL_TYPE = 107, //--건축 강화 취소
        REMOVEBUILING_CANCEL_TYPE = 108, // --건물제거	
        SIEGE_UPGRADE_CANCEL_TYPE = 109, // --기계류 업그레이드 취소

        PRE_COMPLETE_MIN = 200,
        PRE_COMPLETE_BUILD_TYPE = 201, //--건축술 즉시 완료
        PRE_COMPLETE_EXTEND_TYPE = 202, //--건축 확장 즉시 완료
        NOT_USED_03 = 203, //--OBSOLETE DO NOT USE
        PRE_COMPLETE_UPGRADE_TYPE = 204, //--병력술 즉시 완료
        PRE_COMPLETE_ITEMMAKE_TYPE = 205, //--장비 제조 즉시 완료
        PRE_COMPLETE_ITEMUPGRADE_TYPE = 206, //--장비 업그레이드 즉시 완료
        PRE_COMPLETE_REINFORCE_TYPE = 207, //--건축 강화 즉시 완료
        PRE_COMPLETE_SIEGE_UPGRADE_TYPE = 208, //--기계류 업그레이드 완료

        // The names the territory's works and the command handlers use for the codes above: a
        // building's upgrade is its extend (the next level is built), a unit's is UPGRADE_TYPE,
        // a building's reinforce is its enchant.
        NONE = EMPTY,
        COMMAND_NONE = EMPTY,
        BUILD = BUILD_TYPE,
        CREATE = BUILD_TYPE,
        COMMAND_BUILDING = BUILD_TYPE,
        EXTEND = EXTEND_TYPE,
        UPGRADE = EXTEND_TYPE,
        COMMAND_EXPANSION = EXTEND_TYPE,
        BUILDING_UPGRADE = EXTEND_TYPE,
        REMOVE = REMOVE_TYPE,
        DESTROY = REMOVE_TYPE,
        REQUEST_DESTORY = REMOVE_TYPE,
        REINFORCE_REMOVE = REMOVE_TYPE,
        COMMAND_REMOVE = REMOVE_TYPE,
        UNIT_UPGRADE = UPGRADE_TYPE,
        ENFORCE_UNIT = UPGRADE_TYPE,
        COMMAND_UPGRADE = UPGRADE_TYPE,
        ITEM_UPGRADE = ITEMUPGRADE_TYPE,
        UPGRADE_ITEM = ITEMUPGRADE_TYPE,
        UPGRADE_UNIT_CLASS = ITEMUPGRADE_TYPE,
        COMMAND_ITEM_UPGRADE = ITEMUPGRADE_TYPE,
        REINFORCE = REINFORCE_TYPE,
        REINFORCE_REQ = REINFORCE_TYPE,
        ENCHANT = REINFORCE_TYPE,
        COMMAND_ENCAHNT = REINFORCE_TYPE,
        SIEGE_UPGRADE = SIEGE_UPGRADE_TYPE,
        ENFORCE_SIEGE = SIEGE_UPGRADE_TYPE,
        COMMAND_SIEGE_UPGRADE = SIEGE_UPGRADE_TYPE,
        BUILD_CANCEL = BUILD_CANCEL_TYPE,
        EXTEND_CANCEL = EXTEND_CANCEL_TYPE,
        REINFORCE_CANCEL = REINFORCE_CANCEL_TYPE,
        REMOVE_CANCEL = REMOVEBUILING_CANCEL_TYPE,

        // Works of the defence buildings and camps that no code above names.
        TRAP = 9,
        BARRICADE_UPGRADE = 10,
        DEFENCE_CAMP_WALL_REPAIR = 11,
        CAMP_TREATMENT = 12,
        RELOCATE_BUILDING = 13,

        // Works of the territory's buildings that no code above names: the item works of the
        // armoury, the weapon smith and the pharmacy, the recruiting of units, weapons and war
        // horses, the skill, research and general upgrades, the collecting upgrade and the
        // plunder value of the palace.
        COMMAND_ARMOR = 14,
        COMMAND_WEAPON = 15,
        COMMAND_PHARMACY = 16,
        COMMAND_RECRUIT_UNIT = 17,
        COMMAND_RECRUIT_WEAPON = 18,
        COMMAND_RECRUIT_WARHORSE = 19,
        COMMAND_SKILL_UPGRADE = 20,
        COM_RESEARCH_UPGRADE = 21,
        WORK_UPGRADE_GENERAL = 22,
        COM_UPGRADE_COLLECT = 23,
        eCOMMAND_TYPE_PLUNDER_VALUE = 24,

        // More names for the codes above, as the time reductions, the push settings and the
        // building dialogs use them (a building's level up is its extend, its repair its
        // reinforce; an army's level up is the unit upgrade).
        COMMAND_IDLE = EMPTY,
        BUILDING_SET = BUILD_TYPE,
        COM_CONSTRUCT = BUILD_TYPE,
        COMMAND_BUILD = BUILD_TYPE,
        eCOMMAND_TYPE_CONSTRUCT = BUILD_TYPE,
        BUILDING_LEVELUP = EXTEND_TYPE,
        COMMAND_BUILD_UPGRADE = EXTEND_TYPE,
        eCOMMAND_TYPE_UPGRADE = EXTEND_TYPE,
        UNIT_LEVELUP = UPGRADE_TYPE,
        ARMY_LEVELUP = UPGRADE_TYPE,
        COM_UPGRADE = UPGRADE_TYPE,
        ITEM_LEVELUP = ITEMUPGRADE_TYPE,
        BUILDING_ENCHANT = REINFORCE_TYPE,
        COMMAND_REINFORCE_BUILDING = REINFORCE_TYPE,
        SIEGE_LEVELUP = SIEGE_UPGRADE_TYPE,
        BuildCancle = BUILD_CANCEL_TYPE,
        UpgradeCancle = EXTEND_CANCEL_TYPE,
        RepairCancle = REINFORCE_CANCEL_TYPE,
    };

    /// <summary>
    /// eRankBattle starts at 1 and the rest follow in order, so inserting a member shifts every
    /// later value.
    /// </summary>
    public enum E_PVP_BattleType
    {
        eNone = 0,

        // 영지전
        eRankBattle = 1,        // 랭킹전
        eFreeBattle,            // 자유전
        eGuildBattle,           // 길드전
        eUseMapBattle,          // 용병맵
        eQuestBattle,           // 캠페인

        eSiegeNormal,
        eSiegeQuest,
        eSiegeGuild,
        eConquest,

        // The modes the PvP result and record dialogs name besides the ones above.
        NORMAL,
        NORMALBATTLE = NORMAL,
        TeamDeathMath,
        PVP_BATTLE_STRATEGY,
        GUILD_POINT_BATTLE,
        DEATH_MATCH,
        GUILD_LEAGUE_BATTLE,
        SURVIVAL,
        // The season battle of the custom map stage is the ranking battle.
        RANK_ATTACK = eRankBattle,
    };

    /// <summary>
    /// Coarse battle mode; the two GetBattleType overloads convert between this and
    /// Simulator.SimBattleRoom.eType.
    /// </summary>
    public enum eBattleType
    {
        NONE = 0,
        SIEGE = 1,
        RTS = 2,
        USEMAP = 3,

        // Modes of the old battle and the unit viewers that no table is kept for.
        TEAM, PRACTICE, SOLO, FRONTLINE, SKIRMISH, Arena, Tag, INFINITE, BATTLE_TYPE_4_VS_4,

        // The names the dialogs give the two tables they look units and magic up in: the PvP
        // and RTS modes read the RTS tables, the territory, its generals and the campaign the
        // siege tables.
        PVP = RTS, BATTLETYPE_PVP = RTS, BT_TEAM_PVP = RTS, RAID_PVP = RTS, THREE_THREE = RTS,
        FORCE_3VS3 = RTS, Pvp_open = RTS, eBaseTable_PVPMODE_ADULT = RTS, SOLDIERWAR = RTS,
        RTS_NORMAL = RTS, BATTLE_TYPE_RTS = RTS, BATTLE_TYPE_RTS_PVP = RTS,
        PVE = SIEGE, NORMAL = SIEGE, DEPLOY = SIEGE, SIEGE_BATTLE = SIEGE, SEIZE_BATTLE = SIEGE,
        FIELD = SIEGE, Simulator = SIEGE, PVP_NAKLD_TYPE = SIEGE,
    }

    public enum ePlunderGrade
    {
        PG_1 = 1,
        PG_2,
        PG_3,
        PG_4,
        PG_5,
        PG_6,
        PG_7,
        PG_8,
        /// <summary>
        /// Equals 9, one past the last grade, since PG_1 starts at 1.
        /// </summary>
        PG_MAX,
    }

    public const byte MAX_GENERAL_TARGETING = 10;
//----------------------------------------------------
//  업그레이드 종류.
//----------------------------------------------------
/// <summary>
///  기병활성화: 유닛 정보창에 말이 표시됨.
///   영향 유닛: 기병, 말, 개마무사.
/// </summary>
public const int
									UPGRADE_ENABLE_HORSE		= 7001,
									UPGRADE_REINFORCE_HORSE	    = 7002,	//  보급(쌀) 종류 (ObsoleteDO NOT USE)
									UPGRADE_ENABLE_ENGINEER		= 7003,
									UPGRADE_STATUS_SWORD		= 7004,
									UPGRADE_STATUS_SWORD2		= 7005,
									UPGRADE_CHANGE_HEAVYMAN	 	= 7006,
									UPGRADE_STATUS_BOW			= 7007,
									UPGRADE_STATUS_BOW2			= 7008,
									UPGRADE_STATUS_ARMOR		= 7009,
									UPGRADE_STATUS_ARMOR2		= 7010,
									UPGRADE_ENABLE_CALTROP		= 7011,
									UPGRADE_STATUS_PLATING		= 7012,
									UPGRADE_STATUS_PLATING2		= 7013,
									UPGRADE_STATUS_CANNON		= 7014,
									UPGRADE_STATUS_CANNON2		= 7015,
									UPGRADE_STATUS_BOOST		= 7016,
									UPGRADE_STATUS_BOOST2		= 7017,
									UPGRADE_REINFORCE_MILL	    = 7018,	//  보급(쌀) 종류
									UPGRADE_ENABLE_FLAGMAN		= 7019,
									UPGRADE_ENABLE_GAEMAMUSA	= 7020 ;

//----------------- 마법종류  ---------------------
public const int
				MAGIC_NONE = 0,
				MAGIC_HEAL = 11,	//	힐타워
				MAGIC_STUN = 13,	//	스턴
				MAGIC_DECEIVE = 12	;	//	기만. 혼란.

//--------------------------------------------------
//	스테이터스 현황
//------------------------------------------------
public const int
				STATUS_KNOCKBACK = 1,
				STATUS_FREEZE = 2,		// 빙결.
				STATUS_STUN = 4,		// 기절.
				STATUS_DECEIVE = 8,		// 혼란.
				STATUS_TRAP = 16,		// 마름쇠.
				STATUS_DOTDAMAGE = 32 ;		// DOT DAMAGE

//---------------------------------------------------------------------------

    public const int
    DONTFINDPATH = -10000,
			ACTION_ATTACK = -10000,
				ACTION_MOVE = -1 ;

    /// <summary>
    /// Battle player ids: -1 is the natural player, and -2 or lower counts as CPU (see IsRTSCpu).
    /// </summary>
    public const int BATTLE_NATURAL_PLAYER = -1;  // Natural Player(1서버)
    public const int BATTLE_CPU = -2;  // CPU_PLAYER.


    // 일반 유닛의 CPU 공격여부 확인. CPU_ATTACK 보다 작은것은 사용자, CPU_ATTACK보다 큰것은 CPU,
    // 멀리공격 타워 str[2] 에 관계 없이 함.	  
    public const int	CPU_ATTACK		= 1000,		// 관심권에서 비교.
    CPU_ATTACK_ALL	= 2000;		// 모든규칙 무시.	

    public const int GENERAL_MAX_NUM = 3;          // 빌라지에서 대표로 (PVP의)최대 장군수

    public const int PLAYWAIT_SEC = 60;      // 게임대기 시간.
    public const int PLAYTIME_SEC = 180;     // 게임지속 시간.

    /// <summary>
    /// Static rather than const, so it can be changed at run time. 1000000 seconds keeps skill
    /// timers satisfied when the battle is sped up.
    /// </summary>
    public static float   PLAYTIME_SEC_PVP = 1000000f;     // 전투 서지에서 가속시 스킬타이머 만족을 위해 pvp 치트적용
    /// <summary>
    /// Computed once when the class is initialized (1000000 - 10 = 999990); a later change to
    /// PLAYTIME_SEC_PVP does not update it.
    /// </summary>
    public static float   PLAYTIME_SEC_PVP_LASTSHOW = PLAYTIME_SEC_PVP-10f;     // 전투 서지에서 가속시 스킬타이머 만족을 위해 pvp 치트적용


    /// <summary>
    /// The defaults are 20 frames of 0.05 s each; SetSimulatorFPS replaces all three.
    /// </summary>
    public static int SIMULATOR_FPS = 20;				// 시물 프레임 단위...	20 프레임 , 각 유닛의 스탭 Draw 주기는 1/20초 임.
    public static float SIMULATOR_UPDATETIME = 0.05f;	// 0.05, 50ms			// 시물 업데이트 속도.....
    public static int SIMULATOR_SYNC = 5;
	/// <summary>
	/// Derives the per-frame time and the rate from the server battle frame and the number of
	/// frames per sync. For example, 250 ms with 5 frames gives 0.05 s per frame and 20 FPS.
	/// </summary>
	public static void SetSimulatorFPS(int battle_frame_ms, int persyncframe)
	{
		SIMULATOR_SYNC = persyncframe;
		SIMULATOR_UPDATETIME = (float)battle_frame_ms / persyncframe * 0.001f;
		// Adding 0.5 before the int cast rounds to the nearest integer, so 19.99 becomes 20 and
		// not 19.
		SIMULATOR_FPS =	(int)((1f / SIMULATOR_UPDATETIME) + 0.5f);
	}

    /// <summary>
    /// Set once at class initialization from the default 20 FPS (20 / 3 = 6 by integer division);
    /// SetSimulatorFPS does not recompute it.
    /// </summary>
    public static int CULLING_MOD_VALUE = SIMULATOR_FPS / 3;  // 3프레임당 1번 


    public enum eDIRECTION
    {
        NONE = 0, 
        E, 
        W, 
        S,
        N,
        NE,
        SE,
        SW,
        NW,
        // A building moved by one cell in the edit mode: up the screen is north.
        RIGHT = E,
        LEFT = W,
        UP = N,
        DOWN = S,
    } ;


    private static Dictionary<string, int> dm = null;
    /// <summary>
    /// Matches exact lower-case names only; any other string, including null, gives MAGIC_NONE.
    /// </summary>
    public static int GetMagicKind(string magicName)
    {
        switch (magicName)
        {
            case "heal": return GameDef.MAGIC_HEAL;
            case "stun": return GameDef.MAGIC_STUN;
            case "deceive": return GameDef.MAGIC_DECEIVE;
        }
        return GameDef.MAGIC_NONE;
    }


/// <summary>
/// A normal camp pairs with a barrack or a temple, and a cavalry camp only with a horse house;
/// every other pair is false.
/// </summary>
public static bool CanCampUseBarrack(int campKind, int barrackKind)
{
	if (campKind == GameDef.KIND_CAMP)
    {
        if (barrackKind == GameDef.KIND_BARRACK || barrackKind == GameDef.KIND_TEMPLE)
            return true;
    }

    if (campKind == GameDef.KIND_CAVALRYCAMP && barrackKind== GameDef.KIND_HORSEHOUSE)
		return true;

	return false;
}

// 공격 가능한 유닛 종류.
public static bool IsCanFightUnit( int kind )
{
	switch( kind )
	{
		case GameDef.KIND_SWORDMAN :
		case GameDef.KIND_ARCHER	:
		case GameDef.KIND_HEAVYMAN :
		case GameDef.KIND_MONK :
		case GameDef.KIND_CAVALRYMAN :
		case GameDef.KIND_GAEMAMUSA :
		case GameDef.KIND_FLAGMAN 	  :
		case GameDef.KIND_FOURDEVAS :
		case GameDef.KIND_ENGINEER :
		case GameDef.KIND_CATAPULT_PVP :
		case GameDef.KIND_SPY :
		case GameDef.KIND_FIREBAT :
        case GameDef.KIND_CALTROP:

			return true;
		
		default :
			return false ;
	}
}
	
	// 병졸 종류.
	public static bool IsSoldier( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_SWORDMAN :
		case GameDef.KIND_ARCHER   :
		case GameDef.KIND_HEAVYMAN :
		case GameDef.KIND_MONK :
		case GameDef.KIND_CAVALRYMAN :
		case GameDef.KIND_GAEMAMUSA :
		case GameDef.KIND_FLAGMAN :
		case GameDef.KIND_FOURDEVAS :
		case GameDef.KIND_ENGINEER :
		case GameDef.KIND_SPY :
		case GameDef.KIND_NPC_WORKER_PVP :
		case GameDef.KIND_POONGSAN :
		case GameDef.KIND_FIREBAT :
		case GameDef.KIND_WORKER :
		case GameDef.KIND_PVP_SCOUT :
			return true;
		
		default :
			return false ;
		}
	}
	
	// 장수.
	public static bool IsHunter( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_SWORDMAN :
		case GameDef.KIND_ARCHER   :
		case GameDef.KIND_HEAVYMAN :
		case GameDef.KIND_MONK :
		case GameDef.KIND_CAVALRYMAN :
		case GameDef.KIND_GAEMAMUSA :
			return true;
		
		default :
			return false ;
		}
	}
	
	// 국왕.
	public static bool IsKing( int kind )
	{
		if (kind == GameDef.KIND_GENERAL007)
			return true;
		
		return false;
	}
	
	// 징발병.
	public static bool IsWorker( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_WORKER :
		case GameDef.KIND_NPC_WORKER_PVP :
			return true;
		
		default : return false ;
		}
	}

	/// <summary>
	/// Same set as the fighting infantry in IsCanFightUnit, without the PVP catapult and the
	/// caltrop.
	/// </summary>
	public static bool IsGeneralFollowUnit( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_SWORDMAN :
		case GameDef.KIND_ARCHER :
		case GameDef.KIND_HEAVYMAN :
		case GameDef.KIND_MONK :
		case GameDef.KIND_CAVALRYMAN :
		case GameDef.KIND_GAEMAMUSA :
		case GameDef.KIND_FLAGMAN :
		case GameDef.KIND_FOURDEVAS :
		case GameDef.KIND_ENGINEER :
		case GameDef.KIND_SPY:
		case GameDef.KIND_FIREBAT	:
			return true;
		
		default :
			return false ;
		}
	}
	
	// 증원군.
	public static bool IsMechanic( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_BOMBER :
		case GameDef.KIND_DROPSHIP :
		case GameDef.KIND_SIEGETOWER :
		case GameDef.KIND_SIEGEBOMBER :
        case GameDef.KIND_SOLDIERMOVER :
		case GameDef.KIND_CATAPULT :
		case GameDef.KIND_GATEDESTROYER :
		case GameDef.KIND_CATAPULT_PVP :
		case GameDef.KIND_BALLOON :
			return true;
		
		default :
			return false ;
		}
	}

    // 총사령관.
	public static bool IsGeneral(int kind)
	  {
		  switch( kind ){
			case GameDef.KIND_GENERAL001:
			case GameDef.KIND_GENERAL002:
			case GameDef.KIND_GENERAL003:
			case GameDef.KIND_GENERAL004:
			case GameDef.KIND_GENERAL005:
			case GameDef.KIND_GENERAL006:
			case GameDef.KIND_GENERAL999://으따
			case GameDef.KIND_GENERAL007:
            case GameDef.KIND_GENERAL008:       // 광개토 대왕
            case GameDef.KIND_GENERAL009:       // 고국원왕
            case GameDef.KIND_GENERAL010:	// 소수림왕
			case GameDef.KIND_GENERAL011://열기 PVP버젼
			case GameDef.KIND_GENERAL012:
			case GameDef.KIND_GENERAL013:
			case GameDef.KIND_GENERAL014:
			case GameDef.KIND_GENERAL015:
			case GameDef.KIND_GENERAL016:
			case GameDef.KIND_GENERAL017:
			case GameDef.KIND_GENERAL018:
			case GameDef.KIND_GENERAL019:
				  return true;
			  default :
				return false ;
		  }
	  }

	public static bool IsCapacityBuilding( int kind )
	  {
		  switch( kind ){
		  case GameDef.KIND_FARM:
		  case GameDef.KIND_PALACE:
			  return true;
		  default:
			  return false;
		  }
	  }    
	
	// 업그레이드 건물 종류 
	public static bool IsUpgradeBuilding( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_HORSEHOUSE :
		case GameDef.KIND_MILL :
		case GameDef.KIND_TOWER01 :	
			return true;
		
		default :
			return false ;
		}
	}
	
	// 공격하는 건축물.
	public static bool IsDefenseTower( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_GOLDTURRET	 :
		case GameDef.KIND_TOWER01		 :
		case GameDef.KIND_FIREWAGON 	 :
		case GameDef.KIND_WATCHTOWER :
		case GameDef.KIND_TURRET :
		case GameDef.KIND_CROSSBOW :
		case GameDef.KIND_ICETOWER :
		case GameDef.KIND_FIREWAGON_PVP :
		case GameDef.KIND_MARIONETTE :
			return true;
		
		default : return false ;	
		}		
	}
  
	// 기둥류 .
	public static bool IsBarricadeBuilding( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_BARRICADE :
		case GameDef.KIND_QUICKTREE :
		case GameDef.KIND_GIANTTREE :

		case GameDef.KIND_BARRICADE2:
		case GameDef.KIND_GIANTTREE2X2:
		case GameDef.KIND_GIANTTREE3X3:
		case GameDef.KIND_QUICKTREE2X2:
		case GameDef.KIND_QUICKTREE3X3:

        case GameDef.KIND_MOAT:

			return true;
		
		default :
            return false;
		}
	}

    // 방책 .
    public static bool IsBarricade(int kind)
    {
        switch (kind)
        {
            case GameDef.KIND_BARRICADE:
            case GameDef.KIND_BARRICADE2:
                
                return true;

            default:
                return false;
        }
    }

	// pvp에서 염색 가능한 건물.
	public static bool IsPvPDyeBuilding( int kind )
	  {
		  switch(kind)
		  {
		  case GameDef.KIND_BARRACK:
		  case GameDef.KIND_TEMPLE:
		  case GameDef.KIND_FORGE:
		  case GameDef.KIND_PALACE:
		  case GameDef.KIND_TOWER01:			
		  case GameDef.KIND_FIREWAGON:
		  case GameDef.KIND_WATCHTOWER:
		  case GameDef.KIND_CROSSBOW:
		  case GameDef.KIND_TRAP:
		  case GameDef.KIND_BIG_CALTROP:
		  case GameDef.KIND_NAJUNG:
		  case GameDef.KIND_SCHOOL:
		  case GameDef.KIND_WORKSHOP:
		  case GameDef.KIND_FARM:
		  case GameDef.KIND_HORSEHOUSE:
		  case GameDef.KIND_MILL:
		  case GameDef.KIND_MARIONETTE:

			  return true;

		  default:
			  return false;
		  }
	  }
	  
	// 막사. ( 막사에서 하급병종 나옴 - 총사령관과는 다르게 색칠하기 가능)
	public static bool IsBarrack( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_BARRACK :
		case GameDef.KIND_TEMPLE :
		case GameDef.KIND_FORGE :
		case GameDef.KIND_PALACE :
		case GameDef.KIND_FARM :
		case GameDef.KIND_SCHOOL :
		case GameDef.KIND_HORSEHOUSE :
		case GameDef.KIND_MILL :
		case GameDef.KIND_TOWER01 :
			return true;

		default :
			return false ;
		}
	}
	
	// 병력 막사. 병력욕구불만을 충족시킬수있시유~ 
	public static bool IsCamp( int kind )
	{
		if (kind == GameDef.KIND_CAMP)
			return true;
		
		if (kind == GameDef.KIND_BEACON)
			return true;
		
		if (kind == GameDef.KIND_CAVALRYCAMP )
			return true;
		
		return false ;	
	}
	
	// 해자인지.
	public static bool IsMoat( int kind )
	{
		if (kind == GameDef.KIND_MOAT)
			return true;
		
		return false ;	
	}
	
	// 폐허시 제거 가능한 오브젝트인지검사 
	public static bool IsCanRemoveNaturalObj(int iKind)
	{
		switch(iKind)
		{
		case GameDef.KIND_OBJECT_1 :
		case GameDef.KIND_OBJECT_2 :
		case GameDef.KIND_OBJECT_3 :
		case GameDef.KIND_OBJECT_4 :
		case GameDef.KIND_OBJECT_5 :
		case GameDef.KIND_OBJECT_6 :
		case GameDef.KIND_OBJECT_7 :
			return true;
			
		default : return false ;
		}
	}
	
	// 공격 받아도 흔들리지 않는것들.
	public static bool IsHitNoShake( int iKind )
	{
		if (iKind == GameDef.KIND_MOAT)
			return true;
		
		return false ;
	}
	
	// 자연 오브젝트.
	public static bool IsNaturalObject( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_OBJECT_1 :
		case GameDef.KIND_OBJECT_2 :
		case GameDef.KIND_OBJECT_3 :
		case GameDef.KIND_OBJECT_4 :
		case GameDef.KIND_OBJECT_5 :
		case GameDef.KIND_OBJECT_6 :
		case GameDef.KIND_OBJECT_7 :

			case GameDef.KIND_GIANTTREE2X2 :
			case GameDef.KIND_GIANTTREE3X3 :
			case GameDef.KIND_QUICKTREE2X2 :
			case GameDef.KIND_QUICKTREE3X3 :

		case GameDef.KIND_GOLDBOX :
		case GameDef.KIND_GOLDBOX2 :
		case GameDef.KIND_PUMPKIN :		// 박
		case GameDef.KIND_STONETOWER :		// 입석
		case GameDef.KIND_LIFETREE :
		case GameDef.KIND_QUICKTREE :
		case GameDef.KIND_GIANTTREE :
		case GameDef.KIND_PVP_RICE :
		  return true;
		default : return false;
		}	
	}
	
	// 마름쇠, 함정 류.
	public static bool IsTrap( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_TRAP :
		case GameDef.KIND_CALTROP :
		case GameDef.KIND_BIG_CALTROP :
			return true;
		
		default : return false ;
		}
	}
	
	// 나무.
	public static bool IsTree( int kind )
	{
		switch( kind )
		{
			case GameDef.KIND_GIANTTREE2X2 :
			case GameDef.KIND_GIANTTREE3X3 :
			case GameDef.KIND_QUICKTREE2X2 :
			case GameDef.KIND_QUICKTREE3X3 :
			
		case GameDef.KIND_QUICKTREE :
		case GameDef.KIND_GIANTTREE :
		  return true;
		
		default : return false ;		
		}	
	}
	
	// 길위에있는 개체인지.
	public static bool IsStreetBuilding( int kind )
	{
		return ( IsTree(kind) || IsTrap(kind) || IsBarricade(kind) ) ;
	}

	public static bool IsResourceObject(int kind)
	  {
		  switch(kind){
		  case GameDef.KIND_PVP_RICE:
			  return true;
		  default:
			  return false;
		  }
	  }

	public static bool IsResourceFarm( int kind )
	{
		switch(kind)
		{
		case GameDef.KIND_FARM:
		case GameDef.KIND_PALACE:
		case GameDef.KIND_MILL:
		  return true;
  
		default : return false;
		}
	}

	// 타겟 대상은 아니지만 치료 대상이 되는 유닛
	public static bool IsNonTargetButMagicTargetUnit(int kind)
	  {
		  switch(kind){
		  case GameDef.KIND_TOWERARCHER:
		  case GameDef.KIND_SIEGETOWERARCHER:
			  return true;
			  
		  default: return false ; 
		  }
	  }

	// 타겟이 되지 않는 개체.
	public static bool IsNonTargetUnit(int kind)
	{
		switch(kind)
		{
		case GameDef.KIND_OBJECT_1:
		case GameDef.KIND_OBJECT_2:
		case GameDef.KIND_OBJECT_3:
		case GameDef.KIND_OBJECT_4:
		case GameDef.KIND_OBJECT_5:
		case GameDef.KIND_OBJECT_6:
		case GameDef.KIND_OBJECT_7:

			case GameDef.KIND_GIANTTREE2X2 :
			case GameDef.KIND_GIANTTREE3X3 :
			case GameDef.KIND_QUICKTREE2X2 :
			case GameDef.KIND_QUICKTREE3X3 :
		case GameDef.KIND_TOWERARCHER:			// 타겟대상은 아니지만 치료타워 가능.
		case GameDef.KIND_PVP_RICE:
		case GameDef.KIND_BARRICADE:	
		case GameDef.KIND_BARRICADE2:
		case GameDef.KIND_SIEGETOWERARCHER:	// 타겟대상은 아니지만 치료타워 가능
		  return true;
		  
		default : return false ;
		}
	}
	
	// 타격 대상에 되지 못하는 것.
	public static bool IsNonHitUnit(int kind)
	{
		switch(kind)
		{
		case GameDef.KIND_OBJECT_1:
		case GameDef.KIND_OBJECT_2:
		case GameDef.KIND_OBJECT_3:
		case GameDef.KIND_OBJECT_4:
		case GameDef.KIND_OBJECT_5:
		case GameDef.KIND_OBJECT_6:
		case GameDef.KIND_OBJECT_7:

		case GameDef.KIND_TOWERARCHER:
		case GameDef.KIND_WORKER:
		case GameDef.KIND_SIEGETOWERARCHER:
			return true;
		  
		default : return false ;
		}
	}
	
	/// <summary>
	/// Kinds that never search for an enemy to attack.
	/// </summary>
	public static bool IsNonAttackFindEnemy(int kind)
	{

		switch(kind)
		{
		case GameDef.KIND_OBJECT_1:
		case GameDef.KIND_OBJECT_2:
		case GameDef.KIND_OBJECT_3:
		case GameDef.KIND_OBJECT_4:
		case GameDef.KIND_OBJECT_5:
		case GameDef.KIND_OBJECT_6:
		case GameDef.KIND_OBJECT_7:

		case GameDef.KIND_GIANTTREE2X2 :
		case GameDef.KIND_GIANTTREE3X3 :
		case GameDef.KIND_QUICKTREE2X2 :
		case GameDef.KIND_QUICKTREE3X3 :
		case GameDef.KIND_BARRICADE:
		case GameDef.KIND_BARRICADE2:
		case GameDef.KIND_TOWERARCHER:
		case GameDef.KIND_SIEGETOWERARCHER:
			return true;
		  
		default : return false ;
		}
	}
	
	/// <summary>
	/// Only the two archers that ride on a tower or siege tower.
	/// </summary>
	public static bool IsHostRangeAttackUnit(int kind)
	{
		switch(kind)
		{
		case GameDef.KIND_TOWERARCHER:
		case GameDef.KIND_SIEGETOWERARCHER:
			return true;
		  
		default : return false ;
		}
	}
	
	// 막사병인지.
	public static bool IsBarrackUnit( int kind )
	{
		switch( kind )
		{
			case GameDef.KIND_SWORDMAN :
			case GameDef.KIND_ARCHER :
			case GameDef.KIND_HEAVYMAN :
			case GameDef.KIND_CAVALRYMAN :
			case GameDef.KIND_GAEMAMUSA :
			case GameDef.KIND_ENGINEER :
			case GameDef.KIND_FIREBAT:
			return true;
			
		default :
			return false ;
		}
	}
	
	// 사찰병.
	public static bool IsTampleUnit( int kind )
	{
		switch( kind )
		{
			case GameDef.KIND_MONK :
			case GameDef.KIND_FLAGMAN :
			case GameDef.KIND_FOURDEVAS :
			return true;
			
		default :
			return false ;
		}
	}
	
	// 대장간병.
	public static bool IsForgeUnit( int kind )
	{
		switch( kind )
		{
			case GameDef.KIND_GATEDESTROYER :
			case GameDef.KIND_FIREWAGON_PVP :
			case GameDef.KIND_CATAPULT_PVP :
			case GameDef.KIND_CATAPULT : 
			case GameDef.KIND_SOLDIERMOVER :
			case GameDef.KIND_SIEGETOWER :

			case GameDef.KIND_BALLOON :
			case GameDef.KIND_BOMBER :
			case GameDef.KIND_DROPSHIP :
			case GameDef.KIND_SIEGEBOMBER :
			return true;
			
		default :
			return false ;
		}
	}
	
	// 성곽 오를수 있는 개체인가.
	public static bool IsCanClimbStair( int kind )
	{
		if (IsGeneral(kind))  return true;
		if( IsSoldier(kind) && kind != GameDef.KIND_CAVALRYMAN && kind != GameDef.KIND_GAEMAMUSA )	return true;
		return false ;
	}

	// HP를 보여줟야하는 유닛.
	public static bool CanShowHPUnit( int kind )
	{
		if( IsGeneral(kind) )		return true ;
		if( IsGeneralFollowUnit(kind) )			return true ;
		if( IsMechanic(kind) )		return true ;
		return false ;
	}

	/// <summary>
	/// Defaults to true, so any kind not listed, including buildings, counts toward the soldier
	/// count.
	/// </summary>
	public static bool IsCountSoldierUnit (int kind)
	  {
		  switch(kind){
		  case GameDef.KIND_SIEGETOWERARCHER :
		  case GameDef.KIND_TOWERARCHER :
		  case GameDef.KIND_WORKER :
		  case GameDef.KIND_NPC_WORKER_PVP :
			  return false ;
		  }
		  return true;
	  }

	public static bool IsSiegeNonSpendUnit( int kind )
	  {
		if (kind == GameDef.KIND_GENERAL007)
			return true;		// 총사령관은 소모물품을 사용하지 않는다.
		
	  return false;
	  }


	/// <summary>
	/// Any uid of -2 or lower counts as CPU, so GUEST_UID (-10000) also passes this check.
	/// </summary>
	public static bool IsRTSCpu(long uid)
	{
		if(uid <= GameDef.BATTLE_CPU)
			return true ;
			
		return false ;
	}
	
	public static bool IsRTSNaturalPlayer(long uid)
	{
		if(uid == GameDef.BATTLE_NATURAL_PLAYER)
			return true ;
			
		return false ;
	}

	// 비행선 종류.
	public static bool IsDropship( int kind )
	{
		switch( kind )
		{
		case GameDef.KIND_BALLOON :
		case GameDef.KIND_DROPSHIP :
			return true ;
		}
		
		return false ;
	}
  

	// 국가별 풍선 종류 얻기.
	public static int   GetDropshipKind(GameDef.eNation nation)
	{
		switch(nation)
		{
		case GameDef.eNation.Koguryu :	return GameDef.KIND_BALLOON ;
		case GameDef.eNation.BaekJe :	return GameDef.KIND_BALLOON ;
		case GameDef.eNation.SilLa :	return GameDef.KIND_BALLOON ;
		}
		
		return GameDef.KIND_BALLOON ;
	}

	/// <summary>
	/// PVP, PVP_QUEST and GAME_HELP_RTS all map to RTS; every other room type maps to SIEGE.
	/// </summary>
	public static GameDef.eBattleType GetBattleType(Simulator.SimBattleRoom.eType battleType)
	{
		switch(battleType)
		{
		case Simulator.SimBattleRoom.eType.PVP :
		case Simulator.SimBattleRoom.eType.PVP_QUEST :
		case Simulator.SimBattleRoom.eType.GAME_HELP_RTS :
			return GameDef.eBattleType.RTS ;
		case Simulator.SimBattleRoom.eType.USEMAP :
			return GameDef.eBattleType.USEMAP ;
		default :
			return GameDef.eBattleType.SIEGE ;
		}
	}

	/// <summary>
	/// Not the inverse of the overload above: RTS always maps back to PVP, so PVP_QUEST does not
	/// round-trip.
	/// </summary>
	public static Simulator.SimBattleRoom.eType GetBattleType(GameDef.eBattleType battleType)
	{
		switch(battleType)
		{
		case GameDef.eBattleType.RTS :
			return Simulator.SimBattleRoom.eType.PVP ;
		case GameDef.eBattleType.USEMAP :
			return Simulator.SimBattleRoom.eType.USEMAP ;
		default :
			return Simulator.SimBattleRoom.eType.SIEGE ;
		}
	}

    /// <summary>
    /// Types come in bands: system mail runs 101 to 112 after the 100 marker and user mail runs 201
    /// to 203 after the 200 marker. New types go inside their band.
    /// </summary>
    public enum eMAIL_TYPE
    {
        MAIL_TYPE_REGULAR_BEGIN = 0,

        MAIL_TYPE_SYSTEM_BEGIN = 100,
        MAIL_TYPE_SYSTEM_GAMEMASTER,	    // 운영자 메일.
        MAIL_TYPE_SYSTEM_QUEST,			    // 캠페인 보상 메일.
        MAIL_TYPE_SYSTEM_PARAMSTRING,		// 파라매터에 스트링이 들어 있는 메일.
        MAIL_TYPE_SYSTEM_BEACON_REWARD,		//	점령에 대한 보상.
        MAIL_TYPE_SYSTEM_LOCAL_COMMUNITY_JOIN_REWARD,	//	지방부대에 가입 보상.
        MAIL_TYPE_SYSTEM_TIME_SUBTRACT,	    // 건설 및 각종 시간 단축 보상.
        MAIL_TYPE_SYSTEM_COUPONUSE,	        // 쿠폰 적용에 대한 보상.
        MAIL_TYPE_SYSTEM_EVENT_PACKAGE_GOODS,   // 이벤트 패키지 물품 지급 메일.
        MAIL_TYPE_SYSTEM_RANKING_EVENT_REWARD,  // 랭킹 이벤트 보상 발송 메일
        MAIL_TYPE_SYSTEM_GM_TOOL,               // GM Tool에서 다양한 형태로 보낼수 있는 메일
        MAIL_TYPE_SYSTEM_PROMOCODE,             // PROMOTION CODE
        MAIL_TYPE_SYSTEM_ATTENDANCE,            // [#64526] 09.11 출석 당첨이벤트


        MAIL_TYPE_USER_BEGIN = 200,
        MAIL_TYPE_USER_TO_USER,			// 사용자간에만 존재하는 메일.
        MAIL_TYPE_USER_TO_GUILD,		    // 길드원수에 대한 보상 메일 (길드에 가입할때 보상)
        MAIL_TYPE_USER_TO_FRIEND,		    // 친구수에 대한 보상 메일 (친구를 등록했을경우 보상))
        MAIL_TYPE_USER_END,

        MAIL_TYPE_REGULAR_END
};

/// <summary>
/// Bit flags (1, 2, 4, 8, 16) that can be combined, e.g. build plus unit upgrade = 0x0009.
/// </summary>
public enum eMAIL_TIMESUBTRACT_TYPE
    {
        MAIL_TIMESUBTRACT_TYPE_ALL = 0,		// 사용하지 않는다.
        MAIL_TIMESUBTRACT_TYPE_BUILD = 0x0001,		// [0x0001] 건설 시간 단축
        MAIL_TIMESUBTRACT_TYPE_GENERALTREAT = 0x0002,	// [0x0002] 미사용
        MAIL_TIMESUBTRACT_TYPE_SIEGEUPGRADE = 0x0004,	// [0x0004] 시즈 업그레이드 시간 단축
        MAIL_TIMESUBTRACT_TYPE_UNITUPGRADE = 0x0008,	// [0x0008] 병력 업그레이드 시간 단축
        MAIL_TIMESUBTRACT_TYPE_UNITTRAINING = 0x0010,	// [0x0010] 병력 훈련 시간 단축

        // The names the territory's time reductions use: a building's create, upgrade and delete
        // are its build time, the camp's and the general's treatment the treatment time.
        NONE = MAIL_TIMESUBTRACT_TYPE_ALL,
        BUILDING_CREATE = MAIL_TIMESUBTRACT_TYPE_BUILD,
        BUILDING_UPGRADE = MAIL_TIMESUBTRACT_TYPE_BUILD,
        BUILDING_DELETE = MAIL_TIMESUBTRACT_TYPE_BUILD,
        CAMP_TREATMENT = MAIL_TIMESUBTRACT_TYPE_GENERALTREAT,
        GENERAL_TREATMENT = MAIL_TIMESUBTRACT_TYPE_GENERALTREAT,
        SOLDIER_CREATE = MAIL_TIMESUBTRACT_TYPE_UNITTRAINING,
    };

//=================================================================================
//	지연전 관련.
//=================================================================================
public const int DEFAULT_DAY_GUARD_TIME_SEC = 86400;				// 모든 POD는 디폴트 방어지연시간이 있으며 설정이 없다면 기본 값을 사용한다. // 교전/사냥 실전/PVP 지연 24시간
public const int BEACONUNIT_KIND_BATTLE_USE_MAX = 1;				// 통신탑에서 운용 가능한 스피릿 병용 가능한 수 입니다. 초기 1개 
public const int PVP_GUILDBATTLE_GENERAL_COUNT = 6;
public const int MAX_ATTENDANCE_COUNT = 5;

	/// <summary>
	/// Exact complement of IsTargetDead: a target is live only if it is non-null, not dead and
	/// fully created.
	/// </summary>
	public static bool IsTargetLive(Simulator.BattleUnit target)
	{
		return target != null && false == target.Dead && true == target.createFinish ;
	}

	/// <summary>
	/// A null target or one whose creation has not finished counts as dead.
	/// </summary>
	public static bool IsTargetDead(Simulator.BattleUnit target)
	{
		return target == null || true == target.Dead || false == target.createFinish ;
	}

	public enum eResourceType
	{
		Invalid = -1,
		Rice = 0,
		Tree = 1,
		Stone = 2,
		Iron = 3,
		RiceCollect,
		TreeCollect,
		ItemCollect,
		HorseCollect,
		// The territory's names: cash shares the rice maximum and spar the wood maximum; the
		// gold that a battle can loot is the rice.
		CASH,
		SPAR,
		HORSE,
		NONE = Invalid,
		RICE = Rice,
		TREE = Tree,
		GOLD = Rice,
		E_RESOURCE_GOLD = Rice,
		E_RESOURCE_TREE = Tree,
		eRESOURCE_FOOD = Rice,
		RESOURCE_RICE = Rice,
		RESOURCE_TYPE_RICE = Rice,
		// A visited territory's storage: the stored rice and wood and the newly produced.
		TYPE_FOOD = Rice,
		TYPE_WOOD = Tree,
		NEW_FOOD = RiceCollect,
		NEW_WOOD = TreeCollect,
	}
	public enum eReserveUnitType
	{
		RUT_NONE = -1,
		RUT_QUEST,
		RUT_BEACON_ATTACKER,
		RUT_BEACON_DEFENDER,
		RUT_NORMAL,
		RUT_MAX,
		// The battle dialogs' names for the reserves (each indexes a player's reserve lists, so
		// it must be one of the four above): the reserve the player deploys from, the support
		// units a beacon sends (free of the drop limit) and the beacon's defenders.
		RSUTYPE_USE = RUT_NORMAL,
		SPECIAL = RUT_BEACON_ATTACKER,
		SUPPORT = RUT_BEACON_ATTACKER,
		SPONSOR = RUT_BEACON_DEFENDER,
	}
	/// <summary>
	/// Path cost of a nav grid cell: None is free ground, Max cannot be passed; the buildings'
	/// footprints lie between (a blind path may go through them and attack what blocks it).
	/// </summary>
	public enum eWeight : byte
	{
		None = 1,
		CampOuter = 2,
		BarricadeOuter = 20,
		DefensiveBuilding = 30,
		Max = 255,
	}

	/// <summary>
	/// The custom map scores a player gathers, kept in the last slots of his usemapValues (the
	/// map's own variables use the slots before them).
	/// </summary>
	public enum eCountingScore
	{
		ProduceUnitScore = 47,
		ProduceBuildingScore = 48,
		CollectDestroyScore = 49,
	}

	/// <summary>
	/// The GM commands of a PvP battle (CommandIDX of the GM command notice).
	/// </summary>
	public enum PVP_COMMAND_TYPE
	{
		PCT_EXTERMINATION = 0,
		PCT_HIGHSPEED = 1,
		PCT_SHOWMETHEMONEY = 2,
	}

	/// <summary>
	/// An observer of a PvP battle belongs to no team (team -1, as the unit lists keep it).
	/// </summary>
	public enum eBattleTeam
	{
		OBSERVER = -1,
	}

	public enum eSOLIDER_TYPE
	{
		ALL = 0,
		NORMAL = 1,
		CAVALRY = 2,
		MECHANIC = 3,
		// The territory's names: foot soldiers of the army camp, horsemen of the cavalry camp,
		// the workshop's machines.
		MEN = NORMAL,
		HORSE = CAVALRY,
		SPECIAL = MECHANIC,
		// The unit condition dialog's common units and the enemy search's general (common) force are
		// the foot soldiers; its weapon units have no camp of their own above.
		EMPIRE = NORMAL,
		WEAPON = 4,
		GENERAL = NORMAL,
    };
	// 시스템 메세지
	public enum eSYSTEM_MESSAGE_TYPE : byte	//	서버에서 보내온 시스템 메세지가 어떤 색상이냐..
	{
		DEFAULT = 0,
		BLUESKY = 1,
		WHITE = 2,
		NOTICE = 3,
	}
	// 건국
	public enum eNation
	{
		Natural = 0, Koguryu, BaekJe, SilLa, HouYan,
		// The battle viewer's names, by the win voice each gets (Koguryu's is the common one).
		Panda = Koguryu, Moo = BaekJe, Mouse = SilLa,
	}

	public enum eMAGIC_RESULT
	{
		SUCCESS = 0,
		COOLTIME,
		NO_TARGET,
		MISS,
		NOT_ENOUGH_RESOURCE,	// the caster lacks the resource the magic costs (GeneralMagicSpeak)
	}

	/// <summary>
	/// Unit kinds that the dialogs name: the gold box and the standing stone that the unit
	/// table lists among the units, the two mounted kinds that a defence tent trains, the hawk
	/// of the hunting ground; GAT_KONGMING and HUNT_TYPE_DOG are of no kind in the tables, so
	/// negative. NONE is no unit.
	/// </summary>
	public enum E_UNIT_KIND
	{
		NONE = 0,
		GOLD = KIND_GOLDBOX,
		STONE = KIND_STONETOWER,
		BARRACK_GENERAL = KIND_CAVALRYMAN,
		BARRACK_GENERAL2 = KIND_GAEMAMUSA,
		HUNT_TYPE_BIRD = KIND_HAWK,
		GAT_KONGMING = -1,
		HUNT_TYPE_DOG = -2,
	}

	/// <summary>
	/// The writer of a mail box mail (MailType); a mail of a user to a user is the first.
	/// </summary>
	public enum eMailBoxType : byte
	{
		Mail_user2user = 0,
		Mail_online_event,
		Mail_clan_donation,
		Mail_clan_toostrongmaster,
		Mail_police,
		trapBuildHarvest,
		Mail_defenceRankingReward,
		Mail_clan_GM_Support,
	}

	/// <summary>
	/// An attendance request: the day's check or the reward of the whole count.
	/// </summary>
	public enum ATTENDANCE_SET_TYPE
	{
		NORMAL = 0,
		TOTAL_REWARD = 1,
	}

	/// <summary>
	/// An item's ATTACKTYPE column: 1 a fixed damage, 2 a rate of the target's max HP.
	/// </summary>
	public enum eItem_AttackType
	{
		PBA_REGION_DMG = 1,
		PBA_REGION_DMGRATE = 2,
	}

	/// <summary>
	/// The quest package and group of the first quests (package 1, group 1).
	/// </summary>
	public enum ePACKAGE_QUEST
	{
		BASIC = 1,
	}

	public enum eQUEST_GROUP
	{
		BASIC = 1,
	}

	/// <summary>
	/// The delay of a state message put on the battle's message queue.
	/// </summary>
	public enum eMESSAGE_TYPE
	{
		STATE_MESSAGE = 0,
	}

	/// <summary>
	/// The commander grades of the RTS table, from 1.
	/// </summary>
	public enum E_UnitGradeType
	{
		GradeType_1 = 1,
		GradeType_3 = 3,
	}

	/// <summary>
	/// How many frames ahead a client schedules what it sends to the battle, as the other
	/// messages it queues (SimFrame + 2).
	/// </summary>
	public const int FRAME_SYNC_WAIT = 2;
}//클래스
