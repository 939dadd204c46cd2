/*
 * Fixed schedule and state codes for the siege guild battle. Each time is an hour and minute pair:
 * application at 06:00, matching at 14:00 and battle end at 21:00, so the three follow one another
 * within a day.
 */
namespace SIEGE_GUILDBATTLE
{
	public static class DEFINE
	{
		public const int APPLICATION_TM_HOUR = 6;
		public const int APPLICATION_TM_MIN = 0;
		public const int MATCHING_TM_HOUR = 14;
		public const int MATCHING_TM_MIN = 0;
		public const int BATTLE_END_TM_HOUR = 21;
		public const int BATTLE_END_TM_MIN = 0;
		public const int MATCHING_GROUP_MIN = 7;

		public enum eMATCHING_GROUP
		{
			MG_NONE = 0,
			MG_1 = 1,
			MG_2 = 2,
			MG_3 = 3,
			MG_4 = 4,
			MG_5 = 5,
			/// <summary>
			/// MG_MAX is one past MG_5, so the real groups run from MG_1 to MG_5.
			/// </summary>
			MG_MAX = 6,
		}

		/// <summary>
		/// States are listed in cycle order: initialisation, application, matching start, save and
		/// end, battle end, then reward. SGS_MAX is one past the last state.
		/// </summary>
		public enum eSTATE
		{
			SGS_NONE = 0,
			SGS_INIT_START = 1,
			SGS_INIT_END = 2,
			SGS_APPLICATION = 3,
			SGS_MATCHING_START = 4,
			SGS_MATCHING_SAVE = 5,
			SGS_MATCHING_END = 6,
			SGS_BATTLE_END = 7,
			SGS_REWARD_START = 8,
			SGS_REWARD_END = 9,
			SGS_MAX = 10,
		}

		/// <summary>
		/// A member's answer to the siege guild battle: sent as byIsSiegeBattleApply, where 1
		/// means applied.
		/// </summary>
		public enum ePARTICIPATE_TYPE
		{
			REFUSE = 0,
			PARTICIPATE = 1,
		}
	}
}
