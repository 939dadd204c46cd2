/*
 * Reports a quest outcome: result and completion, quest identifiers, cash, item count, cooldown
 * times, resource totals, rewards, units and items used, and amounts taken against targets.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_QUEST_COMPLETE_ACK
	{
		public int Result;
		public int Complete;
		public byte QuestPackageKind;
		public short QuestKind;
		public byte QuestGroupKind;
		public int TakeCash;
		public int TotalCash;
		public int ItemNum;
		public long SiegeCompleteTime;
		public long PvpCompleteTime;
		public int TotalRice;
		public int TotalTree;
		public int AchieveCurParam;
		public int RewardRice;
		public int RewardStar;
		public int RewardTree;
		/// <summary>
		/// UnitInfo and every array in this message start null; their Length attributes declare
		/// counts of 5, 30 or 10.
		/// </summary>
		[Length(5)]
		public UNIT_INFO[] UnitInfo;
		/// <summary>
		/// The three UsedUnit arrays share Length(30) and the offense item arrays share Length(10),
		/// the same shapes used in GS_SIEGEGUILDBATTLE_RESULT_SET_ACK.
		/// </summary>
		[Length(30)]
		public int[] UsedUnitKind;
		[Length(30)]
		public int[] UsedUnitCnt;
		[Length(30)]
		public int[] UsedUnitLevel;
		[Length(10)]
		public int[] offense_used_item_kind;
		[Length(10)]
		public int[] offense_used_item_level;
		[Length(10)]
		public int[] offense_used_item_num;
		[Length(10)]
		public int[] RewardUnitCount;
		public int ActionFlage;
		[Length(10)]
		public int[] Reward_item_kind;
		[Length(10)]
		public int[] Reward_item_num;
		public int DestroyPercent;
		public int TakeRice;
		public int TargetRice;
		public int TakeTree;
		public int TargetTree;
		public int TakeStar;
		public int TakeExploit;
		public int TotalExploit;
	}
}
