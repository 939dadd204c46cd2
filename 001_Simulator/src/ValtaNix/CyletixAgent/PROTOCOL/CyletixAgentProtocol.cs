/*
 * Play-lock token and reward messages with their command numbers and size constants. The token,
 * request key and quest key strings are sized through Constants. NP_PLAYLOCK_REWARD_REQ bundles
 * user, request key, token, quest key and a session number in one message.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.CyletixAgent.PROTOCOL
{
    public struct CN_PLAYLOCK_REWARD_ACK
    {
        public int resultCode;
        public bool result;

        [Length(Constants.LENGTH_PLAYLOCK_QUESTKEY)]
        public string questKey;
    }

    public struct CN_PLAYLOCK_REWARD_REQ
    {
        public long userSN;

        /// <summary>
        /// The literal 32 + 1 equals LENGTH_PLAYLOCK_QUESTKEY (33), which sizes the same field in
        /// the ack; changing the constant leaves this one behind.
        /// </summary>
        [Length(32 + 1)]
        public string questKey;
    }

    public struct CN_PLAYLOCK_TOKEN_SET_NFY
    {
        public long userSN;

        [Length(Constants.LENGTH_PLAYLOCK_TOKEN)]
        public string token;
    }

    public enum COMMAND : ushort
    {
        /// <summary>
        /// Members after BEGIN_PACKET count up implicitly from 7501 to 7505, with END_PACKET at
        /// 7506, so inserting or reordering renumbers every later command.
        /// </summary>
        BEGIN_PACKET                = 7500,

        CN_PLAYLOCK_TOKEN_SET_NFY, //Cn ← Np

        CN_PLAYLOCK_REWARD_REQ,    //Cn ← Server
        CN_PLAYLOCK_REWARD_ACK,    //Cn → Server
      
        NP_PLAYLOCK_REWARD_REQ,

        CN_NEXONAGENT_END_NFY,    //Cn ← Server
        
        END_PACKET
    }

    public static class Constants
    {
        public const ushort HEADER_SIZE = 5;
        public const ushort HEADER_EX_SIZE = 7;
        public const ushort PACKET_MAX_SIZE = 65535;
        public const byte   CHK1 = 94;
        public const byte   CHK2 = 124;

        /// <summary>
        /// Worked values: request key 40, token 33, quest key 33.
        /// </summary>
        public const int LENGTH_PLAYLOCK_REQUEST_KEY    = 32 + 8;
        public const int LENGTH_PLAYLOCK_TOKEN          = 32 + 1;
        public const int LENGTH_PLAYLOCK_QUESTKEY       = 32 + 1;
    }

    public struct NP_PLAYLOCK_REWARD_REQ
    {
        public long userSN;

        [Length(Constants.LENGTH_PLAYLOCK_REQUEST_KEY)]
        public string requestKey;

        [Length(Constants.LENGTH_PLAYLOCK_TOKEN)]
        public string token;

        [Length(Constants.LENGTH_PLAYLOCK_QUESTKEY)]
        public string questKey;

        public int m_session;
    }

    public enum PACKETERRORTYPE
    {
        SENDERR,
        RECVERR
    }

}//namespace 
