/*
 * Shows one mailbox message in a dialog and handles its confirm button. It fills a title, a body
 * text and up to three reward slots from a server acknowledgement packet. Init loads two sprite
 * atlases for reward icons, and SetControl binds the widgets once and routes button clicks to a
 * script on the "UIEventMail" object. SetReceiveContents fills the dialog for an unclaimed mail
 * and SetHistoryContents for a history entry; each resets, and may record, a build-time reduction
 * through SetBuildSubtractTime. ConfirmMail then reads _isReceiveMail and that stored reduction to
 * close, open a time-reduction dialog, or send a claim request.
 */
using ValtaNix;
using UnityEngine;
using BaseTable;

public class MailBoxContentsDlg : UIForm
{
	/// <summary>
	/// Widgets of one reward slot; SetControl fills one per child Item1 to Item3 of the item panel,
	/// and the Set...Contents methods fill slots from index 0 upward.
	/// </summary>
	public class rewardInfo
	{
		public Transform trans;
		public UILabel lb_level;
		public UILabel lb_num;
		public UILabel lb_name;
		public UISprite spr_icon;
	}
	
	/// <summary>
	/// Sets both the length of m_rewardInfo and the bound of every slot loop; SetControl looks up
	/// children Item1 through Item{REWARD_MAX}, so the prefab needs one child per slot.
	/// </summary>
	const int REWARD_MAX = 3;	//보상 최대 숫자
	
	const string			UI_NAME					= "MailContent_New";
	const int               MAX_MAIL_ITEM           = 10;			// 쪽지페이지당 표시되는 메일의 갯수
	/// <summary>
	/// Compared with ack.MailType; a mail of this type has its body run through parameter parsing
	/// before display instead of being shown as sent.
	/// </summary>
	const int				MAIL_TYPE_PVP_RESULT	= 103;			// 내 PVP 결과

	UILabel					_labelTitle				= null;
	UIButtonEx				_buttonClose			= null;

	GameObject				_goItem					= null;
	UILabel					_labelItemName			= null;
	UILabel					_labelItemNumber		= null;
	UISprite				_spriteItem				= null;
	UILabel					_labelItemContents		= null;

	GameObject				_goText					= null;
	UILabel					_labelTextContents		= null;

	UIButtonEx				_buttonReceiveItem		= null;
	UIButtonEx				_buttonOk				= null;
	UILabel					_labelReceiveItem		= null;
	UILabel					_labelItemLevel			= null;
	/// <summary>
	/// Set to true by SetReceiveContents and to false by SetHistoryContents; ConfirmMail uses it to
	/// choose between only closing and claiming the attachments.
	/// </summary>
	bool					_isReceiveMail			= false;
	
	rewardInfo[] m_rewardInfo = new rewardInfo[REWARD_MAX];

	/// <summary>
	/// Build-time reduction carried by the shown mail, 0 when it has none; cleared on Close and at
	/// the start of both Set...Contents methods, so a value never carries over from one mail to the
	/// next.
	/// </summary>
	int						m_buildSubtractTime		= 0;
	/// <summary>
	/// Only read by ConfirmMail while m_buildSubtractTime is positive; it is not reset on Close.
	/// </summary>
	GameDef.eMAIL_TIMESUBTRACT_TYPE m_timeSubtractType;
	
	/// <summary>
	/// Holds the fixed icons (Icon_Jade, Icon_Rice, Icon_TimeSubtract, Icon_Score_PVP); item and
	/// unit pictures come from the second atlas. Either stays null if its load returned nothing.
	/// </summary>
	UIAtlas					_newImageAtlas = null;				//이미지 아틀라스
	UIAtlas					_newImageAtlasAttack = null;		//이미지 아틀라스
	
	public bool IsReceiveMail
	{
		get{ return _isReceiveMail; }
		set{ _isReceiveMail = value; }
	}
	
	public override void BindUIControls ()
	{
	}
	
	public override void BindUIEvents ()
	{
	}
	
	/// <summary>
	/// Loads the two atlases directly; a failed load leaves the matching field null, and reward
	/// sprites then get a null atlas.
	/// </summary>
	public override void Init ()
	{
		//이미지 아틀라스 생성
		GameObject prefab = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas", TsLoadRequest.LoadType.None);
		if(null != prefab)
		{
			_newImageAtlas = prefab.GetComponent<UIAtlas>();
		}
		
		GameObject prefabAttack = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
		if(null != prefabAttack)
		{
			_newImageAtlasAttack = prefabAttack.GetComponent<UIAtlas>();
		}
	}

	/// <summary>
	/// Needs a scene object named "UIEventMail" and the named children in the prefab;
	/// GameObject.Find returns null when the object is missing, and the GetComponent call below
	/// then throws.
	/// </summary>
	public override void SetControl ()
	{
		GameObject eventMail = GameObject.Find("UIEventMail");
		// GetComponent returns the first MonoBehaviour on that object; the EventDelegates below
		// call methods on it by name, so that component must define OnClickCloseContents and
		// OnClickConfirmMail.
		MonoBehaviour script = eventMail.GetComponent<MonoBehaviour>();

		Transform traily = NkUtil.GetChildNoRecursive(UIObject.transform, "Title");
		BindControl<UILabel>(traily, ref _labelTitle, "Label_Title");
		Transform trailZ = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl<UIButtonEx>(trailZ, ref _buttonClose,"CloseButton");
		
		// The Item and Text panels are siblings here, and the Set...Contents methods show only one
		// of them, depending on whether the mail carries rewards.
		Transform trailcc = NkUtil.GetChildNoRecursive(UIObject.transform, "01_03.MailDetail");
		Transform trail1 = NkUtil.GetChildNoRecursive(trailcc, "Item");
		_goItem = trail1.gameObject;
		BindControl<UILabel>(trail1, ref _labelItemName, "Label_itemName");
		BindControl<UILabel>(trail1, ref _labelItemNumber, "Label_itemNumber");
		BindControl<UISprite>(trail1, ref _spriteItem, "Sprite_item1");
		BindControl<UILabel>(trail1, ref _labelItemContents, "Label_mail");
		BindControl<UILabel>(trail1, ref _labelItemLevel, "Label_Level");
		
		Transform trail2 = NkUtil.GetChildNoRecursive(trailcc, "Text");
		_goText = trail2.gameObject;
		BindControl<UILabel>(trail2, ref _labelTextContents, "Label_mail");
		
		BindControl<UIButtonEx>(UIObject.transform, ref _buttonReceiveItem, "btn_receiveItem");
		BindControl<UIButtonEx>(UIObject.transform, ref _buttonOk, "btn_ok");

		// This label sits under the receive button itself; SetReceiveContents switches its text
		// depending on whether the mail holds a build-time reduction.
		BindControl<UILabel>(_buttonReceiveItem.transform, ref _labelReceiveItem, "Label_received");
		
		//reward 변수 초기화
		for(int i = 0; i < REWARD_MAX; i++)
		{
			m_rewardInfo[i] = new rewardInfo();
			// Slot names are 1-based, e.g. i = 0 looks up child "Item1".
			string name = string.Format("Item{0}", (i + 1));
			m_rewardInfo[i].trans = NkUtil.GetChildNoRecursive(trail1, name);
			BindControl<UILabel>(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_level, "Label_Level");
			BindControl<UILabel>(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_num, "Label_itemNumber");
			BindControl<UISprite>(m_rewardInfo[i].trans, ref m_rewardInfo[i].spr_icon, "Sprite_item1");
			BindControl<UILabel>(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_name, "Label_itemName");
		}
		
		// Receive and OK share one handler; the Set...Contents methods store the mail ID in each
		// button's data field so the click can tell which mail it belongs to.
		_buttonClose.onClick.Add(new EventDelegate(script, "OnClickCloseContents"));
		_buttonReceiveItem.onClick.Add(new EventDelegate(script, "OnClickConfirmMail"));
		_buttonOk.onClick.Add(new EventDelegate(script, "OnClickConfirmMail"));
	}
	
	public override void Update ()
	{
		
	}
	
	public override void Open ()
	{
		base.Open ();
	}
	
	public override void Close ()
	{
		// Clears the reduction so that ConfirmMail, called after closing and before new contents
		// are set, does not open the time-reduction dialog.
		m_buildSubtractTime = 0;
		
		base.Close ();
	}
	
	public override void Hide ()
	{
		base.Hide ();
	}
	
	public override void Show ()
	{
		base.Show ();
	}
	
	/// <summary>
	/// activeInHierarchy is false when this object or any parent is inactive.
	/// </summary>
	public bool IsShow()
	{
		return UIObject.activeInHierarchy;
	}

	/// <summary>
	/// Fills the dialog for a mail that has not been claimed yet; the shown button then routes to
	/// ConfirmMail's claim paths because _isReceiveMail becomes true.
	/// </summary>
	public void SetReceiveContents( PROTOCOL.GAME.GS_MAILBOX_GET_ACK ack )
	{
		m_buildSubtractTime = 0;
	
		_isReceiveMail = true;
		// Both buttons get the ID, because which of them is visible is only decided at the end of
		// this method.
		_buttonReceiveItem.data = ack.MailID;
		_buttonOk.data = ack.MailID;

		bool isItem = false;
		
		// Any positive reward amount makes this an item mail, which selects the rewards panel and
		// the receive button at the end.
		if( 0 < ack.Cash ||
			0 < ack.Rice ||
			0 < ack.Tree ||
			0 < ack.ItemKind ||
			0 < ack.UnitKind ||
			0 < ack.buildTimeSubtract ||
			0 < ack.i32Exploit )
		{
			isItem = true;
			
			if( 0 < ack.buildTimeSubtract )
			{
				// Casts the raw packet value to the enum, so that value must match a defined
				// eMAIL_TIMESUBTRACT_TYPE member.
				SetBuildSubtractTime(ack.buildTimeSubtract, (GameDef.eMAIL_TIMESUBTRACT_TYPE)ack.timeSubtractType);
			}
		}

		// 메일 타입별 타이틀을 정의한다.
		string strTitle = string.Empty;
		// Picks the title by mail type; types not listed here get the same notice text as guild
		// battle returns.
		if(ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_GUILD_BATTLE_RETURN)
		{
			strTitle = NTextManager.Instance.GetText("System", 469);			// 알림
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_GIFT_SINGLE )
		{
			string sendCharName = TKString.NEWString(ack.CharName_Send);
			// A gift without a sender name gets a fixed system text instead of the name.
			strTitle = string.IsNullOrEmpty( sendCharName )? NTextManager.Instance.GetText("System",317): sendCharName;	//GM
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_RANKING_SINGLE )
		{
			strTitle = NTextManager.Instance.GetText("System","450", string.Empty);		// 일일 서버 랭킹
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_WAR_SINGLE )
		{
			strTitle = NTextManager.Instance.GetText("Interface","2020", string.Empty);	// 일일 대전 랭킹
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_UNION_COIN )
		{
			strTitle = NTextManager.Instance.GetText("Interface","2055", string.Empty);	// 연맹 분배 보상
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_UNION_SEASON_UP )
		{
			strTitle = NTextManager.Instance.GetText("Interface","2122", string.Empty);	// 연맹 승급 보상
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_PERSONAL_SEND )
		{
			string sendCharName = TKString.NEWString(ack.CharName_Send);
			// A personal mail from an empty name or from the literal name "GM" is titled with the
			// generic notice text, not the name.
			bool isEmpty = string.IsNullOrEmpty( sendCharName ) || (sendCharName == "GM");
			strTitle = isEmpty? NTextManager.Instance.GetText("System",469): sendCharName;				// 알림
		}
		else
		{
			strTitle = NTextManager.Instance.GetText("System",469);		// 알림
		}
		_labelTitle.text = strTitle;

		// 리워드 펼쳐준다.
		int reward_count = 0;
		// Slots are filled in fixed order: cash, rice, item, unit, time reduction, medals, with
		// reward_count as the next free slot. Cash, rice and item together fill at most 3 slots,
		// so they need no bound check; the later three check reward_count < REWARD_MAX and are
		// left out when all slots are taken. Example: rice and a unit give rice in slot 0 and the
		// unit in slot 1, and slot 2 is hidden below.
		if(0 < ack.Cash)
		{		
			//on
			m_rewardInfo[reward_count].trans.gameObject.SetActive(true);
			//image
			m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlas;
			m_rewardInfo[reward_count].spr_icon.spriteName = "Icon_Jade";
			//name
			string strName = NTextManager.Instance.GetText("System",470);	//{param} 다이아몬드
			string strTemp = string.Empty;
			// The amount is formatted with group separators ({0:N0}), e.g. 12345 becomes "12,345"
			// under an en-US culture, and put into the "param" parameter of the text template.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strName, "param", string.Format("{0:N0}",ack.Cash));
			m_rewardInfo[reward_count].lb_name.text = strTemp;
			//num
			m_rewardInfo[reward_count].lb_num.text = string.Format("{0:N0}[-]",ack.Cash);
			//hide
			m_rewardInfo[reward_count].lb_level.gameObject.SetActive(false);
			
			reward_count++;
		}
		
		if(0 < ack.Rice)
		{
			//on
			m_rewardInfo[reward_count].trans.gameObject.SetActive(true);	
			//image
			m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlas;
			m_rewardInfo[reward_count].spr_icon.spriteName = "Icon_Rice";
			//name
			string strName = NTextManager.Instance.GetText("System",471);	//{param} 쌀
			string strTemp = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strName, "param", string.Format("{0:N0}",ack.Rice));
			m_rewardInfo[reward_count].lb_name.text = strTemp;
			//num
			m_rewardInfo[reward_count].lb_num.text = string.Format("{0:N0}[-]",ack.Rice);
			//hide
			m_rewardInfo[reward_count].lb_level.gameObject.SetActive(false);
			
			reward_count++;
		}
		
		if(0 < ack.ItemKind)
		{
			// An ItemKind that the table does not know gets no slot and does not advance
			// reward_count.
			NrItemInfo itemInfo = NrTSingleton<TableItem>.Instance.Get (ack.ItemKind);
			if(null != itemInfo)
			{
				//on
				m_rewardInfo[reward_count].trans.gameObject.SetActive(true);
				//image
				m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlasAttack;
				m_rewardInfo[reward_count].spr_icon.spriteName = itemInfo.ITEM_IMAGE;
				//name
				string strName = NTextManager.Instance.GetText("System",472);	//{param} {param} 개
				string strTemp = string.Empty;
				// Fills two named parameters, the item name and the formatted count.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strName, "param1", itemInfo.ITEM_NAME, "param2", string.Format("{0:N0}",ack.ItemNum));
				m_rewardInfo[reward_count].lb_name.text = strTemp;
				//num
				m_rewardInfo[reward_count].lb_num.text = string.Format("{0:N0}[-]",ack.ItemNum);
				//level
				m_rewardInfo[reward_count].lb_level.text = string.Format("Lv.{0:N0}",ack.ItemLevel);
				
				reward_count++;
			}
		}

		if(0 < ack.UnitKind )
		{
			NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get (ack.UnitKind);
			// Besides the table lookup, checks for a free slot, since cash, rice and item may
			// already have taken all three.
			if(null != unitInfo && reward_count < REWARD_MAX)
			{
				//on
				m_rewardInfo[reward_count].trans.gameObject.SetActive(true);	
				//image
				m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlasAttack;
				// Builds the sprite name from the lowercased unit code, e.g. code "ABC" gives
				// "Pot_abc_attackMain".
				m_rewardInfo[reward_count].spr_icon.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());
				//name
				string strName = NTextManager.Instance.GetText("System",472);	//{param} {param} 개
				string strTemp = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strName, "param1", unitInfo.Name, "param2", string.Format("{0:N0}",ack.UnitNum));
				m_rewardInfo[reward_count].lb_name.text = strTemp;
				//num
				m_rewardInfo[reward_count].lb_num.text = string.Format("{0:N0}[-]",ack.UnitNum);
				//hide
				m_rewardInfo[reward_count].lb_level.gameObject.SetActive(false);
				
				reward_count++;
			}
		}

		if(0 < ack.buildTimeSubtract && reward_count < REWARD_MAX)
		{
			//on
			m_rewardInfo[reward_count].trans.gameObject.SetActive(true);
			//image
			m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlas;
			m_rewardInfo[reward_count].spr_icon.spriteName = "Icon_TimeSubtract";
			//name
			m_rewardInfo[reward_count].lb_name.text = NTextManager.Instance.GetText("Interface",1609);
			//num
			m_rewardInfo[reward_count].lb_num.text = PublicMethod.ConvertTimeShortString(ack.buildTimeSubtract, false);
			//hide
			m_rewardInfo[reward_count].lb_level.gameObject.SetActive(false);
			
			reward_count++;
		}	
		
		//군단 훈장
		if(0 < ack.i32Exploit && reward_count < REWARD_MAX)
		{
			//on
			m_rewardInfo[reward_count].trans.gameObject.SetActive(true);
			//image
			m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlas;
			m_rewardInfo[reward_count].spr_icon.spriteName = "Icon_Score_PVP";
			//name
			string strName = NTextManager.Instance.GetText("System",473);	//{param} 군단훈장
			string strTemp = string.Empty;
			// Passes the medal count as a raw int, while the number label below formats it with
			// group separators.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strName, "param1", ack.i32Exploit);
			m_rewardInfo[reward_count].lb_name.text = strTemp;
			//num
			m_rewardInfo[reward_count].lb_num.text = string.Format("{0:N0}[-]",ack.i32Exploit);
			//hide
			m_rewardInfo[reward_count].lb_level.gameObject.SetActive(false);
			
			reward_count++;
		}		
		
		//나머니 숨기기
		for(int i = reward_count; i < REWARD_MAX; i++)
		{
			// Hides the unused slots; e.g. with reward_count 1, slots 1 and 2 are hidden. Slots
			// used by an earlier mail are switched on again above, so a reused dialog shows only
			// the current rewards.
			m_rewardInfo[i].trans.gameObject.SetActive(false);
		}

		// The button text differs when claiming this mail leads to the time-reduction dialog
		// rather than a direct claim.
		if( 0 < ack.buildTimeSubtract )
			_labelReceiveItem.text = NTextManager.Instance.GetText("Interface",1609);
		else
			_labelReceiveItem.text = NTextManager.Instance.GetText("Interface",463);
		

		// A PVP result body is parsed and written only to the text panel, and a gift body only to
		// the item panel, with a fixed text when it is empty. Other types write both labels,
		// because the visible panel is chosen by isItem below.
		if( MAIL_TYPE_PVP_RESULT == ack.MailType )
		{
            NParamString paramContainer = new NParamString();
            string temp = paramContainer.ParseParamString(TKString.NEWString(ack.Msg), NTextManager.Instance);
            string strTemp = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, temp);

            _labelTextContents.text = strTemp;
		}
		else if( (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_GIFT_SINGLE == ack.MailType )
		{
			string msg = TKString.NEWString(ack.Msg);
			_labelItemContents.text = string.IsNullOrEmpty(msg) ? NTextManager.Instance.GetText("System",323): msg;
			//System_323 내용없음
		}
		else
		{
			string msg = TKString.NEWString(ack.Msg);
			_labelTextContents.text = msg;
			_labelItemContents.text = msg;
		}
		// Rewards panel with the receive button, or plain text panel with the OK button, never
		// both pairs.
		_goItem.SetActive(isItem);
		_goText.SetActive(!isItem);
		_buttonReceiveItem.gameObject.SetActive(isItem);
		_buttonOk.gameObject.SetActive(!isItem);
	}

	/// <summary>
	/// Fills the same layout for a mail from history. _isReceiveMail becomes false and only the OK
	/// button is shown, so ConfirmMail only closes the dialog. A build-time reduction is still
	/// recorded, but ConfirmMail does not read it on that path.
	/// </summary>
	public void SetHistoryContents( PROTOCOL.GAME.GS_MAILBOX_HISTORY_GET_ACK ack )
	{
		m_buildSubtractTime = 0;
		_isReceiveMail = false;
		// Only the OK button gets the ID, as it is the only button shown for history entries.
		_buttonOk.data = ack.MailID;

		bool isItem = false;
		
		if( 0 < ack.Cash ||
			0 < ack.Rice ||
			0 < ack.Tree ||
			0 < ack.ItemKind ||
			0 < ack.UnitKind ||
			0 < ack.buildTimeSubtract || 
			0 < ack.i32Exploit )
		{
			isItem = true;
			
			if( 0 < ack.buildTimeSubtract )
			{
				SetBuildSubtractTime(ack.buildTimeSubtract, (GameDef.eMAIL_TIMESUBTRACT_TYPE)ack.timeSubtractType);
			}
		}
		
		// 메일 타입별 타이틀을 정의한다.
		string strTitle = string.Empty;
		if(ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_GUILD_BATTLE_RETURN)
		{
			strTitle = NTextManager.Instance.GetText("System", 469);			// 알림
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_GIFT_SINGLE )
		{
			string sendCharName = TKString.NEWString(ack.CharName_Send);
			strTitle = string.IsNullOrEmpty( sendCharName ) ? NTextManager.Instance.GetText("System",317): sendCharName;			//GM
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_RANKING_SINGLE )
		{
			strTitle = NTextManager.Instance.GetText("System", "450", string.Empty);		// 일일 서버 랭킹
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_WAR_SINGLE )
		{
			strTitle = NTextManager.Instance.GetText("Interface","2020", string.Empty);	// 일일 대전 랭킹
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_UNION_COIN )
		{
			strTitle = NTextManager.Instance.GetText("Interface","2055", string.Empty);	// 연맹 분배 보상
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_UNION_SEASON_UP )
		{
			strTitle = NTextManager.Instance.GetText("Interface","2122", string.Empty);	// 연맹 승급 보상
		}
		else if( ack.MailType == (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_PERSONAL_SEND )
		{
			string sendCharName = TKString.NEWString(ack.CharName_Send);
			bool isEmpty = string.IsNullOrEmpty( sendCharName ) || (sendCharName == "GM");
			strTitle = isEmpty? NTextManager.Instance.GetText("System",469): sendCharName;				// 알림
		}
		else
		{
			strTitle = NTextManager.Instance.GetText("System",469);		// 알림
		}
		_labelTitle.text = strTitle;
		
		// 리워드 펼쳐준다.
		int reward_count = 0;
		// Same slot order and bound checks as in SetReceiveContents.
		if(0 < ack.Cash)
		{		
			//on
			m_rewardInfo[reward_count].trans.gameObject.SetActive(true);
			//image
			m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlas;
			m_rewardInfo[reward_count].spr_icon.spriteName = "Icon_Jade";
			//name
			string strName = NTextManager.Instance.GetText("System",470);	//{param} 다이아몬드
			string strTemp = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strName, "param", string.Format("{0:N0}",ack.Cash));
			m_rewardInfo[reward_count].lb_name.text = strTemp;
			//num
			m_rewardInfo[reward_count].lb_num.text = string.Format("{0:N0}[-]",ack.Cash);
			//hide
			m_rewardInfo[reward_count].lb_level.gameObject.SetActive(false);

			
			reward_count++;
		}
		
		if(0 < ack.Rice)
		{
			//on
			m_rewardInfo[reward_count].trans.gameObject.SetActive(true);	
			//image
			m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlas;
			m_rewardInfo[reward_count].spr_icon.spriteName = "Icon_Rice";
			//name
			string strName = NTextManager.Instance.GetText("System",471);	//{param} 쌀
			string strTemp = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strName, "param", string.Format("{0:N0}",ack.Rice));
			m_rewardInfo[reward_count].lb_name.text = strTemp;
			//num
			m_rewardInfo[reward_count].lb_num.text = string.Format("{0:N0}[-]",ack.Rice);
			//hide
			m_rewardInfo[reward_count].lb_level.gameObject.SetActive(false);
			
			reward_count++;
		}
		
		if(0 < ack.ItemKind)
		{
			NrItemInfo itemInfo = NrTSingleton<TableItem>.Instance.Get (ack.ItemKind);
			if(null != itemInfo)
			{
				//on
				m_rewardInfo[reward_count].trans.gameObject.SetActive(true);	
				//image
				m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlasAttack;
				m_rewardInfo[reward_count].spr_icon.spriteName = itemInfo.ITEM_IMAGE;
				//name
				string strName = NTextManager.Instance.GetText("System",472);	//{param} {param} 개
				string strTemp = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strName, "param1", itemInfo.ITEM_NAME,"param2", string.Format("{0:N0}",ack.ItemNum));
				m_rewardInfo[reward_count].lb_name.text = strTemp;
				//num
				m_rewardInfo[reward_count].lb_num.text = string.Format("{0:N0}[-]",ack.ItemNum);
				//level
				m_rewardInfo[reward_count].lb_level.text = string.Format("Lv.{0:N0}",ack.ItemLevel);
				
				reward_count++;
			}
		}
		
		if(0 < ack.UnitKind )
		{
			NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get (ack.UnitKind);
			if(null != unitInfo && reward_count < REWARD_MAX)
			{
				//on
				m_rewardInfo[reward_count].trans.gameObject.SetActive(true);	
				//image
				m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlasAttack;
				m_rewardInfo[reward_count].spr_icon.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());
				//name
				string strName = NTextManager.Instance.GetText("System",472);	//{param} {param} 개
				string strTemp = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strName, "param1", unitInfo.Name, "param2", string.Format("{0:N0}",ack.UnitNum));
				m_rewardInfo[reward_count].lb_name.text = strTemp;
				//num
				m_rewardInfo[reward_count].lb_num.text = string.Format("{0:N0}[-]",ack.UnitNum);
				//hide
				m_rewardInfo[reward_count].lb_level.gameObject.SetActive(false);
				
				reward_count++;
			}
		}
		
		if(0 < ack.buildTimeSubtract && reward_count < REWARD_MAX)
		{
			//on
			m_rewardInfo[reward_count].trans.gameObject.SetActive(true);	
			//image
			m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlas;
			m_rewardInfo[reward_count].spr_icon.spriteName = "Icon_TimeSubtract";
			//name
			m_rewardInfo[reward_count].lb_name.text = NTextManager.Instance.GetText("Interface",1609);
			//num
			m_rewardInfo[reward_count].lb_num.text = PublicMethod.ConvertTimeShortString(ack.buildTimeSubtract, false);
			//hide
			m_rewardInfo[reward_count].lb_level.gameObject.SetActive(false);
			
			reward_count++;
		}		
		
		//군단 훈장
		if(0 < ack.i32Exploit && reward_count < REWARD_MAX)
		{
			//on
			m_rewardInfo[reward_count].trans.gameObject.SetActive(true);
			//image
			m_rewardInfo[reward_count].spr_icon.atlas = _newImageAtlas;
			m_rewardInfo[reward_count].spr_icon.spriteName = "Icon_Score_PVP";
			//name
			string strName = NTextManager.Instance.GetText("System",473);	//{param} 군단훈장
			string strTemp = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strName, "param1", ack.i32Exploit);
			m_rewardInfo[reward_count].lb_name.text = strTemp;
			//num
			m_rewardInfo[reward_count].lb_num.text = string.Format("{0:N0}[-]",ack.i32Exploit);
			//hide
			m_rewardInfo[reward_count].lb_level.gameObject.SetActive(false);
			
			reward_count++;
		}		
		
		//나머니 숨기기
		for(int i = reward_count; i < REWARD_MAX; i++)
		{
			m_rewardInfo[i].trans.gameObject.SetActive(false);
		}		

		// Body routing matches SetReceiveContents: text panel for PVP results, item panel for
		// gifts, both labels otherwise.
		if( MAIL_TYPE_PVP_RESULT == ack.MailType )
		{
            NParamString paramContainer = new NParamString();
            string temp = paramContainer.ParseParamString(TKString.NEWString(ack.Msg), NTextManager.Instance);
            string strTemp = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, temp);

            _labelTextContents.text = strTemp;
		}
		else if( (int)PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.eMLBT_GIFT_SINGLE == ack.MailType )
		{
			string msg = TKString.NEWString(ack.Msg);
			_labelItemContents.text = string.IsNullOrEmpty(msg) ? NTextManager.Instance.GetText("System",323): msg;
			//System_323 내용없음
		}
		else
		{
			string msg = TKString.NEWString(ack.Msg);
			_labelTextContents.text = msg;
			_labelItemContents.text = msg;
		}
		_goItem.SetActive(isItem);
		_goText.SetActive(!isItem);
		// The receive button stays hidden even when the rewards panel is shown, since the rewards
		// of a history entry are only displayed.
		_buttonReceiveItem.gameObject.SetActive(false);
		_buttonOk.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Stores the amount and type that ConfirmMail hands to the time-reduction dialog; a positive
	/// amount switches ConfirmMail to that dialog.
	/// </summary>
	public void SetBuildSubtractTime(int buildSubtractTime, GameDef.eMAIL_TIMESUBTRACT_TYPE timeSubtractType)
	{
		m_buildSubtractTime = buildSubtractTime;
		m_timeSubtractType = timeSubtractType;
	}
	
	/// <summary>
	/// Three outcomes: close for history entries; for a mail with a build-time reduction, open the
	/// time-reduction dialog; otherwise send a claim request for mailID. The dialog closes after
	/// the last two, except when a check below returns early.
	/// </summary>
	public void ConfirmMail( long mailID )
	{
		if(false == _isReceiveMail) // 이미 수령했다면
		{
			// History entries have nothing to claim, so confirming only closes the dialog.
			Close();
		}
		else
		{
			if(0 < m_buildSubtractTime) //건물 시간 감소된 건 수령. 가속 Dlg 노출
			{
				// Returns without closing, so the dialog stays open and the player can confirm
				// again outside battle.
				if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE)
				{
					string strTemp = NTextManager.Instance.GetText("Notify",223);//전투 중에는 수행할 수 없습니다.
					GlobalFunc.SetSystemMessage(strTemp);
					return;
				}

				// Asks the territory whether any work of this reduction type is in progress; if
				// none is, shows a message and returns with the dialog still open.
				if( NrTSingleton<CTerritory>.Instance.ExistSubtractTimeAbleWorks(m_timeSubtractType) == false )
				{
					string strTitle = NTextManager.Instance.GetText("Notify",226);//가속 가능한 건물이 건설 중이지 않습니다.
					GlobalFunc.SetSystemMessage(strTitle);
					return;
				}
				
				// Passes the mail ID, amount and type to the new dialog; this path sends no claim
				// request itself.
				TimeSubtractDlg dlg = UIFormManager.Instance.OpenUIForm<TimeSubtractDlg>("TimeSubtract", TsLoadRequest.LoadType.None, "UI Root (2D)");
				dlg.SetData(mailID, m_buildSubtractTime, m_timeSubtractType);
			}
			else
			{
				// Builds the claim request for the attachments of this mail and sends it.
				PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_REQ req = new PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_REQ();
				req.MailID = mailID;
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MAILBOX_APPENDING_GET_REQ, req);

				//매일 리스트 갱신
				MailBoxDlg mailBoxDlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
				// The mailbox list dialog may not be loaded; it is only told to update its
				// received state when GetUIForm returns it, right after the request is sent.
				if(null != mailBoxDlg)
					mailBoxDlg.SetReceiveMailUI();
			}
			
			// 팝업창 닫는다.
			Close();
		}
	}
}
