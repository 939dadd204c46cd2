/*
 * Holds an action flag and a type code.
 */
namespace PROTOCOL.GAME
{
	public class GS_USER_ACTION_FLAG_SET_REQ
	{
		public int actionFlag;
		public int type;
	}
}
