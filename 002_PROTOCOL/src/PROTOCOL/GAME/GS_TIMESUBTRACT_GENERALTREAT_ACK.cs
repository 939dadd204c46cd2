/*
 * Holds a result, a general kind and a long treatTime.
 */
namespace PROTOCOL.GAME
{
	public class GS_TIMESUBTRACT_GENERALTREAT_ACK
	{
		public int result;
		public int generalKind;
		public long treatTime;
	}
}
