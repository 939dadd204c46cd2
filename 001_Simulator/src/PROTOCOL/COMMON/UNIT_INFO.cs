using UnityEngine;

namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Plain holder for one unit stack; fields are public and start at zero, so an unfilled record
	/// reads as kind 0 with count 0.
	/// </summary>
	public class UNIT_INFO
	{
		public int i32UnitKind;					//	유닛 종류	0 : 창병 1: 궁수 2: 도끼병 3: 기사
		public int i32Cnt;							//	유닛의 수
		public long TreatmentCompleteTime;	//	치료 완료 시간
		public int i32UnitLevel;
		public int i32UnitExp;
	}
}
