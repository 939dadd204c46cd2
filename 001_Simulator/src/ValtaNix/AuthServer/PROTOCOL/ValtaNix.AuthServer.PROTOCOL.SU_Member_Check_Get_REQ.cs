/*
 * Asks about a member by a 129-sized id string.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Member_Check_Get_REQ
	{
		[Length(129)]
		public string id;
	}
}
