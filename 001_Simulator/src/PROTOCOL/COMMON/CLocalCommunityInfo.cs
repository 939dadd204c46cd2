using PROTOCOL;

namespace PROTOCOL.COMMON
{
	public class LOCAL_COMMUNITY_SI_INFO
	{
		public int 											i32SiNum;							//  현 자치구 SI Num
		public char[]										SiName 			= new char[21];		//  현 자치구 SI Name
	}

	public class LOCAL_COMMUNITY_GU_INFO
	{
		public int 											i32SiNum;							//  자치구의 SI Num
		public int 											i32GuNum;							//  현 자첫구 GU Num
		public char[]										GuName 			= new char[21];		//  현 자치구 GU Name
	}

	public class LOCAL_COMMUNITY_SCHOOL_INFO
	{
		public int 											i32SiNum;							//  자치구의 SI Num
		public int 											i32GuNum;							//  현 자첫구 GU Num
		public int											i32SchoolBNum;						//  대학 번호
		public int											i32SchoolSNum;						//  고등학교 번호
		public char[]										SiName 			= new char[21];		//  현 자치구 SI Name
		public char[]										GuName			= new char[21];		//  현 자치구 GU Name
		public char[]										SchoolName		= new char[21];		//  현 학교 School Name
	}

	public class LOCAL_COMMUNITY_RANKING_INFO
	{
		public int											LocalID;							//  랭킹ID
		public int											Score;								//  스코어.
		public int											PvPScore;							//  대인전 스코어.
		public int											MemberCnt;							//  멤버수
		public long											ChampCnt;
		public char[] SiName = new char[21];		//  현 자치구 SI Name
		public char[] GuName = new char[21];				//  현 자치구 GU Name
		public char[] SchoolName = new char[21];			//  현 학교 School Name
	}

	public class LOCAL_COMMUNITY_MEMBER_INFO
	{
		public long											UID;								//  길드원 UID
		public int 											Grade_Plunder;						//  길드원 Grade_Plunder
		public int											ContributeScore;					//  길드원 기여도(전투에서)
		public int											Grade;								//  길드원 Grade
		public int											PvPContributeScore;					//  길드원 대인전 기여도.
		public bool											IsLeader;							//  대표 여부.
		public char[] SiName = new char[21];						//  현 자치구 SI Name
		public char[] GuName = new char[21];						//  현 자치구 GU Name
		public char[] SchoolName = new char[21];					//  현 학교 School Name
		public char[] Name = new char[21];						//  길드원 명
	}

}
