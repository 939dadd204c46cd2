/*
 * Stores the first SetValue argument, unboxed as an int, as the unit kind that trigger events
 * compare against; a non-int argument throws InvalidCastException.
 */
using UnityEngine;
using EventTriggerSystem;

public class EventValue_UnitKilling : EventValue
{
    public int UnitKind = 0;

    public override void SetValue(params object[] values)
    {
        UnitKind = (int)values[0];
    }
}
