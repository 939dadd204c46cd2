using System.Collections.Generic;
using PROTOCOL.COMMON;

/// <summary>
/// The PvP battle record pages, as BattleRecordManager keeps the territory ones. get_data answers
/// a cached page at once; otherwise it asks the server for the page and set_data, on the reply,
/// caches it and hands it to the callback that asked for it.
/// </summary>
internal class PVP_BattleRecordManager : NrTSingleton<PVP_BattleRecordManager>
{
	int requested_page;
	on_received_pvp_battlerecord_delegate on_received_battlerecord;

	int total_battle_records_num = 0;
	Dictionary<int, List<PVP_BATTLE_RECORD_INFO>> battle_records = new Dictionary<int, List<PVP_BATTLE_RECORD_INFO>>();

	PVP_BattleRecordManager()
	{
	}

	public void clear()
	{
		requested_page = 0;
		on_received_battlerecord = null;
		battle_records.Clear();
	}

	public void set_data(int _total_battle_records_num, int page, List<PVP_BATTLE_RECORD_INFO> battle_record)
	{
		total_battle_records_num = _total_battle_records_num;
		battle_records[page] = battle_record;

		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

		// A reply for a page nobody waits for is only cached.
		if (null != on_received_battlerecord && requested_page == page)
		{
			on_received_pvp_battlerecord_delegate callback = on_received_battlerecord;
			requested_page = 0;
			on_received_battlerecord = null;
			callback(total_battle_records_num, page, battle_record);
		}
	}

	public void get_data(int page, on_received_pvp_battlerecord_delegate _on_received_battlerecord)
	{
		if (battle_records.ContainsKey(page))
		{
			_on_received_battlerecord(total_battle_records_num, page, battle_records[page]);
			return;
		}

		requested_page = page;
		on_received_battlerecord = _on_received_battlerecord;

		PROTOCOL.GAME.GS_PLUNDER_RESULT_GET_REQ send_packet = new PROTOCOL.GAME.GS_PLUNDER_RESULT_GET_REQ();
		send_packet.page = page;
		send_packet.page_size = PVP_BattleRecordDlg.PVP_PAGE_BATTLERECORD_NUM;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_RESULT_GET_REQ, send_packet);
	}
}
