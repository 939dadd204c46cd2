/*
 * Holds a unit count, the IsObjCreate flag and disposableUntiNum.
 */
namespace PROTOCOL.GAME
{
	public class GS_UNIT_INFO_NFY
	{
		public int unitNum;
		public bool IsObjCreate;
		public int disposableUntiNum;
	}
}
