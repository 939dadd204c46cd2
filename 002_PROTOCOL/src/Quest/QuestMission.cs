/*
 * Registry of the five mission rules, each built with its text key, plus a per-mission tally that
 * is cleared, read and incremented as events arrive.
 */
using BaseTable;
using System.Collections.Generic;

namespace Quest
{
	/// <summary>
	/// 퀘스트 미션
	/// </summary>
	public class QuestMission
	{
		public enum MISSION
		{
			DESTROYED = 0,			//파괴율
			UNIT,					//내유닛
			NOTUSEUNIT,				//내유닛이 아닌 유닛
			BUILDING,				//건물
			KILLUNIT,				//유닛 잡기
		}

		Dictionary<MISSION, Mission> _Mission = new Dictionary<MISSION, Mission>();

		/// <summary>
		/// The tally is keyed by QuestMissionData instance; that class doesn't override equality,
		/// so two objects with identical fields keep separate counts.
		/// </summary>
		Dictionary<QuestMissionData, int> _MissionCounting = new Dictionary<QuestMissionData, int>();

		public QuestMission()
		{
			_Mission.Add( MISSION.DESTROYED,	new Mission_Destroyed("798") );
			_Mission.Add( MISSION.UNIT,			new Mission_UserUnit( "799" ) );
			_Mission.Add( MISSION.NOTUSEUNIT,	new Mission_NotUserUnit( "810" ) );
			_Mission.Add( MISSION.BUILDING,		new Mission_DestroyBuilding( "800" ) );
			_Mission.Add( MISSION.KILLUNIT,		new Mission_KillUnit( "801" ) );
		}

		public Mission FindMission( MISSION condition )
		{
			// The indexer throws KeyNotFoundException for a value outside the five registered
			// ones.
			return _Mission[ condition ];
		}

		/// <summary>
		/// 미션 카운트 초기화
		/// </summary>
		public void MissionCountClear()
		{
			_MissionCounting.Clear();
		}

		/// <summary>
		/// 미션 카운팅
		/// </summary>
		/// <param name="mission"></param>
		/// <returns></returns>
		public int MissionCount( QuestMissionData mission )
		{
			// A mission that has never been counted reads as 0.
			if ( false == _MissionCounting.ContainsKey( mission ) )
				return 0;
			return _MissionCounting[ mission ];
		}

		/// <summary>
		/// 수행
		/// </summary>
		/// <param name="mission"></param>
		/// <param name="addcount"></param>
		/// <returns></returns>
		public bool AddMissionCount( QuestMissionData mission, int addcount )
		{
			if ( false == _MissionCounting.ContainsKey( mission ) )
			{
				_MissionCounting.Add( mission, 0 );
			}
			_MissionCounting[ mission ] += addcount;

			// The amount is applied even when it is zero or negative; only a positive amount
			// returns true.
			if ( addcount > 0 )
				return true;
			return false;
		}
	}
}
