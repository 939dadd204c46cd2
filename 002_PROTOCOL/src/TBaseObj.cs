/*
 * Abstract base for the battle and territory scene objects that TUnitObj and TBuildingObj extend.
 * Given a kind and level, it loads the table rows and a prefab, places the instance on the nav
 * grid, and wires up the headup HP bar, fog-of-war component, minimap icon, animation,
 * attack-range indicators, status effects and projectiles. CreateGameObject has to run first: it
 * fills kind, level, unitInfo, baseGO, body and the dm_ anchor transforms that most other methods
 * read. After that, OnUpdate is expected once per frame. It eases the model toward the logic
 * position and drives every timed feature kept here: blink, sub-range, HP hide, gauge easing,
 * decloak fade, and delayed remove and die. Much of the behaviour branches on whether
 * SimBattleStage.battleRoom exists and on its room type.
 */
using NavMeshPlus.Plugin;
using Teldetec.Framework.Stage;
using Simulator;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class TBaseObj
{
    /// <summary>
    /// objectState starts at Live, and CreateGameObject sets it back to Live. ShowGauge and
    /// UpdateGauge read Dead as the signal to refuse the progress gauge or tear it down.
    /// </summary>
    public enum eObjState
    {
        None,
        Live,
        Dead,
    }

    /// <summary>
    /// These values index m_General_HPBarSprite, and GHT_MAX is used only as that array's length. A
    /// new sprite slot must therefore be added before GHT_MAX.
    /// </summary>
    private enum eGeneralHPBarType
    {
        GHT_GEM,
        GHT_TRANSPARENTBG,
        GHT_BAR,
        GHT_MAX,
    }

    /// <summary>
    /// Upper visibility value for the decloak fade. UpdateVisibility maps elapsed time onto the
    /// range 0 to 0.5, and a finished decloak stays at 0.5 rather than full visibility.
    /// </summary>
    private const float deCloakMaxArg = 0.5f;

    /// <summary>
    /// Root instance created by _CreateGameObject. OnRemove destroys it and sets it to null, and
    /// Pos reports Vector3.zero while it is null.
    /// </summary>
    public GameObject baseGO { get; private set; }

    /// <summary>
    /// Component on the instantiated minimap icon. AddMinimapUnit replaces it, and
    /// RemoveMinimapUnit destroys the icon object it sits on.
    /// </summary>
    public PvpMiniMapUnitPosition minimapUnit { get; private set; }

    /// <summary>
    /// Set to the Body/body child when the prefab has one, otherwise to the root transform. After a
    /// successful creation, CenterPos and the dm_ anchors therefore always have a transform to fall
    /// back on.
    /// </summary>
    private Transform bodyTrans;			//캐릭터 Transform

    /// <summary>
    /// body, bone and pivot stay null when the prefab lacks children with those names. Animation,
    /// blinking, Show, the range indicators and the scale tweens all check body before using it.
    /// </summary>
    public GameObject body { get; private set; }
    public GameObject bone { get; private set; }
    public GameObject pivot { get; private set; }

    /// <summary>
    /// The three anchors are looked up by name under the root and fall back to bodyTrans. After
    /// creation they are non-null, which ShowAggro, ShowBullet and the stun effect rely on.
    /// </summary>
    public Transform dm_attack { get; private set; }  //발사체의 시작 위치
    public Transform dm_target { get; private set; }  //발사체가 도착하는 위치에 붙는다.
    public Transform dm_headup { get; private set; }  //Headup에 위치한다.

    /// <summary>
    /// Only a direct child named "center" is accepted. When it exists, CenterPos follows it every
    /// frame and the range containers are placed at its local position.
    /// </summary>
    public Transform trans_center { get; private set; }

    /// <summary>
    /// _CreateGameObject overwrites this from unitInfo.Type, so the initializer only holds until
    /// creation.
    /// </summary>
    public GameDef.eUnitType unitType = GameDef.eUnitType.UNIT_INFANTRY;

    public AnimationController aniControl;

    public GameObject aggro_eff { get; private set; }

    /// <summary>
    /// Cached form reference. ReleaseSetting clears it, so the next property access searches for
    /// the form again.
    /// </summary>
    private AttackMainPvPDlg _attackMainPvPDlg = null;
    /// <summary>
    /// The getter searches UIFormManager on first access and caches the result. RemoveUnit and Die
    /// compare the property with null, which runs that search as a side effect.
    /// </summary>
    public AttackMainPvPDlg attackMainPvPDlg
    {
        get
        {
            if (_attackMainPvPDlg == null)
            {
                _attackMainPvPDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
            }
            return _attackMainPvPDlg;
        }
    }

    //state 및 unit, building상태 체크 : Live초기값, 사망시 Dead값
    public eObjState objectState = eObjState.Live;
    short id;

    long idx;

    public short ID
    {
        get { return id; }
        set { id = value; }
    }

    public long IDX
    {
        get { return idx; }
        set { idx = value; }
    }

    /// <summary>
    /// Copied in by CreateGameObject. subkind also selects the 1-based gate slot for the gate kind
    /// and swaps the footprint axes when it is 1 or 3.
    /// </summary>
    public int kind;
    public int subkind;
    public string code;
    public int level;
    /// <summary>
    /// Footprint in table units: taken from the building row, with the axes swapped for subkind 1
    /// or 3, and 1x1 when the kind has no building row. Effect scaling, fragment offsets and the
    /// stun explosion offset read these values.
    /// </summary>
    public int sizeX;
    public int sizeY;

    /// <summary>
    /// Countdown in seconds, used in this class only by UpdateUnitCheck to space out random
    /// glances.
    /// </summary>
    public float checkTime;
    public BoxCollider col;
    public Rigidbody rigidbody;
    /// <summary>
    /// Captured once at the end of creation. SetVisiblelity fades only these renderers, so
    /// renderers added to the hierarchy later are not faded.
    /// </summary>
    public Renderer[] renderers;
    /// <summary>
    /// Yaw in degrees used to orient the sub-range indicator. UpdateShowSubRange eases it toward
    /// showSubRangeAngle.
    /// </summary>
    public float lastAngle = 0f;

    //----------------------------- 유닛 기본 정보 -----------------------------

    public bool createFinish = false;
    public int canControl = 0;	//1 : 유닛 조종 가능, 0 : 유닛 조종 불가능.

    public bool IsBeaconUnit = false;

    public bool IsSummonUnit = false;

    public bool clientObj = false;

    public bool teamAlly = false;
    public long owner_uid = 0;

    /// <summary>
    /// _CreateGameObject fills this from a lookup by kind only. MakeRange, MakeDummyRange and
    /// ShowRange declare a local unitInfo looked up by kind and level, which hides this field
    /// inside those methods.
    /// </summary>
    public BaseTable.NrUnitInfo unitInfo = null;
    public BaseTable.NrHitInfo hitInfo = null;

    /// <summary>
    /// Headup instance of the HP bar. It stays null when HPGaugeType is negative or the headup
    /// could not be loaded, and most HP methods return early in that case.
    /// </summary>
    public GameObject HP_Object;
    string HP_Bar_Name;

    /// <summary>
    /// Holds the Time.time at which the bar should hide. ShowHP sets it to now plus the requested
    /// duration, and UpdateShowHp hides the bar once that time has passed.
    /// </summary>
    private float hpShowStartTime = 0;
    /// <summary>
    /// Which HP controls get filled depends on the bar variant. Plain unit and barricade bars use
    /// HP_Progress. General bars use showHpProgress, showHpGuage and the sprite array. Other
    /// building bars use showHpGuage on "Foreground" and showHpProgress on the root.
    /// </summary>
    private UIProgressBar showHpProgress;
    private UISprite showHpGuage;

    /// <summary>
    /// HPBarProgress of the plain unit bar. When it is set, change_hpgauge_color tints through a
    /// material _Color instead of a sprite.
    /// </summary>
    private HPBarProgress HP_Progress;

    /// <summary>
    /// Created only for kind 15 in the TERRITORY scene, as a headup on the root object.
    /// </summary>
    protected GameObject btn_palaceupgrade;

    private bool status_trap;
    private bool status_freeze;
    private bool status_burn;
    private bool status_stun;

    public bool Status_Trap
    {
        get { return status_trap; }
        set { status_trap = value; }
    }

    public bool Status_Freeze
    {
        get { return status_freeze; }
        set { status_freeze = value; }
    }

    public bool Status_Burn
    {
        get { return status_burn; }
        set { status_burn = value; }
    }

    /// <summary>
    /// Only an actual change spawns or removes the headup stun effect. Setting the same value again
    /// therefore never stacks a second effect.
    /// </summary>
    public bool Status_Stun
    {
        get { return status_stun; }
        set
        {
            if (value != status_stun)
            {
                status_stun = value;
                ShowBeStuned(status_stun);
            }
        }
    }

    /// <summary>
    /// Running uniform scale target. ChangeScale adds to it and SetScale replaces it, and both
    /// tween body, or the root when there is no body.
    /// </summary>
    public float base_scale { get; set; }

    public bool isRunAwayMotion = false;
    public bool decloak = false;
    public bool cloak = false;

    public int MoveCount = 0;
    public bool isCancel = false;
    public int AttackMoveCount = 0;

    protected GameObject range;			// 공격 범위.
    protected GameObject subRange;      //서브 범위 (BallistaUnit이 두개의 범위를 가지기 때문.)

    protected GameObject dummyRange = null;		// 범위 표시용 더미 데이터. 범위 약간만 정보값이 변경된 상태로
    protected GameObject dummyRange_min = null;
    protected GameObject dummyRange_max = null;
    /// <summary>
    /// dummyAngle, dummyRangeMax and dummyRangeMin record the last preview values. SetDummyRange
    /// compares a new angle against dummyAngle to decide whether to build the preview, and an angle
    /// of 0 resets all three.
    /// </summary>
    protected float dummyAngle = 0;
    protected float dummyRangeMin = 0;
    protected float dummyRangeMax = 0;

    /// <summary>
    /// Set by ShowRangeForQuest and never reset in this class. While it is set, range, dummy-range
    /// and sub-range calls without force are ignored.
    /// </summary>
    private bool showRangeForQuest = false;

    protected GameObject range_min;		// 공격 범위.
    protected GameObject range_max;		// 공격 범위.
    protected GameObject range_attackarea;	// 공격 2차 범위.
    /// <summary>
    /// Red circle for the unit's drop-limit space. MakeRange creates it only when DropLimitSpace is
    /// above 0.
    /// </summary>
    protected GameObject range_dropLimit;

    public bool tempObject = false;
    public bool isDragTempObject = false;
    public bool isLackResource = false;

    /// <summary>
    /// Creation adds exactly one of these components: a revealer for allies, a renderer for
    /// everyone else. AddFOWRevealer and AddFOWRenderer first call RemoveFow to destroy any
    /// existing one.
    /// </summary>
    public FOWRevealer fowRevealer = null;
    public FOWRenderers fowRenderer = null;

    /// <summary>
    /// If the PvP minimap container does not exist yet, AddMinimapUnit parks its arguments here.
    /// OnUpdate retries each frame until the container appears.
    /// </summary>
    private bool reserveMinimapUnit = false;
    private bool reserveMinimapAlly = false;
    private int reserveMinimapKind = -1;

    public BaseTable.NrCharAniInfo aniInfo = null;
    public GameDef.eAni unitAnimation = GameDef.eAni.Idle;

    public float attackAniTime = 0;

    /// <summary>
    /// Prefab paths of the current freeze, burn and trap effects, recorded when each effect is
    /// spawned.
    /// </summary>
    private string freezePrefab = string.Empty;
    private string burnPrefab = string.Empty;
    private string trapPrefab = string.Empty;

    /// <summary>
    /// Vector3.zero means "not set". OnUpdate syncs the model only while this is non-zero, so a
    /// logic position of exactly the origin leaves the model where it is.
    /// </summary>
    protected Vector3 logicPosition = Vector3.zero;        //Logic(게임 로직)상의 위치.
    /// <summary>
    /// Rebuilds the visual from another building prefab at the same spot. It reads x and z before
    /// destroying the old root, then reruns _CreateGameObject with the current user's UID, ally
    /// true and the 4-vs-4 battle type. Coordinates are cast to int, so x 12.7 becomes 12. kind,
    /// level, size and the other identity fields keep their old values.
    /// </summary>
    public void ChangeGameObject(string prefName)
    {
        //기존 오브젝트 삭제.

        float pX = Pos.x;
        float pY = Pos.z;
        UnityEngine.Object.Destroy(baseGO);
        _CreateGameObject(NrTSingleton<CUser>.Instance.UID, id, "Prefabs/building/" + prefName, (int)pX, (int)pY, subkind, true, (int)GameDef.eBattleType.BATTLE_TYPE_4_VS_4);
    }
    /// <summary>
    /// 게임 오브젝트 생성
    /// </summary>
    public bool CreateGameObject(long owner_uid, short id, long idx, string prefName, float x, float y, int kind, int subkind, int level, string code, bool bAlly, bool bOwner, int battleType)
    {
        // Stores the identity and ownership fields and resets the state to Live. It then sets the
        // footprint from the building table and hands the actual instantiation to
        // _CreateGameObject, returning that method's result. The unitInfo local looked up here by
        // kind and level is not stored in the field.
        IDX = idx;
        this.kind = kind;
        this.code = code;

        this.subkind = subkind;
        this.level = level;
        this.id = id;

        clientObj = bOwner;
        teamAlly = bAlly;

        this.owner_uid = owner_uid;

        objectState = eObjState.Live;

        // Table variant selection: PVP for units and Lobby for buildings when there is no battle
        // room, otherwise whatever the table maps the room type to. The same pattern repeats in
        // most table lookups in this class.
        BaseTable.NrUnitInfoType infotype = BaseTable.NrUnitInfoType.PVP;
        if (SimBattleStage.battleRoom != null)
            infotype = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level,infotype);

        BaseTable.NrBuildingInfoType buildinfotype = BaseTable.NrBuildingInfoType.Lobby;
        if (SimBattleStage.battleRoom != null)
            buildinfotype = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);

        BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, buildinfotype);
        if (buildingInfo != null)
        {
            // subkind 1 or 3 swaps the table's axes. For example, a 4x2 building with subkind 1
            // gets sizeX 2 and sizeY 4, while subkind 2 keeps 4x2.
            if (subkind == 1 || subkind == 3)
            {
                sizeX = buildingInfo.SizeY;
                sizeY = buildingInfo.SizeX;
            }
            else
            {
                sizeX = buildingInfo.SizeX;
                sizeY = buildingInfo.SizeY;
            }
        }
        else
        {
            // Kinds without a building row get a 1x1 footprint. That is what effect weights,
            // fragment offsets and the stun explosion offset then see for units.
            sizeX = 1;
            sizeY = 1;
        }

        return _CreateGameObject(owner_uid, id, prefName, x, y, subkind, bAlly, battleType);
    }

    /// <summary>
    /// 게임 오브젝트 생성
    /// </summary>
    bool _CreateGameObject(long owner_uid, short id, string prefName, float x, float y, int subKind, bool bAlly, int battleType)
    {
        // The field unitInfo is resolved here by kind alone, unlike the kind-and-level lookup in
        // CreateGameObject. A missing row aborts before anything is instantiated, leaving baseGO
        // untouched and returning false.
        BaseTable.NrUnitInfoType infotype = BaseTable.NrUnitInfoType.PVP;
        if (SimBattleStage.battleRoom != null)
            infotype = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infotype);
        if (unitInfo == null)
        {
            NDebug.LogError("Can't find UnitInfo Data : kind {0} {1}", kind, infotype);
            return false;
        }

        unitType = (GameDef.eUnitType)unitInfo.Type;

        canControl = unitInfo.canControl;

        // bMesh is true for buildings and barricades and is passed to TObjectManager.GetGameObject
        // along with the owner, code, subkind, ally flag and battle type.
        bool bMesh = false;
        if (unitInfo.Type == (int)GameDef.eUnitType.Building)
            bMesh = true;
        if (GameDef.IsBarricade(unitInfo.Kind))
            bMesh = true;

        hitInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(unitInfo.HitCode);

        GameObject prefab = TObjectManager.GetGameObject(owner_uid, prefName, bMesh, code, kind, subKind, bAlly, battleType, TsLoadRequest.LoadType.None);
        if (prefab == null)
        {
            NDebug.LogError("Can't find Prefab : kind {0}, code {1}", kind, code);
            NDebug.LogError("prefName = " + prefName);
            return false;
        }

        // Table x and y map to world x and z. The height is taken from the nav grid cell so the
        // object sits on the terrain. A position with no cell keeps y at 0.
        Vector3 startPos = new Vector3(x, 0, y);

        GridCell cell = NavGridMain.GetCell(startPos);
        if (cell != null)
            startPos.y = cell.height;

        baseGO = (GameObject)UnityEngine.Object.Instantiate(prefab, startPos, Quaternion.identity);
        baseGO.SetActive(true);        //처리 순서 관계상 필요.

        //<SERVER_ID>_<NAME>
        short tempShort;
        // The instance is named "<id>_<prefab name>". A negative id takes the next value of the
        // shared static tempID counter instead, so with tempID at 5 the name starts with "5_" and
        // tempID becomes 6. The id field itself is not changed.
        if (id >= 0)
            tempShort = id;
        else
            tempShort = tempID++;
        baseGO.name = string.Format("{0}_{1}", tempShort, baseGO.name);

        // Children are found by exact name. "Body" is tried before "body", and pivot is searched
        // only under the body.
        Transform tempBone = baseGO.transform.Find("Bone001");
        if (tempBone != null) bone = tempBone.gameObject;

        Transform tempBody = baseGO.transform.Find("Body");
        if (tempBody == null)
            tempBody = baseGO.transform.Find("body");

        if (tempBody != null)
        {
            body = tempBody.gameObject;
            bodyTrans = body.transform;

            Transform tempPivot = body.transform.Find("pivot");
            if (tempPivot != null) pivot = tempPivot.gameObject;
        }
        else
            bodyTrans = baseGO.transform;


        //각 오브젝트의 구조를 알고 있으므로, 그걸 고려해야 함.
        trans_center = NkUtil.GetChildNoRecursive(baseGO.transform, "center");

        // Initial CenterPos. OnUpdate refreshes it every frame from the same sources.
        if (trans_center != null)
            CenterPos = trans_center.position;
        else
            CenterPos = bodyTrans.position;


        // Unlike "center", these anchors are found with NkUtil.GetChild. A missing anchor falls
        // back to bodyTrans.
        Transform dm_attack_trans = NkUtil.GetChild(baseGO.transform, "dm_attack");
        Transform dm_target_trans = NkUtil.GetChild(baseGO.transform, "dm_target");
        Transform dm_headup_trans = NkUtil.GetChild(baseGO.transform, "dm_headup");

        dm_attack = dm_attack_trans == null ? bodyTrans : dm_attack_trans;
        dm_target = dm_target_trans == null ? bodyTrans : dm_target_trans;
        dm_headup = dm_headup_trans == null ? bodyTrans : dm_headup_trans;

        // Gate placement. A map id is chosen per scene. Gate slots come from the map's
        // first-building list, filtered to this kind, or otherwise from the four gate entries of
        // the ground row. subkind then picks the slot that supplies position and angle.
        if (kind == 17) //정문 Kind 값.
        {
            NrGroundInfo ground = null;
            short grountInfoID = 0;

            // The scene decides which object supplies the map id. MODELVIEWER uses -1, which
            // normally finds no ground row and goes to the rotation-only branch below.
            switch (Scene.CurScene)
            {
                case Scene.Type.BATTLE_ROOM:
                case Scene.Type.MULTI:
                    grountInfoID = NrTSingleton<BattleRoom>.Instance.GetMapUniq();
                    break;
                case Scene.Type.VISIT:
                    grountInfoID = NrTSingleton<CVisitTerritory>.Instance.GetMapUniq();
                    break;
                case Scene.Type.QUEST_TERRITORY_EDIT:
                    grountInfoID = NrTSingleton<CQuestTerritoryEdit>.Instance.GetMapUniq();
                    break;
                case Scene.Type.PVP_NEW:
                    grountInfoID = SimBattleStage.battleRoom.MapUnique;
                    break;
                case Scene.Type.PVP_PRACTICE:
                    grountInfoID = SimBattleStage.battleRoom.MapUnique;
                    break;
                case Scene.Type.MODELVIEWER:
                    grountInfoID = -1;
                    break;
                default:
                    grountInfoID = NrTSingleton<CTerritory>.Instance.GetMapUniq();
                    break;
            }
            ground = NrTSingleton<TableGroundInfo>.Instance.Get(grountInfoID);

            List<NrFirstBuildingInfo> FirstInfo = NrTSingleton<TableFirstBuildingInfo>.Instance.Get(grountInfoID);
            List<NrFirstBuildingInfo> Gateinfo = new List<NrFirstBuildingInfo>();
            
            // When the first-building table has a list for the map, it takes precedence, even if a
            // ground row also exists. Only entries whose kind equals this object's kind become
            // gate slots.
            if (FirstInfo != null) //PVP같은 곳에서는 이 데이터를 사용.
            {
                for (int i = 0; i < FirstInfo.Count; ++i)
                {
                    if (FirstInfo[i].i32BuildingKind == kind)
                    {
                        Gateinfo.Add(FirstInfo[i]);
                    }
                }
            }
            else if (ground != null)
            {
                NrFirstBuildingInfo temp = new NrFirstBuildingInfo();

                temp.i16PosX = ground.GATE1_X;
                temp.i16PosY = ground.GATE1_Y;
                temp.i16Angle = ground.GATE1_ANGLE;
                Gateinfo.Add(temp);

                temp = new NrFirstBuildingInfo();
                temp.i16PosX = ground.GATE2_X;
                temp.i16PosY = ground.GATE2_Y;
                temp.i16Angle = ground.GATE2_ANGLE;
                Gateinfo.Add(temp);

                temp = new NrFirstBuildingInfo();
                temp.i16PosX = ground.GATE3_X;
                temp.i16PosY = ground.GATE3_Y;
                temp.i16Angle = ground.GATE3_ANGLE;
                Gateinfo.Add(temp);

                temp = new NrFirstBuildingInfo();
                temp.i16PosX = ground.GATE4_X;
                temp.i16PosY = ground.GATE4_Y;
                temp.i16Angle = ground.GATE4_ANGLE;
                Gateinfo.Add(temp);

            }

            //맵 번호가 이상한 경우에 세팅되도록, 아예 예외처리를 해버렸음. 값이 잘못되더라도 최소한 이렇게 처리.
            if (ground == null)
                ground = NrTSingleton<TableGroundInfo>.Instance.Get(grountInfoID - 9999);

            // This point is reached after a second ground lookup at the map id minus 9999; for
            // example, 10001 also tries row 2. With still no ground row, no slot position is
            // applied. Only the model viewer then rotates the body.
            if (ground == null)
            {
                // In the model viewer the rotation comes straight from subkind: (subkind - 1) *
                // 90, so subkind 1 gives 0° and subkind 3 gives 180°.
                if (Scene.CurScene == Scene.Type.MODELVIEWER && body != null)
                {
                    float angle = (((subkind - 1) * 90));
                    float localX = body.transform.localPosition.x;
                    float localZ = body.transform.localPosition.z;
                    // For 90° and 270°, a body whose local offset is exactly (1.5, 2.5) is
                    // transposed to (2.5, 1.5). The center child and the collider's size and
                    // center get their x and z swapped too, so the footprint follows the rotated
                    // model. Any other offset is only rotated.
                    if (angle == 90 || angle == 270)
                    {
                        if (localX == 1.5f && localZ == 2.5f)
                        {
                            Vector3 temp2 = new Vector3(localZ, 0, localX);
                            body.transform.localPosition = temp2;
                            trans_center.transform.localPosition = temp2;

                            // The cast requires the gate kind to be created through a TBuildingObj
                            // subclass. Any other type throws InvalidCastException here.
                            TBuildingObj gate = (TBuildingObj)this;
                            if (gate.col != null)
                            {
                                temp2 = gate.col.size;
                                temp2 = new Vector3(temp2.z, temp2.y, temp2.x);
                                gate.col.size = temp2;

                                temp2 = gate.col.center;
                                temp2 = new Vector3(temp2.z, temp2.y, temp2.x);
                                gate.col.center = temp2;
                            }
                        }
                    }
                    body.transform.Rotate(0, angle, 0);
                }
            }
            else
            {
                // When slots exist, a positive subkind is a 1-based slot index. For example,
                // subkind 2 reads Gateinfo[1] for its angle and moves the root to that slot's x
                // and z, keeping the current height. subkind must not exceed the slot count.
                float angle = 0;
                if (Gateinfo.Count > 0)
                {
                    if (subkind > 0)
                    {
                        angle = Gateinfo[subkind - 1].i16Angle;
                        SetPosition(Gateinfo[subkind - 1].i16PosX, Pos.y, Gateinfo[subkind - 1].i16PosY);
                    }
                    else
                    {//예외 처리.
                        // With subkind 0 the spawn position stays as it is. The first four slots
                        // are checked against the spawn coordinates for an angle, and with no
                        // match the angle stays 0.
                        NDebug.Log("Subkind is Zero");
                        for (int i = 0; i < 4 && i < Gateinfo.Count; ++i)
                        {
                            if (x == Gateinfo[i].i16PosX && y == Gateinfo[0].i16PosY)
                            {
                                angle = Gateinfo[i].i16Angle;
                            }
                        }
                    }
                }

                // Same (1.5, 2.5) transposition as the model-viewer branch. The rotation is
                // applied afterwards, so the swapped offset is what gets rotated.
                if (body != null)
                {
                    float localX = body.transform.localPosition.x;
                    float localZ = body.transform.localPosition.z;
                    if (angle == 90 || angle == 270)
                    {
                        if (localX == 1.5f && localZ == 2.5f)
                        {
                            Vector3 temp2 = new Vector3(localZ, 0, localX);
                            body.transform.localPosition = temp2;
                            trans_center.transform.localPosition = temp2;

                            TBuildingObj gate = (TBuildingObj)this;
                            if (gate.col != null)
                            {
                                temp2 = gate.col.size;
                                temp2 = new Vector3(temp2.z, temp2.y, temp2.x);
                                gate.col.size = temp2;

                                temp2 = gate.col.center;
                                temp2 = new Vector3(temp2.z, temp2.y, temp2.x);
                                gate.col.center = temp2;
                            }
                        }
                    }

                    // The gate rotates only its body around Y. The root keeps its identity
                    // rotation.
                    body.transform.Rotate(0, angle, 0);
                }
            }
        }

        // Only kind 15 in the TERRITORY scene gets the upgrade button headup. Btn_PalaceUpagrade
        // exposes it.
        if (kind == 15 && Scene.CurScene == Scene.Type.TERRITORY)
        {
            btn_palaceupgrade = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(baseGO, "Building/Btn_PalaceUpgrade", false);
        }

        // Order matters. Animation components are cached before the subclass OnCreate runs.
        // OnCreate runs before parenting, the HP bar, fog of war, the minimap icon and the
        // renderer snapshot, so subclass code there cannot rely on HP_Object, fowRevealer or
        // renderers yet.
        InitAnimation();

        OnCreate();

        // Units go under the unit root and everything else under the building root. Adding a moat
        // kind makes the moat manager recompute its directions after the reparent.
        if (this is TUnitObj)
        {
            baseGO.transform.parent = TObjectManager.GetUnitRoot();
        }
        else
        {
            baseGO.transform.parent = TObjectManager.GetBuildingRoot();

            //해자인 경우 방향전환
            if (GameDef.IsMoat(kind))
            {
                MonoBehaviourSingleTon<TMoatManager>.Instance.UpdateMoatDirection();
            }
        }

        // Builds the headup HP bar and applies its colour for this side. Both steps are skipped
        // when HPGaugeType is negative.
        HP_Bar_Initialize(bAlly);

        // bAlly는 우리편인지 적인지 구분됨
        if (bAlly)
            AddFOWRevealer();
        else
            AddFOWRenderer();

        // Traps never get a minimap icon.
        if (!IsTrap())
            AddMinimapUnit(kind, bAlly);

        // Renderer snapshot for the decloak fade. materialcontroller.Keep is given the root right
        // after it, and Blink later calls Recover on the same object.
        renderers = baseGO.GetComponentsInChildren<Renderer>();

        materialcontroller.Keep(baseGO);

        return true;
    }

    /// <summary>
    /// Static, so one counter is shared by all instances and only used for naming negative-id
    /// objects. Being a short, it wraps to negative after 32767.
    /// </summary>
    static short tempID = 0;

	/// <summary>
	/// World position of the root. It reads Vector3.zero both before creation and after OnRemove.
	/// </summary>
	public Vector3 Pos { get { return baseGO == null ? Vector3.zero : baseGO.transform.position; } }

    /// <summary>
    /// Order of precedence: a sim_2Team room gives TEAM, a PVP_PRACTICE room gives PRACTICE, a Solo
    /// battle type gives SOLO, and everything else, including having no battle room, gives NONE.
    /// </summary>
    public GameDef.eBattleType GetBattleType()
    {
        if (SimBattleStage.battleRoom != null)
        {
            //12.2 2인전추가되어서 추가된코드임.
            if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.sim_2Team)
                return GameDef.eBattleType.TEAM;

            if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_PRACTICE)
            {
                return GameDef.eBattleType.PRACTICE;
            }
            else if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.Solo)
            {
                return GameDef.eBattleType.SOLO;
            }
        }

        return GameDef.eBattleType.NONE;
    }

    ///비주얼 오브젝트 선택
    public virtual void SelectInVisit() { }

    /// <summary>
    /// 오브젝트 선택시 처리
    /// </summary>
    public virtual void Select(bool isCheckCollectResources = true) { }

    /// <summary>
    /// 오브젝트 선택 상태 해제
    /// </summary>
    public virtual bool CancelSelect() { return false; }

    /// <summary>
    /// 수하정전에서 오브젝트 해제시
    /// </summary>
    public virtual bool ReleaseInVisit() { return false; }

    /// <summary>
    /// 오브젝트 해제시 처리
    /// </summary>
    public virtual bool Release() { return false; }

    /// <summary>
    /// 오브젝트 해제시 처리 (확정되지 않는 오브젝트 해제를 위한 메서드)
    /// </summary>
    public virtual bool ReleaseMine() { return false; }


    public virtual void ClickUnit() {}
    public virtual void DragUnit(Vector3 position) {}
    public virtual void PressUnit(bool isPressed) {}
    public virtual void PressSubButton(string name) {}

    public virtual void PressCancelUnit() { }

    public virtual void CheckShow(bool show) { }

    ////////////////////////////////////////////////////////////////////////////
    // FOW Revealer
    public void AddFOWRevealer()
    {
        // It does nothing without a FOWSystem. Otherwise it destroys existing FOW components,
        // reads Sight from a kind-only table row, and sets the range with the system's reveal
        // margin and a 0.5 minimum. Show(true) then re-enables the body, collider and center. With
        // no table row it returns after RemoveFow, leaving the object with no FOW component.
        if (FOWSystem.instance != null)
        {
            RemoveFow();

            BaseTable.NrUnitInfoType infotype = BaseTable.NrUnitInfoType.PVP;
            if (SimBattleStage.battleRoom != null)
                infotype = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
            BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infotype);

            if (unitInfo == null)
                return;

            fowRevealer = baseGO.AddComponent<FOWRevealer>();
            SetFowRange(unitInfo.Sight, FOWSystem.instance.revealMargin, 0.5f);

            Show(true);
        }
    }
    /// <summary>
    /// Forwards to the revealer. This is a no-op when there is no FOWSystem or the object has no
    /// revealer, as with enemies.
    /// </summary>
    public void SetFowRange(float sight, float margin, float minimum)
    {
        if (FOWSystem.instance != null && fowRevealer != null)
            fowRevealer.SetRange(sight, margin, minimum);
    }

    /// <summary>
    /// Buildings get isGhost set on their renderer component. Every renderer reports visibility
    /// changes to CallBackFowRendererVisible, which toggles the HP bar and the center child. The
    /// field unitInfo is non-null here because creation aborts earlier without it.
    /// </summary>
    public void AddFOWRenderer()
    {
        if (FOWSystem.instance != null)
        {
            RemoveFow();

            fowRenderer = baseGO.AddComponent<FOWRenderers>();

            if(unitInfo.Type == (int)GameDef.eUnitType.Building)
            {
                fowRenderer.isGhost = true;
            }

            fowRenderer.SetCallBackRendererVisible(CallBackFowRendererVisible);
        }
    }

	/// <summary>
	/// Caches the first legacy Animation under the body and all Animators. PlayAnimation prefers
	/// the legacy component when both are present, and does nothing when there is no body.
	/// </summary>
	public void InitAnimation()
	{
		if( body == null )
			return;

		animationClip = body.GetComponentInChildren<Animation>() as Animation;
        animatorClip = body.GetComponentsInChildren<Animator>();
    }

	private Animation animationClip = null;
	private Animator[] animatorClip = null;
	private float lastAniSpeed;

	/// <summary>
	/// Replays the current unitAnimation at the last recorded speed. Until another overload has
	/// stored a speed, lastAniSpeed is 0, and on the Animator path that speed is applied as is.
	/// </summary>
	public void PlayAnimation()
	{
		PlayAnimation(unitAnimation, false, lastAniSpeed);
	}

	public void PlayAnimation(GameDef.eAni animation)
	{
		PlayAnimation(animation, false, 1.0f);
	}

	public void PlayAnimation(GameDef.eAni animation, float a_fAnimSpeed)
	{
		PlayAnimation(animation, false, a_fAnimSpeed);
	}

	public void PlayAnimation(GameDef.eAni animation, bool forcePlay )
	{
		PlayAnimation(animation, forcePlay, 1.0f);
	}

	/// <summary>
	/// Gatekeeping order: there must be a body, and the root must exist and be active.
	/// SpecialAnimationProcess may then swap the requested clip. Only after that does the legacy or
	/// Animator path decide whether to play it.
	/// </summary>
	public void PlayAnimation(GameDef.eAni animation, bool forcePlay, float a_fAnimSpeed )
	{
		if(body == null )
			return;

		if (baseGO == null || baseGO.activeSelf == false)
			return;

        // Runs before any check, so its sound effect for a general's casting plays even if the
        // clip is later refused.
        SpecialAnimationProcess(ref animation);

		if(animationClip != null)
		{
			// The legacy path ignores Casting, Attack and Attack2 entirely and returns before
			// unitAnimation is updated. It also never interrupts Die.
			if(animation == GameDef.eAni.Casting || animation == GameDef.eAni.Attack ||animation == GameDef.eAni.Attack2)
				return;

			// 죽는 애 일땐 취소 안됨
			if(animationClip.IsPlaying("Die"))
				return;

			// While "Skill" plays, only Skill2 may replace it. Any other request is dropped
			// without touching unitAnimation.
			if(animationClip.IsPlaying("Skill")&& animation !=GameDef.eAni.Skill2)
				return;

			unitAnimation = animation;
			lastAniSpeed = a_fAnimSpeed;


            if (forcePlay )
			{
				animationClip.Play(GameDef.strAniName[(int)unitAnimation]);
            }
			else
			{
				animationClip.CrossFade(GameDef.strAniName[(int)unitAnimation]);
			}
		}
		else if (animatorClip != null )
		{
			// On the Animator path, a recorded Skill2 blocks every later request. Because this
			// check runs before unitAnimation is reassigned, this method can never move away from
			// Skill2; only code that sets the public field directly can.
			if (unitAnimation == GameDef.eAni.Skill2)
				return;

			unitAnimation = animation;
            lastAniSpeed = a_fAnimSpeed;

            // 애니메이션 있는지 확인.
            if (aniInfo != null && !aniInfo.IsAnimation(GameDef.strAniName[(int)unitAnimation]))
                return;

            // Animators on inactive objects are skipped. When an aniInfo exists and lacks the clip
            // name, the loop never runs, but unitAnimation and lastAniSpeed have already been
            // updated.
            for (int i=0; i<animatorClip.Length; ++ i)
			{
				if (animatorClip[i].gameObject.activeSelf == false)
					continue;
				animatorClip[i].speed = a_fAnimSpeed;

                // forcePlay restarts the state on layer 0 from normalized time 0. Without it,
                // other clips go through Play on layer 0 with no crossfade.
                if ( forcePlay)
                {
                    animatorClip[i].Play( GameDef.strAniName[ (int)unitAnimation], 0, 0f);
                }
				else
				{
					//걷기, 뛰기, 멀리걷기, 딜레이
					if( unitAnimation == GameDef.eAni.Run || unitAnimation == GameDef.eAni.Walk || unitAnimation == GameDef.eAni.WalkBase 
						|| unitAnimation == GameDef.eAni.Delay || unitAnimation == GameDef.eAni.DelayBase )
					{
						// Locomotion and delay clips blend over 0.1 of the state length instead of
						// snapping.
						animatorClip[i].CrossFade( GameDef.strAniName[ (int)unitAnimation], 0.1f);
					} 
					else
						animatorClip[i].Play( GameDef.strAniName[ (int)unitAnimation], 0);
				}
			}
		}
	}

	/// <summary>
	/// 추가처리할 애니메이션 처리 메서드
	/// </summary>
	/// <param name="animation"></param>
	public void SpecialAnimationProcess( ref GameDef.eAni animation )
	{
		// Reads the field unitInfo, so it needs a completed creation. The cast sound is played for
		// generals each time Casting passes through here.
		if( IsGeneral() && animation == GameDef.eAni.Casting )
		{
			AudioManager.Instance.PlaySFX(baseGO, "CHAR/sfx_cast_red", true, AudioManager.ePlayType.OVERLAP);
		}

		// 옥분 대기 모션 변화
		if( unitInfo.UnitPrefName == "Prefabs/char/poongsandog" )
		{
			// For this one prefab, Idle becomes Idle, Idle2 or Idle3 with equal chance:
			// Random.Range(0, 3) yields 0, 1 or 2.
			int rand = 0;
			if( animation == GameDef.eAni.Idle ) // 대기 상태
			{
				// 확률 0.333:0.333:0.333
				rand = UnityEngine.Random.Range(0, 3);
				switch (rand)
				{
					case 0:
						animation = GameDef.eAni.Idle;
						break;

					case 1:
						animation = GameDef.eAni.Idle2;
						break;
					case 2:
						animation = GameDef.eAni.Idle3;
						break;
				}
			}
			else if( animation == GameDef.eAni.Victory ) // 승리상태
			{
				// Outside a battle room, Victory is replaced by Victory2. Inside one, Victory is
				// left unchanged.
				if( SimBattleStage.battleRoom == null ) // 로비 씬
					animation = GameDef.eAni.Victory2;
			}
		}
	}

	/// <summary>
	/// Created with the object. Keep is called once at creation, and Blink calls Recover on the
	/// same root whenever its highlight value is 0.
	/// </summary>
	public MaterialController materialcontroller = new MaterialController();

	/// <summary>
	/// Generals appear on the minimap only when allied and not summoned. Everything else only gets
	/// an icon inside a PVP_PRACTICE room with a BattleRoomViewer. In any other room the method
	/// silently does nothing.
	/// </summary>
	public void AddMinimapUnit(int kind, bool bAlly)
	{
		if (GameDef.IsGeneral(kind))
		{
			if (bAlly == false || IsSummonUnit)
				return;
		}

		// The container is attached lazily. If it is still missing after that attempt, the
		// arguments are parked in the reserve fields and OnUpdate calls this method again later.
		if (BattleRoomViewer.Instance != null && SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_PRACTICE)
		{
			if (BattleRoomViewer.Instance.minimapobjectlist == null)
				BattleRoomViewer.Instance.AttachMinimapObject();

            if (BattleRoomViewer.Instance.minimapobjectlist == null)
			{
				reserveMinimapUnit = true;
				reserveMinimapAlly = bAlly;
				reserveMinimapKind = kind;

				return;
			}

			// The owner must be a player of the current room. Otherwise the icon is skipped with a
			// log line and is never retried.
			Simulator.BattlePlayer owner = SimBattleStage.battleRoom.GetPlayer(owner_uid);
			if (owner == null)
			{
				UnityEngine.Debug.Log("AddMinimapUnit player == null uid = " + owner_uid);
				return;
			}

            // In sim_2Team rooms the player's own userColor names the icon. Otherwise the 0-based
            // userNum is shifted by one: userNum 0 gives Blue, 1 green, 2 Red, 3 Purple, and 4 or
            // more Emerald.
            string teamColor = string.Empty;
            if( SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.sim_2Team )
            {
                teamColor = owner.userColor;
            }
            else
            {
                switch( owner.userNum + 1 )
                {
                    case 1: teamColor = "Blue"; break;
                    case 2: teamColor = "green"; break;
                    case 3: teamColor = "Red"; break;
                    case 4: teamColor = "Purple"; break;//Purple
                    default: teamColor = "Emerald"; break;
                }
            }

			// Precedence: kinds 1025, 3001 and 3002 always use the Rice icon. Then buildings use
			// "<colour>_Building". Then the local user's own generals use an icon named by the
			// general's Code. Everything else uses "<colour>_Unit".
			string prefName = string.Empty;
			if (kind == 1025 || kind == 3001 || kind == 3002)
			{
				prefName = string.Format("Interface/Img_PvpMinimap_Rice");
			}
			else if (unitInfo.Type == (int)GameDef.eUnitType.Building)
            {
				prefName = string.Format("Interface/Img_PvpMinimap_{0}_Building", teamColor);
			}
			else if (GameDef.IsGeneral(kind) && owner_uid == NrTSingleton<CUser>.Instance.UID)
			{
				BaseTable.NrUnitInfoType infotype			= BaseTable.NrUnitInfoType.PVP;
				if (SimBattleStage.battleRoom != null)
					infotype								= NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
				BaseTable.NrUnitInfo generalInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infotype);

                prefName = string.Format("Interface/Img_PvpMinimap_{0}", generalInfo.Code);
			}
			else
            {
				prefName = string.Format("Interface/Img_PvpMinimap_{0}_Unit", teamColor);
			}

			// In multi-team matches this may overwrite the path chosen above with a team-colour
			// path.
			MultiTeamMiniMapColorSetting(kind, ref prefName, unitType);

			// The prefab is loaded without instantiation. A missing icon prefab ends the attempt
			// without setting a reserve, so no retry follows.
			var item = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(prefName, "UI Root (2D)", TsLoadRequest.LoadType.None) as UnityEngine.Object;

            if (item == null)
            {
                return;
            }

			var button = (GameObject)UnityEngine.Object.Instantiate(item);

			// 위치
			var quaternion	= button.transform.localRotation;
			// Local rotation and scale are captured before reparenting. Assigning transform.parent
			// keeps the world transform and rewrites the local values, so SetData receives the
			// prefab's own local values.
			Vector3 scale	= new Vector3( button.transform.localScale.x, button.transform.localScale.y, button.transform.localScale.z ); 

			button.transform.parent = BattleRoomViewer.Instance.minimapobjectlist.transform;

			// Any earlier minimap component is destroyed immediately before the new one is
			// attached, and the reference then points at the new icon.
			if (minimapUnit != null)
			{
				UnityEngine.Object.DestroyImmediate(minimapUnit.GetComponent<PvpMiniMapUnitPosition>(), false);
				minimapUnit = null;
			}

			minimapUnit = button.AddComponent<PvpMiniMapUnitPosition>();
			minimapUnit.SetData( ID, kind, owner.userNum, baseGO.transform, quaternion, scale, !clientObj, (int)unitType );
		}
	}

    /// <summary>
    /// Only acts in multi-team matches, and never for the three Rice kinds. The owner's team colour
    /// index replaces the whole path with a lower-case base, and a suffix chosen by unit type is
    /// appended.
    /// </summary>
    private void MultiTeamMiniMapColorSetting( int iKind, ref string strPrefabPath, GameDef.eUnitType _unitType )
    {
        if( false == TeamManager.Instance.GetMultiTeam() )
            return;

        if( iKind == 1025 || iKind == 3001 || iKind == 3002 )
            return;

        Simulator.BattlePlayer owner = SimBattleStage.battleRoom.GetPlayer(owner_uid);
        int iColorIdx = TeamManager.Instance.GetTeamColorIdx(owner);

        // Only indexes 0 to 3 are mapped. Any other index returns early and keeps the path from
        // AddMinimapUnit.
        switch( iColorIdx )
        {
            case 0:
                strPrefabPath = "interface/img_pvpminimap_blue";
                break;
            case 1:
                strPrefabPath = "interface/img_pvpminimap_emerald";
                break;
            case 2:
                strPrefabPath = "interface/img_pvpminimap_red";
                break;
            case 3:
                strPrefabPath = "interface/img_pvpminimap_pink";
                break;
            default:
                return;
        }

        // For example, index 2 for a building becomes "interface/img_pvpminimap_red_building", and
        // index 0 for a unit becomes "interface/img_pvpminimap_blue_unit".
        if( _unitType == GameDef.eUnitType.Building )
        {
            strPrefabPath = string.Format( "{0}_building", strPrefabPath );
        }
        else
        {
            strPrefabPath = string.Format( "{0}_unit", strPrefabPath );
        }
    }

	/// <summary>
	/// Destroys the whole icon object at once, not just the component, and clears the reference so
	/// AddMinimapUnit can create a new one.
	/// </summary>
	public void RemoveMinimapUnit()
	{
		if (minimapUnit != null)
		{
			UnityEngine.Object.DestroyImmediate(minimapUnit.gameObject, false);
			minimapUnit = null;
		}
	}

	/// <summary>
	/// 건설 Delegate함수 : Accept
	/// </summary>
	public void _delegate_build_accepted()
	{
		// On acceptance the object stops being a temporary placement and loses the
		// lack-of-resources flag before the territory drops its temp building reference.
		// Cancelling below only drops that reference.
		tempObject = false;
		isLackResource = false;
		NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
	}

	/// <summary>
	/// 건설 Delegate함수 : Cancel
	/// </summary>
	public void _delegate_build_canceled()
	{
		NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
	}

	/// <summary>
	/// If run is false the value is forced to 0. The value is written as "_Select" on every
	/// material of every renderer under the body, inactive ones included. A value of 0 also calls
	/// materialcontroller.Recover on the root.
	/// </summary>
	public void Blink(bool run, float value)
	{
		if (body == null)
			return;

		if (run == false)
			value = 0;

		// Renderer.materials hands back per-renderer material instances in Unity. The Keep/Recover
		// pair on materialcontroller is what brings the object back after a highlight.
		Renderer[] renderer = body.GetComponentsInChildren<Renderer>(true) as Renderer[];

		foreach (Renderer r in renderer)
		{
			foreach( Material mat in r.materials )
			{
				mat.SetFloat("_Select", value);
			}
		}

		if (value == 0)
			materialcontroller.Recover(baseGO);
	}

    /// <summary>
    /// Same as the two-argument Blink, but it also writes "_LightPower" on each material. Timed
    /// blinks and target highlighting use this overload.
    /// </summary>
    public void Blink(bool run, float value, float power)
    {
        if (body == null)
            return;

        if (run == false)
            value = 0;

        Renderer[] renderer = body.GetComponentsInChildren<Renderer>(true) as Renderer[];

        foreach (Renderer r in renderer)
        {
            foreach (Material mat in r.materials)
            {
                mat.SetFloat("_Select", value);
				mat.SetFloat("_LightPower", power);
            }
        }

        if (value == 0)
            materialcontroller.Recover(baseGO);
    }

    /// <summary>
    /// 오브젝트를 하이라이팅 시킨다.
    /// </summary>
    public void Blink(float blinkSpeed, float power, float time)
    {
        // Timed highlight: blinkSpeed becomes the "_Select" value and blinkTime becomes an
        // absolute end time. For example, time 2 at Time.time 10 ends at 12, after which
        // CheckBlinkTime turns the highlight off.
        Blink(true, blinkSpeed, power);

        blinkTime = Time.time + time;
    }

    /// <summary>
    /// A value of -1 means no timed blink is pending. Any positive value is an absolute Time.time
    /// deadline.
    /// </summary>
    public float blinkTime = -1f;
    /// <summary>
    /// 블링크 타임을 현재 시간과 비교하여, 지났다면 블링크 false처리.
    /// </summary>
    private void CheckBlinkTime()
    {
        // Runs from OnUpdate. Once the deadline has passed, it clears the deadline before
        // switching the highlight off, so the off call happens only once.
        if (blinkTime > 0 && blinkTime < Time.time)
        {
            blinkTime = -1f;
            Blink(false, 0f, 0f);
        }
    }
   
    /// <summary>
    /// 피격시 어그로 효과를 보여준다.
    /// </summary>
    public void ShowAggroEffect()
    {
        // Kinds 20, 27, 17, 2001, 2002 and 2003 never show the hit effect. Everyone else gets a
        // 0.5 s hit effect at dm_target playing one of two clips with equal chance.
        if (kind == 20 || kind == 27 || kind == 2001 || kind == 2002 || kind == 2003 || kind == 17)
            return;

        GameObject effect = InstantObjectManager.Make("Prefabs/Effects/eff_attack_hit", dm_target.position, 0.5f);
        if (null != effect)
        {
            effect.SetActive(true);
            Animator anim = effect.GetComponentInChildren<Animator>();
            // If the spawned effect's Animator object is inactive in the hierarchy, the effect is
            // left without choosing a clip.
            if (anim.gameObject.activeInHierarchy == false)
                return;

            if (UnityEngine.Random.Range(0, 2) == 0)
                anim.Play("ef_attack_hit01");
            else
                anim.Play("ef_attack_hit02");
        }
    }

    /// <summary>
    /// 어그로값에 따라서 어그로 이펙트를 보여준다
    /// </summary>
    /// <param name="aggro"></param>
    public void ShowAggro(int aggro)
    {
        // Negative aggro is ignored. Positive aggro creates the effect once and reuses it on later
        // calls. Zero releases it and clears the room's lastAggroObj.
        if (aggro > 0)
        {
            if (aggro_eff == null)
            {
                // A building's effect is not parented to the object, while a unit's effect is
                // attached to baseGO so it follows the moving unit. The object is registered as
                // the room's lastAggroObj.
                if (this is TBuildingObj)
                {
                    aggro_eff = InstantObjectManager.MakeSingle("Prefabs/Effects/eff_attack_agro2", dm_target.position, 0);
                }
                else if (this is TUnitObj)
                {
                    aggro_eff = InstantObjectManager.MakeSingle("Prefabs/Effects/eff_attack_agro2", dm_target.position, 0, baseGO);
                }


                NrTSingleton<BattleRoom>.Instance.lastAggroObj = this;
            }

            if (aggro_eff == null)
                return;

            aggro_eff.SetActive(true);

            Animator anim = aggro_eff.GetComponentInChildren<Animator>();
            if (anim == null)
                return;

            if (anim.gameObject.activeInHierarchy == false)
                return;

            // Bands by aggro: 1–40 gives agro01, 41–80 agro02, 81–120 agro03, 121–160 agro04, and
            // above 160 agro05. For example, aggro 95 plays ef_attack_agro03. Every band plays the
            // same sound.
            if (aggro <= 40)
            {
                anim.Play("ef_attack_agro01");
                AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
            }
            else if (aggro <= 80)
            {
                anim.Play("ef_attack_agro02");
                AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
            }
            else if (aggro <= 120)
            {
                anim.Play("ef_attack_agro03");
                AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
            }
            else if (aggro <= 160)
            {
                anim.Play("ef_attack_agro04");
                AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
            }
            else
            {
                anim.Play("ef_attack_agro05");
                AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
            }
        }
        else if (aggro == 0 && aggro_eff != null)
        {
            // The effect is only deactivated and the reference dropped, so the next positive aggro
            // creates a fresh one through MakeSingle.
            aggro_eff.SetActive(false);
            aggro_eff = null;
            NrTSingleton<BattleRoom>.Instance.lastAggroObj = null;

        }
    }

    public virtual void Drag(Vector3 pos, Vector3 fix)
    {
    }

    /// <summary>
    /// Swaps between the "TT_Building" and "TT_Building_floating" shaders in either direction
    /// across the whole root hierarchy.
    /// </summary>
    public void Floating(bool bFloating)
    {
        if (bFloating)
        {
            // 공중부양 변경
            materialcontroller.ChangeShader(baseGO, "TT_Building", "TT_Building_floating");
        }
        else
        {
            materialcontroller.ChangeShader(baseGO, "TT_Building_floating", "TT_Building");
        }
    }

    /// <summary>
    /// Last value stored by SetLogicPosition, after its adjustments. It is Vector3.zero until the
    /// first call.
    /// </summary>
    public Vector3 GetLogicPosition()
    {
        return logicPosition;
    }

    /// <summary>
    /// 원하는 Logic(게임로직계산관련)포지션을 설정
    /// </summary>
    /// <param name="pos"></param>
    public void SetLogicPosition(Vector3 pos)
    {
        // Air units are shifted one unit down on x and z, so (10, 0, 10) is stored as (9, 0, 9).
        // Ground unit types in PVP_PRACTICE rooms with an even size above 1 get half a unit added,
        // so a size-2 unit at (4, 0, 6) is stored as (4.5, 0, 6.5). A size-3 unit is stored
        // unchanged.
        if (unitInfo.MoveType == BaseTable.NrUnitInfo.eMoveType.eMoveType_Air)
        {
            pos.x--;
            pos.z--;
        }
        else if (unitInfo.Type == (int)GameDef.eUnitType.UNIT_INFANTRY
            || unitInfo.Type == (int)GameDef.eUnitType.UNIT_CAVALRY
            || unitInfo.Type == (int)GameDef.eUnitType.UNIT_GIANT)
        {
            //2이상의 크기를 가지는 캐릭터는 들어오는 위치가 (x.0, z.0) 이 되므로 보정해준다
            if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_PRACTICE && unitInfo.Size > 1 && unitInfo.Size % 2 == 0)
            {
                pos.x += 0.5f;
                pos.z += 0.5f;
            }
        }

        // OnUpdate moves the model toward this value on later frames. Nothing is moved immediately
        // here.
        logicPosition = pos;
    }

    /// <summary>
    /// 객체의 위치를 설정
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="z"></param>
    public void SetPosition(float x, float y, float z)
    {
        // Convenience overload that forwards to the virtual Vector3 version, so subclass overrides
        // apply to both.
        SetPosition(new Vector3(x, y, z));
    }

    /// <summary>
    /// 객체의 위치를 설정
    /// </summary>
    /// <param name="pos"></param>
    public virtual void SetPosition(Vector3 pos)
    {
        // The root is moved directly, but logicPosition is not updated. While logicPosition is
        // non-zero, OnUpdate keeps pulling the model back toward it.
        if (baseGO != null)
        {
            baseGO.transform.position = pos;
        }
    }

    #region [OnCreate OnDestory]
    /// <summary>
    /// Hooks for subclasses. _CreateGameObject calls OnCreate after the body, anchors, gate
    /// placement and animation components are set up. OnDestory is not called anywhere in this
    /// class.
    /// </summary>
    public virtual void OnCreate()
    {
    }

    public virtual void OnDestory()
    {
    }
    #endregion [OnCreate OnDestory]

    /// <summary>
    /// Destroys the root and hides the aggro effect. Unity defers Destroy to the end of the frame,
    /// but baseGO is set to null at once so Pos and the null checks see it as gone. The minimap
    /// icon and the HP headup are not released here.
    /// </summary>
    public virtual void OnRemove()
    {
        if (baseGO != null)
        {
            UnityEngine.Object.Destroy(baseGO);
            baseGO = null;

            if (aggro_eff != null)
            {
                aggro_eff.SetActive(false);
                aggro_eff = null;
            }
        }
    }

    /// <summary>
    /// Velocity state kept across frames by SmoothDamp. It is passed by reference, so it must
    /// persist on the object rather than be a local.
    /// </summary>
    public Vector3 logicPosVeclocity = Vector3.zero;
    /// <summary>
    /// 업데이트시 처리 
    /// </summary>
    public virtual void OnUpdate()
    {
        // Syncs the model to the logic position. A gap over 2 units snaps; for example, 3 units
        // away jumps straight there. Smaller gaps ease in with SmoothDamp over about 0.05 s.
        if (logicPosition != Vector3.zero && logicPosition != baseGO.transform.position)
        {
            //Logic 상의 위치와 3차원 오브젝트의 위치를 같게 맞춘다.
            //SmoothDamp로 이동, 이동에 소요시간이 너무 차이나는 경우에는 그냥 이동하도록 처리
            float distance = Vector3.Distance(logicPosition, baseGO.transform.position);
            if (distance > 2.0f)
				baseGO.transform.position = logicPosition;
            else
                baseGO.transform.position = 
                    Vector3.SmoothDamp(baseGO.transform.position, logicPosition, ref logicPosVeclocity, 0.05f);
        }
        
        // Timed features run after the position sync. The sub-range eases its angle, and an
        // expired timed blink is switched off.
        UpdateShowSubRange();

        CheckBlinkTime();

        // 센터 포지션 
        if (trans_center != null)
            CenterPos = trans_center.position;
        else if (bodyTrans != null)
            CenterPos = bodyTrans.position;


        // Minimap Unit
        if (reserveMinimapUnit)
        {
            // Retries a parked minimap icon each frame. In PVP_PRACTICE rooms it also keeps asking
            // the viewer to attach its container until one exists.
            if (BattleRoomViewer.Instance.minimapobjectlist != null)
            {
                reserveMinimapUnit = false;
                AddMinimapUnit(reserveMinimapKind, reserveMinimapAlly);
            }
            else if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_PRACTICE)
            {
                BattleRoomViewer.Instance.AttachMinimapObject();
            }
        }

        // HP bar expiry, the unit-specific glance, gauge easing and the decloak fade run next. The
        // delayed remove and die checks run last, once all visuals for the frame are updated.
        UpdateShowHp();

        UpdateUnitCheck();

        UpdateGauge();

        UpdateVisibility();

        CheckRemove();

        CheckDie();
    }

    /// <summary>
    /// 목표에 대한 공격(Animation, Effect)을 전송
    /// </summary>
    /// <param name="obj"></param>
    public virtual void Attack(TBaseObj obj, bool playAttackSound)
    {
        // The base class only plays sounds. Subclasses add animation and effects, and pass
        // playAttackSound to decide whether this sound is used.
        if (playAttackSound)
            PlayAttackSound(obj.kind);
    }

	/// <summary>
	/// Default for objects that cannot move. It returns -1, and subclasses with movement override
	/// it.
	/// </summary>
	public virtual int MoveTo(Vector3 pos, bool usePathFind = true)
	{
		return -1;
	}

	/// <summary>
	/// 몬스터, 유닛일 경우 이동
	/// </summary>
	public virtual void Move() { }


	/// <summary>
	/// 몬스터, 유닛일 경우 정해진 시간 내에 주어진 방향 바라보기
	/// </summary>
	/// <param name="time">방향 변경 소요 시간</param>
	public virtual void LookTo(Vector3 pos, float time) { }

    public virtual void Rotate(float angle, float time) { }

    public virtual void Knockback(Vector3 _pos, float distance, float speed) {  }

	public virtual void Stop() { }

	public virtual void OpenGate() { }

	public virtual bool IsMoving() { return false; }

    public virtual float GetBound() { return 0; }

    public virtual void SetColorFromMovable() { }

    /// <summary>
    /// The base class only plays a hit sound chosen from the attacker's kind. attackerKind is the
    /// kind that hit this object, and hp, maxhp and damage are left to subclasses.
    /// </summary>
    public virtual void Hit(int attackerKind, int hp, int maxhp, int damage, bool playHitSound)
    {
        if( playHitSound )
            PlayHitSound( attackerKind ); // 우리가 맞은 탄창의 종류
    }

    public virtual void Healed() { }

    public virtual void BuildUp(bool bShow) { }

    public virtual void ShowAttackLimit(int limit) { }

    /// <summary>
    /// The attack sound is the hit-table name plus a random numeric suffix, and "NONE" disables it.
    /// Infantry, cavalry and giant units also play a voice line when their kind has a talk count.
    /// </summary>
    private void PlayAttackSound(int targetKind)
    {
        if (hitInfo != null && hitInfo.attackSoundName != "NONE")
        {
            string attackSound = string.Format("{0}{1}", hitInfo.attackSoundName, UnityEngine.Random.Range(1, hitInfo.attackSoundCount - 1));
            AudioManager.Instance.PlaySFX(baseGO, attackSound, true, AudioManager.ePlayType.OVERLAP);
        }

        // Talk counts are listed per kind: 7 or 4 lines. A kind not listed keeps 0 and speaks no
        // line.
        if (unitInfo.Type == (int)GameDef.eUnitType.UNIT_CAVALRY
            || unitInfo.Type == (int)GameDef.eUnitType.UNIT_INFANTRY
            || unitInfo.Type == (int)GameDef.eUnitType.UNIT_GIANT)
        {
            int talkCount = 0;
            switch (kind)
            {
                case 1004:
                case 1005:
                case 1006:
                case 1007:
                case 1008:
                case 1009:
                case 1010:
                case 1016:
                case 1019:
                case 1029:
                case 1054:
                    talkCount = 7;
                    break;
                case 1011:
                case 1012:
                case 1013:
                case 1014:
                case 1015:
                case 1021:
                case 1030:
                case 1033:
                case 1034:
                case 1035:
                case 1036:
                case 1037:
                case 1038:
                case 1040:
                case 1041:
                case 1042:
                case 1043:
                case 1044:
                case 1045:
                    talkCount = 4;
                    break;
            }

            // The line index runs from 1 to talkCount, so a count of 4 picks
            // "CHAR/<code>_attack_talk_01" to "_04". PlaySFXInterval is used instead of PlaySFX
            // for these lines.
            if (talkCount > 0)
            {
                string talkSound = string.Format("CHAR/{0}_attack_talk_0{1}", code, UnityEngine.Random.Range(1, talkCount + 1));
                AudioManager.Instance.PlaySFXInterval(baseGO, talkSound, true, AudioManager.ePlayType.OVERLAP);
            }
        }
    }

    /// <summary>
    /// Chooses the sound of the attacker's projectile hitting this object. A negative kind, kind
    /// 1054 and the absence of a battle room all stay silent.
    /// </summary>
    private void PlayHitSound(int targetKind)
    {
        if (targetKind < 0)
            return;

        if (targetKind == 1054)
            return;

        if (SimBattleStage.battleRoom == null)
            return;

        // This lookup passes the room type itself instead of the info type used elsewhere, and it
        // needs a live battle room, which the early return guarantees.
        BaseTable.NrUnitInfo targetInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(targetKind, SimBattleStage.battleRoom.Type);
        if (targetInfo == null)
        {
            Debug.LogError("타겟 정보가 없습니다. " + targetKind);
            return;
        }

        BaseTable.NrHitInfo targetHitInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(targetInfo.HitCode);
        // When the attacker's hit table names a sound, it wins and no fallback runs. "UNUSE" mutes
        // it outright. A "NONE" name or a missing row falls through to the fixed bullet sounds and
        // the per-kind counts below.
        if (targetHitInfo != null && targetHitInfo.hitSoundName != "NONE")
        {
            if (targetHitInfo.hitSoundName != "UNUSE")
            {
                string hitSound = string.Format("{0}{1}", targetHitInfo.hitSoundName, UnityEngine.Random.Range(1, targetHitInfo.hitSoundCount - 1));
                AudioManager.Instance.PlaySFX(baseGO, hitSound, true, AudioManager.ePlayType.OVERLAP);
            }
        }
        else if (targetKind == 1021 || targetKind == 1015 || targetKind == 1010 || targetKind == 1007)
        {
            AudioManager.Instance.PlaySFX(baseGO, "CHAR/bullet_blue_hit_01", true, AudioManager.ePlayType.OVERLAP);
        }
        else if (targetKind == 1013 || targetKind == 1016)
        {
            AudioManager.Instance.PlaySFX(baseGO, "CHAR/bullet_red_hit_01", true, AudioManager.ePlayType.OVERLAP);
        }
        else if (targetKind != 2002 && targetKind != 2003)
        {
            // Per-kind number of generic hit variations. Kinds 2002 and 2003 are excluded before
            // this switch, and a kind not listed keeps 0 and plays nothing.
            int hitCount = 0;
            switch (targetKind)
            {
                case 1004:
                case 1005:
                case 1023:
                case 1053:
                    hitCount = 5;
                    break;
                case 1009:
                    hitCount = 4;
                    break;
                case 1011:
                case 1012:
                case 1019:
                case 1030:
                case 1035:
                case 1038:
                    hitCount = 3;
                    break;
                case 1006:
                case 1008:
                case 1014:
                case 1018:
                case 1027:
                case 1029:
                case 1033:
                case 1034:
                case 1036:
                case 1040:
                case 1041:
                case 1042:
                case 1044:
                case 1045:
                    hitCount = 2;
                    break;
            }

            // The index runs from 1 to hitCount. For example, attacker kind 1009 with count 4
            // plays one of "CHAR/<code>_hit_01" to "_04", named by the attacker's code.
            if (hitCount > 0)
            {
                string hitSound = string.Format("CHAR/{0}_hit_0{1}", targetInfo.Code, UnityEngine.Random.Range(1, hitCount + 1));
                AudioManager.Instance.PlaySFX(baseGO, hitSound, true, AudioManager.ePlayType.OVERLAP);
            }
        }
    }

    /// <summary>
    /// Only chooses the bar name and its colour; no headup is created here. Units also hide their
    /// own "HP" child. Barricades take the unit bar, other buildings the building bar, and generals
    /// the general bar.
    /// </summary>
    public void HP_Bar_Initialize_Defense(bool bAlly)
    {
        if (this is TBuildingObj)
        {
            if (IsBarricade())
            {
                HP_Bar_Name = "Unit/HP_Char";
            }
            else
            {
                HP_Bar_Name = "Building/HP_Building2";
            }
        }
        else if (this is TUnitObj)
        {
            // 유닛머리위에 있는 HP표시 끄기
            Transform t = baseGO.transform.FindChild("HP");
            if (t != null)
            {
                t.gameObject.SetActive(false);
            }

            if (IsGeneral())
            {
                HP_Bar_Name = "Unit/HP_General";
            }
            else
            {
                HP_Bar_Name = "Unit/HP_Char";
            }
        }



        // Allies get green and others get red through change_hpgauge_color. That helper tints the
        // HP_Progress material when one exists, otherwise showHpGuage.
        if (bAlly)
        {
            change_hpgauge_color(new Color(0.22745098f, 1f, 0.1254902f));
        }
        else
        {
            change_hpgauge_color(new Color(0.9019608f, 0.0f, 0f));
        }
    }

    /// <summary>
    /// Filled only by the general-bar setups, both here and in HPGaugeTypeSetting. The colour
    /// methods write sprite names into it only for generals or gauge type 2.
    /// </summary>
    private UISprite[] m_General_HPBarSprite = new UISprite[(int)eGeneralHPBarType.GHT_MAX];

    // hpbar 초기화
    private void HP_Bar_Initialize(bool bAlly)
    {
        // A negative HPGaugeType means no bar at all, and even colouring is skipped. A missing
        // unitInfo is treated like type 0.
        if (unitInfo != null && unitInfo.HPGaugeType < 0)
            return;

        // A positive gauge type follows its own table-driven setup. Type 0 picks a bar name from
        // the class (building or unit), instantiates it and wires the variant below.
        if (unitInfo != null && unitInfo.HPGaugeType > 0)
        {
            HPGaugeTypeSetting(unitInfo.HPGaugeType);
        }
        else
        {
            if (this is TBuildingObj)
            {
                BuildingHP_PrefabNameSetting();
            }
            else if (this is TUnitObj)
            {
                UnitHP_PrefabNameSetting();
            }

            // The headup is created on the root. If it cannot be loaded, HP_Object stays null and
            // the HP methods become no-ops, though colouring still runs.
            HP_Object = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(baseGO, HP_Bar_Name, false);

            if (HP_Object != null)
            {
                // Variant choice: non-general units and barricades use the HPBarProgress fill.
                // Generals use the sprite trio plus a progress bar. Every other building uses the
                // root UIProgressBar and the Foreground sprite.
                if ((this is TUnitObj || IsBarricade()) && !IsGeneral())
                {
                    HP_Progress = NrTSingleton<HeadUpManager>.Instance.GetChildControl<HPBarProgress>(HP_Object, "Foreground");
                    HP_Progress.value = 1.0f;
                }
                else if (IsGeneral())
                {
                    // Generals read three sprites by child name, and showHpGuage points at the
                    // "TransparentBg" sprite rather than the fill.
                    showHpProgress = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UIProgressBar>(HP_Object, "Foreground");

                    m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_GEM] = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Gem");
                    m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_TRANSPARENTBG] = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "TransparentBg");
                    m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_BAR] = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Foreground");

                    showHpGuage = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "TransparentBg");

					Transform  tempTrans = HP_Object.transform.FindChild("NickName");
					Transform trans2 = HP_Object.transform.FindChild("TransparentBg");

					// The nickname row stays hidden except in PvP scenes whose room is
					// PVP_PRACTICE and once the quest unlocked by open-limit 10002 is complete.
					bool showName = false;

					if (Scene.CurScene == Scene.Type.PVP_NEW || Scene.CurScene == Scene.Type.PVP_PRACTICE)
					{
						if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_PRACTICE)
						{
							string limNum = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(10002);
							showName = NrTSingleton<QuestManager>.Instance.IsQuestComplete(limNum);
						}
					}

					// The nickname object and the "TransparentBg" object are switched together, so
					// the background also disappears when the name is hidden.
					tempTrans.gameObject.SetActive(showName);
					trans2.gameObject.SetActive(showName);

					if (showName)
					{
						tempTrans = tempTrans.FindChild("Label");
						var label = tempTrans.GetComponent<UILabel>();
						var player = SimBattleStage.battleRoom.GetPlayer(owner_uid);
						
						label.text = player.NickName;
					}
				}
                else
                {
                    showHpGuage = NrTSingleton<HeadUpManager>.Instance.GetChildControl< UISprite >( HP_Object, "Foreground" );
                    showHpProgress = HP_Object.GetComponent<UIProgressBar>();
                    showHpProgress.value = 1.0f;
                }

                // 유닛이고 소, 곡간, 사료, 노예, 예비병이면 헤드업 생성 숨김
                if (this is TUnitObj && kind != 1053 && kind != 1023 && !GameDef.IsWorker(kind) )
                {
                    // 전투중인 경우에만 기본적으로 표시한다.
					bool show = SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.Solo;

					// Units other than kinds 1053 and 1023 and workers start with the bar hidden
					// unless they are in a non-Solo battle room. The excluded kinds and buildings
					// keep the headup's default active state.
					HP_Object.SetActive(show);
                }
            }
        }

        // Colouring runs for every HPGaugeType that is not negative, whether or not a headup was
        // created.
        HPBarColorSetting(bAlly);
    }

    /// <summary>
    /// Three paths: table-driven gauge types inside a battle room, fixed ally or enemy colours
    /// outside team battles, and per-player colours in team battles.
    /// </summary>
    public void HPBarColorSetting(bool bAlly)
    {
        if (SimBattleStage.battleRoom != null && unitInfo != null && unitInfo.HPGaugeType > 0)
        {
            HPBarColorTypeSetting(unitInfo.HPGaugeType);
        }
        else
        {
            string strSetColor = string.Empty;

			// Solo matches and scenes without a room use fixed colours: green or red for
			// barricades and plain units, "Green" or "Red" sprite sets for generals, and
			// "Bar_Blue_Building" or "Bar_Red_Building" with a white tint for buildings.
			if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.Solo)
            {
                if (kind == 20 || kind == 27)
                {
                    if (bAlly == true)
                    {
                        change_hpgauge_color(new Color(0.22745098f, 1f, 0.1254902f));
                    }
                    else
                    {
                        change_hpgauge_color(new Color(0.9019608f, 0.0f, 0f));
                    }
                }
                else if (this is TUnitObj)
                {
                    if (IsGeneral())
                    {
                        strSetColor = string.Empty;
                        if (bAlly)
                            strSetColor = "Green";
                        else
                            strSetColor = "Red";

                        m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_GEM].spriteName = string.Format("Gem_{0}", strSetColor);
                        m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_TRANSPARENTBG].spriteName = string.Format("TransparentBg_{0}", strSetColor);
                        m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_BAR].spriteName = string.Format("Bar_{0}", strSetColor);
                    }
                    else
                    {
                        if (bAlly == true)
                        {
                            change_hpgauge_color(new Color(0.22745098f, 1f, 0.1254902f));
                        }
                        else
                        {
                            change_hpgauge_color(new Color(0.9019608f, 0.0f, 0f));
                        }
                    }
                }
                else if (this is TBuildingObj)
                {
                    // Building sprites carry their own colour, so the tint and the stored gauge
                    // colour become white. BlinkHpGauge and ShowHP then brighten from white.
                    if (bAlly == true)
                    {
                        strSetColor = "Bar_{0}_Building";

                        showHpGuage.spriteName = string.Format(strSetColor, "Blue");
                        showHpGuage.color = Color.white;
                        guageHp_color = Color.white;
                    }
                    else
                    {
                        strSetColor = "Bar_{0}_Building";

                        showHpGuage.spriteName = string.Format(strSetColor, "Red");
                        showHpGuage.color = Color.white;
                        guageHp_color = Color.white;
                    }
                }
            }
            else
            {
                // In team battles the owner must be found in the room. Otherwise the bar keeps the
                // colours it was instantiated with.
                var l_bpPlayer = SimBattleStage.battleRoom.GetPlayer(owner_uid);
                bool looReturnValue_MultiTeam = TeamManager.Instance.GetMultiTeam();

                if (l_bpPlayer != null)
                {
                    if( looReturnValue_MultiTeam )
                    {
                        MultiTeamHPColorSetting( l_bpPlayer );
                    }
                    else
                    {
                        NormalTeamHPColorSetting( l_bpPlayer, bAlly );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only team ids 1 to 5 are coloured. Team colour indexes 0 to 3 map to Blue, SkyBlue, Red and
    /// Orange.
    /// </summary>
    void MultiTeamHPColorSetting( Simulator.BattlePlayer l_bpPlayer )
    {
        string strSetColor = string.Empty;

        if ( 0 != l_bpPlayer.teamID && 6 > l_bpPlayer.teamID )
        {
            strSetColor = string.Empty;
            switch( TeamManager.Instance.GetTeamColorIdx( l_bpPlayer ) )
            {
                case 0: strSetColor = "Blue"; break;
                case 1: strSetColor = "SkyBlue"; break;
                case 2: strSetColor = "Red"; break;
                case 3: strSetColor = "Orange"; break;
            }

            if ( IsGeneral() )
            {
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_GEM].spriteName = string.Format( "Gem_{0}", strSetColor );
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_TRANSPARENTBG].spriteName = string.Format( "TransparentBg_{0}", strSetColor );
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_BAR].spriteName = string.Format( "Bar_{0}", strSetColor );
            }
            else if (this is TBuildingObj)
            {
                string tempValue = "Bar_{0}_Building";
                showHpGuage.spriteName = string.Format(tempValue, strSetColor);
                showHpGuage.color = Color.white;
                guageHp_color = showHpGuage.color;
            }
            else
            {
                // Non-general units take their tint from the TeamManager base colour for this
                // player, not from a sprite name.
                change_hpgauge_color( TeamManager.Instance.GetTeamColor( BaseTable.TableColorInfo.eColorType.BASE, l_bpPlayer ) );
            }
        }
    }

    /// <summary>
    /// The relationship picks the colour: the local user's own objects are Green (colour index 1),
    /// allies Blue (index 0) and enemies Red (index 2). Generals get sprite names, buildings get
    /// "Bar_&lt;colour&gt;_Building" with a white tint, and other units get a tint.
    /// </summary>
    void NormalTeamHPColorSetting( Simulator.BattlePlayer l_bpPlayer, bool bAlly )
    {
        string strSetColor = string.Empty;

        if (l_bpPlayer.uid == NrTSingleton<CUser>.Instance.UID)
        {
            if (IsGeneral())
            {
                strSetColor = "Green";

                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_GEM].spriteName = string.Format("Gem_{0}", strSetColor);
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_TRANSPARENTBG].spriteName = string.Format("TransparentBg_{0}", strSetColor);
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_BAR].spriteName = string.Format("Bar_{0}", strSetColor);
            }
            else if (this is TBuildingObj)
            {
                strSetColor = "Bar_{0}_Building";

                if (showHpGuage != null)
                {
                    showHpGuage.spriteName = string.Format(strSetColor, "Green");
                    showHpGuage.color = Color.white;
                }
                guageHp_color = Color.white;
            }
            else
            {
                change_hpgauge_color(GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.BASE, 1));
            }
        }
        else if (bAlly)
        {
            if (IsGeneral())
            {
                strSetColor = "Blue";

                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_GEM].spriteName = string.Format("Gem_{0}", strSetColor);
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_TRANSPARENTBG].spriteName = string.Format("TransparentBg_{0}", strSetColor);
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_BAR].spriteName = string.Format("Bar_{0}", strSetColor);
            }
            else if (this is TBuildingObj)
            {
                strSetColor = "Bar_{0}_Building";

                if (showHpGuage != null)
                {
                    showHpGuage.spriteName = string.Format(strSetColor, "Blue");
                    showHpGuage.color = Color.white;
                }
                guageHp_color = Color.white;
            }
            else
            {
                change_hpgauge_color(GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.BASE, 0));
            }
        }
        else
        {
            if (IsGeneral())
            {
                strSetColor = "Red";

                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_GEM].spriteName = string.Format("Gem_{0}", strSetColor);
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_TRANSPARENTBG].spriteName = string.Format("TransparentBg_{0}", strSetColor);
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_BAR].spriteName = string.Format("Bar_{0}", strSetColor);
            }
            else if (this is TBuildingObj)
            {
                strSetColor = "Bar_{0}_Building";

                if (showHpGuage != null)
                {
                    showHpGuage.spriteName = string.Format(strSetColor, "Red");
                    showHpGuage.color = Color.white;
                }
                guageHp_color = Color.white;
            }
            else
            {
                change_hpgauge_color(GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.BASE, 2));
            }
        }        
    }

    /// <summary>
    /// Default bar name for type-0 units: the general bar for generals, the plain character bar
    /// otherwise.
    /// </summary>
    void UnitHP_PrefabNameSetting()
    {
		if (IsGeneral())
		{
			HP_Bar_Name = "unit/hp_general2";
		}
		else
		{
			HP_Bar_Name = "unit/hp_char";
		}
	}

    /// <summary>
    /// Default bar name for type-0 buildings: barricade kinds 20 and 27 use the unit bar, kind 15
    /// the palace bar, and all others the generic building bar.
    /// </summary>
    void BuildingHP_PrefabNameSetting()
    {
        switch (kind)
        {
            case 20:
            case 27:
                {
                    HP_Bar_Name = "unit/hp_char";
                }
                break;

            case 15:
                HP_Bar_Name = "building/hp_building_palace2";
                break;

            default:
                HP_Bar_Name = "building/hp_building2";
                break;
        }
    }

    /// <summary>
    /// Updates the bar and sets how long it stays visible. percent -1 means redisplay the last
    /// value. Zero or negative percent, or a negative time, hides the bar. Fog checks can hide it
    /// as well.
    /// </summary>
    public void ShowHP(float percent, float time)
    {
        if (baseGO == null || HP_Object == null)
            return;


         if (percent == -1.0f)
        {
            percent = lastShowHp;
        }
        else
        {
            // Changes under 0.01 are ignored unless the last value was 1.0. For example, 0.50 then
            // 0.505 is skipped, but 1.0 then 0.995 is shown.
            if (Math.Abs(lastShowHp - percent) < 0.01f && lastShowHp != 1.0f)
                return;

            if (percent <= 0 || time < 0)
            {
                HP_Object.SetActive(false);
                return;
            }
        }

        // An object whose center is in fogged ground, or whose FOW renderer is invisible, has its
        // bar hidden, and no hide timer is set.
        if (BattleRoomViewer.Instance != null && BattleRoomViewer.Instance.CheckFogVisible(CenterPos) == false)
        {
            HP_Object.SetActive(false);
            return;
        }

        if (fowRenderer != null && fowRenderer.isVisible == false)
        {
            HP_Object.SetActive(false);
            return;
        }

        HP_Object.SetActive(true);
        panelRot = HP_Object.transform.rotation;

        // Positive gauge types write whichever progress control their setup filled. Type-0 bars
        // are dispatched by unit, barricade, general or building.
        if (unitInfo.HPGaugeType > 0)
        {
            if (HP_Progress != null)
            {
                HP_Progress.value = percent;
            }
            else if (showHpProgress != null)
            {
                showHpProgress.value = percent;
            }
        }
        else
        {

            if (this is TUnitObj || IsBarricade())
            {
                if (IsGeneral())
                {
                    if (showHpProgress != null)
                    {
                        showHpProgress.value = percent;
                    }
                }
                else
                {
                    if (HP_Progress != null)
                    {
                        HP_Progress.value = percent;
                    }
                }
            }
            else if (IsGeneral())
            {
                if (showHpProgress != null)
                {
                    showHpProgress.value = percent;
                }
            }
            else
            {
                if (showHpGuage != null && showHpProgress != null)
                {
                    showHpGuage.color = guageHp_color;
                    showHpProgress.value = percent;
                }
            }
        }

        // Buildings also receive the value as a whole percentage, so 0.734 becomes 73.
        if (this is TBuildingObj)
        {
            (this as TBuildingObj).ShowBuildingHpEvent((int)(percent * 100));
        }
        
        // In RTS mode the local user's own objects also push the value to the PvP attack dialog,
        // but only while that dialog is active.
        if (BattleRoomViewer.IsRTS && owner_uid == NrTSingleton<CUser>.Instance.UID && attackMainPvPDlg.gameObject.activeInHierarchy)
        {
            if (this is TUnitObj)
            {
                if (GameDef.IsGeneral(kind) && showHpProgress != null)
                {
                    attackMainPvPDlg.UpdateHp(id, showHpProgress.value);
                }
                else if (HP_Progress)
                {
                    float hpRatio = HP_Progress.value / 50f;
                    attackMainPvPDlg.Update_CurrentSelectObjHp(kind, ID, hpRatio);
                }
            }

            if (showHpProgress)
            {
                attackMainPvPDlg.Update_CurrentSelectObjHp(kind, ID, showHpProgress.value);
            }
        }
		// Outside RTS mode, the local user's generals outside practice rooms with a plain HP fill
		// update the classic attack dialog, if it can be found.
		if (BattleRoomViewer.IsRTS == false && GameDef.IsGeneral(kind) && owner_uid == NrTSingleton<CUser>.Instance.UID && HP_Progress != null && Scene.CurScene != Scene.Type.PVP_PRACTICE)
		{
			AttackMainDlg formInstance = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5");

			if (formInstance != null && attackMainPvPDlg.gameObject.activeInHierarchy)
			{
				formInstance.UpdateGeneralHp(kind, HP_Progress.value / 10f);
			}
		}


        // The hide deadline is absolute. For example, time 3 at Time.time 20 hides the bar at 23
        // through UpdateShowHp. lastShowHp feeds the duplicate check and the -1 redisplay.
        hpShowStartTime = Time.time + time;
        lastShowHp = percent;
    }

    /// <summary>
    /// Prefers the HPBarProgress reading, then the UIProgressBar value, and returns 0 when the
    /// object has neither.
    /// </summary>
    public float GetCurrentHPValue()
    {
        if (HP_Progress)
        {
            return HP_Progress.GetHPValue();
        }
        else if (showHpProgress)
        {
            return showHpProgress.value;
        }

        return 0;
	}

    /// <summary>
    /// Hides the bar when its deadline passes. Units in PVP_PRACTICE rooms and kind 1018 are never
    /// hidden by time.
    /// </summary>
    public void UpdateShowHp()
    {
        if (HP_Object == null)
            return;

        if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_PRACTICE)
        {
            if (this is TUnitObj)
                return;
        }

        // After hiding, lastShowHp is set to -1 so the next ShowHP is not mistaken for a
        // duplicate, and the deadline is cleared so this runs once.
        if( hpShowStartTime > 0 && kind != 1018 && Time.time > hpShowStartTime )
        {
            HP_Object.SetActive(false);
            hpShowStartTime = 0;
            lastShowHp = -1;
            return;
        }
    }

    /// <summary>
    /// Only buildings are affected: ME turns the gauge green and anyone else red. The colour is
    /// also stored in guageHp_color so later redraws and blinks reuse it.
    /// </summary>
    void setguagecolor(BattleAlly.ePlayer player)
    {
        if (HP_Object == null)
            return;


        if (this is TBuildingObj)
        {
            if (player == BattleAlly.ePlayer.ME)
                showHpGuage.color = new Color(0f, 1f, 0f);
            else
                showHpGuage.color = new Color(1f, 0f, 0f);

            guageHp_color = showHpGuage.color;
        }
    }

    /// <summary>
    /// Allied units lose Jumpable after the gauge colour is set.
    /// </summary>
    public void SetAlly(BattleAlly.ePlayer player)
    {
        setguagecolor(player);

        if (this is TUnitObj)
        {
            ((TUnitObj)this).Jumpable = false;
        }
    }

    /// <summary>
    /// Enemy units become Jumpable and lose automatic detouring. The existing note explains why
    /// position changes from jumping are tolerated for enemies.
    /// </summary>
    public void SetEnemy(BattleAlly.ePlayer player)
    {
        setguagecolor(player);

        // 적팀은 점프할 수 있다 : 점프를 하면 그 자리에 있는 유닛의 위치가 바뀜
        // 그렇게 때문에 네트워크 동기화 문제 발생하지만, 적이니 상관 없음
        if (this is TUnitObj)
        {
            ((TUnitObj)this).Jumpable = true;
            ((TUnitObj)this).SetAutoDetour(false);
        }
    }

    //건물 파괴시 리제시 체크.
    float removeCheckTime = -1;
    /// <summary>
    /// Clears the freeze, trap and stun effects and tells the PvP dialog to stop any magic-use
    /// effect for this object. Burn is left alone here but is cleared by Die.
    /// </summary>
    public virtual void RemoveUnit()
    {
        ShowBeFreezed(false, -1);
        ShowBeTrapped(false, -1);
        ShowBeStuned(false);


        if( attackMainPvPDlg != null )
        {
            attackMainPvPDlg.DisableMagicUseEffect( this );
        }
    }

    /// <summary>
    /// Schedules RemoveUnit at an absolute time. For example, 1.5 at Time.time 30 fires once
    /// Time.time passes 31.5, checked from OnUpdate.
    /// </summary>
    public void RemoveUnit(float time)
    {
        removeCheckTime = time + Time.time;
    }

    /// <summary>
    /// A value of -1 means nothing is scheduled.
    /// </summary>
    private void CheckRemove()
    {
        if (removeCheckTime > 0 && Time.time > removeCheckTime)
        {
            RemoveUnit();
        }
    }

    /// <summary>
    /// Public entry for OnRemove, so subclass overrides of OnRemove take effect.
    /// </summary>
    public void Remove()
    {
        OnRemove();
    }

    /// <summary>
    /// Clears freeze, trap, stun and burn effects, and disables the dialog's magic-use effect for
    /// this object. Subclasses extend it with the death behaviour.
    /// </summary>
    public virtual void Die()
    {
        ShowBeFreezed(false, -1);
        ShowBeTrapped(false, -1);
        ShowBeStuned(false);
        ShowBurn(false, -1);


        if ( attackMainPvPDlg != null )
        {
            attackMainPvPDlg.DisableMagicUseEffect( this );
        }
	}

    /// <summary>
    /// Absolute Time.time at which CheckDie calls Die. A value of -1 means nothing is scheduled.
    /// </summary>
    float dieCheckTime = -1;
    //건물 파괴시 리제시 체크.
    public void Die(float time)
    {
        dieCheckTime = time + Time.time;
    }

    /// <summary>
    /// Called last in OnUpdate, so a scheduled Die happens after the frame's other visual updates.
    /// </summary>
    private void CheckDie()
    {
        if (dieCheckTime > 0 && Time.time > dieCheckTime)
        {
            Die();
        }
    }
    public virtual void OnClick() { }

    /// <summary>
    /// Starts at 1 so the first ShowHP with a full bar is not treated as a duplicate. UpdateShowHp
    /// sets it to -1 after hiding.
    /// </summary>
    float lastShowHp = 1;
    public bool isVisible = true;

    /// <summary>
    /// isVisible is recorded even when a destroyed building returns early. The body, its collider
    /// and the center child are switched together.
    /// </summary>
    public void Show(bool show)
    {
        isVisible = show;

        // A building showing its destroyed state keeps its current visuals.
        if (this is TBuildingObj && (this as TBuildingObj).IsShowDestroy())
            return;

        if (body != null)
        {
            body.SetActive(show);
            if (col != null)
                col.enabled = show;
        }

        if (trans_center != null)
        {
            trans_center.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Table lookup on every call, using the room type when a battle room exists and PVP otherwise.
    /// Hot paths such as ShowHP call it repeatedly.
    /// </summary>
    public bool IsGeneral() 
    {
        if (SimBattleStage.battleRoom == null)
            return NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(kind, BaseTable.NrUnitInfoType.PVP);
        else
            return NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(kind, SimBattleStage.battleRoom.Type); 
    }

    /// <summary>
    /// RTS mode excludes kinds 998, 999, 1000 and 1002 from the tower check. Other modes exclude
    /// only 999, and everything else goes to GameDef.IsDefenseTower.
    /// </summary>
    public bool IsDefenseTower()
    {
        // PVPRTS는 방어타워만 구현되어 있으니 체크 제외
        if (BattleRoomViewer.IsRTS)
        {
            if (kind == 999)
                return false;
            else if (kind == 998)
                return false;
            else if (kind == 1000)
                return false;
            else if (kind == 1002)
                return false;
            
            return GameDef.IsDefenseTower(kind);
        }

        if (kind == 999)
            return false;

        return GameDef.IsDefenseTower(kind);
    }

    /// <summary>
    /// Traps, barricades (kinds 20 and 27) and the six tree kinds count as street buildings.
    /// </summary>
    public bool IsStreetBuilding()
    {
        return IsTrap() || IsBarricade() || IsTree();
    }

	/// <summary>
	/// Only a TBuildingObj with isTrap set is a trap. A trap gets no minimap icon and gets a yellow
	/// area circle in MakeRange.
	/// </summary>
	public bool IsTrap()
	{
		if(this is TBuildingObj && (this as TBuildingObj).isTrap)
		{
			return true;
		}
		return false;
	}

    public bool IsBarricade()
    {
        switch (kind)
        {
            case 20:
            case 27:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Kinds 25, 43, 45, 26, 42 and 44 are trees.
    /// </summary>
    public bool IsTree()
    {
        if (kind == 25 || kind == 43 || kind == 45)
        {
            return true;
        }

        if (kind == 26 || kind == 42 || kind == 44)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// World-space center, refreshed every frame in OnUpdate. Effects, random glances, fragments
    /// and fog checks use it.
    /// </summary>
    public Vector3 CenterPos = Vector3.zero;
    public Vector3 dragBuildingFixPos = Vector3.zero;

    // 노멀 범위 세팅 준비
    public void InitRangePref()
    {
        // Creates the "attack_fov" container once as a child of the root. It sits at the center's
        // local position, or the body's when there is no center, and starts inactive. MakeRange
        // later fetches the individual indicators from it by name.
        if (range == null && baseGO != null)
        {
            UnityEngine.Object attackFov = null;
            attackFov = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/attack_fov", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (attackFov == null)
            {
                Debug.LogError("Interface/attack_fov 가 없습니다");
                return;
            }

            range = GameObject.Instantiate(attackFov) as GameObject;

            range.transform.parent = baseGO.transform;

            if (null != trans_center)
                range.transform.localPosition = trans_center.localPosition;
            else
                range.transform.localPosition = body.transform.localPosition;

            range.SetActive(false);
        }
    }

    // 노멀 범위 생성
    public bool MakeRange()
    {
        // Builds the indicators from kind-and-level table data. The result is false when there is
        // no table row, no body, no container, or a melee or None attack type.
        BaseTable.NrUnitInfoType infotype = BaseTable.NrUnitInfoType.PVP;
        if (SimBattleStage.battleRoom != null)
            infotype = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, infotype);
        if (unitInfo == null)
        {
            Debug.LogError("[MakeRange kind:{0} level:{1} type{2} Unitinfo is null]");
            return false;
        }

        float targetsizeX = 0;

        // Width weight starts at the unit's Size. A building row replaces it with the larger side,
        // so a 3x2 building uses 3.
        targetsizeX = (float)unitInfo.Size;

        BaseTable.NrBuildingInfoType buildinfotype = BaseTable.NrBuildingInfoType.Lobby;
        if (SimBattleStage.battleRoom != null)
            buildinfotype = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        BaseTable.NrBuildingInfo buildtableinfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, buildinfotype);

		// The width is added to twice the radius so a circle starts at the edge of the footprint.
		// AttackRangeMax 5 on a 3x2 building gives a scale of 13.
		if (buildtableinfo != null)
        {
            targetsizeX = buildtableinfo.SizeX > buildtableinfo.SizeY ? buildtableinfo.SizeX : buildtableinfo.SizeY;
        }

        if (body == null)
        {
            return false;
        }
        
        InitRangePref();
        
        if (range == null)
        {
            Debug.LogError("Interface/attack_fov 가 없습니다");
            return false;
        }

		float widthWeight = targetsizeX;


    #region [Range minSize]
    /// 드랍 제한 범위 생성 (드랍제한 공간이 있을 경우에만 생성됨)
        string prefname = string.Empty;


        // The drop-limit circle is built before the melee and None early returns. A melee unit can
        // therefore get this circle even though MakeRange then returns false.
        if (range_dropLimit == null && unitInfo.DropLimitSpace > 0)
        {
			prefname = "attack_range_large_red";
            range_dropLimit = NkUtil.GetChild(range, prefname);
            if (range_dropLimit != null)
            {
                // For example, DropLimitSpace 2 with width 1 gives a scale of 5 on x and z.
                float sx = unitInfo.DropLimitSpace * 2 + widthWeight;

                range_dropLimit.transform.localScale = new Vector3(sx, 0, sx);

                range_dropLimit.transform.localPosition = Vector3.zero;
            }
        }
    #endregion [Range minSize]

    #region [Range max - min]
    // 범위 방식에 따라 라인 조정

    // 근접 원거리 아니면, 범위 생성 중지
	if (unitInfo.AttackType == "Melee" && unitInfo.AttackRangeMax <= 1.0f )
        return false;
	else if (unitInfo.AttackType == "None")
		return false;

    // 원거리 시작
    if ( range_max == null )
    {
		// A positive angle selects a cone named by its integer angle, so 60 gives "attack_fov_60".
		// An angle of 0 uses the full circle. A missing cone is logged and leaves range_max null.
		if (unitInfo.AttackAngle > 0)
		{
			prefname = string.Format("attack_fov_{0}", (int)unitInfo.AttackAngle);
		}
		else
		{
			prefname = "attack_range_large";
		}

        range_max = NkUtil.GetChild(range, prefname);

        if (range_max != null)
        {
            // The maximum range indicator is scaled like the drop limit: twice AttackRangeMax plus
            // the width weight.
            float sx = unitInfo.AttackRangeMax * 2 + widthWeight;

            range_max.transform.localScale = new Vector3(sx, 0, sx);

            range_max.transform.localPosition = Vector3.zero;
        }    
		else
        {
			MPLOG.LogError("attackFov에 " + unitInfo.AttackAngle + " 각도는 없습니다.");
        }
    }
	
    if ( range_min == null )
    {
		// The red minimum-range indicator exists only for a positive AttackRangeMin and uses the
		// same cone or circle naming with a "_red" suffix.
		if (unitInfo.AttackRangeMin > 0)
		{
			if (unitInfo.AttackAngle > 0)
			{
				prefname = string.Format("attack_fov_{0}_red", (int)unitInfo.AttackAngle);
			}
			else
			{
				prefname = "attack_range_large_red";
			}

			range_min = NkUtil.GetChild(range, prefname);

			if (range_min != null)
			{
				float sx = unitInfo.AttackRangeMin * 2 + widthWeight;

				range_min.transform.localScale = new Vector3(sx, 0, sx);

				range_min.transform.localPosition = Vector3.zero;
			}
			else
			{
				MPLOG.LogError("attackFov에 " + unitInfo.AttackAngle + " 각도는 없습니다.");
			}
		}
    }
    #endregion [Range max - min]

    #region [Range SubRange]
    // The green 30° sub-range is looked up for every object that reaches this point, and it is
    // kept when the container has that child. ShowSubRange only acts when it exists.
    if (subRange == null)//발리스타의 경우 하나 더 그리도록 처리함.
    {
        prefname = "attack_fov_30_green";
        subRange = NkUtil.GetChild(range, prefname);
        if (subRange != null)
        {
            float sx = unitInfo.AttackRangeMax * 2 + widthWeight;

            subRange.transform.localScale = new Vector3(sx, 0, sx);

            subRange.transform.localPosition = Vector3.zero;
        }
    }
    #endregion [Range SubRange]

    #region [Range attack area]
    // 지뢰일 경우 폭발 범위 생성
    if (IsTrap() && range_attackarea == null)
	{
		// Traps also get a yellow circle for their AttackArea, scaled the same way.
		prefname = "attack_range_large_yellow";
		range_attackarea = NkUtil.GetChild(range, prefname);
        if (range_attackarea != null)
        {     
			float sx = unitInfo.AttackArea * 2 + widthWeight;

            range_attackarea.transform.localScale = new Vector3(sx, 0, sx);

            range_attackarea.transform.localPosition = Vector3.zero;
        }
    }
    #endregion [Range attack area]

    // Once range exists, ShowRange never calls MakeRange again, even if an earlier call returned
    // false.
    return true;
    }

    #region [Range Preview 시스템]
    // Range Preview System

    /// <summary>
    /// 범위표시용 더미 범위 생성 준비.
    /// </summary>
    public void InitDummyRangePref()
    {
        // Separate "attack_fov" container for previews, so preview scaling never disturbs the real
        // indicators. It is placed and hidden in the same way as the real one.
        if (dummyRange == null && baseGO != null)
        {
            UnityEngine.Object attackFov = null;
            attackFov = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/attack_fov", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (attackFov == null)
            {
                Debug.LogError("Interface/attack_fov 가 없습니다");
                return;
            }

            dummyRange = GameObject.Instantiate(attackFov) as GameObject;

            dummyRange.transform.parent = baseGO.transform;

            if (null != trans_center)
                dummyRange.transform.localPosition = trans_center.localPosition;
            else
                dummyRange.transform.localPosition = body.transform.localPosition;

            dummyRange.SetActive(false);
        }
    }

    /// <summary>
    /// 더미용 범위 생성.
    /// </summary>
    public bool MakeDummyRange(float angle, float rangeMax, float rangeMin)
    {
        // Builds preview indicators from the passed angle and ranges rather than table values.
        // Previews with a maximum range of 1 or less are refused.
        if (body == null)
        {
            return false;
        }
        
        //원거리 공격이 아닌 경우 
        if (rangeMax <= 1.0f) 
            return false;

        InitDummyRangePref();

        if (dummyRange == null)
        {
            Debug.LogError("Interface/attack_fov 가 없습니다");
            return false;
        }

        BaseTable.NrUnitInfoType infotype = BaseTable.NrUnitInfoType.PVP;
        if (SimBattleStage.battleRoom != null)
            infotype = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, infotype);
        if (unitInfo == null)
        {
            Debug.LogError("[MakeRange kind:{0} level:{1} type{2} Unitinfo is null]");
            return false;
        }

        // The width comes only from a building row and stays 0 for units. For example, rangeMax 4
        // on a unit gives a scale of 8.
        float targetsizeX = 0;
        BaseTable.NrBuildingInfoType buildinfotype = BaseTable.NrBuildingInfoType.Lobby;
        if (SimBattleStage.battleRoom != null)
            buildinfotype = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        targetsizeX = 0;
        BaseTable.NrBuildingInfo buildtableinfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, buildinfotype);

        if (buildtableinfo != null)
        {
            targetsizeX = buildtableinfo.SizeX > buildtableinfo.SizeY ? buildtableinfo.SizeX : buildtableinfo.SizeY;
        }

        string prefname = string.Empty;

        #region [Range max - min]
        if (dummyRange_max == null)
        {
            if (angle > 0)
            {
                prefname = string.Format("attack_fov_{0}", (int)angle);
            }
            else
            {
                prefname = "attack_range_large";
            }

            dummyRange_max = NkUtil.GetChild(dummyRange, prefname);

            if (dummyRange_max != null)
            {
                // The maximum preview is created only when none exists yet. An existing one keeps
                // its prefab.
                float sx = rangeMax * 2 + targetsizeX;

                dummyRange_max.transform.localScale = new Vector3(sx, 0, sx);
                dummyRange_max.transform.localPosition = Vector3.zero;
            }  
			else
			{
				MPLOG.LogError("attackFov에 " + angle + " 각도는 없습니다.");

			}
		}

        // The red minimum preview is created only for a positive rangeMin.
        if (rangeMin > 0)
        {
            if (dummyRange_min == null)
            {
                if (angle > 0)
                {
                    prefname = string.Format("attack_fov_{0}_red", (int)angle);
                }
                else
                {
                    prefname = "attack_range_large_red";
                }

                dummyRange_min = NkUtil.GetChild(dummyRange, prefname);

                if (dummyRange_min != null)
                {
                    float sx = rangeMin * 2 + targetsizeX;

                    dummyRange_min.transform.localScale = new Vector3(sx, 0, sx);

                    dummyRange_min.transform.localPosition = Vector3.zero;
                }
				else
				{
					MPLOG.LogError("attackFov에 " + angle + " 각도는 없습니다.");

				}
			}

        }
        #endregion [Range max - min]

        // The preview is left hidden. ShowDummyRange decides when it appears.
        dummyRange.SetActive(false);

        return true;
    }

    /// <summary>
    /// 이전에 만든 더미 객체의 정보(각도, 사거리)와 변경이 필요한 정보를 구분하여, 상황에 따른 조건체크 후 범위를 보정.
    /// </summary>
    public void SetDummyRange(float angle, float rangeMax, float rangeMin)
    {
        // Angle 0 clears the preview references and the stored values, so a later non-zero angle
        // builds again from scratch.
        if (angle == 0)
        {
            dummyRange = null;
            dummyRange_min = null;
            dummyRange_max = null;
            dummyAngle = 0;
            dummyRangeMax = 0;
            dummyRangeMin = 0;
            return;
        }

        // A new angle records all three values and tries to build the preview. If building fails,
        // the rescale below is skipped.
        if (angle != dummyAngle)
        {
            dummyAngle = angle;
            dummyRangeMax = rangeMax;
            dummyRangeMin = rangeMin;
            if (MakeDummyRange(angle, rangeMax, rangeMin) == false)         // 더미 범위 생성
            {
                return;
            }
        }

        // The rescale uses twice each range with no footprint width. For example, rangeMax 4
        // becomes 8 even on a building that MakeDummyRange sized with its width added.
        float sx_min = rangeMin * 2;
        float sx_max = rangeMax * 2;
        if (dummyRange_min != null)
        {
            dummyRange_min.transform.localScale = new Vector3(sx_min, 0, sx_min);
        }
        
        if (dummyRange_max != null)
        {
            dummyRange_max.transform.localScale = new Vector3(sx_max, 0, sx_max);
        }
    }

    /// <summary>
    /// Applies the values, then shows or hides the preview. The inner call is passed force false.
    /// </summary>
    public void ShowDummyRange(bool bshow, float angle, float rangeMax, float rangeMin, bool force = false)
    {
        if (showRangeForQuest && !force)
            return;

        SetDummyRange(angle, rangeMax, rangeMin);   // 준비 된 더미 객체, 또는 새로 생성한 더미에 정보 적용
        ShowDummyRange(bshow, false);               // 받아온 정보대로 범위를 관리함
    }

    /// <summary>
    /// Hides the real range before toggling the preview, so the two are not shown together. It does
    /// nothing until a preview exists.
    /// </summary>
    public void ShowDummyRange(bool bshow, bool force = false)
    {
        if (showRangeForQuest && !force)
            return;

        if (dummyRange == null)
        {
            return;
        }

        ShowRange(false);

        if (dummyRange_min != null)
            dummyRange_min.SetActive(bshow);

        if (dummyRange_max != null)
            dummyRange_max.SetActive(bshow);

        dummyRange.SetActive(bshow);
    }
    #endregion [Range Preview 시스템]

    #region [Range 퀘스트 전용]
    // 퀘스트 전용 Range
    public void ShowRangeForQuest(bool bShow)
    {
        // Sets the quest latch first, then forces the real range. From then on, only calls that
        // pass force change any range display.
        showRangeForQuest = true;
        ShowRange(bShow, true);
    }

    /// <summary>
    /// Timed variant of the quest display. It also sets the latch.
    /// </summary>
    public void ShowRangeForQuest(float time)
    {
        showRangeForQuest = true;
        ShowRange(time, true);
    }
    #endregion [Range 퀘스트 전용]

    /// <summary>
    /// Builds the indicators on first use. It then toggles the minimum, maximum, container and trap
    /// area. The drop limit and sub-range are children of the container, so they are hidden
    /// whenever the container is inactive.
    /// </summary>
    public void ShowRange(bool bshow, bool force = false)
    {
        if (showRangeForQuest && !force)
            return;

        if (range == null && !MakeRange())
        {
            return;
        }

        BaseTable.NrUnitInfoType infotype = BaseTable.NrUnitInfoType.PVP;
        if (SimBattleStage.battleRoom != null)
            infotype = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, infotype);

        if (range_min != null)
            range_min.SetActive(bshow);
        
        if (range_max != null)
            range_max.SetActive(bshow);

        range.SetActive(bshow);

        if (range_attackarea != null)
            range_attackarea.SetActive(bshow);
    }
	/// <summary>
	/// Rescales minimum and maximum without the width weight, so AttackRangeMax 5 gives 10. It
	/// shows everything and schedules the container and the trap area to be destroyed after time
	/// seconds.
	/// </summary>
	public void ShowRange(float time, bool force = false)
    {
        if (showRangeForQuest && !force)
            return;
        if (range == null && !MakeRange())
        {
            return;
        }

        BaseTable.NrUnitInfoType infotype = BaseTable.NrUnitInfoType.PVP;
        if (SimBattleStage.battleRoom != null)
            infotype = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, infotype);

        float sx_min = unitInfo.AttackRangeMin * 2;
        float sx_max = unitInfo.AttackRangeMax * 2;

        if (range_min != null)
        {
            range_min.transform.localScale = new Vector3(sx_min, 0, sx_min);
            range_min.SetActive(true);
        }

        if (range_max != null)
        {
            range_max.transform.localScale = new Vector3(sx_max, 0, sx_max);
            range_max.SetActive(true);
        }

        range.SetActive(true);

        if (range_attackarea != null)
            range_attackarea.SetActive(true);

        // Destroy with a delay removes the objects later, while the references keep pointing at
        // them until then.
        UnityEngine.Object.Destroy(range, time);

        if (range_attackarea != null)
            UnityEngine.Object.Destroy(range_attackarea, time);
    }

    #region [Range SubRange]
    /// <summary>
    /// Last target highlighted by the sub-range logic. ChangeCatapultTargetBlink updates it so a
    /// new target can turn the old highlight off.
    /// </summary>
    public TBaseObj prev_targetobj;
    /// <summary>
    /// Tracks whether the sub-range is on. ChangeCatapultTargetBlink highlights a new target only
    /// while it is true.
    /// </summary>
    private bool isshowsubrange = false;
    /// <summary>
    /// Orients and toggles the sub-range. It then highlights the simulator unit's current target
    /// with strength 1.3 and power 10, and turns off a different previous target's highlight. It
    /// needs a live battle room, and returns quietly when this unit or its target is dead or has no
    /// viewer.
    /// </summary>
    public void ShowSubRange(bool bShow, bool force = false)
    {
        if (showRangeForQuest && !force)
            return;

        if (subRange == null)
        {
            return;
        }

        // The indicator is rotated around world up by lastAngle in degrees, independent of the
        // model's own rotation.
        subRange.transform.rotation = Quaternion.AngleAxis(lastAngle, UnityEngine.Vector3.up);
        subRange.SetActive(bShow);

        isshowsubrange = bShow;

        Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit(this.id);
        if (GameDef.IsTargetDead(unit))
            return;

        Simulator.BattleUnit target = (Simulator.BattleUnit)unit.Target;

        if (GameDef.IsTargetDead(target))
            return;

        BattleUnitViewer battleUnitViewer = BattleRoomViewer.Instance.GetUnit(target.ID);
        if (battleUnitViewer == null)
            return;
        TBaseObj baseObj = battleUnitViewer.get_obj();
        if (baseObj == null)
            return;
        baseObj.Blink(bShow, 1.3f, 10f);
        if (prev_targetobj != null && baseObj != prev_targetobj)
        {
            prev_targetobj.Blink(false, 0f);
        }
    }
	/// <summary>
	/// Absolute end time of a timed sub-range display. A value of 0 means none is running.
	/// </summary>
	private float showSubRangeTime = 0;

    /// <summary>
    /// Shows the sub-range until now plus time. A negative angle keeps the previous target angle,
    /// and any other value becomes the new target for the easing.
    /// </summary>
    public void ShowSubRange(float time, float angle, bool force = false)
    {
        if (showRangeForQuest && !force)
            return;

        showSubRangeTime = Time.time + time;
        ShowSubRange(true);

        if (angle >= 0)
            showSubRangeAngle = angle;
    }

    /// <summary>
    /// Target yaw for the easing. It starts at -1 until a non-negative angle is passed in.
    /// </summary>
    private float showSubRangeAngle = -1;
    /// <summary>
    /// SubRange 관리 처리.
    /// </summary>
    public void UpdateShowSubRange()
    {
        // When the end time passes, the indicator is hidden and the timer is cleared. Before that,
        // lastAngle eases toward the target and is sent to SetFireDirection each frame.
        if (showSubRangeTime > 0)
        {
            if (showSubRangeTime < Time.time)
            {
                ShowSubRange(false);
                showSubRangeTime = 0;
            }
            else
            {
                // The angle moves 20% of the remaining gap per frame until it is within 1°, then
                // snaps. For example, 0 toward 90 goes 18, then 32.4, then 43.9.
                if (Math.Abs(showSubRangeAngle - lastAngle) > 1.0f)
                {
                    lastAngle = Mathf.Lerp(lastAngle, showSubRangeAngle, 0.2f);
                }
                else
                {
                    lastAngle = showSubRangeAngle;
                }
                SetFireDirection(lastAngle);
            }
        }
    }

    /// <summary>
    /// Switches the catapult highlight from one target id to another. Both ids are simulator unit
    /// ids cast to short, and the first must resolve to a viewer object.
    /// </summary>
    public void ChangeCatapultTargetBlink(long targetID, long newtargetID)
    {
        Simulator.BattleUnit target = SimBattleStage.battleRoom.GetUnit((short)targetID);
        if (target == null)
            return;

        TBaseObj targetObj = BattleRoomViewer.Instance.GetUnit(target.ID).get_obj();
        targetObj.Blink(false, 0f);
        if (prev_targetobj != null && targetObj != prev_targetobj)
        {
            prev_targetobj.Blink(false, 0f);
        }
        // The old target is stored as the previous one even when no new highlight follows. A
        // newtargetID of -1, or a hidden sub-range, stops here.
        prev_targetobj = targetObj;

        if (!isshowsubrange || newtargetID == -1)
            return;

        Simulator.BattleUnit newTarget = SimBattleStage.battleRoom.GetUnit((short)newtargetID);
        if (newTarget == null)
            return;

        TBaseObj newTargetObj = BattleRoomViewer.Instance.GetUnit(newTarget.ID).get_obj();
        newTargetObj.Blink(true, 1.3f, 10f);
    }
    #endregion [Range SubRange]

    /// <summary>
    /// Units return their nav agent. This base class returns null.
    /// </summary>
    public virtual NavGridAgent GetAgent() { return null; }        //오브젝트가 유닛인 경우 에이전트를 얻어온다.

	/// <summary>
	/// The root's forward vector is the default facing, so it needs baseGO to exist.
	/// </summary>
	public virtual Vector3 GetDirection() { return baseGO.transform.forward; }

	public virtual void SetDirection(float angle, bool forceupdate = false) { }
	public virtual void SetDirection(Vector3 dir, bool forceupdate) { }

	public virtual void SetFireDirection(float angle) { }
    // 방향 조정 함수 : target이 기준이 됨
    public virtual void LookAt(Vector3 target, bool forceupdate = false) { }

    // 방향 조정 함수 : Y의 각도가 기준이 됨
	public virtual void LookAt(float angle) { }

	// 객체의 각도를 조정한다		
	public virtual void Rotate(float angle) { }

	public virtual void LookOut() { }

    /// <summary>
    /// Only kind 1023 in the TERRITORY scene uses this. Each time the countdown runs out, it looks
    /// at a random point and waits another 5 to 20 seconds.
    /// </summary>
    public void UpdateUnitCheck()
    {
        if (kind == 1023 && Scene.CurScene == Scene.Type.TERRITORY)
        {
            if (checkTime <= 0)
            {
                checkTime = UnityEngine.Random.Range(5f, 20f);
                ShowRandomLookAt();
            }
            else
            {
                checkTime -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Looks at CenterPos offset by up to one unit on each axis through the virtual LookAt.
    /// </summary>
    public void ShowRandomLookAt()
    {
        Vector3 lookPos = CenterPos + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
        LookAt(lookPos, false);
    }

    #region [발사체 관리]


    /// <summary>
    /// The last created projectile view and the simulator-driven one. EndBullet releases both.
    /// </summary>
    BulletViewer bulletData = null;
    BulletViewer battleBulletData = null;

    /// <summary>
    /// 발사체 생성. 발사체 파일 형식에 따라 다른 종류의 클래스를 상속 받는 다른 데이터를 생성함.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="targetPos"></param>
    /// <param name="hitCode"></param>
    /// <returns></returns>
    public BulletViewer ShowBullet(TBaseObj target, Vector3 targetPos, int hitCode)
    {
        // Does nothing when the target point is fogged. A "NONE" bullet prefab or path in the hit
        // table is logged and returns null.
        if (FOWSystem.instance != null && FOWSystem.instance.IsVisible(targetPos) == false)
        {
            return null;
        }

        BaseTable.NrHitInfo hitInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);

        if (hitInfo.bulletPrefName == "NONE")
        {
            Debug.LogError("발사체 프리팹 값이 NONE입니다. name : " + unitInfo.Name + " hitCode : " + hitCode);
            return null;
        }

        if (hitInfo.bulletPathName == "NONE")
        {
            Debug.LogError("발사체 포물선 값이 NONE입니다. name : " + unitInfo.Name + " hitCode : " + hitCode);
            return null;
        }

        // "multy" fires from dm_attack to the point with half the unit's AttackArea; for example,
        // area 4 passes 2. "watchtower" keeps one projectile and only retargets it on later calls.
        // Any other type creates a normal projectile.
        if (hitInfo.bulletType == "multy")
        {
            if (dm_attack != null && unitInfo != null)
            {
                bulletData = new BulletMultyShot(dm_attack.position, targetPos, unitInfo.AttackArea / 2, hitCode);
                NrTSingleton<BulletViewManager>.Instance.Create(bulletData);
            }
        }
        else if (hitInfo.bulletType == "watchtower")// 망루에서 사용함. 참조를 바꿔주는 이런 종류도 있다는 점 인지해두자.
        {
            if (target != null)
            {
                // The watchtower projectile tracks the target's transform rather than a fixed
                // point, so ChangeTarget can redirect it without creating a new view.
                if (bulletData == null)
                {
                    bulletData = new BulletTargetWatchTower(dm_attack.transform, target.baseGO.transform, hitCode);
                    NrTSingleton<BulletViewManager>.Instance.Create(bulletData);
                }
                else
                {
                    (bulletData as BulletTargetWatchTower).ChangeTarget(target.baseGO.transform);
                }
            }
        }
        else
        {
            if (dm_attack != null)
            {
                bulletData = new BulletNormal(dm_attack.position, targetPos, hitCode);
                NrTSingleton<BulletViewManager>.Instance.Create(bulletData);
            }
        }

        // Returns the stored bulletData, which may be a projectile from an earlier call when
        // nothing new was created.
        return bulletData;
    }

    /// <summary>
    /// Wraps a simulator bullet in its own view and registers it with the manager. The view is kept
    /// in battleBulletData.
    /// </summary>
    public BulletViewer ShowBullet(int hitCode, Simulator.BattleBullet bullet)
    {
        battleBulletData = new BulletSimulator(hitCode, bullet);

        NrTSingleton<BulletViewManager>.Instance.Create(battleBulletData);

        return bulletData;
    }

    /// <summary>
    /// Releases both projectile views and clears the fields, so the next watchtower shot creates a
    /// fresh projectile.
    /// </summary>
    public void EndBullet()
    {
        if (bulletData != null)
        {
            bulletData.Release();
            bulletData = null;
        }

        if (battleBulletData != null)
        {
            battleBulletData.Release();
            battleBulletData = null;
        }
    }
    #endregion [발사체 관리]

    /// <summary>
    /// Current status-effect instances. Each Show method creates its effect only when the field is
    /// null and removes it on the off call.
    /// </summary>
    GameObject freezeObj = null;
    GameObject burnObj = null;
    GameObject trapObj = null;
    GameObject stunObj = null;

    #region [특정상태 보여주기]
    /// <summary>
    /// Freeze spawns a size-matched ice effect at the center once. A building also stops its tower.
    /// Unfreezing plays the "end" removal over 3 s, plays a break sound and resumes the tower, even
    /// when no effect was present.
    /// </summary>
    public void ShowBeFreezed(bool bFreezed, float a_fFreezingTime)
    {
        if (bFreezed == true)
        {
            if (freezeObj == null)
            {
                string pref = string.Format("Prefabs/Effects/eff_debuff_ice_{0}", GetUnitSize());
                // Camps use a weight of 1. Others use 0.35 times their larger side with a floor of
                // 1: a 5x5 footprint gives 1.75, while 2x2 gives 0.7, which is raised to 1.
                float weight = 1;
                if (GameDef.IsCamp(kind))
                {
                    weight = 1;
                }
                else
                {
                    weight = sizeX > sizeY ? sizeX : sizeY;
                    weight *= 0.35f;    // 사이즈 5.5인 경우(평지~숲) 보기 좋게 0.35 곱함
                }
                if (weight < 1f)   // 사이즈 1이나 0.55(기사단) 정도인 경우
                    weight = 1;                    
                freezeObj = InstantObjectManager.Make(pref, CenterPos, a_fFreezingTime, baseGO, weight, false);
                freezePrefab = pref;

                // For gate subkinds 2 and 4, the effect is moved to a fixed local offset of (3.5,
                // 0, 1.5).
                if (kind == 17) // Gate
                {
                    if (subkind == 2 || subkind == 4)
                    {
                        freezeObj.transform.localPosition = new Vector3(3.5f, 0, 1.5f);
                    }
                }

                int rand = UnityEngine.Random.Range(0, 2) + 1;
				AudioManager.Instance.PlaySFX(baseGO, "BUILDING/icetower_hit_iceberg_0" + rand, true, AudioManager.ePlayType.OVERLAP);
            }

            if (this is TBuildingObj)
            {
                (this as TBuildingObj).DefenseTowerStop();
            }
        }
        else
        {
            if (freezeObj != null)
            {
                InstantObjectManager.RemoveEndPlay(freezeObj, "end", 3f);

                freezeObj = null;

                AudioManager.Instance.PlaySFX(baseGO, "BUILDING/icetower_hit_break_01", true,
                    AudioManager.ePlayType.OVERLAP);
            }

            if (this is TBuildingObj)
            {
                (this as TBuildingObj).DefenseTowerResume();
            }
        }
    }

    /// <summary>
    /// Burn never shows on buildings, and it uses the same weight rule as freeze. If the effect
    /// fails to spawn, nothing is recorded.
    /// </summary>
    public void ShowBurn(bool bBurn, float BurnTime)
    {
		if (bBurn == true )
        {
            if (burnObj == null && unitInfo.Type != (int)GameDef.eUnitType.Building)
            {
                string pref = string.Format("Prefabs/Effects/eff_debuff_burn_{0}", GetUnitSize());
                float weight = 1;
                if (GameDef.IsCamp(kind))
                {
                    weight = 1;
                }
                else
                {
                    weight = sizeX > sizeY ? sizeX : sizeY;
                    weight *= 0.35f;    // 사이즈 5.5인 경우(평지~숲) 보기 좋게 0.35 곱함
                }
                if (weight < 1f)   // 사이즈 1이나 0.55(기사단) 정도인 경우
                    weight = 1;       
                burnObj = InstantObjectManager.Make(pref, CenterPos, BurnTime, baseGO, weight, false);
                if (burnObj == null)
                    return;
                burnPrefab = pref;

                if (kind == 17) // Gate
                {
                    if (subkind == 2 || subkind == 4)
                    {
                        burnObj.transform.localPosition = new Vector3(3.5f, 0, 1.5f);
                    }
                }

                int rand = UnityEngine.Random.Range(0, 2) + 1;
            }
        }
		else
        {
            if (burnObj != null)
            {
                InstantObjectManager.RemoveEndPlay(burnObj, "end", 3f);
                burnObj = null;
            }
        }
    }

    /// <summary>
    /// The trap effect uses the larger footprint side as an integer weight, without the 0.35 factor
    /// or the floor. A 3x2 footprint gives 3.
    /// </summary>
    public void ShowBeTrapped(bool _trapActive, float time)
    {
        if (_trapActive == true)
        {
            if (trapObj == null)
            {
                string pref = string.Format("Prefabs/Effects/eff_debuff_trap_{0}", GetUnitSize());
                int weight = 1;
                weight = sizeX > sizeY ? sizeX : sizeY;
                trapObj = InstantObjectManager.Make(pref, CenterPos, time, baseGO, weight, false);
                trapPrefab = pref;
            }
        }
        else
        {
            if (trapObj != null)
            {
                InstantObjectManager.RemoveEndPlay(trapObj, "end", 3f);
                trapObj = null;
            }
        }
    }

    /// <summary>
    /// Driven by the Status_Stun setter, RemoveUnit and Die. The headup stun effect is placed at
    /// dm_attack when present and given a 9999 s lifetime, so in practice it lasts until removed
    /// here.
    /// </summary>
    void ShowBeStuned(bool _stunActive)
    {
        if (_stunActive == true)
        {
            if (stunObj == null)
            {
                Vector3 makePos = baseGO.transform.position;
                if (dm_attack != null)
                    makePos = dm_attack.transform.position;
                stunObj = InstantObjectManager.Make("Prefabs/Effects/eff_debuff_headup_stun", makePos, 9999, baseGO);
            }
        }
        else
        {
            if (stunObj != null)
            {
                InstantObjectManager.Remove("Prefabs/Effects/eff_debuff_headup_stun", stunObj);
                stunObj = null;
            }
        }
    }

    /// <summary>
    /// A timed stun variant: it plays a small explosion offset by half the footprint, so 4x2 gives
    /// (2, 0, 1). It then spawns a stun effect with the given lifetime and stores it in stunObj,
    /// replacing the previous one.
    /// </summary>
    public void ShowBeStuned(float time)
    {
        if (stunObj != null)
        {
            InstantObjectManager.Remove("Prefabs/Effects/eff_stun_01", stunObj);
        }

        if (baseGO != null)
        {
            InstantObjectManager.Make("Prefabs/Effects/eff_explosion_Small_g", baseGO.transform.position + new Vector3(sizeX / 2f, 0, sizeY / 2f), 2, baseGO, 0.2f);
            stunObj = InstantObjectManager.Make("Prefabs/Effects/eff_stun_01", baseGO.transform.position, time, baseGO);
        }
    }

    /// <summary>
    /// Suffix for effect prefabs: type 1 gives "middle" with a horse and "small" without, type 2
    /// gives "big", types 3 and 4 give "giant". Anything else, or no unitInfo, gives "big".
    /// </summary>
    public string GetUnitSize()
    {
        if (unitInfo != null)
        {
            if (unitInfo.Type == 1)
            {
                if (unitInfo.useHorse == 1)
                {
                    return "middle";
                }

                return "small";
            }
            if (unitInfo.Type == 2)
            {
                return "big";
            }
            if (unitInfo.Type == 4)
            {
                return "giant";
            }

            if (unitInfo.Type == 3)
            {
                return "giant";
            }
        }

        return "big";
    }

    /// <summary>
    /// Forwards to the PvP dialog, which finds the form on first use through the property.
    /// </summary>
    public void InvalidateMagicInfo()
    {
        attackMainPvPDlg.InvalidateMagicInfo(this);
    }
    #endregion [특정상태 보여주기]

    #region [릴리즈시 세팅 처리]
    /// <summary>
    /// Drops the HP control references, deletes the HP headup by name when one exists, and clears
    /// the cached dialog so it is searched for again later.
    /// </summary>
    public void ReleaseSetting()
    {
        showHpProgress = null;
        showHpGuage = null;

        if (HP_Object != null)
            NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(baseGO, HP_Bar_Name, false);

        _attackMainPvPDlg = null;
    }
    #endregion [릴리즈시 세팅 처리]

    #region [디케인시스템] 
    /// <summary>
    /// 디케인 시스템 : 서서히 사라지는 기능
    /// </summary>
    /// <param name="value"></param>
    public void SetVisiblelity(float value)
    {
        // Writes "_Visibility" only on materials that declare it. Renderers captured at creation
        // are the only ones affected.
        if (renderers == null || renderers.Length == 0)
            return;

        for (int i = 0; i < renderers.Length; ++i)
        {
            if( renderers[i].material.HasProperty( "_Visibility" ) )
                renderers[i].material.SetFloat( "_Visibility", value );
        }
    }

    /// <summary>
    /// deCloakTime is the fade length, where -1 means inactive. deCloakTimeMax is the absolute end
    /// time, deCloakTimeLast the time seen on the previous frame, and deCloakCheck the fade
    /// direction.
    /// </summary>
    float deCloakTime = -1;
    float deCloakTimeLast = 0;
    float deCloakTimeMax = 0;
    bool deCloakCheck = false;
    /// <summary>
    /// Starts a fade of the given length: true fades in from 0 up to 0.5, false fades out from 0.5
    /// down to 0 and then hides the object.
    /// </summary>
    public void SetDecloakTime(bool deCloak, float time)
    {
        deCloakTime = time;
        deCloakTimeLast = 0;
        deCloakTimeMax = Time.time + time;
        deCloakCheck = deCloak;

        // When the decloak field is set, visibility is switched at once to match the direction,
        // before the fade starts.
        if (decloak)
        {
            Show(deCloak);
        }
    }

    /// <summary>
    /// Fade trace for time 2 started at Time.time 10, which ends at 12: at 11 the remaining
    /// fraction is 0.5, so a fade-in sets 0.25 and a fade-out sets 0.25 too.
    /// </summary>
    private void UpdateVisibility()
    {
        if (deCloakTime < 0)
            return;

        // The completion check uses the time stored on the previous frame, so the final value is
        // applied one frame after the end passes. A fade-in finishes at 0.5, and a fade-out
        // finishes at 0 and hides the object.
        if (deCloakTimeLast > deCloakTimeMax)
        {
            deCloakTime = -1;
            if (deCloakCheck)
                SetVisiblelity(deCloakMaxArg);
            else
            {
                SetVisiblelity(0);
                Show(false);
            }

            return;
        }

        deCloakTimeLast = Time.time;

        float value = (deCloakTimeMax - deCloakTimeLast) / deCloakTime;
        if (deCloakCheck)
            value = deCloakMaxArg - value * deCloakMaxArg;
        else
            value = value * deCloakMaxArg;

        SetVisiblelity(value);
    }
    #endregion [디케인시스템] 

    #region [FOW 처리]
    /// <summary>
    /// Reacts to fog visibility. CheckShow goes first. When hidden, the HP bar hides. When visible,
    /// kinds allowed by CanShowHPUnit redisplay the last HP value for 100000 s. The center child
    /// follows the visibility.
    /// </summary>
    private void FowVisibleCheck(bool visible)
    {
        CheckShow( visible );
        if (visible == false)
        {
            ShowHP(0, -1);
        }
        else
        {
            if( GameDef.CanShowHPUnit( kind ) )
                ShowHP( -1, 100000 );
        }
        
        if (trans_center != null)
        {
            trans_center.gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// Callback registered by AddFOWRenderer on the FOW renderer component.
    /// </summary>
    private void CallBackFowRendererVisible( bool _visible )
    {
        FowVisibleCheck( _visible );
    }

    /// <summary>
    /// Destroys whichever FOW components exist. The fields are not cleared, so they refer to
    /// destroyed components until the Add methods assign new ones.
    /// </summary>
    public void RemoveFow()
    {
        if (fowRevealer != null)
        {
            UnityEngine.Object.Destroy(fowRevealer);
        }

        if (fowRenderer != null)
        {
            UnityEngine.Object.Destroy(fowRenderer);
        }
    }

    /// <summary>
    /// A building whose center is not visible records the request on itself for later. Otherwise
    /// the "active" and "deactive" children are switched to opposite states.
    /// </summary>
    public void SetDeActive(bool deActive)
    {
        if(!FOWSystem.IsActiveVisible( CenterPos )  && this is TBuildingObj )
        {
            ((TBuildingObj)this).reservedDeactive = true;
            ((TBuildingObj)this).reservedDeactiveSetting = deActive;
        }
        else
        {
            GameObject active = NkUtil.GetChild( baseGO, "active" );
            GameObject deactive = NkUtil.GetChild( baseGO, "deactive" );
            if ( active != null )
                active.SetActive( !deActive );
            if ( deactive != null )
                deactive.SetActive( deActive );
        }
    }
    #endregion [FOW 처리]

    /// <summary>
    /// Only PVP_PRACTICE rooms send anything. The request targets two simulation frames ahead; for
    /// example, frame 100 sends 102. Solo play also queues the same message locally for that frame.
    /// </summary>
    public void UseMagic(int magicNum, float posX, float posY, short targetID = -1)
    {
        if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_PRACTICE)
        {
            PROTOCOL.GAME.GS_USE_MAGIC_REQ req = new PROTOCOL.GAME.GS_USE_MAGIC_REQ();
            req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
            req.UnitID = ID;
            req.MagicNum = magicNum;
            req.MagicPosX = posX;
            req.MagicPosY = posY;
            req.TargetID = targetID;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USE_MAGIC_REQ, req);

            if (SimBattleStage.battleRoom.IsSoloPlay)
            {
                SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgUseMagic(SimBattleStage.simulator.curSimFrame + 2, ID, magicNum, posX, posY, targetID));
            }
        }
    }

    #region [게이지 표시]
    /// <summary>
    /// Progress per second used by UpdateGauge when easing toward the target.
    /// </summary>
    private float uiGaugeDeltaSpeed = 1;

    /// <summary>
    /// Shows or hides the progress gauge. While showing, it sets lastGaugeProgress as the target.
    /// The panel is created once, and its value jumps to the target only at creation; after that
    /// UpdateGauge eases toward new targets.
    /// </summary>
    public void ShowGauge(bool show, float progressRate, float gaugeDeltaSpeed, int gaugeType)
    {
        // Dead objects cannot show a gauge, and show requests that move the target by less than
        // 0.005 are ignored.
        if (objectState == eObjState.Dead && show)
            return;

        if (show && Math.Abs(lastGaugeProgress - progressRate) < 0.005f)
            return;

        lastGaugeProgress = progressRate;

        if (show)
        {
            uiGaugeDeltaSpeed = gaugeDeltaSpeed;
            // Gauge type 1 uses the etc headup and type 2 the palace headup. Any other type logs
            // and returns without creating a panel.
            if (uiGaugePanel == null)
            {
                if (gaugeType == 1)
                {
                    uiGaugePanel = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(baseGO, "Building/build_ing_PVP_Etc2", true);
                }
                else if (gaugeType == 2)
                {
                    uiGaugePanel = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(baseGO, "Building/build_ing_PVP_Palace2", true);
                }                

                if (uiGaugePanel == null)
                {
                    Debug.LogError("게이지 헤드업이 없습니다." + gaugeType);
                    return;
                }

                uiGaugeProgress = uiGaugePanel.GetComponent<UIProgressBar>();

                if (uiGaugeProgress == null)
                {
                    Debug.LogError("게이지 헤드업 안에 프로그레스가 없습니다." + gaugeType);
                    return;
                }

                uiGaugeProgress.value = progressRate;

                // HPGaugeType 2, and generals without a specific type, offset the panel to (0.25,
                // -1.2, 0). Type 4 keeps the prefab's placement, and others sit at the origin.
                if (unitInfo.HPGaugeType == 2)
                {
                    uiGaugePanel.transform.localPosition = new UnityEngine.Vector3(0.25f, -1.2f, 0);
                }
                else if (unitInfo.HPGaugeType == 4)
                {

                }
                else
                {
                    if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(kind, SimBattleStage.battleRoom.Type))
                        uiGaugePanel.transform.localPosition = new UnityEngine.Vector3(0.25f, -1.2f, 0);
                    else
                        uiGaugePanel.transform.localPosition = Vector3.zero;
                }

                uiGaugePanel.SetActive(true);
            }
        }
        else
        {
            // Hiding deletes the headup and clears both references, so the next show builds a new
            // panel.
            NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref uiGaugePanel, false);
            uiGaugeProgress = null;
            uiGaugePanel = null;
        }
    }

    /// <summary>
    /// Per-frame easing of the gauge toward lastGaugeProgress. A dead object has its gauge deleted
    /// here instead.
    /// </summary>
    public void UpdateGauge()
    {
        if (uiGaugePanel == null)
            return;

        if (uiGaugeProgress == null)
            return;

        if (objectState == eObjState.Dead)
        {
            NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref uiGaugePanel, false);
            uiGaugeProgress = null;
            uiGaugePanel = null;
            return;
        }

        // At speed 0.5 and deltaTime 0.02 the value moves 0.01 per frame. Each step is clamped so
        // it does not pass the target in either direction.
        if (uiGaugeProgress.value != lastGaugeProgress)
        {
            bool minus = (lastGaugeProgress - uiGaugeProgress.value) > 0 ? true : false;
            float deltaGaugeSpeed = Time.deltaTime * uiGaugeDeltaSpeed;
            if (deltaGaugeSpeed == 0)
            {
                deltaGaugeSpeed = lastGaugeProgress - uiGaugeProgress.value;
            }

            if (minus)
            {
                if (uiGaugeProgress.value + deltaGaugeSpeed > lastGaugeProgress)
                {
                    uiGaugeProgress.value = lastGaugeProgress;
                }
                else
                {
                    uiGaugeProgress.value += deltaGaugeSpeed;
                }
            }
            else
            {
                if (uiGaugeProgress.value - deltaGaugeSpeed < lastGaugeProgress)
                {
                    uiGaugeProgress.value = lastGaugeProgress;
                }
                else
                {
                    uiGaugeProgress.value -= deltaGaugeSpeed;
                }
            }
        }
    }

    /// <summary>
    /// The panel and its progress bar are created together in ShowGauge and cleared together.
    /// </summary>
    GameObject uiGaugePanel = null;
    UIProgressBar uiGaugeProgress = null;

    /// <summary>
    /// Enlarges the HP headup to 1.4 times its size for emphasis, or back to 1. Without a headup
    /// this does nothing.
    /// </summary>
    public void ShowHPGaugeUp(bool show)
    {
        Vector3 changeScale = show ?
            new UnityEngine.Vector3(1.4f, 1.4f, 1.4f) :
            new UnityEngine.Vector3(1f, 1f, 1f);

        if (HP_Object == null)
            return;

        HP_Object.transform.localScale = changeScale;
    }

    /// <summary>
    /// While show is true, each call adds a white pulse of 0 to 1, following sin(15 · time), on top
    /// of the stored gauge colour. It is meant to be called every frame. Passing false restores the
    /// stored colour.
    /// </summary>
    public void BlinkHpGauge(bool show)
    {
        if (HP_Object == null)
            return;

        if (show == true)
        {
            if (showHpGuage)
            {
                double value = Math.Sin(Time.time * 15f);
                float colorShowRate = (float)(0.5f + 0.5f * value);

                Debug.LogError("컬러");
                showHpGuage.color = guageHp_color + new Color(colorShowRate, colorShowRate, colorShowRate);
            }
        }
        else
        {
            change_hpgauge_color(guageHp_color);
        }
    }

    /// <summary>
    /// Stores the colour first so later blinks and redraws reuse it. The plain-unit bar is tinted
    /// through the "_Color" material property, and any other bar through its gauge sprite.
    /// </summary>
    public void change_hpgauge_color(Color c)
    {
        guageHp_color = c;

        if (HP_Progress != null)
        {
            MaterialController.ChangeColor(HP_Object, "_Color", guageHp_color);
        }
        else if (showHpGuage)
        {
            showHpGuage.color = guageHp_color;
        }
    }
    #endregion [게이지 표시]

    #region [HPGuage Type] 
	/// <summary>
	/// Last gauge colour applied. Buildings store white because their colour comes from the sprite
	/// name.
	/// </summary>
	private UnityEngine.Color guageHp_color = UnityEngine.Color.green;

	/// <summary>
	/// Table-driven bar names: type 1 plain unit, type 2 general, type 3 building, type 4 palace.
	/// Any other value leaves HP_Object unset.
	/// </summary>
	public void HPGaugeTypeSetting(int gaugeType)
    {
        if (gaugeType == 1)
        {
            HP_Bar_Name = "unit/hp_char";
        }
        else if (gaugeType == 2)
        {
            HP_Bar_Name = "unit/hp_general2";
        }
        else if (gaugeType == 3)
        {
            HP_Bar_Name = "building/hp_building2";
        }
        else if (gaugeType == 4)
        {
            HP_Bar_Name = "building/hp_building_palace2";
        }
        else
        {
            return;
        }
        // If the headup cannot be loaded, no controls are wired and HP_Object stays null.
        HP_Object = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(baseGO, HP_Bar_Name, false);

        if (HP_Object == null)
            return;

        if (gaugeType == 1)
        {
            HP_Progress = NrTSingleton<HeadUpManager>.Instance.GetChildControl<HPBarProgress>(HP_Object, "Foreground");
            HP_Progress.value = 1.0f;
        }
        else if (gaugeType == 2)
        {
            // Type 2 wires the general sprites the same way as the type-0 general path, but shows
            // the nickname whenever the owner is found in the room. That needs a live battle room.
            showHpProgress = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UIProgressBar>(HP_Object, "Foreground");

            m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_GEM] = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Gem");
            m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_TRANSPARENTBG] = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "TransparentBg");
            m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_BAR] = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Foreground");

            showHpGuage = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "TransparentBg");

            showHpProgress.value = 1.0f;



            Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(owner_uid);
            if (player != null)
            {
                Transform tempTrans = HP_Object.transform.FindChild("NickName");
                Transform trans2 = HP_Object.transform.FindChild("TransparentBg");

                tempTrans.gameObject.SetActive(true);
                trans2.gameObject.SetActive(true);

                tempTrans = tempTrans.FindChild("Label");
                var label = tempTrans.GetComponent<UILabel>();
                label.text = player.NickName;
            }


        }
        else
        {
            // Types 3 and 4 use the building layout: the "Foreground" sprite for colour and the
            // root progress bar for value.
            showHpGuage = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(HP_Object, "Foreground");
            showHpProgress = HP_Object.GetComponent<UIProgressBar>();
            showHpProgress.value = 1.0f;
        }
    }

    /// <summary>
    /// Picks a colour from the owner's relationship to the local user. Both players must be found
    /// in the room, otherwise nothing changes.
    /// </summary>
    public void HPBarColorTypeSetting(int hpGaugeType)
    {
        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(owner_uid);
        Simulator.BattlePlayer user_player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        if (player != null && user_player != null)
        {
            string strSetColor = string.Empty;
            // Precedence: own objects are Green, same team Blue, team 0 Purple, and everything
            // else Red.
            if (player.uid == NrTSingleton<CUser>.Instance.UID)
                strSetColor = "Green";
            else if (player.teamID == NrTSingleton<CUser>.Instance.TeamID)
                strSetColor = "Blue";
			else if (player.teamID == 0)
				strSetColor = "Purple";
			else
				strSetColor = "Red";

            if (hpGaugeType == 2)
            {
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_GEM].spriteName = string.Format("Gem_{0}", strSetColor);
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_TRANSPARENTBG].spriteName = string.Format("TransparentBg_{0}", strSetColor);
                m_General_HPBarSprite[(int)eGeneralHPBarType.GHT_BAR].spriteName = string.Format("Bar_{0}", strSetColor);
            }
            else if (hpGaugeType == 3 || hpGaugeType == 4)
            {
                string tempValue = string.Format("Bar_{0}_Building", strSetColor);

                showHpGuage.spriteName = tempValue;
                showHpGuage.color = Color.white;
                guageHp_color = Color.white;
            }
            else
            {
				// Types other than 2, 3 and 4 look up the base colour table by the upper-cased
				// name, such as "BLUE", and tint the bar with it.
				strSetColor = strSetColor.ToUpper();
                var color = NrTSingleton<BaseTable.TableColorInfo>.Instance.GetColor( BaseTable.TableColorInfo.eColorType.BASE, strSetColor );
                UnityEngine.Color hpgauge_color = new UnityEngine.Color( color.R, color.G, color.B, color.A );
                change_hpgauge_color( hpgauge_color );
            }
        }
    }

    /// <summary>
    /// Target value for the gauge. ShowGauge sets it and UpdateGauge eases toward it.
    /// </summary>
    float lastGaugeProgress = 0;

    private UnityEngine.Quaternion panelRot = UnityEngine.Quaternion.identity;

    /// <summary>
    /// Exposes the palace upgrade button that creation sets up for kind 15 in the territory.
    /// </summary>
    public GameObject Btn_PalaceUpagrade
    {
        get { return btn_palaceupgrade; }
        set { btn_palaceupgrade = value; }
    }

#endregion [HPGuage Type]

    #region [파편 / 스케일]
    private void FlyingFregmentFinish()
    {
    }

    /// <summary>
    /// Throws one fragment effect. Its duration is random between 1 and time. The landing point is
    /// the center plus up to half the footprint in positive x and z, plus up to ±radius on each
    /// axis. The fragment spawns at CenterPos, and the tween also starts from CenterPos.
    /// </summary>
    public void FlyingFregment(string prefName, string pathName, float radius, float time)
    {
        time = UnityEngine.Random.Range(1f, time);

        Vector3 startPos = CenterPos;
        float offsetX = UnityEngine.Random.Range(0f, sizeX / 2f);
        float offsetZ = UnityEngine.Random.Range(0f, sizeY / 2f);
        startPos.x += offsetX;
        startPos.z += offsetZ;

        Vector3 targetPos = startPos;
        offsetX = UnityEngine.Random.Range(-radius, radius);
        offsetZ = UnityEngine.Random.Range(-radius, radius);
        targetPos.x += offsetX;
        targetPos.z += offsetZ;

        GameObject fragment = InstantObjectManager.Make(prefName, CenterPos, time, baseGO);
        TsTween.Helper.BulletMoveTo(fragment, pathName, CenterPos, targetPos, time, new System.Action(FlyingFregmentFinish));
    }

    /// <summary>
    /// Adds to base_scale and tweens uniformly to it over 2 s with elastic easing; for example, 1.0
    /// plus 0.2 tweens to 1.2. body is scaled when present, otherwise the root.
    /// </summary>
    public void ChangeScale(float scaleVal)
    {
        base_scale += scaleVal;
        Vector3 scale = new Vector3(base_scale, base_scale, base_scale);

        Hashtable args = new Hashtable();
        args.Add("time", 2f);
        args.Add("scale", scale);
        args.Add("easetype", iTween.EaseType.easeOutElastic);

        if (body != null)
            iTween.ScaleTo(body, args);
        else
            iTween.ScaleTo(baseGO, args);
    }

    /// <summary>
    /// Sets base_scale directly and runs the same 2 s elastic tween, so later ChangeScale calls add
    /// to this value.
    /// </summary>
    public void SetScale(float scaleVal)
    {
        base_scale = scaleVal;
        Vector3 scale = new Vector3(base_scale, base_scale, base_scale);

        Hashtable args = new Hashtable();
        args.Add("time", 2f);
        args.Add("scale", scale);
        args.Add("easetype", iTween.EaseType.easeOutElastic);

        if (body != null)
            iTween.ScaleTo(body, args);
        else
            iTween.ScaleTo(baseGO, args);
    }
    #endregion [파편 / 스케일]
}
