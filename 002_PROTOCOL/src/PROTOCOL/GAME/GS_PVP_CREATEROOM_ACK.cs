/*
 * A room ID, six byte type and nation values, ground and PvP map kinds, the maximum number of
 * users, the selected general, and a Password char array declared Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_CREATEROOM_ACK
	{
		public int i32RoomID;
		public byte byBattleType;
		public byte byPlayerCountType;
		public byte byRoomType;
		public byte byTeamType;
		public byte byUserType;
		public byte bySelectGeneral_Nation;
		public int i32GroundMapKind;
		public int i32MaxRoomUser;
		public int i32PvpMapKind;
		public int i32SelectGeneral;
		[Length(21)]
		public char[] Password;
	}
}
