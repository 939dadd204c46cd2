/*
 * Holds one participant's battle state and the rules that change it. This covers the masked
 * resource and capacity counters, reserve pools of units waiting to be deployed, per-type unit
 * lists, general cooldowns, drop-limit refill, item use and the tech-upgrade pipeline.
 * SimBattleRoom owns the player: it feeds units in through AddUnit and RemoveUnit and calls Update
 * each frame with the absolute elapsed time, from which a per-player delta drives upgrade progress
 * and the usemap countdown. An upgrade moves from UpgradeStart, which validates it and registers
 * progress in upgrade_time, to UpdateUpgradeTime, which advances it or completes it through
 * UpgradeAction; UpgradeCancel unwinds it. The resource amount, MaxCapacity and Total_UnitSpace
 * live in an ACStat, stored XOR-masked under a key and mirrored under a second key.
 */
namespace Simulator
{
	using System;
    using UnityEngine;
    using System.Collections.Generic;
    using PROTOCOL.COMMON;
    

	public class BattlePlayer
	{
        public delegate void UpdateReserUnitFunction(GameDef.eReserveUnitType eType, int i32Kind, int i32Count);

        /// <summary>
        /// Decides how the constructor sets the player up. NPC switches to CPU control in RTS rooms
        /// and always gets a 1000000 drop limit. NONE starts with gameOver already set. PC reads
        /// its drop limit from the camp capacity table, and Update never runs a CPU for NATURAL.
        /// </summary>
        public enum eType
        {
            PC,
            NPC,
            NATURAL,
            NONE
        }

        /// <summary>
        /// Per-unit-kind upgrade bonuses kept in upgrade_status and written by
        /// UpgradeAction_Status. ap and hp hold flat integer values; the _per fields hold the
        /// parsed float values for percentage, range and speed effects. Each status effect
        /// overwrites its field rather than adding to it, so a later upgrade of the same type
        /// replaces the earlier number.
        /// </summary>
        public struct UpgradeStatus
        {
            public int ap;
            public int hp;
            public float ap_per;
            public float hp_per;
            public float range_max_per;
            public float range_min_per;
            public float speed_move_per;
            public float speed_attack_per;
        }

        /// <summary>
        /// Keeps three integers stored XORed with the key ack, so the raw fields differ from what
        /// the properties return, and mirrors them in a second ACStat, cac, masked with a different
        /// key. Reads decode with this instance's key, and each setter writes both copies, so
        /// InitCloneCAC must have created cac before any setter runs. Invalid compares the decoded
        /// values of both copies and is true as soon as any of the three disagree.
        /// </summary>
        public class ACStat : AC.IAC
        {
            /// <summary>
            /// Masked: the logical amount is amountResource ^ ack. It is internal, so code outside
            /// this nested class can reach the raw field, as ACTESTMH does.
            /// </summary>
            internal int amountResource;
            private int maxCapacity;                 // 객신 등급에 따른 최대 자원
            private int total_UnitSpace;             // 만들려고 대기열 들어간 유닛의 인구수
            /// <summary>
            /// Shadow copy created by InitCloneCAC. Its own cac is never set here, so Clear
            /// recurses only one level.
            /// </summary>
            private ACStat cac = null;

            /// <summary>
            /// Current mask key. After Clear it is 0, and then the raw fields equal the decoded
            /// values.
            /// </summary>
            public int ack { get; private set; }

            /// <summary>
            /// Re-keys this instance to nk, then builds the shadow under nk + 1 and stores this
            /// instance's decoded values there under that key. Example with nk = 4 and amount 100:
            /// this stores 100 ^ 4 with ack 4, cac stores 100 ^ 5 with ack 5, and both getters
            /// return 100. The _Set call on the fresh cac only installs its key, because its fields
            /// are overwritten on the next lines.
            /// </summary>
            public void InitCloneCAC(int nk)
            {
                cac = new ACStat();
                _Set(this, nk);
                _Set(cac, ++nk);
                cac.amountResource = this.AmountResource ^ nk;
                cac.maxCapacity = this.MaxCapacity ^ nk;
                cac.total_UnitSpace = this.Total_UnitSpace ^ nk;
            }

            /// <summary>
            /// Passes this object to AC.Instance.Check while it is still under the old key, then
            /// re-keys it to nk. Only this instance changes key; cac keeps its own until
            /// UpdateCACK.
            /// </summary>
            public void UpdateACK(int nk)   
            {
                AC.Instance.Check(this);
                _Set(this, nk);
            }


            /// <summary>
            /// Re-keys the shadow copy alone. Its decoded values stay the same because _Set decodes
            /// with the old key first; this throws if InitCloneCAC has not run.
            /// </summary>
            public void UpdateCACK(int nk)
            {
                _Set(cac, nk);
            }

            public bool Invalid()
            {
                bool rst = AmountResource != cac.AmountResource || MaxCapacity != cac.MaxCapacity || Total_UnitSpace != cac.Total_UnitSpace;
                return rst;
            }

            public int AmountResource
            {
                get { return amountResource ^ ack; }
                // Each copy is encoded with its own key. Value 100 with ack 7 and cac.ack 8 stores
                // 99 here and 108 in cac (100 ^ 7 = 99, 100 ^ 8 = 108), and both read back as 100.
                set { amountResource = value ^ ack; cac.amountResource = value ^ cac.ack; }
            }

            public int MaxCapacity
            {
                get { return maxCapacity ^ ack; }
                set { maxCapacity = value ^ ack; cac.maxCapacity = value ^ cac.ack; }
            }

            public int Total_UnitSpace
            {
                get { return total_UnitSpace ^ ack; }
                set { total_UnitSpace = value ^ ack; cac.total_UnitSpace = value ^ cac.ack; }
            }

            /// <summary>
            /// Zeroes the key together with the raw fields, so every decoded value is 0 afterwards.
            /// Zeroing only the fields under a nonzero key would make them decode to the key
            /// itself.
            /// </summary>
            public void Clear()
            {
                ack = 0;
                amountResource = 0;
                maxCapacity = 0;
                total_UnitSpace = 0;

                if (cac != null)
                {
                    cac.Clear();
                }
            }

            /// <summary>
            /// Re-keys so without changing what the getters return: each raw field is decoded with
            /// the old key and re-encoded with nk, and only then is ack replaced. Example: raw 6
            /// under key 3 holds 5; with nk 9 it becomes 5 ^ 9 = 12, which decodes to 5 under the
            /// new key. Replacing ack first would decode with the wrong key.
            /// </summary>
            private void _Set(ACStat so, int nk)
            {
                so.amountResource = (so.amountResource ^ so.ack) ^ nk;
                so.maxCapacity = (so.maxCapacity ^ so.ack) ^ nk;
                so.total_UnitSpace = (so.total_UnitSpace ^ so.ack) ^ nk;
                so.ack = nk;
            }
        }
		
		#region Private Variable
		public long uid;
		private string nickname;
        private GameDef.eNation nation;
		private SimBattleRoom battleRoom;
        private int palaceLevel;
        private long gold;
        public string aiName;
        /// <summary>
        /// farmGoldTime and farmGetGold are copied from the PVP farm table row in the constructor.
        /// </summary>
        public float farmGoldTime;
        public int farmGetGold;
        /// <summary>
        /// Set to the room's player-list count when this player is constructed. In usemap rooms it
        /// selects the player-setting row that supplies color and start position.
        /// </summary>
        public int userNum;
        public int teamID;
        public BattleTeam battleTeam;

        public Vector2 startLocation;
        /// <summary>
        /// Allocated with 50 slots, and only in USEMAP rooms; it stays null in every other room
        /// type.
        /// </summary>
        public int[] usemapValues;

        private eType playerType;		//플레이어 Type
		
		private int ping = 0;
        /// <summary>
        /// Holds the amount, MaxCapacity and Total_UnitSpace in masked form. It is created in the
        /// constructor and registered with AC.Instance.AddACO before any of them is set.
        /// </summary>
        private ACStat acstat = null;

		public int deployUnitSpace = 0;	// 이번 전투에서 배치한 유닛 용량 합계
		public int qeust_RemoveBuildingCount = 0;	// 퀘스트 모드에서 파괴된 건물 카운트
		private int start_general = 0;				// 시작시 장군 수
		/// <summary>
		/// Room time of the last spending general deployment. 0 means none yet, which
		/// GeneralDeployCooltimeAmount treats as ready; SetGeneralDeplyCoolTime can push it into
		/// the future.
		/// </summary>
		private float general_last_deploy_time = 0;
        public float general_deploy_cooltime = 6f;
        
		/// <summary>
		/// In RTS rooms AddUnit replaces this with a newly added kind 15 unit whenever the stored
		/// one is dead.
		/// </summary>
		public BattleUnit playerPalace;
		private bool gameOver = false;					//게임이 끝났나 안끝났나

        public bool cpuMode = false;					//CPU로 플레이 하는 경우
        public eType PLAYERTYPE { get { return playerType; } set { playerType = value; } }

        public BattleCPU battleCPU;
        public int cpuAi_DropShip { get { if (battleCPU != null) return battleCPU.dropshipRate; else return 0; } }
        public bool cpuAi_powerScore { get { if (battleCPU != null) return battleCPU.UsePowerScore; else return false; } }
        public bool cpuUseSmartPing = true;

        public int cpuAttackAggro;
        public bool dbgNonMagic;


        /// <summary>
        /// Reserve type of the last successful DelReservedUnit; it stays RUT_NONE until then.
        /// </summary>
        private GameDef.eReserveUnitType m_eCurReserveUnitType = GameDef.eReserveUnitType.RUT_NONE;

        //드롭리밋리필
        private float refillguage;										    //리필 게이지
        private float refillMaxGuage;                                       //리필 최대값
        private bool refillUse;                                             //리필 사용여부

        public DropLimit dropLimit;

        private bool isSurrender;                                           //항복 여부
		private bool isOutGame;												//완전히 떠났는가

        private int angerGuage = 100;										//분노게이지

        private CampUnitDeployer campunitdeployer = null;					//진영의 대한 유닛 배치자
        private BeaconUnitDeployer beaconunitdeployer = null;				//비컨의 대한 유닛 배치자
		
        public Dictionary<short, bool> dic_nowSelectUpgrade = new Dictionary<short, bool>();		// 건물에 업그레이드가 수행중이지 판단 
        public Dictionary<int, bool> dic_nowKindUpgrade = new Dictionary<int, bool>();			// 업그레이드 종류가 수행중인지 판단
        public Dictionary<int, Dictionary<int, float>> upgrade_time = new Dictionary<int, Dictionary<int, float>>(); // [buildingID][techKind][time] 업그레이드 진행 딕셔너리
        /// <summary>
        /// Progress that UpgradeCancel saves for cancelled player-wide offering techs. UpgradeStart
        /// uses it as the start time when such a tech is restarted.
        /// </summary>
        public Dictionary<int, float> upgradingTime = new Dictionary<int, float>();				// [techKind][time]
        /// <summary>
        /// Tech kinds of player-wide upgrades that are in progress. UpgradeStart adds the key with
        /// 0 and refuses to start the same kind while it is present; UpgradeCancel removes it.
        /// </summary>
        public Dictionary<int, float> upgrade_common = new Dictionary<int, float>();			
        /// <summary>
        /// Counts started upgrades per choice group, and any value above 0 blocks starting another
        /// member. UpgradeAction_Choice locks a group at 10000, which one cancel decrement to 9999
        /// still leaves blocking.
        /// </summary>
        public Dictionary<int, int> upgrade_choice = new Dictionary<int, int>();			// 업그레이드(분기) 하나만 진행중이 있는 것 판별
        public Dictionary<int, UpgradeStatus> upgrade_status = new Dictionary<int, UpgradeStatus>();
        /// <summary>
        /// Player-wide completion flags by tech kind. UpgradeStart reads them for prerequisites and
        /// IsUnit_UpgradeCheck reads them for unlocked units.
        /// </summary>
        public Dictionary<int, bool> upgrade_IsComplete = new Dictionary<int, bool>();
        public Dictionary<int, bool> upgrade_enableUnit = new Dictionary<int, bool>();			// 업그레이드로 열린 유닛 [TECH_KEY][true/false]
        public Dictionary<int, int> upgrade_changeUnit = new Dictionary<int, int>();            // 업그레이드로 가중치 변경되는 유닛 [TECH_KEY][변경된 ResrveKey]
        public Dictionary<int, bool> enable_magicKind = new Dictionary<int, bool>();            // 마법활성화

        /// <summary>
        /// Absolute elapsed time from the previous unstopped Update, and the difference to the
        /// current one. Upgrade progress and the usemap countdown advance by playerDeltaTime.
        /// </summary>
        private float playerBeforeElapsed;
        private float playerDeltaTime;

        /// <summary>
        /// Type buckets filled by AddUnit and emptied by RemoveUnit. The full unit list comes from
        /// the room through UnitList instead.
        /// </summary>
        private List<BattleUnit> BuildingList = new List<BattleUnit>();
        private List<BattleUnit> SoldierList = new List<BattleUnit>();
        private List<BattleUnit> GeneralList = new List<BattleUnit>();
        public List<BattleUnit> MechanicList = new List<BattleUnit>();
        public List<Siege_CastleGate> CastleGateList = new List<Siege_CastleGate>();			// 공성 전투용 성문 체크
		
        private short aggroUnitID;                                      //어그로 몹 

        private int farmcnt = 0;										// 약탈 한 횟수
        private int lootAmount = 0;                                     //약탈 양

        public Dictionary<int, int> deathUnitPointDic = new Dictionary<int, int>();
        public Dictionary<int, int> killUnitPointDic = new Dictionary<int, int>();
        /// <summary>
        /// KillUnitCnt and KillUnit are incremented together, and only by AddKillUnitPoint, so the
        /// per-type counts sum to KillUnitCnt.
        /// </summary>
        private int KillUnitCnt = 0;
        private Dictionary<GameDef.eUnitType, int> KillUnit = new Dictionary<GameDef.eUnitType, int>();		// Unit Kind로 죽인 수

        public float countDownTimer = -1;

        public List<BattleUnit> Deceived_GeneralList = new List<BattleUnit>();
        public List<BattleUnit> BeDeceived_GeneralList = new List<BattleUnit>();
        private List<int> GeneralFirstAddList = new List<int>();								// 처음 만든 장군을 체크한다.

        /// <summary>
        /// One entry per removed general, started in RemoveUnit at the current room time.
        /// UpdateGeneralCoolTime measures each against the make-unit table's RemainTime and drops
        /// it once expired.
        /// </summary>
        private List<GeneralRemakeCoolTime> GeneralCooltimeList = new List<GeneralRemakeCoolTime>();

        public Dictionary<int, Dictionary<int, float>> GeneralUnit_Probability = new Dictionary<int, Dictionary<int, float>>();      // [장군][유닛KEY][확률]
        private Dictionary<int, int> levelByKind = new Dictionary<int, int>();

        private ItemWorker itemworker;
        private ItemWorker questitemworker;

#region usemapCountDown
        /// <summary>
        /// Quest-mode tallies. RemoveUnit records destroyed building kinds and killed unit kinds,
        /// AddUnitMakingCount records made kinds, and the constructor clears all three.
        /// </summary>
        private Dictionary<int, int> buildDestroyList = new Dictionary<int, int>();
        private List<int> UnitKillingList = new List<int>();
        private Dictionary<int, int> UnitMakingList = new Dictionary<int, int>();

        private Dictionary<int, PVP_REINFORCEMENT_INFO> ReinForceMentInfo = new Dictionary<int, PVP_REINFORCEMENT_INFO>();
#endregion
        /// <summary>
        /// One dictionary per reserve type, indexed by the enum value cast to int and mapping unit
        /// kind to count. The constructor creates every slot, so the methods below index them
        /// without null checks. Slot 0 is what DelReservedQuestUnit draws from, slot 2 is fed by
        /// AddBeaconUnit, and slot 3 is what CreateDefenseUnitDeployer copies.
        /// </summary>
        private Dictionary<int, AC.ACInt32>[] m_ReserveUnitList = new Dictionary<int, AC.ACInt32>[(int)GameDef.eReserveUnitType.RUT_MAX];

        /// <summary>
        /// Beacon unit entries in arrival order. The same kind can appear in several entries, and
        /// DelReservedBeaconUnit takes from the first one that still has units.
        /// </summary>
        private List<BEACON_UNIT_INFO> beaconUnitInfoList = new List<BEACON_UNIT_INFO>();      //비콘리스트

        /// <summary>
        /// Count of nearby rice spots at or below which the player is warned.
        /// UpdateCheckNearResource raises it to 3 for CPU players.
        /// </summary>
        private int needNearRice = 2;
        #endregion

        public string userColor;
        public bool updateStop = false;
        public List<AttackAlarm> AttackAlarmList = new List<AttackAlarm>();

        public Dictionary<int, int> unitCount = new Dictionary<int, int>();

        /// <summary>
        /// lastCheckNearResource is the next time a nearby-resource check may run.
        /// lastUpgradeCheckTick is the next one-second mark at which offering costs are charged,
        /// advanced by lastUpgradeTickTime each time it passes.
        /// </summary>
        private float lastCheckNearResource = 0;
        private bool nearResourceFlag = false;
        private float lastUpgradeTickTime = 1.0f;
        private float lastUpgradeCheckTick = 0f;

        /// <summary>
        /// Reused scratch list of tech kinds whose progress advances this frame. It is cleared
        /// after each building, so entries never carry over to the next one.
        /// </summary>
        private List<int> upgradeTickSuccess = new List<int>();

        private Dictionary<int, int> DeployUnitCount = new Dictionary<int, int>();

        public Dictionary<int, int> useCheatCount = new Dictionary<int, int>();
        /// <summary>
        /// Supply targets by building ID. The first AddSupply for an ID wins and later ones are
        /// ignored.
        /// </summary>
        private Dictionary<short, Supply> buildingSupplies = new Dictionary<short, Supply>();

        /// <summary>
        /// Replaced wholesale by SetCampUnitDatas. These empty defaults are what the camp deployer
        /// receives if that call never happens.
        /// </summary>
        private Dictionary<long, List<CampUnitData>> CampUnitDatas = new Dictionary<long, List<CampUnitData>>();
        private Dictionary<long, CampGeneralData> campgeneralinfo = new Dictionary<long, CampGeneralData>();

        /// <summary>
        /// Result of the last SetSelectRandomGeneral, cleared and refilled on each call.
        /// </summary>
        private List<BattleUnit> selectRandomGeneral = new List<BattleUnit>();

        /// <summary>
        /// Unit space reserved for units that upgrades will make, stored masked in acstat.
        /// UpgradeStart adds and UpgradeCancel subtracts the space of MAKE_UNIT and MAKE_LINK_UNIT
        /// results, and CheckUpgradeOption compares it with MaxCapacity. The setter calls the
        /// viewer's drop-limit refresh only when the value actually changes, so writing the same
        /// value twice sends one update.
        /// </summary>
        public int Total_UnitSpace
        {
            get
            {
                return acstat.Total_UnitSpace;
            }
            set
            {
                if (acstat.Total_UnitSpace != value)
                {
                    this.acstat.Total_UnitSpace = value;
                    BattleRoom.simBattleViewer.Updte_PVP_DropLimit(uid);
                }
            }
        }

        public int GetTotalUnitSpace() { return Total_UnitSpace; }

        public int Start_General
        {
            get { return start_general; }
            set { start_general = value; }
        }

		/// <summary>
		/// Setting true posts the end message for the room type and stops Update. Outside USEMAP
		/// rooms it also kills every unit except kind 15, empties barrack queues and discards
		/// pending upgrades. The field is assigned last, so GameOver still returns the old value
		/// while those side effects run. Setting false only lets Update run again.
		/// </summary>
		public bool GameOver
		{
			get { return gameOver; }
			set 
			{
				if (value)
				{
					if (battleRoom.Type == SimBattleRoom.eType.PVP)
					{
                        string message = ValtaNix.NTextManager.Instance.GetText("PvP", "656", string.Empty);
                        string param = string.Empty;
                        NkUtil.TextRePlaceParam(ref param, message, "param", nickname);
                        battleRoom.simBattleViewer.SetSystemMessage(param, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L);
					}
                    else if (battleRoom.Type == SimBattleRoom.eType.PVP_QUEST)
                    {
                        // In PVP_QUEST, team 1 gets message 657 when it has won. When another team
                        // has won, message 658 is shown, and winTeam -1 shows nothing.
                        if (teamID == 1 && battleRoom.winTeam == 1)
                        {
                            string message = ValtaNix.NTextManager.Instance.GetText("PvP", "657", string.Empty);
                            battleRoom.simBattleViewer.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L);
                        }
                        else if (battleRoom.winTeam != 1 && battleRoom.winTeam != -1)
                        {
                            string message = ValtaNix.NTextManager.Instance.GetText("PvP", "658", string.Empty);
                            battleRoom.simBattleViewer.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L);
                        }    
                    }
                    updateStop = true;

                    if (battleRoom.Type != SimBattleRoom.eType.USEMAP)
                    {
                        PlayerUnitKill();
                        WaitUnitsClear();
                        upgrade_time.Clear();
                    }
				}
				else
				{
					updateStop = false;
				}

				gameOver = value;
			}
		}    

        /// <summary>
        /// Passes each of this player's units to battleRoom.SetDieUnit except kind 15, the kind
        /// AddUnit records as playerPalace. UnitList is fetched from the room on every access, so
        /// its count is re-read on each iteration.
        /// </summary>
        public void PlayerUnitKill()
        {
            for (int i = 0; i < UnitList.Count; ++i)
            {
                if (UnitList[i].Kind == 15)
                    continue;
                battleRoom.SetDieUnit(UnitList[i]);
            }
        }

        /// <summary>
        /// Sets up one player. It creates and registers the masked stat block, fills the reserve
        /// slots, applies usemap seat settings, chooses the drop limit by player type, seeds the
        /// resource amount from gold and loads the farm values. Order matters: battleRoom must be
        /// assigned before the player list and the Total_UnitSpace setter use it, and acstat is
        /// registered before the masked setters run. Reinforcement entries with a negative kind are
        /// skipped, and for a repeated kind the later entry replaces the earlier one.
        /// </summary>
        public BattlePlayer(long uid, string name, int palacelevel, eType type, int _nation, long gold, SimBattleRoom room, string ainame, List<PVP_REINFORCEMENT_INFO> _ReinforcementInfo, int _start_general)
		{
            if (acstat == null)
            {
                acstat = new ACStat();
            }
            else
            {
                acstat.Clear();
            }
            AC.Instance.AddACO(acstat);
            
            playerType = type;
            this.uid = uid;
			NickName = name;
            this.nation = (GameDef.eNation)_nation;
            Gold = gold;

            levelByKind = new Dictionary<int, int>();
            battleRoom = room;

			// Every reserve slot from 0 to RUT_MAX - 1 gets a dictionary here. The Add, Get and
			// Del methods rely on this, because they index the slots without checks.
			for (int i = 0; i < (int)GameDef.eReserveUnitType.RUT_MAX; i++)
            {
                if (m_ReserveUnitList[i] == null)
                {
                    m_ReserveUnitList[i] = new Dictionary<int, AC.ACInt32>(); 
                }
                else
                {
                    m_ReserveUnitList[i].Clear();
                }
            }


            List<BattlePlayer> playerList = battleRoom.GetPlayerList();
            userNum = playerList.Count;

            // Usemap seat settings are looked up by userNum. If no row exists, the color and start
            // location keep their defaults.
            if (room.Type == global::Simulator.SimBattleRoom.eType.USEMAP)
            {
                usemapValues = new int[50];

                BaseTable.NrTableUsemapPlayerSetting info = NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.Get(userNum);

                if (info != null)
                {
                    userColor = info.color;
                    startLocation.x = info.startPosX;
                    startLocation.y = info.startPosZ;
                }
            }


            // NPCs get CPU control only in RTS battles but always the fixed 1000000 drop limit.
            // Every other type reads its drop limit from the camp capacity table using the palace
            // level.
            if (playerType == eType.NPC)
            {
                if (room.BattleType == global::Simulator.SimBattleRoom.eBattleType.RTS)
                {
                    SetCPUMode(ainame);
                }
                dropLimit = new DropLimit(1000000);
            }
            else
            {
                dropLimit = new DropLimit(NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDropLimit(9, palacelevel));
            }

			// Writing the field instead of GameOver skips the end-of-game messages, unit kills and
			// upgrade clearing for a NONE player.
			if(playerType == eType.NONE)
			{
				gameOver = true;
			}

            this.palaceLevel = palacelevel;
            lootAmount = 0;
            // The masked amount starts from the gold passed in, truncated to int.
            acstat.AmountResource = (int)Gold; //시작할 당시의 금액을 베이스로하여
            isSurrender = false;
            angerGuage = 100;
            refillUse = false;
            refillguage = 0;
            // The refill gauge must reach twice the drop limit maximum before CanRefill allows a
            // refill; for a maximum of 40 that is 80.
            refillMaxGuage = dropLimit.Max * 2;
			Total_UnitSpace = 0;
			start_general = _start_general;
            
            buildDestroyList.Clear();
            UnitKillingList.Clear();
            UnitMakingList.Clear();
            InitUpgrade();

            BaseTable.NrTablePVPFarm share = NrTSingleton<BaseTable.TablePVPFarm>.Instance.Get();
            // This MaxCapacity is the upper cap that GetMaxCapacity and GetTotalMaxCapacity clamp
            // to, and that CheckUpgradeOption compares against.
            MaxCapacity = share.MaxCapacity;
            farmGetGold = share.Get_Gold;
            farmGoldTime = share.Get_Goldtime;

            if (BattleRoom.simulator.FrameHashLogger.active)
            {
                string logstr = string.Format("[BattlePlayer] Nick:{0} type:{1} lv:{2} amt:{3}",
                    NickName, playerType, palacelevel, acstat.AmountResource);
                BattleRoom.simulator.FrameHashLogger.Log(0, 0, logstr);
            }

            // The reinforcement list is optional. Returning here skips only the reinforcement
            // setup, because everything above has already run.
            if (_ReinforcementInfo == null)
                return;
            for (int i = 0; i < _ReinforcementInfo.Count;++i )
            {
                int _kind = _ReinforcementInfo[i].Kind;
                if (_kind < 0)
                    continue;
                if (!ReinForceMentInfo.ContainsKey(_kind))
                    ReinForceMentInfo.Add(_kind, _ReinforcementInfo[i]);
                else 
                    ReinForceMentInfo[_kind] = _ReinforcementInfo[i];
            }
		}

        public GameDef.eNation Nation { get { return nation; } }
        
        internal SimBattleRoom BattleRoom { get { return this.battleRoom; } }
        
        public int MaxCapacity
        {
            get { return acstat.MaxCapacity; }
            set { acstat.MaxCapacity = value; }
        }

        /// <summary>
        /// Fetched from the room by uid on every access rather than cached, so loops that index
        /// UnitList query the room each time.
        /// </summary>
        public List<BattleUnit> UnitList
        {
            get { return battleRoom.GetUserUnitList(uid); }
        }

        public short AggroUnitID
        {
            get { return aggroUnitID; }
            set { aggroUnitID = value; }
        }

        public int FarmCnt
        {
            get { return farmcnt; }
            set { farmcnt = value; }
        }

        public int LootAmount
        {
            get { return lootAmount; }
        }

        public long Gold
        {
            get { return gold; }
            set { gold = value; }
        }

        public bool IsSurrender
        {
            get { return isSurrender; }
            set { isSurrender = value; }
        }

        public bool IsOutGame
        {
            get { return isOutGame; }
            set { isOutGame = value; }
        }

        public string NickName
        {
            get { return nickname; }
            set { nickname = value; }
        }

        public int PING
        {
            get { return ping; }
            set { ping = value; }
        }

		/// <summary>
		/// Builds a map from follower unit kind to weight, once per general kind and only in RTS
		/// rooms. Unit keys are first placed by their table sort number, substituting any
		/// replacement recorded in upgrade_changeUnit, then read back for sort numbers 1 to N. The
		/// sort numbers must therefore be unique and run 1..N without gaps, or the dictionary calls
		/// throw. Each weight is the table default count times 10, e.g. 3 becomes 30. A replacement
		/// kind with no count of its own borrows the count of the kind it replaced.
		/// </summary>
		public void Add_GeneralUnit_Probability(int generalkind)
		{
			if (GeneralUnit_Probability.ContainsKey(generalkind))
				return;

            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return ;

			var unitlist = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitList(generalkind, battleRoom.Type);
			if (unitlist == null)
				return;

			Dictionary<int, int> UnitinfoDic = new Dictionary<int, int>();
			for (int i = 0; i < unitlist.Count; ++i)
			{
				int unitkey = unitlist[i];
				int sortnum = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitSortNum(generalkind, unitkey, battleRoom.Type);

                if (upgrade_changeUnit.ContainsKey(unitkey))
                {
                    UnitinfoDic.Add(sortnum, upgrade_changeUnit[unitkey]);
                }
                else
                {
                    UnitinfoDic.Add(sortnum, unitkey);
                }
			}

			Dictionary<int, float> ProbabilityDic = new Dictionary<int, float>();
			for (int i = 1; i <= UnitinfoDic.Count; ++i)
			{
				int unitkey = UnitinfoDic[i];

				int Probability = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitDefaultCount(generalkind, unitkey, battleRoom.Type);
                
                if (Probability == 0)
                {
                    foreach (KeyValuePair<int, int> item in upgrade_changeUnit)
                    {
                        if (unitkey == item.Value)
                        {
                            Probability = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitDefaultCount(generalkind, item.Key, battleRoom.Type);
                        }
                    }
                }
				ProbabilityDic.Add(unitkey, (Probability * 10f));
			}

			GeneralUnit_Probability.Add(generalkind, ProbabilityDic);
		}

        public int GetTotalKillUnit()
        {
            return KillUnitCnt;
        }

        public int GetKillUnit(GameDef.eUnitType type)
        {
            if (KillUnit.ContainsKey(type))
            {
                return KillUnit[type];
            }

            return 0;
        }

        //죽인 유닛 카운트
        public void AddKillUnitPoint(GameDef.eUnitType type)
        {
            KillUnitCnt++;
            if (KillUnit.ContainsKey(type))
            {
                KillUnit[type] += 1;
            }
            else
            {
                KillUnit.Add(type, 1);

            }
        }

        public void set_itemworker(ItemWorker _itemworker)
        {
            itemworker = _itemworker;
        }
        public ItemWorker get_itemworker()
        {
            return itemworker;
        }

        public void set_questitemworker(ItemWorker _questitemworker)
        { 
            questitemworker = _questitemworker;
        }

        public ItemWorker get_questitemworker() 
        {
            return questitemworker;
        }

       
		/// <summary>
		/// Counts soldiers and generals only; mechanics and buildings are not included.
		/// </summary>
		public int GetUnitCnt()
		{
			return SoldierList.Count + GeneralList.Count;
		}

        public int GetBuildingCnt()
        {
            return BuildingList.Count;
        }

		/// <summary>
		/// Counts buildings of the kind that are not in the Buildup state. GetCompleteBuildingCount
		/// also requires createFinish, and IsBuildingExistence accepts only Idle.
		/// </summary>
		public int GetBuildingCount(int kind)
		{
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].Kind == kind && BuildingList[i].State != BattleUnit.eState.Buildup)
				{
					cnt++;
				}
			}

			return cnt;
		}

		public int GetBuildUpCount()
		{
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].State == BattleUnit.eState.Buildup)
				{
					cnt++;
				}
			}

			return cnt;
		}

		/// <summary>
		/// Reads unitCount, which AddUnit and RemoveUnit maintain per kind. A kind whose units have
		/// all been removed still has an entry of 0.
		/// </summary>
		public int GetUnitCount(int kind)
		{
			if (unitCount.ContainsKey(kind) == true)
			{
				return unitCount[kind];
			}

			return 0;
		}

		public int GetCompleteBuildingCount(int kind)
		{
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].Kind == kind
					&& BuildingList[i].createFinish 
					&& BuildingList[i].State != BattleUnit.eState.Buildup
					)
				{
					cnt++;
				}
			}

			return cnt;
		}

		public int GetBuildDestroyCount(int kind)
		{
			if (buildDestroyList.ContainsKey(kind))
			{
				return buildDestroyList[kind];
			}

			return 0;
		}

		/// <summary>
		/// Holds one entry per non-building unit that RemoveUnit recorded in quest rooms, so the
		/// same kind removed twice counts twice.
		/// </summary>
		public int GetUnitKillingCount()
		{
			return UnitKillingList.Count;
		}

		public void ClearKillingCount()
		{
			UnitKillingList.Clear();
		}

		public int GetUnitMakingCount(int kind)
		{
			if (UnitMakingList.ContainsKey(kind))
			{
				return UnitMakingList[kind];
			}
			return 0;
		}

		public void AddUnitMakingCount(int kind)
		{
			if (!UnitMakingList.ContainsKey(kind))
			{
				UnitMakingList.Add(kind, 1);
			}
			else
			{
				UnitMakingList[kind] += 1;
			}
		}
        
		/// <summary>
		/// Sums the queued count of this kind over every building in the list, whatever its state.
		/// </summary>
		public int GetWaitUnitCount(int kind)
		{
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				cnt += BuildingList[i].GetWaitUnitCount(kind);
			}

			return cnt;
		}

		/// <summary>
		/// Returns the ID of the first building in list order that has at least one of this kind
		/// queued, or -1 if none has.
		/// </summary>
		public int GetWaitTechBuildingID(int kind)
		{
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].GetWaitUnitCount(kind) > 0)
				{
					return BuildingList[i].ID;
				}
			}

			return -1;
		}

		public int GetMakingUnitKind(short BuildingID)
		{
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].ID == BuildingID)
				{
					return BuildingList[i].GetMakingUnitKind();
				}
			}

			return -1;
		}

		/// <summary>
		/// Only barracks contribute here and in GetTotalWaitSapce; queues on other buildings are
		/// ignored.
		/// </summary>
		public int GetTotalWaitUnitCount()
		{
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (GameDef.IsBarrack(BuildingList[i].Kind))
				{
					cnt += BuildingList[i].GetWaitUnitTotalCount();
				}
			}

			return cnt;
		}

		public int GetTotalWaitSapce()
		{
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (GameDef.IsBarrack(BuildingList[i].Kind))
				{
					cnt += BuildingList[i].GetWaitUnitTotalSpace();    
				}
			}

			return cnt;
		}

        /// <summary>
        /// Capacity from palaces and farms that are not in Buildup, clamped to MaxCapacity.
        /// Example: Palace_Capacity 10 with one palace and Farm_Capacity 5 with three farms gives
        /// 25, and with MaxCapacity 20 the result is 20.
        /// </summary>
        public int GetMaxCapacity()
        {
            int total = 0;
            int farmCapacity = 0;
            int palaceCapapcity = 0;
            
            int cntFarm = GetBuildingCount(GameDef.KIND_FARM);
            int cntPalace = GetBuildingCount(GameDef.KIND_PALACE);
            BaseTable.NrTablePVPFarm share = NrTSingleton<BaseTable.TablePVPFarm>.Instance.Get();
            palaceCapapcity = share.Palace_Capacity * cntPalace;
            farmCapacity = share.Farm_Capacity * cntFarm;
            total = palaceCapapcity + farmCapacity;

            if (total > MaxCapacity)
            {
                total = MaxCapacity;
            }
            return total;
        }

        /// <summary>
        /// Same formula, but the counts come from unitCount for kinds 0 and 15, which include every
        /// added unit of those kinds regardless of state.
        /// </summary>
        public int GetTotalMaxCapacity()
        {
            int total = 0;
            int farmCapacity = 0;
            int palaceCapapcity = 0;

            int cntFarm = GetUnitCount(0);
            int cntPalace = GetUnitCount(15);
            BaseTable.NrTablePVPFarm share = NrTSingleton<BaseTable.TablePVPFarm>.Instance.Get();
            palaceCapapcity = share.Palace_Capacity * cntPalace;
            farmCapacity = share.Farm_Capacity * cntFarm;
            total = palaceCapapcity + farmCapacity;

            if (total > MaxCapacity)
            {
                total = MaxCapacity;
            }
            return total;
        }

        //강화 보조 유닛 정보
        public PVP_REINFORCEMENT_INFO GetReinForceInfo(int _kind)
        {
            if (ReinForceMentInfo.ContainsKey(_kind))
                return ReinForceMentInfo[_kind];
            return null;
        }

        /// <summary>
        /// Replaces any entry for the kind with a fresh object that carries only Kind and Level.
        /// </summary>
        public void SetReinForceInfo(int _kind, int level)
        {
            PVP_REINFORCEMENT_INFO baseInfo = new PVP_REINFORCEMENT_INFO();
            baseInfo.Kind = _kind;
            baseInfo.Level = level;
            if (ReinForceMentInfo.ContainsKey(_kind))
                ReinForceMentInfo[_kind] = baseInfo;
            else
                ReinForceMentInfo.Add(_kind, baseInfo);
        }
        public GameDef.eReserveUnitType GetCurReserveUnitType()
        {
            return m_eCurReserveUnitType;
        }

        #region CPU TEST
        /// <summary>
        /// Creates a new BattleCPU on each call, replacing any previous one.
        /// </summary>
        public void SetCPUMode(string ainame)  
        {
            cpuMode = true;
            this.aiName = ainame;
            battleCPU = new BattleCPU(this, ainame);
        }
        #endregion

        #region USER Method
        /// <summary>
        /// Counts successful deployments per kind, added by both DelReservedUnit and
        /// DelReservedQuestUnit through AddDeployUnitCount.
        /// </summary>
        public int GetDeployUnitCount(int UnitKind)
        {
            if (!DeployUnitCount.ContainsKey(UnitKind))
                return 0;
            return DeployUnitCount[UnitKind];
        }

        public void AddDeployUnitCount(int kind)
        {
            if (!DeployUnitCount.ContainsKey(kind))
            {
                DeployUnitCount.Add(kind, 0);
            }
            DeployUnitCount[kind] += 1;
        }

        /// <summary>
        /// Returns the live array, so callers change the player's reserves directly.
        /// </summary>
        public Dictionary<int, AC.ACInt32>[] GetReserveUnitList()
        {
           return this.m_ReserveUnitList;
        }

        /// <summary>
        /// Adds count to the kind in the given slot, creating the entry on first use. The entry is
        /// read, adjusted and stored back under the same key. The reserve UI is refreshed only when
        /// UIupdate is set.
        /// </summary>
        public void AddReserveUnit(GameDef.eReserveUnitType eType, int kind, int count, bool UIupdate)
        {
            if (m_ReserveUnitList[(int)eType].ContainsKey(kind))
            {
                AC.ACInt32 v = m_ReserveUnitList[(int)eType][kind];
                v.Add(count);
                m_ReserveUnitList[(int)eType][kind] = v;
            }
            else
            {
                m_ReserveUnitList[(int)eType].Add(kind, new AC.ACInt32(count));
            }
            if (UIupdate)
            {
                battleRoom.simBattleViewer.UpdateReserveUnitUI();
            }

        }
        public Dictionary<int, AC.ACInt32> GetReserveUnit(GameDef.eReserveUnitType eType)
        {
            return this.m_ReserveUnitList[(int)eType];
        }

        public void SetUnitLevel(int kind, int level)
        {
            if (levelByKind.ContainsKey(kind))
            {
                levelByKind[kind] = level;
            }
            else
            {
                levelByKind.Add(kind, level);
            }
        }

        /// <summary>
        /// A missing kind and a stored level of 0 both read as level 1.
        /// </summary>
        public int GetUnitLevel(int kind)
        {
            if (!levelByKind.ContainsKey(kind))
            {
                return 1;
            }

            if (levelByKind[kind] == 0)
                return 1;
            return levelByKind[kind];
        }

		//현재 보유 하고 있는 유닛 의 수
        public int GetReservedUnitCount(GameDef.eReserveUnitType eType, int kind)
        {
            if (!m_ReserveUnitList[(int)eType].ContainsKey(kind))
            {
                return 0;
            }
			
            return m_ReserveUnitList[(int)eType][kind].value;
        }

        /// <summary>
        /// Sums the slot's counts. It skips kinds missing from the unit table for this room type
        /// and, unless includeGenerral is set, generals.
        /// </summary>
        public int GetReservedTotalUnitCount(GameDef.eReserveUnitType eType, bool includeGenerral)
        {
            int amount = 0;

            BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
            foreach (var item in m_ReserveUnitList[(int)eType])
            {
                BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(item.Key, infoType);
                if (info == null)
                {
                    continue;
                }
                if (!includeGenerral && info.Type == (int)GameDef.eUnitType.General)
                {
                    continue;
                }
                amount += item.Value.value;
            }

            return amount;
        }

        /// <summary>
        /// Takes one unit of a kind out of a reserve slot for deployment, and HUNT rooms succeed
        /// without touching anything. The checks run in order: unit info exists, the drop limit can
        /// take its space (beacon attackers excepted), an offense-team general is off cooldown, and
        /// the slot holds at least one. The first failure returns false and logs when the frame
        /// hash logger is active. On success the count drops by one and the deployment is counted.
        /// The space is charged to the drop limit and deployUnitSpace unless the type is
        /// RUT_BEACON_ATTACKER, and the type is remembered.
        /// </summary>
        public bool DelReservedUnit(GameDef.eReserveUnitType eType, int kind)
        {
            if (battleRoom.Type == global::Simulator.SimBattleRoom.eType.HUNT)
            {
                return true;
            }

            BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infoType);

            if (info == null)
            {
				if(BattleRoom.simulator.FrameHashLogger.active)
				{
					string logstr = string.Format("[DelReservedUnit - NrUnitInfo is null. uid:{0} kind:{1} type:{2}]",
						uid, kind, eType);
					BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, logstr);
				}
                return false;
            }


            if (!dropLimit.CanDrop(info.Space) && eType != GameDef.eReserveUnitType.RUT_BEACON_ATTACKER)
            {
				if(BattleRoom.simulator.FrameHashLogger.active)
				{
					string logstr = string.Format("[DelReservedUnit - candrop:{0} etype:{1}. uid:{2} kind:{3} type:{4}]",
						!dropLimit.CanDrop(info.Space), eType != GameDef.eReserveUnitType.RUT_BEACON_ATTACKER,
						uid, kind, eType);
					BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, logstr);
				}
                return false;
            }

            if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(kind, battleRoom.Type))
            {
                BattleTeam mTeam = battleRoom.GetTeam(teamID);
                if (mTeam.Type == BattleTeam.eTeamType.Offense)
                {
                    if (CanGeneralDeploy(kind))
                    {
                        if (!GameDef.IsSiegeNonSpendUnit(kind))
                        {
                            // Only spending generals restart the shared cooldown; siege non-spend
                            // kinds deploy without affecting it.
                            general_last_deploy_time = battleRoom.ElapsedTime;
                        }
                    }
                    else
                    {
						if(BattleRoom.simulator.FrameHashLogger.active)
						{
							string logstr = string.Format("[DelReservedUnit - CanGeneralDeploy() is false. uid:{0} kind:{1} type:{2}]",
								uid, kind, eType);
							BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, logstr);
						}
                        return false;
                    }
                }
            }


            if (!m_ReserveUnitList[(int) eType].ContainsKey(kind))
            {
				if(BattleRoom.simulator.FrameHashLogger.active)
				{
					string logstr = string.Format("[DelReservedUnit - m_ReserveUnitList[(int)eType].ContainsKey(kind) is false. uid:{0} kind:{1} type:{2}]",
						uid, kind, eType);
					BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, logstr);
				}
                
                MPLOG.Log("m_ReserveUnitList[(int)eType].ContainsKey(kind) == false");
                return false;
            }

            if (m_ReserveUnitList[(int)eType][kind].value == 0)
            {
				if(BattleRoom.simulator.FrameHashLogger.active)
				{
					string logstr = string.Format("[DelReservedUnit - m_ReserveUnitList[(int)eType][kind] == 0. uid:{0} kind:{1} type:{2}]",
						uid, kind, eType);
					BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, logstr);
				}

                MPLOG.Log("m_ReserveUnitList[(int)eType][kind] == 0");
                return false;
            }
            AC.ACInt32 v = m_ReserveUnitList[(int)eType][kind];
            v.Add(-1);
            m_ReserveUnitList[(int)eType][kind] = v;

            // When this kind runs out, the viewer hides the drop-limit range UI for all units.
            if (m_ReserveUnitList[(int)eType][kind].value <=0)
                battleRoom.simBattleViewer.OffDropLimitRangeAllUnitUI();

            AddDeployUnitCount(kind);

            //선제공격의 경우 객신 차감 X
            if (eType != GameDef.eReserveUnitType.RUT_BEACON_ATTACKER)
            {
                dropLimit.Change(-info.Space);
                deployUnitSpace += info.Space;
            }

            m_eCurReserveUnitType = eType;

            return true;
        }

        /// <summary>
        /// Quest variant that draws from slot 0. The drop-limit check always applies, but the
        /// general cooldown and the drop-limit charge apply only when isChangeDropLimit is set.
        /// deployUnitSpace and the current reserve type are not updated here.
        /// </summary>
        public bool DelReservedQuestUnit(int kind, bool isChangeDropLimit)
        {
            BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infoType);

            if (info == null)
            {
                return false;
            }

            if (!dropLimit.CanDrop(info.Space))
            {
                return false;
            }


            if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(kind, infoType) && isChangeDropLimit)
            {
                if (CanGeneralDeploy(kind))
                {
                    if (!GameDef.IsSiegeNonSpendUnit(kind))
                    {
                        general_last_deploy_time = battleRoom.ElapsedTime;
                    }
                }
                else
                {
                    return false;
                }
            }

            if (!m_ReserveUnitList[0].ContainsKey(kind))
            {
                MPLOG.Log("reserveQuestUnitList.ContainsKey(kind) == false");
                return false;
            }

            if (m_ReserveUnitList[0][kind].value == 0)
            {
                MPLOG.Log("m_ReserveUnitList[(int)GameDef.eReserveUnitType.RUT_QUEST][kind] == 0");
                return false;
            }

            AC.ACInt32 v = m_ReserveUnitList[0][kind];
            v.Add(-1);
            m_ReserveUnitList[0][kind] = v;

            AddDeployUnitCount(kind);
            if (isChangeDropLimit)
            {
                dropLimit.Change(-info.Space);
            }
            return true;
        }

        /// <summary>
        /// Only CPU players react. A hit by a live attacker is forwarded to the CPU when the victim
        /// is a building, or an idle ground unit with no target; units that are already busy do not
        /// trigger it.
        /// </summary>
        public void BeAttackAlert(BattleUnit attacker, BattleUnit victim)
        {
            if (cpuMode)
            {
                if (victim.UnitType == GameDef.eUnitType.Building || (victim.moveType == BaseTable.NrUnitInfo.eMoveType.Ground && victim.State == BattleUnit.eState.Idle && victim.Target == null))
                {
                    if (GameDef.IsTargetLive(attacker))
                    {
                        battleCPU.CpuBeAttack(attacker);
                    }
                }
            }
        }
        #endregion

        public void UpdateBattleQuestItemsCoolTime(float elapsed)
        {

        }

        /// <summary>
        /// elapsed is the room's absolute time. The delta is taken before the updateStop check, but
        /// playerBeforeElapsed is stored only on unstopped frames, so the first frame after a
        /// resume carries the whole stopped interval. Example: last run at 12.0 and resumed at 15.0
        /// gives a delta of 3.0. The subsystems then run in a fixed order: drop limit, CPU,
        /// upgrades, general cooldowns, resource warning, usemap countdown.
        /// </summary>
        public void Update(float elapsed)
        {
            playerDeltaTime = elapsed - playerBeforeElapsed;
            
            if (updateStop)
            {
                return;
            } 
            
            dropLimit.Update(elapsed);

            // A NATURAL player never runs a CPU, even if cpuMode is set.
            if (cpuMode && playerType != eType.NATURAL && battleCPU != null)
            {
                battleCPU.Update(elapsed);
            }

            UpdateUpgradeTime();
			UpdateGeneralCoolTime();
            UpdateCheckNearResource();
            UpdateUseMapCountDownTimer();

            playerBeforeElapsed = elapsed;
        }

        /// <summary>
        /// Runs only in PVP rooms and never for natural players. It runs at most once per five
        /// seconds of room time and warns only after ten seconds have passed. When the room counts
        /// at most needNearRice rice spots near the player, a CPU is told to expand through MULTI
        /// and a non-observer human gets message 592. nearResourceFlag limits this to once until
        /// the count rises above the threshold again.
        /// </summary>
        public void UpdateCheckNearResource()
        {
            if (battleRoom.Type != SimBattleRoom.eType.PVP)
                return;

            if (GameDef.IsRTSNaturalPlayer(uid))
                return;

            if (SyncData.IsT1OverT2(lastCheckNearResource, battleRoom.ElapsedTime))
                return;

            lastCheckNearResource = battleRoom.ElapsedTime + 5f;

            if (cpuMode)
            {
                needNearRice = 3;
            }
            int cnt = battleRoom.GetMultiPosRiceForPlayer(this);

            if (cnt <= needNearRice && battleRoom.ElapsedTime > 10f)
            {
                if (!nearResourceFlag)
                {
                    if (cpuMode)
                    {
						if(battleCPU != null)
                        battleCPU.MULTI();
                    }
                    else if(teamID != (int)GameDef.eBattleTeam.OBSERVER)
                    {
                        string message = ValtaNix.NTextManager.Instance.GetText("PVP", 592);
                        battleRoom.simBattleViewer.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 4000L, uid);
                    }

                    nearResourceFlag = true;
                }
            }
            else
            {
                nearResourceFlag = false;
            }
        }

		/// <summary>
		/// Writes the raw masked field directly, bypassing AmountResource. The stored value is
		/// 10000 but reads back as 10000 ^ ack, and the copy inside cac is left unchanged.
		/// </summary>
		public void ACTESTMH()
        {
            acstat.amountResource = 10000;
        }


        /// <summary>
        /// In PVP rooms, registers every unit kind unlocked by an ENABLE_UNIT effect as still
        /// locked (false), which UpgradeAction_EnableUnit later flips to true. Dictionary.Add
        /// throws if two effects name the same kind, so each unlockable kind must appear once
        /// across the tech table.
        /// </summary>
        public void InitUpgrade()
        {
            if (battleRoom.Type == SimBattleRoom.eType.PVP)
            {
                Dictionary<int, BaseTable.NrPvpTech> PvpTechList = NrTSingleton<BaseTable.TablePvpTech>.Instance.GetDictionary(battleRoom.Type);

                foreach (var dic in PvpTechList.Values)
                {
                    for (int nEffect = 0; nEffect < dic.param_type.Length; nEffect++)
                    {
                        if (dic.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.ENABLE_UNIT)
                        {
                            int unitKind = int.Parse(dic.param_value[nEffect]);
                            upgrade_enableUnit.Add(unitKind, false);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Advances and completes every pending tech in upgrade_time, and runs only in RTS rooms. A
        /// tech finishes once its progress exceeds the table's upgrade_time. It then shows a
        /// completion message (skipped for instant techs with time 0), runs UpgradeAction and is
        /// collected for cleanup. Unfinished techs advance by playerDeltaTime; offering techs
        /// advance only while the player can afford upgrade_amount, and pay it on frames where the
        /// one-second tick fired. Progress changes and removals are applied after each building's
        /// map has been enumerated, so the map stays unmodified while it is iterated.
        /// </summary>
        public void UpdateUpgradeTime()
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            bool canCheck = false;
            // The tick mark moves forward one interval per call, so canCheck fires at most once
            // per frame and catches up one step at a time when frames are slow. Example: mark 0
            // and time 0.5 fires and moves the mark to 1; time 0.9 does not fire; time 1.2 fires
            // and moves it to 2.
            if (lastUpgradeCheckTick < BattleRoom.ElapsedTime)
            {
                canCheck = true;
                lastUpgradeCheckTick += lastUpgradeTickTime;
            }

            if (upgrade_time.Count > 0)
            {
                foreach (var outer in upgrade_time)
                {
                    var inner = outer.Value;
                    if (inner.Count > 0)
                    {
                        BattleUnit building = battleRoom.GetUnit((short)outer.Key);
                        List<int> completeTech = null;

                        foreach (var data in inner)
                        {
                            BaseTable.NrPvpTech val = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(data.Key, battleRoom.Type);
                            
                            float upgradeTime = data.Value;
                            UpdateCoolTimeUI(outer.Key, data.Key, upgradeTime, true);

                            if (upgradeTime > val.upgrade_time)
                            {
                                //업그레이드 완료
								if(val.upgrade_time != 0f)
								{
									string message = ValtaNix.NTextManager.Instance.GetText("PvP", "648", string.Empty);
									string param = string.Empty;
									string techname = ValtaNix.NTextManager.Instance.GetText(val.nameLangType, val.nameLangIdx);
									NkUtil.TextRePlaceParam(ref param, message, "param", techname);
									battleRoom.simBattleViewer.SetSystemMessage(param, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, uid);
								}
                                UpgradeAction(outer.Key, data.Key);
                                if (completeTech == null)
                                {
                                    completeTech = new List<int>();
                                }
                                completeTech.Add(data.Key);

                                if (building != null)
                                {
                                    building.UpdateMakeUnitUI(uid);
                                    building.simViewer.PlayBuildingEffect(false);
                                }
                            }
                            else
                            {
                                // Offering techs consume resources as they progress. With cost 5,
                                // each second of progress costs 5, and a frame where the player
                                // holds less than 5 adds no progress at all.
                                if(val.costType == "offering")
                                {
								    if (acstat.AmountResource >= val.upgrade_amount)
								    {
										if(canCheck && SubtractAmount(val.upgrade_amount) && building != null)
										    building.simViewer.ShowCollectCount(-(val.upgrade_amount));

                                        upgradeTickSuccess.Add(data.Key);
                                    }
                                }else
                                {
                                upgradeTickSuccess.Add(data.Key);   
                                }
                            }
                        }

                        for (int i = 0; i < upgradeTickSuccess.Count; ++i)
                        {
                            if (inner.ContainsKey(upgradeTickSuccess[i]))
                            {
                                inner[upgradeTickSuccess[i]] += playerDeltaTime;
                            }
                        }
                        upgradeTickSuccess.Clear();

                        // Completion frees the building for a new upgrade and clears the per-kind
                        // running flags. It also removes the finished entries, tells a CPU player
                        // about each one and refreshes the building's upgrade UI.
                        if (completeTech != null)
                        {
                            //완료된 건물에 대한 업그레이드 진행 상태 해제
                            if (dic_nowSelectUpgrade.ContainsKey((short)outer.Key))
                            {
                                dic_nowSelectUpgrade[(short)outer.Key] = false;
                            }

                            for (int i = 0; i < completeTech.Count; i++)
                            {
                                //완료된 테크에 대한 진행 상태 해제
                                if (dic_nowKindUpgrade.ContainsKey(completeTech[i]))
                                {
                                    dic_nowKindUpgrade[completeTech[i]] = false;
                                }

                                inner.Remove(completeTech[i]);

                                if (cpuMode)
                                {
                                    battleCPU.CpuUpgradeComplete(completeTech[i], building);
                                }
                            }

                            battleRoom.simBattleViewer.Show_Refresh_UpgradeBuilding(uid, outer.Key, true, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fraction of the general cooldown that has passed since general_last_deploy_time; a
        /// stored 0 means no deployment yet and reads as 1. Example: last deploy at 10 s, now 13 s
        /// and cooltime 6 s gives 0.5. The value is not clamped: it exceeds 1 later, and it is
        /// negative while a pushed-forward start time still lies ahead.
        /// </summary>
        public float GeneralDeployCooltimeAmount()
        {
            if (general_last_deploy_time == 0f)
                return 1f;

            float elapsed = BattleRoom.ElapsedTime - general_last_deploy_time;
            return elapsed / general_deploy_cooltime;
        }

        /// <summary>
        /// True once the cooldown fraction reaches 1, when it is exactly 0 (room time equal to the
        /// recorded time), or for siege non-spend kinds regardless of cooldown.
        /// </summary>
        public bool CanGeneralDeploy(int generalKind)
        {
            return GeneralDeployCooltimeAmount() >= 1f || GeneralDeployCooltimeAmount() == 0f || GameDef.IsSiegeNonSpendUnit(generalKind);
        }

        /// <summary>
        /// Stores a start time in the future, so the effective wait is time plus
        /// general_deploy_cooltime. Example: at 10 s with time 4 the start becomes 14 s, and with
        /// the default 6 s cooltime the fraction reaches 1 at 20 s.
        /// </summary>
        public void SetGeneralDeplyCoolTime(float time)
        {
            general_last_deploy_time = BattleRoom.ElapsedTime + time;
        }

        /// <summary>
        /// Shows or hides the tech's cooldown display for this player, and skips buildings that are
        /// dead or missing.
        /// </summary>
        private void UpdateCoolTimeUI(long buildingID, int techkind, float upgradeTime, bool isShow)
        {
            BattleUnit building = battleRoom.GetUnit((short)buildingID);
            if (GameDef.IsTargetDead(building))
                return;

            BattleRoom.simBattleViewer.Show_Upgrade_CoolTime(techkind, uid, isShow);
        }

        /// <summary>
        /// Runs only in RTS rooms. For each remake cooldown it recomputes the time since start,
        /// sends RemainTime minus that time to the viewer and marks entries whose time has run out.
        /// Kinds missing from the make-unit table are logged and skipped. Removal happens after the
        /// foreach because the List cannot change while it is enumerated. Only the last expired
        /// kind is removed per call; any other expired entry stays expired and is removed on a
        /// later frame.
        /// </summary>
        private void UpdateGeneralCoolTime()
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (GetGeneralCooltimeList().Count > 0)
            {
                int removeKind = -1;
                bool isRemove = false;
                foreach (GeneralRemakeCoolTime cooltime in GetGeneralCooltimeList())
                {
                    BaseTable.NrPvPMakeUnitInfo info = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(cooltime.Kind, battleRoom.Type);
                    if (info == null)
                    {
                        MPLOG.LogError("PvpMakeUnitInfo is null " + cooltime.Kind);
                        continue;
                    }

                    cooltime.CoolTime = BattleRoom.ElapsedTime - cooltime.CoolTime_Start;
                    BattleRoom.simBattleViewer.ShowGeneralRemakeCoolTime(cooltime.Kind, info.RemainTime - cooltime.CoolTime, uid);
                    if (info.RemainTime < cooltime.CoolTime)
                    {
                        cooltime.CoolTime = 0f;
                        isRemove = true;
                        removeKind = cooltime.Kind;
                    }
                }

                if (isRemove)
                {
                    RemoveGeneralCooltime(removeKind);
                }
            }
        }

        // 건물 업그레이드 시작
        public bool UpgradeStart(int buildingID, int techkind)
        {
            // Validates a tech upgrade on a building and registers it; the first failed check
            // returns false, usually after a system message. Checks in order: an Idle building of
            // the required kind exists, the room's special check passes, the prerequisite tech is
            // complete, the building has no upgrade running, the tech is not already running
            // player-wide or on this building, its choice group is free, and there is unit space
            // for any unit it makes. The tech kind must exist in the tech table, because its entry
            // is used without a null check.
            BaseTable.NrPvpTech val = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(techkind, battleRoom.Type);
            string param = string.Empty;

            if (!IsExistencebuilding(val.require_building_kind))
            {
                string message = ValtaNix.NTextManager.Instance.GetText("PvP", "649", string.Empty);
                NkUtil.TextRePlaceParam(ref param, message, "param", val.require_building_name);
                battleRoom.simBattleViewer.SetSystemMessage(param, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, uid);
                return false;
            }

            if (!battleRoom.TechSpecialCheck(techkind, uid))
                return false;

            // A prerequisite that was never started blocks only when first_open is nonzero; one
            // that was started but is unfinished always blocks.
            if (val.require_tech_kind != 0)
            {
                string message = ValtaNix.NTextManager.Instance.GetText("PvP", "650", string.Empty);
                string requireParam = string.Empty;
                string techname = ValtaNix.NTextManager.Instance.GetText(val.nameLangType, val.nameLangIdx);
                NkUtil.TextRePlaceParam(ref requireParam, message, "param", techname);

                if (upgrade_IsComplete.ContainsKey(val.require_tech_kind))
                {
                    if (!upgrade_IsComplete[val.require_tech_kind])
                    {
                        battleRoom.simBattleViewer.SetSystemMessage(requireParam, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, uid);
                        return false;
                    }
                }
                else if (val.first_open != 0)
                {
                    battleRoom.simBattleViewer.SetSystemMessage(requireParam, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, uid);
                    return false;
                }
            }

            if (dic_nowSelectUpgrade.ContainsKey((short)buildingID) && dic_nowSelectUpgrade[(short)buildingID])
            {
                string message = ValtaNix.NTextManager.Instance.GetText("PvP", "651", string.Empty);
                battleRoom.simBattleViewer.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, uid);
                return false;
            }

            {
                if (upgrade_common.ContainsKey(techkind))
                {
                    float commonTime = upgrade_common[techkind];
                    string message = ValtaNix.NTextManager.Instance.GetText("PvP", commonTime < val.upgrade_time ? "652" : "653", string.Empty);
                    string techname = ValtaNix.NTextManager.Instance.GetText(val.nameLangType, val.nameLangIdx);
                    NkUtil.TextRePlaceParam(ref param, message, "param", techname);
                    battleRoom.simBattleViewer.SetSystemMessage(param, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, uid);
                    return false;
                }

                if (upgrade_time.ContainsKey(buildingID) && upgrade_time[buildingID].ContainsKey(techkind))
                {
                    string message = ValtaNix.NTextManager.Instance.GetText("PvP", "652", string.Empty);
                    string techname = ValtaNix.NTextManager.Instance.GetText(val.nameLangType, val.nameLangIdx);
                    NkUtil.TextRePlaceParam(ref param, message, "param", techname);
                    battleRoom.simBattleViewer.SetSystemMessage(param, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, uid);
                    return false;
                }

                if (val.choiceTech > 0 && upgrade_choice.ContainsKey(val.choiceTech) && upgrade_choice[val.choiceTech] > 0)
                {
                    battleRoom.simBattleViewer.SetSystemMessage(param, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, uid);
                    return false;
                }
            }

            if (!CheckUpgradeOption(val))
                return false;

            if (val.upgrade_time != 0f)
            {
                string message = ValtaNix.NTextManager.Instance.GetText("PvP", "654", string.Empty);
                string techname = ValtaNix.NTextManager.Instance.GetText(val.nameLangType, val.nameLangIdx);
                NkUtil.TextRePlaceParam(ref param, message, "param", techname);
                battleRoom.simBattleViewer.SetSystemMessage(param, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, uid);
            }

            // Registering the common entry here is what makes a second start of the same
            // player-wide tech fail above.
            if (val.upgrade_common != 0)
            {
                upgrade_common.Add(techkind, 0f);
            }

            if (!upgrade_time.ContainsKey(buildingID))
            {
                upgrade_time.Add(buildingID, new Dictionary<int, float>());
            }

            // Marks the building busy, so no second upgrade starts on it until completion or a
            // cancel clears the flag.
            if (!dic_nowSelectUpgrade.ContainsKey((short)buildingID))
            {
                dic_nowSelectUpgrade.Add((short)buildingID, true);
            }
            else
            {
                dic_nowSelectUpgrade[(short)buildingID] = true;
            }

            if (!dic_nowKindUpgrade.ContainsKey(techkind))
            {
                dic_nowKindUpgrade.Add(techkind, true);
            }
            else
            {
                dic_nowKindUpgrade[techkind] = true;
            }

            if (val.choiceTech > 0)
            {
                if (!upgrade_choice.ContainsKey(val.choiceTech))
                {
                    upgrade_choice.Add(val.choiceTech, 1);
                }
                else
                {
                    upgrade_choice[val.choiceTech]++;
                }
            }

            //물량기반 업그레이드는 이전에 진행된 시간부터 시작
            float startTime = 0f;
            // Offering techs resume from saved progress: from building.upgradingTime for
            // per-building techs, or from the player's upgradingTime for common ones.
            // UpgradeCancel writes both, and other cost types always start at 0.
            if (val.costType == "offering")
            {
                if (val.upgrade_common == 0)
                {
                    BattleUnit building = BattleRoom.GetUnit((short)buildingID);
                    if (GameDef.IsTargetLive(building) && building.upgradingTime.ContainsKey(techkind))
                    {
                        startTime = building.upgradingTime[techkind];
                    }
                }
                else if (upgradingTime.ContainsKey(techkind))
                {
                    startTime = upgradingTime[techkind];
                }
            }
            upgrade_time[buildingID].Add(techkind, startTime);

            // Only the first effect of type CHANGE_BUILDING, MAKE_UNIT or MAKE_LINK_UNIT is
            // handled before the loop breaks; a CHANGE_BUILDING on a dead building is skipped and
            // the search continues. CHANGE_BUILDING previews the new building's attack range and
            // rotation, and the make types reserve the made unit's space in Total_UnitSpace.
            for (int nEffect = 0; nEffect < val.param_type.Length; nEffect++)
            {
                if (val.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.CHANGE_BUILDING)
                {
                    BattleUnit building = battleRoom.GetUnit((short)buildingID);
                    if (GameDef.IsTargetDead(building))
                        continue;

                    building.simViewer.ShowUpgrade(true, true);
                    building.simViewer.PlayAudio(false, "BUILDING/UI_SFX_BUILD_START", true, 1);

                    int unitKind = int.Parse(val.param_value[nEffect]);
                    BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(battleRoom.Type);
                    BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, infoType);
                    if (info.AttackAngle > 0)
                    {
                        building.simViewer.SetDummyRange(info.AttackAngle, info.AttackRangeMax, info.AttackRangeMin);
                        building.simViewer.SetChangeRotate(true);
                    }
                    break;
                }
                else if (val.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.MAKE_UNIT)
                {
                    int unitKind = int.Parse(val.param_value[nEffect]);
                    BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, battleRoom.Type);
                    if (info != null)
                    {
                        Total_UnitSpace += info.Space;
                    }
                    else
                    {
                        MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + unitKind + " kind 가 Unitinfo에 없습니다.");
                    }
                    break;
                }
                else if (val.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.MAKE_LINK_UNIT)
                {
                    int unitKind = int.Parse(val.param_value[nEffect]);
                    BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, battleRoom.Type);
                    if (info != null)
                    {
                        Total_UnitSpace += info.Space;
                    }
                    else
                    {
                        MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + unitKind + " kind 가 Unitinfo에 없습니다.");
                    }
                    break;
                }
            }

            battleRoom.simBattleViewer.Show_Refresh_UpgradeBuilding(uid, buildingID, false, false);
            UpgradeStartSpecialCheck(techkind);
            return true;
        }

        // 유닛 생성 업그레이드는 인구수 여유가 있어야 가능
        private bool CheckUpgradeOption(BaseTable.NrPvpTech techInfo)
        {
            // Each MAKE_UNIT or MAKE_LINK_UNIT effect must fit on its own next to the space
            // already reserved. Example: MaxCapacity 50, Total_UnitSpace 45 and a unit of space 6
            // gives 51, so the start is refused. An effect naming an unknown unit also refuses,
            // and techs without such effects always pass.
            for (int nEffect = 0; nEffect < techInfo.param_type.Length; nEffect++)
            {
                if (techInfo.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.MAKE_UNIT
                    || techInfo.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.MAKE_LINK_UNIT)
                {
                    int unitKind = int.Parse(techInfo.param_value[nEffect]);
                    BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, battleRoom.Type);
                    if (info != null)
                    {
                        if (MaxCapacity < Total_UnitSpace + info.Space)
                            return false;
                    }
                    else
                    {
                        MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + unitKind + " kind 가 Unitinfo에 없습니다.");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// When tech 7031 starts, magic kind 75 is set to false in enable_magicKind. Every
        /// mechanic's pending vehicle reservations are also cleared, and so is every soldier's
        /// vehicle target.
        /// </summary>
        private void UpgradeStartSpecialCheck(int techKind)
        {
            if (techKind == 7031)
            {
                if (enable_magicKind.ContainsKey(75))
                {
                    enable_magicKind[75] = false;
                }
                else
                {
                    enable_magicKind.Add(75, false);
                }

                List<BattleUnit> list = GetMechanicList();
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].vehicleReserve != null && list[i].vehicleReserve.Count > 0)
                    {
                        list[i].vehicleReserve.Clear();
                    }
                }

                list = GetSoldierList();
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].vehicleTarget = null;
                }
            }
        }

        /// <summary>
        /// Cancelling tech 7031 removes the magic kind 75 entry rather than setting it back to
        /// true.
        /// </summary>
        private void UpgradeCancelSpecialCheck(int techKind)
        {
            if (techKind == 7031 && enable_magicKind.ContainsKey(75))
            {
                enable_magicKind.Remove(75);
            }
        }

        public void AddSupply(long idx, short id, int hp, int resourceAmount)
        {
            if (buildingSupplies.ContainsKey(id))
                return;

            if (BattleRoom.simulator.FrameHashLogger.active)
            {
                string logstr = string.Format("[AddSupply] idx:{0} id:{1} hp:{2} resourceAmount:{3}", idx, id, hp, resourceAmount);
                BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, logstr);
            }

            Supply supply = new Supply(idx, hp, resourceAmount);
            buildingSupplies.Add(id, supply);
        }

        /// <summary>
        /// Forwards the damage to the supply's Loot and returns its result; unknown IDs yield 0.
        /// </summary>
        public int HitSupply(short id, int damage)
        {
            if (!buildingSupplies.ContainsKey(id))
                return 0;

            return buildingSupplies[id].Loot(damage);
        }

        public int GetAmount()
        {
            return acstat.AmountResource;
        }

        /// <summary>
        /// All or nothing: when the amount is smaller than value, nothing is taken and false is
        /// returned.
        /// </summary>
        public bool SubtractAmount(int value)
        {
            if (acstat.AmountResource < value)
                return false;

            acstat.AmountResource -= value;
            return true;
        }

        public void AddAmount(int value)
        {
            acstat.AmountResource += value;
        }

        public void SetAmount(int value)
        {
            acstat.AmountResource = value;
        }

        /// <summary>
        /// Adds looted resources to lootAmount and to the masked amount. In rooms of the default
        /// room type, a gain that would push lootAmount past PossibleResurceTotal instead sets both
        /// lootAmount and the amount to that total. It also notifies the viewer, once per room.
        /// Example: total 1000, looted 900 and value 200 gives lootAmount 1000 and amount 1000.
        /// </summary>
        public void Loot(int value)
        {
            if (battleRoom.Type == default(SimBattleRoom.eType) && battleRoom.PossibleResurceTotal < lootAmount + value)
            {
                lootAmount = battleRoom.PossibleResurceTotal;
                acstat.AmountResource = battleRoom.PossibleResurceTotal;
                if (!battleRoom.PossibleResourceNotify)
                {
                    battleRoom.simBattleViewer.Notify_OverResource();
                    battleRoom.PossibleResourceNotify = true;
                }
                return;
            }

            lootAmount += value;
            acstat.AmountResource += value;
        }

        public Dictionary<short, Supply> GetSupplyList()
        {
            return buildingSupplies;
        }

        /// <summary>
        /// Sums each supply's MaxAmount, not what is left in it.
        /// </summary>
        public int GetTotalSupplyReources()
        {
            int total = 0;
            foreach (Supply supply in buildingSupplies.Values)
            {
                total += supply.MaxAmount;
            }
            return total;
        }

        /// <summary>
        /// This and the beacon getter below need CreateDefenseUnitDeployer to have run, because the
        /// deployers are null until then.
        /// </summary>
        public int GetOneResevedUnitKind(long campid)
        {
            return campunitdeployer.GetDeployUnit(campid);
        }

        public int GetOneReservedBeaconUnitKind(WellRandom.Random random)
        {
            return beaconunitdeployer.GetDeployUnit(random);
        }

        /// <summary>
        /// Adds the beacon's units to reserve slot 2 and keeps the full entry in
        /// beaconUnitInfoList. A repeated kind raises the slot count and adds a separate list
        /// entry.
        /// </summary>
        public void AddBeaconUnit(BEACON_UNIT_INFO info)
        {
            if (m_ReserveUnitList[2].ContainsKey(info.i32UnitKind))
            {
                AC.ACInt32 v = m_ReserveUnitList[2][info.i32UnitKind];
                v.Add(info.i32UnitCount);
                m_ReserveUnitList[2][info.i32UnitKind] = v;
            }
            else
            {
                m_ReserveUnitList[2].Add(info.i32UnitKind, new AC.ACInt32(info.i32UnitCount));
            }

            if (BattleRoom.simulator.FrameHashLogger.active)
            {
                string logstr = string.Format("[AddBeaconUnit: kind:{0} cnt:{1} lv:{2}]", info.i32UnitKind, info.i32UnitCount, info.i32UnitLevel);
                BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, logstr);
            }

            beaconUnitInfoList.Add(info);
        }

        /// <summary>
        /// Takes one unit of the kind from the first list entry that still has any. The ref
        /// argument receives that entry with its count reduced by one, slot 2 loses one, and the
        /// list entry is removed once its count is no longer positive. Slot 2 must already hold the
        /// kind, which AddBeaconUnit ensures for kinds in the list. If no entry has units left it
        /// returns false, dumping the list to the frame hash log when that is active.
        /// </summary>
        public bool DelReservedBeaconUnit(int kind, ref BEACON_UNIT_INFO beacon_unit_info)
        {
            for (int i = 0; i < beaconUnitInfoList.Count; i++)
            {
                if (beaconUnitInfoList[i].i32UnitKind == kind && beaconUnitInfoList[i].i32UnitCount > 0)
                {
                    beacon_unit_info = beaconUnitInfoList[i];
                    beacon_unit_info.i32UnitCount--;

                    AC.ACInt32 v = m_ReserveUnitList[2][kind];
                    v.Add(-1);
                    m_ReserveUnitList[2][kind] = v;

                    if (beaconUnitInfoList[i].i32UnitCount <= 0)
                    {
                        beaconUnitInfoList.RemoveAt(i);
                    }
                    return true;
                }
            }

            if (BattleRoom.simulator.FrameHashLogger.active)
            {
                string logstr = string.Format("[DelReservedBeaconUnit - return false; beaconUnitInfoList.Cnt:{0} kind:{1}", beaconUnitInfoList.Count, kind);
                for (int i = 0; i < beaconUnitInfoList.Count; i++)
                {
                    logstr += string.Format("\nbeaconUnitInfoList[{0}] kind:{1} cnt:{2}", i, beaconUnitInfoList[i].i32UnitKind, beaconUnitInfoList[i].i32UnitCount);
                }
                BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, logstr);
            }
            return false;
        }

        /// <summary>
        /// The camp deployer draws from reserve slot 3 (RUT_NORMAL) and the beacon deployer from
        /// the beacon list.
        /// SetCampUnitDatas must run first, or the camp deployer gets the empty default maps.
        /// </summary>
        internal void CreateDefenseUnitDeployer(List<CampUnitDeplyer_CampInfo> campinfo, WellRandom.Random random)
        {
            // The deployer receives a plain copy of the slot 3 counts taken at this moment, so
            // later changes to that reserve slot do not reach it.
            Dictionary<int, int> campUnits = new Dictionary<int, int>();
            foreach (KeyValuePair<int, AC.ACInt32> item in m_ReserveUnitList[3])
                campUnits.Add(item.Key, item.Value.value);
            campunitdeployer = new CampUnitDeployer(campUnits, campinfo, CampUnitDatas, campgeneralinfo, random);
            beaconunitdeployer = new BeaconUnitDeployer(beaconUnitInfoList);
        }

        /// <summary>
        /// Stores the caller's dictionaries themselves, not copies; this must precede
        /// CreateDefenseUnitDeployer.
        /// </summary>
        public void SetCampUnitDatas(Dictionary<long, List<CampUnitData>> _campunitdatas, Dictionary<long, CampGeneralData> _campgeneralinfo)
        {
            CampUnitDatas = _campunitdatas;
            campgeneralinfo = _campgeneralinfo;
        }

        public void SetItems(List<ItemWorkerObject> battleitems)
        {
        }

        public List<ItemWorkerObject> GetItems()
        {
            return null;
        }

        /// <summary>
        /// Looks the item up in the quest worker when isSupported is set, otherwise in the normal
        /// worker, and dispatches to the matching overload. The chosen worker must exist, since it
        /// is dereferenced before any null check.
        /// </summary>
        public void OnItemUsed(int itemkind, int itemlevel, bool isSupported, float elapsed)
        {
            ItemWorkerObject item = isSupported
                ? questitemworker.get_object(itemkind, itemlevel, isSupported)
                : itemworker.get_object(itemkind, itemlevel, isSupported);

            if (item == null)
                return;

            if (!isSupported)
            {
                OnItemUsed(item, elapsed);
            }
            else
            {
                OnQuestItemUsed(item, elapsed);
            }
        }

        /// <summary>
        /// Does nothing without a normal worker. Otherwise it calls SetAllItemCoolTime on both
        /// workers (the quest one only if present) before using the item.
        /// </summary>
        public void OnItemUsed(ItemWorkerObject item, float elapsed)
        {
            if (itemworker == null)
                return;

            itemworker.SetAllItemCoolTime(elapsed);
            if (questitemworker != null)
            {
                questitemworker.SetAllItemCoolTime(elapsed);
            }
            itemworker.use_item(item, elapsed, false);
        }

        /// <summary>
        /// Mirror of the overload above with the quest worker doing the use; does nothing when that
        /// worker is null.
        /// </summary>
        public void OnQuestItemUsed(ItemWorkerObject item, float elapsed)
        {
            if (questitemworker == null)
                return;

            if (itemworker != null)
            {
                itemworker.SetAllItemCoolTime(elapsed);
            }
            questitemworker.SetAllItemCoolTime(elapsed);
            questitemworker.use_item(item, elapsed, true);
        }

        public List<BattleUnit> GetUnits(List<GameDef.eUnitType> unittypes, Vector3 pos, float range)
        {
            return GetUnits(unittypes, pos.x, pos.z, range);
        }

        /// <summary>
        /// Returns live units of the listed types within range of (x, z), measured with the 2D
        /// distance helper; units exactly at range are kept. Kinds 1023 and 1053 are always
        /// excluded. A unit is added once per matching entry in unittypes, so a repeated type adds
        /// it again.
        /// </summary>
        public List<BattleUnit> GetUnits(List<GameDef.eUnitType> unittypes, float x, float z, float range)
        {
            Vector3 center = new Vector3(x, 0f, z);
            List<BattleUnit> result = new List<BattleUnit>();

            for (int i = 0; i < UnitList.Count; i++)
            {
                BattleUnit unit = UnitList[i];
                if (unit.Kind == 1023 || unit.Kind == 1053)
                    continue;

                if (unit.Dead)
                    continue;

                float distance = NkUtil.Distance2DFromVec3(center, unit.CenterPos);
                if (range < distance)
                    continue;

                for (int j = 0; j < unittypes.Count; j++)
                {
                    if (unit.UnitType != unittypes[j])
                        continue;

                    result.Add(unit);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns controllable, living units within range. If the selected kind is a mechanic,
        /// only units of that same kind qualify; if it is a general, only generals do; otherwise
        /// any controllable unit does.
        /// </summary>
        public List<BattleUnit> GetPickUnits(int sel_kind, Vector3 _pos, float range)
        {
            List<BattleUnit> result = new List<BattleUnit>();

            for (int i = 0; i < UnitList.Count; i++)
            {
                BattleUnit unit = UnitList[i];
                if (unit.Info.canControl == 0)
                    continue;

                if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsMechanic(sel_kind, battleRoom.Type) && unit.Kind != sel_kind)
                    continue;

                if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(sel_kind, battleRoom.Type)
                    && !NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(unit.Kind, battleRoom.Type))
                    continue;

                if (unit.Dead)
                    continue;

                float distance = NkUtil.Distance2DFromVec3(_pos, unit.CenterPos);
                if (range < distance)
                    continue;

                result.Add(unit);
            }

            return result;
        }

        public int Count
        {
            get { return UnitList.Count; }
        }

        /// <summary>
        /// Registers a unit that has joined this player: it bumps the kind in unitCount and files
        /// the unit by type. In RTS rooms generals also enter GeneralFirstAddList and refresh their
        /// UI, and a kind 15 unit becomes playerPalace when the current one is dead. CPU players
        /// also initialise the unit. In SIEGE rooms a kind 17 unit is wrapped as a castle gate.
        /// </summary>
        public void AddUnit(BattleUnit obj)
        {
            if (!unitCount.ContainsKey(obj.Kind))
            {
                unitCount.Add(obj.Kind, 1);
            }
            else
            {
                unitCount[obj.Kind]++;
            }

            if (obj.UnitType == GameDef.eUnitType.Mechanic)
            {
                MechanicList.Add(obj);
                obj.ActiveMechanicBtn(true);
            }

            if (obj.UnitType == GameDef.eUnitType.Building)
            {
                BuildingList.Add(obj);
            }

            if (obj.UnitType == GameDef.eUnitType.Soldier)
            {
                SoldierList.Add(obj);
            }

            if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                if (obj.UnitType == GameDef.eUnitType.General)
                {
                    if (!GeneralFirstAddList.Contains(obj.Kind))
                    {
                        GeneralFirstAddList.Add(obj.Kind);
                    }
                    GeneralList.Add(obj);
                    obj.UpdateGeneralSelectUI(obj.UID);
                    obj.UpdateMakeUnitUI(obj.UID);
                }

                if (obj.Kind == 15 && GameDef.IsTargetDead(playerPalace))
                {
                    playerPalace = obj;
                }

                if (cpuMode && battleCPU != null)
                {
                    battleCPU.InitCpuUnit(obj);
                }
            }
            else if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE && obj.Kind == 17)
            {
                CastleGateList.Add(new Siege_CastleGate(obj, obj.CenterPos));
            }
        }

        /// <summary>
        /// Undoes AddUnit's bookkeeping. In PVP_QUEST and SIEGE_QUEST rooms it first tallies
        /// destroyed building kinds and killed unit kinds for the quest counters. Barracks lose
        /// their queued units, and a removed general starts a remake cooldown at the current room
        /// time. The mechanic button is hidden once no mechanic is left. unitCount is decremented
        /// but its entry is never removed, so a kind can remain at 0.
        /// </summary>
        public void RemoveUnit(BattleUnit obj)
        {
            if (battleRoom.Type == SimBattleRoom.eType.PVP_QUEST || battleRoom.Type == SimBattleRoom.eType.SIEGE_QUEST)
            {
                if (obj.UnitType == GameDef.eUnitType.Building)
                {
                    if (!buildDestroyList.ContainsKey(obj.Kind))
                    {
                        buildDestroyList.Add(obj.Kind, 1);
                    }
                    else
                    {
                        buildDestroyList[obj.Kind]++;
                    }
                }
                else
                {
                    UnitKillingList.Add(obj.Kind);
                }
            }

            if (unitCount.ContainsKey(obj.Kind))
            {
                unitCount[obj.Kind]--;
            }

            if (obj.UnitType == GameDef.eUnitType.Building)
            {
                if (GameDef.IsBarrack(obj.Kind))
                {
                    obj.RemoveAllWaitUnit();
                }
                BuildingList.Remove(obj);
            }

            if (obj.UnitType == GameDef.eUnitType.General)
            {
                GeneralList.Remove(obj);
                GeneralCooltimeList.Add(new GeneralRemakeCoolTime(obj.Kind, obj.BattleRoom.ElapsedTime));
                obj.UpdateGeneralSelectUI(obj.UID);
                obj.UpdateMakeUnitUI(obj.UID);
            }

            if (GameDef.IsSoldier(obj.Kind))
            {
                SoldierList.Remove(obj);
            }

            if (obj.UnitType == GameDef.eUnitType.Mechanic)
            {
                MechanicList.Remove(obj);
                if (MechanicList.Count <= 0)
                {
                    obj.ActiveMechanicBtn(false);
                }
            }

            if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                obj.Update_DeSelect_UI(obj.UID, obj);
            }
        }

        public List<BattleUnit> GetUnitList()
        {
            return UnitList;
        }

        public List<BattleUnit> GetUnitList(int _kind)
        {
            List<BattleUnit> result = new List<BattleUnit>();
            for (int i = 0; i < UnitList.Count; i++)
            {
                BattleUnit unit = UnitList[i];
                if (unit.Kind != _kind)
                    continue;

                result.Add(unit);
            }
            return result;
        }

        /// <summary>
        /// Only an Idle building matches, so the same ID in any other state returns null.
        /// </summary>
        public BattleUnit GetBuildingByID(long id)
        {
            for (int i = 0; i < BuildingList.Count; i++)
            {
                if (BuildingList[i].ID == id && BuildingList[i].State == BattleUnit.eState.Idle)
                {
                    return BuildingList[i];
                }
            }
            return null;
        }

        public bool IsBuildingExistence(int kind)
        {
            for (int i = 0; i < BuildingList.Count; i++)
            {
                if (BuildingList[i].Kind == kind && BuildingList[i].State == BattleUnit.eState.Idle)
                {
                    return true;
                }
            }
            return false;
        }

        public List<BattleUnit> GetBuildingList()
        {
            return BuildingList;
        }

        public List<BattleUnit> GetBuildingList(int buildingKind)
        {
            List<BattleUnit> result = new List<BattleUnit>();
            foreach (BattleUnit building in BuildingList)
            {
                if (building.Kind == buildingKind && building.State != BattleUnit.eState.Buildup)
                {
                    result.Add(building);
                }
            }
            return result;
        }

        public List<BattleUnit> GetBarrackList()
        {
            List<BattleUnit> result = new List<BattleUnit>();
            foreach (BattleUnit building in BuildingList)
            {
                if (GameDef.IsBarrack(building.Kind) && building.State != BattleUnit.eState.Buildup)
                {
                    result.Add(building);
                }
            }
            return result;
        }

        /// <summary>
        /// Empties the queues of every barrack that is not in Buildup; the GameOver setter calls it
        /// when the game ends.
        /// </summary>
        private void WaitUnitsClear()
        {
            foreach (BattleUnit barrack in GetBarrackList())
            {
                barrack.RemoveAllWaitUnit();
            }
        }

        /// <summary>
        /// Collects the wait entries from every non-Buildup kind 15 building into one list.
        /// </summary>
        public List<WaitUnitInfo> GetGeneralWaitInfoList()
        {
            List<WaitUnitInfo> result = new List<WaitUnitInfo>();
            for (int i = 0; i < GetBuildingList(15).Count; i++)
            {
                BattleUnit building = GetBuildingList(15)[i];
                for (int j = 0; j < building.GetWaitList().Count; j++)
                {
                    result.Add(building.GetWaitList()[j]);
                }
            }
            return result;
        }

        public bool IsExistencebuilding(int _kind)
        {
            bool exist = false;
            for (int i = 0; i < BuildingList.Count; i++)
            {
                BattleUnit building = BuildingList[i];
                if (building.State == BattleUnit.eState.Idle && building.Kind == _kind)
                {
                    exist = true;
                    break;
                }
            }
            return exist;
        }

        /// <summary>
        /// Like IsExistencebuilding, but with iswaitcheck set a building counts only when its queue
        /// is empty.
        /// </summary>
        public bool IsExistence_MakeUnitBuilding(int _kind, bool iswaitcheck)
        {
            for (int i = 0; i < BuildingList.Count; i++)
            {
                BattleUnit building = BuildingList[i];
                if (building.State != BattleUnit.eState.Idle)
                    continue;

                if (building.Kind != _kind)
                    continue;

                if (iswaitcheck && building.GetWaitUnitTotalCount() > 0)
                    continue;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the non-Buildup building of the kind closest to _pos, optionally skipping those
        /// with queued units. The closest ID is resolved through GetBuildingByID, which requires
        /// Idle. The result is therefore null when nothing qualified (ID -1) or when the closest
        /// building is in another non-Idle state. On equal distances the first in dictionary order
        /// stays, because only a strictly smaller distance replaces it.
        /// </summary>
        public BattleUnit FindNearbyBuilding(int BuildingKind, Vector3 _pos, bool waitunitcheck)
        {
            List<BattleUnit> buildings = GetBuildingList(BuildingKind);
            Dictionary<short, float> distances = new Dictionary<short, float>();

            for (int i = 0; i < buildings.Count; i++)
            {
                BattleUnit building = buildings[i];
                short id = building.ID;
                if (waitunitcheck && building.GetWaitUnitTotalCount() > 0)
                    continue;

                float distance = NkUtil.Distance2DFromVec3(_pos, building.CenterPos);
                if (!distances.ContainsKey(id))
                {
                    distances.Add(id, distance);
                }
            }

            short nearestID = -1;
            float nearestDistance = 9999999f;
            foreach (KeyValuePair<short, float> item in distances)
            {
                if (nearestDistance > item.Value)
                {
                    nearestDistance = item.Value;
                    nearestID = item.Key;
                }
            }

            return GetBuildingByID(nearestID);
        }

        public List<BattleUnit> GetGeneralList()
        {
            return GeneralList;
        }

        public BattleUnit GetGeneralbyIndex(int index)
        {
            if (index >= 0 && index < GeneralList.Count)
            {
                return GeneralList[index];
            }
            return null;
        }

        public int GetGeneralIndexbyKind(int Kind)
        {
            for (int i = 0; i < GeneralList.Count; i++)
            {
                if (GeneralList[i].Kind == Kind)
                    return i;
            }
            return -1;
        }

        public int GetGeneralIndexbyID(short unit_id)
        {
            for (int i = 0; i < GeneralList.Count; i++)
            {
                if (GeneralList[i].ID == unit_id)
                    return i;
            }
            return -1;
        }

        public int GetGeneralCount()
        {
            return GeneralList.Count;
        }

        /// <summary>
        /// Generals on the field, plus those queued at kind 15 buildings, plus
        /// BeDeceived_GeneralList, minus Deceived_GeneralList. Example: 2 fielded, 1 queued, 1 in
        /// BeDeceived and 0 in Deceived gives 4.
        /// </summary>
        public int GetGeneralCountPlusWait()
        {
            int waitCount = 0;
            for (int i = 0; i < BuildingList.Count; i++)
            {
                if (BuildingList[i].Kind != 15)
                    continue;

                waitCount += BuildingList[i].Get_WaitGeneralCount();
            }

            return GeneralList.Count + waitCount + BeDeceived_GeneralList.Count - Deceived_GeneralList.Count;
        }

        public BattleUnit GetGeneral(int _kind)
        {
            for (int i = 0; i < GeneralList.Count; i++)
            {
                if (_kind == GeneralList[i].Kind)
                    return GeneralList[i];
            }
            return null;
        }

        public BattleUnit GetGeneral(long _id)
        {
            for (int i = 0; i < GeneralList.Count; i++)
            {
                if (_id == GeneralList[i].ID)
                    return GeneralList[i];
            }
            return null;
        }

        public List<BattleUnit> GetSoldierList()
        {
            return SoldierList;
        }

        public BattleUnit GetSoldier(int _kind)
        {
            for (int i = 0; i < SoldierList.Count; i++)
            {
                if (_kind == SoldierList[i].Kind)
                    return SoldierList[i];
            }
            return null;
        }

        public List<BattleUnit> GetMechanicList()
        {
            return MechanicList;
        }

        public List<int> GetGeneralFirstAddList()
        {
            return GeneralFirstAddList;
        }

        /// <summary>
        /// True for a kind that has never been added as a general through AddUnit in an RTS room.
        /// </summary>
        public bool isFirstGeneral(int kind)
        {
            foreach (int generalKind in GeneralFirstAddList)
            {
                if (generalKind == kind)
                    return false;
            }
            return true;
        }

        public List<GeneralRemakeCoolTime> GetGeneralCooltimeList()
        {
            return GeneralCooltimeList;
        }

        /// <summary>
        /// If several entries share the kind, the last one found is removed.
        /// </summary>
        public void RemoveGeneralCooltime(int kind)
        {
            GeneralRemakeCoolTime target = null;
            foreach (GeneralRemakeCoolTime cooltime in GeneralCooltimeList)
            {
                if (cooltime.Kind == kind)
                {
                    target = cooltime;
                }
            }

            if (target != null)
            {
                GeneralCooltimeList.Remove(target);
            }
        }

        /// <summary>
        /// Works once per player: it sets the drop limit to its maximum, empties the gauge and
        /// marks refillUse, after which both this and AddRefillGuage do nothing. DropLimitCharge
        /// fills the drop limit without that restriction.
        /// </summary>
        public bool RefillDropLimit()
        {
            if (refillUse)
                return false;

            refillUse = true;
            refillguage = 0f;
            dropLimit.SetCurrent(dropLimit.Max);
            battleRoom.simBattleViewer.RefillDropLimit();
            return true;
        }

        public void DropLimitCharge()
        {
            dropLimit.SetCurrent(dropLimit.Max);
        }

        public int GetAngerGuage()
        {
            return angerGuage;
        }

        public void SetAngerGuage(int vallue)
        {
            angerGuage = vallue;
        }

        /// <summary>
        /// The result is capped at 15; for example, 10 plus 7 gives 15.
        /// </summary>
        public void AddAngerGuage(int UnitCapacity)
        {
            angerGuage += UnitCapacity;
            if (angerGuage > 15)
            {
                angerGuage = 15;
            }
        }

        public bool CanRefill()
        {
            return !refillUse && refillguage >= refillMaxGuage;
        }

        public bool GetRefillUse()
        {
            return refillUse;
        }

        public float GetRefillGuage()
        {
            return refillguage;
        }

        public float GetRefillMaxGuage()
        {
            return refillMaxGuage;
        }

        /// <summary>
        /// Ignored once the refill has been used, and capped at refillMaxGuage, so surplus points
        /// are lost.
        /// </summary>
        public void AddRefillGuage(int value)
        {
            if (refillUse)
                return;

            refillguage += value;
            if (refillguage > refillMaxGuage)
            {
                refillguage = refillMaxGuage;
            }
        }

        public void AddAttackAlarm(float time, Vector3 position)
        {
            AttackAlarmList.Add(new AttackAlarm(time, position));
        }

		/// <summary>
		/// For a unit kind and type (UnitID is passed to GetCoolDieTime as the kind), every pending
		/// tech on every building whose COOL_DIE cost subtype matches gains that many seconds of
		/// progress. Several matching subtypes on one tech each add their seconds. The bonuses are
		/// collected first and added after each building's map has been enumerated.
		/// </summary>
		public void UpgradeCheckSubType(int UnitID, GameDef.eUnitType a_eUnitType)
		{
			if (upgrade_time.Count > 0)
			{
				foreach (var outer in upgrade_time)
				{
					var inner = outer.Value;
					if (inner.Count > 0)
					{
						List<stCoolDie> techKindList = new List<stCoolDie>();

						foreach (var data in inner)
						{
							BaseTable.NrPvpTech techVal = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(data.Key, battleRoom.Type);
							
							for (int i = 0; i < techVal.costSubTypeList.Count; ++i)
							{
								if (techVal.costSubTypeList[i].type == BaseTable.NrPvpTech.eCostSubType.COOL_DIE)
								{
									float CoolDieTime = GetCoolDieTime(UnitID, a_eUnitType, techVal.costSubTypeList[i].value);
									if (CoolDieTime > 0)
									{
										stCoolDie newValue;

										newValue.TechKey = data.Key;
										newValue.CoolDieTime = CoolDieTime;
										techKindList.Add(newValue);
									}
								}
							}
						}

						for (int i = 0; i < techKindList.Count; i++)
						{
							stCoolDie value = techKindList[i];
							inner[value.TechKey] += value.CoolDieTime;
						}
					}
				}
			}
		}

		public struct stCoolDie
		{
			public int TechKey;
			public float CoolDieTime;
		}

		/// <summary>
		/// Parses a "kind/seconds" value with the invariant culture. A positive kind matches only
		/// that exact unit kind; zero or negative is read as a GameDef.eCoolDieType that matches
		/// any unit or one unit type. No match returns 0, which the caller ignores. Example:
		/// "105/1.5" returns 1.5 for kind 105 and 0 for any other kind.
		/// </summary>
		private float GetCoolDieTime(int UnitKind, GameDef.eUnitType a_eUnitType, string a_strValue)
		{
			string[] val = a_strValue.Split('/');
			int kind = int.Parse(val[0]);
			float sec = float.Parse(val[1], System.Globalization.CultureInfo.InvariantCulture);

			if (kind > 0)
			{
				//UnitKind와 비교
				if (UnitKind == kind)
					return sec;
			}
			else
			{
				switch ((GameDef.eCoolDieType)kind)
				{
					case GameDef.eCoolDieType.AnyUnit:
                        return sec;
					case GameDef.eCoolDieType.Soldier:
						if (a_eUnitType == GameDef.eUnitType.Soldier)
							return sec;
						break;
                    case GameDef.eCoolDieType.Mechanic:
                        if (a_eUnitType == GameDef.eUnitType.Mechanic)
                            return sec;
                        break;
					case GameDef.eCoolDieType.General:
						if (a_eUnitType == GameDef.eUnitType.General)
							return sec;
						break;
					case GameDef.eCoolDieType.Building:
						if (a_eUnitType == GameDef.eUnitType.Building)
							return sec;
						break;
				}
			}

			return 0;
		}

        /// <summary>
        /// Clears one completion flag on the given unit, if it is there.
        /// </summary>
        public void UpgradeCancel_Linked(BattleUnit a_battleunit, int techKind)
        {
            if (a_battleunit.upgradeComplete.ContainsKey(techKind))
            {
                a_battleunit.upgradeComplete.Remove(techKind);
            }
        }


        // 건물에 걸린 업그레이드 모두 취소
        public void UpgradeCancel(int buildingID)
        {
            // Cancels every tech running on the building. The keys are copied first because each
            // single cancel edits upgrade_time, which would otherwise be enumerated at the same
            // time. Afterwards the building's map is removed and its busy flag cleared.
            BattleUnit building = battleRoom.GetUnit((short)buildingID);
            if (upgrade_time.ContainsKey(buildingID) == true && upgrade_time[buildingID].Count > 0)
            {
                List<int> listTechKind = new List<int>();

                foreach (KeyValuePair<int, float> tech in upgrade_time[buildingID])
                {
                    listTechKind.Add(tech.Key);
                }

                for (int i = 0; i < listTechKind.Count; i++)
                {
                    UpgradeCancel(buildingID, listTechKind[i]);
                }

                upgrade_time.Remove(buildingID);
            }

            if (dic_nowSelectUpgrade.ContainsKey((short)buildingID))
            {
                dic_nowSelectUpgrade[(short)buildingID] = false;
            }
        }


        // 건물 업그레이드 취소
        public void UpgradeCancel(int buildingID, int techKind)
        {
            // Cancels one tech. A common tech loses its upgrade_common entry so it can be started
            // again. If the tech is pending on the building, this posts the cancel message and
            // saves offering progress for resumption: on the building for per-building techs if it
            // is alive, on the player for common ones. It then undoes the 7031 special case,
            // decrements the choice group, removes the progress and hides the cooldown UI. Last it
            // reverses the start-time effects: the CHANGE_BUILDING preview goes off and made
            // units' space is released from Total_UnitSpace.
            BaseTable.NrPvpTech val = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(techKind, battleRoom.Type);
            BattleUnit building = battleRoom.GetUnit((short)buildingID);

            if (val.upgrade_common > 0 && upgrade_common.ContainsKey(techKind)) //공통
            {
                upgrade_common.Remove(techKind);
            }

            if (upgrade_time.ContainsKey(buildingID) == true && upgrade_time[buildingID].ContainsKey(techKind) == true)
            {
                string message = ValtaNix.NTextManager.Instance.GetText("PvP", "655", string.Empty);
                string param = string.Empty;
                string techname = ValtaNix.NTextManager.Instance.GetText(val.nameLangType, val.nameLangIdx);
                NkUtil.TextRePlaceParam(ref param, message, "param", techname);
                battleRoom.simBattleViewer.SetSystemMessage(param, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, uid);

                if (val.costType == "offering")
                {
                    //물량기반 업그레이드일 경우 남은 시간 반환 시킴
                    if (val.upgrade_common == 0)
                    {
                        if (GameDef.IsTargetLive(building) == true)
                        {
                            if (building.upgradingTime.ContainsKey(techKind))
                            {
                                building.upgradingTime[techKind] = upgrade_time[buildingID][techKind];
                            }
                            else
                            {
                                building.upgradingTime.Add(techKind, upgrade_time[buildingID][techKind]);
                            }
                        }
                    }
                    else
                    {
                        if (upgradingTime.ContainsKey(techKind))
                        {
                            upgradingTime[techKind] = upgrade_time[buildingID][techKind];
                        }
                        else
                        {
                            upgradingTime.Add(techKind, upgrade_time[buildingID][techKind]);
                        }
                    }
                }

                UpgradeCancelSpecialCheck(techKind);

                if (val.choiceTech > 0)
                {
                    if (upgrade_choice.ContainsKey(val.choiceTech))
                    {
                        upgrade_choice[val.choiceTech]--;//분기 업그레이드 카운트 다운
                    }
                }

                upgrade_time[buildingID].Remove(techKind);
				UpdateCoolTimeUI(buildingID, techKind, 0, false);

                upgrade_time.Remove(buildingID);

				for (int nEffect = 0; nEffect < val.param_type.Length; nEffect++)
				{
					if (val.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.CHANGE_BUILDING)
					{
						building = battleRoom.GetUnit((short)buildingID);
						if (GameDef.IsTargetDead(building))
							continue;

						building.simViewer.ShowUpgrade(false, false);
						building.simViewer.PlayAudio(false, "BUILDING/UI_SFX_BUILD_START", true, 1);

						int unitKind = int.Parse(val.param_value[nEffect]);
						BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
						BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, infoType);
						if (info.AttackAngle > 0)
						{
                            building.simViewer.SetChangeRotate(false);
						}
						break;
					}
                    else if (val.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.MAKE_UNIT) 
                    {
                        int unitKind = int.Parse(val.param_value[nEffect]);
                        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, battleRoom.Type);
                        if (info != null)
                        {
                            Total_UnitSpace -= info.Space;
                        }
                        else
                        {
                            MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + unitKind + " kind 가 Unitinfo에 없습니다.");
                        }
                    }
					else if(val.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.MAKE_LINK_UNIT)
					{
						int unitKind = int.Parse(val.param_value[nEffect]);
						BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, battleRoom.Type);
						if(info != null)
						{
							Total_UnitSpace -= info.Space;
						}
						else
						{
							MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + unitKind + " kind 가 Unitinfo에 없습니다.");
						}
					}
				}
            }

            if (dic_nowSelectUpgrade.ContainsKey((short)buildingID))
            {
                dic_nowSelectUpgrade[(short)buildingID] = false;
            }

            if (dic_nowKindUpgrade.ContainsKey(techKind))
            {
                dic_nowKindUpgrade[techKind] = false;
            }

            battleRoom.simBattleViewer.Show_Refresh_UpgradeBuilding(uid, buildingID, false, true);
        }


        /// <summary>
        /// Applies a finished tech: each non-empty effect slot is dispatched by its type. The tech
        /// is then marked complete on the unit for per-building techs, or player-wide for common
        /// ones. ENABLE_UNIT and CHANGE_UNIT also mark it complete player-wide at once, so a
        /// per-building tech with such an effect is recorded in both places.
        /// </summary>
        public void UpgradeAction(int unitID, int techKind)
        {
            BaseTable.NrPvpTech val = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(techKind, battleRoom.Type);

            // Assumes each tech has exactly four effect slots. A type of 0 marks an empty slot.
            // The branches below depend on the order of eParamType: status types sort below
            // STATUS_____, gather types up to GATHER_DOUBLE, and make types up to MAKE_LINK_UNIT.
            for (int nEffect = 0; nEffect < 4; nEffect++)
            {
                if ((int)val.param_type[nEffect] == 0)
                    continue;

                if (val.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.ENABLE_UNIT)
                {
                    UpgradeAction_EnableUnit(val.param_value[nEffect]);
                    Complete_Upgrade_Common(val.techKind);
                }
                else if (val.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.CHANGE_UNIT)
                {
                    UpgradeAction_ChangeUnit(val.param_value[nEffect]);
                    Complete_Upgrade_Common(val.techKind);
                }
                else if (val.param_type[nEffect] == BaseTable.NrPvpTech.eParamType.CHANGE_BUILDING)
                {
                    UpgradeAction_ChangeBuilding(unitID, val.param_value[nEffect]);
                }
                else if (val.param_type[nEffect] < BaseTable.NrPvpTech.eParamType.STATUS_____________________)
                {
                    UpgradeAction_Status(val.param_type[nEffect], val.param_value[nEffect]);
                }
                else if (val.param_type[nEffect] <= BaseTable.NrPvpTech.eParamType.GATHER_DOUBLE)
                {
                    UpgradeAction_GatherAmount(unitID, val.param_type[nEffect], val.param_value[nEffect]);
                }
                else if (val.param_type[nEffect] <= BaseTable.NrPvpTech.eParamType.MAKE_LINK_UNIT)
                {
					UpgradeAction_Make(unitID, val.techKind, val.param_type[nEffect], val.param_value[nEffect]);
                }
            }

            if (val.upgrade_common == 0)
            {
                Complete_Upgrade_Unit(unitID, val.techKind);
            }
            else
            {
                Complete_Upgrade_Common(val.techKind);
            }
        }

        /// <summary>
        /// Records completion on the unit itself; a dead or missing unit records nothing.
        /// </summary>
        public void Complete_Upgrade_Unit(int unitID, int techKind)
        {
            BattleUnit value = BattleRoom.GetUnit((short)unitID);

            if (GameDef.IsTargetDead(value))
                return;

            if (!value.upgradeComplete.ContainsKey(techKind))
            {
                value.upgradeComplete.Add(techKind, true);
            }
            else
            {
                value.upgradeComplete[techKind] = true;
            }
        }

        public void Complete_Upgrade_Common(int a_nPVPTechkind)
        {
            if (!upgrade_IsComplete.ContainsKey(a_nPVPTechkind))
            {
                upgrade_IsComplete.Add(a_nPVPTechkind, true);
            }
            else
            {
                upgrade_IsComplete[a_nPVPTechkind] = true;
            }
        }


        //공통
        public bool isComplete_Upgrade(int techkind)
        {
            if (upgrade_IsComplete.ContainsKey(techkind))
            {
                return upgrade_IsComplete[techkind];
            }

            return false;

        }

        // 해당 unit/id가 진행하고있는 업그레이드가 완료됬는지 체크
        public bool isComplete_Upgrade(int unitID, int techkind)
        {
            // Per-unit check that returns false for a dead unit, even one that had completed the
            // tech.
            BattleUnit building = BattleRoom.GetUnit((short)unitID);

            if (GameDef.IsTargetDead(building))
                return false;

            if (building.upgradeComplete.ContainsKey(techkind))
            {
                return building.upgradeComplete[techkind];
            }
         
            return false;
        }

		/// <summary>
		/// Decides whether a unit kind is usable; the first rule that applies wins. A kind that is
		/// itself a tech key is usable, a base kind replaced by CHANGE_UNIT is not, and a
		/// replacement kind is. With no ENABLE_UNIT techs in the table every kind is usable, and a
		/// kind unlocked by a completed ENABLE_UNIT tech is too. Otherwise a kind whose make-unit
		/// entry needs no tech (requireTechKind 0 or less) is usable from the start. Only the first
		/// effect value of each ENABLE_UNIT tech is compared.
		/// </summary>
		public bool IsUnit_UpgradeCheck(int _kind)
		{
			var val = NrTSingleton<BaseTable.TablePvpTech>.Instance.GetFromState(BaseTable.NrPvpTech.eParamType.ENABLE_UNIT, battleRoom.Type);
			
            BaseTable.NrPvpTech pvptech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(_kind, battleRoom.Type);
			if (pvptech != null)
				return true;

            // 가중치 변경되어 있는 유닛이면 사용 불가
            if (upgrade_changeUnit.ContainsKey(_kind))
            {
                return false;
            }

            // 업그레이드로 바뀐 유닛은 사용 가능
            foreach (KeyValuePair<int, int> item in upgrade_changeUnit)
            {
                if (_kind == item.Value)
                {
                    return true;
                }
            }

            if (val == null)
            {
                return true;
            }
            else if (val.Count == 0)
            {
                return true;
            }
            else
            {
                for (int i = 0; i < val.Count; ++i)
                {
                    if (_kind != int.Parse(val[i].param_value[0]))
                        continue;

                    if (upgrade_IsComplete.ContainsKey(val[i].techKind) && upgrade_IsComplete[val[i].techKind])
                    {
                        return true;
                    }
                }
            }

            BaseTable.NrPvPMakeUnitInfo makeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(_kind, battleRoom.Type);
            if (makeUnitInfo != null)
            {
                //시작부터 사용가능한 유닛
                if (makeUnitInfo.requireTechKind <= 0)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Locks the tech's choice group by setting its counter to 10000, far above the
        /// greater-than-zero test in UpgradeStart, so cancels cannot reopen it. A group without a
        /// counter is only logged.
        /// </summary>
        public void UpgradeAction_Choice(BaseTable.NrPvpTech _techInfo)
        {
            if (_techInfo == null || _techInfo.choiceTech == 0)
                return;

            if (upgrade_choice.ContainsKey(_techInfo.choiceTech))
            {
                //설정 잠금 처리
                upgrade_choice[_techInfo.choiceTech] = 10000;
            }
            else
            {
                MPLOG.LogError("분기형 업그레이드를 하는데 해당 업그레이드 값이 없는 경우 발생!! techKind:" + _techInfo.techKind);
            }
        }

        /// <summary>
        /// Marks the unit kind unlocked, adding it if InitUpgrade did not register it.
        /// </summary>
        public void UpgradeAction_EnableUnit(string param)
        {
            int value = int.Parse(param);
            if (!upgrade_enableUnit.ContainsKey(value))
            {
                upgrade_enableUnit.Add(value, true);
            }
            else
            {
                upgrade_enableUnit[value] = true;
            }
        }

        /// <summary>
        /// Parses "base/replacement" and records the swap. It calls UpgradeRemoveChangeUnit with
        /// the base kind on every non-Buildup barrack, and moves each general's weight for the base
        /// kind onto the replacement. The weight travels as a short, so 30.0 stays 30 but a
        /// fractional weight is truncated.
        /// </summary>
        public void UpgradeAction_ChangeUnit(string param)
        {
            string[] val = param.Split('/');
            int BaseKind = int.Parse(val[0]);
            int change = int.Parse(val[1]);

            if (!upgrade_changeUnit.ContainsKey(BaseKind))
            {
                upgrade_changeUnit.Add(BaseKind, change);
            }
            else
            {
                upgrade_changeUnit[BaseKind] = change;
            }

            List<BattleUnit> bar_list = GetBarrackList();
            for (int i = 0; i < bar_list.Count; i++)
            {
                bar_list[i].UpgradeRemoveChangeUnit(BaseKind);
            }

            foreach (var unit in GeneralUnit_Probability)
            {
                var Generalid = unit.Key;
                var probabilityMonster = unit.Value;
                if(probabilityMonster.ContainsKey(BaseKind))
                {
                    float Ratemove = probabilityMonster[BaseKind];
                    GeneralUnitProbability(Generalid, BaseKind, change, (short)Ratemove);
                }
            }
        }


        /// <summary>
        /// The unit must exist, because it is dereferenced without a check.
        /// </summary>
        public void UpgradeAction_ChangeBuilding(int unitID, string param)
        {
            int change = int.Parse(param);
            
            BattleUnit building = battleRoom.GetUnit((short)unitID);

            building.ChangeBuilding(change);
        }

        /// <summary>
        /// Parses entries of the form kind/value separated by '+', e.g. "101/10+102/0.2".
        /// UpgradeStatus is a struct, so each entry is read out, one field is overwritten according
        /// to the effect type, and the struct is stored back; without that store the change would
        /// be lost. hp and ap truncate the value to int. Every unit of that kind the player owns
        /// then refreshes through UpgradeStateSetting.
        /// </summary>
        public void UpgradeAction_Status(BaseTable.NrPvpTech.eParamType type, string param)
        {
            string[] param1 = param.Split('+');

            for (int i = 0; i < param1.Length; i++)
            {
                string[] param2 = param1[i].Split('/');

                int unitKind = int.Parse(param2[0]);
                float value = float.Parse(param2[1], System.Globalization.CultureInfo.InvariantCulture);

                UpgradeStatus upgradeStatus;
                if (!upgrade_status.ContainsKey(unitKind))
                {
                    upgradeStatus = new UpgradeStatus();
                }
                else
                {
                    upgradeStatus = upgrade_status[unitKind];
                }
            
                switch (type)
                { 
					case BaseTable.NrPvpTech.eParamType.STATUS_HP      : upgradeStatus.hp = (int)value  ; break;
					case BaseTable.NrPvpTech.eParamType.STATUS_AP      : upgradeStatus.ap = (int)value  ; break;
					case BaseTable.NrPvpTech.eParamType.STATUS_AP_PER      : upgradeStatus.ap_per = (float)value  ; break;
					case BaseTable.NrPvpTech.eParamType.STATUS_HP_PER      : upgradeStatus.hp_per = (float)value  ; break;
					case BaseTable.NrPvpTech.eParamType.STATUS_RANGE_MAX     : upgradeStatus.range_max_per = (float)value  ; break;
					case BaseTable.NrPvpTech.eParamType.STATUS_RANGE_MIN     : upgradeStatus.range_min_per = (float)value  ; break;
					case BaseTable.NrPvpTech.eParamType.STATUS_SPEED_ATTACK : upgradeStatus.speed_attack_per = (float)value  ; break;
					case BaseTable.NrPvpTech.eParamType.STATUS_SPEED_MOVE   : upgradeStatus.speed_move_per = (float)value; break;
                }

                if (!upgrade_status.ContainsKey(unitKind))
                {
                    upgrade_status.Add(unitKind, upgradeStatus);
                }
                else
                {
                    upgrade_status[unitKind] = upgradeStatus;
                }

                List<BattleUnit> list = battleRoom.GetUserUnitList(uid);
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].Kind == unitKind)
                    {
                        list[j].UpgradeStateSetting();
					}
                }
            }
        }

        /// <summary>
        /// GATHER_UP adds an integer to extraValue, and GATHER_DOUBLE adds a float to extraValue2,
        /// on each live unit linked to the live building. Units linked after this call are not
        /// affected.
        /// </summary>
        public void UpgradeAction_GatherAmount(int buildingId, BaseTable.NrPvpTech.eParamType type, string param)
        {
            if (type == BaseTable.NrPvpTech.eParamType.GATHER_UP)
            {
                int val = int.Parse(param);
                BattleUnit building = BattleRoom.GetUnit((short)buildingId);
                if (GameDef.IsTargetLive(building))
                {
                    for (int i = 0; i < building.linkUnitList.Count; ++i)
                    {
                        if (GameDef.IsTargetLive(building.linkUnitList[i]))
                        {
                            building.linkUnitList[i].extraValue += val;
                        }
                    }
                }
            }
            else if (type == BaseTable.NrPvpTech.eParamType.GATHER_DOUBLE)
            {
                float val = float.Parse(param, System.Globalization.CultureInfo.InvariantCulture);
                BattleUnit building = BattleRoom.GetUnit((short)buildingId);

                if (GameDef.IsTargetLive(building))
                {
                    for (int i = 0; i < building.linkUnitList.Count; ++i)
                    {
                        if (GameDef.IsTargetLive(building.linkUnitList[i]))
                        {
                            building.linkUnitList[i].extraValue2 += val;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Spawns one unit of the parsed kind at a spot found next to the live building, using the
        /// building's X size and the unit's size; the unit kind must exist in the table. For
        /// MAKE_LINK_UNIT the new unit records the building and tech that produced it. A dead
        /// building spawns nothing.
        /// </summary>
        public void UpgradeAction_Make(int buildingId, int techKind, BaseTable.NrPvpTech.eParamType type, string param)
        {
			if (type == BaseTable.NrPvpTech.eParamType.MAKE_UNIT)
			{
				int value = int.Parse(param);
				BattleUnit building = BattleRoom.GetUnit((short)buildingId);
                BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(value, battleRoom.Type);

				if (GameDef.IsTargetLive(building))
				{
                    Vector3 val = building.Barrack_FindMakePos(building.Pos, (int)building.sizeX, info.Size);
					battleRoom.CreateUnit(uid, value, 1, val.x, val.z, false, null);
				}
			}
			else if(type == BaseTable.NrPvpTech.eParamType.MAKE_LINK_UNIT)
			{
				int value = int.Parse(param);
				BattleUnit building = BattleRoom.GetUnit((short)buildingId);
				BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(value, battleRoom.Type);

				if (GameDef.IsTargetLive(building))
				{
					Vector3 val = building.Barrack_FindMakePos(building.Pos, (int)building.sizeX, info.Size);
					BattleUnit building2 = battleRoom.CreateUnit(uid, value, 1, val.x, val.z, false, null);
					building2.Born_Building = building;
					building2.Born_TechKind = techKind;
				}
			}
		}

        #region public - CPU
        /// <summary>
        /// Wraps the CPU's magic-check callback in a delegate; without a CPU it returns null.
        /// </summary>
        public BattleMagicObj.CPU_MAGIC_CHECK GetCpuMagicCallBackFunc()
        {
            if (battleCPU != null)
                return new BattleMagicObj.CPU_MAGIC_CHECK(battleCPU.CpuMagicCheckCallBack);
            return null;
        }
        #endregion

        /// <summary>
        /// Sets one follower weight. The general must already have a map from
        /// Add_GeneralUnit_Probability, or the indexer throws. The general's follow-unit display is
        /// refreshed only if the general is on the field.
        /// </summary>
        public void GeneralUnitProbability(int generalkind, int UnitKind, short Rate)
        {
            GeneralUnit_Probability[generalkind][UnitKind] = (float)Rate;

            BattleUnit general = GetGeneral(generalkind);
            if (general == null)
            {
                return;
            }

            general.simViewer.SetGeneralFollowUnitList(GeneralUnit_Probability[generalkind]);
        }

		/// <summary>
		/// Moves a weight from srcUnit to dstUnit, overwriting any weight dstUnit already had, then
		/// refreshes the display as above.
		/// </summary>
		public void GeneralUnitProbability(int generalkind, int srcUnit, int dstUnit, short Rate)
		{
			GeneralUnit_Probability[generalkind].Remove(srcUnit);

            if (GeneralUnit_Probability[generalkind].ContainsKey(dstUnit))
			{
				GeneralUnit_Probability[generalkind][dstUnit] = (float)Rate;
			}
			else
			{
				GeneralUnit_Probability[generalkind].Add(dstUnit, (float)Rate);
            }

            BattleUnit general = GetGeneral(generalkind);
            if (general == null)
            {
                return;
            }

            general.simViewer.SetGeneralFollowUnitList(GeneralUnit_Probability[generalkind]);
		}

        /// <summary>
        /// Picks up to maxNum distinct generals. maxNum is clamped to the number on the field, and
        /// an index array is shuffled by swapping each position with an index drawn from
        /// battleRoom.simRandom. The first maxNum indices are then taken. Using the room's random
        /// source ties the choice to that shared sequence, and a zero or negative maxNum yields an
        /// empty list.
        /// </summary>
        public void SetSelectRandomGeneral(int maxNum)
        {
            selectRandomGeneral.Clear();

            if (maxNum > GeneralList.Count)
                maxNum = GeneralList.Count;
            
            int[] arr = new int[GeneralList.Count];
            for (int i = 0; i < arr.Length; ++i)
                arr[i] = i;

            for (int i = 0; i < arr.Length; ++i)
            {
                int j = battleRoom.simRandom.Range(0, (arr.Length - 1));
                int tmp = arr[i];
                arr[i] = arr[j];
                arr[j] = tmp;
            }

            for (int i = 0; i < maxNum; ++i)
            {
                selectRandomGeneral.Add(GeneralList[arr[i]]);
            }
        }

        public List<BattleUnit> GetSelectRandomGeneral()
        {
            return selectRandomGeneral;
        }

        public List<BattleUnit> GetSelectRandomGeneral(int maxNum)
        {
            SetSelectRandomGeneral(maxNum);
            return GetSelectRandomGeneral();
        }

        /// <summary>
        /// Players on other teams that are neither natural players nor already game over.
        /// </summary>
        public List<BattlePlayer> GetEnemyPlayerList()
        {
            List<BattlePlayer> players = battleRoom.GetPlayerList();
            List<BattlePlayer> enemys = new List<BattlePlayer>();

            for (int i = 0; i < players.Count; i++)
            {
                BattlePlayer player = players[i];
                if(player.teamID != teamID
                    && !GameDef.IsRTSNaturalPlayer(player.uid)
                    && !player.GameOver)
                {
                    enemys.Add(player);
                }
            }

            return enemys;
        }
        /// <summary>
        /// A CPU player with smart ping enabled moves its generals to the pinged point and
        /// announces it to its team; for human players the call does nothing.
        /// </summary>
        public void SmartPingCommand(float posX, float posY)
        {
            if (cpuMode && cpuUseSmartPing)
            {
                battleCPU.GeneralMove(100, new Vector3(posX, 0, posY));  //100 : 기만군단으로 이동
                string message = ValtaNix.NTextManager.Instance.GetText("PVP", 593);
                battleRoom.simBattleViewer.SetSystemMessageForTeamUseParser(message, GameDef.eSYSTEM_MESSAGE_TYPE.BLUESKY, 4000L, teamID, "param", NickName);
            }
        }

        #region USEMAP
        /// <summary>
        /// Counts countDownTimer down by the frame delta in USEMAP rooms, where a negative value
        /// means no countdown. When the next step would cross zero, the viewer is sent -1 and the
        /// timer is left unchanged, so -1 is sent again each frame until the timer is reset.
        /// Displayed seconds are truncated, so 3.7 shows 3.
        /// </summary>
        public void UpdateUseMapCountDownTimer()
        {
            if (battleRoom.Type != SimBattleRoom.eType.USEMAP)
                return;

            if (countDownTimer < 0)
                return;

            if ((countDownTimer - playerDeltaTime) < 0)
            {
                battleRoom.simBattleViewer.Usemap_ShowCountDownTimer(uid, -1);
            }
            else
            {
                countDownTimer -= playerDeltaTime;
                battleRoom.simBattleViewer.Usemap_ShowCountDownTimer(uid, (int)countDownTimer);
            }
        }

        #endregion
    }
}
