/*
 * Batches ten GENERAL_TARGET entries with a room ID and a client frame.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_GENERAL_TARGETING2_REQ
	{
		public int i32RoomID;
		public int i32SoloClientFrame;
		/// <summary>
		/// Allocated at ten so its size already matches Length(10).
		/// </summary>
		[Length(10)]
		public GENERAL_TARGET[] general_targeting = new GENERAL_TARGET[10];
	}
}
