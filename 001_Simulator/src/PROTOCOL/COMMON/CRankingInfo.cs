using UnityEngine;

namespace PROTOCOL.COMMON
{
	public class RANKING_INFO
	{
		public int						i32RankingID;														//  몇번째 랭킹인지
		public long						i64UserID;															//  해당 유저의 고유 번호
		public short					i16UserLevel;														//  해당 유저의 레벨
		public int						i32Score;															//  해당 유저의 스코어
		public long						i64UserExp;															//  해당 유저의 Exp
		public long						i64AttackCount;														//  공격 수
		public long						i64DefenseCount;													//  방어 수
		public int 						i32Rank_Diff;														//  순위 증감
		public int						i32RankingGroup;													//	단계
		/// <summary>
		/// Sized 11 like other guild-name buffers, though the comment beside it describes a longer
		/// combined name.
		/// </summary>
		public char[] szGuildName = new char[11];								//  종족이름@캐릭이름
		public char[] szNickName = new char[21];								//  캐릭터 명
	}

	public class PVP_RANKING_INFO
	{
		public int						i32RankingID;														//  몇번째 랭킹인지
		public long						i64UserID;															//  해당 유저의 고유 번호
		public int						i32Grade;                                                           //  승급
		public int 						i32LeaguePoint;														//  리그포인트
		public int 						i32TotalCount;														//  승급전 횟수
		public int 						i32WinCount;														//  승급전 승리 수
		public int						i32RankingGroup;													//	시즌 최고 승급 단계
		public char[] szNickName = new char[21];								//  캐릭터 명
	}

	public class BATTLEFIELD_RANKING_INFO
	{
		/// <summary>
		/// Ranking ids here are short, unlike the int in RANKING_INFO, so positions above 32767
		/// cannot be held.
		/// </summary>
		public short					i16RankingID;														//  몇번째 랭킹인지
		public long						i64UserID;															//  해당 유저의 고유 번호
		public short					i16UserLevel;														//  해당 유저의 레벨
		public int						i32Score;															//  해당 유저의 스코어
		public long						i64rAttack_Count;													//  약탈에서 공격 수
		public long						i64rDefense_Count;													//  약탈에서 방어 수
		public int						i32RankingGroup;													//	시즌 최고 승급 단계
		public char[] szGuildName = new char[11];								//  종족이름@캐릭이름
		public char[] szNickName = new char[21];								//  캐릭터 명
	}

	public class PVP_BATTLEFIELD_RANKING_INFO
	{
		public short					i16RankingID;														//  몇번째 랭킹인지
		public long						i64UserID;															//  해당 유저의 고유 번호
		public int						i32Grade;                                                           //  승급 전투에서 승급
		public int 						i32LeaguePoint;														//  리그포인트
		public int 						i32rTotal_Count;                                                    //  승급 전투에서 총 게임 수
		public int 						i32rWin_Count;                                                      //  승급 전투에서 승리 수
		public int						i32GradeGroup;														//	시즌 최고 승급 단계
		public int						i32Elevate_Total_Count;												//	승급전 총 카운트
		public int						i32Elevate_Win_Count;												//	승급전 승리 카운트
		public char[] szNickName = new char[21];								//  캐릭터 명
	}

	public class FRIEND_RANKING_INFO
	{
		public short					i16RankingID;														//  몇번째 랭킹인지
		public long						i64UserID;															//  해당 유저의 고유 번호
		public int						i32Score;															//  해당 유저의 스코어
		public long						i64AttackCount;														//  공격 수
		public long						i64DefenseCount;													//  방어 수
		public int						i32RankingGroup;													//	단계
		public char[] szNickName = new char[21];								//  캐릭터 명
	}

	public class PVP_FRIEND_RANKING_INFO
	{
		public short					i16RankingID;														//  몇번째 랭킹인지
		public long						i64UserID;															//  해당 유저의 고유 번호
		public int						i32Grade;                                                           //  승급
		public int 						i32LeaguePoint;														//  리그포인트
		public int 						i32TotalCount;														//  승급전 횟수
		public int 						i32WinCount;														//  승급전 승리 수
		public int						i32RankingGroup;													//	시즌 최고 승급 단계
		public char[] szNickName = new char[21];								//  캐릭터 명
	}
}
