/*
 * Reports a hunt group's index and kind with monster kind, level and count in three arrays of
 * declared length 3, left null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_HUNT_GROUP_INFO_NFY
	{
		[Length(3)]
		public int[] MONSTER_KIND;
		[Length(3)]
		public int[] MONSTER_LEVEL;
		[Length(3)]
		public int[] MONSTER_NUM;
		public int GROUP_IDX;
		public int GROUP_KIND;
	}
}
