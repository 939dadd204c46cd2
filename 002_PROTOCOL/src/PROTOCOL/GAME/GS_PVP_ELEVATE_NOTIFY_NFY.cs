/*
 * All four fields are declared int, whatever their i16 or by prefixes suggest about width.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ELEVATE_NOTIFY_NFY
	{
		public int i16grade;
		public int byelevatetotalcnt;
		public int byelevatewincount;
		public int byelevatestatus;
	}
}
