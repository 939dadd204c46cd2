/*
 * An entry count and the searched name as a Length(21) char array.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_RANKING_SEARCH_USER_ACK
	{
		public int num;
		[Length(21)]
		public char[] searchusername;
	}
}
