/*
 * An int kind, a short type and a bool MasterOrder.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_REINFORCEMENT_SET_REQ
	{
		public int Kind;
		public short Type;
		public bool MasterOrder;
	}
}
