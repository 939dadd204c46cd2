/*
 * Shows the end-of-battle PvP result window and plays its reveal animation. SetControl finds the
 * six section transforms under the form and binds their labels, then builds one used-unit slot per
 * eligible unit kind and item kind. SetAndActionUI stores the result data per team with SetUI and
 * then calls ShowUI for team 0 and team 1. ShowUI fills every section from _uiInfo[selectteam],
 * picks the score title and starts a chain of tweens. Each tween's onFinished starts the next
 * section, ending with the close button. Open must run after SetControl, because ResetAndInitValue
 * uses the bound controls without null checks.
 */
using UnityEngine;
using BaseTable;
using System.Collections.Generic;

/// <summary>
/// NGUI form for the battle result. All state lives in the bound controls, the slot lists and the
/// _uiInfo slots chosen by selectteam.
/// </summary>
public class PvpBattleResultDlg : UIForm
{
	/// <summary>
	/// Used both for the prefab path under "Interface/" and as the prefix of each instantiated
	/// slot's name.
	/// </summary>
	private const string CONTENT_NAME_USED_UNIT = "BattleResultUsedUnitList";
	/// <summary>
	/// Only the destroy-rate title's scale tween waits this long before it starts.
	/// </summary>
	private const float DELAY = 0.3f;                       // 최초 연출 딜레이 시간( UI 닫기 <-> 창 출력 )
	/// <summary>
	/// Used by the destroy-rate title's scale and alpha tweens. The section slides and fades use
	/// DURATION2.
	/// </summary>
	private const float DURATION3 = 0.3f;                   // 연출 수행 시간 3
	private const float DURATION2 = 0.2f;                   // 연출 수행 시간 2

	//======================================================
	//	UI Control 관련정보
	//======================================================

	// 전체 트랜스폼
	private Transform _transDestroyRate;                    // 점령율 트랜스폼
	private Transform _transGetScore;                       // 획득 점수 트랜스폼
	private Transform _transGetRice;                        // 획득 쌀 트랜스폼
	private Transform _transUsedResources;                  // 사용한 자원 트랜스폼
	private Transform _transUsedUnit;                       // 사용한 부대 트랜스폼
	private Transform _transSupportUnit;                    // 지원 받은 부대 트랜스폼

	// 점령율
	private UILabel _labelDestroy;                          // 점령율 숫자
    private UILabel _labelDestroyPercent;                   // 점령율 퍼센트( % )
    private UILabel _labelDestroyRateTitle;                 // 점령율 타이틀

    // 획득 점수
    private UILabel _labelGetScoreTitleLose;                // 획득 실패 타이틀
	private UILabel _labelGetScoreTitleMinimum;             // 최소 획득 타이틀
	private UILabel _labelGetScoreTitlePerfect;             // 완벽한 승리 타이틀
	private UILabel _labelGetScoreTitleVictory;             // 승리 타이틀
	private UILabel _labelScoreBlue;                        // 획득 점수 텍스트( 양수 )
	private UILabel _labelScoreRed;                         // 획득 점수 텍스트( 음수 )
		private UILabel _labelScoreText;                        // 획득/손실 텍스트  

	private UISprite _spriteRiceIcon;
	private UISprite _spriteBlackBg;

	// 획득 쌀
	private Transform _transBonus;                          // 획득 보너스 쌀 트랜스폼
	private UILabel _labelRiceBonus;                        // 획득 보너스 쌀 텍스트
	private UILabel _labelGetRiceTitleGetAll;               // 전부 획득 타이틀
	private UILabel _labelGetRiceTitleGetEnough;            // 넉넉 획득 타이틀
	private UILabel _labelGetRiceTitleGetHalf;              // 반 획득 타이틀
	private UILabel _labelGetRiceTitleGetSmall;             // 조금 획득 타이틀
	private UILabel _labelGetRiceTitleLack;                 // 부족 타이틀
	private UILabel _labelRice;                             // 획득 쌀 텍스트

	// 사용한 자원
	private UILabel _labelUsedResourceTitleGetProfit;       // 이익 획득 타이틀
	private UILabel _labelUsedResourceTitleGetSame;         // 동일 획득 타이틀
	private UILabel _labelUsedResourceTitleLoss;            // 손실 타이틀
	private UILabel _labelUsedRice;                         // 사용한 쌀 텍스트

	// 사용한 부대
	private UIScrollView _scrollViewUsedUnit;               // 사용한 부대 스크롤뷰
	private UIGrid _gridUsedUnit;                           // 사용한 부대 그리드
	/// <summary>
	/// Filled by SetControlUsedUnitList, with unit-kind slots first and item slots after them.
	/// SetUIUsedUnit walks it by index, so its length caps how many units and items can be shown.
	/// The 16 is only the starting capacity.
	/// </summary>
	private List<UsedUnitCtrl> _usedUnitCtrlList = new List<UsedUnitCtrl>( 16 );

	// 지원 받은 부대
	private UIScrollView _scrollViewSupportUnit;            // 지원 받은 부대 스크롤뷰
	private UIGrid _gridSupportUnit;                        // 지원 받은 부대 그리드
	private UILabel _labelSupportUnitTitle;                 // 지원 받은 부대 타이틀
	/// <summary>
	/// SetUISupportUI walks this by index and hides whatever support data does not use.
	/// SetControlSupportUnit creates no entries for it.
	/// </summary>
	private List<SupportUnitCtrl> _supportCtrlList = new List<SupportUnitCtrl>( 32 );

	// 버튼
	private UIButton _buttonClose;                          // 닫기 버튼

	/// <summary>
	/// Index into _uiInfo that every SetUI* and Show* method reads. SetUI and ShowUI change it, so
	/// tween callbacks that fire later read whichever team was selected last.
	/// </summary>
	int selectteam = 0;
	byte winnerteam = 0;
	/// <summary>
	/// Set from outside this class. A value of 100 selects the lose title both in SetUIGetScore and
	/// in ShowUI.
	/// </summary>
	public byte	WinnerTeam
	{
		get { return winnerteam; }
		set { winnerteam = value; }
	}


	//======================================================



	public class UIInfo
	{
		public int DestroyRate;
		public int GetScore;
		public int GetRice;
		public int TotalRice;
		public int GetTree;
		public int TotalTree;
		public List<UsedUnitData> UsedUnitData;
		public List<UsedItemData> UsedItemData;
		public bool IsShowDestroyRate;
		public bool IsShowScore;
		public bool IsShowGetRice;
		public bool IsShowGetTree;
		public bool IsShowUsedResource;
		public bool IsShowUsedUnit;
		public bool IsQuest;
		public bool IsShowQuestCompleteUI;
		public bool IsComplete;
		public Dictionary<int, RewardData> RewardUnitData;
		public List<SupportUnitData> SupportUnitData;
		public int Cash;
		public int Star;
		public byte IsWinner;
		/// <summary>
		/// Compared against NrPotPvpInfo.INCREASE_SCORE_TYPE values in ShowUI to pick the victory
		/// title when the score is not negative.
		/// </summary>
		public byte WinnerStep;
	}

	/// <summary>
	/// Handles into one instantiated used-unit prefab. BindControl looks them up by the child names
	/// "Label_count", "Label_Level" and "Sprite_Face".
	/// </summary>
	public class UsedUnitCtrl
	{
		public GameObject _goUsedUnit;
		public UILabel _labelCount;
		public UILabel _labelLevel;
		public UISprite _spriteFace;
	}

	/// <summary>
	/// Same shape as UsedUnitCtrl, for one received-support entry. SetUISupportUI reads it.
	/// </summary>
	public class SupportUnitCtrl
	{
		public GameObject _goSupportUnit;
		public UILabel _labelCount;
		public UILabel _labelLevel;
		public UISprite _spriteFace;
	}

	// 창에 출력될 데이터 정보
	private UIInfo[] _uiInfo = new UIInfo[5];

    /// <summary>
    /// Empty on purpose here: control lookup for this form is done in SetControl.
    /// </summary>
    public override void BindUIControls()
    {

    }

    public override void BindUIEvents()
    {

    }

    public override void Init()
    {
    }

	// UIForm 상속 클래스가 관리하고 있는 Form 들의 컨트롤 정보를 설정한다.
    public override void SetControl()
	{
		// SetControlTransform must run first, because each later step reads the section transforms
		// it assigns and returns early when a section is null.
		SetControlTransform();
		SetControlDestroyRate();
		SetControlGetScore();
		SetControlGetRice();
		SetControlUsedResources();
		SetControlUsedUnit();
		SetControlSupportUnit();
		SetControlCloseButton();
	}



	//======================================================
	//	SetControl
	//======================================================

	// 트랜스폼 설정
	private void SetControlTransform()
	{

		// 점령율
		_transDestroyRate = NkUtil.GetChildNoRecursive( UIObject.transform, "1DestroyRate" );
		// 획득 점수
		_transGetScore = NkUtil.GetChildNoRecursive( UIObject.transform, "2GetScore" );
		// 획득 쌀
		_transGetRice = NkUtil.GetChildNoRecursive( UIObject.transform, "3GetRice" );
		// 사용한 자원
		_transUsedResources = NkUtil.GetChildNoRecursive( UIObject.transform, "4UsedResources" );
		// 사용한 부대
		_transUsedUnit = NkUtil.GetChildNoRecursive( UIObject.transform, "5UsedUnit" );
		// 지원 받은 부대
		_transSupportUnit = NkUtil.GetChildNoRecursive( UIObject.transform, "6SupportUnit" );
	}

	// 점령율 설정
	private void SetControlDestroyRate()
	{
		// When the section is missing, its labels stay null. ResetAndInitValue and
		// ShowDestroyRateTitle dereference them anyway, so the prefab must contain this child.
		if( null == _transDestroyRate )
		{
			return;
		}

		// 점령율
		BindControl( _transDestroyRate, ref _labelDestroy,			"Label_Destroy" );
		BindControl( _transDestroyRate, ref _labelDestroyPercent,	"Label_Destroy_Percent" );
		BindControl( _transDestroyRate, ref _labelDestroyRateTitle,	"Label_DestroyRateTitle" );
	}

	// 획득 점수 설정
	private void SetControlGetScore()
	{
		if( null == _transGetScore )
		{
			return;
		}

		// 타이틀
		BindControl( _transGetScore, ref _labelGetScoreTitleLose,		"Label_GetScoreTitle_Lose" );
		BindControl( _transGetScore, ref _labelGetScoreTitleMinimum,	"Label_GetScoreTitle_Minimum" );
		BindControl( _transGetScore, ref _labelGetScoreTitlePerfect,	"Label_GetScoreTitle_Perfect" );
		BindControl( _transGetScore, ref _labelGetScoreTitleVictory,	"Label_GetScoreTitle_Victory" );

		// 획득 점수 텍스트
		BindControl( _transGetScore, ref _labelScoreBlue,	"Label_Score_Blue" );
		BindControl( _transGetScore, ref _labelScoreRed,	"Label_Score_Red" );
		BindControl( _transGetScore, ref _labelScoreText,	"Label_ScoreText" );
		
		// 쌀 아이콘
		BindControl( _transGetScore, ref _spriteRiceIcon,	"UsedRiceIcon" );

		// The black background is switched together with the score text by IsShowScore in
		// SetUIGetScore.
		BindControl( _transGetScore, ref _spriteBlackBg, "Sprite_BlackBg" );

	}

	// 획득 쌀 설정
	private void SetControlGetRice()
	{
		if( null == _transGetRice )
		{
			return;
		}

		// 보너스
		_transBonus		= NkUtil.GetChildNoRecursive(	_transGetRice, "Bonus" );
		BindControl( _transBonus, ref _labelRiceBonus,			"Label_RiceBonus" );

		// 타이틀
		BindControl( _transGetRice, ref _labelGetRiceTitleGetAll,		"Label_GetRiceTitle_GetAll" );
		BindControl( _transGetRice, ref _labelGetRiceTitleGetEnough,		"Label_GetRiceTitle_GetEnough" );
		BindControl( _transGetRice, ref _labelGetRiceTitleGetHalf,		"Label_GetRiceTitle_GetHalf" );
		BindControl( _transGetRice, ref _labelGetRiceTitleGetSmall, "Label_GetRiceTitle_GetSmall" );
		BindControl( _transGetRice, ref _labelGetRiceTitleLack,			"Label_GetRiceTitle_Lack" );

		// 쌀 텍스트
		BindControl( _transGetRice, ref _labelRice,	"Label_Rice" );

	}

	// 사용한 자원 설정
	private void SetControlUsedResources()
	{
		if( null == _transUsedResources )
		{
			return;
		}

		// 타이틀
		BindControl( _transUsedResources, ref _labelUsedResourceTitleGetProfit,	"Label_UsedReourcesTitle_GetProfit" );
		BindControl( _transUsedResources, ref _labelUsedResourceTitleGetSame,		"Label_UsedReourcesTitle_GetSame" );
		BindControl( _transUsedResources, ref _labelUsedResourceTitleLoss,		"Label_UsedReourcesTitle_Loss" );

		// 쌀
		BindControl( _transUsedResources, ref _labelUsedRice,	"Label_UsedRice" );
	}

	// 사용한 부대
	private void SetControlUsedUnit()
	{
		if( null == _transUsedUnit )
		{
			return;
		}

		// 사용한 부대 스크롤뷰, 그리드
		BindControl( _transUsedUnit, ref _scrollViewUsedUnit,	"DragPanel" );
		BindControl( _transUsedUnit, ref _gridUsedUnit,		"UsedUnitGrid" );

		// 미리 미리 만들어 놓은 사용한 부대 리스트 삭제
		DeleteControlUsedUnitList();

		// 사용한 부대 리스트 설정
		SetControlUsedUnitList();

	}

	// 미리 미리 만들어 놓은 사용한 부대 리스트 삭제
	private void DeleteControlUsedUnitList()
	{
		// Unity's Destroy is deferred to the end of the frame, so childCount does not shrink
		// during the loop and each original child is visited. SetActive(false) hides each one
		// immediately, until it is actually removed.
		for( int i=0 ; i<_gridUsedUnit.transform.childCount ; ++i )
		{
			Transform trans = _gridUsedUnit.transform.GetChild( i );
			if( null == trans )
			{
				continue;
			}

			trans.gameObject.SetActive( false );
			Destroy( trans.gameObject );
		}
	}

	// 미리 만들어 놓은 사용한 부대 리스트 설정
	private void SetControlUsedUnitList()
	{
		string prefabName = string.Format( "Interface/{0}", CONTENT_NAME_USED_UNIT );
		// If the prefab cannot be loaded, no slots are built and SetUIUsedUnit then has nothing to
		// fill.
		var prefab = Load_Non_Instantiate( prefabName );
		if( null == prefab )
		{
			return;
		}

		// One-based slot index, shared by both loops below. It drives both the x offset and the
		// name suffix.
		int count = 1;
		// One slot for each RTS unit kind that passes the filters below. The order follows
		// whatever KindList returns.
		foreach( int key in NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList( BaseTable.NrUnitInfoType.RTS ) )
		{
			NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( key, BaseTable.NrUnitInfoType.RTS );
			if( null == unitInfo )
			{
				continue;
			}

			// 병과라면 출력
			// 정예부대도 쌓인 승무원수는 출력 해준다.
			if( unitInfo.Type != BaseTable.NrUnitInfo.eType.LEGION &&
				unitInfo.Type != BaseTable.NrUnitInfo.eType.OFFICER &&
				unitInfo.Type != BaseTable.NrUnitInfo.eType.HERO )
			{
				// Kinds other than LEGION, OFFICER or HERO get no slot.
				continue;
			}

			int sortNum = unitInfo.sortnum;
			// Kinds with a sortnum of zero or less are left out of the grid.
			if( 0 >= sortNum )
			{
				continue;
			}

			GameObject go = Instantiate( prefab ) as GameObject;
			if( null == go )
			{
				continue;
			}

			go.transform.parent = _gridUsedUnit.transform;
			go.transform.localScale = _gridUsedUnit.transform.localScale;

			Vector3 pos = Vector3.zero;
			// Slots are laid out in a row by hand, with no grid reposition call. For example, with
			// cellWidth 100 the third slot (count 3) sits at x = 200.
			pos.x = _gridUsedUnit.cellWidth * (count-1);

			go.transform.localPosition = pos;
			// For example, count 3 gives "BattleResultUsedUnitList_03". D2 pads to two digits, and
			// from 100 on the suffix has three.
			go.name = string.Format( "{0}_{1:D2}", CONTENT_NAME_USED_UNIT, count );

			UsedUnitCtrl usedUnitCtrl = new UsedUnitCtrl();
			usedUnitCtrl._goUsedUnit = go;
			BindControl( go.transform, ref usedUnitCtrl._labelCount,	"Label_count" );
			BindControl( go.transform, ref usedUnitCtrl._labelLevel,	"Label_Level" );
			BindControl( go.transform, ref usedUnitCtrl._spriteFace,	"Sprite_Face" );

			// count only advances for slots that were actually created, so skipped kinds leave no
			// gaps in x.
			_usedUnitCtrlList.Add( usedUnitCtrl );
			count++;
		}
				
		// Item slots continue the same count, so they sit to the right of the unit slots in the
		// same grid and list.
		foreach( int key in NrTSingleton<BaseTable.TableItem>.Instance.GetItemKinds() )
		{
			NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get( key );
			if( null == itemInfo )
			{
				continue;
			}

			GameObject go = Instantiate( prefab ) as GameObject;
			if( null == go )
			{
				continue;
			}

			int sortNum = itemInfo.SORT;
			// Items whose SORT is zero or less are skipped.
			if( 0 >= sortNum )
			{
				continue;
			}

			go.transform.parent = _gridUsedUnit.transform;
			go.transform.localScale = _gridUsedUnit.transform.localScale;

			Vector3 pos = Vector3.zero;
			pos.x = _gridUsedUnit.cellWidth * (count-1);

			go.transform.localPosition = pos;
			go.name = string.Format( "{0}_{1:D2}", CONTENT_NAME_USED_UNIT, count );

			UsedUnitCtrl usedUnitCtrl = new UsedUnitCtrl();
			usedUnitCtrl._goUsedUnit = go;
			BindControl( go.transform, ref usedUnitCtrl._labelCount,	"Label_count" );
			BindControl( go.transform, ref usedUnitCtrl._labelLevel,	"Label_Level" );
			BindControl( go.transform, ref usedUnitCtrl._spriteFace,	"Sprite_Face" );

			// After both loops the list holds unit-kind slots followed by item slots.
			// SetUIUsedUnit relies only on the total, not on this split.
			_usedUnitCtrlList.Add( usedUnitCtrl );
			count++;
		}
	}

	// 지원 받은 부대
	private void SetControlSupportUnit()
	{
		if( null == _transSupportUnit )
		{
			return;
		}

		// 지원 받은 부대 스크롤뷰, 그리드
		BindControl( _transSupportUnit, ref _scrollViewSupportUnit,	"DragPanel" );
		// Looked up inside the support section, separately from the used-unit section's
		// "DragPanel".
		BindControl( _transSupportUnit, ref _gridSupportUnit,		"SupportUnitGrid" );

		// 지원 받은 부대 타이틀
		BindControl( _transSupportUnit, ref _labelSupportUnitTitle, "Label_SupportUnitTitle" );

		// 미리 미리 만들어 놓은 지원 받은 부대 리스트 삭제
		DeleteControlSupportUnitList();
	}

	// 미리 미리 만들어 놓은 지원 받은 부대 리스트 삭제
	private void DeleteControlSupportUnitList()
	{
		// Same deferred-destroy pattern as DeleteControlUsedUnitList. No new support slots are
		// instantiated afterwards.
		for( int i=0 ; i<_gridSupportUnit.transform.childCount ; ++i )
		{
			Transform trans = _gridSupportUnit.transform.GetChild( i );
			if( null == trans )
			{
				continue;
			}

			trans.gameObject.SetActive( false );
			Destroy( trans.gameObject );
		}
	}

	// 닫기 버튼
	private void SetControlCloseButton()
	{
		if( null == UIObject )
		{
			return;
		}

		// The close button sits directly under the form root, not inside any section.
		// ShowCloseButton is the only place that turns it back on.
		BindControl( UIObject.transform, ref _buttonClose, "CloseButton" );
	}
	//======================================================




	// 매 프레임마다 갱신되어야 할 정보 갱신(타이머)
    public override void Update()
    {
    }

	// Form 을 화면에 배치하기 전에 호출된다.
    public override void Open()
    {
        base.Open();
		// Runs after base.Open, so each opening starts with every section hidden and the reveal
		// chain turns them on one by one.
		ResetAndInitValue();
	}

	// Form 을 화면에서 제거하기 전에 호출된다. (화면에서 완전히 제거됨)
    public override void Close()
    {
        base.Close();
    }

	// Form 을 화면에서 숨기기 전에 호출된다.
	public override void Hide()
    {
        base.Hide();
    }

	// Form 을 화면에 출력하기 전에 호출된다.
	public override void Show()
    {
        base.Show();

		// Quest speech bubbles are hidden every time the form is shown. ShowUI does the same again
		// after each team's reveal starts.
		HideQuestTalk();
    }

	// 창이 열려있는지?
    public bool IsShow()
	{
        if (null == UIObject)
        {
			return false;
        }

        // activeInHierarchy is also false when any parent object is inactive, not only when the
        // form object itself is turned off.
        return UIObject.activeInHierarchy;
    }
	
//--------------------------------------------------------------------------------------------------------


	// 퀘스트 말풍선 숨기기
	private void HideQuestTalk()
	{
		// A fresh PvPAction_QuestTalkHide is created on each call, and only its Init is run.
		PvPAction_QuestTalkHide hide = new PvPAction_QuestTalkHide();
		hide.Init();
	}


	//======================================================
	//	리셋/초기화
	//======================================================

	// 리셋 및 ui 초기화
	private void ResetAndInitValue()
	{
		// Hides each section and the close button so the tween chain in ShowUI can reveal them in
		// order. Each of these fields must be bound by SetControl beforehand.
		_transDestroyRate.gameObject.SetActive( false );
		_transGetScore.gameObject.SetActive( false );
		_transGetRice.gameObject.SetActive( false );
		_transUsedResources.gameObject.SetActive( false );
		_transUsedUnit.gameObject.SetActive( false );
		_transSupportUnit.gameObject.SetActive( false );
		_buttonClose.gameObject.SetActive( false );

		// The destroy-rate title and numbers are hidden separately, because ShowDestroyRateTitle
		// and ShowDestroyPercent turn them on at different moments inside an already visible
		// section.
		_labelDestroyRateTitle.gameObject.SetActive( false );
		_labelDestroy.gameObject.SetActive( false );
		_labelDestroyPercent.gameObject.SetActive( false );

		// Resets selection to my team. SetUI and ShowUI change it again.
		selectteam = 0;
	}
	//======================================================




	//======================================================
	//	UI 데이터 세팅
	//======================================================

	// 설정할 데이터가 있으면 UI 를 설정하고, 창을 출력한다.
	public void SetAndActionUI( UIInfo uiInfo = null)
	{
		// 메인 화면이 출력되어 있으면 닫는다.
		MainDlg mainDlg = UIFormManager.Instance.GetUIForm<MainDlg>( "yMainUI_New6" );
		// The main screen dialog is closed first when it is currently showing, so the result
		// window is not drawn over it.
		if( null != mainDlg && mainDlg.IsShow() )
		{
			mainDlg.Close();
		}

		// 필요하면 UI 설정
		SetUI( uiInfo, true );
		SetUI( uiInfo, false );

	    // 설정된 데이터로 창 출력
		ShowUI( 0 );
		ShowUI(1 );
	}

	// 창 출력전에 설정 할 UI 설정
	public void SetUI( UIInfo uiInfo, bool IsMyTeam )
    {
		// A null argument leaves both the stored data and selectteam unchanged.
		if( null == uiInfo )
		{
			return;
		}

		// true maps to slot 0 and false maps to slot 1. No other index is written here.
		int team = 0;
		if( true == IsMyTeam )
		{
			team = 0;
		}
		else 
		{
			team = 1;
		}


		selectteam = team;

		// The result sound depends only on DestroyRate. For example, 51 plays the win sound, while
		// 50 or less plays the lose sound. FORCE is passed as the play type.
		_uiInfo[selectteam] = uiInfo;

        // 효과음
        AudioManager.Instance.PlayUI( MainCameraController.FollowTarget, 50 < _uiInfo[selectteam].DestroyRate ? "ETC/UI_SFX_WIN" : "ETC/UI_SFX_LOSE", AudioManager.ePlayType.FORCE );
	}
	//======================================================




	//======================================================
	//	UI 반영
	//======================================================

	// 설정된 데이터를 UI 에 반영한다.
	private void UpdateUI()
	{
		// Each step reads _uiInfo[selectteam] and returns when it is null, so callers must set
		// selectteam before calling this. SetUIQuestComplete has an empty body.
		SetUIDestroyRate();
		SetUIGetScore();
		SetUIGetRice();
		SetUIGetBonus();
		SetUIUsedResource();
		SetUIUsedUnit();
		SetUISupportUI();
		SetUIQuestComplete();
	}

//------------------------------------------------------------------------------------------------------

	// UI 투명화로 처리하고 은근하게 보이는 작업이 전혀 없기 때문에, 정보가 있던 없던 연출이 일어나는 부분은 미리 UI 를 보여주도록 한다.
	// 점령율
	private void SetUIDestroyRate()
	{
		if( null == _uiInfo[selectteam] )
		{
			return;
		}

		// For example, 75 gives "75%". ShowDestroyPercent later replaces this text with its
		// counting animation.
		_labelDestroy.text = _uiInfo[selectteam].DestroyRate.ToString() + "%";
	}

	// 획득 점수
	private void SetUIGetScore()
    {
        if( null == _uiInfo[selectteam] )
		{
			return;
		}

        bool isPerfectVictory = false;	    // 완벽한 승리
		bool isVictory = false;             // 승리
		bool isMinimum = false;             // 최소 획득
        bool isLose = false;                // 졌음

        // Title thresholds on DestroyRate: 100 or more is perfect, 70 to 99 is victory, 50 to 69
        // is minimum. Below 50 it is minimum when GetScore is positive, otherwise lose. For
        // example, 75 gives victory, and 30 with GetScore 0 gives lose.
        if ( 100 <= _uiInfo[selectteam].DestroyRate )
        {
            isPerfectVictory = true;
        }
        else if ( 70 <= _uiInfo[selectteam].DestroyRate )
        {
            isVictory = true;
        }
        else if ( 50 <= _uiInfo[selectteam].DestroyRate )
        {
            isMinimum = true;
        }
        else if (0 <_uiInfo[selectteam].GetScore)
        {
            isMinimum = true;
        }
        else if (WinnerTeam == 100)
        {
            isLose = true;
        }
        else
        {
            isLose = true;
        }

		// ShowUI hides all four titles right after UpdateUI and picks one again from GetScore,
		// WinnerTeam and WinnerStep, so this choice is replaced whenever ShowUI runs.
		_labelGetScoreTitlePerfect.gameObject.SetActive( isPerfectVictory );
		_labelGetScoreTitleVictory.gameObject.SetActive( isVictory );
		_labelGetScoreTitleMinimum.gameObject.SetActive( isMinimum );
		_labelGetScoreTitleLose.gameObject.SetActive( isLose );

        // A score of zero counts as gain and uses the blue label. These two lines are superseded
        // by the IsShowScore-aware ones further down.
        _labelScoreBlue.gameObject.SetActive( 0 <= _uiInfo[selectteam].GetScore );
        _labelScoreRed.gameObject.SetActive( 0 > _uiInfo[selectteam].GetScore );

		// For example, 1500 gives "+1,500" in blue, and -1200 gives "-1,200" in red. N0 grouping
		// follows the current culture. The red text needs no sign prefix because the negative sign
		// comes from the number itself.
		_labelScoreBlue.text = string.Format( "+{0:N0}", _uiInfo[selectteam].GetScore );
        _labelScoreRed.text = string.Format("{0:N0}", _uiInfo[selectteam].GetScore);		

        string text = ( 0 <= _uiInfo[selectteam].GetScore ) ? "획득!" : "손실!";
        _labelScoreText.text = text;
        _labelScoreText.gameObject.SetActive( true );

		// Final visibility: when IsShowScore is false, the numbers, the gain/loss text, the rice
		// icon and the black background are all hidden, whatever the score is.
		_labelScoreBlue.gameObject.SetActive( _uiInfo[selectteam].IsShowScore && !(0 > _uiInfo[selectteam].GetScore) );
        _labelScoreRed.gameObject.SetActive( _uiInfo[selectteam].IsShowScore && 0 > _uiInfo[selectteam].GetScore );
        _labelScoreText.gameObject.SetActive(_uiInfo[selectteam].IsShowScore);
		_spriteRiceIcon.gameObject.SetActive( _uiInfo[selectteam].IsShowScore );
		_spriteBlackBg.gameObject.SetActive( _uiInfo[selectteam].IsShowScore );

	}

	// 획득 쌀
	private void SetUIGetRice()
    {
		if( null == _uiInfo[selectteam] )
		{
			return;
		}

        bool isGetAll = false;          // 전부 획득
		bool isGetEnough = false;       // 넉넉하게 획득
		bool isGetHalf = false;         // 반 획득
		bool isGetSmall = false;        // 조금 획득
		bool isLack = false;            // 부족( 실패 )

		// A TotalRice of zero or less goes straight to the lack title, which also keeps the
		// division below from dividing by zero.
		if( 0 < _uiInfo[selectteam].TotalRice)
		{
            // For example, GetRice 45 and TotalRice 100 give 0.45, which passes the 0.4 check and
            // shows the half title.
            float percent = (float)_uiInfo[selectteam].GetRice / (float)_uiInfo[selectteam].TotalRice;

            // Every comparison is strict, so a ratio of exactly 0.9 gives the enough title, not
            // the all title.
            if ( 0.9f < percent)
            {
                isGetAll = true;
            }
            else if ( 0.6f < percent)
            {
                isGetEnough = true;
            }
            else if ( 0.4f < percent)
            {
                isGetHalf = true;
            }
            else if ( 0.2f < percent)
            {
                isGetSmall = true;
            }
            else
            {
                isLack = true;
            }
		}
        else
        {
            isLack = true;
        }

        _labelGetRiceTitleGetAll.gameObject.SetActive( isGetAll );
		_labelGetRiceTitleGetEnough.gameObject.SetActive( isGetEnough );
		_labelGetRiceTitleGetHalf.gameObject.SetActive( isGetHalf );
		_labelGetRiceTitleGetSmall.gameObject.SetActive( isGetSmall );
		_labelGetRiceTitleLack.gameObject.SetActive( isLack );

		// The amount shown is the raw GetRice value, whatever title was chosen.
		_labelRice.text = string.Format( "{0:N0}", _uiInfo[selectteam].GetRice );
	}

	// 획득 보너스 쌀
	private void SetUIGetBonus()
    {
		if( null == _uiInfo[selectteam] )
		{
			return;
		}

		int bonus = 0;
        // There is no bonus for quest battles or when DestroyRate is 50 or less. For example, 50
        // gives 0 and 51 looks the bonus up.
        if ( _uiInfo[selectteam].IsQuest || 50 >= _uiInfo[selectteam].DestroyRate)
        {
            bonus = 0;
        }
        else
        {
			// The bonus comes from the ranking-group row for the user's Plunder_Grade. When no row
			// exists the bonus stays 0.
			int rank = NrTSingleton<CUser>.Instance.Plunder_Grade;
			NrRankingGroupInfo info = NrTSingleton<TableRankingGroupInfo>.Instance.Get( rank );
			if( null != info )
			{
				bonus = info.bonus_rice;
			}
			
        }

		_labelRiceBonus.text = string.Format( "+{0:N0}", bonus );
		// The bonus row is shown only when the bonus is positive, and the label reads, for
		// example, "+300".
		_transBonus.gameObject.SetActive( 0 < bonus );
	}

	// 사용한 자원
	private void SetUIUsedResource()
    {
		if( null == _uiInfo[selectteam] )
		{
			return;
		}

		int usedRice = 0;
		if( null != _uiInfo[selectteam].UsedUnitData )
		foreach( var usedUnitData in _uiInfo[selectteam].UsedUnitData )
		{
			if( null == usedUnitData )
			{
				continue;
			}

			// Unlike the slot-building code, this lookup uses both kind and level, so the cost
			// matches the level that was used.
			NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( usedUnitData._unitKind, usedUnitData._unitLevel, BaseTable.NrUnitInfoType.RTS );
			if( null == unitInfo )
			{
				continue;
			}

			// Only LEGION and OFFICER entries add to the cost. HERO entries and kinds with no
			// table row add nothing.
			if( unitInfo.Type == BaseTable.NrUnitInfo.eType.LEGION ||
				unitInfo.Type == BaseTable.NrUnitInfo.eType.OFFICER )
			{
				// For example, MakeCostRice 30 with _unitCnt 4 adds 120.
				usedRice = usedRice + (int)unitInfo.MakeCostRice * usedUnitData._unitCnt;
			}
		}

        bool isGetProfit = false;       // 이익 획득
		bool isGetSame = false;         // 동일 획득
		bool isLoss = false;            // 손실

		// For example, GetRice 100 with usedRice 120 gives a profit of -20, so the loss title is
		// shown. When both are 100 the profit is 0 and the same title is shown.
		int profit = _uiInfo[selectteam].GetRice - usedRice;
		if( 0 <= usedRice &&
            0 < profit )
		{
			isGetProfit = true;
		}
		else if( 0 <= usedRice &&
                 0 == profit )
		{
			isGetSame = true;
		}
		else
		{
			isLoss = true;
		}

		_labelUsedResourceTitleGetProfit.gameObject.SetActive( isGetProfit );
		_labelUsedResourceTitleGetSame.gameObject.SetActive( isGetSame );
		_labelUsedResourceTitleLoss.gameObject.SetActive( isLoss );
		// The label shows the total rice spent, not the profit.
		_labelUsedRice.text = string.Format( "{0:N0}", usedRice );
	}

	// 사용한 부대
	private void SetUIUsedUnit()
    {
		if( null == _uiInfo[selectteam] )
		{
			return;
		}

		int count = 0;
        int countItem = 0;       
        int usedUnitCtrlListCount = 0;
        UsedUnitCtrl usedUnitCtrl = null;

        // Both lists must be non-null before any slot is filled. Otherwise the final loop hides
        // every slot.
        if (null != _uiInfo[selectteam].UsedUnitData && null != _uiInfo[selectteam].UsedItemData)
        {
            // List.Sort reorders the caller's lists in place. Both ShowUI runs sort the same
            // shared lists again.
            _uiInfo[selectteam].UsedUnitData.Sort(SortUnitKind);
            _uiInfo[selectteam].UsedItemData.Sort(SortItemKind);

            // Walks the slots in order: unit entries first, then the inner loop fills item entries
            // and hides the rest. For example, with 16 slots, 3 units and 2 items, slots 0-2 get
            // units, 3-4 get items and 5-15 are hidden.
            while ( null != ( usedUnitCtrl = ( ( usedUnitCtrlListCount < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[usedUnitCtrlListCount] : null ) ) )
            {
                if (count < _uiInfo[selectteam].UsedUnitData.Count)
                {
                    usedUnitCtrl._goUsedUnit.SetActive(true);

                    UsedUnitData usedUnitData = _uiInfo[selectteam].UsedUnitData[count];
                    ++count;

                    NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(usedUnitData._unitKind, usedUnitData._unitLevel, BaseTable.NrUnitInfoType.RTS);
                    int unitCount = usedUnitData._unitCnt;

                    if (null == usedUnitCtrl._spriteFace)
                    {
                        NDebug.LogError("usedUnitCtrl._spriteFace is null.");
                    }

                    if (null == unitInfo)
                    {
                        // The missing row is only logged here. The sprite name below uses a
                        // different, kind-only lookup.
                        NDebug.LogError("unitInfo is null. kind:{0}/level:{1}", usedUnitData._unitKind, usedUnitData._unitLevel);
                    }

                    usedUnitCtrl._labelCount.text = string.Format("{0:N0}", unitCount);
                    usedUnitCtrl._labelLevel.text = string.Format("Lv.{0:N0}", usedUnitData._unitLevel);
                    // The portrait sprite name is built from the Code of the kind-only RTS row, so
                    // the same kind shows the same face at every level.
                    usedUnitCtrl._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(usedUnitData._unitKind, BaseTable.NrUnitInfoType.RTS).Code);

                    ++usedUnitCtrlListCount;
                    continue;
                }

                // Reached once every unit entry is placed. This inner loop runs to the end of the
                // slot list, so the outer loop ends right after it.
                while (null != (usedUnitCtrl = (usedUnitCtrlListCount < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[usedUnitCtrlListCount] : null))
                {
                    if (countItem < _uiInfo[selectteam].UsedItemData.Count)
                    {
                        usedUnitCtrl._goUsedUnit.SetActive(true);

                        UsedItemData usedItemData = _uiInfo[selectteam].UsedItemData[countItem];
                        ++countItem;

                        NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(usedItemData.itemkind, usedItemData.itemlevel);
                        usedUnitCtrl._labelCount.text = string.Format("{0:N0}", usedItemData.itemnum);
                        usedUnitCtrl._labelLevel.text = string.Format("Lv.{0:N0}", usedItemData.itemlevel);
                        // The item's ITEM_IMAGE string is used directly as the sprite name. This
                        // lookup uses the item's own level, while sorting uses level 1.
                        usedUnitCtrl._spriteFace.spriteName = itemInfo.ITEM_IMAGE;

                        ++usedUnitCtrlListCount;
                        continue;
                    }
                    else 
                    {
                        usedUnitCtrl._goUsedUnit.SetActive(false);
                        ++usedUnitCtrlListCount;
                        continue;
                    }
                }
            }
        }

        // Hides any slots not filled above. When either data list is null, this hides every slot.
        while (null != (usedUnitCtrl = (usedUnitCtrlListCount < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[usedUnitCtrlListCount] : null))
        {
            usedUnitCtrl._goUsedUnit.SetActive(false);
            ++usedUnitCtrlListCount;
        }
	}

    // 부대의 정렬 순서에 따라 정렬. Comparison 를 쓰기 위함.
    int SortUnitKind(UsedUnitData unit1, UsedUnitData unit2)
    {
        // Orders by each kind's sortnum, ascending. For example, sortnum 3 against 7 returns -4,
        // so the first entry goes first.
        BaseTable.NrUnitInfo unitInfo1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit1._unitKind, BaseTable.NrUnitInfoType.RTS);
        BaseTable.NrUnitInfo unitInfo2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit2._unitKind, BaseTable.NrUnitInfoType.RTS);

        // When a kind has no row, the comparison returns 0, so those entries compare as equal.
        // List.Sort is not stable, so their relative order may change.
        if (null == unitInfo1 || null == unitInfo2)
        {
            return 0;
        }

        return unitInfo1.sortnum - unitInfo2.sortnum;
    }

    // 지원 부대의 정렬 순서에 따라 정렬. Comparison 를 쓰기 위함.
    int SortSupportUnitKind(SupportUnitData unit1, SupportUnitData unit2)
    {
        BaseTable.NrUnitInfo unitInfo1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit1._unitKind, BaseTable.NrUnitInfoType.RTS);
        BaseTable.NrUnitInfo unitInfo2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit2._unitKind, BaseTable.NrUnitInfoType.RTS);

        if (null == unitInfo1 || null == unitInfo2)
        {
            return 0;
        }

        return unitInfo1.sortnum - unitInfo2.sortnum;
    }

    // 아이템의 정렬 순서에 따라 정렬. Comparison 를 쓰기 위함.
    int SortItemKind(UsedItemData item1, UsedItemData item2)
    {
        // Items are looked up at level 1 only, so an item's level does not affect its position.
        BaseTable.NrItemInfo itemInfo1 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item1.itemkind, 1);
        BaseTable.NrItemInfo itemInfo2 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item2.itemkind, 1);

        if (null == itemInfo1 || null == itemInfo2)
        {
            return 0;
        }

        return itemInfo1.SORT - itemInfo2.SORT;
    }

	// 지원 받은 부대
	private void SetUISupportUI()
    {
        if( null == _uiInfo[selectteam] )
        {
            return;
        }

        int count = 0;
        int SupportUnitCtrlListCount = 0;
        SupportUnitCtrl supportUnitCtrl = null;

        if (null != _uiInfo[selectteam].SupportUnitData)
        {
            _uiInfo[selectteam].SupportUnitData.Sort(SortSupportUnitKind);
            // The title appears whenever a support list exists, even an empty one, and is hidden
            // only when the list is null.
            _labelSupportUnitTitle.gameObject.SetActive(true);

            // Fills slots until the support data runs out, then breaks. The loop below hides every
            // slot left over.
            while (null != (supportUnitCtrl = ((SupportUnitCtrlListCount < _supportCtrlList.Count) ? _supportCtrlList[SupportUnitCtrlListCount] : null)))
            {
                if (count < _uiInfo[selectteam].SupportUnitData.Count)
                {
                    supportUnitCtrl._goSupportUnit.SetActive(true);

                    SupportUnitData supportUnitData = _uiInfo[selectteam].SupportUnitData[count];
                    ++count;

                    NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(supportUnitData._unitKind, supportUnitData._unitLevel, BaseTable.NrUnitInfoType.RTS);
                    int unitCount = supportUnitData._unitCnt;

                    if (null == supportUnitCtrl._spriteFace)
                    {
                        NDebug.LogError("supportUnitCtrl._spritFace is null.");
                    }

                    if (null == unitInfo)
                    {
                        NDebug.LogError("unitInfo is null. kind:{0}/level:{1}", supportUnitData._unitKind, supportUnitData._unitLevel);
                    }

                    supportUnitCtrl._labelCount.text = string.Format("{0:N0}", unitCount);
                    supportUnitCtrl._labelLevel.text = string.Format("Lv.{0:N0}", supportUnitData._unitLevel);
                    // Same face naming as the used-unit slots: the Code of the kind-only RTS row.
                    supportUnitCtrl._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(supportUnitData._unitKind, BaseTable.NrUnitInfoType.RTS).Code);
                    ++SupportUnitCtrlListCount;
                }
                else
                {
                    break;
                }
            }
        }
        else
        {
            _labelSupportUnitTitle.gameObject.SetActive(false);
        }

        // Hides the slots left over. When there is no support data this hides every slot.
        while ( null != ( supportUnitCtrl = ( SupportUnitCtrlListCount < _supportCtrlList.Count ) ? _supportCtrlList[SupportUnitCtrlListCount] : null ) )
        {
            supportUnitCtrl._goSupportUnit.SetActive( false );
            ++SupportUnitCtrlListCount;
        }
	}

	// 퀘스트 완료 연출
	private void SetUIQuestComplete()
    {
    }
	//======================================================




	//======================================================
	//	UI 출력
	//======================================================

	// Team 에 해당하는 UI 출력
	public void ShowUI( int Team )
    {
		// Selects the team before UpdateUI, because every UpdateUI step reads _uiInfo[selectteam].
		selectteam = Team;

		UpdateUI();

		// The null check comes after UpdateUI. The UpdateUI steps check for null on their own, so
		// an empty slot only stops the reveal.
		if( null == _uiInfo[selectteam] ) 
		{
			return;
		}

		// 타이틀 모두 숨김
		_labelGetScoreTitleLose.gameObject.SetActive( false );
		_labelGetScoreTitleMinimum.gameObject.SetActive( false );
		_labelGetScoreTitlePerfect.gameObject.SetActive( false );
		_labelGetScoreTitleVictory.gameObject.SetActive( false );
		
        // A negative score, or WinnerTeam equal to 100, shows the lose title. Otherwise WinnerStep
        // picks the victory-type title.
        if (0 > _uiInfo[selectteam].GetScore ||
            WinnerTeam == 100)
		{   // 패배 연출
			_labelGetScoreTitleLose.gameObject.SetActive( true );
		}
		else
		{   // 승리 연출
			// WinnerStep is compared with the enum values cast to int. Any value that matches none
			// of the three cases falls back to the minimum title.
			switch ( _uiInfo[selectteam].WinnerStep )
			{
			case (int)NrPotPvpInfo.INCREASE_SCORE_TYPE.MINIMUM :
				_labelGetScoreTitleMinimum.gameObject.SetActive( true );
				break;
			case (int)NrPotPvpInfo.INCREASE_SCORE_TYPE.VICTORY :
				_labelGetScoreTitleVictory.gameObject.SetActive( true );
				break;
			case (int)NrPotPvpInfo.INCREASE_SCORE_TYPE.PROFECT :
				_labelGetScoreTitlePerfect.gameObject.SetActive( true );
				break;
			default :
				_labelGetScoreTitleMinimum.gameObject.SetActive( true );
				break;
			}
		}

		// Both branches end in ShowDestroyRate. The quest branch first opens the quest-complete
		// dialog.
		if( false == _uiInfo[selectteam].IsShowQuestCompleteUI )
		{
			ShowDestroyRate();
		}
		else 
		{
			ShowQuestComplete();
		}

		HideQuestTalk();
	}

	// 퀘스트 완료 창 출력후에, 다른 연출 시작
	private void ShowQuestComplete()
	{
		if( null == _uiInfo[selectteam] )
		{
			return;
		}

		// The dialog receives IsComplete, RewardUnitData and Cash. The reveal chain here then
		// starts immediately, without waiting for that dialog.
		QuestCompleteDlg dlg = UIFormManager.Instance.OpenUIForm<QuestCompleteDlg>( "QuestComplete_New2" );
		if( null != dlg )
		{
			dlg.SetUI( _uiInfo[selectteam].IsComplete, _uiInfo[selectteam].RewardUnitData, _uiInfo[selectteam].Cash );
		}

		ShowDestroyRate();
	}

	// 점령율 연출
	private void ShowDestroyRate()
	{
		// When the destroy-rate section is not shown, the chain jumps straight to the score
		// section.
		_transDestroyRate.gameObject.SetActive( _uiInfo[selectteam].IsShowDestroyRate );

		if( false == _uiInfo[selectteam].IsShowDestroyRate )
		{
			ShowGetScore();
			return;
		}

		ShowDestroyRateTitle();
	}

	// 점령율 타이틀 연출
	private void ShowDestroyRateTitle()
	{
		_labelDestroyRateTitle.gameObject.SetActive( true );

		AnimationCurve yoyo = null;
		
		// Any existing tween is removed at once with DestroyImmediate, keeping only its animation
		// curve. This lets a repeated ShowUI start fresh, and callbacks registered on the old
		// component go away with it.
		TweenScale tweenScale = _labelDestroyRateTitle.GetComponent<TweenScale>();
		if( null != tweenScale )
		{
			yoyo = tweenScale.animationCurve;
			DestroyImmediate( tweenScale );
		}

		tweenScale = _labelDestroyRateTitle.gameObject.AddComponent<TweenScale>();
		if( null != tweenScale )
		{
			// The scale tween starts after DELAY and shrinks the title from 6x toward its set
			// target.
			tweenScale.delay = DELAY;
			tweenScale.animationCurve = yoyo;
			tweenScale.@from.x = 6.0f;
			tweenScale.@from.y = 6.0f;
			tweenScale.@from.z = 6.0f;
			tweenScale.to.x = 1.0f;
			tweenScale.to.x = 1.0f;
			tweenScale.to.x = 1.0f;
			tweenScale.style = UITweener.Style.Once;
			tweenScale.duration = DURATION3;
			// ignoreTimeScale lets the tween run even while Time.timeScale is 0.
			tweenScale.ignoreTimeScale = true;
			tweenScale.enabled = true;
		}

		TweenAlpha tweenAlpha = _labelDestroyRateTitle.GetComponent<TweenAlpha>();
		if( null != tweenAlpha )
		{
			yoyo = tweenAlpha.animationCurve;
			DestroyImmediate( tweenAlpha );
		}

		tweenAlpha = _labelDestroyRateTitle.gameObject.AddComponent<TweenAlpha>();
		if( null != tweenAlpha )
		{
			tweenAlpha.animationCurve = yoyo;
			tweenAlpha.@from = 0.0f;
			tweenAlpha.to = 1.0f;
			tweenAlpha.style = UITweener.Style.Once;
			tweenAlpha.duration = DURATION3;
			tweenAlpha.ignoreTimeScale = true;
			// The true argument registers ShowDestroyPercent as one-shot, so it runs once when
			// this alpha tween ends. The alpha tween has no delay, so it ends at about 0.3 s,
			// while the delayed scale tween runs from about 0.3 s to 0.6 s.
			EventDelegate.Add( tweenAlpha.onFinished, ShowDestroyPercent, true );
			tweenAlpha.enabled = true;
		}
	}

	// 점령율% 보여줌
	private void ShowDestroyPercent()
	{
		int min = 0;
		// The count runs from 0 up to DestroyRate. For example, 75 counts the label from 0 to 75.
		int max = ( null != _uiInfo[selectteam] ) ? _uiInfo[selectteam].DestroyRate : 0;
		string format = "{0:N0}[-]";

		// CountingNumeric drives the label text with the given format. The "%" is shown by the
		// separate percent label turned on below.
		NrTSingleton<CountingNumeric>.Instance.Add( _labelDestroy, min, max, format, true );

		_labelDestroy.gameObject.SetActive( true );
		_labelDestroyPercent.gameObject.SetActive( true );

		// The score section starts right away, without waiting for the count to finish.
		ShowGetScore();
	}

	// 획득 점수 보여줌
	private void ShowGetScore()
	{
		_transGetScore.gameObject.SetActive( true );

		// 연출
		AnimationCurve yoyo = null;

		TweenPosition tweenPos = _transUsedResources.GetComponent<TweenPosition>();
		if( null != tweenPos )
		{
			tweenPos.animationCurve = yoyo;
			DestroyImmediate( tweenPos );
		}

		// Slides the score section from x -790 to x -171 at y -18 over DURATION2.
		tweenPos = _transGetScore.gameObject.AddComponent<TweenPosition>();
		if( null != tweenPos )
		{
			tweenPos.animationCurve = yoyo;
			tweenPos.@from.x = -790.0f;
			tweenPos.@from.y = -18.0f;
			tweenPos.@from.z =	 0.0f;
			tweenPos.to.x = -171.0f;
			tweenPos.to.y = -18.0f;
			tweenPos.to.z =	 0.0f;
			tweenPos.style = UITweener.Style.Once;
			tweenPos.duration = DURATION2;
			tweenPos.ignoreTimeScale = true;
			// When the slide ends, the rice section is started once.
			EventDelegate.Add( tweenPos.onFinished, ShowGetRice, true );
			tweenPos.enabled = true;
		}
	}

	// 획득 쌀 보여줌
	private void ShowGetRice()
	{
		_transGetRice.gameObject.SetActive( _uiInfo[selectteam].IsShowGetRice );
		// The bonus row is turned off here, after SetUIGetBonus has set it.
		_transBonus.gameObject.SetActive( false );

		// 연출
		AnimationCurve yoyo = null;

		TweenPosition tweenPos = _transUsedResources.GetComponent<TweenPosition>();
		if( null != tweenPos )
		{
			yoyo = tweenPos.animationCurve;
			DestroyImmediate( tweenPos );
		}

		// Same slide as the score section, at the same y, over DURATION2.
		tweenPos = _transGetRice.gameObject.AddComponent<TweenPosition>();
		if( null != tweenPos )
		{
			tweenPos.animationCurve = yoyo;
			tweenPos.@from.x = -790.0f;
			tweenPos.@from.y = -18.0f;
			tweenPos.@from.z =	 0.0f;
			tweenPos.to.x = -171.0f;
			tweenPos.to.y = -18.0f;
			tweenPos.to.z =	 0.0f;
			tweenPos.style = UITweener.Style.Once;
			tweenPos.duration = DURATION2;
			tweenPos.ignoreTimeScale = true;
			EventDelegate.Add( tweenPos.onFinished, ShowUsedResources, true );
			tweenPos.enabled = true;
		}

		// 쌀 획득 정보를 출력하지 않으면 닫기 버튼 출력
		if( false == _uiInfo[selectteam].IsShowGetRice )
		{	
			// When the rice section is inactive, its tween does not update, so onFinished never
			// fires and the chain stops here. The close button is shown now instead.
			ShowCloseButton();
		}
	}

	// 사용한 자원 보여줌
	private void ShowUsedResources()
	{
		_transUsedResources.gameObject.SetActive( true );

		// 연출
		AnimationCurve yoyo = null;

		TweenPosition tweenPos = _transUsedResources.GetComponent<TweenPosition>();
		if( null != tweenPos )
		{
			yoyo = tweenPos.animationCurve;
			DestroyImmediate( tweenPos );
		}

		// Slides in at y -56 over DURATION2.
		tweenPos = _transUsedResources.gameObject.AddComponent<TweenPosition>();
		if( null != tweenPos )
		{
			tweenPos.animationCurve = yoyo;
			tweenPos.@from.x = -790.0f;
			tweenPos.@from.y =  -56.0f;
			tweenPos.@from.z =	 0.0f;
			tweenPos.to.x = -171.0f;
			tweenPos.to.y = -56.0f;
			tweenPos.to.z =	 0.0f;
			tweenPos.style = UITweener.Style.Once;
			tweenPos.duration = DURATION2;
			tweenPos.ignoreTimeScale = true;
			EventDelegate.Add( tweenPos.onFinished, ShowUsedResourcesDelay, true );
			tweenPos.enabled = true;
		}
	}

	// 사용한 자원 보여줌
	private void ShowUsedResourcesDelay()
	{
		// Runs after the used-resources slide ends.
		_transUsedResources.gameObject.SetActive( true );

		// 연출
		AnimationCurve yoyo = null;

		TweenPosition tweenPos = _transUsedResources.GetComponent<TweenPosition>();
		if( null != tweenPos )
		{
			yoyo = tweenPos.animationCurve;
			DestroyImmediate( tweenPos );
		}

		tweenPos = _transUsedResources.gameObject.AddComponent<TweenPosition>();
		if( null != tweenPos )
		{
			tweenPos.animationCurve = yoyo;
			// The from and to positions are the same, so this tween moves nothing. It only waits
			// DURATION2 before the unit lists fade in.
			tweenPos.@from.x = -171.0f;
			tweenPos.@from.y =  -56.0f;
			tweenPos.@from.z =	 0.0f;
			tweenPos.to.x = -171.0f;
			tweenPos.to.y = -56.0f;
			tweenPos.to.z =	 0.0f;
			tweenPos.style = UITweener.Style.Once;
			tweenPos.duration = DURATION2;
			tweenPos.ignoreTimeScale = true;
			EventDelegate.Add( tweenPos.onFinished, ShowUsedUnitAndSupportUnit, true );
			tweenPos.enabled = true;
		}
	}

	// 사용한 부대, 지원 받은 부대 보여줌
	private void ShowUsedUnitAndSupportUnit()
	{
		// The used-unit section fades from alpha 0 to 1. Nothing is chained to this fade.
		_transUsedUnit.gameObject.SetActive( true );

		// 연출
		AnimationCurve yoyo = null;

		TweenAlpha tweenAlpha = _transUsedUnit.GetComponent<TweenAlpha>();
		if( null != tweenAlpha )
		{
			yoyo = tweenAlpha.animationCurve;
			DestroyImmediate( tweenAlpha );
		}

		tweenAlpha = _transUsedUnit.gameObject.AddComponent<TweenAlpha>();
		if( null != tweenAlpha )
		{
			tweenAlpha.animationCurve = yoyo;
			tweenAlpha.@from = 0.0f;
			tweenAlpha.to = 1.0f;
			tweenAlpha.style = UITweener.Style.Once;
			tweenAlpha.duration = DURATION2;
			tweenAlpha.ignoreTimeScale = true;
			tweenAlpha.enabled = true;
		}


		// Both sections fade in at the same time. Only the support section's fade is chained, and
		// it shows the close button when it ends.
		_transSupportUnit.gameObject.SetActive( true );
		tweenAlpha = _transSupportUnit.GetComponent<TweenAlpha>();
		if( null != tweenAlpha )
		{
			yoyo = tweenAlpha.animationCurve;
			DestroyImmediate( tweenAlpha );
		}

		tweenAlpha = _transSupportUnit.gameObject.AddComponent<TweenAlpha>();
		if( null != tweenAlpha )
		{
			tweenAlpha.animationCurve = yoyo;
			tweenAlpha.@from = 0.0f;
			tweenAlpha.to = 1.0f;
			tweenAlpha.style = UITweener.Style.Once;
			tweenAlpha.duration = DURATION2;
			tweenAlpha.ignoreTimeScale = true;
			EventDelegate.Add( tweenAlpha.onFinished, ShowCloseButton, true );
			tweenAlpha.enabled = true;
		}
	}

	// 닫기 버튼
	private void ShowCloseButton()
	{
		// Last step of the reveal chain. ShowGetRice also calls this early when the rice section
		// is skipped.
		_buttonClose.gameObject.SetActive( true );
	}
	//======================================================
}
