/*
 * Wraps a single PVP_ROOM_INFO value, sRoomInfo, as the whole message.
 */
using PROTOCOL.COMMON;

namespace PROTOCOL.GAME
{
	public class GS_PVP_ENTERROOM_INFO_NFY
	{
		public PVP_ROOM_INFO sRoomInfo;
	}
}
