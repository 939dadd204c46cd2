/*
 * Both arrays are preallocated, so a new instance holds 30 zeroed entries in each rather than
 * null.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_AUTO_MAKE_UNIT_INFO_SET_REQ
	{
		[Length(30)]
		public int[] unitkind = new int[30];
		[Length(30)]
		public int[] unitnum = new int[30];
	}
}
