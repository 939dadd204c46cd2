/*
 * Returns result, the unit's kind, level and exp, the given item's kind, level and count, cash,
 * completion time, required item count and kind, and a byte state.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_UPGRADE_ITEM_GIVE_ACK
	{
		public int Result;
		public int UnitKind;
		public int UnitLevel;
		public int UnitExp;
		public int ItemKind;
		public int ItemLevel;
		public int ItemCount;
		public int Cash;
		public long CompleteTime;
		public int ReqItemCount;
		public int ReqItemKind;
		public byte State;
	}
}
