/*
 * Holds the client's quest catalogue as a three-level tree of packages, groups and quests. The
 * tree is loaded from data files in the chain questlist → questpackage → questgroup → quest, or
 * one package at a time from server table rows. Quests are addressed by dotted codes such as
 * "012.03.005", built by MakeCode and split by the Parse helpers. Setting SelectedQuest resolves a
 * code to the cached quest object that mission events, mission text and result packets then work
 * on. StratQuest runs a chain of client-side checks before it sends a battle-enter request, Update
 * performs the battle end that BattleComplete only flags, and Completed tears down the UI, effects
 * and selection state.
 */
using System;
using System.Collections.Generic;
using Quest;
using EventTriggerSystem;
using BaseTable;

/// <summary>
/// A singleton reached through Instance; it implements the table interface so that server table
/// rows arrive through Add.
/// </summary>
public class QuestManager : NrTSingleton<QuestManager>, ValtaNix.ITable {
		/// <summary>
		/// Private, so code outside the class cannot create a second manager and must go through
		/// the singleton instance.
		/// </summary>
		private QuestManager() { }

		public bool QuestTalkSkipButtonCheck = false;
    /// <summary>
    /// Re-parsed from the selected code on every read, so it is 0 when nothing is selected or when
    /// the first part of the code fails to parse.
    /// </summary>
    public byte SelectQuestPackageKind
    {
        get { return ParseQuestPackageKind(_SelectedQuest); }
    }

    /// <summary>
    /// Only stored and returned through SetIngQuestType and GetIngQuestType; nothing else in this
    /// class branches on it.
    /// </summary>
    public enum eQuestType
    {
        QT_NONE = 0,
        QT_SIEGE,
        QT_RTS,
        QT_MAX,
    }

    private eQuestType m_eQuestType;

    /// <summary>
    /// Looks up a contents-constant row by integer id (the E_OPEN_LIMIT_TYPE values) and returns
    /// the quest code held in that row. A missing row is logged and yields an empty string, which
    /// the Parse helpers turn into kinds 0, 0, 0.
    /// </summary>
    public string Get_OpenLimitNum(int e_type)
    {
        NrContentsConstant e = TableContentsConstant.Instance.Get(e_type);
        if (e == null)
        {
            NDebug.LogError("NrContentsConstant is null");
            return string.Empty;
        }
        return e.quest_num;
    }

    public byte SelectQuestGroupKind
    {
        get { return ParseQuestGroupKind(_SelectedQuest); }
    }

    public short SelectQuestKind
    {
        get { return ParseQuestKind(_SelectedQuest); }
    }

    #region public Variables
    /// <summary>
    /// Shared state: PreCondtionInfo is passed to every IsEnable and precondition-text call, and
    /// MissionInfo holds the mission counters of the selected quest.
    /// </summary>
    public QuestTutorial TutorialInfo = new QuestTutorial();
    public QuestPreCondition PreCondtionInfo = new QuestPreCondition();
    public QuestMission MissionInfo = new QuestMission();
    #endregion

    #region private Variables
    /// <summary>
    /// Maps each package kind to its loaded package. A package read again with the same kind
    /// replaces the earlier entry.
    /// </summary>
    private Dictionary<byte, QuestPackage> _QuestPackageList = new Dictionary<byte, QuestPackage>();
    /// <summary>
    /// Package kinds in file or arrival order; every loop over packages walks this list.
    /// ReadQuestList and AddQuestinfo append without checking, so the same kind can appear more
    /// than once.
    /// </summary>
    private List<byte> _QuestPacketLine = new List<byte>();
    #endregion

    #region public functions

    /// <summary>
    /// Receives the previous code in Completed just before the selection is cleared, so callers can
    /// still tell which quest ended.
    /// </summary>
    public string PrevSelectedQuest = string.Empty;

    public string SelectedQuest
    {
        get { return _SelectedQuest; }
        // An empty code clears the cached quest. Otherwise the code is split, for example
        // "012.03.005" into 12, 3 and 5, and looked up, giving null if that quest is unknown. A
        // code without a positive quest part, such as "012.03", changes the string but leaves the
        // earlier cached quest in place.
        set
        {
            _SelectedQuest = value;

            if (string.IsNullOrEmpty(_SelectedQuest))
            {
                _SelectedQuestInfo = null;
            }
            else
            {
                byte packageKind = ParseQuestPackageKind(_SelectedQuest);
                byte groupKind = ParseQuestGroupKind(_SelectedQuest);
                short questKind = ParseQuestKind(_SelectedQuest);

                if (questKind > 0)
                {
                    _SelectedQuestInfo = GetQuest(packageKind, groupKind, questKind);
                }
            }
        }
    }

    public Quest.Quest SelectQuestInfo
    {
        get { return _SelectedQuestInfo; }
    }

	/// <summary>
	/// True as soon as any package kind has been recorded, even if that package's files later
	/// failed to read.
	/// </summary>
	public bool IsLoadData {
		get {
			return _QuestPacketLine.Count > 0 ? true : false;
		}
	}



	#region NISServer Packet Event 처리
	/// <summary>
	/// NISServer의 특정 Table을 가리키는 Packet을 처리합니다.
	/// </summary>
	public void Add(ValtaNix.ISetRow isr)
	{
		// Only NrQuestManager rows are accepted; any other row type is logged and ignored.
		NrQuestManager tmTemp = isr as NrQuestManager;

		if (tmTemp != null) {
            AddQuestinfo(tmTemp);
		}
		else {
			UnityEngine.Debug.LogError("NrKnNrQuestManagerockbackSpeedInfo cast error!");
		}
	}
	#endregion

    /// <summary>
    /// Records the package kind, then loads its files with the flag set to true, which sends every
    /// file of this package through the MonoPatch helper instead of the text-file path.
    /// </summary>
    void AddQuestinfo(NrQuestManager info)
    {
        _QuestPacketLine.Add(info.QuestPackageKind);
        LoadPackage(info.QuestPackageKind, true);
    }

    #region ReadInfo

    /// <summary>
    /// Reads column 0 of each row in the "[Table]" section as a package kind. If the section is
    /// missing, nothing is appended and Load then has no packages to visit.
    /// </summary>
    void ReadQuestList(ValtaNix.NDataReader dr)
    {
        // [Table] ...
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        byte packageKind = 0;

        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            row.GetColumn(0, ref packageKind);
            _QuestPacketLine.Add(packageKind);
        }
    }

    /// <summary>
    /// A Kind of 0 means the file did not yield a package; that case is logged and returns null,
    /// which stops LoadPackage from loading groups. A valid package replaces any earlier one with
    /// the same kind.
    /// </summary>
    QuestPackage ReadPackageInfo(ValtaNix.NDataReader dr)
    {
        QuestPackage qpi = QuestPackage.ReadData(dr);

        if (qpi.Kind > 0)
        {
            if (_QuestPackageList.ContainsKey(qpi.Kind))
            {
                _QuestPackageList.Remove(qpi.Kind);
            }

            _QuestPackageList.Add(qpi.Kind, qpi);

            return qpi;
        }

        NDebug.LogWarning("[Quest] Read Fail - {0}", dr.FileName);
        return null;
    }

    /// <summary>
    /// Same replace-on-reload rule as for packages, applied within the given package. A zero Kind
    /// is logged and returns null, so no quest file is read for that group.
    /// </summary>
    QuestGroup ReadGroupInfo(QuestPackage package, ValtaNix.NDataReader dr)
    {
        QuestGroup qgi = QuestGroup.ReadData(dr);

        if (qgi.Kind > 0)
        {
            if (package.IsVaildGroup(qgi.Kind))
            {
                package.RemoveGroup(qgi.Kind);
            }

            package.AddGroup(qgi.Kind, qgi);

            return qgi;
        }

        NDebug.LogWarning("[Quest] Read Fail - {0}", dr.FileName);
        return null;
    }
    #endregion

    /// <summary>
    /// Builds a reader from one of two sources. With isNDT false, "ndt/" and ".txt" are wrapped
    /// around the path, which is then resolved by TsLoader. With isNDT true, the bare path is
    /// handed to the MonoPatch helper, which fills the reader by reference.
    /// </summary>
    ValtaNix.NDataReader GetNDTtoNData(string filePath,bool isNDT)
    {
        ValtaNix.NDataReader dr = new ValtaNix.NDataReader();
        dr.UseMD5 = true;

        if (isNDT == false)
        {
            // Callers already pass paths that start with "ndt/", so the list file becomes
            // "ndt/ndt/newquest/questlist.txt" before TsLoader resolves it.
            string filePath1 = string.Format("ndt/{0}{1}",filePath, ".txt");
            string filename = TsLoader.GetDataFilePath(filePath1, dr.UseMD5);
            // On a failed load the empty reader is still returned; the readers below then find no
            // section or a zero Kind and log a warning.
            if(!dr.Load(filename))
            {
                return dr;
            }
        }
        else
        {
            MonoPatch.Helper_TxtToGameData(filePath,ref dr);
        }

        return dr;
    }

    #region LoadInfo
    /// <summary>
    /// Reads the package list, then loads every listed package, which in turn loads its groups and
    /// their quests. The kind list is not cleared first, so a second call appends the kinds again
    /// while the dictionary entries are replaced.
    /// </summary>
    public void Load(bool IsNdt_Text)
    {
        string filePath = string.Format("ndt/{0}/questlist", _QuestResourcePath);
        UnityEngine.Debug.LogWarning(filePath);
        ValtaNix.NDataReader dr = GetNDTtoNData(filePath,IsNdt_Text);

        ReadQuestList(dr);

        foreach (byte packagekind in _QuestPacketLine)
        {
            LoadPackage(packagekind,IsNdt_Text);
        }
    }

    /// <summary>
    /// Defaults to the text-file source.
    /// </summary>
    public void Load()
    {
        Load(false);
    }

    void LoadPackage(byte packagekind,bool IsNdt_Text)
    {
        // For kind 12 the folder is "ndt/newquest/012" and the file is
        // "ndt/newquest/012/questpackage_012".
        string filePathFolder = string.Format("ndt/{0}/{1:000}", _QuestResourcePath, packagekind);
        string filePath = string.Format("{0}/questpackage_{1:000}", filePathFolder, packagekind);

        ValtaNix.NDataReader dr = GetNDTtoNData(filePath,IsNdt_Text);

        QuestPackage pi = ReadPackageInfo(dr);

        if (pi != null)
        {
            // Groups are loaded in the order of the package's own group list. The kind passed on
            // is the one read from the file, not the requested one.
            foreach (byte groupkind in pi.QuestGroupLine)
            {
                LoadGroup(filePathFolder, pi.Kind, groupkind,IsNdt_Text);
            }
        }
    }

    void LoadGroup(string path, byte packagekind, byte groupkind, bool IsNdt_Text)
    {
        // Package 12, group 3 gives ".../questgroup_012.03".
        string filePath = string.Format("{0}/questgroup_{1:000}.{2:00}", path, packagekind, groupkind);

        ValtaNix.NDataReader dr = GetNDTtoNData(filePath,IsNdt_Text);

        // Fetches the package just stored by ReadPackageInfo; if it is absent, the group file is
        // read but discarded.
        QuestPackage qp = GetPackage(packagekind);

        if (qp != null)
        {
            QuestGroup qg = ReadGroupInfo(qp, dr);

            if (qg != null)
            {
                // Uses the group kind read from the file, so the quest file that is opened follows
                // the file contents.
                LoadQuest(path, packagekind, qg.Kind,IsNdt_Text);
            }
        }
    }

    public void LoadQuest(string path, byte packagekind, byte groupkind, bool IsNdt_Text)
    {
      
        // "00#" and "0#" pad like "000" and "00", so package 12, group 3 gives ".../quest_012.03".
        string filePath = string.Format("{0}/quest_{1:00#}.{2:0#}", path, packagekind, groupkind);
        
        ValtaNix.NDataReader dr = GetNDTtoNData(filePath,IsNdt_Text);
        
        // If the group is unknown, the reader is discarded and no quests are added.
        QuestGroup qg = GetGroup(packagekind, groupkind);

        if (qg != null)
        {
            qg.ReadQuest(dr);
        }
    }
    #endregion

    /// <summary>
    /// An unknown package counts as not complete.
    /// </summary>
    public bool IsQuestPackageComplete(byte packagekind)
    {
        QuestPackage qp = GetPackage(packagekind);

        if (qp == null)
        {
            return false;
        }

        return qp.IsComplete();
    }

    public bool IsQuestGroupComplete(byte packagekind, byte groupkind)
    {
        QuestGroup qg = GetGroup(packagekind, groupkind);

        if (qg == null)
        {
            return false;
        }

        return qg.IsComplete();
    }

    /// <summary>
    /// An unknown quest is logged and the call does nothing.
    /// </summary>
    public void SetComplete(byte packagekind, byte groupkind, short questkind, bool completed)
    {
        Quest.Quest quest = GetQuest(packagekind, groupkind, questkind);

        if (quest == null)
        {
            UnityEngine.Debug.LogWarning( string.Format("DevComment2014/1/3/QuestManager/SetComplete/ "));
            return;
        }
        quest.Completed = completed;
    }

    /// <summary>
    /// Unknown quests count as not complete, so checks against missing data fail closed.
    /// </summary>
    public bool IsComplete(byte packagekind, byte groupkind, short questkind)
    {
        Quest.Quest quest = GetQuest(packagekind, groupkind, questkind);

        if (quest == null)
        {
            return false;
        }

        return quest.IsComplete();
    }

    /// <summary>
    /// Resolves an open-limit id to the quest code stored in the contents table, then tests that
    /// quest; a missing row gives kinds 0, 0, 0.
    /// </summary>
    public bool IsComplete(int ndtkind)
    {
        string strQuestNumber = Get_OpenLimitNum(ndtkind);
        return IsComplete(strQuestNumber);
    }

    public bool IsComplete(string a_strQuestPackage)
    {
        byte packageKind = ParseQuestPackageKind(a_strQuestPackage);
        byte groupKind = ParseQuestGroupKind(a_strQuestPackage);
        short questKind = ParseQuestKind(a_strQuestPackage);

        return IsComplete(packageKind, groupKind, questKind);
    }

   

    /// <summary>
    /// Evaluated against the shared PreCondtionInfo, so the result depends on whatever state has
    /// been written there.
    /// </summary>
    public bool IsQuestGroupEnable(byte packagekind, byte groupkind)
    {
        QuestGroup qg = GetGroup(packagekind, groupkind);

        if (qg == null)
        {
            return false;
        }

        return qg.IsEnable(PreCondtionInfo);
    }

    /// <summary>
    /// A quest is enabled only if its group is enabled and the quest's own conditions also pass.
    /// </summary>
    public bool IsQuesetEnable(byte packagekind, byte groupkind, short questkind)
    {
        if (!IsQuestGroupEnable(packagekind, groupkind))
        {
            return false;
        }

        Quest.Quest quest = GetQuest(packagekind, groupkind, questkind);

        if (quest == null)
        {
            return false;
        }

        return quest.IsEnable(PreCondtionInfo);
    }

    /// <summary>
    /// Overwrites all three taken amounts at once; an unknown quest is ignored.
    /// </summary>
    public void SetTakenResources(byte packagekind, byte groupkind, short questkind, int rice, int tree, int star)
    {
        Quest.Quest quest = GetQuest(packagekind, groupkind, questkind);

        if (quest == null)
        {
            return;
        }

        quest.TakeRice = rice;
        quest.TakeTree = tree;
        quest.TakeStar = star;
    }

    /// <summary>
    /// These getters return 0 for an unknown quest, which is indistinguishable from a stored 0.
    /// </summary>
    public int GetTakenRice(byte packagekind, byte groupkind, short questkind)
    {
        Quest.Quest quest = GetQuest(packagekind, groupkind, questkind);

        if (quest == null)
        {
            return 0;
        }

        return quest.TakeRice;
    }

    public int GetTakenTree(byte packagekind, byte groupkind, short questkind)
    {
        Quest.Quest quest = GetQuest(packagekind, groupkind, questkind);

        if (quest == null)
        {
            return 0;
        }

        return quest.TakeTree;
    }

    public int GetTakenStart(byte packagekind, byte groupkind, short questkind)
    {
        Quest.Quest quest = GetQuest(packagekind, groupkind, questkind);

        if (quest == null)
        {
            return 0;
        }

        return quest.TakeStar;
    }

    /// <summary>
    /// Does nothing without a selected quest. Every mission whose condition matches the event gets
    /// its counter raised by the amount CountData derives from the event data. The local flag
    /// latches true once any mission reports clear.
    /// </summary>
    public void OnMissionEvent(QuestMission.MISSION condition, params int[] data)
    {
        if (_SelectedQuestInfo == null)
        {
            return;
        }

        bool isMissionClear = false;

        for (int i = 0; i < _SelectedQuestInfo.GetMissionCount(); i++)
        {
            QuestMissionData qmd = _SelectedQuestInfo.GetMission(i);

            if (qmd.Condition == condition)
            {
                bool isMissionclear = MissionInfo.AddMissionCount(qmd, qmd.CountData(data));

                if (!isMissionClear && isMissionClear != isMissionclear)
                {
                    isMissionClear = isMissionclear;
                }
            }
        }
    }

    /// <summary>
    /// True only when every mission of the selected quest verifies against its counter, and also
    /// true for a quest with no missions. Unlike OnMissionEvent there is no null check, so a quest
    /// must be selected.
    /// </summary>
    public bool IsMissionComplete()
    {
        for (int i = 0; i < _SelectedQuestInfo.GetMissionCount(); i++)
        {
            QuestMissionData qmd = _SelectedQuestInfo.GetMission(i);

            if (!qmd.Verify(MissionInfo.MissionCount(qmd)))
            {
                return false;
            }
        }
        return true;
    }

    #region 튜토리얼
    /// <summary>
    /// 유닛 생산 누적 카운트
    /// </summary>
    private Dictionary<int, int> UserStartBuildingCount = new Dictionary<int,int>();
    /// <summary>
    /// Per-kind counter that starts at 1 on first use; Completed clears it only after RTS battles.
    /// </summary>
    public void AddStartBuildingCount(int kind)
    {
        if (!UserStartBuildingCount.ContainsKey(kind))
        {
            UserStartBuildingCount.Add(kind, 1);
        }
        else
        {
            UserStartBuildingCount[kind]++;
        }
    }
    public int GetStartBuidingCount(int kind)
    {
        if (UserStartBuildingCount.ContainsKey(kind))
        {
            return UserStartBuildingCount[kind];
        }
        return 0;
    }

    #endregion

    /// <summary>
    /// Tears down a finished quest in a fixed order. Triggers are deactivated while SelectedQuest
    /// still holds the code; the code is copied to PrevSelectedQuest before it is cleared; mission
    /// counts, spawned objects and tutorial state are then reset.
    /// </summary>
    public void Completed()
    {
        CTerritoryBuilding tSelectBuilding = CTerritory.Instance.GetSelectedBuilding();
        if (tSelectBuilding != null && tSelectBuilding.buildingObj != null)
        {
            TSelectBuildingManager.Instance.CancleSelectBuilding();
        }

        // Uses the code still held in SelectedQuest, so this must run before the selection is
        // cleared below.
        EventTriggerManager.Instance.SetActive(QuestManager.Instance.SelectedQuest, false);

        if (BattleRoomViewer.IsRTS)
        {
            BattleRoomViewer.Instance.ResetMakeTimeInfo();
            UserStartBuildingCount.Clear();
            GlobalFunc.GetCamera().SetCameraLock(false);
        }

        UIFormManager.Instance.CloseUIForm<QuestTalkDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<QuestScrollDlg>(string.Empty);
       
        TutorialInfo.RestoreUIState();
        QuestManager.Instance.TutorialInfo.HideFinger();

        UIFormManager.Instance.CloseUIForm<QuestLabelDlg>(string.Empty);

        BattleRoom.Pause(false);

        PrevSelectedQuest = SelectedQuest;

        // Going through the setter also nulls the cached quest, so OnMissionEvent and
        // CurrentMissionComment become no-ops until a new selection is made.
        SelectedQuest = string.Empty;
    
        MissionInfo.MissionCountClear();

        Remove_All_Obj();

		TutorialInfo.QuestStep = 0;
		CQuestTrigger.Instance.Init();
		TutorialInfo.ClearUnitInfo();

        TutorialInfo.IsEnablePickBuilding = true;
        TutorialInfo.IsEnablePickGround = true;
        TutorialInfo.IsUnitDBUpdate = true;
		TutorialInfo.IsShowDropPos = false;
        // Clearing the flag drops any BattleEnd still pending from BattleComplete.
        _BattleEnd = false;
    }

    /// <summary>
    /// 캠페인 전투의 조건 달성 
    /// </summary>
    public void Update()
    {
        // Tutorial and triggers are ticked first and the loop event is fired next, so any trigger
        // reaction happens before the deferred battle end below.
        TutorialInfo.Update();
        EventTriggerManager.Instance.Update();

        EventTriggerManager.Instance.OnEvent(typeof(Event_Loop));

        if (_BattleEnd)
        {
            BattleEnd();
        }
    }

    /// <summary>
    /// Reports the end to the simulator's battle room when simulator integration is on, otherwise
    /// to the normal battle room. The flag is cleared so the call happens once per BattleComplete.
    /// </summary>
    public void BattleEnd()
	{
        if( ! GlobalFunc.IsSimulatorIntegration())
            NrTSingleton<BattleRoom>.Instance.QuestBattleEnd();
        else SimBattleStage.battleRoom.QuestBattleComplete();

		_BattleEnd = false;
	}

    /// <summary>
    /// Set by BattleComplete and consumed by Update, which defers the battle-room call to the next
    /// Update.
    /// </summary>
    bool _BattleEnd = false;

    /// <summary>
    /// Fires the battle-end event first so triggers can react. If the missions are not all
    /// verified, the quest's triggers are deactivated; the flag then makes the next Update call
    /// BattleEnd.
    /// </summary>
    public void BattleComplete()
    {
        //전투종료
        EventTriggerManager.Instance.OnEvent(typeof(Event_BattleEnd));
        //전투이탈시
        if (!(IsMissionComplete()))
        {
            EventTriggerSystem.EventTriggerManager.Instance.SetActive(QuestManager.Instance.SelectedQuest, false);
        }

        _BattleEnd = true;
    }

    public void SendComplete(byte packagekind, byte groupkind, short questkind)
    {
        // Identifies the quest by its three kinds; the server side decides what completion means.
        PROTOCOL.GAME.GS_QUEST_COMPLETE_REQ req = new PROTOCOL.GAME.GS_QUEST_COMPLETE_REQ();

        req.QuestPackageKind = packagekind;
        req.QuestGroupKind = groupkind;
        req.QuestKind = questkind;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_COMPLETE_REQ, req);
    }

    //캠페인 배틀 클라이언트 자체 저장
    public void SendResult_CampainBattle(byte complete)
    {
        NrTSingleton<CAutoRelogin>.Instance.SetActivity(true);

        UnityEngine.Debug.Log("캠페인 결과값을 저장합니다");
        UnityEngine.PlayerPrefs.SetInt("Complete_Quest_BeforeDisconnect", 0);
        UnityEngine.PlayerPrefs.SetString("Complete_Quest_UID", string.Format("{0}",CUser.Instance.UID));
        UnityEngine.PlayerPrefs.SetString("Complete_Quest_Number", _SelectedQuest);
        UnityEngine.PlayerPrefs.SetInt("Complete_Quest_Status", (int)complete);
        UnityEngine.PlayerPrefs.Save();

        PROTOCOL.GAME.GS_QUEST_BATTLE_RESULT_SET_REQ req = new PROTOCOL.GAME.GS_QUEST_BATTLE_RESULT_SET_REQ();

        req.TakeRice = 0;
        req.TakeTree = 0;
        req.BuildingDestroyRate = 0;
        req.Complete = complete;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BATTLE_RESULT_SET_REQ, req);
    }

    /// <summary>
    /// Loads the triggers for the code and activates them under the same code that Completed and
    /// BattleComplete later deactivate.
    /// </summary>
    public void LoadEventTrigger(string questcode)
    {
        EventTriggerManager.Instance.Load(questcode, true);
        EventTriggerManager.Instance.SetActive(questcode, true);
    }

    /// <summary>
    /// Builds one line per mission of the selected quest, with its text filled from the live
    /// counter. Each line is wrapped as "[rrggbb]text[-]": white while unmet and green once Verify
    /// passes.
    /// </summary>
    public string CurrentMissionComment()
    {
        Quest.Quest quest = _SelectedQuestInfo;

        if (quest == null)
        {
            return string.Empty;
        }

        string comment_all = string.Empty;
        string comment = string.Empty;

        for (int i = 0; i < quest.GetMissionCount(); i++)
        {
            QuestMissionData qmd = quest.GetMission(i);

            if (qmd == null)
            {
                continue;
            }

            int count = 0;

            if (_SelectedQuestInfo == quest)
            {
                count = MissionInfo.MissionCount(qmd);
            }

            comment = qmd.Comment(count);


            string color = "ffffff";
            if (qmd.Verify(count))
            {
                color = "4eff33";
            }

            comment = string.Format("[{0}]{1}[-]", color, comment);

            if (!string.IsNullOrEmpty(comment))
            {
                if (!string.IsNullOrEmpty(comment_all))
                {
                    // Lines are joined with CRLF and no trailing separator, for example
                    // "[ffffff]A[-]\r\n[4eff33]B[-]" for two missions.
                    comment_all += "\r\n";
                }

                comment_all += comment;
            }
        }

        return comment_all;
    }

    /// <summary>
    /// Like CurrentMissionComment, but for any quest: texts are filled with a count of 0 and not
    /// colored, and empty texts are skipped.
    /// </summary>
    public string MissionComment(byte packagekind, byte groupkind, short questkind)
    {
        Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(packagekind, groupkind, questkind);

        if (quest == null)
        {
            return string.Empty;
        }

        string comment_all = string.Empty;
        string comment = string.Empty;

        for (int i = 0; i < quest.GetMissionCount(); i++)
        {
            QuestMissionData qmd = quest.GetMission(i);

            if (qmd == null)
            {
                continue;
            }

            comment = qmd.Comment(0);

            if (!string.IsNullOrEmpty(comment))
            {
                if (!string.IsNullOrEmpty(comment_all))
                {
                    comment_all += "\r\n";
                }

                comment_all += comment;
            }
        }

        return comment_all;
    }

    /// <summary>
    /// Text for each precondition, evaluated against PreCondtionInfo; empty texts are left out and
    /// the rest are joined with CRLF.
    /// </summary>
    public string PreConditionComment(byte packagekind, byte groupkind, short questkind)
    {
        Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(packagekind, groupkind, questkind);

        if (quest == null)
            return string.Empty;

        string comment_All = string.Empty;
        string comment = string.Empty;

        for (int i = 0; i < quest.GetPreConditionCount(); i++)
        {
            comment = quest.PreConditionComment(i, PreCondtionInfo);

            if (!string.IsNullOrEmpty(comment))
            {
                if (!string.IsNullOrEmpty(comment_All))
                {
                    comment_All += "\r\n";
                }

                comment_All += comment;
            }
        }

        return comment_All;
    }
    #endregion

    #region public Data Access function
    /// <summary>
    /// Ignores a kind that already exists. Otherwise it adds to the dictionary and the ordered list
    /// together, so each kind appears once through this path.
    /// </summary>
    public void AddAPackage(byte packagekind, QuestPackage package)
    {
        if (!_QuestPackageList.ContainsKey(packagekind))
        {
            _QuestPackageList.Add(packagekind, package);

            _QuestPacketLine.Add(packagekind);
        }
    }

    public int GetPackageCount()
    {
        return _QuestPacketLine.Count;
    }

    /// <summary>
    /// The index must lie in [0, GetPackageCount()); List indexing throws outside that range.
    /// </summary>
    public byte GetPackageKindByIndex(int index)
    {
        return _QuestPacketLine[index];
    }

    /// <summary>
    /// Every lookup goes through here, so a missing package makes the group and quest lookups
    /// return null as well.
    /// </summary>
    public QuestPackage GetPackage(byte packagekind)
    {
        if (_QuestPackageList.ContainsKey(packagekind))
        {
            return _QuestPackageList[packagekind];
        }

        return null;
    }

    public QuestGroup GetGroup(byte packagekind, byte groupkind)
    {
        QuestPackage package = GetPackage(packagekind);

        if (package == null)
        {
            return null;
        }

        return package.GetGroup(groupkind);
    }

    public Quest.Quest GetQuest(byte packagekind, byte groupkind, short questkind)
    {
        QuestGroup group = GetGroup(packagekind, groupkind);

        if (group == null)
        {
            return null;
        }

        return group.GetQuest(questkind);
    }

    /// <summary>
    /// An unknown group returns 0, which is also the first position. An unknown quest in a known
    /// group gives -1 from IndexOf.
    /// </summary>
    public int GetQuestLineIndexByQuestKind(byte packagekind, byte groupkind, short questkind)
    {
        QuestGroup group = GetGroup(packagekind, groupkind);
        if (group == null)
        {
            return 0;
        }

        return group.QuestLine.IndexOf(questkind);
    }

    /// <summary>
    /// An unknown group gives -1; an index outside the quest line throws.
    /// </summary>
    public short GetQuestKindByIndex(byte packagekind, byte groupkind, int questlineindex)
    {
        QuestGroup group = GetGroup(packagekind, groupkind);

        if (group == null)
        {
            return -1;
        }

        return group.QuestLine[questlineindex];
    }
    #endregion

    /// <summary>
    /// Sums TakeStar over every quest of every listed package, skipping kind 0 and missing
    /// packages, groups or quests. A kind listed twice is counted twice.
    /// </summary>
    public int GetTotalTakeStar()
    {
        int totalCount = 0;

        for (int i = 0; i < GetPackageCount(); ++i)
        {
            byte packageKind = GetPackageKindByIndex(i);

            if (packageKind <= 0)
                continue;

            QuestPackage qp = GetPackage(packageKind);

            if (qp == null)
                continue;

            for (int j = 0; j < qp.GetQuestGroupCount(); ++j)
            {
                byte groupKind = qp.GetQuestGroupKindByIndex(j);

                QuestGroup qg = qp.GetGroup(groupKind);

                if (qg == null)
                    continue;

                for (int k = 0; k < qg.GetQuestCount(); ++k)
                {
                    short questKind = qg.GetQuestKindByIndex(k);

                    Quest.Quest quest = qg.GetQuest(questKind);

                    if (quest == null)
                        continue;

                    totalCount += quest.TakeStar;
                }
            }
        }

        return totalCount;
    }

    #region private functions
    /// <summary>
    /// The code string behind SelectedQuest; an empty string means no selection.
    /// </summary>
    private string _SelectedQuest = string.Empty;
    /// <summary>
    /// Cached result of the lookup done in the SelectedQuest setter.
    /// </summary>
    private Quest.Quest _SelectedQuestInfo;

    #endregion

    #region public functions
    /// <summary>
    /// The parameter hides the field of the same name, so the code passed in is used, not the
    /// current selection. The quest must exist. The result is reward minus taken, floored at 0: 500
    /// − 120 gives 380, and 100 − 150 gives 0.
    /// </summary>
    public long GetQuestRewardResource(string _SelectedQuest)
    {
        byte PackageKind = ParseQuestPackageKind(_SelectedQuest);
        byte GroupKind = ParseQuestGroupKind(_SelectedQuest);
        short QuestKind = ParseQuestKind(_SelectedQuest);

        Quest.Quest quest = GetQuest(PackageKind, GroupKind, QuestKind);

        int LastRewardRice = quest.RewardRice - quest.TakeRice;

		LastRewardRice = LastRewardRice >= 0 ? LastRewardRice : 0;


        return LastRewardRice;
    }

    
    #endregion

    /// <summary>
    /// These team accessors read index TeamNum of the quest's per-team arrays. The code must name a
    /// loaded quest and TeamNum must be within the array.
    /// </summary>
    public int GetQuest_TeamNum(string _SelectedQuest, int TeamNum)
    {
        byte PackageKind = ParseQuestPackageKind(_SelectedQuest);
        byte GroupKind = ParseQuestGroupKind(_SelectedQuest);
        short QuestKind = ParseQuestKind(_SelectedQuest);

        Quest.Quest quest = GetQuest(PackageKind, GroupKind, QuestKind);

        return quest.Team[TeamNum];
    }

    public int GetQuest_TeamRice(string _SelectedQuest, int TeamNum)
    {

        byte PackageKind = ParseQuestPackageKind(_SelectedQuest);
        byte GroupKind = ParseQuestGroupKind(_SelectedQuest);
        short QuestKind = ParseQuestKind(_SelectedQuest);

        Quest.Quest quest = GetQuest(PackageKind, GroupKind, QuestKind);

        return quest.Rice_Team[TeamNum];
    }

    public string GetQuest_TeamNickName(string _SelectedQuest, int TeamNum)
    {
        byte PackageKind = ParseQuestPackageKind(_SelectedQuest);
        byte GroupKind = ParseQuestGroupKind(_SelectedQuest);
        short QuestKind = ParseQuestKind(_SelectedQuest);

        Quest.Quest quest = GetQuest(PackageKind, GroupKind, QuestKind);

        return quest.NickName_Team[TeamNum];
    }

    public int GetQuest_TeamNation(string _SelectedQuest, int TeamNum)
    {
        byte PackageKind = ParseQuestPackageKind(_SelectedQuest);
        byte GroupKind = ParseQuestGroupKind(_SelectedQuest);
        short QuestKind = ParseQuestKind(_SelectedQuest);

        Quest.Quest quest = GetQuest(PackageKind, GroupKind, QuestKind);

        return quest.Nation[TeamNum];
    }
    #region static functions
    /// <summary>
    /// Zero-pads to 3, 2 and 3 digits: (12, 3, 5) gives "012.03.005", which the Parse helpers split
    /// back into 12, 3 and 5.
    /// </summary>
    public static string MakeCode(byte packagekind, byte groupkind, short questkind)
    {
        return string.Format("{0:000}.{1:00}.{2:000}", packagekind, groupkind, questkind);
    }

    /// <summary>
    /// Takes the first dot-separated part. Text that does not parse, or a value above 255 such as
    /// "300.01.001", is logged and returns 0.
    /// </summary>
    public static byte ParseQuestPackageKind(string QuestCode)
    {
        if (string.IsNullOrEmpty(QuestCode))
        {
            return 0;
        }

        string[] split = QuestCode.Split('.');

		string value = string.Empty;
		if( split.Length >= 1 ) {
			value = split[0];
		}
		else {
			value = QuestCode;
		}

        byte kind = 0;



        try
        {
            kind = byte.Parse(value);
        }
        catch
        {
            NDebug.LogError("[Quest] Parse QuestPackage Error : {0}", QuestCode);
        }

        return kind;
    }

    /// <summary>
    /// Same as IsComplete(string).
    /// </summary>
    public bool IsQuestComplete(string strQuestNum)
    {
        byte packageKind = ParseQuestPackageKind(strQuestNum);
        byte groupKind = ParseQuestGroupKind(strQuestNum);
        short questKind = ParseQuestKind(strQuestNum);

        return IsComplete(packageKind, groupKind, questKind);
    }

    /// <summary>
    /// Returns 0 without logging when the code has fewer than two parts; "012" gives 0, and
    /// "012.03.005" gives 3.
    /// </summary>
    public static byte ParseQuestGroupKind(string QuestCode)
    {
        if (string.IsNullOrEmpty(QuestCode))
        {
            return 0;
        }

        string[] split = QuestCode.Split('.');

        if (split.Length < 2)
        {
            return 0;
        }

        byte kind = 0;

        try
        {
            kind = byte.Parse(split[1]);
        }
        catch
        {
            NDebug.LogError("[Quest] Parse QuestGroup Error : {0}", QuestCode);
        }

        return kind;
    }

    /// <summary>
    /// The third part is parsed as a short; "012.03" gives 0 without logging.
    /// </summary>
    public static short ParseQuestKind(string QuestCode)
    {
        if (string.IsNullOrEmpty(QuestCode))
        {
            return 0;
        }

        string[] split = QuestCode.Split('.');

        if (split.Length < 3)
        {
            return 0;
        }

        short kind = 0;

        try
        {
            kind = short.Parse(split[2]);
        }
        catch
        {
            NDebug.LogError("[Quest] Parse QuestKind Error : {0}", QuestCode);
        }

        return kind;
    }

    public static byte ParseQuestStartEnd(string QuestCode)
    {
        if (string.IsNullOrEmpty(QuestCode))
            return 0;

        string[] split = QuestCode.Split('.');

        if (split.Length < 4)
        {
            return 0;
        }

        byte kind = 0;

        try
        {
            kind = byte.Parse(split[3]);
        }
        catch
        {
            NDebug.LogError("[Quest] Parse QuestKind Error : {0}", QuestCode);
        }

        return kind;
    }
    #endregion

    #region MiniMap EffectObj

    /// <summary>
    /// Minimap effect objects registered by callers; Remove_MiniMap_EffectObj destroys them and
    /// empties the list.
    /// </summary>
    List<UnityEngine.GameObject> MiniMapEffectObjList = new List<UnityEngine.GameObject>();

    public void Add_MiniMap_EffectObj(UnityEngine.GameObject obj)
    {
        MiniMapEffectObjList.Add(obj);
    }

    public void Remove_MiniMap_EffectObj()
    {
        for (int i = 0; i < MiniMapEffectObjList.Count; i++)
        {
            UnityEngine.GameObject.Destroy(MiniMapEffectObjList[i]);
        }
        MiniMapEffectObjList.Clear();
    }
    #endregion

    #region 필드상에 이펙트 나오게하기
    List<UnityEngine.GameObject> EffectObjList = new List<UnityEngine.GameObject>();
    public void AddEffectObj(UnityEngine.GameObject obj)
    {
        EffectObjList.Add(obj);
    }

    /// <summary>
    /// Matches objects whose position, truncated to int, has x equal to x and z equal to y. These
    /// go back through InstantObjectManager.Remove under pref rather than being destroyed directly.
    /// </summary>
    public void RemoveEffectObj(string pref, int x, int y)
    {
        for (int i = 0; i < EffectObjList.Count; i++)
        {
            if ((int)EffectObjList[i].transform.position.x == x)
            {
                if ((int)EffectObjList[i].transform.position.z == y)
                {
                    InstantObjectManager.Remove(pref, EffectObjList[i]);
                    EffectObjList.Remove(EffectObjList[i]);
                }
            }
        }

    }

    /// <summary>
    /// Destroys every tracked field effect directly, not through InstantObjectManager, and then
    /// empties the list.
    /// </summary>
    public void RemoveAllEffectObj()
    {
        for (int i = 0; i < EffectObjList.Count; i++)
        {
            UnityEngine.GameObject.Destroy(EffectObjList[i]);
        }
        EffectObjList.Clear();
    }
    #endregion

    #region 화살표나 UI 이펙트 나오게하기
    List<UnityEngine.GameObject> UI_EffectObjList = new List<UnityEngine.GameObject>();
    public void Add_UI_EffectObj(UnityEngine.GameObject obj)
    {
        UI_EffectObjList.Add(obj);
    }

    public void Remove_UI_EffectObj()
    {
        for (int i = 0; i < UI_EffectObjList.Count; i++)
        {
            UnityEngine.GameObject.Destroy(UI_EffectObjList[i]);
        }

        UI_EffectObjList.Clear();
    }
    #endregion

    #region 모두 삭제
    /// <summary>
    /// Also empties the unit-limit list, so Completed resets unit restrictions along with the
    /// effects.
    /// </summary>
    public void Remove_All_Obj()
    {
        Remove_UI_EffectObj();
        RemoveAllEffectObj();
        Remove_MiniMap_EffectObj();
        SelectLimitListClear();
    }
    #endregion


    #region 유닛 생산,업그레이드 제한
    /// <summary>
    /// Unit kinds with no duplicates, kept by the Contains checks in add and remove.
    /// </summary>
    List<int> SelectLimitList = new List<int>();
    public void AddSelectLimitUnit(int _kind)
    {
        if (!SelectLimitList.Contains(_kind))
        {
            SelectLimitList.Add(_kind);
        }
    }

    public void RemoveSelectLimitUnit(int _kind)
    {
        if (SelectLimitList.Contains(_kind))
        {
            SelectLimitList.Remove(_kind);
        }
    }

    public void SelectLimitListClear()
    {
        SelectLimitList.Clear();
    }

    /// <summary>
    /// Returns the live list, so changes made by a caller alter this manager's state.
    /// </summary>
    public List<int> GetSelectLimitList()
    {
        return SelectLimitList;
    }
    #endregion

    /// <summary>
    /// The numeric values are row ids passed to TableContentsConstant.Get, for example
    /// E_SOLDIER_LIMIT in StratQuest.
    /// </summary>
    public enum E_OPEN_LIMIT_TYPE
    {
        E_NONE,
        E_RANKINGBATTLE_OPEN = 10000,         // 랭킹전 게임시작이 가능한 정도의 타입(자유전투 클리어포함)
        E_FREEBATTLE_OPEN = 10001,            // 자유전투 게임시작이 가능한 정도의 타입(4-6스테이지 클리어포함)
        E_CAMPAIGN_TUTO_END = 10002,          // 캠페인전투 튜토리얼을 종료2-4 초반스테이지 종료시
        E_ASK_NO_SIGEMODE = 10003,            // 포위전 모드로 보낼지 말지 물어보는 시점
        E_ADVICE_SIEGEMODE = 10004,           // 포위전 모드로 접속시 튜토리얼을 하도록 권장하는 팝업을 띄워주는 시점
        E_ADVICE_PVPMODE = 10005,             // 랭킹전 모드로 접속시 튜토리얼을 하도록 권장하는 팝업을 띄워주는 시점
		E_TUTO_FREE_START = 10008,			  // 튜토리얼 완료 후 자유 전투  시작 하도록 권장하는 팝업을 띄워주는 시점

        E_ATTACK_OPEN = 30000,                // 컨텐츠 : 출정 게임을 시작할 수 있는 상태
        E_CONQUEST_OPEN = 40000,              // 컨텐츠 : 공략 게임을 시작할 수 있는 상태
		E_RETRY_SHOW = 50000,				  // 컨텐츠 : 출전 재도전하기를 활성화 해줄 시점
		E_SOLDIER_LIMIT = 60000,
        E_END,
    }

    #region RTS 튜토리얼 관련 함수
    /// <summary>
    /// Package kinds form three disjoint ranges: 11 is the RTS tutorial, above 11 is RTS campaign
    /// and below 11 is siege.
    /// </summary>
    public bool IsRTS_Tutorial(int PackageKind)
    {
        if (PackageKind == 11)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The parameterless forms test the current selection. With nothing selected the kind parses to
    /// 0, so IsSIEGE() is true and the two RTS checks are false.
    /// </summary>
    public bool IsRTS_Tutorial()
    {
        if (ParseQuestPackageKind(_SelectedQuest) == 11)
        {
            return true;
        }

        return false;
    }

    public bool IsRTS_Campaign(int PackageKind)
    {
        if (PackageKind > 11 )
        {
            return true;
        }

        return false;
    }

    public bool IsRTS_Campaign()
    {
        if (ParseQuestPackageKind(_SelectedQuest) > 11 )
        {
            return true;
        }

        return false;
    }

    public bool IsSIEGE(int PackageKind)
    {
        if (PackageKind < 11)
        {
            return true;
        }

        return false;
    }

    public bool IsSIEGE()
    {

        if (ParseQuestPackageKind(_SelectedQuest) < 11)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans the quests of packages in the requested mode for a unit reward that maps to
    /// generalKind with unit Type 2. resultQuestKind is raised by 1 for each quest visited, on top
    /// of the caller's value. Passing 0 with a match in the third quest visited gives 3.
    /// </summary>
    public void GetQuestRewardGeneralInfo(int generalKind ,ref int resultPackageKind, ref int resultQuestKind, BaseTable.NrUnitInfoType eInfoType )
    {
        bool ret = false;

        for (int i = 0; i < GetPackageCount(); ++i)
        {
            byte packageKind = GetPackageKindByIndex(i);
            // Assigned before the mode filter, so on exit it holds the package where the match was
            // found, or the last listed kind if there is no match.
            resultPackageKind = (int)packageKind;

            if (eInfoType == BaseTable.NrUnitInfoType.RTS)
            {
                if (IsRTS_Campaign(packageKind) == false)
                    continue;
            }
            else
            {
                if (IsSIEGE(packageKind) == false)
                    continue;
            }


            QuestPackage qp = GetPackage(packageKind);

            if (qp == null)
                continue;

            for (int j = 0; j < qp.GetQuestGroupCount(); ++j)
            {
                byte groupKind = qp.GetQuestGroupKindByIndex(j);
                if (groupKind <= 0)
                    continue;

                QuestGroup qg = qp.GetGroup(groupKind);

                if (qg == null)
                    continue;

                for (int k = 0; k < qg.GetQuestCount(); ++k)
                {
                    short questKind = qg.GetQuestKindByIndex(k);
                    if (questKind <= 0 )
                        continue;

                    Quest.Quest quest = qg.GetQuest(questKind);

                    if (quest == null)
                        continue;

                    resultQuestKind = resultQuestKind + 1;

                    QuestReward[] arrqr = quest.FindReward(QuestReward.QUESTREWARD.UNIT);

                    foreach (QuestReward qr in arrqr)
                    {
                        if (qr == null)
                            continue;

                        int generalKindTemp = TableUnitInfo.Instance.FindKindByCode(qr.Param1, eInfoType);
                        BaseTable.NrUnitInfo info = TableUnitInfo.Instance.Get(generalKindTemp, eInfoType);

                        if (info == null)
                            continue;

                        if (info.Type != 2 )   // 장군
                            continue;

                        if (generalKindTemp == generalKind)
                            ret = true;

                        if (ret)
                            break;
                    }

                    if (ret)
                        break;
                }

                if (ret)
                    break;
            }

            if (ret)
                break;
        }
    }

    /// <summary>
    /// Stores the mode for later reads through GetIngQuestType.
    /// </summary>
    public void SetIngQuestType(eQuestType eType)
    {
        m_eQuestType = eType;
    }

    public eQuestType GetIngQuestType()
    {
        return m_eQuestType;
    
    }

    #endregion

    #region 실행
    /// <summary>
    /// Checks run in order: the quest exists, then tutorial quests skip all other checks, then the
    /// quest is enabled, then its cooldown, story limits, rice space on siege, and the soldier
    /// limit. Each failure shows a message and returns without sending.
    /// </summary>
    public void StratQuest(byte PackageKind, byte GroupKind, short QuestKind)
    {
        Quest.Quest quest = GetQuest(PackageKind, GroupKind, QuestKind);

        if (quest == null)
        {
            string str = string.Empty;
            str = ValtaNix.NTextManager.Instance.GetText("System", 269);
            GlobalFunc.SetSystemMessage(str, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }

		

		if ( TutorialInfo.IsTutorial( PackageKind, GroupKind, QuestKind ) || IsRTS_Tutorial((byte)PackageKind )) {
			send_quest_battle_enter_req( PackageKind, GroupKind, QuestKind );
			return;
		}

        // 열려있는 여부
        if (!QuestManager.Instance.IsQuesetEnable(quest.PackageKind, quest.GroupKind, quest.Kind))
        {
            string str = string.Empty;
            str = ValtaNix.NTextManager.Instance.GetText("System", 268);
            GlobalFunc.SetSystemMessage(str, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }

        // 캠페인 하루 공격 제한^^
        long completetime = (IsSIEGE() == true ? NrTSingleton<CUser>.Instance.SiegeQuestCompleteTime : NrTSingleton<CUser>.Instance.PvpQuestCompleteTime);
        long nowtime = PublicMethod.GetDueDay(0);

        if (quest.CoolTime > nowtime - completetime)
        {
            if (quest.IsComplete() == false)
            {
                // With CoolTime 3600 and an elapsed 1000, leftTime is 2600. The cost is derived
                // from that, and the cash prompt's yes handler sends the cooldown-complete
                // request.
                long leftTime = quest.CoolTime - (nowtime - completetime);
                int RuleZem = GlobalFunc.GetCostZemFromQuestCoomTime(leftTime);

                string BODY = ValtaNix.NTextManager.Instance.GetText("Interface", 1140);
                string toBODY = ValtaNix.NTextManager.Instance.GetText("Interface", "1139");

                string messagebody = string.Format("{0}\r\n{1}", BODY, toBODY);
                string Title = ValtaNix.NTextManager.Instance.GetText("Interface", "776");
                NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(on_quest_cooltime_complete_yes), null, Title, messagebody, RuleZem, null);
                return;
            }
        }

        // 스토리 재확인
        if (!IsPossiblePlay(PackageKind, GroupKind, QuestKind))
        {
            NDebug.Log("---- QuetsManager.StartQuest() : Story Limit!!!");
            return;
        }

        // 보상 으로 받을 양식이 들어올 공간이 있는지 확인
        if (IsSIEGE())
        {
            // With a reward of 500 and 100 already taken, 400 remains. With 900 held and a maximum
            // of 1000, 900 + 400 > 1000, so msgvalue is 400 − 100 = 300, the overflow shown to the
            // player.
            int rewardvalue = quest.RewardRice - quest.TakeRice;
            int count = CTerritory.Instance.GetRice();
            int maxValue = CTerritory.Instance.GetMaxResource(GameDef.eResourceType.Rice);
            int msgvalue = rewardvalue - (maxValue - count);

            if (count + rewardvalue > maxValue)
            {
                string answer_remain = string.Format("{0:N0}", msgvalue);
                GlobalFunc.SetSystemMessage(4, string.Empty, answer_remain);
                return;
            }
        }


        // True once the quest named by the E_SOLDIER_LIMIT constant is complete; a missing row
        // leaves it false.
        bool b_CampainComplete = false;
        NrContentsConstant e = TableContentsConstant.Instance.Get((int)QuestManager.E_OPEN_LIMIT_TYPE.E_SOLDIER_LIMIT);
        if (e != null)
        {
            if (QuestManager.Instance.IsQuestComplete(e.quest_num))
            {
                b_CampainComplete = true;
            }
        }

		// 캠페인 자원 병사 수 제한
        int UnitTotalCount = CTerritory.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.CAVALRY);
        // Blocks siege quests when cavalry capacity is below 20 after that quest is done; 20 is
        // also substituted into the message.
        if (20 > UnitTotalCount)
        {
            if (IsSIEGE() && b_CampainComplete)
            {
                string text = ValtaNix.NTextManager.Instance.GetText("System", "105");
                string answer_remain = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref answer_remain, text, "param", 20);
                GlobalFunc.SetSystemMessage(answer_remain, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
                return;
            }
        }

        send_quest_battle_enter_req(PackageKind, GroupKind, QuestKind);
    }

	void send_quest_battle_enter_req( byte PackageKind, byte GroupKind, short QuestKind )
	{
		PROTOCOL.GAME.GS_QUEST_BATTLE_ENTER_REQ msgReq = new PROTOCOL.GAME.GS_QUEST_BATTLE_ENTER_REQ();

		msgReq.QuestPackageKind = PackageKind;
		msgReq.QuestGroupKind = GroupKind;
		msgReq.QuestKind = QuestKind;

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BATTLE_ENTER_REQ, msgReq);
	}

	/// <summary>
	/// Ignores userdata and sends the current selection's kinds, so the selection must still be the
	/// quest the prompt was raised for.
	/// </summary>
	void on_quest_cooltime_complete_yes( string userdata )
	{
		PROTOCOL.GAME.GS_QUEST_COOLTIME_COMPLETE_REQ msgRequest = new PROTOCOL.GAME.GS_QUEST_COOLTIME_COMPLETE_REQ();

		msgRequest.QuestPackageKind = SelectQuestPackageKind;
		msgRequest.QuestGroupKind = SelectQuestGroupKind;
		msgRequest.QuestKind = SelectQuestKind;

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_COOLTIME_COMPLETE_REQ, msgRequest);
	}

    /// <summary>
    /// Completed quests always pass. Otherwise a limit row keyed by the quest code is read, and no
    /// row means no limit. The row's code chooses what to measure: building max level, unit count,
    /// item count or general level. If the measured value is below param2, a message is shown and
    /// the check fails.
    /// </summary>
    bool IsPossiblePlay(byte PackageKind, byte GroupKind, short QuestKind)
    {
        if ( IsComplete(PackageKind, GroupKind, QuestKind ) )
        {
            return true;
        }

        // Same "012.03.005" format as MakeCode.
        string QuestNum = string.Format("{0}.{1}.{2}", PackageKind.ToString("000"), GroupKind.ToString("00"), QuestKind.ToString("000"));

        int count = 0;
        string name = string.Empty;

        NrQuestLimitInfo LimitInfo = TableQuestLimitInfo.Instance.Get(QuestNum);

        if (LimitInfo == null)
        {
            return true;
        }
        else if (LimitInfo.code == "building")
        {
            //Index를 변경할 건물의 종류에 맞게 
            int Index = TableBuildingInfo.Instance.FindBuildingKIndByCode(LimitInfo.param1, BaseTable.NrBuildingInfoType.NORMAL);
            name = TableBuildingInfo.Instance.Get(Index, BaseTable.NrBuildingInfoType.NORMAL).Name;
            count = CTerritory.Instance.GetBuildingMaxLevel(Index);
        }
        else if (LimitInfo.code == "unit")
        {
            int Index = TableUnitInfo.Instance.FindKindByCode(LimitInfo.param1, BaseTable.NrUnitInfoType.NORMAL);
            name = TableUnitInfo.Instance.Get(Index, BaseTable.NrUnitInfoType.NORMAL).Name;
            count = CTerritory.Instance.GetUnitCount(Index);
        }
        else if (LimitInfo.code == "item")
        {
            int Index = TableItem.Instance.FindKindByCode(LimitInfo.param1);
            name = TableItem.Instance.Get(Index, 1).ITEM_NAME;
            count = Inventory.Instance.GetItemKindNum(Index);
        }
        else if (LimitInfo.code == "general") //general은 유닛의 종류와 동일하게 검색한다.
        {
            int Index = TableUnitInfo.Instance.FindKindByCode(LimitInfo.param1, BaseTable.NrUnitInfoType.NORMAL);
            name = TableUnitInfo.Instance.Get(Index, BaseTable.NrUnitInfoType.NORMAL).Name;
            count = CTerritory.Instance.GetUnitLevel(Index);
        }
        else
        {
            // An unknown code leaves count at 0, so any positive param2 blocks the quest.
            UnityEngine.Debug.LogError("Error!! code : " + LimitInfo.code);
        }

        if (count < LimitInfo.param2)
        {
            string TextlimitComment = ValtaNix.NTextManager.Instance.GetText(LimitInfo.text_type, LimitInfo.text_id);
            string TemplimitComment = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref TemplimitComment, TextlimitComment, "param", name, "num", LimitInfo.param2);

            // "none" in these fields means no title, atlas or sprite, and is turned into an empty
            // string.
            string Title = (LimitInfo.sub_text_type == "none" ? string.Empty : ValtaNix.NTextManager.Instance.GetText(LimitInfo.sub_text_type, LimitInfo.sub_text_id));
            string AtlasName = (LimitInfo.atlas_name == "none" ? string.Empty : LimitInfo.atlas_name );
            string SpriteName = (LimitInfo.sprite_name == "none" ? string.Empty : LimitInfo.sprite_name );

            GlobalFunc.SetSystemMessage(TemplimitComment, Title, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0, string.Empty, SpriteName, AtlasName);
            return false;
        }

        return true;
    }

    #endregion

    #region 모든 정보 지우기
    /// <summary>
    /// Resets the completed flag and the taken amounts of every loaded quest. Package 0, group 0 is
    /// handled first because package 0 need not be in the ordered list. The loaded data and the
    /// current selection are kept.
    /// </summary>
    public void Clear()
    {
        NDebug.Log("---- GetPackageCount() = {0}", GetPackageCount());
        QuestGroup group = GetGroup(0, 0);
        if (group != null)
        {
            for (int i = 0; i < group.GetQuestCount(); i++)
            {
                short questkind = group.GetQuestKindByIndex(i);
                Quest.Quest quest = group.GetQuest(questkind);

                if (quest == null)
                {
                    continue;
                }

                SetComplete(0, 0, questkind, false);
                SetTakenResources(0, 0, questkind, 0, 0, 0);
            }
        }

        for (int i = 0; i < GetPackageCount(); ++i)
        {
            byte packageKind = GetPackageKindByIndex(i);

            if (0 > packageKind)
                continue;

            QuestPackage qp = GetPackage(packageKind);

            if (qp == null)
                continue;

            for (int j = 0; j < qp.GetQuestGroupCount(); ++j)
            {
                byte groupKind = qp.GetQuestGroupKindByIndex(j);

                QuestGroup qg = qp.GetGroup(groupKind);

                if (qg == null)
                    continue;

                for (int k = 0; k < qg.GetQuestCount(); ++k)
                {
                    short questKind = qg.GetQuestKindByIndex(k);

                    Quest.Quest quest = qg.GetQuest(questKind);

                    if (quest == null)
                        continue;

                    SetComplete(packageKind, groupKind, questKind, false);
                    SetTakenResources(packageKind, groupKind, questKind, 0, 0, 0);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Folder under "ndt/" from which every quest list, package, group and quest file is loaded.
    /// </summary>
    private string _QuestResourcePath = string.Format("newquest");
}
