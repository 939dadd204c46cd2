namespace DEFINE
{
	public static class BattleDefine
	{
		/// <summary>
		/// Order parameters are capped at seven, and move positions at five.
		/// </summary>
		public const short MAX_BF_ORDER_PARA = 7;

		public const short MAX_BF_ORDER_PARA_MOVE_POS = 5;
	}
}
