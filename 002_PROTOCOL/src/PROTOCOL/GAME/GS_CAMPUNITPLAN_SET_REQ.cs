/*
 * Sends a building ID, user_saved, and unit kinds with rates in two arrays preallocated to 10
 * zeroed entries each.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CAMPUNITPLAN_SET_REQ
	{
		public long BuildID;
		public int user_saved;
		[Length(10)]
		public int[] UnitKind = new int[10];
		[Length(10)]
		public int[] Rate = new int[10];
	}
}
