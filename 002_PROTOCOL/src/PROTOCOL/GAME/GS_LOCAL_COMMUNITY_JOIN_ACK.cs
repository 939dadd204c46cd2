/*
 * Result, IsSchool and LocalID are all ints, so IsSchool is not a bool in this class.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_JOIN_ACK
	{
		public int Result;
		public int IsSchool;
		public int LocalID;
	}
}
