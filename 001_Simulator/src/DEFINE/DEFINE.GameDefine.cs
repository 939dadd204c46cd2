/*
 * Holds the game's shared compile-time limits: text buffer lengths, room and team capacities,
 * queue and list maximums, and some timing values. Each *_NUL or *_NULL length is its plain length
 * plus one, the extra slot for a trailing null, e.g. NICKNAME_LEN 20 and NICKNAME_LEN_NUL 21.
 * eMasterType ranks account levels by number. Because these are const, C# copies each value into
 * the calling code at build time, so changing one means rebuilding everything that uses it.
 */
namespace DEFINE
{
	public static class GameDefine
	{
		/// <summary>
		/// Values are spaced, not consecutive; MT_MAX (101) sits one above MT_MASTER (100), the
		/// highest level.
		/// </summary>
		public enum eMasterType
		{
			MT_NON,
			MT_LEAGUE_PLAYER = 50,
			MT_LEAGUE_OBSERVE = 90,
			MT_OBSERVE = 97,
			MT_MASTER = 100,
			MT_MAX = 101
		}

		/// <summary>
		/// Byte lengths cap at 255; 129 matches the auth protocol's user ID length.
		/// </summary>
		public const byte ID_LEN_NUL = 129;

		/// <summary>
		/// 20 characters plus the null slot.
		/// </summary>
		public const byte PASSWORD_LEN_NUL = 21;

		/// <summary>
		/// Same 37 as Constants.LENGTH_AUTH_KEY and the authkey [Length(37)] fields.
		/// </summary>
		public const byte AUTHKEY_LEN_NUL = 37;

		public const int NICKNAME_LEN = 20;

		public const int NICKNAME_LEN_NUL = 21;

		public const int MAX_NOTICE_LEN = 256;

		public const int MAX_NOTICE_LEN_NULL = 257;

		public const int ROOM_NAME_LEN = 30;

		public const int ROOM_NAME_LEN_NUL = 31;

		public const int PAGE_PER_ROOM_LIST = 6;

		public const byte MAX_PVP_ROOMUSER_NORMAL = 4;

		public const byte MAX_PVP_ROOMUSER_OBSERVE = 1;

		/// <summary>
		/// Equals MAX_PVP_ROOMUSER_NORMAL (4) plus MAX_PVP_ROOMUSER_OBSERVE (1); change the three
		/// together.
		/// </summary>
		public const byte MAX_PVP_ROOMUSER = 5;

		public const byte MAX_PVP_TEAM = 5;

		public const byte MAX_KIND_COUNT = 100;

		public const int CHAT_MSG_LEN = 200;

		public const int CHAT_MSG_LEN_NUL = 201;

		public const int STORYCOMMENT_MSG_LEN = 50;

		public const int STORYCOMMENT_MSG_LEN_NUL = 51;

		public const byte COMMENT_LEN = 50;

		public const byte COMMENT_LEN_NUL = 51;

		public const int MAX_BARRICADELINE = 50;

		public const int MAX_TRAP = 30;

		public const byte GROUNDKIND_MAX = 100;

		public const byte CASTLEGATE_MAX = 4;

		public const byte BATTLE_ITEM_STEAL_MAX = 3;

		public const byte TERRITORY_OWN_MAX = 10;

		public const short TEAM_ALLY_MAX = 4;

		public const byte UNIT_OWN_MAX = 30;

		public const byte RALLYPOINT_OWND_MAX = 10;

		public const byte MAX_COLLECT_CNT = 20;

		public const byte UNITWAITQUE_MAX = 10;

		public const byte ITEMWAITQUE_MAX = 10;

		public const byte MAX_PRE_QUEST = 2;

		public const byte MAX_NEXT_QUEST = 2;

		public const byte MAX_ACHIEVEMENT_STEP = 10;

		public const byte MAX_PVP_ACHIEVEMENT_STEP = 10;

		public const byte BEACONUNIT_KIND_RANGE = 10;

		public const byte STROYCHAT_ROW_MAX = 4;

		public const byte STROYCOMMENT_ROW_MAX = 8;

		public const byte WOUND_GENERAL_COUNT_MAX = 10;

		public const byte QUEST_REWARD_UNIT_MAX = 5;

		public const byte QUEST_REWARD_ITEM_MAX = 3;

		public const long CONNECT_REWARD_PER_SEC = 140L;

		public const int MAX_PROTECT_CASH_REWARD = 50;

		/// <summary>
		/// 1800 seconds is 30 minutes.
		/// </summary>
		public const long GENERAL_UPGRADE_ITEM_CHANGE_SEC = 1800L;

		public const byte MAX_PUSH_TYPE = 8;

		public const int MAX_FRIEND_RECOMMAND_LIST = 100;

		public const int BEACON_REQUEST_PUSH_CHARGE = 10;

		public const byte MAX_RECIPE_ITEM = 3;

		public const int PVP_DEFAULT_GROUNDMAPKIND = 74;

		public const int PVP_GUILDBATTLE_VERSUS = 2;

		public const int MAX_PVP_RANKBATCH_COUNT = 5;

		/// <summary>
		/// One below PVP_MAX_GRADE (27).
		/// </summary>
		public const int PVP_GREAT_GRADE = 26;

		public const int PVP_MAX_GRADE = 27;

		public const int DAILY_ITEM_INFO_MAX = 1;

		public const int MAX_USEMAP_ACHIEVE_STAR = 3;

		public const int MAX_GRADEUP_STAR = 5;

		public const int MAX_GRADEUP_WIN = 3;

		public const int MAX_TIERUP_STAR = 3;

		public const int MAX_TIERUP_WIN = 2;

		/// <summary>
		/// Separate from CHAT_MSG_LEN (200); each has its own _NUL partner.
		/// </summary>
		public const int MAX_CHAT_LEN = 128;

		public const int MAX_CHAT_LEN_NUL = 129;

		public const int MAX_HUNT_GROUP_INFO = 3;

		public const int MAX_HUNT_ITEM = 6;

		public const int MAILBOX_COMMENT_LEN = 256;

		public const int MAILBOX_COMMENT_LEN_NUL = 257;

		public const int MAX_ANGER_GAGE = 15;

		public const int BATTLE_MIN_SOLDIER_NUM = 20;

		public const int UNIT_TRAINING_INTERVAL = 180;

		public const int LEAGUE_SERVER_ID = 100;

		public const int MAX_USEMAP_PARAM = 30;

		public const int CONQUEST_TARGET_NUM_MAX = 7;

		public const int INTRODUCTION_LEN = 134;

		public const int INTRODUCTION_LEN_NUL = 135;

		public const int MAX_USEMAP_USER = 8;

		/// <summary>
		/// Unlike the other lengths, this one has no _NUL partner.
		/// </summary>
		public const int COMMON_CHAR_LENGTH = 128;
	}
}
