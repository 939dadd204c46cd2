/*
 * Carries one long event time, i64EventTime, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_START_SOON_NFY
	{
		public long i64EventTime;
	}
}
