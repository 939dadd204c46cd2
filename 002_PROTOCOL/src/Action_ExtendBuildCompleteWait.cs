/*
 * Waits until a building is extended to a given level. Init creates an Event_ExtendBuildComplete,
 * registers it and hooks OnEvent as its callback. OnEvent sets the flag that IsNext reports.
 * Execute keeps running until then, and at that point it cleans up the event and drops the
 * reference.
 */
using UnityEngine;
using ValtaNix;
using EventTriggerSystem;

public class Action_ExtendBuildCompleteWait : EventTriggerSystem.Action
{
    public string Building = string.Empty;       // 건물 이름
    public int ExtendBuildingLevel;    
    private Event_ExtendBuildComplete _Event;
    private bool _OnEvent;                        // 이벤트가 발생했는가?

    public Action_ExtendBuildCompleteWait()
    {

    }

    public override void OnActive()
    {
        // Clearing the flag on activation makes a reused action wait again, rather than passing
        // because of an earlier event.
        _OnEvent = false;
    }

    public override void Init()
    {
        _Event = EventTriggerSystem.EventTriggerEditUtil.CreateItem(typeof(Event_ExtendBuildComplete)) as Event_ExtendBuildComplete;
        _Event.Building = Building;
        _Event.ExtendBuildingLevel = ExtendBuildingLevel;

        _Event.OnActive();
        _Event.RegisterEvent();
        _Event.RegEventFunc(OnEvent);
    }

    public override bool Execute()
    {
        if (IsNext())
        {
            if (_Event != null)
            {
                _Event.CleanEvent();
            }
            _Event = null;
            return false;
        }

        return true;
    }
    
    public override bool IsNext()
    {
        return _OnEvent;
    }

    public override string GetComment()
    {
        return string.Format("{0} 건물이 Lv.{1} 증축 되길 기다린다.", Building, ExtendBuildingLevel.ToString());
    }

    private void OnEvent()
    {
        _OnEvent = true;
    }
}
