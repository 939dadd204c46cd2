/*
 * Sends item-crafting wait-queue requests to the server from button press and release events. Each
 * press handler reads the item kind from the button's UIButtonEx.data, stores it and arms a flag.
 * The matching release handler does nothing unless that flag is set; otherwise it plays a click,
 * sends GS_ITEM_WAITQUE_REQ and clears the flag and the count. Making sends Type 0 and cancelling
 * sends Type 1, each with a count of 1, so a press must come before its release for any request to
 * go out.
 */
using UnityEngine;

public class UIEventMakeItem : MonoBehaviour {

    private UIPanel panel;
    private System.DateTime lastUpdated;
    private int UpdateCheckSec = 100;

    private int UpdateLoop_Count = 1;
    //--------------------------------------------------------------------
    void Start()
    {
        lastUpdated = System.DateTime.Now;
        
    }

    private bool IsMakePress;
    private int PressMakeItemKind;
    /// <summary>
    /// Count written into the request. Every press and every send reset it to 0, so a release
    /// always raises it to exactly 1.
    /// </summary>
    private short SendItemCnt;
    private long PressTick;
    private long UpdateStartTick;

    //--------------------------------------------------------------------
    void OnPressCancel(GameObject sender)
    {
        SendItemCnt = 0;

        UIButtonEx btnEx = sender.GetComponent<UIButtonEx>();
        int ItemKind = (int)btnEx.data;
        // The kind is kept here because OnReleaseCancel does not read its sender and sends this
        // stored kind instead.
        PressReleaseItemKind = ItemKind;

        IsReleasePress = true;
        UpdateStartTick = PublicMethod.GetTick();

    }

    private bool IsReleasePress;
    private int PressReleaseItemKind;
    void OnReleaseCancel(GameObject sender)
    {
        // A release with no cancel press before it, or a second release after a send, is ignored.
        if (IsReleasePress == false)
        {
            return;
        }

        if (SendItemCnt == 0)
        {
            AudioManager.Instance.PlaySFX(gameObject, "ETC/UI_SFX_CLICK", true, AudioManager.ePlayType.OVERLAP);
            SendItemCnt++;
        }

        PROTOCOL.GAME.GS_ITEM_WAITQUE_REQ waitqueue = new PROTOCOL.GAME.GS_ITEM_WAITQUE_REQ();
        // Type 1 asks to cancel; OnReleaseMakeItem sends the same packet with Type 0.
        waitqueue.Type = 1;
        waitqueue.ITEMKIND = PressReleaseItemKind;
        waitqueue.Cnt = SendItemCnt;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_WAITQUE_REQ, waitqueue);

        IsReleasePress = false;
        SendItemCnt = 0;
    }
    //--------------------------------------------------------------------
    void OnPressMakeItem(GameObject sender)
    {
        CTerritoryBuilding CurrentBuilding = NrTSingleton<ItemCraftDlg>.Instance.GetCurrentBuilding();

        SendItemCnt = 0;
        UIButtonEx btnEx = sender.GetComponent<UIButtonEx>();
        int _iMakeItemKind = (int)btnEx.data;

        // The kind must have an item table entry at the player's current level. If it has none,
        // the press is ignored and IsMakePress stays false, so the release sends nothing.
        int ItemLevel = NrTSingleton<Inventory>.Instance.GetItemLevel(_iMakeItemKind);
        BaseTable.NrItemInfo _table = NrTSingleton<BaseTable.TableItem>.Instance.Get(_iMakeItemKind, ItemLevel);
        if (_table == null)
        {
            return;
        }

        PressMakeItemKind = _iMakeItemKind;
        IsMakePress = true;

        PressTick = PublicMethod.GetTick();
        UpdateStartTick = PublicMethod.GetTick();
    }

    //--------------------------------------------------------------------
    void OnReleaseMakeItem(GameObject sender)
    {
        if (IsMakePress == false)
        {
            return;
        }

        {
            if (SendItemCnt == 0)
            {
                AudioManager.Instance.PlayUI(gameObject, "ETC/UI_SFX_CLICK", AudioManager.ePlayType.NONE);
                SendItemCnt++;

                int _iMakeItemKind = PressMakeItemKind;

                // The table is checked again at release time, using the kind stored at press.
                int ItemLevel = NrTSingleton<Inventory>.Instance.GetItemLevel(_iMakeItemKind);
                BaseTable.NrItemInfo _table = NrTSingleton<BaseTable.TableItem>.Instance.Get(_iMakeItemKind, ItemLevel);
                if (_table == null)
                {
                    return;
                }
            }



            // The count is 1 here, so the request asks for one item of the pressed kind.
            if (0 < SendItemCnt)
            {
                PROTOCOL.GAME.GS_ITEM_WAITQUE_REQ waitqueue = new PROTOCOL.GAME.GS_ITEM_WAITQUE_REQ();
                waitqueue.Type = 0;
                waitqueue.ITEMKIND = PressMakeItemKind;
                waitqueue.Cnt = SendItemCnt;
                PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_WAITQUE_REQ, waitqueue);
            }

        }

        SendItemCnt = 0;
        IsMakePress = false;
    }

    //--------------------------------------------------------------------
    // Local Function
    //--------------------------------------------------------------------
    private UIPanel GetPanel()
    {
        return null;
    }

}
