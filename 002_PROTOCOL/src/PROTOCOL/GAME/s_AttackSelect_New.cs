namespace PROTOCOL.GAME
{
	/// <summary>
	/// State shared by the attack-target search: whether the search under way is for a guild enemy.
	/// </summary>
	public class s_AttackSelect_New
	{
		private static s_AttackSelect_New instance = new s_AttackSelect_New();

		public bool bGuildEnemyTarget;

		public static s_AttackSelect_New GetInstance()
		{
			return instance;
		}
	}
}
