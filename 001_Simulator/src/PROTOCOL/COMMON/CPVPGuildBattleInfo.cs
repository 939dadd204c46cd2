using PROTOCOL;

namespace PROTOCOL.COMMON
{
	public class PVP_GUILDBATTLE_LEAGUETABLE_INFO
	{
		public long									i64BaseTime;															//	경기 시작 기본 시간
		public int									i32LeagueIndex;															//	대전 트리 순서 인덱스
		/// <summary>
		/// Two guilds per bracket entry, both allocated by the constructor.
		/// </summary>
		public PVP_GUILDBATTLE_GUILD_INFO[]			guildinfo			= new PVP_GUILDBATTLE_GUILD_INFO[2];

		public PVP_GUILDBATTLE_LEAGUETABLE_INFO()
		{
			for (int i = 0; i < guildinfo.Length; i++)
				guildinfo[i] = new PVP_GUILDBATTLE_GUILD_INFO();
		}
	};

	public class PVP_GUILDBATTLE_GUILD_INFO
	{
		public int									i32LeagueIndex;
		public long									i64GuildID;
		public char[]								szGuildName			= new char[11];
		public int									i32GuildWinCount;
		public int									i32GuildLP;
		public int									i32UpdateLeaguePoint;
		public byte									isWin;
	};

	public class PVP_GUILDBATTLE_RESULT_USER_INFO
	{
		public int									i32GuildBattleRank;
		public long									i64UID;
		public char[]								NickName			= new char[21];
		public int									i32Grade;
		public int									i32UpdateGuildLP;
	};

	//	길드경기 참가자 정보 (길드경기 폼에 표시되는)
	public class PVP_GUILDBATTLE_JOINUSER_INFO
	{
		public int									i32Index;
		public long									i64UID;
		public char[]								NickName			= new char[21];
		public int									i32Grade;
		public int									i32MMR;
	};

	public class PVP_GUILDBATTLE_RESULT_BATTLE
	{
		public long									i64PlunderID;
		public long									i64BaseTime;
		public byte									byBattleType;
		public int									i32GroundMapKind;
		public long									i64AttackTime;
		public long									i64EndTimeElapse;
		public long									i64WinGuildID;
		public char[]								szWinGuildName			= new char[11];
		public int									i32WinGuild_UpdateLP;
		public long									i64LoseGuildID;
		public char[]								szLoseGuildName			= new char[11];
		public int									i32LoseGuild_UpdateLP;
		/// <summary>
		/// Four user entries, each allocated in the constructor so none is null.
		/// </summary>
		public PVP_GUILDBATTLE_BATTLE_RESULT_USERINFO [] UserInfo	= new PVP_GUILDBATTLE_BATTLE_RESULT_USERINFO[4];

		public PVP_GUILDBATTLE_RESULT_BATTLE()
		{
			for (int i = 0; i < UserInfo.Length; i++)
				UserInfo[i] = new PVP_GUILDBATTLE_BATTLE_RESULT_USERINFO();
		}
	};

	public class PVP_GUILDBATTLE_BATTLE_RESULT_USERINFO
	{
		public long									i64UID;
		public char[]								NickName			= new char[21];
		public long									i64GuildID;
	};

	//	11기 길드배지 추가 v3.4.10, PVP_GUILDBATTLE_BESTMATCH_INFO 대전 정보
	public class PVP_GUILDBATTLE_BESTMATCH_INFO
	{
		public long 								i64PlunderID;					//  대전 인덱스
		public int									i32Index;						//  Match Index
		public char[]								szWinGuildName			= new char[11];
		public long                        			i64WinGuildID;					//  이긴 길드 ID
		public char[]								szLoseGuildName			= new char[11];
		public long									i64LoseGuildID;					//  진 길드 ID
		public int									i32TotalGuildLP;				//  Total Battle LP
		/// <summary>
		/// Four user slots are always allocated; slots nobody filled keep zero ids.
		/// </summary>
		public PVP_GUILDBATTLE_BESTMATCH_USER_INFO[]UserInfo		= new PVP_GUILDBATTLE_BESTMATCH_USER_INFO[4];

		public PVP_GUILDBATTLE_BESTMATCH_INFO()
		{
			for (int i = 0; i < UserInfo.Length; i++)
				UserInfo[i] = new PVP_GUILDBATTLE_BESTMATCH_USER_INFO();
		}
	};

	//	11기 길드배지 추가 v3.4.10, PVP_GUILDBATTLE_BESTMATCH_INFO 대전 정보의 상세 UserInfo
	public class PVP_GUILDBATTLE_BESTMATCH_USER_INFO
	{
		public long									i64UserID;						//  유저 ID
		public char[]								NickName			= new char[21];	//  NickName
		public long									i64GuildID;						//  길드 ID
		public int									i32ContributeLP;				//  기여 리그포인트
	};

	public class PVP_GUILDBATTLE_RESULT_INFO
	{
		public long									i64GuildID;
		public int									i32TotalWinCount;
		public int									i32TotalUpdateGuildLP;
	};

	public class PVP_TUTORIAL_INFO
	{
		public int i32TutoKind;
		public byte byIsComplete;
		public byte byStar;
		public int i32Gold;
		public int i32Exploit;
	};

	public class GUILDITEM_INFO
	{
		public long 	i64Owner_UserID;			//	길드원 고유 ID
		public long 	i64ItemID;					//	"길드템 ID"
		public int 		i32ItemKind;				//	"길드템 Kind"
		/// <summary>
		/// 0 not yet obtained, 1 obtained.
		/// </summary>
		public byte 	i8IsGet;					//	"Get 여부 [0:아직 안얻음 / 1:얻었음]"
	};

	public class PLUNDER_RANGKING_INFO
	{
		public long						i64UserID;															//  해당 유저의 고유 번호
		public int						i32Score;															//  해당 유저의 스코어
		public int						i32Grade;															//  승급				
		public char[] szGuildName = new char[11];								//  종족이름@캐릭이름
		public char[] szNickName = new char[21];								//  캐릭터 명
	}

	public class PVP_USEMAP_ACHIEVE_INFO
	{
		public int i32UsemapKind;			//	사용맵 Kind
		public int i32AcheiveData1;			//  사용맵 업적 데이터1
		public int i32AcheiveData2;			//  사용맵 업적 데이터2
		public int i32AcheiveData3;			//  사용맵 업적 데이터3
		public int i32PlayCount;			//  사용맵 플레이 카운트
		public int i32CompleteCount;		//  사용맴 클리어 카운트
	};

	public class PVP_MAP_REWARD_INFO
	{
		public int i32MapKind;				//  보상 맵 Kind
		public byte byBattleType;			//  보상 맵 타입
		public byte byRewardType;			//  보상 타입
		public byte byIsComplete;			//  보상 완료 여부 
	};

	//	11기 길드배지 추가 v3.4.10, 
	public class SIEGEGUILDBATTLE_MATCHING_INFO
	{
		public long									i64BattleID;						//  공성전 매칭 아이디
		public int									i32Group;							//  공성전 Group Index
		public long									i64GuildID_A;						//  공격 길드 아이디
		public long									i64GuildID_B;						//  수비 길드 아이디 
	};

	//	11기 길드배지 추가 v3.4.10,
	public class SIEGEGUILDBATTLE_MATHCING_TARGET_INFO
	{
        public long i64UID;			// 유저 아이디
        public char[] szNickName = new char[21];			//  캐릭터명
    };

	//	11기 길드배지 추가 v3.4.10, 공성전 대전 요청 정보 리스트
	public class SIEGEGUILDBATTL_BATTLE_INFO
	{
		public long									i64BattleID;						//  공성전 매칭 아이디
		public long									i64OffenserUID;					//  공성전 공격측 UID
		public long									i64DefenserUID;					//  공성전 수비측 UID
		public char[]								szOffenserNickName = new char[21];				//  공성전 공격측 NickName
		public char[]								szDefenserNickName = new char[21];				//  공성전 수비측 NickName
	}

	//	11기 길드배지 추가 v3.4.10, 공성전 대전 결과 정보
	public class SIEGEGUILDBATTLE_RESULT_INFO
	{
		public long									i64BattleID;						//  공성전 대전 아이디
		public long 								i64PlunderID;						//  대전 인덱스
		public long                        			i64WinnerUID;						//  이긴 유저 UID
		public long									i64AttackerUID;						//  공격 지휘관 UID
		public long									i64DefenserUID;						//  수비 지휘관 UID
		public long                        			i64AttackerGuildID;					//  공격 길드 ID
		public long									i64DefenserGuildID;					//  수비 길드 ID
		public int									i32AttackerGold;					//  공격 측 약탈 획득 금
		public int									i32DefenserGold;					//  수비 측 약탈 보상 금
		public int									i32DestroyPercent;					//  파괴율
		public int									i32SiegeGuildBattleScore;			//  공성전 길드 점수
		public int									i32DailySiegeGuildBattleScore;		//  일간 공성전 길드 점수
		/// <summary>
		/// Only the defender's nickname is carried; the attacker is known by UID alone.
		/// </summary>
		public char[]								szDefenserNickName = new char[21];  //  약탈 측 유저 닉네임
	};
}
