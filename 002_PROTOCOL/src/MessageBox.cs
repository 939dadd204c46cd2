/*
 * Shows one message box at a time through UIFormManager, choosing the panel by Type, and routes
 * its Yes, No and Close buttons to caller delegates together with a user data string. A request
 * that arrives while its target panel is already active is parked in a single NextMessageInfo
 * slot, overwriting any request parked earlier. Update is called repeatedly, checks every 500 ms,
 * and reopens the parked request once its panel is no longer visible. Each successful open closes
 * the other boxes, replaces the stored delegates and empties the slot.
 */
using System.Collections.Generic;
using System;

class MessageBox : NrTSingleton<MessageBox>
{
	public enum Type
	{
		MESSAGEBOX_TYPE1 = 0,
		MESSAGEBOX_TYPE2,
		MESSAGEBOX_TYPE3,
		MESSAGEBOX_TYPE4,
		MESSAGEBOX_CASH,
		MESSAGEBOX_BATTLEFIELDNOTIFY,
		MESSAGEBOX_GAME_EXIT,
        MESSAGEBOX_TYPE1_NO_CLOSE,
        MESSAGEBOX_TYPE2_NO_CLOSE,
		MESSAGEBOX_TYPE_MAX
	}
	
	/// <summary>
	/// Maps each Type below MESSAGEBOX_TYPE_MAX to its panel name; the constructor fills all nine,
	/// so the lookup in getMessagbox finds every valid type.
	/// </summary>
	Dictionary<Type, string> panel_names;
	
	// 함수 포인터.
	ButtnEventDelegate _dele_Yes;
	ButtnEventDelegate _dele_No;
	ButtnEventDelegate _dele_Close;

	/// <summary>
	/// Passed as the argument to whichever of the three delegates fires.
	/// </summary>
	string _userData;

	MessageBox() {
		Dictionary<Type, string> MessageBoxNames = new Dictionary<Type, string>();
		MessageBoxNames.Add(Type.MESSAGEBOX_TYPE1, "CommonPanel_New");
		MessageBoxNames.Add(Type.MESSAGEBOX_TYPE2, "CommonPanelOneButton_New");
        MessageBoxNames.Add(Type.MESSAGEBOX_TYPE3, "CommonPanelOneButtonL_New");
        MessageBoxNames.Add(Type.MESSAGEBOX_TYPE4, "CommonPanelL_New");
		MessageBoxNames.Add(Type.MESSAGEBOX_CASH, "CashNotice_New");
		MessageBoxNames.Add(Type.MESSAGEBOX_BATTLEFIELDNOTIFY, "Ranking_BattleFieldNotify_New");
		MessageBoxNames.Add(Type.MESSAGEBOX_GAME_EXIT, "GameExit");
        MessageBoxNames.Add(Type.MESSAGEBOX_TYPE1_NO_CLOSE, "CommonPanelX_New");
        MessageBoxNames.Add(Type.MESSAGEBOX_TYPE2_NO_CLOSE, "CommonPanelOneButtonX_New");

		panel_names = MessageBoxNames;

		// Created once here and reused; SetNextMessageInfo and ClearNextMessageInfo only overwrite
		// its fields.
		_nextMessageInfo = new NextMessageInfo();
	}

	public bool Initialize() {

		lastUpdated = DateTime.Now;

		return true;
	}

	// Get message box
	MessageBoxDlg getMessagbox(Type messageType, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None) {

		string szMessageBoxName = null;

		// MESSAGEBOX_TYPE_MAX and anything above it yield null before the dictionary is touched.
		if (Type.MESSAGEBOX_TYPE_MAX <= messageType) return null;

		szMessageBoxName = panel_names[messageType];
		if(string.IsNullOrEmpty(szMessageBoxName)) return null;

		// The cash and battlefield types are fetched as their own dialog classes and returned as
		// MessageBoxDlg, which SetCashMessage relies on when it casts back.
		switch(messageType) {
		case Type.MESSAGEBOX_CASH:
			return UIFormManager.Instance.GetUIForm<CashNoticeDlg>(szMessageBoxName, "UI Root (2D)", eLoadType);
		case Type.MESSAGEBOX_BATTLEFIELDNOTIFY:
			return UIFormManager.Instance.GetUIForm<RankingBattleFieldNotifyDlg>(szMessageBoxName, "UI Root (2D)", eLoadType);
		default:
			return UIFormManager.Instance.GetUIForm<MessageBoxDlg>(szMessageBoxName, "UI Root (2D)", eLoadType);
		}
	}

	// 다른 모든 메시지 박스 닫기
	public void CloseAllMessageBox() {
		// Asks UIFormManager to close through each of the three dialog classes getMessagbox can
		// return; every successful SetMessage and SetCashMessage calls this before opening its
		// box.
		UIFormManager.Instance.CloseUIForm<MessageBoxDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<CashNoticeDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<RankingBattleFieldNotifyDlg>(string.Empty);
	}

	// 메시지 박스 닫기
	public void CloseMessageBox(Type type)
	{
		MessageBoxDlg msgBoxDialog = getMessagbox(type);

		if (null == msgBoxDialog)
			return;

		msgBoxDialog.close();
	}

	public void SetMessage(Type type, ButtnEventDelegate dele_yes, ButtnEventDelegate dele_no, string title, string contents, string userData = null)
	{
		// Logs a warning on every call, then forwards with LoadType.None; Update replays parked
		// non-cash messages through this overload.
		NDebug.LogWarning("SetMessage");
		SetMessage(type, dele_yes, dele_no, title, contents, userData, TsLoadRequest.LoadType.None);
	}

	public void SetMessage(Type type, ButtnEventDelegate dele_yes, ButtnEventDelegate dele_no, string title, string contents, string userData, TsLoadRequest.LoadType eLoadType)
	{
		// If the target panel is already active, the request is parked instead of shown, and the
		// delegates of the box already open are left untouched.
		if (null != getMessagbox(type, eLoadType).UIObject && getMessagbox(type, eLoadType).UIObject.activeInHierarchy)
		{
			SetNextMessageInfo(type, dele_yes, dele_no, title, contents, 0, userData);
			return;
		}

		// From here the new request takes over: the other boxes are closed, and the shared
		// delegates and user data are replaced, so OnYes, OnNo and OnClose now reach the new
		// callers.
		CloseAllMessageBox();

		_dele_Yes = dele_yes;
		_dele_No = dele_no;
		// This overload takes no close callback, so OnClose does nothing for boxes it opens.
		_dele_Close = null;
		_userData = userData;

		MessageBoxDlg msgBoxDialog = getMessagbox(type);

		msgBoxDialog.Open();
		msgBoxDialog.SetMessge(title, contents);

		// The slot is emptied after a successful open, so a parked message that Update shows here
		// is not shown a second time.
		ClearNextMessageInfo();
	}

	public void SetMessage(Type type, ButtnEventDelegate dele_yes, ButtnEventDelegate dele_no, ButtnEventDelegate dele_close, string title, string contents, string userData, TsLoadRequest.LoadType eLoadType)
	{
		if (null != getMessagbox(type, eLoadType).UIObject && getMessagbox(type, eLoadType).UIObject.activeInHierarchy)
		{
			SetNextMessageInfo(type, dele_yes, dele_no, dele_close, title, contents, 0, userData);
			return;
		}

		CloseAllMessageBox();

		_dele_Yes = dele_yes;
		_dele_No = dele_no;
		_dele_Close = dele_close;
		_userData = userData;
		MessageBoxDlg msgBoxDialog = getMessagbox(type);

		msgBoxDialog.Open();
		msgBoxDialog.SetMessge(title, contents);

		ClearNextMessageInfo();
	}

	// Active all buttons
	public void ActiveAllButton(Type type, bool active)
	{
		MessageBoxDlg msgBoxDialog = getMessagbox(type);

		if (null == msgBoxDialog)
			return;

		msgBoxDialog.ActiveAllButton(active);
	}

	// Active YES button
	public void ActiveYesButton(Type type, bool active)
	{
		MessageBoxDlg msgBoxDialog = getMessagbox(type);

		if (null == msgBoxDialog)
			return;

		msgBoxDialog.ActiveYesButton(active);
	}

	// Active Close button
	public void ActiveCloseButton(Type type, bool active)
	{
		MessageBoxDlg msgBoxDialog = getMessagbox(type);

		if (null == msgBoxDialog)
			return;

		msgBoxDialog.ActiveCloseButton(active);
	}

	// Change name of YES button
	public void ChangeYesBtnLabel(Type type, string str)
	{
		MessageBoxDlg msgBoxDialog = getMessagbox(type);

		if (null == msgBoxDialog)
			return;

		msgBoxDialog.ChangeYesBtnLabel(str);
	}

	public void SetCashMessage(ButtnEventDelegate dele_yes, 
	                           ButtnEventDelegate dele_no, 
	                           string title, 
	                           string contents,
	                           Int64 value,
	                           string userData = null, 
	                           bool isGold = false, 
	                           float fButtonDelayTime = 0f)
	{
		// Follows the same park-or-show rule as SetMessage and parks the amount in _cash; isGold
		// and fButtonDelayTime are not parked, so a cash box replayed by Update uses false and no
		// delay.
		if (null != getMessagbox(Type.MESSAGEBOX_CASH).UIObject && getMessagbox(Type.MESSAGEBOX_CASH).UIObject.activeInHierarchy)
		{
			SetNextMessageInfo(Type.MESSAGEBOX_CASH, dele_yes, dele_no, title, contents, value, userData);
			return;
		}

		CloseAllMessageBox();

		_dele_Yes = dele_yes;
		_dele_No = dele_no;
		_dele_Close = null;
		_userData = userData;

		// The cast holds because getMessagbox fetches MESSAGEBOX_CASH as CashNoticeDlg.
		CashNoticeDlg msgBoxDialog = ((CashNoticeDlg)getMessagbox(Type.MESSAGEBOX_CASH));

		msgBoxDialog.Open();
		msgBoxDialog.SetMessge(title, contents, value, isGold);
		msgBoxDialog.SetButtonDelayTime(fButtonDelayTime);

		ClearNextMessageInfo();
	}

	/// <summary>
	/// Unlike OnNo, this leaves any parked message in place.
	/// </summary>
	public void OnYes() {
		if (_dele_Yes == null) return;

		_dele_Yes(_userData);
	}
	
	public void OnNo() {

		if (_dele_No == null) return;

		_dele_No(_userData);
		// Answering No also discards any parked message, so it is not shown after this box.
		ClearNextMessageInfo();
	}
	
	public void OnClose() {
		if (_dele_Close == null) return;

		_dele_Close(_userData);
	}

	DateTime lastUpdated;
	public void Update()
	{
		// Same millisecond throttle as elsewhere: with lastUpdated at 20,000 ms, a call at 20,400
		// ms returns and one at 20,500 ms goes on.
		Int64 ticksTime = DateTime.Now.Ticks / 10000;
		Int64 ticksOldTime = lastUpdated.Ticks / 10000;
		if (ticksTime < ticksOldTime + 500)
		{
			return;
		}
		lastUpdated = DateTime.Now;

		if (false == _nextMessageInfo.isSet) return;

		MessageBoxDlg msgBoxDialog = getMessagbox(_nextMessageInfo._type);
		if (null == msgBoxDialog) return;

		// A parked message waits while its panel is still visible; once the panel is hidden, the
		// replay goes through the normal show path, which also empties the slot.
		if (msgBoxDialog.Visible == true) return;

		// Cash messages need SetCashMessage to pass the amount; every other type goes through the
		// six-argument SetMessage.
		if (_nextMessageInfo._type != Type.MESSAGEBOX_CASH)
		{
			SetMessage(_nextMessageInfo._type,
			           _nextMessageInfo._dele_yes,
			           _nextMessageInfo._dele_no,
			           _nextMessageInfo._title,
			           _nextMessageInfo._contents,
			           _nextMessageInfo._userData);
		}
		else
		{
			SetCashMessage(_nextMessageInfo._dele_yes,
			               _nextMessageInfo._dele_no,
			               _nextMessageInfo._title,
			               _nextMessageInfo._contents,
			               _nextMessageInfo._cash,
			               _nextMessageInfo._userData);
		}
	}

	/// <summary>
	/// Holds one parked request; isSet tells Update whether there is anything to show.
	/// </summary>
	public class NextMessageInfo
	{
		public bool isSet = false;
		public Type _type = Type.MESSAGEBOX_TYPE1;
		
		public string _title = string.Empty;
		public string _contents = string.Empty;
		public Int64 _cash = 0;
		public string _userData = string.Empty;
		
		public ButtnEventDelegate _dele_yes = null;
		public ButtnEventDelegate _dele_no = null;
		public ButtnEventDelegate _dele_close = null;
	}

	NextMessageInfo _nextMessageInfo;

	/// <summary>
	/// Overwrites the slot, so only the newest parked request survives; this overload leaves
	/// _dele_close as it was.
	/// </summary>
	void SetNextMessageInfo(Type type, ButtnEventDelegate dele_yes, ButtnEventDelegate dele_no, string title, string contents, Int64 cash, string userData)
	{
		_nextMessageInfo.isSet = true;
		_nextMessageInfo._type = type;
		_nextMessageInfo._dele_yes = dele_yes;
		_nextMessageInfo._dele_no = dele_no;
		_nextMessageInfo._title = title;
		_nextMessageInfo._contents = contents;
		_nextMessageInfo._cash = cash;
		_nextMessageInfo._userData = userData;
	}

	void SetNextMessageInfo(Type type, ButtnEventDelegate dele_yes, ButtnEventDelegate dele_no, ButtnEventDelegate dele_close, string title, string contents, Int64 cash, string userData)
	{
		_nextMessageInfo.isSet = true;
		_nextMessageInfo._type = type;
		_nextMessageInfo._dele_yes = dele_yes;
		_nextMessageInfo._dele_no = dele_no;
		_nextMessageInfo._title = title;
		_nextMessageInfo._contents = contents;
		_nextMessageInfo._cash = cash;
		_nextMessageInfo._userData = userData;
		_nextMessageInfo._dele_close = dele_close;
	}

	void ClearNextMessageInfo()
	{
		// Clearing isSet is what stops Update from replaying the slot.
		_nextMessageInfo.isSet = false;
		_nextMessageInfo._type = Type.MESSAGEBOX_TYPE1;
		_nextMessageInfo._dele_yes = null;
		_nextMessageInfo._dele_no = null;
		_nextMessageInfo._title = string.Empty;
		_nextMessageInfo._contents = string.Empty;
		_nextMessageInfo._cash = 0;
		_nextMessageInfo._userData = string.Empty;
	}
}
