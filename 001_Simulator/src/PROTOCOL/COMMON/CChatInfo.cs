using UnityEngine;
using PROTOCOL;

namespace PROTOCOL.COMMON
{
	public class CHAT_INFO
	{
		public byte 					ChatType;						//	ChatType
		public long 					RoomUnique;						//	UniquNumber(PlayerUID)
		public long 					SenderUID;						//	보낸사람 UID
		public char[] 					SenderName = new char[21];		//	보낸 사람 이름
		public short 					Color;							//	색깔
		/// <summary>
		/// Messages fit 99 characters plus the NULL.
		/// </summary>
		public char[] 					Msg = new char[100];			//	보낼 메세지
		public int						ReceiveTime;					//	클라이언트가 메시지 받은 시간

		//	Not Send
		public bool						m_bMyNotSendChatMsgType = true;//	내가 노출되지 않는 메세지를 받는 형식일 경우 true
	}
	
	public class HUNT_GROUP_INFO
	{
		public int							GroupKind;
		/// <summary>
		/// Kind, level and count are parallel arrays of three; index i in each describes the same
		/// monster group.
		/// </summary>
		public int[]						MonsterKind = new int[ 3 ];
		public int[]						MonsterLevel = new int[ 3 ];
		public int[]						MonsterNum = new int[ 3 ];
	}
}
