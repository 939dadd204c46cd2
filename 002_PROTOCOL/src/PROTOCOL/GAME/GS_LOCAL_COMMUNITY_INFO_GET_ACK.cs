/*
 * Four name char arrays, each declared Length(21), sit alongside int counts and points and an int
 * Result.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_INFO_GET_ACK
	{
		/// <summary>
		/// None of the char arrays has an initializer, so each one is null until assigned.
		/// </summary>
		[Length(21)]
		public char[] GuName;
		[Length(21)]
		public char[] SiName;
		[Length(21)]
		public char[] SchoolName;
		public int MemberCnt;
		public int Point;
		public int PointLP;
		public int Champ1;
		[Length(21)]
		public char[] LeaderName;
		public int Champ2;
		public int ChampLocal1;
		public int ChampLocal2;
		public int Result;
	}
}
