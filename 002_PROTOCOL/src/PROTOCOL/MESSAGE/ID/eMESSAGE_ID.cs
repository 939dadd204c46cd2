/*
 * Numeric identifiers for new-mail and notification messages; 500 to 506 run consecutively, and
 * one code stands apart at 700.
 */
namespace PROTOCOL.MESSAGE.ID
{
	public enum eMESSAGE_ID
	{
		MESSAGE_NEW_MAIL = 500,
		MESSAGE_NEW_QUEST_MAIL = 501,
		MESSAGE_NEW_BEACON_REWARD_MAIL = 502,
		MESSAGE_NEW_LOCAL_COMMUNITY_JOIN_REWARD_MAIL = 503,
		MESSAGE_NEW_TIME_SUBTRACT = 504,
		MESSAGE_NEW_EVENT_PACKAGE_GOODS = 505,
		MESSAGE_NEW_GOOGLE_PROMOCODE = 506,
		MESSAGE_FULL_RICE_STORAGE_GET_MAIL = 700,
	}
}
