/*
 * Gathers building, unit, work and item queue counts together with the whole conquest state:
 * target slots, cool time, finish and reset times, reward count, date and max, a GameDef state and
 * a step.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_ALL_OBJLIST_NFY
	{
		public uint BuildCnt;
		public uint UnitCnt;
		public uint WorkCnt;
		public int ItemWorkCnt;
		public int ItemWaitQueCnt;
		/// <summary>
		/// Left null here; declared length 7, and each element is a CONQUEST_TARGET_INFO reference
		/// that must be assigned on its own.
		/// </summary>
		[Length(7)]
		public CONQUEST_TARGET_INFO[] conquest_target_info;
		public int conquest_coolTime;
		public long conquest_finishtime;
		public long conquest_next_resetTime;
		public int conquest_rewardCnt;
		public long conquest_rewardDate;
		public int conquest_rewardMax;
		public GameDef.eCONQUEST_STATE conquest_state;
		public int conquest_step;
		public int disposableUnitCnt;
	}
}
