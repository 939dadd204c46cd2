/*
 * A bool IsSchool and an int LocalID, which default to false and zero.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_INFO_GET_REQ
	{
		public bool IsSchool;
		public int LocalID;
	}
}
