/*
 * Fills one row of a chat grid from a ChatManager.tChatInfo entry. BindControls runs first and
 * caches the row's three layout roots (NormalChat, ReplayChat, MerchantChat), plus the normal and
 * master label sets, which both sit under NormalChat. SetGridData then reads the entry from obj[1]
 * and picks one layout by chat type. It fills that layout through SetChatLineNormal,
 * SetChatLineReplay or SetChatLineMerchant and shows only that root. Replay and merchant rows
 * attach click handlers, and the data stored on each button carries the ids that those handlers
 * later unbox.
 */
using UnityEngine;
using System;
public class CGF_ChatDlg : CustomGridFunction
{
	/// <summary>
	/// Indexes the per-layout arrays in tChatContentInfo, and LT_MAX is their length. LT_MASTER has
	/// no root of its own: its labels are children of NormalChat, so Trans_Line[LT_MASTER] is never
	/// assigned.
	/// </summary>
	enum eLineType
	{
		LT_NORMAL = 0,
		LT_MASTER,
		LT_REPLAY,
		LT_MERCHATN,
		LT_MAX,
	}

	/// <summary>
	/// Boxed into the replay button's data so that OnClickDetailInfo can recover both ids for the
	/// row that was clicked.
	/// </summary>
	struct tButtonData
	{
		public long	iPlunderID;
		public long	iUserID;
	}

	/// <summary>
	/// Cached controls for one row, filled by BindControls and reused each time SetGridData
	/// repaints the row.
	/// </summary>
	struct tChatContentInfo
	{
		public Transform[]	Trans_Line;
		public tLineInfo[]	Label_Info;
		public Transform	Trans_MasterIcon;

		public Transform	Trans_ReadHerechat;
	};

	struct tLineInfo
	{
		public Transform Trans_MasterIcon;
		public UILabel	Label_Chat;
		public UILabel	Label_Name;
		public UILabel	Label_Date;
	};

	tChatContentInfo  m_tChatContentInfo;
	/// <summary>
	/// The entry last passed to SetGridData. Every SetChatLine method reads it, so it must be
	/// assigned before they run.
	/// </summary>
	ChatManager.tChatInfo m_tChatInfo;

	protected override void BindControls()
	{
		base.BindControls();

		m_tChatContentInfo = new tChatContentInfo();
		// Both arrays are sized LT_MAX. Entries for layouts that are never bound keep null
		// references.
		m_tChatContentInfo.Trans_Line = new Transform[(int)CGF_ChatDlg.eLineType.LT_MAX];
		m_tChatContentInfo.Label_Info = new tLineInfo[(int)CGF_ChatDlg.eLineType.LT_MAX];

		m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL] = NkUtil.GetChildNoRecursive( transform , "NormalChat" );
		m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_REPLAY] = NkUtil.GetChildNoRecursive( transform , "ReplayChat" );
		m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_MERCHATN] = NkUtil.GetChildNoRecursive( transform , "MerchantChat" );

		// NormalChat
		this.BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL] , ref m_tChatContentInfo.Label_Info[(int)CGF_ChatDlg.eLineType.LT_NORMAL].Label_Chat , "Label_chat",0);
		this.BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL] , ref m_tChatContentInfo.Label_Info[(int)CGF_ChatDlg.eLineType.LT_NORMAL].Label_Name , "Label_name",0);
		this.BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL] , ref m_tChatContentInfo.Label_Info[(int)CGF_ChatDlg.eLineType.LT_NORMAL].Label_Date , "Label_Date",0);
		
		// The master label set is looked up under the NormalChat root, so normal and master text
		// share that row and are switched by visibility.
		this.BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL] , ref m_tChatContentInfo.Label_Info[(int)CGF_ChatDlg.eLineType.LT_MASTER].Label_Chat , "Label_Masterchat" ,0);
		this.BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL] , ref m_tChatContentInfo.Label_Info[(int)CGF_ChatDlg.eLineType.LT_MASTER].Label_Name , "Label_Mastername" ,0);
		this.BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL] , ref m_tChatContentInfo.Label_Info[(int)CGF_ChatDlg.eLineType.LT_MASTER].Label_Date , "Label_MasterDate" ,0);
		// The read-here marker and the master icon are also direct children of NormalChat.
		m_tChatContentInfo.Trans_ReadHerechat		= NkUtil.GetChildNoRecursive (m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL], "Label_ReadHerechat"		);
		m_tChatContentInfo.Trans_MasterIcon			= NkUtil.GetChildNoRecursive (m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL], "Sprite_MasterIcon"			);

	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);

		// obj[1] must hold a ChatManager.tChatInfo, because this unboxing cast throws
		// InvalidCastException for any other type.
		m_tChatInfo = (ChatManager.tChatInfo)obj[1];
		
		ChatManager.eChatType eCT = (ChatManager.eChatType)m_tChatInfo.iType;

		// For CT_CHECKING this shows the read-here marker; for any other type it restores the
		// three normal labels before the chosen layout is filled.
		SetChatChecking( eCT == ChatManager.eChatType.CT_CHECKING );

		switch( eCT )
		{
			case ChatManager.eChatType.CT_REPLAY:
				SetChatLineReplay();
				break;

			case ChatManager.eChatType.CT_MERCHANT:
				SetChatLineMerchant();
				break;

			default:
				SetChatLineNormal();
				break;
		}

		// Repeated after SetChatLineNormal. For CT_CHECKING, eLT is LT_NORMAL, so that method
		// re-activates the normal labels, and this call hides them again.
		if( eCT == ChatManager.eChatType.CT_CHECKING )
			SetChatChecking( true );

		// Exactly one root ends up active. For example, CT_MERCHANT gives false, false and true
		// for the normal, replay and merchant roots.
		bool bActive = (eCT != ChatManager.eChatType.CT_REPLAY && eCT != ChatManager.eChatType.CT_MERCHANT);
		m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL].gameObject.SetActive( bActive );

		bActive = (eCT == ChatManager.eChatType.CT_REPLAY);
		m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_REPLAY].gameObject.SetActive( bActive );

		bActive = (eCT == ChatManager.eChatType.CT_MERCHANT);
		m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_MERCHATN].gameObject.SetActive( bActive );
	}

	void SetChatLineNormal()
	{
		// The master label set is used for a CT_GUILD message from the guild master and for any
		// CT_NOTICE message. Every other type, CT_CHECKING included, uses LT_NORMAL.
		bool bIsNotice_Guild = ( NrTSingleton<NewGuildManager>.Instance.IsMaster(m_tChatInfo.UserID) && (ChatManager.eChatType)m_tChatInfo.iType == ChatManager.eChatType.CT_GUILD );
		bool bIsNotice_War = (ChatManager.eChatType)m_tChatInfo.iType == ChatManager.eChatType.CT_NOTICE; 
		eLineType eLT = (bIsNotice_Guild || bIsNotice_War) ? eLineType.LT_MASTER : eLineType.LT_NORMAL;

		bool bActive = false;

		for( int i=0; i<(int)eLineType.LT_MAX; i++ )
		{
			// Only the LT_NORMAL and LT_MASTER entries are bound in BindControls, so the replay
			// and merchant slots have null labels and are skipped.
			if( m_tChatContentInfo.Label_Info[i].Label_Chat == null ||
				m_tChatContentInfo.Label_Info[i].Label_Name == null ||
				m_tChatContentInfo.Label_Info[i].Label_Date == null )
				continue;

			// Guild text-key notices hide both label sets, even the one chosen by eLT.
			bActive = ( i == (int)eLT && ( (ChatManager.eChatType)m_tChatInfo.iType != ChatManager.eChatType.CT_GUILD_TEXT_KEY));
			m_tChatContentInfo.Label_Info[i].Label_Chat.gameObject.SetActive( bActive ? true:false );
			m_tChatContentInfo.Label_Info[i].Label_Name.gameObject.SetActive( bActive ? true:false );
			m_tChatContentInfo.Label_Info[i].Label_Date.gameObject.SetActive( bActive ? true:false );
		}

		System.DateTime newtime = PublicMethod.GetDueDate(m_tChatInfo.iTime);

		// With no user name, the visibility set above stays, but the labels keep whatever text
		// they held before.
		if( m_tChatInfo.UserName == null )
			return;

		string sUserName , sChat	;

		sUserName	= string.Format( "[ {0} ]" , TKString.NEWString(m_tChatInfo.UserName));

		sChat	= TKString.NEWString(m_tChatInfo.szMsg);

		string szValue	= ValtaNix.NTextManager.Instance.GetText("Interface", "1119");

		string sResult	= string.Empty;

		
		
		string dateTime;
		// Hour and minute are not zero-padded, so 9:05 becomes "9:5".
		dateTime = string.Format ("{0}:{1}",newtime.Hour,newtime.Minute);
		// Interface text 1119 is the template. param1, param2 and param3 receive the month, the
		// day and the time string.
		NrTSingleton<CTextParser>.Instance.ReplaceParam (ref sResult, szValue, "param1", newtime.Month, "param2", newtime.Day, "param3", dateTime);
		string str = sResult;
		// Both strings are passed by ref, so the colour chosen for the chat type is applied to
		// them in place before they reach the labels.
		ChatManager.Instance.SetMessageColor( (ChatManager.eChatType)m_tChatInfo.iType , ref sUserName );
		ChatManager.Instance.SetMessageColor( (ChatManager.eChatType)m_tChatInfo.iType , ref sChat );

		m_tChatContentInfo.Label_Info[(int)eLT].Label_Name.text		= sUserName;
		m_tChatContentInfo.Label_Info[(int)eLT].Label_Chat.text		= sChat;
		m_tChatContentInfo.Label_Info[(int)eLT].Label_Date.text		= str;

		// The icon's visibility follows the same test that chose LT_MASTER.
		m_tChatContentInfo.Trans_MasterIcon.gameObject.SetActive( bIsNotice_Guild || bIsNotice_War);

	}

	void SetChatLineReplay()
	{
		// szMsg carries the plunder result key as decimal text. int.Parse throws FormatException
		// if the text is not a number.
		PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 result = ChatManager.Instance.GetPlunderResultList(int.Parse(TKString.NEWString(m_tChatInfo.szMsg)));

		UIButtonEx kReplayBtn = null;

		// The replay controls are bound here on each repaint rather than cached in BindControls.
		BindControl<UIButtonEx>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_REPLAY] , ref kReplayBtn, "Btn_Detail" ,0);
		tButtonData kButtonData = new tButtonData(); 
		kButtonData.iPlunderID 	= result.PlunderID;
		kButtonData.iUserID	= m_tChatInfo.UserID;
		// The struct is boxed into data, and OnClickDetailInfo casts it back, so the type stored
		// here must match that cast.
		kReplayBtn.data = kButtonData ;
		BindEvent(kReplayBtn, OnClickDetailInfo);

		Transform kPlayerDefenderTrans		= NkUtil.GetChildNoRecursive( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_REPLAY] , "TextBox_Attack" );
		Transform kPlayerEnemyTrans			= NkUtil.GetChildNoRecursive( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_REPLAY] , "TextBox_Defence" );

		// The row is treated as the attacker's side when the chat's sender is the attacker. The
		// opponent name and the score shown below are chosen from this flag.
		bool bMyAttack = (m_tChatInfo.UserID == result.UserID_Attack);
		kPlayerDefenderTrans.gameObject.SetActive( bMyAttack );
		kPlayerEnemyTrans.gameObject.SetActive( bMyAttack?false:true );

		UILabel kEnemyNameLabel = null;
		BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_REPLAY] , ref kEnemyNameLabel, "Label_Target" ,0);
		// Shows the other side's name: the defender when the sender attacked, and otherwise the
		// attacker.
		if( bMyAttack )
			kEnemyNameLabel.text = TKString.NEWString(result.szID_Defense);
		else
			kEnemyNameLabel.text = TKString.NEWString(result.szID_Attack);

		UILabel kRoadPercentLabel = null;
		BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_REPLAY] , ref kRoadPercentLabel, "Label_DestroyRate" ,0);
		kRoadPercentLabel.text = result.DestroyPercent.ToString();

		Transform kMyWinScoreTrans		= NkUtil.GetChildNoRecursive( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_REPLAY] , "EnemyScore" );

		UILabel kWinScoreLabel = null;
		BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_REPLAY] , ref kWinScoreLabel, "Label_Score" ,0);
		if( bMyAttack )	// 내가 공격자
			kWinScoreLabel.text = result.winScore_Attack.ToString();
		else
			kWinScoreLabel.text = result.winScore_Defense.ToString();

		UILabel kUserNameLabel = null;
		BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_REPLAY] , ref kUserNameLabel, "Label_name" ,0);
		string sUserName	= string.Format( "[ {0} ]" , TKString.NEWString(m_tChatInfo.UserName));
		kUserNameLabel.text	= sUserName;
	}

	void SetChatLineMerchant()
	{
		UIButtonEx kReplayBtn = null;

		this.BindControl<UIButtonEx>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_MERCHATN] , ref kReplayBtn, "Btn_Detail" ,0);

		// A message from the local user gets a disabled button with no data and no handler, so
		// OnClickVisit only receives other users' ids.
		bool bIsMe = NrTSingleton<CUser>.Instance.UID == m_tChatInfo.UserID;
		kReplayBtn.isEnabled = ! bIsMe;
		if(!bIsMe)
		{
			// Stored as a boxed long. OnClickVisit unboxes it with (long), so the stored type must
			// stay long.
			kReplayBtn.data = m_tChatInfo.UserID;
			BindEvent(kReplayBtn, OnClickVisit);
		}

		UILabel kChatLabel = null;
		this.BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_MERCHATN] , ref kChatLabel, "Label_name" ,0);
		kChatLabel.text = TKString.NEWString(m_tChatInfo.UserName);
		
		// Uses the same month/day/time template as SetChatLineNormal.
		System.DateTime newtime = PublicMethod.GetDueDate(m_tChatInfo.iTime);

		string szValue	= ValtaNix.NTextManager.Instance.GetText("Interface", "1119");

		string sResult	= string.Empty;

		string dateTime;
		dateTime = string.Format ("{0}:{1}",newtime.Hour,newtime.Minute);
		NrTSingleton<CTextParser>.Instance.ReplaceParam (ref sResult, szValue, "param1", newtime.Month, "param2", newtime.Day, "param3", dateTime);
		string str = sResult;
		// kChatLabel is rebound here, so from this point it refers to the date label instead of
		// the name label.
		this.BindControl<UILabel>( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_MERCHATN] , ref kChatLabel, "Label_MasterDate" ,0);
		kChatLabel.text = str;
	}
	
	/// <summary>
	/// Toggles between the read-here marker and the three normal labels. The labels are found by
	/// name on each call rather than through Label_Info.
	/// </summary>
	void SetChatChecking( bool bActive )
	{
		m_tChatContentInfo.Trans_ReadHerechat.gameObject.SetActive( bActive );

		Transform trans;	

		trans = NkUtil.GetChildNoRecursive( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL], "Label_chat");	trans.gameObject.SetActive( !bActive );
		trans = NkUtil.GetChildNoRecursive( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL], "Label_name");	trans.gameObject.SetActive( !bActive );
		trans = NkUtil.GetChildNoRecursive( m_tChatContentInfo.Trans_Line[(int)CGF_ChatDlg.eLineType.LT_NORMAL], "Label_Date");	trans.gameObject.SetActive( !bActive );
	}

	
	public void OnClickDetailInfo()
	{
		// Opens the detail form first, then passes it the user id and plunder id carried by the
		// clicked button.
		BattleRecordDetailDlg kDetailDlg = UIFormManager.Instance.OpenUIForm<BattleRecordDetailDlg>("BattleRecord_Detail");
		tButtonData kButtonData = (tButtonData)UIButtonEx.current.data;

		kDetailDlg.set_plunderid(kButtonData.iUserID , kButtonData.iPlunderID);
	}

	public void OnClickVisit()
	{
		long iId       = (long)UIButtonEx.current.data;
		// A player whose guild ID is 0 sends no visit request.
		if( NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0 )
			return;
		MonoBehaviourSingleTon<TMerchantManager>.Instance.Send_GS_MERCHANT_CHECKVISIT_REQ(iId);
	}
}
