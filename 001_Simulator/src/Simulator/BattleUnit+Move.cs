/*
 * Handles movement callbacks and state changes for a unit. CallBackMove switches active states to
 * Move and arms callBackStopChance. CallBackStop uses that flag once per move in RTS to retry
 * pathing toward the destination when the agent reports a block, and otherwise idles the unit.
 * Stop clears every destination and returns the unit to Idle, and the gate methods put gate units
 * into Attack state with their opening visuals.
 */
namespace Simulator
{
    public partial class BattleUnit
    {
        public void CallBackMove()
        {
            // States ordered below Idle, and dead units, ignore move callbacks.
            if (State < BattleUnit.eState.Idle || GameDef.IsTargetDead(this))
                return;

            if (this.State == BattleUnit.eState.Idle || this.State == BattleUnit.eState.Move ||
                this.State == BattleUnit.eState.Attack || this.State == BattleUnit.eState.AttackMove)
            {
                this.State = BattleUnit.eState.Move;
                this.simViewer.Move();

                // This arms one re-path retry, which CallBackStop uses up.
                this.callBackStopChance = true;
            }
        }

        public void CallBackStop()
        {
            // While a live unit pulls this one, stop callbacks are ignored.
            if (GameDef.IsTargetLive(pullTarget))
                return;

            if (this.State == BattleUnit.eState.Idle || this.State == BattleUnit.eState.Move)
            {
                // While rally path points remain and the agent has no path, the stop is skipped.
                if (this.rpPath.Count > 0 && agent.hasPath == false)
                    return;

                NavMeshPlus.Plugin.GridCell gridCell = this.battleRoom.NavService.GetCell(this.movePoint);

                // The re-path needs RTS, a movable unit, a valid cell at movePoint with weight
                // None that the agent reports as blocked, an active path and an unused retry.
                if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS && !this.NonMove && gridCell != null &&
                    this.callBackStopChance && this.movePoint != UnityEngine.Vector3.zero &&
                    this.agent.hasPath && this.agent.CheckBlock(gridCell, agent, 0) && gridCell.weight == (byte)GameDef.eWeight.None)
                {
                    float distance = NkUtil.Distance2DFromVec3(this.movePoint, this.Pos);
                    // Farther than 1 from movePoint, the unit re-paths to targetPos, or to
                    // movePoint when targetPos is zero. pos is captured first because Stop zeroes
                    // both.
                    if (distance > 1f)
                    {
                        UnityEngine.Vector3 pos = this.movePoint;
                        if (this.targetPos != UnityEngine.Vector3.zero)
                            pos = this.targetPos;

                        this.callBackStopChance = false;
                        this.Stop();
                        this.RequestPathFind(pos);
                    }
                    else
                    {
                        this.callBackStopChance = false;
                        ResetCallSoldier();
                        this.Stop();
                    }
                }
                else
                {
                    this.callBackStopChance = false;
                    ResetCallSoldier();
                    this.Stop();
                }
            }
            else if (this.Casting && this.State == BattleUnit.eState.Casting)
            {
                // A cancelable cast is stopped and forceSkillFinish is set 1 s ahead. The cancel
                // flag is reset either way.
                if (callBackStopSkillCancel)
                {
                    ResetCallSoldier();
                    this.Stop();
                    this.Casting = false;
                    forceSkillFinish = elapsedTime + 1f;
                }

                callBackStopSkillCancel = false;
            }
        }

        public void Resume()
        {
            if (Dead)
                return;
            // The agent resumes only when it reports a next path point.
            if (agent.CheckNextPath())
                agent.Resume();
        }

        public void Stop()
        {
            if (Dead)
                return;

            // Destinations are cleared even for states below Idle, which then return before
            // logging and agent changes.
            this.targetPos = UnityEngine.Vector3.zero;
            this.movePoint = UnityEngine.Vector3.zero;
            this.requestPos = UnityEngine.Vector3.zero;

            if (this.State < BattleUnit.eState.Idle)
                return;

            if (this.battleRoom.simulator.FrameHashLogger.active)
            {
                string log1 = string.Format("[Stop: {0}{1}.{2} ]", this.curPlayer.NickName, this.ID, this.Info.Name);
                this.battleRoom.simulator.FrameHashLogger.Log(this.battleRoom.SIMFRAME, this.battleRoom.ELAPSEDTIME, log1);
            }

            this.lastStopTime = this.elapsedTime;
            this.rpPath.Clear();
            this.agent.Stop();
            this.simViewer.Stop();
            this.State = BattleUnit.eState.Idle;
        }

        public void OpenGate()
        {
            if (Dead)
                return;

            // Gate units open by entering Attack state. The tutorial open-gate check runs here
            // only, and SiegeTowerOpenGate shows range 3 instead.
            this.State = BattleUnit.eState.Attack;
            this.simViewer.OpenGate();
            this.simViewer.ShowRange(true);
            this.simViewer.PlayAudio(false, "CHAR/sfx_ladder_dooropen", true, 1);
            this.simViewer.DoTutorialOpenGateCheck();
        }

        public void SiegeTowerOpenGate()
        {
            if (Dead)
                return;

            State = BattleUnit.eState.Attack;
            simViewer.OpenGate();
            simViewer.ShowRange(3.0f);
            simViewer.PlayAudio(false, "CHAR/sfx_ladder_dooropen", true, 1);
        }
    }
}
