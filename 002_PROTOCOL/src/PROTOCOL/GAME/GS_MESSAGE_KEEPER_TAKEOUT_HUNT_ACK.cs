/*
 * itemkind and itemnum arrays, both declared Length(5), and an int horsenum.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK
	{
		[Length(5)]
		public int[] itemkind;
		[Length(5)]
		public int[] itemnum;
		public int horsenum;
	}
}
