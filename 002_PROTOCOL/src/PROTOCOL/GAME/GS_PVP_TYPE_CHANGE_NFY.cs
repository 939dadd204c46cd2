/*
 * Slot position, the PVP_USER_INFO for that slot, change type and select index.
 */
using PROTOCOL.COMMON;

namespace PROTOCOL.GAME
{
	public class GS_PVP_TYPE_CHANGE_NFY
	{
		public byte bySlotPos;
		public PVP_USER_INFO userslot;
		public int i32RoomChangeType;
		public int i32SelectIndex;
	}
}
