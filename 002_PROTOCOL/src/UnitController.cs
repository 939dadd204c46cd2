/*
 * Sits on a unit in the scene, forwards click, press, sub-press, cancel and drag messages to
 * delegates set elsewhere, and ticks its TUnitObj each frame once Set has supplied it. For kind
 * 1018, held rotate buttons turn lastAngle by one degree per 0.1-second tick, and each new angle
 * triggers a search for the enemy it would hit, which is then made to blink. Releasing a button
 * sends the angle as GS_ATTACK_ANGLE_REQ, at most once per 0.3 seconds, with later releases
 * deferred through a pending flag. FindEnemyForCatapult filters the enemy list by state, type,
 * range, angle and aim tolerance, then scores each remaining unit by priority minus ten times its
 * distance.
 */
using System;
using PROTOCOL.GAME;
using UnityEngine;
using Simulator;

public class UnitController : MonoBehaviour {

    public TUnitObj obj;
    public NavGridAgent agent;
    public bool Jumping;
    public Simulator.NavSimAgent dbga;

    /// <summary>
    /// A message with no delegate assigned is ignored.
    /// </summary>
    public Action ClickEvent;
    public Action<bool> PressEvent;
    public Action PressCancelEvent;
    public Action<Vector3> DragEvent;
    public Action<string> PressSubEvent;

    // 포탄 돌리기용.
    private float lastUpdate;
    private bool isPressedLeft;
    private bool isPressedRight;
    /// <summary>
    /// Time of the last angle request; with catapultControlPending it defers a release that arrives
    /// inside the 0.3-second window.
    /// </summary>
    private float lastCatapultControlTime;
    private bool catapultControlPending;

    /// <summary>
    /// The angle at the last target search; -1 lies outside the angles that UpdateDirection stores,
    /// so the first call always searches.
    /// </summary>
    private float checkAngle = -1f;

	void Start () {
	    
	}

    void Awake()
    {
    }

    void OnClick()
    {
        if (ClickEvent != null)
        {
            ClickEvent();
        }
    }

    void OnPress(bool isPressed)
    {
        if (PressEvent != null)
        {
            PressEvent(isPressed);
        }
    }

    void OnPressSub(string name)
    {
        if (PressSubEvent != null)
        {
            PressSubEvent(name);
        }
    }

    void OnPressCancel()
    {
        if (PressCancelEvent != null)
        {
            PressCancelEvent();
        }
    }

    void OnDrag(Vector3 delta)
    {
        if (DragEvent != null)
        {
            DragEvent(delta);
        }
    }

    void Update()
    {
        if (obj == null)
            return;

        obj.OnUpdate();

        // Sends a deferred release once 0.3 seconds have passed since the last request.
        if (catapultControlPending && this.lastCatapultControlTime + 0.3f <= Time.time)
        {
            CatapultControl();
        }

        // The direction is updated at most once every 0.1 seconds.
        if (lastUpdate + 0.1f < Time.time)
        {
            lastUpdate = Time.time;
            UpdateDirection();
        }
    }

    /// <summary>
    /// Must be called before Update does anything; the agent comes from the unit itself.
    /// </summary>
    public void Set(TUnitObj _obj)
    {
        obj = _obj;
        agent = _obj.GetAgent();
    }

    void OnDrawGizmos()
    {
        // Gizmos are drawn only when a debug NavSimAgent has been assigned.
        if(dbga != null)
        {
            dbga.OnDrawGizmosSelected();
            dbga.OnDrawGizmos();
        }
    } 

    #region 파일럿 라우

    private void OnPressRotateLeft(GameObject sender)
    {
        isPressedLeft = true;
    }
    private void OnPressRotateRight(GameObject sender)
    {
        isPressedRight = true;
    }
    private void OnReleaseRotateLeft(GameObject sender)
    {
        isPressedLeft = false;
        // Every release tries to send the angle, whatever the unit's kind.
        CatapultControl();
    }
    private void OnReleaseRotateRight(GameObject sender)
    {
        isPressedRight = false;
        CatapultControl();
    }

    private void UpdateDirection()
    {
        if (obj.kind != 1018)   // 파일럿이 아니면
            return;
        
        // Left wins when both buttons are held; each tick moves one degree, so holding for one
        // second turns about ten degrees.
        if (isPressedLeft)
        {
            obj.lastAngle++;
            obj.SetDirection(obj.lastAngle);
            obj.SetFireDirection(obj.lastAngle);
        }
        else if (isPressedRight)
        {
            obj.lastAngle--;
            obj.SetDirection(obj.lastAngle);
            obj.SetFireDirection(obj.lastAngle);
        }

        // 캣터펄트 공격 방향은 클라에서 임의로 보낸다. 이 방향은 최종적으로 찍히는 방향이 아니라
        // 포탄 떨어지기 시작하는 최초 방향이다.
        if (checkAngle != obj.lastAngle)
        {
            // The search runs only when the angle differs from the last searched angle.
            UpdateBlinkObj(FindEnemyForCatapult(obj));
            checkAngle = obj.lastAngle;
        }

        // Wrapping happens after the angle is applied and searched, so a step from 0 to -1 is
        // shown at -1 and then stored as 360, and 361 is stored as 0.
        if (obj.lastAngle < 0)
        {
            obj.lastAngle = 360f;
        }
        else if (obj.lastAngle > 360f)
        {
            obj.lastAngle = 0;
        }
    }

    // 핸드커서로 표시해주기
    void UpdateBlinkObj(short enemyId)
    {
        // -1 means no target, and the previous blink stays as it is.
        if (enemyId == -1) // Cancel
            return;

        var target = BattleRoomViewer.Instance.GetUnit(enemyId);
        TBaseObj targetObj = target.get_obj();

        if (targetObj == null)
            return;

        if (obj.prev_targetobj != null)
        {
            // Only the last target blinks: the earlier one is switched off before the new one is
            // switched on.
            obj.prev_targetobj.Blink(false, 0f);
        }

        targetObj.Blink(true, 1.3f, 10f);
        obj.prev_targetobj = targetObj;
    }

    /// <summary>
    /// 포탄 방향 변경 컨트롤
    /// </summary>
    void CatapultControl()
    {
        // Releases are throttled to one angle request every 0.3 seconds; a release inside that
        // window is sent once the window has passed.
        if (this.lastCatapultControlTime + 0.3f > Time.time)
        {
            // Inside the window the release is only marked; Update sends it once the window
            // passes.
            catapultControlPending = true;
            return;
        }

        catapultControlPending = false;
        this.lastCatapultControlTime = Time.time;
        // Stores the angle as whole degrees, for example 47.8 becomes 47.
        obj.subkind = (int)obj.lastAngle;

        //전송
        GS_ATTACK_ANGLE_REQ req = new GS_ATTACK_ANGLE_REQ();
        req.i32RoomID = SimBattleStage.battleRoom.RoomID;
        req.i32BuildID = obj.ID;
        req.fAngle = SyncData.Round3(obj.lastAngle);
        if (SimBattleStage.battleRoom.IsSoloPlay == true)
        {
            // Solo play stamps the request with frame current + 2 and queues the same angle
            // locally for that frame.
            req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
        }
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ATTACK_ANGLE_REQ, req);
        if (SimBattleStage.battleRoom.IsSoloPlay == true)
        {
            SimBattleStage.simulator.EnqueSyncMessage(new SimMsgBattleAngle(SimBattleStage.simulator.curSimFrame + 2, (int)obj.ID, req.fAngle));
        }
    }

    short FindEnemyForCatapult(TUnitObj Catapultobj)
    {
        Simulator.BattleUnit BattleObj = SimBattleStage.battleRoom.GetUnit(Catapultobj.ID);

        short result = -1;

        // A unit with no attack power and no move speed gets no target.
        if (Catapultobj.unitInfo.AttackPower == 0 && Catapultobj.unitInfo.MoveSpeed == 0)
        {
            Debug.Log(string.Format("obj.AttackPower == 0 && obj.MoveSpeed == 0 kind = {0}", BattleObj.Kind));
            return -1;
        }

        // Both start at double.MinValue, so the first unit that reaches scoring becomes the
        // target.
        double distance = double.MinValue;
        double highest = double.MinValue;


        if (GameDef.IsTargetDead(BattleObj) == true)
            return -1;

        MapCell srcCell = BattleObj.GetCurCell();
        if (srcCell == null)
            return -1;

        float sight = Catapultobj.unitInfo.Sight;
        // 이동력이 0이면 방공유닛이다. (건물이 나와도 검사 안하게 한다.)
        if (Catapultobj.unitInfo.MoveSpeed == 0)
            sight = BattleObj.AttackRange;
        // The priority table is read for RTS or NORMAL battles depending on the viewer.
        var detectorInfo = BattleRoomViewer.IsRTS ? NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriorityInfo(BattleObj.Kind, GameDef.GetBattleType(GameDef.eBattleType.RTS)) : NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriorityInfo(BattleObj.Kind, GameDef.GetBattleType(GameDef.eBattleType.NORMAL)); 
        // 보통은 다 가지고 있다. 없으면 패스
        if (detectorInfo == null)
            return -1;

        UnityEngine.Vector3 srcPos = BattleObj.CenterPos;
        Vector3 destPos = Vector3.zero;
        var targetObjs = SimBattleStage.battleRoom.GetEnemyUnitList(BattleObj.TeamID);

        for (int i = 0; i < targetObjs.Count; i++)
        {
            Simulator.BattleUnit objObjs = targetObjs[i];
            // Skips unfinished, same-team, dead, non-attack, bunker, non-target (except resource
            // objects), unattackable-move-type, trap and listed-kind units.
            if (objObjs == null || objObjs.createFinish == false)
                continue;

            if (objObjs.TeamID == BattleObj.TeamID)
                continue;
            
            // 이미 죽었거나 생상 완료 안됬으면 패스
            if (objObjs.Dead || objObjs.createFinish == false)
                continue;

            // 어차피 벙커 안에 들어간 유닛은 타겟이 안되기 때문에 벙커의 colliderEnable 로 판단하면 된다.
            // 그리고 별로 필요도 없는 체크같다.
            if (objObjs.UnitType == GameDef.eUnitType.NONATTACK_OBJECT || objObjs.UnitType == GameDef.eUnitType.BUNKER)
            {
                continue;
            }

            if (GameDef.IsNonTargetUnit(objObjs.Kind) == true && GameDef.IsResourceObject(objObjs.Kind) == false)
            {
                continue;
            }

            // 공격 가능 타입이 있는 경우만만 체크
            if(BattleObj.CanAttackMoveType(objObjs) == false)
            {
                continue;
            }

            // 투명 유닛인 경우 (지뢰 빼고), 패스
            if (objObjs.Info.istrap > 0)
            {
                continue;
            }

            // 보급 트럭은 타겟팅 안되도록 예외처리
            if (objObjs.Kind == 1023 || objObjs.Kind == 1053)
            {
                continue;
            }

            if (objObjs.Kind == 17)
                continue;

            destPos = objObjs.CenterPos;
            MapCell destCell = SimBattleStage.battleRoom.cellManager.GetCell(destPos.x, destPos.z);

            distance = Vector3.Distance(srcPos, destPos);
            int priority = 1000;
            if (detectorInfo != null)
            {
                // A negative priority excludes the unit; detectorInfo is never null here, so the
                // 1000 default is always replaced.
                priority = detectorInfo.GetPriority(objObjs.Kind);

                if (priority < 0)
                {
                    continue;
                }
            }


            // 각도 체크. 캐터펄트는 추가해준다 
            if (BattleObj.CheckAttackRange(objObjs) == false || BattleObj.CheckAttackAngle(objObjs) == false)
            {
                continue;
            }


            // Resource units must lie on the line from the unit's center to GetEndPos; defense
            // towers other than kind 999 get a second try with tolerance 1. Other units need a
            // GetAngle within 5 degrees.
            if (Catapultobj.lastAngle >= 0f)
            {
                // 캣터펄트의 공격 앵글 체크에는 좀 더 정확한 체크가 필요하기 때문에 캣터펄트는 클라에서만 체크하고,
                // 나머지는 시뮬상의 체크로 서버에 보낸다.
                // 캣터펄트 쏘는 각도와 타겟까지의 각도가 5도 이내인 것만 인정한다.
                float MaximumErrorTolerance = 5f;

                if (objObjs.UnitType == GameDef.eUnitType.RESOURCE)
                {
                    Vector2 AttackPoly0 = new Vector2(Catapultobj.CenterPos.x, Catapultobj.CenterPos.z);
                    Vector2 AttackPoly1 = new Vector2(Catapultobj.GetEndPos().x, Catapultobj.GetEndPos().z);

                    if (objObjs.IsInLine(AttackPoly0, AttackPoly1, 0f) == false)
                    {
                        if (GameDef.IsDefenseTower(objObjs.Kind) == true && objObjs.Kind != 999)
                        {
                            if (objObjs.IsInLine(AttackPoly0, AttackPoly1, 1f) == false)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                    

                }

                else
                {
                    
                    TBaseObj targetObj = BattleRoomViewer.Instance.GetUnit(objObjs.ID).get_obj();

                    // 타겟 오브젝트를 못 찾을 땐 빌딩이 파괴된 상태라 파괴된 캣터펄트와 연결하려는 함수 호출에 의해 에러 발생 
                    if (targetObj == null)
                    {
                        continue;
                    }

                    if (Mathf.Abs(Catapultobj.GetAngle(targetObj)) > MaximumErrorTolerance)
                    {
                        continue;
                    }
                }
            }



            // A cone limit: with AttackAngle 90, only targets within 45 degrees on either side
            // pass.
            if (BattleObj.Info.AttackAngle > 0f)
            {
                if (Mathf.Abs(BattleObj.GetAngle(objObjs)) > BattleObj.Info.AttackAngle / 2f) 
                {
                    continue;
                }
            }

            
            // Priority 500 at distance 20 scores 300 and priority 400 at distance 5 scores 350, so
            // the nearer unit wins; ties keep the earlier unit in the list.
            float test = priority - (float)distance * 10f;
            if (test > highest)
            {
                highest = test;
                result = objObjs.ID;
            }
        }

        return result;
    }
    #endregion
}
