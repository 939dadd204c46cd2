/*
 * Runs the mail dialog's two tabs, received mail and mail history, each as a paged list fetched
 * from the game server and shown in one shared scrolling grid. Toggles and the close button are
 * routed by method name to a MonoBehaviour found on the "UIEventMail" object. A tab refresh clears
 * the grid and asks for page 1. The list handlers then append rows and record the page count and
 * the first and last mail IDs. SetNextPage, which the grid calls when the scroll passes its limit,
 * and SetPrevPage send those IDs back with the next page number, each tab keeping its own
 * counters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ProtocolEnum = PROTOCOL.ENUM;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;



public class MailBoxDlg : UIForm
{
	private const string UI_NAME 		= "Mail_New";
	private const string UI_CONTENT 	= "MailListContent_New";
	
	/// <summary>
	/// Page size sent with every list request, and the divisor used to turn a server total into a
	/// page count.
	/// </summary>
	private const int MAX_MAIL_ITEM		= 10;
	
	private UIScrollViewEx _scrollView;
	private ScrollGrid.CustomGrid _grid;
	
	private GameObject Grid_Root;
	
	
	private UIButton		_buttonClose;
	
	private UIToggle 		_toggleReceive;
	private UIToggle 		_toggleHistory;
	
	private UISprite		_spriteReceiveNumber;
	private UILabel			_labelReceiveNumber;
	
	private UISprite		_spriteHistoryNumber;
	private UILabel			_labelHistoryNumber;
	
	/// <summary>
	/// Target of every EventDelegate built in this class; handlers are resolved on it by method
	/// name, so it must be set before any delegate is created.
	/// </summary>
	private MonoBehaviour 	_component;
	
	/// <summary>
	/// Receive-tab paging state: the current page starts at 1, the maximum starts at 1 until a list
	/// arrives, and the first and last IDs stay 0 until SetMailBoxList records them.
	/// </summary>
	private int			_receiveMailPageNum		= 1;
	private int			_receiveMailMaxPageNum	= 1;
	private long		_receiveMailFirstMailID = 0;
	private long		_receiveMailLastMailID	= 0;
	
	/// <summary>
	/// History-tab paging state, kept separately from the receive tab so switching tabs does not
	/// mix page numbers or IDs.
	/// </summary>
	private int			_historyMailPageNum		= 1;
	private int			_historyMailMaxPageNum	= 1;
	private long		_historyMailFirstMailID = 0;
	private long		_historyMailLastMailID	= 0;

	private UILabel		_labelNomail;
	
	/// <summary>
	/// mail info ui component
	/// </summary>
	public class ContentUI
	{
        public GameObject _go;
		public UIButtonEx _buttonHistoryMail;
		public UILabel _labelHitoryMailTitle;
		public UILabel _labelHistorMailReceiveTime;
		
		public GameObject _goHistoryMailFromGM;
		
		public UIButtonEx _buttonHistoryMailReceiveItem;
		
		public UISprite _spriteHistoryMailReceiveItem;
		public UILabel _labelHistoryMailReceiveNum;
		
		public UIButtonEx _buttonReceiveMail;
		public UIButtonEx _buttonReceiveItem;
		public UISprite _spriteReceiveItem;
		
		public UILabel _labelReceiveMailNum;
		
		public UILabel _labelMailItemTitle;
		public UILabel _labelMailItemRestTime;
		public UILabel _labelMailItemSentTime;
		
		public GameObject _goMailItemFromGM;
	}
	
	/// <summary>
	/// Stays false until the first Open, so that first Open skips the refresh.
	/// </summary>
	private bool _isFirstOpenCheck = false;
	
	public override void BindUIControls ()
	{

	}

	public override void BindUIEvents ()
	{
	}
	
	public override void Init ()
	{
	}

	public override void SetControl ()
	{
		GameObject go = GameObject.Find ("UIEventMail");
		// Takes the first MonoBehaviour on the object named "UIEventMail"; this runs before
		// SetWinControl and SetToggleControl because both build delegates aimed at it.
		_component = go.GetComponent<MonoBehaviour>();
		
		SetScrollViewControl();
		
		SetWinControl();
		SetToggleControl();
		BindControl(UIObject.transform, ref _labelNomail, "Nomail");
	}
	
	/// <summary>
	/// 스크롤뷰에 대한 컨트롤을 설정한다
	/// </summary>
	private void SetScrollViewControl ()
	{
		// The scroll view is bound first because the grid is looked up beneath its transform.
		BindControl (UIObject.transform, ref _scrollView, "01_03.MailListDragPanel");
		this.BindControl(_scrollView.transform, ref _grid, "MailListgrid");
        Grid_Root = _grid.transform.FindChild(UI_CONTENT).gameObject;
		// The content object found under the grid gets a CGF_MailBoxDlg component; its
		// tMailBoxInfo rows are what the list handlers insert.
		Grid_Root.AddComponent<CGF_MailBoxDlg>();
	}
	
	
	/// <summary>
	/// 윈도우 영역에 대한 컨트롤을 설정한다
	/// </summary>
	private void SetWinControl ()
	{
		Transform winObj = NkUtil.GetChildNoRecursive (UIObject.transform, "Win");
		
		this.BindControl<UIButton> (winObj, ref _buttonClose, "Button_Close");
		_buttonClose.onClick.Add( new EventDelegate ( _component, "OnClickClose" ) );
	}
	
	/// <summary>
	/// 체크박스 영역에 대한 컨트롤을 설정한다
	/// </summary>
	private void SetToggleControl ()
	{
		Transform checkboxObj = NkUtil.GetChildNoRecursive( UIObject.transform, "CheckBox" );
		
		this.BindControl<UIToggle> (checkboxObj, ref _toggleReceive, "01.Checkbox_receive");
		this.BindControl<UISprite> (_toggleReceive.transform, ref _spriteReceiveNumber, "Background_number");
		this.BindControl<UILabel> (_toggleReceive.transform, ref _labelReceiveNumber, "Label_number");

		this.BindControl<UIToggle> (checkboxObj, ref _toggleHistory, "03.Checkbox_history");
		this.BindControl<UISprite> (_toggleHistory.transform, ref _spriteHistoryNumber, "Background_number");
		this.BindControl<UILabel> (_toggleHistory.transform, ref _labelHistoryNumber, "Label_number");
		
		// Only the receive tab shows a count badge later, in SetMailBoxList; the history badge is
		// hidden here and never turned back on in this class.
		_spriteHistoryNumber.gameObject.SetActive(false);
		_labelHistoryNumber.gameObject.SetActive(false);
		
		/// 사무국 메일함(수신 탭).
		_toggleReceive.onChange.Add( new EventDelegate( _component, "OnCheckReceiveMail" ) );
		
		/// 사무국 메일 내역(지난 메일 탭).
		_toggleHistory.onChange.Add( new EventDelegate( _component, "OnCheckMailHistory" ) );
	}

	public override void Update ()
	{
	}
	
	public override void Open ()
	{
		base.Open();
		
		// On the very first Open no request is sent here; every later Open refreshes whichever tab
		// is selected.
		if( _isFirstOpenCheck == true )
		{
			SetMailUI();
		}
		
		_isFirstOpenCheck = true;
	}
	
	/// <summary>
	/// BindUI 후에 호출 되는 함수로 호출 횟수가 적은 곳에 사용(GameMain 까지는 딱 한번만 호출 됨)
	/// </summary>
	public override void OpenInitialize()
	{
		base.OpenInitialize();
		
		/// 스크롤뷰 초기화
		_grid.Init( new List<object>(), Grid_Root );
		// SetNextPage is given as the second limit callback, so scrolling past the grid's limit is
		// what asks for the next page.
		_grid.SetLimitOverCallback( null, SetNextPage );
		
		// Both row objects under Grid_Root are hidden after the grid is set up, so nothing shows
		// until data is inserted.
		Transform btnMail = Grid_Root.transform.FindChild( "btnHistoryMail" );
		btnMail.gameObject.SetActive( false );
		
		btnMail = Grid_Root.transform.FindChild( "btnReceiveMail" );
		btnMail.gameObject.SetActive( false );

	}
	
	public override void Close ()
	{
		base.Close();
	}
	
	public override void Hide ()
	{
		base.Hide ();
	}

	public override void Show ()
	{
		base.Show ();
	}
	
	public void SetMailUI()
	{
		// The receive tab wins if both toggles read true; nothing is requested when neither is on.
		if( _toggleReceive.value == true )
		{
			SetReceiveMailUI();
		}
		else if( _toggleHistory.value == true )
		{
			SetHistoryMailUI();
		}
	}
	
	public void SetReceiveMailUI()
	{
		/// 스크롤뷰 초기화
		_grid.RemoveRange( 0, _grid._dataManager._TotalDataCount );
		
		GS_MAILBOX_LIST_GET_REQ req = new GS_MAILBOX_LIST_GET_REQ();
		req.Page 		= 1;									// Page
		req.PageSize 	= MAX_MAIL_ITEM;						// PageSize
		req.MailType_Begin = (int)ProtocolEnum.MAILBOX_TYPE.All;	// Menu 분류에 따른 구간(All = 메일 전체)
		req.MailType_End = (int)ProtocolEnum.MAILBOX_TYPE.PRODUCT_REWARD;
		// Zero IDs and NextRequest 0 mark a fresh first-page request; later page requests send the
		// IDs recorded by SetMailBoxList.
		req.FirstMailID = 0;									// 마지막 수신번호 처음 호출시 0
		req.LastMailID = 0;										// 맨 마지막 수신번호
		req.NextRequest = 0;									// 다음 메일 호출되었는지 처음 호출시 0
		req.Type = 0;
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MAILBOX_LIST_GET_REQ, req );
		
		// Reset after sending, so the next SetNextPage asks for page 2.
		_receiveMailPageNum = 1;
		
		// The loading spinner is shown here and is not hidden anywhere in this class.
		GlobalFunc.ShowLoadingSpin( true, LoadingAniDlg.eMode.CENTER, false );
	}
	
	public void SetHistoryMailUI()
	{
		/// 스크롤뷰 초기화
		_grid.RemoveRange( 0, _grid._dataManager._TotalDataCount );
		
		
		
		GS_MAILBOX_HISTORY_LIST_GET_REQ req = new GS_MAILBOX_HISTORY_LIST_GET_REQ();
		req.Page 		= 1;									// Page
		req.PageSize 	= MAX_MAIL_ITEM;						// PageSize
		req.MailType_Begin = (int)ProtocolEnum.MAILBOX_TYPE.All;	// 분류에 따른 구간(All = 메일 전체)
		req.MailType_End = (int)ProtocolEnum.MAILBOX_TYPE.PRODUCT_REWARD;
		req.FirstMailID = 0;										// 마지막 수신번호 처음 호출시 = 0
		req.LastMailID = 0;										// 맨 마지막 수신번호
		req.NextRequest = 0;									// 다음 메일 호출되었는지 처음 호출시 = 0
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MAILBOX_HISTORY_LIST_GET_REQ, req );
		
		_historyMailPageNum = 1;
		
		GlobalFunc.ShowLoadingSpin( true, LoadingAniDlg.eMode.CENTER, false );
		
	}
	
	
	/// <summary>
	/// 수신된 메일 리스트를 설정한다
	/// </summary>
	/// <param name="mailboxInfoList">Mail list.</param>
	public void SetMailBoxList ( int totalMailNum, Dictionary<long, MAILBOX_INFO> mailboxInfoList )
	{
		
		List<object> listData = new List<object>();
		int count = 0;
		foreach( MAILBOX_INFO info in mailboxInfoList.Values )
		{
			CGF_MailBoxDlg.tMailBoxInfo o = new CGF_MailBoxDlg.tMailBoxInfo();
			o.eType 					= CGF_MailBoxDlg.eMailType.MT_RECEIVE;
			o.tMailBoxHistroyInfo		= null;
			o.tMailBoxReceiveInfo		= info;
			
			listData.Add( o );
			
			// With a single entry only the first-ID branch runs, so the last ID keeps its value
			// from the previous page.
			if( 0 == count )
			{
				_receiveMailFirstMailID = info.MailID;
				
			}
			else if( count == mailboxInfoList.Count - 1 )
			{
				_receiveMailLastMailID = info.MailID;
				
			}
			
			count++;
		}
		
		// Rows are added after the existing ones, so successive pages build one long list instead
		// of replacing it.
		_grid.InsertRange( _grid._dataManager._TotalDataCount, listData );
		
		if( 0 < totalMailNum )
		{
			float tf = (float)totalMailNum;
			tf = tf / (float)MAX_MAIL_ITEM;
			int ti = (int)Mathf.Floor( tf );
			// Ceiling division: 23 mails gives 2.3, floored to 2, remainder 3, so 3 pages; 20
			// mails gives 2 with no remainder, so 2 pages.
			_receiveMailMaxPageNum = 0 < totalMailNum % MAX_MAIL_ITEM ? ti + 1 : ti;
			
			if( _receiveMailMaxPageNum < 1 )
			{
				_receiveMailMaxPageNum = 1;
			}
			
			_labelReceiveNumber.gameObject.SetActive( true );
			_spriteReceiveNumber.gameObject.SetActive( true );
			
			// N0 adds digit grouping, so 1234 shows as 1,234 under a comma-grouping culture; the
			// trailing [-] is NGUI's color-reset tag.
			_labelReceiveNumber.text = string.Format( "{0:N0}[-]", totalMailNum );
		}
		else
		{
			_labelReceiveNumber.gameObject.SetActive( false );
			_spriteReceiveNumber.gameObject.SetActive( false );
			
		}
		
		// The empty message appears only when the server total is exactly 0.
		_labelNomail.gameObject.SetActive( 0 == totalMailNum );
	}
	
	/// <summary>
	/// History counterpart of SetMailBoxList: it wraps entries as MT_HISTORY rows, appends them and
	/// records IDs the same way, but it updates no badge.
	/// </summary>
	public void SetMailBoxHistoryList ( int totalHistoryMailNum, Dictionary<long, MAILBOX_HISTORY_INFO> mailboxHistoryList )
	{
		
		List<object> listData = new List<object>();
		int count = 0;
		foreach( MAILBOX_HISTORY_INFO info in mailboxHistoryList.Values )
		{
			
			CGF_MailBoxDlg.tMailBoxInfo o = new CGF_MailBoxDlg.tMailBoxInfo();
			o.eType 					= CGF_MailBoxDlg.eMailType.MT_HISTORY;
			o.tMailBoxHistroyInfo		= info;
			o.tMailBoxReceiveInfo		= null;
			
			listData.Add( o );
			
			if( 0 == count )
			{
				_historyMailFirstMailID = info.MailID;
			}
			else if( count == mailboxHistoryList.Count - 1 )
			{
				_historyMailLastMailID = info.MailID;
			}
			
			count++;
		}
		
		_grid.InsertRange( _grid._dataManager._TotalDataCount, listData );
		
		// The empty message is always hidden on the history tab, whatever the total.
		_labelNomail.gameObject.SetActive( false );
		if( 0 < totalHistoryMailNum )
		{
			// Same ceiling as the receive tab using integer division: 35 gives 35 / 10 = 3 with
			// remainder 5, so 4 pages.
			_historyMailMaxPageNum = ( 0 < totalHistoryMailNum % MAX_MAIL_ITEM ) ? totalHistoryMailNum / MAX_MAIL_ITEM + 1 : totalHistoryMailNum / MAX_MAIL_ITEM;
			
			if( _historyMailMaxPageNum < 1 )
			{
				_historyMailMaxPageNum = 1;
			}
		}
		
	}

	public void SelectMail( long mailID )
	{
		// Asks the server for one received mail by ID; this method does nothing else with the
		// reply.
		GS_MAILBOX_GET_REQ req = new GS_MAILBOX_GET_REQ();
		req.MailID = mailID;
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MAILBOX_GET_REQ, req );
	}
	
	public void SetMailBoxContent(GS_MAILBOX_GET_ACK ack)
	{
	}
	
	public void SelectHistoryMail( long mailID )
	{
		// History counterpart of SelectMail, sent under the history packet ID.
		GS_MAILBOX_HISTORY_GET_REQ req = new GS_MAILBOX_HISTORY_GET_REQ();
		req.MailID = mailID;
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MAILBOX_HISTORY_GET_REQ, req );
	}
	
	public void SetMailBoxHistoryContent(GS_MAILBOX_HISTORY_GET_ACK ack)
	{
		
	}
	
	public void SetPrevPage()
	{
		if( _toggleReceive.value == true )
		{
			// From page 1 this becomes 0, is put back to 1, and the method returns before any
			// request or spinner.
			_receiveMailPageNum -= 1;
			
			if( _receiveMailPageNum < 1 )
			{
				_receiveMailPageNum = 1;
				// This return leaves the whole method, so the history branch and the spinner below
				// are skipped too.
				return;
			}
			
			GS_MAILBOX_LIST_GET_REQ req = new GS_MAILBOX_LIST_GET_REQ();
			req.Page 		= _receiveMailPageNum;								// Page
			req.PageSize 	= MAX_MAIL_ITEM;									// PageSize
			req.MailType_Begin = (int)ProtocolEnum.MAILBOX_TYPE.All;					// 분류에 따른 구간(All = 메일 전체)
			req.MailType_End = (int)ProtocolEnum.MAILBOX_TYPE.PRODUCT_REWARD;
			req.FirstMailID = _receiveMailFirstMailID;							// 마지막 수신번호 처음 호출시 = 0
			req.LastMailID = _receiveMailLastMailID;								// 맨 마지막 수신번호
			// NextRequest stays 0 for a backward move; SetNextPage sends 1.
			req.NextRequest = 0;												// 다음 메일 호출되었는지 처음 호출시 = 0
			req.Type = 0;
			SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MAILBOX_LIST_GET_REQ, req );
		}
		
		// A separate if rather than else, so it is tested even after the receive branch has sent
		// its request.
		if( _toggleHistory.value == true )
		{
			_historyMailPageNum -= 1;
			
			if( _historyMailPageNum < 1 )
			{
				_historyMailPageNum = 1;
				return;
			}
			
			GS_MAILBOX_HISTORY_LIST_GET_REQ req = new GS_MAILBOX_HISTORY_LIST_GET_REQ();
			req.Page 		= _historyMailPageNum;								// Page
			req.PageSize 	= MAX_MAIL_ITEM;									// PageSize
			req.MailType_Begin = (int)ProtocolEnum.MAILBOX_TYPE.All;					// 분류에 따른 구간(All = 메일 전체)
			req.MailType_End = (int)ProtocolEnum.MAILBOX_TYPE.PRODUCT_REWARD;
			req.FirstMailID = _historyMailFirstMailID;							//  마지막 수신번호 처음 호출시 = 0
			req.LastMailID = _historyMailLastMailID;								// 맨 마지막 수신번호
			req.NextRequest = 0;												// 다음 메일 호출되었는지 처음 호출시 = 0
			SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MAILBOX_HISTORY_LIST_GET_REQ, req );
		}
		
		// Reached only when no branch returned early.
		GlobalFunc.ShowLoadingSpin( true, LoadingAniDlg.eMode.CENTER, false );
	}
	
	
	/// <summary>
	/// 다음 페이지의 메일 정보를 출력한다
	/// </summary>
	public void SetNextPage()
	{
		if( _toggleReceive.value == true )
		{
			_receiveMailPageNum += 1;
			
			// Past the last page the counter is clamped back and no request is sent; with a
			// maximum of 3, page 3 goes to 4 and returns to 3.
			if( _receiveMailPageNum > _receiveMailMaxPageNum )
			{
				_receiveMailPageNum = _receiveMailMaxPageNum;
				return;
			}
			
			GS_MAILBOX_LIST_GET_REQ req = new GS_MAILBOX_LIST_GET_REQ();
			req.Page 		= _receiveMailPageNum;									// Page
			req.PageSize 	= MAX_MAIL_ITEM;										// PageSize
			req.MailType_Begin = (int)ProtocolEnum.MAILBOX_TYPE.All;						// 분류에 따른 구간(All = 메일 전체)
			req.MailType_End = (int)ProtocolEnum.MAILBOX_TYPE.PRODUCT_REWARD;
			req.FirstMailID = _receiveMailFirstMailID;								// 마지막 수신번호 처음 호출시 = 0
			req.LastMailID = _receiveMailLastMailID;									// 맨 마지막 수신번호
			// NextRequest 1 together with the recorded first and last IDs tells the server this is
			// a forward page fetch.
			req.NextRequest = 1;													// 다음 메일 호출되었는지 처음 호출시 = 0
			req.Type = 0;
			SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MAILBOX_LIST_GET_REQ, req );
			
			
			
			GlobalFunc.ShowLoadingSpin( true, LoadingAniDlg.eMode.CENTER, false );
		}
		if( _toggleHistory.value == true )
		{
			_historyMailPageNum += 1;
			
			// Same clamp for history; the maximum comes from SetMailBoxHistoryList and stays 1
			// until a positive total arrives.
			if( _historyMailPageNum > _historyMailMaxPageNum )
			{
				_historyMailPageNum = _historyMailMaxPageNum;
				return;
			}
			
			GS_MAILBOX_HISTORY_LIST_GET_REQ req = new GS_MAILBOX_HISTORY_LIST_GET_REQ();
			req.Page 		= _historyMailPageNum;									// Page
			req.PageSize 	= MAX_MAIL_ITEM;										// PageSize
			req.MailType_Begin = (int)ProtocolEnum.MAILBOX_TYPE.All;						// Menu 분류에 따른 구간(All = 메일 전체)
			req.MailType_End = (int)ProtocolEnum.MAILBOX_TYPE.PRODUCT_REWARD;
			req.FirstMailID = _historyMailFirstMailID;								// 마지막 수신번호 처음 호출시 = 0
			req.LastMailID = _historyMailLastMailID;									// 맨 마지막 수신번호
			req.NextRequest = 1;													// 다음 메일 호출되었는지 처음 호출시 = 0
			
			SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MAILBOX_HISTORY_LIST_GET_REQ, req );
			
			GlobalFunc.ShowLoadingSpin( true, LoadingAniDlg.eMode.CENTER, false );
		}
	}
}
