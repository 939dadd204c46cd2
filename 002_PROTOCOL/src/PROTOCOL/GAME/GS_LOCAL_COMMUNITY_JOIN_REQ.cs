/*
 * A bool IsSchool together with four int location numbers.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_JOIN_REQ
	{
		public bool IsSchool;
		public int SiNum;
		public int GuNum;
		public int SchoolBNum;
		public int SchoolSNum;
	}
}
