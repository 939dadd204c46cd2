using UnityEngine;

namespace PROTOCOL.COMMON
{
	public class ITEM_INFO
	{
		public long									 ItemID;							//	아이템 ID
		public int									 ItemKind;							//	아이템 종류
		public int									 ItemLevel;							//	아이템 레벨
		public int									 ItemNum;							//	아이템 갯수
	}

	public class ITEM_GET_COUNT_INFO
	{
		public int									 kind;								//	아이템 제한 종류.
		public int									 daily_get_count;					//	하루의 획득 카운트.
	}
}
