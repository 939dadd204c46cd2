using System;

namespace Simulator
{
	/// <summary>
	/// A unit placed on a custom map at the start: its owner (playerNum), kind, level, place and
	/// properties (a separated list).
	/// </summary>
	[Serializable]
	public class UsemapUnit
	{
		public int playerNum;
		public int kind;
		public int subkind;
		public float level;
		public float posX;
		public float posZ;
		public float scale = 1f;
		public string properties = string.Empty;
	}
}
