/*
 * Plain data records for events, billing items and package goods. They have public fields only and
 * no methods, so the code that fills or reads them sets every value directly.
 */
using UnityEngine;

namespace PROTOCOL.COMMON
{
	public class GENERAL_UPGRADE_ITEM_INFO
	{
		public int UnitKind;
		public int ItemKind;
		public int ItemCount;
		public long CompleteTime;
		public byte State;
	}

	public class EVENT_INFO
	{
		/// <summary>
		/// Allocated at 100 chars per object; shorter text leaves the unused tail as '\0', the char
		/// default.
		/// </summary>
		public char[] EventCode = new char[100];
		public long EventIdx;
		public byte DayType;
		public long StartTime;
		public long EndTime;
	}

	public class BILLING_INFO
	{
		public int CASHKIND;
		public int TITLE_IDX;
		public char[] TITLE_TYPE = new char[128];
		public byte ACCOUNT_BUY_LIMIT;
		public int AND_COST;
		public float IOS_COST;    //iOS 가격(실제 돈) 표시
		public int CASH;
		public int DAILY_CASH;
		/// <summary>
		/// Each DAILY_ITEM array is allocated with exactly one slot, so index 0 is the only valid
		/// index.
		/// </summary>
		public int[] DAILY_ITEM_KIND = new int[1];
		public int[] DAILY_ITEM_LEVEL = new int[1];
		public int[] DAILY_ITEM_COUNT = new int[1];

		public int DAILY_GOLD;
		public int PRODUCTPERIOD_DAY;
		public int MAX_PRODUCTPERIOD_DAY;

		public byte PROMOCODE;			// 프로모코드 체크		0 : 일반 1 : 프로모코드 사용됨	
	}

	public class EVENT_PACKAGE_GOODS_INFO
	{
		public int CASHKIND;
		public long EXPIRE_DATE;
		public long LAST_SEND_MAIL_DATE;
	}
}
