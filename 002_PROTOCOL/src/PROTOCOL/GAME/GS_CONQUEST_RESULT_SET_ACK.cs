/*
 * Returns a conquest result: used units in four arrays of declared length 30, with the type array
 * as bytes, used offense items in three arrays of declared length 10, then score, rice figures,
 * item count, a validity int, current destroy percent and plunder gold, and the defender UID.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CONQUEST_RESULT_SET_ACK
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
		public byte[] UsedUnitType;
		[Length(10)]
		public int[] offense_used_item_kind;
		[Length(10)]
		public int[] offense_used_item_level;
		[Length(10)]
		public int[] offense_used_item_num;
		public int UpdateScore;
		public int AddRice;
		public int TargetRice;
		public int TotalRice;
		public int ItemNum;
		public int SIMULATEVALID;
		public int i32DestroyPercent_Cur;
		public int i32PlunderGold_Cur;
		public long i64DefenserUID;
	}
}
