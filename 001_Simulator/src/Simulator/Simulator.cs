/*
 * Runs a fixed-step, frame-numbered battle simulation in lockstep: ISimMessage objects stamped
 * with a frame are queued and applied through DoAction, which calls back into the msg* handlers
 * that drive a SimBattleRoom. Update turns real elapsed time into whole frames; a client runs each
 * frame through _FixedUpdateCommon, while the server first does key-frame bookkeeping in
 * _FixedUpdateServer, broadcasting queued inputs and waiting for every tracked player's answer.
 * Key frames every _keyFrameFreq frames bound how far any peer may run past the last sync. The
 * same queues replay recorded sessions, headlessly on the server or on a client after its init and
 * setup messages have been applied. Accepted messages are recorded and can be saved and loaded as
 * JSON replay data.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL.COMMON;

namespace Simulator
{
    public class Simulator
    {
        #region variable
        /// <summary>
        /// Stamped into every saved replay and compared when one is loaded or run; a mismatch only
        /// logs a warning and the replay still runs.
        /// </summary>
        public const long version = 20150401818;

        /// <summary>
        /// Seconds per simulation frame, taken from SimInitData; every frame step and every
        /// frame-to-seconds conversion uses it.
        /// </summary>
        float _fixedFrameTime;
        /// <summary>
        /// Accumulates real time from Update and is drained one _fixedFrameTime per frame step; the
        /// remainder below one frame carries over to the next Update.
        /// </summary>
        float _deltaTime;

        /// <summary>
        /// Frame at which isEndSim turns true; it holds Int32.MaxValue until msgEndSimulate sets a
        /// real end frame.
        /// </summary>
        int _endSimFrame;
        int _lastIdxSyncHashRecord;
        /// <summary>
        /// While true, Update returns at once, so no time is accumulated and no frame runs.
        /// </summary>
        public bool simulatorStop;
        /// <summary>
        /// Set only by this initializer, so the gated branches in EnqueSyncMessage and
        /// msgResetReadyWaitTime always run.
        /// </summary>
        bool isSimulateMode = true;
       

        /// <summary>
        /// Player inputs ordered by frame; in replays it is replaced by the recorded message list.
        /// Each message is dequeued before DoAction, so one that throws is not retried.
        /// </summary>
        Queue<ISimMessage> _userInputQueue;
        /// <summary>
        /// Messages raised by game logic; each is dequeued only after DoAction succeeds, so a
        /// throwing message stays at the head and blocks later logic messages.
        /// </summary>
        Queue<ISimMessage> _logicMessageQueue;

        /// <summary>
        /// Per-frame trace of executed messages and events, written only when SimInitData turns it
        /// on.
        /// </summary>
        public FrameHashLog FrameHashLogger = new FrameHashLog();
        /// <summary>
        /// Every accepted sync message in arrival order; SaveReplay writes this list as the replay,
        /// so it exists only outside replay mode.
        /// </summary>
        List<ISimMessage> _recordMsgList;

        /// <summary>
        /// Client callback invoked with each newly requested key frame, so the client can
        /// acknowledge it.
        /// </summary>
        Action<int> _AnswerSyncKeyFrame;

        /// <summary>
        /// Factories supplied by SetInteropCallback; the battle room calls them to create one
        /// viewer per unit and one per battle.
        /// </summary>
        Func<ISimUnitViewer> _UnitViewerCtor;
        Func<ISimBattleViewer> _BattleViewerCtor;

        SimBattleRoom _battleRoom;
        public SimBattleRoom battleRoom { get { return _battleRoom; } }
        BattleUseMap _useMap;
        public BattleUseMap useMap{ get { return _useMap; } }

        /// <summary>
        /// Seeded random source handed to the battle room; reseeding an existing instance keeps all
        /// holders of the reference in step.
        /// </summary>
        WellRandom.Random simRandom;

        /// <summary>
        /// Frames between key frames; 10 until SimInitData supplies the battle's value.
        /// </summary>
        int _keyFrameFreq = 10;

        //server
        List<long> _syncPlayerList;//key frame unit list
        /// <summary>
        /// Uids that acknowledged the current request; compared by count against _syncPlayerList,
        /// so a uid that answers twice counts twice.
        /// </summary>
        List<long> _syncAnswerList;
        /// <summary>
        /// True once every tracked player acknowledged curReqSyncKeyFrame (server) or a repeated
        /// request arrived (client); it extends the run-ahead limit by one key-frame interval.
        /// </summary>
        bool _syncAnswerd;
        /// <summary>
        /// Server callback that sends the requested key frame and the inputs gathered since the
        /// previous request.
        /// </summary>
        Action<int, ISimMessage[]> _SendSyncKeyFrame;
        /// <summary>
        /// Server-side inputs waiting to be sent with the next key-frame request; emptied after
        /// each send.
        /// </summary>
        Queue<ISimMessage> _broadcastQueue;
        #endregion

        /// <summary>
        /// Initializes mode flags and collections at once; the parameterless constructor leaves
        /// every collection null until SetSimulator is called.
        /// </summary>
        public Simulator(bool isServer, bool isReplayMode)
        {
            SetSimulator(isServer, isReplayMode);
        }

        public Simulator()
        {
        }

        public bool isReplayMode
        {
            get;
            private set;
        }

        public bool isServer
        {
            get;
            private set;
        }

        /// <summary>
        /// Frame counters sit at -1 until FireSimulating sets them to 0, so this stays false
        /// through setup.
        /// </summary>
        public bool isStartedSim
        {
            get
            {
                return curSimFrame >= 0;
            }
        }

        /// <summary>
        /// With a frequency of 10, frames 0, 10, 20 and so on are key frames.
        /// </summary>
        public bool isKeyFrame
        {
            get
            {
                return curSimFrame % _keyFrameFreq == 0;
            }
        }

        /// <summary>
        /// Has a side effect: the first read that returns true records the real time, which
        /// GetWaitLatencyAndReset later turns into a wait duration. skipSync disables waiting
        /// entirely, as in replays.
        /// </summary>
        public bool isWaitKeyFrame
        {
            get
            {
                bool result = curSimFrame >= calcWaitKeyFrame && !skipSync;

                if (result)
                {
                    if (_lasSyncWaitTime == 0)
                        _lasSyncWaitTime = Time.realtimeSinceStartup;
                }

                return result;
            }
        }

        public bool skipSync
        {
            get;
            set;
        }

        public int curSimFrame
        {
            get;
            private set;
        }

        /// <summary>
        /// Last frame number the simulation may step past before waiting for the next sync. With a
        /// frequency of 10 and a request at frame 20 this is 30; once the request is fully answered
        /// it becomes 40.
        /// </summary>
        public int calcWaitKeyFrame
        {
            get
            {
                return curReqSyncKeyFrame + _keyFrameFreq + (_syncAnswerd ? _keyFrameFreq : 0);
            }
        }

        public int curReqSyncKeyFrame
        {
            get;
            private set;
        }

        public bool is1stSyncPassed
        {
            get
            {
                // True only after the first interval, e.g. from frame 11 when the frequency is 10.
                return curSimFrame > _keyFrameFreq;
            }
        }

        public float deltaTime
        {
            get { return _deltaTime; }
        }

        /// <summary>
        /// Returns milliseconds since isWaitKeyFrame first became true, then clears the start mark.
        /// A zero start mark means no wait was seen and yields 0; negative spans are clamped to 0.
        /// Example: wait seen at 12.30 s and called at 12.45 s gives 150.
        /// </summary>
        public int GetWaitLatencyAndReset()
        {
            int result = 0;
            if (_lasSyncWaitTime != 0)
            {
                result = (int)((Time.realtimeSinceStartup - _lasSyncWaitTime) * 1000);
                if (result < 0)
                    result = 0;
            }
            _lasSyncWaitTime = 0;

            return result;
        }

        public bool isEndSim
        {
            get
            {
                // Before FireSimulating the frame is -1, so an end frame already set cannot end a
                // simulation that has not started.
                return curSimFrame >= 0 && curSimFrame >= _endSimFrame;
            }
        }

        public int GetEndSimFrame()
        {
            return _endSimFrame;
        }

        /// <summary>
        /// 리플레이 모드에서 Skip할 시간을 얻는 함수.
        /// </summary>
        /// <returns></returns>
        public float GetWaitTime()
        {
            // Seconds until the first queued input, capped at 60 and also 60 when the queue is
            // empty. Example: next input at frame 900 with 0.05 s frames gives 45; any input
            // beyond 1200 frames at that rate gives 60.
            float waitTime = 60.0f;
            if (_userInputQueue != null && _userInputQueue.Count > 0)
            {
                var item = _userInputQueue.Peek();
                if (item != null)
                {
                    waitTime = item.frame * _fixedFrameTime;
                }
                if (waitTime > 60.0f)
                    waitTime = 60.0f;
            }

            return waitTime;
        }

        /// <summary>
        /// Real-time mark of when the current key-frame wait began; 0 means no wait is being timed.
        /// </summary>
        float _lasSyncWaitTime
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the mode and returns all counters to the not-started state. Collections are created
        /// only for the modes that use them: broadcast and answer lists for the server, the record
        /// list and input queue outside replay mode. A collection created under an earlier mode is
        /// kept and only cleared.
        /// </summary>
        public void SetSimulator(bool isServer, bool isReplayMode)
        {            
            this.isServer = isServer;
            this.isReplayMode = isReplayMode;
                        
            curSimFrame = -1;
            curReqSyncKeyFrame = -1;
            _deltaTime = 0;
            _lastIdxSyncHashRecord = 0;
            _syncAnswerd = false;
            // Int32.MaxValue keeps isEndSim false until an end-simulate message arrives.
            _endSimFrame = Int32.MaxValue;

            if (isServer)
            {
                if (_broadcastQueue == null)
                    _broadcastQueue = new Queue<ISimMessage>();
                if (_syncAnswerList == null)
                    _syncAnswerList = new List<long>(6);
                if (_syncPlayerList == null)
                    _syncPlayerList = new List<long>(6);
            }

            if (!isReplayMode)
            {
                if (_recordMsgList == null)
                    _recordMsgList = new List<ISimMessage>();
                if (_userInputQueue == null)
                    _userInputQueue = new Queue<ISimMessage>();
            }

            if (_logicMessageQueue == null)
                _logicMessageQueue = new Queue<ISimMessage>();

            #region reset
            if (_broadcastQueue != null)
            {
                _broadcastQueue.Clear();
            }
            if (_syncAnswerList != null)
            {
                _syncAnswerList.Clear();
            }
            if (_syncPlayerList != null)
            {
                _syncPlayerList.Clear();
            }
            if (_recordMsgList != null)
            {
                _recordMsgList.Clear();
            }
            if (_userInputQueue != null)
            {
                _userInputQueue.Clear();
            }
            if (_logicMessageQueue != null)
            {
                _logicMessageQueue.Clear();
            }
            #endregion
            MPLOG.LogErrorOnceClear();
        }

        /// <summary>
        /// interop에서 call back 연결해 주기.
        /// </summary>
        /// <param name="cUnitViewerCtor"></param>
        /// <param name="cBattleVieweCtor"></param>
        /// <param name="cAnswerSync"></param>
        /// <param name="svrSendSync"></param>
        public void SetInteropCallback(Func<ISimUnitViewer> cUnitViewerCtor, Func<ISimBattleViewer> cBattleVieweCtor, Action<int> cAnswerSync, Action<int, ISimMessage[]> svrSendSync)
        {
            // Store the factories and sync callbacks; msgInitData calls _BattleViewerCtor without
            // a null check, so this must run before the init message is applied.
            _UnitViewerCtor = cUnitViewerCtor;
            _BattleViewerCtor = cBattleVieweCtor;
            _SendSyncKeyFrame = svrSendSync;
            _AnswerSyncKeyFrame = cAnswerSync;
        }

        /// <summary>
        /// Drops the battle room and returns frame counters to the not-started state. Unlike
        /// SetSimulator, it keeps the logic queue contents and curReqSyncKeyFrame.
        /// </summary>
        public void ResetSimulator()
        {
            MPLOG.Log("Reset Simulator");
            MPLOG.LogErrorOnceClear();
            _battleRoom = null;
            if (_syncPlayerList != null) _syncPlayerList.Clear();
            if (_syncAnswerList != null) _syncAnswerList.Clear();
            if (_broadcastQueue != null) _broadcastQueue.Clear();

            curSimFrame = -1;
            _endSimFrame = Int32.MaxValue;
            _deltaTime = 0;
            _syncAnswerd = false;
            _lastIdxSyncHashRecord = 0;

            if (_recordMsgList != null) _recordMsgList.Clear();
            if (_userInputQueue != null) _userInputQueue.Clear();
        }

        public int GetMultiPlayEndSimFrame()
        {
            // Matches the widest run-ahead limit: a request at frame 30 with a frequency of 10
            // gives 50.
            return curReqSyncKeyFrame + (_keyFrameFreq * 2);
        }

        /// <summary>
        /// Starts the clock at frame 0 with a sync request at frame 0, so the first wait limit is
        /// one interval ahead. Without this, Update does nothing because isStartedSim stays false.
        /// </summary>
        void FireSimulating()
        {
            curSimFrame = 0;
            curReqSyncKeyFrame = 0;
            _lastIdxSyncHashRecord = 0;
            _lasSyncWaitTime = 0;
            _syncAnswerd = false;
        }

        #region replay
        /// <summary>
        /// Server 모드 ReplayData 읽어 들여서 연산하기
        /// </summary>
        /// <param name="strReplay"></param>
        /// <returns>에러 메세지</returns>
        public string RunServerSimulation(string strReplay)
        {
            // Parses the JSON replay and runs it only when parsing logged no error; an empty
            // returned string means success.
            ReplayData rdata = new ReplayData();
            StringBuilder error = new StringBuilder();

            rdata = DeserializeReply(true, strReplay, error);

            if (error.Length == 0)
                RunServerSimulation(rdata);

            return error.ToString();
        }

        public void RunServerSimulation(ReplayData rdata)
        {
            if (rdata.version != Simulator.version)
            {
                MPLOG.LogWarning(string.Format("Simuator version is different. Sim.version: {0}, Replay.version: {1}", Simulator.version, rdata.version));
            }

            // The replay borrows the input queue: the live queue is kept aside and put back at the
            // end, so a server can replay without losing its own pending inputs.
            var bakMsgQueue = _userInputQueue;
            _userInputQueue = new Queue<ISimMessage>(rdata.replayList);

            // Runs every leading message with a negative frame, including the init message that
            // creates _battleRoom, which the next two lines need.
            _InitWithReplayQueue();
            _battleRoom.CreateDefenseBuildingObject();
            _battleRoom.OnStageLoadCompleted();

            FireSimulating();

            // No peers take part, so key-frame waiting is switched off and frames run back to
            // back.
            skipSync = true;            
            do
            {
                // Ends when the battle reports game over or when an end-simulate message has set
                // _endSimFrame; without either the loop keeps stepping.
                _FixedUpdateCommon();
                if (_battleRoom.IsEndGame)
                    break;
                // Yields the thread once every five frames (frames 4, 9, 14 ...) so a long
                // headless replay does not monopolize a core.
                if (curSimFrame % 5 == 4)
                    Thread.Sleep(0);
            } while (!isEndSim);

            // Flushes the frame-hash trace once the run ends.
            FrameHashLogger.Finish();

            _userInputQueue.Clear();
            _userInputQueue = bakMsgQueue;
        }
        
        /// <summary>
        /// Same headless loop as RunServerSimulation, but over a plain message list with no version
        /// check, no defense-building creation, and the hunt end condition.
        /// </summary>
        public void RunServerHuntSimulation(List<ISimMessage> mdata)
        {
            var bakMsgQueue = _userInputQueue;
            _userInputQueue = new Queue<ISimMessage>(mdata);

            _InitWithReplayQueue();
            _battleRoom.OnStageLoadCompleted();

            FireSimulating();

            skipSync = true;
            do
            {
                _FixedUpdateCommon();
                if (_battleRoom.IsHuntEndGame)
                    break;
                if (curSimFrame % 5 == 4)
                    Thread.Sleep(0);

                //debug
                if (curSimFrame == 2400)
                {
                    for (int i = 0; i < _battleRoom.GetTeamUnitList(0).Count; i++)
                    {
                        BattleUnit tmp = _battleRoom.GetTeamUnitList(0)[i];
                        MPLOG.LogServerError(string.Format("teamid: {0}, Unit: {1}, X: {2}, Y: {3}, frame:{4}", (int)BattleTeam.eTeamType.Offense, tmp.Info.Code, tmp.Pos.x, tmp.Pos.z, this.curSimFrame));
                    }
                }
                if (curSimFrame == 5000)
                {
                    for (int i = 0; i < _battleRoom.GetTeamUnitList(1).Count; i++)
                    {
                        BattleUnit tmp = _battleRoom.GetTeamUnitList(1)[i];
                        MPLOG.LogServerError(string.Format("teamid: {0}, Unit: {1}, X: {2}, Y: {3}, frame:{4}", (int)BattleTeam.eTeamType.Defense, tmp.Info.Code, tmp.Pos.x, tmp.Pos.z, this.curSimFrame));
                    }
                }
            } while (!isEndSim);

            FrameHashLogger.Finish();

            _userInputQueue.Clear();
            _userInputQueue = bakMsgQueue;            
        }

        public List<HuntRecord> GetHuntRecord()
        {
            return battleRoom.HuntRecordList;
        }

        /// <summary>
        /// Applies only the first recorded entry, and only if it is a SimInitData; it builds the
        /// battle room that InitReplayData's setup messages rely on.
        /// </summary>
        public void InitBattleRoomWithReplayData(ReplayData rdata)
        {
            if (rdata.version != Simulator.version)
            {
                MPLOG.LogWarning("Simuator version is different. Sim.version: {0}, Replay.version: {1}", Simulator.version, rdata.version);
            }
            
            ISimMessage initMsg = rdata.replayList[0] as SimInitData;
            if (initMsg != null)
            {
                initMsg.DoAction(this);
            }
            else
            {
                MPLOG.LogError("This message is not SimInitData");
            }
            
        }


        /// <summary>
        /// Loads the whole replay as the input queue and discards its first entry, so the init
        /// entry must already have been applied, for example through InitBattleRoomWithReplayData;
        /// the remaining negative-frame entries run at once.
        /// </summary>
        public void InitReplayData(ReplayData rdata)
        {
            if (rdata.version != Simulator.version)
            {
                MPLOG.LogWarning("Simuator version is different. Sim.version: {0}, Replay.version: {1}", Simulator.version, rdata.version);
            }

            _userInputQueue = new Queue<ISimMessage>(rdata.replayList);
            _userInputQueue.Dequeue(); // remove SIM_INIT

            _InitWithReplayQueue();
        }

        /// <summary>
        /// Starts a client replay after setup. For siege battles with pending input, it
        /// fast-forwards up to the first recorded input (capped at 60 s) by running frames
        /// directly; in the battle room's debug mode t stays 0 and nothing is skipped.
        /// </summary>
        public void StartClientReplay()
        {
            _battleRoom.CreateDefenseBuildingObject();
            _battleRoom.OnStageLoadCompleted();

            FireSimulating();

            skipSync = true;
            if (_battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE && _userInputQueue.Count > 0)
            {
                float t = 0.0f;
                if (!_battleRoom.dbgMode)
                {
                    var item = _userInputQueue.Peek();
                    if (item != null)
                    {
                        t = item.frame * _fixedFrameTime;
                    }
                    if (t > 60.0f)
                        t = 60.0f;
                    MPLOG.Log("ReplaySkip Time = {0}", t);
                }

                // The subtraction happens before the test, so the loop runs about one step fewer
                // than t / _fixedFrameTime. Example: t = 1.0 and 0.1 s frames give about nine
                // frames.
                while(0.0f < (t = t - _fixedFrameTime))
                {
                    _FixedUpdateCommon();
                }                
            }
        }

        /// <summary>
        /// Solo play starts the clock at once; a multiplayer client waits until
        /// _RecvSyncKeyFrame4Client receives key frame 0, which calls FireSimulating.
        /// </summary>
        public void StartClientBattle()
        {
            _battleRoom.CreateDefenseBuildingObject();
            _battleRoom.OnStageLoadCompleted();

            if (_battleRoom.IsSoloPlay)
                FireSimulating();
        }

        /// <summary>
        /// Setup messages use negative frames; they are applied in queue order until the first
        /// message with frame 0 or later, which stays queued for frame processing.
        /// </summary>
        void _InitWithReplayQueue()
        {
            while (_userInputQueue.Count > 0 && _userInputQueue.Peek().frame < 0)
            {
                ISimMessage item = _userInputQueue.Dequeue();
                item.DoAction(this);
            }
        }
        #endregion

        #region not good
        /// <summary>
        /// Records a message for the replay without executing it.
        /// </summary>
        public void EnqueDirectRecordLogicMessage(ISimMessage simMsg)
        {
            _recordMsgList.Add(simMsg);
        }

        /// <summary>
        /// Negative-frame messages run immediately. Timed ones are discarded once the simulation
        /// has ended; otherwise they wait in the logic queue for their frame.
        /// </summary>
        public void EnqueLogicMessage(ISimMessage simMsg)
        {
            if (simMsg.frame < 0)
                simMsg.DoAction(this);
            else
            {
                if (battleRoom != null && isEndSim)
                    return;
                _logicMessageQueue.Enqueue(simMsg);
            }
        }
        #endregion
        /// <summary>
        /// Accepts an input for execution and recording and returns false only if something threw.
        /// After the simulation ends, inputs are neither executed nor recorded.
        /// </summary>
        public bool EnqueSyncMessage(ISimMessage simMsg)
        {
            try 
            { 
                if (isSimulateMode)
                {
                    if (battleRoom != null && isEndSim)
                        return true;

                    if (simMsg.frame < 0)
                        simMsg.DoAction(this);
                    else
                    {
                        if (isServer)
                        {
                            // The server restamps the input to the start of the second key-frame
                            // interval ahead, so every peer receives it before running that frame.
                            // Example: at frame 23 with a frequency of 10 this gives (2 + 2) * 10
                            // = 40.
                            simMsg.frame = ((curSimFrame / _keyFrameFreq) + 2) * _keyFrameFreq; // for server calculation
                            _broadcastQueue.Enqueue(simMsg);
                        }
                        _userInputQueue.Enqueue(simMsg);
                    }
                }
                // Negative-frame messages applied above are recorded too, so a saved replay can
                // rebuild setup through _InitWithReplayQueue.
                if (_recordMsgList != null)
                    _recordMsgList.Add(simMsg);
            }
            catch (Exception err)
            {
                if (battleRoom != null)
                    MPLOG.LogServerError("roomID:{0} mapUnique:{1} plunderID:{2} chiefID:{3} type:{4} \n {5}",
                        battleRoom.RoomID, battleRoom.MapUnique, battleRoom.plunderID, battleRoom.ChiefUID,battleRoom.Type, err.ToString());
                else
                    MPLOG.LogServerError("{0}", err.ToString());

                return false;
            }

            return true;
        }


        /// <summary>
        /// Removing the uid from both lists lets the answer count match the player count again, so
        /// the server no longer waits for that player.
        /// </summary>
        public void RemovePlayer(long uid)
        {
            _syncPlayerList.Remove(uid);
            _syncAnswerList.Remove(uid);
        }

        /// <summary>
        /// Returns tracked players who have not answered the current request, or null on a client.
        /// Example: players {1, 2, 3} with answers {2} returns [1, 3].
        /// </summary>
        public long[] GetNoAnswerUsers()
        {
            if (!isServer)
                return null;

            var noAnswerUser = new List<long>(_syncPlayerList);
            foreach (var item in _syncAnswerList)
                noAnswerUser.Remove(item);

            return noAnswerUser.ToArray();
        }

        /// <summary>
        /// Converts real time into whole frames. A client that is already waiting returns before
        /// adding delta, so time spent waiting is not caught up in a burst. Example: 0.05 s frames
        /// and an accumulated 0.12 s run two frames and keep 0.02 s.
        /// </summary>
        public void Update(float delta)
        {
            if(simulatorStop)
                return;
            if (!isStartedSim || delta <= 0 || isEndSim)
                return;

            if (isWaitKeyFrame && !isServer)
                return;

            _deltaTime += delta;
            while (_deltaTime >= _fixedFrameTime)
            {
                if (isServer)
                    _FixedUpdateServer();
                else
                    _FixedUpdateCommon();

                // When a wait limit is reached or a replay's battle ends, leftover time is
                // discarded rather than carried, so the next sync starts from zero.
                if (isWaitKeyFrame || (isReplayMode && _battleRoom.IsEndGame))
                {
                    _deltaTime = 0;
                    break;
                }
                _deltaTime -= _fixedFrameTime;
            }
        }

        /// <summary>
        /// isSimulateMode에 관계없이 실행됨.
        /// </summary>
        void _FixedUpdateCommon()
        {
            try
            {
                // Inputs come first, then logic messages, then the battle step, in the same order
                // on every peer. Each queue drains all messages due at or before this frame and
                // stops at the first future one, which relies on the queues being in frame order.
                while (_userInputQueue.Count > 0 )
                {
                    ISimMessage m = _userInputQueue.Peek();
                    if (m.frame > curSimFrame) break;

                    if(FrameHashLogger.active) FrameHashLogger.Log(curSimFrame, _battleRoom.ELAPSEDTIME, "IQ-"+m.ToString());
                    _userInputQueue.Dequeue();
                    m.DoAction(this);
                    if ( _battleRoom != null ) _battleRoom.CountSimMessage();
                }
                while (_logicMessageQueue.Count > 0 )
                {
                    ISimMessage m = _logicMessageQueue.Peek();
                    if (m.frame > curSimFrame) break;

                    if(FrameHashLogger.active) FrameHashLogger.Log(curSimFrame, _battleRoom.ELAPSEDTIME, "LQ-"+m.ToString());
                    m.DoAction(this);
                    _logicMessageQueue.Dequeue();
                    if ( _battleRoom != null ) _battleRoom.CountSimMessage();
                }

                // After the end frame, messages still run but the battle room is no longer
                // stepped.
                if (_battleRoom != null && !isEndSim)
                    _battleRoom.FixedUpdate(_fixedFrameTime, curSimFrame);
            }
            catch (Exception e)
            {
                // The error is logged with room identifiers and also written to the frame-hash
                // trace, which is then closed.
                if (battleRoom != null)
                {
                    MPLOG.LogServerError("roomID:{0} mapUnique:{1} pvpMapIndex:{2} plunderID:{3} chiefID:{4} battleType:{5}\n {6}", 
                        battleRoom.RoomID,  battleRoom.MapUnique, battleRoom.PvPMapIndex, battleRoom.plunderID, battleRoom.ChiefUID, battleRoom.Type, e.ToString());
                }
                else
                    MPLOG.LogServerError("{0}", e.ToString());

                if (FrameHashLogger.active)
                {
                    FrameHashLogger.Log(_battleRoom.SimFrame, _battleRoom.ElapsedTime, e.ToString());
                    FrameHashLogger.Finish();
                }
            }
            // The frame advances even when the step threw, so a failing input is already
            // dequeued, a failing logic message is retried next frame, and the simulation keeps
            // moving.
            curSimFrame++;
        }

        /// <summary>
        /// At a key frame the server opens a new request only when everyone answered the previous
        /// one (frame 0 always opens); it then broadcasts the gathered inputs. Until all answers
        /// arrive, isWaitKeyFrame stops the frame here and Update discards the leftover time, so
        /// the server stalls at the limit.
        /// </summary>
        void _FixedUpdateServer()
        {
            if (isKeyFrame)
            {
                if (curSimFrame == 0 || _syncPlayerList.Count == _syncAnswerList.Count)
                {
                    curReqSyncKeyFrame = curSimFrame;
                    _syncAnswerd = false;
                    _syncAnswerList.Clear();

                    if (_SendSyncKeyFrame != null)
                        _SendSyncKeyFrame(curReqSyncKeyFrame, _broadcastQueue.ToArray());
                    _broadcastQueue.Clear();
                }
            }

            if (isWaitKeyFrame) return;

            _FixedUpdateCommon();
        }

        /// <summary>
        /// A frame that is not a multiple of the frequency only causes a warning; it is still
        /// processed.
        /// </summary>
        public void RecvSyncKeyFrame(int keyFrame, long uid)
        {
            bool isKey = keyFrame % _keyFrameFreq == 0;
            if (!isKey)
            {
                MPLOG.LogWarning("SIMUATOR - Invalid keyFrame at RecvSyncKeyFrame");
            }

            if (isServer)
                _RecvSyncKeyFrame4Server(keyFrame, uid);
            else
                _RecvSyncKeyFrame4Client(keyFrame);
        }

        /// <summary>
        /// A new key frame becomes the current request, is acknowledged through the callback, and
        /// at frame 0 starts the clock. Receiving the same key frame again marks it answered,
        /// allowing one more interval. Example: request 20 allows frames up to 30; a repeat of 20
        /// allows up to 40.
        /// </summary>
        void _RecvSyncKeyFrame4Client(int keyFrame)
        {
            if (curReqSyncKeyFrame != keyFrame)
            {
                _syncAnswerd = false;
                curReqSyncKeyFrame = keyFrame;

                if (_AnswerSyncKeyFrame != null)
                    _AnswerSyncKeyFrame(keyFrame);

                if (curReqSyncKeyFrame == 0)
                    FireSimulating();
            }
            else
                _syncAnswerd = true;
        }

        void _RecvSyncKeyFrame4Server(int keyFrame, long uid)
        {
            // Answers to any frame other than the current request are ignored.
            if (keyFrame == curReqSyncKeyFrame)
            {
                _syncAnswerList.Add(uid);
                if (_syncAnswerList.Count == _syncPlayerList.Count)
                    _syncAnswerd = true;
            }
        }

        public string SaveReplay(string filename)
        {
            return SaveReplay(filename, 0);
        }
        public string SaveReplay(string filename, short mapUID)
        {            
            StringBuilder error = new StringBuilder();

            ReplayData rdata = new ReplayData();            
            {
                rdata.version = Simulator.version;
                // Rounds playing time to the nearest second before narrowing to short, e.g. 83.6
                // becomes 84.
                rdata.playTime = (short)(_battleRoom.GetLastSecPlayTime() + 0.5f);
                rdata.destroyPercent = _battleRoom.GetBreakPercent();
                rdata.lastSyncHash = _battleRoom.GetSimulatorHashValueLast();
                // Assigns the live record list itself rather than a snapshot.
                rdata.replayList = _recordMsgList;
            }

            SerializeReplay(filename, error, rdata);

            return error.ToString();
        }

        /// <summary>
        /// Overwrites the version of the supplied data with this simulator's version before
        /// writing.
        /// </summary>
        public static string SaveReplay(string filename, ReplayData rdata)
        {
            StringBuilder error = new StringBuilder();

            rdata.version = Simulator.version;

            SerializeReplay(filename, error, rdata);

            return error.ToString();
        }

        /// <summary>
        /// Writes indented JSON in UTF-8; failures are appended to error rather than thrown, so
        /// callers check the error text.
        /// </summary>
        public static void SerializeReplay(string filename, StringBuilder error, ReplayData rdata)
        {
            try
            {
                string dataString = fastJSON.JSON.ToNiceJSON(rdata, fastJSON.JSON.Parameters);
                File.WriteAllText(filename, dataString, Encoding.UTF8);
            }
            catch (Exception err)
            {
                error.AppendLine(err.ToString());
            }
        }
        /// <summary>
        /// Only the server checks for the file first; on a client a missing file surfaces as a
        /// caught exception. On any error, rdata keeps the value it came in with unless
        /// deserializing had already assigned it.
        /// </summary>
        public static string LoadReplay(bool isServer, string filename, ref ReplayData rdata)
        {
            StringBuilder error = new StringBuilder();

            if (isServer && !File.Exists(filename))
            {
                error.AppendFormat("File not found. {0}\r\n", filename);
            }
            else
            {
                try
                {
                    string fileString = LoadReplayFile(filename);
                    rdata = DeserializeReply(isServer, fileString, error);
                }
                catch (Exception err)
                {
                    error.AppendLine(err.ToString());
                }
            }

            return error.ToString();
        }

        /// <summary>
        /// Same as LoadReplay, but the text is read through NDataReader with UseMD5 set.
        /// </summary>
        public static string LoadReplayFromMD5(bool isServer, string filename, ref ReplayData rdata)
        {
            StringBuilder error = new StringBuilder();

            if (isServer && !File.Exists(filename))
            {
                error.AppendFormat("File not found. {0}\r\n", filename);
            }
            else
            {
                try
                {
                    NDataReader ndata = new NDataReader();
                    ndata.UseMD5 = true;
                    string fileString = ndata.GetFileString(filename);


                    rdata = DeserializeReply(isServer, fileString, error);
                }
                catch (Exception err)
                {
                    error.AppendLine(err.ToString());
                }
            }

            return error.ToString();
        }

        public static string LoadReplayFile(string filename)
        {
            string fileString = string.Empty;

            // FileShare.ReadWrite lets the file be read while another process still has it open
            // for writing; the reader honours a byte-order mark if present.
            using (System.IO.FileStream fs = new System.IO.FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (System.IO.StreamReader sr = new StreamReader(fs, Encoding.UTF8, true))
            {
                fileString = sr.ReadToEnd();
            }

            return fileString;
        }

        /// <summary>
        /// Rewrites assembly names inside the JSON's type references so they resolve in the running
        /// side's assembly: SimBattle on the server, Assembly-CSharp-firstpass on the client. On a
        /// parse failure it returns an empty ReplayData and appends the error.
        /// </summary>
        public static ReplayData DeserializeReply(bool isServer, string strJson, StringBuilder error)
        {
            if (isServer)
            {
                if (strJson.Contains(", Assembly-CSharp-firstpass"))
                    strJson = strJson.Replace(", Assembly-CSharp-firstpass", ", SimBattle");
            }
            else
            {
                if (strJson.Contains(", SimBattle"))
                    strJson = strJson.Replace(", SimBattle", ", Assembly-CSharp-firstpass");
            }

            ReplayData rdata = new ReplayData();

            try
            {
                rdata = fastJSON.JSON.ToObject<ReplayData>(strJson);
            }
            catch (Exception err)
            {
                error.AppendLine(err.ToString());
            }
            
            return rdata;
        }

        public override string ToString()
        {
            // Both stay -1 when the input queue is empty or missing.
            int queueNextFrame = -1;
            int queueCount = -1;

            if (_userInputQueue != null && _userInputQueue.Count > 0)
            {
                queueNextFrame = (int)_userInputQueue.Peek().frame;
                queueCount =  _userInputQueue.Count;
            }

            return string.Format("simulator F:{0}, W:{1}, Q(C:{2} F:{3})",
                curSimFrame, calcWaitKeyFrame, queueCount, queueNextFrame);
        }

        /// <summary>
        /// Applies the init message: sets the frame rate and key-frame frequency, returns counters
        /// to not-started, seeds the random source, and builds a new battle room. The room is then
        /// wired to the seeded random source, unit factory and this simulator; only the server
        /// loads map data here.
        /// </summary>
        public void msgInitData(SimInitData msg)
        {
            _fixedFrameTime = msg.fixedUpdateTime;
            _keyFrameFreq = msg.keyFrameFreq;

            _syncAnswerd = false;
            curReqSyncKeyFrame = -1;
            curSimFrame = -1;
            _deltaTime = 0f;

            if (simRandom == null)
                simRandom = new WellRandom.Random(msg.randomSeed, this);
            else
                simRandom.Seed(msg.randomSeed, this);

            // Requires SetInteropCallback to have supplied the battle viewer factory.
            ISimBattleViewer simBattleViewer = _BattleViewerCtor();

            AC.Instance.ClearAll();
            _battleRoom = new SimBattleRoom(simBattleViewer, msg.roomID, msg.chifUID, (SimBattleRoom.eType)msg.type,
                msg.totPlunderResource, msg.bonusResource, msg.isDefenseMode, msg.byPVP_BattleType, msg.siege_playtime, msg.defenseUid
                , msg.mapUniqueName,msg.possibleresourcetotal
,msg.ownrice);
            
            _battleRoom.IsSoloPlay = msg.isSoloPlay;
            _battleRoom.MapUnique = msg.mapUnique;


            //PvP MapKind
            _battleRoom.PvPMapIndex = msg.pvpMapKind;

            if (_battleRoom != null)
            {
                _battleRoom.simulator = this;
                _battleRoom.MapUnique = msg.mapUnique;

                if (_battleRoom != null)
                {
                    _battleRoom.SetDelegationFromSim(simRandom);
                    _battleRoom.InitCallback(_UnitViewerCtor);
                }
                if (isServer)
                {
                    _battleRoom.LoadMap4Server(msg.mapUnique);
                }

                _useMap = null;
                // A use-map helper is created only for that PvP battle type; it is driven through
                // the room's callback, and it is cleared for every other battle type.
                if (msg.byPVP_BattleType == (int)GameDef.E_PVP_BattleType.eUseMapBattle)
                {
                    _useMap = new BattleUseMap(_battleRoom, msg.pvpMapKind);
                    _battleRoom.CallBackUseMapUpdate = _useMap.Update;
                }

            }

            // Hash tracing is switched on or off per battle, and its first entry is the seed so
            // traces from different peers can be compared from the start.
            FrameHashLogger.active = msg.writeHashLog;
            if (msg.writeHashLog)
            {
                FrameHashLogger.SetFileName(((SimBattleRoom.eType)msg.type).ToString(), msg.chifUID, msg.defenseUid);
            }

            if (FrameHashLogger.active)
            {
                string strHashLog = string.Format("[RandomSeed : {0}]", simRandom.GetSeedValue());
                FrameHashLogger.Log(_battleRoom.SimFrame, _battleRoom.ElapsedTime, strHashLog);
            }
        }

        public void msgAfterSetting()
        {
            _battleRoom.InitAfterSetting();
        }

        /// <summary>
        /// A unit drop deploys a soldier through a new viewer; an item drop uses the item at the
        /// point. Either way the room is marked as having had a drop.
        /// </summary>
        public void msgDropUnit(long uid, int iReserveType, int kind, int level, float x, float y, bool isitem)
        {
            if (isitem == false)
            {
                _battleRoom.DeploySoldier(_UnitViewerCtor(), uid, iReserveType, kind, x, y);
            }
            else
            {
                _battleRoom.UseItem(x, y, kind, level, false, uid);
            }

            _battleRoom.SetUnitDrop(true);
        }

        /// <summary>
        /// Adds the player to the room; the server also tracks non-negative uids, once each, as
        /// players whose key-frame answers it waits for.
        /// </summary>
        public void msgAddPlayer(long uid, string name, int palacelevel, BattlePlayer.eType playertype, BattleTeam.eTeamType teamtype, int teamid, int nation, string ainame, int general_kind, List<PVP_REINFORCEMENT_INFO> ReinforcementInfo
								,
long startgold = 0,float siege_general_cooltime = 0)
        {
            _battleRoom.AddPlayer(uid, name, palacelevel, playertype, teamtype, teamid, nation, ainame, general_kind, ReinforcementInfo,startgold,siege_general_cooltime);

            if (isServer)
            {
                if (uid >= 0 && !_syncPlayerList.Contains(uid))
                {
                    _syncPlayerList.Add(uid);
                }
            }
        }
        public void msgAddBuilding(long uid, SimAddBuilding binfo, bool isPvPStartBuilding)
        {
            _battleRoom.AddBuilding(uid, _UnitViewerCtor(), binfo, isPvPStartBuilding);
        }
        public void msgAddRandomUnit(int size, int kind, int level, int createcnt)
        {
            _battleRoom.AddRandomUnit(_UnitViewerCtor, size, kind, level, createcnt);
        }
        public void msgAddRice(int size, int kind, int level)
        {
            _battleRoom.AddRice(_UnitViewerCtor, size, kind, level);
        }
        /// <summary>
        /// A uid with no player is ignored without any log entry.
        /// </summary>
        public void msgInitUnitInfo(SimUnitInfo uinfo)
        {
            BattlePlayer player = null;
            player = _battleRoom.GetPlayer(uinfo.uid);
            if (player == null)
            {
                // error
                return;
            }

            player.AddReserveUnit(GameDef.eReserveUnitType.RUT_NORMAL, uinfo.kind, uinfo.count, false);
            player.SetUnitLevel(uinfo.kind, uinfo.level);
        }

        /// <summary>
        /// Sets up the defender: beacon units whose kind is missing from the siege unit table are
        /// skipped, camp unit rates are grouped by building id, and one general is kept per
        /// building id.
        /// </summary>
        public void msgDeployDefenseUnit(List<BEACON_UNIT_INFO> bconUnitKindList, List<CAMPUNIT_INFO> campUnitList, List<CAMPGENERAL_INFO> cgenUnitList)
        {
            BattlePlayer defense = battleRoom.GetDefensePlayer();
            if (defense == null)
            {
                MPLOG.LogWarning("Defense Player == null");
                return;
            }

            // 방어측 beaconUnit
            foreach (var items in bconUnitKindList)
            {
                BaseTable.NrUnitInfo ninfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(items.i32UnitKind, BaseTable.NrUnitInfoType.SIEGE);

                if (ninfo == null)
                    continue;

                defense.AddBeaconUnit(items.Clone());
            }

            //강제 동원
            var campUnitdatas = new Dictionary<long, List<CampUnitData>>();
            foreach (var item in campUnitList)
            {
                if (!campUnitdatas.ContainsKey(item.i64rBuildID))
                    campUnitdatas.Add(item.i64rBuildID, new List<CampUnitData>());

                campUnitdatas[item.i64rBuildID].Add(new CampUnitData(item.i32rUnitKind, item.i16rRate));

            }

            var campGeneralData = new Dictionary<long, CampGeneralData>();
            foreach (var item in cgenUnitList)
            {
                var generaldata = new CampGeneralData();
                generaldata.generalkind = item.unitkind;
                // Dictionary.Add throws on a repeated building id, so each building may appear
                // only once in cgenUnitList.
                campGeneralData.Add(item.buildid, generaldata);
                
            }

            defense.SetCampUnitDatas(campUnitdatas,campGeneralData);
        }

        public void msgDefenseItem(List<ITEM_INFO> defenseitemList)
        {
            BattlePlayer defense = battleRoom.GetDefensePlayer();
            if (defense == null)
            {
                MPLOG.LogWarning("Defense Player == null");
                return;
            }

            var items = new List<ItemWorkerObject>();

            foreach (var item in defenseitemList)
            {
                var itemObject = new ItemWorkerObject(item.ItemKind, item.ItemLevel, item.ItemNum, false);
               
                items.Add(itemObject);
            }

            // Replaces the defender's item worker with one built from this list.
            defense.set_itemworker(new ItemWorker(items, battleRoom, defense));
        }

        public void msgOffenceItem(long uid, List<SimOffenceItem.OITEM> itemList)
        {
            List<ItemWorkerObject> itemObjects = new List<ItemWorkerObject>();
            List<ItemWorkerObject> supportObjects = new List<ItemWorkerObject>();

            foreach (var item in itemList)
            {
                ItemWorkerObject itemObject = new ItemWorkerObject(item.kind, item.level, item.num, item.supported);
                itemObjects.Add(itemObject);

                ItemWorkerObject supportObject = new ItemWorkerObject(item.kind, item.level, item.num, item.supported);
                supportObjects.Add(supportObject);
            }

            // The new item worker is also passed to the battle viewer.
            BattlePlayer p = battleRoom.GetPlayer(uid);
            ItemWorker itemWorker = new ItemWorker(itemObjects, battleRoom, p);
            p.set_itemworker(itemWorker);

            battleRoom.simBattleViewer.SetOffenceItems(itemWorker);
        }

        public void msgAddOffenceBeaconUnit(List<BEACON_UNIT_INFO> AddBeaconUnitInfoList)
        {
            BattlePlayer offense = battleRoom.GetOffensePlayer();
            if (offense == null)
            {
                MPLOG.LogWarning("Offense Player == null");
                return;
            }

            // Beacon attackers are added as reserve units with their level; kinds missing from the
            // siege unit table are skipped.
            foreach (var items in AddBeaconUnitInfoList)
            {
                BaseTable.NrUnitInfo ninfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(items.i32UnitKind, BaseTable.NrUnitInfoType.SIEGE);

                if (ninfo == null)
                    continue;

                offense.AddReserveUnit(GameDef.eReserveUnitType.RUT_BEACON_ATTACKER, items.i32UnitKind, items.i32UnitCount, false);
                offense.SetUnitLevel(items.i32UnitKind, items.i32UnitLevel);
            }
        }

        public void msgAggro(long uid, short id, int aggroCnt)
        {
            _battleRoom.AddAggro(uid, id, aggroCnt);
        }

        public void msgUseItem(long uid, bool isSupported, int kind, int level,float x, float y)
        {
            _battleRoom.UseItem(x, y, kind, level, isSupported, uid);
        }

        public void msgUseItemWithoutRealItem(long uid, float x, float y, int itemKind, int level)
        {
            _battleRoom.UseItemWithoutRealItem(x, y, itemKind, level, uid);
        }

        public void msgUseMagic(int unitID, int magicNum, float magicPosX, float magicPosY, int targetID)
        {
            _battleRoom.UseMagic(unitID, magicNum, magicPosX, magicPosY, targetID);
        }

        public void msgUseSmartPing(long iUID, int iType, float fSmartPingPosX, float fSmartPingPosY)
        {
            _battleRoom.UseSmartPing(iUID, iType, fSmartPingPosX, fSmartPingPosY);
        }

        public void msgUnitCall(int unitID)
        {
            _battleRoom.UseCall(unitID);
        }

        public void msgUpgradeUnit(int buildingID, int techkind)
        {
            _battleRoom.UpgradeStart(buildingID, techkind);
        }

        public void AddWaitUnit(long buildingID, int unitkind, int unitcount, long hostID)
        {
            _battleRoom.AddWaitUnit(buildingID, unitkind, unitcount, hostID);
        }

        public void RemoveWaitUnit(long buildingID, int _index, int unitcount)
        {
            _battleRoom.RemoveWaitUnit(buildingID, _index, unitcount);
        }

        public void BuildCancel(long buildingID)
        {
            // The id is narrowed to short, so only values from -32768 to 32767 keep their meaning.
            _battleRoom.BuildCancel((short)buildingID);
        }

        public void BuildRemove(SimMsgBuildRemove info)
        {
            // Type 0 removes, type 1 cancels a removal; any other type is ignored.
            switch (info.type)
            {
                case 0:
                    _battleRoom.BuildRemove(info);
                    break;
                case 1:
                    _battleRoom.BuildRemoveCancel(info);
                    break;
            }            
        }

        public void TechCancel(long buildingID, int techkind)
        {
            _battleRoom.TechCancel((short)buildingID, techkind);
        }


        public void msgCampAttackOrder(int unitID)
        {
            _battleRoom.CampAttackOrder(unitID);
        }

        public void MsgGeneralUnitProbability(long OwnerID, int generalkind, int UnitKind, Int16 Rate)
        {
            _battleRoom.GeneralUnitProbability(OwnerID, generalkind, UnitKind, Rate);
        }
        public void MsgChangeBuildingTeam(long OwnerID, long ChangeID, int _Kind, int X, int Y)
        {
            _battleRoom.MsgChangeBuildingTeam(OwnerID, ChangeID, _Kind, X, Y);
        }
        public void MsgChangeUnitTeam(long OwnerID, long ChangeID)
        {
            _battleRoom.MsgChangeUnitTeam(OwnerID, ChangeID);
        }

        public void msgBattleRefill(long uid)
        {
            _battleRoom.UnitDropRefill(uid);
        }

        public void msgBattleAngle(int unitID, float angle)
        {
            {
                _battleRoom.SetBattleAngle(unitID, angle);
                // Angle changes are also written to the frame-hash trace.
                if (FrameHashLogger.active)
                {
                    string strHashLog = string.Format("[msgBattleAngle : {0} {1}]", unitID, angle);
                    FrameHashLogger.Log(_battleRoom.SIMFRAME, _battleRoom.ELAPSEDTIME, strHashLog);
                }
            }
        }

        public void msgUnitTargeting(int unitID, int selUnitID, float x, float y)
        {
            _battleRoom.UnitTargeting(unitID, selUnitID, x, y);
        }

        /// <summary>
        /// Sets the last frame. isEndSim turns true once the counter reaches it, which stops battle
        /// stepping and rejects later timed messages.
        /// </summary>
        public void msgEndSimulate(int frame)
        {
            _endSimFrame = frame;
        }

        public void msgInitQuestUnitInfo(SimQuestUnitInfo uinfo)
        {
            BattlePlayer player = null;
            player = _battleRoom.GetPlayer(uinfo.uid);
            if (player == null)
            {
                // error
                return;
            }

            player.AddReserveUnit(GameDef.eReserveUnitType.RUT_QUEST, uinfo.kind, uinfo.count, true);
            player.SetUnitLevel(uinfo.kind, uinfo.level);
        }

        public void msgQuestDropUnit(long uid, int kind, int level, float x, float y, bool isitem, bool isChangeDropLimit,bool isDropUnit)
        {
            // Unit drops deploy a quest soldier; item drops use the item, always passing true for
            // the supported flag.
            if (isitem == false)
            {
                _battleRoom.DeployQuestSoldier(_UnitViewerCtor(), uid, kind, x, y, isChangeDropLimit, isDropUnit);
            }
            else
            {
                _battleRoom.UseItem(x, y, kind, level, true, uid);
            }
        }

        public void msgResetReadyWaitTime(int frame)
        {
            if (isSimulateMode == false) return;
            _battleRoom.ResetReadyWaitTime();
        }

        public void msgCreateSoldier(long uid, int kind, int level, float x, float y, bool isQuestDescriptionUnit, bool isPvPCreate)
        {
            // A PvP-created unit also takes up unit space for its owner.
            _battleRoom.CreateUnit(uid, kind, level, x, y, isQuestDescriptionUnit, null);
            if (isPvPCreate)
            {
                _battleRoom.AddUnitSpace(uid, kind);
            }
        }

        public void msgSetBuildingHP(long uid, int kind, int hp)
        {
            _battleRoom.msgSetBuildingHP(uid, kind, hp);
        }

        public void msgCreateQuestDescriptionSoldier(long uid, int kind, int level, float x, float y, float angle)
        {
            _battleRoom.CreateQuestDescriptionSoldier(uid, kind, level, x, y, angle);
        }

        public void msgShowMeTheMoney(long uid, int gold)
        {
            // The player is fetched without a null check.
            BattlePlayer _player = _battleRoom.GetPlayer(uid);
            _player.AddAmount(gold);
        }

        public void msgCreateSoldierWithDeploy(long uid, int kind, int level, float x, float y)
        {
            _battleRoom.CreateSoldierWithDeploy(uid, kind, level, x, y);
        }

        public void msgDropLimitCharge(long uid)
        {
            _battleRoom.DropLimitCharge(uid);
        }

        public void msgUnitKill(long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isDieShow)
        {
            _battleRoom.UnitKill(uid, unittypes, x, y, range, unitName, isDieShow);
        }
        
        public void msgSuperUnit(long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isSuperUnit)
        {
            _battleRoom.SetSuperUnit(uid, unittypes, x, y, range, unitName, isSuperUnit);
        }

        public void msgDescriptionEnd(int descriptionUnitID, bool allUnitEnd)
        {
            _battleRoom.DescriptionEnd(descriptionUnitID, allUnitEnd);
        }
        public void msgUnitAnimation(int DescriptionUnitID, int AniState, bool AllUnitEnd)
        {
            _battleRoom.UnitAnimation(DescriptionUnitID, AniState, AllUnitEnd);
        }
        public void msgUnitLookAt(int DescriptionUnitID, float angle, bool AllUnitLookAt)
        {
            _battleRoom.UnitLookAt(DescriptionUnitID, angle, AllUnitLookAt);
        }
        public void msgUnitMoveTo(int UnitID, int Point_x, int Point_y, float speed, bool AllUnitMove,int DistanceX,int DistanceY)
        {
            _battleRoom.UnitMoveTo(UnitID, Point_x, Point_y, speed, AllUnitMove,DistanceX,DistanceY);
        }
        public void msgUnitStop(int UnitID, bool AllUnitMove)
        {
            _battleRoom.UnitStop(UnitID, AllUnitMove);
        }
        public void msgDbgPerformance(int testTime)
        {
            _battleRoom.DbgPerformance(testTime);
        }

        /// <summary>
        /// Enabling shows a localized notice naming the player and hands control to the CPU mode
        /// named by the string; disabling only clears the flag.
        /// </summary>
        public void msgCPUMode(long uid, bool iscpumode)
        {
            BattlePlayer player = _battleRoom.GetPlayer(uid);
            if (player == null)
                return;

            if (iscpumode)
            {
                string msg1 = NTextManager.Instance.GetText("PvP", "659", string.Empty);
                string msg = string.Empty;
                NkUtil.TextRePlaceParam(ref msg, msg1, "param", player.NickName);

                _battleRoom.simBattleViewer.SetSystemMessage(msg, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000, uid);

                player.SetCPUMode("pvpcpu");
            }
            else
            {
                player.cpuMode = false;
            }
        }

        public void msgGMCommand(int commandidx)
        {
            // Handles three commands: defeat every defense player, set Unity's global
            // Time.timeScale to 4 (which speeds up all scaled time, including the delta callers
            // may pass to Update), or grant money. Any other index does nothing.
            if (commandidx == (int)GameDef.PVP_COMMAND_TYPE.PCT_EXTERMINATION)
            {
                BattleTeam _team = _battleRoom.GetTeam((int)BattleTeam.eTeamType.Defense);
                List<BattlePlayer> _player = _team.playerList;
                if (_player.Count > 0)
                {
                    for (int i = 0; i < _player.Count; i++)
                    {
                        _battleRoom.DbgDefeat(_player[i].uid);
                    }
                }
            }
            else if (commandidx == (int)GameDef.PVP_COMMAND_TYPE.PCT_HIGHSPEED)
            {
                Time.timeScale = 4.0f;
            }
            else if (commandidx == (int)GameDef.PVP_COMMAND_TYPE.PCT_SHOWMETHEMONEY)
            {
                _battleRoom.DbgMoney();
            }
        }

        /// <summary>
        /// Reseeds the existing generator rather than replacing it, so the battle room's reference
        /// stays valid.
        /// </summary>
        public void msgSetRandomSeed(int seed)
        {
            if (simRandom == null)
                simRandom = new WellRandom.Random(seed, this);
            else
                simRandom.Seed(seed, this);
        }

        /// <summary>
        /// The viewer is notified first, then the player is defeated.
        /// </summary>
        public void msgPlunderDisconnect(long uid)
        {
            _battleRoom.simBattleViewer.PlunderDisconnectEvent(uid);
            _battleRoom.PlayerDefeat(uid);
        }

        public void msgPlunderDropout(long uid)
        {
            _battleRoom.simBattleViewer.PlunderDropOutEvent(uid);
            _battleRoom.PlayerDefeat(uid);
        }

        /// <summary>
        /// Uid 0 shows a room-wide notice and leaves the room; a positive uid shows a notice naming
        /// that player and reports its hash failure. Negative uids are ignored.
        /// </summary>
        public void msgHashkeyFailed(long uid)
        {
            if (uid == 0)
            {
                string msg1 = NTextManager.Instance.GetText("PvP", "660", string.Empty);
                _battleRoom.simBattleViewer.SetSystemMessage(msg1, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000, uid);

                _battleRoom.simBattleViewer.OutRoomHashKeyFailed();
            }
            else if (uid > 0)
            {
                BattlePlayer player = _battleRoom.GetPlayer(uid);
                string msg1 = NTextManager.Instance.GetText("PvP", "661", string.Empty);
                string msg = string.Empty;
                NkUtil.TextRePlaceParam(ref msg, msg1, "param", player.NickName);

                _battleRoom.simBattleViewer.SetSystemMessage(msg, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000, uid);
                _battleRoom.simBattleViewer.OutRoomHashKeyFailed(uid);
            }
        }

        public void msgSiegeGMCommand(long targetUID, int type, int value)
        {
            // Only type 1 is handled: it starts the battle and destroys the other buildings for
            // the target; value is not read.
            if (type == 1)
            {
                _battleRoom.StartBattle();
                _battleRoom.DbgKillOtherBuildingAll(targetUID);
            }
        }

        public void msgCheatCommand(long targetUID, int notify, int cheatKind, string cheatValue, int cheatSetOptionIdx, int costType, int costValue, int useCount)
        {
            // Passes every cheat argument through to the room's cheat handler unchanged.
            _battleRoom.battleCheat.UseCheat(targetUID, notify, cheatKind, cheatValue, cheatSetOptionIdx, costType, costValue, useCount);
        }

        public void msgSiegeGuildStartBattle()
        {
            _battleRoom.SiegeGuildStartBattle();
        }
    }
}
