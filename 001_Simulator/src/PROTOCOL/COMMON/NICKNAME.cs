using UnityEngine;

namespace PROTOCOL.COMMON
{
	public class NICKNAME
	{
		/// <summary>
		/// The 21st slot is kept for the NULL the existing comment requires, so at most 20 visible
		/// characters fit.
		/// </summary>
		public char[] NickName = new char[21];    //	캐릭터 명	꼭 NULL 붙여서 보낸다.
	}
}
