/*
 * Event payload holding one unit kind, which SetValue reads from its first argument as an int.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_UnitDrop : EventTriggerSystem.EventValue
{
	public int	UnitKind;

	public EventValue_UnitDrop():base()
	{
	}
	

	public override void SetValue (params object[] values)
	{
		UnitKind = (int)values[0];
	}
}
