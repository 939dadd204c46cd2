/*
 * A chief UID, byte type fields, a ground kind, the maximum number of users, the selected general
 * and its nation, a byte tutorial flag, and a Password char array declared Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_CREATEROOM_REQ
	{
		public long i64ChiefUID;
		public byte byUserType;
		public byte byBattleType;
		public byte byPlayerCountType;
		public byte byRoomType;
		public int i32SelectGroundKind;
		public int i32MaxRoomUser;
		public int i32SelectGeneral;
		public byte bySelectGeneral_Nation;
		public byte byIsTutorial;
		[Length(21)]
		public char[] Password;
	}
}
