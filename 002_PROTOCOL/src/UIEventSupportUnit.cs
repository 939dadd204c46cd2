/*
 * Drives the support-unit panel for a selected beacon building. Press handlers add or remove one
 * unit of a kind in CTerritory's beacon support counts and set hold flags. While the button is
 * held, Update keeps stepping that count, bounded by the building's capacity on add and by zero on
 * remove. The building comes from the static SelectBuilding and is shared by all instances. The
 * save and cash buttons check beacon capacity, friend count and whether the request must be paid
 * in cash, then send GS_FRIEND_PUSH_SET_REQ, either directly or after the user confirms a message
 * box.
 */
using System;
using UnityEngine;
using System . Collections;
using System . Collections . Generic;
using PROTOCOL;

// 원조병

public class UIEventSupportUnit : MonoBehaviour
{
    private UIPanel panel;

    /// <summary>
    /// Static, so every instance shares the one building set through SelectBuilding; the press
    /// handlers and OnClickClose do nothing until it is set.
    /// </summary>
    private static CTerritoryBuilding building_selected = null;
    private bool bDBUpdate=false;

    /// <summary>
    /// IsSupportPress and IsCancelPress mark a held button; PressTick is when the last step
    /// happened and SelectKind is the unit kind being stepped.
    /// </summary>
    private bool IsSupportPress = false;
    private bool IsCancelPress = false;
    private long PressTick = 0;
    private int SelectKind = 0;

    private void Start()
    {


    }
    /// <summary>
    /// While a button is held, adds or removes one unit of SelectKind each time more than 100 ticks
    /// have passed since PressTick. For example, a press at tick 1000 steps on the first frame
    /// after tick 1100 and moves PressTick to that tick. The add branch is checked first when both
    /// flags are set.
    /// </summary>
    private void Update()
    {
        if (IsSupportPress && PublicMethod.GetTick() - PressTick > 100)
        {
            PressTick = PublicMethod.GetTick();

            // 병력한계치 체크하고, 등록
            BaseTable.NrUnitInfo ui = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(SelectKind);
            if (ui == null) return;

            // Same capacity rule as OnPressMake; once the next unit would not fit, the hold stops
            // repeating until the button is pressed again.
            if (NrTSingleton<CTerritory>.Instance.GetTotalBeaconSupportCapacity() + ui.Space <= building_selected.GetCapacitySol())
            {
                NrTSingleton<CTerritory>.Instance.SetBeaconSupportUnitCount(SelectKind, NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(SelectKind) + 1);
            }
            else
                IsSupportPress = false;

            AudioManager.Instance.PlayUI(gameObject, "ETC/UI_SFX_CLICK", AudioManager.ePlayType.NONE);
        }
        else if (IsCancelPress && PublicMethod.GetTick() - PressTick > 100)
        {
            PressTick = PublicMethod.GetTick();

            // Repeating stops once the count reaches 0, so this path never takes the count below
            // zero.
            if (0 < NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(SelectKind))
                NrTSingleton<CTerritory>.Instance.SetBeaconSupportUnitCount(SelectKind, NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(SelectKind) - 1);
            else
                IsCancelPress = false;

            AudioManager.Instance.PlayUI(gameObject, "ETC/UI_SFX_CLICK", AudioManager.ePlayType.NONE);
        }
    }

    private void OnPressMake(GameObject sender)
    {
        NDebug.Log("OnPressMake");

        if (building_selected == null)
            return;

        // 병력한계치 체크하고, 등록
        int kind = Convert.ToInt32(sender.name.Remove(0, 14));
        BaseTable.NrUnitInfo ui = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
        if (ui == null) return;

        // A unit is accepted only if the total support capacity plus its Space fits the building.
        // With a total of 18 and a capacity of 20, a unit of Space 2 fits (20 <= 20) but a unit of
        // Space 3 does not.
        if (NrTSingleton<CTerritory>.Instance.GetTotalBeaconSupportCapacity() + ui.Space <= building_selected.GetCapacitySol())
        {
            NrTSingleton<CTerritory>.Instance.SetBeaconSupportUnitCount(kind, NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(kind) + 1);


            bDBUpdate = true;
            PressTick = PublicMethod.GetTick();
            SelectKind = kind;
            // The hold starts only after the first unit was added, so a press rejected for
            // capacity never repeats in Update.
            IsSupportPress = true;
        }
    }
    private void OnReleaseMake(GameObject sender)
    {
        IsSupportPress = false;
        NDebug.Log("OnReleaseMake");
    }
    private void OnPressCancel(GameObject sender)
    {
        if (building_selected == null)
            return;

        // Same name parsing as OnPressMake, but with a 12-character prefix removed.
        int kind = Convert.ToInt32(sender.name.Remove(0, 12));

        if (0 < NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(kind))
        {
            NrTSingleton<CTerritory>.Instance.SetBeaconSupportUnitCount(kind, NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(kind) - 1);


            bDBUpdate = true;
            PressTick = PublicMethod.GetTick();
            SelectKind = kind;
            IsCancelPress = true;
        }
    }
    private void OnReleaseCancel(GameObject sender)
    {
        IsCancelPress = false;
    }

    private void OnClickClose(GameObject sender)
    {
        if (building_selected == null)
            return;

        UITool.ClosePanel(sender);
        NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
    }

    public static void SelectBuilding(CTerritoryBuilding building)
    {
        building_selected = building;
    }

    private void OnClickSave(GameObject sender)
    {
        // Both send paths refuse when total beacon capacity is already at or above the maximum,
        // and both require at least one friend.
        if (NrTSingleton<CTerritory>.Instance.GetTotalBeaconCapacity() >= NrTSingleton<CTerritory>.Instance.GetMaxBeaconCapacity())
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "623", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        if (NrTSingleton<CTerritory>.Instance.FriendCnt > 0)
        {
            bool bCash = false;
            // The elapsed value is divided by 1000 and compared with 24*60*60 = 86400. An elapsed
            // value of 3,600,000 gives 3600, which is under 86400, so the request is charged in
            // cash. A BeaconPushTime of 0 never charges cash.
            if (NrTSingleton<CTerritory>.Instance.BeaconPushTime != 0 && ((PublicMethod.GetDueDay(0) - NrTSingleton<CTerritory>.Instance.BeaconPushTime) / 1000) < 24 * 60 * 60)
                bCash = true;

            // A cash request needs the user to hold at least 10 Cash, otherwise nothing is sent.
            if (bCash && NrTSingleton<CUser>.Instance.Cash < 10)
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "624", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
                return;
            }

            PROTOCOL.GAME.GS_FRIEND_PUSH_SET_REQ req = new PROTOCOL.GAME.GS_FRIEND_PUSH_SET_REQ();

            req.type = Convert.ToByte(bCash);/*0 : 포인트 , 1 : 캐쉬 */ 
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_PUSH_SET_REQ, req);
        }
        else
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "625", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
        }
    }

    private void OnClickSupportCallCash(GameObject sender)
    {
        if (NrTSingleton<CTerritory>.Instance.GetTotalBeaconCapacity() >= NrTSingleton<CTerritory>.Instance.GetMaxBeaconCapacity())
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "623", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        if (NrTSingleton<CTerritory>.Instance.FriendCnt > 0)
        {
            bool bCash = false;
            if (NrTSingleton<CTerritory>.Instance.BeaconPushTime != 0 && ((PublicMethod.GetDueDay(0) - NrTSingleton<CTerritory>.Instance.BeaconPushTime) / 1000) < 24 * 60 * 60)
                bCash = true;

            if (bCash && NrTSingleton<CUser>.Instance.Cash < 10)
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "624", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
                return;
            }

            string data = string.Format("{0}", bCash ? 0 : 1); /*0 : 포인트 , 1 : 캐쉬 */
            // Unlike OnClickSave, nothing is sent yet: the message box keeps data as userdata, and
            // on_push_yes sends it only if the user confirms.
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_push_yes, null, ValtaNix.NTextManager.Instance.GetText("System", "53", string.Empty), ValtaNix.NTextManager.Instance.GetText("System", "54", string.Empty), data);
        }
        else
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "625", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
        }
    }

    private void OnClickSettingMove(GameObject sender)
    {
    }

    private void on_push_yes(string userdata)
    {
        PROTOCOL.GAME.GS_FRIEND_PUSH_SET_REQ msg = new PROTOCOL.GAME.GS_FRIEND_PUSH_SET_REQ();
        NDebug.Log(userdata);
        // Convert.ToByte parses the userdata string built in OnClickSupportCallCash and throws on
        // non-numeric text.
        msg.type = Convert.ToByte(userdata);
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_PUSH_SET_REQ, msg);
    }


}
