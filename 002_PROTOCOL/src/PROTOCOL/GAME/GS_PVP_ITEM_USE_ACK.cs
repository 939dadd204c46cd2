/*
 * Item kind and level, short X and Y position, server frame and owner UID.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ITEM_USE_ACK
	{
		public int ItemKind;
		public int ItemLevel;
		public short i16PosX;
		public short i16PosY;
		public int i32SrvFrame;
		public long i64OwnerUID;
	}
}
