/*
 * Returns result, general kind, short level and current cash and rice.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_UPGRADE_ACK
	{
		public int result;
		public int generalkind;
		public short generallevel;
		public int cash_cur;
		public int rice_cur;
	}
}
