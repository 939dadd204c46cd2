/*
 * Carries only SlotInfo, a PVP_USER_INFO array declared with Length(5) that starts null.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_FREEROOM_SLOT_CHANGE_NFY
	{
		[Length(5)]
		public PVP_USER_INFO[] SlotInfo;
	}
}
