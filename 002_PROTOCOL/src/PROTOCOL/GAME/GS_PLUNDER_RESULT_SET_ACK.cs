/*
 * A flat record of one plunder outcome: destroy percent and result, prisoners and horses, stolen
 * items, used units, used items, score and resource gains and totals, attack protection time, and
 * several flags and IDs.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RESULT_SET_ACK
	{
		public int DestroyPercent;
		public int Result;
		public int Prisoner;
		public int HorseNum;
		/// <summary>
		/// Each group of arrays shares one Length: 3 for the stolen items, 30 for the used units
		/// (UsedUnitType holds bytes) and 10 for the used items. None of them has an initializer,
		/// so all are null until assigned.
		/// </summary>
		[Length(3)]
		public int[] offense_steal_item_kind;
		[Length(3)]
		public int[] offense_steal_item_level;
		[Length(3)]
		public int[] offense_steal_item_num;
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
		public int RICEBUFF;
		public int AddTree;
		public int TargetTree;
		public int TotalScore;
		public int TotalRice;
		public int TotalTree;
		public int TotalStone;
		public int TotalIron;
		public long ProtectTime_Attack;
		public int DefenseGeneralKillCnt;
		public int ItemNum;
		public int ActionFlag1;
		public int ActionFlag2;
		public int PlunderID;
		public int SIMULATEVALID;
		public int i32Plunder_Grade;
	}
}
