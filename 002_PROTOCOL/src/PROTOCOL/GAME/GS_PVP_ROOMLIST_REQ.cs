/*
 * A map type byte, a byFindEnterRoom byte and the page to fetch.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ROOMLIST_REQ
	{
		public byte byMapType;
		public byte byFindEnterRoom;
		public int i32CurPage;
	}
}
