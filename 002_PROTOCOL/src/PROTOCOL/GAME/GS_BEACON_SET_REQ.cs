/*
 * Sends a UID, unit kind, beacon level and an ID char array of declared length 21.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_BEACON_SET_REQ
	{
		public long UID;
		public int UnitKind;
		public int BeaconLevel;
		[Length(21)]
		public char[] ID;
	}
}
