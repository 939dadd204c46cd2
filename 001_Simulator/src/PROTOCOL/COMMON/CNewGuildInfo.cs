using PROTOCOL;

namespace PROTOCOL.COMMON
{
	public class NEWGUILD_INFO
	{
		public long								i64GuildID;															//  길드 ID
		public short				 			i16Level;															//  길드 레벨
		public long 						 	i64Exp;																//  길드 경험치
		public char[]							strGuildName			= new char[11];						//  길드 명
		public byte 							ui8SetImage;														//  길드 휘장
		public long		 						i64CreateDate;														//  길드 Create Date
		public int								i32Point;															//  길드 Point
		public short							i16Rank;															//  길드 Rank
		/// <summary>
		/// Notice and recruit messages share a 50-char buffer, leaving 49 characters plus the NULL.
		/// </summary>
		public char[]							strGuildMessage			= new char[50];								//  길드 공지 내용
		public byte					 			isRecruit;															//  멤버 모집 여부(실시간 새로고침이 안되므로, 방송에 필요한 정보만)
		public long 							sendPushTime;														//  새글이 올라온 시간(Push 시간)
		public int 								sendPushCount;														//  몇명의 새글이 올라왔는지(Push 시간)
		public int								leaguePoint;														//  길드 리그포인트
		public int								leagueRanking;														//  길드 리그 랭킹 ( 다른 리그직 동일 )
		public char[]							szRecruitMessage		= new char[50];								//  길드 가입 신청 인사말
        public byte                             byIsSiegeBattleApply;                                               //  공성전 참여 여부
		public int 								i32SiegeBattleScore;												//	누적포인트
		public int								i32DailySiegeBattleScore;											//	당일포인트 
	}

	public class NEWGUILD_SIMPLEINFO
	{
		public short 	                    	i16CheckDay;														//  비활성화 길드 체크
	}
	
	public class NEWGUILDMEMBER_INFO
	{	
		public long	 							i64PersonID;														//  멤버 Person ID
		public long 							i64GuildID;															//  멤버의 소속 길드 ID
		public short 							i16Level;															//  멤버 레벨
		/// <summary>
		/// Member names here are 11 chars, shorter than the 21-char nicknames elsewhere, so a full
		/// nickname copied in is cut to 10 characters.
		/// </summary>
		public char[] 							strCharName 			= new char[11];								//  멤버 명
		public byte 							ui8Rank;															//  멤버 랭크
		public long 							i64JoinDate;														//  멤버 가입 일자
		public long 							i64LoginDate;														//  멤버 로그인 일자
		public short 							i16ChannelID;														//  멤버 캐릭터 채널 ID
		public int 								i32MapUnique;														//  멤버 캐릭터 맵 Unique
		public int 								i32ConnectedWorldID;												//  멤버 캐릭터 WorldID
		public int 								i32FaceCharKind;													//  멤버의 캐릭터 종족 Kind
		public int 								i32Contribute;					                                    //  멤버 기여도
		public int 								contributeLP;					                                    //  멤버의 대인전에서 누적된 기여 리그포인트
        public byte 							byIsSiegeBattleApply;												//  공성전 참여 여부

    }
	
	public class NEWGUILDMEMBER_APPLICANT_INFO
	{
		public long	 							i64PersonID;														//  멤버 Person ID
		public short 							i16Level;															//  멤버 레벨
		public char[] 							strCharName 			= new char[11];								//  멤버 명
		public long 							i64ApplicantDate;													//  가입 신청 일자
		public int 								i32FaceCharKind;													//  멤버의 캐릭터 종족 Kind
	}

	public class NEWGUILD_NEWMASTERINFO
	{	
		public long	 							i64GuildID;															//  길드 ID
		public byte 							i8IsDelete;															//  Delete 여부
		public long 							i64PersonID_NewMaster;												//  신임 마스터의 Person ID
	}

	public class NEWGUILD_LIST_INFO
	{
		public long	 				i64GuildID;													//  길드 ID
		public short 	            i16Rank;													//  길드 Rank
		public int   				i32Point;													//  길드 Point
		public int					leaguePoint;												//	리그 포인트
		public int					leagueRank;													//	순위
		public short 	            i16Level;													//  길드 레벨
		public short 	            i16CurGuildNum;												//  현재 길드 인원
		public short 	            i16MaxGuildNum;												//  최대 길드 인원
		public byte					isRecruit;													//	멤버 모집 여부
		public char[] 	            strGuildName 		= new char[11];							//  길드 명
		public char[] 	            strMasterName 		= new char[11];							//  길드 마스터 명
	}

	public class HORSEHOUSE_INFO
	{
		public long build_id;
		public long time_horsehouse;
	}

	public class CLIENT_LOG_INFO
	{
		public char[]		log 	= new char[128];
	}

	//	Unit Worker Produce Unit History
	public class UNIT_TRAINING_WORKER_INFO
	{
		public long 					buildID;										//	Training Building Id	
		public long						latestTrainingCompleted;						//	Latest Completed Training Time
		public long						beginTrainingTime;								//	Begin Time
	}

	public class UNIT_TRAINING_UNIT_INFO
	{
		public long						buildID;										//	Training Building Id
		public int						unitKind;										//	Training Unit Kind
		public int						unitNum;										//	Training Unit Num
	}


	//	길드 게시물
	public class NEWGUILD_BOARD_INFO
	{
		public long 			i64SenderID;						//  길드원 UID
		public long 			i64Time;							//  게시물 작성 시간 Unix time
		public char[] 			SenderName = new char[21];		//	길드원 이름
		public int 				iType;								//  공지 혹은 일반
		/// <summary>
		/// 129 chars give 128 characters of post plus the NULL.
		/// </summary>
		public char[] 			szMsg 		= new char[129];		//	게시글 내용		
	}

	public class NEWGUID_MEMBER_DETAIL_INFO
	{
		public long uid;								//  멤버 UID
		public int siezeGrade;							//  공성전 승급
		public int siezeScore;							//  공성전 점수
		public int pvpGrade;							//  대인전 승급
		public int pvpScore;							//  대인전 점수
	}

	public class NEWGUILD_MEMBER_NEWS_INFO
	{
		public long newsID;
		public long date;
		public int rewardGold;
		public int rewardCash;
		public byte isRewarded;
		/// <summary>
		/// The reward item is created with the record, so readers get a zeroed item rather than
		/// null when there is no reward.
		/// </summary>
		public ITEM_INFO rewardItem = new ITEM_INFO();
		public char[] szNews = new char[128];
	}

	public class NEWGUILD_MEMBER_NEWS_LIST_INFO
	{
		public long newsID;
		public long targetID;
		public int rewardGold;
		public int rewardCash;
		public ITEM_INFO rewardItem = new ITEM_INFO();
	}
}
