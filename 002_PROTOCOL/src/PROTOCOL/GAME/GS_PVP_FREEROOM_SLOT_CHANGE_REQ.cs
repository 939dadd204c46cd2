/*
 * Names a change type plus a source slot and a target slot, both bytes.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_FREEROOM_SLOT_CHANGE_REQ
	{
		public int i32RoomChangeType;
		public byte bySlotPos;
		public byte byTargetSlotPos;
	}
}
