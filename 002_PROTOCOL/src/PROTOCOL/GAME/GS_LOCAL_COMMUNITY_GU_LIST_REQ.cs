/*
 * A bool IsSchool and an int SiNum, false and zero by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_GU_LIST_REQ
	{
		public bool IsSchool;
		public int SiNum;
	}
}
