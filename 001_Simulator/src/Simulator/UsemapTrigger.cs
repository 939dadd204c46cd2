using System;
using System.Collections.Generic;

namespace Simulator
{
	/// <summary>
	/// One trigger of a custom map: its conditions and actions, the players (selPlayer bits) and
	/// groups (selGroup bits) it runs for, and its run state (useTrigger, preserveTrigger,
	/// waitTime and passActionIdx of a Wait in progress).
	/// </summary>
	[Serializable]
	public class UsemapTrigger
	{
		public int selPlayer;
		public int selGroup;
		public List<UsemapCondition> conditionList = new List<UsemapCondition>();
		public List<UsemapAction> actionList = new List<UsemapAction>();
		public bool useTrigger;
		public bool preserveTrigger;
		public float waitTime;
		public int passActionIdx;

		/// <summary>
		/// A copy for one player, with copies of each condition and action.
		/// </summary>
		public UsemapTrigger Copy()
		{
			UsemapTrigger trigger = new UsemapTrigger();
			trigger.selPlayer = selPlayer;
			trigger.selGroup = selGroup;
			for (int i = 0; i < conditionList.Count; i++)
				trigger.conditionList.Add((UsemapCondition)conditionList[i].Copy());
			for (int i = 0; i < actionList.Count; i++)
				trigger.actionList.Add((UsemapAction)actionList[i].Copy());
			trigger.useTrigger = useTrigger;
			trigger.preserveTrigger = preserveTrigger;
			return trigger;
		}
	}
}
