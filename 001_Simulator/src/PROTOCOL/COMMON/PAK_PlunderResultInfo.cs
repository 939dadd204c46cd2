using System.Collections.Generic;
using PROTOCOL;

namespace PROTOCOL.COMMON
{
	public class PLUNDER_RESULT_INFO
	{
		/// <summary>
		/// Same 21-char name buffer as the other records: up to 20 characters plus the NULL.
		/// </summary>
		public char[]                   ID 			    = new char[21];	//	캐릭터 명
		public short                    Level 			= 0;			//	캐릭터 레벨
		public long                     Score 			= 0;			//	캐릭터 점수
		public long                     AttackTimeLastSec = 0;			//	공격경과시간.
		public byte                     IsWinner			= 0;			//	승리자 여부 확인
	}
	/// <summary>
	/// Attack and defense fields come in pairs, so any field added for one side needs its
	/// counterpart kept in step.
	/// </summary>
	public class PLUNDER_RESULT_INFO2
	{
		public long 					PlunderID;			//	약탈 Index
		public long 					ReplayID;			//	다시보기 Index
		public long 					UserID_Winner;		//	승리자 Index
		public long						UserID_Attack;		//	공격자 Index
		public long 					UserID_Defense;		//	수비자 Index
		public long 					AttackTime;			//	공격 경과시간
		public int 						winGold_Attack;		//	공격자 거두어 들인 골드
		public int 						winGold_Defense;	//	수비자 거두어 들인 골드
		public int 						winScore_Attack;	//	공격자 승점
		public int 						winScore_Defense;	//	수비자 승점
		/// <summary>
		/// Example: with 30 of 40 destroyable objects destroyed this holds 75, an integer percent
		/// from 0 to 100.
		/// </summary>
		public int 						DestroyPercent;		//	파괴 % (DestroyCount/DestoryMaxCount)
		public int						i32Score_Attack;	//	공격자 스코어
		public int						i32Score_Defense;	//	수비자 스코어
		public char[] 					szID_Attack 		= new char[21];	//	약탈 공격자 ID
		public char[]					szID_Defense 		= new char[21];	//	약탈 수비자 ID
		public byte						IsRevenge;			//	복수지 여부
		public byte						IsReplay;			//	리플레이 할 수 있는지 여부, 0:사용불가	1:사용가능
		/// <summary>
		/// Nine chars hold an eight-character date text plus the NULL.
		/// </summary>
		public char[]	 				AttackDate = new char[9];	//	약탈 경과시간 Date
		public int						rankinggroup_attack;
		public int						rankinggroup_defense;
		/// <summary>
		/// Guild names use 11-char buffers, so they fit 10 characters plus the NULL, shorter than
		/// the 21-char player names.
		/// </summary>
		public char[]						szGuildName_attack = new char[11];
		public char[]						szGuildName_defense = new char[11];
	}

	public class ITEM_PURCHASE_INFO
	{
		public int						i32ItemIdx;
		/// <summary>
		/// Item and store ids get 256 chars each, far more than the name fields; text of 256
		/// characters or more has no room left for the NULL.
		/// </summary>
		public char[]					szItemID			= new char[256];
		public char[]					szStoreName			= new char[256];
	}

	public class PVP_BATTLE_RECORD_INFO
	{
		public long 					PlunderID;			//	약탈 Index
		public int 						GroundMapKind;		// 경기결과를 띄울 맵.
		public long 					EndTimeElapse;		// 경기결과를 띄울시간.
		public long 					AttackTime;			//	공격 경과시간
		public char[]	 				AttackDate = new char[9];	//	약탈 경과시간 Date
		public byte						WinTeamID;			//	승리자 Index
		/// <summary>
		/// Four user slots are fixed; the constructor fills every one, so readers never find a null
		/// entry even when fewer players took part.
		/// </summary>
		public PVP_BATTLE_RECORD_USER_INFO[] UserInfo = new PVP_BATTLE_RECORD_USER_INFO[4];

		/// <summary>
		/// Allocates each slot up front so the per-slot fields can be written straight into without
		/// a null check.
		/// </summary>
		public PVP_BATTLE_RECORD_INFO()
		{
			for (int i = 0; i < UserInfo.Length; i++)
				UserInfo[i] = new PVP_BATTLE_RECORD_USER_INFO();
		}
	}

	public class PVP_BATTLE_RECORD_USER_INFO
	{
		public long 					UserID;
		public char[] 					NickName 	= new char[21];	//	캐릭터 명
		public int 						TeamID;
		public int						BattleExit;		// 탈주 여부. 0-자발적,1-강제
		public int						KillCount;
		public int						UpdateLeaguePoint;
        public int						TotalRankBattleCnt; // 승급전 횟수.
        public int						Exploit;            // 전투 공적 점수.
        /// <summary>
        /// A value of -1 means no general was sent, so readers must test for it before using the
        /// value as a kind index.
        /// </summary>
        public int                      SelectGeneralKind;  // 출저한 왕 장수 종류. (-1이면 출전 안함.)
        public char[] 					szGuildName = new char[11]; 
		public int 						ElevateTotalCount = 0;
		public int 						ElevateWinCount = 0;
	}

	public class PLUNDER_RESULT_UNIT_INFO
	{
		public long PlunderID;
		public int 						UnitKind;
		public int 						UnitCount;
		public int						UnitLevel;
	}

	public class PLUNDER_RESULT_ITEM_INFO
	{
		public long          	plunderid;				// 약탈 인덱스.
		public int				itemkind;				// 아이템 종류
		public int				itemlevel;				// 아이템 등급
		public int				itemcount;				// 아이템 갯수
		public byte				isattack;				// 건물이 파괴유무.
	};

	public class PLUNDER_RESULT_STEAL_ITEM_INFO
	{
		public long 		plunderid;				// 약탈 인덱스.
		public int			itemkind;				// 아이템 종류
		public int			itemlevel;				// 아이템 등급
		public int			itemcount;				// 아이템 갯수
		public byte			isattack;				// 건물이 파괴유무.
	};

	/// <summary>
	/// Bundles one raid result with its unit, item and stolen-item lists; all four start non-null
	/// and empty so callers can add to them directly.
	/// </summary>
	public class PLUNDER_HISTORY_INFO
	{
		public PLUNDER_RESULT_INFO2 					ResultInfo = new PLUNDER_RESULT_INFO2();
		public List<PLUNDER_RESULT_UNIT_INFO>		    UnitList = new List<PLUNDER_RESULT_UNIT_INFO>();
		public List<PLUNDER_RESULT_ITEM_INFO>			ItemList = new List<PLUNDER_RESULT_ITEM_INFO>();
		public List<PLUNDER_RESULT_STEAL_ITEM_INFO>		StealItemList = new List<PLUNDER_RESULT_STEAL_ITEM_INFO>();
	}
}
