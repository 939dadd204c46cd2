/*
 * Describes one conquest target: user ID, max and plunder gold, destroy percent and order.
 */
namespace PROTOCOL.COMMON
{
	public class CONQUEST_TARGET_INFO
	{
		public long userID;
		public int max_gold;
		public int plunder_gold;
		public int destroy_percent;
		public int order;
	}
}
