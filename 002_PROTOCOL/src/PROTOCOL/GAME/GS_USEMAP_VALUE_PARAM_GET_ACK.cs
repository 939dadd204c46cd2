/*
 * Holds a user id, frame sync, one param value and a player param index.
 */
namespace PROTOCOL.GAME
{
	public class GS_USEMAP_VALUE_PARAM_GET_ACK
	{
		public long UserID;
		public int FrameSync;
		public int Param;
		public int PlayerParamIndex;
	}
}
