/*
 * Runs a scripted map's triggers inside a simulated battle room: it loads player groups, locations
 * and triggers from the map data, spawns the map's placed units and effects, and steps through the
 * triggers on each Update. Each player slot has its own list of trigger copies, and UpdateTrigger
 * walks those lists with a cursor that persists between calls. It tests each trigger's conditions
 * through the boolean query methods and runs its actions through the command methods, both of
 * which call back into this object. Most of those methods resolve a player selector with
 * GetBattlePlayer and pick units with GetUnitInLocation. Both return shared buffer lists that the
 * next call overwrites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
	/// <summary>
	/// Bound to the one SimBattleRoom given at construction. Trigger conditions and actions receive
	/// this object and use its public methods to read and change the room, its players, and the
	/// map's shared values.
	/// </summary>
	public class BattleUseMap
	{
		/// <summary>
		/// Selector for GetBattlePlayer that is larger than any player or group index, so it falls
		/// into the last branch and resolves to playerList[triggerPlayerIdx]. While triggers run,
		/// that is the player whose trigger is executing. Otherwise it is whichever player the
		/// cursor was left on.
		/// </summary>
		private const int CURRENT_PLAYER = 1000000;

		/// <summary>
		/// Working copy of the map's location rectangles, rebuilt by LoadLocation. MoveLocation
		/// edits these copies, not the ones in usemapData. GetUnitInLocation reads an index of 0 or
		/// less as the whole map, so entry 0 is never queried there as a rectangle.
		/// </summary>
		private List<UsemapLocation> locationList = new List<UsemapLocation>();

		/// <summary>
		/// One trigger list per player setting, in setting order. Index k is also used as an index
		/// into playerList, so the room's player order has to match the settings. Each entry is its
		/// own Copy of a map trigger, so used, wait and resume state are kept per player.
		/// </summary>
		private List<List<UsemapTrigger>> playerTriggerList = new List<List<UsemapTrigger>>();

		/// <summary>
		/// Parsed map data. Its values array is the map-wide value store read and written by Value,
		/// ModifyValue and related methods, while per-player values live in each BattlePlayer's
		/// usemapValues.
		/// </summary>
		public UsemapData usemapData;

		private BaseTable.NrTableUsemapControl usemapControl;

		/// <summary>
		/// Map kind given at construction; InitUseMapSetting fetches the control row for it.
		/// </summary>
		private int useMapKind = -1;

		/// <summary>
		/// Player slot settings from the table. Slot i supplies the group ID and start position
		/// used for playerList[i] in LoadUnit, and the number of slots fixes how many trigger lists
		/// exist.
		/// </summary>
		private List<BaseTable.NrTableUsemapPlayerSetting> playerSetting;

		/// <summary>
		/// Total trigger copies across all players, counted by LoadTrigger and used by
		/// SetTriggerRepeatCycle to size the per-call batch.
		/// </summary>
		private int triggerNum;

		/// <summary>
		/// The room's players in slot order, filled by LoadUnit and null before it runs.
		/// </summary>
		private List<BattlePlayer> playerList;

		/// <summary>
		/// One list per group ID found in the settings, in ascending ID order, plus a final list
		/// holding every player. GetBattlePlayer maps selector playerList.Count + n to
		/// groupList[n].
		/// </summary>
		private List<List<BattlePlayer>> groupList;

		private SimBattleRoom battleRoom;

		/// <summary>
		/// Absolute time passed to the latest Update call. Wait stores wake-up times on this clock,
		/// and CheckCondition compares against it.
		/// </summary>
		private float elapsedTime;

		private float deltaTime;

		/// <summary>
		/// Position in playerTriggerList[triggerPlayerIdx]. It persists across Update calls, so one
		/// pass over all triggers can span several calls. It still points at the running trigger
		/// while that trigger's actions run, which Wait and PreserveTrigger rely on.
		/// </summary>
		private int triggerIdx;

		/// <summary>
		/// Player slot whose trigger list the cursor is in; also the player that CURRENT_PLAYER
		/// resolves to.
		/// </summary>
		private int triggerPlayerIdx;

		/// <summary>
		/// Time at which the current pass over all triggers began. The next pass waits until
		/// PROCESS_TRIGGER_TIME has passed since then. It starts at 0, and triggerUpdateComplete
		/// starts false, so the first pass begins on the first Update without waiting.
		/// </summary>
		private float lastCompleteTrigger;

		/// <summary>
		/// Set when the cursor wraps past the last player. While it is set, UpdateTrigger only
		/// checks whether the next pass may start.
		/// </summary>
		private bool triggerUpdateComplete;

		/// <summary>
		/// Index of the action PlayAction is running. Wait reads it, from inside an action, to know
		/// where to resume.
		/// </summary>
		private int actionIdx;

		/// <summary>
		/// Reusable result buffer of GetBattlePlayer, cleared on each call. A caller that needs two
		/// selections at once copies the first into a new list before asking for the second.
		/// </summary>
		private List<BattlePlayer> tmpBattlePlayerList = new List<BattlePlayer>();

		/// <summary>
		/// Reusable result buffer of GetUnitInLocation, cleared on every call. A result is only
		/// valid until the next unit query, including queries made by conditions or actions.
		/// </summary>
		private List<BattleUnit> tmpLocationUnitList = new List<BattleUnit>();

		/// <summary>
		/// Trigger passes per second. LoadTrigger replaces this value and the two below through
		/// SetTriggerRepeatCycle.
		/// </summary>
		private int PROCESS_TRIGGER_FRAMEPERSEC = 3;

		/// <summary>
		/// Maximum number of triggers evaluated per UpdateTrigger call, as derived in
		/// SetTriggerRepeatCycle.
		/// </summary>
		private int PROCESS_TRIGGER_FRAMECOUNT = 30;

		/// <summary>
		/// Minimum seconds between the starts of two passes, kept equal to 1 /
		/// PROCESS_TRIGGER_FRAMEPERSEC.
		/// </summary>
		private float PROCESS_TRIGGER_TIME = 0.3333f;

		/// <summary>
		/// Settings, groups, locations and triggers are loaded here, so they are ready once
		/// construction ends. Units come later through LoadUnit, after the room has its players.
		/// </summary>
		public BattleUseMap(SimBattleRoom _battleRoom, int _useMapKind)
		{
			this.battleRoom = _battleRoom;
			this.useMapKind = _useMapKind;
			this.InitUseMapSetting();
		}

		/// <summary>
		/// Looks up the control row for the map kind and parses the map from the control table's
		/// context. Only if parsing produced data does it load players, locations and triggers, in
		/// that order, because LoadTrigger needs the settings and groups that LoadPlayer builds.
		/// Without data these stay empty and usemapData stays null.
		/// </summary>
		public void InitUseMapSetting()
		{
			this.usemapControl = NrTSingleton<BaseTable.TableUsemapControl>.Instance.Get(this.useMapKind);
			UsemapDataHelper.UseMapLoadInContext(NrTSingleton<BaseTable.TableUsemapControl>.Instance.GetUsemapContext(), out this.usemapData);
			if (this.usemapData != null)
			{
				this.LoadPlayer();
				this.LoadLocation(this.usemapData.locationList);
				this.LoadTrigger(this.usemapData.triggerList);
			}
		}

		public void LoadPlayer()
		{
			// Group IDs index a 10-element array, so each setting's groupID has to be between 0
			// and 9.
			this.playerSetting = NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.GetPlayerSettingList();
			int num = 0;
			bool[] array = new bool[10];
			for (int i = 0; i < this.playerSetting.Count; i++)
			{
				array[this.playerSetting[i].groupID] = true;
				if (this.playerSetting[i].groupID > num)
				{
					num = this.playerSetting[i].groupID;
				}
			}
			// A list is added for each distinct group ID in ascending order, so groupList[n]
			// belongs to the n-th used ID. LoadUnit indexes groupList by groupID directly, which
			// lines up only when the used IDs start at 0 with no gaps. Example: IDs 0 and 1 give
			// three lists, the last one for everyone.
			this.groupList = new List<List<BattlePlayer>>();
			for (int j = 0; j < array.Length; j++)
			{
				if (array[j])
				{
					this.groupList.Add(new List<BattlePlayer>());
				}
			}
			// This final list collects every player. It backs the all-players group selector and
			// the highest bit of selGroup.
			this.groupList.Add(new List<BattlePlayer>());
		}

		public void LoadLocation(List<UsemapLocation> _locationList)
		{
			// Cleared first, so a repeated call replaces the list rather than appending to it.
			// Each location is rebuilt from its coordinates with an empty name, so later edits
			// here leave usemapData.locationList as it was loaded.
			this.locationList.Clear();
			for (int i = 0; i < _locationList.Count; i++)
			{
				UsemapLocation item = new UsemapLocation(_locationList[i].x, _locationList[i].y, _locationList[i].width, _locationList[i].height, string.Empty);
				this.locationList.Add(item);
			}
		}

		public void LoadTrigger(List<UsemapTrigger> _triggerList)
		{
			// One empty list is created per player setting before distribution, so every slot
			// exists even if no trigger selects it.
			this.playerTriggerList.Clear();
			for (int i = 0; i < this.playerSetting.Count; i++)
			{
				this.playerTriggerList.Add(new List<UsemapTrigger>());
			}
			for (int j = 0; j < _triggerList.Count; j++)
			{
				for (int k = 0; k < this.playerSetting.Count; k++)
				{
					// Bit k of selPlayer selects player slot k. For example, selPlayer 5 (binary
					// 101) gives copies to slots 0 and 2.
					if ((_triggerList[j].selPlayer & 1 << k) > 0)
					{
						this.playerTriggerList[k].Add(_triggerList[j].Copy());
						this.triggerNum++;
					}
				}
				// Bit l of selGroup selects groupList[l]. Players whose groupID equals l each get
				// a copy, and the last bit, for the all-players list, gives every slot a copy. A
				// trigger chosen by a player bit and by a group bit covering the same player
				// reaches that player twice, and both copies count in triggerNum.
				for (int l = 0; l < this.groupList.Count; l++)
				{
					if ((_triggerList[j].selGroup & 1 << l) > 0)
					{
						for (int m = 0; m < this.playerSetting.Count; m++)
						{
							if (this.playerSetting[m].groupID == l || l == this.groupList.Count - 1)
							{
								this.playerTriggerList[m].Add(_triggerList[j].Copy());
								this.triggerNum++;
							}
						}
					}
				}
			}
			// Sizes the per-call batch from the final triggerNum and restarts the cursor at the
			// first trigger of the current player.
			this.SetTriggerRepeatCycle(this.PROCESS_TRIGGER_FRAMEPERSEC);
			this.triggerIdx = 0;
		}

		/// <summary>
		/// Sets how many full trigger passes to aim for per second. num is how many simulator
		/// frames one pass may take; dividing the trigger count by it gives triggers per frame,
		/// plus one so a pass does not need more frames. Example: with a frame rate of 30 and
		/// repeatNum 3, num is 10, so 95 triggers give 95 / 10 + 1 = 10 per call, and a pass may
		/// start every 0.333 s. repeatNum must lie between 1 and SIMULATOR_FPS, or an integer
		/// division divides by zero.
		/// </summary>
		public void SetTriggerRepeatCycle(int repeatNum)
		{
			this.PROCESS_TRIGGER_FRAMEPERSEC = repeatNum;
			int num = GameDef.SIMULATOR_FPS / this.PROCESS_TRIGGER_FRAMEPERSEC;
			this.PROCESS_TRIGGER_FRAMECOUNT = this.triggerNum / num + 1;
			this.PROCESS_TRIGGER_TIME = 1f / (float)this.PROCESS_TRIGGER_FRAMEPERSEC;
		}

		/// <summary>
		/// Fills playerList from the room and puts each player into its own group and the
		/// all-players group. It then moves each player's camera to its start position, copies the
		/// map's initial player values, and spawns the map's placed units for owners still in the
		/// game. It must run after construction and before Update, since trigger checks read
		/// playerList. playerList[i] is paired with playerSetting[i], so the room must not supply
		/// more players than there are settings.
		/// </summary>
		public void LoadUnit()
		{
			// Writes the shared GameDef playtime value, which is read outside this class, before
			// any loading.
			GameDef.PLAYTIME_SEC_PVP = 1E+08f;
			this.playerList = this.battleRoom.GetPlayerList();
			for (int i = 0; i < this.playerList.Count; i++)
			{
				this.groupList[this.playerSetting[i].groupID].Add(this.playerList[i]);
				this.groupList[this.groupList.Count - 1].Add(this.playerList[i]);
				// A locationIndex of -1 makes UseMap_MoveCamera use the raw start coordinates
				// rather than a location center.
				this.UseMap_MoveCamera(this.playerList[i].uid, -1, this.playerSetting[i].startPosX, this.playerSetting[i].startPosZ);
				// Initial values come from the map's playerValues, so each player's usemapValues
				// array must be at least that long.
				for (int j = 0; j < this.usemapData.playerValues.Length; j++)
				{
					this.playerList[i].usemapValues[j] = this.usemapData.playerValues[j].value;
				}
			}
			for (int k = 0; k < this.usemapData.unitList.Count; k++)
			{
				UsemapUnit usemapUnit = this.usemapData.unitList[k];
				// Unit properties are one space-separated string, split into tokens for the room.
				// Consecutive spaces yield empty tokens, because Split keeps empty entries.
				string[] properties = usemapUnit.properties.Split(new char[]
				{
					' '
				});
				// usemapUnit.playerNum indexes playerList directly, so it must be below the player
				// count.
				if (!this.playerList[usemapUnit.playerNum].GameOver)
				{
					float num = usemapUnit.scale;
					// A scale of 0 in the map data is treated as unset and replaced by 1.
					if (num == 0f)
					{
						num = 1f;
					}
					this.battleRoom.CreateUnitUsemapSetting(this.playerList[usemapUnit.playerNum].uid, usemapUnit.kind, usemapUnit.subkind, (int)usemapUnit.level, usemapUnit.posX, usemapUnit.posZ, num, properties);
				}
			}
		}

		/// <summary>
		/// Spawns the map's placed effects, skipping those whose owning player is already out. It
		/// reads playerList, so it has to follow LoadUnit.
		/// </summary>
		public void LoadEffect()
		{
			for (int i = 0; i < this.usemapData.effectList.Count; i++)
			{
				UsemapEffect usemapEffect = this.usemapData.effectList[i];
				string[] array = usemapEffect.prefName.Split(new char[]
				{
					'/'
				});
				if (!this.playerList[usemapEffect.playerNum].GameOver)
				{
					// Only the last '/'-separated segment of the stored name is kept and put under
					// the effects folder. For example, a stored name 'a/b/Smoke' becomes
					// 'Preffabs/Effects/Smoke'.
					string name = string.Format("Preffabs/Effects/{0}", array[array.Length - 1]);
					this.battleRoom.simBattleViewer.MakeInstantObjectForEndPlayForce(name, usemapEffect.pos, usemapEffect.scale, usemapEffect.time, usemapEffect.endtime);
				}
			}
		}

		/// <summary>
		/// Resolves a trigger player selector into players. Values below playerList.Count pick one
		/// slot, even if that player is out. The next groupList.Count values pick a group and drop
		/// players who are out. Anything larger, such as CURRENT_PLAYER, picks the player whose
		/// triggers are running. Example with 4 players and groups 0 and 1: 0 to 3 are slots, 4 and
		/// 5 are the groups, 6 is everyone, and 7 or more is the running player. The returned list
		/// is the shared buffer.
		/// </summary>
		public List<BattlePlayer> GetBattlePlayer(int player)
		{
			this.tmpBattlePlayerList.Clear();
			if (player < this.playerList.Count)
			{
				this.tmpBattlePlayerList.Add(this.playerList[player]);
			}
			else if (player < this.playerList.Count + this.groupList.Count)
			{
				for (int i = 0; i < this.groupList[player - this.playerList.Count].Count; i++)
				{
					if (!this.groupList[player - this.playerList.Count][i].GameOver)
					{
						this.tmpBattlePlayerList.Add(this.groupList[player - this.playerList.Count][i]);
					}
				}
			}
			else
			{
				this.tmpBattlePlayerList.Add(this.playerList[this.triggerPlayerIdx]);
			}
			return this.tmpBattlePlayerList;
		}

		/// <summary>
		/// Returns the working list itself, so callers see, and can change, the same copies that
		/// MoveLocation edits.
		/// </summary>
		public List<UsemapLocation> GetLocationList()
		{
			return this.locationList;
		}

		/// <summary>
		/// Owner-mask form used by trigger commands. A mask of 0, which MakePlayerBitFlag returns
		/// when no selected player is still in the game, yields an empty result at once instead of
		/// meaning any owner. Other masks go to the full query with a uid below -10000 and no team,
		/// so the whole unit list is used when no location is given.
		/// </summary>
		public List<BattleUnit> GetUnitInLocation(int bitPlayer, int kind, int unitNum, int locationIndex)
		{
			if (bitPlayer == 0)
			{
				this.tmpLocationUnitList.Clear();
				return this.tmpLocationUnitList;
			}
			return this.GetUnitInLocation(-1000000L, -1, bitPlayer, kind, unitNum, locationIndex);
		}

		/// <summary>
		/// Collects living units into the shared buffer. The source is the given team's units; else
		/// the given user's units when uid is -10000 or more; else every unit. A locationIndex
		/// above 0 instead takes the room's candidates near that rectangle, ignoring uid and
		/// teamId, and keeps only units inside it. Every unit must then pass the kind, count, owner
		/// and position filters, and the buffer is reused by the next query.
		/// </summary>
		public List<BattleUnit> GetUnitInLocation(long uid, int teamId, int bitPlayer, int kind, int unitNum, int locationIndex)
		{
			List<BattleUnit> list = null;
			this.tmpLocationUnitList.Clear();
			UsemapLocation usemapLocation = null;
			float xEnd = -1f;
			float yEnd = -1f;
			// An index of 0 or below means the whole map, so location 0 cannot be queried as a
			// rectangle here.
			if (locationIndex <= 0)
			{
				if (teamId >= 0)
				{
					list = this.battleRoom.GetTeamUnitList(teamId);
				}
				else if (uid >= -10000L)
				{
					list = this.battleRoom.GetUserUnitList(uid);
				}
				else
				{
					list = this.battleRoom.GetAllUnitList();
				}
			}
			else
			{
				usemapLocation = this.locationList[locationIndex];
				list = this.battleRoom.GetUnitInDivideDist(usemapLocation.x, usemapLocation.y, usemapLocation.width, usemapLocation.height);
				// Far edges of the rectangle. A location's y is compared with the unit's world z,
				// not its y.
				xEnd = usemapLocation.x + usemapLocation.width;
				yEnd = usemapLocation.y + usemapLocation.height;
			}
			for (int i = 0; i < list.Count; i++)
			{
				BattleUnit battleUnit = list[i];
				if (!GameDef.IsTargetDead(battleUnit))
				{
					// A kind of 0 or more must match exactly. Negative kinds are categories tested
					// below by Info.Type, and -1, or any negative value not listed, accepts every
					// kind.
					if (kind < 0 || battleUnit.Kind == kind)
					{
						// Category -2 keeps type 1 units that GameDef.IsCountSoldierUnit counts.
						// Categories -3, -4 and -5 keep types 2, 4 and 3. Category -6 keeps types
						// 1, 2 and 4, and -7 keeps those same types only when they are also
						// counted soldiers.
						if (kind != -2 || (battleUnit.Info.Type == 1 && GameDef.IsCountSoldierUnit(battleUnit.Kind)))
						{
							if (kind != -3 || battleUnit.Info.Type == 2)
							{
								if (kind != -4 || battleUnit.Info.Type == 4)
								{
									if (kind != -5 || battleUnit.Info.Type == 3)
									{
										if (kind != -6 || (battleUnit.Info.Type == 1 || battleUnit.Info.Type == 2 || battleUnit.Info.Type == 4))
										{
											if (kind != -7 || ((battleUnit.Info.Type == 1 || battleUnit.Info.Type == 2 || battleUnit.Info.Type == 4) && GameDef.IsCountSoldierUnit(battleUnit.Kind)))
											{
												// unitNum caps the result. A negative value means no
												// cap; otherwise units stop being added once the
												// buffer holds unitNum, so 0 yields nothing. The
												// loop still walks the rest of the source list.
												if (unitNum < 0 || this.tmpLocationUnitList.Count < unitNum)
												{
													// Owner filter: bit (userNum & 31) of bitPlayer must
													// be set, as built by MakePlayerBitFlag. A mask of 0
													// or below accepts every owner.
													if (bitPlayer <= 0 || (bitPlayer & 1 << (int)(battleUnit.CurPlayer.userNum & 31)) != 0)
													{
														// Keeps a unit only when none of the four
														// SyncData.IsT1OverT2 comparisons finds it past a
														// side of the rectangle on x or on z.
														if (usemapLocation == null || (!SyncData.IsT1OverT2(usemapLocation.x, battleUnit.Pos.x) && !SyncData.IsT1OverT2(battleUnit.Pos.x, xEnd) && !SyncData.IsT1OverT2(usemapLocation.y, battleUnit.Pos.z) && !SyncData.IsT1OverT2(battleUnit.Pos.z, yEnd)))
														{
															this.tmpLocationUnitList.Add(battleUnit);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return this.tmpLocationUnitList;
		}

		/// <summary>
		/// Builds an owner mask for GetUnitInLocation from the selected players who are not out.
		/// Example: players with userNum 0 and 3 give 1 | 8 = 9. The &amp; 31 keeps the shift
		/// within an int, so userNum 32 would share the bit of userNum 0.
		/// </summary>
		public int MakePlayerBitFlag(List<BattlePlayer> _selPlayer)
		{
			int num = 0;
			for (int i = 0; i < _selPlayer.Count; i++)
			{
				if (!_selPlayer[i].GameOver)
				{
					num |= 1 << (_selPlayer[i].userNum & 31);
				}
			}
			return num;
		}

		/// <summary>
		/// Takes the room's absolute time, not a delta, then runs one step of trigger processing.
		/// </summary>
		public void Update(float _elapsedTime)
		{
			this.deltaTime = _elapsedTime - this.elapsedTime;
			this.elapsedTime = _elapsedTime;
			this.UpdateTrigger();
		}

		/// <summary>
		/// Processes up to PROCESS_TRIGGER_FRAMECOUNT triggers per call, continuing from where the
		/// previous call stopped. Once the cursor passes the last player's list, the pass is
		/// complete. No trigger runs again until PROCESS_TRIGGER_TIME has elapsed since the
		/// previous pass began.
		/// </summary>
		public void UpdateTrigger()
		{
			if (this.triggerUpdateComplete)
			{
				// While the interval has not yet passed, nothing runs. Once it has, the new pass's
				// start time is recorded.
				if (SyncData.IsT1OverT2(this.PROCESS_TRIGGER_TIME, this.elapsedTime - this.lastCompleteTrigger))
				{
					return;
				}
				this.lastCompleteTrigger = this.elapsedTime;
				this.triggerUpdateComplete = false;
			}
			int num = 0;
			while (num < this.PROCESS_TRIGGER_FRAMECOUNT)
			{
				// Empty lists are stepped over without using the per-call budget, so players
				// without triggers do not slow a pass down.
				if (this.playerTriggerList[this.triggerPlayerIdx].Count > 0)
				{
					if (this.CheckCondition(this.triggerPlayerIdx, this.triggerIdx))
					{
						this.PlayAction(this.triggerPlayerIdx, this.triggerIdx);
					}
					// triggerIdx advances only after PlayAction returns, so actions such as Wait
					// and PreserveTrigger still find the running trigger at the cursor.
					this.triggerIdx++;
					num++;
				}
				// At the end of one player's list the cursor moves to the next player. Past the
				// last player it wraps to 0 and the pass ends, even if budget remains.
				if (this.playerTriggerList[this.triggerPlayerIdx].Count <= this.triggerIdx)
				{
					this.triggerIdx = 0;
					this.triggerPlayerIdx++;
					if (this.playerTriggerList.Count <= this.triggerPlayerIdx)
					{
						this.triggerUpdateComplete = true;
						this.triggerPlayerIdx = 0;
						break;
					}
				}
			}
		}

		/// <summary>
		/// A used trigger is skipped unless PreserveTrigger marked it, and triggers of a player who
		/// is out are skipped. When IsT1OverT2 finds waitTime above 0, a Wait paused the trigger:
		/// it returns false until the clock reaches that time, then clears it and returns true
		/// without re-testing conditions, so PlayAction resumes the paused actions. Otherwise every
		/// condition must hold, tested in order and stopping at the first false; an empty condition
		/// list passes.
		/// </summary>
		private bool CheckCondition(int playerIdx, int idx)
		{
			if (this.playerTriggerList[playerIdx][idx].useTrigger && !this.playerTriggerList[playerIdx][idx].preserveTrigger)
			{
				return false;
			}
			if (this.playerList[playerIdx].GameOver)
			{
				return false;
			}
			if (SyncData.IsT1OverT2(this.playerTriggerList[playerIdx][idx].waitTime, 0f))
			{
				if (SyncData.IsT1OverT2(this.playerTriggerList[playerIdx][idx].waitTime, this.elapsedTime))
				{
					return false;
				}
				this.playerTriggerList[playerIdx][idx].waitTime = 0f;
			}
			else
			{
				List<UsemapCondition> conditionList = this.playerTriggerList[playerIdx][idx].conditionList;
				for (int i = 0; i < conditionList.Count; i++)
				{
					bool flag = conditionList[i].Condition(this);
					if (!flag)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Runs the trigger's actions in order, starting at passActionIdx if a Wait paused it
		/// earlier. Wait sets passActionIdx to the following action, and the loop then stops before
		/// running it. The trigger is marked used only when it ends with no pause pending. Example
		/// with actions A, Wait(2), B: the first run does A and the Wait and leaves passActionIdx
		/// at 2; two seconds later the trigger resumes at B and is then marked used.
		/// </summary>
		private void PlayAction(int playerIdx, int idx)
		{
			List<UsemapAction> actionList = this.playerTriggerList[playerIdx][idx].actionList;
			// actionIdx is a field, not a local, so Wait, called from inside an action, can read
			// the current position.
			this.actionIdx = 0;
			if (this.playerTriggerList[playerIdx][idx].passActionIdx > 0)
			{
				this.actionIdx = this.playerTriggerList[playerIdx][idx].passActionIdx;
				// Cleared before resuming, so a new Wait during this run can be seen by the check
				// at the top of the loop.
				this.playerTriggerList[playerIdx][idx].passActionIdx = 0;
			}
			while (this.actionIdx < actionList.Count)
			{
				if (this.playerTriggerList[playerIdx][idx].passActionIdx > 0)
				{
					break;
				}
				actionList[this.actionIdx].Action(this);
				this.actionIdx++;
			}
			if (this.playerTriggerList[playerIdx][idx].passActionIdx == 0)
			{
				this.playerTriggerList[playerIdx][idx].useTrigger = true;
			}
		}

		/// <summary>
		/// Writes one value of the player with the given uid and does nothing for an unknown uid.
		/// It also sets that player's deathUnitPointDic entry -10 to 1, adding the entry if it is
		/// missing.
		/// </summary>
		public void SetPlayerValue(long uid, int valueIdx, int value)
		{
			BattlePlayer player = this.battleRoom.GetPlayer(uid);
			if (player == null)
			{
				return;
			}
			player.usemapValues[valueIdx] = value;
			if (player.deathUnitPointDic.ContainsKey(-10))
			{
				player.deathUnitPointDic[-10] = 1;
			}
			else
			{
				player.deathUnitPointDic.Add(-10, 1);
			}
		}

		/// <summary>
		/// Like SetPlayerValue, but overwrites slots 0 to values.Length - 1, so values must not be
		/// longer than the player's usemapValues.
		/// </summary>
		public void SetPlayerValues(long uid, int[] values)
		{
			BattlePlayer player = this.battleRoom.GetPlayer(uid);
			if (player == null)
			{
				return;
			}
			for (int i = 0; i < values.Length; i++)
			{
				player.usemapValues[i] = values[i];
			}
			if (player.deathUnitPointDic.ContainsKey(-10))
			{
				player.deathUnitPointDic[-10] = 1;
			}
			else
			{
				player.deathUnitPointDic.Add(-10, 1);
			}
		}

		/// <summary>
		/// Passes the whole location with a spread of 0, and the room decides where inside it the
		/// unit appears.
		/// </summary>
		public void UseMap_CreateUnit(long uid, int kind, int subkind, int level, int locationIndex, string[] param)
		{
			this.battleRoom.CreateUnitForUseMap(uid, kind, subkind, level, this.locationList[locationIndex], 0f, param);
		}

		public void UseMap_CreateUnit(long uid, int kind, int subkind, int level, float x, float y, string[] param)
		{
			this.battleRoom.CreateUnitForUseMap(uid, kind, subkind, level, x, y, param);
		}

		/// <summary>
		/// Moves units of a kind out of a source location. With an index of 0 or less, only the
		/// uid's own units are taken. With a location, units of every owner inside it are taken,
		/// because uid is not used there and mask 0 sets no owner filter. moveType 0 calls the
		/// soldiers to the target center; any other value sends a targeting order with id -10000
		/// toward it.
		/// </summary>
		public void UseMap_MoveUnit(long uid, int kind, int moveType, int locationSrcIndex, int locationDstIndex)
		{
			List<BattleUnit> list = this.GetUnitInLocation(uid, -1, 0, kind, -1, locationSrcIndex);
			if (list == null)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				BattleUnit battleUnit = list[i];
				if (moveType == 0)
				{
					battleUnit.CallSoldier(this.locationList[locationDstIndex].center, 1f, false);
				}
				else
				{
					battleUnit.UnitTargeting(-10000, this.locationList[locationDstIndex].center.x, this.locationList[locationDstIndex].center.z);
				}
			}
		}

		/// <summary>
		/// Uses the same unit selection as UseMap_MoveUnit and has each unit's viewer play the
		/// given animation.
		/// </summary>
		public void UseMap_UnitAnimation(long uid, int kind, int animation, int locationIndex)
		{
			List<BattleUnit> list = this.GetUnitInLocation(uid, -1, 0, kind, -1, locationIndex);
			if (list == null)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				BattleUnit battleUnit = list[i];
				battleUnit.simViewer.PlayAnimation(animation);
			}
		}

		/// <summary>
		/// Turns the viewer of each selected unit to face the destination location's center.
		/// </summary>
		public void UseMap_UnitLookAt(long uid, int kind, int locationSrcIndex, int locationDstIndex)
		{
			List<BattleUnit> list = this.GetUnitInLocation(uid, -1, 0, kind, -1, locationSrcIndex);
			if (list == null)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				BattleUnit battleUnit = list[i];
				battleUnit.simViewer.LookAt(this.locationList[locationDstIndex].center);
			}
		}

		/// <summary>
		/// A locationIndex of 0 or more uses that location's 2D center and ignores x and y. A
		/// negative index moves the camera to (x, y) as given, which is how LoadUnit places start
		/// cameras.
		/// </summary>
		public void UseMap_MoveCamera(long uid, int locationIndex, float x, float y)
		{
			Vector2 targetPos = new Vector2(x, y);
			if (locationIndex >= 0)
			{
				targetPos = this.locationList[locationIndex].center2;
			}
			this.battleRoom.simBattleViewer.MoveCameraPos(targetPos, uid, 0.5f);
		}

		public void UseMap_HeightCamera(long uid, float height)
		{
			this.battleRoom.simBattleViewer.SetCameraHeight(height, uid);
		}

		public void UseMap_MakeEffect(string effect, float time, int locationIndex)
		{
			this.battleRoom.simBattleViewer.MakeInstantObject(effect, this.locationList[locationIndex].center, 1f, time);
		}

		public void UseMap_MakeEffectForUnit(long uid, int kind, string effect, float time, int locationIndex)
		{
			// Each selected unit gets its own effect at its CenterPos rather than at the
			// location's center.
			List<BattleUnit> list = this.GetUnitInLocation(uid, -1, 0, kind, -1, locationIndex);
			if (list == null)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				BattleUnit battleUnit = list[i];
				battleUnit.simViewer.MakeInstantObject(effect, battleUnit.CenterPos, 1f, time);
			}
		}

		public void UseMap_MakeSight(long uid, float time, int sight, int locationIndex)
		{
			// The revealer uses the team of the player the room returns for uid and is placed at
			// the location's center.
			BattlePlayer player = this.battleRoom.GetPlayer(uid);
			this.battleRoom.MakeMapRevealer(uid, player.teamID, this.locationList[locationIndex].center, time, sight);
		}

		/// <summary>
		/// Kills or removes up to num selected units. num counts down and stops the loop at 0, so 0
		/// affects none and a negative num affects all of them. isRemove picks RemoveUnit over Die.
		/// </summary>
		public void UseMap_KillUnit(long uid, int kind, int num, bool isRemove, int locationIndex)
		{
			List<BattleUnit> list = this.GetUnitInLocation(uid, -1, 0, kind, -1, locationIndex);
			if (list == null)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (num == 0)
				{
					break;
				}
				if (isRemove)
				{
					list[i].RemoveUnit();
				}
				else
				{
					list[i].Die();
				}
				num--;
			}
		}

		/// <summary>
		/// Removes every unit, sets every player's amount to 0, and then lets the room reset itself
		/// for the map.
		/// </summary>
		public void UseMap_Clear()
		{
			List<BattleUnit> list = null;
			list = this.battleRoom.GetAllUnitList();
			if (list == null)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				list[i].RemoveUnit();
			}
			Dictionary<long, BattlePlayer> dictionary = null;
			dictionary = this.battleRoom.GetPlayerDic();
			foreach (BattlePlayer current in dictionary.Values)
			{
				current.SetAmount(0);
			}
			this.battleRoom.InitBattleRoomForUsemap();
		}

		/// <summary>
		/// A negative locationIndex uses the explicit rectangle; otherwise the location's own
		/// rectangle replaces it.
		/// </summary>
		public void UseMap_CameraArea(long uid, int locationIndex, float x, float y, float width, float height)
		{
			if (locationIndex < 0)
			{
				this.battleRoom.simBattleViewer.SetCameraArea(uid, x, y, width, height);
			}
			else
			{
				this.battleRoom.simBattleViewer.SetCameraArea(uid, this.locationList[locationIndex].x, this.locationList[locationIndex].y, this.locationList[locationIndex].width, this.locationList[locationIndex].height);
			}
		}

		/// <summary>
		/// Only the first unit found, among targetUid's units or in the location, is made to aggro
		/// on uid.
		/// </summary>
		public void UseMap_Aggro(long uid, long targetUid, int kind, int locationDst)
		{
			List<BattleUnit> list = this.GetUnitInLocation(targetUid, -1, 0, kind, -1, locationDst);
			if (list == null)
			{
				return;
			}
			if (list.Count > 0)
			{
				list[0].simViewer.SetAggro(uid);
			}
		}

		/// <summary>
		/// Slot-based form: creates unitNum units at one fixed point for playerList[playerNum],
		/// without the table lookup that the selector form does.
		/// </summary>
		public void CreateUnit(int playerNum, int unitNum, int unitKind, int subKind, int level, float posX, float posY, string[] properties)
		{
			for (int i = 0; i < unitNum; i++)
			{
				this.battleRoom.CreateUnitForUseMap(this.playerList[playerNum].uid, unitKind, subKind, level, posX, posY, properties);
			}
		}

		/// <summary>
		/// Selector form: each selected player gets unitNum units. The unit's table size is halved
		/// and used as an offset; a size of 0 falls back to the building footprint. randomPos 0
		/// lets the room place units inside the location. Otherwise each position is drawn from
		/// simRandom inside the location and shifted back by the half size. Example: location x 10,
		/// width 6 and size 4 give x between 8 and 14, as drawn by Range(0, 6). A missing table row
		/// logs an error and creates nothing.
		/// </summary>
		public void CreateUnit(int player, int unitNum, int unitKind, int subKind, int level, int locationIdx, string properties, int randomPos)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			string[] array = properties.Split(new char[]
			{
				' '
			});
			BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, level, BaseTable.NrUnitInfoType.USEMAP);
			if (nrUnitInfo == null)
			{
				MPLOG.LogError("유즈맵 유닛 정보 NULL " + unitKind + " " + level);
			}
			else
			{
				float num = nrUnitInfo.Size;
				if (num == 0f)
				{
					// The fallback reads the building table at level 1 and takes the larger of
					// SizeX and SizeY. If that row is missing too, the offset stays 0.
					BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(unitKind, 1, BaseTable.NrBuildingInfoType.USEMAP);
					if (nrBuildingInfo != null)
					{
						num = ((nrBuildingInfo.SizeX <= nrBuildingInfo.SizeY) ? nrBuildingInfo.SizeY : nrBuildingInfo.SizeX);
					}
				}
				num /= 2f;
				for (int i = 0; i < battlePlayer.Count; i++)
				{
					for (int j = 0; j < unitNum; j++)
					{
						if (randomPos == 0)
						{
							this.battleRoom.CreateUnitForUseMap(battlePlayer[i].uid, unitKind, subKind, level, this.locationList[locationIdx], num, array);
						}
						else
						{
							float num2 = this.locationList[locationIdx].width;
							float num3 = this.locationList[locationIdx].height;
							float num4 = this.battleRoom.simRandom.Range(0f, num2) + this.locationList[locationIdx].x - num;
							float num5 = this.battleRoom.simRandom.Range(0f, num3) + this.locationList[locationIdx].y - num;
							this.battleRoom.CreateUnitForUseMap(battlePlayer[i].uid, unitKind, subKind, level, num4, num5, array);
						}
					}
				}
			}
		}

		/// <summary>
		/// The team of the first selected player wins. A selection with no players, such as a group
		/// whose members are all out, does nothing.
		/// </summary>
		public void Victory(int player)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count > 0)
			{
				this.battleRoom.UsemapVictory(battlePlayer[0].teamID);
			}
		}

		/// <summary>
		/// Every selected player is defeated; a single-slot selector includes even a player who is
		/// already out.
		/// </summary>
		public void Defeat(int player)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.UsemapDefeatPlayer(battlePlayer[i]);
			}
		}

		/// <summary>
		/// Recentres the source location on the first matching unit found in the destination
		/// location, keeping its size. Example: a 4 by 6 location and a unit centred at x 20, z 30
		/// give x 18 and y 27. With no such unit the location stays where it was.
		/// </summary>
		public void MoveLocation(int locationSrcIdx, int locationDstIdx, int player, int unitKind)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1, locationDstIdx);
			if (unitInLocation.Count > 0)
			{
				this.locationList[locationSrcIdx].x = unitInLocation[0].CenterPos.x - this.locationList[locationSrcIdx].width / 2f;
				this.locationList[locationSrcIdx].y = unitInLocation[0].CenterPos.z - this.locationList[locationSrcIdx].height / 2f;
			}
		}

		public void DisplayTextMessage(int player, int textIdx, float time)
		{
		}

		/// <summary>
		/// Shows a localized text to each selected player, optionally with player values filled in.
		/// Each used parameter takes its value from the first player of its selector, or stays
		/// empty if that selection has none. Those selections are copied into new lists because
		/// each GetBattlePlayer call clears the shared buffer. The duration in seconds is converted
		/// to whole milliseconds.
		/// </summary>
		public void DisplayNotifyMessage(int player, int textIdx, float time, int type, eUse paramUse1, eUse paramUse2, int player1, int player2, int playerValueIdx1, int playerValueIdx2)
		{
			string text = ValtaNix.NTextManager.Instance.GetText("usemap", textIdx);
			string empty = string.Empty;
			if (paramUse1 == eUse.Use && paramUse2 == eUse.Use)
			{
				List<BattlePlayer> list = new List<BattlePlayer>();
				List<BattlePlayer> list2 = new List<BattlePlayer>();
				list.AddRange(this.GetBattlePlayer(player1));
				list2.AddRange(this.GetBattlePlayer(player2));
				string text2 = string.Empty;
				string text3 = string.Empty;
				if (list.Count > 0)
				{
					text2 = list[0].usemapValues[playerValueIdx1].ToString();
				}
				if (list2.Count > 0)
				{
					text3 = list2[0].usemapValues[playerValueIdx2].ToString();
				}
				// The substituted string is built into empty, which is shown in place of text.
				NkUtil.TextRePlaceParam(ref empty, new object[]
				{
					text,
					"param1",
					text2,
					"param2",
					text3
				});
			}
			else if (paramUse1 == eUse.Use)
			{
				List<BattlePlayer> list3 = new List<BattlePlayer>();
				list3.AddRange(this.GetBattlePlayer(player1));
				string text4 = string.Empty;
				if (list3.Count > 0)
				{
					text4 = list3[0].usemapValues[playerValueIdx1].ToString();
				}
				NkUtil.TextRePlaceParam(ref empty, new object[]
				{
					text,
					"param1",
					text4
				});
			}
			else if (paramUse2 == eUse.Use)
			{
				List<BattlePlayer> list4 = new List<BattlePlayer>();
				list4.AddRange(this.GetBattlePlayer(player2));
				string text5 = string.Empty;
				if (list4.Count > 0)
				{
					text5 = list4[0].usemapValues[playerValueIdx2].ToString();
				}
				NkUtil.TextRePlaceParam(ref empty, new object[]
				{
					text,
					"param2",
					text5
				});
			}
			// Recipients are resolved last, after the parameter lookups, because those lookups
			// reuse the same buffer.
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.SetSystemMessage((empty.Length > 0) ? empty : text, (GameDef.eSYSTEM_MESSAGE_TYPE)((byte)type), (long)(time * 1000f), battlePlayer[i].uid);
			}
		}

		/// <summary>
		/// Like DisplayNotifyMessage, but hands the text index and the two value strings
		/// unformatted to the viewer's notify system. Parameters that are not used are sent as
		/// empty strings.
		/// </summary>
		public void DisplayNotifyMessageForNotifySystem(int player, int textIdx, eUse paramUse1, eUse paramUse2, int player1, int player2, int playerValueIdx1, int playerValueIdx2)
		{
			string text = string.Empty;
			string text2 = string.Empty;
			if (paramUse1 == eUse.Use && paramUse2 == eUse.Use)
			{
				List<BattlePlayer> list = new List<BattlePlayer>();
				List<BattlePlayer> list2 = new List<BattlePlayer>();
				list.AddRange(this.GetBattlePlayer(player1));
				list2.AddRange(this.GetBattlePlayer(player2));
				if (list.Count > 0)
				{
					text = list[0].usemapValues[playerValueIdx1].ToString();
				}
				if (list2.Count > 0)
				{
					text2 = list2[0].usemapValues[playerValueIdx2].ToString();
				}
			}
			else if (paramUse1 == eUse.Use)
			{
				List<BattlePlayer> list3 = new List<BattlePlayer>();
				list3.AddRange(this.GetBattlePlayer(player1));
				if (list3.Count > 0)
				{
					text = list3[0].usemapValues[playerValueIdx1].ToString();
				}
			}
			else if (paramUse2 == eUse.Use)
			{
				List<BattlePlayer> list4 = new List<BattlePlayer>();
				list4.AddRange(this.GetBattlePlayer(player2));
				if (list4.Count > 0)
				{
					text2 = list4[0].usemapValues[playerValueIdx2].ToString();
				}
			}
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.SetSystemNotifyMessage(textIdx, text, text2, battlePlayer[i].uid);
			}
		}

		/// <summary>
		/// Switches each selected player to CPU control with the given AI name.
		/// </summary>
		public void SetCpuAi(int player, string cpuAI)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].SetCPUMode(cpuAI);
			}
		}

		/// <summary>
		/// Changes one map-wide value. When min is below max, the amount comes from
		/// simRandom.Range(min, max); equal or reversed bounds use min itself. The three modes are
		/// tested separately, so a value other than add, set or subtract changes nothing.
		/// </summary>
		public void ModifyValue(int valueIdx, int valNumRandMin, int valNumRandMax, eModifyValue modifyValue)
		{
			int num = valNumRandMin;
			if (valNumRandMin < valNumRandMax)
			{
				num = this.battleRoom.simRandom.Range(valNumRandMin, valNumRandMax);
			}
			if (modifyValue == eModifyValue.add)
			{
				this.usemapData.values[valueIdx].value += num;
			}
			if (modifyValue == eModifyValue.set)
			{
				this.usemapData.values[valueIdx].value = num;
			}
			if (modifyValue == eModifyValue.subtract)
			{
				this.usemapData.values[valueIdx].value -= num;
			}
		}

		/// <summary>
		/// Map-wide value into value. With the same index on both sides, add doubles the value and
		/// subtract sets it to 0.
		/// </summary>
		public void ValueToValue(int valueIdxDst, int valueIdxSrc, eModifyValue modifyValue)
		{
			if (modifyValue == eModifyValue.add)
			{
				this.usemapData.values[valueIdxDst].value += this.usemapData.values[valueIdxSrc].value;
			}
			if (modifyValue == eModifyValue.set)
			{
				this.usemapData.values[valueIdxDst].value = this.usemapData.values[valueIdxSrc].value;
			}
			if (modifyValue == eModifyValue.subtract)
			{
				this.usemapData.values[valueIdxDst].value -= this.usemapData.values[valueIdxSrc].value;
			}
		}

		/// <summary>
		/// Like ModifyValue, but for a slot of each selected player. The random draw is made per
		/// player, so players in one group can receive different amounts.
		/// </summary>
		public void ModifyValuePlayer(int player, int valueIdx, int valNumRandMin, int valNumRandMax, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				int num = valNumRandMin;
				if (valNumRandMin < valNumRandMax)
				{
					num = this.battleRoom.simRandom.Range(valNumRandMin, valNumRandMax);
				}
				if (modifyValue == eModifyValue.add)
				{
					battlePlayer[i].usemapValues[valueIdx] += num;
				}
				if (modifyValue == eModifyValue.set)
				{
					battlePlayer[i].usemapValues[valueIdx] = num;
				}
				if (modifyValue == eModifyValue.subtract)
				{
					battlePlayer[i].usemapValues[valueIdx] -= num;
				}
			}
		}

		/// <summary>
		/// Applies every source player's value to every destination player. With add, each
		/// destination gains the sum over all sources; with set, the last source wins. Example:
		/// sources holding 3 and 5 and a destination holding 1 give 9 with add. Both selections are
		/// copied first because the second lookup would clear the shared buffer.
		/// </summary>
		public void ValueToValuePlayer(int playerDst, int valueIdxDst, int playerSrc, int valueIdxSrc, eModifyValue modifyValue)
		{
			List<BattlePlayer> list = new List<BattlePlayer>();
			list.AddRange(this.GetBattlePlayer(playerSrc));
			List<BattlePlayer> list2 = new List<BattlePlayer>();
			list2.AddRange(this.GetBattlePlayer(playerDst));
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = 0; j < list2.Count; j++)
				{
					if (modifyValue == eModifyValue.add)
					{
						list2[j].usemapValues[valueIdxDst] += list[i].usemapValues[valueIdxSrc];
					}
					if (modifyValue == eModifyValue.set)
					{
						list2[j].usemapValues[valueIdxDst] = list[i].usemapValues[valueIdxSrc];
					}
					if (modifyValue == eModifyValue.subtract)
					{
						list2[j].usemapValues[valueIdxDst] -= list[i].usemapValues[valueIdxSrc];
					}
				}
			}
		}

		/// <summary>
		/// Applies one map-wide value to the given slot of each selected player, choosing the mode
		/// in a single else-if chain.
		/// </summary>
		public void CommonValueToPlayerValue(int playerDst, int playerValueIdxDst, int valueIdxSrc, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(playerDst);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (modifyValue == eModifyValue.add)
				{
					battlePlayer[i].usemapValues[playerValueIdxDst] += this.usemapData.values[valueIdxSrc].value;
				}
				else if (modifyValue == eModifyValue.set)
				{
					battlePlayer[i].usemapValues[playerValueIdxDst] = this.usemapData.values[valueIdxSrc].value;
				}
				else if (modifyValue == eModifyValue.subtract)
				{
					battlePlayer[i].usemapValues[playerValueIdxDst] -= this.usemapData.values[valueIdxSrc].value;
				}
			}
		}

		/// <summary>
		/// Folds selected players' values into a map-wide value. Add accumulates all of them, while
		/// set keeps only the last player's value.
		/// </summary>
		public void PlayerValueToCommonValue(int valueIdxDst, int playerSrc, int playerValueIdxSrc, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(playerSrc);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (modifyValue == eModifyValue.add)
				{
					this.usemapData.values[valueIdxDst].value += battlePlayer[i].usemapValues[playerValueIdxSrc];
				}
				else if (modifyValue == eModifyValue.set)
				{
					this.usemapData.values[valueIdxDst].value = battlePlayer[i].usemapValues[playerValueIdxSrc];
				}
				else if (modifyValue == eModifyValue.subtract)
				{
					this.usemapData.values[valueIdxDst].value -= battlePlayer[i].usemapValues[playerValueIdxSrc];
				}
			}
		}

		/// <summary>
		/// Reads stats from the first matching unit that the selection owns in the location and
		/// writes into the first selected player's value slot. It returns without change when there
		/// is no player or no such unit.
		/// </summary>
		public void UnitStateToPlayerValue(int player, int unitKind, int locationIdxSrc, int playerValueIdx, eModifyValue modifyValue, int maxHP, int hp, int atk, float atkspd, float movespd)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1, locationIdxSrc);
			if (unitInLocation.Count == 0)
			{
				return;
			}
			BattleUnit battleUnit = unitInLocation[0];
			BattlePlayer battlePlayer2 = battlePlayer[0];
			if (modifyValue == eModifyValue.add)
			{
				if (maxHP >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.MaxHP;
				}
				if (hp >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.HP;
				}
				if (atk >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = battleUnit.AttackPower;
				}
				if (atkspd >= 0f)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.AttackSpeed;
				}
				if (movespd >= 0f)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.MoveSpeed;
				}
			}
			else if (modifyValue == eModifyValue.set)
			{
				if (maxHP >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.MaxHP;
				}
				if (hp >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.HP;
				}
				if (atk >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = battleUnit.AttackPower;
				}
				if (atkspd >= 0f)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.AttackSpeed;
				}
				if (movespd >= 0f)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.MoveSpeed;
				}
			}
			else if (modifyValue == eModifyValue.subtract)
			{
				if (maxHP >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.MaxHP;
				}
				if (hp >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.HP;
				}
				if (atk >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = battleUnit.AttackPower;
				}
				if (atkspd >= 0f)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.AttackSpeed;
				}
				if (movespd >= 0f)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.MoveSpeed;
				}
			}
		}

		/// <summary>
		/// Counts up to 10000 units of a kind that the source selection owns in the location, and
		/// applies that count to each destination player. When no unit matches it returns without
		/// writing, so set does not store 0. The source list is copied because the destination
		/// lookup reuses the buffer.
		/// </summary>
		public void UnitNumToPlayerValue(int playerSrc, int locationIdx, int unitKind, int playerDst, int valueIdx, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = new List<BattlePlayer>(this.GetBattlePlayer(playerSrc));
			if (battlePlayer.Count == 0)
			{
				return;
			}
			List<BattlePlayer> battlePlayer2 = this.GetBattlePlayer(playerDst);
			if (battlePlayer2.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 10000, locationIdx);
			if (unitInLocation.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer2.Count; i++)
			{
				if (modifyValue == eModifyValue.add)
				{
					battlePlayer2[i].usemapValues[valueIdx] += unitInLocation.Count;
				}
				else if (modifyValue == eModifyValue.set)
				{
					battlePlayer2[i].usemapValues[valueIdx] = unitInLocation.Count;
				}
				else if (modifyValue == eModifyValue.subtract)
				{
					battlePlayer2[i].usemapValues[valueIdx] -= unitInLocation.Count;
				}
			}
		}

		/// <summary>
		/// Moves each selected player's camera to the location's 2D center.
		/// </summary>
		public void CenterView(int player, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.MoveCameraPos(this.locationList[locationIdx].center2, battlePlayer[i].uid, 0.5f);
			}
		}

		/// <summary>
		/// Passes the two eUse switches to the viewer as booleans for each selected player.
		/// </summary>
		public void PlayerCommandControl(int player, eUse displayControl, eUse unitControl)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.Usemap_PlayerCommandControl(battlePlayer[i].uid, displayControl == eUse.Use, unitControl == eUse.Use);
			}
		}

		/// <summary>
		/// Pauses the running trigger so its next run resumes at the action after this one, no
		/// sooner than waitTime seconds from now on the Update clock. It relies on the cursor
		/// fields, so it only works when called from an action during PlayAction.
		/// </summary>
		public void Wait(float waitTime)
		{
			this.playerTriggerList[this.triggerPlayerIdx][this.triggerIdx].passActionIdx = this.actionIdx + 1;
			this.playerTriggerList[this.triggerPlayerIdx][this.triggerIdx].waitTime = this.elapsedTime + waitTime;
		}

		/// <summary>
		/// Keeps the running trigger eligible after it completes, so CheckCondition lets it fire
		/// again on later passes whenever its conditions hold.
		/// </summary>
		public void PreserveTrigger()
		{
			this.playerTriggerList[this.triggerPlayerIdx][this.triggerIdx].preserveTrigger = true;
		}

		/// <summary>
		/// Kills up to unitNum units owned by the selection in the location; a negative unitNum
		/// means no cap.
		/// </summary>
		public void KillUnit(int player, int unitKind, int unitNum, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].Die();
			}
		}

		/// <summary>
		/// Same selection as KillUnit, but the units are removed instead of dying.
		/// </summary>
		public void RemoveUnit(int player, int unitKind, int unitNum, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].RemoveUnit();
			}
		}

		/// <summary>
		/// OrderMove and OrderAttack differ only in the first UnitTargeting argument, -1 here and
		/// -10000 there. Both target the destination location's 2D center, whose y is the world z.
		/// </summary>
		public void OrderMove(int player, int unitKind, int unitNum, int locationSrcIdx, int locationDstIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationSrcIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].UnitTargeting(-1, this.locationList[locationDstIdx].center2.x, this.locationList[locationDstIdx].center2.y);
			}
		}

		public void OrderAttack(int player, int unitKind, int unitNum, int locationSrcIdx, int locationDstIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationSrcIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].UnitTargeting(-10000, this.locationList[locationDstIdx].center2.x, this.locationList[locationDstIdx].center2.y);
			}
		}

		public void DisplayQuestMessage(int player, string textKey, int questTalkSide)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.Usemap_DisplayQuestMessage(battlePlayer[i].uid, textKey, questTalkSide);
			}
		}

		public void HideQuestMessage(int player, int questTalkSide)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.Usemap_HideQuestMessage(battlePlayer[i].uid, questTalkSide);
			}
		}

		public void CreateEffect(string effectPref, int locationIdx, float playTime, float endTime, float scale, float direction)
		{
			this.battleRoom.simBattleViewer.MakeInstantObjectForEndPlayDirection(effectPref, this.locationList[locationIdx].center, scale, playTime, endTime, direction, -1);
		}

		/// <summary>
		/// Plays the effect at the location's center tied to the first matching unit's ID; nothing
		/// plays when no unit matches.
		/// </summary>
		public void CreateEffectForUnit(string effectPref, int locationIdx, int player, int unitKind, float playTime, float endTime, float scale)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1, locationIdx);
			if (unitInLocation.Count > 0)
			{
				this.battleRoom.simBattleViewer.MakeInstantObjectForEndPlay(effectPref, this.locationList[locationIdx].center, scale, playTime, endTime, unitInLocation[0].ID);
			}
		}

		/// <summary>
		/// eUse.Use tells the viewer to use posX and posY; any other value tells it not to.
		/// </summary>
		public void CreateEffectUI(int player, string effectPref, string uiPanelPref, float playTime, float endTime, float scale, float direction, float posX, float posY, eUse usePos)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			bool flag = usePos == eUse.Use;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.MakeInstantObjectForUI(effectPref, uiPanelPref, battlePlayer[i].uid, playTime, endTime, scale, direction, posX, posY, flag);
			}
		}

		/// <summary>
		/// Removes effects with this name inside the location's rectangle.
		/// </summary>
		public void RemoveEffect(int locationIdx, string effectPref)
		{
			this.battleRoom.simBattleViewer.RemoveInstantObject(effectPref, this.locationList[locationIdx].x, this.locationList[locationIdx].y, this.locationList[locationIdx].width, this.locationList[locationIdx].height);
		}

		public void RemoveEffectUI(int player, string effectPref)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.RemoveInstantObjectForUI(effectPref, battlePlayer[i].uid);
			}
		}

		/// <summary>
		/// Starts the weather row found for weatherId for the given time.
		/// </summary>
		public void ActiveWeather(int weatherId, float time)
		{
			BaseTable.NrPvpWeather pvpWeather = NrTSingleton<BaseTable.TablePvpWeather>.Instance.Get(weatherId);
			this.battleRoom.battleWeather.WeatherStart(pvpWeather, time);
		}

		public void StopWeather()
		{
			this.battleRoom.battleWeather.WeatherEnd();
		}

		/// <summary>
		/// Warps each selected unit to the destination location's center.
		/// </summary>
		public void WarpUnit(int player, int unitKind, int unitNum, int locationIdxSrc, int locationIdxDst)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdxSrc);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].Warp(this.locationList[locationIdxDst].center);
			}
		}

		/// <summary>
		/// Changes stats of the selected units by fixed amounts. A negative argument leaves that
		/// stat alone, so lowering a stat needs subtract with a positive amount, and set with 0
		/// sets the stat to 0.
		/// </summary>
		public void ModifyUnitStatus(int player, int unitKind, int unitNum, int locationIdxSrc, eModifyValue modifyValue, int maxHP, int hp, int atk, float atkspd, float movespd)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdxSrc);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				BattleUnit battleUnit = unitInLocation[i];
				if (modifyValue == eModifyValue.add)
				{
					if (maxHP >= 0)
					{
						battleUnit.MaxHP += maxHP;
					}
					if (hp >= 0)
					{
						battleUnit.HP += hp;
					}
					if (atk >= 0)
					{
						battleUnit.AttackPower += atk;
					}
					if (atkspd >= 0f)
					{
						battleUnit.AttackSpeed += atkspd;
					}
					if (movespd >= 0f)
					{
						battleUnit.MoveSpeed += movespd;
					}
				}
				else if (modifyValue == eModifyValue.subtract)
				{
					if (maxHP >= 0)
					{
						battleUnit.MaxHP -= maxHP;
					}
					if (hp >= 0)
					{
						battleUnit.HP -= hp;
					}
					if (atk >= 0)
					{
						battleUnit.AttackPower -= atk;
					}
					if (atkspd >= 0f)
					{
						battleUnit.AttackSpeed -= atkspd;
					}
					if (movespd >= 0f)
					{
						battleUnit.MoveSpeed -= movespd;
					}
				}
				else if (modifyValue == eModifyValue.set)
				{
					if (maxHP >= 0)
					{
						battleUnit.MaxHP = maxHP;
					}
					if (hp >= 0)
					{
						battleUnit.HP = hp;
					}
					if (atk >= 0)
					{
						battleUnit.AttackPower = atk;
					}
					if (atkspd >= 0f)
					{
						battleUnit.AttackSpeed = atkspd;
					}
					if (movespd >= 0f)
					{
						battleUnit.MoveSpeed = movespd;
					}
				}
			}
		}

		/// <summary>
		/// Changes stats by a fraction of their current values. All deltas are computed from the
		/// stats before any change, and the integer ones are truncated. Example: MaxHP 250 with
		/// factor 0.1 gives 25, so add makes 275 and set makes 25. A negative factor leaves that
		/// stat alone.
		/// </summary>
		public void ModifyUnitStatusPer(int player, int unitKind, int unitNum, int locationIdxSrc, eModifyValue modifyValue, float maxHP, float hp, float atk, float atkspd, float movespd)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdxSrc);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				BattleUnit battleUnit = unitInLocation[i];
				int maxHPValue = (int)(battleUnit.MaxHP * maxHP);
				int hpValue = (int)(battleUnit.HP * hp);
				int atkValue = (int)(battleUnit.AttackPower * atk);
				float atkspdValue = battleUnit.AttackSpeed * atkspd;
				float movespdValue = battleUnit.MoveSpeed * movespd;
				if (modifyValue == eModifyValue.add)
				{
					if (maxHP >= 0f)
					{
						battleUnit.MaxHP += maxHPValue;
					}
					if (hp >= 0f)
					{
						battleUnit.HP += hpValue;
					}
					if (atk >= 0f)
					{
						battleUnit.AttackPower += atkValue;
					}
					if (atkspd >= 0f)
					{
						battleUnit.AttackSpeed += atkspdValue;
					}
					if (movespd >= 0f)
					{
						battleUnit.MoveSpeed += movespdValue;
					}
				}
				else if (modifyValue == eModifyValue.subtract)
				{
					if (maxHP >= 0f)
					{
						battleUnit.MaxHP -= maxHPValue;
					}
					if (hp >= 0f)
					{
						battleUnit.HP -= hpValue;
					}
					if (atk >= 0f)
					{
						battleUnit.AttackPower -= atkValue;
					}
					if (atkspd >= 0f)
					{
						battleUnit.AttackSpeed -= atkspdValue;
					}
					if (movespd >= 0f)
					{
						battleUnit.MoveSpeed -= movespdValue;
					}
				}
				else if (modifyValue == eModifyValue.set)
				{
					if (maxHP >= 0f)
					{
						battleUnit.MaxHP = maxHPValue;
					}
					if (hp >= 0f)
					{
						battleUnit.HP = hpValue;
					}
					if (atk >= 0f)
					{
						battleUnit.AttackPower = atkValue;
					}
					if (atkspd >= 0f)
					{
						battleUnit.AttackSpeed = atkspdValue;
					}
					if (movespd >= 0f)
					{
						battleUnit.MoveSpeed = movespdValue;
					}
				}
			}
		}

		/// <summary>
		/// Uses one value of the first selected player as the amount for every stat whose argument
		/// is 0 or more. The arguments act only as switches; their sizes are not used. The value is
		/// read once, before the loop.
		/// </summary>
		public void ModifyUnitStatusToPlayerValue(int player, int unitKind, int unitNum, int locationIdxSrc, int playerValueIdx, eModifyValue modifyValue, int maxHP, int hp, int atk, float atkspd, float movespd)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdxSrc);
			int playerValue = battlePlayer[0].usemapValues[playerValueIdx];
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				BattleUnit battleUnit = unitInLocation[i];
				if (modifyValue == eModifyValue.add)
				{
					if (maxHP >= 0)
					{
						battleUnit.MaxHP += playerValue;
					}
					if (hp >= 0)
					{
						battleUnit.HP += playerValue;
					}
					if (atk >= 0)
					{
						battleUnit.AttackPower += playerValue;
					}
					if (atkspd >= 0f)
					{
						battleUnit.AttackSpeed += playerValue;
					}
					if (movespd >= 0f)
					{
						battleUnit.MoveSpeed += playerValue;
					}
				}
				else if (modifyValue == eModifyValue.subtract)
				{
					if (maxHP >= 0)
					{
						battleUnit.MaxHP -= playerValue;
					}
					if (hp >= 0)
					{
						battleUnit.HP -= playerValue;
					}
					if (atk >= 0)
					{
						battleUnit.AttackPower -= playerValue;
					}
					if (atkspd >= 0f)
					{
						battleUnit.AttackSpeed -= playerValue;
					}
					if (movespd >= 0f)
					{
						battleUnit.MoveSpeed -= playerValue;
					}
				}
				else if (modifyValue == eModifyValue.set)
				{
					if (maxHP >= 0)
					{
						battleUnit.MaxHP = playerValue;
					}
					if (hp >= 0)
					{
						battleUnit.HP = playerValue;
					}
					if (atk >= 0)
					{
						battleUnit.AttackPower = playerValue;
					}
					if (atkspd >= 0f)
					{
						battleUnit.AttackSpeed = playerValue;
					}
					if (movespd >= 0f)
					{
						battleUnit.MoveSpeed = playerValue;
					}
				}
			}
		}

		/// <summary>
		/// Adjusts the cooldown of one magic slot on each selected unit; units with fewer slots are
		/// skipped.
		/// </summary>
		public void ModifyUnitCoolTime(int player, int unitKind, int unitNum, int locationIdxSrc, eModifyValue modifyValue, int magicSlot, float coolTime)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdxSrc);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				if (unitInLocation[i].magics.Count > magicSlot)
				{
					float magicCoolTime = unitInLocation[i].magics[magicSlot].GetMagicCoolTime();
					if (modifyValue == eModifyValue.add)
					{
						unitInLocation[i].magics[magicSlot].SetMagicCoolTime(magicCoolTime + coolTime);
					}
					else if (modifyValue == eModifyValue.subtract)
					{
						unitInLocation[i].magics[magicSlot].SetMagicCoolTime(magicCoolTime - coolTime);
					}
					else if (modifyValue == eModifyValue.set)
					{
						unitInLocation[i].magics[magicSlot].SetMagicCoolTime(coolTime);
					}
				}
			}
		}

		/// <summary>
		/// Server value requests go only to players who are not out. This matters for slot and
		/// running-player selectors, which, unlike group selectors, do not drop such players. The
		/// three methods below follow the same rule.
		/// </summary>
		public void GetServerValues(int player)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (!battlePlayer[i].GameOver)
				{
					this.battleRoom.simBattleViewer.Usemap_GetServerValues(battlePlayer[i].uid);
				}
			}
		}

		public void GetServerValue(int player, int serverValueIdx, int playerValueIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (!battlePlayer[i].GameOver)
				{
					this.battleRoom.simBattleViewer.Usemap_GetServerValue(battlePlayer[i].uid, serverValueIdx, playerValueIdx);
				}
			}
		}

		public void SetServerValues(int player)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (!battlePlayer[i].GameOver)
				{
					this.battleRoom.simBattleViewer.Usemap_SetServerValues(battlePlayer[i].uid);
				}
			}
		}

		public void SetServerValue(int player, int serverValueIdx, int playerValueIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (!battlePlayer[i].GameOver)
				{
					this.battleRoom.simBattleViewer.Usemap_SetServerValue(battlePlayer[i].uid, serverValueIdx, playerValueIdx);
				}
			}
		}

		/// <summary>
		/// Each selected player gets a revealer for its own team at the location's center.
		/// </summary>
		public void MakeMapRevealer(int player, int locationIdx, int sight, float time)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.MakeMapRevealer(battlePlayer[i].uid, battlePlayer[i].teamID, this.locationList[locationIdx].center, time, sight);
			}
		}

		/// <summary>
		/// Passes the location as corner coordinates, from (x, y) to (x + width, y + height).
		/// </summary>
		public void RemoveMapRevealer(int player, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.RemoveMapRevealer(battlePlayer[i].uid, this.locationList[locationIdx].x, this.locationList[locationIdx].y, this.locationList[locationIdx].x + this.locationList[locationIdx].width, this.locationList[locationIdx].y + this.locationList[locationIdx].height);
			}
		}

		/// <summary>
		/// For the running player, selects up to 100000 of that player's units of the kind in the
		/// location that can be controlled. Units with canControl 0 are removed from the shared
		/// buffer from the end backwards, so a removal does not shift entries that are still to be
		/// checked.
		/// </summary>
		public void TargetSelect(int unitKind, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(CURRENT_PLAYER);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 100000, locationIdx);
			if (unitInLocation.Count == 0)
			{
				return;
			}
			for (int i = unitInLocation.Count - 1; i >= 0; i--)
			{
				if (unitInLocation[i].Info.canControl == 0)
				{
					unitInLocation.RemoveAt(i);
				}
			}
			if (unitInLocation.Count > 0)
			{
				this.battleRoom.simBattleViewer.Usemap_SelectUnits(battlePlayer[0].uid, unitInLocation);
			}
		}

		/// <summary>
		/// Shows the minimap effect at the location's center for each selected player only.
		/// </summary>
		public void MinimapEffect(int player, int locationIdx, string effectName, float time)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.ShowMinimapEffect(battlePlayer[i].uid, this.locationList[locationIdx].center, effectName, time);
			}
		}

		/// <summary>
		/// Changes the magic in one slot for each selected unit that has a magic list with that
		/// slot.
		/// </summary>
		public void ChangeMagic(int player, int locationIdx, int unitKind, int unitNum, int magicSlot, int magicKind)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				if (unitInLocation[i].magics != null && unitInLocation[i].magics.Count > magicSlot)
				{
					unitInLocation[i].magics[magicSlot].MagicChange(magicKind);
				}
			}
		}

		/// <summary>
		/// Mission text calls go through each player's own BattleRoom reference rather than this
		/// object's battleRoom.
		/// </summary>
		public void DisplayMissionText(int player, int textIdx, int infoTextIdx, int valueIdx1, int valueIdx2)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].BattleRoom.simBattleViewer.Usemap_MissionText(battlePlayer[i].uid, textIdx, infoTextIdx, valueIdx1, valueIdx2);
			}
		}

		public void HideMissionText(int player, int type)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].BattleRoom.simBattleViewer.Usemap_MissionTextHide(battlePlayer[i].uid, type);
			}
		}

		public void ShowArrowPoint(int player, int locationIdx, float direction, float size)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].BattleRoom.simBattleViewer.Usemap_ShowPoint(battlePlayer[i].uid, this.locationList[locationIdx].center, direction, size);
			}
		}

		/// <summary>
		/// A locationIdx of 0 or less sends (-1, -1, -1) instead of a center, in line with index 0
		/// not naming a rectangle.
		/// </summary>
		public void HideArrowPoint(int player, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			Vector3 center = new Vector3(-1f, -1f, -1f);
			if (locationIdx > 0)
			{
				center = this.locationList[locationIdx].center;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].BattleRoom.simBattleViewer.Usemap_ShowPointHide(battlePlayer[i].uid, center);
			}
		}

		/// <summary>
		/// Turns on the range display of selected units whose Info.AttackType is exactly "Range",
		/// considering up to 10000 units.
		/// </summary>
		public void ShowAttackRange(int player, int locationIdx, int unitKind)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 10000, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				if (unitInLocation[i].Info.AttackType == "Range")
				{
					unitInLocation[i].simViewer.ShowRange(true);
				}
			}
		}

		public void HideAttackRange(int player, int locationIdx, int unitKind)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 10000, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				if (unitInLocation[i].Info.AttackType == "Range")
				{
					unitInLocation[i].simViewer.ShowRange(false);
				}
			}
		}

		/// <summary>
		/// Adds to, subtracts from, or sets each selected player's amount.
		/// </summary>
		public void ModifyAmmount(int player, int ammountNum, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (modifyValue == eModifyValue.add)
				{
					battlePlayer[i].AddAmount(ammountNum);
				}
				else if (modifyValue == eModifyValue.subtract)
				{
					battlePlayer[i].SubtractAmount(ammountNum);
				}
				else if (modifyValue == eModifyValue.set)
				{
					battlePlayer[i].SetAmount(ammountNum);
				}
			}
		}

		/// <summary>
		/// The amount comes from one value of the first player of playerDst and is applied to every
		/// player of playerSrc. The source selection is copied first because the second lookup
		/// reuses the buffer.
		/// </summary>
		public void ModifyAmmountPlayerValue(int playerSrc, int playerDst, int playerValueIdx, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = new List<BattlePlayer>(this.GetBattlePlayer(playerSrc));
			if (battlePlayer.Count == 0)
			{
				return;
			}
			List<BattlePlayer> battlePlayer2 = this.GetBattlePlayer(playerDst);
			if (battlePlayer2.Count == 0)
			{
				return;
			}
			int amount = battlePlayer2[0].usemapValues[playerValueIdx];
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (modifyValue == eModifyValue.add)
				{
					battlePlayer[i].AddAmount(amount);
				}
				else if (modifyValue == eModifyValue.subtract)
				{
					battlePlayer[i].SubtractAmount(amount);
				}
				else if (modifyValue == eModifyValue.set)
				{
					battlePlayer[i].SetAmount(amount);
				}
			}
		}

		/// <summary>
		/// Hands up to unitNum of the source selection's units in the location to the first
		/// destination player by changing their team.
		/// </summary>
		public void GiveUnitToPlayer(int playerSrc, int locationIdx, int unitKind, int unitNum, int playerDst)
		{
			List<BattlePlayer> list = new List<BattlePlayer>();
			list.AddRange(this.GetBattlePlayer(playerSrc));
			if (list.Count == 0)
			{
				return;
			}
			List<BattlePlayer> list2 = new List<BattlePlayer>();
			list2.AddRange(this.GetBattlePlayer(playerDst));
			if (list2.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(list);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].StatusChange_TeamChange(list2[0].uid);
			}
		}

		/// <summary>
		/// A negative argument leaves that farm setting unchanged.
		/// </summary>
		public void SetPvpFarm(int player, int maxcapacity, int getgold, float goldTime)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (maxcapacity >= 0)
				{
					battlePlayer[i].MaxCapacity = maxcapacity;
				}
				if (getgold >= 0)
				{
					battlePlayer[i].farmGetGold = getgold;
				}
				if (goldTime >= 0f)
				{
					battlePlayer[i].farmGoldTime = goldTime;
				}
			}
		}

		/// <summary>
		/// The running player's camera follows the first matching unit owned by the given
		/// selection; with no such unit nothing changes.
		/// </summary>
		public void SetCameraUnitTracking(int player, int locationIdx, int unitKind)
		{
			List<BattlePlayer> list = new List<BattlePlayer>();
			list.AddRange(this.GetBattlePlayer(player));
			if (list.Count == 0)
			{
				return;
			}
			List<BattlePlayer> list2 = new List<BattlePlayer>();
			list2.AddRange(this.GetBattlePlayer(CURRENT_PLAYER));
			if (list2.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(list);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1, locationIdx);
			for (int i = 0; i < list2.Count; i++)
			{
				if (unitInLocation.Count > 0)
				{
					unitInLocation[0].simViewer.UnitCameraTracking(true, list2[i].uid);
				}
			}
		}

		public void SetCameraUnitTrackingOff()
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(CURRENT_PLAYER);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			this.battleRoom.simBattleViewer.CameraUnitTrackingOff(battlePlayer[0].uid);
		}

		/// <summary>
		/// Updates kill counters keyed by unit kind. A missing key starts from 0, so subtract
		/// stores -unitNum.
		/// </summary>
		public void SetKillCount(int player, int unitKind, int unitNum, eModifyValue modify)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (battlePlayer[i].killUnitPointDic.ContainsKey(unitKind))
				{
					if (modify == eModifyValue.add)
					{
						battlePlayer[i].killUnitPointDic[unitKind] += unitNum;
					}
					else if (modify == eModifyValue.set)
					{
						battlePlayer[i].killUnitPointDic[unitKind] = unitNum;
					}
					else if (modify == eModifyValue.subtract)
					{
						battlePlayer[i].killUnitPointDic[unitKind] -= unitNum;
					}
				}
				else if (modify == eModifyValue.add)
				{
					battlePlayer[i].killUnitPointDic.Add(unitKind, unitNum);
				}
				else if (modify == eModifyValue.set)
				{
					battlePlayer[i].killUnitPointDic.Add(unitKind, unitNum);
				}
				else if (modify == eModifyValue.subtract)
				{
					battlePlayer[i].killUnitPointDic.Add(unitKind, -unitNum);
				}
			}
		}

		/// <summary>
		/// Same as SetKillCount, for the death counters that CheckDeathUnit reads.
		/// </summary>
		public void SetDeathCount(int player, int unitKind, int unitNum, eModifyValue modify)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (battlePlayer[i].deathUnitPointDic.ContainsKey(unitKind))
				{
					if (modify == eModifyValue.add)
					{
						battlePlayer[i].deathUnitPointDic[unitKind] += unitNum;
					}
					else if (modify == eModifyValue.set)
					{
						battlePlayer[i].deathUnitPointDic[unitKind] = unitNum;
					}
					else if (modify == eModifyValue.subtract)
					{
						battlePlayer[i].deathUnitPointDic[unitKind] -= unitNum;
					}
				}
				else if (modify == eModifyValue.add)
				{
					battlePlayer[i].deathUnitPointDic.Add(unitKind, unitNum);
				}
				else if (modify == eModifyValue.set)
				{
					battlePlayer[i].deathUnitPointDic.Add(unitKind, unitNum);
				}
				else if (modify == eModifyValue.subtract)
				{
					battlePlayer[i].deathUnitPointDic.Add(unitKind, -unitNum);
				}
			}
		}

		/// <summary>
		/// Edits navigation grid cells under the location in 1-unit steps from x up to, but not
		/// including, x + width, and likewise on z. Example: x 2 with width 3 visits 2, 3 and 4.
		/// navigable 0 blocks a cell with weight 255, above 0 opens it with weight 1. A negative
		/// navigable, height or bitFlag leaves that property alone. The mask is cast to ushort,
		/// keeping its low 16 bits, and points with no cell are skipped.
		/// </summary>
		public void SetMapGridData(int locationIdx, int navigable, float height, int bitFlag)
		{
			UsemapLocation usemapLocation = this.locationList[locationIdx];
			float xStart = usemapLocation.x;
			float xEnd = usemapLocation.x + usemapLocation.width;
			float yStart = usemapLocation.y;
			float yEnd = usemapLocation.y + usemapLocation.height;
			for (float x = xStart; x < xEnd; x += 1f)
			{
				for (float y = yStart; y < yEnd; y += 1f)
				{
					NavMeshPlus.Plugin.GridCell cell = this.battleRoom.NavService.GetCell(new Vector3(x, 0f, y));
					if (cell != null)
					{
						if (navigable >= 0)
						{
							if (navigable == 0)
							{
								cell.weight = 255;
								cell.SetNavigable(false);
							}
							else
							{
								cell.weight = 1;
								cell.SetNavigable(true);
							}
						}
						if (height >= 0f)
						{
							cell.height = height;
						}
						if (bitFlag >= 0)
						{
							cell.SetFlagMask((ushort)bitFlag);
						}
					}
				}
			}
		}

		/// <summary>
		/// se plays a 2D sound, bgm the music track, and amb the ambient track, each only for the
		/// selected player.
		/// </summary>
		public void PlaySound(int player, eSoundType type, string fileName)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (type == eSoundType.se)
				{
					this.battleRoom.simBattleViewer.PlayAudio2D(fileName, battlePlayer[i].uid, true);
				}
				else if (type == eSoundType.bgm)
				{
					this.battleRoom.simBattleViewer.PlayAudioBGM(fileName, battlePlayer[i].uid);
				}
				else if (type == eSoundType.amb)
				{
					this.battleRoom.simBattleViewer.PlayAudioAMB(fileName, battlePlayer[i].uid);
				}
			}
		}

		/// <summary>
		/// On the first matching building in the location, sets the level at which it makes the
		/// given unit kind, adding the entry if it is missing.
		/// </summary>
		public void SetBuildingMakeUnitLevel(int player, int locationIdx, int buildingKind, int unitKind, int unitLevel)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, buildingKind, 1, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				BattleUnit battleUnit = unitInLocation[i];
				if (battleUnit.manufactureUnitLevel.ContainsKey(unitKind))
				{
					battleUnit.manufactureUnitLevel[unitKind] = unitLevel;
				}
				else
				{
					battleUnit.manufactureUnitLevel.Add(unitKind, unitLevel);
				}
			}
		}

		public void SetCpuSmartPingAction(int player, eUse useSmartPing)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].cpuUseSmartPing = (useSmartPing == eUse.Use);
			}
		}

		/// <summary>
		/// Sets the units' invincible flag from useInvisible, for up to 1000000 units.
		/// </summary>
		public void SetUnitInvisible(int player, int locationIdx, int unitKind, eUse useInvisible)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1000000, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].invincible = (useInvisible == eUse.Use);
			}
		}

		/// <summary>
		/// timer is applied in whole seconds to each player's float countdown.
		/// </summary>
		public void SetCountDownTimer(int player, int timer, eModifyValue modifyType)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (modifyType == eModifyValue.add)
				{
					battlePlayer[i].countDownTimer += (float)timer;
				}
				else if (modifyType == eModifyValue.set)
				{
					battlePlayer[i].countDownTimer = (float)timer;
				}
				else if (modifyType == eModifyValue.subtract)
				{
					battlePlayer[i].countDownTimer -= (float)timer;
				}
			}
		}

		/// <summary>
		/// Each selected unit uses its magic slot toward the destination's 2D center.
		/// </summary>
		public void UseMagic(int player, int locationIdxSrc, int unitKind, int locationIdxDst, int magicSlot)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1000000, locationIdxSrc);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].GeneralUseMagic(magicSlot, this.locationList[locationIdxDst].center2.x, this.locationList[locationIdxDst].center2.y, null);
			}
		}

		/// <summary>
		/// Gives each selected unit the destination rectangle's bounds and the interval range
		/// through SetJunkYardDog.
		/// </summary>
		public void JunkYardDog(int player, int locationIdxSrc, int unitKind, int locationIdxDst, float intervalTimeMin, float intervalTimeMax)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1000000, locationIdxSrc);
			float xStart = this.locationList[locationIdxDst].x;
			float xEnd = xStart + this.locationList[locationIdxDst].width;
			float yStart = this.locationList[locationIdxDst].y;
			float yEnd = yStart + this.locationList[locationIdxDst].height;
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].SetJunkYardDog(intervalTimeMin, intervalTimeMax, xStart, xEnd, yStart, yEnd);
			}
		}

		/// <summary>
		/// Condition that always holds.
		/// </summary>
		public bool Always()
		{
			return true;
		}

		/// <summary>
		/// Counts units of a kind that the selection owns in the location, capped at num + 1. The
		/// cap is enough because the tests only ask whether the count equals, is at most, or is at
		/// least num. eQuantity.least holds when the count is at most num, and eQuantity.most when
		/// it is at least num. Example: num 3 with five units gives a count of 4, so exactly is
		/// false, least false, most true.
		/// </summary>
		public bool Bring(int player, int kind, int num, eQuantity quantity, int locationIndex)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, kind, num + 1, locationIndex);
			if (quantity == eQuantity.exactly && unitInLocation.Count == num)
			{
				return true;
			}
			if (quantity == eQuantity.least && unitInLocation.Count <= num)
			{
				return true;
			}
			if (quantity == eQuantity.most && unitInLocation.Count >= num)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same test as Bring, over the whole map (location 0).
		/// </summary>
		public bool UnitNum(int player, int kind, int num, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, kind, num + 1, 0);
			if (quantity == eQuantity.exactly && unitInLocation.Count == num)
			{
				return true;
			}
			if (quantity == eQuantity.least && unitInLocation.Count <= num)
			{
				return true;
			}
			if (quantity == eQuantity.most && unitInLocation.Count >= num)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sums the amounts of the selected players before comparing; an empty selection sums to 0.
		/// </summary>
		public bool Accumulation(int player, int amount, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int total = 0;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				total += battlePlayer[i].GetAmount();
			}
			if (quantity == eQuantity.exactly && total == amount)
			{
				return true;
			}
			if (quantity == eQuantity.least && total <= amount)
			{
				return true;
			}
			if (quantity == eQuantity.most && total >= amount)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Compares one map-wide value with a constant, with the same least and most directions as
		/// Bring.
		/// </summary>
		public bool Value(int valueIdx, int value, eQuantity quantity)
		{
			if (quantity == eQuantity.exactly && this.usemapData.values[valueIdx].value == value)
			{
				return true;
			}
			if (quantity == eQuantity.least && this.usemapData.values[valueIdx].value <= value)
			{
				return true;
			}
			if (quantity == eQuantity.most && this.usemapData.values[valueIdx].value >= value)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Compares two map-wide values; least holds when the source is at most the destination.
		/// </summary>
		public bool ValueToValue(int valueIdxSrc, int valueIdxDst, eQuantity quantity)
		{
			if (quantity == eQuantity.exactly && this.usemapData.values[valueIdxSrc].value == this.usemapData.values[valueIdxDst].value)
			{
				return true;
			}
			if (quantity == eQuantity.least && this.usemapData.values[valueIdxSrc].value <= this.usemapData.values[valueIdxDst].value)
			{
				return true;
			}
			if (quantity == eQuantity.most && this.usemapData.values[valueIdxSrc].value >= this.usemapData.values[valueIdxDst].value)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sums one value over the selected players before comparing, so a group is tested on its
		/// total.
		/// </summary>
		public bool ValuePlayer(int player, int valueIdx, int value, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int num = 0;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				num += battlePlayer[i].usemapValues[valueIdx];
			}
			if (quantity == eQuantity.exactly && num == value)
			{
				return true;
			}
			if (quantity == eQuantity.least && num <= value)
			{
				return true;
			}
			if (quantity == eQuantity.most && num >= value)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Both selections are copied before summing because the second lookup clears the shared
		/// buffer.
		/// </summary>
		public bool ValuePlayerToPlayer(int playerSrc, int valueIdxSrc, int playerDst, int valueIdxDst, eQuantity quantity)
		{
			List<BattlePlayer> list = new List<BattlePlayer>();
			list.AddRange(this.GetBattlePlayer(playerSrc));
			List<BattlePlayer> list2 = new List<BattlePlayer>();
			list2.AddRange(this.GetBattlePlayer(playerDst));
			int num = 0;
			int num2 = 0;
			for (int i = 0; i < list.Count; i++)
			{
				num += list[i].usemapValues[valueIdxSrc];
			}
			for (int j = 0; j < list2.Count; j++)
			{
				num2 += list2[j].usemapValues[valueIdxDst];
			}
			if (quantity == eQuantity.exactly && num == num2)
			{
				return true;
			}
			if (quantity == eQuantity.least && num <= num2)
			{
				return true;
			}
			if (quantity == eQuantity.most && num >= num2)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// exactly is true from time until half a second after it.
		/// </summary>
		public bool ElapsedTime(float time, eQuantity quantity)
		{
			if (quantity == eQuantity.exactly && this.battleRoom.ElapsedTime - time >= 0f && this.battleRoom.ElapsedTime - time < 0.5f)
			{
				return true;
			}
			// These compare against the room's ElapsedTime, not the time passed to Update. least
			// holds while IsT1OverT2 finds time over the room's time, and most when the room's
			// time is over time.
			if (quantity == eQuantity.least && SyncData.IsT1OverT2(time, this.battleRoom.ElapsedTime))
			{
				return true;
			}
			if (quantity == eQuantity.most && SyncData.IsT1OverT2(this.battleRoom.ElapsedTime, time))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sums the kill counters for the kind across the selection; a player with no entry
		/// contributes 0.
		/// </summary>
		public bool CheckKillUnit(int player, int kind, int unitNum, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int num = 0;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (battlePlayer[i].killUnitPointDic.ContainsKey(kind))
				{
					num += battlePlayer[i].killUnitPointDic[kind];
				}
			}
			if (quantity == eQuantity.exactly && num == unitNum)
			{
				return true;
			}
			if (quantity == eQuantity.least && num <= unitNum)
			{
				return true;
			}
			if (quantity == eQuantity.most && num >= unitNum)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same as CheckKillUnit, for the death counters.
		/// </summary>
		public bool CheckDeathUnit(int player, int kind, int unitNum, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int num = 0;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (battlePlayer[i].deathUnitPointDic.ContainsKey(kind))
				{
					num += battlePlayer[i].deathUnitPointDic[kind];
				}
			}
			if (quantity == eQuantity.exactly && num == unitNum)
			{
				return true;
			}
			if (quantity == eQuantity.least && num <= unitNum)
			{
				return true;
			}
			if (quantity == eQuantity.most && num >= unitNum)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Holds only when every selected player matches the requested type; an empty selection
		/// passes.
		/// </summary>
		public bool CheckNPCPlayer(int player, ePlayer ePType)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (ePType == ePlayer.NPC && battlePlayer[i].PLAYERTYPE != BattlePlayer.eType.NPC)
				{
					return false;
				}
				if (ePType == ePlayer.Player && battlePlayer[i].PLAYERTYPE == BattlePlayer.eType.NPC)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Tests the HP of the first matching unit only; no unit means false.
		/// </summary>
		public bool CheckUnitHp(int player, int locationIdx, int unitkind, int unithp, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitkind, 1, locationIdx);
			if (unitInLocation.Count > 0)
			{
				if (quantity == eQuantity.exactly && unitInLocation[0].HP == unithp)
				{
					return true;
				}
				if (quantity == eQuantity.least && unitInLocation[0].HP <= unithp)
				{
					return true;
				}
				if (quantity == eQuantity.most && unitInLocation[0].HP >= unithp)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Holds if any selected player's completion state for the upgrade equals the requested
		/// one; an empty selection fails.
		/// </summary>
		public bool CheckUpgrade(int player, int upgradeKind, eComplete completeType)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			bool flag = completeType == eComplete.Complete;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (battlePlayer[i].isComplete_Upgrade(upgradeKind) == flag)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Tests the first matching unit's upgrade state, as its owner records it for that unit's
		/// ID.
		/// </summary>
		public bool CheckUpgradeUnit(int player, int locationIdx, int unitKind, int upgradeKind, eComplete completeType)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1, locationIdx);
			bool flag = completeType == eComplete.Complete;
			return unitInLocation.Count > 0 && unitInLocation[0].CurPlayer.isComplete_Upgrade((int)unitInLocation[0].ID, upgradeKind) == flag;
		}

		/// <summary>
		/// An empty selection returns false, and each countdown is truncated to whole seconds
		/// before it is compared.
		/// </summary>
		public bool CheckCountDownTime(int player, int timer, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return false;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (quantity == eQuantity.exactly)
				{
					if ((int)battlePlayer[i].countDownTimer == timer)
					{
						return false;
					}
				}
				else if (quantity == eQuantity.least)
				{
					if ((int)battlePlayer[i].countDownTimer <= timer)
					{
						return false;
					}
				}
				else if (quantity == eQuantity.most && (int)battlePlayer[i].countDownTimer >= timer)
				{
					return false;
				}
			}
			return true;
		}
	}
}
