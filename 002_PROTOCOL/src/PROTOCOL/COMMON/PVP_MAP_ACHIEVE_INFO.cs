namespace PROTOCOL.COMMON
{
	public class PVP_MAP_ACHIEVE_INFO
	{
		public int i32WinCount;
		public int i32PlayCount;
	}
}
