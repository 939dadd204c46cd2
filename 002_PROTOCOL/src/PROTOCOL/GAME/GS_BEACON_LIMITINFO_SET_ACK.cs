/*
 * Echoes a unit kind and count, the same two fields as the set request.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACON_LIMITINFO_SET_ACK
	{
		public int UnitKind;
		public int Count;
	}
}
