/*
 * Reads the game's data tables from text files during login and fills the singleton tables with
 * their rows, as a Unity coroutine. Load first runs a fixed set of synchronous loads, several of
 * them pairs that share one table singleton and switch its mode before each file. It then walks an
 * ordered list of file, table and row-factory entries, updating the login progress bar and
 * yielding a frame now and then. File paths go through TsLoader.GetDataFilePath, both inside
 * LoadInfo and through the delegate handed to TablePvpCPU. When the list is done it signals the
 * login stage worker and opens the mode selection dialog, so that screen appears only after Load
 * has run to its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ValtaNix;

using BaseTable;
using static GameDef;

/// <summary>
/// Holds only the Load coroutine and the nested record it uses; it keeps no state of its own
/// between calls, since the loaded data lives in the NrTSingleton table instances.
/// </summary>
public static class DataLoadLoop
{
	/// <summary>
	/// Bundles what one NDataGenericLoader.Load call needs: the data file name relative to the data
	/// root, the table that receives the rows and the factory that makes a row object. Instances
	/// are built once and only read afterwards.
	/// </summary>
	private class LoadInfo
	{
		private string _filename;
		/// <summary>
		/// Target table for the rows; the list loop skips an entry whose table is null, without
		/// loading the file or reporting progress for it.
		/// </summary>
		private ITable _table;
		/// <summary>
		/// Factory the loader calls to obtain a row object; most entries construct a new one, while
		/// the generalpowerup entry returns NrGeneralPowerInfo.Singletance instead.
		/// </summary>
		private NDataGenericLoader.DataCtor _ctor;

		/// <summary>
		/// Stores the arguments as given with no checks, so a null table is accepted here and only
		/// handled later by the loop in Load.
		/// </summary>
		public LoadInfo(string filename, ITable table, NDataGenericLoader.DataCtor ctor)
		{
			_filename = filename;
			_table = table;
			_ctor = ctor;
		}

		/// <summary>
		/// Shared by every LoadInfo and passed to GetDataFilePath as its second argument; it is
		/// separate from the useMD5 flag that Load passes to NDataGenericLoader.
		/// </summary>
		static bool useFileNameMD5 = true;

		/// <summary>
		/// The path is computed on every read rather than stored, so for a failed file in the list
		/// loop it is resolved once for the load and again for the error log.
		/// </summary>
		public string FileName {get{return TsLoader.GetDataFilePath(_filename, useFileNameMD5);}}
		public ITable Table {get{return _table;}}
		public NDataGenericLoader.DataCtor Ctor {get{return _ctor;}}
	}

	/// <summary>
	/// Must be started as a coroutine, for example with StartCoroutine; calling it directly only
	/// builds the enumerator and loads nothing. Steps run in this order: text list and quest table,
	/// the mode-switched pairs and the time stat table in one frame, then the list with periodic
	/// yields, then the completion signal and the dialog.
	/// </summary>
	public static IEnumerator Load()
	{
		// Passed as the MD5 flag to every loader call in this method; LoadInfo's own
		// useFileNameMD5 governs only the path it builds.
		bool useMD5 = true;

		// Runs before any of the tables below, and its result is not checked.
		TableTextLoader.LoadTextList();
        // The quest table takes a bare path plus the flag and resolves it itself instead of going
        // through LoadInfo.
        NrTSingleton<TableQuest>.Instance.Load("ndt/quest", useMD5);

		// Stores the path function itself as a method group, not a resolved path, so TablePvpCPU
		// can build its own paths later with the same rule used here.
		NrTSingleton<TablePvpCPU>.Instance.dataPath = TsLoader.GetDataFilePath;

		// One variable is reused for each of the single loads below; each LoadInfo is consumed
		// right after it is built.
		LoadInfo tempInfo = null;

		// siege_constant.txt
		tempInfo = new LoadInfo("ndt/siege_constant.txt", NrTSingleton<TableSiegeConstant>.Instance, () => { return new NrSiegeConstant(); });
		// These single loads run back to back with no yield between them, so everything up to the
		// list loop happens in the frame in which the coroutine starts; their bool results are not
		// read.
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// pvp buildinginfo
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.RTS;
		// One TableBuildingInfo singleton takes both files. useInfoType must be set just before
		// each Load. The SIEGE load runs second, so the table is left in SIEGE mode after this
		// block.
		tempInfo = new LoadInfo("ndt/pvpbuildinginfo.txt", NrTSingleton<TableBuildingInfo>.Instance, () => { return new NrBuildingInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);
		
		// buildinginfo
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.SIEGE;
		tempInfo = new LoadInfo("ndt/buildinginfo.txt", NrTSingleton<TableBuildingInfo>.Instance, () => { return new NrBuildingInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// pvp unitinfo
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.RTS;
		// The same pattern is used for units: RTS first, then SIEGE. SIEGE is the mode that stays
		// set once both files are in.
		tempInfo = new LoadInfo("ndt/pvpunitinfo.txt", NrTSingleton<TableUnitInfo>.Instance, () => { return new NrUnitInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// unitinfo
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
		tempInfo = new LoadInfo("ndt/unitinfo.txt", NrTSingleton<TableUnitInfo>.Instance, () => { return new NrUnitInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// help_info
		NrTSingleton<TableHelpInfo>.Instance.SetHelpType(NrUnitInfoType.SIEGE);
		// Help info reverses the order used for buildings and units: SIEGE is loaded first and RTS
		// second, so this table is left in RTS mode when the method moves on.
		tempInfo = new LoadInfo("ndt/help_info.txt", NrTSingleton<TableHelpInfo>.Instance, () => { return new NrHelpInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// pvp help_info
		NrTSingleton<TableHelpInfo>.Instance.SetHelpType(NrUnitInfoType.RTS);
		tempInfo = new LoadInfo("ndt/pvp_help_info.txt", NrTSingleton<TableHelpInfo>.Instance, () => { return new NrHelpInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// pve battlepriority
		NrTSingleton<TableBattlePriority>.Instance.SetInfoType(eBattleType.SIEGE);
		// Battle priority, damage weight and magic follow the help-info order: each is set to
		// SIEGE and loaded, then set to RTS for its pvp file, leaving all three tables in RTS
		// mode.
		tempInfo = new LoadInfo("ndt/battlepriority.txt", NrTSingleton<TableBattlePriority>.Instance, () => { return new NrBattlePriorityInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// pvp battlepriority
		NrTSingleton<TableBattlePriority>.Instance.SetInfoType(eBattleType.RTS);
		tempInfo = new LoadInfo("ndt/pvpbattlepriority.txt", NrTSingleton<TableBattlePriority>.Instance, () => { return new NrBattlePriorityInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// pve damageweight
		NrTSingleton<TableDamageWeight>.Instance.SetInfoType(eBattleType.SIEGE);
		tempInfo = new LoadInfo("ndt/damageweight.txt", NrTSingleton<TableDamageWeight>.Instance, () => { return new NrDamageWeightInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// pvp damageweight
		NrTSingleton<TableDamageWeight>.Instance.SetInfoType(eBattleType.RTS);
		tempInfo = new LoadInfo("ndt/damageweight_pvp.txt", NrTSingleton<TableDamageWeight>.Instance, () => { return new NrDamageWeightInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// pve magic
		NrTSingleton<TableMagicInfo>.Instance.SetInfoType(eBattleType.SIEGE);
		tempInfo = new LoadInfo("ndt/magic.txt", NrTSingleton<TableMagicInfo>.Instance, () => { return new NrMagicInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		// pvp magic
		NrTSingleton<TableMagicInfo>.Instance.SetInfoType(eBattleType.RTS);
		// Loaded last of the magic pair, so RTS is the mode TableMagicInfo keeps after this point.
		tempInfo = new LoadInfo("ndt/pvp_magic.txt", NrTSingleton<TableMagicInfo>.Instance, () => { return new NrMagicInfo(); });
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, useMD5);

		tempInfo = new LoadInfo("ndt/pvp_time_stat.txt", NrTSingleton<TablePvpTimeStat>.Instance, () => { return new NrPvpTimeStat(); });
		// Uses the loader overload that also takes TablePvpTimeStat.UserParse, the only load in
		// this method given a parse callback next to the row factory.
		NDataGenericLoader.Load(tempInfo.FileName, tempInfo.Table, tempInfo.Ctor, TablePvpTimeStat.UserParse, useMD5);


		// Entries are loaded in the order they are added here, which is also the order in which
		// the progress bar advances.
		List<LoadInfo> loadInfoList = new List<LoadInfo>();
		// 데이터 배열
		loadInfoList.Add (new LoadInfo("ndt/palaceinfo.txt", NrTSingleton<TablePalaceInfo>.Instance, () => {return new NrPalaceInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/levexp.txt", NrTSingleton<TableLevelExpInfo>.Instance, () => {return new NrLevelExpInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/groundinfo.txt", NrTSingleton<TableGroundInfo>.Instance, () => {return new NrGroundInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/generalexp.txt", NrTSingleton<TableGeneralExp>.Instance, () => {return new NrGeneralExpInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/camp.txt", NrTSingleton<TableCampCapacity>.Instance, () => {return new NrTableCampCapacityInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/upgradeinfo.txt", NrTSingleton<TableUpgradeInfo>.Instance, () => {return new NrUpgradeInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/siegeupgradeinfo.txt", NrTSingleton<TableSiegeUpgradeInfo>.Instance, () => {return new NrSiegeUpgradeInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/gametip.txt", NrTSingleton<TableGameTip>.Instance, () => {return new NrGameTip();}));
		loadInfoList.Add(new LoadInfo("ndt/questtutorial.txt", NrTSingleton<TableQuestTutorial>.Instance, () => {return new NrQuestTutorialInfo();}));
		loadInfoList.Add (new LoadInfo("ndt/questtutorialsettings.txt", NrTSingleton<TableQuestTutorialSettings>.Instance, () => { return new NrQuestTutorialSettingsInfo(); }));
		loadInfoList.Add(new LoadInfo("ndt/achievement.txt", NrTSingleton<TableAchievementInfo>.Instance, () => {return new NrAchievementInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/achievementbasic.txt", NrTSingleton<TableAchievementBasic>.Instance, () => {return new NrAchievementBasic();}));
		loadInfoList.Add(new LoadInfo("ndt/pvp_achievement.txt", NrTSingleton<TablePvPAchievementInfo>.Instance, ()=>{return new NrPvPAchievementInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/pvp_achievementbasic.txt", NrTSingleton<TablePvPAchievementBasic>.Instance, ()=>{return new NrPvPAchievementBasic();}));
		loadInfoList.Add(new LoadInfo("ndt/day_achievement.txt", NrTSingleton<TableDayAchievementInfo>.Instance, () => {return new NrDayAchievementInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/eventinfo.txt", NrTSingleton<TableEventInfo>.Instance, () => {return new NrEventInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/help_info_cash.txt", NrTSingleton<TableHelpInfoCash>.Instance, () => {return new NrHelpInfoCash();}));
		loadInfoList.Add(new LoadInfo("ndt/audio_bgm_set.txt", NrTSingleton<TableAudioBgmSet>.Instance, () => {return new NrAudioBgmSet();}));
		loadInfoList.Add(new LoadInfo("ndt/vipinfo.txt", NrTSingleton<TableVipInfo>.Instance, () => {return new NrVipInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/hitdata.txt", NrTSingleton<TableHitInfo>.Instance, () => {return new NrHitInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/searchcost.txt", NrTSingleton<TableSearchCostInfo>.Instance, () => {return new NrSearchCostInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/prisoncamp.txt", NrTSingleton<TablePrisonCamp>.Instance, () => {return new NrPrisonCamp();}));
		loadInfoList.Add(new LoadInfo("ndt/knockbackspeed.txt", NrTSingleton<TableKnockbackSpeed>.Instance, () => {return new NrKnockbackSpeedInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/pvpmapinfo.txt", NrTSingleton<TablePvpMapInfo>.Instance, () => {return new NrPvpMapInfo();}));		
		loadInfoList.Add(new LoadInfo("ndt/pvppalace.txt", NrTSingleton<TablePvpPalaceInfo>.Instance, () => {return new NrPvpPalace();}));
		loadInfoList.Add(new LoadInfo("ndt/pvpbuilding.txt", NrTSingleton<TablePvpBuildingInfo>.Instance, () => {return new NrPvpBuilding();}));
		loadInfoList.Add(new LoadInfo("ndt/pvpunit.txt", NrTSingleton<TablePvPMakeUnitInfo>.Instance, () => {return new NrPvPMakeUnitInfo();}));	
		loadInfoList.Add(new LoadInfo("ndt/pvpfarm.txt", NrTSingleton<TablePVPFarm>.Instance, () => {return new NrTablePVPFarm();}));
		loadInfoList.Add(new LoadInfo("ndt/pvptech.txt", NrTSingleton<TablePvpTech>.Instance, () => {return new NrPvpTech();}));
		loadInfoList.Add(new LoadInfo("ndt/pvpgeneral.txt", NrTSingleton<TablePvpGeneralUnitInfo>.Instance, () => {return new NrPvpGeneralUnitInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/pvp_mmr.txt", NrTSingleton<TablePvPMMRInfo>.Instance, () => { return new NrPvPMMR(); }));
		loadInfoList.Add(new LoadInfo("ndt/protect.txt", NrTSingleton<TableProtect>.Instance, () => {return new NrTableProtectInfo();}));
		
		// Unlike the other entries, this factory does not construct with new; whatever
		// NrGeneralPowerInfo.Singletance yields is what the loader receives each time it asks for
		// a row object.
		loadInfoList.Add(new LoadInfo("ndt/generalpowerup.txt", NrTSingleton<TableGeneralPowerInfo>.Instance, () => {return NrGeneralPowerInfo.Singletance;}));
		
		loadInfoList.Add(new LoadInfo("ndt/rankinggroup.txt", NrTSingleton<TableRankingGroupInfo>.Instance, () => {return new NrRankingGroupInfo();}));
		
		loadInfoList.Add(new LoadInfo("ndt/Iteminfo.txt", NrTSingleton<TableItem>.Instance, () => {return new NrItemInfo();}));
		
		loadInfoList.Add(new LoadInfo("ndt/prefabcontrol.txt", NrTSingleton<TablePrefabControl>.Instance, () => {return new NrPrefabControlInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/buycash.txt", NrTSingleton<TableBuyCash>.Instance, () => {return new NrBuyCashInfo();}));
		
		loadInfoList.Add(new LoadInfo("ndt/npcguidecondition.txt", NrTSingleton<TableNpcGuideCondition>.Instance, () => {return new NrNpcGuideCondition();}));
		loadInfoList.Add(new LoadInfo("ndt/npcguideaction.txt", NrTSingleton<TableNpcGuideAction>.Instance, () => {return new NrNpcGuideAction();}));
		
		loadInfoList.Add(new LoadInfo("ndt/towerunit.txt", NrTSingleton<TableTowerUnitInfo>.Instance, () => {return new NrTowerUnitInfo();}));
		
		loadInfoList.Add(new LoadInfo("ndt/generalspeak.txt", NrTSingleton<TableGeneralSpeak>.Instance, () => {return new NrGeneralSpeakInfo();}));
		
		loadInfoList.Add(new LoadInfo("ndt/battlebuff.txt", NrTSingleton<TableBattleBuff>.Instance, () => {return new NrBattleBuffInfo();}));
		
		loadInfoList.Add(new LoadInfo("ndt/charaniinfo.txt", NrTSingleton<TableCharAniInfo>.Instance, () => {return new NrCharAniInfo();}));
		
		loadInfoList.Add(new LoadInfo("ndt/objectpoolcapacity.txt", NrTSingleton<TableObjectPoolCapacity>.Instance, () => {return new NrTableObjectPoolCapacityInfo();}));

		loadInfoList.Add(new LoadInfo("ndt/headuppoolcapacity.txt", NrTSingleton<TableHeadUpPoolCapacity>.Instance, () => {return new NrTableHeadUpPoolCapacityInfo();}));

		loadInfoList.Add (new LoadInfo ("ndt/palaceupgradeinfo.txt", NrTSingleton<TablePalaceUpgradeInfo>.Instance, () => {return new NrPalaceUpgradeInfo();}));
		loadInfoList.Add(new LoadInfo("ndt/uilevel.txt", NrTSingleton<TableUILevel>.Instance, () => {return new NrUILevel();}));
		loadInfoList.Add (new LoadInfo("ndt/pvp_uilevel.txt", NrTSingleton<TablePvPUILevel>.Instance, () => { return new NrPvPUILevel(); }));

		// Audio
		loadInfoList.Add(new LoadInfo("ndt/audiosourcesettings.txt", NrTSingleton<TableAudioSourceSettings>.Instance, () => {return new NrAudioSourceSettings();}));
		loadInfoList.Add(new LoadInfo("ndt/audiogroup.txt", NrTSingleton<TableAudioGroup>.Instance, () => {return new NrAudioGroup();}));
		loadInfoList.Add(new LoadInfo("ndt/audiopreload.txt", NrTSingleton<TableAudioPreLoad>.Instance, () => {return new NrAudioPreLoad();}));

		// PVP CPU 설정
		loadInfoList.Add(new LoadInfo("ndt/cpuai/pvpcpucontrol.txt", NrTSingleton<TablePvpCPU>.Instance, () => {return new NrTablePvpCpuControl(); }));

		// The quest manager singleton is filled through the same generic path as the data tables,
		// from a file in a subfolder; the folder part of the name goes to GetDataFilePath
		// unchanged.
		loadInfoList.Add(new LoadInfo("ndt/newquest/questlist.txt", NrTSingleton<QuestManager>.Instance, () => { return new NrQuestManager(); }));

		// PVP 게임팁
		loadInfoList.Add(new LoadInfo("ndt/pvp_gametip.txt", NrTSingleton<TablePvPGameTip>.Instance, () => { return new NrPvPGameTip(); }));

		// PVP EXP 관리.
		loadInfoList.Add(new LoadInfo("ndt/pvp_level_exp.txt", NrTSingleton<TablePvPLevelUp>.Instance, () => { return new NrPvPLevelUp(); }));

		loadInfoList.Add(new LoadInfo("ndt/pvp_coming_soon.txt", NrTSingleton<TablePvpComingSoon>.Instance, () => { return new NrPvpComingSoon(); }));

		// 임무(NrQuestMissionInfo)
		loadInfoList.Add(new LoadInfo("ndt/questmission.txt", NrTSingleton<TableQuestMission>.Instance, () => { return new NrQuestMissionInfo(); }));

		// 날씨
		loadInfoList.Add(new LoadInfo("ndt/pvpweather.txt", NrTSingleton<TablePvpWeather>.Instance, () => { return new NrPvpWeather(); }));
		// battle constant
		loadInfoList.Add(new LoadInfo("ndt/battle_constant.txt", NrTSingleton<TableBattleConstant>.Instance, () => { return new NrBattleConstant(); }));
		// battle unit basic
		loadInfoList.Add(new LoadInfo("ndt/pvp_unit_basic.txt", NrTSingleton<TablePvpUnitBasicInfo>.Instance, () => { return new NrPvpUnitBasicInfo(); }));

		// UI 정보들
		loadInfoList.Add(new LoadInfo("ndt/uiinfo.txt", NrTSingleton<TableUIInfo>.Instance, () => { return new NrUIInfo(); }));

		// 금칙어
		loadInfoList.Add(new LoadInfo("ndt/filtering.txt", NrTSingleton<TableFiltering>.Instance, () => { return new NrFilteringInfo(); }));

		loadInfoList.Add(new LoadInfo("ndt/googleachievement.txt", NrTSingleton<TableAchievement>.Instance, () => { return new NrAchievement(); }));
		loadInfoList.Add(new LoadInfo("ndt/googleleaderboard.txt", NrTSingleton<TableLeaderboard>.Instance, () => { return new NrLeaderboard(); }));

		loadInfoList.Add (new LoadInfo("ndt/marketinfo.txt", NrTSingleton<TableMarketInfo>.Instance, () => { return new NrMarketInfo(); }));
		loadInfoList.Add (new LoadInfo("ndt/quest_limit.txt", NrTSingleton<TableQuestLimitInfo>.Instance, () => { return new NrQuestLimitInfo(); }));

		loadInfoList.Add(new LoadInfo("ndt/colorinfo.txt", NrTSingleton<TableColorInfo>.Instance, () => { return new NrColorInfo(); }));
		loadInfoList.Add(new LoadInfo("ndt/notify_system.txt", NrTSingleton<TableNotifySystemInfo>.Instance, () => { return new NrNotifySystemInfo(); }));
		loadInfoList.Add(new LoadInfo("ndt/questreplay.txt", NrTSingleton<TableQuestReplayInfo>.Instance, () => { return new NrQuestReplay(); }));

		// usemap 정보
		loadInfoList.Add(new LoadInfo("ndt/usemap/usemapControl.txt", NrTSingleton<TableUsemapControl>.Instance, () => { return new NrTableUsemapControl(); }));

		// 첫 번째 생성 건물 정보
		loadInfoList.Add(new LoadInfo("ndt/firstbuildinginfo.txt", NrTSingleton<TableFirstBuildingInfo>.Instance, () => { return new NrFirstBuildingInfo(); }));

		// PVP UI Tutorial
		loadInfoList.Add(new LoadInfo("ndt/pvp_uitutorial.txt", NrTSingleton<TablePVPUITutorialInfo>.Instance, () => { return new NrPVPUITutorialInfo(); }));

		loadInfoList.Add(new LoadInfo("ndt/questimage.txt", NrTSingleton<TableQuestImage>.Instance, () => { return new NrQuestImage(); }));

		loadInfoList.Add (new LoadInfo("ndt/pvpcontentsinfo.txt", NrTSingleton<TablePvpContents>.Instance, () => { return new NrPvpContentsInfo(); }));

		loadInfoList.Add (new LoadInfo("ndt/guildinfo.txt", NrTSingleton<TableGuildLevelInfo>.Instance, () => { return new NrGuildLevelInfo(); }));

		// 정복전 정보
		loadInfoList.Add (new LoadInfo("ndt/conquestinfo.txt", NrTSingleton<TableConquestInfo>.Instance, () => { return new NrConquestInfo(); }));

		// 정복지 버프
		loadInfoList.Add (new LoadInfo("ndt/pvpbuffobject.txt", NrTSingleton<TablePvpBuffObject>.Instance, () => { return new NrPvpBuffObject(); }));
		
		// Contents constant
		loadInfoList.Add (new LoadInfo("ndt/contents_constant.txt", NrTSingleton<TableContentsConstant>.Instance, () => { return new NrContentsConstant(); }));
		
		// PVP Battle Reawrd
		loadInfoList.Add (new LoadInfo("ndt/pvp_battle_reward.txt", NrTSingleton<TablePvpBattleReward>.Instance, () => { return new NrTablePvpBattleReward(); }));

		// 길드 출석 보상 
		loadInfoList.Add (new LoadInfo("ndt/guild_get_point.txt", NrTSingleton<GuildGetPointInfo>.Instance, () => { return new NrGuildGetPointInfo(); }));

		loadInfoList.Add (new LoadInfo("ndt/rankingeventcaseinfo.txt", NrTSingleton<TableRankingEventInfo>.Instance, () => { return new NrRankingEventInfo(); }));
		loadInfoList.Add (new LoadInfo("ndt/rankingeventreward_base.txt", NrTSingleton<TableRankingEventReward_Base>.Instance, () => { return new NrRankingEventReward_Base(); }));
		loadInfoList.Add (new LoadInfo("ndt/rankingeventreward_ranking.txt", NrTSingleton<TableRankingEventReward_Ranking>.Instance, () => { return new NrRankingEventReward_Ranking(); }));

		// 컨텐츠 제한
		loadInfoList.Add (new LoadInfo("ndt/content_limit.txt", NrTSingleton<TableContentlimit>.Instance, () => { return new NrContentlimit(); }));

		// 공성전 특수메시지 박스
		loadInfoList.Add (new LoadInfo("ndt/special_messagebox.txt", NrTSingleton<TableSpecialMsgBox>.Instance, () => { return new NrSpecialMsgBoxInfo(); }));

		// 치트키
		loadInfoList.Add (new LoadInfo ("ndt/pvp_cheat_info.txt", NrTSingleton<TableCheatInfo>.Instance, () => { return new NrCheatInfo (); }));
		loadInfoList.Add (new LoadInfo ("ndt/pvp_cheat_set.txt", NrTSingleton<TableCheatSet>.Instance, () => { return new NrCheatSet (); }));

		// Day attendance
		loadInfoList.Add (new LoadInfo ("ndt/day_attendance.txt", NrTSingleton<TableAttendance>.Instance, () => { return new NrAttendanceInfo (); }));

		// The index doubles as the progress value and drives how often the loop yields.
		int i = 0;
		while (i < loadInfoList.Count)
		{
			LoadInfo info = loadInfoList[i];

			bool bLoad = false;
			// A null table skips the load, the progress update and the yield check, but the index
			// still advances below.
			if (info.Table != null)
			{
				// A false result is only logged and the loop carries on, so one bad file neither
				// stops the remaining files nor the completion step after the loop.
				bLoad = NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useMD5);
				if (!bLoad)
				{
					Debug.LogError ("파일 에러 : " + info.FileName);
				}

                // Reports i + 1 out of Count; with 80 entries the bar reads 1 of 80 after the
                // first file and 80 of 80 after the last. Count includes entries whose table is
                // null, so a skipped entry leaves a gap in the values reported.
                LoginProgress.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_GAMEDATA, 0, i + 1, loadInfoList.Count);

				// Yields when i is 0, 10, 20 and so on: the first break comes right after the
				// first file, then after every tenth one, letting Unity draw the updated progress
				// bar between batches.
				if ((i%10) == 0)
				{
					// Yielding null makes Unity resume the coroutine on the next frame.
					yield return null;
				}
			}
			// Incremented outside the null check so a skipped entry cannot stall the loop.
			i++;
		}

		// Reached whether or not every file loaded, since failures above are only logged.
		NrTSingleton<LoginStageWorker>.Instance.send_assetbundle_completed ();

		// Looked up by the form name "SelectMode_New" and opened only once all data tables have
		// been processed.
		SelectModeDlg dlg = UIFormManager.Instance.GetUIForm<SelectModeDlg>("SelectMode_New");
		dlg.Open();

		// The last yielded value; no code follows it, so opening the dialog is the final action
		// Load performs.
		yield return true;
	}
}
