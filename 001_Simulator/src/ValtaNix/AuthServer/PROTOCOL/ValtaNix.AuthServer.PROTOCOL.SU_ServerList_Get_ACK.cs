/*
 * Server list reply: a count plus a string sized 1560.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_ServerList_Get_ACK
	{
		public int count;

		[Length(1560)]
		public string serverList;
	}
}
