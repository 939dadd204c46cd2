/*
 * Runs a computer-controlled player in the battle simulation from a script of timed commands. The
 * constructors load the script rows for an AI name, and CpuEventSetting, called from every Update
 * but run only once, turns them into CpuEvent entries with their random tokens resolved and sorts
 * them by start time. Each Update fires at most one due event: ActionProcess calls, by reflection,
 * the private method named by each action and passes it the string parameter. Update then runs a
 * fixed chain of throttled routines that act on the state those commands set, such as build, unit,
 * general and upgrade queues, minimums and caps, expansion sites, guard spots and the auto attack,
 * return and demolish flags. Orders reach the simulation as logic messages stamped two frames
 * ahead, and every random choice draws from the room's simRandom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
    /// <summary>
    /// One instance serves one CPU player. Every throttle in the class compares against
    /// elapsedTime, which is the last value Update received.
    /// </summary>
    public class BattleCPU
    {
        /// <summary>
        /// Shared radius: it counts workers around a base, counts deco units around an expansion
        /// site, sets the building-proximity penalty in CpuMultiCheck and is the distance beyond
        /// which CpuAutoReturn sends a general home.
        /// </summary>
        private const float Dist_PivotArea = 20f;

        /// <summary>
        /// Chooses how GetBuildingTargetPos picks a position. GetMakeAreaType maps the script
        /// letters H, HF, R, F, C and M. RICE is never parsed; it is assigned to resource-farm
        /// requests. ERROR matches no branch, so the target stays at -1 and CpuMakeBuilding drops
        /// the request.
        /// </summary>
        public enum eMakeAreaType
        {
            ERROR,
            HOME,
            RANDOM,
            HOMEFOWARD,
            FOWARD,
            CENTER,
            MULTI,
            RICE
        }

        /// <summary>
        /// One pending building request in makeBuildingList. targetPosX and targetPosY are only
        /// read for MULTI requests, which CpuMulti fills, and RICE requests, which
        /// GetBuildingTargetPos fills. buildSpace is passed to GetPvPEmptyPos when searching for a
        /// free spot.
        /// </summary>
        private class makeBuilding
        {
            public int buildingKind;
            public int buildSpace;
            public eMakeAreaType buildType;
            public int targetPosX;
            public int targetPosY;

            public makeBuilding(int _buildKind, int _buildSpace, eMakeAreaType _buildType)
            {
                buildingKind = _buildKind;
                buildSpace = _buildSpace;
                buildType = _buildType;
            }
        }

        /// <summary>
        /// A general-production rule. When generalKindList is null the rule targets the single
        /// generalKind; otherwise CpuMakeGeneral picks at random among listed kinds that are
        /// neither on the field nor queued.
        /// </summary>
        private class MakeGeneral
        {
            public List<int> generalKindList;
            public float makeTime;
            public int randomRate;
            public float lastMakeTime;
            /// <summary>
            /// Stays -1 for list rules, so the kind-matching replacement in BUY_GENERAL never
            /// matches a list rule.
            /// </summary>
            public int generalKind = -1;

            public MakeGeneral(int _generalKind, float _time, int _randomRate)
            {
                generalKind = _generalKind;
                makeTime = _time;
                randomRate = _randomRate;
                // -999 puts the first cooldown far in the past, so the rule is eligible on its
                // first check.
                lastMakeTime = -999f;
            }

            /// <summary>
            /// Copies the caller's list element by element, so later changes to that list do not
            /// reach the rule.
            /// </summary>
            public MakeGeneral(List<int> _generalKindList, float _time, int _randomRate)
            {
                generalKindList = new List<int>();
                for (int i = 0; i < _generalKindList.Count; i++)
                {
                    generalKindList.Add(_generalKindList[i]);
                }
                makeTime = _time;
                randomRate = _randomRate;
                lastMakeTime = -999f;
            }
        }

        /// <summary>
        /// A unit-production rule. makeUnitDic keys it by makeUnitKind, which allows one rule per
        /// unit kind. makeTime is the interval between attempts and randomRate is the percent gate
        /// used in CpuMakeUnitCheck.
        /// </summary>
        private class MakeUnit
        {
            public int buildingKind;
            public int makeUnitKind;
            public float makeTime;
            public float lastMakeTime;
            public int randomRate;

            public MakeUnit(int _buildingKind, int _makeUnitKind, float _time, int _randomRate)
            {
                buildingKind = _buildingKind;
                makeUnitKind = _makeUnitKind;
                makeTime = _time;
                randomRate = _randomRate;
                lastMakeTime = -999f;
            }
        }

        /// <summary>
        /// A floor for one unit kind. A capaNum below 1 is read as a share of player capacity, and
        /// 1 or more as a head count. requireKind is the producing building kind handed to
        /// CpuMakeUnitCheck.
        /// </summary>
        private class MinimumUnit
        {
            public float capaNum;
            public int requireKind;
            public int unitKind;

            public MinimumUnit(float _capaNum, int _requireKind, int _unitKind)
            {
                capaNum = _capaNum;
                requireKind = _requireKind;
                unitKind = _unitKind;
            }
        }

        /// <summary>
        /// Candidate expansion spot. CompareTo orders by ascending score, so after Sort the best
        /// spot is last and CpuMulti consumes from the end.
        /// </summary>
        private class MultiPoint : System.IComparable<MultiPoint>
        {
            public Vector3 pos;
            public int score;

            public int CompareTo(MultiPoint cmp)
            {
                if (score > cmp.score)
                {
                    return 1;
                }
                else if (score < cmp.score)
                {
                    return -1;
                }
                return 0;
            }
        }

        /// <summary>
        /// A building set for one expansion: makeList[i] is a building kind and makeSpace[i] its
        /// spacing. MULTI fills both lists from kind/space pairs.
        /// </summary>
        private class MultiBuilding
        {
            public List<int> makeList = new List<int>();
            public List<int> makeSpace = new List<int>();
        }

        /// <summary>
        /// One scripted event. Sorting by ascending startTime lets Update walk eventTime in time
        /// order with eventIndex.
        /// </summary>
        private class CpuEvent : System.IComparable<CpuEvent>
        {
            public float startTime;
            public BaseTable.NrTablePvpCPU eventAction = new BaseTable.NrTablePvpCPU();

            public int CompareTo(CpuEvent cmp)
            {
                if (startTime > cmp.startTime)
                {
                    return 1;
                }
                else if (startTime < cmp.startTime)
                {
                    return -1;
                }
                return 0;
            }
        }

        /// <summary>
        /// A pending research order. A null selBuilding lets CpuUpgrade pick the building for a
        /// per-building tech. The order moves to upgradingList once it is issued.
        /// </summary>
        private class UpgradeOption
        {
            public int techKind;
            public BattleUnit selBuilding;

            public UpgradeOption(int _techKind, BattleUnit _selBuilding)
            {
                techKind = _techKind;
                selBuilding = _selBuilding;
            }
        }

        /// <summary>
        /// A spot reported by CpuBeAttack. Its score decays in CpuGuard, and each tick with a
        /// positive score can send an idle general there.
        /// </summary>
        private class BeAttackInfo
        {
            public Vector3 pos;
            public int score;

            public BeAttackInfo(Vector3 _pos, int _score)
            {
                pos = _pos;
                score = _score;
            }
        }

        private BattlePlayer player;
        /// <summary>
        /// Script name used to fetch event rows. InitCPU replaces it with "NONE" for uid -1, and
        /// Update does nothing while it is an empty string.
        /// </summary>
        private string cpuAi;
        private float elapsedTime;
        /// <summary>
        /// Set on the first CpuEventSetting call so the script is parsed once; the random draws
        /// made while parsing are not repeated.
        /// </summary>
        private bool cpuInit;

        /// <summary>
        /// While true, Update still builds the event list but fires no event and runs no routine.
        /// elapsedTime also stops advancing.
        /// </summary>
        public bool cpuPause;
        private List<makeBuilding> makeBuildingList;
        private Dictionary<int, MakeUnit> makeUnitDic;
        private List<MakeGeneral> makeGeneralList;
        /// <summary>
        /// Unit or building kind mapped to a cap, set by MAXIMUM. Both CpuMakeUnitCheck and
        /// CpuMakeBuilding consult it.
        /// </summary>
        private Dictionary<int, int> maximumUnitDic;
		private List<MinimumUnit> minimumUnitList;
        private List<UpgradeOption> upgradeList;
        /// <summary>
        /// Orders already issued, kept until CpuUpgradeComplete reports the matching tech and
        /// building.
        /// </summary>
        private List<UpgradeOption> upgradingList;

        /// <summary>
        /// Scored expansion spots appended by CpuMultiCheck and cleared by CpuMulti when it gives
        /// up or runs out.
        /// </summary>
        private List<MultiPoint> multiList;
        /// <summary>
        /// Building sets queued by MULTI. CpuMulti dequeues one each time a spot passes its checks.
        /// </summary>
        private Queue<MultiBuilding> multiBuilding;
        private List<BaseTable.NrTablePvpCPU> cpuAiTable;
        private List<CpuEvent> eventTime;
        /// <summary>
        /// Index of the next unfired event. It advances by at most one per Update.
        /// </summary>
        private int eventIndex;
        /// <summary>
        /// The four auto-attack fields below are set together by AUTO_ATTACK and read by
        /// CpuAutoAttack.
        /// </summary>
        private bool autoAttack;
        private int autoAttack_GeneralNum;
        private int autoAttack_UnitSpace;
        private int autoAttack_Option;
        private float autoAttack_Time;
        /// <summary>
        /// Seconds a general must have been still before CpuAutoReturn sends it home; 0 turns auto
        /// return off.
        /// </summary>
        private int autoReturn;

        /// <summary>
        /// With the -1 defaults below, the buy-limit gate in CpuMakeUnit stays off until
        /// AI_BUYLIMIT sets both values to 0 or more.
        /// </summary>
        const int aiBuyLimitDefault_init = -1;
        const int aiButLimitGeneral_init = -1;

        /// <summary>
        /// Argument saved by AUTO_MULTI and replayed by the public MULTI().
        /// </summary>
        private string autoMultiParam = string.Empty;
        int aiBuyLimitDefault = aiBuyLimitDefault_init;
        int aiButLimitGeneral = aiButLimitGeneral_init;

        bool autoAngle;
        bool autoMulti;
        /// <summary>
        /// Percent chance, checked per general move in DropShipMove, that an idle dropship is
        /// assigned to carry the general.
        /// </summary>
        public int dropshipRate;
        bool autoDemolish;

        bool usePowerScore = false;

        // CPU Specific Buff
        private float aiSpecial_general004_lastTime = 0f;
        /// <summary>
        /// Indexed by the general's soldier count, capped at the last slot, and compared with a
        /// draw from Range(1, 10000), so each entry is a chance out of ten thousand. With these
        /// defaults, 3 soldiers give 1000, about one in ten.
        /// </summary>
        private int[] aiSpecial_general004_Rate = { 0, 0, 0, 1000, 2000, 4000 };
        /// <summary>
        /// Last casting decision for kind 1011 generals. It is one field for the whole CPU, so all
        /// such generals share it between re-rolls.
        /// </summary>
        private bool aiSpecial_general004 = true;
        private bool aiSpecial_palace;

        /// <summary>
        /// Scratch list reused by CpuMakeGeneral to avoid allocating on each pass.
        /// </summary>
        private List<int> cpuMakeGeneralRandomList = new List<int>();

	    /// <summary>
	    /// Read from outside the class; AUTO_ANGLE sets it.
	    /// </summary>
	    public bool IsAutoAngle
	    {
		    get { return autoAngle; }
	    }

	    /// <summary>
	    /// Read from outside the class; AI_POWERSCORE sets it.
	    /// </summary>
	    public bool UsePowerScore
	    {
		    get { return usePowerScore; }
	    }

	    /// <summary>
	    /// Builds a CPU player that follows the named script.
	    /// </summary>
	    public BattleCPU(BattlePlayer _player, string _cpuAi)
        {
            player = _player;
            cpuAi = _cpuAi;

            InitCPU();
        }

        /// <summary>
        /// Picks the script from the table by CPU kind, map kind and the player's nation, then
        /// initialises as the other constructor does.
        /// </summary>
        public BattleCPU(BattlePlayer _player, int cpukind, int mapkind)
        {
            player = _player;
            cpuAi = NrTSingleton<BaseTable.TablePvpCPU>.Instance.GetControlCpuAI(cpukind, mapkind, (int)_player.Nation);

            InitCPU();
        }

        /// <summary>
        /// Creates fresh queues and lists, loads the raw script rows and rewinds elapsedTime and
        /// eventIndex. The rows are parsed later, in CpuEventSetting.
        /// </summary>
        public void InitCPU()
        {
            makeBuildingList = new List<makeBuilding>();
            makeUnitDic = new Dictionary<int, MakeUnit>();
            makeGeneralList = new List<MakeGeneral>();
            maximumUnitDic = new Dictionary<int, int>();
	        minimumUnitList = new List<MinimumUnit>();
            upgradeList = new List<UpgradeOption>();
            upgradingList = new List<UpgradeOption>();
            multiList = new List<MultiPoint>();
            multiBuilding = new Queue<MultiBuilding>();
            victimList = new List<BeAttackInfo>();
            eventTime = new List<CpuEvent>();

            // 무인 AI는 데이터 없음
            if (player.uid == -1)
            {
                // uid -1 has no script data, so its rows are looked up under "NONE".
                cpuAi = "NONE";
            }
            // 테이블의 정보를 모두 복사해 온다
            cpuAiTable = NrTSingleton<BaseTable.TablePvpCPU>.Instance.GetEventList(cpuAi);
            // Rewinding here makes events fire relative to the time values Update passes after
            // initialisation.
            elapsedTime = 0;
            eventIndex = 0;
        }

        /// <summary>
        /// Called per unit. In PVP rooms a kind 1011 unit has the cooldown of its first magic set
        /// to 10 seconds, so the unit must have at least one magic.
        /// </summary>
        public void InitCpuUnit(BattleUnit obj)
        {
            // Nome Extra Attack Operation
            if(player.BattleRoom.Type == SimBattleRoom.eType.PVP)
            {
                if(obj.Kind == 1011)
                {
                    obj.magics[0].SetMagicCoolTime(10f);
                }
            }
        }

        /// <summary>
        /// The cpuInit flag is set before the null check, so a missing table is not retried. Each
        /// row gets its own CpuEvent with resolved time and params.
        /// </summary>
        public void CpuEventSetting()
        {
            if (cpuInit == true)
            {
                return;
            }
            cpuInit = true;

            if (cpuAiTable == null)
            {
                return;
            }

            foreach (var tableData in cpuAiTable)
            {
                CpuEvent cpuScript = new CpuEvent();
                try
                {
                    // A parse failure is only logged. startTime keeps its default 0, so that event
                    // still fires on the first Update with a positive time.
                    cpuScript.startTime = float.Parse(ParseRandomValue(tableData.time), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (System.Exception e)
                {
                    MPLOG.LogError("CpuEventSetting [" + eventTime.Count + "] 치환 에러 " + tableData.time + " <" + e + ">");
                }

                // When the frame hash logger is active, each resolved value is recorded with the
                // current frame.
                if (player.BattleRoom.simulator.FrameHashLogger.active == true)
                {
                    string str = string.Format("[CPU Event: UID:{0} Time:{1}]", player.uid, cpuScript.startTime);
                    player.BattleRoom.simulator.FrameHashLogger.Log(player.BattleRoom.SimFrame, elapsedTime, str);
                }

                // The action name is copied before the try, so a bad parameter leaves the action
                // with its slot's default parameter rather than dropping the action.
                for (int i = 0; i < tableData.param.Length; i++)
                {
                    cpuScript.eventAction.action[i] = tableData.action[i];
                    try
                    {
                        cpuScript.eventAction.param[i] = ParseRandomValue(tableData.param[i]);
                    }
                    catch (System.Exception e)
                    {
                        MPLOG.LogError("[" + eventTime.Count + "] 치환 에러 " + tableData.time + " [" + i + "] " + tableData.action[i] + " " + tableData.param[i] + " <" + e + ">");
                    }

                    if (player.BattleRoom.simulator.FrameHashLogger.active == true)
                    {
                        string str = string.Format("[CPU Action: [{0}/{1}]", cpuScript.eventAction.action[i], cpuScript.eventAction.param[i]);
                        player.BattleRoom.simulator.FrameHashLogger.Log(player.BattleRoom.SimFrame, elapsedTime, str);
                    }
                }

                eventTime.Add(cpuScript);
            }
            // Ascending order by startTime via CompareTo. List.Sort is not stable, so events with
            // equal times may run in any order relative to each other.
            eventTime.Sort();
        }

        public string ParseRandomValue(string strValue)
        {
            // 구분자 처리
            string[] strlist = strValue.Split('/');
            for (int i = 0; i < strlist.Length; ++i)
            {
                // *시작은 0~10 사이의 랜덤 값
                if (strlist[i].Contains("*") == true)
                {
                    // When a segment holds both signs, the '*' branch wins. cell[0] and cell[1]
                    // must parse as ints, so a negative bound would break the split on '-'.
                    strlist[i] = strlist[i].Replace("*", string.Empty);
                    var cell = strlist[i].Split('-');
                    int rand = player.BattleRoom.simRandom.Range(int.Parse(cell[0]), int.Parse(cell[1]));
                    strlist[i] = string.Format("{0}", rand);
                }
                // #스타트는 시간 에러로 인하여 정석 처리
                else if (strlist[i].Contains("#") == true)
                {
                    // Here the parts are returned as text, so the alternatives need not be
                    // numbers.
                    strlist[i] = strlist[i].Replace("#", string.Empty);
                    var cell = strlist[i].Split('-');
                    int rand = player.BattleRoom.simRandom.Range(0, (cell.Length - 1));
                    strlist[i] = cell[rand];
                }
            }

            // 재구성
            strValue = strlist[0];
            for (int i = 1; i < strlist.Length; ++i)
            {
                strValue += "/";
                strValue += strlist[i];
            }

            return strValue;
        }

        /// <summary>
        /// Per-tick entry. A due event is fired before the routines run, so settings it changes
        /// apply in the same tick. The strict comparison means an event at time 0 waits for a
        /// positive elapsedTime.
        /// </summary>
        public void Update(float _elapsedTime)
        {
            if (cpuAi == string.Empty)
            {
                return;
            }
            CpuEventSetting();
            if (cpuPause == true)
            {
                return;
            }
            elapsedTime = _elapsedTime;

            // Only one event per call: if several are due, the rest fire on the following Updates.
            if (eventTime.Count > eventIndex && eventTime[eventIndex].startTime < elapsedTime)
            {
                ActionProcess(eventTime[eventIndex].eventAction);
                ++eventIndex;
            }
            CpuProcess();
            CpuMakeBuilding();
            CpuMakeUnit();
            CpuMakeGeneral();
            CpuMulti();
            CpuAttack();
            CpuGuard();
            CpuAutoFarm();
            CpuMinimum();
            CpuUpgrade();
            CpuAutoReturn();
            CpuAutoAttack();
            CpuAutoDemolish();
            CpuSpecialUpdate();
        }

        private float lastProcessTime = 0f;

        /// <summary>
        /// Every 1.8 seconds, if startLocation is still zero, copies the centre of the first
        /// Building-type unit into it. startLocation is a Vector2 holding x and z, and home
        /// placement, auto return, MOVE_HOME and expansion scoring all read it.
        /// </summary>
        private void CpuProcess()
        {
            if (lastProcessTime > elapsedTime)
            {
                return;
            }
            lastProcessTime = elapsedTime + 1.8f;

            //Vector3가 null인 경우가 존재 (CCP원인이라고 예측)
            if ((player.startLocation == Vector2.zero) && player.GetBuildingList().Count > 0)
            {
                List<BattleUnit> buildList = player.GetBuildingList();

                for (int i = 0; i < buildList.Count; ++i)
                {
                    if (buildList[i].UnitType == GameDef.eUnitType.Building)
                    {
                        player.startLocation.x = buildList[i].CenterPos.x;
                        player.startLocation.y = buildList[i].CenterPos.z;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs each action of one event. The lookup searches only non-public instance methods, so
        /// the private string overloads are found and the public overloads of the same names are
        /// not candidates. Each method receives param[i]. "NONE" is skipped and an unknown name is
        /// logged, and neither stops the remaining actions. An exception inside an invoked method
        /// comes back wrapped by reflection and is not caught here.
        /// </summary>
        private void ActionProcess(BaseTable.NrTablePvpCPU info)
        {
            if (info == null)
            {
                MPLOG.LogServerError("NrTablePvpCPU가 NULL입니다.");
                return;
            }

            int actionCount = info.action.Length;
            for (int i = 0; i < actionCount; ++i)
            {
                string strAction = info.action[i];
                if (strAction == "NONE")
                {
                    continue;
                }

                var method = typeof(BattleCPU).GetMethod(strAction, System.Reflection.BindingFlags.Instance |
                     System.Reflection.BindingFlags.NonPublic);

                if (method == null)
                {
                    MPLOG.LogError(info.time + " : " + (i + 1) + " 번째 " + strAction + " 명령은 항목에 없습니다 ");
                    continue;
                }

                object[] parameters = { info.param[i] };
                method.Invoke(this, parameters);
            }
        }

        /// Unit을 만든다.
        private float lastMakeUnitTime = 0;

        /// <summary>
        /// Every 0.55 seconds it walks makeUnitDic. Each rule has its own makeTime cooldown, which
        /// restarts even when the check then declines to queue anything.
        /// </summary>
        private void CpuMakeUnit()
        {
            if (makeUnitDic.Count == 0)
            {
                return;
            }
            if (lastMakeUnitTime > elapsedTime)
            {
                return;
            }
            lastMakeUnitTime = elapsedTime + 0.55f;

            #region [BUY_LIMIT]

            // BUY_LIMIT
            if (aiBuyLimitDefault >= 0 && aiButLimitGeneral >= 0)
            {
                // 전체 유닛의 수 + 대기 유닛의 수 + A
                // A = 영웅X 당 구매한계
                int itemCount = player.GetSoldierList().Count;
                // Worked limit: default 10 and 5 per general with 2 generals allow 20. 15 soldiers
                // plus 5 waiting make 20, so no rule runs this pass.
                itemCount += player.GetTotalWaitUnitCount();
                int itemMax = aiBuyLimitDefault + aiButLimitGeneral * player.GetGeneralCount();
                if (itemCount >= itemMax)
                {
                    return;
                }
            }
            #endregion

            var enumer = makeUnitDic.GetEnumerator();
            while (enumer.MoveNext() == true)
            {
                MakeUnit data = enumer.Current.Value;

                if (data.lastMakeTime > elapsedTime)
                {
                    continue;
                }
                data.lastMakeTime = elapsedTime + data.makeTime;

                CpuMakeUnitCheck(data.makeUnitKind, data.buildingKind, data.randomRate);
            }
        }

        /// <summary>
        /// Queues one unit of makeUnitKind when the kind is enabled and under its cap. Worker kinds
        /// go to the least crowded producing building. Other kinds go to every free producing
        /// building that passes its own random roll. If the producing building kind is absent, it
        /// queues that building instead.
        /// </summary>
        private void CpuMakeUnitCheck(int makeUnitKind, int requireBuildingKind, int randomRate)
        {
            BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(player.BattleRoom.Type);
            BaseTable.NrBuildingInfoType buildingInfoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(player.BattleRoom.Type);

            if (player.upgrade_enableUnit.ContainsKey(makeUnitKind) && player.upgrade_enableUnit[makeUnitKind] == false)
            {
                return;
            }

            // A cap of 1 or more is a head count: with a cap of 6, 4 alive and 2 waiting already
            // stop production. Caps below 1 are compared with the kind's projected share of
            // MaxCapacity, counting one unit beyond those alive and waiting.
            if (maximumUnitDic.ContainsKey(makeUnitKind) == true)
            {
                if (maximumUnitDic[makeUnitKind] < 1)
                {
                    BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(makeUnitKind, infoType);
                    int totalUnitCapa = player.MaxCapacity;
                    int makerUnitCapa = ((player.GetUnitCount(makeUnitKind) + player.GetWaitUnitCount(makeUnitKind) + 1) * unitInfo.Space);
                    makerUnitCapa /= totalUnitCapa;
                    if (makerUnitCapa > maximumUnitDic[makeUnitKind])
                    {
                        return;
                    }
                }
                else
                {

                    if (player.GetUnitCount(makeUnitKind) + player.GetWaitUnitCount(makeUnitKind) >= maximumUnitDic[makeUnitKind])
                    {
                        return;
                    }
                }
            }

            List<BattleUnit> buildingList = player.GetBuildingList();
            int i;

            // 유닛중에 직접 유닛을 만드는 유닛의 경우
            // 최대한 분산하되, 가까운 자원 기지에 설치
            if (GameDef.IsWorker(makeUnitKind))
            {
                // Among finished buildings of the required kind, it keeps the one with the fewest
                // own workers within Dist_PivotArea, so workers spread across bases. On a tie the
                // earlier building wins.
                int minValue = 10000;
                int tempValue = 0;
                BattleUnit build = null;
                List<BattleUnit> userList = player.BattleRoom.GetUserUnitList(player.uid);

                for (i = 0; i < buildingList.Count; ++i)
                {
                    if (buildingList[i].Kind == requireBuildingKind && buildingList[i].IsBuild == false)
                    {
                        tempValue = 0;
                        for (int j = 0; j < userList.Count; ++j)
                        {
                            if (GameDef.IsWorker(userList[j].Kind) && NkUtil.Distance2DFromVec3(userList[j].CenterPos, buildingList[i].CenterPos) < Dist_PivotArea)
                            {
                                ++tempValue;
                            }
                        }

                        if (minValue > tempValue)
                        {
                            minValue = tempValue;
                            build = buildingList[i];
                        }
                    }
                }

                if (build == null)
                {
                    return;
                }
                // The roll comes after the building search, so a failed roll skips this attempt
                // without queuing.
                if (player.BattleRoom.simRandom.Range(0, 100) > randomRate)
                {
                    return;
                }
                
                BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(build.Kind, buildingInfoType);
                if (info == null)
                {
                    MPLOG.LogError( string.Format("[CpuMakeUnitCheck] Error Type!! {0}", build.Kind));
                }
                // Stamped two frames ahead. A missing building info is only logged above, and the
                // message is still sent.
                player.BattleRoom.simulator.EnqueLogicMessage(new SimMsgAddWaitUnit(player.BattleRoom.SimFrame + 2, 0, build.ID, makeUnitKind, 1, player.uid));
            }
            else
            {
                // 유닛을 만들려면 필요한 건물 수가 0인 경우(예:장군)
                // 메이킹 리스트(건설 대기중인 큐)에서 찾아보고 있으면 리턴, 없으면 만들게 한다.
                if (requireBuildingKind > -1 && player.GetUnitCount(requireBuildingKind) == 0)
                {
                    // The building is queued at HOME only when no request of that kind is pending,
                    // so repeated checks do not stack requests. The unit itself waits for a later
                    // pass.
                    for (i = 0; i < makeBuildingList.Count; ++i)
                    {
                        if (makeBuildingList[i].buildingKind == requireBuildingKind)
                        {
                            break;
                        }
                    }
                    if (i >= makeBuildingList.Count)
                    {
                        MAKEBUILDING(requireBuildingKind, 1, eMakeAreaType.HOME);
                    }
                    return;
                }
                for (i = 0; i < buildingList.Count; ++i)
                {
                    if (buildingList[i].Kind == requireBuildingKind && buildingList[i].IsBuild == false)
                    {
                        // A building with Barrack_MakeUnitTime above zero is already producing and
                        // is skipped.
                        if (buildingList[i].Barrack_MakeUnitTime > 0.0f)
                        {
                            continue;
                        }

                        // Each free building rolls on its own, so one call can queue a unit at
                        // several buildings.
                        if (player.BattleRoom.simRandom.Range(0, 100) > randomRate)
                        {
                            continue;
                        }

                        BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(buildingList[i].Kind, buildingInfoType);
                        if (info == null)
                        {
                            MPLOG.LogError("Error Type!! {0}", buildingList[i].Kind);
                        }
                        player.BattleRoom.simulator.EnqueLogicMessage(new SimMsgAddWaitUnit(player.BattleRoom.SimFrame + 2, 0, buildingList[i].ID, makeUnitKind, 1, player.uid));
                    }
                }
            }
        }

        /// <summary>
        /// Next time CpuMakeGeneral may run; it advances in steps of 3.1 seconds.
        /// </summary>
        private float lastMakeGeneralTime = 0f;

        /// 영웅을 만든다.
        private void CpuMakeGeneral()
        {
            // Generals are queued at the palace, so nothing happens without one. A rule's cooldown
            // restarts before its roll, and no rule queues while the player has 3 or more
            // generals.
            if (makeGeneralList.Count == 0)
            {
                return;
            }
            if (lastMakeGeneralTime > elapsedTime)
            {
                return;
            }
            lastMakeGeneralTime = elapsedTime + 3.1f;

            if (player.playerPalace == null)
            {
                return;
            }

            for (int i = 0; i < makeGeneralList.Count; ++i)
            {
                MakeGeneral data = makeGeneralList[i];
                if (data.lastMakeTime > elapsedTime)
                {
                    continue;
                }
                data.lastMakeTime = elapsedTime + data.makeTime;

                if (player.BattleRoom.simRandom.Range(0, 100) > data.randomRate)
                {
                    continue;
                }

                if (player.GetGeneralCount() >= 3)
                {
                    continue;
                }

                if (data.generalKindList == null)
                {
                    // A single-kind rule does nothing while that general is alive or queued at the
                    // palace.
                    if (player.GetUnitCount(data.generalKind) > 0 || player.playerPalace.GetWaitUnitCount(data.generalKind) > 0)
                    {
                        continue;
                    }
                    player.BattleRoom.simulator.EnqueLogicMessage(new SimMsgAddWaitUnit(player.BattleRoom.SimFrame + 2, 0, player.playerPalace.ID, data.generalKind, 1, player.uid));

                }
                else
                {
                    cpuMakeGeneralRandomList.Clear();
                    //영웅중 필드에 없고, 생산중이지 않은 녀석만 후보로 잡는다.
                    for (int j = 0; j < data.generalKindList.Count; j++)
                    {
                        if (player.GetUnitCount(data.generalKindList[j]) > 0 || player.playerPalace.GetWaitUnitCount(data.generalKindList[j]) > 0)
                        {
                            continue;
                        }
                        cpuMakeGeneralRandomList.Add(data.generalKindList[j]);
                    }

                    if (cpuMakeGeneralRandomList.Count > 0)
                    {
                        // Picks one candidate with simRandom.Range(0, count - 1); the same random
                        // source keeps every run in step.
                        int select = player.BattleRoom.simRandom.Range(0, (cpuMakeGeneralRandomList.Count - 1));
                        player.BattleRoom.simulator.EnqueLogicMessage(new SimMsgAddWaitUnit(player.BattleRoom.SimFrame + 2, 0, player.playerPalace.ID, cpuMakeGeneralRandomList[select], 1, player.uid));
                    }
                }
            }
        }

        /// <summary>
        /// blockFunc is chosen by GetBuildingTargetPos and used when the board around the target is
        /// prepared.
        /// </summary>
        private float lastBuildTime = 0f;
        CellCheckFuncDelegate blockFunc;

        /// <summary>
        /// Tries one placement per second at most. It scans makeBuildingList in order. A request
        /// with no table row or a full concurrent-build count ends the pass. Disabled or capped
        /// kinds are skipped. A missing prerequisite is queued instead. The first request that
        /// passes a 60% roll and is affordable is tried, and the pass ends after that attempt
        /// whether or not it placed the building.
        /// </summary>
        private void CpuMakeBuilding()
        {
            if (makeBuildingList.Count == 0)
            {
                return;
            }
            if (lastBuildTime + 1f > elapsedTime)
            {
                return;
            }
            lastBuildTime = elapsedTime;

            BaseTable.NrBuildingInfoType infoType = BaseTable.NrBuildingInfoType.SIEGE;
            infoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(player.BattleRoom.Type);

            for (int i = 0; i < makeBuildingList.Count; ++i)
            {
                BaseTable.NrPvpBuilding pvpBuilding = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Get(makeBuildingList[i].buildingKind, player.BattleRoom.Type);
                if (pvpBuilding == null)
                {
                    MPLOG.LogError("CPU에러 : 정보가 없는 건물을 만들려 합니다. pvpBuilding.txt를 확인하세요. kind : " + makeBuildingList[i].buildingKind);
                    return;
                }

                // GetBuildUpCount plus this building must stay within SameTimeProduction.
                // Otherwise the whole pass stops, not only this entry.
                if (player.GetBuildUpCount() + 1 > pvpBuilding.SameTimeProduction)
                {
                    return;
                }
                if (pvpBuilding == null)
                {
                    continue;
                }

                if (player.upgrade_enableUnit.ContainsKey(pvpBuilding.buildingkind) && player.upgrade_enableUnit[pvpBuilding.buildingkind] == false)
                {
                    continue;
                }

                // Compares the player's count of this building kind with the MAXIMUM cap. A kind
                // absent from unitCount counts as zero.
                if (maximumUnitDic.ContainsKey(pvpBuilding.buildingkind) == true)
                {
                    int maxCount = maximumUnitDic[pvpBuilding.buildingkind];
                    int curCount = 0;
                    if (player.unitCount.ContainsKey(pvpBuilding.buildingkind) == true)
                    {
                        curCount = player.unitCount[pvpBuilding.buildingkind];
                    }
                    if (curCount >= maxCount)
                    {
                        continue;
                    }
                }

                // Only prerequisite kinds above 0 are checked here. The prerequisite is queued at
                // HOME once, and this request stays to be retried after it exists.
                if (pvpBuilding.require_buildingkind > 0 && player.GetUnitCount(pvpBuilding.require_buildingkind) == 0)
                {
                    int j;
                    for (j = 0; j < makeBuildingList.Count; ++j)
                    {
                        if (makeBuildingList[j].buildingKind == pvpBuilding.require_buildingkind)
                        {
                            break;
                        }
                    }
                    if (j >= makeBuildingList.Count)
                    {
                        MAKEBUILDING(pvpBuilding.require_buildingkind, 1, eMakeAreaType.HOME);
                    }
                    continue;
                }

                // A failed roll or too little money moves on to the next request rather than
                // ending the pass.
                if (player.BattleRoom.simRandom.Range(0, 100) < 60 && player.GetAmount() >= pvpBuilding.cost)
                {
                    // makeBuildingList를 쭈~욱 처음부터 검사하면서 최초로 검색되는 놈인 경우 바로 로직 수행하도록
                    // 그 후 검사된 놈은 makeBuildingList.RemoveAt(i); 해줘야 함

                    BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(makeBuildingList[i].buildingKind, infoType);

                    // GetBuildingTargetPos also sets blockFunc, which the board preparation below
                    // needs, so it must run first.
                    int targetPosX, targetPosY;
                    GetBuildingTargetPos(makeBuildingList[i], out targetPosX, out targetPosY);

                    if ((targetPosX < 0) || (targetPosY < 0))
                    {
                        // With no usable target the request is discarded, and the pass ends.
                        makeBuildingList.RemoveAt(i);
                        break;
                    }

                    bool vertical = false;

                    // Prepares the board over a window of 15 cells on each side of the target
                    // before searching it for space.
                    player.BattleRoom.CellManager.SetPvPEmptyBoard(blockFunc, targetPosX - 15, targetPosY - 15, targetPosX + 15, targetPosY + 15);

                    int resultX, resultY;
                    player.BattleRoom.CellManager.GetPvPEmptyPos(info.SizeX, info.SizeY, makeBuildingList[i].buildSpace, targetPosX, targetPosY, 2, 20, out resultX, out resultY, vertical);
                    if (resultX >= 0 && resultY >= 0)
                    {
                        if (GameDef.IsResourceObject(info.Kind))
                        {
                            // A resource object placed more than 7 away from its target is not
                            // accepted. The request stays queued and the next entry is tried.
                            float dist = NkUtil.Distance2DFromVec3(new Vector3(targetPosX, 0, targetPosY), new Vector3(resultX, 0, resultY));
                            if (dist > 7)
                            {
                                continue;
                            }
                        }

                        int endFrame = 0;
                        // With a maketime of 10 seconds, a SIMULATOR_FPS of 30 and a current frame
                        // of 500, the build ends at frame 800.
                        endFrame = pvpBuilding.maketime * GameDef.SIMULATOR_FPS + player.BattleRoom.SimFrame;

                        player.BattleRoom.simulator.EnqueLogicMessage(new SimAddBuilding(player.BattleRoom.SimFrame + 2, endFrame, player.uid, 0, (short)resultX, (short)resultY, makeBuildingList[i].buildingKind, 1, 0, 0, 0, 1, false));
                        // The request is removed only after a successful placement. A failed space
                        // search keeps it for the next second.
                        makeBuildingList.RemoveAt(i);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// tryCnt counts attempts on expansion spots and is reset after a success or after more
        /// than 20 attempts.
        /// </summary>
        private float lastMultiTime = 0f;
        private int tryCnt = 0;

        /// <summary>
        /// Every 10 seconds it works on the best spot in multiList. With a general within 5 of the
        /// spot and at least 7 deco units within Dist_PivotArea, it dequeues one building set and
        /// queues its buildings as MULTI requests there. With too few deco units the spot is
        /// dropped. With no general nearby, it sends one free general toward the spot.
        /// </summary>
        private void CpuMulti()
        {
            if (lastMultiTime > elapsedTime)
            {
                return;
            }
            lastMultiTime = elapsedTime + 10.0f;

            // Running out of spots or sets, or trying too often, clears both lists, so a later
            // MULTI must score the spots again.
            if ((multiList.Count == 0) || (multiBuilding.Count == 0) || (tryCnt > 20))
            {
                tryCnt = 0;
                multiList.Clear();
                multiBuilding.Clear();
                return;
            }

            // The last entry is the highest scored one after the ascending Sort in CpuMultiCheck.
            MultiPoint target = multiList[multiList.Count - 1];
            Vector3 targetPos = target.pos;

            int i;
            float dist;

            // 근처에 내 장군이 있는지
            List<BattleUnit> generalList = player.BattleRoom.GetGeneralList(player.uid);
            for (i = 0; i < generalList.Count; ++i)
            {
                dist = NkUtil.Distance2DFromVec3(generalList[i].CenterPos, targetPos);
                if (dist < 5)
                {
                    break;
                }
            }

            if (i < generalList.Count)
            {
                int cellCount = 0;
                List<BattleUnit> riceList = player.BattleRoom.GetDecoUnitList();
                for (i = 0; i < riceList.Count; ++i)
                {
                    dist = NkUtil.Distance2DFromVec3(riceList[i].CenterPos, targetPos);
                    if (dist < Dist_PivotArea)
                    {
                        ++cellCount;
                    }
                }

                if (cellCount < 7)
                {
                    multiList.RemoveAt(multiList.Count - 1); // 지을 수 없으니깐 탈락
                    ++tryCnt;
                    return;
                }

                // 지어라!
                MultiBuilding multi = multiBuilding.Dequeue();
                // makeList and makeSpace are read with the same index, so MULTI must give them
                // equal lengths.
                for (i = 0; i < multi.makeList.Count; ++i)
                {
                    makeBuilding make = new makeBuilding(multi.makeList[i], multi.makeSpace[i], eMakeAreaType.MULTI);
                    make.targetPosX = (int)target.pos.x;
                    make.targetPosY = (int)target.pos.z;

                    makeBuildingList.Add(make);
                }
                multiList.RemoveAt(multiList.Count - 1);
                tryCnt = 0;
                return;
            }
            else // 빨리 보내!
            {
                List<BattleUnit> unitList = player.GetGeneralList();

                if (unitList.Count > 0)
                {
                    for (i = 0; i < unitList.Count; ++i)
                    {
                        // Only a live general with no living target, no standing targetingPosition
                        // and an Idle or Move state is sent, and only the first one found.
                        if (
                            (GameDef.IsTargetLive(unitList[i])) &&
                            (unitList[i].IsTargetDead(unitList[i].Target) == true) &&
                            unitList[i].targetingPosition == Vector3.zero
                            )
                        {
                            if (unitList[i].State == BattleUnit.eState.Idle || unitList[i].State == BattleUnit.eState.Move)
                            {
                                GeneralMove(unitList[i], targetPos);
                                break;
                            }
                        }
                    }
                }
                ++tryCnt;
                return;
            }
        }

        private List<BeAttackInfo> victimList;
        private float lastGuardTime = 0f;

        /// <summary>
        /// Records where an invader was seen. A report within 15 of a known spot adds 1 to its
        /// score. Otherwise a new spot starts at 10, which gives two CpuGuard ticks of response: 10
        /// becomes 5, then 0, then the spot is removed.
        /// </summary>
        public void CpuBeAttack(BattleUnit invader)
        {
            // 어떠 사건이 일어난 곳의 근처에 해당 사건이 기록된 장소가 있으면 scora만 증가 시킨다.
            int i;
            for (i = 0; i < victimList.Count; ++i)
            {
                float dist = NkUtil.Distance2DFromVec3(invader.CenterPos, victimList[i].pos);
                if (dist < 15)
                {
                    ++victimList[i].score;
                    break;
                }
            }

            if (i == victimList.Count)
            {
                victimList.Add(new BeAttackInfo(invader.CenterPos, 10));
            }
        }

        /// <summary>
        /// Once per second, each spot with a positive score loses 5 and sends the first idle
        /// general with no target to path there. A spot whose score has reached 0 or below is
        /// removed.
        /// </summary>
        private void CpuGuard()
        {
            if (victimList.Count == 0)
            {
                return;
            }
            if (lastGuardTime > elapsedTime)
            {
                return;
            }
            lastGuardTime = elapsedTime + 1f;

            for (int i = 0; i < victimList.Count; ++i)
            {
                if (victimList[i].score > 0)
                {
                    // 점수는 계속 깍인다.
                    victimList[i].score -= 5;

                    // 장군 중에서 노는 놈 찾아서 보낸다.
                    List<BattleUnit> generalList = player.GetGeneralList();
                    for (int j = 0; j < generalList.Count; ++j)
                    {
                        if (generalList[j].Target == null && generalList[j].State == BattleUnit.eState.Idle)
                        {
                            generalList[j].RequestPathFind(victimList[i].pos, true);
                            break;
                        }
                    }
                }
                else
                {
                    victimList.Remove(victimList[i]);
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns the live resource-object deco unit closest to pivotPos by Manhattan distance, or
        /// null when there is none. GetBuildingTargetPos uses it to anchor farms.
        /// </summary>
        private BattleUnit GetNearRicePos(Vector3 pivotPos)
        {
            List<BattleUnit> decoUnitList = player.BattleRoom.GetDecoUnitList();

            BattleUnit selectedUnit = null;
            float minDist = 1000000.0f;

            for (int i = 0; i < decoUnitList.Count; ++i)
            {
                BattleUnit decoUnit = decoUnitList[i];

                if (GameDef.IsTargetLive(decoUnit) && GameDef.IsResourceObject(decoUnit.Kind))
                {
                    float dist = NkUtil.Distance2DFromVec3_Manhattan(decoUnit.CenterPos, pivotPos);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        selectedUnit = decoUnit;
                    }
                }
            }

            return selectedUnit;
        }

        /// <summary>
        /// Looks for a live soldier far from startLocation by comparing squared distances. A
        /// candidate that is farther, or within 3 squared units of the current best, replaces it
        /// only on a draw above 50, unless nothing is chosen yet. The result is therefore a random
        /// pick among the far soldiers rather than strictly the farthest one.
        /// </summary>
        private BattleUnit GetFarUnitPos()
        {
            List<BattleUnit> unitList = player.BattleRoom.GetUserUnitList(player.uid);

            BattleUnit selectedUnit = null;
            float maxDistSquare = 0.0f;

            // 가장 멀리 있는 유닛
            for (int i = 0; i < unitList.Count; ++i)
            {
                if (unitList[i].Dead == false && GameDef.IsSoldier(unitList[i].Kind))
                {
                    float distSquare = (unitList[i].CenterPos.x - player.startLocation.x) * (unitList[i].CenterPos.x - player.startLocation.x) +
                        (unitList[i].CenterPos.z - player.startLocation.y) * (unitList[i].CenterPos.z - player.startLocation.y);

                    if (distSquare > maxDistSquare || Mathf.Abs(distSquare - maxDistSquare) < 3.0f)
                    {
                        if (player.BattleRoom.simRandom.Range(0, 100) > 50 || (selectedUnit == null))
                        {
                            maxDistSquare = distSquare;
                            selectedUnit = unitList[i];
                        }
                    }
                }
            }

            return selectedUnit;
        }

        /// <summary>
        /// Any unit of this player can be chosen, whatever its type or state. Null for an empty
        /// list leaves the FOWARD and RANDOM targets at -1.
        /// </summary>
        private BattleUnit GetRandomUnit()
        {
            List<BattleUnit> unitList = player.BattleRoom.GetUserUnitList(player.uid);
            if (unitList.Count == 0)
            {
                return null;
            }
            int pos = player.BattleRoom.simRandom.Range(0, (unitList.Count - 1));
            BattleUnit unit = unitList[pos];
            return unit;
        }

        /// <summary>
        /// Starts from the map centre. If the palace is alive, it asks the palace for a path to the
        /// centre and takes the first waypoint more than 14 from the palace. The result is the
        /// point 15 units from the palace along that direction; for a palace at (10,0,10) and a
        /// waypoint at (30,0,10) that is (25,0,10). A dead palace returns the centre itself.
        /// </summary>
        private Vector3 GetHomeFowardPos()
        {
            int homeX, homeY;
            player.BattleRoom.CellManager.GetMapCenter(out homeX, out homeY);
            Vector3 targetPos = new Vector3(homeX, 0, homeY);

            BattleUnit target = player.playerPalace;

            if ((GameDef.IsTargetDead(target) == true))
            {
                return targetPos;
            }

            target.GetTargetPath(targetPos);
            for (int i = 0; i < target.targetPath.Count; ++i)
            {
                float dist = NkUtil.Distance2DFromVec3(target.CenterPos, target.targetPath[i]);
                if (dist > 14)
                {
                    targetPos = target.targetPath[i];
                    break;
                }
            }

            Vector3 newPos = targetPos;

            newPos = (newPos - player.playerPalace.CenterPos).normalized * 15 + player.playerPalace.CenterPos;

            return newPos;
        }

        /// <summary>
        /// Returns -1, -1 when no target is found, which makes CpuMakeBuilding drop the request. It
        /// also sets blockFunc for the board preparation in CpuMakeBuilding.
        /// </summary>
        private void GetBuildingTargetPos(makeBuilding build, out int targetPosX, out int targetPosY)
        {
            targetPosX = targetPosY = -1;

            // Resource farms are anchored on the nearest live resource deco unit and switched to
            // RICE. Because the request object itself is changed, a later call for the same
            // request no longer sees MULTI and searches from startLocation.
            if (GameDef.IsResourceFarm(build.buildingKind))
            {
                Vector3 pos = new Vector3(player.startLocation.x, 0, player.startLocation.y);
                if (build.buildType == eMakeAreaType.MULTI)
                {
                    pos = new Vector3(build.targetPosX, 0, build.targetPosY);
                }

                BattleUnit rice = GetNearRicePos(pos);
                if (GameDef.IsTargetLive(rice))
                {
                    build.targetPosX = (int)rice.CenterPos.x;
                    build.targetPosY = (int)rice.CenterPos.z;
                }
                else
                {
                    build.targetPosX = build.targetPosY = -1;
                    return;
                }

                build.buildType = eMakeAreaType.RICE;
            }

            if (build.buildType == eMakeAreaType.HOME)
            {
                targetPosX = (int)player.startLocation.x;
                targetPosY = (int)player.startLocation.y;
                blockFunc = player.BattleRoom.CellManager.IsBlockCell;
            }
            else if (build.buildType == eMakeAreaType.FOWARD)
            {
                BattleUnit target = GetFarUnitPos();
                if (target != null)
                {
                    targetPosX = (int)target.CenterPos.x;
                    targetPosY = (int)target.CenterPos.z;
                }
                blockFunc = player.BattleRoom.CellManager.IsBlockCell;
            }
            else if (build.buildType == eMakeAreaType.RANDOM)
            {
                BattleUnit target = GetRandomUnit();
                if (target != null)
                {
                    targetPosX = (int)target.CenterPos.x;
                    targetPosY = (int)target.CenterPos.z;
                }
                blockFunc = player.BattleRoom.CellManager.IsBlockCell;
            }
            else if (build.buildType == eMakeAreaType.HOMEFOWARD)
            {
                Vector3 pos = GetHomeFowardPos();
                targetPosX = (int)pos.x;
                targetPosY = (int)pos.z;
                blockFunc = player.BattleRoom.CellManager.IsBlockCell;
            }
            else if (build.buildType == eMakeAreaType.CENTER)
            {
                player.BattleRoom.CellManager.GetMapCenter(out targetPosX, out targetPosY);
                blockFunc = player.BattleRoom.CellManager.IsBlockCell;
            }
            else if (build.buildType == eMakeAreaType.MULTI)
            {
                targetPosX = build.targetPosX;
                targetPosY = build.targetPosY;
                blockFunc = player.BattleRoom.CellManager.IsBlockCell;
            }
            else if (build.buildType == eMakeAreaType.RICE)
            {
                // Snaps the target to the position of a live deco unit of any kind, keeping the
                // candidate for which SyncData.IsT1OverT2(minDist, dist) holds.
                List<BattleUnit> decoList = player.BattleRoom.GetDecoUnitList();

                targetPosX = build.targetPosX;
                targetPosY = build.targetPosY;
                blockFunc = player.BattleRoom.CellManager.IsBlockCell;
                Vector3 targetPos = new Vector3(targetPosX, 0, targetPosY);

                float minDist = 10000000.0f;
                for (int i = 0; i < decoList.Count; ++i)
                {
                    if (GameDef.IsTargetDead(decoList[i]) == true)
                    {
                        continue;
                    }
                    float dist = NkUtil.Distance2DFromVec3(targetPos, decoList[i].Pos);
                    if (SyncData.IsT1OverT2(minDist, dist) == true)
                    {
                        minDist = dist;
                        targetPosX = (int)decoList[i].Pos.x;
                        targetPosY = (int)decoList[i].Pos.z;
                    }
                }
            }
        }

        /// <summary>
        /// End of the aggro window set by ATTACK_TARGET or ATTACK_ALL.
        /// </summary>
        private float attackTime = 0.0f;

        /// <summary>
        /// Once the window has passed, cpuAttackAggro is reset to 0 on every Update.
        /// </summary>
        private void CpuAttack()
        {
            if (attackTime > elapsedTime)
            {
                return;
            }
            player.cpuAttackAggro = 0;
        }

        /// <summary>
        /// Scores every expansion spot whose resource deco unit is alive and appends a MultiPoint
        /// for each. Worked example with a map size of 100 (diagonal 141), 8 resources (+40), no
        /// nearby buildings, own start 60 away with 2 players (+81) and one enemy start 100 away
        /// (-41): the score is 80.
        /// </summary>
        private void CpuMultiCheck()
        {
            List<SimBattleRoom.MultiPos> multiArea = player.BattleRoom.GetMultiPos();
            List<long> userIdList = player.BattleRoom.GetPlayerIdList();

            // Removes uid -1 so that it is not scored as a player and does not count in the
            // player-count factor.
            userIdList.Remove(-1);

            int index = 0;
            int player_index = 0;
            int unit_index = 0;

            for (index = 0; index < multiArea.Count; ++index)
            {
                // 놓을 수 없는 자리는 건너 뛰어요
                if (GameDef.IsTargetDead(multiArea[index].rice) == true)
                {
                    continue;
                }

                float dist;
                BattleUnit rice = multiArea[index].rice;
                int score = (multiArea[index].riceCnt * 5);

                // 가까이에 건물이 있나요
                for (player_index = 0; player_index < userIdList.Count; player_index++)
                {
                    List<BattleUnit> buildList = player.BattleRoom.GetPlayer(userIdList[player_index]).GetBuildingList();
                    for (unit_index = 0; unit_index < buildList.Count; unit_index++)
                    {
                        if (buildList[unit_index].UnitType != GameDef.eUnitType.Building &&
                            buildList[unit_index].Dead == false)
                        {
                            continue;
                        }
                        // Each counted unit within Dist_PivotArea of the spot costs 50, which
                        // outweighs 10 resources.
                        dist = NkUtil.Distance2DFromVec3(buildList[unit_index].CenterPos, multiArea[index].pos);
                        if (dist < Dist_PivotArea)
                        {
                            score -= 50;
                        }
                    }
                }

                // 중심에 가까이 있음
                float halfSize = player.BattleRoom.NavService.GetSize();
                // Turns GetSize into the diagonal of a square of that side, floored to a whole
                // number, so a spot at the far corner scores near zero on the closeness term.
                halfSize = (int)System.Math.Sqrt(halfSize * halfSize + halfSize * halfSize);
                dist = Vector2.Distance(player.startLocation, new Vector2(multiArea[index].pos.x, multiArea[index].pos.z));
                score += (int)((halfSize - dist) * userIdList.Count / 2);

                for (player_index = 0; player_index < userIdList.Count; player_index++)
                {
                    BattlePlayer t = player.BattleRoom.GetPlayer(userIdList[player_index]);
                    if (t.teamID == player.teamID)
                    {
                        continue;
                    }

                    // 적들이 가깝게 있는 경우 기피합니다
                    dist = Vector2.Distance(t.startLocation, new Vector2(multiArea[index].pos.x, multiArea[index].pos.z));
                    // Only players on other teams reduce the score, and the closer their start is
                    // to the spot, the more they take off.
                    score -= (int)(halfSize - dist);
                }

                MultiPoint point = new MultiPoint();
                point.pos = multiArea[index].pos;
                point.score = score;
                multiList.Add(point);
            }

            if (multiList.Count > 0)
            {
                multiList.Sort();
            }
        }

        private float lastAutoFarmTime = 0f;
        private int extra_capacity = -1000000;

        /// <summary>
        /// Every 3.2 seconds it compares free capacity with extra_capacity. Free capacity is total
        /// capacity plus the capacity of queued kind 0 and kind 15 requests, minus the space in
        /// use. With capacity 40, space 36 and a threshold of 5, free capacity 4 queues a kind 0
        /// building at HOME. Counting queued requests stops the next pass from queuing another one,
        /// since a Farm_Capacity of 10 makes it 14.
        /// </summary>
        private void CpuAutoFarm()
        {
            if (lastAutoFarmTime + 3.2f > elapsedTime)
            {
                return;
            }
            lastAutoFarmTime = elapsedTime;

            BaseTable.NrTablePVPFarm farm = NrTSingleton<BaseTable.TablePVPFarm>.Instance.Get();
            int totalSpace = player.GetTotalUnitSpace();
            int totalCapa = player.GetTotalMaxCapacity();

            for (int j = 0; j < makeBuildingList.Count; ++j)
            {
                if (makeBuildingList[j].buildingKind == 0)
                {
                    totalCapa += farm.Farm_Capacity;
                }
                else if (makeBuildingList[j].buildingKind == 15)
                {
                    totalCapa += farm.Palace_Capacity;
                }
            }

            // The default threshold of -1000000 keeps this false until AUTO_FARM sets one. No
            // building is added once total capacity reaches MaxCapacity.
            if (totalCapa - totalSpace <= extra_capacity && totalCapa < player.MaxCapacity)
            {
                makeBuilding build = new makeBuilding(0, 1, eMakeAreaType.HOME);
                makeBuildingList.Add(build);
            }
        }

        private float lastMinimumTime = 0f;

        /// <summary>
        /// Every 2.7 seconds each floor is checked against the units alive and waiting. A kind
        /// below its floor is queued: generals as a HOME request in makeBuildingList with spacing
        /// 2, other kinds through CpuMakeUnitCheck with rate 100.
        /// </summary>
        private void CpuMinimum()
        {
            if (lastMinimumTime + 2.7f > elapsedTime)
            {
                return;
            }
            lastMinimumTime = elapsedTime;

            for (int j = 0; j < minimumUnitList.Count; ++j)
            {
                BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(player.BattleRoom.Type);
                BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(minimumUnitList[j].unitKind, infoType);
                if (minimumUnitList[j].capaNum < 1)
                {
                    float totalUnitCapa = player.GetMaxCapacity();
                    // Share example with floating-point division: floor 0.2, 3 alive, 1 waiting,
                    // plus one, at space 2, is 10 out of a capacity of 100, which is 0.1, so one
                    // more is queued.
                    float makerUnitCapa = ((player.GetUnitCount(minimumUnitList[j].unitKind) + player.GetWaitUnitCount(minimumUnitList[j].unitKind) + 1) * unitInfo.Space);
                    makerUnitCapa /= totalUnitCapa;
                    if (makerUnitCapa >= minimumUnitList[j].capaNum)
                    {
                        continue;
                    }
                }
                else
                {
                    if (player.GetUnitCount(minimumUnitList[j].unitKind) + player.GetWaitUnitCount(minimumUnitList[j].unitKind) >= minimumUnitList[j].capaNum)
                    {
                        continue;
                    }
                }
                if (unitInfo.Type == (int)GameDef.eUnitType.General)
                {
                    makeBuilding build = new makeBuilding(minimumUnitList[j].unitKind, 2, eMakeAreaType.HOME);
                    makeBuildingList.Add(build);
                }
                else
                {
                    CpuMakeUnitCheck(minimumUnitList[j].unitKind, minimumUnitList[j].requireKind, 100);
                }
            }
        }

        private float lastUpgradeTime = 0f;

        /// <summary>
        /// Every 2 seconds it tries to issue each pending research. A missing required building is
        /// queued first. Per-building techs (upgrade_common 0) pick a building and wait for its
        /// prerequisite tech. Common techs also wait on affordability and their prerequisite.
        /// Orders go straight to BattleRoom.AddWaitUnit rather than through a logic message.
        /// Removal uses i-- so the next entry is not skipped.
        /// </summary>
        private void CpuUpgrade()
        {
            if (upgradeList.Count == 0)
            {
                return;
            }
            if (lastUpgradeTime + 2.0f > elapsedTime)
            {
                return;
            }
            lastUpgradeTime = elapsedTime;

            for (int i = 0; i < upgradeList.Count; i++)
            {
                BaseTable.NrPvpTech pvpTech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(upgradeList[i].techKind, player.BattleRoom.Type);

                // 업그레이드가 필요한 건물이 없으면
                if (pvpTech.require_building_kind > 0 && player.GetUnitCount(pvpTech.require_building_kind) == 0)
                {
                    // The required building is requested once at HOME. The option stays queued and
                    // is retried after the building exists.
                    int j;
                    for (j = 0; j < makeBuildingList.Count; ++j)
                    {
                        if (makeBuildingList[j].buildingKind == pvpTech.require_building_kind)
                        {
                            break;
                        }
                    }
                    if (j >= makeBuildingList.Count)
                    {
                        MAKEBUILDING(pvpTech.require_building_kind, 1, eMakeAreaType.HOME);
                    }
                }
                else if (pvpTech.upgrade_common == 0)
                {
                    if (upgradeList[i].selBuilding == null)
                    {
                        // Among buildings of the required kind that are neither researching nor
                        // done with this tech, it keeps the one with the highest extraValue. The
                        // choice is stored, so later passes reuse it.
                        BattleUnit selectBuilding = null;
                        int selectExtra = -1;

                        List<BattleUnit> buildingList = player.GetBuildingList();
                        for (int j = 0; j < buildingList.Count; ++j)
                        {
                            if ((player.upgrade_time.ContainsKey((int)buildingList[j].ID) && player.upgrade_time[(int)buildingList[j].ID].ContainsKey(upgradeList[i].techKind)))
                            {
                                continue;
                            }
                            if (buildingList[j].Kind == pvpTech.require_building_kind)
                            {
                                if (buildingList[j].upgradeComplete.ContainsKey(upgradeList[i].techKind) == false || buildingList[j].upgradeComplete[upgradeList[i].techKind] == false)
                                {
                                    if (selectExtra < buildingList[j].extraValue)
                                    {
                                        selectExtra = buildingList[j].extraValue;
                                        selectBuilding = buildingList[j];
                                    }
                                }
                            }
                        }

                        if (GameDef.IsTargetDead(selectBuilding))
                        {
                            continue;
                        }
                        upgradeList[i].selBuilding = selectBuilding;
                    }

                    if (GameDef.IsTargetDead(upgradeList[i].selBuilding))
                    {
                        continue;
                    }
                    BattleUnit useBuilding = upgradeList[i].selBuilding;

                    // use_upgrade_kind 비용
                    if (pvpTech.require_tech_kind > 0)
                    {
                        // 선행업그레이드가 없으면
                        if (useBuilding.upgradeComplete.ContainsKey(pvpTech.require_tech_kind) == false ||
                            useBuilding.upgradeComplete[pvpTech.require_tech_kind] == false)
                        {
                            // 재귀
                            UPGRADE(pvpTech.require_tech_kind, useBuilding);
                            // The prerequisite is queued against the same building, and this
                            // option waits for it.
                            continue;
                        }
                    }

                    // 이미 업그레이드를 하고 있으면
                    if (player.upgrade_time.ContainsKey((int)useBuilding.ID) && player.upgrade_time[(int)useBuilding.ID].ContainsKey(upgradeList[i].techKind))
                    {
                        continue;
                    }

                    // 대기유닛이 있으면 리턴
                    if (useBuilding.Barrack_MakeUnitTime >= 0)
                    {
                        // Research is not started while the building has a wait unit; a negative
                        // Barrack_MakeUnitTime means free.
                        continue;
                    }

                    if (useBuilding.upgradeComplete.ContainsKey(upgradeList[i].techKind) == false ||
                        useBuilding.upgradeComplete[upgradeList[i].techKind] == false)
                    {
                        player.BattleRoom.AddWaitUnit(useBuilding.ID, upgradeList[i].techKind, 1, -1);
                        upgradingList.Add(upgradeList[i]);
                    }
                    // The option leaves upgradeList whether or not it was issued, so a tech
                    // already complete on that building is dropped.
                    upgradeList.RemoveAt(i--);
                }
                else
                {
                    // 이미 업그레이드 중이면
                    if (player.upgrade_common.ContainsKey(upgradeList[i].techKind))
                    {
                        continue;
                    }

                    if (pvpTech.upgrade_amount > 0)
                    {
                        // 자원이 없으면 리턴
                        if (pvpTech.upgrade_amount > player.GetAmount())
                        {
                            continue;
                        }
                    }

                    // 선행업그레이드가 없으면
                    if (pvpTech.require_tech_kind > 0)
                    {
                        // 선행업그레이드가 없으면
                        if (player.upgrade_IsComplete.ContainsKey(pvpTech.require_tech_kind) == false ||
                            player.upgrade_IsComplete[pvpTech.require_tech_kind] == false)
                        {
                            // 기존 선행 업그레이드 리스트에 있으면 대기
                            int j;
                            // The prerequisite is queued only when it is not already pending, so
                            // repeated passes do not duplicate it.
                            for (j = 0; j < upgradeList.Count; ++j)
                            {
                                if (upgradeList[j].techKind == pvpTech.require_tech_kind)
                                {
                                    break;
                                }
                            }
                            if (j == upgradeList.Count)
                            {
                                UPGRADE(pvpTech.require_tech_kind, null);
                            }
                            continue;
                        }
                    }

                    List<BattleUnit> buildingList = player.GetBuildingList();
                    // A common tech is issued at the first live, free building of the required
                    // kind that is not already researching it, and that building is recorded.
                    for (int j = 0; j < buildingList.Count; ++j)
                    {
                        if (buildingList[j].Kind != pvpTech.require_building_kind)
                        {
                            continue;
                        }
                        if (GameDef.IsTargetDead(buildingList[j]))
                        {
                            continue;
                        }
                        if (player.upgrade_time.ContainsKey((int)buildingList[j].ID) && player.upgrade_time[(int)buildingList[j].ID].ContainsKey(upgradeList[i].techKind) == true)
                        {
                            continue;
                        }
                        if (buildingList[j].Barrack_MakeUnitTime >= 0)
                        {
                            continue;
                        }

                        player.BattleRoom.AddWaitUnit(buildingList[j].ID, upgradeList[i].techKind, 1, -1);

                        upgradeList[i].selBuilding = buildingList[j];
                        upgradingList.Add(upgradeList[i]);
                        upgradeList.RemoveAt(i--);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Callback when research finishes: removes the entries matching both the tech kind and the
        /// building from upgradingList.
        /// </summary>
        public void CpuUpgradeComplete(int techKind, BattleUnit building)
        {
            for (int i = 0; i < upgradingList.Count; ++i)
            {
                if (upgradingList[i].techKind == techKind && upgradingList[i].selBuilding == building)
                {
                    upgradingList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// A zero position is ignored; the attack helpers return Vector3.zero when they find no
        /// target. GetSelectRandomGeneral chooses the generals, and every unit of kinds 1027, 1050
        /// and 1016 is added and moved with them.
        /// </summary>
        public void GeneralMove(int generalNum, Vector3 _pos)
        {
            if (_pos == Vector3.zero)
            {
                return;
            }

            List<BattleUnit> unitList = player.GetSelectRandomGeneral(generalNum);

            // 마차나 유희군, CPU 비행선과 같이 필수 병사는 항상 따라다닌다
            List<BattleUnit> totalList = player.GetUnitList();
            for( int i = 0; i < totalList.Count; ++i )
            {
                if (totalList[i].Kind == 1027 ||
                    totalList[i].Kind == 1050 ||
                    totalList[i].Kind == 1016)
                {
                    unitList.Add(totalList[i]);
                }
            }

            for (int i = 0; i < unitList.Count; ++i)
            {
                GeneralMove(unitList[i], _pos);
            }

            if (player.BattleRoom.simulator.FrameHashLogger.active == true)
            {
                string str = string.Format("[GeneralMove: UID:{0} MoveNum:{1} Pos:({2})]", player.uid, unitList.Count, _pos);
                player.BattleRoom.simulator.FrameHashLogger.Log(player.BattleRoom.SimFrame, player.BattleRoom.ElapsedTime, str);
            }
        }

        // 병력 명령 nmsg_0310
        public void GeneralMove(BattleUnit general, Vector3 _pos)
        {
            // Only a general that neither has a vehicle target nor is aboard one is stopped,
            // re-pathed and offered a dropship. targetingPosition is recorded either way, which
            // marks the general as busy for CpuMulti and CpuAutoReturn.
            if (GameDef.IsTargetDead(general.vehicleTarget) &&
                GameDef.IsTargetDead(general.isGetOnVehicle) )
            {
                general.ResetCallSoldier();
                general.Stop();
                general.RequestPathFind(_pos, true);
                DropShipMove(general, _pos, 8.0f);
            }

            general.targetingPosition = _pos;
            general.lastTargetingPosition = _pos;
        }

        /// <summary>
        /// Returns true when a dropship is assigned. It does nothing when dropships are off, when
        /// the unit is dead or has a live target, or when it attacked within the last 4 seconds.
        /// After a roll below dropshipRate, it takes the first live dropship of the nation's kind
        /// that has no live aggro unit and empty reserve and ride lists. It points that ship at the
        /// unit and sets the drop-off position.
        /// </summary>
        private bool DropShipMove(BattleUnit moveTarget, Vector3 _targetPos, float goalRadious)
        {
            if ((dropshipRate <= 0) 
                || GameDef.IsTargetDead(moveTarget)
                || GameDef.IsTargetLive(moveTarget.Target)
                || (moveTarget.lastAttackTime + 4f > elapsedTime))
            {
                return false;
            }

            int randVal = player.BattleRoom.simRandom.Range(0, 99);
            if( dropshipRate > randVal )
            {
                int dropshipKind = GameDef.GetDropshipKind(player.Nation);
                List<BattleUnit> mechanicList = player.GetMechanicList();
                int index = 0;
                for( index = 0; index < mechanicList.Count; ++index )
                {
                    if( (mechanicList[index].Kind != dropshipKind) ||
                        GameDef.IsTargetDead(mechanicList[index]) ||
                        GameDef.IsTargetLive(mechanicList[index].targetAggroUnit) ||
                        mechanicList[index].vehicleReserve == null ||
                        mechanicList[index].vehicleReserve.Count > 0 ||
                        mechanicList[index].vehicleRide == null ||
                        mechanicList[index].vehicleRide.Count > 0 )
                    {
                        continue;
                    }
                    break;
                }

                if( index < mechanicList.Count )
                {
                    mechanicList[index].targetAggroUnit = moveTarget;
                    mechanicList[index].vehicleGetOffPos = _targetPos;
                    return true;
                }
            }

            return false;
        }

        /// 병사 명령 nmsg_0311
        public void SoldierMove(int soldierNum, Vector3 _pos)
        {
            // Moves the first soldierNum fighting soldiers in list order. CpuAutoAttack passes
            // autoAttack_UnitSpace here, so that number is used as a head count.
            List<BattleUnit> soldierList = player.GetSoldierList();
            for (int i = 0; (i < soldierList.Count && soldierNum > 0); ++i)
            {
                if (GameDef.IsCanFightUnit(soldierList[i].Kind))
                {
                    soldierList[i].ResetCallSoldier();
                    soldierList[i].Stop();
                    soldierList[i].targetingPosition = _pos;
                    soldierList[i].lastTargetingPosition = _pos;
                    soldierList[i].RequestPathFind(_pos, true);
                    --soldierNum;
                }
            }
        }

        private float lastReturnTime = 0f;

        /// <summary>
        /// Every 5 seconds, a live general that is Idle, not casting, not NonMove, has no
        /// targetingPosition and has not stopped, moved or attacked for autoReturn seconds is sent
        /// back when it is more than Dist_PivotArea from home.
        /// </summary>
        private void CpuAutoReturn()
        {
            if (autoReturn == 0)
            {
                return;
            }

            // A zero x means the home position is not known yet; CpuProcess fills it in later.
            if (player.startLocation.x == 0)
            {
                return;
            }

            if (lastReturnTime > elapsedTime)
            {
                return;
            }
            lastReturnTime = elapsedTime + 5;

            List<BattleUnit> unitList = player.GetGeneralList();
            for (int i = 0; i < unitList.Count; ++i)
            {
                BattleUnit unit = unitList[i];
                if (GameDef.IsTargetLive(unit) == false)
                {
                    continue;
                }

                if ((unit.State != BattleUnit.eState.Idle) ||
                     (unit.Casting == true) ||
                     (unit.NonMove == true) ||
                     (unit.lastStopTime + autoReturn >= elapsedTime) ||
                     (unit.lastMoveTime + autoReturn >= elapsedTime) ||
                     (unit.lastAttackTime + autoReturn >= elapsedTime) ||
                     unit.targetingPosition != Vector3.zero
                    )
                {
                    continue;
                }

                Vector3 homePos = new Vector3(player.startLocation.x, 0, player.startLocation.y);
                float dist = NkUtil.Distance2DFromVec3(homePos, unit.CenterPos);

                // 기지로 돌아가는 로직
                if (dist > Dist_PivotArea)
                {
                    // The destination is home plus a random offset of up to 10 on each axis, so
                    // returning generals do not stack on one point.
                    Vector3 vec3 = homePos;
                    vec3.x += player.BattleRoom.simRandom.Range(-10.0f, 10.0f);
                    vec3.z += player.BattleRoom.simRandom.Range(-10.0f, 10.0f);

                    unit.ResetCallSoldier();
                    unit.Stop();
                    unit.targetingPosition = Vector3.zero;
                    unit.RequestPathFind(vec3, true);
                    continue;
                }
            }
        }

        private float lastAttackTime = 0f;

        /// <summary>
        /// Every 5 seconds it checks whether the general count and the total unit space have
        /// reached the AUTO_ATTACK thresholds. When they have, the next check is pushed to
        /// autoAttack_Time seconds later. Option 0 attacks a home building, 1 the least defended
        /// building of the weakest enemy, 2 a random building of the weakest enemy, and any other
        /// value a random enemy building. Each uses 1000 as the general count.
        /// </summary>
        private void CpuAutoAttack()
        {
            if (autoAttack == false)
            {
                return;
            }

            if (lastAttackTime > elapsedTime)
            {
                return;
            }
            lastAttackTime = elapsedTime + 5;

            int totalGeneral = player.GetGeneralList().Count;
            int totalSpace = player.GetTotalUnitSpace();

            if (autoAttack_GeneralNum <= totalGeneral && autoAttack_UnitSpace <= totalSpace)
            {
                lastAttackTime = elapsedTime + autoAttack_Time;
                if (autoAttack_GeneralNum == 0)
                {
                    Vector3 pos = GetAllRandomEnemyAttackPosition();
                    SoldierMove(autoAttack_UnitSpace, pos);
                    return;
                }

                if (autoAttack_Option == 0)
                {
                    ATTACK_HOME(1000);
                }
                else if (autoAttack_Option == 1)
                {
                    ATTACK_WEEK(1000);
                }
                else if (autoAttack_Option == 2)
                {
                    ATTACK_WEEKPLAYER(1000);
                }
                else
                {
                    ATTACK_RANDOM(1000);
                }
            }
        }

        /// <summary>
        /// Picks a random enemy player, then a random building of kind 15, 0 or 46 among that
        /// player's buildings. Vector3.zero means no enemies or no such building.
        /// </summary>
        public Vector3 GetAllRandomEnemyAttackPosition()
        {
            List<BattlePlayer> enemyList = player.GetEnemyPlayerList();
            if (enemyList.Count == 0)
            {
                return Vector3.zero;
            }
            int selectPlayer = player.BattleRoom.simRandom.Range(0, (enemyList.Count - 1));
            List<BattleUnit> unitList = enemyList[selectPlayer].GetBuildingList();
            List<Vector3> posList = new List<Vector3>();
            for (int i = 0; i < unitList.Count; ++i)
            {
                if (unitList[i].Kind == 15 || unitList[i].Kind == 0 || unitList[i].Kind == 46)
                {
                    posList.Add(unitList[i].CenterPos);
                }
            }
            if (posList.Count == 0)
            {
                return Vector3.zero;
            }
            selectPlayer = player.BattleRoom.simRandom.Range(0, (posList.Count - 1));
            return posList[selectPlayer];
        }

        /// <summary>
        /// Same selection as GetAllRandomEnemyAttackPosition, but for the given enemy.
        /// </summary>
        public Vector3 GetRandomEnemyAttackPosition(BattlePlayer enemyPlayer)
        {
            List<BattleUnit> unitList = enemyPlayer.GetBuildingList();
            List<Vector3> posList = new List<Vector3>();

            for (int i = 0; i < unitList.Count; ++i)
            {
                if (unitList[i].Kind == 15 || unitList[i].Kind == 0 || unitList[i].Kind == 46)
                {
                    posList.Add(unitList[i].CenterPos);
                }
            }

            if (posList.Count == 0)
            {
                return Vector3.zero;
            }

            int selectIndex = player.BattleRoom.simRandom.Range(0, (posList.Count - 1));

            return posList[selectIndex];
        }

        /// <summary>
        /// Scores each kind 15, 0 or 46 building by the enemy-team units within 6 of it: 10 per
        /// general, 4 per mechanic, 1 per soldier and 8 per defense tower of another unit type. The
        /// lowest score wins and ties keep the earlier building. One general and three soldiers
        /// (13) lose to a lone tower (8). It returns zero when there is no candidate.
        /// </summary>
        public Vector3 GetWeekEnemyAttackPosition(BattlePlayer enemyPlayer)
        {
            List<BattleUnit> unitList = enemyPlayer.GetBuildingList();

            int minScore = 100000000;
            Vector3 weekPos = Vector3.zero;
            List<Vector3> posList = new List<Vector3>();
            for (int i = 0; i < unitList.Count; ++i)
            {
                if (unitList[i].Kind == 15 || unitList[i].Kind == 0 || unitList[i].Kind == 46)
                {
                    List<BattleUnit> aroundList = player.BattleRoom.GetUnitInDivideDist(unitList[i].CenterPos, 6.0f);

                    int tempScore = 0;
                    for (int j = 0; j < aroundList.Count; j++)
                    {
                        BattleUnit aroundUnit = aroundList[j];
                        if (aroundUnit.TeamID == enemyPlayer.teamID)
                        {
                            if (aroundUnit.UnitType == GameDef.eUnitType.General)
                            {
                                tempScore += 10;
                            }
                            else if (aroundUnit.UnitType == GameDef.eUnitType.Mechanic)
                            {
                                tempScore += 4;
                            }
                            else if (aroundUnit.UnitType == GameDef.eUnitType.Soldier)
                            {
                                tempScore += 1;
                            }
                            else if (GameDef.IsDefenseTower(aroundUnit.Kind))
                            {
                                tempScore += 8;
                            }
                        }
                    }

                    if (minScore > tempScore)
                    {
                        minScore = tempScore;
                        weekPos = unitList[i].CenterPos;
                    }
                }
            }
            return weekPos;
        }


        private float lastDemolishTime = 0f;

        /// <summary>
        /// Every 5 seconds it checks kind 46 and kind 0 buildings that are not Idle. One is
        /// demolished when its linkUnitList is not empty and none of the linked units is alive.
        /// </summary>
        private void CpuAutoDemolish()
        {
            if (autoDemolish == false)
            {
                return;
            }

            if (lastDemolishTime > elapsedTime)
            {
                return;
            }

            lastDemolishTime = elapsedTime + 5;

            List<BattleUnit> unitList = player.GetBuildingList();
            for (int i = 0; i < unitList.Count; ++i)
            {
                BattleUnit unit = unitList[i];
                if (GameDef.IsTargetDead(unit))
                {
                    continue;
                }

                // 건물 중에 원거리 자원 건설 건물만 대상
                if ((unit.Kind == 46) ||
                    (unit.Kind == 0))
                {
                    if (unit.State != BattleUnit.eState.Idle)
                    {
                        int j = 0;
                        for (j = 0; j < unit.linkUnitList.Count; ++j)
                        {
                            if (GameDef.IsTargetLive(unit.linkUnitList[j]))
                            {
                                break;
                            }
                        }

                        if (j == unit.linkUnitList.Count && unit.linkUnitList.Count > 0)
                        {
                            CpuDemolish(unit.ID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// endFrame is PVP_DEMOLISH_TIME seconds after the current frame. The constant's Value is
        /// cast to int before multiplying, so any fractional part is dropped. The removal message
        /// is stamped two frames ahead, and nothing is sent when the constant is missing.
        /// </summary>
        private void CpuDemolish(int targetID)
        {
            BaseTable.NrBattleConstant constant = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("PVP_DEMOLISH_TIME");
            if (constant == null)
            {
                return;
            }

            int endFrame = (int)constant.Value * GameDef.SIMULATOR_FPS + player.BattleRoom.SimFrame;

            player.BattleRoom.simulator.EnqueLogicMessage(new SimMsgBuildRemove(player.BattleRoom.SimFrame + 2, 0, endFrame, targetID));
        }

        /// <summary>
        /// Sets the flag read through IsAutoAngle.
        /// </summary>
        public void AUTO_ANGLE(bool setValue)
        {
            autoAngle = setValue;
        }

        private void CpuSpecialUpdate()
        {
        }

        /// <summary>
        /// Decides whether a unit may cast. A dead unit may not. Kind 1011 defers to the shared
        /// general004 decision, kind 15 to the palace flag, and every other kind may cast.
        /// </summary>
        public bool CpuMagicCheckCallBack(BattleUnit _unit)
        {
            if (GameDef.IsTargetDead(_unit))
            {
                return false;
            }

            if (_unit.Kind == 1011)
            {
                return Ai_CpuGeneral004(_unit);
            }
            if (_unit.Kind == 15)
            {
                return Ai_CpuPalace();
            }
            return true;
        }

        private bool Ai_CpuGeneral004(BattleUnit _general)
        {
            if (_general.Kind != 1011)
            {
                return false;
            }

            // Re-rolls only when SyncData.IsT1OverT2(elapsedTime, aiSpecial_general004_lastTime)
            // holds, then blocks the next re-roll for 5 seconds. In between, the previous decision
            // is returned.
            if (SyncData.IsT1OverT2(elapsedTime, aiSpecial_general004_lastTime) == true)
            {
                aiSpecial_general004_lastTime = elapsedTime + 5.0f;
                if (GameDef.IsTargetLive(_general) == true && _general.generalSoldiers != null)
                {
                    int soldierCount = _general.generalSoldiers.Count;
                    // No new roll is taken while the general has attacked within the last 3
                    // seconds; the decision carries over.
                    if (SyncData.IsT1OverT2(elapsedTime, _general.lastAttackTime + 3.0f) == true)
                    {
                        if (soldierCount >= aiSpecial_general004_Rate.Length)
                        {
                            soldierCount = aiSpecial_general004_Rate.Length - 1;
                        }

                        // With the default table, 5 or more soldiers give 4000 against a draw from
                        // Range(1, 10000), roughly four in ten, while 0 to 2 soldiers give 0.
                        int result = player.BattleRoom.simRandom.Range(1, 10000);
                        if (aiSpecial_general004_Rate[soldierCount] >= result)
                        {
                            aiSpecial_general004 = true;
                        }
                        else
                        {
                            aiSpecial_general004 = false;
                        }
                    }
                }
            }

            return aiSpecial_general004;
        }

        /// <summary>
        /// Returns the flag set by SPECIAL_PALACE.
        /// </summary>
        private bool Ai_CpuPalace()
        {
            if (aiSpecial_palace)
            {
                return true;
            }
            return false;
        }


        /// 아군 AI
        private void NONE(string param)
        {
        }

        /// 아군 AI
        private void AMOUNT_ADD(string param)
        {
            // Parses an integer and adds it to the player's amount; a negative value subtracts.
            int setAmount = Int32.Parse(param);
            player.AddAmount(setAmount);
        }

        /// <summary>
        /// Maps the script letters to area types. Any other string, including lowercase letters,
        /// yields ERROR.
        /// </summary>
        eMakeAreaType GetMakeAreaType(string _param)
        {
            if(_param == "H")
            {
                return eMakeAreaType.HOME;
            }
            else if(_param == "HF")
            {
                return eMakeAreaType.HOMEFOWARD;
            }
            else if(_param == "R")
            {
                return eMakeAreaType.RANDOM;
            }
            else if(_param == "F")
            {
                return eMakeAreaType.FOWARD;
            }
            else if(_param == "C")
            {
                return eMakeAreaType.CENTER;
            }
            else if(_param == "M")
            {
                return eMakeAreaType.MULTI;
            }
            return eMakeAreaType.ERROR;
        }

        /// <summary>
        /// Takes "kind/space/area", for example "12/2/H". An unknown area is only logged, and the
        /// request is still queued with ERROR, which GetBuildingTargetPos cannot place.
        /// </summary>
        private void MAKEBUILDING(string param)
        {
            string[] sz = param.Split('/');

            eMakeAreaType makeType = GetMakeAreaType(sz[2]);
            if(makeType == eMakeAreaType.ERROR)
            {
                MPLOG.LogError("파라미터 값이 잘못 넘어왔습니다. " + sz[2]);
            }
            MAKEBUILDING(Int32.Parse(sz[0]), Int32.Parse(sz[1]), makeType);
        }

        /// <summary>
        /// Kinds outside 0 to 999999 are ignored. Requests are appended without any duplicate
        /// check, so the same kind can be queued twice.
        /// </summary>
        public void MAKEBUILDING(int buildingKind, int buildSpace, eMakeAreaType buildType)
        {
            if (buildingKind < 0 || buildingKind >= 1000000)
            {
                return;
            }
            makeBuilding build = new makeBuilding(buildingKind, buildSpace, buildType);
            makeBuildingList.Add(build);
        }

        private void ATTACK_TARGET(string param)
        {
            // Seconds, parsed with the invariant culture so that "2.5" reads the same on every
            // machine.
            ATTACK_TARGET(float.Parse(param, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets aggro 1000 until elapsedTime plus attackTime. After that, CpuAttack sets it back to
        /// 0.
        /// </summary>
        public void ATTACK_TARGET(float attackTime)
        {
            player.cpuAttackAggro = 1000;
            // This overwrites the stored time, as ATTACK_ALL below does.
            this.attackTime = elapsedTime + attackTime;
        }

        private void ATTACK_ALL(string param)
        {
            ATTACK_ALL(float.Parse(param, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Same as ATTACK_TARGET with aggro 2000.
        /// </summary>
        public void ATTACK_ALL(float attackTime)
        {
            player.cpuAttackAggro = 2000;
            this.attackTime = elapsedTime + attackTime;
        }

        private void ATTACK_HOME(string param)
        {
            ATTACK_HOME(Int32.Parse(param));
        }

        /// <summary>
        /// Moves unitNum generals to a random kind 15 building of a random enemy. Nothing happens
        /// for 0, for no enemies or when that enemy has no such building.
        /// </summary>
        public void ATTACK_HOME(int unitNum)
        {
            if (unitNum == 0)
            {
                return;
            }

            List<BattlePlayer> enemyList = player.GetEnemyPlayerList();

            if (enemyList.Count == 0)
            {
                return;
            }
            int selectPlayer = player.BattleRoom.simRandom.Range(0, (enemyList.Count - 1));
            List<BattleUnit> unitList = enemyList[selectPlayer].GetBuildingList();
            int i;

            List<Vector3> posList = new List<Vector3>();
            for (i = 0; i < unitList.Count; ++i)
            {
                if (unitList[i].Kind == 15)
                {
                    posList.Add(unitList[i].CenterPos);
                }
            }

            if (posList.Count > 0)
            {
                selectPlayer = player.BattleRoom.simRandom.Range(0, (posList.Count - 1));
                GeneralMove(unitNum, posList[selectPlayer]);
            }
        }

        private void ATTACK_WEEK(string param)
        {
            ATTACK_WEEK(Int32.Parse(param));
        }

        /// <summary>
        /// Picks the enemy with the lowest total unit space plus 10 per general. For example, A
        /// with 30 space and 2 generals (50) loses to B with 45 space and none (45), so B is
        /// chosen. It then sends generals to B's least defended building. A zero position is
        /// dropped by GeneralMove.
        /// </summary>
        public void ATTACK_WEEK(int unitNum)
        {
            if (unitNum == 0)
            {
                return;
            }

            List<BattlePlayer> enemyList = player.GetEnemyPlayerList();
            if (enemyList.Count == 0)
            {
                return;
            }
            BattlePlayer selPlayer = null;

            int weekPlayerPoint = 100000000;

            for (int i = 0; i < enemyList.Count; ++i)
            {
                int playerWeekPoint = enemyList[i].GetTotalUnitSpace();
                playerWeekPoint += enemyList[i].GetGeneralList().Count * 10;
                if (weekPlayerPoint > playerWeekPoint)
                {
                    weekPlayerPoint = playerWeekPoint;
                    selPlayer = enemyList[i];
                }
            }

            if (selPlayer != null)
            {
                Vector3 attackPos = GetWeekEnemyAttackPosition(selPlayer);
                GeneralMove(unitNum, attackPos);
            }
        }

        private void ATTACK_WEEKPLAYER(string param)
        {
            ATTACK_WEEKPLAYER(Int32.Parse(param));
        }

        /// <summary>
        /// Same weakest-enemy choice as ATTACK_WEEK, then a random building from
        /// GetRandomEnemyAttackPosition.
        /// </summary>
        public void ATTACK_WEEKPLAYER(int unitNum)
        {
            if (unitNum == 0)
            {
                return;
            }

            List<BattlePlayer> enemyList = player.GetEnemyPlayerList();
            if (enemyList.Count == 0)
            {
                return;
            }
            BattlePlayer selPlayer = null;

            int weekPlayerPoint = 100000000;

            for (int i = 0; i < enemyList.Count; ++i)
            {
                int playerWeekPoint = enemyList[i].GetTotalUnitSpace();
                playerWeekPoint += enemyList[i].GetGeneralList().Count * 10;
                if (weekPlayerPoint > playerWeekPoint)
                {
                    weekPlayerPoint = playerWeekPoint;
                    selPlayer = enemyList[i];
                }
            }

            if (selPlayer != null)
            {
                Vector3 attackPos = GetRandomEnemyAttackPosition(selPlayer);
                GeneralMove(unitNum, attackPos);
            }
        }

        private void ATTACK_RANDOM(string param)
        {
            ATTACK_RANDOM(Int32.Parse(param));
        }

        /// <summary>
        /// Sends generals to a random building of a random enemy. Unlike the other attack commands,
        /// it skips the move itself when the position is zero.
        /// </summary>
        public void ATTACK_RANDOM(int unitNum)
        {
            if (unitNum == 0)
            {
                return;
            }

            Vector3 attackPos = GetAllRandomEnemyAttackPosition();
            if (attackPos != Vector3.zero)
            {
                GeneralMove(unitNum, attackPos);
            }
        }

        private void AUTO_ATTACK(string param)
        {
            string[] sz = param.Split('/');
            // Takes "generals/space/option/seconds"; all four fields are required.
            AUTO_ATTACK(Int32.Parse(sz[0]), Int32.Parse(sz[1]), Int32.Parse(sz[2]), float.Parse(sz[3], System.Globalization.CultureInfo.InvariantCulture));
        }

        public void AUTO_ATTACK(int generalNum, int unitSpace, int option, float time)
        {
            // A zero general count or unit space turns auto attack off and keeps the previous
            // thresholds.
            if (generalNum == 0 || unitSpace == 0)
            {
                autoAttack = false;
                return;
            }
            autoAttack = true;
            autoAttack_GeneralNum = generalNum;
            autoAttack_UnitSpace = unitSpace;
            autoAttack_Option = option;
            autoAttack_Time = time;
        }

        private void AUTO_RETURN(string param)
        {
            AUTO_RETURN(Int32.Parse(param));
        }

        /// <summary>
        /// Seconds of idleness before CpuAutoReturn acts; 0 turns it off.
        /// </summary>
        public void AUTO_RETURN(int usage)
        {
            autoReturn = usage;
        }

        /// <summary>
        /// Stores the parameter for replay by MULTI(). "0" or an empty string turns automatic
        /// expansion off.
        /// </summary>
        private void AUTO_MULTI(string param)
        {
            autoMultiParam = param;
            if (param == "0" || param == string.Empty)
            {
                autoMulti = false;
                return;
            }
            autoMulti = true;
        }

        private void MOVE_HOME(string param)
        {
            MOVE_HOME(Int32.Parse(param));
        }

        /// <summary>
        /// Sends generals to a random point within 10 of the start location on each axis. Before
        /// CpuProcess has found a home, the start location is zero, and the point is near the
        /// origin.
        /// </summary>
        public void MOVE_HOME(int unitNum)
        {
            if (unitNum == 0)
            {
                return;
            }
            Vector3 vec3 = new Vector3(player.startLocation.x, 0, player.startLocation.y);

            vec3.x += player.BattleRoom.simRandom.Range(-10.0f, 10.0f);
            vec3.z += player.BattleRoom.simRandom.Range(-10.0f, 10.0f);

            GeneralMove(unitNum, vec3);
        }

        private void MOVE_MULTI(string param)
        {
            MOVE_MULTI(Int32.Parse(param));
        }

        /// <summary>
        /// Sends generals to a random expansion spot from the room's list; nothing happens when the
        /// list is empty.
        /// </summary>
        public void MOVE_MULTI(int unitNum)
        {
            if (unitNum == 0)
            {
                return;
            }

            List<SimBattleRoom.MultiPos> multiArea = player.BattleRoom.GetMultiPos();
            if (multiArea.Count <= 0)
            {
                return;
            }
            int number = player.BattleRoom.simRandom.Range(0, (multiArea.Count - 1));
            GeneralMove(unitNum, multiArea[number].pos);
        }

        private void BUY_UNIT(string param)
        {
            string[] sz = param.Split('/');
            // Takes "building/unit/interval/rate". A new rule for a unit kind that already has one
            // replaces it, and its cooldown starts again from -999, so it is eligible on the next
            // pass.
            MakeUnit data = new MakeUnit(Int32.Parse(sz[0]), Int32.Parse(sz[1]), float.Parse(sz[2], System.Globalization.CultureInfo.InvariantCulture), Int32.Parse(sz[3]));
            if (data.makeUnitKind < 0 || data.makeUnitKind >= 1000000)
            {
                return;
            }
            if (makeUnitDic.ContainsKey(data.makeUnitKind))
            {
                makeUnitDic[data.makeUnitKind] = data;
            }
            else
            {
                makeUnitDic.Add(data.makeUnitKind, data);
            }
        }

        private void BUY_GENERAL(string param)
        {
            string[] sz = param.Split('/');
            // Takes "kind/interval/rate". It replaces the single-kind rule for the same general,
            // and list rules are never matched.
            MakeGeneral data = new MakeGeneral(Int32.Parse(sz[0]), float.Parse(sz[1], System.Globalization.CultureInfo.InvariantCulture), Int32.Parse(sz[2]));

            if (data.generalKind < 0 || data.generalKind >= 1000000)
            {
                return;
            }

            for (int i = 0; i < makeGeneralList.Count; ++i)
            {
                if (makeGeneralList[i].generalKind == data.generalKind)
                {
                    makeGeneralList[i] = data;
                    return;
                }
            }
            makeGeneralList.Add(data);
        }

        /// <summary>
        /// Code-facing form of BUY_GENERAL with the same range check and replacement.
        /// </summary>
        public void BUY_GENERAL(int generalKind, float time, int randomRate)
        {
            MakeGeneral data = new MakeGeneral(generalKind, time, randomRate);

            if (data.generalKind < 0 || data.generalKind >= 1000000)
            {
                return;
            }

            for (int i = 0; i < makeGeneralList.Count; ++i)
            {
                if (makeGeneralList[i].generalKind == data.generalKind)
                {
                    makeGeneralList[i] = data;
                    return;
                }
            }
            makeGeneralList.Add(data);
        }

        private void BUY_GENERAL_RANDOM(string param)
        {
            string[] sz = param.Split('/');
            // Takes "k1-k2-.../interval/rate" and builds a list rule from the kinds.
            string[] grand = sz[0].Split('-');

            List<int> kindList = new List<int>();
            for (int i = 0; i < grand.Length; ++i)
            {
                kindList.Add(Int32.Parse(grand[i]));
            }
            MakeGeneral data = new MakeGeneral(kindList, float.Parse(sz[1], System.Globalization.CultureInfo.InvariantCulture), Int32.Parse(sz[2]));

            // 리스트 내에서 같은 게 나오면, 그시점에서 바꾼다.
            for (int i = 0; i < makeGeneralList.Count; ++i)
            {
                if (makeGeneralList[i].generalKindList != null)
                {
                    List<int> list = makeGeneralList[i].generalKindList;
                    int check;
                    for (check = 0; check < list.Count && check < kindList.Count; ++check)
                    {
                        if (list[check] != kindList[check])
                        {
                            break;
                        }
                    }
                    // An existing list rule is replaced when it is a non-empty prefix of the new
                    // list. Existing [3,4] against new [3,4,5] gives check 2, equal to its count,
                    // so the rule is replaced. Existing [3,4,5] against new [3,4] stops at 2, so
                    // the new rule is appended.
                    if (check != 0 && check == list.Count)
                    {
                        makeGeneralList[i] = data;
                        return;
                    }
                }
            }
            makeGeneralList.Add(data);
        }

        private void AUTO_BUY_GENERAL(string param)
        {
            // Builds a list rule of every general kind for the player's nation, from the USEMAP
            // table in USEMAP rooms and the RTS table otherwise, with a 100 rate and the given
            // interval.
            float time = float.Parse(param, System.Globalization.CultureInfo.InvariantCulture);
            BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.RTS;
            if (player.BattleRoom.Type == SimBattleRoom.eType.USEMAP)
            {
                infoType = BaseTable.NrUnitInfoType.USEMAP;
            }

            List<int> kindList = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GeneralKindList(infoType, (int)player.Nation);
            MakeGeneral data = new MakeGeneral(kindList, time, 100);
            // 리스트 내에서 같은 게 나오면, 그시점에서 바꾼다.
            for (int i = 0; i < makeGeneralList.Count; ++i)
            {
                if (makeGeneralList[i].generalKindList != null)
                {
                    List<int> list = makeGeneralList[i].generalKindList;
                    int check;
                    for (check = 0; check < list.Count && check < kindList.Count; ++check)
                    {
                        if (list[check] != kindList[check])
                        {
                            break;
                        }
                    }
                    if (check != 0 && check == list.Count)
                    {
                        makeGeneralList[i] = data;
                        return;
                    }
                }
            }
            makeGeneralList.Add(data);
        }

        private void MULTI(string param)
        {
            // Takes kind/space pairs and needs an even number of fields. It enqueues the set and
            // rescores the spots. CpuMultiCheck appends to multiList, so each call adds another
            // scored entry for every live spot.
            string[] sz = param.Split('/');
            MultiBuilding multi = new MultiBuilding();
            for (int i = 0; i < sz.Length; i += 2)
            {
                multi.makeList.Add(Int32.Parse(sz[i]));
                multi.makeSpace.Add(Int32.Parse(sz[i + 1]));
            }
            multiBuilding.Enqueue(multi);
            CpuMultiCheck();
        }

        /// <summary>
        /// Replays the last AUTO_MULTI parameter while automatic expansion is on; it is meant to be
        /// called from outside the class.
        /// </summary>
        public void MULTI()
        {
            if (autoMulti == false)
            {
                return;
            }
            MULTI(autoMultiParam);
        }

        private void AUTO_FARM(string param)
        {
            // Free-capacity threshold for CpuAutoFarm; a farm is queued once free capacity falls
            // to this value or below.
            extra_capacity = int.Parse(param);
        }

        public float resource_advantage = 1.0f;

        private void ADVANTAGE(string param)
        {
            // Parsed with the invariant culture into the public resource_advantage field.
            resource_advantage = float.Parse(param, System.Globalization.CultureInfo.InvariantCulture);
        }

        private void MINIMUM(string param)
        {
            string[] sz = param.Split('/');
            // Takes "floor/building/unit", for example "0.25/7/3" for a quarter of capacity. A new
            // floor for the same unit kind replaces the old one.
            MinimumUnit data = new MinimumUnit(float.Parse(sz[0], System.Globalization.CultureInfo.InvariantCulture), Int32.Parse(sz[1]), Int32.Parse(sz[2]));
            int i;
            for (i = 0; i < minimumUnitList.Count; ++i)
            {
                if (minimumUnitList[i].unitKind == data.unitKind)
                {
                    minimumUnitList[i] = data;
                    break;
                }
            }

            if (i == minimumUnitList.Count)
            {
                minimumUnitList.Add(data);
            }
        }

        /// <summary>
        /// Code-facing form of MINIMUM with the same replace-or-append rule.
        /// </summary>
        public void MINIMUM(float capaNum, int requireKind, int unitKind)
        {
            MinimumUnit data = new MinimumUnit(capaNum, requireKind, unitKind);
            int i;
            for (i = 0; i < minimumUnitList.Count; ++i)
            {
                if (minimumUnitList[i].unitKind == data.unitKind)
                {
                    minimumUnitList[i] = data;
                    break;
                }
            }

            if (i == minimumUnitList.Count)
            {
                minimumUnitList.Add(data);
            }
        }

        // Cpu가 생산할 수 있는 총 병사 숫자 카운트
        private void MAXIMUM(string param)
        {
            // Takes "max/kind" and sets or replaces the cap. Building kinds are capped through
            // CpuMakeBuilding, and unit kinds through CpuMakeUnitCheck.
            string[] sz = param.Split('/');
            int maxCount = Int32.Parse(sz[0]);
            int unitKind = Int32.Parse(sz[1]);

            if (maximumUnitDic.ContainsKey(unitKind))
            {
                maximumUnitDic[unitKind] = maxCount;
            }
            else
            {
                maximumUnitDic.Add(unitKind, maxCount);
            }
        }

        private void UPGRADE(string param)
        {
            // A research order with no preset building; CpuUpgrade chooses one.
            int kind = Int32.Parse(param);
            UPGRADE(kind, null);
        }

        /// <summary>
        /// Appends without a duplicate check; CpuUpgrade itself guards only common-tech
        /// prerequisites against repeats.
        /// </summary>
        public void UPGRADE(int techKind, BattleUnit selBuilding)
        {
            upgradeList.Add(new UpgradeOption(techKind, selBuilding));
        }

        // 50 : 50퍼 자동제어
        private void AI_DROPSHIP(string param)
        {
            // Parses the percent used by DropShipMove; 0 or less turns dropships off.
            dropshipRate = Int32.Parse(param);
        }

        public void AI_DROPSHIP(int _dropshipRate)
        {
            dropshipRate = _dropshipRate;
        }

        private void LEVEL(string param)
        {
            // Takes kind/level pairs and needs an even number of fields. Each pair goes to
            // SetReinForceInfo at once, not when the event time is reached again.
            string[] sz = param.Split('/');
            for (int i = 0; i < sz.Length; i += 2)
            {
                int kind = Int32.Parse(sz[i]);
                int level = Int32.Parse(sz[i + 1]);
                player.SetReinForceInfo(kind, level);
            }
        }

        private void AUTO_ANGLE(string param)
        {
            // 0 turns auto angle off, and any other integer turns it on.
            int usage = Int32.Parse(param);
            AUTO_ANGLE(usage == 0 ? false : true);
        }

        // [CmdFunc/AI_BUYLIMIT]CPU가 병력(장군포함)을 구매할 때 '구매 한계치'를 설정한다.(RTS/SIEGE/RESEARCH 공통) 첫번째 숫자는 기본, 두번째 숫자는 영웅에 따른 한계치 증가량
        private void AI_BUYLIMIT(string param)
        {
            // Takes "default/perGeneral". The limit only applies while both values are 0 or more.
            string[] sz = param.Split('/');
            AI_BUYLIMIT(Int32.Parse(sz[0]), Int32.Parse(sz[1]));
        }

        public void AI_BUYLIMIT(int normal, int general)
        {
            aiBuyLimitDefault = normal;
            aiButLimitGeneral = general;
        }

        private void AUTO_DEMOLISH(string param)
        {
            // 0 turns automatic demolition off, and any other integer turns it on.
            AUTO_DEMOLISH(Int32.Parse(param) == 0 ? false : true);
        }

        // [CmdFunc/AUTO_DEMOLISH]자원을 채집하는 마을(원거리 자원 기지, 황금 클린)의 세트 내 자원 모두 고갈시 자동 회수
        public void AUTO_DEMOLISH(bool active)
        {
            autoDemolish = active;
        }

        private void AI_POWERSCORE(string param)
        {
            // 0 turns the power score off, and any other integer turns it on; it is exposed
            // through UsePowerScore.
            AI_POWERSCORE(int.Parse(param) == 0 ? false : true);
        }

        public void AI_POWERSCORE(bool active)
        {
            usePowerScore = active;
        }

        private void SPECIAL_GENERAL004(string param)
        {
            string[] sz = param.Split('/');
            // Needs six integer fields, the chances for 0 to 5 or more soldiers, each out of ten
            // thousand.
            SPECIAL_GENERAL004(Int32.Parse(sz[0]), Int32.Parse(sz[1]), Int32.Parse(sz[2]), Int32.Parse(sz[3]), Int32.Parse(sz[4]), Int32.Parse(sz[5]));
        }

        /// <summary>
        /// Overwrites the six slots of the table used by Ai_CpuGeneral004. The table has exactly
        /// six entries, and larger soldier counts read the last slot.
        /// </summary>
        public void SPECIAL_GENERAL004(int rate0, int rate1, int rate2, int rate3, int rate4, int rate5)
        {
            aiSpecial_general004_Rate[0] = rate0;
            aiSpecial_general004_Rate[1] = rate1;
            aiSpecial_general004_Rate[2] = rate2;
            aiSpecial_general004_Rate[3] = rate3;
            aiSpecial_general004_Rate[4] = rate4;
            aiSpecial_general004_Rate[5] = rate5;
        }

        private void SPECIAL_PALACE(string param)
        {
            // 0 turns the palace casting flag off, and any other integer turns it on.
            SPECIAL_PALACE(int.Parse(param) == 0 ? false : true);
        }

        public void SPECIAL_PALACE(bool active)
        {
            aiSpecial_palace = active;
        }
    }
}
