/*
 * Message layouts, command numbers and size constants for client, billing and game server traffic.
 * Each struct here shares its name with a COMMAND member. Its string fields carry Length
 * attributes from the serialization namespace that give their sizes, mostly as literals and
 * sometimes through Constants.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.BillingServer.PROTOCOL
{
    public struct CB_CONSUME_NFY
    {
        [Length(100)]
        public string ProductID;
        public int    mSession;
    }

    public struct CB_ERROR_NFY
    {
        public long   ErrorCode;
        [Length(50)]
        public string ErrorMsg;
    }

    public struct CB_GETOTPKEY_ACK
    {
        /// <summary>
        /// LENGTH_AUTH_KEY and LENGTH_OTP_KEY are both 36 + 1 = 37, so this field matches either
        /// today; changing one constant alone would split them.
        /// </summary>
        [Length(ValtaNix.BillingServer.PROTOCOL.Constants.LENGTH_AUTH_KEY)]
        public string OTPKEY;

        [Length(100)]
        public string ProductID;
    }

    /// <summary>
    /// Names two users: the requester's HashID and UserSN, and a second pair suffixed _Target.
    /// </summary>
    public struct CB_GETOTPKEY_REQ
    {
        public int    BillingType;

        /// <summary>
        /// HashID is sized by the literal 64 rather than LENGTH_HASH_ID (20*2 + 1 = 41), here and
        /// in every other billing message.
        /// </summary>
        [Length(64)]
        public string HashID;
        public long   UserSN;

        [Length(64)]
        public string HashID_Target;
        public long   UserSN_Target;

        [Length(100)]
        public string MarketType;

        [Length(100)]
        public string ProductID;
    }

    public struct CB_GETPUBLICKEY_ACK
    {
        [Length(1024)]
        public string PublicKey;

        [Length(5000)]
        public string ItemList;
    }

    public struct CB_GETPUBLICKEY_REQ
    {
        [Length(100)]
        public string MarketType;
    }

    public struct CB_INVENTORY_REQ
    {
        [Length(64)]
        public string HashID;
        public long   UserSN;

        [Length(50)]
        public string ServerIdentify;

        [Length(ValtaNix.BillingServer.PROTOCOL.Constants.LENGTH_AUTH_KEY)]
        public string OTPKEY;

        [Length(100)]
        public string MarketType;

        [Length(100)]
        public string ProductID;
        public int    bType;
        public int    bValue;

        /// <summary>
        /// Receipt and Signature are the largest strings at 6000 each, giving this request 12000 of
        /// declared string length from those two alone.
        /// </summary>
        [Length(6000)]
        public string Receipt;

        [Length(6000)]
        public string Signature;
    }

    public struct CB_LOG_NFY
    {
        [Length(64)]
        public string HashID;
        public long   UserSN;

        [Length(50)]
        public string ServerIdentify;

        /// <summary>
        /// MarketType is sized 20 in the log and promo messages but 100 in every request.
        /// </summary>
        [Length(20)]
        public string MarketType;

        [Length(100)]
        public string ItemID;
        public int    code;

        [Length(200)]
        public string msg;
    }

    public struct CB_PROMO_NFY
    {
        [Length(64)]
        public string HashID;
        public long   UserSN;

        [Length(50)]
        public string ServerIdentify;

        [Length(20)]
        public string MarketType;

        [Length(100)]
        public string ItemID;
        public int    bType;
        public int    bValue;

        [Length(6000)]
        public string Receipt;

        [Length(6000)]
        public string Signature;
    }

    public struct CB_VERIFIED_REQ
    {
        [Length(64)]
        public string HashID;
        public long   UserSN;

        [Length(50)]
        public string ServerIdentify;

        [Length(ValtaNix.BillingServer.PROTOCOL.Constants.LENGTH_AUTH_KEY)]
        public string OTPKEY;

        [Length(100)]
        public string MarketType;

        [Length(100)]
        public string ProductID;
        public int    bType;
        public int    bValue;

        [Length(6000)]
        public string Receipt;

        [Length(6000)]
        public string Signature;
    }

    /// <summary>
    /// Command IDs fit in a ushort and run from 100 to 161; BEGIN + 1 and + 2 give 101 and 102,
    /// BG_BEGIN + 1 and + 2 give 151 and 152, and the rest are literal.
    /// </summary>
    public enum COMMAND : ushort
    {
        BEGIN = 100,

        // Client ↔ Billing
        TEST_ECHO_REQ = BEGIN + 1,
        TEST_ECHO_ACK = BEGIN + 2,
        TEST_DB = 103,

        SU_TEST_REQ = 104,
        SU_TEST_ACK = 105,

        CB_GETPUBLICKEY_REQ = 106,
        CB_GETPUBLICKEY_ACK = 107,

        CB_GETOTPKEY_REQ = 108,
        CB_GETOTPKEY_ACK = 109,

        CB_VERIFIED_REQ = 110,
        CB_INVENTORY_REQ = 111,
        CB_CONSUME_NFY = 112,

        // Client's OFF Notify
        CB_OFF_NFY = 113,

        CB_ERROR_NFY = 114,

        // Billing ↔ Game
        BG_BEGIN = 150,
        BG_ITEM_VERIFIED_REQ = BG_BEGIN + 1,
        BG_ITEM_VERIFIED_ACK = BG_BEGIN + 2,
        BG_SERVER_INFO_REQ = 153,
        BG_SERVER_INFO_ACK = 154,

        BG_ERROR_NFY = 155,
        BG_END = 156,

        /// <summary>
        /// These four sit above BG_END (156), so a check against the BG_BEGIN–BG_END window leaves
        /// them out.
        /// </summary>
        CB_LOG_NFY = 157,
        BG_LOG_NFY = 158,
        CB_PROMO_NFY = 159,
        PROTOCOL_END = 160,
        REAL_END = 161
    }

    public static class Constants
    {
        /// <summary>
        /// HEADER_EX_SIZE is two more than HEADER_SIZE, and PACKET_MAX_SIZE equals ushort.MaxValue.
        /// </summary>
        public const ushort HEADER_SIZE = 5;
        public const ushort HEADER_EX_SIZE = 7;
        public const ushort PACKET_MAX_SIZE = 65535;
        public const byte CHK1 = 94;
        public const byte CHK2 = 124;

        /// <summary>
        /// Worked values: LENGTH_USER_ID 129, LENGTH_USER_PW 41, LENGTH_HASH_ID 41,
        /// LENGTH_PUSH_TOKEN 513, both keys 37, LENGTH_WORLDLIST and LENGTH_STORE_NAME 17,
        /// LENGTH_SERVERLIST_INFO 26, LENGTH_WORLD_TYPE 2.
        /// </summary>
        public const int LENGTH_USER_ID = 64*2 + 1;
        public const int LENGTH_USER_PW = 20*2 + 1;
        public const int LENGTH_HASH_ID = 20*2 + 1;
        public const int LENGTH_PUSH_TOKEN = 256*2 + 1;
        public const int LENGTH_AUTH_KEY = 36 + 1;
        public const int LENGTH_OTP_KEY = 36 + 1;
        public const int LENGTH_WORLDLIST = 16 + 1;
        public const int LENGTH_SERVERLIST_INFO = 25 + 1;
        public const int LENGTH_WORLD_TYPE = 1 + 1;
        public const int LENGTH_STORE_NAME = 16 + 1;

        public const int SERVERLISTMAX = 30;
    }

    public enum OTP_EXTRATYPE
    {
        USER_FACE = 0,
        ALLI_FACE = 1,
    }

    public enum PACKETERRORTYPE
    {
        SENDERR,
        RECVERR,
        RECONNECTERR
    }

    /// <summary>
    /// data is sized by LENGTH_OTP_KEY, which is 37.
    /// </summary>
    public struct SU_TEST_ACK
    {
        [Length(Constants.LENGTH_OTP_KEY)]
        public string data;
    }

}//namespace
