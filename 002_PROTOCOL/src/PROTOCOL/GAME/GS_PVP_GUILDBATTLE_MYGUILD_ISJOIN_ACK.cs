/*
 * Three byte flags and an enemy guild name held as a Length(11) char array.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK
	{
		public byte byIsGuildJoin;
		public byte byIsExistUser;
		public byte byIsMatchedGuild;
		[Length(11)]
		public char[] szEnemyGuildName;
	}
}
