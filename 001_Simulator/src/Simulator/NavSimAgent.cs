/*
 * Simulates one moving unit on a NavGridService grid: the State_* methods set a target, a set of
 * behaviour flags and a per-frame handler in MoveStateFunc, and FixedUpdate runs that handler each
 * tick after consuming passed waypoints from pathStack. The Position setter keeps the agent listed
 * in the cell lists its Size footprint covers, rounds coordinates through SyncData.Round3, and
 * raises State to Move on steps above a speed-based threshold, while FixedUpdate drops it back to
 * Stop after 0.2 seconds without such a step. Changes into or out of Stop fire CallBack_Move and
 * CallBack_Stop. The timed moves (jump, stand jump, knockback, climb, forced push) set
 * dontStopUpdate, and each ends by calling the parameterless State_Move to return to Move_Normal.
 * Path search is queued with the service through RequestPathFind at most once until PathFindToken
 * clears the flag and runs callbackPathFind.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using NavMeshPlus.Plugin;

namespace Simulator
{
    /// <summary>
    /// Registers itself with the NavGridService passed to its constructor and queries that service,
    /// its current context and its searcher for cells, blocking, correction and path data
    /// throughout.
    /// </summary>
    public class NavSimAgent : INavAgent
    {
        public delegate void CALLBACK_STOP();
        public delegate void CALLBACK_MOVE();
        public delegate int CALLBACK_PATHFIND();

        internal NavGridService navService;
        /// <summary>
        /// Signature of the per-frame movement handlers; the State_* methods pick one of the Move_*
        /// methods and FixedUpdate invokes it with the frame's deltaTime.
        /// </summary>
        delegate void MoveStateDelegate(float deltaTime);
        private MoveStateDelegate MoveStateFunc;
        /// <summary>
        /// Each State_* method writes a line to it only while its active flag is set; it is
        /// dereferenced in those methods, so the constructors must be given a logger.
        /// </summary>
        internal FrameHashLog fhLogger;

        /// <summary>
        /// When true, FixedUpdate keeps running MoveStateFunc even after _stop was set; the timed
        /// moves set it, so a Stop during the move (knockback calls Stop itself) does not freeze
        /// them.
        /// </summary>
        private bool dontStopUpdate;
        /// <summary>
        /// When true, CheckNextPath reports success without popping and steeringTarget returns
        /// targetPosition; the no-path, lift, overlap, ignore, fly, knockback and forced moves set
        /// it because they head at targetPosition, ignorePosition or a fixed direction.
        /// </summary>
        private bool dontUsePathStack;
        /// <summary>
        /// When true, the State setter ignores every assignment and the Position setter skips its
        /// Move detection, so neither callback fires; knockback, climbing and forced moves set it.
        /// </summary>
        private bool dontCallBackState;
        /// <summary>
        /// When true, every State_* method that takes arguments returns at once (State_Move(pos)
        /// returns -1); only State_ClimbStair sets it, and the end of Move_ClimbStair clears it
        /// again.
        /// </summary>
        private bool dontChangeState;

        /// <summary>
        /// _speed and checkMovespeed are set together through the speed property; checkMovespeed is
        /// the step length above which the Position setter counts a change as real movement.
        /// </summary>
        float _speed = 0;
        float checkMovespeed = 0;
        /// <summary>
        /// elapsedTime of the last position change above checkMovespeed, or of the last State_Move
        /// call; FixedUpdate compares it with elapsedTime to drop an idle agent back to Stop.
        /// </summary>
        private float lastPositionUpdate=0;
        /// <summary>
        /// Accumulated from FixedUpdate's deltaTime, including frames where the agent is dead; it
        /// is the agent's own clock for idle detection and lastPathCheckTime.
        /// </summary>
        public float elapsedTime { get; set; }

        /// <summary>
        /// Multiplied by speed in _SteerMoveDir to give the per-frame turn limit; with 1.75 and
        /// speed 4 the limit is 7.
        /// </summary>
        float steerRange = 1.75f;
		
        int id;
        int uid;
        
        int teamId;
        
        int pathDepth;
        
        Vector3 position;
        ActionState state;
        float radius;
        int size; // 현재 _NAV_GRID_META_ 에서 정의한 CELL_SIZE로 몇 칸에 해당하는 크기 인지..
        /// <summary>
        /// Grid cell under position, which is the centre cell of the footprint for agents larger
        /// than 1; the Position setter keeps it in step with position.
        /// </summary>
        GridCell cell;
        /// <summary>
        /// normal selects Move_Normal and the plain correction in State_Move(pos), cell selects
        /// Move_Cell and, for agents larger than 1, the size-aware correction.
        /// </summary>
        PathFindType pathFindType;
        UnitType type;
        bool useIgnoreOption = true;

        int priority;
        int ignoreObstacleID;
        
        bool useWeightValue;
        
        int attackRange;

        /// <summary>
        /// Set only by State_StraightIgnoreUnit and cleared by every other State_* call; while set,
        /// Priority reads 0.
        /// </summary>
        bool ignorePriority;

        /// <summary>
        /// algorithm and searchDepth are passed unchanged to navService.FindPathBlindly in
        /// SetDestinationBlindly.
        /// </summary>
        public AgentSearchAlgorithm algorithm = AgentSearchAlgorithm.AStar;                                     // path finding algorithm. A* / BFS
        public int searchDepth = 10;                                                                            // maximum search depth
        /// <summary>
        /// Waypoints with the next one on top; CheckNextPath pops a waypoint once the agent reaches
        /// or passes it, and an empty stack makes FixedUpdate set Stop unless the stack is
        /// bypassed.
        /// </summary>
        Stack<Vector3> pathStack = new Stack<Vector3>();                                              // path information

        public int dbgGizmosIndex = -1;

        /// <summary>
        /// Invoked by PathFindToken; it must be assigned before a queued request is served, and its
        /// int result is returned as is.
        /// </summary>
        public CALLBACK_PATHFIND callbackPathFind;

        /// <summary>
        /// Unit heading used by the Move_* steps and by CheckNextPath's passed-waypoint test; most
        /// writers round it through SyncData.Round3.
        /// </summary>
        Vector3 _faceDirection;

        public ArrayList dbgEventList;
        public bool dbgSimplePath;

        public CALLBACK_STOP CallBack_Stop;
        public CALLBACK_MOVE CallBack_Move;

        float lastPathCheckTime;

        /// <summary>
        /// Straight-line destination for Move_Ignore, Move_Fly and _SteerFlyDir, set only by
        /// State_IgnoreMove, where a fly target may first be pulled back to a flyable cell.
        /// </summary>
        Vector3 ignorePosition = Vector3.zero;

        /// <summary>
        /// Jump state shared by State_Jump, State_StandJump, Move_Jump and Move_StandJump:
        /// jump_Distance is half the span, jump_Progress runs from -jump_Distance up to
        /// +jump_Distance, jump_Revision scales the arc and jump_Beta is the peak height above
        /// ground.
        /// </summary>
        Vector3 jump_Position = Vector3.zero;
        float jump_Revision;
        float jump_Distance;
        float jump_Progress;
        float jump_Beta;
        float jump_Speed;

        /// <summary>
        /// Knockback parameters set by State_KnockBack and reset to zero when Move_KnockBack
        /// finishes.
        /// </summary>
        Vector3 KnockBack_Position = Vector3.zero;
        float KnockBack_Distance;
        float KnockBack_Progress;
        float KnockBack_Time;

        /// <summary>
        /// Seconds Move_ClimbStair animates before warping to climb_TargetPos; State_ClimbStair
        /// resets it to 0.8 on every climb.
        /// </summary>
        float climb_WaitTime = 0.8f;
        float climb_Progress;
        Vector3 climb_TargetPos = Vector3.zero;
        /// <summary>
        /// Cell under the agent when the climb started; its flag bit and height choose how
        /// Move_ClimbStair moves, so it must be non-null.
        /// </summary>
        GridCell climb_startCell;

        /// <summary>
        /// ForceMove_Direction is fixed when the move starts, so a forced move keeps one direction
        /// for its whole duration; all four fields are zeroed at its end.
        /// </summary>
        Vector3 ForceMove_Direction = Vector3.zero;
        float ForceMove_Distance;
        float ForceMove_Progress;
        float ForceMove_Time;

        static List<Vector3> tmpPathList = new List<Vector3>();

        /// <summary>
        /// Position and Cell are left unset here; since the State setter returns early while Cell
        /// is null, this constructor fires no callback.
        /// </summary>
        public NavSimAgent(NavGridService navSrvc, FrameHashLog fhl)
        {
            fhLogger = fhl;
            navService = navSrvc;
            navService.AddNavAgent(this);
            State = ActionState.Stop;
            // Selects Move_Normal as the initial handler; both constructors call it last.
            AwakeInit();
        }

        public NavSimAgent(NavGridService navSrvc, Vector3 pos, FrameHashLog fhl)
        {
            fhLogger = fhl;
            navService = navSrvc;
            // Position is assigned while Cell is still null, so the setter looks up the target
            // cell but edits no cell list; the agent joins cell lists only through
            // AgentCellSetting or a later Position change.
            Position = pos;
            // Cell is assigned right after from the same position; for an off-grid pos the setter
            // has already logged an error and left position unchanged, and this leaves Cell null.
            cell = navService.GetCell(pos);
            State = ActionState.Stop;
            navService.AddNavAgent(this);
            AwakeInit();
        }

        public bool jumpAble { get; set; }

        public float speed
        {
            set
            {
                _speed = value;
                // checkMovespeed is 0.3% of speed: speed 5 gives 0.015, so only a Position change
                // longer than 0.015 counts as movement.
                checkMovespeed = _speed* 0.003f;
            }
            get{ return _speed;}
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public int UId
        {
            get { return uid; }
            set { uid = value; }
        }

        public int TeamId
        {
            get { return teamId; }
            set { teamId = value; }
        }

        public int PathDepth
        {
            get { return pathDepth; }
            set { pathDepth = value; }
        }

        public Vector3 Position
        {
            get { return position; }
            set
            {
                // A dead agent's position is stored raw: no cell bookkeeping, no state change and
                // no rounding.
                if (state == ActionState.Die)
                {
                    position = value;
                    return;
                }

                // An equal position returns before any rounding or state work, so re-assigning the
                // current position never refreshes the idle timer.
                if (position == value)
                    return;

                // A position without a grid cell is rejected: the error is logged and position,
                // Cell and the cell lists stay as they were.
                var cell = navService.GetCell(value);
                if (cell == null)
                {
                    MPLOG.LogError("이동할 수 없는 좌표로 변경됨 [" + this.Id + "] " + this.Position + " -> " + value);
                    return;
                }

                // Agents of size 0 or 1 are listed in one cell; they move between lists only when
                // the cell actually changes and Cell was already set.
                if (Size <= 1)
                {
                    if (Cell != null && cell != null && Cell != cell)
                    {
                        Cell.cellAgentList.Remove(this);
                        cell.cellAgentList.Add(this);
                        Cell = cell;
                    }
                }
                else
                {
                    // Larger agents take the footprint off around the old cell, then put it on
                    // around the new one, even when the centre cell is unchanged.
                    if (Cell != null)
                        ChangeCellAgentList(Cell, Position, Size, false);
                    ChangeCellAgentList(cell, value, Size, true);
                    Cell = cell;
                }
                
                if (!dontCallBackState)
                {
                    // Compares the step length with checkMovespeed through SyncData.IsT1OverT2; a
                    // qualifying step refreshes lastPositionUpdate and raises State to Move, which
                    // fires CallBack_Move when the agent was in Stop.
                    if (SyncData.IsT1OverT2((position - value).magnitude, checkMovespeed))
                    {
                        lastPositionUpdate = elapsedTime;
                        State = ActionState.Move; // 움직임이 너무 미세해서 움직임 패킷을 보내지 않을 때 내부적인 state를 move로 변경해준다. 움직임 이벤트로 처리하기 위해
                    }
                }
                // The stored value is rounded only after the comparison above, so the threshold
                // test uses the unrounded new value.
                position = value;
                SyncData.Round3(ref position);
            }
        }

        public ActionState State
        {
            set
            {
                // Every assignment is dropped while dontCallBackState is set, including Stop and
                // Die.
                if (dontCallBackState)
                    return;

                // From Die any new value is stored at once without callbacks.
                if (state == ActionState.Die)
                {
                    state = value;
                    return;
                }

                if (state != value)
                {
                    // Without a cell the change is discarded, not only its callbacks.
                    if (Cell == null)
                        return;

                    // Only transitions out of or into Stop fire callbacks: Stop to anything calls
                    // CallBack_Move, anything to Stop calls CallBack_Stop, and changes between two
                    // non-Stop states are silent.
                    if (state == ActionState.Stop)
                    {
                        if (CallBack_Move != null)
                            CallBack_Move();
                    }
                    else if (value == ActionState.Stop)
                    {
                        if (CallBack_Stop != null)
                            CallBack_Stop();
                    }
                    state = value;
                }
            }
            get { return state; }
        }

        /// <summary>
        /// Walks the _size by _size block of cells whose corner is offset by (_size-1)/2 from the
        /// centre cell with integer division: size 3 covers coord-1 to coord+1, size 2 covers coord
        /// to coord+1, size 4 covers coord-1 to coord+2. Cells off the grid are skipped, and the
        /// lists of the remaining cells are edited for this agent.
        /// </summary>
        private void ChangeCellAgentList(GridCell _cell, Vector3 _pos, int _size, bool bAdd)
        {
            var x = _cell.coord.x;
            var z = _cell.coord.y;

            x -= (_size-1)/2;
            z -= (_size-1)/2;

            for (int i = 0; i < _size; i++)
            {
                for (int j = 0; j < _size; j++)
                {
                    var setAgentCell = navService.GetCell(x + i, z + j);

                    if (setAgentCell != null)
                    {
                        if (bAdd && !setAgentCell.cellAgentList.Contains(this))
                            setAgentCell.cellAgentList.Add(this);
                        else
                            setAgentCell.cellAgentList.Remove(this);
                    }
                }
            }
        }

        public float Radius
        {
            get { return radius; }
            set { radius = value; }
        }
        
        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        public float SteerRange
        {
            get { return steerRange; }
            set { steerRange = value; }
        }

        public GridCell Cell
        {
            get { return cell; }
            set { cell = value; }
        }

        public PathFindType PathType
        {
            get { return pathFindType; }
            set { pathFindType = value; }
        }

        public UnitType UnitType
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Reads as 0 while ignorePriority is set; the stored value is kept and is returned again
        /// once another State_* call clears the flag.
        /// </summary>
        public int Priority
        {
            get { return ignorePriority ? 0 : priority; }
            set { priority = value; }
        }

        public int IgnoreObstacleID
        {
            get { return ignoreObstacleID; }
            set { ignoreObstacleID = value; }
        }

        public bool UseWeightValue
        {
            get { return useWeightValue; }
            set { useWeightValue = value; }
        }

        public bool UseIgnoreOption
        {
            get { return useIgnoreOption; }
            set { useIgnoreOption = value; }
        }

        public int AttackRange
        {
            get { return attackRange; }
            set { attackRange = value; }
        }

        public bool CheckBlock(GridCell _cell, INavAgent _agent, int type)
        {
			// Delegates to the service's current context, passing the cell, agent and type through
			// unchanged.
			return navService.curContext.CheckBlock(_cell, _agent, type);
        }

        public int PathFindToken()
        {
            // The pending flag is cleared before callbackPathFind runs, so the callback may call
            // RequestPathFind again and be queued anew.
            _requestPathFind = false;
            return callbackPathFind();
        }

        bool _requestPathFind;

        public void RequestPathFind()
        {
            // Queues this agent with the service at most once; later calls are ignored until
            // PathFindToken clears _requestPathFind, so Move_Cell and Move_Normal can ask every
            // frame without duplicate requests.
            if (!_requestPathFind)
            {
                _requestPathFind = true;
                navService.RequestFindPath(this);
            }
        }

        /// Start position of current path.
        public Vector3 startPosition { get; private set; }

        /// End position of current path.
        public Vector3 targetPosition { get; private set; }

        /// Returns target position of current steering.
        public Vector3 steeringTarget
        {
            get
            {
                // Falls back to targetPosition when the stack is bypassed or empty; CheckNextPath
                // zeroes targetPosition once the stack runs out, so that is the value seen then.
                if (dontUsePathStack || pathStack.Count == 0)
                    return targetPosition;
                else
                    return pathStack.Peek();
            }
        }

        /// Returns forward vector of current steering.
        public Vector3 faceDirection
        {
            get { return _faceDirection; }
        }

        /// Returns whether the agent has pathStack or not.
        public bool hasPath
        {
            get { return pathStack.Count > 0; }
        }

        /// Path information for debugging purpose.
        public string pathInfo
        {
            get
            {
                return string.Format("PathStack C:{0} T:{1} D:{2}", pathStack.Count, pathStack.Count > 0 ? pathStack.Peek().ToString() : "-", targetPosition);
            }
        }

        /// <summary>
        /// Teleports agent to target position
        /// </summary>
        public void Warp(Vector3 pos)
        {
            // The y coordinate comes from the destination cell's height, so pos must lie on the
            // grid; assigning through Position keeps cell lists and the Move detection in step.
            pos.y = navService.GetCell(pos).height;
            Position = pos;
        }

        /// <summary>
        /// Adjust agent's position to specific direction (does not influence its velocity)
        /// </summary>
        public void Move(Vector3 offset)
        {
            // Goes through the Position setter, so an off-grid result is rejected and a long
            // enough offset raises State to Move.
            Position += offset;
        }

        /// <summary>
        /// Returns final position of current steering.
        /// </summary>
        public Vector3 GetTargetPoint()
        {
            return targetPosition;
        }

        /// <summary>
        /// Returns start position of current steering.
        /// </summary>
        public Vector3 GetStartPoint()
        {
            return startPosition;
        }

        bool _stop;

        /// Stop updating agent's position.
        public void Stop()
        {
            // Writes the state field directly, so no callback fires and dontCallBackState is not
            // consulted; _stop makes FixedUpdate return before moving unless dontStopUpdate is
            // set.
            _stop = true;
            state = ActionState.Stop;
        }

        /// Allow updating agent's position again.
        public void Resume()
        {
            // Only clears _stop; the State_* methods call it so a stopped agent moves again.
            _stop = false;
        }

        /// Clears current pathStack of the agent.
        public void ResetPath()
        {
            // Start and target collapse onto the current position before the stack is cleared, so
            // steeringTarget and GetTargetPoint then return where the agent stands.
            startPosition = Position;
            targetPosition = Position;
            pathStack.Clear();
            Stop();
        }

        public void RemoveNavAgent()
        {
            // The footprint is taken off the cell lists before unregistering; the Die state then
            // makes FixedUpdate return at once and the Position setter skip all cell work.
            if (Cell != null)
                ChangeCellAgentList(Cell, Position, Size, false);

            navService.RemoveNavAgent(this);
            State = ActionState.Die; // 삭제된 Agent(Destroy된)를 업데이트 하지 않도록 State를 변경
        }

        public void AgentCellSetting()
        {
            // Buildings are never put into cell lists here; other agents get their footprint added
            // around Cell, which must already be set.
            if (UnitType == UnitType.Building)
                return;

            if (Cell != null)
                ChangeCellAgentList(Cell, Position, Size, true);
        }

        /// <summary>
        /// Recomputes the path into the agent's own pathStack and returns that same instance, so
        /// the caller sees later pops and pushes made by this agent.
        /// </summary>
        public Stack<Vector3> GetTargetPath(Vector3 _target, out int obstacleID)
        {
            //출발하는 위치에 대한 path와 실제 목적지에 대한 path 가 다를 수 있다.
            //경로를 미리 설정해놓고 다른 이동 계열의 함수를 호출해야 한다.
            SetDestinationBlindly(_target, out obstacleID, this);

            return pathStack;
        }

        public Vector3 GetNextPath()
        {
            // Returns Vector3.zero when the stack is empty; a real waypoint at the origin looks
            // the same to the caller.
            Vector3 returnVal = Vector3.zero;

            if (pathStack.Count > 0)
                return pathStack.Peek();

            return returnVal;
        }

        // obstacle이 block에 닿더라도, 장애물을 무시하고 경로를 잡기 때문에 여기서 장애물에 대한 정보를 가져온다.
        private void SetDestinationBlindly(Vector3 newTarget, out int obstacleID, INavAgent agent)
        {
            // obstacleID stays -1 when the search succeeds without an obstacle or when the target
            // has no cell, becomes the first obstacle's battleID when one is reported, and is
            // 100000000 when the search fails.
            obstacleID = -1;
            // The heading is taken toward the previous targetPosition, before that field is
            // replaced below.
            _faceDirection = (targetPosition - Position).normalized;
            SyncData.Round3(ref _faceDirection);
            
            GridCell _orgTargetCell = navService.GetCell(targetPosition);
            GridCell _newTargetCell = navService.GetCell(newTarget);

            // Clears the service's scratch buffers so Get1stObstacle and FillPath only see results
            // of the search below.
            navService.ClearTemporalReturnValueBuffers();

            SyncData.Round3(ref newTarget);
            if (_newTargetCell == null)
            {
                // 공격 대상이 세이브존으로 들어간 경우에 targetCell 조차 null 인 경우가 생긴다.
                // targetCell이 null이면 isNavigable 체크에서 오류.
                lastPathCheckTime = elapsedTime;
                // With no target cell the stack holds only the target, so the agent heads straight
                // at it.
                startPosition = Position;
                targetPosition = newTarget;
                pathStack.Clear();
                pathStack.Push(targetPosition);
                
                return;
            }

            lastPathCheckTime = elapsedTime;
            startPosition = Position;
            targetPosition = newTarget;
            pathStack.Clear();
            // On success the first obstacle is queried before FillPath copies the service's result
            // into pathStack; on failure the stack holds only the target.
            if (navService.FindPathBlindly(Position, targetPosition, searchDepth, algorithm, agent))
            {
                ObstacleInfo obstacle = new ObstacleInfo(-1, new Point());

                bool isObstacle = navService.Get1stObstacle(ref obstacle, agent);

                if (isObstacle)
                {
                    obstacleID = obstacle.battleID;
                }

                navService.FillPath(pathStack);
            }
            else
            {
                obstacleID = 100000000;
                // 경로를 찾았지만 갈수 있는 길이 없거나(이동할 수 없는 곳에 타겟이 있다든지...) 하여튼 이동 불가능하다.
                pathStack.Push(targetPosition);
            }
        }

        /// <summary>
        /// Resets the handler to Move_Normal; both constructors call it last.
        /// </summary>
        public void AwakeInit()
        {
            MoveStateFunc = Move_Normal;
        }

        public void FixedUpdate(float deltaTime)
        {
            // Time advances before the Die check, so a dead agent's clock keeps running.
            elapsedTime += deltaTime;
			
			if (State == ActionState.Die)
					    return;
			
			// With its 0.2 s grace, an agent whose last qualifying step was at 3.0 s reads Stop
			// once elapsedTime passes 3.2 s.
			if (SyncData.IsT1OverT2(elapsedTime, lastPositionUpdate + 0.2f)) // 움직이지 않는 넘들은 Stop상태로 처리필요. Move이지만 위치가 거의 변하지 않는다면 Stop으로 변경해준다.
					State = ActionState.Stop; 
			
            // A stopped agent skips its handler unless a timed move set dontStopUpdate.
            if (_stop && !dontStopUpdate)
            {
                State = ActionState.Stop;
                return;
            }

            // An empty stack sets Stop but the handler still runs, so jumps, knockback, climbing
            // and forced moves keep going; Move_Normal, Move_Cell, Move_Ignore and Move_Fly return
            // at once on an empty stack.
            if (!CheckNextPath())
            {
                State = ActionState.Stop;
            }

            if (MoveStateFunc != null)
                MoveStateFunc(deltaTime);
        }

        public void OnDrawGizmosSelected()
        {
        }

        public void OnDrawGizmos()
        {
        }

        public bool CheckNextPath()
        {
            // Stack-less moves always report a path, so FixedUpdate never sets Stop on their
            // account here.
            if (dontUsePathStack)
            {
                return true; 
            }

            if (pathStack.Count == 0)
            {
                // Running out of waypoints also zeroes targetPosition, which steeringTarget then
                // returns.
                this.targetPosition = Vector3.zero;
                return false;
            }

            //현재 위치를 목적지와 같은 높이로 만들어 준다. 
            //목적지의 y위치가 달라지면 상대의 이동방향과 자신의 이동방향의 내적(fd)이 안맞게 되고
            //다음 경로로 이동 못하는 경우가 생기기 때문에 나의 y 위치를 변경시킨다.
            //실제 적용된 y 위치는 아니다. 오직 경로 이동상에서만 이렇게 취급하는 것이다.
            Vector3 currentPosition = Position;
            currentPosition.y = pathStack.Peek().y;

            // fd is how far the top waypoint lies ahead along the current heading; it becomes
            // negative once the agent has gone past it.
            float fd = Vector3.Dot(_faceDirection, pathStack.Peek() - currentPosition);
            float margin = 0f;

            // 1 size : 0.1, 2 size : 0.2, 3 size : 0.3
            // journal 분석 결과 0,0023d 가 일반, 0.1 이상 차이나는 것은 이상
            if (pathStack.Count > 1)
            {
                // Intermediate waypoints get a margin that grows with Size, 0.1 for Size 2 and
                // 0.15 for Size 3; the final waypoint always uses 0.05.
                margin = 0.05f*Size;
            }
            else
            {
                margin = 0.05f;
            }
           
            // The waypoint is popped when IsT1OverT2 finds margin over fd: with margin 0.1 a
            // waypoint 0.08 ahead, or any waypoint behind, is removed. At most one waypoint is
            // popped per call.
            if (SyncData.IsT1OverT2(margin, fd))
            {
                // 지나왔다. updates position
                pathStack.Pop();
            }

            return true;
        }

        public Vector3 AdjustPosition(Vector3 targetPos, Vector3 goalPos)
        {
            // Air units skip correction. Normal pathing or size-1 agents use AdjustMovePosition,
            // cell pathing with larger sizes uses the size-aware variant, and any other type falls
            // back to AdjustMovePosition; Move_KnockBack passes Vector3.zero as goalPos.
            if (UnitType == UnitType.Air)
                return targetPos;

            if (pathFindType == PathFindType.normal || Size == 1)
            {
                return navService.AdjustMovePosition(Position, targetPos, goalPos, this);
            }
            else if (pathFindType == PathFindType.cell)
            {
                return navService.AdjustNextMovePositionWithSize(Position, targetPos, goalPos, this);
            }
            return navService.AdjustMovePosition(Position, targetPos, goalPos, this);
        }

        /// <summary>
        /// 현재 위치에서 목표 위치까지 갈 수 있다면 최단거리로 직접 이동하는 방법도 고려 해야 한다.
        /// _startPos : 움직이는 유닛의 현재 위치
        /// _goalPos : 움직이는 유닛의 목적지
        /// </summary>
        /// <param name="_startPos"></param>
        /// <param name="_goalPos"></param>
        /// <returns></returns>
        public Vector3 CanStraightMovePos(Vector3 _startPos, Vector3 _goalPos)
        {
            // A goal on an existing, navigable cell with weight below 255 is returned unchanged;
            // any other goal is walked back toward _startPos.
            GridCell _cell = navService.GetCell(_goalPos);

            if (_cell == null || !_cell.isNavigable || _cell.weight >= 255)
            {
                var vecotor = _goalPos - _startPos;
                // Candidates are spaced 0.3 apart and at most distance/0.3 of them are checked,
                // starting with the goal itself: for a 2D distance of 1.0, checkCount is 3 and the
                // goal, goal-0.3 and goal-0.6 along the line are tried.
                float speed = 0.3f; // 최대 checkCount는 거리 / 속도

                var diffVec = vecotor.normalized * speed;
                SyncData.Round3(ref diffVec);

                // A zero step, when start and goal coincide, skips the search and returns the
                // goal.
                if (diffVec != Vector3.zero)
                {
                    int i = 0;
                    var checkCount = (int) (NkUtil.Distance2DFromVec3(_goalPos, _startPos) / speed);

                    for (i = 0; i < checkCount; i++)
                    {
                        bool bCanMove = false;

                        // A candidate qualifies when its cell exists, has weight below 255, is not
                        // a cell of the agent's own team with weight above 1, and passes the
                        // context's CheckAgentCell test.
                        if (_cell != null)
                        {
                            if (_cell.weight < 255)
                            {
                                bCanMove = true;
                            }

                            if (_cell.teamID == teamId && _cell.weight > 1)
                            {
                                bCanMove = false;
                            }

                            if (!navService.curContext.CheckAgentCell(_cell, this))
                            {
                                bCanMove = false;
                            }
                        }

                        if (bCanMove)
                        {
                            break;
                        }
                        else
                        {
                            _goalPos -= diffVec;
                            _cell = navService.GetCell(_goalPos);
                        }
                    }

                    // Vector3.down marks that no candidate qualified; State_Move(pos) then keeps
                    // its original goal.
                    if (i == checkCount)
                    {
                        // 이동가능한 좌표가 없다.
                        return Vector3.down;
                    }
                }
            }

            return _goalPos;
        }

		/// <summary>
		/// Returns to Move_Normal with every flag cleared, without touching pathStack, targets or
		/// _stop, and without checking dontChangeState; the timed moves call it when they finish,
		/// so the agent resumes whatever path it still holds.
		/// </summary>
		public void State_Move()
        {
            lastPositionUpdate = elapsedTime;
            dontUsePathStack = false;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            
            MoveStateFunc = Move_Normal;
            
            if (fhLogger.active)
            {
                var statelog = string.Format("[State_Move1] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3}" + "]", uid, id, UnitType.ToString(), Position);
                fhLogger.Log(0, 0, statelog);
            }
        }

        // 장애물 뒤로 달라붙기를 할 경우(path 검색 실패), obstacleId를 넘겨주게 되어 있다.
        // 원래 obstacle 이동 시스템 완료때 같이 테스트할 것이었으나, obstacle 이동 시스템에 시간을 할애할 수 없어서
        // 장애물 뒤로 붙기 기능은 삭제되었다. 
        public int State_Move(Vector3 pos)
        {
            // Refused while a climb holds dontChangeState, returning -1 without touching any
            // state.
            if (dontChangeState)
                return -1;
            
            SyncData.Round3(ref pos);

            Resume();
            lastPositionUpdate = elapsedTime;
            // If the goal cannot be stood on, the nearest acceptable point back along the straight
            // line replaces it.
            var straightPos = CanStraightMovePos(position, pos);
            if (straightPos != Vector3.down)
                pos = straightPos;

            startPosition = Position;
            targetPosition = pos;
            lastPathCheckTime = elapsedTime;

            int obstacleID;
            // Rebuilds pathStack for the possibly moved goal and reports the first obstacle; it
            // rewrites startPosition, targetPosition and lastPathCheckTime with the same values
            // set just above.
            SetDestinationBlindly(pos, out obstacleID, this);
            
			// Heads at the first waypoint; the else branch runs only if SetDestinationBlindly left
			// the stack empty, and then pushes the target so the handler has something to steer
			// to.
			if (pathStack.Count > 0)
				_faceDirection = pathStack.Peek() - Position;
			else
			{
				_faceDirection = targetPosition - Position;
                pathStack.Push(targetPosition);
            }
            
            _faceDirection.Normalize();
            SyncData.Round3(ref _faceDirection);
           
            dontUsePathStack = false;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            // Only the normal and cell path types choose a handler; any other type keeps the
            // handler already set.
            if (pathFindType == PathFindType.normal)
            {
                MoveStateFunc = Move_Normal;
            }
            else if (pathFindType == PathFindType.cell)
            {
                MoveStateFunc = Move_Cell;
            }

            if (fhLogger.active)
            {
                var statelog = string.Format("[State_Move2] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0, statelog);
            }
            
            return obstacleID;
        }

        /// <summary>
        /// Replaces the path with the single point pos and uses Move_Cell, so the agent steers with
        /// size-aware correction toward that point without any search, whatever its PathType.
        /// </summary>
        public void State_Line(Vector3 pos)
        {
            if (dontChangeState)
                return;

            SyncData.Round3(ref pos);

            Resume();
            pathStack.Clear();
            pathStack.Push(pos);
            lastPathCheckTime = elapsedTime;
            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = false;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            
            if (fhLogger.active)
            {
                var statelog = string.Format("[State_Line] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0, statelog);
            }

            _faceDirection = (targetPosition - Position).normalized;
            SyncData.Round3(ref _faceDirection);
            MoveStateFunc = Move_Cell;
        }

        /// <summary>
        /// Same single-point setup as State_Line, but Move_NoAdjustMove either takes the full step
        /// when CanGoWidthSize allows it or stays put, with no sliding around obstacles.
        /// </summary>
        public void State_Straight(Vector3 pos)
        {
            if (dontChangeState)
                return;

            SyncData.Round3(ref pos);

            Resume();
            pathStack.Clear();
            pathStack.Push(pos);
            lastPathCheckTime = elapsedTime;
            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = false;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            
            if (fhLogger.active)
            {
                var statelog = string.Format("[State_Line] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0, statelog);
            }

            _faceDirection = (targetPosition - Position).normalized;
            SyncData.Round3(ref _faceDirection);

            MoveStateFunc = Move_NoAdjustMove;
        }

        // Agent 이동처리(포탈 이동에만 사용 중, 실제 일반 이동 및 기타 이동에는 사용되지 않는 함수임. 사용하려면 추가 검증 필요함)
        public void State_StraightIgnoreUnit(Vector3 pos)
        {
            // Same single-point setup as State_Straight, with the unit flag of CanGoWidthSize set
            // to true in its handler.
            if (dontChangeState)
                return;

            SyncData.Round3(ref pos);

            Resume();
            pathStack.Clear();
            pathStack.Push(pos);
            lastPathCheckTime = elapsedTime;
            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = false;
            dontStopUpdate = false;
            dontCallBackState = false;
            // ignorePriority makes Priority read 0 until another State_* call clears it.
            ignorePriority = true;
            dontChangeState = false;

            if (fhLogger.active)
            {
                var statelog = string.Format("[State_Line] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0, statelog);
            }

            _faceDirection = (targetPosition - Position).normalized;
            SyncData.Round3(ref _faceDirection);
            MoveStateFunc = Move_NoAdjustMoveIgnoreUnit;
        }

        public void State_NoPathMove(Vector3 pos)
        {
            // Leaves pathStack untouched but bypasses it; Move_NoPathMove heads straight at
            // targetPosition with ground correction from AdjustMovePosition.
            if (dontChangeState)
                return;

            SyncData.Round3(ref pos);

            Resume();
            lastPathCheckTime = elapsedTime;
            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = true;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;

            if (fhLogger.active)
            {
                var statelog = string.Format("[State_NoPathMove] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0, statelog);
            }
            
            MoveStateFunc = Move_NoPathMove;
        }

        public void State_NoPathMoveForLift(Vector3 pos)
        {
            // Same setup as State_NoPathMove; its handler only lets ground units step into
            // existing cells with weight below 5.
            if (dontChangeState)
                return;

            SyncData.Round3(ref pos);

            Resume();
            lastPathCheckTime = elapsedTime;
            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = true;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;

            if (fhLogger.active)
            {
                var statelog = string.Format("[State_NoPathMove] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0, statelog);
            }
            
            MoveStateFunc = Move_NoPathMoveForLift;
        }

        public void State_OverLapMove(Vector3 pos)
        {
            // Bypasses the stack like State_NoPathMove; each ground step is accepted whole only if
            // the context's CheckSizeCanMoveWeight passes for Size.
            if (dontChangeState)
                return;

            SyncData.Round3(ref pos);

            Resume();
            lastPathCheckTime = elapsedTime;
            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = true;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;

            if (fhLogger.active)
            {
                var statelog = string.Format("[State_OverLapMove] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0, statelog);
            }
            
            MoveStateFunc = Move_OverLapMove;
        }

        public void State_IgnoreMove(Vector3 pos, bool fly)
        {
            // Sets a single-point path at pos and a straight-line ignorePosition; fly chooses
            // Move_Fly with obstacle steering, otherwise Move_Ignore moves in a straight line with
            // no correction. Resume runs last, after the handler is chosen.
            if (dontChangeState)
                return;

            SyncData.Round3(ref pos);

            dontUsePathStack = true;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            
            lastPathCheckTime = elapsedTime;
            startPosition = Position;
            ignorePosition = pos;
            targetPosition = pos;

            pathStack.Clear();
            pathStack.Push(pos);

            if (fhLogger.active)
            {
                var statelog = string.Format("[State_IgnoreMove] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0, statelog);
            }
            
            if (fly)
            {
                GridCell _cell = navService.GetCell(pos);
                // An unflyable target is pulled back toward the agent in 0.3 steps until
                // IsFlyableArea accepts the footprint; with a 2D distance of 1.5 at most 5 pulls
                // are tried.
                if (!navService.navGridSearcher.IsFlyableArea(pos, Size))
                {
                    var vecotor = pos - Position;
                    var diffVec = vecotor.normalized * 0.3f;
                    SyncData.Round3(ref diffVec);

                    if (diffVec != Vector3.zero)
                    {
                        int i = 0;
                        var checkCount = (int) (NkUtil.Distance2DFromVec3(pos, position) / 0.3f);

                        for (i = 0;
                            i < checkCount && !navService.navGridSearcher.IsFlyableArea(pos, Size);
                            i++)
                        {
                            pos -= diffVec;
                        }

                        // When the pull loop stopped on a flyable spot before reaching checkCount,
                        // the target is snapped to a cell and the single-point path is rebuilt.
                        if (i != checkCount)
                        {
                            _cell = navService.GetCell(pos);
                            Point _projectionCell = _cell.coord;

                            // Shifts one more cell toward the agent along the dominant axis of
                            // travel, so a step of (0.3, 0, 0.05) lowers the cell's x index by
                            // one; a z-dominant step shifts y only when its z exceeds 0.2 in size.
                            // The result is the cell's world position.
                            if (Math.Abs(diffVec.x) > Math.Abs(diffVec.z))
                            {
                                if (diffVec.x > 0f)
                                    _projectionCell.x--;
                                else
                                    _projectionCell.x++;
                            }
                            else
                                if (Math.Abs(diffVec.z) > 0.2f)
                                {
                                    if (diffVec.z > 0f)
                                        _projectionCell.y--;
                                    else
                                        _projectionCell.y++;
                                }


                            pos = navService.GetWorldPosition(_projectionCell);
                            SyncData.Round3(ref pos);

                            ignorePosition = pos;
                            targetPosition = pos;

                            pathStack.Clear();
                            pathStack.Push(pos);
                        }
                    }
                }

                // The fly heading points from startPosition, which is the current position, to the
                // final target.
                _faceDirection = (targetPosition - startPosition).normalized;
                SyncData.Round3(ref _faceDirection);

                MoveStateFunc = Move_Fly;
            }
            else
            {
                MoveStateFunc = Move_Ignore;
            }

            Resume();
        }

        public void State_Jump(Vector3 jumpPosition, float moveDist = 1.3f, float revisionHeight = 1.7f)
        {
            if (dontChangeState)
                return;

            SyncData.Round3(ref jumpPosition);

            dontUsePathStack = false;
            // dontStopUpdate keeps the jump running even if the agent is stopped mid-air.
            dontStopUpdate = true;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
			
            targetPosition = Vector3.zero; 

            jump_Position = jumpPosition;
            jump_Distance = moveDist;
            jump_Revision = revisionHeight;

            // Horizontal speed is captured now, so later speed changes do not alter the jump.
            jump_Speed = speed;
            
            float d = NkUtil.Distance2DFromVec3(jump_Position, Position); // 점프 위치까지 도착하면 양을 조정해야 한다. (최소 0)

            // When IsT1OverT2 finds jump_Distance over the 2D distance d to the landing point, d
            // replaces it, so a near landing point shortens the arc.
            if (SyncData.IsT1OverT2(jump_Distance, d))
            {
                jump_Distance = d;
            }

            // 점프는 PI값으로 sin파를 사용하므로 만들어야 하는 높이의 절반을 서로 교차하면 된다. 
            jump_Distance = jump_Distance / 2f;
            // With the defaults 1.3 and 1.7 and a distant landing point, jump_Distance is 0.65,
            // progress starts at -0.65 and jump_Beta is Round3 of (0.65*1.7)^2 = 1.221025.
            // Move_Jump's height -(progress*1.7)^2 + jump_Beta is then about 0 at both ends and
            // about 1.221 at progress 0, a parabola over 1.3 units of travel.
            jump_Progress = -jump_Distance;
            jump_Beta = SyncData.Round3((jump_Distance * jump_Revision) * (jump_Distance * jump_Revision));

            if (fhLogger.active)
            {
                var statelog = string.Format("[State_Jump] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, jump_Position);
                fhLogger.Log(0, 0, statelog);
            }

            MoveStateFunc = Move_Jump;
        }

        public void State_StandJump(float height, float jumpTime)
        {
            if (dontChangeState)
                return;

            dontUsePathStack = false;
            dontStopUpdate = true;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
			
            targetPosition = Vector3.zero;
            // Progress advances by deltaTime in Move_StandJump, so the time in the air is
            // 2*jump_Distance = jumpTime/2: jumpTime 1.0 gives jump_Distance 0.25, progress from
            // -0.25 to 0.25 and, with height 2, a peak jump_Beta of (0.25*2)^2 = 0.25.
            jump_Distance = jumpTime * 0.5f;
            jump_Revision = height;
			
            // 점프는 PI값으로 sin파를 사용하므로 만들어야 하는 높이의 절반을 서로 교차하면 된다. 
            jump_Distance = jump_Distance / 2f;
            jump_Progress = -jump_Distance;
            jump_Beta = SyncData.Round3((jump_Distance * jump_Revision) * (jump_Distance * jump_Revision));

            if (fhLogger.active)
            {
                var statelog = string.Format("[State_StandJump] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3}" + "]", uid, id, UnitType.ToString(), Position);
                fhLogger.Log(0, 0, statelog);
            }

            MoveStateFunc = Move_StandJump;
        }
        
        public void State_KnockBack(Vector3 knockbackPosition, float moveDist = 2f, float knockbackTime = 1f)
        {
            if (dontChangeState)
                return;

            SyncData.Round3(ref knockbackPosition);

            targetPosition = Vector3.zero;

            dontUsePathStack = true;
            dontStopUpdate = true;
            // dontCallBackState blocks the Position setter's Move detection and every State
            // assignment until the parameterless State_Move clears it at the end.
            dontCallBackState = true;
            ignorePriority = false;
            dontChangeState = false;

            KnockBack_Position = knockbackPosition;
            KnockBack_Distance = moveDist;
            KnockBack_Time = knockbackTime;
            KnockBack_Progress = 0f;

            // Stop() sets _stop, but dontStopUpdate keeps FixedUpdate calling Move_KnockBack.
            Stop();
            State = ActionState.Stop; // move 상태에서 stop 상태로 변경하면 move 이벤트 입력이 되도록(stop으로 보낸 시점의 위치에서 움직임을 멈추게 됨..)

            if (fhLogger.active)
            {
                var statelog = string.Format("[State_Jump] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, knockbackPosition);
                fhLogger.Log(0, 0, statelog);
            }

            MoveStateFunc = Move_KnockBack;
        }

        public void State_ClimbStair(Vector3 climbTargetPos)
        {
            if (dontChangeState)
                return;

            SyncData.Round3(ref climbTargetPos);

            targetPosition = Vector3.zero;

            dontUsePathStack = false;
            dontStopUpdate = true;
            // Callbacks and State assignments are suppressed for the whole climb.
            dontCallBackState = true;
            ignorePriority = false;
            dontChangeState = true; // 상태 재변환 불가능하도록 ( battle 계산시에 예제 : 사다리20칸 위치에서 15칸 위치 부근으로 도착 하였데, 20 -> 15 ->10칸 으로 2단계로 Warp가 일어남)

            climb_WaitTime = 0.8f;
            climb_Progress = 0f;
            climb_TargetPos = climbTargetPos;
            // The start cell is sampled once; Move_ClimbStair reads its flag and height for the
            // whole climb, so the agent must stand on the grid here.
            climb_startCell = navService.GetCell(Position);
            
            if (fhLogger.active)
            {
                var statelog = string.Format("[State_ClimbStair] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, climbTargetPos);
                fhLogger.Log(0, 0, statelog);
            }
            
            MoveStateFunc = Move_ClimbStair;
        }

        public void State_ForceMove(Vector3 ForceMovePosition, float moveDist = 2f, float moveTime = 1f)
        {
            if (dontChangeState)
                return;

            SyncData.Round3(ref ForceMovePosition);

            targetPosition = Vector3.zero;

            dontUsePathStack = true;
            dontStopUpdate = true;
            dontCallBackState = true;
            ignorePriority = false;
            dontChangeState = false;

            // The direction is computed once here and kept for the whole move; only its y
            // component is cleared.
            ForceMove_Direction = (ForceMovePosition - Position).normalized;
            ForceMove_Direction.y = 0f;

            // Distance is spread evenly over moveTime: 2 units over 1 s at a 0.1 s step moves 0.2
            // per frame.
            ForceMove_Distance = moveDist;
            ForceMove_Time = moveTime;
            ForceMove_Progress = 0f;

            if (fhLogger.active)
            {
                var statelog = string.Format("[State_ForceMove] uid:{0} " + "id:{1} " + "type:{2} " + "pos:{3} " + "tpos:{4}" + "]", uid, id, UnitType.ToString(), Position, ForceMovePosition);
                fhLogger.Log(0, 0, statelog);
            }

            MoveStateFunc = Move_ForceMove;
        }

        private void Move_Cell(float deltaTime)
        {
            if (pathStack.Count == 0)
            {
                return;
            }

            Vector3 targetPos = pathStack.Peek();

            Vector3 moveTargetPos = targetPos;
            SyncData.Round3(ref moveTargetPos);

            // Steering updates _faceDirection first; when the waypoint is farther than one step,
            // the step follows that heading rather than the straight line to the waypoint.
            _SteerMoveDir(moveTargetPos);

            float distance = SyncData.Round3(NkUtil.Distance2DFromVec3(moveTargetPos, Position));
            // remainDistance is this frame's travel; when the waypoint is closer than that,
            // moveTargetPos stays on the waypoint.
            float remainDistance = _speed * deltaTime;

            if (remainDistance < distance)
            {
                moveTargetPos = Position + _faceDirection * remainDistance;
            }
            
            Vector3 retPos = moveTargetPos;

            if (pathFindType == PathFindType.normal || Size == 1)
            {
                retPos = navService.AdjustMovePosition(Position, moveTargetPos, targetPos, this);
            }
            else if (pathFindType == PathFindType.cell)
            {
                retPos = navService.AdjustNextMovePositionWithSize(Position, moveTargetPos, targetPos, this);
            }

            // For cell pathing, a waypoint more than 2 away combined with a corrected step asks
            // for a new path search, queued only once through RequestPathFind.
            if (pathFindType == PathFindType.cell && SyncData.IsT1OverT2(distance, 2f))
            {
                // 새로운 path를 잡기를 시도하고 이전 path를 가지고 있으면 그것을 버린다.
                if (moveTargetPos != retPos)
                {
                    RequestPathFind();
                }
            }

            GridCell cc = navService.GetCell(retPos);
            // A corrected position without a cell cancels this frame's move.
            if (cc == null)
            {
                retPos = Position;
                return;
            }

            float height = cc.height;

            // y moves toward the cell height in proportion to the step length: at y 0, cell height
            // 1 and a 0.5 step, y rises by 0.5.
            height = (height - Position.y)*remainDistance;

            retPos.y += height;
            Position = retPos;
        }

        private void Move_Normal(float deltaTime)
        {
            if (pathStack.Count == 0)
            {
                return;
            }

            Vector3 targetPos = pathStack.Peek();
            SyncData.Round3(ref targetPos);
            // Jump-capable agents face the waypoint directly, so the probe below looks along that
            // line; other agents steer around obstacles first.
            if (jumpAble)
            {
                _faceDirection = (targetPos - Position).normalized;
                SyncData.Round3(ref _faceDirection);
            }
            else
            {
                _SteerMoveDir(targetPos);
            }
            

            float distance = SyncData.Round3(NkUtil.Distance2DFromVec3(targetPos, Position));
            float remainDistance = speed*deltaTime;

            // The step is cut to remainDistance along the heading when the waypoint is farther;
            // otherwise targetPos stays on the waypoint.
            if (SyncData.IsT1OverT2(distance, remainDistance))
            {
                targetPos = Position + _faceDirection*remainDistance;
            }

            // Probes the cell 0.1 ahead; a jump-capable agent facing a cell with weight above 1,
            // with SyncData.IsT1MoreT2 of jump_Progress against jump_Distance passing, starts
            // State_Jump instead of walking.
            GridCell cc = navService.GetCell(Position + _faceDirection * 0.1f);
            if (jumpAble && cc != null && cc.weight > 1 && SyncData.IsT1MoreT2(jump_Progress, jump_Distance))
            {
                // The landing point is 10 units ahead, or the last waypoint when only one remains.
                Vector3 jumpPosition = Position + _faceDirection * 10f;
                if (pathStack.Count == 1)
                {
                    jumpPosition = pathStack.Peek();
                }
                State_Jump(jumpPosition); // 위치는 움직이는 방향의 위치로 아무런 문제가 없다.
                return;
            }
            
            Vector3 retPos = targetPos;

            // Correction always uses AdjustMovePosition here, whatever the path type or size.
            retPos = navService.AdjustMovePosition(Position, targetPos, pathStack.Peek(), this);

            if (pathFindType == PathFindType.cell && SyncData.IsT1OverT2(distance, 2f))
            {
                if (targetPos != retPos)
                {
                    // 새로운 path를 잡기를 시도하고 이전 path를 가지고 있으면 그것을 버린다.
                    RequestPathFind();
                }
            }

            Position = retPos;
        }

        private void Move_Ignore(float deltaTime)
        {
            if (pathStack.Count == 0)
            {
                return;
            }

            _faceDirection = (ignorePosition - Position).normalized;
            SyncData.Round3(ref _faceDirection);

            // No correction: the agent walks the straight line to ignorePosition and lands on it
            // exactly once within one step. The stack is bypassed and never popped, so the agent
            // then holds there until another State_* call.
            float remainDistance = NkUtil.Distance2DFromVec3(ignorePosition, Position);
            float MoveDist = _speed * deltaTime;

            if (SyncData.IsT1OverT2(remainDistance, MoveDist))
            {
                // 이동한다.
                Position = Position + faceDirection * MoveDist;
            }
            else
            {
                // 위치로 바로 보정한다.
                Position = Position + faceDirection * remainDistance;
            }
        }

        private void Move_Fly(float deltaTime)
        {
            if (pathStack.Count == 0)
            {
                return;
            }
            
            // The probe reaches Size+1 ahead and 5 is the turn limit passed to _SteerFlyDir.
            _SteerFlyDir(Size+1, 5);

            float remainDistance = NkUtil.Distance2DFromVec3(ignorePosition, Position);
            float fd = Vector3.Dot(_faceDirection, ignorePosition - Position);
            float MoveDist = _speed * deltaTime;
            
            // The flight ends by clearing the stack when this frame's step would reach
            // ignorePosition, or when fd falls under 0.005 while within Size*0.75; that final step
            // is not taken, later frames return at once, and the idle check in FixedUpdate then
            // turns the state to Stop.
            if (SyncData.IsT1OverT2(MoveDist, remainDistance) || (SyncData.IsT1OverT2(0.005f, fd) && SyncData.IsT1OverT2(Size*0.75f, remainDistance)))
            {
                pathStack.Clear();
            }
            else
            {
                Position = Position + faceDirection * MoveDist;
            }
        }

        // 이전 이동방향과 target 방향(정지대기상태면 이전 이동방향을 그대로 유지한다)
        // Size 1(1칸 크기)는 Map에서 10칸을 기준으로 만들어 진다. 하지만 이동은 그기준이 다르다.
        private void _SteerFlyDir(float AntennaLength, float steerAngleMax)
        {
            // IsFlyFowardBlocked receives the current heading by ref; when it reports a block, the
            // value it leaves in side is what the heading turns toward, with steerAngleMax as the
            // limit.
            var side = _faceDirection;

            if (navService.IsFlyFowardBlocked(Position, AntennaLength, ref side))
            {
                side = NkUtil.RotateTowards(_faceDirection, side, steerAngleMax);
            }
            else
            {
                // When the way ahead is clear, the heading turns toward ignorePosition on the
                // horizontal plane, but keeps the old heading if that turned heading is itself
                // blocked.
                side = ignorePosition - Position;
                side.y = 0;
                side.Normalize();
                SyncData.Round3(ref side);
                    
                side = NkUtil.RotateTowards(_faceDirection, side, steerAngleMax);
                    
                if (navService.IsFlyFowardBlocked(Position, AntennaLength, ref side))
                    side = _faceDirection; // 이전 방향 유지
            }

            _faceDirection = side;
        }

        // 이전 방향과 target 방향 중 가능한 tagert 방향으로 진행한다
        // Size 1(1칸 크기)는 Map에서 10칸을 기준으로 만들어 진다. 하지만 이동은 그기준이 다르다.
        private void _SteerMoveDir(Vector3 targetPos)
        {
            // Agents of size 0 or 1 skip steering and face the top waypoint directly, ignoring
            // targetPos, so pathStack must not be empty.
            if (Size <= 1)
            {
                _faceDirection = (pathStack.Peek() - Position).normalized;
                SyncData.Round3(ref _faceDirection);
                return;
            }

            // Turn limit and probe length scale with speed and Size: speed 4 with the default
            // SteerRange 1.75 gives 7, and Size 3 gives a probe of 1.5.
            float steerAngleMax = SyncData.Round3(SteerRange*speed);
            float AntennaLength = SyncData.Round3(Size*0.5);


            // A zero heading, as on a fresh agent, is seeded with the target direction so
            // normalizing yields a usable vector.
            if (_faceDirection == Vector3.zero)
                _faceDirection = targetPos - Position;

            _faceDirection.y = 0;
            _faceDirection.Normalize();
            SyncData.Round3(ref _faceDirection);
            
            var fw = _faceDirection;
            
            // On a blocked heading, IsBlocked writes an escape direction into fw and the heading
            // turns toward it; otherwise it turns toward the target and falls back to the old
            // heading if that is blocked.
            if (navService.IsBlocked(Position, AntennaLength, ref fw, this))
            {
                fw = NkUtil.RotateTowards(_faceDirection, fw, steerAngleMax);
            }
            else
            {
                fw = targetPos - Position;
                fw.y = 0;
                fw.Normalize();
                SyncData.Round3(ref fw);

                fw = NkUtil.RotateTowards(_faceDirection, fw, steerAngleMax);
                
                if (navService.IsBlocked(Position, AntennaLength, ref fw, this))
                    fw = _faceDirection; // 이전 방향 유지
            }

            _faceDirection = fw;
        }

        private void Move_Jump(float deltaTime)
        {
            // 목표 위치를 향해 직진 하도록 만들어야 한다.
            Vector3 pos = Vector3.zero;

            // The landing point is reached horizontally. Once remainDist is no longer above a
            // step, pos is set to the landing point.
            if (SyncData.IsT1OverT2(jump_Distance, jump_Progress))
            {
                Vector3 diffDistance = jump_Position - Position;
                diffDistance = jump_Position - Position;
                diffDistance.Normalize();
                
                float remainDist = NkUtil.Distance2DFromVec3(jump_Position, Position);
                float MoveSpeed = jump_Speed * deltaTime;
                
                if (SyncData.IsT1OverT2(remainDist,MoveSpeed))
                {
                    // 이동한다.
                    pos = Position + diffDistance * MoveSpeed;
                }
                else
                {
                    pos = jump_Position;
                }

                var srcCell = navService.GetCell(Position);
                var cell = navService.GetCell(pos);
                
                // Height uses progress from before this frame's increment; progress then grows by
                // the horizontal distance MoveSpeed, so the whole arc spans 2*jump_Distance of
                // travel.
                float y = jump_Progress*jump_Revision;
                jump_Progress += MoveSpeed;
                // srcCell is the cell under the current position and must exist; the arc is
                // measured from its height.
                pos.y = -(y*y) + jump_Beta + srcCell.height;

                // The airborne point still goes through AdjustMovePosition, so obstacles or agents
                // can shorten the step.
                Position = navService.AdjustMovePosition(Position, pos, pos, this);
            }
            else
            {
                // Landing snaps y to the cell height when a cell exists, then the parameterless
                // State_Move resumes Move_Normal on the remaining path.
                GridCell cell = navService.GetCell(Position);
                
                if (cell != null)
                {
                    pos = Position;
                    pos.y = cell.height;
                    Position = pos;
                }
                State_Move();
            }
        }


        private void Move_StandJump(float deltaTime)
        {
            if (SyncData.IsT1OverT2(jump_Distance, jump_Progress))
            {
                float y = jump_Progress * jump_Revision;
                
                // The cell under the agent must exist on every frame of the hop.
                GridCell cell = navService.GetCell(Position);
                jump_Progress += deltaTime;
                // Writes the position field directly, bypassing the Position setter: no rounding,
                // cell list edits or Move detection happen during the hop.
                position.y = -(y * y) + jump_Beta + cell.height;
            }
            else
            {
                GridCell cell = navService.GetCell(Position);
                position.y = cell.height;
                State_Move();
            }
        }

        private void Move_KnockBack(float deltaTime)
        {
            // Continues while progress is under KnockBack_Time and the agent is more than 0.05
            // from KnockBack_Position.
            if (SyncData.IsT1OverT2(KnockBack_Time, KnockBack_Progress) &&
                SyncData.IsT1OverT2(NkUtil.Distance2DFromVec3(KnockBack_Position, Position), 0.05f))
            {
                // 목표 위치를 향해 이동해야 한다.
                Vector3 pos = KnockBack_Position;
                Vector3 dir = pos - Position;
                dir.y = 0;
                dir.Normalize();
                SyncData.Round3(ref dir);
                
                // A zero direction, when the agent stands on KnockBack_Position, is replaced with
                // +x so the push still has an axis.
                if (dir == Vector3.zero)
                {
                    dir.x = 1f;
                    dir.z = 0;
                }

                KnockBack_Progress += deltaTime;
                float rad = 1f - SyncData.Round3(KnockBack_Progress / KnockBack_Time);
                float prevrad = 1f - SyncData.Round3((KnockBack_Progress - deltaTime) / KnockBack_Time);
                // scalar is this frame's change in (1 - t/T)^2, which is negative and largest at
                // the start: T 1, distance 2 and a 0.1 step give first (0.81 - 1) * 2 = -0.38, and
                // all frames together sum to -2, the full distance.
                float scalar = rad * rad - prevrad * prevrad;

                float moveDist = SyncData.Round3((KnockBack_Distance * scalar));

                float sign = 1f;

                // A negative step is made positive with sign -1, so the agent moves along -dir,
                // away from KnockBack_Position.
                if (SyncData.IsT1OverT2(0, moveDist))
                {
                    moveDist *= -1f;
                    sign = -1f;
                }

                // Motion is split into 0.2 slices, each gated by CanGo and corrected by
                // AdjustPosition, so 0.38 becomes one 0.2 slice plus 0.18; the first blocked slice
                // ends the frame, while progress has already advanced.
                for (; moveDist > 0.2f; moveDist -= 0.2f)
                {
                    pos = Position + (dir*0.2f*(sign));

                    if (!navService.CanGo(Position, pos))
                        return;

                    Position = AdjustPosition(pos, Vector3.zero);
                }

                pos = Position + (dir*moveDist*(sign));

                if (!navService.CanGo(Position, pos))
                    return;

                Position = AdjustPosition(pos, Vector3.zero);
            }
            else
            {
                GridCell cell = navService.GetCell(Position);

                if (cell != null)
                {
                    Vector3 pos = Position;
                    pos.y = cell.height;
                    Position = pos;
                }

                // On finish the parameters are cleared, Stop() sets _stop and State_Move() swaps
                // in Move_Normal; since dontStopUpdate is then false, the agent stays still until
                // a later State_* call resumes it.
                KnockBack_Position = Vector3.zero;
                KnockBack_Distance = 0f;
                KnockBack_Progress = 0f;
                KnockBack_Time = 0f;

                Stop();

                State_Move();
            }
        }


        private void Move_ClimbStair(float deltatime)
        {
            // Runs for climb_WaitTime seconds of accumulated deltatime, then warps to the target.
            if (SyncData.IsT1OverT2(climb_WaitTime, climb_Progress))
            {
                climb_Progress += deltatime;

                var _originPos = Position;
                
                // The start cell's GetFlagMask(8) result selects the motion: when set, the agent
                // creeps forward at 0.2 of speed and sinks by the cell height per second;
                // otherwise it moves at half speed with y held at 0.
                if (climb_startCell.GetFlagMask(8))
                {
                    _originPos += faceDirection*speed*deltatime*0.2f;
                    _originPos.y -= deltatime*climb_startCell.height;
                    Position = _originPos;
                }
                else 
                {
                    _originPos += faceDirection*speed*deltatime*0.5f;
                    _originPos.y = 0f;
                    Position = _originPos;
                }
            }
            else
            {
                // Warp places the agent at the target cell's height, so the target must be on the
                // grid; dontChangeState is released before returning to normal movement.
                Warp(climb_TargetPos);

                climb_Progress = 0f;
                dontChangeState = false;
                State_Move();
            }
        }

        private void Move_ForceMove(float deltaTime)
        {
            if (SyncData.IsT1OverT2(ForceMove_Time, ForceMove_Progress))
            {
                Vector3 pos = Vector3.zero;
                
                // Progress counts time, so the move ends after ForceMove_Time even when obstacles
                // stopped it early.
                ForceMove_Progress += deltaTime;

                float moveDist = SyncData.Round3(ForceMove_Distance * (deltaTime / ForceMove_Time));
                
                // Whole 0.2 slices are taken first, each gated by CanGo and corrected by
                // AdjustMovePosition; a blocked slice ends this frame's motion.
                for (; SyncData.IsT1OverT2(moveDist, 0.2f); moveDist -= 0.2f)
                {
                    pos = Position + ForceMove_Direction * 0.2f;
                    SyncData.Round3(ref pos);
                    if (!navService.CanGo(Position, pos))
                        return;

                    Position = navService.AdjustMovePosition(Position, pos, pos, this);
                }

                pos = Position + ForceMove_Direction * moveDist;
                SyncData.Round3(ref pos);
                if (!navService.CanGo(Position, pos))
                    return;

                Position = navService.AdjustMovePosition(Position, pos, pos, this);
            }
            else
            {
                GridCell cell = navService.GetCell(Position);

                if (cell != null)
                {
                    Vector3 pos = Position;
                    pos.y = cell.height;
                    Position = pos;
                }

                // No Stop() is called here, so whether the agent then walks its remaining path
                // depends on _stop as it was before the forced move.
                ForceMove_Direction = Vector3.zero;
                ForceMove_Distance = 0f;
                ForceMove_Progress = 0f;
                ForceMove_Time = 0f;

                State_Move();
            }
        }

        private void Move_NoPathMove(float deltaTime)
        {
            // Stops only on exact equality with targetPosition; the final step is aimed at
            // targetPosition itself.
            if (targetPosition == Position)
                return;

            // Each frame the heading is recomputed straight at targetPosition and the step is
            // capped at speed*deltaTime.
            Vector3 nextPos = targetPosition;
            _faceDirection = (nextPos - Position).normalized;

            float remainDistance = NkUtil.Distance2DFromVec3(nextPos, Position);
            float MoveSpeed = _speed * deltaTime;

            if (MoveSpeed < remainDistance)
            {
                nextPos = Position + _faceDirection*MoveSpeed;
            }

            SyncData.Round3(ref nextPos);
            
            Vector3 retPos = Vector3.zero;

            // Air units take the raw step with no correction.
            if (UnitType == UnitType.Air)
                retPos = nextPos;
            else
                retPos = navService.AdjustMovePosition(Position, nextPos, targetPosition, null);

            Position = retPos;
        }

        private void Move_NoPathMoveForLift(float deltaTime)
        {
            if (targetPosition == Position)
                return;

            Vector3 nextPos = targetPosition;
            _faceDirection = (nextPos - Position).normalized;

            float remainDistance = NkUtil.Distance2DFromVec3(nextPos, Position);
            float MoveSpeed = _speed * deltaTime;

            if (MoveSpeed < remainDistance)
            {
                nextPos = Position + _faceDirection * MoveSpeed;
            }

            SyncData.Round3(ref nextPos);

            Vector3 retPos = Vector3.zero;

            if (UnitType == UnitType.Air)
                retPos = nextPos;
            else
            {
                // 리프트 이동. 따로 처리하자.. 오브젝트에 대한 좌표는 구분하는 것이 나을 듯...
                GridCell _cell = navService.GetCell(nextPos);
            
                // Ground units only step into existing cells with weight below 5; otherwise they
                // stay put this frame.
                if (_cell != null && _cell.weight < 5)
                    retPos = navService.AdjustMovePosition(Position, nextPos, targetPosition, null);
                else
                    retPos = Position;
            }

            Position = retPos;
        }
        
        private void Move_NoAdjustMove(float deltaTime)
        {
            if (targetPosition == Position)
                return;

            Vector3 nextPos = targetPosition;
            _faceDirection = (nextPos - Position).normalized;

            float remainDistance = NkUtil.Distance2DFromVec3(nextPos, Position);
            float MoveSpeed = _speed * deltaTime;

            if (MoveSpeed < remainDistance)
            {
                nextPos = Position + _faceDirection*MoveSpeed;
            }

            SyncData.Round3(ref nextPos);
            
            Vector3 retPos = Vector3.zero;

            // Ground units take the whole step if CanGoWidthSize allows it with the unit flag
            // false, and otherwise do not move this frame.
            if (UnitType == UnitType.Air)
                retPos = nextPos;
            else if (navService.CanGoWidthSize(Position, nextPos, this, false))
                retPos = nextPos;
            else
                retPos = Position;

            Position = retPos;
        }

        private void Move_NoAdjustMoveIgnoreUnit(float deltaTime)
        {
            // A targetPosition of Vector3.zero counts as no target here, as does being on the
            // target.
            if (targetPosition == Position || targetPosition == Vector3.zero)
                return;

            Vector3 nextPos = targetPosition;
            _faceDirection = (nextPos - Position).normalized;

            float remainDistance = NkUtil.Distance2DFromVec3(nextPos, Position);
            float MoveSpeed = _speed * deltaTime;

            if (MoveSpeed < remainDistance)
            {
                nextPos = Position + _faceDirection*MoveSpeed;
            }

            SyncData.Round3(ref nextPos);

            Vector3 retPos = Vector3.zero;

            if (UnitType == UnitType.Air)
                retPos = nextPos;
            // 유닛(아군, 적군무관)을 무시하고 갈 수 있는 위치인지 체크하여 이동한다. 
            else if (navService.CanGoWidthSize(Position, nextPos, this, true))
                retPos = nextPos;
            else
                retPos = Position;

            Position = retPos;
        }

        private void Move_OverLapMove(float deltaTime)
        {
            if (targetPosition == Position)
                return;

            Vector3 nextPos = targetPosition;
            _faceDirection = (nextPos - Position).normalized;

            float remainDistance = NkUtil.Distance2DFromVec3(nextPos, Position);
            float MoveSpeed = _speed * deltaTime;

            if (MoveSpeed < remainDistance)
            {
                nextPos = Position + _faceDirection*MoveSpeed;
            }

            SyncData.Round3(ref nextPos);

            Vector3 retPos = Vector3.zero;

            // Ground units move only when the context's CheckSizeCanMoveWeight accepts the whole
            // step for Size.
            if (UnitType == UnitType.Air)
                retPos = nextPos;
            else if (navService.curContext.CheckSizeCanMoveWeight(Position, nextPos, Size))
                retPos = nextPos;
            else
                retPos = Position;

            Position = retPos;
        }
    }
}
