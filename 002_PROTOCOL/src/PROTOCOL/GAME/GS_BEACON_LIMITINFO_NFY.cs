/*
 * Holds only an int count; the class itself carries no limit entries.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACON_LIMITINFO_NFY
	{
		public int count;
	}
}
