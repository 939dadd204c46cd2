/*
 * Three flags in reply to a board list request: notice, event news and result.
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Board_PGList_ACK
	{
		public bool notice;

		public bool eventNews;

		public bool result;
	}
}
