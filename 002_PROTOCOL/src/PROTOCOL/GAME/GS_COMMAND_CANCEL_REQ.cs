/*
 * Names a building index and the command type to cancel.
 */
namespace PROTOCOL.GAME
{
	public class GS_COMMAND_CANCEL_REQ
	{
		public long BIDX;
		public GameDef.eCOMMAND_TYPE CommandType;
	}
}
