/*
 * Ends the scripted presentation of one description unit, or of all of them, and turns each into a
 * normal fighting unit. Outside simulator integration, it works on BattleRoom's
 * DescriptionUnitList directly. It clears the quest flag, gives non-summoned units their general
 * skills from the unit table, reapplies speed, creates AI, and removes the units from the list.
 * Under simulator integration, it instead queues a sync message for the simulator.
 */
using UnityEngine;

public class Action_DescriptionEnd : EventTriggerSystem.Action
{
    public int DescriptionUnitID = 10000;
    public bool AllUnitEnd = false;

    BattleUnit unit = null;
    BaseTable.NrUnitInfo unitinfo;

    public Action_DescriptionEnd()
    {

    }

    public override void Init()
    {
        // Unit info is read from the USEMAP table for USEMAP battles and from the NORMAL table for
        // every other battle type.
        BaseTable.NrUnitInfoType type = BaseTable.NrUnitInfoType.NORMAL;

        switch (BattleRoomViewer.BattleType)
        {
            case Simulator.SimBattleRoom.eBattleType.SIEGE:
                type = BaseTable.NrUnitInfoType.NORMAL;
                break;
            case Simulator.SimBattleRoom.eBattleType.USEMAP:
                type = BaseTable.NrUnitInfoType.USEMAP;
                break;
            default:
                type = BaseTable.NrUnitInfoType.NORMAL;
                break;
        }

        if (GlobalFunc.IsSimulatorIntegration() == false)
        {
            if (AllUnitEnd == false)
            {
                // The ID is cast to short to match the list's key type, and the entry is read by
                // indexer with no presence check.
                short key = (short)DescriptionUnitID;
                unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[key];
                unit.IsQuestDescriptionUnit = false;

                unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit.Kind, type);

                if (false == unit.isSummonUnit)
                {
                    // Each of the three general skill slots adds a magic only when its ID is
                    // positive, so 0 marks an empty slot; summoned units get no general skills.
                    if (unitinfo.GeneralSkill1 > 0)
                    {
                        unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill1));
                    }
                    if (unitinfo.GeneralSkill2 > 0)
                    {
                        unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill2));
                    }
                    if (unitinfo.GeneralSkill3 > 0)
                    {
                        unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill3));
                    }
                }


                unit.SetSpeed(unit.MoveSpeed);
                unit.CreateAI();

                // After removal, a later end for the same ID finds no entry.
                NrTSingleton<BattleRoom>.Instance.DescriptionUnitList.Remove(key);
            }
            else
            {
                // The loop only reads and updates units, and the list is cleared after the loop
                // ends, so the collection is not changed during enumeration.
                foreach (System.Collections.Generic.KeyValuePair<short, BattleUnit> item in NrTSingleton<BattleRoom>.Instance.DescriptionUnitList)
                {
                    unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[item.Key];
                    unit.IsQuestDescriptionUnit = false;

                    unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit.Kind, type);

                    if (false == unit.isSummonUnit)
                    {
                        if (unitinfo.GeneralSkill1 > 0)
                        {
                            unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill1));
                        }
                        if (unitinfo.GeneralSkill2 > 0)
                        {
                            unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill2));
                        }
                        if (unitinfo.GeneralSkill3 > 0)
                        {
                            unit.magics.Add(new BattleMagicObj(unit, unitinfo.GeneralSkill3));
                        }
                    }

                    unit.SetSpeed(unit.MoveSpeed);
                    unit.CreateAI();
                }

                NrTSingleton<BattleRoom>.Instance.DescriptionUnitList.Clear();
            }
        }
        else
        {
            // The message is scheduled two frames after the simulator's current frame and carries
            // the ID as an int together with the all-units flag.
            Simulator.SimMsgDescriptionEnd cmd = new Simulator.SimMsgDescriptionEnd(
                SimBattleStage.simulator.curSimFrame + 2, (int)DescriptionUnitID, AllUnitEnd);
            SimBattleStage.simulator.EnqueSyncMessage(cmd);
        }
    }

    public override bool Execute()
    {
        return false;
    }
    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0}번 유닛의 연출을 끝낸다", DescriptionUnitID.ToString());
    }
}
