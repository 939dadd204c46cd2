/*
 * Reply naming one world and character: IDs, level and a 129-sized name.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Login_Bypass_Sel_List_ACK
	{
		public long userSN;

		public int worldID;

		public int charID;

		public int charLevel;

		[Length(129)]
		public string charName;
	}
}
