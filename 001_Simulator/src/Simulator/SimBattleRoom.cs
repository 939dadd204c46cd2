using System;
using System.Collections.Generic;
using UnityEngine;
using BaseTable;
using NavMeshPlus.Plugin;
using RoadPointSystem;

namespace Simulator
{
	/// <summary>
	/// The room of one simulated battle: its players and teams, its map (nav grid, cells, road
	/// points) and its units, stepped one fixed frame at a time by the Simulator. Everything it
	/// draws comes from simRandom, so the same messages give the same battle on every machine.
	/// </summary>
	public class SimBattleRoom
	{
		public enum eType
		{
			NORMAL = 0,		// 약탈 (plunder siege)
			/// <summary>
			/// The numbers SimBattleStage passes in SimInitData; the stage and the simulator name
			/// some of them twice (the stage: SIEGE, GUILD_SIEGE, PVE, QUEST).
			/// </summary>
			SIEGE = NORMAL,
			SIEGE_GUILD = 1,
			GUILD_SIEGE = SIEGE_GUILD,
			SIEGE_QUEST = 2,
			PVE = SIEGE_QUEST,
			PVP = 3,
			PVP_QUEST = 4,
			QUEST = PVP_QUEST,
			GAME_HELP_RTS = 5,
			USEMAP = 7,
			CONQUEST = 10,
			HUNT,
			DEFENSE,
			PVP_PRACTICE,
			PVP10,
			PVP_ROTATE,
			eTUTORIAL_RTS,
			ONLY_BASE,
			COC,
			sim_2Team,
			E_BATTLEROOM_NORMAL,
			E_BATTLEROOM_HIVE,
			E_BATTLEROOM_DESTROY,
			NONE,
			/// <summary>
			/// The PvP (RTS) field, as the stage names it when it opens the PvP main dialog.
			/// </summary>
			FIELD = PVP,
			/// <summary>
			/// Room types the screens test for that no room is made as.
			/// </summary>
			PVP2 = NONE + 1,
			MAIN_QUEST_BATTLE,
			Catch,
			Station,
			FOREST,
			DUMMY,
			BATTLE_OF_COMRADES,
			COMPETITION,
			DOOM,
			NEXUS,
			GVG,
			GRADE_PVP_ATTACK,
		}

		public enum eBattleType
		{
			NONE = 0,
			SIEGE,
			RTS,
			USEMAP,
			/// <summary>
			/// The PvP battle, as the screens name it: a PvP room's BattleType (its players play
			/// in teams, FORCE_3VS3 or FORCE_2VS2).
			/// </summary>
			BT_PVP = RTS,
			PVP_TEAM = RTS,
			/// <summary> The PvP battle as the battle's buildings (TBuildingObj) name it. </summary>
			ADVENTURE = RTS,
			/// <summary>
			/// Modes the screens test for that no room of this build is made as.
			/// </summary>
			NORMAL_TERRITORY = USEMAP + 1,
			NATION_TERRITORY,
			BT_1x1,
			BT_100x100,
			TYPE_DUMMY_START,
			TYPE_DUMMY_ATTACK,
			SOLO,
			Solo = SOLO,
			PVE_R,
			BOSSRAID,
			PVP_SOLO,
		}

		/// <summary>
		/// A resource site of an RTS map: where it is, the rice field on it and how much rice it
		/// has left.
		/// </summary>
		public class MultiPos
		{
			public Vector3 pos;
			public BattleUnit rice;
			public int riceCnt;
		}

		/// <summary>
		/// A sight given for a time to a player's team over a place (custom maps, attacks from the
		/// fog).
		/// </summary>
		class MapRevealer
		{
			public long uid;
			public int teamID;
			public Vector3 pos;
			public float endTime;
			public int sight;
		}

		const float ROUND = 1000f;

		public ISimBattleViewer simBattleViewer;
		public Simulator simulator;
		public WellRandom.Random simRandom;
		public Func<ISimUnitViewer> _UnitViewerCtor;
		public Action<float> CallBackUseMapUpdate;

		public BattleAIBehaviour AIbehavior = new BattleAIBehaviour(0);
		public BattleBulletManager bulletMgr;
		public BattleWeather battleWeather;
		public BattleCheat battleCheat;
		public CellManager cellManager;
		public RoadPointMain RPMain;
		public List<HuntRecord> HuntRecordList = new List<HuntRecord>();

		public int RoomID;
		public long ChiefUID;
		public long plunderID;
		public short MapUnique;
		public short PvPMapIndex;
		public bool IsSoloPlay;
		public bool dbgMode;
		public int WinScore;
		public int LoseScore;
		public int PossibleResurceTotal;
		public bool PossibleResourceNotify;
		public string DefNickName = string.Empty;
		public int TargetRankingGroup;
		public int winTeam = -1;
		public int recentsyncframe = -1;
		public bool dbgStopAiBattleUnit;
		public bool dbgStopAiMoveTo;
		public Action<BattlePlayer, int> callBackAddPlayer;
		public Action<int, float> callBackChangeBreakPoint;
		public Action<float> callBackUpdate;

		eType type;
		int totPlunderResource;
		int bonusResource;
		public bool isDefenseMode;
		float siegePlayTime;
		string mapUniqueName;
		int ownRice;

		NavGridService navService;
		UnitList unitList = new UnitList();
		Dictionary<long, BattlePlayer> playerDic = new Dictionary<long, BattlePlayer>();
		List<BattlePlayer> playerList = new List<BattlePlayer>();
		Dictionary<int, BattleTeam> teamDic = new Dictionary<int, BattleTeam>();
		Dictionary<long, int> campCapacity = new Dictionary<long, int>();
		Dictionary<int, BattleUnit> buildingPos = new Dictionary<int, BattleUnit>();
		List<MultiPos> multiPosList = new List<MultiPos>();
		List<MapRevealer> revealerList = new List<MapRevealer>();
		List<short[,]> teamSight = new List<short[,]>();
		List<bool[,]> teamExploreSight = new List<bool[,]>();
		List<bool[,]> sightTable = new List<bool[,]>();
		BreakPoint breakPoint = new BreakPoint();
		List<int> hashList = new List<int>();
		List<Action> pendingCreates = new List<Action>();
		// The map's objects are made (CreateDefenseBuildingObject): a building comes in at once.
		bool mapObjectsCreated;

		short lastUnitID;
		int dbgFogSightTeamID = -1;
		float elapsedTime;
		int simFrame;
		float readyWaitTime;
		bool isBattleRun;
		bool isEndGame;
		bool isUnitDrop;
		int simMessageCount;
		float lastSecPlayTime;

		public SimBattleRoom(ISimBattleViewer viewer, int roomID, long chiefUID, eType type, int totPlunderResource, int bonusResource,
			bool isDefenseMode, byte pvpBattleType, float siegePlayTime, long defenseUid, string mapUniqueName, int possibleResourceTotal, int ownRice)
		{
			simBattleViewer = viewer;
			RoomID = roomID;
			ChiefUID = chiefUID;
			this.type = type;
			this.totPlunderResource = totPlunderResource;
			this.bonusResource = bonusResource;
			this.isDefenseMode = isDefenseMode;
			this.siegePlayTime = siegePlayTime;
			this.mapUniqueName = mapUniqueName;
			PossibleResurceTotal = possibleResourceTotal;
			this.ownRice = ownRice;

			cellManager = new CellManager(this);
			bulletMgr = new BattleBulletManager(this);
		}

		#region properties
		public eType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// SIEGE, RTS or USEMAP, from the room type.
		/// </summary>
		public eBattleType BattleType
		{
			get
			{
				switch (GameDef.GetBattleType(type))
				{
				case GameDef.eBattleType.RTS: return eBattleType.RTS;
				case GameDef.eBattleType.USEMAP: return eBattleType.USEMAP;
				default: return eBattleType.SIEGE;
				}
			}
		}

		public float ElapsedTime { get { return elapsedTime; } }
		public float ELAPSEDTIME { get { return elapsedTime; } }
		public int SimFrame { get { return simFrame; } }
		public int SIMFRAME { get { return simFrame; } }
		public NavGridService NavService { get { return navService; } }
		public CellManager CellManager { get { return cellManager; } }
		public bool IsEndGame { get { return isEndGame; } }
		public bool IsBattleEnd { get { return isEndGame; } }
		public bool IsBattleRun { get { return isBattleRun; } }

		/// <summary>
		/// A hunt ends when either team has no living unit left.
		/// </summary>
		public bool IsHuntEndGame
		{
			get { return isEndGame || CountLiveUnits(0, true) == 0 || CountLiveUnits(1, true) == 0; }
		}
		#endregion

		#region setup
		public void SetDelegationFromSim(WellRandom.Random random)
		{
			simRandom = random;
		}

		public void InitCallback(Func<ISimUnitViewer> unitViewerCtor)
		{
			_UnitViewerCtor = unitViewerCtor;
		}

		/// <summary>
		/// Takes the nav grid of the loaded scene and the road points; returns a hash of the map's
		/// cells, so client and server can tell they play the same map.
		/// </summary>
		public int LoadMap(NavGridService service, RoadPointMain rpMain)
		{
			navService = service;
			RPMain = rpMain;
			if (RPMain != null)
				RPMain.SetNavService(service);
			cellManager.LoadCellAtb(service);
			unitList.SetUnitDivide(service);
			InitSight();
			battleWeather = new BattleWeather(this, MapUnique);
			battleCheat = new BattleCheat(this, mapUniqueName);

			int hash = service.GetSize();
			for (int y = 0; y < service.GetSize(); y++)
			{
				for (int x = 0; x < service.GetSize(); x++)
				{
					GridCell cell = service.GetCell(x, y);
					hash = hash * 31 + (cell == null ? 0 : cell.weight * 65536 + cell.flag);
				}
			}
			return hash;
		}

		/// <summary>
		/// The server reads the map from its tile file (Ndt/@server/tileinfo_{mapUnique}: id,
		/// width, height, then a MAPCELLATB word per cell) and the road points of the map.
		/// </summary>
		public int LoadMap4Server(short mapUnique)
		{
			TextAsset tileData = Resources.Load(string.Format("Ndt/@server/tileinfo_{0}", mapUnique)) as TextAsset;
			if (tileData == null)
			{
				MPLOG.LogServerError(string.Format("load map error. mapUnique:{0}", mapUnique));
				return 0;
			}
			GridCells cells = new GridCells();
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(tileData.bytes)))
			{
				br.ReadInt32();
				int width = br.ReadInt32();
				int height = br.ReadInt32();
				ushort[] atb = new ushort[width * height];
				for (int i = 0; i < atb.Length; i++)
					atb[i] = br.ReadUInt16();
				cells.LoadTileAtb(width, atb);
			}
			RoadPointMain rpMain = new RoadPointMain();
			rpMain.InitRoadPointServer(mapUnique);
			return LoadMap(new NavGridService(cells, 16), rpMain.hasRoadPoints() ? rpMain : null);
		}

		/// <summary>
		/// One sight list per team (two teams, or one per custom map group), and the round sight
		/// masks of radius 0 to 20.
		/// </summary>
		void InitSight()
		{
			int size = navService.GetSize();
			teamSight.Clear();
			teamExploreSight.Clear();
			for (int i = 0; i < 8; i++)
			{
				teamSight.Add(new short[size, size]);
				teamExploreSight.Add(new bool[size, size]);
			}
			sightTable.Clear();
			for (int r = 0; r <= 20; r++)
			{
				bool[,] mask = new bool[r * 2 + 1, r * 2 + 1];
				for (int i = -r; i < r; i++)
					for (int j = -r; j < r; j++)
						mask[i + r, j + r] = i * i + j * j <= r * r;
				sightTable.Add(mask);
			}
		}

		public void AddPlayer(long uid, string name, int palacelevel, BattlePlayer.eType playertype, BattleTeam.eTeamType teamtype, int teamid, int nation,
			string ainame, int general_kind, List<PVP_REINFORCEMENT_INFO> reinforcementInfo, long startgold, float siege_general_cooltime)
		{
			if (playerDic.ContainsKey(uid))
				return;

			BattlePlayer player = new BattlePlayer(uid, name, palacelevel, playertype, nation, startgold, this, ainame, reinforcementInfo, general_kind);
			player.teamID = teamid;
			playerDic.Add(uid, player);
			playerList.Add(player);

			BattleTeam team;
			if (!teamDic.TryGetValue(teamid, out team))
			{
				team = new BattleTeam(teamid, teamtype);
				teamDic.Add(teamid, team);
			}
			team.AddPlayer(player);
			unitList.AddPlayer(uid, teamid);
			if (callBackAddPlayer != null)
				callBackAddPlayer(player, teamid);
		}

		/// <summary>
		/// After all players are in: sets each player's drop limit refill and the break points of
		/// the defence buildings to come.
		/// </summary>
		public void InitAfterSetting()
		{
			for (int i = 0; i < playerList.Count; i++)
				playerList[i].InitUpgrade();
		}

		/// <summary>
		/// The map is loaded: a real-time battle runs from here (a siege from the first drop).
		/// </summary>
		public void OnStageLoadCompleted()
		{
			readyWaitTime = elapsedTime;
			if (BattleType == eBattleType.RTS)
				StartBattle();
		}

		/// <summary>
		/// Builds the map's objects that the setup messages named (buildings, natural objects,
		/// rice fields): they wait for the map, which the client loads after those messages.
		/// Then the defender's camps get their unit deployer, keyed by the camp's building id, as the
		/// server's camp units name it (a camp's drop looks its building id up from its unit id).
		/// </summary>
		public void CreateDefenseBuildingObject()
		{
			List<Action> creates = new List<Action>(pendingCreates);
			pendingCreates.Clear();
			mapObjectsCreated = true;
			for (int i = 0; i < creates.Count; i++)
				creates[i]();

			BattlePlayer defense = GetDefensePlayer();
			if (defense == null)
				return;
			List<CampUnitDeplyer_CampInfo> campinfo = new List<CampUnitDeplyer_CampInfo>();
			foreach (BattleUnit unit in GetUserUnitList(defense.uid))
			{
				if (GameDef.IsCamp(unit.Kind))
					campinfo.Add(new CampUnitDeplyer_CampInfo(unit.IDX, unit.Kind));
			}
			defense.CreateDefenseUnitDeployer(campinfo, simRandom);
		}

		public void StartBattle()
		{
			if (!isBattleRun)
				readyWaitTime = elapsedTime;
			isBattleRun = true;
			simBattleViewer.StartBattle();
		}

		public void SiegeGuildStartBattle()
		{
			StartBattle();
			simBattleViewer.SiegeGuildBattleTimeStartBattle();
		}

		public void ResetReadyWaitTime()
		{
			readyWaitTime = elapsedTime;
		}

		public void SetUnitDrop(bool drop)
		{
			isUnitDrop = drop;
			if (drop && !isBattleRun)
				StartBattle();
		}

		public bool GetUnitDrop()
		{
			return isUnitDrop;
		}

		/// <summary>
		/// True until the first unit is dropped.
		/// </summary>
		public bool IsFirstUnitDrop
		{
			get { return !isUnitDrop; }
		}

		/// <summary>
		/// Seconds left of the siege's play time.
		/// </summary>
		public float LeftPlayTime
		{
			get
			{
				float playTime = siegePlayTime > 0 ? siegePlayTime : GameDef.PLAYTIME_SEC;
				return Math.Max(0f, playTime - lastSecPlayTime);
			}
		}

		public void QuestBattleComplete()
		{
			simBattleViewer.QuestBattleComplete();
		}

		public void QuestBattleComplete(bool isWin)
		{
			simBattleViewer.QuestBattleComplete(isWin);
		}

		public void InitBattleRoomForUsemap()
		{
			isBattleRun = true;
		}
		#endregion

		#region players and teams
		public BattlePlayer GetPlayer(long uid)
		{
			BattlePlayer player;
			return playerDic.TryGetValue(uid, out player) ? player : null;
		}

		public Dictionary<long, BattlePlayer> GetPlayerDic()
		{
			return playerDic;
		}

		public List<BattlePlayer> GetPlayerList()
		{
			return playerList;
		}

		/// <summary>
		/// The players that people play (PC), not the computer's.
		/// </summary>
		public int GetUserCnt()
		{
			int count = 0;
			for (int i = 0; i < playerList.Count; i++)
			{
				if (playerList[i].PLAYERTYPE == BattlePlayer.eType.PC)
					count++;
			}
			return count;
		}

		public List<long> GetPlayerIdList()
		{
			return new List<long>(playerDic.Keys);
		}

		public BattleTeam GetTeam(int teamID)
		{
			BattleTeam team;
			return teamDic.TryGetValue(teamID, out team) ? team : null;
		}

		BattlePlayer GetPlayerOfTeam(BattleTeam.eTeamType teamType)
		{
			for (int i = 0; i < playerList.Count; i++)
			{
				BattleTeam team = GetTeam(playerList[i].teamID);
				if (team != null && team.Type == teamType)
					return playerList[i];
			}
			return null;
		}

		/// <summary>
		/// The team of a player, -1 for a uid not in the room.
		/// </summary>
		public int GetTeamID(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			return player != null ? player.teamID : -1;
		}

		public List<long> GetAllPlayerUIDList()
		{
			return GetPlayerIdList();
		}

		public BattlePlayer GetDefensePlayer()
		{
			return GetPlayerOfTeam(BattleTeam.eTeamType.Defense);
		}

		public BattlePlayer GetOffensePlayer()
		{
			return GetPlayerOfTeam(BattleTeam.eTeamType.Offense);
		}

		/// <summary>
		/// The first player of another team than uid's.
		/// </summary>
		public BattlePlayer GetOtherUser(long uid)
		{
			BattlePlayer me = GetPlayer(uid);
			for (int i = 0; i < playerList.Count; i++)
			{
				if (me == null || playerList[i].teamID != me.teamID)
					return playerList[i];
			}
			return null;
		}

		public NrUnitInfoType GetUnitInfoType()
		{
			return NrTSingleton<TableUnitInfo>.Instance.GetInfoType(type);
		}

		public void PlayerDefeat(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
				return;
			player.GameOver = true;
			simBattleViewer.GameOverPlayer(uid);
			CheckEndGame();
		}

		public void DbgDefeat(long uid)
		{
			PlayerDefeat(uid);
		}

		public void UsemapDefeatPlayer(BattlePlayer player)
		{
			PlayerDefeat(player.uid);
		}

		public void UsemapVictory(int teamID)
		{
			EndGame(teamID);
		}

		public void DbgMoney()
		{
			for (int i = 0; i < playerList.Count; i++)
				playerList[i].AddAmount(100000);
		}

		public void DbgPerformance(int testTime)
		{
			simBattleViewer.DbgInitPerformance(testTime);
		}

		public void DbgKillOtherBuildingAll(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			List<BattleUnit> units = new List<BattleUnit>(unitList.GetUnitList());
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].UnitType == GameDef.eUnitType.Building && (player == null || units[i].TeamID != player.teamID))
					units[i].Die(player);
			}
		}

		public void DbgMakeUnit(long uid, int kind, float x, float z)
		{
			CreateUnit(uid, kind, 1, x, z, false, null);
		}

		/// <summary>
		/// Gives every player one unit of each kind of the room's unit table, in the middle of the
		/// map.
		/// </summary>
		public void DbgUnitSetting()
		{
			List<int> kinds = NrTSingleton<TableUnitInfo>.Instance.KindList(GetUnitInfoType());
			float center = navService.GetSize() * 0.5f;
			for (int i = 0; i < playerList.Count; i++)
			{
				for (int k = 0; k < kinds.Count; k++)
					DbgMakeUnit(playerList[i].uid, kinds[k], center, center);
			}
		}

		/// <summary>
		/// The fog is then shown as this team sees it (-1 for each team its own).
		/// </summary>
		public void SetDbgFogSightTeamID(int teamID)
		{
			dbgFogSightTeamID = teamID;
		}

		public void DbgUserImmortal(long uid)
		{
			List<BattleUnit> units = GetUserUnitList(uid);
			for (int i = 0; i < units.Count; i++)
				units[i].BeImmortalTime = float.MaxValue;
		}

		public void DbgVictory(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player != null)
				EndGame(player.teamID);
		}

		public void DbgKillUnit(short id)
		{
			BattleUnit unit = GetUnit(id);
			if (GameDef.IsTargetLive(unit))
				unit.Die();
		}

		/// <summary>
		/// Kills the fighting units (not the buildings) of the other teams.
		/// </summary>
		public void DbgKillOtherUnit(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			List<BattleUnit> units = new List<BattleUnit>(unitList.GetUnitList());
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].UnitType != GameDef.eUnitType.Building && GameDef.IsTargetLive(units[i]) && (player == null || units[i].TeamID != player.teamID))
					units[i].Die(player);
			}
		}

		public void DbgKillUserUnit(long uid)
		{
			List<BattleUnit> units = new List<BattleUnit>(GetUserUnitList(uid));
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].UnitType != GameDef.eUnitType.Building && GameDef.IsTargetLive(units[i]))
					units[i].Die();
			}
		}

		public bool TechSpecialCheck(int techkind, long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			return player != null && !player.GameOver;
		}
		#endregion

		#region units
		short NextUnitID()
		{
			do
			{
				lastUnitID++;
			} while (lastUnitID <= 0 || unitList.Get(lastUnitID) != null);
			return lastUnitID;
		}

		/// <summary>
		/// Puts a constructed unit into the battle: viewer, setup, the room's lists and its
		/// player's, then its AI (a camp's AI counts its player's camps, itself among them).
		/// </summary>
		BattleUnit AddUnit(BattleUnit unit, ISimUnitViewer viewer)
		{
			if (unit.Info == null)
				return null;
			unit.SetSimViewer(viewer != null ? viewer : _UnitViewerCtor());
			unit.Create();
			unitList.Add(unit);
			unit.CurPlayer.AddUnit(unit);
			unit.AiStateSetting();
			return unit;
		}

		public BattleUnit CreateUnit(long uid, int kind, int level, float x, float y, bool isQuestDescriptionUnit, BattleUnit parent)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
				return null;
			BattleUnit unit = new BattleUnit(this, NextUnitID(), 0, player.teamID, uid, kind, 0, x, y, level, 0, 0, -1, 0, isQuestDescriptionUnit, parent);
			return AddUnit(unit, null);
		}

		public BattleUnit CreateLinkSoldier(long uid, int kind, int level, float x, float y, BattleUnit host, string[] param)
		{
			BattleUnit unit = CreateUnit(uid, kind, level, x, y, false, host);
			if (unit != null && host != null)
				unit.hostTarget = host;
			return unit;
		}

		public BattleUnit CreateQuestDescriptionSoldier(long uid, int kind, int level, float x, float y, float angle)
		{
			BattleUnit unit = CreateUnit(uid, kind, level, x, y, true, null);
			if (unit != null)
				unit.SetAngle(angle);
			return unit;
		}

		public BattleUnit CreateSoldierWithDeploy(long uid, int kind, int level, float x, float y)
		{
			BattleUnit unit = CreateUnit(uid, kind, level, x, y, false, null);
			if (unit != null)
				AddUnitSpace(uid, kind);
			return unit;
		}

		public BattleUnit CreateUnitForUseMap(long uid, int kind, int subkind, int level, float x, float y, string[] param)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
				return null;
			BattleUnit unit = new BattleUnit(this, NextUnitID(), uid, kind, subkind, x, y, level, param);
			return AddUnit(unit, null);
		}

		/// <summary>
		/// In a location: at a place drawn from simRandom inside it.
		/// </summary>
		public BattleUnit CreateUnitForUseMap(long uid, int kind, int subkind, int level, UsemapLocation location, float margin, string[] param)
		{
			float x = simRandom.Range(location.x + margin, location.x + location.width - margin);
			float y = simRandom.Range(location.y + margin, location.y + location.height - margin);
			return CreateUnitForUseMap(uid, kind, subkind, level, x, y, param);
		}

		public BattleUnit CreateUnitUsemapSetting(long uid, int kind, int subkind, int level, float x, float y, float scale, string[] param)
		{
			BattleUnit unit = CreateUnitForUseMap(uid, kind, subkind, level, x, y, param);
			if (unit != null && scale != 1f)
				unit.StatusChange_Scale(scale);
			return unit;
		}

		/// <summary>
		/// A building of a player (defence buildings, PvP start buildings, one built in the battle),
		/// with its state and completion frame from the message.
		/// </summary>
		public void AddBuilding(long uid, ISimUnitViewer viewer, SimAddBuilding binfo, bool isPvPStartBuilding)
		{
			if (mapObjectsCreated)
				CreateBuilding(uid, viewer, binfo);
			else
				pendingCreates.Add(() => CreateBuilding(uid, viewer, binfo));
		}

		BattleUnit CreateBuilding(long uid, ISimUnitViewer viewer, SimAddBuilding binfo)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
				return null;
			BattleUnit unit = new BattleUnit(this, NextUnitID(), binfo.i64Idx, player.teamID, uid, binfo.i32BuildKind, binfo.i32SubKind,
				binfo.i16Cell_X, binfo.i16Cell_Y, binfo.i32Level, binfo.i32HpLevel, binfo.i8BuildStatus, -1, binfo.i32CompleteFrame, false, null);
			if (AddUnit(unit, viewer) == null)
				return null;

			if (NrTSingleton<TableBuildingInfo>.Instance.Get(unit.Kind, unit.Level, type) != null
				&& NrTSingleton<TableBuildingInfo>.Instance.Get(unit.Kind, unit.Level, type).INCLUDE_DESTROYRATE > 0)
			{
				breakPoint.AddTotalPoint(1);
			}
			if (GameDef.IsCamp(unit.Kind))
				campCapacity[unit.ID] = NrTSingleton<TableBuildingInfo>.Instance.Get(unit.Kind, unit.Level, type).CapacitySoldier;
			return unit;
		}

		public void AddRandomUnit(Func<ISimUnitViewer> viewerCtor, int size, int kind, int level, int createcnt)
		{
			pendingCreates.Add(() => CreateRandomUnit(viewerCtor, size, kind, level, createcnt));
		}

		void CreateRandomUnit(Func<ISimUnitViewer> viewerCtor, int size, int kind, int level, int createcnt)
		{
			BattlePlayer natural = GetPlayer(GameDef.BATTLE_NATURAL_PLAYER);
			if (natural == null || navService == null)
				return;
			int mapSize = navService.GetSize();
			for (int i = 0; i < createcnt; i++)
			{
				int x = simRandom.Range(0, mapSize - size);
				int y = simRandom.Range(0, mapSize - size);
				if (!IsEmptyArea(x, y, size))
					continue;
				BattleUnit unit = new BattleUnit(this, NextUnitID(), 0, natural.teamID, natural.uid, kind, 0, x, y, level, 0, 0, -1, 0, false, null);
				AddUnit(unit, viewerCtor());
			}
		}

		bool IsEmptyArea(int x, int y, int size)
		{
			for (int i = 0; i < size; i++)
			{
				for (int j = 0; j < size; j++)
				{
					MapCell cell = cellManager.GetCell(x + i, y + j);
					if (cell == null || cell.Block || cell.gridCell == null || cell.gridCell.weight > 1)
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A rice field on each resource site of the map.
		/// </summary>
		public void AddRice(Func<ISimUnitViewer> viewerCtor, int size, int kind, int level)
		{
			pendingCreates.Add(() => CreateRice(viewerCtor, size, kind, level));
		}

		void CreateRice(Func<ISimUnitViewer> viewerCtor, int size, int kind, int level)
		{
			BattlePlayer natural = GetPlayer(GameDef.BATTLE_NATURAL_PLAYER);
			if (natural == null)
				return;
			List<MapCell> cells = cellManager.GetCellListByATB(MapCell.eCELLATB.CELLATB_RICE);
			for (int i = 0; i < cells.Count; i++)
			{
				BattleUnit unit = new BattleUnit(this, NextUnitID(), 0, natural.teamID, natural.uid, kind, 0, cells[i].X, cells[i].Y, level, 0, 0, -1, 0, false, null);
				if (AddUnit(unit, viewerCtor()) == null)
					continue;
				MultiPos multi = new MultiPos();
				multi.pos = unit.CenterPos;
				multi.rice = unit;
				multi.riceCnt = unit.HP;
				multiPosList.Add(multi);
			}
		}

		/// <summary>
		/// Whether a unit may be dropped at (x, y): not outside the map or inside the castle (the
		/// viewer shows the refusal).
		/// </summary>
		public bool CanDropAt(float x, float y)
		{
			MapCell cell = cellManager.GetCell(x, y);
			if (cell == null || cell.Block || cell.IsATB(MapCell.eCELLATB.CELLATB_UNITDROPLIMIT))
			{
				simBattleViewer.BuildDropFail(new Vector3(x, 0, y));
				return false;
			}
			return true;
		}

		/// <summary>
		/// A player's drop of a reserved unit at (x, y): refused outside the map, inside the
		/// castle or when the player has none of that kind left.
		/// </summary>
		public BattleUnit DeploySoldier(ISimUnitViewer viewer, long uid, int iReserveType, int kind, float x, float y)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null || player.GameOver || !CanDropAt(x, y))
				return null;
			GameDef.eReserveUnitType reserveType = (GameDef.eReserveUnitType)iReserveType;
			if (!player.DelReservedUnit(reserveType, kind))
				return null;
			// The unit bar shows the reserve left.
			simBattleViewer.UpdateReserveUnitUI();

			BattleUnit unit = new BattleUnit(this, NextUnitID(), 0, player.teamID, uid, kind, 0, x, y, player.GetUnitLevel(kind), 0, 0, -1, 0, false, null);
			unit = AddUnit(unit, viewer);
			if (unit != null)
			{
				if (!isBattleRun)
					StartBattle();
				simBattleViewer.SetEventUnitDrop(kind);
			}
			return unit;
		}

		/// <summary>
		/// A quest trigger's drop of a quest unit: isChangeDropLimit counts its room against the
		/// drop limit (and a general's cooldown), isDropUnit counts it as the player's drop.
		/// </summary>
		public BattleUnit DeployQuestSoldier(ISimUnitViewer viewer, long uid, int kind, float x, float y, bool isChangeDropLimit, bool isDropUnit)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null || player.GameOver || !player.DelReservedQuestUnit(kind, isChangeDropLimit))
				return null;
			BattleUnit unit = AddUnit(new BattleUnit(this, NextUnitID(), 0, player.teamID, uid, kind, 0, x, y, player.GetUnitLevel(kind), 0, 0, -1, 0, false, null), viewer);
			if (unit != null && isDropUnit)
				SetUnitDrop(true);
			return unit;
		}

		/// <summary>
		/// A camp's drop of one of its reserved units.
		/// </summary>
		public BattleUnit ReserveDeploySoldier(long uid, int x, int y, short campID)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
				return null;
			int kind = player.GetOneResevedUnitKind(GetUnit(campID).IDX);
			if (kind <= 0 || !player.DelReservedUnit(GameDef.eReserveUnitType.RUT_NORMAL, kind))
				return null;
			BattleUnit unit = new BattleUnit(this, NextUnitID(), 0, player.teamID, uid, kind, 0, x, y, player.GetUnitLevel(kind), 0, 0, campID, 0, false, null);
			return AddUnit(unit, null);
		}

		public void AddUnitSpace(long uid, int kind)
		{
			BattlePlayer player = GetPlayer(uid);
			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(kind, type);
			if (player != null && info != null)
				player.Total_UnitSpace += info.Space;
		}

		public BattleUnit GetUnit(short id)
		{
			return unitList.Get(id);
		}

		public BattleUnit GetUnit(int id)
		{
			return unitList.Get((short)id);
		}

		public List<BattleUnit> GetAllUnitList()
		{
			return unitList.GetUnitList();
		}

		public List<BattleUnit> GetUserUnitList(long uid)
		{
			return unitList.GetUserUnitList(uid);
		}

		public List<BattleUnit> GetTeamUnitList(int teamID)
		{
			return unitList.GetTeamUnitList(teamID);
		}

		public List<BattleUnit> GetEnemyUnitList(long teamID)
		{
			return unitList.GetEnemyUnitList(teamID);
		}

		/// <summary>
		/// The enemies of the team of the given types within range of (x, z).
		/// </summary>
		public List<BattleUnit> GetEnemyUnitList(int teamID, List<GameDef.eUnitType> types, float x, float z, float range)
		{
			List<BattleUnit> result = new List<BattleUnit>();
			List<BattleUnit> enemies = unitList.GetEnemyUnitList(teamID);
			Vector3 pos = new Vector3(x, 0, z);
			for (int i = 0; i < enemies.Count; i++)
			{
				if (GameDef.IsTargetDead(enemies[i]) || !types.Contains(enemies[i].UnitType))
					continue;
				if (NkUtil.Distance2DFromVec3(enemies[i].CenterPos, pos) <= range)
					result.Add(enemies[i]);
			}
			return result;
		}

		public int GetAllUnitCnt()
		{
			return unitList.GetUnitList().Count;
		}

		public int GetAllBuildingCnt()
		{
			int count = 0;
			List<BattleUnit> units = unitList.GetUnitList();
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].UnitType == GameDef.eUnitType.Building)
					count++;
			}
			return count;
		}

		public List<BattleUnit> GetDecoUnitList()
		{
			return unitList.GetResourceUnitList();
		}

		public List<BattleUnit> GetGeneralList(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			return player != null ? player.GetGeneralList() : new List<BattleUnit>();
		}

		public List<BattleUnit> GetUnitInDivideDist(Vector3 pos, float dist)
		{
			return unitList.GetUnitInDivideDist(pos, dist, navService);
		}

		public List<BattleUnit> GetUnitInDivideDist(float x, float y, float width, float height)
		{
			return unitList.GetUnitInDivideDist(x, y, width, height, navService);
		}

		/// <summary>
		/// True when a live enemy of the unit stands within range.
		/// </summary>
		public bool HasCloseOpponentUnit(BattleUnit unit, float range)
		{
			List<BattleUnit> around = GetUnitInDivideDist(unit.CenterPos, range);
			for (int i = 0; i < around.Count; i++)
			{
				if (around[i].TeamID != unit.TeamID && GameDef.IsTargetLive(around[i]) && around[i].UnitType != GameDef.eUnitType.Building
					&& NkUtil.Distance2DFromVec3(around[i].CenterPos, unit.CenterPos) <= range)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The enemy the unit should fight: of the live, targetable enemies in its sight (any
		/// distance when forced), the one of highest battle priority for its kind, the nearest of
		/// those.
		/// </summary>
		public BattleUnit FindEnemy(BattleUnit unit, bool force)
		{
			BattleUnit best = null;
			int bestPriority = 0;
			float bestDist = float.MaxValue;
			List<BattleUnit> enemies = unitList.GetEnemyUnitList(unit.TeamID);
			for (int i = 0; i < enemies.Count; i++)
			{
				BattleUnit e = enemies[i];
				if (GameDef.IsTargetDead(e) || GameDef.IsNonTargetUnit(e.Kind) || e.invincible)
					continue;
				float d = NkUtil.Distance2DFromVec3(e.CenterPos, unit.CenterPos);
				if (!force && d > unit.Sight)
					continue;
				int priority = NrTSingleton<TableBattlePriority>.Instance.GetPriority(unit.Kind, e.Kind, type);
				if (priority <= 0)
					continue;
				if (priority > bestPriority || (priority == bestPriority && d < bestDist))
				{
					best = e;
					bestPriority = priority;
					bestDist = d;
				}
			}
			return best;
		}

		public int GetBuildingCount(long uid, long kind)
		{
			BattlePlayer player = GetPlayer(uid);
			return player != null ? player.GetBuildingCount((int)kind) : 0;
		}

		public int GetReservedUnitCount(GameDef.eReserveUnitType reserveType, long uid, bool withWait)
		{
			BattlePlayer player = GetPlayer(uid);
			return player != null ? player.GetReservedTotalUnitCount(reserveType, withWait) : 0;
		}

		/// <summary>
		/// Marks the unit dead at once (its player's defeat, a kill message).
		/// </summary>
		public void SetDieUnit(BattleUnit unit)
		{
			if (GameDef.IsTargetLive(unit))
				unit.Die();
		}

		public void SetBuildingPos(int x, int y, BattleUnit unit)
		{
			int key = y * 65536 + x;
			if (unit == null)
				buildingPos.Remove(key);
			else
				buildingPos[key] = unit;
		}

		public BattleUnit GetBuildingPos(int x, int y)
		{
			BattleUnit unit;
			return buildingPos.TryGetValue(y * 65536 + x, out unit) ? unit : null;
		}

		public void ChangeTeamApply(BattleUnit unit, long uid, int teamID)
		{
			unitList.ChangeTeamApply(unit, uid, teamID);
		}

		public void MsgChangeUnitTeam(long ownerID, long changeID)
		{
			BattlePlayer player = GetPlayer(changeID);
			if (player == null)
				return;
			List<BattleUnit> units = new List<BattleUnit>(GetUserUnitList(ownerID));
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].UnitType != GameDef.eUnitType.Building)
					units[i].ChangePlayer(player.uid);
			}
		}

		public void MsgChangeBuildingTeam(long ownerID, long changeID, int kind, int x, int y)
		{
			BattlePlayer player = GetPlayer(changeID);
			BattleUnit building = GetBuildingPos(x, y);
			if (player != null && building != null && building.Kind == kind && building.UID == ownerID)
				building.ChangePlayer(player.uid);
		}
		#endregion

		#region orders from messages
		public void UseMagic(int unitID, int magicNum, float x, float y, int targetID)
		{
			BattleUnit unit = GetUnit(unitID);
			if (GameDef.IsTargetLive(unit))
				unit.GeneralUseMagic(magicNum, x, y, GetUnit(targetID));
		}

		public void UseCall(int unitID)
		{
			BattleUnit unit = GetUnit(unitID);
			if (GameDef.IsTargetLive(unit))
				unit.GeneralUseCall();
		}

		public void UnitTargeting(int unitID, int selUnitID, float x, float y)
		{
			BattleUnit unit = GetUnit(unitID);
			if (GameDef.IsTargetLive(unit))
				unit.UnitTargeting(selUnitID, x, y);
		}

		public void SetBattleAngle(int unitID, float angle)
		{
			BattleUnit unit = GetUnit(unitID);
			if (GameDef.IsTargetLive(unit))
				unit.SetAngle(angle);
		}

		public void AddAggro(long uid, short id, int aggroCnt)
		{
			BattleUnit unit = GetUnit(id);
			if (GameDef.IsTargetLive(unit))
				unit.setAggro(uid, aggroCnt);
		}

		public void CampAttackOrder(int unitID)
		{
			BattleUnit camp = GetUnit(unitID);
			if (GameDef.IsTargetLive(camp))
				camp.CallSoldier(camp.CenterPos, 1f, true);
		}

		public void UseSmartPing(long uid, int pingType, float x, float y)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
				return;
			// The ping is an order to the allies of the team (a CPU ally moves its generals there).
			for (int i = 0; i < playerList.Count; i++)
			{
				if (playerList[i] != player && playerList[i].teamID == player.teamID)
					playerList[i].SmartPingCommand(x, y);
			}
		}

		public void UpgradeStart(int buildingID, int techkind)
		{
			BattleUnit building = GetUnit(buildingID);
			if (GameDef.IsTargetLive(building))
				building.CurPlayer.UpgradeStart(buildingID, techkind);
		}

		public void TechCancel(short buildingID, int techkind)
		{
			BattleUnit building = GetUnit(buildingID);
			if (building != null)
				building.CurPlayer.UpgradeCancel(buildingID);
		}

		public void AddWaitUnit(long buildingID, int unitkind, int unitcount, long hostID)
		{
			BattleUnit building = GetUnit((short)buildingID);
			if (GameDef.IsTargetLive(building))
				building.AddWaitUnit(unitkind, unitcount, hostID);
		}

		public void RemoveWaitUnit(long buildingID, int index, int unitcount)
		{
			BattleUnit building = GetUnit((short)buildingID);
			if (GameDef.IsTargetLive(building))
				building.RemoveWaitUnit(index, unitcount, true);
		}

		public void BuildCancel(short buildingID)
		{
			BattleUnit building = GetUnit(buildingID);
			if (GameDef.IsTargetLive(building) && building.State == BattleUnit.eState.Buildup)
				building.Die();
		}

		public void BuildRemove(SimMsgBuildRemove info)
		{
			BattleUnit building = GetUnit((short)info.buildingID);
			if (GameDef.IsTargetLive(building))
				building.SetRemoveState(true);
		}

		public void BuildRemoveCancel(SimMsgBuildRemove info)
		{
			BattleUnit building = GetUnit((short)info.buildingID);
			if (GameDef.IsTargetLive(building))
				building.SetRemoveState(false);
		}

		public void GeneralUnitProbability(long ownerID, int generalkind, int unitKind, short rate)
		{
			BattlePlayer player = GetPlayer(ownerID);
			if (player != null)
				player.GeneralUnitProbability(generalkind, unitKind, rate);
		}

		public void UnitDropRefill(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player != null && player.RefillDropLimit())
				simBattleViewer.RefillDropLimit();
		}

		public void DropLimitCharge(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player != null)
				player.DropLimitCharge();
		}

		public void msgSetBuildingHP(long uid, int kind, int hp)
		{
			List<BattleUnit> units = GetUserUnitList(uid);
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].Kind == kind)
					units[i].HP = hp;
			}
		}

		/// <summary>
		/// The units of uid of the given types within range of (x, y) (all of uid's when range is
		/// not positive), optionally only those of one name.
		/// </summary>
		List<BattleUnit> SelectUnits(long uid, List<int> unittypes, float x, float y, float range, string unitName)
		{
			List<BattleUnit> result = new List<BattleUnit>();
			List<BattleUnit> units = GetUserUnitList(uid);
			Vector3 pos = new Vector3(x, 0, y);
			for (int i = 0; i < units.Count; i++)
			{
				BattleUnit u = units[i];
				if (GameDef.IsTargetDead(u))
					continue;
				if (unittypes != null && unittypes.Count > 0 && !unittypes.Contains((int)u.UnitType))
					continue;
				if (range > 0 && NkUtil.Distance2DFromVec3(u.CenterPos, pos) > range)
					continue;
				if (!string.IsNullOrEmpty(unitName) && u.Info.Name != unitName)
					continue;
				result.Add(u);
			}
			return result;
		}

		public void UnitKill(long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isDieShow)
		{
			List<BattleUnit> units = SelectUnits(uid, unittypes, x, y, range, unitName);
			for (int i = 0; i < units.Count; i++)
				units[i].Die();
		}

		public void SetSuperUnit(long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isSuperUnit)
		{
			List<BattleUnit> units = SelectUnits(uid, unittypes, x, y, range, unitName);
			for (int i = 0; i < units.Count; i++)
				units[i].IsSuperUnit = isSuperUnit;
		}

		List<BattleUnit> DescriptionUnits(int unitID, bool all)
		{
			List<BattleUnit> result = new List<BattleUnit>();
			if (!all)
			{
				BattleUnit unit = GetUnit(unitID);
				if (GameDef.IsTargetLive(unit))
					result.Add(unit);
				return result;
			}
			List<BattleUnit> units = GetAllUnitList();
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].IsQuestDescriptionUnit && GameDef.IsTargetLive(units[i]))
					result.Add(units[i]);
			}
			return result;
		}

		public void DescriptionEnd(int unitID, bool allUnitEnd)
		{
			List<BattleUnit> units = DescriptionUnits(unitID, allUnitEnd);
			for (int i = 0; i < units.Count; i++)
				units[i].IsQuestDescriptionUnit = false;
		}

		public void UnitAnimation(int unitID, int aniState, bool all)
		{
			List<BattleUnit> units = DescriptionUnits(unitID, all);
			for (int i = 0; i < units.Count; i++)
				units[i].GetSimViewer().PlayAnimation(aniState);
		}

		public void UnitLookAt(int unitID, float angle, bool all)
		{
			List<BattleUnit> units = DescriptionUnits(unitID, all);
			for (int i = 0; i < units.Count; i++)
				units[i].GetSimViewer().SetDirection(angle);
		}

		public void UnitMoveTo(int unitID, int x, int y, float speed, bool all, int distanceX, int distanceY)
		{
			List<BattleUnit> units = DescriptionUnits(unitID, all);
			for (int i = 0; i < units.Count; i++)
			{
				units[i].agent.speed = speed;
				units[i].MoveTo(new Vector3(x + distanceX, 0, y + distanceY), true);
			}
		}

		public void UnitStop(int unitID, bool all)
		{
			List<BattleUnit> units = DescriptionUnits(unitID, all);
			for (int i = 0; i < units.Count; i++)
				units[i].Stop();
		}
		#endregion

		#region items, traps and portals
		/// <summary>
		/// A player's item used at (x, y): a supported item comes from the quest worker, the rest
		/// from the normal one; OnItemUsed takes one from the stock and starts the cooldowns.
		/// </summary>
		public void UseItem(float x, float y, int kind, int level, bool isSupported, long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
				return;
			ItemWorker worker = isSupported ? player.get_questitemworker() : player.get_itemworker();
			if (worker == null || !worker.can_use_item(kind, level, isSupported, elapsedTime))
				return;
			player.OnItemUsed(kind, level, isSupported, elapsedTime);
			UseItemWithoutRealItem(x, y, kind, level, uid);
		}

		/// <summary>
		/// The item's effect at (x, y), with no stock needed (a trigger's use): the enemies within
		/// its range take its damage (ATTACKTYPE 1 a value, 2 a share of their HP) or freeze for
		/// its duration, the user's units heal its share of their HP.
		/// </summary>
		public void UseItemWithoutRealItem(float x, float y, int itemKind, int level, long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			NrItemInfo info = NrTSingleton<TableItem>.Instance.Get(itemKind, level);
			if (player == null || info == null)
				return;
			Vector3 pos = new Vector3(x, 0, y);
			List<BattleUnit> units = new List<BattleUnit>(unitList.GetUnitList());
			for (int i = 0; i < units.Count; i++)
			{
				BattleUnit u = units[i];
				if (GameDef.IsTargetDead(u) || NkUtil.Distance2DFromVec3(u.CenterPos, pos) > info.RANGE)
					continue;
				if (u.TeamID == player.teamID)
				{
					if (info.HEALPOWER > 0f)
						u.Healed((int)SyncData.Round3((double)u.MaxHP * info.HEALPOWER / 100.0));
				}
				else if (info.ITEM_TYPE == "FROZEN")
					u.Freezing(info.DURATION);
				else if (info.ATTACKTYPE == 2)
					u.DamagedByItem((int)SyncData.Round3((double)u.MaxHP * info.ATTACKPOWER / 100.0));
				else if (info.ATTACKTYPE == 1)
					u.DamagedByItem((int)info.ATTACKPOWER);
			}
		}

		/// <summary>
		/// A caltrop hurts each enemy ground unit within range once per attack speed.
		/// </summary>
		public void DoCaltrop(BattleUnit caltrop, float range, float power, float endTime, float speed)
		{
			List<BattleUnit> around = GetUnitInDivideDist(caltrop.CenterPos, range);
			for (int i = 0; i < around.Count; i++)
			{
				BattleUnit u = around[i];
				if (u.TeamID == caltrop.TeamID || GameDef.IsTargetDead(u) || u.UnitType == GameDef.eUnitType.Building)
					continue;
				if (NkUtil.Distance2DFromVec3(u.CenterPos, caltrop.CenterPos) <= range)
					u.DamagedByCaltrop((int)power, caltrop);
			}
		}

		public void DoTrap(BattleUnit trap, float range, float power, float speed)
		{
			List<BattleUnit> around = GetUnitInDivideDist(trap.CenterPos, range);
			for (int i = 0; i < around.Count; i++)
			{
				BattleUnit u = around[i];
				if (u.TeamID == trap.TeamID || GameDef.IsTargetDead(u) || u.UnitType == GameDef.eUnitType.Building)
					continue;
				if (NkUtil.Distance2DFromVec3(u.CenterPos, trap.CenterPos) <= range)
				{
					u.BeTrapped(speed);
					u.OnDamaged(trap, (int)power, true);
				}
			}
		}

		public void AddWarpPortal(BattleUnit unit, long uid, short id, Vector3 pos, Vector3 dst, float range, float delay)
		{
			BattlePlayer player = GetPlayer(uid);
			BattleTeam team = player != null ? GetTeam(player.teamID) : null;
			if (team != null)
				team.AddWarpPortal(unit, id, pos, dst, range, delay);
		}

		public void RemoveWarpPortal(long uid, short id)
		{
			BattlePlayer player = GetPlayer(uid);
			BattleTeam team = player != null ? GetTeam(player.teamID) : null;
			if (team != null)
				team.RemoveWarpPortal(id);
		}

		public void DestoryAllGate()
		{
			List<BattleUnit> units = new List<BattleUnit>(GetAllUnitList());
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].Kind == 17 && GameDef.IsTargetLive(units[i]))
					units[i].Die();
			}
		}

		/// <summary>
		/// A destroyed building may give its destroyer a bonus (a building option of the table).
		/// </summary>
		public void DestroyBuildingOption(BattlePlayer player, int kind, int level)
		{
			NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, type);
			if (player != null && info != null && info.PRODUCE_ITEM_KIND > 0)
				player.AddAmount(info.PRODUCE_ITEM_KIND);
		}
		#endregion

		#region camps
		public bool CanRemoveCampCapacity(short campID, int count)
		{
			int cap;
			return campCapacity.TryGetValue(campID, out cap) && cap >= count;
		}

		public void IncreaseCampCapacity(short campID, int kind)
		{
			if (campCapacity.ContainsKey(campID))
				campCapacity[campID]++;
		}

		public void DecreaseCampCapacity(short campID, int kind)
		{
			if (campCapacity.ContainsKey(campID) && campCapacity[campID] > 0)
				campCapacity[campID]--;
		}
		#endregion

		#region resources and score
		public List<MultiPos> GetMultiPos()
		{
			return multiPosList;
		}

		/// <summary>
		/// How many resource sites are the player's (a live building of his stands on it).
		/// </summary>
		public int GetMultiPosRiceForPlayer(BattlePlayer player)
		{
			int count = 0;
			for (int i = 0; i < multiPosList.Count; i++)
			{
				BattleUnit rice = multiPosList[i].rice;
				if (GameDef.IsTargetLive(rice) && rice.UID == player.uid)
					count++;
			}
			return count;
		}

		public void SubtractMultiPosResource(BattleUnit unit)
		{
			for (int i = 0; i < multiPosList.Count; i++)
			{
				if (multiPosList[i].rice == unit)
					multiPosList[i].riceCnt = 0;
			}
		}

		/// <summary>
		/// In a plunder, damage to a resource building loots the same share of its resources.
		/// </summary>
		public int LootResource(BattlePlayer attackPlayer, long uid, short id, int damage)
		{
			BattleUnit unit = GetUnit(id);
			if (attackPlayer == null || unit == null || !GameDef.IsResourceObject(unit.Kind) || unit.MaxHP <= 0)
				return 0;
			int loot = (int)(unit.LootResource * Math.Min(damage, unit.HP) / unit.MaxHP);
			if (loot > 0)
				attackPlayer.Loot(loot);
			return loot;
		}

		public void AddBreakPoint(int teamID, int kind)
		{
			NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, type);
			if (info != null && info.INCLUDE_DESTROYRATE > 0)
			{
				breakPoint.AddPoint(teamID, 1);
				if (callBackChangeBreakPoint != null)
					callBackChangeBreakPoint(teamID, breakPoint.GetBreakProgress(teamID));
			}
		}

		/// <summary>
		/// The share (0 to 1) of the counted buildings the team has broken.
		/// </summary>
		public float GetBreakPoint(int teamID)
		{
			return breakPoint.GetBreakProgress(teamID);
		}

		/// <summary>
		/// The share of the counted buildings destroyed, 0 to 100.
		/// </summary>
		public int GetBreakPercent()
		{
			BattlePlayer offense = GetOffensePlayer();
			if (offense == null)
				return 0;
			return (int)(breakPoint.GetBreakProgress(offense.teamID) * 100f);
		}

		/// <summary>
		/// The resource the attacker may plunder in this battle.
		/// </summary>
		public int ResourceTotal
		{
			get { return totPlunderResource; }
		}

		/// <summary>
		/// The rice the base has stored (its farms' collected total).
		/// </summary>
		public int ResourceSaved
		{
			get { return ownRice; }
		}

		/// <summary>
		/// How much the players have farmed off it.
		/// </summary>
		public int FarmTotal
		{
			get
			{
				int total = 0;
				for (int i = 0; i < playerList.Count; i++)
					total += playerList[i].FarmCnt;
				return total;
			}
		}

		/// <summary>
		/// The coin the attacker has gathered so far: his loot and the battle's bonus.
		/// </summary>
		public void GetAccrueCoin(ref int accrueCoin)
		{
			BattlePlayer offense = GetOffensePlayer();
			accrueCoin = (offense != null ? offense.LootAmount : 0) + bonusResource;
		}

		/// <summary>
		/// The buildings standing in a quest siege.
		/// </summary>
		public List<BattleUnit> Siege_quest_buildings
		{
			get
			{
				List<BattleUnit> buildings = new List<BattleUnit>();
				List<BattleUnit> units = unitList.GetUnitList();
				for (int i = 0; i < units.Count; i++)
				{
					if (units[i].UnitType == GameDef.eUnitType.Building)
						buildings.Add(units[i]);
				}
				return buildings;
			}
		}

		/// <summary>
		/// Draws, from simRandom, the palace places of the four teams: four different indexes of
		/// posCnt places while there are as many, else repeating.
		/// </summary>
		public void SetRandPalacePos(ref int pos0, ref int pos1, ref int pos2, ref int pos3, int posCnt)
		{
			List<int> free = new List<int>();
			for (int i = 0; i < posCnt; i++)
				free.Add(i);
			int[] pos = new int[4];
			for (int i = 0; i < pos.Length; i++)
			{
				if (free.Count == 0)
				{
					pos[i] = pos[i - posCnt];
					continue;
				}
				int at = simRandom.Range(0, free.Count - 1);
				pos[i] = free[at];
				free.RemoveAt(at);
			}
			pos0 = pos[0];
			pos1 = pos[1];
			pos2 = pos[2];
			pos3 = pos[3];
		}

		public void ChangeWeather(string weatherID)
		{
			battleWeather.SetWeather(weatherID);
		}

		public float GetLastSecPlayTime()
		{
			return lastSecPlayTime;
		}

		public void CountSimMessage()
		{
			simMessageCount++;
		}
		#endregion

		#region sight
		public List<short[,]> GetTeamSight() { return teamSight; }
		public List<bool[,]> GetTeamExploreSight() { return teamExploreSight; }
		public List<bool[,]> GetSightTable() { return sightTable; }

		bool InMap(Vector3 pos)
		{
			int size = navService.GetSize();
			return pos.x >= 0 && pos.z >= 0 && pos.x < size && pos.z < size;
		}

		/// <summary>
		/// Fog only in RTS battles: a place no unit of the team sees now.
		/// </summary>
		public bool IsPosFog(Vector3 pos, int teamID)
		{
			if (dbgFogSightTeamID >= 0)
				teamID = dbgFogSightTeamID;
			if (BattleType != eBattleType.RTS || !InMap(pos) || teamID < 0 || teamID >= teamSight.Count)
				return false;
			return teamSight[teamID][(int)pos.x, (int)pos.z] <= 0 && !IsRevealed(pos, teamID);
		}

		public bool IsPosExploreFog(Vector3 pos, int teamID)
		{
			if (dbgFogSightTeamID >= 0)
				teamID = dbgFogSightTeamID;
			if (BattleType != eBattleType.RTS || !InMap(pos) || teamID < 0 || teamID >= teamSight.Count)
				return false;
			return !teamExploreSight[teamID][(int)pos.x, (int)pos.z];
		}

		bool IsRevealed(Vector3 pos, int teamID)
		{
			for (int i = 0; i < revealerList.Count; i++)
			{
				MapRevealer r = revealerList[i];
				if (r.teamID == teamID && NkUtil.Distance2DFromVec3(r.pos, pos) <= r.sight)
					return true;
			}
			return false;
		}

		public void MakeMapRevealer(long uid, int teamID, Vector3 pos, float time, int sight)
		{
			MapRevealer r = new MapRevealer();
			r.uid = uid;
			r.teamID = teamID;
			r.pos = pos;
			r.endTime = elapsedTime + time;
			r.sight = sight;
			revealerList.Add(r);
			simBattleViewer.MakeMapRevealer(uid, pos, time, sight);
		}

		public void RemoveMapRevealer(long uid, float x, float y, float x2, float y2)
		{
			revealerList.RemoveAll(r => r.uid == uid && r.pos.x >= x && r.pos.x <= x2 && r.pos.z >= y && r.pos.z <= y2);
			simBattleViewer.RemoveMapRevealer(uid, x, y, x2, y2);
		}
		#endregion

		#region frame
		/// <summary>
		/// One fixed frame: path requests, players, AI, units, bullets, weather and the custom
		/// map, then the removal of the dead, the end check and the frame's hash.
		/// </summary>
		public void FixedUpdate(float deltaTime, int frame)
		{
			simFrame = frame;
			elapsedTime = SyncData.Round3((double)elapsedTime + deltaTime);
			if (isEndGame)
				return;

			if (navService != null)
				navService.Update();

			for (int i = 0; i < playerList.Count; i++)
				playerList[i].Update(elapsedTime);
			if (isBattleRun)
				simBattleViewer.SetEventBattleTime(LeftPlayTime);

			AIbehavior.Update(deltaTime);

			List<BattleUnit> units = unitList.GetUnitList();
			for (int i = 0; i < units.Count; i++)
				units[i].Update(deltaTime);
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].Dead)
					unitList.Remove(units[i]);
			}

			bulletMgr.Update(elapsedTime);
			if (battleWeather != null)
				battleWeather.Update(elapsedTime);
			// The custom map's triggers run in its own battle (USEMAP), whose players the battle stage
			// loads into the use map (UseMap_Setting); the installation help, an RTS room, only sends
			// the use map's commands and has no players or triggers in it.
			if (CallBackUseMapUpdate != null && BattleType == eBattleType.USEMAP)
				CallBackUseMapUpdate(elapsedTime);

			revealerList.RemoveAll(r => r.endTime <= elapsedTime);
			unitList.UpdateRemoveUnit();

			if (isBattleRun && !isEndGame)
				lastSecPlayTime = elapsedTime - readyWaitTime;

			CheckEndGame();
			hashList.Add(MakeFrameHash());
			if (callBackUpdate != null)
				callBackUpdate(elapsedTime);
		}

		/// <summary>
		/// The live units of a team: its fighting units only, or everything but decorations and
		/// roads.
		/// </summary>
		int CountLiveUnits(int teamID, bool fightersOnly)
		{
			int count = 0;
			List<BattleUnit> units = unitList.GetTeamUnitList(teamID);
			for (int i = 0; i < units.Count; i++)
			{
				BattleUnit u = units[i];
				if (!GameDef.IsTargetLive(u))
					continue;
				if (fightersOnly ? GameDef.IsCanFightUnit(u.Kind) : (u.UnitType != GameDef.eUnitType.Decoration && u.UnitType != GameDef.eUnitType.Road))
					count++;
			}
			return count;
		}

		/// <summary>
		/// The attacker wins when every counted building is broken or the defence has nothing left
		/// standing (or its players are out); the defender wins when the attacker, having dropped,
		/// has no fighting unit on the field and none in reserve, or when the siege time is over.
		/// </summary>
		void CheckEndGame()
		{
			if (isEndGame || !isBattleRun)
				return;

			BattlePlayer offense = GetOffensePlayer();
			BattlePlayer defense = GetDefensePlayer();
			if (offense == null || defense == null)
				return;
			// A PvP battle of users on every side (each on the offense, the defense only the map's
			// NPC, uid -1): it ends when one team alone has players left in the game.
			if (type == eType.PVP && defense.uid == -1)
			{
				int lastTeam = -1;
				for (int i = 0; i < playerList.Count; i++)
				{
					if (playerList[i].uid == -1 || playerList[i].GameOver)
						continue;
					if (lastTeam >= 0 && lastTeam != playerList[i].teamID)
						return;
					lastTeam = playerList[i].teamID;
				}
				if (lastTeam >= 0)
					EndGame(lastTeam);
				return;
			}

			if (offense.GameOver)
			{
				EndGame(defense.teamID);
				return;
			}
			if (defense.GameOver || breakPoint.IsAllBroken() || CountLiveUnits(defense.teamID, false) == 0)
			{
				EndGame(offense.teamID);
				return;
			}
			if (isUnitDrop && CountLiveUnits(offense.teamID, true) == 0
				&& offense.GetReservedTotalUnitCount(GameDef.eReserveUnitType.RUT_NORMAL, true) == 0)
			{
				EndGame(defense.teamID);
				return;
			}
			float playTime = siegePlayTime > 0 ? siegePlayTime : GameDef.PLAYTIME_SEC;
			if (BattleType == eBattleType.SIEGE && lastSecPlayTime >= playTime)
			{
				EndGame(defense.teamID);
			}
		}

		void EndGame(int winTeamID)
		{
			if (isEndGame)
				return;
			winTeam = winTeamID;
			isEndGame = true;
			simBattleViewer.PlayBattleEndSound(winTeamID);
		}

		/// <summary>
		/// A hash of the frame and of every unit's id, place and hit points, the same on every
		/// machine that ran the same battle.
		/// </summary>
		int MakeFrameHash()
		{
			unchecked
			{
				int hash = simFrame;
				List<BattleUnit> units = unitList.GetUnitList();
				for (int i = 0; i < units.Count; i++)
				{
					BattleUnit u = units[i];
					hash = hash * 31 + u.ID;
					hash = hash * 31 + (int)(u.Pos.x * ROUND);
					hash = hash * 31 + (int)(u.Pos.z * ROUND);
					hash = hash * 31 + u.HP;
				}
				return hash;
			}
		}

		public int GetSimulatorHashValueLast()
		{
			return hashList.Count > 0 ? hashList[hashList.Count - 1] : 0;
		}

		/// <summary>
		/// What the server compares between the clients for a frame: that frame's hash, and the
		/// room's unit places, states, players' resources, live units, messages and random seed now.
		/// </summary>
		public void GetSimulatorHashValue(int frame, ref long hashValue, ref float hashPos, ref int hashState, ref int hashAmount,
			ref int hashUsemap, ref int hashMsgcnt, ref int hashRandNum)
		{
			hashValue = frame >= 0 && frame < hashList.Count ? hashList[frame] : GetSimulatorHashValueLast();
			hashPos = 0f;
			hashState = 0;
			hashUsemap = 0;
			List<BattleUnit> units = unitList.GetUnitList();
			for (int i = 0; i < units.Count; i++)
			{
				hashPos += units[i].Pos.x + units[i].Pos.z;
				hashState += (int)units[i].State;
				if (GameDef.IsTargetLive(units[i]))
					hashUsemap++;
			}
			hashAmount = 0;
			for (int i = 0; i < playerList.Count; i++)
				hashAmount += playerList[i].GetAmount();
			hashMsgcnt = simMessageCount;
			hashRandNum = simRandom != null ? simRandom.GetSeedValue() : 0;
		}

		public void SendEndSim(int endFrame)
		{
			simBattleViewer.SendEndSim(endFrame);
		}

		/// <summary>
		/// Reports the result to the server the way the room's type does.
		/// </summary>
		public void SendResultPacket(long uid)
		{
			BattlePlayer defense = GetDefensePlayer();
			switch (type)
			{
			case eType.PVP:
			case eType.PVP_PRACTICE:
				simBattleViewer.SendResultPvpBattle(playerList.Count > 0 && playerList[0].uid == uid);
				break;
			case eType.PVP_QUEST:
			case eType.SIEGE_QUEST:
				simBattleViewer.SendResultQuestBattle();
				break;
			case eType.CONQUEST:
				simBattleViewer.SendResultConquest(defense, lastSecPlayTime);
				break;
			case eType.SIEGE_GUILD:
				simBattleViewer.SendResultSiegeGuildBattle(defense, lastSecPlayTime);
				break;
			case eType.USEMAP:
				simBattleViewer.SendResult_Usemap();
				break;
			default:
				simBattleViewer.SendResultNormalBattle(defense, lastSecPlayTime);
				break;
			}
		}
		#endregion
	}
}
