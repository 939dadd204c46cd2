namespace PROTOCOL.COMMON
{
	public class MAILBOX_INFO
	{
		public long 					MailID;					//	메일 읽은 IDX
		/// <summary>
		/// Type 0 is a support mail; 1 and higher are notice mails.
		/// </summary>
		public int 						MailType;				//	메일 종류	0 :	지원해준 메일, 1..	공지사 메일
		public long						DateVary_Send;			//	보낸 시간
		public int 						Cash;					//	보유 캐쉬량	(캐시는 운영툴상으로만 지급, 아이템 지원 불가. 넘버가 아닌 숫자량.)
		public int 						Rice;					//	보유 금화량
		public int 						Tree;					//	보유 나무량
		public int 						ItemKind;				//	아이템 종류
		public int 						ItemLevel;				//	아이템 레벨
		public int 						ItemNum;				//	아이템 갯수
		public int 						UnitKind;				//	유닛 종류
		public int 						UnitNum;				//	유닛 갯수
		public int 						buildTimeSubtract;		//	건설시간 감소
		public int						i32Exploit;				//	획득 전투 공적 ( 받는 사람 );
		/// <summary>
		/// 0 normal pack, 1 period pack, 2 regional pack.
		/// </summary>
		public int 						timeSubtractType;		//	건설시간 감소 종류 ( 0: 일반팩 1: 기간팩 2: 지역팩 )
		public long 					DateVary_End;			//  Mail 보관기간
		public char[] 					CharName_Send = new char[21];//	보낸 캐릭터 명
	}

	public class MAILBOX_HISTORY_INFO
	{
		public long 					MailID;						//	메일 읽은 IDX
		public int 						MailType;					//	메일 종류	0 :	지원해준 메일, 1..	공지사 메일
		public long						DateVary_Send;				//	보낸 시간
		public byte 					IsRead;						//	0.안읽음	1.읽음

		public long						DateVary_Read;				//	읽은 시간				
		public int 						Cash;						//	보유 캐쉬량	(캐시는 운영툴상으로만 지급, 아이템 지원 불가. 넘버가 아닌 숫자량.)
		public int 						Rice;						//	보유 금화량
		public int 						Tree;						//	보유 나무량
		public int 						ItemKind;					//	아이템 종류
		public int 						ItemLevel;					//	아이템 레벨
		public int 						ItemNum;					//	아이템 갯수
		public int 						UnitKind;					//	유닛 종류
		public int 						UnitNum;					//	유닛 갯수
		public int 						buildTimeSubtract;			//	건설시간 감소
		public int						i32Exploit;					//	획득 전투 공적 ( 받는 사람 );
		public int 						timeSubtractType;			//	건설시간 감소 종류 ( 0: 일반팩 1: 기간팩 2: 지역팩 )
		public char[] 					CharName_Send = new char[21];//	보낸 캐릭터 명
	}
}
