/*
 * Reserves a support item for the quest battle. OnActive turns ItemCode into an item kind, and
 * Init, which needs that kind, stops with a log on -1. Otherwise Init takes one of two paths,
 * depending on whether the simulator integration is on. Without it, the item is appended to the
 * offense ally's quest item list. With it, a new ItemWorker holding just this item is built for
 * the current user's player and set on both the player and the viewer.
 */
using System.Collections.Generic;
using ValtaNix;
using Simulator;

public class Action_SupportItemReserve : EventTriggerSystem.Action
{
    int ItemKind;

    public string   ItemCode = string.Empty;
    public int      ItemLevel = 1;
    public int      ItemCount = 1;

    public override void OnActive()
    {
        ItemKind = NrTSingleton<BaseTable.TableItem>.Instance.FindKindByCode(ItemCode);
    }

    public override void Init()
    {
        // Only -1 is treated as a failed lookup, and ItemKind keeps its default of 0 if OnActive
        // has not run.
        if (ItemKind == -1)
        {
            NDebug.LogError("Wrong ItemCode!");
            return;
        }

        if (GlobalFunc.IsSimulatorIntegration() == false)
        {
            BattleAlly ally = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense);
            List<BattleItem> questItems = ally.GetQuestItems();

            BattleItem item = new BattleItem(ItemKind, ItemLevel, ItemCount);
            questItems.Add(item);

            NrTSingleton<BattleRoom>.Instance.UpdateReservedUnitCountUI();
        }
        else
        {
            List<ItemWorkerObject> initItemList = new List<ItemWorkerObject>();
            List<ItemWorkerObject> initItemList2 = new List<ItemWorkerObject>();

            initItemList.Add(new ItemWorkerObject(ItemKind, ItemLevel, ItemCount, true));
            initItemList2.Add(new ItemWorkerObject(ItemKind, ItemLevel, ItemCount, true));

            var player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

            ItemWorker itemWorker = new ItemWorker(initItemList, SimBattleStage.battleRoom, player);
            player.set_questitemworker(itemWorker);
            BattleRoomViewer.Instance.set_questitemworker(itemWorker);

            // Both paths end by refreshing the reserved unit count display, each through its own
            // owner.
            BattleRoomViewer.Instance.UpdateReservedUnitCountUI(false);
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
        return string.Format("{0} 아이템 {1} 레벨 {2} 개를 지원 예약 해준다.", ItemCode, ItemLevel, ItemCount);
    }
}
