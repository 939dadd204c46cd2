/*
 * Carries the payload of a build-complete event: SetValue unboxes uid from values[0] and
 * BuildingKind from values[1].
 */
using UnityEngine;
using Simulator;

public class EventValue_BuildComplete : EventTriggerSystem.EventValue
{
	public int BuildingKind;
	public int uid = 1;	
	
	public override void SetValue(params object[] values)
	{
		uid = (int)values[0];
		BuildingKind = (int)values[1];
	}
}
