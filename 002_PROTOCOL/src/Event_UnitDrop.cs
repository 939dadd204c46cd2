/*
 * Trigger event that matches unit-drop values by unit kind. OnActive resolves UnitCode to a siege
 * unit kind through the unit table and recomputes the quest flag. Verify then accepts only
 * EventValue_UnitDrop arguments, and a negative kind matches every drop, so the initial -1 lets
 * any drop through until OnActive runs.
 */
using UnityEngine;
using EventTriggerSystem;

public class Event_UnitDrop : Event
{
    public string UnitCode = string.Empty;
    private int UnitKind = -1;
    private bool isComplete = false;

    public Event_UnitDrop() { }

    public override void OnActive()
    {
        UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode, BaseTable.NrUnitInfoType.SIEGE);

        byte PackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
        byte GroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
        short QuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
        isComplete = false;

        // The flag stays false for RTS campaign packages; otherwise it is set only when the
        // selected quest is complete and GetTakenStart reports more than 2.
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
        EventValue_UnitDrop ev = e as EventValue_UnitDrop;
        if (ev == null) return false;

        // A negative kind acts as a wildcard, so every drop passes.
        if (UnitKind < 0) return true;
        if (UnitKind == ev.UnitKind) return true;

        return false;
    }

    public override string GetComment()
    {
        return string.Format("{0} 유닛이 드롭 되었을때", UnitCode);
    }
}
