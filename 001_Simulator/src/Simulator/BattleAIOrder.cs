/*
 * Base for AI orders bound to one unit and room, with a shared interval throttle.
 */
using UnityEngine;

namespace Simulator
{
	public abstract class BattleAIOrder : IAiState
	{
	    protected BattleUnit        _unit;
		protected SimBattleRoom     _room;
		protected float         	_start;

	    public enum eOption { Once, Always };
	
	    protected float                  _interval = 1.0f;
	    public string status = string.Empty;
	
		protected BattleAIOrder() { }
		
		public abstract AiStateReturn Execute( IAiStateContainer asc );
		
		
		/// <summary>
		/// Skips while _start + _interval is over ElapsedTime, otherwise restarts the window: with
		/// _start 2.0 and _interval 0.5, 2.3 skips and 2.6 runs and sets _start to 2.6.
		/// </summary>
		public bool IsSkipByInterval()
		{
			if (SyncData.IsT1OverT2(_start + _interval, _room.ElapsedTime))
			{
				return true;
			}
			else
			{
				_start = _room.ElapsedTime;
			}
			return false;
		}
	}
}
