/*
 * Reads framed replies from the auth server socket and sends each one to a typed handler on the
 * parent connector's Handle. Recv is meant to be called again and again; it is a two-state machine
 * that first reads a 5-byte header and then waits until the whole body is buffered. The header's
 * command picks a delegate from a table filled once in the constructor. Each delegate deserializes
 * the body into a fresh packet object and forwards it. Receiving a body stops the timeout check
 * that Sender starts after each non-NFY request.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO;
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer
{
    internal class Receiver
    {
        /// <summary>
        /// Owning connector; it supplies the socket, Poll, logging, the timeout check and the
        /// Handle that receives decoded packets.
        /// </summary>
        private Connector _parent = null;
        private delegate void Func(byte[] buffer);
        /// <summary>
        /// Command-to-handler table, filled only in the constructor; commands missing from it reach
        /// OnDispatch and are dropped without a handler call.
        /// </summary>
        private Dictionary<PROTOCOL.COMMAND, Func> packetMappingDic = new Dictionary<PROTOCOL.COMMAND, Func>();
        enum RecvState
        {
            Recv_Header = 0,
            Recv_Body = 1
        }
        /// <summary>
        /// Kept across Recv calls, so a body that is not fully buffered yet is picked up on a later
        /// call without reading the header again.
        /// </summary>
        private RecvState _eRecvState = RecvState.Recv_Header;
        /// <summary>
        /// Reused for every packet; RecvHeader overwrites it in place through the ref parameter.
        /// </summary>
        private PROTOCOL.HEADER _recvheader = new PROTOCOL.HEADER();															  //수신 헤더


        public Receiver(Connector parent)
        {
            _parent = parent;

            // BIND uses Dictionary.Add, so binding the same command twice throws ArgumentException
            // here in the constructor.
            BIND(PROTOCOL.COMMAND.SU_LOGIN_ACK, OnRecv_SU_LOGIN_ACK);
            BIND(PROTOCOL.COMMAND.SU_SERVERINFO_ACK, OnRecv_SU_SERVERINFO_ACK);
            BIND(PROTOCOL.COMMAND.SU_Board_PGList_ACK, OnRecv_SU_Board_PGList_ACK);
            BIND(PROTOCOL.COMMAND.SU_PushToken_Set_ACK, OnRecv_SU_PushToken_Set_ACK);
            BIND(PROTOCOL.COMMAND.SU_OTP_Region_School_Set_ACK, OnRecv_SU_OTP_Region_School_Set_ACK);
            BIND(PROTOCOL.COMMAND.SU_OTP_Auth_Set_ACK, OnRecv_SU_OTP_Auth_Set_ACK);
            BIND(PROTOCOL.COMMAND.SU_EXTRA_DATA_ACK, OnRecv_SU_EXTRA_DATA_ACK);
            BIND(PROTOCOL.COMMAND.SU_Member_Login_info_Change_ACK, OnRecv_SU_Member_Login_info_Change_ACK);
        }

        /// <summary>
        /// Registers one handler; see the constructor for the set of commands handled.
        /// </summary>
        private void BIND(PROTOCOL.COMMAND command, Func method)
        {
            packetMappingDic.Add(command, method);
        }
        public void Recv()
        {
            try
            {
                if (_parent.Poll(SelectMode.SelectRead, 10))
                {
                    // The header is read only once at least 5 bytes are buffered, so the fixed
                    // 5-byte read is not started on a partial header.
                    if (_eRecvState == RecvState.Recv_Header && _parent.Sock.Available >= 5)
                    {
                        int nRecvSize = RecvHeader(ref _recvheader);
                        _eRecvState = RecvState.Recv_Body;
                    }

                    if (_eRecvState == RecvState.Recv_Body)
                    {
                        // Rejects an empty Size or a command outside the accepted range and
                        // reports RECVERR; the state is left as Recv_Body, so later calls take
                        // this branch again.
                        if (_recvheader.Size == 0
                              || (_recvheader.Command < 7000) || (_recvheader.Command > 7041)
                           )
                        {
                            _parent.Handle.Occur_PacketError(PROTOCOL.PACKETERRORTYPE.RECVERR);
                            return;
                        }

                        // Size counts the 5 header bytes, so a header with Size 17 means a 12-byte
                        // body still to read.
                        int nToReceive = _recvheader.Size - 5;
                        // If fewer bytes are buffered, nothing is consumed and the state stays
                        // Recv_Body until a later call finds the whole body.
                        if (_parent.Sock.Available >= nToReceive)
                        {
                            //수신 버퍼 생성           
                            byte[] recvBuffer = new byte[nToReceive];

                            int size = _parent.Sock.Receive(recvBuffer);

                            // A full reply has arrived, so the response timeout started by
                            // Sender.Send is stopped before the handler runs.
                            _parent.StopTimeoutCheck();
                            OnDispatch((PROTOCOL.COMMAND)_recvheader.Command, recvBuffer);
                            // Back to header mode only after a body has been dispatched.
                            _eRecvState = RecvState.Recv_Header;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads 5 bytes and fills the caller's header with RawSerializer; returns the byte count,
        /// or 0 if anything throws.
        /// </summary>
        private int RecvHeader(ref PROTOCOL.HEADER header)
        {
            try
            {
                //수신 버퍼
                byte[] recvBuffer = new byte[5];
 
                //헤더 수신
                int size = _parent.Sock.Receive(recvBuffer);

                //역직렬화
                RawSerializer serializer = new RawSerializer(header.GetType(), false);
                MemoryStream streamer = new MemoryStream(recvBuffer);
                serializer.Deserialize(ref header, streamer);

                return size;
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// Fills the given packet instance from the body bytes and returns that same object, which
        /// callers cast back to its type.
        /// </summary>
        private object DeserializePacket(byte[] buffer, object packet)
        {
            RawSerializer serializer = new RawSerializer(packet.GetType(), false);
            MemoryStream streamer = new MemoryStream(buffer);
            serializer.Deserialize(packet, streamer);

            return packet;
        }

        /// <summary>
        /// Looks up the handler, logs the command under LOGTYPE.RS and runs it; returns 0 when
        /// handled and -1 for an unmapped command.
        /// </summary>
        private int OnDispatch(PROTOCOL.COMMAND command, byte[] buffer)
        {
            Func func = null;
            if (packetMappingDic.TryGetValue(command, out func))
            {
                _parent.WriteLog(Connector.LOGTYPE.RS, string.Format("{0}", command));
                func(buffer);
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Every OnRecv_ handler follows the same pattern: new packet instance, deserialize the
        /// body into it, pass it to the matching Handle callback.
        /// </summary>
        private void OnRecv_SU_Board_PGList_ACK(byte[] buffer)
        {
            PROTOCOL.SU_Board_PGList_ACK packetData = (PROTOCOL.SU_Board_PGList_ACK)DeserializePacket(buffer, new PROTOCOL.SU_Board_PGList_ACK());

            _parent.Handle.OnWebViewCheckGet(packetData);

        }

        private void OnRecv_SU_OTP_Auth_Set_ACK(byte[] buffer)
        {
            PROTOCOL.SU_OTP_Auth_Set_ACK packetData = (PROTOCOL.SU_OTP_Auth_Set_ACK)DeserializePacket(buffer, new PROTOCOL.SU_OTP_Auth_Set_ACK());

            _parent.Handle.OnOTP_AuthKey(packetData);

        }

        private void OnRecv_SU_PushToken_Set_ACK(byte[] buffer)
        {
            PROTOCOL.SU_PushToken_Set_ACK packetData = (PROTOCOL.SU_PushToken_Set_ACK)DeserializePacket(buffer, new PROTOCOL.SU_PushToken_Set_ACK());

            _parent.Handle.OnPushTokenSet(packetData);
        }

        private void OnRecv_SU_OTP_Region_School_Set_ACK(byte[] buffer)
        {
            PROTOCOL.SU_OTP_Region_School_Set_ACK packetData = (PROTOCOL.SU_OTP_Region_School_Set_ACK)DeserializePacket(buffer, new PROTOCOL.SU_OTP_Region_School_Set_ACK());

            _parent.Handle.OnOTP_RegionSchool(packetData);
        }

        private void OnRecv_SU_Member_Login_info_Change_ACK(byte[] buffer)
        {
            PROTOCOL.SU_Member_Login_info_Change_ACK packetData = (PROTOCOL.SU_Member_Login_info_Change_ACK)DeserializePacket(buffer, new PROTOCOL.SU_Member_Login_info_Change_ACK());

            _parent.Handle.OnMember_LoginInfo_Change(packetData);
        }
        private void OnRecv_SU_EXTRA_DATA_ACK(byte[] buffer)
        {
            PROTOCOL.SU_EXTRA_DATA_ACK packetData = (PROTOCOL.SU_EXTRA_DATA_ACK)DeserializePacket(buffer, new PROTOCOL.SU_EXTRA_DATA_ACK());

            _parent.Handle.OnGetExtraData(packetData);
        }

        /// <summary>
        /// Login reply, forwarded to Handle.OnLogin.
        /// </summary>
        private void OnRecv_SU_LOGIN_ACK(byte[] buffer)
        {
            PROTOCOL.SU_LOGIN_ACK packetData = (PROTOCOL.SU_LOGIN_ACK)DeserializePacket(buffer, new PROTOCOL.SU_LOGIN_ACK());

            _parent.Handle.OnLogin(packetData);
        }

        /// <summary>
        /// Server-info reply, forwarded to Handle.OnServerInfo.
        /// </summary>
        private void OnRecv_SU_SERVERINFO_ACK(byte[] buffer)
        {
            PROTOCOL.SU_SERVERINFO_ACK packetData = (PROTOCOL.SU_SERVERINFO_ACK)DeserializePacket(buffer, new PROTOCOL.SU_SERVERINFO_ACK());

			_parent.Handle.OnServerInfo(packetData);

        }
    
    }
}
