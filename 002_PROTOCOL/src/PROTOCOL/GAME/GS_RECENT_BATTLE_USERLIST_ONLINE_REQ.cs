using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_RECENT_BATTLE_USERLIST_ONLINE_REQ
	{
		[Length(10)]
		public NICKNAME[] NickName = new NICKNAME[10];
	}
}
