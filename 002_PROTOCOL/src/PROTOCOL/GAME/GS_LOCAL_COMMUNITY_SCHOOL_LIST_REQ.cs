/*
 * Three int location numbers: SiNum, GuNum and SchoolBNum.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ
	{
		public int SiNum;
		public int GuNum;
		public int SchoolBNum;
	}
}
