/*
 * Codes for a platform account and social service layer: error results, language indexes, login
 * kinds, request kinds and social network kinds. Each value is an explicit integer, so code that
 * stores or compares these enums depends on the exact numbers rather than on declaration order.
 */
namespace WELVIVIK
{
	/// <summary>
	/// Zero means success. The other codes fall into numbered blocks: 10001 to 10013 for parsing,
	/// network and local login problems, 32001 to 32004 and the 907xx codes for channel logins, and
	/// the 905xx, 906xx and 908xx codes for the social services named in them.
	/// </summary>
	public enum NPErrorCode
	{
		Success = 0,
		CODE_WITHDRAWAL_PROCESSING_BY_THE_USER = 1301,
		CODE_EMAIL_LOGIN_PASSWORD_INVAILD = 1405,
		CODE_NEED_AUTH = 2012,
		CODE_PARSE_ERR1 = 10001,
		CODE_PARSE_ERR2 = 10002,
		CODE_PARSE_ERR3 = 10003,
		CODE_INVALID_NETWORK = 10004,
		CODE_INVALID_ARGS = 10005,
		CODE_LOGIN_USER_CANCELED = 10006,
		CODE_NETWORK_CANCELED = 10007,
		CODE_NETWORK_TIMEOUT = 10008,
		CODE_NETWORK_UNAVAILABLE = 10009,
		CODE_NETWORK_CONNECTION_LOST = 10010,
		CODE_ALREADY_LOGIN = 10011,
		CODE_RECOVERY_USER_WRONG_ID_PW_ERROR = 10012,
		CODE_RECOVERY_USER_CANCELED = 10013,
		CODE_PUT_COUPON_USER_CANCELED = 10101,
		CODE_NAVERCHN_LOGIN_READ_CLIENT_INFO_ERR = 32001,
		CODE_NAVERCHN_NOT_EXIST_CLIENT_INFO_ERR = 32002,
		CODE_NAVERCHN_LOGIN_FAILED = 32003,
		CODE_NAVERCHN_REFRESH_TOKEN_FAILED = 32004,
		CODE_NOT_REGISTERED_BANNER = 40001,
		CODE_HAVENT_SHOW_BANNER = 40002,
		CODE_FAILED_GET_GOOGLE_ACCOUNT = 40010,
		CODE_USER_CANCEL_LINK_GOOGLE_ACCOUNT = 40011,
		CODE_NOT_LOGINED_CYLETIX_COM = 40012,
		CODE_FBLOGIN_FAIL = 90501,
		CODE_FBGRAPHAPI_FAIL = 90502,
		CODE_FB_INVALID_APPID_OR_HASHKEY = 90503,
		CODE_FB_UNKNOWN_ERR = 90504,
		CODE_FB_ME_FAILED = 90505,
		CODE_FB_LOAD_FBSESSION_FAILED_IN_ON_ACT_RESULT = 90506,
		CODE_FB_GET_WRITE_PERM_FAILED = 90507,
		CODE_FB_SESSION_CLOSED_DURING_FEED = 90508,
		CODE_FB_NOT_CONNECT = 90509,
		CODE_FB_GET_ACCESSTOKEN_FAILED = 90510,
		CODE_GPLUS_GET_PERSON_FAILED = 90601,
		CODE_GPLUS_GET_TOKEN_FAILED = 90602,
		CODE_GPLUS_GET_USERINFO_CONNECT_FAILED = 90603,
		CODE_GPLUS_GET_FRIENDS_CONNECT_FAILED = 90604,
		CODE_GPLUS_GAME_LOAD_ACHEIVE_FAIL = 90605,
		CODE_GPLUS_GET_FRIENDS_LOAD_DATA_FAILED = 90606,
		CODE_EXPIRE_GPLUS_TOKEN = 90607,
		CODE_GPLUSLOGIN_GET_USERINFO_FAIL = 90608,
		CODE_GPLUS_GET_USERINFO_FAIL = 90609,
		CODE_GPLUSLOGIN_FAIL = 90610,
		CODE_DAUMCHN_NOT_EXIST_CLIENT_INFO_ERR = 90701,
		CODE_DAUMCHN_INVALID_AUTH_REQUEST = 90702,
		CODE_DAUMCHN_UNAUTH_CLIENT = 90703,
		CODE_DAUMCHN_ACCESS_DENIED = 90704,
		CODE_DAUMCHN_UNSUPPORTED_RESPONSE_TYPE = 90705,
		CODE_DAUMCHN_INVALID_SCOPE = 90706,
		CODE_DAUMCHN_TOKEN_EXPIRED = 90707,
		CODE_GGAME_LOAD_ACHEIVE_FAIL = 90801,
		/// <summary>
		/// CODE_TWITTER_AUTH_FAIL and CODE_GGAME_LOAD_ACHEIVE_FAIL both equal 90801. A received
		/// 90801 therefore compares equal to either name, and ToString returns only one of them.
		/// </summary>
		CODE_TWITTER_AUTH_FAIL = 90801,
		CODE_TWITTER_ALREADY_AUTH_FAIL = 90802,
		CODE_TWITTER_NOT_ENABLED = 90803,
		CODE_TWITTER_GET_REQUEST_TOKEN_FAIL = 90804,
		CODE_TWITTER_SHOW_USER_FAILED = 90805,
		CODE_NEED_CHECK_TWITTER_SETTING = 90806,
		CODE_TWITTER_TOKEN_SETUP_FAIL = 90807,
		CODE_TWITTER_GET_TOKEN_FAIL = 90808,
		CODE_TWITTER_GET_FRIENDS_FAIL = 90809,
		CODE_GET_FRIENDS_FAILED = 91001,
		CODE_SNS_POST_FAILED = 90909090,
	}

	/// <summary>
	/// ETC = -1 sits outside the contiguous 0 to 15 range that covers each listed language.
	/// </summary>
	public enum NPLanguage
	{
		ETC = -1,
		CHINESE_CN = 0,
		CHINESE_TW = 1,
		CHINESE_HK = 2,
		DUTCH = 3,
		ENGLISH = 4,
		FRENCH = 5,
		GERMAN = 6,
		ITALIAN = 7,
		JAPANESE = 8,
		KOREAN = 9,
		PORTUGUESE = 10,
		RUSSIAN = 11,
		SPANISH = 12,
		SWEDISH = 13,
		TURKISH = 14,
		THAI = 15,
	}

	/// <summary>
	/// NotLogined = -1 marks no session. The values 101 to 103 equal the NPSnsType values, so a
	/// cast between the two enums keeps the same network.
	/// </summary>
	public enum NPLoginType
	{
		NPLoginTypeNotLogined = -1,
		NPLoginTypeDefault = 0,
		NPLoginTypeNXCom = 1,
		NPLoginTypeEmail = 4,
		NPLoginTypeFaceBook = 101,
		NPLoginTypeTwitter = 102,
		NPLoginTypeGooglePlus = 103,
		NPLoginTypeGuest = 9999,
	}

	/// <summary>
	/// Requests are grouped by range: 0 to 32 for core account and service calls, the 7000s for
	/// social connect, disconnect, user info, status and posting, and the 9000s for login by
	/// method.
	/// </summary>
	public enum NPRequestTypeTag
	{
		NPRequestTypeLoginWithNX = 0,
		NPRequestTypeGetTerms = 1,
		NPRequestTypeAgreeTerms = 2,
		NPRequestTypeLogout = 3,
		NPRequestTypeUnregisterSVC = 4,
		NPRequestTypeGetUserInfo = 5,
		NPRequestTypeCreateNPToken = 6,
		NPRequestTypeEditUserInfo = 7,
		NPRequestTypeRegisterPush = 8,
		NPRequestTypeUnregisterPush = 9,
		NPRequestTypeGetSvcInfo = 10,
		NPRequestTypeEncryptForJoinNXKWithGPlus = 11,
		NPRequestTypeEncryptForNXKRealNameAuthentication = 12,
		NPRequestTypeGetFriends = 13,
		NPRequestTypeGetBannerList = 14,
		NPRequestTypeGetCyletixSN = 15,
		NPRequestTypeGetInitData = 16,
		NPRequestTypePutCouponPin = 17,
		NPRequestTypeIncrBannerClickCount = 18,
		NPRequestTypeGetSvcInfoForCS = 19,
		NPRequestTypeRecoverUser = 20,
		NPRequestTypeCheckEmailAccountRegistered = 21,
		NPRequestTypeEmailAccountSignUp = 22,
		NPRequestTypeEmailAccountResetPassword = 23,
		NPRequestTypeGetClientID = 24,
		NPRequestTypeGetPlateInfo = 25,
		NPRequestTypeGetTermsList = 26,
		NPRequestTypeGetGameInfo = 27,
		NPRequestTypeGetNPSNs = 28,
		NPRequestTypeGetTokenList = 29,
		NPRequestTypeGameServiceScreen = 30,
		NPRequestTypeSaveTermsOfAgree = 31,
		NPRequestTypeGetCountry = 32,
		NPRequestTypeSNSConnect = 7000,
		NPRequestTypeSNSConnectWithFacebook = 7001,
		NPRequestTypeSNSConnectWithTwitter = 7002,
		NPRequestTypeSNSConnectWithGPlus = 7003,
		NPRequestTypeSNSDisconnect = 7050,
		NPRequestTypeSNSDisconnectWithFacebook = 7051,
		NPRequestTypeSNSDisconnectWithTwitter = 7052,
		NPRequestTypeSNSDisconnectWithGPlus = 7053,
		NPRequestTypeSNSGetUserInfoWithFacebook = 7100,
		NPRequestTypeSNSGetUserInfoWithTwitter = 7101,
		NPRequestTypeSNSGetUserInfoWithGPlus = 7102,
		NPRequestTypeGetSnsConnectionStatus = 7200,
		NPRequestTypePostFacebook = 7300,
		NPRequestTypePostImageFacebook = 7301,
		NPRequestTypePostGooglePlus = 7302,
		NPRequestTypePostImageGooglePlus = 7303,
		/// <summary>
		/// These reuse numbers from the block above. PostFacebook and PostImageFacebook equal 7100
		/// and 7101, the two GetUserInfo values, and PostGooglePlus equals GetSnsConnectionStatus
		/// at 7200, so each pair compares equal.
		/// </summary>
		PostFacebook = 7100,
		PostImageFacebook = 7101,
		PostGooglePlus = 7200,
		PostImageGooglePlus = 7201,
		LoadAchievementData = 8002,
		NPRequestTypeLogin = 9000,
		NPRequestTypeLoginWithTwitter = 9992,
		NPRequestTypeLoginWithEmail = 9993,
		NPRequestTypeLoginWithKakao = 9996,
		NPRequestTypeLoginWithGPlus = 9997,
		NPRequestTypeLoginWithFB = 9998,
		/// <summary>
		/// NPRequestTypeLoginWithGuest shares 9999 with NPLoginTypeGuest.
		/// </summary>
		NPRequestTypeLoginWithGuest = 9999,
		NPRequestTypeGetLoginType = 10000,
	}

	public enum NPSnsType
	{
		NPSnsTypeFaceBook = 101,
		NPSnsTypeTwitter = 102,
		NPSnsTypeGooglePlus = 103,
	}
}
