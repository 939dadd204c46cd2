/*
 * Enumerates login platform kinds and the player's client platform, each starting at NONE = 0 with
 * later members numbered implicitly, so inserting one shifts every later value.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
    public enum eAuthPlatformType
    {
        AUTH_PLATFORMTYPE_NONE = 0,
        AUTH_PLATFORMTYPE_TELDETEC,
        AUTH_PLATFORMTYPE_FACEBOOK,
        AUTH_PLATFORMTYPE_NEXONPLAY,
        AUTH_PLATFORMTYPE_BAND,
        AUTH_PLATFORMTYPE_KAKAO,
        AUTH_PLATFORMTYPE_GOOGLEPLAY,
        AUTH_PLATFORMTYPE_CHUKONG,
        AUTH_PLATFORMTYPE_LINE,
        AUTH_PLATFORMTYPE_GUEST,
        AUTH_PLATFORMTYPE_WELVIVIK,
        /// <summary>
        /// Equals the number of members before it, 11, since numbering runs 0–10.
        /// </summary>
        AUTH_PLATFORMTYPE_MAX,
    };

    public enum ePlayerPlatformType                          //< 사용 플랫폼 정보
    {
        PLAYER_PLATFORMTYPE_NONE = 0,
        PLAYER_PLATFORMTYPE_WEBPLAYER,      //< WebPlayer - WebGL
        PLAYER_PLATFORMTYPE_AND,            //< Android
        PLAYER_PLATFORMTYPE_IOS,            //< iOS
        /// <summary>
        /// Equals 4 the same way, after NONE through IOS at 0–3.
        /// </summary>
        PLAYER_PLATFORMTYPE_MAX
    };
}//namespace
