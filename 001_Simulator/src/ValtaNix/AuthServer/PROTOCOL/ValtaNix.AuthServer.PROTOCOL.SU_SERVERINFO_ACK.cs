/*
 * World and server list counts with their strings; worldList is sized 3120, serverList 1560.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_SERVERINFO_ACK
	{
		public int worldListCount;

		[Length(3120)]
		public string worldList;

		public int serverListCount;

		[Length(1560)]
		public string serverList;
	}
}
