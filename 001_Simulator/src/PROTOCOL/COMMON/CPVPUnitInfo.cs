using UnityEngine;

namespace PROTOCOL.COMMON
{
	public class UNIT_LEVEL
	{
		public int 						i32Kind;					//	유닛 종류	
		/// <summary>
		/// Level 0 is not the lowest level; it marks a unit whose level-up is in progress.
		/// </summary>
		public short 					i16Level;					//	유닛 레벨 0이면 레벨 업 상태.
		public int 						i32Cnt;						//	유닛의 수
	}

	public class PVP_UNIT_LEVEL
	{
		public long                     UID;//  캐릭터 IDX
		public int		                Kind;//	유닛 종류	
		public short	                Level;//	유닛 레벨 0이면 레벨 업 상태.
		public int		                Cnt;//	유닛의 수
	}

	public class PVP_PALACE_LEVEL
	{
		public long                    UID;                //  캐릭터 IDX
		public int		               Kind;               //	건물 종류	
		public short	               Level;              //	건물 레벨
	}

	public class PVP_USER_INFO
	{
		/// <summary>
		/// Byte-sized fields mirror the server layout; widening one here alone would break the
		/// match with the wire format.
		/// </summary>
		public byte bySlotIndex = 0;                               //	소속된 방의 슬롯번호
		public long UID;                                           //  캐릭터 IDX
		public byte byUserType = 0;                                // 유저타입 ( 0 - Human, 1 - AI )	( GameDef.h  유저타입 정의 참고 )
		public byte byIsChief = 0;                                 //	방장인지 체크 ( Room의 방장이 나간 경우 칩 체크 후 변경 )
		public short Grade = 0;                                    // 유저 현재 등급.
		public int BeforeSeasonGrade = 0;                          // 시즌 종료 바로 직전 등급.
		public int Level;                                          // 캐릭터 레벨
		public int Score = 0;                                      // 점수
		public int BalanceScore = 0;                               //	금화 밸런스(획득한 전투점수 / 경기 걸린 시간)
		public byte Team = 0;                                      // 팀번호	GameDef.h  TEAMTYPE_RED,...	
		public byte Nation = 0;                                    //	국가	0 - 한국 1-영국
		public int Kind = 0;                                       // 캐릭터 Kind
		public byte IsReady = 0;                                   //	레디상태	0 - 아니다   1 - 그렇다
		public byte MapPosIndex = 0;                               //	맵상의 진영 위치	Grid Index
		public long Gold = 0;                                      // 초기 금화
		public char[] NickName = new char[21];//  캐릭터 명
		/// <summary>
		/// Client-side flag only; it is not part of the data the server fills.
		/// </summary>
		public bool IsSlotInPlayer = false;										 // 슬롯이 유저로 있는지 UI용으로 체크 ( 클라 사용만 함.)
		/// <summary>
		/// All 50 reinforcement slots are allocated, and the constructor marks each as empty with
		/// Kind -1.
		/// </summary>
		public Simulator.PVP_REINFORCEMENT_INFO[]		Reinforcmentinfo = new Simulator.PVP_REINFORCEMENT_INFO[50];		// 지원유닛 정보

		public PVP_USER_INFO()
		{
			for (int i = 0; i < Reinforcmentinfo.Length; i++)
			{
				Reinforcmentinfo[i] = new Simulator.PVP_REINFORCEMENT_INFO();
				// Kind -1 marks a slot as unused, since 0 can be a real kind; code that scans the
				// slots should stop at or skip -1.
				Reinforcmentinfo[i].Kind = -1;
			}
		}
	}

	public class PVP_TEAM_INFO
	{
		public byte Team = 0;				// 팀번호	GameDef.h  TEAMTYPE_RED,...	
		public int WinScore = 0;			// 우승시 획득점수
		public int LoseScore = 0;			// 패배시 획득점수
	}

	public class PVP_REWARD_INFO
	{
		public int Update_LP = 0;            // 업데이트된 리그 포인트
		public int Total_LP = 0;             // 누적된 총 리그 포인트
		public int Update_Reward1 = 0;				// 업데이트 된 보상1
		public int Update_Reward2 = 0;				// 업데이트 된 보상2
		public int Update_Reward3 = 0;				// 업데이트 된 보상3
	}

	public class PVP_ROOM_INFO
	{
		public int RoomID;                                         // 방 번호
		public long ChiefUID;                                      // 방장 UID
		public int PvpMapKind;
		public int GroundMapKind;
		public byte BattleType;
		public byte PlayerCountType;
		public byte RoomType;
		public byte TeamType;
		public int i32MaxRoomUser;                                 // 최대 인원
		public byte IsPassword;                                    // 비밀번호 여부
		/// <summary>
		/// Five user slots, each created by the constructor, so an empty seat still holds a default
		/// user with IsSlotInPlayer false.
		/// </summary>
		public PVP_USER_INFO[] PVPUserInfos = new PVP_USER_INFO[5];

		public PVP_ROOM_INFO()
		{
			for (int i = 0; i < PVPUserInfos.Length; i++)
				PVPUserInfos[i] = new PVP_USER_INFO();
		}
	}
}
