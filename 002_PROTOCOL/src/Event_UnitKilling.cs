/*
 * Trigger event that counts matching unit kills or, in its other mode, checks how many generals
 * the local player has left. OnActive resolves UnitName to a siege unit kind, resets the kill
 * counter and recomputes the quest flag, so reactivating starts the count over. Verify advances
 * the counter as a side effect, so it must see each kill value once.
 */
using UnityEngine;
using EventTriggerSystem;
using Simulator;

public class Event_UnitKilling : Event
{
    public string UnitName = string.Empty;
    public int KillingCount = 0;
    public bool isAllGeneralDeadCheck = false;

    private int _KilledCount = 0;
    private int _UnitKind = 0;
    private bool isComplete = false;

    public Event_UnitKilling() { }

    public override void OnActive()
    {
        _UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitName, BaseTable.NrUnitInfoType.SIEGE);
        _KilledCount = 0;

        byte PackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
        byte GroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
        short QuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
        isComplete = false;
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
        EventValue_UnitKilling ev = e as EventValue_UnitKilling;
        if (ev == null)
            return false;


        // In counting mode each matching kill adds one, and the event fires once the count reaches
        // KillingCount. With KillingCount 3, the third matching kill returns true and so does
        // every later one; with 0, the first matching kill fires.
        if (!isAllGeneralDeadCheck)
        {
            if (_UnitKind == ev.UnitKind)
            {
                _KilledCount++;
                if (KillingCount <= _KilledCount)
                    return true;
            }
            return false;
        }

        // This mode ignores the kill's kind and fires once the local user's player, looked up by
        // UID in the battle room, has at most one general.
        BattlePlayer User = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (User.GetGeneralCount() <= 1)
            return true;

        return false;
    }

    public override string GetComment()
    {
        return string.Format("{0} 유닛 {1}번 죽이든가 뭐든가 또 뭐든가", UnitName, KillingCount.ToString());
    }
}
