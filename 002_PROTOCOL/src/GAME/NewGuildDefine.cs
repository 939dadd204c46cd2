namespace GAME
{
	/// <summary>
	/// The guild's definitions. Member ranks ascend from MEMBER_NEW 1 to MEMBER_MASTER 5, as the
	/// server sends them; a member joined less than NEWBIE_LIMIT_TIME seconds ago is a newbie.
	/// </summary>
	public class NewGuildDefine
	{
		public const long NEWBIE_LIMIT_TIME = 24 * 60 * 60;

		public enum eNEWGUILD_MEMBER_RANK
		{
			MEMBER_NEW = 1,
			MEMBER_MEMBER,
			MEMBER_LEADER,
			MEMBER_SUBMASTER,
			MEMBER_MASTER,
		}
	}
}
