/*
 * A long BIdx array and an int Level array, both declared Length(250) and both null until
 * assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PLACELEVEL_GM_SET_ACK
	{
		[Length(250)]
		public long[] BIdx;
		[Length(250)]
		public int[] Level;
	}
}
