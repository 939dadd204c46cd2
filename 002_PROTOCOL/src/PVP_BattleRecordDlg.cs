/*
 * Pages PVP battle records into a scrolling grid. Opening the dialog requests page 1 through
 * PVP_BattleRecordManager while a loading spinner shows. The init callback then computes
 * last_page, fills the grid and registers OnClick_NextPage as the grid's limit-over callback, so
 * scrolling past the end asks for the next page. Later pages are appended after the rows already
 * loaded. cur_page is post-incremented on each request, so it always holds the next page number to
 * ask for.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL.COMMON;

public class PVP_BattleRecordDlg : UIForm 
{
	/// <summary>
	/// Page size used to turn the total record count into last_page.
	/// </summary>
	public static int PVP_PAGE_BATTLERECORD_NUM = 10;

	private UIButton Btn_Close;

	private UIScrollViewEx ScrollView_BattleRecord_PVP;
	private ScrollGrid.CustomGrid Grid_BattleRecord_PVP;
	private GameObject Grid_Root;

	/// <summary>
	/// Set by Set_BattleRecordInit from the server's total count; OnClick_NextPage stops once
	/// cur_page passes it.
	/// </summary>
	private int last_page;
	/// <summary>
	/// Next page to request, starting at 1.
	/// </summary>
	private int cur_page = 1;

	#region Override Functions

	public override void BindUIControls()
	{
		Transform trans_win = NkUtil.GetChildNoRecursive(this.UIObject.transform ,"Win");

		BindControl<UIButton>(trans_win, ref Btn_Close, "CloseButton");

		Transform trans_scrollView = NkUtil.GetChildNoRecursive(this.UIObject.transform ,"BattleRecordDragPanel");

		ScrollView_BattleRecord_PVP = trans_scrollView.GetComponent<UIScrollViewEx>();

		Transform trans_button_pvp = NkUtil.GetChildNoRecursive(trans_scrollView, "Button_PVP");

		Grid_BattleRecord_PVP = trans_button_pvp.GetComponent<ScrollGrid.CustomGrid>();

		Transform trans_battleRecord = trans_button_pvp.FindChild("BattleRecord_Button_PVP");

		Transform trans_child = trans_battleRecord.FindChild("BtnBattleHistory");
		// Row template for the grid. It gets a CGF_PVP_BattleRecordDlg component and is
		// deactivated here, then handed to the grid in Set_BattleRecordInit.
		Grid_Root = trans_child.gameObject;

		Grid_Root.AddComponent<CGF_PVP_BattleRecordDlg>();
		Grid_Root.gameObject.SetActive(false);
	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_Close, Close);
	}

	public void InitFirstPage()
	{
		OnClick_FirstPage();
	}

	public override void Open()
	{
		base.Open();
	}

	public override void OpenInitialize()
	{
		base.OpenInitialize();
		OnClick_FirstPage();
	}

	#endregion

	#region Events

	public void OnClick_FirstPage()
	{
		// Post-increment requests page 1 on the first open and leaves cur_page at 2 for
		// OnClick_NextPage.
		RequestPageInit(cur_page++);
	}

	public void OnClick_NextPage()
	{
		// Stops requesting once cur_page has passed last_page. Example: 25 records gives last_page
		// 3, so pages 1 to 3 load and a call with cur_page 4 returns.
		if(last_page < cur_page)
			return;

		RequestPage(cur_page++);
	}

	#endregion

	#region private Functions

	private void RequestPage(int page)
	{
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
		NrTSingleton<PVP_BattleRecordManager>.Instance.get_data(page, Set_BattleRecord);
	}

	/// <summary>
	/// Same request as RequestPage, but its callback rebuilds the grid instead of appending to it.
	/// </summary>
	private void RequestPageInit(int page)
	{
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
		NrTSingleton<PVP_BattleRecordManager>.Instance.get_data(page, Set_BattleRecordInit);
	}

	#endregion

	#region Callbacks

	public void Set_BattleRecordInit(int total_battle_records_num, int page, List<PVP_BATTLE_RECORD_INFO> battle_records)
	{
		// Rounded up, so 25 records over pages of 10 gives 3, and 20 records gives 2,
		// so a final partial page is still requested.
		last_page = ((total_battle_records_num + PVP_PAGE_BATTLERECORD_NUM - 1) / PVP_PAGE_BATTLERECORD_NUM);

		// The grid takes a List<object>, so each record is copied into one.
		List<object> strList = new List<object>();

		for (int i = 0; i < battle_records.Count; i++)
		{
			strList.Add(battle_records[i]);
		}

		Grid_BattleRecord_PVP.Init(strList, Grid_Root);
		// Each time the grid reports its limit was passed it calls OnClick_NextPage, which chains
		// page loads until last_page.
		Grid_BattleRecord_PVP.SetLimitOverCallback(null, OnClick_NextPage);

		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
	}


	public void Set_BattleRecord(int total_battle_records_num, int page, List<PVP_BATTLE_RECORD_INFO> battle_records)
	{
		List<object> strList = new List<object>();

		for (int i = 0; i < battle_records.Count; i++)
		{
			strList.Add(battle_records[i]);
		}

		// Inserting at the grid's total data count places the new page after every existing row.
		Grid_BattleRecord_PVP.InsertRange(Grid_BattleRecord_PVP._dataManager._TotalDataCount, strList);

		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
	}

	#endregion
}
