/*
 * Builds request packets for the auth server and writes them to the parent connector's socket.
 * Each public send_ method fills one PROTOCOL packet and calls Send. Where a password or ID must
 * be hashed, it first turns that text into a SHA-1 hex string. Send holds a lock, records the
 * packet for ReSend, and writes a 5-byte header followed by the RawSerializer body. When the
 * connection is down or a write throws, Send retries every 500 ms. Each request whose command name
 * does not end in "_NFY" starts the connector's timeout check, which Receiver stops when a reply
 * arrives.
 */
using System;
using System.Net.Sockets;
using System.Diagnostics;
using System.IO;
using ValtaNix.Net.Serialization;

using System.Security;
using System.Security.Cryptography;
using System.Text;


namespace ValtaNix.AuthServer
{
    /// <summary>
    /// Sends packets to a server.
    /// </summary>
    internal class Sender
    {
        /// <summary>
        /// Statistics about the sender.
        /// </summary>
        private class StatsInfo
        {
            /// <summary>
            /// Set once in the constructor and never updated here, so Delta measures time since
            /// construction.
            /// </summary>
            private DateTime _last;

            public int inPackets;
            public int outPackets;
            public int dispatched;
            public int processed;

            public StatsInfo()
            {
                _last = DateTime.Now;

                inPackets = 0;
                outPackets = 0;
                dispatched = 0;
                processed = 0;
            }

            public double Delta
            {
                // Ten million ticks make one second, so Delta is the inverse of the elapsed
                // seconds; 2 seconds elapsed gives 0.5.
                get { return 10000000.0 / (DateTime.Now - _last).Ticks; }
            }
        }

        private Connector _parent = null;

        /// <summary>
        /// Name of the server.
        /// </summary>
        private string _serverName = null;

        /// <summary>
        /// Type of the server.
        /// </summary>
        private string _serverType = null;

        /// <summary>
        /// The authorization key of the server.
        /// </summary>
        private string _serverKey = null;


        /// <summary>
        /// Stats information for the server.
        /// </summary>
        private StatsInfo _lastStats = null;

		private AuthServerHandler _handler = null;


        /// <summary>
        /// Initializes a new instance of the Sender class.
        /// </summary>
        public Sender(Connector parent, string serverName, string serverType, AuthServerHandler handler)
        {
            _parent = parent;
            // Names are stored lower-cased; a null serverName or serverType throws
            // NullReferenceException here.
            _serverName = serverName.ToLower();
            _serverType = serverType.ToLower();
            // Starts empty; only the ServerKey setter changes it.
            _serverKey = string.Empty;
            _lastStats = new StatsInfo();
			
			_handler = handler;
        }

        public string ServerKey
        {
            get { return _serverKey; }
            set { _serverKey = value; }
        }

         private int UsedMemory
        {
            // Peak working set of this process in KiB (bytes divided by 1024), truncated to int.
            get { return (int)(Process.GetCurrentProcess().PeakWorkingSet64 / 1024); }
        }
        
        /** App에서 콜함수는 아래와 같습니다 **/
        public void send_SU_Member_Ins_REQ(string id, string pw, int platform, int authPlatform , string deviceID, long userSN)
        {
            // The password never goes out as given: its UTF-8 bytes are SHA-1 hashed to 20 bytes,
            // written as 40 hex digits.
            PROTOCOL.SU_Member_Insert_REQ packetData = new PROTOCOL.SU_Member_Insert_REQ();
            SHA1 sha1 = SHA1.Create();
            StringBuilder builder = new StringBuilder();
            foreach (Byte code in sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(pw)))
            {
                // "x2" gives two lowercase hex digits per byte, e.g. 0x0A becomes "0a", so the
                // string length stays fixed at 40.
                builder.Append(code.ToString("x2"));
            }

            packetData.uid = id;
            // Upper-cased here, so byte 0xAB is sent as "AB".
            packetData.pwd = builder.ToString().ToUpper();
            packetData.nPlatForm = platform;
            packetData.authPlatform = authPlatform;
            packetData.deviceID = deviceID;
            packetData.userSN = userSN;

            Send(PROTOCOL.COMMAND.SU_Member_Insert_REQ, packetData);
        }

        public void send_SU_Member_Auth_REQ(string id, string pw, int authPlatform, string deviceID)
        {
            // Same SHA-1 hex and upper-case step as the member-insert request.
            PROTOCOL.SU_Member_Auth_REQ packetData = new PROTOCOL.SU_Member_Auth_REQ();
            SHA1 sha1 = SHA1.Create();
            StringBuilder builder = new StringBuilder();
            foreach (Byte code in sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(pw)))
            {
                builder.Append(code.ToString("x2"));
            }

            packetData.uid = id;
            packetData.pwd = builder.ToString().ToUpper();
            packetData.authPlatform = authPlatform;
            packetData.deviceID = deviceID;

            Send(PROTOCOL.COMMAND.SU_Member_Auth_REQ, packetData);
        }

	
		/// <summary>
		/// The auth key is sent as given, without hashing.
		/// </summary>
		public void send_SU_AuthKeyCheck_REQ(string authkey, long userSN)
		{
			ValtaNix.AuthServer.PROTOCOL.SU_AuthkeyCheck_REQ packet = new ValtaNix.AuthServer.PROTOCOL.SU_AuthkeyCheck_REQ();

            packet.userSN = userSN;
            packet.authkey = authkey;

            Send(PROTOCOL.COMMAND.SU_AuthkeyCheck_REQ, packet);
		}

        public void send_SU_PasswordSearchSet_REQ(string id)
        {
            PROTOCOL.SU_PasswordSearchSet_REQ packetData =
                          new PROTOCOL.SU_PasswordSearchSet_REQ();
            packetData.uid = id;

            Send(PROTOCOL.COMMAND.SU_PasswordSearchSet_REQ, packetData);


        }

        /// <summary>
        /// The request carries no fields; only the command tells the server what is asked.
        /// </summary>
        public void send_SU_Board_PGList_REQ()
        {

            PROTOCOL.SU_Board_PGList_REQ packetData =
                           new PROTOCOL.SU_Board_PGList_REQ();

            Send(PROTOCOL.COMMAND.SU_Board_PGList_REQ, packetData);
        }

        public void send_SU_Login_Bypass_Sel_List_REQ(long userSN)
        {
            PROTOCOL.SU_Login_Bypass_Sel_List_REQ packetData =
                          new PROTOCOL.SU_Login_Bypass_Sel_List_REQ();
            packetData.userSN = userSN;

            Send(PROTOCOL.COMMAND.SU_Login_Bypass_Sel_List_REQ, packetData);


        }

        public void send_SU_WorldList_Get_REQ(long userSN)
        {
            PROTOCOL.SU_WorldList_Get_REQ packetData =
                          new PROTOCOL.SU_WorldList_Get_REQ();
            packetData.userSN = userSN;


            Send(PROTOCOL.COMMAND.SU_WorldList_Get_REQ, packetData);

        }

        public void send_SU_ServerList_Get_REQ(Int16 worldID)
        {
            PROTOCOL.SU_ServerList_Get_REQ packetData =
                          new PROTOCOL.SU_ServerList_Get_REQ();
            packetData.worldID = worldID;

            Send(PROTOCOL.COMMAND.SU_ServerList_Get_REQ, packetData);

        }

        public void send_SU_OTP_Auth_Set_REQ( string id, long userSN,int authPlatform, string worldType, PROTOCOL.OTP_EXTRATYPE ExtraType)
        {
            PROTOCOL.SU_OTP_Auth_Set_REQ packetData =
                          new PROTOCOL.SU_OTP_Auth_Set_REQ();
            packetData.userID = id;
            packetData.userSN = userSN;
            packetData.authplatform = authPlatform;
            packetData.worldType = worldType;
            // ExtraType is sent as the PROTOCOL.OTP_EXTRATYPE value the caller passes.
            packetData.ExtraType = ExtraType;


            Send(PROTOCOL.COMMAND.SU_OTP_Auth_Set_REQ, packetData);

        }

        /// <summary>
        /// Its command ends in "_NFY", so Send does not start a response timeout for it.
        /// </summary>
        public void send_SU_Auth_End_NFY()
        {
            PROTOCOL.SU_Auth_End_NFY packetData = new ValtaNix.AuthServer.PROTOCOL.SU_Auth_End_NFY();

            Send(PROTOCOL.COMMAND.SU_Auth_End_NFY, packetData);
        }

        public void send_SU_PushToken_Set_REQ(System.Int64 userSN, string hashID, string pushToken)
        {
            PROTOCOL.SU_PushToken_Set_REQ packetData = new PROTOCOL.SU_PushToken_Set_REQ();
            SHA1 sha1 = SHA1.Create();
            StringBuilder builder = new StringBuilder();
            // Here the hashed value is hashID, not a password, using the same SHA-1 hex encoding.
            foreach (Byte code in sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(hashID)))
            {
                builder.Append(code.ToString("x2"));
            }

            packetData.userSN = userSN;
            // Lower-cased, unlike the upper-cased password hashes in the login and insert
            // requests.
            packetData.hashID = builder.ToString().ToLower();
            packetData.pushToken = pushToken;

            Send(PROTOCOL.COMMAND.SU_PushToken_Set_REQ, packetData);

        }

        public void send_SU_OTP_Region_School_Set_REQ(System.Int64 userSN, string nickName, Int32 schoolID, Int32 authLevel,Int32 worldID)
        {
            PROTOCOL.SU_OTP_Region_School_Set_REQ packetData =
                          new PROTOCOL.SU_OTP_Region_School_Set_REQ();
            packetData.userSN = userSN;
            packetData.nickName = nickName;
            packetData.schoolID = schoolID;
            packetData.authLevel = authLevel;
            packetData.worldID = worldID;


            Send(PROTOCOL.COMMAND.SU_OTP_Region_School_Set_REQ, packetData);

        }

        public void send_SU_Member_Check_Get_REQ(string id)
        {
            PROTOCOL.SU_Member_Check_Get_REQ packetData =
                          new PROTOCOL.SU_Member_Check_Get_REQ();
            packetData.id = id;

            Send(PROTOCOL.COMMAND.SU_Member_Check_Get_REQ, packetData);

        }
        public void send_SU_Member_Login_info_Change_REQ(System.Int64 userSN, string id, string pw, Int32 authPlatform)
        {
            PROTOCOL.SU_Member_Login_info_Change_REQ packetData = new PROTOCOL.SU_Member_Login_info_Change_REQ();
            SHA1 sha1 = SHA1.Create();
            StringBuilder builder = new StringBuilder();
            foreach (Byte code in sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(pw)))
            {
                builder.Append(code.ToString("x2"));
            }

            packetData.userSN = userSN;
            packetData.uid = id;
            // This password hash is lower-cased, so the same password gives "ab…" here but "AB…"
            // in send_SU_Manual_Login_REQ.
            packetData.pwd = builder.ToString().ToLower();
            packetData.authplatform = authPlatform;



            Send(PROTOCOL.COMMAND.SU_Member_Login_info_Change_REQ, packetData);

        }

        public void send_SU_Check_APK_Patch_REQ(Int32 masterLevel, Int32 APKVersion)
        {
            PROTOCOL.SU_Check_APK_Patch_REQ packetData =
                           new PROTOCOL.SU_Check_APK_Patch_REQ();
            packetData.masterLevel = masterLevel;
            packetData.clientVersion = APKVersion;

            Send(PROTOCOL.COMMAND.SU_Check_APK_Patch_REQ, packetData);

        }

        public void send_SU_EXTRA_DATA_REQ(string section,string column)
        {
            PROTOCOL.SU_EXTRA_DATA_REQ packetData =
                           new PROTOCOL.SU_EXTRA_DATA_REQ();
            packetData.section =section;
            packetData.column = column;

            Send(PROTOCOL.COMMAND.SU_EXTRA_DATA_REQ, packetData);

        }

        public void send_SU_Manual_Login_REQ(string userID, string pw, int authPlatform, int platform, string deviceID, int clientVersion,string extraDataSection, string extraDataColumn)
        {
            PROTOCOL.SU_MANUAL_LOGIN_REQ packetData = new PROTOCOL.SU_MANUAL_LOGIN_REQ();
            // Same SHA-1 hex and upper-case step as the other password requests.
            SHA1 sha1 = SHA1.Create();
            StringBuilder builder = new StringBuilder();
            foreach (Byte code in sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(pw)))
            {
                builder.Append(code.ToString("x2"));
            }

            packetData.userID = userID;
            packetData.pwd = builder.ToString().ToUpper();
            packetData.authPlatform = authPlatform;
            packetData.platform = platform;
            packetData.deviceID = deviceID;
            packetData.clientVersion = clientVersion;
            packetData.extraDataSection = extraDataSection;
            packetData.extraDataColumn = extraDataColumn;

            // MANUAL_LOGIN does not end in "_NFY", so this request starts the response timeout.
            Send(PROTOCOL.COMMAND.SU_MANUAL_LOGIN_REQ, packetData);
        }

        /// <summary>
        /// Auto login sends the stored authkey and userSN instead of an ID and password.
        /// </summary>
        public void send_SU_Auto_Login_REQ(string authkey, long userSN, int clientVersion, string extraDataSection, string extraDataColumn)
        {
            PROTOCOL.SU_AUTO_LOGIN_REQ packetData = new PROTOCOL.SU_AUTO_LOGIN_REQ();

            packetData.authkey = authkey;
            packetData.userSN = userSN;
            packetData.clientVersion = clientVersion;
            packetData.extraDataSection = extraDataSection;
            packetData.extraDataColumn = extraDataColumn;

            Send(PROTOCOL.COMMAND.SU_AUTO_LOGIN_REQ, packetData);
        }

        public void send_SU_SERVERINFO_REQ(Int64 userSN)
        {
            PROTOCOL.SU_SERVERINFO_REQ packetData = new PROTOCOL.SU_SERVERINFO_REQ();
            packetData.userSN = userSN;

            Send(PROTOCOL.COMMAND.SU_SERVERINFO_REQ, packetData);

        }

        public void send_SU_Nation_Set_REQ(Int64 userSN , string nationStr)
        {
            // The method name says REQ, but it sends the SU_Nation_Set_NFY command, so no response
            // timeout is started.
            PROTOCOL.SU_Nation_Set_NFY packetData = new PROTOCOL.SU_Nation_Set_NFY();

            packetData.userSN = userSN;
            packetData.nation = nationStr;

            Send(PROTOCOL.COMMAND.SU_Nation_Set_NFY, packetData);
        }

        public void Send_SU_Push_Terms_NFY(string deviceID)
        {
            PROTOCOL.SU_Push_Terms_NFY packetData = new PROTOCOL.SU_Push_Terms_NFY();

            packetData.deviceID = deviceID;

            // An NFY command, sent without starting the timeout check.
            Send(PROTOCOL.COMMAND.SU_Push_Terms_NFY, packetData);

        }

		/// <summary>
		/// Set on every Send, even one that later fails, so ReSend repeats the most recent attempt
		/// with the same object.
		/// </summary>
		private object lastSendPacket = null;
        private PROTOCOL.COMMAND lastSendcommand;

        /// <summary>
        /// Before any Send, the command is the enum's default 0, which fails the range check in
        /// Send, so nothing is written.
        /// </summary>
        public void ReSend()
        {
            Send(lastSendcommand, lastSendPacket);
            
        }


        private void Send(PROTOCOL.COMMAND command, object packet)
        {
            // The lock serializes Send and ReSend across threads, so one packet's header and body
            // are not interleaved with another's.
            lock (this)
            {
				lastSendPacket = packet;
                lastSendcommand = command;

                // Retry counter shared by both failure paths below; nCount++ < 10 allows 10
                // retries, so up to 11 attempts and about 5 seconds of sleeping.
                int nCount = 0;

            SEND_LABEL:
                //Socket 연결 유무를 판단한다.
                if (_parent.Established)
                {
                    // The body must fit in 4096 bytes; a MemoryStream over a fixed array cannot
                    // grow beyond it.
                    byte[] BodyBuffer = new byte[4096];

                    byte[] HeaderBuffer = null;
                    UInt16 size;
                    // Only commands strictly between 7000 and 7041 are framed; any other command
                    // is dropped.
                    if (7000 < (UInt16)command && (UInt16)command < 7041)
                    {
                        HeaderBuffer = new byte[5];
                        size = SerializePacket(BodyBuffer, packet);
                        SerializeHeader(HeaderBuffer, (ushort)size, (ushort)command);
                    }
                    else
                    {
                        // Out-of-range commands return without logging, error reporting or a
                        // timeout start.
                        return;
                    }

                    try
                    {
                        // The header and body go out as two Send calls; a body of size 0 sends the
                        // header alone.
                        _parent.Sock.Send(HeaderBuffer);
                        if (size > 0)
                        {
                            _parent.Sock.Send(BodyBuffer, size, SocketFlags.None);
                        }

						_parent.WriteLog(Connector.LOGTYPE.SS, string.Format("{0}", (ushort)command));
                        // The NFY naming convention marks one-way messages: every other command
                        // expects a reply and arms the timeout that Receiver clears.
                        if (false == command.ToString().EndsWith("_NFY"))
                        {
                            _parent.StartTimeoutCheck();
                        }
                    }
                    catch (Exception)
                    {
                        // A throwing write is retried after 500 ms; the whole packet is serialized
                        // and sent again from the header.
                        if (nCount++ < 10)
                        {
                            System.Threading.Thread.Sleep(500);
                            goto SEND_LABEL;
                        }
                        else
                        {
                            _parent.WriteLog(Connector.LOGTYPE.SF, string.Format("{0}",(ushort)command));
                            _parent.Handle.Occur_PacketError(ValtaNix.AuthServer.PROTOCOL.PACKETERRORTYPE.SENDERR);
                        }
                    }
                }
                else if (nCount++ < 10)
                {
                    // Not connected yet: wait 500 ms and check again, sharing the same retry
                    // count.
                    System.Threading.Thread.Sleep(500);
                    goto SEND_LABEL;
                }
                else
                {
                    // After the retries run out, the failure is logged under LOGTYPE.SF and
                    // reported as SENDERR; no exception leaves Send.
                    _parent.WriteLog(Connector.LOGTYPE.SF, string.Format("{0}",(ushort)command));
                    _parent.Handle.Occur_PacketError(ValtaNix.AuthServer.PROTOCOL.PACKETERRORTYPE.SENDERR);
                }
            }
        }

        /// <summary>
        /// Writes the 5-byte header into buffer; the size passed in is the body length only.
        /// </summary>
        private void SerializeHeader(byte[] buffer, UInt16 size, UInt16 command)
        {
            int nSize;
            // The header's size includes its own 5 bytes, so a 12-byte body gives 17, which
            // Receiver reduces by 5 again.
            PROTOCOL.HEADER Header = new PROTOCOL.HEADER((ushort)(size + 5), command);

            RawSerializer serializer = new RawSerializer(Header.GetType(), false);
            MemoryStream memStream = new MemoryStream(buffer);
            serializer.Serialize(Header, memStream, out nSize);
        }

        private UInt16 SerializeHeaderEx(byte[] buffer)
        {
            buffer[5] = 94;
            buffer[6] = 124;
            return 2;
        }

        /// <summary>
        /// Serializes the packet at the start of buffer and returns the written length, cast to
        /// ushort, for the header and the body write.
        /// </summary>
        private UInt16 SerializePacket(byte[] buffer, object packet)
        {
            int nSize;
            RawSerializer serializer = new RawSerializer(packet.GetType(), false);
            MemoryStream memStream = new MemoryStream(buffer);
            serializer.Serialize(packet, memStream, out nSize);

            return (ushort)nSize;
        }

    }
}
