/*
 * Picks one contextual hint for the player and then walks them through that hint's steps, which
 * come from tables. CheckCondition() runs every condition type whose cool time has passed. It
 * parses each condition string into the name of a private predicate, calls that predicate by
 * reflection, and keeps the match with the lowest SortOrder in _selectedConditionType. Some
 * predicates also pick a random target (general, unit, building, friend, achievement) and store it
 * in a field. OnStart later reads those fields to fill in the dialog text, so a condition check
 * must succeed before its first step runs. OnNpcGuide then takes UI events, runs the On<EventName>
 * handler for the current step, and each handler moves _step forward. When the table has no
 * further step, CloseUI resets everything. Other code reads the pick properties and
 * IsMatchBuildKind to limit input while a guide is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcGuide : NrTSingleton<NpcGuide>
{
    /// <summary>
    /// The numeric values matter: they are compared with table condition keys and with action Kind.
    /// For example PROTECT_TIME is 4, and RECRUIT_GENERAL, UPGRADE_UNIT and UPGRADE_BUILDING are 7,
    /// 8 and 9, the same numbers OnStart tests as literals.
    /// </summary>
    public enum eConditionType
    {
        NONE = 0,
        SOLDIER_LACK,           // 병사가 부족할 때
        RICE_FULL,              // 쌀 자원이 가득하여 더이상 건설,강화가 안된다.
        TREE_FULL,              // 나무 자원이 가득하여 더이상 건설,강화가 안된다.
        PROTECT_TIME,           // 보호시간일 때(패배한 내역)
        ACHIEVE_COMING_SOON,    // 업적이 곧 달성 될 것일 때.
        FRIEND_RECOMMAND,       // 비교적 낮은 레벨의 친구가 있을때.
        RECRUIT_GENERAL,        // 구매 가능한 장수가 있을 때.
        UPGRADE_UNIT,           // 특별 부대의 강화가 가능할때.
        UPGRADE_BUILDING,       // 업그레이드가 가능한 건물이 있을때.
        FRIEND_REQUEST,         // 친구 요청이 있을 때.
        SINGLE_BATTLE,          // 싱글 출전 취임 할 때.
        MAX,
    }

    /// <summary>
    /// The member names are part of the dispatch. OnNpcGuide compares eventType.ToString() with the
    /// table's EventName and calls the private method named "On" plus that name, so renaming a
    /// member stops its handler from being found.
    /// </summary>
    public enum eEventType
    {
        NONE = 0,
        Start,
        Click,
        SelectBuilding,
        ClickMakeUnitButton,
        ClickUpgradeButton,
        ClickNpcGuideButton,
        ClickButton,
        ClickOrSelectBuilding,
    }

    //----------------------------------------------------------
    // Member
    //----------------------------------------------------------
    private const float CHECK_PERIOD = 420.0f;

    /// <summary>
    /// This is the condition type chosen by the last CheckCondition(); 0 means none is chosen, and
    /// OnNpcGuide then does nothing but clear IsUse.
    /// </summary>
    private int _selectedConditionType = 0;
    /// <summary>
    /// This indexes the current action of the selected condition in TableNpcGuideAction. Each
    /// successful handler increments it, CloseUI sets it back to 0, and CheckCondition() will not
    /// reselect while it is above 0.
    /// </summary>
    private int _step = 0;
    /// <summary>
    /// The arrow placed in the world over a target building. Every step handler destroys it before
    /// placing a new one.
    /// </summary>
    private GameObject _goArrowObj;
    /// <summary>
    /// The arrow attached as a child of a UI button by OnSelectBuilding. Handlers destroy it at the
    /// start of the next step.
    /// </summary>
    private GameObject _goArrowUI;
    /// <summary>
    /// Gates the pick properties: while this is false they report true no matter what was stored.
    /// </summary>
    private bool _isUse = false;
    private bool _isEnablePickBuilding = true;
    private bool _isEnablePickGround = true;
    private bool _isDisplayPlunderHistory = false;
    /// <summary>
    /// The panel name recorded from the latest action that had one. CloseUI re-enables that widget
    /// and then clears the name.
    /// </summary>
    private string _uiName = string.Empty;
    /// <summary>
    /// When set, OnNpcGuide returns after its scene and tutorial checks without running or
    /// advancing any step, and it leaves IsUse as it was.
    /// </summary>
    private bool _isCanBeNone = false;
    /// <summary>
    /// The building the current step points at, or -1 for no restriction. IsMatchBuildKind reads
    /// it.
    /// </summary>
    private int _buildingKind = -1;

    /// <summary>
    /// Set by IsAchieveComingSoon and read by OnStart to build the achievement title and progress
    /// text.
    /// </summary>
    private NrAchievementInfo _targetAchieve = null;

    /// <summary>
    /// The name, record and ID of a friend picked at random by IsExistFriendRecommand. The name is
    /// shown in the hint and the ID is returned by GetFriendRecommand.
    /// </summary>
    private string _targetFriendNameRecommand = string.Empty;
    private PROTOCOL.COMMON.FRIEND_RECOMMAND _targetFriendRecommand = null;
    private long _targetFriendIDRecommand = 0;
    /// <summary>
    /// A scratch list of candidates keyed 0..n-1 in insertion order, so a random index in that
    /// range always hits an entry.
    /// </summary>
    private Dictionary<int, PROTOCOL.COMMON.FRIEND_RECOMMAND> _recommandFriend = new Dictionary<int, PROTOCOL.COMMON.FRIEND_RECOMMAND>();

    /// <summary>
    /// Same layout as the recommendation fields, but filled from entries in WAIT status by
    /// IsExistFriendRequest.
    /// </summary>
    private string _targetFriendNameRequest = string.Empty;
    private PROTOCOL.COMMON.FRIEND_RECOMMAND _targetFriendRequest = null;
    private long _targetFriendIDRequest = 0;
    private Dictionary<int, PROTOCOL.COMMON.FRIEND_RECOMMAND> _requestFriend = new Dictionary<int, PROTOCOL.COMMON.FRIEND_RECOMMAND>();

    /// <summary>
    /// The general that OnStart names in the text for action kind 7, chosen from _canBuyGeneral.
    /// </summary>
    private BaseTable.NrUnitInfo _targetCanBuyGeneral = null;
    private Dictionary<int, BaseTable.NrUnitInfo> _canBuyGeneral = new Dictionary<int, BaseTable.NrUnitInfo>();

    /// <summary>
    /// The unit and the table building that OnStart names for action kind 8. The building is 21 or
    /// 22, depending on the unit's Type.
    /// </summary>
    private BaseTable.NrUnitInfo _targetCanUpgradeUnit = null;
    private BaseTable.NrBuildingInfo _targetCanUpgradeUnitBuilding = null;
    private Dictionary<int, BaseTable.NrUnitInfo> _canUpgradeUnit = new Dictionary<int, BaseTable.NrUnitInfo>();

    /// <summary>
    /// The building that OnStart names for action kind 9, chosen from _canUpgradeBuilding.
    /// </summary>
    private BaseTable.NrBuildingInfo _targetCanUpgradeBuilding = null;
    private Dictionary<int, BaseTable.NrBuildingInfo> _canUpgradeBuilding = new Dictionary<int, BaseTable.NrBuildingInfo>();

    /// <summary>
    /// Cached parent for world arrows; GetObjectRoot finds or creates it.
    /// </summary>
    private GameObject _goRoot = null;

    private float _prevTime = -420.0f;

    /// <summary>
    /// Conditions that matched in the current CheckCondition() pass, at most one entry per Kind. It
    /// is cleared at the start of each pass.
    /// </summary>
    private List<NrNpcGuideCondition> _conditionList = new List<NrNpcGuideCondition>();

    private bool _isAlarm = false;
    /// <summary>
    /// Maps each condition type to the tick at which its cool time started. It is loaded from and
    /// saved to PlayerPrefs under the type number as a string key.
    /// </summary>
    private Dictionary<int, long> _conditionCoolTime = new Dictionary<int, long>();

    private NpcGuide()
    {
    }

    //----------------------------------------------------------
    // Property
    //----------------------------------------------------------
    public bool IsEnablePickBuilding
    {
        get
        {
            // Outside an active guide, picking buildings is never blocked. The stored flag applies
            // only while IsUse is true.
            if (!_isUse)
                return true;

            return _isEnablePickBuilding;
        }
        // The setter stores the value even while the guide is inactive, so it takes effect as soon
        // as IsUse becomes true.
        set { _isEnablePickBuilding = value; }
    }

    public bool IsEnablePickGround
    {
        get
        {
            // Same gating as IsEnablePickBuilding, applied to ground picks.
            if (!_isUse)
                return true;

            return _isEnablePickGround;
        }

        set { _isEnablePickGround = value; }
    }

    public bool IsUse
    {
        get { return _isUse; }
        set { _isUse = value; }
    }

    public bool IsDisplayPlunderHistory
    {
        get { return _isDisplayPlunderHistory; }
        set { _isDisplayPlunderHistory = value; }
    }

    public bool IsCanBeNone
    {
        get { return _isCanBeNone; }
        set { _isCanBeNone = value; }
    }

    public bool IsAlarm
    {
        get { return _isAlarm; }
        set { _isAlarm = value; }
    }

    //----------------------------------------------------------
    // 함수
    //----------------------------------------------------------
    #region CheckCondition
    private bool IsPalaceLvGt(long param1, long param2)
    {
        // Passes when the palace level is at least param1, so a condition "PalaceLv>5" holds at
        // level 5. param2 is unused here, as in every comparison predicate except Contain.
        if (param1 > NrTSingleton<CTerritory>.Instance.GetPalaceLevel())
            return false;

        return true;
    }

    private bool IsPalaceLvLt(long param1, long param2)
    {
        // Passes when the palace level is at most param1; with "PalaceLv<3", level 3 passes and
        // level 4 fails.
        if (param1 < NrTSingleton<CTerritory>.Instance.GetPalaceLevel())
            return false;

        return true;
    }

    private bool IsPalaceLvEq(long param1, long param2)
    {
        if (param1 != NrTSingleton<CTerritory>.Instance.GetPalaceLevel())
            return false;

        return true;
    }

    private bool IsPalaceLvContain(long param1, long param2)
    {
        // The inclusive range check that ParseCondition produces from "a<PalaceLv<b". With 2 and
        // 5, levels 2 through 5 pass.
        if (param1 > NrTSingleton<CTerritory>.Instance.GetPalaceLevel())
            return false;

        if (param2 < NrTSingleton<CTerritory>.Instance.GetPalaceLevel())
            return false;

        return true;
    }

    private bool IsWorkerNumGt(long param1, long param2)
    {
        // Idle workers are the maximum minus the workers in use. With a maximum of 5 and 3 in use,
        // the idle count is 2, and "WorkerNum>2" passes.
        int IdleWorker = NrTSingleton<CTerritory>.Instance.GetMaxWorkCount() - NrTSingleton<CTerritory>.Instance.GetUsageWorkerNum();

        if (param1 > IdleWorker)
            return false;

        return true;
    }

    private bool IsWorkerNumLt(long param1, long param2)
    {
        int IdleWorker = NrTSingleton<CTerritory>.Instance.GetMaxWorkCount() - NrTSingleton<CTerritory>.Instance.GetUsageWorkerNum();

        if (param1 < IdleWorker)
            return false;

        return true;
    }

    private bool IsWorkerNumEq(long param1, long param2)
    {
        int IdleWorker = NrTSingleton<CTerritory>.Instance.GetMaxWorkCount() - NrTSingleton<CTerritory>.Instance.GetUsageWorkerNum();

        if (param1 != IdleWorker)
            return false;

        return true;
    }

    private bool IsRiceGt(long param1, long param2)
    {
        if (param1 > NrTSingleton<CTerritory>.Instance.GetRice())
            return false;

        return true;
    }

    private bool IsRiceLt(long param1, long param2)
    {
        if (param1 < NrTSingleton<CTerritory>.Instance.GetRice())
            return false;

        return true;
    }

    private bool IsRiceEq(long param1, long param2)
    {
        if (param1 != NrTSingleton<CTerritory>.Instance.GetRice())
            return false;

        return true;
    }

    private bool IsRiceFull(long param1, long param2)
    {
        // Full means nothing is left to store. With a storage maximum of 1000 and 1000 rice, idle
        // is 0 and this returns true; a stock above the maximum also counts as full.
        int IdleRice = NrTSingleton<CTerritory>.Instance.GetMaxResourceStorage((int)NrCharTerritoryInfo.eResource.Rice) - NrTSingleton<CTerritory>.Instance.GetRice();

        if (0 < IdleRice)
            return false;

        return true;
    }

    private bool IsTreeGt(long param1, long param2)
    {
        if (param1 > NrTSingleton<CTerritory>.Instance.GetTree())
            return false;

        return true;
    }

    private bool IsTreeLt(long param1, long param2)
    {
        if (param1 < NrTSingleton<CTerritory>.Instance.GetTree())
            return false;

        return true;
    }

    private bool IsTreeEq(long param1, long param2)
    {
        if (param1 != NrTSingleton<CTerritory>.Instance.GetTree())
            return false;

        return true;
    }

    private bool IsTreeFull(long param1, long param2)
    {
        // Same rule as IsRiceFull, applied to the wood storage cap and the tree amount.
        int IdleRice = NrTSingleton<CTerritory>.Instance.GetMaxResourceStorage((int)NrCharTerritoryInfo.eResource.Wood) - NrTSingleton<CTerritory>.Instance.GetTree();

        if (0 < IdleRice)
            return false;

        return true;
    }

    /// <summary>
    /// This is true only while the guard time has not yet passed and a plunder history display has
    /// been flagged. CheckCondition clears that flag for PROTECT_TIME after it evaluates the
    /// conditions, so each raised flag serves one check.
    /// </summary>
    private bool IsProtectTime(long param1, long param2)
    {
        bool bResult = false;
        // Remaining protection is the guard time minus the current time. A result of exactly 0
        // still counts as protected.
        long protectTime = NrTSingleton<CTerritory>.Instance.GuardTime - PublicMethod.time();
        if (0 <= protectTime)
            bResult = true;
        else
            bResult = false;

        if (!IsDisplayPlunderHistory)
            bResult = false;

        return bResult;
    }

    private bool IsProtectTimeGt(long param1, long param2)
    {
        // These three compare param1 with the raw GuardTime value, not with the time remaining as
        // IsProtectTime does.
        if (param1 > NrTSingleton<CTerritory>.Instance.GuardTime)
            return false;

        return true;
    }

    private bool IsProtectTimeLt(long param1, long param2)
    {
        if (param1 < NrTSingleton<CTerritory>.Instance.GuardTime)
            return false;

        return true;
    }

    private bool IsProtectTimeEq(long param1, long param2)
    {
        if (param1 != NrTSingleton<CTerritory>.Instance.GuardTime)
            return false;

        return true;
    }

    private bool IsExistCanBuyGeneral(long param1, long param2)
    {
        // The previous target is cleared first, so a check that finds no candidate leaves no pick
        // from an earlier pass.
        _targetCanBuyGeneral = null;
        _canBuyGeneral.Clear();

        int listCount = 0;
        List<int> kindList = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GeneralKindList();
        foreach (int kind in kindList)
        {
            BaseTable.NrUnitInfo UnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
            if (UnitInfo == null)
                continue;

            // These two general kinds are never offered, even when they can be bought.
            if(UnitInfo.Kind == NrCharKindInfo.UNIT_KIND_GENERAL_1022)
                continue;
            if (UnitInfo.Kind == NrCharKindInfo.UNIT_KIND_GENERAL_1021)
                continue;

            bool bIsNotGeneralSlot = false;
            bool bIsNotGold = false;
            // Only the overall result is used. The reasons passed back through the out flags are
            // ignored.
            if (!NrTSingleton<CTerritory>.Instance.CanBuyGeneral(kind, out bIsNotGeneralSlot, out bIsNotGold))
                continue;

            _canBuyGeneral.Add(listCount, UnitInfo);
            ++listCount;
        }

        int count = _canBuyGeneral.Count;
        if (count <= 0)
            return false;

        // Unity's integer Random.Range excludes its upper bound. With 3 candidates the index is 0,
        // 1 or 2, which are exactly the keys added above.
        int randIdx = Random.Range(0, count);
        if (_canBuyGeneral.ContainsKey(randIdx) && _canBuyGeneral[randIdx] != null)
        {
            _targetCanBuyGeneral = _canBuyGeneral[randIdx];
        }

        if (null == _targetCanBuyGeneral)
            return false;

        return true;
    }

    private bool IsAchieveComingSoon(long param1, long param2)
    {
        _targetAchieve = null;

        int achieveMiddleKind = 0;
        byte achieveSmallKind = 0;

        NrTSingleton<CAchievement>.Instance.GetComingSoon(ref achieveMiddleKind, ref achieveSmallKind);

        // GetComingSoon fills a middle and a small kind, and the lookup uses the next small kind.
        // The int sum is cast to byte, so 255 becomes 0. No table entry for that pair means no
        // hint.
        NrAchievementInfo achieveInfo = NrTSingleton<TableAchievementInfo>.Instance.Get(achieveMiddleKind, (byte)(achieveSmallKind + 1));

        if (null == achieveInfo)
            return false;

        _targetAchieve = achieveInfo;

        return true;
    }

    private bool IsSoldierNumGt(long param1, long param2)
    {
        // 병영이 없으면 병력 부족 처리하지 않는다
        if (0 >= NrTSingleton<CTerritory>.Instance.GetBuildingCount(10))
            return false;

        // Needs at least one building of kind 10, then passes when the total unit count is at
        // least param1. Generals are not subtracted here.
        if (param1 > NrTSingleton<CTerritory>.Instance.GetTotalUnitCount())
            return false;

        return true;
    }

    private bool IsSoldierNumLt(long param1, long param2)
    {
        if (0 >= NrTSingleton<CTerritory>.Instance.GetBuildingCount(10))
            return false;

        // Counts units minus generals. With 8 units of which 3 are generals, 5 remain, so
        // "SoldierNum<5" passes and "SoldierNum<4" fails.
        if (param1 < (NrTSingleton<CTerritory>.Instance.GetTotalUnitCount() - NrTSingleton<CTerritory>.Instance.GetGeneralCount()))
            return false;

        return true;
    }

    private bool IsSoldierNumEq(long param1, long param2)
    {
        if (0 >= NrTSingleton<CTerritory>.Instance.GetBuildingCount(10))
            return false;

        if (param1 != (NrTSingleton<CTerritory>.Instance.GetTotalUnitCount() - NrTSingleton<CTerritory>.Instance.GetGeneralCount()))
            return false;

        return true;
    }

    private bool IsNewBuilding(long param1, long param2)
    {
        bool isExist = false;

        // True as soon as any building kind in the current building list passes CanBuild. A null
        // list gives false.
        List<CTerritoryBuilding> territoryBuildingList = NrTSingleton<CTerritory>.Instance.GetBuildingList();
        if (null != territoryBuildingList)
        {
            foreach (var item in territoryBuildingList)
            {
                if (null == item)
                    continue;

                bool bIsNotBuildSlot = false;
                bool bIsNotGold = false;
                bool isNotExsitsPrevBuilding = false;
                int requitePrevBuildingKind = 0;
                int requitePrevBuildingLevel = 0;
                int requiteValue = 0;
                bool result = NrTSingleton<CTerritory>.Instance.CanBuild(item.kind, out bIsNotBuildSlot, out bIsNotGold, out isNotExsitsPrevBuilding, out requitePrevBuildingKind, out requitePrevBuildingLevel, out requiteValue);
                if(result)
                {
                    isExist = true;

                    break;
                }
            }
        }

        return isExist;
    }

    private bool IsUpgradeBuildingEq(long param1, long param2)
    {
        // param1 carries the building kind, so a condition "UpgradeBuilding=12" asks whether the
        // territory's building of kind 12 is available and can be upgraded.
        int targetBuildKind = (int)param1;
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(targetBuildKind);
        if (null == building)
            return false;

        if(false == building.IsAvailable())
            return false;

        bool bCanUpgrade = false;
        bool bIsNotGoldEnoughForUpgrade = false;
        bool bIsNotMeetUpgradeCond = false;
        bool bIsNotExsitsPrevBuilding = false;
        bool bIsOtherCond = false;

        bCanUpgrade = building.CanUpgrade(ref bIsNotMeetUpgradeCond, ref bIsNotGoldEnoughForUpgrade, ref bIsNotExsitsPrevBuilding, ref bIsOtherCond);

        return bCanUpgrade;
    }

    private bool IsExistFriendRecommand(long param, long param2)
    {
        _targetFriendRecommand = null;
        _recommandFriend.Clear();

        // Recommendation and request checks read the same list and differ only in the status they
        // keep: RECOMMAND here, WAIT in IsExistFriendRequest.
        Dictionary<long, PROTOCOL.COMMON.FRIEND_RECOMMAND>.ValueCollection friendList = NrTSingleton<CTerritory>.Instance.GetFriendRecommandList();
        int listCount = 0;
        foreach (PROTOCOL.COMMON.FRIEND_RECOMMAND info in friendList)
        {
            if (info.i8Status != (int)PROTOCOL.COMMON.FRIEND_RECOMMAND.STATUS.RECOMMAND)
                continue;

            _recommandFriend.Add(listCount, info);
            ++listCount;
        }

        int count = _recommandFriend.Count;
        if (count <= 0)
            return false;

        int randIdx = Random.Range(0, count);
        if (_recommandFriend.ContainsKey(randIdx) && _recommandFriend[randIdx] != null)
        {
            _targetFriendRecommand = _recommandFriend[randIdx];
            // The ID and name are only overwritten on a successful pick. After a failed check,
            // GetFriendRecommand still returns the last picked ID.
            _targetFriendIDRecommand = _targetFriendRecommand.i64FriendUID;
            _targetFriendNameRecommand = TKString.NEWString(_targetFriendRecommand.ID);
        }

        if (null == _targetFriendRecommand)
            return false;

        return true;
    }

    private bool IsExistFriendRequest(long param, long param2)
    {
        _targetFriendRequest = null;
        _requestFriend.Clear();

        // Keeps only entries in WAIT status from the same recommendation list.
        Dictionary<long, PROTOCOL.COMMON.FRIEND_RECOMMAND>.ValueCollection friendList = NrTSingleton<CTerritory>.Instance.GetFriendRecommandList();
        int listCount = 0;
        foreach (PROTOCOL.COMMON.FRIEND_RECOMMAND info in friendList)
        {
            if (info.i8Status != (int)PROTOCOL.COMMON.FRIEND_RECOMMAND.STATUS.WAIT)
                continue;

            _requestFriend.Add(listCount, info);
            ++listCount;
        }

        int count = _requestFriend.Count;
        if (count <= 0)
            return false;

        int randIdx = Random.Range(0, count);
        if (_requestFriend.ContainsKey(randIdx) && _requestFriend[randIdx] != null)
        {
            _targetFriendRequest = _requestFriend[randIdx];
            _targetFriendIDRequest = _targetFriendRequest.i64FriendUID;
            _targetFriendNameRequest = TKString.NEWString(_targetFriendRequest.ID);
        }

        if (null == _targetFriendRequest)
            return false;

        return true;
    }

    /// <summary>
    /// A unit of type 1 is checked against building kind 21 and type 4 against kind 22. When both
    /// buildings exist, a unit upgradeable at both is added twice, which weights the random pick
    /// toward it. A failed check at the first building does not skip the second building check
    /// for that unit.
    /// </summary>
    private bool IsExistCanUpgradeUnit(long param1, long param2)
    {
        // Both the unit and its building target are reset before the scan, along with the
        // candidate list.
        _targetCanUpgradeUnit = null;
        _targetCanUpgradeUnitBuilding = null;
        _canUpgradeUnit.Clear();

        int listCount = 0;
        List<int> kindList = NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList();
        foreach (int kind in kindList)
        {
            BaseTable.NrUnitInfo UnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
            if (UnitInfo == null)
                continue;

            // Only units of Type 1 or 4 are considered; each is then checked at building 21 and at
            // building 22 if those buildings exist.
            if (UnitInfo.Type != 1
                && UnitInfo.Type != 4)
                continue;

            {
                CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(21);
                if (building != null)
                {
                    int BuildingLevel = -1;
                    bool bResult = false;
                    bool bIsNotGoldEnoughForUpgrade = false;
                    bool bIsNotMeetUpgradeCond = false;
                    bool bIsNotExsitsPrevBuilding = false;
                    bool bIsOtherCond = false;

                    bResult = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(building, kind, out BuildingLevel, out bIsNotGoldEnoughForUpgrade, out bIsNotMeetUpgradeCond, out bIsNotExsitsPrevBuilding, out bIsOtherCond);

                    if (false != bResult)
                    {
                        _canUpgradeUnit.Add(listCount, UnitInfo);
                        ++listCount;
                    }
                }
            }

            {
                CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(22);
                if (building != null)
                {
                    int BuildingLevel = -1;
                    bool bResult = false;
                    bool bIsNotGoldEnoughForUpgrade = false;
                    bool bIsNotMeetUpgradeCond = false;
                    bool bIsNotExsitsPrevBuilding = false;
                    bool bIsOtherCond = false;

                    bResult = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(building, kind, out BuildingLevel, out bIsNotGoldEnoughForUpgrade, out bIsNotMeetUpgradeCond, out bIsNotExsitsPrevBuilding, out bIsOtherCond);

                    // This continue is the last statement of the loop body, so it only skips the
                    // Add for this unit.
                    if (false == bResult)
                        continue;

                    _canUpgradeUnit.Add(listCount, UnitInfo);
                    ++listCount;
                }
            }
        }

        int count = _canUpgradeUnit.Count;
        if (count <= 0)
            return false;

        int randIdx = Random.Range(0, count);

        if (_canUpgradeUnit.ContainsKey(randIdx) && _canUpgradeUnit[randIdx] != null)
        {
            _targetCanUpgradeUnit = _canUpgradeUnit[randIdx];

            // The building named in the text comes from the unit's Type, not from the check that
            // added it: Type 1 maps to table building 21 and Type 4 to 22.
            if (_canUpgradeUnit[randIdx].Type == 1)
                _targetCanUpgradeUnitBuilding = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(21);
            else if (_canUpgradeUnit[randIdx].Type == 4)
                _targetCanUpgradeUnitBuilding = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(22);
        }

        if (null == _targetCanUpgradeUnit && null == _targetCanUpgradeUnitBuilding)
            return false;

        return true;
    }

    private bool IsExistCanUpgradeBuilding(long param1, long param2)
    {
        _targetCanUpgradeBuilding = null;
        _canUpgradeBuilding.Clear();

        int listCount = 0;
        List<CTerritoryBuilding> buildingList = NrTSingleton<CTerritory>.Instance.GetBuildingList();
        // Each entry here is the NrBuildingInfo table record for the owned building, so two owned
        // buildings of the same kind become two entries.
        foreach (CTerritoryBuilding building in buildingList)
        {
            if (null == building)
                continue;

            BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind);
            if (null == buildingInfo)
                continue;

            // 치장, 별관, 냉장고는 제외!!
            if (buildingInfo.Type == (int)NrCharTerritoryInfo.eCTBuilding.치장_5)
                continue;

            if (buildingInfo.Type == (int)NrCharTerritoryInfo.eCTBuilding.별관_6)
                continue;

            if (building.kind == (int)NrCharTerritoryInfo.eCTBuilding.냉장고_20)
                continue;

            // 3단 기지 치장은 제외
            if (building.kind == (int)NrCharTerritoryInfo.eCTBuilding.기지1단_치장_2001)
                continue;

            if (building.kind == (int)NrCharTerritoryInfo.eCTBuilding.기지2단_치장_2002)
                continue;

            if (building.kind == (int)NrCharTerritoryInfo.eCTBuilding.기지3단_치장_2003)
                continue;

            // Buildings that are not available are skipped before CanUpgrade is called on them.
            if (false == building.IsAvailable())
                continue;

            bool bIsNotGoldEnoughForUpgrade = false;
            bool bIsNotMeetUpgradeCond = false;
            bool bIsNotExsitsPrevBuilding = false;
            bool bIsOtherCond = false;
            // Only the overall result is used. The ref flags that report why an upgrade is refused
            // are ignored.
            bool bIsCanUpgrade = building.CanUpgrade(ref bIsNotMeetUpgradeCond, ref bIsNotGoldEnoughForUpgrade, ref bIsNotExsitsPrevBuilding, ref bIsOtherCond);

            if (false == bIsCanUpgrade)
                continue;

            _canUpgradeBuilding.Add(listCount, buildingInfo);
            ++listCount;
        }

        int count = _canUpgradeBuilding.Count;
        if (count <= 0)
            return false;

        int randIdx = Random.Range(0, count);
        if (_canUpgradeBuilding.ContainsKey(randIdx) && _canUpgradeBuilding[randIdx] != null)
        {
            _targetCanUpgradeBuilding = _canUpgradeBuilding[randIdx];
        }

        if (null == _targetCanUpgradeBuilding)
            return false;

        return true;
    }

    private bool IsNotPlaySingleBattle(long param1, long parma2)
    {
        // Passes while the SingleMode action flag is not set on the user.
        bool isFlag = NrTSingleton<CUser>.Instance.GetActionFlag((int)NrCharUser.eActionFlag.SingleMode);

        if (!isFlag) {
            return true;
        }

        return false;
    }
    #endregion

    public void CheckCondition(int conditionType)
    {
        // A condition type still in cool time is skipped entirely and never reaches
        // _conditionList.
        if (!IsCoolTimeRelease(conditionType))
            return;

        // All non-empty condition strings of a type must pass (logical AND). A type with no
        // condition list never matches, while a list of only empty strings matches.
        List<string> conditions = NrTSingleton<TableNpcGuideCondition>.Instance.GetConditions(conditionType);
        if (conditions != null)
        {
            bool bIsConditionMatch = true;
            foreach (string condition in conditions)
            {
                if (string.IsNullOrEmpty(condition))
                    continue;

                string conditionName = string.Empty;
                long param1 = 0;
                long param2 = 0;
                ParseCondition(condition, out conditionName, out param1, out param2);

                // Predicates are found by name among private instance methods. A name with no such
                // method, for example from a malformed string, is skipped and does not fail the
                // condition.
                System.Reflection.MethodInfo method = typeof(NpcGuide).GetMethod(conditionName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (method != null)
                {
                    object[] param = { param1, param2 };
                    object result = method.Invoke(this, param);
                    // The first false result stops evaluation, so later predicates with side
                    // effects, such as random target picks, do not run.
                    if (!(bool)result)
                    {
                        bIsConditionMatch = false;
                        break;
                    }
                }
            }

            if (bIsConditionMatch)
            {
                bool bIsExist = false;
                // If the table lists the same key more than once, this keeps _conditionList at one
                // entry per Kind.
                foreach (var item in _conditionList)
                {
                    if (item.Kind == conditionType)
                    {
                        bIsExist = true;
                        break;
                    }
                }

                if (!bIsExist)
                {
                    NrNpcGuideCondition conditionInfo = NrTSingleton<TableNpcGuideCondition>.Instance.GetInfo(conditionType);
                    _conditionList.Add(conditionInfo);
                }
            }
        }

        // Reset the flag after evaluating, so a protect-time hint only shows when the flag has
        // been raised anew.
        if (conditionType == (int)NpcGuide.eConditionType.PROTECT_TIME)
        {
            IsDisplayPlunderHistory = false;
        }
    }

    public void CheckCondition()
    {
        // Selection is frozen while the guide dialog is on screen, so the running hint keeps its
        // targets.
        NpcGuideDlg dlg = UIFormManager.Instance.FindUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
        if (null != dlg && dlg.IsShow())
        {
            return;
        }
        
        // A guide sequence in progress (_step above 0) must finish or be closed before another
        // condition can be chosen.
        if (0 < _step)
            return;

        // Seeds cool times from PlayerPrefs on the first pass only, or on the first pass after
        // Clear emptied the map.
        SetConditionCoolTime();

        // 조건 확인 및 필터링
        _conditionList.Clear();
        // Copies the keys before iterating them.
        List<int> keyList = new List<int>(NrTSingleton<TableNpcGuideCondition>.Instance.GetKeys());
        foreach (int key in keyList)
        {
            CheckCondition(key);
        }

        // With no match the selection drops back to 0, which makes OnNpcGuide clear IsUse.
        if (0 >= _conditionList.Count)
        {
            _selectedConditionType = 0;
            return;
        }

        // Ascending by SortOrder: with matches of SortOrder 3 and 1, the one with 1 is chosen.
        _conditionList.Sort(CompareSortOrder);
        _selectedConditionType = _conditionList[0].Kind;
    }

    private static int CompareSortOrder(NrNpcGuideCondition source, NrNpcGuideCondition target)
    {   
        // Only the sign matters to List.Sort: positive when source sorts after target, negative
        // before, 0 when equal.
        if (source.SortOrder > target.SortOrder)
            return 11;
        else if (source.SortOrder < target.SortOrder)
            return -1;
        else
            return 0;
    }

    public void Update()
    {
    }

    public void OnNpcGuide(eEventType eventType)
    {
        // A running event trigger, a tutorial, no selected condition, or a scene other than
        // TERRITORY or BATTLE each switch the guide off and return before any step runs.
        if (EventTriggerSystem.EventTriggerManager.Instance.IsTriggerAction())
        {
            IsUse = false;
            return;
        }

        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            IsUse = false;
            return;
        }

        if (_selectedConditionType == 0)
        {
            IsUse = false;
            return;
        }

        // 디자인 편집 화면에서는 사용 하지 않는다
        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY
            && Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.BATTLE)
        {
            // Clears IsUse, which makes both pick properties report true again outside the allowed
            // scenes.
            IsUse = false;
            return;
        }

        // Returns before the step lookup, so no handler runs and _step stays where it is.
        if (IsCanBeNone)
            return;

        // The event must match the current step's EventName exactly. Any other event leaves _step
        // unchanged, and the same step waits for its event.
        NrNpcGuideAction npcGuideAction = NrTSingleton<TableNpcGuideAction>.Instance.GetAction(_selectedConditionType, _step);
        if (null != npcGuideAction && eventType.ToString() == npcGuideAction.EventName)
        {
            // For EventName "ClickButton" this calls OnClickButton. The handler receives the
            // action row and increments _step on success.
            string methodName = string.Format("On{0}", npcGuideAction.EventName);
            System.Reflection.MethodInfo method = typeof(NpcGuide).GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (method != null)
            {
                object[] param = { npcGuideAction };
                method.Invoke(this, param);
            }
        }

        // The step is looked up again after the handler ran. If no action follows, the sequence
        // has ended and CloseUI resets everything. This also happens at once when the selected
        // condition has no action at the current step.
        NrNpcGuideAction nextNpcGuideAction = NrTSingleton<TableNpcGuideAction>.Instance.GetAction(_selectedConditionType, _step);
        if (null == nextNpcGuideAction)
            CloseUI();

    }

    public void CloseUI()
    {
        // Restores the idle state: no step, no selection, pick restrictions lifted, and no
        // building filter for IsMatchBuildKind.
        _step = 0;
        IsUse = false;
        IsEnablePickBuilding = true;
        IsEnablePickGround = true;
        _selectedConditionType = 0;
        _prevTime = Time.time;
        _buildingKind = -1;

        // Re-enables the widgets that OnStart disabled, then the panel recorded in _uiName.
        PublicMethod.SetWidgetEnable("yMainUI_New6", true);

        if(!string.IsNullOrEmpty(_uiName))
        {
            PublicMethod.SetWidgetEnable(_uiName, true);
        }

        PublicMethod.SetWidgetEnable("SelectBuilding", true);

        UIFormManager.Instance.CloseUIForm<NpcGuideDlg>();

        _uiName = string.Empty;

        // Hides the guide button on MainDlg and sets IsAlarm from the value the overload ends up
        // passing on.
        SetEnableGuideButton(false);
    }

    private bool OnStart(NrNpcGuideAction npcGuideAction)
    {
        if (null == npcGuideAction)
            return false;

        // Removes arrows left from an earlier step, so at most one world arrow and one UI arrow
        // exist at a time.
        if (null != _goArrowObj)
            GameObject.Destroy(_goArrowObj);

        if (null != _goArrowUI)
            GameObject.Destroy(_goArrowUI);

        // A negative BuildingKind means the step points at no building. Otherwise the building
        // filter is set even if the territory has no building of that kind.
        if (0 <= npcGuideAction.BuildingKind)
        {
            _buildingKind = npcGuideAction.BuildingKind;
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(npcGuideAction.BuildingKind);
            if (null != building)
            {
                Vector3 pos = Vector3.zero;
                pos.x = building.buildingObj.Pos.x;
                pos.z = building.buildingObj.Pos.z;
                // The arrow stands at the building's x and z with a fixed height of 1, so the
                // building's own y plays no part.
                pos.y = 1f;

                Object prefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/tuto_arrow_object", "UI Root (2D)");
                _goArrowObj = Object.Instantiate(prefab) as GameObject;
                if (null != _goArrowObj)
                {
                    _goArrowObj.transform.position = pos;
                    // The world arrow is scaled by 10 and parented under the "@InstantObject" root
                    // from GetObjectRoot.
                    _goArrowObj.transform.localScale = new Vector3(10f, 10f, 10f);
                    _goArrowObj.transform.parent = GetObjectRoot().transform;
                    _goArrowObj.SetActive(true);
                }

                // Pans the camera toward the building; SetCameraPos explains the offset.
                SetCameraPos(building, pos);
            }
        }

        // The dialog is filled and opened only when the action has a text group or text key.
        if (!string.IsNullOrEmpty(npcGuideAction.TextGroup) || !string.IsNullOrEmpty(npcGuideAction.TextKey))
        {
            string message1 = string.Empty;
            string message2 = string.Empty;
            string message3 = string.Empty;
            string message4 = string.Empty;

            // Kinds 7, 8 and 9 insert the targets that IsExistCanBuyGeneral, IsExistCanUpgradeUnit
            // and IsExistCanUpgradeBuilding stored during the condition check. Those targets must
            // be set before this step runs.
            if (npcGuideAction.Kind == 7)
            {
                string param = string.Format("{0}", _targetCanBuyGeneral.Name);
                string orgText = ValtaNix.NTextManager.Instance.GetText(npcGuideAction.TextGroup, npcGuideAction.TextKey);
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message1, orgText, "param", param);
            }
            else if (npcGuideAction.Kind == 8)
            {
                string param1 = string.Format("{0}", _targetCanUpgradeUnit.Name);
                string param2 = string.Format("{0}", _targetCanUpgradeUnitBuilding.Name);
                string orgText = ValtaNix.NTextManager.Instance.GetText(npcGuideAction.TextGroup, npcGuideAction.TextKey);
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message1, orgText, "param1", param1, "param2", param2);
            }
            else if (npcGuideAction.Kind == 9)
            {
                string param1 = string.Format("{0}", _targetCanUpgradeBuilding.Name);
                string orgText = ValtaNix.NTextManager.Instance.GetText(npcGuideAction.TextGroup, npcGuideAction.TextKey);
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message1, orgText, "param", param1);
            }
            else
            {
                message1 = ValtaNix.NTextManager.Instance.GetText(npcGuideAction.TextGroup, npcGuideAction.TextKey);
            }

            // For friend hints, message2 holds the same text with the bracketed name inserted, and
            // message1 still gets the raw text through the else branch above.
            if (npcGuideAction.Kind == (int)NpcGuide.eConditionType.FRIEND_RECOMMAND)
            {
                string param = string.Empty;
                param = string.Format("[ {0} ]", _targetFriendNameRecommand);
                string orgText = ValtaNix.NTextManager.Instance.GetText(npcGuideAction.TextGroup, npcGuideAction.TextKey);
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message2, orgText, "param", param);
            }
            else if (npcGuideAction.Kind == (int)NpcGuide.eConditionType.FRIEND_REQUEST)
            {
                string param = string.Empty;
                param = string.Format("[ {0} ]", _targetFriendNameRequest);
                string orgText = ValtaNix.NTextManager.Instance.GetText(npcGuideAction.TextGroup, npcGuideAction.TextKey);
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message2, orgText, "param", param);
            }

            if (npcGuideAction.Kind == (int)NpcGuide.eConditionType.ACHIEVE_COMING_SOON)
            {
                // message3 carries the bracketed title from text "Interface"/"107". If no
                // achievement was picked, the title is empty and message4 stays empty.
                string achieveTitle = _targetAchieve != null ? string.Format("[{0}]", _targetAchieve.TitleText) : string.Empty;
                string param = ValtaNix.NTextManager.Instance.GetText("Interface", "107");
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message3, param, "param", achieveTitle);

                if (_targetAchieve != null)
                {
                    string achieveStatus = _targetAchieve.StatusText;
                    string param1 = string.Empty;
                    int param1Num = _targetAchieve.Param;
                    // N0 groups thousands with no decimals, so 12000 prints as "12,000" in a
                    // culture that uses commas.
                    string p1 = string.Format("{0:N0}", param1Num);
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref param1, achieveStatus, "param", p1);

                    string param2 = ValtaNix.NTextManager.Instance.GetText("Interface", "108");
                    int param2Num = NrTSingleton<CAchievement>.Instance.GetParam(_targetAchieve.Kind);
                    string p2 = string.Format("{0:N0}", param2Num);
                    // message4 fills text "Interface"/"108" with the status line, the current
                    // progress from CAchievement and the target value.
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message4, param2, "param1", param1, "param2", p2, "param3", p1);
                }
            }

            NpcGuideDlg dlg = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
            if (null != dlg)
            {
                if (!string.IsNullOrEmpty(message1))
                {
                    dlg.SetMessageType1(message1);
                }

                if (!string.IsNullOrEmpty(message2))
                {
                    dlg.SetMessageType2(message2, npcGuideAction.Kind);
                }

                // The achievement panel is shown only when both parts exist, so a missing target
                // leaves it out.
                if (!string.IsNullOrEmpty(message3) && !string.IsNullOrEmpty(message4))
                {
                    dlg.SetMessageType3(message3, message4);
                }

                dlg.Open();
            }
        }

        // Only OnStart hides these widgets, and CloseUI re-enables them.
        PublicMethod.SetWidgetEnable("yMainUI_New6", false);
        PublicMethod.SetWidgetEnable("SelectBuilding", false);

        // The table stores 0 for false and any other value for true.
        IsEnablePickBuilding = npcGuideAction.IsEnablePickBuilding == 0 ? false : true;
        IsEnablePickGround = npcGuideAction.IsEnablePickGround == 0 ? false : true;
        IsUse = true;

        // 힌트 쿨타임 설정
        long tick = PublicMethod.GetTick();
        // Shown hints start their cool time now. Because the map was seeded in CheckCondition(),
        // this takes the overload's branch that saves the tick to PlayerPrefs.
        SetConditionCoolTime(npcGuideAction.Kind, tick);

        if (!string.IsNullOrEmpty(npcGuideAction.UIName))
            _uiName = npcGuideAction.UIName;

        // Advancing here lets OnNpcGuide's second lookup find the following step or close the
        // guide.
        ++_step;

        return true;
    }

    private bool OnClickMakeUnitButton(NrNpcGuideAction npcGuideAction)
    {
        // OnClickMakeUnitButton, OnClickUpgradeButton and OnClickNpcGuideButton run the same step
        // logic as OnClick; they exist so those event names have a handler to dispatch to.
        return OnClick(npcGuideAction);
    }

    private bool OnClickUpgradeButton(NrNpcGuideAction npcGuideAction)
    {
        return OnClick(npcGuideAction);
    }

    private bool OnClickNpcGuideButton(NrNpcGuideAction npcGuideAction)
    {
        return OnClick(npcGuideAction);
    }

    private bool OnClick(NrNpcGuideAction npcGuideAction)
    {
        if (null == npcGuideAction)
            return false;

        if (null != _goArrowObj)
            GameObject.Destroy(_goArrowObj);

        if (null != _goArrowUI)
            GameObject.Destroy(_goArrowUI);

        // 선택 된 건물이 있으면
        if (null != NrTSingleton<CTerritory>.Instance.GetSelectedBuilding())
        {
            // Cancels any current building selection so the player starts this step from a clean
            // selection state.
            NrTSingleton<TSelectBuildingManager>.Instance.CancleSelectBuilding();
        }

        if (0 <= npcGuideAction.BuildingKind)
        {
            _buildingKind = npcGuideAction.BuildingKind;
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(npcGuideAction.BuildingKind);
            if (null != building)
            {
                Vector3 pos = Vector3.zero;
                pos.x = building.buildingObj.Pos.x;
                pos.z = building.buildingObj.Pos.z;
                pos.y = 1f;

                Object prefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/tuto_arrow_object", "UI Root (2D)");
                _goArrowObj = Object.Instantiate(prefab) as GameObject;
                if (null != _goArrowObj)
                {
                    _goArrowObj.transform.position = pos;
                    _goArrowObj.transform.localScale = new Vector3(10f, 10f, 10f);
                    _goArrowObj.transform.parent = GetObjectRoot().transform;
                    _goArrowObj.SetActive(true);
                }

                SetCameraPos(building, pos);
            }
        }

        // Unlike OnStart, only the plain text is shown here, with no parameter substitution, no
        // extra message types and no cool time update.
        if (!string.IsNullOrEmpty(npcGuideAction.TextGroup) || !string.IsNullOrEmpty(npcGuideAction.TextKey))
        {
            NpcGuideDlg dlg = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
            if (null != dlg)
            {
                string msg = ValtaNix.NTextManager.Instance.GetText(npcGuideAction.TextGroup, npcGuideAction.TextKey);
                dlg.SetMessageType1(msg);
                dlg.Open();
            }
        }

        IsEnablePickBuilding = npcGuideAction.IsEnablePickBuilding == 0 ? false : true;
        IsEnablePickGround = npcGuideAction.IsEnablePickGround == 0 ? false : true;

        if (!string.IsNullOrEmpty(npcGuideAction.UIName))
            _uiName = npcGuideAction.UIName;

        // The main UI widgets stay as OnStart left them, because CloseUI alone restores them.
        ++_step;

        return true;
    }

    private bool OnSelectBuilding(NrNpcGuideAction npcGuideAction)
    {
        if (null == npcGuideAction)
            return false;

        if (null != _goArrowObj)
            GameObject.Destroy(_goArrowObj);

        if (null != _goArrowUI)
            GameObject.Destroy(_goArrowUI);

        // Without the named panel, a matching button and its BoxCollider, or the arrow prefab,
        // this returns false before _step advances, so the step stays pending.
        UIPanel panel = UITool.GetPanel(npcGuideAction.UIName);
        if (null == panel)
        {
            return false;
        }

        // Spaces are removed and the path is split on '/'. "Bottom / BtnMake" gives parent
        // "Bottom" and button "BtnMake". A single name is searched for from the panel, and for a
        // path of three or more parts only the first part is used, as the button name.
        string controlName = npcGuideAction.CtrlName.Replace(" ", string.Empty);
        string[] names = controlName.Split('/');
        string parentName = string.Empty;
        string btnName = string.Empty;
        if (2 == names.Length)
        {
            parentName = names[0];
            btnName = names[1];
        }
        else
        {
            btnName = names[0];
        }

        // If no direct child with that parent name exists, the panel itself is searched for the
        // button.
        Transform parent = NkUtil.GetChildNoRecursive(panel.transform, parentName);
        GameObject pantentGo = (null == parent) ? panel.gameObject : parent.gameObject;
        UIButton btn = UITool.GetControl<UIButton>(pantentGo, btnName);
        if (null == btn)
        {
            // Falls back to the UIButtonEx control type when no plain UIButton has that name.
            btn = UITool.GetControl<UIButtonEx>(pantentGo, btnName);
        }

        if (null == btn)
            return false;

        float btnPosX = 0.0f;
        float btnPosY = 0.0f;

        BoxCollider btnCollider = btn.GetComponent<BoxCollider>();
        if (null == btnCollider)
        {
            return false;
        }

        // The arrow sits at the collider's centre, raised by 85 units in local y.
        btnPosX = btnCollider.center.x;
        btnPosY = btnCollider.center.y + 85f;

        string prefabName = "Interface/tuto_arrow";
        Object prefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(prefabName, "UI Root (2D)");
        if (null == prefab)
            return false;

        _goArrowUI = Object.Instantiate(prefab) as GameObject;
        if (null == _goArrowUI)
            return false;

        // As a child of the button, the arrow follows the button, and the local scale, position
        // and rotation set below are relative to it.
        _goArrowUI.transform.parent = btn.transform;

        Vector3 scale = Vector3.zero;
        scale.x = 1f;
        scale.y = 1f;
        scale.z = 1f;
        _goArrowUI.transform.localScale = scale;

        Vector3 offset = Vector3.zero;
        offset.x = btnPosX;
        offset.y = btnPosY;
        offset.z = -10f;
        _goArrowUI.transform.localPosition = offset;

        Vector3 angle = Vector3.zero;
        _goArrowUI.transform.localEulerAngles = angle;

        _goArrowUI.SetActive(true);

        // Widget disabling is applied on the panel with the button name passed along. CloseUI
        // later re-enables the panel recorded in _uiName.
        PublicMethod.SetWidgetEnable(panel.gameObject, false, btnName);

        if (!string.IsNullOrEmpty(npcGuideAction.TextGroup) || !string.IsNullOrEmpty(npcGuideAction.TextKey))
        {
            NpcGuideDlg dlg = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
            if (null != dlg)
            {
                string msg = ValtaNix.NTextManager.Instance.GetText(npcGuideAction.TextGroup, npcGuideAction.TextKey);
                dlg.SetMessageType1(msg);
                dlg.Open();
            }
        }

        if (!string.IsNullOrEmpty(npcGuideAction.UIName))
            _uiName = npcGuideAction.UIName;

        IsEnablePickBuilding = npcGuideAction.IsEnablePickBuilding == 0 ? false : true;
        IsEnablePickGround = npcGuideAction.IsEnablePickGround == 0 ? false : true;

        ++_step;

        return true;
    }

    private bool OnClickButton(NrNpcGuideAction npcGuideAction)
    {
        if (null == npcGuideAction)
            return false;

        if (null != _goArrowObj)
            GameObject.Destroy(_goArrowObj);

        if (null != _goArrowUI)
            GameObject.Destroy(_goArrowUI);
        
        // This handler places no arrow and moves no camera; it only shows text, records the panel
        // name and sets pick flags.
        if (!string.IsNullOrEmpty(npcGuideAction.TextGroup) || !string.IsNullOrEmpty(npcGuideAction.TextKey))
        {
            NpcGuideDlg dlg = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
            if (null != dlg)
            {
                string msg = ValtaNix.NTextManager.Instance.GetText(npcGuideAction.TextGroup, npcGuideAction.TextKey);
                dlg.SetMessageType1(msg);
                dlg.Open();
            }
        }

        if (!string.IsNullOrEmpty(npcGuideAction.UIName))
            _uiName = npcGuideAction.UIName;

        IsEnablePickBuilding = npcGuideAction.IsEnablePickBuilding == 0 ? false : true;
        IsEnablePickGround = npcGuideAction.IsEnablePickGround == 0 ? false : true;
        ++_step;

        return true;
    }

    private bool OnClickOrSelectBuilding(NrNpcGuideAction npcGuideAction)
    {
        if (null == npcGuideAction)
            return false;

        if (null != _goArrowObj)
            GameObject.Destroy(_goArrowObj);

        if (null != _goArrowUI)
            GameObject.Destroy(_goArrowUI);

        // 선택 된 건물이 있으면
        if (null != NrTSingleton<CTerritory>.Instance.GetSelectedBuilding())
        {
            // Apart from the event name it answers to, this handler repeats OnClick's steps.
            NrTSingleton<TSelectBuildingManager>.Instance.CancleSelectBuilding();
        }

        if (0 <= npcGuideAction.BuildingKind)
        {
            _buildingKind = npcGuideAction.BuildingKind;
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(npcGuideAction.BuildingKind);
            if (null != building)
            {
                Vector3 pos = Vector3.zero;
                pos.x = building.buildingObj.Pos.x;
                pos.z = building.buildingObj.Pos.z;
                pos.y = 1f;

                Object prefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/tuto_arrow_object", "UI Root (2D)");
                _goArrowObj = Object.Instantiate(prefab) as GameObject;
                if (null != _goArrowObj)
                {
                    _goArrowObj.transform.position = pos;
                    _goArrowObj.transform.localScale = new Vector3(10f, 10f, 10f);
                    _goArrowObj.transform.parent = GetObjectRoot().transform;
                    _goArrowObj.SetActive(true);
                }

                SetCameraPos(building, pos);
            }
        }

        if (!string.IsNullOrEmpty(npcGuideAction.TextGroup) || !string.IsNullOrEmpty(npcGuideAction.TextKey))
        {
            NpcGuideDlg dlg = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
            if (null != dlg)
            {
                string msg = ValtaNix.NTextManager.Instance.GetText(npcGuideAction.TextGroup, npcGuideAction.TextKey);
                dlg.SetMessageType1(msg);
                dlg.Open();
            }
        }

        if (!string.IsNullOrEmpty(npcGuideAction.UIName))
            _uiName = npcGuideAction.UIName;

        IsEnablePickBuilding = npcGuideAction.IsEnablePickBuilding == 0 ? false : true;
        IsEnablePickGround = npcGuideAction.IsEnablePickGround == 0 ? false : true;

        ++_step;

        return true;
    }

    public bool IsMatchBuildKind(int buildKind)
    {
        // Outside the TERRITORY scene, or while an event trigger runs, every kind matches.
        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY)
            return true;

        if (EventTriggerSystem.EventTriggerManager.Instance.IsTriggerAction())
            return true;

        // Negative kinds never match inside the territory.
        if (0 > buildKind)
            return false;

        // With a target building set, only that kind matches. With _buildingKind at -1, any kind
        // of 0 or more matches.
        if (0 <= _buildingKind && buildKind != _buildingKind)
            return false;
		
        return true;
    }

    private void SetCameraPos(CTerritoryBuilding building, Vector3 vHit)
    {
        float w = (float)Screen.width;
        float h = (float)Screen.height;

        Vector3 offset = Vector3.zero;
        // The point aimed at is shifted a quarter of the screen width and an eighth of the height
        // from the building. On 1920x1080 that is (480, 135) pixels, which leaves the building off
        // the centre of the view.
        offset.x = w * 0.25f;
        offset.y = h * 0.125f;

        Vector3 vScreenPoint = MainCameraController.CamMain.WorldToScreenPoint(vHit);
        Vector3 newScreenPoint = vScreenPoint + offset;
        Ray hitRay = MainCameraController.CamMain.ScreenPointToRay(newScreenPoint);
        // The shifted screen point is cast back into the world against the "D00_TERRAIN" layer
        // only, up to 180 units along the ray.
        int layerMask = 1 << LayerMask.NameToLayer("D00_TERRAIN");
        RaycastHit hitInfo;
        Physics.Raycast(hitRay, out hitInfo, 180f, layerMask);

        GameObject goTarget = GameObject.Find("CamTarget");
        if (null != goTarget)
        {
            // Moves the "CamTarget" object to the hit point over one second with iTween, and does
            // nothing when no such object exists.
            iTween.MoveTo(goTarget, hitInfo.point, 1.0f);
        }
    }

    private GameObject GetObjectRoot()
    {
        if (null == _goRoot)
        {
            // An existing "@InstantObject" is reused. A new one is marked DontDestroyOnLoad, so
            // arrows parented to it outlive scene loads unless destroyed.
            _goRoot = GameObject.Find("@InstantObject");
            if (null == _goRoot)
            {
                _goRoot = new GameObject("@InstantObject");
                GameObject.DontDestroyOnLoad(_goRoot);
            }
        }

        return _goRoot;
    }

    private void ParseCondition(string condition, out string conditionName, out long param1, out long param2)
    {
        // Turns a condition string into a predicate name and up to two numbers. "Rice > 500"
        // becomes "IsRiceGt" with 500, "Rice=0" becomes "IsRiceEq" with 0, and "RiceFull" becomes
        // "IsRiceFull" with zeros.
        string removedCondition = condition.Replace(" ", string.Empty);
        string[] conditions = new string[2];

        // An operator counts only after the first character. '<' is checked before '>', which is
        // checked before '='.
        if (0 < removedCondition.IndexOf('<'))
        {
            conditions = removedCondition.Split('<');
            if (conditions.Length == 2)
            {
                conditionName = string.Format("Is{0}Lt", conditions[0]);
                // A number that fails to parse leaves the parameter at 0.
                long.TryParse(conditions[1], out param1);
                param2 = 0;
            }
            else if (conditions.Length == 3)
            {
                // The three-part form "1<PalaceLv<5" becomes "IsPalaceLvContain" with 1 and 5. Any
                // other count of parts gives an empty name, which CheckCondition skips.
                long.TryParse(conditions[0], out param1);
                conditionName = string.Format("Is{0}Contain", conditions[1]);
                long.TryParse(conditions[2], out param2);
            }
            else
            {
                conditionName = string.Empty;
                param1 = 0;
                param2 = 0;
            }
        }
        else if (0 < removedCondition.IndexOf('>'))
        {
            conditions = removedCondition.Split('>');
            if (conditions.Length == 2)
            {
                conditionName = string.Format("Is{0}Gt", conditions[0]);
                long.TryParse(conditions[1], out param1);
                param2 = 0;
            }
            else if (conditions.Length == 3)
            {
                long.TryParse(conditions[0], out param1);
                conditionName = string.Format("Is{0}Contain", conditions[1]);
                long.TryParse(conditions[2], out param2);
            }
            else
            {
                conditionName = string.Empty;
                param1 = 0;
                param2 = 0;
            }
        }
        else if (0 < removedCondition.IndexOf('='))
        {
            conditions = removedCondition.Split('=');
            if (conditions.Length == 2)
            {
                conditionName = string.Format("Is{0}Eq", conditions[0]);
                long.TryParse(conditions[1], out param1);
                param2 = 0;
            }
            else
            {
                conditionName = string.Empty;
                param1 = 0;
                param2 = 0;
            }
        }
        else
        {
            // With no operator, the whole string becomes the name, for names such as "ProtectTime"
            // or "NotPlaySingleBattle".
            conditionName = string.Format("Is{0}", removedCondition);
            param1 = 0;
            param2 = 0;
        }
    }

    #region 네비게이션 시스템 2차 변경

    public void SetEnableGuideButton()
    {
    }

    public void SetEnableGuideButton(bool isEnable)
    {
        isEnable = false;

        MainDlg dlg = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6");
        if (null != dlg)
        {
            dlg.ShowGuideButton(isEnable);
        }

        IsAlarm = isEnable;
    }

    #endregion

    #region 친구 추천 합법화
    /// <summary>
    /// Returns the ID from the latest successful recommendation pick, or 0 if none was made. Clear
    /// does not reset it.
    /// </summary>
    public long GetFriendRecommand()
    {
        return _targetFriendIDRecommand;
    }

    public long GetFriendRequest()
    {
        return _targetFriendIDRequest;
    }
    #endregion

    public void CheckConditionSoldierNum()
    {
        // Runs the full selection only when building kind 10 exists and at most one non-general
        // unit remains, for example 3 units of which 2 are generals.
        if (!IsSoldierNumLt(1, 0))
            return;

        CheckCondition();
    }

    private void SetConditionCoolTime()
    {
        // Seeding happens once per filled map. Clear empties the map, so the next pass seeds
        // again.
        if (0 < _conditionCoolTime.Count)
            return;

        long tick = PublicMethod.GetTick();
        List<int> keyList = new List<int>(NrTSingleton<TableNpcGuideCondition>.Instance.GetKeys());
        foreach (int key in keyList)
        {
            SetConditionCoolTime(key, tick);
        }
    }

    private void SetConditionCoolTime(int conditionType, long tick)
    {
        if (!_conditionCoolTime.ContainsKey(conditionType))
        {
            long coolTime = NrTSingleton<TableNpcGuideCondition>.Instance.GetCoolTime(conditionType);
            // The default is backdated by the full cool time, so a type never stored in
            // PlayerPrefs is released at once. With a cool time of 60 and a tick T, the default is
            // T-60000, and at T the gap of 60000 already meets the limit.
            long diffTime = tick - (coolTime * 1000);

            // A stored value overrides the default and restores the cool time across sessions. The
            // else branch writes it as a decimal string, so long.Parse can read it back. When the
            // type had no entry, the passed tick only serves as the base for the default and
            // nothing is written.
            tick = long.Parse(PlayerPrefs.GetString(string.Format("{0}", conditionType), string.Format("{0}", diffTime)));
            _conditionCoolTime.Add(conditionType, tick);
        }
        else
        {
            // A type that already has an entry has its start tick saved both to PlayerPrefs and to
            // the map.
            PlayerPrefs.SetString(string.Format("{0}", conditionType), string.Format("{0}", tick));
            _conditionCoolTime[conditionType] = tick;
        }
    }

    private long GetCoolTime(int conditionType)
    {
        // A type with no entry counts from tick 0, which releases it once the current tick reaches
        // the cool time times 1000.
        if (_conditionCoolTime.ContainsKey(conditionType))
            return _conditionCoolTime[conditionType];

        return 0;
    }

    private bool IsCoolTimeRelease(int conditionType)
    {
        long termCoolTime = NrTSingleton<TableNpcGuideCondition>.Instance.GetCoolTime(conditionType);

        long currTime = PublicMethod.GetTick();

        // The table cool time is multiplied by 1000 before it is compared with the tick gap. With
        // a cool time of 30, a type shown at tick 100000 is released from tick 130000.
        if ((currTime - GetCoolTime(conditionType)) < (termCoolTime * 1000))
            return false;

        return true;
    }

    public void Clear()
    {
        _selectedConditionType = 0;
        _targetFriendRecommand = null;
        _targetFriendRequest = null;
        _prevTime = -CHECK_PERIOD;
        IsUse = false;
        IsAlarm = false;

        // Empties the cool time map so the next CheckCondition() reloads it from PlayerPrefs.
        _conditionCoolTime.Clear();
    }

    public void ResetCoolTime()
    {
        // Clear runs first so the map is reseeded on the next check. The stored keys are then
        // deleted, which makes every type start released from the backdated default.
        Clear();

        List<int> keyList = new List<int>(NrTSingleton<TableNpcGuideCondition>.Instance.GetKeys());
        foreach (int key in keyList)
        {
            // Keys are the condition type as a decimal string, as written by SetConditionCoolTime.
            // A key that was never stored is skipped.
            string str = string.Format("{0}", key);
            if (PlayerPrefs.HasKey(str))
            {
                PlayerPrefs.DeleteKey(str);
            }
        }
    }

}
