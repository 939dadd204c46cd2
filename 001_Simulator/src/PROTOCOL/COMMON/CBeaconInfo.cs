using UnityEngine;

namespace PROTOCOL.COMMON
{
	public class BEACONUNIT_LIMITINFO // 비콘 유닛 제한정보 
	{
		public int	UnitKind;					//	유닛 종류
		public int	Count;						//  유닛의 수
	}

	public class BEACON_UNIT_HISTORY_INFO
	{
		public long	SendTime;					//	보낸 시간
		public short	Level;						//	레벨
		public char[]	szNickName = new char[21];	//	닉네임
		public int[]	UnitKind = new int[30];		//	유닛 종류
		public int[]	UnitCnt = new int[30];		//	유닛의 수
	}
}
