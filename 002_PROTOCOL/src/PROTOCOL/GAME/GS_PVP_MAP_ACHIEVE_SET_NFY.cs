/*
 * Wraps one PVP_MAP_ACHIEVE_INFO value as the whole message.
 */
using PROTOCOL.COMMON;

namespace PROTOCOL.GAME
{
	public class GS_PVP_MAP_ACHIEVE_SET_NFY
	{
		public PVP_MAP_ACHIEVE_INFO Map_Achieve_Info;
	}
}
