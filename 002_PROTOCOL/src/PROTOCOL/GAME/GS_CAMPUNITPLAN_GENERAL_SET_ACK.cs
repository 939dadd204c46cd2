/*
 * Returns result, two camp IDs with one unit kind each, and user_saved.
 */
namespace PROTOCOL.GAME
{
	public class GS_CAMPUNITPLAN_GENERAL_SET_ACK
	{
		public int Result;
		public long campid1;
		public long campid2;
		public int unitkind1;
		public int unitkind2;
		public int user_saved;
	}
}
