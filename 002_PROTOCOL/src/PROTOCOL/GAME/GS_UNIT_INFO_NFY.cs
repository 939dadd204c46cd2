namespace PROTOCOL.GAME
{
	public class GS_UNIT_INFO_NFY
	{
		public int unitNum;
		public int IsObjCreate;
		public int disposableUntiNum;
	}
}
