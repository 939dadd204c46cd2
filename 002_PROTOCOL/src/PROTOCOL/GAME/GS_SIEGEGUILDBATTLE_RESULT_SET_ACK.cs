/*
 * Destroy percent and result, four Length(30) used-unit arrays, three Length(10) offense item
 * arrays, then rice added, plunder ID and item number; every array starts null.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_RESULT_SET_ACK
	{
		public int DestroyPercent;
		public int Result;
		[Length(30)]
		public int[] UsedUnitKind;
		[Length(30)]
		public int[] UsedUnitCnt;
		[Length(30)]
		public int[] UsedUnitLevel;
		[Length(30)]
		public int[] UsedUnitType;
		[Length(10)]
		public int[] offense_used_item_kind;
		[Length(10)]
		public int[] offense_used_item_level;
		[Length(10)]
		public int[] offense_used_item_num;
		public int AddRice;
		public int PlunderID;
		public int ItemNum;
	}
}
