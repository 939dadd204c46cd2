/*
 * Sends a group index with monster and hunter kind, level and count in six arrays, each
 * preallocated to 3 zeroed entries so none is null.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_HUNT_START_REQ
	{
		public int groupidx;
		[Length(3)]
		public int[] MONSTER_KIND = new int[3];
		[Length(3)]
		public int[] MONSTER_LEVEL = new int[3];
		[Length(3)]
		public int[] MONSTER_NUM = new int[3];
		/// <summary>
		/// The hunter arrays mirror the monster arrays above in element type and length.
		/// </summary>
		[Length(3)]
		public int[] HUNTER_KIND = new int[3];
		[Length(3)]
		public int[] HUNTER_LEVEL = new int[3];
		[Length(3)]
		public int[] HUNTER_NUM = new int[3];
	}
}
