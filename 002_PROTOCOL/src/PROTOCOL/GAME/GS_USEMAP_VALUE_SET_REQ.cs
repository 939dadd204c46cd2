/*
 * Holds a user id, map kind, solo client frame and 30 params preallocated to match Length(30).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_USEMAP_VALUE_SET_REQ
	{
		public long UserID;
		public short MapKind;
		public int i32SoloClientFrame;
		[Length(30)]
		public int[] Param = new int[30];
	}
}
