using UnityEngine;
using PROTOCOL;

namespace PROTOCOL.COMMON
{
	public class RESOURCE_INFO
	{
		public long 	                    i64IDX				= 0;    //	자원 IDX
		public long 	                    i64UID				= 0;    //	캐릭터 IDX
		public long 	                    i64BIDX				= 0;    //	건물 정보 IDX
		public byte 	                    i8Type				= 0;    //	자원 종류
		public long 	                    i64Cnt				= 0;    //	자원의 량
	}
}
