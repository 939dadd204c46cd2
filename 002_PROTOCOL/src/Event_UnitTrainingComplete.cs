/*
 * Trigger event that fires when a training-complete value carries the unit kind resolved from
 * Unit. OnActive looks the code up as a siege unit and recomputes the quest flag; until it runs,
 * UnitKind is 0 and only a value of kind 0 matches. Any argument other than
 * EventValue_UnitTrainingComplete is rejected.
 */
using UnityEngine;
using EventTriggerSystem;

public class Event_UnitTrainingComplete : Event
{
    public string Unit = string.Empty;
    private int UnitKind = 0;
    private bool isComplete = false;

    public Event_UnitTrainingComplete() { }

    public override void OnActive()
    {
        UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(Unit, BaseTable.NrUnitInfoType.SIEGE);

        byte PackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
        byte GroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
        short QuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
        isComplete = false;

        // The flag stays false for RTS campaign packages; otherwise it needs the selected quest
        // complete and GetTakenStart above 2.
        if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(PackageKind))
            return;

        if (NrTSingleton<QuestManager>.Instance.IsComplete(PackageKind, GroupKind, QuestKind))
        {
            if (NrTSingleton<QuestManager>.Instance.GetTakenStart(PackageKind, GroupKind, QuestKind) > 2)
                isComplete = true;
        }
    }

    public override bool Verify(System.EventArgs e)
    {
        EventValue_UnitTrainingComplete ev = e as EventValue_UnitTrainingComplete;
        if (ev == null) return false;

        // Only an exact match counts; unlike the drop event there is no wildcard kind.
        if (UnitKind == ev.UnitKind)
            return true;

        return false;
    }

    public override string GetComment()
    {
        return string.Format("{0} 유닛이 훈련 완료 됐을때", Unit);
    }
}
