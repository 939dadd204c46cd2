/*
 * Moves a unit that belongs to a camp building through a state machine, with Execute taking one
 * step at most every half second. The unit first walks to its slot beside the camp. It then
 * disappears, climbs to a random wall-floor cell near the camp (units of kind 1005), or idles by
 * drifting back to its slot. The walking and waiting states watch the camp's cell through
 * check_camp_moved and send the unit back to the walk-to-camp step when the camp relocates.
 * Execute returns false once the camp is gone or the unit is removed on arrival.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;
using System;
using BaseTable;
using System.Collections.Generic;

public class TerritoryAIBelongCamp : TerritoryAIOrder
{
    private enum eState
    {
        STATE_INITALIZE = 0,
        STATE_INITIALZE_MOVEOTO_CAMP,
        STATE_MOVETO_CAMP,
        STATE_ARRIVED_CAMP,
        STATE_INITIALIZE_MOVETO_WALLFLOOR,
        STATE_MOVETO_WALLFLOOR,
        STATE_INITALIZE_WALLFLOOR_IDLE,
        STATE_WALLFLOOR_IDLE,
        STATE_INITALIZE_IDLE,
        STATE_IDLE
    }

    /// <summary>
    /// Each Execute runs one case, so a transition set here takes effect on the next throttled
    /// call.
    /// </summary>
    private eState state;
    /// <summary>
    /// Time of the last step. Because it starts at zero, the first step runs once Time.time reaches
    /// the interval.
    /// </summary>
    private float _start;

    /// <summary>
    /// Recorded in the first state and refreshed by check_camp_moved when the camp changes cell.
    /// </summary>
    private int camp_x, camp_y;                     // 포대 위치
    private float camp_moveto_x, camp_moveto_y;     // 포대 근처로 이동하는 좌표

    /// <summary>
    /// Zero on both axes means no roaming target is set.
    /// </summary>
    private float idle_dest_x, idle_dest_y;  // 배회 좌표
    private float idle_update_time;

    private Vector3 wallfloor_dest = new Vector3();

    public TerritoryAIBelongCamp(CTerritoryUnit unit, float interval)
    {
        hr = unit;
        // Stepping is fixed at 0.5 seconds whatever interval is passed in.
        _interval = 0.5f;
        state = eState.STATE_INITALIZE;
    }

    public override bool Execute(IActiveStateContainer asc)
    {
        float curTime = Time.time;

        if (curTime < _start + _interval)
            return true;
        _start = curTime;

        CTerritoryBuilding camp = hr.GetCamp();
        // With no camp there is nothing to follow, so the order reports false.
        if (camp == null)
        {
            return false;
        }

        switch (state)
        {
            case eState.STATE_INITALIZE:
                {
                    camp_x = camp.cell.X;
                    camp_y = camp.cell.Y;

                    if (hr.IsMoveCamp())
                    {
                        state = eState.STATE_INITIALZE_MOVEOTO_CAMP;
                    }
                    else if (hr.Kind == 1005)
                    {
                        MOVETO_WALLFLOOR();
                    }
                    else
                    {
                        state = eState.STATE_INITALIZE_IDLE;
                    }
                    break;
                }
            case eState.STATE_INITIALZE_MOVEOTO_CAMP:
                {
                    // Re-read the slot each time this state is entered, since the camp may have
                    // moved.
                    camp.GetCampUnitPos(out camp_moveto_x, out camp_moveto_y, hr);

                    // Stop the current path before issuing the new one.
                    hr.baseObj.Stop();
                    hr.MoveTo(new Vector3(camp_moveto_x, hr.baseObj.Pos.y, camp_moveto_y), true);
                    state = eState.STATE_MOVETO_CAMP;
                    break;
                }
            case eState.STATE_MOVETO_CAMP:
                {
                    if (check_camp_moved())
                    {
                        state = eState.STATE_INITIALZE_MOVEOTO_CAMP;
                    }
                    else if (isarrived(camp_moveto_x, camp_moveto_y))
                    {
                        state = eState.STATE_ARRIVED_CAMP;
                    }
                    break;
                }
            case eState.STATE_ARRIVED_CAMP:
                {
                    NrTSingleton<QuestManager>.Instance.TutorialInfo.UpdateCheckUnit();

                    if (hr.IsDisappearArriveCamp())
                    {
                        // Removal order: destroy the unit, drop it from the camp's list, clear its
                        // camp link, then end this order.
                        hr.Destroy();

                        camp.GetCampData().Remove(hr);
                        hr.ResetCamp();

                        return false;
                    }

                    if (hr.Kind == 1005)
                    {
                        MOVETO_WALLFLOOR();
                    }
                    else
                    {
                        state = eState.STATE_INITALIZE_IDLE;
                    }

                    break;
                }
            case eState.STATE_INITIALIZE_MOVETO_WALLFLOOR:
                {
                    // Counts this unit as heading to the wall floor. The failed-sample, camp-moved
                    // and arrival exits below each decrement it.
                    NrTSingleton<TerritoryMap>.Instance.IncreaseMoveUnit();

                    NrUnitInfo campInfo = NrTSingleton<TableUnitInfo>.Instance.Get(camp.kind, NrUnitInfoType.SIEGE);
                    MapCell cell;
                    // Retries random wall-floor cells within the camp's maximum attack range until
                    // one is not blocked. A null result stops the search.
                    do
                    {
                        cell = NrTSingleton<TerritoryMap>.Instance.FindRandomWallFloor(camp.cell.X, camp.cell.Y, campInfo.AttackRangeMax);
                        if (cell == null)
                            break;
                    } while (cell.IsATB(MapCell.eCELLATB.ATB_BLOCK));

                    if (cell != null)
                    {
                        NavMeshHit hitInfo;
                        // Samples the navmesh within 3 units of the cell centre (cell plus 0.5) at
                        // height 2, limited to the Jump layer, and walks to the snapped point.
                        if (NavMesh.SamplePosition(new Vector3(cell.X + 0.5f, 2f, cell.Y + 0.5f), out hitInfo, 3f, 1 << NavMesh.GetNavMeshLayerFromName("Jump")))
                        {
                            wallfloor_dest = hitInfo.position;
                            hr.MoveTo(wallfloor_dest, true);

                            state = eState.STATE_MOVETO_WALLFLOOR;
                        }
                        else
                        {
                            state = eState.STATE_INITALIZE_IDLE;
                            NrTSingleton<TerritoryMap>.Instance.DecreaseMoveUnit();
                        }
                    }
                    else
                    {
                        state = eState.STATE_INITALIZE_IDLE;
                    }

                    break;
                }
            case eState.STATE_MOVETO_WALLFLOOR:
                {
                    if (check_camp_moved())
                    {
                        state = eState.STATE_INITIALZE_MOVEOTO_CAMP;
                        NrTSingleton<TerritoryMap>.Instance.DecreaseMoveUnit();
                    }
                    else if (isarrived(wallfloor_dest.x, wallfloor_dest.z))
                    {
                        state = eState.STATE_INITALIZE_WALLFLOOR_IDLE;
                        hr.baseObj.LookOut();

                        NrTSingleton<TerritoryMap>.Instance.DecreaseMoveUnit();
                    }
                    break;
                }
            case eState.STATE_INITALIZE_WALLFLOOR_IDLE:
                {
                    // Pass-through state, so settling on the wall floor takes one extra step.
                    state = eState.STATE_WALLFLOOR_IDLE;
                    break;
                }
            case eState.STATE_WALLFLOOR_IDLE:
                {
                    if (check_camp_moved())
                    {
                        state = eState.STATE_INITIALZE_MOVEOTO_CAMP;
                    }
                    break;
                }
            case eState.STATE_INITALIZE_IDLE:
                {
                    idle_dest_x = 0;
                    idle_dest_y = 0;

                    // A random 0–1 s delay so that units start idling out of step with each other.
                    idle_update_time = curTime + UnityEngine.Random.Range(0.0f, 1.0f);
                    state = eState.STATE_IDLE;
                    break;
                }
            case eState.STATE_IDLE:
                {
                    if (check_camp_moved())
                    {
                        state = eState.STATE_INITIALZE_MOVEOTO_CAMP;
                    }
                    else
                    {
                        if (idle_update_time < curTime)
                        {
                            // Idle targets are re-evaluated every 4–7 seconds.
                            idle_update_time = curTime + UnityEngine.Random.Range(4.0f, 7.0f);

                            // Clear a reached target so that a new slot position is fetched below.
                            if (idle_dest_x != 0 && idle_dest_y != 0)
                            {
                                if (isarrived(idle_dest_x, idle_dest_y))
                                {
                                    idle_dest_x = 0;
                                    idle_dest_y = 0;
                                }
                            }

                            if (idle_dest_x == 0 && idle_dest_y == 0)
                            {
                                float dest_x, dest_y;
                                bool isGo = true;

                                camp.GetCampUnitPos(out dest_x, out dest_y, hr);

                                float tempX = hr.baseObj.Pos.x - dest_x;
                                float tempY = hr.baseObj.Pos.z - dest_y;
                                float distance = (float)Math.Sqrt(tempX * tempX + tempY * tempY);

                                // Skip the move when already within 1 unit of the slot. For
                                // example, offsets of 0.6 and 0.8 give a distance of 1.0, so the
                                // unit stays put.
                                if (distance <= 1f)
                                {
                                    isGo = false;
                                }

                                if (isGo)
                                {
                                    idle_dest_x = dest_x;
                                    idle_dest_y = dest_y;

                                    hr.baseObj.Stop();
                                    hr.MoveTo(new Vector3(idle_dest_x, hr.baseObj.Pos.y, idle_dest_y), true);
                                }
                            }
                        }
                    }
                    break;
                }
        }

        return true;
    }

    private void MOVETO_WALLFLOOR()
    {
        state = eState.STATE_INITIALIZE_MOVETO_WALLFLOOR;
    }

    /// <summary>
    /// Treats a stopped unit as arrived even if it is short of the goal. Otherwise it needs to be
    /// within 0.1 units; offsets of 0.06 and 0.08 give exactly 0.1 and count as arrived.
    /// </summary>
    private bool isarrived(float dest_x, float dest_y)
    {
        if (hr.baseObj.IsMoving() == false)
        {
            return true;
        }

        float tempX = hr.baseObj.Pos.x - dest_x;
        float tempY = hr.baseObj.Pos.z - dest_y;
        float distance = (float)Math.Sqrt(tempX * tempX + tempY * tempY);
        if (distance <= 0.1f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports each camp move only once, because it stores the new cell before returning true.
    /// </summary>
    private bool check_camp_moved()
    {
        CTerritoryBuilding camp = hr.GetCamp();
        if (camp_x != camp.cell.X || camp_y != camp.cell.Y)
        {
            camp_x = camp.cell.X;
            camp_y = camp.cell.Y;
            return true;
        }

        return false;
    }
}
