/*
 * Sends two camps, each with its ID plus old and new unit kinds, and a user_saved int.
 */
namespace PROTOCOL.GAME
{
	public class GS_CAMPUNITPLAN_GENERAL_SET_REQ
	{
		public long campid1;
		public int unitkind1_old;
		public int unitkind1_new;
		public long campid2;
		public int unitkind2_old;
		public int unitkind2_new;
		public int user_saved;
	}
}
