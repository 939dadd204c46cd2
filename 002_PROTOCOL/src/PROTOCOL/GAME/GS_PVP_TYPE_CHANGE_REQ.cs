/*
 * A change type, a slot position byte and a select index.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_TYPE_CHANGE_REQ
	{
		public int i32RoomChangeType;
		public byte bySlotPos;
		public int i32SelectIndex;
	}
}
