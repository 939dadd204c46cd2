/*
 * Runs a dialog with three paths: replaying story quests from a siege or campaign chain, starting
 * or buying an early conquest run, and launching a real attack through an enemy search.
 * BindUIControls and BindUIEvents link named child objects to fields and handlers. Open then runs
 * InitData, which picks the current quest into _quest, then ShowData, which fills labels and
 * reward slots from that quest, then the lock checks. Update refreshes the quest cooldown and
 * conquest timers at most once per second. While an unlock effect plays, m_bOnEffectStart is true
 * and most click handlers and Close return without acting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Teldetec.Framework.Stage;

using static GameDef;

public class SelectAttackDlg : UIForm
{
	/// <summary>
	/// Name of the reward slot prefab under Interface/ and of the node that holds its grid. It is
	/// also the prefix for slot object names such as QuestRewardUnit01.
	/// </summary>
	private const string UI_CONTENT_NAME 						= "QuestRewardUnit";
	
    /// <summary>
    /// Number of reward slots built in BindUIControls and the highest key in _rewardUnitInfoList.
    /// ShowData drops any units and items past this count.
    /// </summary>
    private int MAX_CONTENT                	= 3;

    // UI
    UIButtonEx _buttonStory;
    UIButtonEx _buttonAttack;
    UILabel _labelAmountAttack;
    UILabel _labelPopulationNum;
    UILabel _labelInformation;
    UIButton _buttonClose;

    UIButtonEx _buttonMap;
    /// <summary>
    /// Position of the chosen quest within InitData's filtered walk of _QuestGroupLine. ShowData
    /// prints it plus one as the chapter number.
    /// </summary>
    int _inGoingQuestIndex;

    /// <summary>
    /// Quest chosen by InitData. ShowData, UpdateCoolTime and OnClickStory all read it, so InitData
    /// must run before any of them.
    /// </summary>
    Quest.Quest _quest;

    // 
    List<string> _QuestGroupLine = new List<string>();
    /// <summary>
    /// Set by InitData to a quest key joined to its index by a comma, then split apart again in the
    /// same method.
    /// </summary>
    string _strGroupKey = string.Empty;

    // Open된 NrQuestPackage
    UILabel _labelChapterNum;
    UILabel _labelChapterTitle;
    UILabel _labelRiceNumber;
    UILabel _labelCashNumber;

    Transform _transNextAvailableTime;
    UILabel _labelNextTime;
    UIButtonEx _buttonStory2;
    UILabel _labelAmount;

    GameObject _goRewardUnitControl;

    /// <summary>
    /// Time of the last UpdateCoolTime refresh. Open resets it to DateTime.MinValue so the first
    /// Update after opening refreshes at once.
    /// </summary>
    System.DateTime lastUpdated;

    GameObject conquestInfo_ing;
    GameObject go_btn_map;
    UILabel _label_conquest_reward_rice;
    UILabel _label_conquest_reward_cash;
    UIGrid _grid_conquest_reward_unit;
    UILabel _label_conquestText;
    UILabel _label_conquestIngNum;
    GameObject conquestInfo_wait;
    UILabel _label_nextTime;
    UILabel _label_CashAmount;

    /// <summary>
    /// Controls of one instantiated reward slot, each bound by child name in BindUIControls.
    /// </summary>
    public class RewardUnitInfo
    {
        public GameObject _go;
        public UILabel _labelRewardUnitCnt;
        public UISprite _spriteRewardUnitFace;
        public UILabel _labelRewardUnitLevel;
        public UILabel _labelRewardUnitPopulation;
    }
    /// <summary>
    /// Reward slots keyed 1 to MAX_CONTENT. ShowData fills them in key order and hides the keys it
    /// does not use.
    /// </summary>
    SortedDictionary<int, RewardUnitInfo> _rewardUnitInfoList = new SortedDictionary<int, RewardUnitInfo>();

    /// <summary>
    /// Reused by ShowData for number formatting; Length is reset to zero before each use.
    /// </summary>
    System.Text.StringBuilder _stringBuilder = new System.Text.StringBuilder();

    /// <summary>
    /// Finds LEFT, MIDDLE, RIGHT and Win under the dialog root and binds their children. LEFT,
    /// RIGHT and Win are skipped when absent, but MIDDLE and its ConquestInfo and ConquestInfo2
    /// nodes must exist. The conquest map, start and cash start buttons get their handlers here
    /// rather than in BindUIEvents.
    /// </summary>
    public override void BindUIControls()
    {
        Transform transLeft = (Transform)NkUtil.GetChildNoRecursive(UIObject.transform, "LEFT");
        if (null != transLeft)
        {
            // Coolime 관련
            _transNextAvailableTime = (Transform)NkUtil.GetChildNoRecursive(transLeft, "NextAvailableTime");
            BindControl<UILabel>(_transNextAvailableTime, ref _labelNextTime, "Label_NextTime");

            // Story }2

            BindControl(transLeft, ref _buttonStory2, "Button_Practice2");
            // The amount label is a child of the second story button, so _buttonStory2 must bind
            // before this line.
            BindControl<UILabel>(_buttonStory2.transform, ref _labelAmount, "Label_Amount");

            BindControl(transLeft, ref _buttonStory, "Button_Practice");

            // Open된 NrQuestPackage ButtonMap
            BindControl(transLeft, ref _buttonMap, "Button_Map");


            // 슬럿 나타나는 부분 (선택된 쿠에스트 )
            Transform transQuestSelected = (Transform)NkUtil.GetChildNoRecursive(transLeft, "Quest_Selected");
            if (null != transQuestSelected)
            {
                // 챕터
                BindControl<UILabel>(transQuestSelected, ref _labelChapterNum, "Label_ChapterNum");
                BindControl<UILabel>(transQuestSelected, ref _labelChapterTitle, "Label_ChapterTitle");

                // 보상 Rice, Cash
                Transform transRewardInfo = (Transform)NkUtil.GetChildNoRecursive(transQuestSelected, "Reward");
                if (null != transRewardInfo)
                {
                    Transform transRice = (Transform)NkUtil.GetChildNoRecursive(transRewardInfo, "Rice");
                    if (null != transRice)
                    {
                        BindControl<UILabel>(transRice, ref _labelRiceNumber, "Label_RiceNumber");
                    }

                    Transform transCash = (Transform)NkUtil.GetChildNoRecursive(transRewardInfo, "Cash");
                    if (null != transCash)
                    {
                        BindControl<UILabel>(transCash, ref _labelCashNumber, "Label_CashNumber");
                    }

                    // Reward
                    Transform transReward = (Transform)NkUtil.GetChildNoRecursive(transRewardInfo, UI_CONTENT_NAME);
                    if (null != transReward)
                    {
                        // Kept so ShowData can show or hide the whole reward block at once.
                        _goRewardUnitControl = transReward.gameObject;

                        // QuestReward 기존 노드 없애기
                        UIGrid gridControl = null;
                        BindControl<UIGrid>(transReward, ref gridControl, "QuestRewardUnitGrid");
                        // Clears any slots already placed in the grid. Destroy only takes effect
                        // at the end of the frame, so childCount does not shrink during the loop
                        // and every child is visited; SetActive(false) hides each one right away.
                        for (int index = 0; index < gridControl.transform.childCount; index++)
                        {
                            Transform currentTransform = gridControl.transform.GetChild(index);
                            if (null == currentTransform)
                            {
                                continue;
                            }

                            currentTransform.gameObject.SetActive(false);
                            Destroy(currentTransform.gameObject);
                        }

                        // Resource Load
                        string strIcon = string.Format("Interface/{0}", UI_CONTENT_NAME);
                        // Loads the prefab without instantiating it. If loading fails, no slots
                        // are built and _rewardUnitInfoList stays empty, which ShowData handles
                        // through its ContainsKey checks.
                        Object res = Load_Non_Instantiate(strIcon, "UI Root (2D)", TsLoadRequest.LoadType.None);
                        if (null != res)
                        {
                            for (int index = 1; index <= MAX_CONTENT; index++)
                            {
                                GameObject go = Object.Instantiate(res) as GameObject;
                                if (null == go)
                                {
                                    continue;
                                }

                                go.transform.parent = gridControl.transform;
                                go.transform.localScale = gridControl.transform.localScale;

                                Vector3 pos = Vector3.zero;
                                // Lays the slots out along x by hand: with a cellWidth of 100,
                                // slots 1 to 3 land at x = 0, 100 and 200.
                                pos.x = gridControl.cellWidth * (index - 1);

                                go.transform.localPosition = pos;
                                // The two-digit format gives names such as QuestRewardUnit01 and
                                // QuestRewardUnit02.
                                go.name = string.Format("{0}{1:D2}", UI_CONTENT_NAME, index);

                                RewardUnitInfo info = new RewardUnitInfo();
                                info._go = go;
                                BindControl<UILabel>(go.transform, ref info._labelRewardUnitCnt, "Label_count");
                                BindControl<UISprite>(go.transform, ref info._spriteRewardUnitFace, "Sprite_Face");
                                BindControl<UILabel>(go.transform, ref info._labelRewardUnitLevel, "Label_Level");
                                BindControl<UILabel>(go.transform, ref info._labelRewardUnitPopulation, "Label_usepopulation");
                                // The level label is hidden here, and ShowData never turns it back
                                // on.
                                info._labelRewardUnitLevel.gameObject.SetActive(false);

                                // Replaces any entry with the same key, so binding a second time
                                // does not make Add throw.
                                if (_rewardUnitInfoList.ContainsKey(index))
                                {
                                    _rewardUnitInfoList.Remove(index);
                                }
                                _rewardUnitInfoList.Add(index, info);
                            }
                        }
                    }
                }
            }
        }

		Transform transMiddle = (Transform)NkUtil.GetChildNoRecursive(UIObject.transform, "MIDDLE");
		// Overlay that covers the conquest area until that content unlocks; Check_ConQuest toggles
		// it.
		Trans_Middle_Lock = NkUtil.GetChildNoRecursive(transMiddle,"Panel_Lock");

		// The overlay background is a button, so a click on locked content reaches
		// OnClickLock_Conquest.
		BindControl<UIButtonEx>(Trans_Middle_Lock, ref Btn_Middle_Lock, "Sprite_BG");
		{
			UIButtonEx buttonMap = null;
			BindControl(transMiddle, ref buttonMap, "Button_Map");
			go_btn_map = buttonMap.gameObject;
			BindEvent(buttonMap, OnClickConquestMap);

			// Panel shown while a conquest runs or can start. ConquestInfo2 below is the waiting
			// panel with the cash start option; update_conquest_state keeps exactly one of the two
			// active.
			conquestInfo_ing = NkUtil.GetChildNoRecursive(transMiddle, "ConquestInfo").gameObject;
			BindControl<UILabel>(conquestInfo_ing.transform, ref _label_conquest_reward_rice, "Label_RiceNumber");
			BindControl<UILabel>(conquestInfo_ing.transform, ref _label_conquest_reward_cash, "Label_CashNumber");
			BindControl<UILabel>(conquestInfo_ing.transform, ref _label_conquestText, "Label_ConquestText");
			BindControl<UILabel>(conquestInfo_ing.transform, ref _label_conquestIngNum, "Label_ConquestIngNum");
			BindControl<UIGrid>(conquestInfo_ing.transform, ref _grid_conquest_reward_unit, "QuestRewardUnitGrid");

			UIButtonEx buttonStart = null;
			BindControl<UIButtonEx>(conquestInfo_ing.transform, ref buttonStart, "Button_Conquest");
			BindEvent(buttonStart, OnClickConquestStart);
			
			conquestInfo_wait = NkUtil.GetChildNoRecursive(transMiddle, "ConquestInfo2").gameObject;
			BindControl<UILabel>(conquestInfo_wait.transform, ref _label_nextTime, "Label_NextTime");
			
			UIButtonEx buttonCashStart = null;
			BindControl<UIButtonEx>(conquestInfo_wait.transform, ref buttonCashStart, "Button_Conquest2");
			BindEvent(buttonCashStart, OnClickCashStart);

			BindControl<UILabel>(conquestInfo_wait.transform, ref _label_CashAmount, "Label_Amount");
		}
        // Buttons Right
        Transform transRight = (Transform)NkUtil.GetChildNoRecursive(UIObject.transform, "RIGHT");
        if (null != transRight)
        {
            BindControl(transRight, ref _buttonAttack, "Button_RealAttack");
            // The attack cost label is a child of the attack button, so _buttonAttack must bind
            // first.
            BindControl<UILabel>(_buttonAttack.transform, ref _labelAmountAttack, "Label_Amount");

            BindControl(transRight, ref _labelPopulationNum, "Label_PopulationNum");
            BindControl(transRight, ref _labelInformation, "Label_Information");

			// Overlay for the attack area. Check_Attack toggles it, and its background button
			// leads to OnClickLock_Attack.
			Trans_Right_Lock = NkUtil.GetChildNoRecursive(transRight, "Panel_Lock");

			BindControl<UIButtonEx>(Trans_Right_Lock, ref Btn_Right_Lock, "Sprite_BG");
        }
        Transform transWin = (Transform)NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        if (null != transWin)
        {
            BindControl(transWin, ref _buttonClose, "CloseButton");
        }
    }

    public override void BindUIEvents()
    {
        BindEvent(_buttonMap, OnClickMap);
        // Both story buttons start the same quest; UpdateCoolTime decides which of the two is
        // visible.
        BindEvent(_buttonStory2, OnClickStory);
        BindEvent(_buttonStory, OnClickStory);
        BindEvent(_buttonAttack, OnClickAttack);
        // Close is the override below, so the close button is also blocked while an unlock effect
        // plays.
        BindEvent(_buttonClose, Close);

		BindEvent(Btn_Middle_Lock, OnClickLock_Conquest); 
		BindEvent(Btn_Right_Lock, OnClickLock_Attack); 
    }

    public override void OpenInitialize()
    {
        base.OpenInitialize();
    }

    public override void Open()
    {
		base.Open();

        // InitData must run before ShowData, which reads _quest and _inGoingQuestIndex.
        InitData();
        ShowData();
        update_conquest_state();
        lastUpdated = System.DateTime.MinValue;
		// Runs last; it clears m_bOnEffectStart before deciding whether to start an unlock effect
		// again.
		Check_UnLockContents();
    }

    /// <summary>
    /// Sets panel states from ConquestWorker. The in-progress and waiting panels are always
    /// opposite, the conquest text shows only when a run cannot start, and the map button hides
    /// while step is 0. The progress label prints the completed count over a fixed total, such as
    /// 3/7.
    /// </summary>
    public void update_conquest_state()
    {
        conquestInfo_ing.SetActive(NrTSingleton<ConquestWorker>.Instance.isConquestInProess());
        conquestInfo_wait.SetActive(!NrTSingleton<ConquestWorker>.Instance.isConquestInProess());
        _label_conquestText.gameObject.SetActive(!NrTSingleton<ConquestWorker>.Instance.CanStart());
        _label_conquestIngNum.text = string.Format("{0}/{1}", NrTSingleton<ConquestWorker>.Instance.GetCompleteCount(), 7);
        go_btn_map.SetActive(!(NrTSingleton<ConquestWorker>.Instance.step == 0));
    }

    /// <summary>
    /// Called every frame; UpdateCoolTime limits itself to one refresh per second.
    /// </summary>
    public override void Update()
    {
        UpdateCoolTime();
    }

	#region LOCK
	/// <summary>
	/// Gate for both conquest buttons. The content must be unlocked, and a lock message is shown if
	/// it is not. The normal unit capacity must also reach minPopulation, or a system message with
	/// that number filled in is shown and false is returned. A total of 19 fails and 20 passes.
	/// </summary>
	private bool checkAvailableConquest()
	{
		if (!Check_Limit_Open((int)TeldetecMsgID.eNdaType.TYPE_LOCK_SIEGE_BATTLE))
			return false;

		const int minPopulation = 20;
		int total = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(eSOLIDER_TYPE.NORMAL);
		if (minPopulation > total)
		{
			string strOriginal = ValtaNix.NTextManager.Instance.GetText("System", "105");
			string strMessage = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, strOriginal, "param", minPopulation);
			GlobalFunc.SetSystemMessage(strMessage, eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return false;
		}

		return true;
	}

	private void OnClickConquestMap()
	{
		if (m_bOnEffectStart)
			return;

		if (!checkAvailableConquest())
			return;

		// Saves the current selection as the previous one and clears it before the conquest dialog
		// opens. The attack and close handlers do the same outside tutorials.
		NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
		NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
		UIFormManager.Instance.GetUIForm<ConquestDlg>(ConquestDlg.UI_PREFAB_NAME, "UI Root (2D)").Open();
		NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("play", "conquest_battle");
	}
	
	private void OnClickConquestStart()
    {
		if (m_bOnEffectStart)
			return;

		if (!checkAvailableConquest())
			return;

		NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
        NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;

        // If a run can start now, it is requested from the server with no cash used. Otherwise the
        // conquest dialog opens and nothing is sent.
        if (NrTSingleton<ConquestWorker>.Instance.CanStart())
        {
            PROTOCOL.GAME.GS_CONQUEST_START_REQ req = new PROTOCOL.GAME.GS_CONQUEST_START_REQ();
			req.useCash = 0;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CONQUEST_START_REQ, req);
        }
        else
        {
			UIFormManager.Instance.GetUIForm<ConquestDlg>(ConquestDlg.UI_PREFAB_NAME, "UI Root (2D)").Open();
        }

        AudioManager.Instance.PlayUI(UIObject.gameObject, "ETC/UI_SFX_CONQUEST_BUTTON");

        NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("play", "conquest_battle");
    }

    /// <summary>
    /// Buys an early conquest start: the remaining wait from ConquestWorker becomes a cost through
    /// GetCostZemFromBuild. UpdateCoolTime uses the same conversion for _label_CashAmount. Unlike
    /// OnClickConquestStart, this handler does not call checkAvailableConquest.
    /// </summary>
    private void OnClickCashStart()
    {
		if (m_bOnEffectStart)
			return;

		PROTOCOL.GAME.GS_CONQUEST_START_REQ req = new PROTOCOL.GAME.GS_CONQUEST_START_REQ();
        long remained = 0;
		NrTSingleton<ConquestWorker>.Instance.GetRemainTimeToStart(ref remained);
		req.useCash = GlobalFunc.GetCostZemFromBuild(remained);

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CONQUEST_START_REQ, req);
    }

    // 선택한 쿼스트 맵으로 이동
    void OnClickMap()
    {
		if (m_bOnEffectStart)
			return;

		// Only the main scene opens the quest selection from here; in any other scene the click
		// does nothing.
		if (Scene.CurScene != Scene.Type.MAIN)
            return;

        // 선택된 빌딩 Release
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();

        // NrQuestSelectDlg 을 열어 준다.
        UIFormManager.Instance.OpenUIForm<QuestSelectDlg>("QuestSelect_New7", TsLoadRequest.LoadType.None, "UI Root (2D)");
        // Sets the ongoing quest type to siege after the selection dialog is opened.
        NrTSingleton<QuestManager>.Instance.SetIngQuestType(QuestManager.eQuestType.QT_SIEGE);

		NrTSingleton<FiveRocksEventManager>.Instance.Placement("story_castle_battle_click");
        NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("play", "story_castle_battle");
    }

    void OnClickStory()
    {
		if (m_bOnEffectStart)
		{
			NDebug.Log("---- SelectAttackDlg.OnClickStory() : m_bOnEffectStart is true.");
			return;
		}
		AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_TRAINING_BUTTON");
        // Starts the quest InitData picked into _quest, not the kinds currently selected in
        // QuestManager.
        NrTSingleton<QuestManager>.Instance.StratQuest(_quest.PackageKind, _quest.GroupKind, _quest.Kind);
		NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("play", "story_castle_battle");
    }
	
    /// <summary>
    /// Asks the server to finish the quest cooldown for the package, group and quest kinds selected
    /// in QuestManager. These may differ from _quest.
    /// </summary>
    void on_quest_cooltime_complete_yes(string userdata)
    {
        PROTOCOL.GAME.GS_QUEST_COOLTIME_COMPLETE_REQ req = new PROTOCOL.GAME.GS_QUEST_COOLTIME_COMPLETE_REQ();
        req.QuestPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
        req.QuestGroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
        req.QuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_COOLTIME_COMPLETE_REQ, req);
    }
	#region EVENT
	/// <summary>
	/// A click on a lock overlay only shows the lock message; the boolean result is ignored.
	/// </summary>
	void OnClickLock_Conquest() //시대 챌린지 잠금!!
	{
		Check_Limit_Open((int)TeldetecMsgID.eNdaType.TYPE_LOCK_SIEGE_BATTLE);
	}

	void OnClickLock_Attack() //실전 공격 잠금!!
	{
		Check_Limit_Open((int)TeldetecMsgID.eNdaType.TYPE_PVP_OFFICIAL);
	}

	void OnClickAttack()
	{
		if (m_bOnEffectStart)
			return;

		if (!Check_Limit_Open((int)TeldetecMsgID.eNdaType.TYPE_PVP_OFFICIAL))
			return;

		NrTSingleton<SearchEnemy>.Instance.OnSearchEnemy(null);

		NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("play", "castle_battle");

		// Outside tutorials the selected quest is saved as the previous one and cleared, as Close
		// also does.
		if (false == NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
			NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
		}
	}

	/// <summary>
	/// Refuses to close while an unlock effect plays. Otherwise, outside tutorials, it saves and
	/// clears the selected quest before the base close.
	/// </summary>
	public override void Close()
	{
		if (m_bOnEffectStart)
			return;

		if (false == NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
			NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
		}

		base.Close();
	}
	#endregion
	#endregion

    #region privates
    /// <summary>
    /// Shows whether the chosen quest can be replayed for free or needs a paid skip, and updates
    /// the conquest wait timer. It returns early unless at least 1000 ms have passed since
    /// lastUpdated; both times are converted from ticks to milliseconds first.
    /// </summary>
    private void UpdateCoolTime()
    {
        if(null == _labelNextTime)
        {
            return;
        }

        long now = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
        long last = lastUpdated.Ticks / System.TimeSpan.TicksPerMillisecond;
        if (now < last + 1000)
        {
            return;
        }

        lastUpdated = System.DateTime.Now;

        // Package kinds below 12 measure the cooldown from SiegeQuestCompleteTime; all other kinds
        // use PvpQuestCompleteTime.
        long SiegeQuestCompleteTime = 12 > _quest.PackageKind ? NrTSingleton<CUser>.Instance.SiegeQuestCompleteTime : NrTSingleton<CUser>.Instance.PvpQuestCompleteTime;

        long needTime = 0;
        long remainTime = PublicMethod.GetDueDay(0);

        // Elapsed time is remainTime minus the completion time. With CoolTime 3600 and elapsed
        // 1000, needTime is 2600, so the timer and paid button show and the free button hides.
        // With elapsed 4000, the free button shows and needTime stays 0.
        if (_quest.CoolTime <= (remainTime - SiegeQuestCompleteTime))
        {
            needTime = 0;
            _transNextAvailableTime.gameObject.SetActive(false);
            _buttonStory2.gameObject.SetActive(false);
            _buttonStory.gameObject.SetActive(true);
        }
        else
        {
            needTime = _quest.CoolTime - (remainTime - SiegeQuestCompleteTime);
            _transNextAvailableTime.gameObject.SetActive(true);
            _buttonStory2.gameObject.SetActive(true);
            _buttonStory.gameObject.SetActive(false);

            // The cost label changes only in this branch and is formatted with thousands
            // separators, for example 1,500.
            int cost = GlobalFunc.GetCostZemFromQuestCoomTime(needTime);
            _labelAmount.text = string.Format("{0:N0}", cost);
        }

        string strTimeSymbol = PublicMethod.ConvertTime((int)needTime);
        // All spaces are removed from the ConvertTime text before it is displayed.
        string strTime = strTimeSymbol.Replace(" ", string.Empty);
        _labelNextTime.text = strTime;

		// While a run is in progress, nothing changes here. When one can start, the in-progress
		// panel is forced on. Otherwise the wait panel's countdown and cash cost are refreshed
		// from the same remaining time.
		if (NrTSingleton<ConquestWorker>.Instance.isConquestInProess())
        {
        }
		else if (NrTSingleton<ConquestWorker>.Instance.CanStart())
        {
            conquestInfo_ing.SetActive(true);
            conquestInfo_wait.SetActive(false);
        }
        else
        {
			long remained = 0;
            NrTSingleton<ConquestWorker>.Instance.GetRemainTimeToStart(ref remained);
			_label_nextTime.text = PublicMethod.ConvertTimeDigitString(remained);
			_label_CashAmount.text = string.Format("{0:N0}", GlobalFunc.GetCostZemFromBuild(remained));
        }
    }

    /// <summary>
    /// Builds the ordered quest key list, then picks the current quest. The keys stay cached in
    /// _QuestGroupLine across openings, so the scene filter applies only to the scene active when
    /// the list was first built.
    /// </summary>
    private void InitData()
    {
		if (_QuestGroupLine.Count <= 0)
		{
			for (int packageIdx = 0; packageIdx < NrTSingleton<QuestManager>.Instance.GetPackageCount(); packageIdx++)
			{
				byte packageKind = NrTSingleton<QuestManager>.Instance.GetPackageKindByIndex(packageIdx);

				// In the training battle scene only RTS campaign packages are listed; in any other
				// scene only siege packages are.
				if (Scene.CurScene == Scene.Type.BATTLE_TRAINING)
				{
					if (false == NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(packageKind))
						continue;
				}
				else if(false == NrTSingleton<QuestManager>.Instance.IsSIEGE(packageKind))
					continue;

				Quest.QuestPackage package = NrTSingleton<QuestManager>.Instance.GetPackage(packageKind);
				if (null == package)
					continue;

				for (int groupIdx = 0; groupIdx < package.GetQuestGroupCount(); groupIdx++)
				{
					byte groupKind = package.GetQuestGroupKindByIndex(groupIdx);
					// A group kind of 0 is skipped, as are quest kinds of 0 or below further down.
					if (0 >= groupKind)
						continue;

					Quest.QuestGroup group = NrTSingleton<QuestManager>.Instance.GetGroup(packageKind, groupKind);
					if (null == group)
						continue;

					for (int kindIdx = 0; kindIdx < group.GetQuestCount(); kindIdx++)
					{
						short questKind = group.GetQuestKindByIndex(kindIdx);

						if (0 < questKind)
						{
							// The node kind marks a quest's position in its group: 1 for first, 2
							// for last, 0 in between. A group with a single quest gets 2, because
							// the last-quest check runs after the first-quest check.
							byte bTreeNodeKind = 0;
							if (kindIdx == 0) bTreeNodeKind = 1;
							if (kindIdx == (group.GetQuestCount() - 1)) bTreeNodeKind = 2;

							// For example, package 5, group 3 and quest 12 as the first quest of
							// its group give the key 005.03.012.1.
							_QuestGroupLine.Add(string.Format("{0:000}.{1:00}.{2:000}.{3}", packageKind, groupKind, questKind, bTreeNodeKind));
						}
					}
				}
			}
		}

		int cnt = 0;	
		int completeCount = 0;

        bool inGoingFlag = true; // 첫번째는 무조건 밝음

        foreach (string strGroupKey in _QuestGroupLine)
        {
            if (string.IsNullOrEmpty(strGroupKey))
                continue;

            // q_Kind
            byte q_packageKind = QuestManager.ParseQuestPackageKind(strGroupKey);
            byte q_groupKind = QuestManager.ParseQuestGroupKind(strGroupKey);
            short q_Kind = QuestManager.ParseQuestKind(strGroupKey);
            if (q_packageKind <= 0 || q_groupKind <= 0 || q_Kind <= 0)
                continue;

            Quest.QuestPackage package = NrTSingleton<QuestManager>.Instance.GetPackage(q_packageKind);
            if (null == package) continue;

            Quest.QuestGroup group = package.GetGroup(q_groupKind);
            if (null == group) continue;

            Quest.Quest quest = group.GetQuest(q_Kind);
            if (null == quest) continue;

            if (string.IsNullOrEmpty(quest.GetTitle())) continue;

			// Sets _inGoingQuestIndex at each incomplete quest that is the first entry or follows
			// a completed one, so the last such quest wins. With states complete, complete,
			// incomplete, incomplete, complete, incomplete, the index is set to 2 and then to 5,
			// ending at 5.
			if (!NrTSingleton<QuestManager>.Instance.IsComplete(q_packageKind, q_groupKind, q_Kind)) // 이 쿼스트가 진행되지 않았으면
			{
				if (inGoingFlag)
				{
					_inGoingQuestIndex = cnt;
				}

				inGoingFlag = false;
			}
			else // 이 쿼스트가 완료되었으면
			{
				inGoingFlag = true;
				completeCount++;
			}

			// cnt counts only the entries that pass the checks above.
			cnt++;
        }

        // Joins the chosen key and its index with a comma and splits them again. Keys contain no
        // comma, so the split gives two parts.
        _strGroupKey = string.Format("{0},{1}", _QuestGroupLine[_inGoingQuestIndex], _inGoingQuestIndex);

        string[] split = _strGroupKey.Split(',');
        if (split.Length != 2)
            return;

        string str = split[0];
        byte packagePerson = QuestManager.ParseQuestPackageKind(str);
        byte groupPerson = QuestManager.ParseQuestGroupKind(str);
        short kindPerson = QuestManager.ParseQuestKind(str);

        // The quest is looked up again in QuestManager by the parsed kinds, and its key becomes
        // SelectedQuest.
        _quest = NrTSingleton<QuestManager>.Instance.GetQuest(packagePerson, groupPerson, kindPerson);

        NrTSingleton<QuestManager>.Instance.SelectedQuest = str;
    }

    /// <summary>
    /// Fills the population, attack cost, chapter, rice, cash and reward slots from territory data
    /// and _quest.
    /// </summary>
    private void ShowData()
    {
        // LEFT
        int total = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(eSOLIDER_TYPE.NORMAL);
        long max = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(eSOLIDER_TYPE.NORMAL);
        _labelPopulationNum.text = string.Format("{0:N0}", total) + "/" + string.Format("{0:N0}", max); // 현재인구수/최대인구수

        _labelInformation.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1157");

        // The attack cost comes from the search cost row for the current palace level. If no row
        // exists, the label keeps its previous text.
        NrSearchCostInfo costInfo = NrTSingleton<TableSearchCostInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
        if (null != costInfo)
        {
            _labelAmountAttack.text = string.Format("{0:N0}", costInfo.REQUIRERICE);
        }

        // RIGHT
        string strguideType = string.Empty;
        string strOriginal = ValtaNix.NTextManager.Instance.GetText("Interface", "1671");
        // The chapter number is one-based, so an _inGoingQuestIndex of 0 shows as 1.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strguideType, strOriginal, "param", _inGoingQuestIndex + 1);

        // Open된 NrQuestPackage
        _labelChapterNum.text = strguideType;
        _labelChapterTitle.text = _quest.GetTitle();

        // Remaining rice is the reward minus what was already taken, floored at zero: 500 and 200
        // give 300, while 100 and 300 give 0.
        int riceAmount = _quest.RewardRice - _quest.TakeRice;
        riceAmount = 0 <= riceAmount ? riceAmount : 0;
        int cashAmount = 0;

        if (false == _quest.IsComplete())
        {
            // Cash sums Param1 of every cash reward, and only while the quest is incomplete;
            // rewards of 50 and 30 give 80. int.Parse throws if Param1 is not an integer.
            foreach (Quest.QuestReward reward in _quest.FindReward(Quest.QuestReward.QUESTREWARD.CASH))
            {
                cashAmount += int.Parse(reward.Param1);
            }
        }

        _stringBuilder.Length = 0;
        _stringBuilder.AppendFormat("{0:N0}", riceAmount);
        _labelRiceNumber.text = _stringBuilder.ToString();

        _stringBuilder.Length = 0;
        _stringBuilder.AppendFormat("{0:N0}", cashAmount);
        _labelCashNumber.text = _stringBuilder.ToString();

        Quest.QuestReward[] rewardUnitList = _quest.FindReward(Quest.QuestReward.QUESTREWARD.UNIT);
        Quest.QuestReward[] rewardItemList = _quest.FindReward(Quest.QuestReward.QUESTREWARD.ITEM);        
        // The reward block is hidden when the quest is complete or has no unit or item rewards.
        if (0 < rewardUnitList.Length
            || 0 < rewardItemList.Length)
        {
            if (_quest.IsComplete())
            {
                _goRewardUnitControl.gameObject.SetActive(false);
            }
            else
            { 
                int index = 1;
                foreach (Quest.QuestReward reward in rewardUnitList)
                {
                    // Slot keys run from 1 to MAX_CONTENT, and this check stops once index
                    // passes MAX_CONTENT. So units and items together fill at most MAX_CONTENT slots,
                    // and the loop below hides the rest.
                    if(MAX_CONTENT < index)
                    {
                        break;
                    }

                    // The face sprite name is built from the unit code in Param1, and Param2 is
                    // shown as the count text.
                    string strSpritename = string.Format("Pot_{0}_attackMain", reward.Param1);
                    string strCount = reward.Param2;
                    if (_rewardUnitInfoList.ContainsKey(index))
                    {
                        _rewardUnitInfoList[index]._spriteRewardUnitFace.spriteName = strSpritename;
                        _rewardUnitInfoList[index]._labelRewardUnitCnt.text = strCount;

                        int type = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(reward.Param1, BaseTable.NrUnitInfoType.SIEGE);
                        BaseTable.NrUnitInfo t_NrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(type, BaseTable.NrUnitInfoType.SIEGE);
                        if (null != t_NrUnitInfo)
                        {
                            _rewardUnitInfoList[index]._labelRewardUnitPopulation.text = string.Format("{0:N0}", t_NrUnitInfo.Space);
                            // The population label shows the unit's space but is hidden for units
                            // whose Type is 2.
                            _rewardUnitInfoList[index]._labelRewardUnitPopulation.gameObject.SetActive(2 != t_NrUnitInfo.Type);
                        }
                    
                        _rewardUnitInfoList[index]._go.SetActive(true);
                    }
                    index++;
                }

                foreach (Quest.QuestReward reward in rewardItemList)
                {
                    if (MAX_CONTENT < index)
                    {
                        break;
                    }

                    // An item missing from the item table is skipped without using a slot, so the
                    // next item takes that slot.
                    int itemKind = NrTSingleton<BaseTable.TableItem>.Instance.FindKindByCode(reward.Param1);
                    BaseTable.NrItemInfo baseTableItem = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemKind);
                    if (null == baseTableItem)
                    {
                        continue;
                    }
                                      
                    string strSpritename = baseTableItem.ITEM_IMAGE.ToLower();
                    string strCount = reward.Param2;
                    if (_rewardUnitInfoList.ContainsKey(index))
                    {
                        _rewardUnitInfoList[index]._spriteRewardUnitFace.spriteName = strSpritename;
                        _rewardUnitInfoList[index]._labelRewardUnitCnt.text = strCount;

                        _rewardUnitInfoList[index]._labelRewardUnitPopulation.gameObject.SetActive(false);
                        _rewardUnitInfoList[index]._go.SetActive(true);
                    }
                    index++;
                }

                // Hides the slots left unfilled: with one unit and one item, index is 3 here, so
                // slot 3 hides.
                for (int index2 = index; MAX_CONTENT >= index2; index2++)
                {
                    if (_rewardUnitInfoList.ContainsKey(index2))
                    {
                        _rewardUnitInfoList[index2]._go.SetActive(false);
                    }
                }
                _goRewardUnitControl.gameObject.SetActive(true);
            }
        }
        else
        {
            _goRewardUnitControl.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Shows the lock message by default.
	/// </summary>
	private bool	Check_Limit_Open(int a_nNdtKind)
	{
		return Check_Limit_Open(a_nNdtKind, true);
	}

	/// <summary>
	/// Returns true when the content kind has no table entry or its condition quest is complete.
	/// Otherwise it returns false and, if asked, shows the text named by the entry's first texture
	/// info as a system message.
	/// </summary>
	private bool	Check_Limit_Open(int a_nNdtKind, bool a_bIsShowMsg)
	{
		NrPvpComingSoon t_ContentsInfo = NrTSingleton<TablePvpComingSoon>.Instance.Get(a_nNdtKind);

		if (null != t_ContentsInfo)
		{
			if (false == NrTSingleton<QuestManager>.Instance.IsQuestComplete(t_ContentsInfo.m_tCondition_Flag.strValue))
			{
				if (a_bIsShowMsg)
				{
					string t_CategoryName = t_ContentsInfo.m_tTextureInfo[0].strType;
					int t_Idx = t_ContentsInfo.m_tTextureInfo[0].iIdx;
					string t_Name = ValtaNix.NTextManager.Instance.GetText(t_CategoryName, t_Idx);
					GlobalFunc.SetSystemMessage(t_Name, eSYSTEM_MESSAGE_TYPE.DEFAULT);					
				}
				return false;
			}
		}
		return true;
	}
	

	#region Lock Methods
	/// <summary>
	/// Clears the effect guard and re-evaluates both overlays; Open calls it after the data is
	/// shown.
	/// </summary>
	public void		Check_UnLockContents()
	{
		m_bOnEffectStart = false;
		Check_ConQuest();
		Check_Attack();
	}

	/// <summary>
	/// The overlay is shown first and stays up unless the content is unlocked. If the content is
	/// unlocked and the action flag is already set, the overlay hides at once. If it is unlocked
	/// without the flag, the unlock effect plays, which later hides the overlay and sends the flag.
	/// </summary>
	public void		Check_ConQuest()
	{
		//모든 잠금중에는 무조건 잠금처리 하고 시작!!		
		if (null != Trans_Middle_Lock)
			Trans_Middle_Lock.gameObject.SetActive(true);

		if (false == Check_Limit_Open((int)TeldetecMsgID.eNdaType.TYPE_LOCK_SIEGE_BATTLE, false))
		{
			return;
		}
			
		int iActionFlag = (int)GameDef.E_USER_ACTION_FLAG.ACTION_FLAG_FIELD_QUEST_UNLOCKING;
		bool t_Check = NrTSingleton<CUser>.Instance.GetActionFlag(iActionFlag);
		if (t_Check)	// 획득
		{
			if(null != Trans_Middle_Lock)
				Trans_Middle_Lock.gameObject.SetActive(false);
		}
		else			// 미획득
		{
			//미획득시 플래그 수행 (연출에서 처리)
			Set_Unlock_Effect(Trans_Middle_Lock, iActionFlag, 3f);
		}
	}

	/// <summary>
	/// Follows the same steps as Check_ConQuest, but for the attack area and with the PVP unlocking
	/// flag.
	/// </summary>
	public void		Check_Attack()
	{
		if (null != Trans_Right_Lock)
			Trans_Right_Lock.gameObject.SetActive(true);
		
		if (false == Check_Limit_Open((int)TeldetecMsgID.eNdaType.TYPE_PVP_OFFICIAL, false))
		{
			return;
		}
		
		int iActionFlag = (int)GameDef.E_USER_ACTION_FLAG.ACTION_FLAG_PVP_UNLOCKING;
		bool t_Check = NrTSingleton<CUser>.Instance.GetActionFlag(iActionFlag);
		if (t_Check)	// 획득
		{
			if(null != Trans_Right_Lock)
				Trans_Right_Lock.gameObject.SetActive(false);
		}
		else			// 미획득
		{
			//오버플레이시 미세하게 이동하여 연출 (보기 예제)
			Vector3 t_v3MakePos = new Vector3(Trans_Right_Lock.position.x + 0.097f, Trans_Right_Lock.position.y, 0f);
			
			//미획득시 플래그 수행 (연출에서 처리)
			Set_Unlock_Effect(Trans_Right_Lock, iActionFlag, 3f, t_v3MakePos);
		}
	}

	/// <summary>
	/// True from Set_Unlock_Effect until Coroutine_SendUnLock finishes; click handlers and Close
	/// return early while it is set.
	/// </summary>
	private	bool		m_bOnEffectStart;
	/// <summary>
	/// The most recently spawned effect, which ShakeCameraEffect shakes along with the dialog. If
	/// both areas unlock on one open, the second effect replaces the first here.
	/// </summary>
	private	GameObject	m_EffectObj;

	private	Transform	Trans_Middle_Lock;
	private UIButtonEx	Btn_Middle_Lock;
	private	Transform	Trans_Right_Lock;
	private UIButtonEx	Btn_Right_Lock;

	private void		Set_Unlock_Effect(Transform Trans_Root, int a_nActionFlag, float a_fTime)
	{
		Set_Unlock_Effect(Trans_Root, a_nActionFlag, a_fTime, Vector3.zero);
	}

	/// <summary>
	/// Spawns the unlock effect under InstantObjectManager's root, at Trans_Root's position or at
	/// a_vPos, then plays the unlock sound and starts the shake and send coroutines. A zero a_vPos
	/// means no override, so Trans_Root's position is used.
	/// </summary>
	private void		Set_Unlock_Effect(Transform Trans_Root, int a_nActionFlag, float a_fTime, Vector3 a_vPos)
	{
		m_bOnEffectStart = true;

		string effectObjPath = "Prefabs/Effects/eff_ui_selectattack_unlock";
		Vector3 makePos = Trans_Root.position;

		if (a_vPos != Vector3.zero)
		{
			makePos = a_vPos;
		}

		GameObject rootObj = InstantObjectManager.GetRoot();

		// a_fTime is passed to Make together with the position and root; the parent is then also
		// set explicitly.
		m_EffectObj = InstantObjectManager.Make(effectObjPath, makePos, a_fTime, rootObj);
		m_EffectObj.transform.parent = rootObj.transform ;
		AudioManager.Instance.PlayUI(UIObject, "ETC/UI_SFX_MENU_MODE_UNLOCK", AudioManager.ePlayType.OVERLAP);

		StartCoroutine(Coroutine_CameraShake());
		// The 2-second delay passed here does not depend on the 3-second a_fTime.
		StartCoroutine(Coroutine_SendUnLock(a_nActionFlag, 2f, Trans_Root));
	}

	/// <summary>
	/// From the start of the effect, the overlay hides after a_fTime seconds. Then, 1.2 seconds
	/// later, the guard clears and a request to set the action flag is sent. With a_fTime of 2,
	/// that is 3.2 seconds in total.
	/// </summary>
	IEnumerator		Coroutine_SendUnLock(int a_nActionFlag, float a_fTime, Transform Trans_Active)
	{
		yield return new WaitForSeconds(a_fTime);
		Trans_Active.gameObject.SetActive(false);

		yield return new WaitForSeconds(1.2f);
		m_bOnEffectStart = false;

		PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ REQ = new PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ();
		REQ.actionFlag = a_nActionFlag;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, REQ);
	}
	
	/// <summary>
	/// A light 0.02 shake runs for 2.3 seconds. At 1.8 seconds a strong 0.3 shake starts for 0.5
	/// seconds, so both end about 2.3 seconds in.
	/// </summary>
	IEnumerator		Coroutine_CameraShake()
	{
		ShakeCameraEffect(0.02f, 2.3f);
		yield return new WaitForSeconds(1.8f);
		ShakeCameraEffect(0.3f, 0.5f);
	}

	/// <summary>
	/// Uses iTween to shake the dialog object and the last effect object by the same amount on all
	/// three axes, for the given time.
	/// </summary>
	void			ShakeCameraEffect(float radious, float time)
	{
		iTween.ShakePosition(UIObject, new Vector3(radious, radious, radious), time);
		iTween.ShakePosition(m_EffectObj, new Vector3(radious, radious, radious), time);
	}
	#endregion

	#endregion
}
