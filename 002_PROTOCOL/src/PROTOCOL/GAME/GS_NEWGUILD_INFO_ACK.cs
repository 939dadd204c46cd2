namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_INFO_ACK
	{
		public short i16NumGuildMembers;
		public short i16NumGuildApplicants;
	}
}
