using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;

using Point = NavMeshPlus.Plugin.Point;

/// <summary>
/// NavGrid система
/// Агент передвижения пути
/// </summary>
[AddComponentMenu("NavGridPathFinder/NavGridAgent")]
public class NavGridAgent : MonoBehaviour
{
    private bool UseNavMesh;

    /// <summary>
    /// 이동상태 함수 델리게이트
    /// </summary>
    private delegate void MoveStateDelegate();
    /// <summary>
    /// 이동상태 함수 델리게이트
    /// </summary>
    private MoveStateDelegate MoveStateFunc = null;

    /// <summary>
    /// 강제 갱신 플래그 사용 여부
    /// 강제 갱신 여부와 무관하게 Update를 수행(Move계열만)
    /// </summary>
    private bool dontStopUpdate = false;

    /// <summary>
    /// 타겟의 위치
    /// </summary>
    public Vector3 targetPosition { get; private set; }
    /// <summary>
    /// 패스 정보가 있는지 여부
    /// </summary>
    public bool hasPath { get { return pathStack.Count > 0; } }
    /// <summary>
    /// 우회 패스 진행중인지 여부
    /// </summary>
    public bool isDetouring { get { return pathStack.Count > 1; } }
    /// <summary>
    /// 패스 정보(디버깅용)
    /// </summary>
    public string pathInfo { get { return string.Format("PathStack C:{0} T:{1} D:{2}", pathStack.Count, pathStack.Count > 0 ? pathStack.Peek().ToString() : "-", targetPosition); } }
    /// <summary>
    /// 움직이는 대상 지정 하는지 여부
    /// </summary>
    private bool hasMovingTarget { get; set; }

    /// <summary>
    /// Systems.Agent.Blocking, Systems.Agent.BlockingBoundary, Systems.Agent.MovingBlocking 
    /// 시스템에서 참조되는 변수
    /// </summary>
    public BlockCondition blockCondition;

    /// <summary>
    /// 이동 중단 콜백
    /// </summary>
    public System.Action<NavGridAgent> callbackInterruptedness;
    /// <summary>
    /// 우회 시작 콜백
    /// </summary>
    public System.Action<NavGridAgent> callbackDetourStart;
    /// <summary>
    /// 우회 종료 콜백
    /// </summary>
    public System.Action<NavGridAgent> callbackDetourEnd;
    /// <summary>
    /// 경로 완료 콜백
    /// </summary>
    public System.Action<NavGridAgent> callbackPathComplete;
    /// <summary>
    /// 타겟 소멸 콜백
    /// </summary>
    public System.Action<NavGridAgent> callbackTargetDestroyed;
    /// <summary>
    /// 길찾기 실패 콜백
    /// </summary>
    public System.Action<NavGridAgent, NavGridObstacle> callbackFail;
    /// <summary>
    /// 최적 장애물 콜백
    /// </summary>
    public System.Action<NavGridAgent, NavGridObstacle> callbackOptimalObstacle;

    /// <summary>
    /// 움직이는 대상
    /// </summary>
    public Transform movingTarget;
    /// <summary>
    /// 그리드 서비스
    /// </summary>
    public NavGridService navService;
    private NavMeshAgent nvAgent;

    /// <summary>
    /// 경로 스택
    /// </summary>
    private Stack<Vector3> pathStack = new Stack<Vector3>();

    /// <summary>
    /// 유닛의 크기
    /// </summary>
    public float radius { get; set; }
    /// <summary>
    ///가속도
    /// </summary>
    public float acceleration { get; set; }
    /// <summary>
    /// 속도
    /// </summary>
    public float speed { get; set; }
    /// <summary>
    ///장애물 회피 타입
    /// </summary>
    public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
    /// <summary>
    /// 회전 갱신 여부
    /// </summary>
    public bool updateRotation { get; set; }
    /// <summary>
    /// 포지션 갱신 여부
    /// </summary>
    public bool updatePosition { get; set; }
    /// <summary>
    /// 걸어갈 타겟 위치
    /// </summary>
    public Vector3 destination
    {
        get { return targetPosition; }
        set
        {
            // Assigning a destination drops any detour and walks straight at the point; no path
            // search is made here.
            pathStack.Clear();
            pathStack.Push(value);
            targetPosition = value;
            // While flying, the move state is kept and only the target changes, so the random
            // flight heading is not reset.
            if (MoveStateFunc != Move_BirdFly)
                State_IgnoreMove(); // NavGridAgent의 사용방식상 이동 상태로 유도(네비메시의 동작을 모방)
            else
                targetPosition = value;
        }
    }
    /// <summary>
    /// 벽 통과 하여 워프
    /// </summary>
    /// <param name="pos">타겟 위치</param>
    public bool Warp(Vector3 pos)
    {
        // Height is snapped to the cell under the new position; the cell lookup is used without a
        // null check, so the position must be on the map.
        pos.y = navService.GetCell(pos).height;
        transform.position = pos;
        return true;
    }

    /// <summary>
    /// 이동
    /// </summary>
    /// <param name="pos">위치</param>
    public void Move(Vector3 pos)
    {
        transform.position += pos;
        autoDetour = true;
    }
    /// <summary>
    /// 강제 멈춤
    /// </summary>
    public void Stop()
    {
        _stopUpdate = true;
    }
    /// <summary>
    /// 강제 멈춤 해제
    /// </summary>
    public void Resume()
    {
        _stopUpdate = false;
    }
    /// <summary>
    /// 현재 경로 초기화
    /// </summary>
    public void ResetPath()
    {
        // 정지!
        targetPosition = transform.position;
        // Turning off autoDetour here and turning it back on in Move and SetDestinationBlindly
        // marks whether the agent is following a path.
        autoDetour = false;
        // The callbacks fire only if a path was pending, so calling ResetPath again on an idle
        // agent raises no extra events.
        if (pathStack.Count > 0)
        {
            if (callbackDetourEnd != null) callbackDetourEnd(this);
            if (callbackPathComplete != null) callbackPathComplete(this); // 경로 따라가는 중 강제 멈춤 시 경로 완료 처리
        }
        pathStack.Clear();
    }
    /// <summary>
    /// 지정 위치로 길찾기(A*) 요청(마지막 동작 수행)
    /// </summary>
    /// <param name="newTarget">위치</param>
    /// <param name="obstacleID">obstacleID</param>
    public void SetDestinationBlindly(Vector3 newTarget, out int obstacleID)
    {
        // A new request always clears a Stop, even when the target is off the map and the method
        // returns early.
        _stopUpdate = false;
        obstacleID = -1;

        if (navService == null || navService.GetCell(newTarget) == null)
            return;

        newTarget.y = navService.GetCell(newTarget).height;

        // The facing is set before the same-target early return, so asking again for the current
        // target still turns the agent toward it.
        _faceDirection = newTarget - transform.position; // 우회 전투에 필요할 수도 있어 바라보는 방향을 바로 셋팅한다.
        _faceDirection.Normalize();
        Simulator.SyncData.Round3(ref _faceDirection);

        // Exact Vector3 equality; the y was already snapped to the cell height, so repeated
        // requests for the same cell point compare equal.
        if (targetPosition == newTarget)
            return; // 이동할 필요가 없음, 바라보는 방향만 처리

        NavMeshPlus.Plugin.GridCell srcGridCell = navService.GetCell(this.targetPosition);
        NavMeshPlus.Plugin.GridCell dstGridCell = navService.GetCell(newTarget);

        // Buffers filled by the last search are cleared before a new search fills them again.
        navService.ClearTemporalReturnValueBuffers();

        if (dstGridCell == null)
        {
            this.targetPosition = newTarget;
            pathStack.Clear();
            pathStack.Push(this.targetPosition);
        }
        // 서로 다른 타일에 찍혔지만 같은 그리드 일 때는, 굳이 길찾기를 할 필요가 없으므로
        else if (srcGridCell != null && dstGridCell.coord == srcGridCell.coord && this.targetPosition != newTarget)
        {
            tmpPathList.Clear();
            while (pathStack.Count > 0)
                tmpPathList.Add(pathStack.Pop());
            this.targetPosition = newTarget;
            pathStack.Push(this.targetPosition);
            // Starting at Count-2 skips the old final target, which was the last item popped.
            for (int i = tmpPathList.Count - 2; i >= 0; i--)
            {
                pathStack.Push(tmpPathList[i]);
            }
        }
        else
        {
            this.targetPosition = newTarget;
            pathStack.Clear();
            if (navService.FindPathBlindly(transform.position, this.targetPosition, searchDepth, algorithm, null))
            {
                ObstacleInfo obstacleInfo = new ObstacleInfo(-1, default(NavMeshPlus.Plugin.Point));
                // The first call's result is discarded; only the second call decides whether
                // obstacleID is set.
                navService.Get1stObstacle(ref obstacleInfo);
                if (navService.Get1stObstacle(ref obstacleInfo))
                {
                    obstacleID = obstacleInfo.battleID;
                }

                // The final target goes in first so that FillPath stacks the waypoints above it,
                // leaving the nearest waypoint on top.
                pathStack.Push(this.targetPosition);
                navService.FillPath(pathStack);
                // More than one entry after filling means waypoints were added, which counts as
                // the start of a detour.
                if (pathStack.Count > 1 && callbackDetourStart != null)
                    callbackDetourStart(this);
            }
            else
            {
                if (callbackFail != null)
                    callbackFail(this, null);
                // On failure the agent still heads straight for the target, so it keeps moving
                // instead of standing still.
                pathStack.Push(this.targetPosition);
            }
        }

        if (UseNavMesh)
        {
            nvAgent.destination = pathStack.Peek();
        }

        autoDetour = true;
    }
    /// <summary>
    /// Static scratch list shared by all agents to avoid allocation; this relies on the calls
    /// running on a single thread.
    /// </summary>
    private static List<Vector3> tmpPathList = new List<Vector3>();

    /// <summary>
    /// 남은 예상 거리(회피기동 고려안함, 이동가능거리 길일 수 있음)
    /// </summary>
    public float remainingDistance { get { return (targetPosition - transform.position).magnitude; } }

    /// <summary>
    /// 현재 속도 벡터
    /// </summary>
    public Vector3 velocity { get { return (faceDirection * speed); } }

    /// <summary>
    /// 기준 방향
    /// 이동 여부와 관계없이 경로 처리에 따른 방향을 리턴
    /// 경로 처리가 없을 경우 현재 방향 리턴
    /// </summary>
    public Vector3 faceDirection { get { return _faceDirection; } }
    private Vector3 _faceDirection;

    /// <summary>
    /// 멈추는 거리
    /// </summary>
    public float stoppingDistance { get; set; }
    /// <summary>
    /// 조향 벡터(가장 가까운 타겟 방향)
    /// </summary>
    public Vector3 steeringTarget { get { return pathStack.Count > 0 ? pathStack.Peek() : targetPosition; } }
    /// <summary>
    /// 경로에 따라 멈춤
    /// </summary>
    public bool autoBreaking { get; set; }
    /// <summary>
    /// 각도 회전 속도(1 = 360도)
    /// </summary>
    public float angularSpeed { get; set; }

    /// <summary>
    /// 강제 갱신 플래그
    /// </summary>
    private bool _stopUpdate = false;

    /// <summary>
    /// 점프 사용 여부
    /// </summary>
    public bool jumpAble { get; set; }
    /// <summary>
    /// 점프 배치 값(위치)
    /// </summary>
    private Vector3 jump_Position = Vector3.zero;
    /// <summary>
    /// 점프 배치 값(수정높이)
    /// </summary>
    private float jump_Revision = 0;
    /// <summary>
    /// 점프 배치 값(이동거리)
    /// </summary>
    private float jump_Distance = 0;
    /// <summary>
    /// 점프 진행정도(-jump_Distance ~ jump_Distance 만큼 유효)
    /// </summary>
    private float jump_Progress = 0;
    /// <summary>
    /// 점프 오프셋 값
    /// </summary>
    private float jump_Beta = 0;

    /// <summary>
    /// 넉백 배치 값(중간 방향 위치값)
    /// </summary>
    private Vector3 KnockBack_Position = Vector3.zero;
    /// <summary>
    /// 넉백 배치 값(이동거리)
    /// </summary>
    private float KnockBack_Distance = 0;
    /// <summary>
    /// 넉백 진행정도(0 ~ KnockBack_Time 만큼 유효)
    /// </summary>
    private float KnockBack_Progress = 0;
    /// <summary>
    /// 넉백 배치 값(이동시간)
    /// </summary>
    private float KnockBack_Time = 0;

    /// <summary>
    /// 계단 오르기/내리기 배치 값(대기시간)
    /// </summary>
    private float climb_WaitTime = 0.8f;
    /// <summary>
    /// 계단 오르기/내리기 진행정도(대기시간을 흐르는 대기시간 만큼 진행)
    /// </summary>
    private float climb_Progress = 0;
    /// <summary>
    /// 계단 오르기/내리기 배치 값(목표지점 위치값)
    /// </summary>
    private Vector3 climb_TargetPos = Vector3.zero;
    /// <summary>
    /// 계단 오르기/내리기 배치 값(시작지점 그리드 셀)
    /// </summary>
    private NavMeshPlus.Plugin.GridCell climb_startCell;


    /// <summary>
    /// 강제 이동 배치 값(중간 방향 위치값)
    /// </summary>
    private Vector3 ForceMove_Position = Vector3.zero;
    /// <summary>
    /// 강제 이동 배치 값(이동거리)
    /// </summary>
    private float ForceMove_Distance = 0;
    /// <summary>
    /// 강제 이동 진행정도(0 ~ ForceMove_Time 만큼 유효)
    /// </summary>
    private float ForceMove_Progress = 0;
    /// <summary>
    /// 강제 이동 배치 값(이동시간)
    /// </summary>
    private float ForceMove_Time = 0;

    /// <summary>
    /// 목표 블로킹 점검 사용
    /// </summary>
    public bool disableCheckBlocking = true;
    /// <summary>
    /// 목표 블로킹 점검 시간(후처리한 뒤 일정 시간내에 목표 블로킹 점검)
    /// </summary>
    public float checkBlockingTime = 0.5f;
    /// <summary>
    /// 전방 체크 거리
    /// </summary>
    public float chkeckFowardDist = 4.5f;

    /// <summary>
    /// 유닛 회피: 자동 우회 경로 못찾으면 마지막 목표 노드 무시하고 전진 기동
    /// </summary>
    public bool autoDetour = true;  // 네비메시에선 없는 기능
    /// <summary>
    /// 유닛 회피: 타겟 숨김 고려
    /// </summary>
    public bool useAvoidancePriority = true;  // 네비메시에선 없는 기능
    /// <summary>
    /// 목적지 그리드 예약 체크
    /// </summary>
    public bool useBoundaryPriority = true;  // 네비메시에선 없는 기능

    /// <summary>
    /// 패스 파인딩에 사용할 알고리즘
    /// </summary>
    public AgentSearchAlgorithm algorithm = AgentSearchAlgorithm.AStar;
    /// <summary>
    /// 패스 파인딩 최대 깊이
    /// </summary>
    public int searchDepth = 10;

    /// <summary>
    /// 블로킹 체크 컨디션(0이면 체크 실패, 기준이상이면 우회실행 - 이를 통해 연쇄장애물을 돌아서 그냥 멈추지 않게 함, 0.875 ~ 1.125 정도)
    /// </summary>
    public float blockedSqrtVelocity = 1.125f;
    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    private float sqrtVelMag = 1;


    /// <summary>
    /// 디버깅을 위한 이벤트 리스트(Drawing 용), OnDrawGizmos에서 표현
    /// </summary>
    public System.Collections.ArrayList dbgEventList;
    /// <summary>
    /// 디버깅을 위한 이벤트 Gizmo그리기 인덱스, 기본(-1)이상한 상황일 때 -1미만으로 내려서 그림 여부 체크
    /// </summary>
    public int dbgGizmosIndex = -1;
    /// <summary>
    /// 디버깅 Gizmo, 단순화된 경로 표시 여부
    /// </summary>
    public bool dbgSimplePath = false;

    void CheckNextPath()
    {
        // Flying agents never pop waypoints, so while in flight the target stays on top of the
        // stack until it is replaced.
        if (pathStack.Count == 0 || !this.enabled || MoveStateFunc == Move_BirdFly)
            return;

        Vector3 currentPosition = transform.position;
        // Height is ignored when testing arrival: the agent's y is set to the waypoint's before
        // measuring.
        currentPosition.y = pathStack.Peek().y;

        float sqrDist = Vector3.SqrMagnitude(currentPosition - pathStack.Peek());
        // Squared distance threshold, so a waypoint counts as reached within about 0.22 units (the
        // square root of 0.05).
        float sqrDistMax = 0.05f;
        if (sqrDist < sqrDistMax)
        {
            pathStack.Pop();
            // 경로 완료 처리
            if (pathStack.Count == 0)
            {
                if (callbackPathComplete != null)
                    callbackPathComplete(this);
            }
            else
            {
                // 우회 마무리 처리
                if (pathStack.Count == 1 && callbackDetourEnd != null)
                    callbackDetourEnd(this);

                Vector3 updatePos = pathStack.Peek();

                if (UseNavMesh)
                {
                    nvAgent.destination = updatePos;
                }
            }
        }
    }

    /// <summary>
    /// 일반 이동상태
    /// </summary>
    public void State_Move()
    {
        // Path-following states clear both flags, so Update honours a later Stop again.
        dontStopUpdate = false;
        _stopUpdate = false;

        MoveStateFunc = Move_Normal;
    }
    /// <summary>
    /// 경로이동 무시하는 이동상태
    /// </summary>
    public void State_IgnoreMove()
    {
        dontStopUpdate = false;
        _stopUpdate = false;

        MoveStateFunc = Move_Ignore;
    }
    /// <summary>
    /// 점프 이동상태
    /// </summary>
    /// <param name="jumpPosition">점프지점 위치</param>
    /// <param name="moveDist">이동거리</param>
    /// <param name="revisionHeight">이동 오프셋</param>
    public void State_Jump(Vector3 jumpPosition, float moveDist = 1.3f, float revisionHeight = 1.7f)
    {
        // Scripted motions set dontStopUpdate so that Stop cannot freeze them halfway; they finish
        // and return to State_Move.
        dontStopUpdate = true;

        jump_Position = jumpPosition;
        jump_Distance = moveDist;
        jump_Revision = revisionHeight;

        moveDist = Vector3.Distance(jump_Position, transform.position);
        if (moveDist < jump_Distance)
            jump_Distance = moveDist;
        // The parabola runs from -d to +d around its peak. Example: 1.3 is halved to d=0.65; with
        // revision 1.7, beta=(0.65*1.7)^2≈1.22, which is the peak height above the cell.
        jump_Distance /= 2;
        jump_Progress = -jump_Distance;
        // Beta equals (d*revision)^2, so -(progress*revision)^2+beta is 0 at both ends of the
        // jump.
        jump_Beta = jump_Distance * jump_Revision * (jump_Distance * jump_Revision);

        MoveStateFunc = Move_Jump;
    }
    /// <summary>
    /// 넉백 이동상태
    /// </summary>
    /// <param name="knockbackPosition">방향지점 위치</param>
    /// <param name="moveDist">이동거리</param>
    /// <param name="knockbackTime">이동시간</param>
    public void State_KnockBack(Vector3 knockbackPosition, float moveDist = 2f, float knockbackTime = 1f)
    {
        dontStopUpdate = true;

        KnockBack_Position = knockbackPosition;
        KnockBack_Distance = moveDist;
        KnockBack_Time = knockbackTime;
        KnockBack_Progress = 0;

        MoveStateFunc = Move_KnockBack;
    }
    /// <summary>
    /// 계단 오르기/내리기 이동상태
    /// </summary>
    /// <param name="climbTargetPos">계단 목표지점 위치값</param>
    public void State_ClimbStair(Vector3 climbTargetPos)
    {
        dontStopUpdate = true;

        // Reset on every climb because the progress is measured against this wait time.
        climb_WaitTime = 0.8f;
        climb_Progress = 0;
        climb_TargetPos = climbTargetPos;
        // The start cell is read through NavGridMain rather than navService; the Ladder flag on it
        // chooses vertical or forward motion.
        climb_startCell = NavGridMain.GetCell(transform.position);

        MoveStateFunc = Move_ClimbStair;
    }
    /// <summary>
    /// 강제 이동상태
    /// </summary>
    /// <param name="ForceMovePosition">방향지점 위치</param>
    /// <param name="moveDist">이동거리</param>
    /// <param name="moveTime">이동시간</param>
    public void State_ForceMove(Vector3 ForceMovePosition, float moveDist = 2f, float moveTime = 1f)
    {
        dontStopUpdate = true;

        ForceMove_Position = ForceMovePosition;
        ForceMove_Distance = moveDist;
        ForceMove_Time = moveTime;
        ForceMove_Progress = 0;

        MoveStateFunc = Move_ForceMove;
    }
    /// <summary>
    /// 버드비하이브 이동상태(비상)
    /// </summary>
    public void State_BirdFlyMove()
    {
        dontStopUpdate = false;
        _stopUpdate = false;

        // A random horizontal heading, which Move_BirdFly then turns gradually toward the target.
        _faceDirection = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        _faceDirection.Normalize();
        Simulator.SyncData.Round3(ref _faceDirection);

        MoveStateFunc = Move_BirdFly;
    }

    /// <summary>
    /// 일반 이동
    /// </summary>
    void Move_Normal()
    {
        if (pathStack.Count == 0 || !this.enabled)
            return;

        Vector3 speedPosition = pathStack.Peek();

        _faceDirection = speedPosition - transform.position;
        _faceDirection.Normalize();
        Simulator.SyncData.Round3(ref _faceDirection);

        float sqrDist = Vector3.Distance(speedPosition, transform.position);
        float moveDelta = speed * Time.deltaTime;
        // The step is capped at the distance left, so the agent never overshoots the waypoint.
        if (moveDelta < sqrDist)
            speedPosition = transform.position + faceDirection * moveDelta;

        // The cell probed is 0.1 ahead, so a heavier cell triggers the jump before the agent steps
        // onto it.
        NavMeshPlus.Plugin.GridCell curCell = navService.GetCell(transform.position + faceDirection * 0.1f);

        // jump_Progress >= jump_Distance holds only when no jump is running; State_Jump sets
        // progress to -distance, and Move_Jump stops advancing once it reaches distance.
        if (jumpAble && curCell != null && curCell.weight > 1 && jump_Progress >= jump_Distance)
        {
            Vector3 dist = (transform.position + faceDirection * 10);

            // On the last leg the jump lands on the target itself rather than 10 units ahead.
            if (pathStack.Count == 1)
                dist = pathStack.Peek();

            State_Jump(dist);
        }
        else
        {
            transform.position = navService.AdjustMovePosition(transform.position, speedPosition, pathStack.Peek(), null);
        }
    }
    /// <summary>
    /// 경로 무시 이동
    /// </summary>
    void Move_Ignore()
    {
        if (pathStack.Count == 0 || !this.enabled)
            return;

        Vector3 speedPosition = pathStack.Peek();

        // Unlike Move_Normal, this state does no grid adjustment and no rounding, so it can pass
        // through blocked cells.
        _faceDirection = speedPosition - transform.position;
        _faceDirection.Normalize();

        float sqrDist = Vector3.Distance(speedPosition, transform.position);
        float moveDelta = speed * Time.deltaTime;
        if (moveDelta < sqrDist)
        {
            transform.position = transform.position + faceDirection * moveDelta;
        }
        else
        {
            transform.position = transform.position + faceDirection * sqrDist;
        }
    }
    /// <summary>
    /// 점프 이동
    /// </summary>
    void Move_Jump()
    {
        Vector3 speedPosition = Vector3.zero;

        if (jump_Progress < jump_Distance)
        {
            Vector3 _direction = jump_Position - transform.position;
            _direction = jump_Position - transform.position;
            _direction.Normalize();

            float sqrDist = Vector3.Distance(jump_Position, transform.position);
            float moveDelta = speed * Time.deltaTime;
            // If the step would overshoot, the agent is placed on the jump point for that frame.
            if (moveDelta < sqrDist)
                speedPosition = transform.position + _direction * moveDelta;
            else
                speedPosition = jump_Position;

            NavMeshPlus.Plugin.GridCell curCell = navService.GetCell(transform.position);
            NavMeshPlus.Plugin.GridCell targetCell = navService.GetCell(speedPosition);
            if (curCell == null)
            {
                NDebug.LogError("curCell is null");
                NDebug.LogError("transform.position x = " + transform.position.x);
                NDebug.LogError("transform.position y = " + transform.position.y);
                NDebug.LogError("transform.position z = " + transform.position.z);
            }

            float rr = jump_Progress * jump_Revision;
            jump_Progress += moveDelta;
            // Without a cell under the agent, the jump point's height is used as the base.
            speedPosition.y = (-(rr * rr) + jump_Beta + (curCell != null ? curCell.height : jump_Position.y));

            transform.position = speedPosition;
        }
        else
        {
            NavMeshPlus.Plugin.GridCell curCell = navService.GetCell(transform.position);
            if (curCell != null)
            {
                speedPosition = transform.position;
                speedPosition.y = curCell.height;
                transform.position = speedPosition;
            }

            State_Move();
        }
    }
    /// <summary>
    /// 넉백 이동
    /// </summary>
    void Move_KnockBack()
    {
        if (KnockBack_Progress < KnockBack_Time && Vector3.Distance(KnockBack_Position, transform.position) > 0.05f)
        {
            Vector3 speedPosition = KnockBack_Position;
            Vector3 _direction = speedPosition - transform.position;
            _direction.y = 0;
            _direction.Normalize();

            KnockBack_Progress += Time.deltaTime;

            // Ease-out over time: the distance covered up to time t is D*(1-(1-t/T)^2), and each
            // frame moves the difference. z1 squared minus z2 squared is negative, which is why
            // the sign flips below.
            float z1 = 1 - (KnockBack_Progress / KnockBack_Time);
            float z2 = 1 - ((KnockBack_Progress - Time.deltaTime) / KnockBack_Time);
            float z3 = (z1 * z1 - z2 * z2);
            float remainingDistance = KnockBack_Distance * z3;

            float sign = 1;
            if (remainingDistance < 0)
            {
                remainingDistance *= -1;
                sign = -1;
            }

            float curDist = Vector3.Distance(KnockBack_Position, transform.position);
            if (remainingDistance > curDist)
                remainingDistance = curDist;

            // Moves in steps of 0.2 so that CanGo checks each short segment and a wall halts the
            // knockback at its edge.
            for (; remainingDistance > 0.2f; remainingDistance -= 0.2f)
            {
                speedPosition = transform.position + _direction * 0.2f * sign;

                if (!navService.CanGo(transform.position, speedPosition))
                    return;

                transform.position = navService.AdjustMovePosition(transform.position, speedPosition, Vector3.zero, null);
            }

            speedPosition = transform.position + _direction * remainingDistance * sign;

            if (navService.CanGo(transform.position, speedPosition))
                transform.position = navService.AdjustMovePosition(transform.position, speedPosition, Vector3.zero, null);
        }
        else
        {
            NavMeshPlus.Plugin.GridCell curCell = navService.GetCell(transform.position);
            if (curCell != null)
            {
                Vector3 tPos = transform.position;
                tPos.y = curCell.height;
                transform.position = tPos;
            }
            KnockBack_Position = Vector3.zero;
            KnockBack_Distance = 0;
            KnockBack_Progress = 0;
            KnockBack_Time = 0;

            State_Move();
        }
    }

    void Move_ClimbStair()
    {
        if (climb_Progress < climb_WaitTime)
        {
            climb_Progress += Time.deltaTime;

            if (climb_startCell.GetFlagMask(NavMeshPlus.Plugin.GridCell.GridCellFlag.Ladder))
            {
                Vector3 tPos = transform.position;
                // On a ladder the agent sinks by the start cell's height per second across the 0.8
                // s wait.
                tPos.y -= (Time.deltaTime * climb_startCell.height);
                transform.position = tPos;
            }
            else
            {
                Vector3 tPos = transform.position;
                tPos += faceDirection * speed * Time.deltaTime * 0.5f;
                // y is forced to 0 during the stair walk; the warp at the end restores the height.
                tPos.y = 0;
                transform.position = tPos;
            }
        }
        else
        {
            Warp(climb_TargetPos);
            climb_Progress = 0;
            State_Move();
        }
    }

    void Move_ForceMove()
    {
        if (ForceMove_Progress < ForceMove_Time && Vector3.Distance(ForceMove_Position, transform.position) > 0.001f)
        {
            Vector3 speedPosition = ForceMove_Position;
            Vector3 _direction = speedPosition - transform.position;
            _direction.y = 0;
            _direction.Normalize();

            ForceMove_Progress += Time.deltaTime;

            // Linear speed: D*dt/T per frame, so D is covered in T seconds unless something blocks
            // it.
            float remainingDistance = (ForceMove_Distance) * (Time.deltaTime / ForceMove_Time);
            float curDist = Vector3.Distance(ForceMove_Position, transform.position);
            if (remainingDistance > curDist)
                remainingDistance = curDist;

            for (; remainingDistance > 0.2f; remainingDistance -= 0.2f)
            {
                speedPosition = transform.position + _direction * 0.2f;

                if (!navService.CanGo(transform.position, speedPosition))
                    return;

                transform.position = navService.AdjustMovePosition(transform.position, speedPosition, Vector3.zero, null);
            }

            speedPosition = transform.position + _direction * remainingDistance;

            if (navService.CanGo(transform.position, speedPosition))
                transform.position = navService.AdjustMovePosition(transform.position, speedPosition, Vector3.zero, null);
        }
        else
        {
            NavMeshPlus.Plugin.GridCell curCell = navService.GetCell(transform.position);
            if (curCell != null)
            {
                Vector3 tPos = transform.position;
                tPos.y = curCell.height;
                transform.position = tPos;
            }

            ForceMove_Position = Vector3.zero;
            ForceMove_Distance = 0;
            ForceMove_Progress = 0;
            ForceMove_Time = 0;

            State_Move();
        }
    }

    private float adjustSpeed = 0;
    void Move_BirdFly()
    {
        if (!this.enabled || pathStack.Count == 0)
            return;

        Vector3 minVec = _faceDirection;


        minVec = pathStack.Peek() - transform.position;
        minVec.Normalize();

        // Turns 0.55 to 1.25 degrees per frame (0.01744 rad is about one degree), so the flight
        // curves instead of snapping toward the target.
        _faceDirection = Vector3.RotateTowards(_faceDirection, minVec, (Random.RandomRange(0.55f, 1.25f) * 0.01744f), 0);

        float newSpeed;

        if (Vector3.Distance(pathStack.Peek(), transform.position) < 2.25f)
        {
            newSpeed = speed * Random.Range(0.55f, 0.8f);
        }
        else
        {
            newSpeed = speed * Random.Range(0.85f, 1.0f);
        }

        float dt = newSpeed - adjustSpeed;

        // The speed drifts toward newSpeed by 0.0125 per frame and never drops below roughly 0.4
        // once it has reached it.
        if (dt > 0)
            adjustSpeed += (0.0125f);
        else if (adjustSpeed > 0.4f)
            adjustSpeed -= (0.0125f);

        float moveDelta = adjustSpeed * Time.deltaTime;

        transform.position = transform.position + faceDirection * moveDelta;
    }

    /// <summary>
    /// 디버깅 Gizmo표시
    /// </summary>
    void OnDrawGizmosSelected()
    {
        // Only the live path is drawn while no debug event is selected, that is while
        // dbgGizmosIndex is below zero.
        if (dbgGizmosIndex >= 0 || pathStack.Count <= 0 || !navService.isMapExist)
            return;

        Color orgColor = Gizmos.color;

        Vector3[] path = pathStack.ToArray();
        Vector3 lastPos = transform.position;
        foreach (Vector3 p in path)
        {
            Gizmos.color = new Color(0.75f, 0.75f, 0.1f);
            Gizmos.DrawLine(lastPos, p);
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(p, 0.25f);
            lastPos = p;
        }

        Gizmos.color = orgColor;
    }

    void OnDrawGizmos()
    {
        if (dbgGizmosIndex < 0 || dbgEventList == null || dbgEventList.Count <= 0)
            return;
        // dbgGizmosIndex must be a valid index into dbgEventList; p[0] and p[1] are drawn as the
        // red start and blue end markers.
        Simulator.DbgPF dbg = dbgEventList[dbgGizmosIndex] as Simulator.DbgPF;
        Vector3[] path;
        if (dbgSimplePath)
            path = dbg.simple;
        else
            path = dbg.path;


        Color orgColor = Gizmos.color;

        Gizmos.color = new Color(1, 0, 0);
        Vector3 pos1 = dbg.p[0];
        Vector3 lastPos = pos1;
        pos1.y += 0.75f;
        Gizmos.DrawCube(pos1, new Vector3(0.75f, 1.5f, 0.75f));

        Gizmos.color = new Color(0, 0, 1);
        Vector3 pos2 = dbg.p[1];
        pos2.y += 0.75f;
        Gizmos.DrawCube(pos2, new Vector3(0.75f, 1.5f, 0.75f));

        float blue = 1.0f / (path.Length + 2);
        for (int i = 0; i < path.Length; i++)
        {
            Vector3 p = path[i];
            p.y += 0.75f;
            Gizmos.color = new Color(0.75f, 0.75f, 0.1f);
            Gizmos.DrawLine(lastPos, p);
            Gizmos.color = new Color(0.5f, 0.5f, 0.2f + blue * i);
            Gizmos.DrawSphere(p, 0.3f);
            lastPos = p;
        }

        Gizmos.color = new Color(0.75f, 0.75f, 0.1f);
        Gizmos.DrawLine(lastPos, dbg.p[1]);
        Gizmos.color = orgColor;
    }

    void Awake()
    {
        nvAgent = gameObject.GetComponent<NavMeshAgent>();
        // Any NavMeshAgent on the object is removed, so this component alone moves the object and
        // UseNavMesh stays false.
        Destroy(nvAgent);
    }

    void Start()
    {
    }

    void OnEnable()
    {
        if (movingTarget != null)
            hasMovingTarget = true;
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void Update()
    {
        // Stop takes effect only in the path-following states; the scripted states carry on
        // through it.
        if (_stopUpdate && !dontStopUpdate)
            return;

        // Arrival is checked before the move, so the agent steers toward the next waypoint in the
        // same frame.
        CheckNextPath();

        if (MoveStateFunc != null)
            MoveStateFunc();
    }
}
