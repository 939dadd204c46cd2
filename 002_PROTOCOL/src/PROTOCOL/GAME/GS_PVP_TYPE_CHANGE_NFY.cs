namespace PROTOCOL.GAME
{
	public class GS_PVP_TYPE_CHANGE_NFY
	{
		public byte bySlotPos;
		public int userslot;
		public int i32RoomChangeType;
		public int i32SelectIndex;
	}
}
