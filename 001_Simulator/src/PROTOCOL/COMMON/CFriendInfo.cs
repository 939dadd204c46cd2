using UnityEngine;

namespace PROTOCOL.COMMON
{
	public class FRIEND_INFO
	{
		public long						i64FriendUID;						//	친구 UID
		/// <summary>
		/// Friend ids use 20 chars here but 21 in BEACON_FRIEND_INFO, so at most 19 characters plus
		/// the NULL fit in this one.
		/// </summary>
		public char[] 					ID 			= new char[20];			//	친구 ID	버디 친구	
		public int						i32Level;							//	레벨
		public int 						i32Score;							//	점수
		public long						i64Exp;								//	경험치
		public int 						i32BeaconLevel;						//	비콘 레벨
		public int 						i32MySendCapacity;					//	친구에게 보낸 유닛 Capacity
		/// <summary>
		/// 0 means mutual friends; 1 means added one way by this user.
		/// </summary>
		public byte						ui8FriendType;						//	0:서로친구 1:내가일방적으로추가한친구
		public long						i64RegDate;							//	친구가 된 날짜
		public byte						ui8IsNewIcon;
		public int						i32RankingKind;						//  랭킹 등급(Grade Kind)
	};


	public class FRIEND_RECOMMAND
	{
		public long						i64FriendUID;						//	추천할 친구 UID	
		public char[] 					ID 			= new char[20];			//	추천할 친구 ID
		public int						i32Level;							//	추천할 친구 레벨
		public int 						i32Score;							//	추천할 친구 점수
		/// <summary>
		/// Status 0 not a friend, 1 request sent, 2 friend confirmed.
		/// </summary>
		public byte						i8Status;							//	0:친구상태아님		1:Friend신청	2:Friend완료
		public byte						i8FriendType;						//	0:서로친구 		  	1:내가일방적으로추가한친구
		public int						i32RankingKind;						//  랭킹 등급(Grade Kind)

		/// <summary>
		/// i8Status values: RECOMMAND is 0 (not a friend yet), WAIT is 1 (a request waits).
		/// </summary>
		public enum STATUS
		{
			RECOMMAND = 0,
			WAIT = 1,
		}
	}

    public class BEACON_UNIT_INFO
    {
        public long i64BeaconID;
        public long i64UserID;
        public long i64SendID;
        public int i32UnitKind;
        public int i32UnitLevel;
        public int i32UnitCount;
        public int i32Capacity;

        /// <summary>
        /// A copy that the battle's player keeps, so the packet's object can be reused.
        /// </summary>
        public BEACON_UNIT_INFO Clone()
        {
            return (BEACON_UNIT_INFO)MemberwiseClone();
        }
    }

    public class BEACON_FRIEND_INFO
    {
        public long						i64FriendUID;						//	친구 UID
        public char[] 					ID 			= new char[21];			//	친구 ID	버디 친구	
        public int 						i32Score;							//	점수
        public int 						i32BeaconLevel;						//	비콘 레벨
        public int						i32RankingKind;						// 랭킹 종류( 랭킹 등급 )
        public int                       i32BeaconUnitLimitKind;            //비콘 유닛 제한 종류
        public int                       i32BeaconUnitLimitCount;            //비콘 유닛 제한 갯수  
        public int                       i32BeaconUnitCapacity;              //비콘 유닛 크기  
        public long						i64RegDate;							//	친구가 된 날짜
        public byte						ui8IsNewIcon;  	
		public long						i64UnitSupportedTime;               //  최근 유닛을 지원 받은 시간
	};


}
