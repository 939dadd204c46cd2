/*
 * Holds a single int count, Cnt.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGE_UPGRADE_GET_NFY
	{
		public int Cnt;
	}
}
