/*
 * A user count plus a two-entry PVP_GUILDBATTLE_RESULT_INFO array, which starts null.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK
	{
		public int i32UserCount;
		[Length(2)]
		public PVP_GUILDBATTLE_RESULT_INFO[] ResultInfo;
	}
}
