/*
 * Holds one user's name buffer, id and a longitude/latitude pair as doubles, with no logic.
 */
using UnityEngine;

namespace PROTOCOL.COMMON
{
	public class GPS_USERINFO
	{
		public char[]		ID		 = new char[21];    //	사용자 캐릭터 명
		public long 	    i64uid = 0;
		public double       longitude;
		public double       latitude;
	}
}
