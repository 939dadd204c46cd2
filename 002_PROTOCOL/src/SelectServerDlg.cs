/*
 * Builds a server-selection window. On binding, it replaces the grid's children with 25 new row
 * objects and records each row's controls in a SERVERINFO list. SetServerLists then fills that
 * list from a server table, given either as string rows or as an NDataSection. Each table row is
 * filtered by its open flag and the caller's level, then written into the next free row with its
 * recommendation bubble and a crowd state; it may also fill the separate recent-server panel.
 * Clicking the recent panel or a row stores the world number held in the button's data with
 * LoginStageWorker, reports success and closes, while closing any other way reports failure.
 * BindUIControls must run before BindUIEvents, because the row list it builds is what receives
 * click handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class SelectServerDlg : UIForm
{
	/// <summary>
	/// Panel for the last-used server; it is shown only when a visible table row matches the recent
	/// server id, and hidden otherwise.
	/// </summary>
	Transform		trans_recentserver;		// recentserver
	UIButtonEx		btn_recentserver;
	UILabel			lb_recentserver_servername;
	UILabel 		lb_recentserver_charname;	

	UIScrollView	sv_worldlist;
	UIGrid			grid_worldlist;
	/// <summary>
	/// One entry per prebuilt grid row, in name order from WorldList_New01 upward; SetServerLists
	/// fills them front to back and hides the unused tail.
	/// </summary>
	List<SERVERINFO>severlists = new List<SERVERINFO>();

	UIButton		btn_close;

    public override void BindUIControls()
	{
		trans_recentserver = NkUtil.GetChildNoRecursive(UIObject.transform, "01.RecentInfo");
		btn_recentserver = trans_recentserver.GetComponent<UIButtonEx>();
		BindControl(trans_recentserver, ref lb_recentserver_servername, "Label_recentServer");
		BindControl(trans_recentserver, ref lb_recentserver_charname, "Label_CharacName");

		Transform trans_serverlist = NkUtil.GetChildNoRecursive(UIObject.transform, "02.WorldListDragPanel");
		sv_worldlist = trans_serverlist.GetComponent<UIScrollView>();
		BindControl(trans_serverlist, ref grid_worldlist, "WorldListgrid");

		//검사하면서 자동 생성한다
		//자동으로 인덱스 정렬상 관계로 한쪽에서 처리하지 못한다
		while (grid_worldlist.transform.childCount > 0)
		{
			// Each child is detached before it is destroyed because Unity destroys objects only at
			// the end of the frame; left attached, childCount would not drop and this loop would
			// not end.
			Transform child = grid_worldlist.transform.GetChild(0);
			child.parent = null;
			UnityEngine.Object.DestroyObject(child.gameObject);
		}

		// Creates exactly 25 rows, which caps how many servers the list can show; names count from
		// 01, so i = 0 gives "WorldList_New01" and i = 24 gives "WorldList_New25".
		for (int i = 0; i < 25; ++i)
		{
			GameObject obj = UIFormManager.Instance.InstantiateControl("SelectServer_New", Load_Non_Instantiate("Interface/WorldList_New", "UI Root (2D)", TsLoadRequest.LoadType.Resources), TsLoadRequest.LoadType.Resources);
			obj.gameObject.SetActive(true);
			obj.transform.parent = grid_worldlist.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			obj.name = string.Format("WorldList_New{0:D2}", i + 1);
		}

		// Looks rows up by the same names starting at 01 and stops at the first missing name, so
		// after the loop above the list holds 25 entries in display order.
		for (int i = 1; ; ++i)
		{
			Transform container = NkUtil.GetChildNoRecursive(grid_worldlist.transform, string.Format("WorldList_New{0:D2}", i));
			if (null == container)
				break;
			SERVERINFO serverinfo = new SERVERINFO();
			serverinfo.trans = container;
			serverinfo.button = container.GetComponent<UIButtonEx>();
			BindControl(container, ref serverinfo.lb_servername, "Label_ServerName");
			BindControl(container, ref serverinfo.lb_charname, "Label_CharacName");

			Transform trans_states = NkUtil.GetChildNoRecursive(container, "Condition");
			// State slots are bound in SERVER_STATE order (GOOD 0, CHEKING 1, COMFORTABLE 2, FULL
			// 3) so SetServerLists can index them by the enum value.
			BindControl(trans_states, ref serverinfo.lb_state[0], "Label_condition_good");
			BindControl(trans_states, ref serverinfo.spr_state[0], "Sprite_conditionBg_good");

			BindControl(trans_states, ref serverinfo.lb_state[1], "Label_condition_cheking");
			BindControl(trans_states, ref serverinfo.spr_state[1], "Sprite_conditionBg_cheking");

			BindControl(trans_states, ref serverinfo.lb_state[2], "Label_condition_comfortable");
			BindControl(trans_states, ref serverinfo.spr_state[2], "Sprite_conditionBg_comfortable");

			BindControl(trans_states, ref serverinfo.lb_state[3], "Label_condition_full");
			BindControl(trans_states, ref serverinfo.spr_state[3], "Sprite_conditionBg_full");

			Transform trans_ballon = NkUtil.GetChildNoRecursive(container, "Balloon");
			// Slot 0 holds the "New" bubble and slot 1 the "Re" bubble, matching the switch in
			// SetServerLists.
			BindControl(trans_ballon, ref serverinfo.lb_recommend[0], "Label_message_new");
			BindControl(trans_ballon, ref serverinfo.spr_recommend[0], "Sprite_Bubble_new");

			BindControl(trans_ballon, ref serverinfo.lb_recommend[1], "Label_message_recommend");
			BindControl(trans_ballon, ref serverinfo.spr_recommend[1], "Sprite_Bubble_recommend");
			severlists.Add(serverinfo);
		}
		Transform trans_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(trans_win, ref btn_close, "CloseButton");
	}

	public override void BindUIEvents()
	{
		// The recent panel and every row share one handler; the world number stored in each
		// button's data tells them apart.
		BindEvent(btn_recentserver, OnClick_ConnectServer);
		foreach(SERVERINFO info in severlists)
		{
			BindEvent(info.button, OnClick_ConnectServer);
		}
		BindEvent(btn_close, OnClick_Close);
	}

	/// <summary>
	/// Columns are read by fixed position, so each row needs at least 13 entries or indexing
	/// throws; Convert.ToInt32 throws on non-numeric number columns, which stops the refresh
	/// partway with earlier rows already written.
	/// </summary>
	public void SetServerLists(int masterlevel, string[][] worldlist, int recentserverid)
	{
		const int WORLD_NO = 0;
		const int WORLD_NAME = 1;
		const int IDX_RECOMMEND = 2;
		const int MANAGERSTATE = 3;
		const int OPEN_LEVEL = 5;
		const int MASTER = 6;
		const int LANGUAGE = 7;
		const int CURRENT_MEMBER = 8;
		const int MAX_MEMBER = 9;
		const int CHARACTER_NAME = 12;

		// i is the next unused grid row while index walks the table, so i lags behind index by the
		// number of rows skipped.
		int i = 0;
		bool isVisibleRecent = true;
		for (int index = 0; index < worldlist.Length; ++index)
		{
			// This stops once every row is filled, so skipped servers never use up a row.
			if (i >= severlists.Count)
				break;

			int iWorldNo = Convert.ToInt32(worldlist[index][WORLD_NO]);
			string strWorldName = worldlist[index][WORLD_NAME];
			string strIdxRecommend = worldlist[index][IDX_RECOMMEND];
			string strManagerState = worldlist[index][MANAGERSTATE];
			bool bOpenLvOn = worldlist[index][OPEN_LEVEL] == "Y";
			bool bMaster = worldlist[index][MASTER] == "Y";
			string strLanguage = worldlist[index][LANGUAGE];
			int iCurMember = Convert.ToInt32(worldlist[index][CURRENT_MEMBER]);
			int iMaxMember = Convert.ToInt32(worldlist[index][MAX_MEMBER]);
			string charName = worldlist[index][CHARACTER_NAME];
			charName = isInTutorial(charName) ? GetInTutorialCharName() : charName;

			// A zero capacity is treated as 4000 so the ratio below has a nonzero divisor.
			if (iMaxMember == 0)
				iMaxMember = 4000;

			// Rows whose open flag is not "Y" are hidden from callers below level 100; because
			// this comes before a grid row is taken and before the recent check, a hidden server
			// also cannot fill the recent panel.
			if (!bOpenLvOn && masterlevel < 100)
				continue;

			SERVERINFO serverinfo = severlists[i];
			++i;


			// recentserver
			if (iWorldNo == recentserverid)
			{
				trans_recentserver.gameObject.SetActive(true);
				lb_recentserver_servername.text = strWorldName;
				lb_recentserver_charname.text = charName;
				btn_recentserver.data = iWorldNo;
				isVisibleRecent = false;
			}

			// serverlist			
			serverinfo.trans.gameObject.SetActive(true);
			// The boxed int stored here is what OnClick_ConnectServer unboxes with an int cast.
			serverinfo.button.data = iWorldNo;
			serverinfo.lb_servername.text = strWorldName;
			serverinfo.lb_charname.text = charName;


			// recommend
			switch (strIdxRecommend)
			{
			case "New":		// new
				serverinfo.spr_recommend[0].gameObject.SetActive(true);
				serverinfo.lb_recommend[0].gameObject.SetActive(true);
				serverinfo.spr_recommend[1].gameObject.SetActive(false);
				serverinfo.lb_recommend[1].gameObject.SetActive(false);
				break;
			case "Re":		// recommend	
				serverinfo.spr_recommend[0].gameObject.SetActive(false);
				serverinfo.lb_recommend[0].gameObject.SetActive(false);
				serverinfo.spr_recommend[1].gameObject.SetActive(true);
				serverinfo.lb_recommend[1].gameObject.SetActive(true);
				break;
			default:	// non
				serverinfo.spr_recommend[0].gameObject.SetActive(false);
				serverinfo.lb_recommend[0].gameObject.SetActive(false);
				serverinfo.spr_recommend[1].gameObject.SetActive(false);
				serverinfo.lb_recommend[1].gameObject.SetActive(false);
				break;
			}

			// server state
			SERVERINFO.SERVER_STATE state = SERVERINFO.SERVER_STATE.GOOD;
			// BLOCK and CLOSE show the checking state whatever the population; otherwise the fill
			// percentage decides it, e.g. 1000 of 4000 is 25% and reads COMFORTABLE, 2000 of 4000
			// is exactly 50% and reads GOOD, and 3920 of 4000 is 98% and reads FULL.
			if (strManagerState == "BLOCK" || strManagerState == "CLOSE")
			{
				state = SERVERINFO.SERVER_STATE.CHEKING;
			}
			else
			{
				float ratio = (float)iCurMember / (float)iMaxMember * 100.0f;
				if (ratio < 50.0f)
				{
					state = SERVERINFO.SERVER_STATE.COMFORTABLE;
				}
				else if (ratio < 98.0f)
				{
					state = SERVERINFO.SERVER_STATE.GOOD;
				}
				else
				{
					state = SERVERINFO.SERVER_STATE.FULL;
				}
			}
			// Only the label and sprite pair at the state's enum index stays active.
			for (int j = 0; j < (int)SERVERINFO.SERVER_STATE.MAX; ++j)
			{
				bool isVisible = (int)state == j;
				serverinfo.lb_state[j].gameObject.SetActive(isVisible);
				serverinfo.spr_state[j].gameObject.SetActive(isVisible);
			}
		}

		// 남은 컨테이너 비활성화
		for (; i < severlists.Count; ++i)
		{
			// Rows left over after the table runs out, or after rows were skipped, are hidden so
			// data from an earlier call does not stay on screen.
			severlists[i].trans.gameObject.SetActive(false);
		}

		if (isVisibleRecent)
		{
			trans_recentserver.gameObject.SetActive(false);
		}

		// Runs after all rows are shown or hidden, so the scroll view and grid lay out the final
		// set.
		sv_worldlist.ResetPosition();
		grid_worldlist.Reposition();
	}

	/// <summary>
	/// Same filtering and display as the string-array overload, but reads each row from an
	/// NDataSection; the walk stops early once all grid rows are used.
	/// </summary>
	public void SetServerLists(int masterlevel, ValtaNix.NDataSection worldlist, int recentserverid)
	{
		NDebug.Log("SetServerLists : ", System.DateTime.Now.ToString());
		const int WORLD_NO = 0;
		const int WORLD_NAME = 1;
		const int IDX_RECOMMEND = 2;
		const int MANAGERSTATE = 3;
		const int OPEN_LEVEL = 5;
		const int MASTER = 6;
		const int LANGUAGE = 7;
		const int CURRENT_MEMBER = 8;
		const int MAX_MEMBER = 9;
		const int CHARACTER_NAME = 12;

		int i = 0;
		bool isVisibleRecent = true;

		int index = 0;
		foreach (ValtaNix.NDataReader.Row colm in worldlist)
		{
			if (i >= severlists.Count)
				break;
			index++;

			int iWorldNo = Convert.ToInt32(colm.GetColumn(WORLD_NO));
			string strWorldName = colm.GetColumn(WORLD_NAME);
			string strIdxRecommend = colm.GetColumn(IDX_RECOMMEND);
			string strManagerState = colm.GetColumn(MANAGERSTATE);
			bool bOpenLvOn = colm.GetColumn(OPEN_LEVEL) == "Y";
			bool bMaster = colm.GetColumn(MASTER) == "Y";
			string strLanguage = colm.GetColumn(LANGUAGE);
			int iCurMember = Convert.ToInt32(colm.GetColumn(CURRENT_MEMBER));
			int iMaxMember = Convert.ToInt32(colm.GetColumn(MAX_MEMBER));
			string charName = colm.GetColumn(CHARACTER_NAME);
			charName = isInTutorial(charName) ? GetInTutorialCharName() : charName;

			if (iMaxMember == 0)
				iMaxMember = 4000;

			if (!bOpenLvOn && masterlevel < 100)
				continue;

			SERVERINFO serverinfo = severlists[i];
			++i;

			// recentserver
			if (iWorldNo == recentserverid)
			{
				trans_recentserver.gameObject.SetActive(true);
				lb_recentserver_servername.text = strWorldName;
				lb_recentserver_charname.text = charName;
				btn_recentserver.data = iWorldNo;
				isVisibleRecent = false;
			}

			// serverlist			
			serverinfo.trans.gameObject.SetActive(true);
			serverinfo.button.data = iWorldNo;
			serverinfo.lb_servername.text = strWorldName;
			serverinfo.lb_charname.text = charName;


			// recommend
			switch (strIdxRecommend)
			{
			case "New":		// new
				serverinfo.spr_recommend[0].gameObject.SetActive(true);
				serverinfo.lb_recommend[0].gameObject.SetActive(true);
				serverinfo.spr_recommend[1].gameObject.SetActive(false);
				serverinfo.lb_recommend[1].gameObject.SetActive(false);
				break;
			case "Re":		// recommend	
				serverinfo.spr_recommend[0].gameObject.SetActive(false);
				serverinfo.lb_recommend[0].gameObject.SetActive(false);
				serverinfo.spr_recommend[1].gameObject.SetActive(true);
				serverinfo.lb_recommend[1].gameObject.SetActive(true);
				break;
			default:	// non
				serverinfo.spr_recommend[0].gameObject.SetActive(false);
				serverinfo.lb_recommend[0].gameObject.SetActive(false);
				serverinfo.spr_recommend[1].gameObject.SetActive(false);
				serverinfo.lb_recommend[1].gameObject.SetActive(false);
				break;
			}

			// server state
			SERVERINFO.SERVER_STATE state = SERVERINFO.SERVER_STATE.GOOD;
			if (strManagerState == "BLOCK" || strManagerState == "CLOSE")
			{
				state = SERVERINFO.SERVER_STATE.CHEKING;
			}
			else
			{
				float ratio = (float)iCurMember / (float)iMaxMember * 100.0f;
				if (ratio < 50.0f)
				{
					state = SERVERINFO.SERVER_STATE.COMFORTABLE;
				}
				else if (ratio < 98.0f)
				{
					state = SERVERINFO.SERVER_STATE.GOOD;
				}
				else
				{
					state = SERVERINFO.SERVER_STATE.FULL;
				}
			}
			for (int j = 0; j < (int)SERVERINFO.SERVER_STATE.MAX; ++j)
			{
				bool isVisible = (int)state == j;
				serverinfo.lb_state[j].gameObject.SetActive(isVisible);
				serverinfo.spr_state[j].gameObject.SetActive(isVisible);
			}
		}

		// 남은 컨테이너 비활성화
		for (; i < severlists.Count; ++i)
		{
			severlists[i].trans.gameObject.SetActive(false);
		}

		if (isVisibleRecent)
		{
			trans_recentserver.gameObject.SetActive(false);
		}

		sv_worldlist.ResetPosition();
		grid_worldlist.Reposition();
		worldlist.FirstLine();
	}

	public override void Close()
	{
		base.Close();

		// A zero recent world id means no server was chosen, so closing reports failure for the
		// SelectServer step; OnClick_ConnectServer sets the id before calling Close so that this
		// check sees the chosen world.
		if (NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() == 0)
			NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("SelectServer", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
	}

	public void OnClick_ConnectServer()
	{
		// UIButtonEx.current is the button just clicked, and its data holds the boxed world number
		// set in SetServerLists.
		var worldid = (int)UIButtonEx.current.data;
		NrTSingleton<LoginStageWorker>.Instance.SetRecentConnectWorldID(worldid);

		NDebug.Log("world ID = {0}", worldid);
		GameObject main = GameObject.Find("@MainFrameWork");
		MainFramework fm = main.GetComponent<MainFramework>();
		NDebug.Log("Instance.WorldServerList : ", System.DateTime.Now.ToString());
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("SelectServer", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);

		Close();
	}

	public void OnClick_Close()
	{
		Close();

		// Failure is reported after Close, so it is reported even when Close found a nonzero
		// recent id from an earlier selection.
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("SelectServer", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
	}

	public bool isInTutorial(string charname)
	{
		// A null name throws here because StartsWith is called on it.
		return charname.StartsWith("Nick_");
	}

	public string GetInTutorialCharName()
	{
		return NTextManager.Instance.GetText("Systemlogin", "12");
	}

	public class SERVERINFO
	{
		public enum SERVER_RECOMMEND
		{
			NEW,
			RECOMMEND,

			MAX
		}

		public enum SERVER_STATE
		{
			GOOD,           // 쾌적
			CHEKING,        // 점검중
			COMFORTABLE,    // 여유
			FULL,           // 만석

			MAX
		}

		public Transform trans;
		public UIButtonEx button;
		public UILabel lb_servername;
		public UILabel lb_charname;
		public UILabel[] lb_state = new UILabel[(int)SERVER_STATE.MAX];
		public UISprite[] spr_state = new UISprite[(int)SERVER_STATE.MAX];
		public UILabel[] lb_recommend = new UILabel[(int)SERVER_RECOMMEND.MAX];
		public UISprite[] spr_recommend = new UISprite[(int)SERVER_RECOMMEND.MAX];
	}
}
