/*
 * Shows a paged list of beacon friends who can receive support soldiers, and sends either a
 * request to refresh that list or a request to send the chosen unit to one friend. Open resets
 * paging, draws whatever friend data CTerritory already holds, then asks the server for the list.
 * UpdateBeaconFriendList sorts friends into three score-ordered groups: supportable, short of
 * units, and already supported. It concatenates them and fills up to ten row slots for the current
 * page. Rows are prefab instances created on first use and kept in _contentList by slot number 1
 * to 10. Each row's send button carries a "uid_kind" string that OnClickSupportBeaconUnit parses
 * and rechecks before building the send request.
 */
using BaseTable;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

public class BeaconSettingDlg : UIForm
{
	public class BeaconSettingCtrl
	{
		public GameObject _go;

		public UISprite _spriteRanking;

		public UILabel _labelScore;

		public UILabel _labelName;

		public UILabel _labelNew;

		public UISprite _spriteNew;

		public UIButtonEx _buttonSend;

		public UISprite _spriteBackgroundDisable;

		public UILabel _labelNotEnoughToDisable;

		public UILabel _labelSupport;

		public UILabel _labelHaveSupported;

		public UISprite _spriteFace;

		public UILabel _labelCount;

		public UILabel Label_UsePopulationNum;
	}

	private const string UI_CONTENT = "FriendListSendSoldier";

	private const int MAX_CONTENT_PER_PAGE = 10;

	private UIScrollView _scrollView;

	private UIGrid _grid;

	private GameObject _goIfNotInGuild;

	private GameObject _goIfCanNotSend;

	private UIButtonEx _buttonPrevPage;

	private UIButtonEx _buttonNextPage;

	private UILabel _labelPage;

	private UIButton _buttonClose;

	private int _maxPageNum;

	/// <summary>
	/// Row controls keyed by slot number 1..10, filled lazily by GetContent/AddContent and cleared
	/// in SetControl.
	/// </summary>
	private Dictionary<int, BeaconSettingDlg.BeaconSettingCtrl> _contentList = new Dictionary<int, BeaconSettingDlg.BeaconSettingCtrl>();

	/// <summary>
	/// Friends whose support time has passed and who can be sent the required unit count; listed
	/// first on every page walk.
	/// </summary>
	private List<BEACON_FRIEND_INFO> _possibleSupportList = new List<BEACON_FRIEND_INFO>();

	/// <summary>
	/// Friends whose support time has passed but whose required unit count exceeds what the player
	/// owns; listed after the supportable group.
	/// </summary>
	private List<BEACON_FRIEND_INFO> _impossibleSupportList = new List<BEACON_FRIEND_INFO>();

	/// <summary>
	/// Friends still inside their supported-time window; listed last, with the send button hidden.
	/// </summary>
	private List<BEACON_FRIEND_INFO> _supportCompleteList = new List<BEACON_FRIEND_INFO>();

	private StringBuilder _sbUIString = new StringBuilder();

	/// <summary>
	/// One-based page index; kept between 1 and _maxPageNum by the prev/next handlers.
	/// </summary>
	private int _curPageNum = 1;

	public override void BindUIControls()
	{
		this.BindControl<UIScrollView>(base.UIObject.transform, ref this._scrollView, "DragPanel", 0);
		this.BindControl<UIGrid>(this._scrollView.transform, ref this._grid, "Grid_FriendListSendSoldier", 0);
		// The grid holds a template child with the row prefab's name; it is deactivated so only
		// rows made by AddContent appear.
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(this._grid.transform, "FriendListSendSoldier");
		if (null != childNoRecursive)
		{
			childNoRecursive.gameObject.SetActive(false);
		}
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "IfNotInGuild");
		if (null != childNoRecursive2)
		{
			this._goIfNotInGuild = childNoRecursive2.gameObject;
		}
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "IfCanNotSend");
		if (null != childNoRecursive3)
		{
			this._goIfCanNotSend = childNoRecursive3.gameObject;
		}
		Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Page");
		if (null != childNoRecursive4)
		{
			this.BindControl<UIButtonEx>(childNoRecursive4, ref this._buttonPrevPage, "Button_PreviousPage", 0);
			this.BindControl<UIButtonEx>(childNoRecursive4, ref this._buttonNextPage, "Button_NextPage", 0);
			this.BindControl<UILabel>(childNoRecursive4, ref this._labelPage, "Label_Page", 0);
		}
		Transform childNoRecursive5 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Win");
		if (null != childNoRecursive5)
		{
			this.BindControl<UIButton>(childNoRecursive5, ref this._buttonClose, "Button_Close", 0);
		}
	}

	public override void BindUIEvents()
	{
		base.BindEvent(this._buttonPrevPage, new EventDelegate.Callback(this.OnClickPrevPage));
		base.BindEvent(this._buttonNextPage, new EventDelegate.Callback(this.OnClickNextPage));
		base.BindEvent(this._buttonClose, new EventDelegate.Callback(this.OnClickClose));
	}

	public override void SetControl()
	{
		this._contentList.Clear();
	}

	public override void Open()
	{
		base.Open();
		this._curPageNum = 1;
		// Zeroed here, but UpdateBeaconFriendList immediately recomputes it and clamps it to at
		// least 1.
		this._maxPageNum = 0;
		this.UpdateBeaconFriendList();
		this.UpdatePageNum();
		// The request goes out after the cached list is drawn, so the dialog shows existing data
		// while waiting for the reply.
		this.RequestBeaconFriendList();
	}

	private void OnClickSupportBeaconUnit()
	{
		if (UIButtonEx.current.data == null)
		{
			return;
		}
		// The data string is written by SetDataItem as "{friendUID}_{unitKind}"; anything that
		// does not split into exactly two parts is ignored. long.Parse and int.Parse throw if
		// either part is not numeric.
		string text = (string)UIButtonEx.current.data;
		string[] array = text.Split(new char[]
		{
			'_'
		});
		if (array.Length != 2)
		{
			return;
		}
		long num = long.Parse(array[0]);
		int num2 = int.Parse(array[1]);
		BEACON_FRIEND_INFO beaconFriendInfo = NrTSingleton<CTerritory>.Instance.GetBeaconFriendInfo(num);
		if (beaconFriendInfo == null)
		{
			return;
		}
		// Looks up the beacon building's data at the friend's beacon level; if its soldier
		// capacity is already reached by the friend's stored capacity, nothing is sent.
		NrBuildingInfo nrBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(19, beaconFriendInfo.i32BeaconLevel, NrBuildingInfoType.NONE);
		if (nrBuildingInfo == null)
		{
			return;
		}
		if (nrBuildingInfo.CapacitySoldier <= beaconFriendInfo.i32BeaconUnitCapacity)
		{
			return;
		}
		if (!NrTSingleton<CTerritory>.Instance.IsOverBeaconSupportedTime(num))
		{
			return;
		}
		NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(num2, NrUnitInfoType.NONE);
		if (nrUnitInfo == null)
		{
			return;
		}
		// i32BeaconUnitLimitCount was overwritten in UpdateBeaconFriendList with the unit table's
		// per-beacon count. If the player owns fewer of that kind, a notice naming the unit is
		// shown instead of sending.
		if (beaconFriendInfo.i32BeaconUnitLimitCount > NrTSingleton<CTerritory>.Instance.GetUnitCount(num2))
		{
			string nameString = NTextManager.Instance.GetText("Notify", "179", string.Empty);
			string text2 = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, new object[]
			{
				nameString,
				"param",
				nrUnitInfo.Name
			});
			GlobalFunc.SetSystemMessage(text2, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			return;
		}
		GS_BEACON_SET_REQ gS_BEACON_SET_REQ = new GS_BEACON_SET_REQ();
		gS_BEACON_SET_REQ.UID = num;
		gS_BEACON_SET_REQ.UnitKind = num2;
		// The request echoes the friend's beacon level and ID from the cached friend info.
		gS_BEACON_SET_REQ.BeaconLevel = beaconFriendInfo.i32BeaconLevel;
		gS_BEACON_SET_REQ.ID = beaconFriendInfo.ID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACON_SET_REQ, gS_BEACON_SET_REQ);
	}

	private void OnClickPrevPage()
	{
		this._curPageNum--;
		// Clamps at page 1; the list is redrawn even when the page did not change.
		if (this._curPageNum < 1)
		{
			this._curPageNum = 1;
		}
		this.UpdateBeaconFriendList();
	}

	private void OnClickNextPage()
	{
		this._curPageNum++;
		// Clamps at the last page computed by the previous UpdateBeaconFriendList call.
		if (this._curPageNum > this._maxPageNum)
		{
			this._curPageNum = this._maxPageNum;
		}
		this.UpdateBeaconFriendList();
	}

	private void OnClickClose()
	{
		UIFormManager.Instance.CloseUIForm<BeaconSettingDlg>(string.Empty);
	}

	/// <summary>
	/// Creates the row on first request, so slots 1..10 exist after the first redraw. If AddContent
	/// returns early on a failed load, the index lookup below throws.
	/// </summary>
	private BeaconSettingDlg.BeaconSettingCtrl GetContent(int index)
	{
		if (!this._contentList.ContainsKey(index))
		{
			this.AddContent(index);
		}
		return this._contentList[index];
	}

	private void AddContent(int index)
	{
		string path = string.Format("Interface/{0}", "FriendListSendSoldier");
		UnityEngine.Object obj = this.Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == obj)
		{
			return;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(obj) as GameObject;
		if (null == gameObject)
		{
			return;
		}
		Vector3 zero = Vector3.zero;
		// Places the row by slot index times cell height; UpdateBeaconFriendList then calls
		// _grid.Reposition, which lays the rows out again.
		zero.y = (float)index * this._grid.cellHeight;
		gameObject.transform.parent = this._grid.transform;
		gameObject.transform.localScale = this._grid.transform.localScale;
		gameObject.transform.localPosition = zero;
		// Names rows with a two-digit slot, e.g. slot 3 becomes "FriendListSendSoldier_03".
		gameObject.name = string.Format("{0}_{1:D2}", "FriendListSendSoldier", index);
		gameObject.SetActive(true);
		BeaconSettingDlg.BeaconSettingCtrl beaconSettingCtrl = new BeaconSettingDlg.BeaconSettingCtrl();
		beaconSettingCtrl._go = gameObject;
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(gameObject.transform, "Ranking");
		this.BindControl<UISprite>(childNoRecursive, ref beaconSettingCtrl._spriteRanking, "Sprite_Rankingicon", 0);
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(gameObject.transform, "ScoreInfo");
		this.BindControl<UILabel>(childNoRecursive2, ref beaconSettingCtrl._labelScore, "Label_Score", 0);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(gameObject.transform, "UserInfo");
		this.BindControl<UILabel>(childNoRecursive3, ref beaconSettingCtrl._labelName, "Label_Name", 0);
		this.BindControl<UILabel>(childNoRecursive3, ref beaconSettingCtrl._labelNew, "Label_New", 0);
		this.BindControl<UISprite>(childNoRecursive3, ref beaconSettingCtrl._spriteNew, "Sprite_New", 0);
		this.BindControl<UIButtonEx>(gameObject.transform, ref beaconSettingCtrl._buttonSend, "SendButton", 0);
		// Every row's send button shares one handler, which tells rows apart by the button's data
		// string.
		base.BindEvent(beaconSettingCtrl._buttonSend, new EventDelegate.Callback(this.OnClickSupportBeaconUnit));
		this.BindControl<UISprite>(beaconSettingCtrl._buttonSend.transform, ref beaconSettingCtrl._spriteBackgroundDisable, "Background_disable", 0);
		this.BindControl<UILabel>(beaconSettingCtrl._buttonSend.transform, ref beaconSettingCtrl._labelNotEnoughToDisable, "Label_not_enough_to_disable", 0);
		this.BindControl<UILabel>(beaconSettingCtrl._buttonSend.transform, ref beaconSettingCtrl._labelSupport, "Label_Support", 0);
		this.BindControl<UISprite>(beaconSettingCtrl._buttonSend.transform, ref beaconSettingCtrl._spriteFace, "Sprite_Face", 0);
		this.BindControl<UILabel>(beaconSettingCtrl._buttonSend.transform, ref beaconSettingCtrl._labelCount, "Label_count", 0);
		this.BindControl<UILabel>(beaconSettingCtrl._buttonSend.transform, ref beaconSettingCtrl.Label_UsePopulationNum, "Label_UsePopulationNum", 0);
		this.BindControl<UILabel>(beaconSettingCtrl._go.transform, ref beaconSettingCtrl._labelHaveSupported, "Label_have_supported", 0);
		this._contentList.Add(index, beaconSettingCtrl);
	}

	private void SetDataItem(int ctrlIndex, BEACON_FRIEND_INFO info)
	{
		BeaconSettingDlg.BeaconSettingCtrl content = this.GetContent(ctrlIndex);
		// The friend's new-icon flag drives only the sprite; the text label for "new" is always
		// hidden.
		bool flag = (int)info.ui8IsNewIcon == 1;
		if (null != content._labelNew)
		{
			content._labelNew.gameObject.SetActive(false);
		}
		content._spriteNew.gameObject.SetActive(flag);
		content._spriteRanking.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(info.i32RankingKind);
		content._labelName.text = TKString.NEWString(info.ID);
		content._labelScore.text = string.Format("{0:N0}[-]", info.i32Score);
		NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(info.i32BeaconUnitLimitKind, NrUnitInfoType.NONE);
		if (nrUnitInfo != null)
		{
			// The button data is set only when the unit kind is found in the table. A reused row
			// with an unknown kind keeps the previous friend's data.
			content._buttonSend.data = string.Format("{0}_{1}", info.i64FriendUID, info.i32BeaconUnitLimitKind);
			content._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", nrUnitInfo.Code.ToLower());
			content._labelCount.text = string.Format("{0:N0}[-]", nrUnitInfo.i32BeaconUnitNum);
			content.Label_UsePopulationNum.text = nrUnitInfo.Space.ToString();
		}
		// True once the friend's supported-time window has passed; until then the "have supported"
		// label shows and the send button is hidden.
		bool flag2 = NrTSingleton<CTerritory>.Instance.IsOverBeaconSupportedTime(info.i64FriendUID);
		content._labelHaveSupported.gameObject.SetActive(!flag2);
		if (flag2)
		{
			content._buttonSend.gameObject.SetActive(true);
			bool flag3 = false;
			// Greys out the button (disabled background and not-enough label) when the player owns
			// fewer units of the required kind than the friend's limit count. The support label
			// shows only when that is not the case.
			if (info.i32BeaconUnitLimitCount > (long)NrTSingleton<CTerritory>.Instance.GetUnitCount(info.i32BeaconUnitLimitKind))
			{
				flag3 = true;
			}
			content._spriteBackgroundDisable.gameObject.SetActive(flag3);
			content._labelNotEnoughToDisable.gameObject.SetActive(flag3);
			content._labelSupport.gameObject.SetActive(0 == (flag3 ? 1 : 0));
		}
		else
		{
			content._buttonSend.gameObject.SetActive(false);
			content._spriteBackgroundDisable.gameObject.SetActive(false);
			content._labelNotEnoughToDisable.gameObject.SetActive(false);
		}
		content._go.SetActive(true);
	}

	public void UpdateBeaconFriendList()
	{
		// All three groups are rebuilt from CTerritory on every redraw, including page changes.
		this._possibleSupportList.Clear();
		this._impossibleSupportList.Clear();
		this._supportCompleteList.Clear();
		Dictionary<long, BEACON_FRIEND_INFO>.ValueCollection beaconFriendList = NrTSingleton<CTerritory>.Instance.GetBeaconFriendList();
		int beaconFriendCnt = NrTSingleton<CTerritory>.Instance.GetBeaconFriendCnt();
		// The not-in-guild panel shows whenever the friend count is zero or less.
		this._goIfNotInGuild.SetActive(0 >= beaconFriendCnt);
		if (0 < beaconFriendCnt)
		{
			foreach (BEACON_FRIEND_INFO current in beaconFriendList)
			{
				// Kinds of zero or less are looked up as kind 1005. Friends with no unit info, the
				// player's own entry, and friends at maximum beacon capacity are left out of every
				// group.
				NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get((0 >= current.i32BeaconUnitLimitKind) ? 1005 : current.i32BeaconUnitLimitKind, NrUnitInfoType.NONE);
				if (nrUnitInfo != null && current.i64FriendUID != NrTSingleton<CUser>.Instance.UID)
				{
					if (!NrTSingleton<CTerritory>.Instance.IsMaxBeaconCapacity(current.i32BeaconLevel, current.i32BeaconUnitCapacity))
					{
						// The lookup above already used this default kind, so here only the
						// stored kind is updated.
						if (0 >= current.i32BeaconUnitLimitKind)
						{
							current.i32BeaconUnitLimitKind = 1005;
						}
						// BEACON_FRIEND_INFO is modified through the foreach variable, so it is a
						// reference type. These writes change the objects CTerritory stores, which
						// OnClickSupportBeaconUnit later reads.
						current.i32BeaconUnitLimitCount = nrUnitInfo.i32BeaconUnitNum;
						bool flag = NrTSingleton<CTerritory>.Instance.IsOverBeaconSupportedTime(current.i64FriendUID);
						if (flag)
						{
							bool flag2 = false;
							if (current.i32BeaconUnitLimitCount > (long)NrTSingleton<CTerritory>.Instance.GetUnitCount(current.i32BeaconUnitLimitKind))
							{
								flag2 = true;
							}
							if (flag2)
							{
								this._impossibleSupportList.Add(current);
							}
							else
							{
								this._possibleSupportList.Add(current);
							}
						}
						else
						{
							this._supportCompleteList.Add(current);
						}
					}
				}
			}
			// Sorting is by score only, descending; List.Sort is not stable, so friends with equal
			// scores may appear in any order.
			this._possibleSupportList.Sort(new Comparison<BEACON_FRIEND_INFO>(this._sort_friendrank));
			this._impossibleSupportList.Sort(new Comparison<BEACON_FRIEND_INFO>(this._sort_friendrank));
			this._supportCompleteList.Sort(new Comparison<BEACON_FRIEND_INFO>(this._sort_friendrank));
		}
		// num is the zero-based index of the page's first entry across the three groups in order,
		// e.g. page 2 starts at 10. num2 counts entries walked, and num3 is the next free slot, 1
		// to 10.
		int num = (this._curPageNum - 1) * 10;
		int num2 = 0;
		int num3 = 1;
		// All ten slots are hidden first, so slots left unfilled on a short last page stay hidden.
		for (int i = 1; i <= 10; i++)
		{
			BeaconSettingDlg.BeaconSettingCtrl content = this.GetContent(i);
			content._go.SetActive(false);
		}
		foreach (BEACON_FRIEND_INFO current2 in this._possibleSupportList)
		{
			// The window test also accepts index num+10, but the slot cap of ten is reached first.
			// For page 2, entries 10 through 19 fill slots 1 through 10.
			if (num3 <= 10 && num2 >= num && num2 <= num + 10)
			{
				this.SetDataItem(num3, current2);
				num3++;
			}
			num2++;
		}
		foreach (BEACON_FRIEND_INFO current3 in this._impossibleSupportList)
		{
			if (num3 <= 10 && num2 >= num && num2 <= num + 10)
			{
				this.SetDataItem(num3, current3);
				num3++;
			}
			num2++;
		}
		foreach (BEACON_FRIEND_INFO current4 in this._supportCompleteList)
		{
			if (num3 <= 10 && num2 >= num && num2 <= num + 10)
			{
				this.SetDataItem(num3, current4);
				num3++;
			}
			num2++;
		}
		this._grid.Reposition();
		this._scrollView.ResetPosition();
		if (0 < beaconFriendCnt)
		{
			// num2 now equals the total number of listed friends across all groups; zero shows the
			// cannot-send panel.
			this._goIfCanNotSend.SetActive(0 == num2);
		}
		int num4 = num2;
		float num5 = (float)num4 / 10f;
		int num6 = (int)Mathf.Floor(num5);
		// Rounds up: 23 entries gives floor(2.3)=2 plus 1 for the remainder, so 3 pages; 20
		// entries gives 2; 0 entries gives 0, raised to 1 below.
		this._maxPageNum = ((0 >= num4 % 10) ? num6 : (num6 + 1));
		if (this._maxPageNum < 1)
		{
			this._maxPageNum = 1;
		}
		this.UpdatePageNum();
	}

	private void UpdatePageNum()
	{
		this._sbUIString.Length = 0;
		// Formats as "current[-]/max", e.g. "1[-]/3".
		this._sbUIString.AppendFormat("{0:N0}[-]/{1:N0}", this._curPageNum, this._maxPageNum);
		this._labelPage.text = this._sbUIString.ToString();
	}

	/// <summary>
	/// Orders friends with the new icon first, then by higher score, then by later registration
	/// date. Entries tied on all three return 1.
	/// </summary>
	private int _sort_newicon(BEACON_FRIEND_INFO _friend1, BEACON_FRIEND_INFO _friend2)
	{
		if ((int)_friend1.ui8IsNewIcon == 1 && (int)_friend2.ui8IsNewIcon != 1)
		{
			return -1;
		}
		if ((int)_friend1.ui8IsNewIcon != 1 && (int)_friend2.ui8IsNewIcon == 1)
		{
			return 1;
		}
		if (_friend1.i32Score > _friend2.i32Score)
		{
			return -1;
		}
		if (_friend1.i32Score < _friend2.i32Score)
		{
			return 1;
		}
		if (_friend1.i64RegDate > _friend2.i64RegDate)
		{
			return -1;
		}
		return 1;
	}

	/// <summary>
	/// Descending by score; returns 0 for equal scores.
	/// </summary>
	private int _sort_friendrank(BEACON_FRIEND_INFO _friend1, BEACON_FRIEND_INFO _friend2)
	{
		if (_friend1.i32Score > _friend2.i32Score)
		{
			return -1;
		}
		if (_friend1.i32Score < _friend2.i32Score)
		{
			return 1;
		}
		return 0;
	}

	private void RequestBeaconFriendList()
	{
		GS_BEACON_FRIEND_LIST_GET_REQ gS_BEACON_FRIEND_LIST_GET_REQ = new GS_BEACON_FRIEND_LIST_GET_REQ();
		// Always requests with Type 0.
		gS_BEACON_FRIEND_LIST_GET_REQ.Type = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACON_FRIEND_LIST_GET_REQ, gS_BEACON_FRIEND_LIST_GET_REQ);
	}
}
