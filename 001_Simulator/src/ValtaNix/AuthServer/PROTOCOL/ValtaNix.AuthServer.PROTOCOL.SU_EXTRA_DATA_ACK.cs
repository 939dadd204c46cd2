/*
 * Extra data reply: an int length plus a data string sized 5121, as LENGTH_EXTRADATA.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_EXTRA_DATA_ACK
	{
		public int length;

		[Length(5121)]
		public string data;
	}
}
