using UnityEngine;

namespace PROTOCOL.COMMON
{
	public class QUEST_INFO
	{
		public byte			QuestPackageKind;			//	퀘스트 팩내용
		public byte			QuestGroupKind;				//	퀘스트 그룹	
		public short		QuestKind;					//	퀘스트 종류	
		public byte 		ui8IsComplete;				//	퀘스트 완료 여부
		public int  		i32Rice	;					//	퀘스트 완료 시 받을 쌀	//deprecated 
		public int 			i32Tree	;					//	퀘스트 완료 시 받을 나무 //deprecated
		public int          i32Star;        //퀘스트 점수.
	}

	public class ACHIEVEMENT_INFO
	{
		public int			i32Kind;					//	업적 Kind
		/// <summary>
		/// Step is one past the current step: a stored 3 means step 2 is current, and 0 would give
		/// -1.
		/// </summary>
		public byte 		ui8Step;					//	현재 달성한 업적	Step - 1 == Current Step
		public int			i32Param;					//	현재 업적 스텝 진행도
	}

	public class ACHIEVEMENT_BASIC_INFO // 업적 미리보기 관련
	{
		public int			i32Kind;			//	업적 Kind
		public byte			ui8Complete;		//	업적 최대 달성 여부
	}

	public class PVP_ACHIEVEMENT_INFO
	{
		public int			i32Kind;					//	업적 Kind
		public byte 		ui8Step;					//	현재 달성한 업적	Step - 1 == Current Step
		public int			i32Param;					//	현재 업적 스텝 진행도
	}

	public class PVP_ACHIEVEMENT_BASIC_INFO // 업적 미리보기 관련
	{
		public int			i32Kind;			//	업적 Kind
		public byte			ui8Complete;		//	업적 최대 달성 여부
	}

	public class DAY_ACHIEVEMENT_INFO
	{
		public int			i32Kind;					//	업적 Kind
		public byte 		ui8Step;					//	현재 달성한 업적	Step - 1 == Current Step
		public int			i32Param;					//	현재 업적 스텝 진행도
	}
}
