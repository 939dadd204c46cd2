/*
 * Returns a result with three int arrays of declared length 50, left null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_BARRICADE_LINE_MOVE_ACK
	{
		public int Result;
		[Length(50)]
		public int[] bidx;
		[Length(50)]
		public int[] cell_x;
		[Length(50)]
		public int[] cell_y;
	}
}
