/*
 * Runs a unit's production side in PvP and RTS battles: team fog-of-war counters, periodic stat
 * growth over time, a queue of units and techs waiting to be built, and the timed states that turn
 * the queue head into a spawned unit. AddWaitUnit charges the player and appends an entry; each
 * logic tick MakeUnit_Ai_Execute counts down barrack_makeUnitTime and, at most every half second,
 * runs whichever state method Barrack_AiUpdate holds. Barrack_State_Idle takes the head entry,
 * reserves space or starts an upgrade, sets the timer and switches to Barrack_State_Making. When
 * the timer runs out, Making spawns the unit, removes one from the head without a refund and
 * switches back to Idle.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ValtaNix;

using NavMeshPlus.Plugin;

using BaseTable;

namespace Simulator
{
	public partial class BattleUnit
	{
		#region aps
		/// <summary>
		/// Pulls this unit toward a live pullTarget by logicDeltaTime * pullPower along the unit
		/// vector between the two centres. For example, pullPower 4 and a 0.1 s tick move it 0.4
		/// units. The agent may adjust the point toward the target before the unit is warped there.
		/// </summary>
		public void CheckPullOption()
		{
			if( GameDef.IsTargetLive( pullTarget ) )
			{
				Vector3 dist = pullTarget.CenterPos - CenterPos;
				dist = dist.normalized;
				float pullDelta = logicDeltaTime * pullPower;
				dist *= pullDelta;
				dist = dist + Pos;

				dist = agent.AdjustPosition( dist, pullTarget.CenterPos );

				agent.Warp( dist );
            }
        }
		#endregion
		#region useage
		/// <summary>
		/// Adds one team's sight around a grid cell. The centre, radius and team are stored in the
		/// checkFog* fields so SubtractFogSight can undo exactly the same cells later. checkAddFog
		/// blocks a second add until the matching subtract, so a second call with new coordinates
		/// is ignored.
		/// </summary>
		public void AddFogSight( int coordX, int coordY, int _sight, int _teamID )
		{
			if( battleRoom.BattleType == SimBattleRoom.eBattleType.RTS )
			{
				if ((_sight <= 0) || (coordX < 0) || (coordY < 0))
					return;
				if (checkAddFog)
				{
                    return ;
				}

                checkAddFog = true;
                checkFogCoodX = coordX;
                checkFogCoodY = coordY;
                checkFogSight = _sight;
                checkTeamID = _teamID;

                // c and k are 0-based indices into the precomputed mask for this radius, while l
                // and m are map cells. The loops run from -sight to sight-1, so sight 2 at (10,10)
                // visits x and y from 8 to 11.
                int i, j, c, k, l, m;
                List<short[,]> teamSight = battleRoom.GetTeamSight();
                List<bool[,]> teamExploreSight = battleRoom.GetTeamExploreSight();
                List<bool[,]> sightTable = battleRoom.GetSightTable();
                Vector3 current = new Vector3(checkFogCoodX, 0, checkFogCoodY);

                int mapSize = battleRoom.NavService.GetSize();
                for (i = -checkFogSight, c = 0; i < checkFogSight; ++i, ++c)
                {
                    for (j = -checkFogSight, k = 0; j < checkFogSight; ++j, ++k)
                    {
                        bool isInSight = false;
                        l = checkFogCoodX + i;
                        m = checkFogCoodY + j;

						// 맵밖이면  조건 추가
						if( l < 0 || l >= mapSize || m < 0 || m >= mapSize )
						{
							continue;
						}

						// A precomputed mask is used only when the table has an entry at index
						// checkFogSight. Otherwise the code falls back to a 2D distance test
						// against the radius.
						if (sightTable.Count > checkFogSight)
						{
							if (sightTable[checkFogSight][c, k])
								isInSight = true;
						}
						else
						{
                            Vector3 dest = new Vector3(l, 0, m);
                            if (NkUtil.Distance2DFromVec3(dest, current) <= checkFogSight)
								isInSight = true;
                        }

						if (isInSight)
						{
                            // Sight is a per-cell counter, so units whose sight overlaps stack up,
                            // and a cell stays visible until every one has been subtracted. The
                            // explored flag is only ever set to true here.
                            teamSight[checkTeamID][l, m]++;
							teamExploreSight[checkTeamID][l, m] = true;
						}

					}
                }
            }
		}

		/// <summary>
		/// Reverses the last AddFogSight using the stored centre, radius and team, not fresh
		/// arguments, so the same cells are decremented after the unit has moved. Counters never
		/// drop below zero, and explored flags are left as they are.
		/// </summary>
		public void SubtractFogSight()
		{
			if( battleRoom.BattleType == SimBattleRoom.eBattleType.RTS )
			{
				if ((checkFogSight <= 0) || (checkFogCoodX < 0) || (checkFogCoodY < 0))
					return;

				if (!checkAddFog)
				{
                    return ;
				}

                checkAddFog = false;

                int i, j, c, k, l, m;
                List<short[,]> teamSight = battleRoom.GetTeamSight();
                List<bool[,]> sightTable = battleRoom.GetSightTable();
                Vector3 dest = new Vector3(checkFogCoodX, 0, checkFogCoodY);

				int mapSize = battleRoom.NavService.GetSize();

				for (i = -checkFogSight, c = 0; i < checkFogSight; ++i, ++c)
                {
                    for (j = -checkFogSight, k = 0; j < checkFogSight; ++j, ++k)
                    {
                        bool _isInSight = false;
                        l = checkFogCoodX + i;
                        m = checkFogCoodY + j;

						// 맵밖이면  조건 추가
						if( l < 0 || l >= mapSize || m < 0 || m >= mapSize )
						{
							continue;
						}

						if (sightTable.Count > checkFogSight)
						{
							if (sightTable[checkFogSight][c, k])
								_isInSight = true;
						}
						else
						{
							Vector3 current = new Vector3(l, 0, m);
							if (NkUtil.Distance2DFromVec3(current, dest) <= checkFogSight)
								_isInSight = true;
						}

						if (_isInSight)
						{
							if (teamSight[checkTeamID][l, m] > 0)
							{
                            teamSight[checkTeamID][l, m]--;
							}
						}

					}
                }
            }
		}
		#endregion

		#region pvp manufacture
		/// <summary>
		/// Applies PvP stat growth once per interval after TablePvpTimeStat.rts_elapsedTime.
		/// timeStatStack holds how many intervals have already been applied, so only new intervals
		/// add stats.
		/// </summary>
		public void UpdateTimeStat()
		{
			if( battleRoom.Type != SimBattleRoom.eType.PVP )
				return;

			if (nrPvpTimeStat == null)
				return;

			if( SyncData.IsT1OverT2(lastTimeStatTime, elapsedTime) )
				return;

			// The next check is held back until a second after this one.
			lastTimeStatTime = elapsedTime + 1f; // *계산상 오류가 존재하여 1초정도 늦게 APPLY후 다시 검사

            float elapsedtime = elapsedTime - BaseTable.TablePvpTimeStat.rts_elapsedTime;
			if (elapsedtime < 0)
				return ;

            // The first interval counts as soon as the start time is reached. For example, a start
            // of 60, an interval of 30 and elapsed 125 give 65 / 30 = 2, plus 1, so iCnt is 3.
            // With timeStatStack at 1, applyCnt is 2.
            int iCnt = (int)(elapsedtime / BaseTable.TablePvpTimeStat.rts_intervalTime) + 1;
			if (timeStatStack >= iCnt)
				return;

			int applyCnt = iCnt - timeStatStack;
			timeStatStack = iCnt;

			for (int i = 0; i < nrPvpTimeStat.stat_type.Length; ++i)
			{
				switch (nrPvpTimeStat.stat_type[i])
				{
					case NrPvpTimeStat.eParamType.AP_ADD:
						AttackPower += (int)(nrPvpTimeStat.stat_value[i].value * applyCnt);
						break;
					case NrPvpTimeStat.eParamType.HP_ADD:
						// HP rises with MaxHP, so the unit keeps its lost HP and does not get a
						// full heal.
						MaxHP += (int)(nrPvpTimeStat.stat_value[i].value * applyCnt);
						HP += (int)(nrPvpTimeStat.stat_value[i].value * applyCnt);
						break;
				}
			}
		}

		#region waitlist
		public List<WaitUnitInfo> GetWaitList()
		{
			return waitlist;
		}

		/// <summary>
		/// Queues unitcount units or one tech of the given kind, charging the player straight away
		/// and adding the build time to totalwaittime. Each call appends a new entry, so one kind
		/// can appear in several entries.
		/// </summary>
		public void AddWaitUnit(int unitkind, int unitcount, long hostID)
		{
			// When nothing is left to build, stale zero-count entries are dropped and the running
			// wait time is restarted from zero.
			if (GetWaitUnitTotalCount() <= 0)
			{
				RemoveAllWaitUnit();
				totalwaittime = 0.0f;
			}

			float currentmakeTime = 0.0f;
			int cost = 0;
			int unitspace = 0;

			BaseTable.NrPvPMakeUnitInfo pvpmakeinfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(unitkind, battleRoom.Type);
			// No make entry means the kind is treated as a tech. Its cost and time come from the
			// tech row, and its space is the sum of the Space of every MAKE_UNIT unit it produces.
			if (pvpmakeinfo == null)
			{
				BaseTable.NrPvpTech pvpTechInfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(unitkind, battleRoom.Type);
				cost = pvpTechInfo.upgrade_amount;
				currentmakeTime = pvpTechInfo.upgrade_time;

				for (int i = 0; i < pvpTechInfo.param_type.Length; ++i)
				{
					if (pvpTechInfo.param_type[i] == BaseTable.NrPvpTech.eParamType.MAKE_UNIT)
					{
						int makeUnitKind = int.Parse(pvpTechInfo.param_value[i]);
						BaseTable.NrUnitInfo makeUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(makeUnitKind, battleRoom.Type);
						if (makeUnitInfo != null)
							unitspace += makeUnitInfo.Space;
						else
							MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + makeUnitKind + " kind 가 Unitinfo에 없습니다.");
					}
				}
			}
			else
			{
				var infotype = BaseTable.TableUnitInfo.Instance.GetInfoType(BattleRoom.Type);

				BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitkind, infotype);
				unitspace = unitinfo.Space;
				cost = pvpmakeinfo.cost;
				currentmakeTime = pvpmakeinfo.makeTime;
			}

			// Generals are priced from the make entry: the first build uses cost and
			// firstmaketime, and later builds use remake_cost with the normal makeTime.
			if (GameDef.IsGeneral(unitkind))
			{
				if (curPlayer.isFirstGeneral(unitkind))
				{
					curPlayer.SubtractAmount(pvpmakeinfo.cost * unitcount);
					currentmakeTime = pvpmakeinfo.firstmaketime;
				}
				else
				{
					//최초 이후 제작시 가격과 시간 조정
					curPlayer.SubtractAmount(pvpmakeinfo.remake_cost * unitcount);
				}
			}
			else
			{
				curPlayer.SubtractAmount(cost * unitcount);
			}

			this.totalwaittime += currentmakeTime * unitcount;

			// A positive hostID ties the queued unit to a general, whose generalUnitSpace counts
			// one more per call. RemoveWaitUnit undoes this on a player cancel.
			if( hostID > 0 )
			{
				BattleUnit generalObj = curPlayer.GetGeneral(hostID);
				if (generalObj != null)
				{
					generalObj.generalUnitSpace++;
				}
			}

			WaitUnitInfo waitunitinfo = new WaitUnitInfo();
			waitunitinfo.UnitKind = unitkind;
			waitunitinfo.UnitCount = unitcount;
			waitunitinfo.UnitSpace = unitspace;
			waitunitinfo.HostID = hostID;

			this.waitlist.Add(waitunitinfo);
			return;
		}

		/// <summary>
		/// Rebuilds waitlist with only the entries whose count is positive, keeping their order.
		/// Indices of later entries shift down as a result.
		/// </summary>
		private void RemoveCountZeroKind()
		{
			List<WaitUnitInfo> tempwaitlist = new List<WaitUnitInfo>();
			for (int i = 0; i < waitlist.Count; ++i)
			{
				if (waitlist[i].UnitCount <= 0)
					continue;

				tempwaitlist.Add(waitlist[i]);
			}

			this.waitlist.Clear();
			for (int i = 0; i < tempwaitlist.Count; ++i)
				this.waitlist.Add(tempwaitlist[i]);
		}

		/// <summary>
		/// Renames the kind in every matching entry. Stored count, space and host stay as they are.
		/// </summary>
		public void ChangeWaitUnit(int prekind, int changekind)
		{
			for (int i = 0; i < this.waitlist.Count; ++i)
			{
				if (this.waitlist[i].UnitKind == prekind)
					this.waitlist[i].UnitKind = changekind;
			}
		}

		/// <summary>
		/// Drains every queued entry of the given kind one unit at a time, refunding each. The
		/// index only moves on when nothing was removed: an entry with a count above one stays at i
		/// until it reaches zero and is compacted away, and then the next entry shifts into i.
		/// </summary>
		public void UpgradeRemoveChangeUnit(int removeUnitKind)
		{
			if (GameDef.IsTargetDead(this))
				return;

			for (int i = 0; i < this.waitlist.Count; )
			{
				if (waitlist[i].UnitKind == removeUnitKind)
				{
					// If the entry is the one in production, production is stopped first so the
					// timer and reserved space are released.
					if (isMakingUnit(i))
						MakingUnitCancel(false);

					RemoveWaitUnit(i, 1, true);
				}
				else ++i;
			}
            this.simViewer.UpdateMakeUnitUI(CurPlayer.uid);
		}


		/// <summary>
		/// Same draining loop as UpgradeRemoveChangeUnit, but it matches queued techs whose
		/// choiceTech equals the given value. Plain unit entries have no tech row and are skipped.
		/// </summary>
		public void UpgradeRemoveChoiceTech(int choiceTechKind)
		{
			if (GameDef.IsTargetDead(this))
				return;

			for (int i = 0; i < this.waitlist.Count; )
			{
				BaseTable.NrPvpTech pvpBrewingTableTech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(waitlist[i].UnitKind, battleRoom.Type);
				if (pvpBrewingTableTech != null && pvpBrewingTableTech.choiceTech == choiceTechKind)
				{
					if (isMakingUnit(i))
						MakingUnitCancel(false);

					RemoveWaitUnit(i, 1, true);
				}
				else ++i;
			}
            this.simViewer.UpdateMakeUnitUI(CurPlayer.uid);
		}

		/// <summary>
		/// Takes unitcount from the entry at index and returns what remains in that entry, never
		/// below zero. isOrder true is a player cancel: the cost is refunded, the build time is
		/// taken off totalwaittime and the general's space is released. isOrder false is used on
		/// completion and only decrements the count. For example, an entry of 3 minus 1 returns 2.
		/// </summary>
		public int RemoveWaitUnit(int index, int unitcount, bool isOrder)
		{
			//생산 완료 시 리턴
			if (this.waitlist.Count <= index)
				return 0;

			// 웨이팅유닛 업데이트
			int returnCnt = 0;

			float currentmakeTime = 0.0f;
			int cost = 0;

			int kind = this.waitlist[index].UnitKind;

			BaseTable.NrPvPMakeUnitInfo pvpmakeinfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(kind, battleRoom.Type);
			if (pvpmakeinfo == null)
			{
                BaseTable.NrPvpTech pvpTechinfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(kind, battleRoom.Type);
                // Only the "default" cost type refunds upgrade_amount. "offering" and any other
                // value refund nothing.
                if (pvpTechinfo.costType == "default")
                {
                    cost = pvpTechinfo.upgrade_amount;
                }
                else if (pvpTechinfo.costType == "offering")
                {
                    cost = 0;
                }

                currentmakeTime = pvpTechinfo.upgrade_time;
			}
			else
			{
				var infotype = BaseTable.TableUnitInfo.Instance.GetInfoType(BattleRoom.Type);
				BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infotype);

				cost = pvpmakeinfo.cost;
				currentmakeTime = pvpmakeinfo.makeTime;
			}

			if (GameDef.IsGeneral(kind))
			{
				if (curPlayer.isFirstGeneral(kind))
				{
                    if (isOrder)
                        curPlayer.AddAmount(pvpmakeinfo.cost * unitcount);
                    currentmakeTime = pvpmakeinfo.firstmaketime;
				}
				else
				{
                    if (isOrder)
                        curPlayer.AddAmount(pvpmakeinfo.remake_cost * unitcount);
				}
			}
			else
			{
                if (isOrder)
                    curPlayer.AddAmount(cost * unitcount);
			}

            // 시간을 되돌림.
            if ( isOrder )
		        this.totalwaittime -= currentmakeTime * unitcount;

			if( isOrder && waitlist[index].HostID > 0 )
			{
				BattleUnit generalObj = curPlayer.GetGeneral(waitlist[index].HostID);
				if (generalObj != null)
				{
					generalObj.generalUnitSpace--;
				}
			}
            // 차감
            this.waitlist[index].UnitCount -= unitcount;
            // The remaining count is read before compaction, because after RemoveCountZeroKind the
            // index may point to a different entry.
            returnCnt = this.waitlist[index].UnitCount;
				
			//대기중인 유닛이 없으면 waitlist에서 제거
			if (this.waitlist[index].UnitCount <= 0)
				RemoveCountZeroKind();

			if (returnCnt < 0)
				returnCnt = 0;

			if (returnCnt == 0)
				simViewer.PlayBuildingEffect(false);

			return returnCnt;
		}

		public void RemoveAllWaitUnit()
		{
			this.waitlist.Clear();
		}

		public int GetWaitUnitCount(int unitkind)
		{
			int waittotal = 0;
			for (int i = 0; i < this.waitlist.Count; ++i)
			{
				if (this.waitlist[i].UnitKind == unitkind)
				{
					waittotal += this.waitlist[i].UnitCount;
				}
			}

			// Sums the counts of every entry of the kind across duplicate entries, clamped at
			// zero.
			if (waittotal < 0)
				waittotal = 0;

			return waittotal;
		}
        //입상중인 장수유닛 카운트
        public int Get_WaitGeneralCount()
        {
            int plusCount = 0;
            for (int i = 0; i < waitlist.Count; ++i)
            {
                if (GameDef.IsGeneral(waitlist[i].UnitKind))
                {
                    plusCount++;
                }
            }

            return plusCount;
        }
		/// <summary>
		/// Total units in the queue, clamped at zero. A result of zero or less makes AddWaitUnit
		/// reset the queue and wait time.
		/// </summary>
		public int GetWaitUnitTotalCount()
		{
			int waittotal = 0;
			for (int i = 0; i < this.waitlist.Count; ++i)
			{
				waittotal += this.waitlist[i].UnitCount;
			}

			if (waittotal < 0)
				waittotal = 0;

			return waittotal;
		}

		/// <summary>
		/// Space the queue will need, as count times space per entry. For example, 2 units of space
		/// 3 plus 1 of space 2 gives 8.
		/// </summary>
		public int GetWaitUnitTotalSpace()
		{
			int space = 0;
			for (int i = 0; i < this.waitlist.Count; ++i)
			{
				space += this.waitlist[i].UnitCount * this.waitlist[i].UnitSpace;
			}

			if (space < 0)
				space = 0;

			return space;
		}

		/// <summary>
		/// The queue head is the first entry with a positive count, and that is the kind in
		/// production. -1 means nothing is queued.
		/// </summary>
		public int GetMakingUnitKind()
		{
			for (int i = 0; i < this.waitlist.Count; ++i)
			{
				if (this.waitlist[i].UnitCount > 0)
				{
					return this.waitlist[i].UnitKind;
				}
			}

			return -1;
		}

		/// <summary>
		/// Returns the count of the head entry only, not the total for that kind across duplicate
		/// entries.
		/// </summary>
		public int GetMakingUnitCount()
		{
			int makingkind = this.GetMakingUnitKind();
			if (makingkind == -1)
				return 0;

			int makingcnt = 0;
			for (int j = 0; j < this.waitlist.Count; ++j)
			{
				if (this.waitlist[j].UnitKind == makingkind && this.waitlist[j].UnitCount > 0)
				{
					makingcnt = this.waitlist[j].UnitCount;
					break;
				}
			}

			return makingcnt;
		}

		/// <summary>
		/// Reads one entry's count so duplicate entries of a kind are handled separately. The index
		/// must be within waitlist; isMakingUnit checks this before calling.
		/// </summary>
		public int GetMakingUnitCnt(int index)
		{
			int cnt = 0; // 중복 되는 유닛이 있을수 있으므로 나누어서 처리함
			cnt = this.waitlist[index].UnitCount;

			if (cnt < 0)
				cnt = 0;

			return cnt;
		}

		public long GetMakingUnitHostID()
		{
			int makingkind = GetMakingUnitKind();
			if (makingkind == -1)
				return 0;

			long hostid = 0;
			for (int i = 0; i < waitlist.Count; ++i)
			{
				if (waitlist[i].UnitKind == makingkind && waitlist[i].UnitCount > 0)
				{
					hostid = waitlist[i].HostID;
					break;
				}
			}

			return hostid;
		}

		public float Barrack_MakeUnitTime
		{
			get
			{
				return barrack_makeUnitTime;
			}
		}

		/// <summary>
		/// True when the entry's kind is the head kind and the entry holds at most one unit.
		/// </summary>
		public bool isMakingUnit(int _index)
		{
			if (this.waitlist.Count <= _index)
				return false;

			int unitKind = this.waitlist[_index].UnitKind;
			if (GetMakingUnitKind() == unitKind && GetMakingUnitCnt(_index) <= 1)
				return true;

			return false;
		}

		/// <summary>
		/// Stops the current production. A tech is cancelled through the player. A non-general unit
		/// that is already in the Making state gives back the space that Idle reserved. The timer
		/// is set to -1, which stops MakeUnit_CheckTimer counting, and the state returns to Idle.
		/// </summary>
		public void MakingUnitCancel(bool isBuildingDead)
		{
			if (this.waitlist.Count <= 0)
				return;

			BaseTable.NrPvpTech pvpTechinfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(barrack_makingUnitKind, battleRoom.Type);
			if (pvpTechinfo != null)
			{
				curPlayer.UpgradeCancel((int)id, barrack_makingUnitKind);
			}
			else
			{
				var infotype = BaseTable.TableUnitInfo.Instance.GetInfoType(BattleRoom.Type);
				BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(barrack_makingUnitKind, infotype);
				if (unitinfo != null && Barrack_AiUpdate == Barrack_State_Making && !GameDef.IsGeneral(barrack_makingUnitKind))
					curPlayer.Total_UnitSpace -= unitinfo.Space;
			}

			barrack_makingUnitKind = -1;
			barrack_makingUnitCount = 0;
			barrack_makeUnitTime = -1;

			// The gauge is hidden only when at most one unit is queued, so it stays up while more
			// work follows.
			if (GetWaitUnitTotalCount() <= 1)
				Show_PVP_BuildingGuage(false, -1f, -1f);

			Barrack_AiUpdate = Barrack_State_Idle;
		}
		#endregion
		#region unit made
		
		/// <summary>
		/// Returns false for a unit that is not a barrack or is dead, and true otherwise. The
		/// countdown runs every call, before the half-second gate, so build time follows
		/// logicDeltaTime while state changes run at most twice a second.
		/// </summary>
		private bool MakeUnit_Ai_Execute()
		{
			if( GameDef.IsBarrack( kind ) == false )
				return false;

			if (this.Dead)
				return false;

			//생산완료하면 return
			if (State == eState.EndBattle)
				return true;

			//대기중인 유닛 처리
			this.MakeUnit_CheckTimer();

			if (BattleRoom.ElapsedTime < barrack_ai_start + 0.5f)
				return true;

			barrack_ai_start = BattleRoom.ElapsedTime;

			//모드에 따른 시간 처리
			if (BeFreezing)
				return true;

			//생산중인 유닛 처리
			Barrack_AiUpdate();

			return true;
		}

		/// <summary>
		/// Counts down a running timer and refreshes the progress gauge with the full time and the
		/// remaining time. IsWaitTimeStop is true while no timer is running (-1).
		/// </summary>
		private void MakeUnit_CheckTimer()
		{
			if (barrack_makeUnitTime >= 0)
			{
				barrack_makeUnitTime -= logicDeltaTime;

				// [UNITY] 영웅 최초 소환과 재소환 비용 시간 구별 처리.
				if (GameDef.IsGeneral(barrack_makingUnitKind))
				{
					// [UNITY] 최초 소환 처리 중인지 체크.
					if (curPlayer.isFirstGeneral(barrack_makingUnitKind))
						Show_PVP_BuildingGuage(true, PvPMakeUnitInfo.firstmaketime, barrack_makeUnitTime);
					else
						Show_PVP_BuildingGuage(true, PvPMakeUnitInfo.makeTime, barrack_makeUnitTime);
				}
				else
				{
					float fTotalTime = 0f;

					// 임시 해결책
					if (PvPMakeUnitInfo == null)
					{
						BaseTable.NrPvpTech info = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(barrack_makingUnitKind, battleRoom.Type);
						fTotalTime = info.upgrade_time;

						if (curPlayer.upgrade_time.ContainsKey((int)this.ID) && curPlayer.upgrade_time[(int)this.ID].ContainsKey(barrack_makingUnitKind))
						{
							barrack_makeUnitTime = fTotalTime - curPlayer.upgrade_time[(int)this.ID][barrack_makingUnitKind];
							if (barrack_makeUnitTime < 0)
								barrack_makeUnitTime = 0;
						}
					}
					else
					{
						fTotalTime = PvPMakeUnitInfo.makeTime;
					}

					// [UNITY] 영웅 외 소환 유닛 처리 중일 때.
					Show_PVP_BuildingGuage(true, fTotalTime, barrack_makeUnitTime);
				}

				IsWaitTimeStop = false;
			}
			else
			{
				IsWaitTimeStop = true;
			}
		}

		/// <summary>
		/// Caches the table rows and builds the placement ring once. isInitialize stops this from
		/// running again.
		/// </summary>
		private void AI_Initialize()
		{
			this.PvPMakeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(barrack_makingUnitKind, battleRoom.Type);
			this.PvPBarrackinfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(this.kind, BattleRoom.Type);

			//생성 장소 기준을 3x3 상태로 하여 주변 탐색하는 경로룰 이용하기 위해 설정.
			SettingBarrackPlacementInfo();
			isInitialize = true;
		}


		/// <summary>
		/// Builds 16 placement slots that walk the barrack's edge from its position: sizeX steps
		/// +x, then sizeX steps +z, then sizeX steps -x, and any slots left step -z. With sizeX 3,
		/// slots 1-3 go +x, 4-6 go +z, 7-9 go -x and 10-15 go -z. Kind 15 starts 3 cells lower and
		/// steps 3 cells at a time.
		/// </summary>
		private void SettingBarrackPlacementInfo()
		{
			int posX = (int)this.Pos.x;
			int posZ = (int)this.Pos.z;

			int sizeX = (int)this.sizeX;
			if (kind != 15)
			{
				// 배럭의 위치 정보를 기준으로 하여 주변 유닛 참조하는 경로를 이용.
				for (int i = 0; i < 16; ++i)
				{
					UnitPlacementInfo tempPlacementInfo = new UnitPlacementInfo();

					if (i == 0)
					{
						tempPlacementInfo.X = posX;
						tempPlacementInfo.Y = posZ;
					}
					else if (i <= sizeX)
					{
						posX += 1;
						tempPlacementInfo.X = posX;
						tempPlacementInfo.Y = posZ;
					}
					else if (i <= sizeX * 2)
					{
						posZ += 1;
						tempPlacementInfo.X = posX;
						tempPlacementInfo.Y = posZ;
					}
					else if (i <= sizeX * 3)
					{
						posX -= 1;
						tempPlacementInfo.X = posX;
						tempPlacementInfo.Y = posZ;
					}
					else
					{
						posZ -= 1;
						tempPlacementInfo.X = posX;
						tempPlacementInfo.Y = posZ;
					}

					tempPlacementInfo.IsEmpty = true;
					BarrackPlacementInfo.Add(tempPlacementInfo);
				}
			}
			else  // 요새의 배럭
			{
				posZ -= 3;

				for (int i = 0; i < 16; ++i)
				{
					UnitPlacementInfo tempPlacementInfo = new UnitPlacementInfo();

					if (i == 0)
					{
						tempPlacementInfo.X = posX;
						tempPlacementInfo.Y = posZ;
					}
					else if (i <= sizeX)
					{
						posX += 3;
						tempPlacementInfo.X = posX;
						tempPlacementInfo.Y = posZ;
					}
					else if (i <= sizeX * 2)
					{
						posZ += 3;
						tempPlacementInfo.X = posX;
						tempPlacementInfo.Y = posZ;
					}
					else if (i <= sizeX * 3)
					{
						posX -= 3;
						tempPlacementInfo.X = posX;
						tempPlacementInfo.Y = posZ;
					}
					else
					{
						posZ -= 3;
						tempPlacementInfo.X = posX;
						tempPlacementInfo.Y = posZ;
					}

					tempPlacementInfo.IsEmpty = true;
					BarrackPlacementInfo.Add(tempPlacementInfo);
				}
			}
		}

		/// <summary>
		/// Starts the next item when the queue is not empty. A new head is chosen only after the
		/// current kind's count has run out, so consecutive units of one entry keep the same kind
		/// and host.
		/// </summary>
		private void Barrack_State_Idle()
		{
			if (GetWaitUnitTotalCount() <= 0)
			{
				return;
			}

			if (barrack_makingUnitCount <= 0)
			{
				barrack_makingUnitKind = GetMakingUnitKind();
				barrack_makingUnitCount = GetMakingUnitCount();
				barrack_makingUnitHostID = GetMakingUnitHostID();
			}

			if (!isInitialize)
				AI_Initialize();

			float curmakeTime = 0.0f;
			int addSpace = 0;
			bool isUpgrade = false;
			bool isUpgradingComplete = true;

			var infotype = BaseTable.TableUnitInfo.Instance.GetInfoType(BattleRoom.Type);
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(barrack_makingUnitKind, infotype);

			// This refresh is also what MakeUnit_CheckTimer reads for the gauge totals.
			PvPMakeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(barrack_makingUnitKind, battleRoom.Type);
			BaseTable.NrPvpTech pvpTechinfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(barrack_makingUnitKind, battleRoom.Type);

			if (PvPMakeUnitInfo == null)
			{
				curmakeTime = pvpTechinfo.upgrade_time;
				// For techs, UpgradeStart decides whether the upgrade may begin. A false result
				// leads to the cleanup branch below.
				isUpgradingComplete = curPlayer.UpgradeStart(id, barrack_makingUnitKind);
				isUpgrade = true;
			}
			else
			{
				curmakeTime = PvPMakeUnitInfo.makeTime;
				addSpace = unitInfo.Space;
			}
			if (isUpgradingComplete)
			{
				if (isUpgrade)
				{
					barrack_makeUnitTime = curmakeTime;
				}
				else
				{
					if (GameDef.IsGeneral( barrack_makingUnitKind)==false)
					{
						if (addSpace > 0)
						{
							int unitSpace = CurPlayer.GetTotalUnitSpace() + addSpace;
							int maxCapacity = CurPlayer.MaxCapacity;
							// If the added space would exceed MaxCapacity, the state stays Idle
							// and retries on the next step without reserving anything. For
							// example, 18 used plus 3 against a cap of 20 waits.
							if (unitSpace > maxCapacity)
							{
								//혹시나 게임의 반응이 없을 수 있으니 체크.
								return;
							}
							else
							{
								CurPlayer.Total_UnitSpace = CurPlayer.Total_UnitSpace + addSpace;
							}
						}					

						barrack_makeUnitTime = curmakeTime;
					}
					else
					{
						// [UNITY] 영웅 최초 소환과 재소환 비용 시간 처리
						if (curPlayer.isFirstGeneral(barrack_makingUnitKind))
							barrack_makeUnitTime = PvPMakeUnitInfo.firstmaketime;
						else
							barrack_makeUnitTime = PvPMakeUnitInfo.makeTime;
					}                       
				}
        
				simViewer.PlayBuildingEffect(true);

				Barrack_AiUpdate = Barrack_State_Making;
			}
			else
			{
				// When an upgrade cannot start and it is a shared choice (upgrade_common > 0),
				// every tech with the same choiceTech is drained from all of the player's
				// barracks.
				if (PvPMakeUnitInfo == null && pvpTechinfo !=null)
				{
					if (pvpTechinfo.upgrade_common > 0)
					{
						List<BattleUnit> barracks = curPlayer.GetBarrackList();
						for (int i = 0; i < barracks.Count; i++)
						{
							barracks[i].UpgradeRemoveChoiceTech(pvpTechinfo.choiceTech);
						}
					}
				}
			}
		}


		/// <summary>
		/// Looks for a grid cell where a unit of unitSize fits, walking square rings around the
		/// barrack. Each ring walks +x, +y, -x and -y for barrackSize steps, then moves one cell
		/// out diagonally and grows the side by 2, for up to 6 rings. Vector3.zero means nothing
		/// was found or the position is off the grid.
		/// </summary>
		public UnityEngine.Vector3 Barrack_FindMakePos(Vector3 pos, int barrackSize, int unitSize)
		{
			// 공장 주변에 유닛생성이 가능한 곳이 있는지 찾아보고
            Point barrackPnt;
			Vector3 answerPos = Vector3.zero;
			bool findPos = false;
			if (agent.navService.GetGridCoord (pos, out barrackPnt) == false)
			{
				return answerPos;
			}

			// The lambda reads the captured barrackPnt, not its argument, so it always tests the
			// point the loops have just moved to.
			GRIDCHECK checkReturn = (_makePnt) => {
                GridCell makeCell = agent.navService.GetCell((int)barrackPnt.x, (int)barrackPnt.y);
                if (makeCell != null) {
                    if (battleRoom.cellManager.closeFunc_isWeight(makeCell, unitSize)) {
                        answerPos = agent.navService.GetWorldPosition (makeCell.coord);
                        findPos = true;
                    }
                }
				return findPos;
			};

			barrackSize--;
			// The walk starts lower by unitSize-1 cells so a larger unit's footprint is clear of
			// the barrack.
			barrackPnt.y -= (short) (unitSize-1);
			for (int loop = 0; loop < 6 && !findPos; loop++) {
				for (int x = 0; x < barrackSize && !findPos; x++) {
					barrackPnt.x++;
					if (checkReturn(barrackPnt)) break;
				}

				for (int z = 0; z < barrackSize && !findPos; z++) {
					barrackPnt.y++;
					if (checkReturn(barrackPnt)) break;
				}

				for( int x = 0; x < barrackSize && !findPos; x++ )
				{
					barrackPnt.x--;
					if( checkReturn( barrackPnt ) )
						break;
				}

				for( int z = 0; z < barrackSize && !findPos; z++ )
				{
					barrackPnt.y--;
					if( checkReturn( barrackPnt ) )
						break;
				}
				barrackPnt.y--; barrackPnt.x--;
				barrackSize += 2;
			}

			return answerPos;
		}


		/// <summary>
		/// Acts only once the timer has gone below zero. It then spawns the unit, or finishes a
		/// tech, and removes one from the head without a refund.
		/// </summary>
		private void Barrack_State_Making()
		{
			if (barrack_makeUnitTime < 0)
			{
				simViewer.PlayBuildingEffect(false);

                var infotype = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
				BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(barrack_makingUnitKind, infotype);
				// No unit row means the finished item was a tech. The queue advances without
				// spawning anything.
				if( unitinfo == null)
				{
					// 없으면 유닛 제작이 완료된 것이므로
					// 바로 종료 처리 해버리기.
					Show_PVP_BuildingGuage(false, -1f, -1f);

                    PVP_MakeUnitComplete(UID, GetWaitUnitTotalCount());

					barrack_makeUnitTime = -1;
					barrack_makingUnitCount = this.RemoveWaitUnit(0, 1, false);

					if (barrack_makingUnitCount == 0)
						RemoveCountZeroKind();
                
					this.UpdateMakeUnitUI(this.uid);
					Barrack_AiUpdate = Barrack_State_Idle;
					return;
				}

				int newUnit_Start_X = 0;
				int newUnit_Start_Z = 0;
				// 유닛 생성 확정 이므로 빈 pos에 유닛 제작 가능 설정
				for (int i = 0; i < 16; ++i)
				{
					if (BarrackPlacementInfo[i].IsEmpty)
					{
						newUnit_Start_X = BarrackPlacementInfo[i].X;
						newUnit_Start_Z = BarrackPlacementInfo[i].Y;

						BarrackPlacementInfo[i].IsEmpty = false;
						break;
					}
				}

				// With no free spot the method returns and stays in Making with the timer expired,
				// so it tries again on the next step.
				Vector3 makePos = Barrack_FindMakePos(Pos, (int)(Bound*2), unitinfo.Size);
				if( makePos == Vector3.zero )
				{
					return;
				}

				int level = 1;
				// Units are made at level 1 unless manufactureUnitLevel holds a level for the
				// kind.
				if (manufactureUnitLevel.ContainsKey(barrack_makingUnitKind))
					level = manufactureUnitLevel[barrack_makingUnitKind];

				BattleUnit obj = BattleRoom.CreateUnit(
					UID, barrack_makingUnitKind, level, 
					makePos.x, makePos.z, false, null);

				// The new unit is linked to the general recorded when the item was taken from the
				// queue, and that general is told to lead it.
				if( obj != null )
					obj.hostTarget = curPlayer.GetGeneral(barrack_makingUnitHostID);
				if( obj != null && obj.hostTarget != null )
				{
					BattleUnit gObj = obj.hostTarget;
					gObj.FollowGeneral(obj, false);
				}

				simViewer.SetEventUnitCreate(this.uid, barrack_makingUnitKind);

				curPlayer.AddUnitMakingCount(barrack_makingUnitKind);

				if( obj != null )
				{
					BarrackMakeUnitMove(obj);

					Show_PVP_BuildingGuage(false, -1f, -1f);

                    // 다른 곳에 옮기려했지만 배럭 정보와 유닛 정보의 두 개가 필요해서 이 쪽으로 옮김.
                    Show_UnitDeploy_SystemMessage(this.UID, barrack_makingUnitKind);

                    // 영웅의 배치시 팝업 분기
                    ReFresh_General_Proceed(this.UID, barrack_makingUnitKind, true);
					// [UNITY]
					this.PVP_MakeUnitComplete(this.UID, GetWaitUnitTotalCount());
				}
				else
				{
					MPLOG.LogError("Error! Fail Manufacture!!!");
				}

				barrack_makeUnitTime = -1;
				// The remaining count of the head entry becomes barrack_makingUnitCount, so while
				// it stays positive Idle builds the same kind again.
				barrack_makingUnitCount = RemoveWaitUnit(0, 1, false);

				if (barrack_makingUnitCount == 0)
					RemoveCountZeroKind();

                UpdateMakeUnitUI(uid);

                Barrack_AiUpdate = Barrack_State_Idle;
			}
		}

		// 배럭에서 유닛이 만들어지면 유닛이 가는 위치.
		public void BarrackMakeUnitMove(BattleUnit deployunit)
		{
			if( Dead )
					return;

			deployunit.sight = deployunit.Info.Sight;  // 배치 후에는 시야를 본인의 시야로 설정
		}
		#endregion
		#endregion
		#region general
		public void UpdateGeneralSelectUI(long UID)
		{
			simViewer.UpdateGeneralSelectUI(UID);
		}
		#endregion
		#region ui
		/// UI Call 메소드 ///
		public void Update_All_Select_UI(long UID)
		{
            simViewer.Update_All_Select_UI(UID);
		}

		public void Update_DeSelect_UI(long UID, BattleUnit _unit)
		{
            simViewer.Update_DeSelect_UI(UID, _unit);
		}

		public void ActiveMechanicBtn(bool active)
		{
            simViewer.ActiveMechanicBtn(active);
        }

        public void ReFresh_General_Proceed(long a_lUID, int a_nGeneralKind, bool a_bIsProceed)
        {
            if (!GameDef.IsGeneral(a_nGeneralKind))
                return;

            simViewer.Refresh_MakeGeneralUI(a_lUID, a_nGeneralKind, a_bIsProceed);
        }

        /// <summary>
        /// An owner UID of -1 always forwards the call. Any other UID forwards only when it matches
        /// this unit's UID.
        /// </summary>
        public void Show_PVP_BuildingGuage(bool active, float timeComplete = -1, float timeMake = -1, long i64OwnerUID = -1)
        {
            if (i64OwnerUID != -1 && i64OwnerUID != UID)
                return;

            simViewer.Show_PVP_BuildingGuage(active, timeComplete, timeMake);
        }

        public void PVP_MakeUnitComplete(long i64UID, int iWaitUnitCnt)
        {
            simViewer.PVP_MakeUnitComplete(i64UID, iWaitUnitCnt);
        }

        public void UpdateMakeUnitUI(long UID)
        {
            simViewer.UpdateMakeUnitUI(UID);
        }

        public void UpdateTotalWaitTime(bool isShow)
        {
            simViewer.UpdateTotalWaitTime(isShow);
        }

        public void Show_UnitDeploy_SystemMessage(long uid, int kind)
        {
            var unitInfo = BaseTable.TableUnitInfo.Instance.Get(kind, battleRoom.Type);

            // 영웅인 경우에만 한다.
            if( unitInfo != null && unitInfo.Type == 2 )
            {
                // The deploy message is the localized PvP text with its "param" placeholder
                // replaced by the unit's name. It is shown to the given UID along with a minimap
                // effect at the barrack.
                string unitname = NTextManager.Instance.GetText(unitInfo.NameLangType, unitInfo.NameLangIDX, string.Empty);
                string messageText = NTextManager.Instance.GetText("PvP", 1);
                string resultText = string.Empty;
                NkUtil.TextRePlaceParam(ref resultText, messageText, "param", unitname);
                battleRoom.simBattleViewer.SetSystemMessage(resultText, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000, uid);
                simViewer.ShowMinimapEffect(uid, agent.Position, "eff_ui_PvpMinimap_alarm03", 3);
            }
        }
        #endregion

        #region AStateMachine
		/// <summary>
		/// Holds five stats XOR-masked with the key ack, plus a clone cac masked with a different
		/// key. Each setter writes both copies, and Invalid reports when the decoded values differ.
		/// For example, with value 100 and ack 5, maxhp stores 97 and the getter returns 97 ^ 5 =
		/// 100.
		/// </summary>
		public class ACStat : AC.IAC
		{
			private ACStat cac;
			private int maxhp;
			private int hp;
			private int level;
			private int attackPower;
			private int defensePower;

			public ACStat()
			{

			}

			public int ack { get; private set; }
			/// <summary>
			/// Builds the clone after re-keying this instance to nk. The clone, whose fields and
			/// key start at zero, gets key nk + 1, and then each stat is stored under that key, so
			/// both copies decode to the same values.
			/// </summary>
			public void InitCloneCAC(int nk)
			{
				cac = new ACStat();

				_Set(this, nk);

				_Set(cac, nk = nk + 1);

				cac.maxhp = MaxHP ^ nk;
				cac.hp = HP ^ nk;
				cac.level = Level ^ nk;
				cac.attackPower = AttackPower ^ nk;
				cac.defensePower = DefensePower ^ nk;
			}

			/// <summary>
			/// Calls AC.Instance.Check on this instance and then re-keys it. The clone keeps its
			/// own key until UpdateCACK.
			/// </summary>
			public void UpdateACK(int nk)
			{
				AC.Instance.Check(this);
				_Set(this, nk);
			}

			public void UpdateCACK(int nk)
			{
				_Set(cac, nk);
			}

			public bool Invalid()
			{
				bool bType = (
				   MaxHP != cac.MaxHP
				|| HP != cac.HP
				|| Level != cac.Level
				|| AttackPower != cac.AttackPower
				|| DefensePower != cac.DefensePower);

				return bType;
			}

			/// <summary>
			/// Moves each field from the old key to nk: (v ^ old) ^ old ^ nk equals v ^ nk. For
			/// example, 97 under key 5 re-keyed to 3 becomes 103, which still decodes to 100.
			/// </summary>
			private void _Set(ACStat so, int nk)
			{
				so.maxhp = so.maxhp ^ so.ack ^ nk;
				so.hp = so.hp ^ so.ack ^ nk;
				so.level = so.level ^ so.ack ^ nk;
				so.attackPower = so.attackPower ^ so.ack ^ nk;
				so.defensePower = so.defensePower ^ so.ack ^ nk;

				so.ack = nk;
			}

			public int MaxHP
			{
				get
				{
					return maxhp ^ ack;
				}
				set
				{
					maxhp = value ^ ack;
					cac.maxhp = value ^ cac.ack;
				}
			}

			public int HP
			{
				get
				{
					return hp ^ ack;
				}
				set
				{
					hp = value ^ ack;
					cac.hp = value ^ cac.ack;
				}
			}

			public int Level
			{
				get
				{
					return level ^ ack;
				}
				set
				{
					level = value ^ ack;
					cac.level = value ^ cac.ack;
				}
			}

			public int AttackPower
			{
				get
				{
					return attackPower ^ ack;
				}
				set
				{
					attackPower = value ^ ack;
					cac.attackPower = value ^ cac.ack;
				}
			}

			public int DefensePower
			{
				get
				{
					return defensePower ^ ack;
				}
				set
				{
					defensePower = value ^ ack;
					cac.defensePower = value ^ cac.ack;
				}
			}

		}

		/// <summary>
		/// Parameterless signature that matches Barrack_State_Idle and Barrack_State_Making, the
		/// state methods swapped in through Barrack_AiUpdate.
		/// </summary>
		private delegate void AIUPDATE();
		#endregion
	}
}
