/*
 * Sends a search type with a UID and a target UID.
 */
namespace PROTOCOL.GAME
{
	public class GS_CONQUEST_TARGET_SEARCH_REQ
	{
		public int Type;
		public long UID;
		public long TargetUID;
	}
}
