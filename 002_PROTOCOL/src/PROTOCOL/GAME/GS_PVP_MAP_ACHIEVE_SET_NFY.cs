namespace PROTOCOL.GAME
{
	public class GS_PVP_MAP_ACHIEVE_SET_NFY
	{
		public int Map_Achieve_Info;
	}
}
