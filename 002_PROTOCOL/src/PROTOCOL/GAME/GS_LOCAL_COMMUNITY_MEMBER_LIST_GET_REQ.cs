/*
 * A bool IsSchool and an int LocalID, followed by int PageNum and PageSize.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_REQ
	{
		public bool IsSchool;
		public int LocalID;
		public int PageNum;
		public int PageSize;
	}
}
