/*
 * Carries only a SchoolName char array declared Length(21), which is null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_REQ
	{
		[Length(21)]
		public char[] SchoolName;
	}
}
