using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_RECENT_BATTLE_USERLIST_ONLINE_REQ
	{
		[Length(10)]
		public NICKNAME[] NickName = new NICKNAME[10];

		/// <summary>
		/// Every slot holds a NICKNAME, since PVP_PartyInviteDlg writes the names straight into
		/// the slots' character arrays.
		/// </summary>
		public GS_RECENT_BATTLE_USERLIST_ONLINE_REQ()
		{
			for (int i = 0; i < NickName.Length; i++)
			{
				NickName[i] = new NICKNAME();
			}
		}
	}
}
