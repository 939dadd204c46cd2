/*
 * Precondition registry: QuestPreConditionData holds a kind with its two raw strings.
 * QuestPreCondition maps kinds to PreCondition rules built with their text keys, and its Verify
 * and Comment dispatch to the rule found.
 */
using BaseTable;
using System.Collections.Generic;

namespace Quest
{
	public class QuestPreConditionData
	{
		public QuestPreCondition.PRECONDITION Condition;
		public string Param1 = string.Empty;
		public string Param2 = string.Empty;

		public QuestPreConditionData( QuestPreCondition.PRECONDITION condition, string param1, string parma2 )
		{
			Condition = condition;
			Param1 = param1;
			Param2 = parma2;
		}
	}
	
	/// <summary>
	/// 퀘스트 선조건
	/// </summary>
	public class QuestPreCondition
	{
		public enum PRECONDITION
		{
			PREQUEST = 0,
			UNIT_COUNT,
			BUILDING_LEVEL,
			ITEM_COUNT,
			STAR_COUNT
		}

		Dictionary<PRECONDITION, PreCondition> ConditionList = new Dictionary<PRECONDITION, PreCondition>();

		public QuestPreCondition()
		{
			ConditionList.Add( PRECONDITION.PREQUEST,		new PreCondition_PreQuest("2") );
			ConditionList.Add( PRECONDITION.UNIT_COUNT,		new PreCondition_UnitCount("1") );
			ConditionList.Add( PRECONDITION.BUILDING_LEVEL,	new PreCondition_BuildingLevel(string.Empty) );
			// ITEM_COUNT has no rule registered, so Verify returns false and Comment returns empty
			// text for it.
			ConditionList.Add( PRECONDITION.STAR_COUNT,		new PreCondition_StarCount("79") );
		}

		private PreCondition FindCondition( PRECONDITION condition )
		{
			PreCondition cond = null;
			// TryGetValue leaves cond null for an unregistered kind instead of throwing.
			ConditionList.TryGetValue( condition, out cond );
			return cond;
		}

		public bool Verify( PRECONDITION condition, params object[] param )
		{
			PreCondition cond = FindCondition( condition );
			if ( cond == null )
				return false;

			// The param array is passed on unchanged, so its layout is set by the chosen rule.
			return cond.Verify( param );
		}

		public string Comment( PRECONDITION condition, params object[] param )
		{
			PreCondition cond = FindCondition( condition );
			if ( cond == null )
				return string.Empty;

			return cond.Comment( param );
		}
	}

	/// <summary>
	/// Subclasses read their own arguments from the untyped param array, whose layout each rule
	/// defines.
	/// </summary>
	public abstract class PreCondition
	{
		protected string TextKey = string.Empty;

		protected PreCondition( string textkye )
		{
			TextKey = textkye;
		}

		public abstract bool Verify( params object[] param );
		public abstract string Comment( params object[] param );
	}
}
