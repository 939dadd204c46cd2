/*
 * Pairs a UID with a long count of accumulated seconds.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_SYNC_WATING_NFY
	{
		public long UID;
		public long accumulate_sec;
	}
}
