using UnityEngine;

namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Holds the kind and level of one siege facility; both default to zero until filled.
	/// </summary>
	public class SIEGE_UPGRADE_INFO
	{
		public int siege_kind;	//	개발중인 시설 종류
		public int siege_level;	//	개발중인 시설 레벨
	}
}
