/*
 * Holds a command type, frame, room id, target uid and an int value.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGE_GM_COMMAND_REQ
	{
		public int i32commandType;
		public int i32frame;
		public int i32roomID;
		public long i64targetUid;
		public int i32value;
	}
}
