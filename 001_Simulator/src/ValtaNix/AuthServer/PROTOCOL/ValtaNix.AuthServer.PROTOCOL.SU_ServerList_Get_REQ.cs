/*
 * Requests the server list for one world, keyed by a short world ID.
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_ServerList_Get_REQ
	{
		public short worldID;
	}
}
