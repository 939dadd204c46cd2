using PROTOCOL;

namespace PROTOCOL.COMMON
{
	//	to Client
	public class WORK_INFO
	{
		public long 	                    i64IDX				= 0;    //	작업 정보 IDX
		public long 	                    i64UID				= 0;    //	캐릭터 IDX
		public long 	                    i64Target_IDX		= 0;    //	건물 정보 IDX
		public int 		                    i32Kind				= 0;    //	작업 종류
		public int 		                    i32SkillKind		= 0;    //	움직인 스킬
		/// <summary>
		/// The zero default becomes whatever command type holds the value 0 in the enum.
		/// </summary>
		public GameDef.eCOMMAND_TYPE	    uiCommandType		= 0;    //	명령 종류
		public long 	                    i64CompleteTime		= 0;    //	완료 시간
		/// <summary>
		/// 0 means no prisoner and 1 means a prisoner is present; other byte values are not
		/// defined.
		/// </summary>
		public byte 	                    i8Prisoner			= 0;    //	포로 유무 0: 포로 없음 1: 포로있음
	}

	public class WAITQUE_INFO
	{
		public long						i64IDX;					//  작업 정보 IDX
		public long						i64BIDX;				//  건물 정보 IDX
		public int						i32Kind;				//  작업 종류	0 : 건설 1: 업그래이드
		public int						i32Cnt;					//  건물의 갯수
		public long						i64FirstRegTime;		//  첫 수행 시간
	}

	public class ITEM_WORK_INFO
	{
		public long						i64IDX;				//	작업 정보 IDX
		public long						i64UID;				//	캐릭터 IDX
		public int 						i32Kind;			//	작업 종류	
		public long               		i64CompleteTime;	//	완료 시간
	}

	public class ITEM_WAITQUE_INFO
	{
		public long						i64IDX;			//	작업 정보 IDX
		public int 						i32Kind;		//	작업 종류	O : 아이템제작 
		public int						i32Cnt;			//  갯수
		public long						i64FirstRegTime;//	첫 수행 시간
	}
}
