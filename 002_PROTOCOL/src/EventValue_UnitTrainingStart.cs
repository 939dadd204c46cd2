/*
 * Stores the first SetValue argument, unboxed as an int, as the unit kind that
 * Event_UnitTrainingStart matches exactly.
 */
using UnityEngine;
using EventTriggerSystem;

public class EventValue_UnitTrainingStart : EventValue
{
    public int UnitKind = 0;

    public override void SetValue(params object[] values)
    {
        UnitKind = (int)values[0];
    }
}
