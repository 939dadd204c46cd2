/*
 * Runs the battle result dialog. It binds NGUI controls from a prefab hierarchy, builds pooled row
 * templates for used units, items, booty and quest rewards, fills them from a UIInfo snapshot, and
 * reveals the sections in a fixed chain that ends at the close or retry controls. SetControl must
 * run once the UI object exists, and SetControlTransform must come first inside it, because every
 * other SetControl* method reads the section transforms it finds. SetAndActionUI stores the
 * snapshot, decides victory (a destroy rate of at least 50, or quest completion), fills every
 * section and starts the reveal chain. Open may run the chain again for quests and spawns the win
 * or lose effect. Update finishes a failed-quest result by counting up the destroy rate and coin
 * one second after the close controls appear.
 */
using UnityEngine;
using System.Collections.Generic;
using Teldetec.Framework.Stage;
using PROTOCOL.COMMON;
using ValtaNix;
using System;
using PROTOCOL;
using Simulator;
using BaseTable;
/// <summary>
/// Holds every bound control, pooled row list and the current result snapshot for one dialog
/// instance. Controls are bound once in SetControl, while SetAndActionUI can be called again with a
/// new UIInfo to refill the same controls.
/// </summary>
public class BattleResultDlg : UIForm
{
    const int BOOTY_HORSE = 1;              // 말 주우면 경품함 속에 넣어줄 갯수
    const int BOOTY_PRISONER = 1;           // 포로 가져오면 넣어줄 갯수
	const string UI_NAME = "BattleResultPanel_New";
	/// <summary>
	/// Asset name under Interface/ that is loaded as the row template for both used units and used
	/// items. It is also the prefix of each row name, so the third row becomes
	/// BattleResultUsedUnitList_03.
	/// </summary>
	const string CONTENT_NAME_USED_UNIT = "BattleResultUsedUnitList";
	/// <summary>
	/// Assigned to the used-unit grid's maxPerLine at the end of SetControlUsedUnit. In NGUI's
	/// UIGrid, zero places no limit on the number of cells per line.
	/// </summary>
	const int USED_UNIT_MAX_PER_LINE = 0;
	const float DELAY = 0.3f;
	const float DURATION3 = 0.3f;
	const float DURATION2 = 0.3f;

	/// <summary>
	/// Asset name under Interface/ for one quest reward slot. The created slots are named
	/// QuestRewardUnit_01 through QuestRewardUnit_04.
	/// </summary>
	const string CONTENT_NAME_REWARD_UNIT ="QuestRewardUnit";
	/// <summary>
	/// Number of reward slots created in SetControlGetQuestScore. The slots are stored under the
	/// 1-based keys 1..MAX_REWARD_UNIT.
	/// </summary>
	const int MAX_REWARD_UNIT = 4;
	/// <summary>
	/// Result snapshot passed into SetAndActionUI. The Set* methods read it to fill labels, and the
	/// Show* chain reads it to decide which sections appear. SetUIGetScore writes back to
	/// IsShowScore, and SetUIUsedUnit sorts its lists in place.
	/// </summary>
	public class UIInfo
	{
		/// <summary>
		/// Treated as a percentage. Non-quest victory starts at 50, the score tiers sit at 50, 70
		/// and 100, and the rice bonus needs more than 50.
		/// </summary>
		public int DestroyRate = 0;
		public int GetScore = 0;
		/// <summary>
		/// Rice taken in the battle. It is divided by TotalRice to pick the loot title, and it is
		/// compared with the rice cost of the units used.
		/// </summary>
		public int GetRice = 0;
		/// <summary>
		/// Zero or less skips the ratio and shows the failed-loot title, which also avoids a
		/// division by zero.
		/// </summary>
		public int TotalRice = 0;
		/// <summary>
		/// Event gold. The EventGold row appears only when this value is above zero, for example
		/// 1500 shows as "+1,500".
		/// </summary>
		public int RiceBuff = 0;
		public int GetTree = 0;
		public int TotalTree = 0;
		/// <summary>
		/// SetUIUsedResource enumerates this list without a null check, so it must be non-null when
		/// SetAndActionUI runs. SetUIUsedUnit shows rows only when both this list and UsedItemData
		/// are non-null.
		/// </summary>
		public List<UsedUnitData> UsedUnitData;
        public List<UsedItemData> UsedItemData;
		/// <summary>
		/// Only read for non-quest results. True shows the destroy-rate block and its percentage;
		/// false skips straight to the score section.
		/// </summary>
		public bool IsShowDestroyRate = false;
		public bool IsShowScore = false;
		/// <summary>
		/// Controls visibility of the rice section. When false, ShowGetRice also calls
		/// ShowCloseButton a second time after the chain has already reached it.
		/// </summary>
		public bool IsShowGetRice = false;
		public bool IsShowGetTree = false;
		public bool IsShowUsedResource = false;
		public bool IsShowUsedUnit = false;
        /// <summary>
        /// Switches the dialog to quest mode. Victory, background, mission text, score labels and
        /// button text then come from IsComplete and the quest fields instead of DestroyRate.
        /// </summary>
        public bool IsQuest = false;
        /// <summary>
        /// When true, ShowUI skips the reveal chain. The sections are then shown only if Open runs
        /// ShowQuestComplete for a quest result.
        /// </summary>
        public bool IsShowQuestCompleteUI = false;
        /// <summary>
        /// Quest success flag. It picks the title, background, mission label and close-button
        /// behaviour whenever IsQuest is set.
        /// </summary>
        public bool IsComplete = false;

        /// <summary>
        /// When false, the booty tab and its title are hidden and only the single used-unit title
        /// shows.
        /// </summary>
        public bool IsShowBooty = false;

        /// <summary>
        /// Looked up by consecutive keys starting at 0. QuestRewardSetUI stops filling slots at the
        /// first missing key.
        /// </summary>
        public Dictionary<int, RewardData> RewardData;
        public List<SupportUnitData> SupportUnitData;
        
        /// <summary>
        /// Parsed by QuestManager into package, group and quest kinds to restart the quest. It is
        /// also the key into the quest replay table.
        /// </summary>
        public string QuestKind = string.Empty;
        /// <summary>
        /// Shown as the jade count in the quest score block; the label hides when the value is zero
        /// or less.
        /// </summary>
        public int Cash = 0;
        public int Star = 0;
        /// <summary>
        /// Prisoner and horse counts each take one booty slot when positive, before any entries
        /// from ItemInfo.
        /// </summary>
        public int UpdatePrisonerNum = 0;    // 포로
        public int UpdateHorseNum = 0;       // 말
        /// <summary>
        /// Extra booty items. They fill the remaining booty slots in list order until the five
        /// slots run out.
        /// </summary>
        public List<ITEM_INFO> ItemInfo;

        /// <summary>
        /// Conquest results get no rice bonus, whatever the destroy rate.
        /// </summary>
        public bool IsConquest = false;
	}
	
	/// <summary>
	/// Section roots found by SetControlTransform. A null root makes the matching SetControl*
	/// method return early, leaving that section's controls unbound.
	/// </summary>
	Transform	_transBattleResult;
	Transform	_transDestroyRate;
	Transform	_transGetScore;
    /// <summary>
    /// Holds the quest jade count and the reward slots; it is visible only for quest results.
    /// </summary>
    Transform _transGetQuestScore;              // Quest 점수 처리
	Transform	_transGetRice;
	Transform	_transUsedResources;
	Transform _transUsedUnit;
    /// <summary>
    /// Shown instead of the close button when a failed quest has an entry in the replay table.
    /// </summary>
    Transform _transIfFailed;

	/// <summary>
	/// Shown only for quests, with either the complete or the failed label.
	/// </summary>
	Transform	_transMissionText;

	UISprite	_spriteBattleResultVictory;
	UISprite	_spriteBattleResultDefeat;
	UILabel		_labelDestroy;							// 파괴율			PaceOfDestruction
	UILabel		_labelDestroyPercent;					// %
	UILabel		_labelMissionComplete;
	UILabel		_labelMissionFailed;
	UILabel		_labelScoreBlue;						// ++
	UILabel		_labelScoreRed;							// +-
	UISprite	_spriteRiceIcon;
	UISprite	_spriteBlackBg;
    // Quest Score
    UILabel _labelQuestScoreJade;                            // 보석갯수(보상 퀘스트 완료시)
    UISprite _spriteQuestRiceIcon;                           // Score 아이콘(보상 퀘스트 완료시)
    UISprite _spriteQuestBlackBg;                            // Score 배경(보상 퀘스트 완료시)

    // Quest Reward Unit
    Transform _transRewardUnit;
    /// <summary>
    /// Parent for the reward slots created from the QuestRewardUnit asset; its cellWidth spaces
    /// them horizontally.
    /// </summary>
    UIGrid _gridRewardUnit;

	Transform	_transBonus;							// bonus 표시하는 곳,
	UILabel		_labelRiceBonus;						// 식량보너스			FoodBonus
	/// <summary>
	/// Its sprite name comes from the ranking group entry of the player's plunder grade when a
	/// bonus applies.
	/// </summary>
	UISprite	_spriteBonusLevel;						// 법석관련 레벨 리스 스프라이트

	// 약탈한 쌀에 관한 텍스트
	UILabel		_labelGetRiceTitleGetAll;
	UILabel		_labelGetRiceTitleGetEnough;
	UILabel		_labelGetRiceTitleGetHalf;
	UILabel		_labelGetRiceTitleGetSmall;
	UILabel		_labelGetRiceTitleLack;

	/// <summary>
	/// First shows GetRice. In the failed-quest sequence, Update later counts the accumulated coin
	/// into this same label.
	/// </summary>
	UILabel		_labelRice;							// 약탈한 쌀				RiceSeized  

    /// <summary>
    /// Event gold row under the rice section, toggled by UIInfo.RiceBuff in ShowGetRice.
    /// </summary>
    Transform m_Trans_EventGold;
    UILabel m_Label_GoldNum;

	UILabel		_labelUsedRice;						// 사용한 쌀				FoodUnits

    UIScrollView _scrollViewUsedUnit;
    UIGrid _gridUsedUnit;

	UILabel		_labelDropNumText;						// 인구수
	/// <summary>
	/// Shown by SetUIUsedUnit whenever at least one unit or item row was filled.
	/// </summary>
	UISprite	_spriteShowMore;						// 스크롤 여부

    /// <summary>
    /// Booty slots live here; OnClickUsedUnit and OnClickBooty swap its visibility with the
    /// used-unit grid.
    /// </summary>
    UIGrid _gridBooty;                                  // 전승품 그리드

    /// <summary>
    /// Tab titles for the used-unit and booty lists, shown together only when there is booty to
    /// display.
    /// </summary>
    Transform Trans_UsedUnitTitle;                      // 토글 - 사용한 병력 탭
    UIToggle _toggle_UsedUnit;
    UIButtonEx _btn_UsedUnit;

    Transform Trans_BootyTitle;                         // 토글 - 전승품 탭
    UIToggle _toggle_Booty;
    UIButtonEx _btn_Booty;

    /// <summary>
    /// Single title shown in place of the two tabs whenever the booty tab is hidden.
    /// </summary>
    Transform Trans_OnlyOne;

	UIScrollView	_scrollViewSupportUnit;
	UIGrid			_gridSupportUnit;
	UILabel			_labelSupportUnitTitle;

	/// <summary>
	/// Second close button; its label is set together with _labelClose, and both buttons share
	/// OnClickClose.
	/// </summary>
	UIButton		_buttonClose2;
	UILabel			_labelClose2;

    /// <summary>
    /// Starts the quest replay stage through OnClickReplay.
    /// </summary>
    UIButton _buttonReplay;                            // Quest - retry

    Transform Trans_Background;                       // 배경 이미지 세팅 관련
    UISprite Sprite_VictoryBG;                        // victory 배경
    UISprite Sprite_DefeatBG;                         // defeat 배경

	UIButton	_buttonClose;
	UILabel		_labelClose;	
		
	Animator	_aniDrum;
	Animator	_aniWin;
	Animator	_aniLose;

	Transform	_transResultWin;
	Transform	_transResultLose;

	/// <summary>
	/// One entry per row created by SetControlUsedUnitList, unit rows first and then item rows.
	/// SetUIUsedUnit consumes the entries in this order and hides those left over.
	/// </summary>
	List<UsedUnitCtrl> _usedUnitCtrlList = new List<UsedUnitCtrl>();
    /// <summary>
    /// Five booty slots built by SetControlBootyList and filled front to back by SetUIBooty.
    /// </summary>
    List<BootyCtrl> _BootyCtrlList = new List<BootyCtrl>();
	List<SupportUnitCtrl> _supportCtrlList = new List<SupportUnitCtrl>();
	
	/// <summary>
	/// Localized button texts loaded in Init. ShowCloseButton picks one of them for both close
	/// labels.
	/// </summary>
	string _strGoTerritory = string.Empty;
	string _strRetry = string.Empty;
	
	/// <summary>
	/// Set only by SetUI with a non-null argument. Most Show* methods and the click handlers
	/// dereference it without a check, so they must run after SetUI.
	/// </summary>
	UIInfo _uiInfo;
	
	// 쿼스트 리워드
    Dictionary<int, RewardUnitCtrl> _rewardUnitCtrlList = new Dictionary<int, RewardUnitCtrl>();

	/// <summary>
	/// Real-time timestamp taken when the failed-quest counting is armed. Update starts counting
	/// once at least one second has passed since it.
	/// </summary>
	float _StartTime = 0;
	/// <summary>
	/// Armed in ShowCloseButton and cleared by Update after it starts the counters once.
	/// </summary>
	bool	isQuestfailResourceOutput = false;
	/// <summary>
	/// Set by SetUI. OpenEffectRender reads it, so with no SetUI call before Open the lose effect
	/// is used.
	/// </summary>
	bool  _isWin = false;

    #region UIForm
    
    /// <summary>
    /// Binds both close buttons and the replay button directly under the UI root.
    /// SetControlIfFailed runs before SetControlCloseButton, but neither depends on the other.
    /// </summary>
    public override void BindUIControls()
    {
        SetControlIfFailed();			// 51퀘 완료까지 닫기버튼 대신 영지로 돌아가기
        SetControlCloseButton();
    }

    /// <summary>
    /// Both close buttons go to OnClickClose, which reads _uiInfo, so they should only be clickable
    /// after SetAndActionUI.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(_buttonClose, OnClickClose);
        BindEvent(_buttonClose2, OnClickClose);

        BindEvent(_buttonReplay, OnClickReplay);
    }

    /// <summary>
    /// Loads the two localized texts that ShowCloseButton puts on the close buttons.
    /// </summary>
    public override void Init()
    {
		_strGoTerritory = ValtaNix.NTextManager.Instance.GetText("Interface", "201", string.Empty);
		_strRetry = ValtaNix.NTextManager.Instance.GetText("Interface", "2080", string.Empty);
    }

    /// <summary>
    /// Order matters: SetControlTransform fills the section roots that every later call reads.
    /// </summary>
    public override void SetControl()
    {
		
        // Must come first; without it every root is null and each following call returns early.
        SetControlTransform();

        SetControlBattleResult();		// 전투결과
        SetControlDestroyRate();		// 파괴율
        SetControlGetScore();			// 얻은 명성
        SetControlGetQuestScore();      // 보상 쿼스트 점수 + 보상세팅
        SetControlGetRice();			// 약탈한 쌀
        SetControlUsedResources();		// 사용한 인구                                      
        // Runs last among the sections. It clears the used-unit grid and rebuilds the unit, item
        // and booty rows from templates.
        SetControlUsedUnit();			// 사용한 병력

        SetControlBackground();

    }

    #endregion

    /// <summary>
    /// Finds each section root by exact child name. If Info is missing it logs and returns before
    /// anything is assigned, so even 0BattleResult and Background, which hang off the root rather
    /// than Info, stay null.
    /// </summary>
    private void SetControlTransform()
    {
        // Info is searched as a direct child of the root. The score block is searched inside
        // 2Score, and the quest block sits next to GetScore there.
        Transform info = UIObject.transform.FindChild(TsValue.NAME_INFO);
        if(info == null)
        {
            Debug.LogError("Trans_Info Not Found "+TsValue.NAME_INFO);
            return;
        }

        //    BattleResultPanel_New/Info/

        //      BattleResultPanel_New/0BattleResult/   
        _transBattleResult = NkUtil.GetChildNoRecursive(UIObject.transform, "0BattleResult");

        //      BattleResultPanel_New/Info/1DestroyRate/
        _transDestroyRate = NkUtil.GetChildNoRecursive(info, "1DestroyRate");

        //      BattleResultPanel_New/Info/2Score/
        Transform trans_Score = NkUtil.GetChildNoRecursive(info, "2Score");

        //          BattleResultPanel_New/Info/2Score/2GetScore
        _transGetScore = NkUtil.GetChildNoRecursive(trans_Score,"2GetScore");   //GetScore

        //          BattleResultPanel_New/Info/2Score/2-2QuestComplete/
        _transGetQuestScore = NkUtil.GetChildNoRecursive(trans_Score, "2-2QuestComplete");

        //      BattleResultPanel_New/Info/3GetRice/
        _transGetRice = NkUtil.GetChildNoRecursive(info, "3GetRice");

        //      BattleResultPanel_New/Info/4UsedResources/
        _transUsedResources = NkUtil.GetChildNoRecursive(info, "4UsedResources");

        //      BattleResultPanel_New/Info/5UsedUnit/
        _transUsedUnit = NkUtil.GetChildNoRecursive(info, "5UsedUnit");

        // BattleResultPanel_New/Info/IfIFailed
        _transIfFailed = NkUtil.GetChildNoRecursive(info, "IfIFailed");

        // BattleResultPanel_New/Info/1MissionText
        _transMissionText = NkUtil.GetChildNoRecursive(info, "1MissionText");

         // BattleResultPanel_New/Background
        Trans_Background = NkUtil.GetChildNoRecursive(UIObject.transform, "Background");


    }

	/// <summary>
	/// Binds the victory and defeat title sprites; SetBattleResult shows one of them and hides the
	/// other.
	/// </summary>
	private void SetControlBattleResult()
	{
		if(_transBattleResult == null) return;

        //      BattleResultPanel_New/0BattleResult/
        this.BindControl<UISprite>(_transBattleResult, ref _spriteBattleResultVictory, "Sprite_Victory_Text");
        this.BindControl<UISprite>(_transBattleResult ,ref _spriteBattleResultDefeat, "Sprite_Defeat_Text");

	}

	/// <summary>
	/// Binds the percentage labels. The mission labels are bound and given their localized texts
	/// only when both DestroyRate and MissionText exist.
	/// </summary>
	private void SetControlDestroyRate()
	{
		if(null == _transDestroyRate) 
		{
			return;
		}

        //      BattleResultPanel_New/Info/1DestroyRate/
        this.BindControl<UILabel>(_transDestroyRate ,ref _labelDestroy, "Label_Destroy");

        this.BindControl<UILabel>(_transDestroyRate,ref _labelDestroyPercent, "Label_Destroy_Percent");

        if (null == _transMissionText)
        {
            return;
        }

        this.BindControl<UILabel>(_transMissionText, ref _labelMissionComplete, "Label_MissionComplete");
        this.BindControl<UILabel>(_transMissionText, ref _labelMissionFailed, "Label_MissionFailed");

        //      BattleResultPanel_New/Info/1MissionText
        _labelMissionComplete.text = NTextManager.Instance.GetText("Interface", "1755", string.Empty);
        // The complete and failed texts are fixed here once. ShowDestroyRate chooses which label
        // is visible.
        _labelMissionFailed.text = NTextManager.Instance.GetText("Interface", "1756", string.Empty);
	}

    // Quest Score - 쿼스트 완료 성공시 나오는 퀘스트 점수
    private void SetControlGetQuestScore()
    {
        // Binds the quest score widgets, then rebuilds MAX_REWARD_UNIT reward slots from the
        // template asset under the reward grid.
        if (null == _transGetQuestScore) return;

        // BattleResultPanel_New/Info/2Score/2-2QuestComplete/
        //보석갯수
        this.BindControl<UILabel>(_transGetQuestScore, ref _labelQuestScoreJade, "Label_Score_Jade");

        //Score 아이콘 & Score 배경
        this.BindControl<UISprite>(_transGetQuestScore, ref _spriteQuestRiceIcon, "UsedRiceIcon");
        this.BindControl<UISprite>(_transGetQuestScore, ref _spriteQuestBlackBg, "Sprite_BlackBg");
        
        //보상유닛
        _transRewardUnit = NkUtil.GetChildNoRecursive(_transGetQuestScore, "QuestRewardUnitControl");
        this.BindControl<UIGrid>(_transRewardUnit, ref _gridRewardUnit, "QuestRewardUnitGrid");

        // Clears slots left in the prefab. Unity's Destroy takes effect at the end of the frame,
        // so childCount stays stable during this loop; SetActive(false) hides each slot at once.
        for (int i = 0; i < _gridRewardUnit.transform.childCount; i++)
        {
            Transform trans = _gridRewardUnit.transform.GetChild(i);
            if (null == trans) continue;

            trans.gameObject.SetActive(false);
            GameObject.Destroy(trans.gameObject);
        }

        // Create Template Item
        string assetPath = string.Format("Interface/{0}", CONTENT_NAME_REWARD_UNIT);
        // If the template fails to load, no slots are created, the dictionary stays empty, and
        // QuestRewardSetUI shows no rewards.
        UnityEngine.Object obj = Load_Non_Instantiate(assetPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
        
        if (null == obj) return;

        // Uses a 1-based index so it can serve both as the dictionary key and as the name suffix.
        for (int i = 1; i <= MAX_REWARD_UNIT; i++)
        {
            // Create
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            if (null == go) continue;

            go.transform.parent = _gridRewardUnit.transform;

            // Set Local Scale & Position
            Vector3 localPosition = Vector3.zero;
            // A zero z scale flattens the slot on the UI plane.
            Vector3 localScale = new Vector3(1f, 1f, 0f);
            // Slot i sits at cellWidth*(i-1); with a cellWidth of 100, the four slots land at x =
            // 0, 100, 200 and 300.
            localPosition.x = _gridRewardUnit.cellWidth * (i - 1);
            go.transform.localPosition = localPosition;
            go.transform.localScale = localScale;
            // The D2 format pads the index, giving QuestRewardUnit_01 for i = 1.
            go.name = string.Format("{0}_{1:D2}", CONTENT_NAME_REWARD_UNIT, i);

            // Setting Ctrls
            RewardUnitCtrl rewardUnitCtrl = new RewardUnitCtrl();
            rewardUnitCtrl._goRewardUnit = go;
            this.BindControl<UILabel>(go.transform, ref rewardUnitCtrl._labelCount, "Label_count");
            this.BindControl<UILabel>(go.transform, ref rewardUnitCtrl._labelLevel, "Label_Level");
            this.BindControl<UISprite>(go.transform, ref rewardUnitCtrl._spriteFace, "Sprite_Face");
            this.BindControl<UILabel>(go.transform, ref rewardUnitCtrl._labelUsePopulation, "Label_usepopulation" );

            // An existing key is kept, so a repeated SetControl does not throw on Add.
            if (!_rewardUnitCtrlList.ContainsKey(i))
            {
                _rewardUnitCtrlList.Add(i, rewardUnitCtrl);
            }
        }
        
    }   // end get quest score


private void SetControlGetScore()
{
	// Binds the positive and negative score labels and the rank icon and background used by
	// SetUIGetScore.
	if(null == _transGetScore) return;

		this.BindControl<UILabel>(_transGetScore, ref _labelScoreBlue, "Label_Score_Blue");

		this.BindControl<UILabel>(_transGetScore, ref _labelScoreRed, "Label_Score_Red");              //명성


        // 아이콘 & 배경
        this.BindControl<UISprite>(_transGetScore, ref _spriteRiceIcon, "UsedRiceIcon");
        this.BindControl<UISprite>(_transGetScore, ref _spriteBlackBg, "Sprite_BlackBg");

}

private void SetControlGetRice()
{
        // Binds the bonus row, the event gold row, the five loot titles and the rice amount label.
        // The bindings run only when 3GetRice exists.
        if (null == _transGetRice) return;

        // Bonus 표시
        _transBonus = NkUtil.GetChildNoRecursive(_transGetRice, "Bonus");
        //BattleResultPanel_New/Info/3GetRice/Bonus/Label_RiceBonus
        this.BindControl<UILabel>(_transBonus, ref _labelRiceBonus, "Label_RiceBonus");               // 식량 보너스
        this.BindControl<UISprite>(_transBonus, ref _spriteBonusLevel, "Sprite_BonusLevel");          // 식량 보너스 - 법석 관련 레벨 보너스


        // 획득 이벤트 골드 표시
        m_Trans_EventGold = _transGetRice.FindChild("EventGold");
        // EventGold is found with FindChild, so it must be a direct child of 3GetRice.
        this.BindControl<UILabel>(m_Trans_EventGold, ref m_Label_GoldNum, "Label_GoldNum");


        this.BindControl<UILabel>(_transGetRice, ref _labelGetRiceTitleGetAll, "Label_GetRiceTitle_GetAll");
        this.BindControl<UILabel>(_transGetRice, ref _labelGetRiceTitleGetEnough, "Label_GetRiceTitle_GetEnough");
        this.BindControl<UILabel>(_transGetRice, ref _labelGetRiceTitleGetHalf, "Label_GetRiceTitle_GetHalf");
        this.BindControl<UILabel>(_transGetRice, ref _labelGetRiceTitleGetSmall, "Label_GetRiceTitle_GetSmall");
        this.BindControl<UILabel>(_transGetRice, ref _labelGetRiceTitleLack, "Label_GetRiceTitle_Lack");

        this.BindControl<UILabel>(_transGetRice, ref _labelRice, "Label_Rice");                     // 식량 = 전승품 - 쌀

}

/// <summary>
/// Binds the used-rice label, then the population label under DropNum. A missing DropNum logs an
/// error and leaves only the population label unbound.
/// </summary>
private void SetControlUsedResources()
{
        if (null == _transUsedResources) return;

        // 쌀
        this.BindControl<UILabel>(_transUsedResources, ref _labelUsedRice, "Label_UsedRice");   // 사용한 식량


        // 인구
        Transform transDrop = _transUsedResources.FindChild("DropNum");
        // If DropNum is absent, _labelDropNumText stays null, and SetUIUsedUnit writes to it
        // later.
        if (transDrop == null)
        {
            Debug.LogError("Trans_DropNum Not Found DropNum");
            return;
        }
        this.BindControl<UILabel>(transDrop, ref _labelDropNumText, "DropNumText");  // 사용한 인구수 Label


}

/// <summary>
/// Binds the victory and defeat backgrounds under Background/BG; SetUIGetScore turns exactly one of
/// them on.
/// </summary>
private void SetControlBackground()
{
        // 배경 이미지
        if(Trans_Background == null)
        {
            return;
        }

        Transform TRS_Child = Trans_Background.transform.FindChild("BG");
        if (TRS_Child == null)
        {
            Debug.LogError("Trans_BG Not Found BG");
            return;
        }

        this.BindControl<UISprite>(TRS_Child, ref Sprite_VictoryBG, "Sprite_VictoryBg");
        this.BindControl<UISprite>(TRS_Child, ref Sprite_DefeatBG, "Sprite_DefeatBg");

}


/// <summary>
/// Binds the scroll view, grids and tabs, wires the tab clicks, then rebuilds the rows. The grid
/// settings are applied last, after the new rows are parented.
/// </summary>
private void SetControlUsedUnit()
{
        if (null == _transUsedUnit) return;

        this.BindControl<UIScrollView>(_transUsedUnit ,ref _scrollViewUsedUnit, "DragPanel");
        this.BindControl<UIGrid>(_transUsedUnit, ref _gridUsedUnit, "UsedUnitGrid");              // 사용한 병력
        this.BindControl<UIGrid>(_transUsedUnit, ref _gridBooty, "BootyGrid");                    // 전승품
        this.BindControl<UISprite>(_transUsedUnit, ref _spriteShowMore, "Sprite_ShowMore");

        // Title - Grid Toggle
        Trans_UsedUnitTitle = NkUtil.GetChildNoRecursive(_transUsedUnit, "Label_UsedUnitTitle");
        // The toggle and the click button share the same Sprite_bg object under each title.
        this.BindControl<UIToggle>(Trans_UsedUnitTitle, ref _toggle_UsedUnit, "Sprite_bg");
        this.BindControl<UIButtonEx>(Trans_UsedUnitTitle, ref _btn_UsedUnit, "Sprite_bg");

        Trans_BootyTitle = NkUtil.GetChildNoRecursive(_transUsedUnit, "Label_BootyTitle");
        this.BindControl<UIToggle>(Trans_BootyTitle, ref _toggle_Booty, "Sprite_bg");
        this.BindControl<UIButtonEx>(Trans_BootyTitle, ref _btn_Booty, "Sprite_bg");

        Trans_OnlyOne = NkUtil.GetChildNoRecursive(_transUsedUnit, "Label_UsedUnitTitleOnly");

        BindEvent(_btn_UsedUnit, OnClickUsedUnit);
        BindEvent(_btn_Booty, OnClickBooty);

        // The old children are only queued for destruction, so in this frame the new rows are
        // added next to rows that are still pending removal.
        DeleteControlUsedUnitList();
        SetControlUsedUnitList();
        SetControlBootyList();

        // Fixes vertical scrolling and a 65-unit row height for the used-unit grid.
        _scrollViewUsedUnit.movement = UIScrollView.Movement.Vertical;
        _gridUsedUnit.cellHeight = 65f;
        _gridUsedUnit.maxPerLine = USED_UNIT_MAX_PER_LINE;
}
	
/// <summary>
/// Binds CloseButton2 and its label only when the button exists, then binds the replay button; all
/// lookups start at the UI root.
/// </summary>
private void SetControlIfFailed()
{
	
	if(null == UIObject) return;
    //BattleResultPanel_New/ReplayButton(GameObject Name)
    //BattleResultPanel_New/CloseButton2

    this.BindControl<UIButton>(UIObject.transform, ref _buttonClose2, "CloseButton2");
    
    if(null != _buttonClose2)
    {
        this.BindControl<UILabel>(_buttonClose2.transform, ref _labelClose2, "Label");
    }

    // Quest - retry
    this.BindControl<UIButton>(UIObject.transform, ref _buttonReplay, "ReplayButton");

}


private void DeleteControlUsedUnitList()
{
	// Hides each child at once and queues it for destruction at the end of the frame.
	// _usedUnitCtrlList itself is not touched here.
	for (int i = 0; i < _gridUsedUnit.transform.childCount; i++) 
	{
		Transform trans = _gridUsedUnit.transform.GetChild(i);
		if(null == trans) continue;

		trans.gameObject.SetActive(false);
		GameObject.Destroy(trans.gameObject);
	}
}

/// <summary>
/// Adds a_nCopyCount clones as siblings of TransChild, keeping its name and scale. Each clone keeps
/// the template's active state.
/// </summary>
private void Copy_Grid_GameObject(Transform TransChild, int a_nCopyCount)
{
    for(int i = 0; i < a_nCopyCount; ++i){
        GameObject tmpGameObject = GameObject.Instantiate(TransChild.gameObject) as GameObject;

        tmpGameObject.transform.parent = TransChild.parent;
        tmpGameObject.transform.localScale = TransChild.localScale;
        tmpGameObject.name = TransChild.name;
    }
}

private void SetControlUsedUnitList()
{
    string assetPath = string.Format("Interface/{0}", CONTENT_NAME_USED_UNIT);
    // With no template asset, no unit or item rows are built and SetUIUsedUnit finds no rows to
    // fill.
    UnityEngine.Object obj = Load_Non_Instantiate(assetPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
    
    if(null == obj) return;

	int cnt = 0;

    NrUnitInfoType nrUnitInfoType;

    // NATION_TERRITORY battles read unit data as CastleDefence; every other battle type uses
    // Normal. The same mapping is repeated wherever this file reads unit info.
    switch (BattleRoomViewer.BattleType)
    {
            // enum에서 맵 id를 가져올 수 있음
        case Simulator.SimBattleRoom.eBattleType.NORMAL_TERRITORY:
            {
                nrUnitInfoType = NrUnitInfoType.Normal;
            }
            break;

            // enum에서 맵 id를 가져올 수 있음
        case Simulator.SimBattleRoom.eBattleType.NATION_TERRITORY:             // 성벽?
            {
                nrUnitInfoType = NrUnitInfoType.CastleDefence;
            }
            break;

        default:
            {
                nrUnitInfoType = NrUnitInfoType.Normal;
            }
            break;
    }

		// 병종 리스트
		foreach (int kKind in NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList(nrUnitInfoType))
		{
			// Builds one row per unit kind in the table, not per unit used, so the row count
			// depends on the table rather than on the battle.
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kKind, nrUnitInfoType);
			if(null == unitInfo) continue;
			
			// (일반병, 장수, 영웅)이면 표시됨.
			if(BaseTable.NrUnitInfo.eType.LEGION != unitInfo.Type  
			   && BaseTable.NrUnitInfo.eType.OFFICER != unitInfo.Type
			   && (BaseTable.NrUnitInfo.eType.HERO != unitInfo.Type)
			    ) continue;
					
			// Ex) 신당노병
			int SortNum = unitInfo.sortnum;
			// Only LEGION, OFFICER and HERO types with a positive sortnum get a row; a sortnum of
			// zero or less excludes the kind.
			if(0 >= SortNum) continue;
						
			// Create
			GameObject go = GameObject.Instantiate(obj) as GameObject;
			if(null == go) continue;

			go.transform.parent = _gridUsedUnit.transform;
			go.transform.localScale = _gridUsedUnit.transform.localScale;

			// Set Local Position
			Vector3 localPosition = Vector3.zero;
			// cnt runs across both loops. With three qualifying units, the first item row sits at
			// 3*cellWidth and is named _04.
			localPosition.x = _gridUsedUnit.cellWidth * (cnt);
			go.transform.localPosition = localPosition;
			go.name = string.Format("{0}_{1:D2}", CONTENT_NAME_USED_UNIT, cnt + 1);

			// Setting Ctrls
			UsedUnitCtrl usedUnitCtrl = new UsedUnitCtrl();
			usedUnitCtrl._goUsedUnit = go;
			this.BindControl<UILabel>(go.transform, ref usedUnitCtrl._labelCount, "Label_count");        // 투입된 병사수
			this.BindControl<UILabel>(go.transform, ref usedUnitCtrl._labelLevel, "Label_Level");        // ex) 13레벨 신당노병
			this.BindControl<UISprite>(go.transform, ref usedUnitCtrl._spriteFace, "Sprite_Face");                 // 등급이미지 스프라이트
			this.BindControl<UILabel>(go.transform, ref usedUnitCtrl.Label_UsePopulationNum, "Label_UsePopulationNum");
			// The support sprite is bound only for unit rows. The item loop below leaves it null.
			this.BindControl<UISprite>(go.transform, ref usedUnitCtrl._spriteSupport, "Sprite_Support");           // 서포트유닛 여부
			
			_usedUnitCtrlList.Add(usedUnitCtrl);

			cnt++;
		}

        // 아이템 리스트
        foreach (int kItem in NrTSingleton<BaseTable.TableItem>.Instance.GetItemKinds())
        {
            // Item rows follow the unit rows in the same grid and list, built from the same
            // template.
            BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(kItem);
            if (null == itemInfo) continue;

            // Create
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            if (null == go) continue;

            // Items with SORT of zero or less get no row.
            int SortNum = itemInfo.SORT;
            if (0 >= SortNum) continue;

            go.transform.parent = _gridUsedUnit.transform;
            go.transform.localScale = _gridUsedUnit.transform.localScale;

            // Set Local Position
            Vector3 localPosition = Vector3.zero;
            localPosition.x = _gridUsedUnit.cellWidth * (cnt);
            go.transform.localPosition = localPosition;
            go.name = string.Format("{0}_{1:D2}", CONTENT_NAME_USED_UNIT, cnt + 1);

            // Setting Ctrls
            UsedUnitCtrl usedUnitCtrl = new UsedUnitCtrl();
            usedUnitCtrl._goUsedUnit = go;
            this.BindControl<UILabel>(go.transform, ref usedUnitCtrl._labelCount, "Label_count");                 // 사용한 아이템 수
            this.BindControl<UILabel>(go.transform, ref usedUnitCtrl._labelLevel, "Label_Level");                 // 아이템 레벨
            this.BindControl<UISprite>(go.transform, ref usedUnitCtrl._spriteFace, "Sprite_Face");                // 아이템 이미지 스프라이트
            _usedUnitCtrlList.Add(usedUnitCtrl);

            cnt++;
        }
}

private void SetControlBootyList()
{
    // Child 0 is the template slot; the copies are built from it.
    Transform childTrans = _gridBooty.transform.GetChild(0);
    if (childTrans == null)
    {
        NDebug.LogError("Transform is null");
        return;
    }
    
    // Hiding the template before copying makes every copy start hidden, so SetUIBooty only shows
    // the slots it fills.
    childTrans.gameObject.SetActive(false);

    // The fixed booty slot count. SetUIBooty fills prisoners, horses and items into at most these
    // five.
    int itemCount = 5;

    Copy_Grid_GameObject(childTrans, itemCount);

    // The template sits at index 0 and the clones follow, so these five slots are the template
    // plus the first four clones. The fifth clone, at index 5, keeps the template's original name.
    for (int i = 0 ; i < itemCount ; ++i)
    {
        GameObject go = _gridBooty.transform.GetChild(i).gameObject;
        if (null == go) continue;

        go.name = string.Format("{0}_{1:D2}", "Booty", i + 1);

        // Setting Ctrls
        BootyCtrl usedUnitCtrl = new BootyCtrl();
        usedUnitCtrl._goUsedUnit = go;
        this.BindControl<UILabel>(go.transform, ref usedUnitCtrl._labelCount, "Label_count");        // 전승품 갯수
        this.BindControl<UISprite>(go.transform, ref usedUnitCtrl._spriteFace, "Sprite_Face");                 // 전승품 이미지 스프라이트

        _BootyCtrlList.Add(usedUnitCtrl);
    }

    // The child still carrying the name BootyList is removed, leaving the five renamed slots.
    Transform templete = NkUtil.GetChildNoRecursive(_gridBooty.transform, "BootyList");
    GameObject.Destroy(templete.gameObject);
}

/// <summary>
/// Finds the drum animator and the win and lose effect animators by fixed nested names. SetUIEffect
/// relies on all of them being assigned.
/// </summary>
private void SetControlEffect()
{
	// 북 치는 캐릭터
	Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "npc_hwayeon");
	Transform go = NkUtil.GetChildNoRecursive(trans, "GameObject");
	Transform go1 = NkUtil.GetChildNoRecursive(go, "Hwayeon_drum_mobile");
	_aniDrum = go1.gameObject.GetComponent<Animator>();
	
	// 전투 승리,패배 
	_transResultWin = UIObject.transform.FindChild("eff_ui_resultvictory");
	_transResultLose= UIObject.transform.FindChild("eff_ui_resultlose");
	
	Transform transWin = _transResultWin.FindChild("eff_ui_resultvictory");
	Transform transLose= _transResultLose.FindChild("eff_ui_resultlose");
	
	_aniWin = transWin.gameObject.GetComponent<Animator>();
	_aniLose = transLose.gameObject.GetComponent<Animator>();
}

/// <summary>
/// Same deferred clearing as for used units, applied to the support grid.
/// </summary>
private void DeleteControlSupportUnitList()
{
	for (int i = 0; i < _gridSupportUnit.transform.childCount; i++) 
	{
		Transform trans = _gridSupportUnit.transform.GetChild(i);
		if(null == trans) continue;
		
		trans.gameObject.SetActive(false);
		GameObject.Destroy(trans.gameObject);
	}
}

/// <summary>
/// Binds the main close button and its label from the UI root. ShowCloseButton later shows the
/// button and sets the label text.
/// </summary>
private void SetControlCloseButton()
{
	if(null == UIObject) return;
    //BattleResultPanel_New/CloseButton
    this.BindControl<UIButton>(UIObject.transform, ref _buttonClose, "CloseButton");
    if(null != _buttonClose)
    {
        this.BindControl<UILabel>(_buttonClose.transform, ref _labelClose, "Label");
    }
}


	// 퀘스트 완료시 시간위해서
	public override void Update()
	{
		// Runs only after ShowCloseButton arms the flag, and fires one second of real time after
		// _StartTime.
		if ( isQuestfailResourceOutput  &&  Math.Abs(_StartTime - Time.realtimeSinceStartup) >= 1.0f )
		{
			// Outside the simulator, the coin total comes from the BattleRoom singleton; inside
			// it, the total is read from the simulated room instead.
			if ( !GlobalFunc.IsSimulatorIntegration() )
			{
				NrTSingleton<CountingNumeric>.Instance.Add( _labelDestroy, _uiInfo.DestroyRate, 0, "{0}" );
				NrTSingleton<CountingNumeric>.Instance.Add( _labelRice, NrTSingleton<BattleRoom>.Instance.AccrueCoin, 0, "{0}" );
				// Clearing the flag and the timestamp makes the counting start only once per
				// arming.
				isQuestfailResourceOutput = false;
				_StartTime = 0;
			}
			else
			{
				int accrueCoin = 0; 
				SimBattleStage.battleRoom.GetAccrueCoin ( ref accrueCoin );
				NrTSingleton<CountingNumeric>.Instance.Add( _labelDestroy, _uiInfo.DestroyRate, 0, "{0}" );
				NrTSingleton<CountingNumeric>.Instance.Add( _labelRice, accrueCoin, 0, "{0}" );
				isQuestfailResourceOutput = false;
				_StartTime = 0;
			}
		}
	}

    public override void	Open()
    {
        base.Open();

        // 사용한 병력 선택
        _toggle_UsedUnit.value = true;
        // The used-unit tab is the default selection each time the dialog opens, switched without
        // a tween.
        _toggle_UsedUnit.instantTween = true;

        if (_uiInfo != null)
        {
            if (_uiInfo.IsQuest == true)
            {
                // For quests this fills the reward slots and runs the reveal chain again, on top
                // of the run SetAndActionUI may already have started.
                ShowQuestComplete();
            }
        }
        // Spawns the win or lose effect based on _isWin as last set by SetUI.
        OpenEffectRender();
    }


    /// <summary>
    /// Spawned by OpenEffectRender and destroyed in Close.
    /// </summary>
    private GameObject m_OpenEffect;

    /// <summary>
    /// Destroys the opening effect so it does not outlive the dialog.
    /// </summary>
    public override void Close()
    {
        base.Close();

        // Only the most recently spawned effect is tracked here.
        GameObject.Destroy(m_OpenEffect);
    }

	public override void Hide()
	{
		base.Hide();
	}
	
	public override void Show()
	{
		base.Show();
    }

	/// <summary>
	/// Reports false when the UI object was never created, and otherwise whether it is active in
	/// the scene hierarchy.
	/// </summary>
	public bool IsShow()
	{
		if(null == UIObject) return false;
		return UIObject.activeInHierarchy;
    }

    /// <summary>
    /// Hides every result section, the close button and the percentage labels so the reveal chain
    /// starts from an empty panel. All of these controls must already be bound.
    /// </summary>
    public void ResetAndInitValue()
    {
		_transDestroyRate.gameObject.SetActive(false);
		_transGetScore.gameObject.SetActive(false);
		_transGetRice.gameObject.SetActive(false);
		_transUsedResources.gameObject.SetActive(false);
		_transUsedUnit.gameObject.SetActive(false);
		_buttonClose.gameObject.SetActive(false);
        _transIfFailed.gameObject.SetActive(false);

		_transMissionText.gameObject.SetActive(false);

        _labelDestroy.gameObject.SetActive(false);
        _labelDestroyPercent.gameObject.SetActive(false);

    }

	/// <summary>
	/// Fills the UI and starts the reveal chain. A null argument leaves the previous snapshot in
	/// place, and ShowUI then runs again on that older data, if there is any.
	/// </summary>
	public void SetAndActionUI(UIInfo uiInfo = null)
	{
		// AttackMainDlg가 떠 있는 코드와
		// 퀘스트에는 테반성 비밀통로 특수병과 대화한 후 특수병과 다시 대화하는 시점에
		// 공격화면 Dlg가 닫히지 않은 상태에서 결과창이 열리는 현상이 발생했다
		// 강제로 닫아준다
		UIFormManager.Instance.CloseUIForm<AttackMainDlg>(string.Empty);

		// SetUI must come before ShowUI because the chain reads _uiInfo and the labels filled by
		// SetUI.
		SetUI(uiInfo);
		ShowUI();
	}	

	void SetUI(UIInfo uiInfo)
	{
		// Returns before the assignment, so a null argument keeps the previous _uiInfo.
		if(uiInfo == null) return;
		_uiInfo = uiInfo;

        bool bVictory = false;

        if ( !_uiInfo.IsQuest )
        {
            // Outside quests the result is a win from a destroy rate of 50 up: 49 loses and 50
            // wins.
            if ( 50 <= _uiInfo.DestroyRate ) bVictory = true;
        }
        else
        {
            bVictory = uiInfo.IsComplete;
        }

		// The win or lose sound plays only below a 100 percent destroy rate.
		if ( uiInfo.DestroyRate < 100 )
			AudioManager.Instance.PlayUI ( MainCameraController.FollowTarget, bVictory ? "ETC/UI_SFX_WIN":"ETC/UI_SFX_LOSE", AudioManager.ePlayType.FORCE );

        // The Set* calls below only fill values; visibility is handled by the Show* chain in
        // ShowUI.
        _isWin = bVictory;
		SetUIDestroyRate();
		SetUIGetScore();
		SetUIGetRice();
		SetUIGetBonus();
		SetUIUsedResource();
		SetUIUsedUnit();
        SetUIBooty();
        SetUIQuestComplete();
	}


	/// <summary>
	/// Shows one result effect and plays its clip along with the matching drum clip. The references
	/// come from SetControlEffect.
	/// </summary>
	private void SetUIEffect(bool isWin)
	{
		if (isWin)
		{
			_transResultWin.gameObject.SetActive(true);
			_transResultLose.gameObject.SetActive(false);
			
			_aniWin.gameObject.SetActive(true);
			_aniLose.gameObject.SetActive(false);
			
			// activeInHierarchy also checks the parents, so a clip plays only when the whole
			// branch is visible.
			if (_aniWin.gameObject.activeInHierarchy) {
				_aniWin.Play("eff_ui_resultvictory", 0);
			}
			
			if (_aniDrum.gameObject.activeInHierarchy) {
				_aniDrum.Play("win", 0);
			}
		}
		else 
		{
			_transResultWin.gameObject.SetActive(false);
			_transResultLose.gameObject.SetActive(true);
			
			_aniWin.gameObject.SetActive(false);
			_aniLose.gameObject.SetActive(true);
			
			if (_aniLose.gameObject.activeInHierarchy) {
				_aniLose.Play("eff_ui_resultlose", 0);
			}
			
			if (_aniDrum.gameObject.activeInHierarchy) {
				_aniDrum.Play("lose", 0);
			}
		}			
	}
	
	// :: 파괴율
	void SetUIDestroyRate()
	{
		// Only resets the label; ShowDestroyPercent writes the real value later.
		_labelDestroy.text = "0";
		NDebug.Log("Init SetUIDestroyRate()");
	}
	
	// :: 얻은 명성
	void SetUIGetScore()
	{
		// Works out the victory tier, sets the title and background, then the score and rank
		// widgets and the quest score block.
		if(_uiInfo == null) return;
		
		bool bIsRiceIcon100 = false;
		bool bIsRiceIcon70 = false;
		bool bIsRiceIcon50 = false;

        if (!_uiInfo.IsQuest)
        {
            // Non-quest tiers: 100 and above, 70 to 99, 50 to 69; for example, 85 picks the 70
            // tier. Any tier means victory, so below 50 is a defeat.
            if (_uiInfo.DestroyRate >= 100)
            {
                bIsRiceIcon100 = true;
            }
            else if (_uiInfo.DestroyRate >= 70)
            {
                bIsRiceIcon70 = true;

            }
            else if (_uiInfo.DestroyRate >= 50)
            {
                bIsRiceIcon50 = true;
            }
        }
        else
        {// ▶ Q U E S T
            // For quests only 100 sets a tier, and that tier is not used for the quest branch
            // below.
            if (_uiInfo.DestroyRate >= 100)
            {
                bIsRiceIcon100 = true;
            }
        }

        // 명성 완료, 실패 판단 체크
        if (_uiInfo.IsQuest)
        {
            // BattleResultPanel_New/0BattleResult/   // 타이틀- 전투결과 여부 체크

            SetBattleResult(_uiInfo.IsComplete);

            // Quest results take the background straight from IsComplete.
            Sprite_VictoryBG.gameObject.SetActive(_uiInfo.IsComplete);
            Sprite_DefeatBG.gameObject.SetActive(!_uiInfo.IsComplete);
        }
        else
        {
            // 승리,패배 Bg
            SetBattleResult(bIsRiceIcon100 || bIsRiceIcon70 || bIsRiceIcon50);

            Sprite_VictoryBG.gameObject.SetActive(bIsRiceIcon100 || bIsRiceIcon70 || bIsRiceIcon50);
            Sprite_DefeatBG.gameObject.SetActive(!bIsRiceIcon100 && !bIsRiceIcon70 && !bIsRiceIcon50);
        }


		// ++, +-
		_labelScoreBlue.gameObject.SetActive(_uiInfo.GetScore >= 0);	// 보상유닛이랑 겹치지만 원래도 겹치기에 일단 둠
		// These two lines are overridden further down. In the final state quests hide both labels,
		// a positive score shows the blue label, and zero or less shows the red one.
		_labelScoreRed.gameObject.SetActive(_uiInfo.GetScore < 0);
		int getScore = _uiInfo.GetScore;
		_labelScoreBlue.text = string.Format("+{0:N0}", getScore);
		_labelScoreRed.text = string.Format("{0:N0}", getScore);
		string strGetScore = (0 <= getScore) ? "[[Interface:212]]" : "[[Interface:1362]]";
		// A score of zero or less clears IsShowScore in the shared snapshot.
		if (0 >= _uiInfo.GetScore)
		{
			_uiInfo.IsShowScore = false;
		}

		// For example, a score of 1234 shows "+1,234" in blue, while 0 shows "0" in red.
		_labelScoreBlue.gameObject.SetActive(false == _uiInfo.IsQuest && (0 < getScore));
		_labelScoreRed.gameObject.SetActive(false == _uiInfo.IsQuest && (!(0 < getScore)));

		// The rank icon and its background appear only outside quests; the icon comes from the
		// player's plunder grade.
		_spriteRiceIcon.gameObject.SetActive(false == _uiInfo.IsQuest);
		_spriteBlackBg.gameObject.SetActive(false == _uiInfo.IsQuest);
		_spriteRiceIcon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(NrTSingleton<CUser>.Instance.Plunder_Grade);

        // Quest Score - visible change
        _transGetQuestScore.gameObject.SetActive(_uiInfo.IsQuest);
        // 보석레이블
        _labelQuestScoreJade.gameObject.SetActive(_uiInfo.IsQuest);
        // 식량아이콘
        _spriteQuestRiceIcon.gameObject.SetActive(_uiInfo.IsQuest);
        // The quest block and all of its parts follow IsQuest.
        _spriteQuestBlackBg.gameObject.SetActive(_uiInfo.IsQuest);



	}

	// :: 약탈한 쌀
	void SetUIGetRice()
	{
		// Picks exactly one of five loot titles from the share of rice taken, then writes the
		// amount taken.
		if(_uiInfo == null) return;
		
		bool bShowDestroyTitleGetAll	= false;		// 모두 획득
        bool bShowDestroyTitleGetEnough	= false;		// 만족스럽게 획득
        bool bShowDestroyTitleGetHalf	= false;		// 절반정도 획득
        bool bShowDestroyTitleGetSmall	= false;		// 일부만 획득
        bool bShowDestroyTitleLack		= false;		// 약탈실패

		// TotalRice of zero or less goes straight to the failed-loot title.
		if(_uiInfo.TotalRice > 0) 
		{
			// With 450 taken out of 1000 the ratio is 0.45, which picks the half title.
			float fRatio = (float)((float)_uiInfo.GetRice / (float)_uiInfo.TotalRice);
			// The bounds are strict, so exactly 0.9 is the satisfying title and exactly 0.2 is the
			// failed one.
			if(0.9f < fRatio)
        	{
            	// 모두 획득
            	bShowDestroyTitleGetAll = true;
        	}
        	else if(fRatio > 0.6f)
        	{
            	// 만족스럽게 획득
            	bShowDestroyTitleGetEnough = true;
        	}
        	else if(fRatio > 0.4f)
        	{
            	// 절반 정도 획득
            	bShowDestroyTitleGetHalf = true;
        	}
        	else if(fRatio > 0.2f)
        	{
            	// 일부만 획득
            	bShowDestroyTitleGetSmall = true;
        	}
        	else
        	{
            	// 약탈 실패
            	bShowDestroyTitleLack = true;
        	}
		}
		else
		{
			// 약탈 실패
			bShowDestroyTitleLack = true;
		}


        // Exactly one of the five flags is true, so exactly one title stays visible.
        _labelGetRiceTitleGetAll.gameObject.SetActive(bShowDestroyTitleGetAll);
		_labelGetRiceTitleGetEnough.gameObject.SetActive(bShowDestroyTitleGetEnough);
		_labelGetRiceTitleGetHalf.gameObject.SetActive(bShowDestroyTitleGetHalf);
		_labelGetRiceTitleGetSmall.gameObject.SetActive(bShowDestroyTitleGetSmall);
		_labelGetRiceTitleLack.gameObject.SetActive(bShowDestroyTitleLack);
		
		// N0 adds group separators, so 12345 shows as "12,345".
		_labelRice.text = string.Format("{0:N0}", _uiInfo.GetRice);		
	}


    // 성공 시, 실패 시 텍스트① : 메인 이미지 변경
	void SetBattleResult(bool bVictory)
	{
        // BattleResultPanel_New/0BattleResult/   타이틀- 전투결과 여부 체크
        _spriteBattleResultVictory.gameObject.SetActive(bVictory);
        // Exactly one of the two title sprites stays visible.
        _spriteBattleResultDefeat.gameObject.SetActive(!bVictory);
    }

	// :: 보너스 받아옴.
	void SetUIGetBonus()
	{
		// Shows the plunder rice bonus of the player's ranking group and hides the bonus row when
		// the bonus is zero.
		if(_uiInfo == null) return;
	
		int BonusValue = 0;
	
		// 약탈 결과 및 쿼스트 성공 시 식량보너스 없음
		if(_uiInfo.IsQuest || _uiInfo.IsConquest || 50 >= _uiInfo.DestroyRate)
		{
			// A destroy rate of 50 still wins the battle but gets no bonus; the bonus needs 51 or
			// more.
			BonusValue = 0;
		}
		else
		{
			// 보너스 있음
			int ranking_group = NrTSingleton<CUser>.Instance.Plunder_Grade;
			// If the ranking group has no entry, the bonus stays 0 and the row is hidden.
			NrRankingGroupInfo rankinginfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(ranking_group);
			if(null != rankinginfo)
			{
				BonusValue = rankinginfo.bonus_rice;
				_spriteBonusLevel.spriteName = rankinginfo.SPRITENAME;
			}
		}
		
		_labelRiceBonus.text = string.Format("+{0:N0}", BonusValue);
		// The label is always written, but it is visible only when the bonus is positive.
		_transBonus.gameObject.SetActive(0 < BonusValue);
	}
	
	// :: 사용한 쌀, 
	void SetUIUsedResource()
	{
		// Sums the rice cost of the units used and shows it in the used-rice label.
		if(_uiInfo == null) return;
		// 사용한 병력 계산(인구, 식량 모두 계산)
		int Value = 0;

        NrUnitInfoType nrUnitInfoType;

        switch (BattleRoomViewer.BattleType)
        {
                // enum에서 맵 id를 가져올 수 있음
            case Simulator.SimBattleRoom.eBattleType.NORMAL_TERRITORY:
                {
                    nrUnitInfoType = NrUnitInfoType.Normal;
                }
                break;

                // enum에서 맵 id를 가져올 수 있음
            case Simulator.SimBattleRoom.eBattleType.NATION_TERRITORY:             // 성벽?
                {
                    nrUnitInfoType = NrUnitInfoType.CastleDefence;
                }
                break;

            default:
                {
                    nrUnitInfoType = NrUnitInfoType.Normal;
                }
                break;
        }

		// 사용한 병력 리스트(인구, 식량 rice 모두 사용)
		foreach(UsedUnitData unitData in _uiInfo.UsedUnitData)
		{
			// Entries that are null or missing from the unit table add nothing to the sum.
			if(unitData == null) continue;
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitData._unitKind, unitData._unitLevel, nrUnitInfoType);
			if(unitInfo == null) continue;
			
			// Only LEGION and HERO count. Ten units with a MakeCostRice of 25 add 250; OFFICER
			// units add nothing.
			if(unitInfo.Type == BaseTable.NrUnitInfo.eType.LEGION 
			   || unitInfo.Type == BaseTable.NrUnitInfo.eType.HERO 
			   )
			{
				Value += (int)unitInfo.MakeCostRice * unitData._unitCnt;
			}
		}

        bool bRiceRetsult = false;
        bool bRiceRetZero = false;
        bool bRiceRetMinus = false;

		// 사용한 식량이 비교	RiceSeized
		int RemainValue = _uiInfo.GetRice - Value;
		// RemainValue is rice taken minus rice spent, for example 450 - 250 = 200.
		if(0 <= Value && 0 < RemainValue)             // 사용한식량 0보다 크거나같고, 얻은 식량이 잔여식량이 더 많을경우
		{
			bRiceRetsult = true;
		}
		else if(0 <= Value && 0 == RemainValue)       // 사용한식량 0보다 크고, 얻은 식량이 잔여식량이 0과 같을경우
		{
			bRiceRetZero = true;
		}
		else                                          //  그외의 나머지 모든경우
		{
			bRiceRetMinus = true;
		}
		// 사용한 식량 	UsedResources
		_labelUsedRice.text = string.Format("{0:N0}",Value);
	}

    /// <summary>
    /// True shows both tab titles; false shows only the single used-unit title.
    /// </summary>
    private void BootyUIAcitve(bool a_bIsActive)
    {
        Trans_UsedUnitTitle.gameObject.SetActive(a_bIsActive);
        Trans_BootyTitle.gameObject.SetActive(a_bIsActive);
        Trans_OnlyOne.gameObject.SetActive(!a_bIsActive);
    }

    // 전승품
    private void SetUIBooty()
    {
        // Shows the booty tab only when booty is enabled and there is at least one prisoner, horse
        // or item, then fills the slots in order.
        if (_uiInfo == null)
        {
            return;
        }

        // 토글 select값
        if (_uiInfo.IsShowBooty == false)
        {
            // Returns with the booty slots untouched, so any slots shown earlier keep their state.
            BootyUIAcitve(false);
            return;
        }

        bool bZero = true;

        // Any positive prisoner or horse count, or a non-empty item list, counts as booty.
        if (_uiInfo.UpdatePrisonerNum > 0 || _uiInfo.UpdateHorseNum > 0 || (_uiInfo.ItemInfo != null && _uiInfo.ItemInfo.Count > 0))
        {
            bZero = false;
        }

        if(bZero == false)
        {
            BootyUIAcitve(true);
        }
        else
        {
            BootyUIAcitve(false);
            return;
        }

        // Booty slots fill in a fixed order: prisoners, then horses, then each item.
        // _BootyCtrlList holds five slots, so entries beyond the available slots are not shown.
        int i = 0;
        // The prisoner slot keeps the template image; only its count is written.
        if (_uiInfo.UpdatePrisonerNum > 0)
        {
            _BootyCtrlList[i]._goUsedUnit.SetActive(true);
            _BootyCtrlList[i]._labelCount.text = string.Format("{0}", _uiInfo.UpdatePrisonerNum);

            i++;
        }
        if (_uiInfo.UpdateHorseNum > 0)
        {
            _BootyCtrlList[i]._goUsedUnit.SetActive(true);
            _BootyCtrlList[i]._labelCount.text = string.Format("{0}", _uiInfo.UpdateHorseNum);

            // The horse slot takes its image from item table entry 56.
            BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(56);
            if (null != itemInfo)
            {
                _BootyCtrlList[i]._spriteFace.spriteName = itemInfo.ITEM_IMAGE;
            }

            i++;
        }
        if(_uiInfo.ItemInfo != null)
        {
            // The loop stops at the slot count. With a prisoner and a horse present, at most three
            // items are shown.
            for(int j = 0; j < _uiInfo.ItemInfo.Count && i < _BootyCtrlList.Count; j++)
            {
                ITEM_INFO itemInfo = _uiInfo.ItemInfo[j];


                _BootyCtrlList[i]._goUsedUnit.SetActive(true);
                _BootyCtrlList[i]._labelCount.text = string.Format("{0}", itemInfo.ItemNum);

                BaseTable.NrItemInfo _itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemInfo.ItemKind);
                if (null != _itemInfo)
                {
                    _BootyCtrlList[i]._spriteFace.spriteName = _itemInfo.ITEM_IMAGE;
                }

                i++;
            }
        }

    }

	// :: 사용한 병력 UI 세팅
	void SetUIUsedUnit()
	{
		// Fills the pooled rows with the used units, then the used items, hides the rows left
		// over, and totals the population used.
		if(_uiInfo == null) return;
		
		int cntUsedUnit = 0;
        int cntItem = 0;
		int cntControl = 0;

		UsedUnitCtrl usedUnitCtrl = null;
		int Value = 0;
		
		// 사용한 병력 리스트
        if (_uiInfo.UsedUnitData != null && _uiInfo.UsedItemData != null)
        {
            // Both lists are sorted in place, which reorders the caller's snapshot.
            _uiInfo.UsedUnitData.Sort(SortUnitKind); // id순으로 정렬
            _uiInfo.UsedItemData.Sort(SortItemKind); // id순으로 정렬

            NrUnitInfoType nrUnitInfoType;

            switch (BattleRoomViewer.BattleType)
            {
                    // enum에서 맵 id를 가져올수 있음
                case Simulator.SimBattleRoom.eBattleType.NORMAL_TERRITORY:      // 영지전투
                {
                    nrUnitInfoType = NrUnitInfoType.Normal;
                }
                    break;

                    // enum에서 맵 id를 가져올수 있음
                case Simulator.SimBattleRoom.eBattleType.NATION_TERRITORY:      // 수성전투
                {
                    nrUnitInfoType = NrUnitInfoType.CastleDefence;
                }
                    break;

                default:
                {
                    nrUnitInfoType = NrUnitInfoType.Normal;
                }
                    break;
            }

            // A null row means the pool is used up; every loop below stops on it.
            usedUnitCtrl = (cntControl < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[cntControl] : null;
            // Value adds Space times count for each unit shown, so 20 units of Space 2 add 40 to
            // the population total.
            while (usedUnitCtrl != null && cntUsedUnit < _uiInfo.UsedUnitData.Count)                // 사용한 병종 수만큼 루프
            {
                usedUnitCtrl._goUsedUnit.gameObject.SetActive(true);

                // 사용한 병종 리스트에서 인덱스값을 증가하면서 템플릿에 결과값출력(사용한병력 UsedUnit)
                UsedUnitData unitData = _uiInfo.UsedUnitData[cntUsedUnit];

                cntUsedUnit++;

                // 병력 정보 얻어옴
                BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitData._unitKind,unitData._unitLevel, nrUnitInfoType);

                // 병력 카운트
                int count = unitData._unitCnt;
                
                // 스프라이트 객체가 없으면 에러처리
                if (null == usedUnitCtrl._spriteFace)
                {
                    // In both error branches cntControl does not advance, so the next unit entry
                    // reuses this row, which is already active.
                    NDebug.LogError("usedUnitCtrl._spriteFace is null.");
                }
                // 병력 정보 없으면 에러
                else if (null == unitInfo)
                {
                    NDebug.LogError("unitInfo is null. kind:{0}/level:{1}", unitData._unitKind, unitData._unitLevel);
                }
                else
                {
                    // 숫자칸 - 투입된 병력수
                    usedUnitCtrl._labelCount.text = string.Format("{0:N0}", count);

                    // 레벨 - 13레벨 신당노병
                    usedUnitCtrl._labelLevel.text = string.Format("Lv.{0:N0}", unitData._unitLevel);

                    // 병력 Icon 가져오기
                    usedUnitCtrl._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitData._unitKind, nrUnitInfoType).Code);

                    // 대표 병력
                    usedUnitCtrl._spriteSupport.gameObject.SetActive(1 == unitData._unitType);

                    // 인구
                    if (unitInfo.Space != 0)
                    {
                        // A Space of zero hides the population label for that row instead of
                        // showing 0.
                        usedUnitCtrl.Label_UsePopulationNum.text = unitInfo.Space.ToString();
                    }
                    else
                    {
                        usedUnitCtrl.Label_UsePopulationNum.gameObject.SetActive(false);
                    }

                    // Ex) 총인구 123236
                    Value += unitInfo.Space * count;

                    // 다음 템플릿으로
                    cntControl++;
                }

                // 템플릿 갯수(UsedUnitCtrl)를 넘으면 null
                usedUnitCtrl = (cntControl < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[cntControl] : null;
            }

            // 사용한 아이템 리스트
            while (usedUnitCtrl != null && cntItem < _uiInfo.UsedItemData.Count)                // 사용한 아이템 수만큼 루프
            {
                // Items continue on the next free row after the last unit row.
                usedUnitCtrl._goUsedUnit.SetActive(true);

                UsedItemData itemData = _uiInfo.UsedItemData[cntItem];

                cntItem++;

                // 아이템 정보 얻어옴
                BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemData.itemkind, itemData.itemlevel);
                // 아이템 카운트
                int count = itemData.itemnum;
                usedUnitCtrl._labelCount.text = string.Format("{0:N0}", count);
                // 레벨
                usedUnitCtrl._labelLevel.text = string.Format("Lv.{0:N0}", itemData.itemlevel);

                // 아이템 Icon 가져오기
                usedUnitCtrl._spriteFace.spriteName = itemInfo.ITEM_IMAGE;

                // Item rows never show population or the support marker.
                usedUnitCtrl.Label_UsePopulationNum.gameObject.SetActive(false);
                usedUnitCtrl._spriteSupport.gameObject.SetActive(false);   // 대표 병력 : 항상 이펙트는 false지정.

                // 다음 템플릿으로
                cntControl++;

                // 템플릿 갯수(UsedUnitCtrl)를 넘으면 null
                usedUnitCtrl = (cntControl < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[cntControl] : null;
            }
        }
        
        // 남은 템플릿은 숨김
        usedUnitCtrl = (cntControl < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[cntControl] : null;
        // Hides every row past the last one filled; when the lists were null, that is all rows.
        while (usedUnitCtrl != null)
            {
				usedUnitCtrl._goUsedUnit.SetActive(false);
				cntControl++;
				usedUnitCtrl =  (cntControl < _usedUnitCtrlList.Count ) ? _usedUnitCtrlList[cntControl] : null;
			}
		// 인구수 텍스트 형식 설정부분

        _labelDropNumText.text = string.Format("{0:N0}", Value);

        bool bIsScroll = false;
        // The indicator shows when any unit or item entry was consumed, including entries skipped
        // by the error branches.
        if(0 < cntItem + cntUsedUnit) bIsScroll = true;
        _spriteShowMore.gameObject.SetActive(bIsScroll);
  
	}

    // 사용한 병력 리스트 정렬 기준 ( 기존 병과순서 → 병종ID(TERRITORY.unitinfo_soldierinfo.xml) 순 )
    int SortUnitKind(UsedUnitData unit1,UsedUnitData unit2)
    {
        // Orders units by ascending table sortnum; sortnum 3 against 7 returns -4, placing the
        // first unit earlier.
        NrUnitInfoType nrUnitInfoType;

        switch (BattleRoomViewer.BattleType)
        {
            // enum에서 맵 id를 가져올수 있음
            case Simulator.SimBattleRoom.eBattleType.NORMAL_TERRITORY:                  // 영지전투
                {
                    nrUnitInfoType = NrUnitInfoType.Normal;
                }
                break;

            // enum에서 맵 id를 가져올수 있음
            case Simulator.SimBattleRoom.eBattleType.NATION_TERRITORY:                  // 수성전투
                {
                    nrUnitInfoType = NrUnitInfoType.CastleDefence;
                }
                break;

            default:
                {
                    nrUnitInfoType = NrUnitInfoType.Normal;
                }
                break;
        }

        BaseTable.NrUnitInfo info1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit1._unitKind, nrUnitInfoType);
        BaseTable.NrUnitInfo info2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit2._unitKind, nrUnitInfoType);

        return info1.sortnum - info2.sortnum;
    }

    // 서포트 유닛 리스트 정렬 기준 ( 기존 병과순서 → 병종ID(TERRITORY.unitinfo_soldierinfo.xml) 순 )
    int SortSupportUnitKind(SupportUnitData unit1, SupportUnitData unit2)
    {
        // Same ordering as SortUnitKind, for support unit data.
        NrUnitInfoType nrUnitInfoType;

        switch (BattleRoomViewer.BattleType)
        {
                // enum에서 맵 id를 가져올수 있음
            case Simulator.SimBattleRoom.eBattleType.NORMAL_TERRITORY:              // 영지전투
                {
                    nrUnitInfoType = NrUnitInfoType.Normal;
                }
                break;

                // enum에서 맵 id를 가져올수 있음
            case Simulator.SimBattleRoom.eBattleType.NATION_TERRITORY:          // 수성전투
                {
                    nrUnitInfoType = NrUnitInfoType.CastleDefence;
                }
                break;

            default:
                {
                    nrUnitInfoType = NrUnitInfoType.Normal;
                }
                break;
        }

        BaseTable.NrUnitInfo info1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit1._unitKind, nrUnitInfoType);
        BaseTable.NrUnitInfo info2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit2._unitKind, nrUnitInfoType);

        return info1.sortnum - info2.sortnum;
    }

    // 사용한 아이템 리스트 정렬 기준
    int SortItemKind(UsedItemData item1, UsedItemData item2)
    {
        // Item order uses the level 1 table entry of each kind, so an item's level does not affect
        // its position.
        BaseTable.NrItemInfo info1 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item1.itemkind, 1);
        BaseTable.NrItemInfo info2 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item2.itemkind, 1);

        return info1.SORT - info2.SORT;
    }

	// :: 서포트 병력 UI 설정
	void SetUISupportUI()
	{
		// ▶ 지원병력 리스트 - 현재 테이블상에는 서포트(지원) 병력이 없어서 나오진 않는다.
		int cntSupportUnit = 0;
		// Fills support rows like SetUIUsedUnit, but an error log does not stop the row from being
		// filled. Leftover rows are hidden at the end.
		int cntControl = 0;
		
		SupportUnitCtrl supportUnitCtrl = null;
		// With no support data, the title is hidden and every row is hidden by the loop below.
		if(_uiInfo.SupportUnitData != null)
		{
			// 정렬
			_uiInfo.SupportUnitData.Sort(SortSupportUnitKind);
			// 타이틀 출력/미출력
			_labelSupportUnitTitle.gameObject.SetActive(0 < _uiInfo.SupportUnitData.Count);
			
            NrUnitInfoType nrUnitInfoType;

            switch (BattleRoomViewer.BattleType)
            {
                // enum에서 맵 id를 가져올수 있음
                case Simulator.SimBattleRoom.eBattleType.NORMAL_TERRITORY:          // 영지전투
                    {
                        nrUnitInfoType = NrUnitInfoType.Normal;
                    }
                    break;

                // enum에서 맵 id를 가져올수 있음
                case Simulator.SimBattleRoom.eBattleType.NATION_TERRITORY:              // 수성전투
                    {
                        nrUnitInfoType = NrUnitInfoType.CastleDefence;
                    }
                    break;

                default:
                    {
                        nrUnitInfoType = NrUnitInfoType.Normal;
                    }
                    break;
            }

			// ui정보 리스트 갯수만큼 병력UI 출력
			supportUnitCtrl = (cntControl < _supportCtrlList.Count) ? _supportCtrlList[cntControl] : null;
			// Stops when either the support data or the pooled rows run out.
			while (supportUnitCtrl != null && cntSupportUnit < _uiInfo.SupportUnitData.Count)
	        {
	            supportUnitCtrl._goSupportUnit.SetActive(true);

	            // 지원병력 정보 리스트에서 인덱스값+1 증가하면서 결과값출력(지원병력)
                SupportUnitData unitData = _uiInfo.SupportUnitData[cntSupportUnit];
	            cntSupportUnit++;
				
                // 병력 정보 얻어옴
                BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitData._unitKind, unitData._unitLevel, nrUnitInfoType);
                // 병력 카운트
                int count = unitData._unitCnt;

                // 스프라이트 객체가 없으면 에러처리
                if (null == supportUnitCtrl._spriteFace)
                {
					NDebug.LogError("supportUnitCtrl._spritFace is null.");
                }

                // 병력 정보 없으면 에러
                if (null == unitInfo)
                {
					NDebug.LogError("unitInfo is null. kind:{0}/level:{1}", unitData._unitKind, unitData._unitLevel);
                }

				// 숫자칸 - 투입된 병력수
				supportUnitCtrl._labelCount.text = string.Format("{0:N0}", count);

				// 레벨 - 13레벨 신당노병
				supportUnitCtrl._labelLevel.text = string.Format("Lv.{0:N0}", unitData._unitLevel);
				               
				// 사용한 병력 리스트의 스프라이트의 head 이미지
				supportUnitCtrl._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitData._unitKind, nrUnitInfoType).Code);

                // 다음 템플릿으로
                cntControl++;

                // 템플릿 갯수(SupportUnitCtrl)를 넘으면 null
                supportUnitCtrl = (cntControl < _supportCtrlList.Count) ? _supportCtrlList[cntControl] : null;
            }
        }
		else
		{
			// 타이틀 출력/미출력
			_labelSupportUnitTitle.gameObject.SetActive(false);
		}
			
        // 남은 템플릿은 숨김
        supportUnitCtrl = (cntControl < _supportCtrlList.Count) ? _supportCtrlList[cntControl] : null;
        while (supportUnitCtrl != null)
        {
			supportUnitCtrl._goSupportUnit.SetActive(false);
			cntControl++;
			supportUnitCtrl =  (cntControl < _supportCtrlList.Count ) ? _supportCtrlList[cntControl] : null;
		}
	}

	// :: 쿼스트 리워드 관련 private
	void SetUIQuestComplete()
	{
	}

	
	// :: 결과창 Show UI
	void ShowUI()
	{
		// Starts the reveal chain unless the quest-complete flag defers it to Open.
		if(_uiInfo == null) return;

		if(!_uiInfo.IsShowQuestCompleteUI)
		{
			ShowDestroyRate();
        }
	} 
	
	// :: 쿼스트 완료 UI
	void ShowQuestComplete()
	{
		// Fills the quest rewards first, so the slots are ready before the chain makes the quest
		// block visible.
		if(_uiInfo == null) return;	
		// 쿼스트 리워드 표시
		QuestRewardSetUI(_uiInfo.IsComplete, _uiInfo.RewardData, _uiInfo.Cash);
		ShowDestroyRate();
	}
	
	// :: 파괴율
	void ShowDestroyRate()
	{
		// bIsRecorver is always true, so the complete label shows exactly when IsComplete is true.
		bool bIsRecorver = true;
		
		if(!_uiInfo.IsQuest)
		{
			_transDestroyRate.gameObject.SetActive(_uiInfo.IsShowDestroyRate);
			_transMissionText.gameObject.SetActive(false);
		}
		else
		{
			_transDestroyRate.gameObject.SetActive(false);
			_transMissionText.gameObject.SetActive(true);
			_labelMissionComplete.gameObject.SetActive(bIsRecorver == _uiInfo.IsComplete);
			_labelMissionFailed.gameObject.SetActive(!_uiInfo.IsComplete);
		}
			
		// The chain always reaches ShowGetScore, either directly or after the percentage is shown.
		if(!_uiInfo.IsShowDestroyRate)
		{
			ShowGetScore();
		}
		else
		{
			ShowDestroyRateTitle();
		}
	}
	
	// :: 파괴율 타이틀
	void ShowDestroyRateTitle()
	{
		// Simply forwards to ShowDestroyPercent.
		ShowDestroyPercent();
	}
	
	// :: 파괴율 첫번째
	void ShowDestroyStar1()
	{
	}
	
	// :: 파괴율 두번째
	void ShowDestroyStar2()
	{
	}
	
	// :: 파괴율 세번쨰
	void ShowDestroyStar3()
	{
	}
	
	// :: 쿼스트 완료 리워드 UI 출력 구현 항목
	void QuestRewardSetUI(bool isComplete, Dictionary<int, RewardData> rewardData, int cash)
	{
		// ▶ 보석
		_labelQuestScoreJade.text = string.Format("{0:N0}", cash);
		// Jade text is written from the cash value and hidden when the value is zero or less.
		_labelQuestScoreJade.gameObject.SetActive(0 < cash);
		
        NrUnitInfoType nrUnitInfoType;

        switch (BattleRoomViewer.BattleType)
        {
                // enum에서 맵 id를 가져올수 있음
            case Simulator.SimBattleRoom.eBattleType.NORMAL_TERRITORY:          // 영지전투
                {
                    nrUnitInfoType = NrUnitInfoType.Normal;
                }
                break;

                // enum에서 맵 id를 가져올수 있음
            case Simulator.SimBattleRoom.eBattleType.NATION_TERRITORY:              // 수성전투
                {
                    nrUnitInfoType = NrUnitInfoType.CastleDefence;
                }
                break;

            default:
                {
                    nrUnitInfoType = NrUnitInfoType.Normal;
                }
                break;
        }

		// Counts the reward keys found so far, starting at 0, and only grows on a hit.
		int cntControl = 0;
        foreach(RewardUnitCtrl rewardUnitCtrl in _rewardUnitCtrlList.Values)
        {
			// Slots are matched to keys 0,1,2… in enumeration order. With keys {0,1}, two slots
			// show and the rest hide; with no key 0, every slot hides.
			if(null == rewardUnitCtrl) continue;
			// 식별키가 등록된값이 있을경우
            if(rewardData.ContainsKey(cntControl))
			{
				// ▶ Trigger에서 설정해준 보상유닛 출력다시 켜두기
				rewardUnitCtrl._goRewardUnit.SetActive(true);
				
				// ▶ 0 = 유닛, 그 외 = 아이템 : 타입에 따른 표시 방식 차이 
               if (rewardData[cntControl]._Type == 0)
               {
                   // 카운트
                   rewardUnitCtrl._labelCount.text = string.Format("{0:N0}", rewardData[cntControl]._Count);

                   // 레벨 - 13레벨 신당노병
                   int nUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(rewardData[cntControl]._Kind);
                   // The level shown comes from the player's territory, not from the reward data.
                   rewardUnitCtrl._labelLevel.text = string.Format("Lv.{0:N0}", nUnitLevel);
                   // 유닛 이미지
                   BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(rewardData[cntControl]._Kind, nrUnitInfoType);
                   if (null != unitInfo)
                   {
                        string kFilename = string.Format("Pot_{0}_attackMain", unitInfo.Code);

                       rewardUnitCtrl._spriteFace.spriteName = kFilename;

                       // 인구
                       rewardUnitCtrl._labelUsePopulation.text = string.Format("{0:N0}", unitInfo.Space);

                       // The population label hides for generals and shows for other units.
                       bool bIsGeneral = NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(rewardData[cntControl]._Kind,nrUnitInfoType);
                       bool bIsUseResult = !bIsGeneral ? true : false;

                       rewardUnitCtrl._labelUsePopulation.gameObject.SetActive(bIsUseResult);
                   }
                   
               }
               else
               {
                   // 카운트
                   rewardUnitCtrl._labelCount.text = string.Format("{0:N0}", rewardData[cntControl]._Count);
                   // Item rewards hide the level label; a missing table entry leaves the previous
                   // image and population label as they were.
                   rewardUnitCtrl._labelLevel.gameObject.SetActive(false);
                   
                   BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(rewardData[cntControl]._Kind);
                   if (null != itemInfo)
                   {
                       rewardUnitCtrl._spriteFace.spriteName = itemInfo.ITEM_IMAGE;
                       rewardUnitCtrl._labelUsePopulation.gameObject.SetActive(false);
                   }
               }

                // Only a slot that was filled advances the key, so the slots stay packed from key
                // 0.
                cntControl++;
			}
			else
			{
				// ▶ Trigger에서 설정해준 보상유닛 출력끄기
				rewardUnitCtrl._goRewardUnit.SetActive(false);
            }
        }
	}
	
	// :: 파괴율 퍼센트
	void ShowDestroyPercent()
	{
        // destroyRateFrom is only logged; the final value is written directly with no animation.
        int destroyRateFrom = 0;
		int destroyRateTo = _uiInfo != null ? _uiInfo.DestroyRate : 0;

        NDebug.Log("destroyRateFrom = {0}, destroyRateTo = {1}",destroyRateFrom,destroyRateTo);
        
		// 최초에 바로 표시
        _labelDestroy.text = string.Format("{0:N0}", destroyRateTo);
		// Both percentage labels become visible at the same moment the value is written.
		_labelDestroy.gameObject.SetActive(true);
		_labelDestroyPercent.gameObject.SetActive(true);
			
        ShowGetScore();
	}

	// :: 얻은 명성
	void ShowGetScore()
	{
		// The score section always shows, then the chain moves on to rice.
		_transGetScore.gameObject.SetActive(true);
		ShowGetRice();
	}

	// :: 약탈한 식량
	void ShowGetRice()
	{
		// The rice section follows IsShowGetRice, while the rest of the chain continues either
		// way.
		_transGetRice.gameObject.SetActive(_uiInfo.IsShowGetRice);

        // Event gold shows only for a positive RiceBuff, formatted with group separators.
        m_Trans_EventGold.gameObject.SetActive(_uiInfo.RiceBuff > 0);
        if (_uiInfo.RiceBuff > 0)
        {
            m_Label_GoldNum.text = string.Format("+{0}", _uiInfo.RiceBuff.ToString("n0"));
        }

        ShowUsedResources();
		// The chain below already ends in ShowCloseButton, so when IsShowGetRice is false that
		// method runs twice.
		if(!_uiInfo.IsShowGetRice)
		{
			ShowCloseButton();
		}
	}
	
	// :: 사용한 식량
	void ShowUsedResources()
	{
		// Makes the used-resource section visible before continuing the chain.
		_transUsedResources.gameObject.SetActive(true);
		ShowUsedResourcesDelay();
	}
	
	// :: 사용한 자원(Delay)
	void ShowUsedResourcesDelay()
	{
		// Runs right away without any delay, repeating the activation and continuing the chain.
		_transUsedResources.gameObject.SetActive(true);
		ShowUsedUnitAndSupportUnit();
	}

	// :: 사용된 병력지원병력
	void ShowUsedUnitAndSupportUnit()
	{
		// The used-unit section is the last to appear before the close controls.
		_transUsedUnit.gameObject.SetActive(true);
		ShowCloseButton();
	}
	
	// :: 확인 버튼
	void ShowCloseButton()
	{



        // Arms the one-second counting in Update for failed quests. Outside the simulator the
        // failure test is a break percent below 100; in the simulator it is IsComplete being
        // false.
        if ( !GlobalFunc.IsSimulatorIntegration() )
		{
			if ( _uiInfo.IsQuest && 100 > NrTSingleton<BattleRoom>.Instance.BreakPercent() )
			{
				isQuestfailResourceOutput = true;
				_StartTime = Time.realtimeSinceStartup;
			}
		}
		else
		{
			if ( null != SimBattleStage.battleRoom )
			{
				int nTeamID = SimBattleStage.battleRoom.GetTeamID ( NrTSingleton<CUser>.Instance.UID );
				// Break point times 100, rounded; 0.734 becomes 73. It is only logged.
				int nDestruct = (int)System.Math.Round ( SimBattleStage.battleRoom.GetBreakPoint(nTeamID) * 100.0f );
				NDebug.LogWarning ( "RESULTDESTRUCT {0}", nDestruct );
				if ( _uiInfo.IsQuest && false == _uiInfo.IsComplete )
				{
					isQuestfailResourceOutput = true;
					_StartTime = Time.realtimeSinceStartup;
				}
			}
		}

		// A failed quest with a replay entry shows the IfFailed panel instead of the main close
		// button.
		if ( ! _uiInfo.IsQuest ) _buttonClose.gameObject.SetActive(true);
        else if ( _uiInfo.IsComplete ) _buttonClose.gameObject.SetActive(true);
        else
		{
            // The replay lookup uses the raw QuestKind string.
            NrQuestReplay replayInfo = NrTSingleton<TableQuestReplayInfo>.Instance.Get(_uiInfo.QuestKind);
            if (replayInfo != null)
            {
                _transIfFailed.gameObject.SetActive(true);
            }
            else
            {
                _buttonClose.gameObject.SetActive(true);
            }

		}

		// 재도전이 가능하면 버튼 텍스트를 바꿔준다.
		if (_uiInfo.IsQuest && !_uiInfo.IsComplete && IsRetry())
		{
			// Both close labels always get the same text: retry for a failed quest while IsRetry
			// holds, otherwise the return-to-territory text.
			_labelClose.text = _strRetry;
			_labelClose2.text = _strRetry;
		}
		else
		{
			_labelClose.text = _strGoTerritory;			
			_labelClose2.text = _strGoTerritory;			
		}
	}
    /// <summary>
    /// Closes the dialog first, then either restarts the same quest or reserves a move to the
    /// territory stage, using the same retry rule as the button text.
    /// </summary>
    public void OnClickClose()
    {
        Close();

		if (_uiInfo.IsQuest && !_uiInfo.IsComplete && IsRetry())
		{
			// QuestKind is split into package, group and quest kinds, which are passed to the
			// quest start call.
			byte pkind = QuestManager.ParseQuestPackageKind(_uiInfo.QuestKind);
			byte gkind = QuestManager.ParseQuestGroupKind(_uiInfo.QuestKind);
			short qkind = QuestManager.ParseQuestKind(_uiInfo.QuestKind);			
			NrTSingleton<QuestManager>.Instance.StratQuest(pkind, gkind, qkind);
		}
		else
		{
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
		}
    }
		
	/// <summary>
	/// Does nothing when the toggle value is already true at the moment of the click; otherwise it
	/// shows the unit grid in place of the booty grid.
	/// </summary>
	public void OnClickUsedUnit()
	{
		if (_toggle_UsedUnit.value) 
		{
			return;
		}

		_gridBooty.gameObject.SetActive(false);
		_gridUsedUnit.gameObject.SetActive(true);
	}

	/// <summary>
	/// Mirror of OnClickUsedUnit, showing the booty grid in place of the unit grid.
	/// </summary>
	public void OnClickBooty()
	{
		if(_toggle_Booty.value) 
		{
			return;
		}

		_gridBooty.gameObject.SetActive(true);
		_gridUsedUnit.gameObject.SetActive(false);

	}
	 
    /// <summary>
    /// Builds the replay file path for the quest and reserves the replay stage. It returns without
    /// closing when the quest has no replay entry.
    /// </summary>
    public void OnClickReplay()
    {
        NrQuestReplay replayInfo = NrTSingleton<TableQuestReplayInfo>.Instance.Get(_uiInfo.QuestKind);
        if (replayInfo == null)
        {
            return;
        }

        string replayName = string.Empty;
        // In the editor the plain file name is used; otherwise the name is passed through GetMD5
        // before the path is built.
        if (TsPlatform.IsEditor)
        {
            replayName = string.Format("{0}.json", replayInfo.Replay);
        }
        else
        {
            replayName = ValtaNix.NDataReader.GetMD5(string.Format("{0}.json", replayInfo.Replay));
        }
        
        string strReplayPath = TsLoader.GetDataFilePath(string.Format("ndt/replay/{0}", replayName), true);

        SimReplayStage replayStage = new SimReplayStage(strReplayPath ,true);
        Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(replayStage);

        // The stage move is only reserved, so closing after it still lets the replay stage take
        // over.
        Close();
    }


    // 승리/패배 이펙트 렌더부분
    private void OpenEffectRender()
    {
        // Loads the victory or lose effect prefab from _isWin and spawns it under the shared
        // instant-object root.
        string path = "Prefabs/Effects/";

        if (_isWin)
        {
            path += "eff_ui_victory";            
        }
        else
        {
            path += "eff_ui_lose";
        }

        // The effect is placed at the world position of the victory title sprite, whichever
        // outcome is shown.
        Vector3 position = _spriteBattleResultVictory.transform.position;
        GameObject root = InstantObjectManager.GetRoot();
        GameObject load = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
        // The instance is kept so Close can destroy it.
        m_OpenEffect = GameObject.Instantiate(load) as GameObject;
        m_OpenEffect.transform.parent = root.transform;
        m_OpenEffect.transform.position = position;
        m_OpenEffect.SetActive(true);
    }

	/// <summary>
	/// Turns the button's collider on or off together with its visual state, so a disabled button
	/// both looks disabled and ignores clicks.
	/// </summary>
	void SetButtonDisable(UIButtonEx Button, bool bActive)
	{
		var box = Button.GetComponent<BoxCollider>();
		box.enabled = bActive;
		if (bActive)
		{
			Button.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			Button.SetState(UIButtonColor.State.Disabled, true);
		}				
	}

	#region 사용하는 객체들.(퀘스트쿼스트10개 완료전에 있는)

	/// <summary>
	/// Retry is allowed while the quest named by content constant 50000 is not yet complete. A
	/// missing constant means no retry.
	/// </summary>
	bool IsRetry()
	{
		bool result = false;
		NrContentsConstant info = NrTSingleton<TableContentsConstant>.Instance.Get(50000);
		if (info != null)
		{
			if (false == NrTSingleton<QuestManager>.Instance.IsQuestComplete(info.quest_num))
			{
				result = true;
			}			
		}
		return result;
	}


	#endregion
	#region 사용한 병력
	
	/// <summary>
	/// References for one pooled row, used for both units and items. Item rows leave
	/// Label_UsePopulationNum and _spriteSupport unbound.
	/// </summary>
	public class UsedUnitCtrl
	{
		public GameObject _goUsedUnit = null;
		public UILabel _labelCount = null;
		public UILabel _labelLevel = null;
        public UISprite _spriteFace = null;
        public UILabel Label_UsePopulationNum = null;
        public UISprite _spriteSupport = null;
	}

    #region 전승품
    /// <summary>
    /// References for one booty slot: its root object, its count label and its image.
    /// </summary>
    public class BootyCtrl
    {
        public GameObject _goUsedUnit = null;
        public UILabel _labelCount = null;
        public UISprite _spriteFace = null;
    }
    #endregion


	#region 지원 병력
	
	/// <summary>
	/// References for one support unit row, consumed by SetUISupportUI.
	/// </summary>
	public class SupportUnitCtrl
	{
		public GameObject _goSupportUnit = null;
		public UILabel _labelCount = null;
		public UILabel _labelLevel = null;
		public UISprite _spriteFace = null;
	}
	
	#endregion
    
	/// <summary>
	/// References for one quest reward slot. QuestRewardSetUI fills it as a unit or an item
	/// depending on the reward type.
	/// </summary>
	public class RewardUnitCtrl
	{
        public GameObject _goRewardUnit = null;
        public UILabel _labelCount = null;
        public UILabel _labelLevel = null;
        public UISprite _spriteFace = null;
		public UILabel _labelUsePopulation = null;
	}
	#endregion

}
