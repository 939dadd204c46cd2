/*
 * Caches battle (plunder) result records per page and fetches missing pages from the server
 * through a small state machine. get_data answers from the cache at once or arms a request; the
 * next update call shows the loading spinner, sends the page request and waits. set_data receives
 * a page and stores it; when the page matches the pending one, it flips the state so the following
 * update runs the callback and resets. get_data_cancel drops a pending request, and
 * get_plunder_result searches every cached page by ID.
 */
using UnityEngine;
using System.Collections.Generic;


internal class BattleRecordManager : NrTSingleton<BattleRecordManager>
{
    /// <summary>
    /// Request life cycle: NONE, then REQUESTING (set by get_data), then WAITING (after update
    /// sends the packet), then RECEIVED (set by set_data), then back to NONE once update fires the
    /// callback.
    /// </summary>
    private enum eState
    {
        NONE = 0,
        REQUESTING_BATTLE_RECORD,
        WAITING_RECEIVE_BATTLE_RECORD,
        RECEIVED_BATTLE_RECORD,
    }

    eState state  = eState.NONE;
    int    requested_page;
    on_received_battlerecord_delegate on_received_battlerecord;

    int total_battle_records_num = 0;
    /// <summary>
    /// Cached pages keyed by page number; a page that arrives again replaces the earlier list.
    /// </summary>
    Dictionary<int, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2>> battle_records = new Dictionary<int, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2>>();

    BattleRecordManager()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void clear()
    {
        state = eState.NONE;
        battle_records.Clear();
    }

    public void update()
    {
        switch(state)
        {
            case eState.REQUESTING_BATTLE_RECORD:
                {
                    GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);

                    PROTOCOL.GAME.GS_PLUNDER_RESULT_GET_REQ send_packet = new PROTOCOL.GAME.GS_PLUNDER_RESULT_GET_REQ();

                    send_packet.page = requested_page;
                    send_packet.page_size = BattleRecordDlg.PAGE_BATTLERECORD_NUM;

                    PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_RESULT_GET_REQ, send_packet);

                    state = eState.WAITING_RECEIVE_BATTLE_RECORD;
                }
                break;

            // Nothing to do while waiting; set_data moves the state on when the matching page
            // arrives.
            case eState.WAITING_RECEIVE_BATTLE_RECORD:
                {
                }
                break;

            case eState.RECEIVED_BATTLE_RECORD:
                {
                    if (on_received_battlerecord != null)
                    {
                        on_received_battlerecord(total_battle_records_num, requested_page, battle_records[requested_page]);
                    }

                    // Clearing the page and callback here means each request's callback runs once.
                    requested_page = 0;
                    on_received_battlerecord = null;

                    state = eState.NONE;
                }
                break;
        }
    }

    public void set_data(int _total_battle_records_num, int page, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2> battle_record)
    {
        total_battle_records_num = _total_battle_records_num;

        if (battle_records.ContainsKey(page))
        {
            battle_records[page] = battle_record;
        }
        else
        {
            battle_records.Add(page, battle_record);
        }

        // A page for another number, or one arriving after get_data_cancel set NONE, is still
        // cached but does not complete the request.
        if(state == eState.WAITING_RECEIVE_BATTLE_RECORD && page == requested_page)
        {
            state = eState.RECEIVED_BATTLE_RECORD;
        }

        GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
    }

    /// <summary>
    /// A cached page is delivered synchronously, with no server round trip. Calling again while a
    /// request is pending replaces its page and callback, and the request is sent anew on the next
    /// update.
    /// </summary>
    public void get_data(int page, on_received_battlerecord_delegate _on_received_battlerecord)
    {
        if(battle_records.ContainsKey(page))
        {
            _on_received_battlerecord(total_battle_records_num, page, battle_records[page]);
        }
        else
        {
            requested_page = page;
            on_received_battlerecord = _on_received_battlerecord;

            state = eState.REQUESTING_BATTLE_RECORD;
        }
    }

    public void get_data_cancel()
    {
        if(state == eState.NONE)
        {
            return;
        }

        state = eState.NONE;

        requested_page = 0;
        on_received_battlerecord = null;
    }

    /// <summary>
    /// Linear search over every cached page; returns the first record with the given PlunderID, or
    /// null when none is cached.
    /// </summary>
    public PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 get_plunder_result(long plunderid)
    {
        if(battle_records == null)
        {
            return null;
        }

        foreach (KeyValuePair<int, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2>> pair in battle_records)
        {
            List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2> list = pair.Value;
            foreach(PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 result in list)
            {
                if(result.PlunderID == plunderid)
                {
                    return result;
                }
            }
        }

        return null;
    }
}
