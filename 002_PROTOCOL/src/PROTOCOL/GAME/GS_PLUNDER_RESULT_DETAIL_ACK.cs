/*
 * Six ints: the unit, item and stolen-item counts, plunderid, and the horse and prisoner rewards.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RESULT_DETAIL_ACK
	{
		public int unit_num;
		public int item_num;
		public int steal_item_num;
		public int plunderid;
		public int i32RewardHorse;
		public int i32RewardPrisoner;
	}
}
