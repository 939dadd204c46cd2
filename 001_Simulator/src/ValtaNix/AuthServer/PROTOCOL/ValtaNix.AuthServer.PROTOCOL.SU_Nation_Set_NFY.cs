/*
 * Notification setting a user's nation, sized 129 like LENGTH_NATION.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Nation_Set_NFY
	{
		public long userSN;

		[Length(129)]
		public string nation;
	}
}
