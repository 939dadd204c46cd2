/*
 * Pairs a unit kind with a count, both plain ints.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACON_LIMITINFO_SET_REQ
	{
		public int UnitKind;
		public int Count;
	}
}
