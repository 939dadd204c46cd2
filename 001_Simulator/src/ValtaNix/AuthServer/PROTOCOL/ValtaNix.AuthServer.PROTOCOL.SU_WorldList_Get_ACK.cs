/*
 * World list reply; its string is named serverList but sized 3120, as in
 * SU_SERVERINFO_ACK.worldList.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_WorldList_Get_ACK
	{
		public int count;

		[Length(3120)]
		public string serverList;
	}
}
