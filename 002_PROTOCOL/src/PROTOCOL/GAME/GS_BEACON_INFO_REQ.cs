/*
 * Carries one long friendUID and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACON_INFO_REQ
	{
		public long friendUID;
	}
}
