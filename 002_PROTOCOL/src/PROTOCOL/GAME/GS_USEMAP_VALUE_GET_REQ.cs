/*
 * Holds a user id, a short map kind and the solo client frame.
 */
namespace PROTOCOL.GAME
{
	public class GS_USEMAP_VALUE_GET_REQ
	{
		public long UserID;
		public short MapKind;
		public int i32SoloClientFrame;
	}
}
