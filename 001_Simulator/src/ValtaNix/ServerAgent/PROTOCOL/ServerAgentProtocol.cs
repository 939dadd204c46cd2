/*
 * Monitoring and agent-registration messages, grouped by the command ranges MS, SM and SA. Per the
 * direction notes, a server sends SA_SET_AGENT_REQ carrying its SERVER_INIT_INFO and gets back a
 * ServerKey and a NotifySec value. The five SM notifications for game state, frame rates, database
 * latency, event logs and network counters each lead with a ServerKey sized by LENGTH_SERVER_KEY.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.ServerAgent.PROTOCOL
{
    /// <summary>
    /// Within each range, a member without a value takes the previous plus one: MS_TIMER_NFY is
    /// 2601, SM_SERVER_DBL_NFY 6206, SM_INCREASE_NRU_REQ 6214, SM_NEWDAY_DAU_NFY 6215,
    /// END_SM_PACKET 6216, and the SA members 6401–6403.
    /// </summary>
    public enum COMMAND : ushort
    {
        BEGIN_MS_PACKET     = 2600,
        MS_TIMER_NFY,  //MS → ServerAgent
        END_MS_PACKET,


        BEGIN_SM_PACKET = 6200,
        SM_SERVER_GAMEINFO_NFY = 6202,  //ServerAgent → MS
        SM_SERVER_FPS_NFY = 6205,  //ServerAgent → MS
        /// <summary>
        /// Its value follows SM_SERVER_FPS_NFY, so changing 6205 moves this one too.
        /// </summary>
        SM_SERVER_DBL_NFY, //ServerAgent → MS
        SM_SERVER_EVENT_LOG_NFY = 6208, //ServerAgent → MS
        SM_SERVER_TLNET2_NFY = 6211,
        SM_INCREASE_DAU_REQ = 6213,  //Server → ServerAgent
        SM_INCREASE_NRU_REQ,  //Server → ServerAgent
        SM_NEWDAY_DAU_NFY,  //ServerAgent → Server
        END_SM_PACKET,


        BEGIN_SA_PACKET = 6400,
        SA_SET_AGENT_REQ,  //Server → ServerAgent
        SA_SET_AGENT_ACK,  //Server ← ServerAgent
        END_SA_PACKET,
    }

    public static class Constants
    {
        /// <summary>
        /// Header sizes, packet maximum and CHK bytes hold the same values as in the billing and
        /// agent protocol constants.
        /// </summary>
        public const ushort HEADER_SIZE = 5;
        public const ushort HEADER_EX_SIZE = 7;
        public const ushort PACKET_MAX_SIZE = 65535;
        public const byte CHK1 = 94;
        public const byte CHK2 = 124;

        /// <summary>
        /// 32 + 8 = 40; every ServerKey that carries a Length attribute uses this.
        /// </summary>
        public const int LENGTH_SERVER_KEY = 32 + 8;
        public const int LENGTH_SERVERNAME = 20;
        public const int LENGTH_SERVERTYPE = 20;


        public const int LENGTH_PATH = 512;
        public const int LENGTH_ARGS = 64;
        public const int LENGTH_VERSION = 20;
        public const int LENGTH_BUILDTIME = 64;
        public const int LENGTH_IPADDRESS = 20;
        public const int LENGTH_DATETIME = 20;
        /// <summary>
        /// LEGNTH_STRING, 512, sizes the event log text.
        /// </summary>
        public const int LEGNTH_STRING = 512;

        /// <summary>
        /// Implicit numbering runs from Unknown = 0 to Ready = 10.
        /// </summary>
        public enum ServerCondition : int
        {
            Unknown = 0,
            VeryGood,
            Good,
            Normal,
            Busy,
            VeryBusy,
            Overflow,
            NotConnect,
            Maintenance,
            NewServer,
            Ready
        }

        /// <summary>
        /// SUB_LIMIT (100) fixes the capacity of SubDbLatencies and SubFrames; INVALID_DBL equals
        /// ushort.MaxValue, 65535, the top of DbLatency's range; USER_VAR_MAX (5) fixes UsersVar.
        /// </summary>
        public const int SUB_LIMIT = 100;
        public const ushort INVALID_DBL = ushort.MaxValue;
        public const int USER_VAR_MAX = 5;
    }

    public struct MS_TIMER_NFY
    {
        public PredefineID nTimerID;
        /// <summary>
        /// As an int-backed enum, nTimerID can hold any int, not only the named 1 and 100.
        /// </summary>
        public enum PredefineID : int
        {
            ID_NEWDAY = 1,
            ID_USER_DEFINE = 100
        }
    }

    public enum EVENT_LOG_TYPE
    {
        /// <summary>
        /// EVENT_LOG_NONE takes 0 implicitly; the rest are spaced apart at 1, 100, 1000 and 2000.
        /// </summary>
        EVENT_LOG_NONE,
        EVENT_LOG_SYSTEM_NOTIFY = 1,
        EVENT_LOG_WARNING = 100,
        EVENT_LOG_ERROR_OCCUR = 1000,
        EVENT_LOG_SOLVED = 2000
    }

    /// <summary>
    /// Three four-byte fields, 12 bytes per entry in memory; SubFrames is sized for SUB_LIMIT of
    /// these.
    /// </summary>
    public struct FRAME_INFO
    {
        public uint ThreadID;
        public uint FrameCount;
        public float FPS;
    }

    public struct GAME_NOTIFY
    {
        public int Condition;
        public ushort Users;
        public ushort FPS;
        [Length(Constants.USER_VAR_MAX)]
        public ushort[] UsersVar;
    }

    public struct SA_SET_AGENT_ACK
    {
        [Length(Constants.LENGTH_SERVER_KEY)]
        public string ServerKey;
        public int NotifySec;
    }

    public struct SA_SET_AGENT_REQ
    {
        [Length(Constants.LENGTH_SERVERNAME)]
        public string ServerName;

        public SERVER_INIT_INFO ServerInfo;
    }

    public struct SERVER_INIT_INFO
    {
        public int PID;

        [Length(Constants.LENGTH_SERVERTYPE)]
        public string ServerType;

        [Length(Constants.LENGTH_PATH)]
        public string ExecPath;

        [Length(Constants.LENGTH_ARGS)]
        public string ExecArgs;

        [Length(Constants.LENGTH_VERSION)]
        public string ExecVersion;

        [Length(Constants.LENGTH_BUILDTIME)]
        public string ExecBuildTime;

        [Length(Constants.LENGTH_IPADDRESS)]
        public string ServerIP;

        [Length(Constants.LENGTH_DATETIME)]
        public string StartTime;
    }

    public struct SM_INCREASE_DAU_REQ
    {
        public string ServerKey;

        public int increaseCount;
    }

    public struct SM_INCREASE_NRU_REQ
    {
        public string ServerKey;
        public int increaseCount;
    }

    public struct SM_NEWDAY_DAU_NFY
    {
        public string ServerKey;
        public int newDayDAU;
    }

    public struct SM_SERVER_DBL_NFY
    {
        [Length(Constants.LENGTH_SERVER_KEY)]
        public string ServerKey;

        public ushort DbLatency;

        public ushort SubCount;

        [Length(ValtaNix.ServerAgent.PROTOCOL.Constants.SUB_LIMIT)]
        public ushort[] SubDbLatencies;
    }

    public struct SM_SERVER_EVENT_LOG_NFY
    {
        [Length(Constants.LENGTH_SERVER_KEY)]
        public string ServerKey;

        public EVENT_LOG_TYPE eventType;

        /// <summary>
        /// C# structs default to sequential layout, so removing this field changes the offset of
        /// every later field.
        /// </summary>
        public int __dummy;

        [Length(ValtaNix.ServerAgent.PROTOCOL.Constants.LEGNTH_STRING)]
        public string log;
    }

    public struct SM_SERVER_FPS_NFY
    {
        [Length(Constants.LENGTH_SERVER_KEY)]
        public string ServerKey;

        public uint FrameCount;

        public float FPS;

        /// <summary>
        /// Removing this ushort likewise shifts SubCount and SubFrames.
        /// </summary>
        public ushort __dummy;

        public ushort SubCount;

        [Length(ValtaNix.ServerAgent.PROTOCOL.Constants.SUB_LIMIT)]
        public FRAME_INFO[] SubFrames;
    }

    public struct SM_SERVER_GAMEINFO_NFY
    {
        [Length(Constants.LENGTH_SERVER_KEY)]
        public string ServerKey;

        public GAME_NOTIFY GameNotify;
    }

    public struct SM_SERVER_TLNET2_NFY
    {
        [Length(Constants.LENGTH_SERVER_KEY)]
        public string ServerKey;

        public TLNET_MONITORING_INFO MonitoringInfo;
    }

    /// <summary>
    /// Fourteen four-byte counters, 13 of them int and ThreadStatus a uint, 56 bytes in sequential
    /// order.
    /// </summary>
    public struct TLNET_MONITORING_INFO
    {
        public int WaitDispatch;
        public int Dispatched;
        public int Connections;
        public int UsedPackets;
        public int UsedMemory;
        public uint ThreadStatus;
        public int InPacketGatheringFull;
        public int InPacketGatheringFullInner;
        public int InPacketGatheringTimeout;
        public int InPacketGatheringTimeoutInner;
        public int DispatchedInner;
        public int InPackets;
        public int OutPackets;
        public int DbLog;
    }
}//namespace
