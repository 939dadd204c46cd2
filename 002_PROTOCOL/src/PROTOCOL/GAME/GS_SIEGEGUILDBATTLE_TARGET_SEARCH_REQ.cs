namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ
	{
		public int Type;
		public int UID;
		public long TargetUID;
	}
}
