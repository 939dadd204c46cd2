namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK
	{
		public int i32UserCount;
		public int ResultInfo;
	}
}
