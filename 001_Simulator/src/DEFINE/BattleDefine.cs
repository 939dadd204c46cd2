namespace DEFINE
{
	public static class BattleDefine
	{
		/// <summary>
		/// Order parameters are capped at seven, and move positions at five.
		/// </summary>
		public const short MAX_BF_ORDER_PARA = 7;

		public const short MAX_BF_ORDER_PARA_MOVE_POS = 5;

		/// <summary>
		/// Unit kinds named by their role; the first soloist is the first commander, whose
		/// population the buying of a commander reads.
		/// </summary>
		public enum CharOfSpecificKinds
		{
			SOLOIST_1_TYPE = GameDef.KIND_GENERAL001,
		}
	}
}
