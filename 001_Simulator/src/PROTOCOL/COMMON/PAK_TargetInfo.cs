using UnityEngine;
using PROTOCOL;

namespace PROTOCOL.COMMON
{
	public class TARGET_BUILD_INFO
	{
		public  short 	i16BUID;						//	건물 UID
		public long 	i64IDX				= 0;		//	건물 정보 IDX
		public  short 	i16Cell_X;						//	건설될 궁궐의 X
		public  short 	i16Cell_Y;						//	건설될 궁궐의 Y
		public  int 	i32BuildKind		= 0;		//	건물 종류
		public  int 	i32Level			= 0;		//	건물 레벨
		/// <summary>
		/// Status 0 done, 1 queued, 2 in progress, 3 destroyed; default 0 means a fresh record
		/// reads as finished.
		/// </summary>
		public byte 	i8BuildStatus		= 0;		//	건물 상태 0 : 완료 1 : in - queue 2 : 작업 중 3 : 파괴 상태
		public int		i32CollectCnt		= 0;		//	건물 생산된 자원수
		public long 	i64ProductionStartTime = 0;		//	생산시간
		/// <summary>
		/// Sub-kinds are taken in arrival order: first 0, then 1, then 2.
		/// </summary>
		public int 		i32SubKind			= 0;		//	0 : 서브 1 : 서브서브 2 : 서브서브서브 들어온 순서대로 사용
		public long 	i64WorkCompleteTime = 0;		// 완료 시간
	}

	public class TARGET_QUEST_BUILD_INFO
	{
		public  short 	i16BUID;						//	건물 UID
		public long 	i64IDX				= 0;		//	건물 정보 IDX
		public  short 	i16Cell_X;						//	건설될 궁궐의 X
		public  short 	i16Cell_Y;						//	건설될 궁궐의 Y
		public  int 	i32BuildKind		= 0;		//	건물 종류
		public  int 	i32Level			= 0;		//	건물 레벨
		public byte 	i8BuildStatus		= 0;		//	건물 상태 0 : 완료 1 : in - queue 2 : 작업 중 3 : 파괴 상태
		public int		i32CollectCnt		= 0;		//	건물 생산된 자원수
		public long 	i64ProductionStartTime = 0;	//	생산시간
		public int 		i32SubKind			= 0;		//	0 : 서브 1 : 서브서브 2 : 서브서브서브 들어온 순서대로 사용
		public int 		i32HpLevel			= 0;		//	울타리 레벨
		public byte iRoofColor;						//	지붕 색
        public byte TeamNumber;                     // 소유자(팀)
	}

	public class TARGET_UNIT_INFO
	{
		public  short 	i16BUID;						//	건물 UID
		public long 	i64IDX				= 0;		//	건물 정보 IDX
		public  int 	i32UnitKind			= 0;		//	생산됨
		public  int 	i32Cnt				= 0;		//	생산된 수
		public short 	i16Level;						//	유닛 레벨 0이면 레벨 업 상태.
		public long 	i64TreatmentCompleteTime;		//	치료 완료시간
		public int 		i32Exp;							//	Exp
	}
	public class TARGET_RESOURCE_INFO
	{
		public long 	i64BIDX				= 0;		//	건물 정보 IDX
		public byte 	i8Type				= 0;		//	자원 종류
		public long 	i64Cnt				= 0;		//	자원량
	}
}
