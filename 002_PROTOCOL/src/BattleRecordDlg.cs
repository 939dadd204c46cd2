/*
 * Shows a paged list of battle records in a scroll grid, with the data fetched through the
 * BattleRecordManager singleton. OpenInitialize requests page 1, and its callback stores the total
 * count, resets the header and tail counters, and initializes the grid with the row template. When
 * the scroll reaches its rear, both counters move forward by one page and the page holding the new
 * tail is requested; its records are appended at the end of the grid. Close cancels any pending
 * request.
 */
using System;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.COMMON;
using UnityEngine;
using System.Linq;

public class BattleRecordDlg : UIForm
{
    /// <summary>
    /// Records per server page. The counters and the page calculation below all assume this size.
    /// </summary>
    public static int PAGE_BATTLERECORD_NUM = 30;
    
    private UIButton	btn_close;
	
	private	UIScrollViewEx		sv_battlerecord_pve;
    private ScrollGrid.CustomGrid grid_battlerecord_pve;
	private GameObject	m_Interface_BattleHistory;
	
	private	CGF_BattleRecordDlg		m_CustomGridFun;
    /// <summary>
    /// One-based position of the first record in the most recently requested page. It is 1 after
    /// the first load and grows by one page size each time more records are requested.
    /// </summary>
    private int m_iScrollHeaderIdx;
    /// <summary>
    /// Number of records loaded or requested so far, capped at the total count.
    /// </summary>
    private int m_iScrollTailIdx;
    private int m_iTotalRecordCnt;


    private class PVEInfo
    {
        public Transform trans;
        public UILabel lb_name;
        public UILabel lb_time;
        public Transform trans_attack;
        public Transform trans_defense;
        public UISprite spr_target_rankinggroup;
        public UIButtonEx btn_detail;
        public UILabel lb_resource;
        public UILabel lb_enemyscore;
        public UILabel lb_destroy;
    }

    List<PVEInfo> pveInfos = new List<PVEInfo>();

    public override void BindUIControls()
	{
        Transform wnd_frame = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		this.BindControl<UIButton>(wnd_frame, ref btn_close, "CloseButton");

        Transform dlg_veiwport = NkUtil.GetChildNoRecursive(this.UIObject.transform, "BattleRecordDragPanel");
        sv_battlerecord_pve = dlg_veiwport.GetComponent<UIScrollViewEx>();

        Transform grid_class = NkUtil.GetChildNoRecursive(dlg_veiwport, "Button_PVE");
        grid_battlerecord_pve = grid_class.GetComponent<ScrollGrid.CustomGrid>();

        m_Interface_BattleHistory = grid_class.transform.FindChild("BtnBattleHistory").gameObject;
        // The BtnBattleHistory object is passed to the grid's Init as the row template. It is
        // hidden after binding so the template itself is not shown.
        m_CustomGridFun = m_Interface_BattleHistory.AddComponent<CGF_BattleRecordDlg>();

		m_Interface_BattleHistory.SetActive(false);

		return;
    }

    public override void BindUIEvents()
    {
        BindEvent(btn_close, Close);
    }

    public override void SetControl()
    {
        base.SetControl();

        foreach (var p in pveInfos)
        {
            p.trans.gameObject.SetActive(false);
        }
        sv_battlerecord_pve.ResetPosition();
    }

    public override void Open()
    {
        base.Open();
        // Reloads only when an earlier load has recorded a nonzero total, clearing the manager's
        // data first so that page 1 is fetched again.
        if(m_iTotalRecordCnt!=0)
        {
            NrTSingleton<BattleRecordManager>.Instance.clear();
            OpenInitialize();
        }
    }
    public override void Close()
    {
        base.Close();
        NrTSingleton<BattleRecordManager>.Instance.get_data_cancel();
    }


   
    public override void OpenInitialize()
    {   
        base.OpenInitialize();  
        NrTSingleton<BattleRecordManager>.Instance.get_data(1, on_received_battlerecord_Init);
    }
    public void on_received_IncertRange_Header(int total_battle_records_num, int page, List<PLUNDER_RESULT_INFO2> battle_records)
    {
        // Maps the header position to an index within the received page. For example, header 31 on
        // page 2 gives 31 - 30 - 1 = 0, the first record of that page.
        int idx = m_iScrollHeaderIdx - (PAGE_BATTLERECORD_NUM * (page - 1)) - 1;
        if(idx>=battle_records.Count)
        {
            return;
        }
        List<object> datas = new List<object>();
        datas.Add(battle_records[idx]);

        grid_battlerecord_pve.InsertRange(0, datas);
    }

    public void on_received_IncertRange_Tail(int total_battle_records_num, int page, List<PLUNDER_RESULT_INFO2> battle_records)
    {
        List<object> datas = new List<object>();

        for (int i = 0; i < battle_records.Count; ++i)
        {
            datas.Add(battle_records[i]);
        }
        grid_battlerecord_pve.InsertRange(grid_battlerecord_pve._dataManager._TotalDataCount, datas);

        // After the rear callback the header has moved, for example to 31, so this centers on
        // zero-based row 30, the first appended record.
        grid_battlerecord_pve.CenterOnTarget(m_iScrollHeaderIdx - 1);
    }

    public void on_received_battlerecord_Init(int total_battle_records_num, int page, List<PLUNDER_RESULT_INFO2> battle_records)
    {
        m_iTotalRecordCnt = total_battle_records_num;
        m_iScrollHeaderIdx = 1;
        m_iScrollTailIdx = battle_records.Count;

        List<object> datas = new List<object>();

        for (int i = 0; i < battle_records.Count; ++i)
        {
            datas.Add(battle_records[i]);
        }

        grid_battlerecord_pve.Init(datas, m_Interface_BattleHistory);
    }

    void ScrollFrontOverCallBack()
    {
    }

    void ScrollRearOverCallBack()
    {
        // 복구된 리코드의 총개수와 화면에 보여지고 있는 리코드의 갯수가 같으면 서버에 재요청 하지 않는다.
        if (m_iTotalRecordCnt <= m_iScrollTailIdx) return;

        m_iScrollHeaderIdx += PAGE_BATTLERECORD_NUM;
        // With a total of 75 and a tail of 30, the header becomes 31 and the tail becomes 60, so
        // page 2 is requested. The next time the tail becomes min(90, 75) = 75 and page 3 is
        // requested; after that the early return stops further requests.
        m_iScrollTailIdx = Math.Min(m_iScrollTailIdx + PAGE_BATTLERECORD_NUM, m_iTotalRecordCnt);

        int page = CalculationPage(m_iScrollTailIdx);
        NrTSingleton<BattleRecordManager>.Instance.get_data(page, on_received_IncertRange_Tail);
    }
    int CalculationPage( int iData)
    {
        // Rounds up, so any partial page counts: 45 gives 1 with a remainder of 15, so the result
        // is page 2, while 60 gives exactly 2.
        int iPage = iData / PAGE_BATTLERECORD_NUM;

        if ((iData % PAGE_BATTLERECORD_NUM) != 0)
        {
            ++iPage;
        }
        return iPage;
    }

}
