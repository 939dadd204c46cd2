/*
 * One configured mission: binds a mission kind to its rule from QuestManager and forwards
 * counting, checking and text to that rule, passing itself as the data.
 */
namespace Quest
{
	/// <summary>
	/// 퀘스트 미션
	/// </summary>
	public class QuestMissionData
	{
		public QuestMission.MISSION Condition;
		public int Param1 = 0;
		public int Param2 = 0;

		Mission ConditionFunc = null;

		public QuestMissionData( QuestMission.MISSION condition, string param1, string param2 )
		{
			Condition = condition;
			ConditionFunc = NrTSingleton<QuestManager>.Instance.MissionInfo.FindMission( Condition );
			// ParseData writes the converted table strings straight into Param1 and Param2, so
			// QuestManager's MissionInfo must exist before construction.
			ConditionFunc.ParseData( param1, out Param1, param2, out Param2 );
		}

		public int CountData( params int[] param )
		{
			if ( ConditionFunc != null )
				return ConditionFunc.CountData( this, param );
			return 0;
		}

		public bool Verify( int count )
		{
			if ( ConditionFunc != null )
				return ConditionFunc.Verify( this, count );
			return false;
		}

		public string Comment( int count )
		{
			if ( ConditionFunc != null )
				return ConditionFunc.Comment( this, count );
			return string.Empty;
		}
	}
}
