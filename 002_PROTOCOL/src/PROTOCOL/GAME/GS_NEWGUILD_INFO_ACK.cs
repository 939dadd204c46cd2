/*
 * A new instance already has a GuildInfo object, followed by two short counts.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_INFO_ACK
	{
		public PROTOCOL.COMMON.NEWGUILD_INFO GuildInfo = new PROTOCOL.COMMON.NEWGUILD_INFO();
		public short i16NumGuildMembers;
		public short i16NumGuildApplicants;
	}
}
