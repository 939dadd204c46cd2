/*
 * Runs one magic slot of a battle unit in the simulation: it loads the magic's table row, keeps
 * its cooldown against the room's elapsed time, and starts casts either automatically
 * (UsePassiveMagic, for passive magic or for a CPU player's active magic) or on request
 * (UseActiveMagic). A started cast is finished by MagicActionCheck, which has to be called again
 * as time advances because it acts only once the elapsed time passes the stored times. A cast has
 * two timed phases keyed on magicKeyTime: castingMotion ends MAGIC_TIME before the key time and
 * plays the skill motion, and castingMagic ends at the key time and runs the MagicAction delegate
 * that MagicSetting chose from the row's MAGIC_ACTION string. Most delegates spawn a bullet
 * carrying a BattleMagicAction, and the static ActiveMagicTarget and IsMagicTarget decide which
 * units that action hits. Automatic casts pick their target through GetTarget, SelectTeam and
 * SelectUnit.
 */
using static AC;
using BaseTable;
using NavMeshPlus.Plugin;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
	/// <summary>
	/// One instance per magic slot; its state is shared between the start methods (UsePassiveMagic,
	/// UseActiveMagic) and MagicActionCheck, which must see the fields they set.
	/// </summary>
	public class BattleMagicObj
	{
		/// <summary>
		/// Extra gate for automatic casts, set through SetMagicCpuFunc; a false result makes
		/// UsePassiveMagic return after zeroing subCheckTime, with the cooldown untouched.
		/// </summary>
		public delegate bool CPU_MAGIC_CHECK(BattleUnit _unit);

		/// <summary>
		/// Effect run when a cast resolves; true means it fired, which is what allows a
		/// CHANGE_MAGIC swap to follow.
		/// </summary>
		private delegate bool MAGIC_ACTION();

		private BattleUnit owner;

		/// <summary>
		/// Unit chosen by GetTarget or passed to UseActiveMagic; target-based effects read it, and
		/// MagicActionCheck aims at it when targetPos is zero.
		/// </summary>
		private BattleUnit target;

		/// <summary>
		/// Overwritten by MagicSetting with the loaded row's MAGICKIND, so after MagicChange it
		/// names the swapped-in magic and every new BattleMagicAction is built with it.
		/// </summary>
		public int magicKind;

		/// <summary>
		/// UsePassiveMagic casts only while this is true; nothing in this class sets it.
		/// </summary>
		public bool searchTarget;

		public NrMagicInfo magicInfo;

		/// <summary>
		/// World point the cast aims at; Vector3.zero means no point, and MagicActionCheck then
		/// falls back to the target unit or the owner.
		/// </summary>
		private Vector3 targetPos = Vector3.zero;

		/// <summary>
		/// Elapsed time at which the slot reverts to backupKind after a CHANGE_MAGIC swap; a value
		/// of 0 or less means no revert is pending.
		/// </summary>
		private float backupTime;

		/// <summary>
		/// Extra wait added to the remaining cooldown in UsePassiveMagic after a failed roll or a
		/// missing target; it is reset to 0 once the cooldown check passes.
		/// </summary>
		private float subCheckTime;

		private bool enable = true;

		/// <summary>
		/// Kind to revert to after a swap; -1 means none.
		/// </summary>
		private int backupKind = -1;

		/// <summary>
		/// Ready state as last seen by CheckCoolTime; only its flip from false to true fires the
		/// ready effects, so they appear once per cooldown.
		/// </summary>
		private bool checkCoolTimeMagic = true;

		/// <summary>
		/// Elapsed time the cooldown counts from: the magic is ready once this plus REUSETIME is no
		/// longer above the current elapsed time. It is kept in an AC.ACFloat and accessed only
		/// through Time_UseMagic.
		/// </summary>
		private AC.ACFloat time_usemagic;

		/// <summary>
		/// Elapsed time at which the cast resolves (cast start + CASTING_TIME + MAGIC_TIME); 0
		/// means no cast is pending.
		/// </summary>
		private float magicKeyTime;

		/// <summary>
		/// True from cast start until MagicActionCheck runs the effect; while set, UsePassiveMagic
		/// starts nothing.
		/// </summary>
		private bool castingMagic;

		/// <summary>
		/// True from cast start until the motion phase ends, MAGIC_TIME before magicKeyTime.
		/// </summary>
		private bool castingMotion;

		private SimBattleRoom room;

		/// <summary>
		/// Chosen by MagicSetting; it stays null when the row was missing at construction, and
		/// MagicActionCheck and UsePassiveMagic return at once while it is null.
		/// </summary>
		private MAGIC_ACTION MagicAction;

		/// <summary>
		/// While true UsePassiveMagic does nothing; UseActiveMagic clears it.
		/// </summary>
		public bool checkActiveMagic;

		private CPU_MAGIC_CHECK cpuMagicCheck;

		public BattleUnit Owner
		{
			get
			{
				return this.owner;
			}
		}

		public float Time_UseMagic
		{
			get
			{
				return this.time_usemagic.value;
			}
			private set
			{
				this.time_usemagic.value = value;
			}
		}

		public float MagicKeyTime
		{
			get
			{
				return this.magicKeyTime;
			}
			set
			{
				this.magicKeyTime = value;
			}
		}

		/// <summary>
		/// Setting this from outside changes only castingMagic; castingMotion and magicKeyTime keep
		/// their values.
		/// </summary>
		public bool UseMagic
		{
			get
			{
				return this.castingMagic;
			}
			set
			{
				this.castingMagic = value;
			}
		}

		/// <summary>
		/// Loads the row for this kind and the room's type. With no row the error is logged and
		/// MagicSetting is skipped, so MagicAction stays null and MagicActionCheck and
		/// UsePassiveMagic return at their first check.
		/// </summary>
		public BattleMagicObj(BattleUnit _owner, int _magickind)
		{
			// The ACFloat has to exist before anything writes Time_UseMagic, and MagicSetting
			// below writes it.
			this.time_usemagic = new AC.ACFloat(0f, AC.Instance.NewKey);
			this.owner = _owner;
			this.room = this.owner.BattleRoom;
			this.magicKind = _magickind;
			this.magicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(_magickind, this.owner.BattleRoom.Type);
			if (this.magicInfo == null)
			{
				MPLOG.LogServerError(string.Format("magicinfo is null. kind:{0}", _magickind));
			}
			else
			{
				this.MagicSetting();
			}
		}

		public NrMagicInfo GetMagicInfo()
		{
			return this.magicInfo;
		}

		/// <summary>
		/// Passing null removes the extra check, since UsePassiveMagic calls it only when non-null.
		/// </summary>
		public void SetMagicCpuFunc(CPU_MAGIC_CHECK checkFunc)
		{
			this.cpuMagicCheck = checkFunc;
		}

		/// <summary>
		/// Leaves exactly setCoolTimeValue seconds of cooldown: with REUSETIME 10, elapsed 50 and a
		/// value of 3, Time_UseMagic becomes 43, so the magic is ready at 53.
		/// </summary>
		public void SetMagicCoolTime(float setCoolTimeValue)
		{
			this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime - this.magicInfo.REUSETIME + setCoolTimeValue;
		}

		/// <summary>
		/// Moves the cooldown start later by a fraction of REUSETIME, which lengthens the remaining
		/// wait: REUSETIME 10 and 0.2 add 2 seconds.
		/// </summary>
		public void SubtractMagicCoolTimePer(float setCoolTimeValue)
		{
			float coolTime = this.magicInfo.REUSETIME * setCoolTimeValue;
			this.Time_UseMagic += coolTime;
		}

		/// <summary>
		/// First pulls a cooldown start lying in the future back to now, then moves it earlier by
		/// the fraction of REUSETIME, shortening the wait: REUSETIME 10, fraction 0.3, elapsed 50
		/// and start 45 give start 42, ready at 52 instead of 55.
		/// </summary>
		public void AddMagicCoolTimePer(float setCoolTimeValue)
		{
			float coolTime = this.magicInfo.REUSETIME * setCoolTimeValue;
			if (this.Time_UseMagic > this.owner.BattleRoom.ElapsedTime)
			{
				this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime;
			}
			this.Time_UseMagic -= coolTime;
		}

		/// <summary>
		/// Marks the magic as used coolTime seconds ago, leaving (1 - fraction) of REUSETIME: a
		/// fraction of 0.25 with REUSETIME 8 leaves 6 seconds.
		/// </summary>
		public void SetMagicCoolTimePer(float setCoolTimeValue)
		{
			float coolTime = this.magicInfo.REUSETIME * setCoolTimeValue;
			this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime - coolTime;
		}

		/// <summary>
		/// A disabled slot makes UseActiveMagic return MISS and UsePassiveMagic return at once; a
		/// cast already started still resolves in MagicActionCheck, which does not read this flag.
		/// </summary>
		public void SetMagicEnable(bool _enable)
		{
			this.enable = _enable;
		}

		/// <summary>
		/// Acts only in RTS rooms. It watches the ready state through checkCoolTimeMagic so the
		/// cooldown-square effects fire once, on the first call after the cooldown passes, and only
		/// for ACTIVE magic.
		/// </summary>
		public void CheckCoolTime()
		{
			if (this.owner.BattleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
			{
				return;
			}
			if (!this.checkCoolTimeMagic)
			{
				// The test is strict, so the call where start + REUSETIME equals the elapsed time
				// does not yet count as ready.
				if (this.Time_UseMagic + this.magicInfo.REUSETIME < this.owner.BattleRoom.ELAPSEDTIME)
				{
					this.checkCoolTimeMagic = true;
					if (this.magicInfo.MAGIC_TYPE == NrMagicInfo.eMagicType.ACTIVE)
					{
						this.owner.BattleRoom.simBattleViewer.MakeSideUIEffect("interface/eff_ui_cooldownsquare", 0f, 5f, 0.67f, this.owner.Kind, this.owner.ID, this.owner.UID);
						this.owner.BattleRoom.simBattleViewer.MakeMagicUIEffect("interface/eff_ui_cooldownsquare", 0f, 5f, 1f, this.owner.ID, this.owner.UID);
					}
				}
			}
			else if (this.Time_UseMagic + this.magicInfo.REUSETIME > this.owner.BattleRoom.ELAPSEDTIME)
			{
				// Any later move of the cooldown end past the elapsed time, such as a new cast,
				// rearms the ready effect.
				this.checkCoolTimeMagic = false;
			}
		}

		/// <summary>
		/// Advances a started cast, in this order: a dead owner aborts it; a pending CHANGE_MAGIC
		/// revert is applied; the motion phase ends; the gauge shows progress; the effect runs at
		/// magicKeyTime. With CASTING_TIME 1, MAGIC_TIME 0.5 and a start at 10, magicKeyTime is
		/// 11.5, the motion ends once elapsed passes 11 and the effect runs once it passes 11.5.
		/// </summary>
		public void MagicActionCheck()
		{
			if (this.MagicAction == null)
			{
				return;
			}
			// A dead owner cancels the cast without running its effect and without touching the
			// cooldown.
			if (GameDef.IsTargetDead(Owner))
			{
				if (this.castingMotion || this.castingMagic)
				{
					this.castingMotion = false;
					this.castingMagic = false;
					this.magicKeyTime = 0f;
				}
				return;
			}
			// Reverts to the kind swapped out by CHANGE_MAGIC once its CHANGE_MAGIC_BACK delay has
			// passed, restarting the cooldown from now. Only magicInfo is replaced here;
			// MagicAction and magicKind stay as the last MagicSetting left them.
			if (this.backupKind >= 0 && this.backupTime > 0f && this.backupTime < this.owner.BattleRoom.ElapsedTime)
			{
				this.magicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(this.backupKind, Owner.BattleRoom.Type);
				this.backupKind = -1;
				this.backupTime = -1f;
				this.Owner.simViewer.InvalidateMagicInfo(this.owner.UID);
				this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime;
			}
			// End of the motion phase, once elapsed passes magicKeyTime - MAGIC_TIME;
			// castingMotion is cleared first so this block runs once per cast.
			if (this.castingMotion && this.magicKeyTime > 0f && this.magicKeyTime - this.magicInfo.MAGIC_TIME < this.owner.BattleRoom.ElapsedTime)
			{
				this.castingMotion = false;
				if (this.magicInfo.UNCANCEL)
				{
					// Uncancelable magic locks the owner for SKILL_TIME from now.
					this.Owner.MagicUnCancelTime = this.owner.BattleRoom.ElapsedTime + this.magicInfo.SKILL_TIME;
				}
				// A point off the nav grid has no cell; its grid coordinate is clamped into
				// 0..size-1 on both axes and turned back into a world position, so the motion aims
				// at the grid edge. With a size of 128, a coordinate of 140 becomes 127 and -3
				// becomes 0.
				GridCell cell = this.owner.agent.navService.GetCell(this.targetPos);
				if (cell == null)
				{
					Point point;
					this.owner.agent.navService.GetGridCoord(this.targetPos, out point);
					int maxCoord = this.owner.agent.navService.GetSize() - 1;
					if (point.x >= maxCoord)
					{
						point.x = (short)maxCoord;
					}
					if (point.x < 0)
					{
						point.x = 0;
					}
					if (point.y >= maxCoord)
					{
						point.y = (short)maxCoord;
					}
					if (point.y < 0)
					{
						point.y = 0;
					}
					this.targetPos = this.owner.agent.navService.GetWorldPosition(point);
				}
				// The motion aims at targetPos first, then at the target unit, and otherwise at
				// the owner itself.
				Vector3 vector = this.owner.CenterPos;
				if (this.targetPos != Vector3.zero)
				{
					vector = this.targetPos;
				}
				else if (this.target != null)
				{
					vector = this.target.CenterPos;
				}
				// The skill motion plays only for magic that has a casting phase.
				if (this.magicInfo.CASTING_TIME > 0f)
				{
					this.owner.simViewer.GeneralUseSkill(GameDef.eMAGIC_RESULT.SUCCESS, vector, this.magicInfo.SKILL_MOTION);
				}
			}
			// Gauge fill is 1 - remaining / (CASTING_TIME + MAGIC_TIME), passed through
			// SyncData.Round3: with 1.5 in total and 0.6 left it shows 0.6.
			if (this.castingMagic && this.magicKeyTime > this.owner.BattleRoom.ElapsedTime && this.magicInfo.CASTING_GAUGE > 0)
			{
				float value = 1f - SyncData.Round3((double)(this.magicKeyTime - this.owner.BattleRoom.ElapsedTime) / (double)(this.magicInfo.CASTING_TIME + this.magicInfo.MAGIC_TIME));
				this.owner.simViewer.ShowGauge(true, value, 1f, this.magicInfo.CASTING_GAUGE);
			}
			// Resolution. Cast state is cleared before the effect runs, so the slot is free for a
			// new cast even when the effect returns false.
			if (this.castingMagic && this.magicKeyTime > 0f && this.magicKeyTime < this.owner.BattleRoom.ElapsedTime)
			{
				if (this.magicInfo.CASTING_GAUGE > 0)
				{
					this.owner.simViewer.ShowGauge(false, 1f, 1f, this.magicInfo.CASTING_GAUGE);
				}
				this.castingMagic = false;
				this.magicKeyTime = 0f;
				// A human player's targeting point is cleared; a CPU player's is kept.
				if (!Owner.CurPlayer.cpuMode)
				{
					Owner.targetingPosition = Vector3.zero;
				}
				Owner.targetPos = Vector3.zero;
				// Same grid clamp as in the motion phase, so the effect's position lies on the nav
				// grid.
				GridCell cell2 = this.owner.agent.navService.GetCell(this.targetPos);
				if (cell2 == null)
				{
					Point point2;
					this.owner.agent.navService.GetGridCoord(this.targetPos, out point2);
					int maxCoord = this.owner.agent.navService.GetSize() - 1;
					if (point2.x >= maxCoord)
					{
						point2.x = (short)maxCoord;
					}
					if (point2.x < 0)
					{
						point2.x = 0;
					}
					if (point2.y >= maxCoord)
					{
						point2.y = (short)maxCoord;
					}
					if (point2.y < 0)
					{
						point2.y = 0;
					}
					this.targetPos = this.owner.agent.navService.GetWorldPosition(point2);
				}
				// "NONE" in the table means no sound; CastingEffect checks the same marker for its
				// effects and line.
				if (this.magicInfo.MAGIC_SOUND != "NONE")
				{
					this.owner.simViewer.PlayAudio(false, this.magicInfo.MAGIC_SOUND, false, 1);
				}
				// Only a successful effect with CHANGE_MAGIC set swaps the slot. When
				// CHANGE_MAGIC_BACK is non-negative, the current kind and its revert time are
				// saved first; MagicChange then calls MagicSetting, which writes Time_UseMagic
				// again from the new row's PRE_REUSETIME.
				bool flag = this.MagicAction();
				if (flag && this.magicInfo.CHANGE_MAGIC >= 0)
				{
					if (this.magicInfo.CHANGE_MAGIC_BACK >= 0f)
					{
						this.backupKind = this.magicInfo.MAGICKIND;
						this.backupTime = this.owner.BattleRoom.ElapsedTime + this.magicInfo.CHANGE_MAGIC_BACK;
					}
					this.Time_UseMagic = -9999999f;
					this.MagicChange(this.magicInfo.CHANGE_MAGIC);
				}
				// The skill-use event is reported whether or not the effect succeeded.
				this.owner.simViewer.SetEventUnitSkillUse(this.owner.UID, this.owner.Kind);
			}
		}

		/// <summary>
		/// Loads another row into this slot, rebuilds its delegate and cooldown through
		/// MagicSetting, and refreshes the owner's magic UI. A missing row makes MagicSetting log
		/// and return, so the previous MagicAction stays in place.
		/// </summary>
		public void MagicChange(int magicKind)
		{
			this.magicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(magicKind, Owner.BattleRoom.Type);
			this.MagicSetting();
			Owner.simViewer.InvalidateMagicInfo(this.owner.UID);
			Owner.Update_All_Select_UI(this.owner.UID);
		}

		/// <summary>
		/// Automatic cast attempt. The checks run cheapest first; the ones that fail after the
		/// cooldown check set a retry delay through Time_UseMagic and subCheckTime. The cooldown is
		/// committed only after the target, wall and area checks have passed.
		/// </summary>
		public void UsePassiveMagic()
		{
			if (this.MagicAction == null)
			{
				return;
			}
			if (!this.enable)
			{
				return;
			}
			if (this.checkActiveMagic)
			{
				return;
			}
			if (!this.castingMagic && (this.magicInfo.MAGIC_TYPE == NrMagicInfo.eMagicType.PASSIVE || (Owner.CurPlayer.cpuMode && this.magicInfo.MAGIC_TYPE == NrMagicInfo.eMagicType.ACTIVE)))
			{
				if (Owner.CurPlayer.dbgNonMagic)
				{
					return;
				}
				if (this.magicInfo.TARGET_TEAM == NrMagicInfo.eTargetType.NONE)
				{
					return;
				}
				// A true entry for this kind in the player's enable_magicKind map blocks the cast;
				// a missing or false entry allows it.
				if (this.owner.CurPlayer.enable_magicKind.ContainsKey(this.magicInfo.MAGICKIND) && this.owner.CurPlayer.enable_magicKind[this.magicInfo.MAGICKIND])
				{
					return;
				}
				// The remaining wait includes subCheckTime; anything above 1e-6 counts as not
				// ready, which absorbs float error near zero.
				float remainTime = this.Time_UseMagic + this.magicInfo.REUSETIME - this.owner.BattleRoom.ElapsedTime + this.subCheckTime;
				if (!this.searchTarget || remainTime > 1E-06f)
				{
					return;
				}
				this.subCheckTime = 0f;
				if (this.cpuMagicCheck != null && !this.cpuMagicCheck(Owner))
				{
					return;
				}
				// A roll above SUCCESSRATE fails. The cooldown is then marked as just finished and
				// a fifth of REUSETIME is added as subCheckTime, so with REUSETIME 10 the next try
				// comes 2 seconds later.
				int roll = this.owner.BattleRoom.simRandom.Range(0, 100);
				if (roll > this.magicInfo.SUCCESSRATE)
				{
					this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime - this.magicInfo.REUSETIME;
					this.subCheckTime = this.magicInfo.REUSETIME / 5f;
					return;
				}
				// With no target, the next try comes 0.5 seconds later: the remaining wait becomes
				// exactly subCheckTime.
				this.target = this.GetTarget();
				if (this.target == null)
				{
					this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime - this.magicInfo.REUSETIME;
					this.subCheckTime = 0.5f;
					return;
				}
				// In siege rooms a wall between owner and target delays the next try: a start of
				// now - REUSETIME + 0.5 leaves 0.5 seconds of wait.
				if (this.owner.BattleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
				{
					Vector3 b = this.targetPos;
					if (GameDef.IsTargetLive(this.target))
					{
						b = this.target.CenterPos;
					}
					if (this.owner.CheckLineInWall(this.owner.Pos, b))
					{
						this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime - this.magicInfo.REUSETIME + 0.5f;
						return;
					}
				}
				// When CHECK_AREA is positive, a CheckLineInWeight hit on the path from owner to
				// target blocks the cast and retries 1 second later.
				if (this.magicInfo.CHECK_AREA > 0)
				{
					Vector3 b2 = this.targetPos;
					if (GameDef.IsTargetLive(this.target))
					{
						b2 = this.target.CenterPos;
					}
					if (this.owner.CheckLineInWeight(this.owner.CenterPos, b2))
					{
						this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime - this.magicInfo.REUSETIME + 1f;
						return;
					}
				}
				// Magic with CHANGE_MAGIC set does not start its cooldown here; its Time_UseMagic
				// is next written when the swap runs through MagicChange.
				if (this.magicInfo.CHANGE_MAGIC < 0)
				{
					this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime;
				}
				// MagicActionCheck resolves the cast once elapsed passes this key time.
				this.magicKeyTime = this.owner.BattleRoom.ElapsedTime + this.magicInfo.CASTING_TIME + this.magicInfo.MAGIC_TIME;
				// Aim point by shape: CIRCLE and TARGET aim at the target; SECTOR and STRAIGHT aim
				// TARGET_AREA along the direction to it; STAND aims at the owner; STAND_CIRCLE
				// aims MAGIC_RANGE - 0.5 toward it. With the owner at (0,0,0), the target at
				// (6,0,8) and TARGET_AREA 5, SECTOR aims at (3,0,4). Other shapes leave targetPos
				// at the zero GetTarget set.
				if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.CIRCLE || this.magicInfo.USETYPE == NrMagicInfo.eUseType.TARGET)
				{
					this.targetPos = this.target.CenterPos;
				}
				else if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.SECTOR || this.magicInfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT)
				{
					this.targetPos = (this.target.CenterPos - this.owner.CenterPos).normalized * this.magicInfo.TARGET_AREA + this.owner.CenterPos;
				}
				else if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.STAND)
				{
					this.targetPos = this.owner.CenterPos;
				}
				else if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.STAND_CIRCLE)
				{
					this.targetPos = (this.target.CenterPos - this.owner.CenterPos).normalized * (this.magicInfo.MAGIC_RANGE - 0.5f) + this.owner.CenterPos;
				}
				// Only casts with a casting phase stop the owner's movement.
				if (this.magicInfo.CASTING_TIME > 0f)
				{
					this.owner.Stop();
					this.owner.ResetCallSoldier();
				}
				this.owner.lastTargetingPosition = Vector3.zero;
				this.CastingEffect();
				// The mark stores an expiry of now + KEEPTIME under MARKING_VALUE; SelectUnit and
				// IsMagicTarget pass over units whose mark has not expired, so the same unit is
				// not picked again until then.
				if (this.magicInfo.MARKING_VALUE >= 0)
				{
					if (!this.target.marking.ContainsKey(this.magicInfo.MARKING_VALUE))
					{
						this.target.marking.Add(this.magicInfo.MARKING_VALUE, this.target.BattleRoom.ElapsedTime + this.magicInfo.KEEPTIME);
					}
					else
					{
						this.target.marking[this.magicInfo.MARKING_VALUE] = this.target.BattleRoom.ElapsedTime + this.magicInfo.KEEPTIME;
					}
				}
				// Both phase flags are set last, once every check has passed.
				this.castingMotion = true;
				this.castingMagic = true;
			}
		}

		/// <summary>
		/// Cast requested with an explicit point and unit. It returns MISS when disabled, passive
		/// or blocked by enable_magicKind, COOLTIME while the cooldown runs, and otherwise starts
		/// the cast and returns SUCCESS. It skips the roll, the target search, the wall checks and
		/// marking, and it does not test castingMagic, so a call during a pending cast replaces
		/// that cast's key time and aim.
		/// </summary>
		public GameDef.eMAGIC_RESULT UseActiveMagic(Vector2 magicPos, BattleUnit targetUnit)
		{
			if (!this.enable)
			{
				return GameDef.eMAGIC_RESULT.MISS;
			}
			// Clears the flag that holds back automatic casts.
			this.checkActiveMagic = false;
			if (this.magicInfo.MAGIC_TYPE == NrMagicInfo.eMagicType.PASSIVE)
			{
				return GameDef.eMAGIC_RESULT.MISS;
			}
			if (this.owner.CurPlayer.enable_magicKind.ContainsKey(this.magicInfo.MAGICKIND) && this.owner.CurPlayer.enable_magicKind[this.magicInfo.MAGICKIND])
			{
				return GameDef.eMAGIC_RESULT.MISS;
			}
			// Ready once start + REUSETIME is no longer above the elapsed time.
			if (this.Time_UseMagic + this.magicInfo.REUSETIME > this.owner.BattleRoom.ElapsedTime)
			{
				return GameDef.eMAGIC_RESULT.COOLTIME;
			}
			if (this.magicInfo.CHANGE_MAGIC < 0)
			{
				this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime;
			}
			this.magicKeyTime = this.owner.BattleRoom.ElapsedTime + this.magicInfo.CASTING_TIME + this.magicInfo.MAGIC_TIME;
			// magicPos is a ground-plane point whose x and y become world x and z. STRAIGHT and
			// SECTOR then place targetPos TARGET_AREA from the owner toward it: owner at the
			// origin, magicPos (0,10) and TARGET_AREA 4 give (0,0,4).
			if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.CIRCLE || this.magicInfo.USETYPE == NrMagicInfo.eUseType.TARGET || this.magicInfo.USETYPE == NrMagicInfo.eUseType.STAND_CIRCLE)
			{
				this.targetPos = new Vector3(magicPos.x, 0f, magicPos.y);
			}
			else if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.STAND)
			{
				this.targetPos = this.Owner.CenterPos;
			}
			else if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT || this.magicInfo.USETYPE == NrMagicInfo.eUseType.SECTOR)
			{
				this.targetPos = new Vector3(magicPos.x, 0f, magicPos.y);
				this.targetPos = (this.targetPos - this.Owner.CenterPos).normalized * this.magicInfo.TARGET_AREA + this.Owner.CenterPos;
			}
			this.target = targetUnit;
			this.Owner.UseMagicNonAttack = false;
			this.owner.Stop();
			this.owner.ResetCallSoldier();
			this.owner.lastTargetingPosition = Vector3.zero;
			this.CastingEffect();
			// The frame hash log line is written only while that logger is active.
			if (this.owner.BattleRoom.simulator.FrameHashLogger.active)
			{
				string strLog = string.Format("[SKILL: {0}{1}.{2} > {3}]", new object[]
				{
					this.owner.CurPlayer.NickName,
					this.owner.ID,
					this.owner.Info.Name,
					this.magicInfo.MAGIC_NAME
				});
				this.owner.BattleRoom.simulator.FrameHashLogger.Log(this.owner.BattleRoom.SIMFRAME, this.owner.BattleRoom.ELAPSEDTIME, strLog);
			}
			this.castingMotion = true;
			this.castingMagic = true;
			return GameDef.eMAGIC_RESULT.SUCCESS;
		}

		/// <summary>
		/// Starts the audio and visuals of a cast and sets the owner's CastTime to now +
		/// CASTING_TIME + SKILL_TIME when that sum is positive. Everything except the soldier cast
		/// effect needs a positive CASTING_TIME. Vector3.down serves as a marker for effects placed
		/// on the owner rather than at a ground point.
		/// </summary>
		private void CastingEffect()
		{
			if (this.magicInfo.CASTING_TIME + this.magicInfo.SKILL_TIME > 0f)
			{
				this.owner.CastTime = this.magicInfo.CASTING_TIME + this.magicInfo.SKILL_TIME + this.owner.BattleRoom.ElapsedTime;
			}
			if (this.magicInfo.CASTING_TIME > 0f)
			{
				if (this.magicInfo.CASTING_SOUND != "NONE")
				{
					this.owner.simViewer.PlayAudio(false, this.magicInfo.CASTING_SOUND, false, 1);
				}
				if (this.magicInfo.CASTING_EFFECT != string.Empty && this.magicInfo.CASTING_EFFECT != "NONE")
				{
					this.owner.simViewer.MakeInstantObject(string.Format("Prefabs/Effects/{0}", this.magicInfo.CASTING_EFFECT, this.magicInfo.CASTING_EFFECT), Vector3.down, 1f, this.magicInfo.CASTING_TIME + this.magicInfo.MAGIC_TIME, this.owner.ID);
				}
				if (this.magicInfo.CASTING_TARGET_EFFECT != string.Empty && this.magicInfo.CASTING_TARGET_EFFECT != "NONE")
				{
					// Marker size defaults to the TARGET_AREA diameter on both axes, so
					// TARGET_AREA 3 gives 6 by 6. SECTOR passes TARGET_AREA for both with the
					// angle text from USETYPE_PARAM; STRAIGHT passes twice the parsed
					// USETYPE_PARAM by TARGET_AREA. The parse uses the invariant culture, so "1.5"
					// reads the same on any locale.
					short targetId = -1;
					Vector3 position = this.targetPos;
					string param = string.Empty;
					float value = this.magicInfo.TARGET_AREA * 2f;
					float value2 = this.magicInfo.TARGET_AREA * 2f;
					if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.SECTOR)
					{
						value = this.magicInfo.TARGET_AREA;
						value2 = this.magicInfo.TARGET_AREA;
						position = Vector3.down;
						param = this.magicInfo.USETYPE_PARAM;
					}
					else if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.STAND)
					{
						position = Vector3.down;
					}
					else if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT)
					{
						position = Vector3.down;
						value = float.Parse(this.magicInfo.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture) * 2f;
						value2 = this.magicInfo.TARGET_AREA;
					}
					else if (this.magicInfo.USETYPE == NrMagicInfo.eUseType.TARGET && this.target != null)
					{
						targetId = this.target.ID;
					}
					// Ground-placed effects are lifted to the nav height at their point, and
					// targetPos takes that height too, so the line renderer and MagicCasting below
					// use it.
					if (position != Vector3.down)
					{
						position.y = this.owner.BattleRoom.NavService.GetHeight(position);
						this.targetPos.y = position.y;
					}
					// The effect's duration starts as the cast length and is set to 2 whenever
					// SyncData.IsT1OverT2(2, length) holds.
					float num = this.magicInfo.CASTING_TIME + this.magicInfo.MAGIC_TIME;
					if (SyncData.IsT1OverT2(2f, num))
					{
						num = 2f;
					}
					this.owner.simViewer.ShowEffectLookAllyColor(string.Format("Prefabs/Effects/{0}", this.magicInfo.CASTING_TARGET_EFFECT), position, this.targetPos, this.owner.TeamID, value, value2, num, targetId, param);
					// The line is tinted with the building color of the owner's team.
					NrColorInfo.tColorInfo color = NrTSingleton<TableColorInfo>.Instance.GetColor(TableColorInfo.eColorType.CT_BUILDING, this.owner.TeamID);
					Color bulletColor = new Color(color.R, color.G, color.B, color.A);
					if (this.magicInfo.CASTING_MAGIC_LINE != "NONE" && this.magicInfo.CASTING_MAGIC_LINE != string.Empty)
					{
						this.owner.simViewer.MakeLineRenderer(string.Format("Prefabs/Effects/{0}", this.magicInfo.CASTING_MAGIC_LINE), Vector3.down, this.targetPos, bulletColor, num - 0.5f, -1, targetId);
					}
				}
				this.owner.simViewer.MagicCasting(this.targetPos, this.magicInfo.CASTING_MOTION);
			}
			this.owner.simViewer.PlaySoldierCastEffect();
		}

		/// <summary>
		/// Remaining cooldown in seconds, never below 0: start 40, REUSETIME 10 and elapsed 45 give
		/// 5. A negative REUSETIME is returned as is when the owner's extraValue is 0 or less, and
		/// 0 otherwise.
		/// </summary>
		public float GetMagicCoolTime()
		{
			if (this.magicInfo.REUSETIME < 0f)
			{
				return (this.owner.extraValue <= 0) ? this.magicInfo.REUSETIME : 0f;
			}
			float remainTime = this.Time_UseMagic + this.magicInfo.REUSETIME - this.owner.BattleRoom.ElapsedTime;
			if (remainTime < 0f)
			{
				remainTime = 0f;
			}
			return remainTime;
		}

		/// <summary>
		/// Share of the cooldown still left, remaining / REUSETIME through SyncData.Round3: 5 of 10
		/// gives 0.5.
		/// </summary>
		public float GetMagicCoolTimePercent()
		{
			return SyncData.Round3((double)this.GetMagicCoolTime() / (double)this.magicInfo.REUSETIME);
		}

		/// <summary>
		/// Rebuilds the slot from magicInfo: it syncs magicKind, sets the starting cooldown and
		/// binds MagicAction from the MAGIC_ACTION string. A positive PRE_REUSETIME leaves exactly
		/// that many seconds of wait (start = now + PRE - REUSE, ready at now + PRE); otherwise the
		/// start is set far enough back that the magic is ready at once. An unknown string is
		/// logged and leaves MagicAction unchanged.
		/// </summary>
		private void MagicSetting()
		{
			if (this.magicInfo == null)
			{
				MPLOG.LogError("magicInfo is NULL");
				return;
			}
			if (this.owner == null)
			{
				MPLOG.LogError("owner is NULL");
				return;
			}
			this.magicKind = this.magicInfo.MAGICKIND;
			if (this.magicInfo.PRE_REUSETIME > 0f)
			{
				this.Time_UseMagic = this.owner.BattleRoom.ElapsedTime + this.magicInfo.PRE_REUSETIME - this.magicInfo.REUSETIME;
			}
			else
			{
				this.Time_UseMagic = -9999999f;
			}
			// The match is exact and case-sensitive; NONE, POISON and PLUNDER bind effects that do
			// nothing and report success.
			if (this.magicInfo.MAGIC_ACTION == "NONE")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_None);
			}
			else if (this.magicInfo.MAGIC_ACTION == "NORMAL")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_ActionNormal);
			}
			else if (this.magicInfo.MAGIC_ACTION == "TARGET")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_ActionTarget);
			}
			else if (this.magicInfo.MAGIC_ACTION == "POISON")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Poison);
			}
			else if (this.magicInfo.MAGIC_ACTION == "PLUNDER")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Plunder);
			}
			else if (this.magicInfo.MAGIC_ACTION == "POWERUP")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_PowerUp);
			}
			else if (this.magicInfo.MAGIC_ACTION == "DOHEAL")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_DoHeal);
			}
			else if (this.magicInfo.MAGIC_ACTION == "DOSTUN")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_DoStun);
			}
			else if (this.magicInfo.MAGIC_ACTION == "DODECEIVE")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_DoDeceive);
			}
			else if (this.magicInfo.MAGIC_ACTION == "WARP")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Warp);
			}
			else if (this.magicInfo.MAGIC_ACTION == "SHUTTLE_ON")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Shuttle_On);
			}
			else if (this.magicInfo.MAGIC_ACTION == "SHUTTLE_OFF")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Shuttle_Off);
			}
			else if (this.magicInfo.MAGIC_ACTION == "SCOUT")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Scout);
			}
			else if (this.magicInfo.MAGIC_ACTION == "BOMBER")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Bomber);
			}
			else if (this.magicInfo.MAGIC_ACTION == "METEO")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Meteo);
			}
			else if (this.magicInfo.MAGIC_ACTION == "WINDKICK")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_WindKick);
			}
			else if (this.magicInfo.MAGIC_ACTION == "WAVEATTACK")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_WaveAttack);
			}
			else if (this.magicInfo.MAGIC_ACTION == "GREATHEAL")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_GreatHeal);
			}
			else if (this.magicInfo.MAGIC_ACTION == "FURY")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Fury);
			}
			else if (this.magicInfo.MAGIC_ACTION == "IMMORTAL")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Immortal);
			}
			else if (this.magicInfo.MAGIC_ACTION == "RAGEAXE")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_RageAxe);
			}
			else if (this.magicInfo.MAGIC_ACTION == "MONEYMANY")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_MoneyMany);
			}
			else if (this.magicInfo.MAGIC_ACTION == "WINDSLASH")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_WindSlash);
			}
			else if (this.magicInfo.MAGIC_ACTION == "CHARMSONG")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_CharmSong);
			}
			else if (this.magicInfo.MAGIC_ACTION == "QUICKWALK")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_QuickWalk);
			}
			else if (this.magicInfo.MAGIC_ACTION == "MARIONETTE")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Marionette);
			}
			else if (this.magicInfo.MAGIC_ACTION == "PUNISH")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Punish);
			}
			else if (this.magicInfo.MAGIC_ACTION == "ICENEEDLE")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_IceNeedle);
			}
			else if (this.magicInfo.MAGIC_ACTION == "ADAMANT")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_Adamant);
			}
			else if (this.magicInfo.MAGIC_ACTION == "ARROWSHOWER")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_ArrowShower);
			}
			else if (this.magicInfo.MAGIC_ACTION == "HOLYPROTECT")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_HolyProtect);
			}
			else if (this.magicInfo.MAGIC_ACTION == "WARHAMMER")
			{
				this.MagicAction = new MAGIC_ACTION(this.Magic_WarHammer);
			}
			else
			{
				MPLOG.LogError(string.Concat(new object[]
				{
					"마법 이펙트가 없습니다! kind : ",
					this.owner.Kind,
					" MagicName ",
					this.magicInfo.MAGIC_NAME,
					" EffectOption ",
					this.magicInfo.MAGIC_ACTION
				}));
			}
		}

		/// <summary>
		/// Clears target and targetPos, then picks a unit for an automatic cast. SELF, or any type
		/// SelectTeam does not map, leaves the list null and returns the owner; an empty list
		/// returns null; otherwise SelectUnit searches around the owner and may also leave null
		/// when no unit qualifies.
		/// </summary>
		public BattleUnit GetTarget()
		{
			this.target = null;
			this.targetPos = Vector3.zero;
			List<BattleUnit> unitList = null;
			BattleUnit unitMark = null;
			this.SelectTeam(ref unitList, this.magicInfo.TARGET_TEAM);
			if (unitList == null)
			{
				return this.owner;
			}
			if (unitList.Count == 0)
			{
				return null;
			}
			this.SelectUnit(unitList, ref unitMark, Owner.CenterPos);
			return unitMark;
		}

		/// <summary>
		/// Fills unitList from the room by type: OWNER takes the list for the owner's UID, ENEMY
		/// the room's enemy list for its team, ALLY its team's list, ALL every unit. Any other type
		/// leaves unitList as it was.
		/// </summary>
		private void SelectTeam(ref List<BattleUnit> unitList, NrMagicInfo.eTargetType type)
		{
			if (type == NrMagicInfo.eTargetType.SELF)
			{
				return;
			}
			if (type == NrMagicInfo.eTargetType.OWNER)
			{
				unitList = this.owner.BattleRoom.GetUserUnitList(this.owner.UID);
			}
			else if (type == NrMagicInfo.eTargetType.ENEMY)
			{
				unitList = this.owner.BattleRoom.GetEnemyUnitList((long)this.owner.TeamID);
			}
			else if (type == NrMagicInfo.eTargetType.ALLY)
			{
				unitList = this.owner.BattleRoom.GetTeamUnitList(this.owner.TeamID);
			}
			else if (type == NrMagicInfo.eTargetType.ALL)
			{
				unitList = this.owner.BattleRoom.GetAllUnitList();
			}
		}

		/// <summary>
		/// Scans unitList and leaves the pick in markUnit. A unit qualifies when it is alive,
		/// targetable, not invincible or cloaked, matches TARGET_TEAM, lies within the search
		/// radius of _targetPos, has no unexpired mark and passes SELECT_TARGETTYPE;
		/// SELECT_TARGETOPTION then ranks the qualifiers.
		/// </summary>
		private void SelectUnit(List<BattleUnit> unitList, ref BattleUnit markUnit, Vector3 _targetPos)
		{
			NrMagicInfo.eSelectTargetType[] sELECT_TARGETTYPE = this.magicInfo.SELECT_TARGETTYPE;
			int num = 0;
			int num2 = 0;
			float num3 = 0f;
			bool flag = false;
			float num4 = this.magicInfo.MAGIC_RANGE;
			// The radius is MAGIC_RANGE, but TARGET_AREA + 0.5 when MAGIC_RANGE is 0 or the search
			// is centred away from the owner. With MAGIC_RANGE 0 and an owner-centred search, flag
			// makes any pick become the owner at the end, so a self-centred area magic fires on
			// the caster whenever something lies within, say, 3.5 for TARGET_AREA 3.
			if (this.magicInfo.MAGIC_RANGE == 0f || _targetPos != Owner.CenterPos)
			{
				num4 = this.magicInfo.TARGET_AREA + 0.5f;
				if (_targetPos == Owner.CenterPos)
				{
					flag = true;
				}
			}
			for (num = 0; num < unitList.Count; num++)
			{
				if (!GameDef.IsTargetDead(unitList[num]) && !GameDef.IsNonTargetUnit(unitList[num].Kind) && !unitList[num].invincible && ((this.magicInfo.TARGET_TEAM != NrMagicInfo.eTargetType.OWNER || unitList[num].UID == this.owner.UID) && ((this.magicInfo.TARGET_TEAM != NrMagicInfo.eTargetType.ALLY || unitList[num].TeamID == this.owner.TeamID) && ((this.magicInfo.TARGET_TEAM != NrMagicInfo.eTargetType.ENEMY || unitList[num].TeamID != this.owner.TeamID) && !unitList[num].Cloaking))) && NkUtil.Distance2DFromVec3(unitList[num].CenterPos, _targetPos) <= num4)
				{
					if (this.magicInfo.MARKING_VALUE < 0 || !unitList[num].marking.ContainsKey(this.magicInfo.MARKING_VALUE) || unitList[num].marking[this.magicInfo.MARKING_VALUE] <= unitList[num].BattleRoom.ElapsedTime)
					{
						// SELECT_TARGETTYPE reads as a list ending at NONE. Setting num2 to the
						// array length marks a rejection; a break with num2 below the length marks
						// acceptance, either at a type match or at NONE once every exclusion
						// before it has passed. Running off the end with no match or NONE rejects,
						// and so does an empty array.
						for (num2 = 0; num2 < sELECT_TARGETTYPE.Length; num2++)
						{
							if (sELECT_TARGETTYPE[num2] == NrMagicInfo.eSelectTargetType.NONE)
							{
								break;
							}
							// A SELF entry met while checking any unit other than the owner ends
							// the whole scan with the owner as the pick.
							if (sELECT_TARGETTYPE[num2] == NrMagicInfo.eSelectTargetType.SELF && unitList[num] != this.owner)
							{
								markUnit = this.owner;
								return;
							}
							if (sELECT_TARGETTYPE[num2] == NrMagicInfo.eSelectTargetType.EXCLUDE_OWNER)
							{
								if (unitList[num] == this.owner)
								{
									num2 = sELECT_TARGETTYPE.Length;
									break;
								}
							}
							else if (sELECT_TARGETTYPE[num2] == NrMagicInfo.eSelectTargetType.EXCLUDE_SAME_KIND)
							{
								if (unitList[num].Kind == this.owner.Kind)
								{
									num2 = sELECT_TARGETTYPE.Length;
									break;
								}
							}
							else if (sELECT_TARGETTYPE[num2] == NrMagicInfo.eSelectTargetType.EXCLUDE_UNITSPACE)
							{
								// Applies only in RTS rooms: a unit is rejected when its Space
								// would push the player's Total_UnitSpace past MaxCapacity, so 18
								// used of 20 rejects a unit of Space 3.
								if (this.owner.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS && this.owner.CurPlayer.Total_UnitSpace + unitList[num].Info.Space > this.owner.CurPlayer.MaxCapacity)
								{
									num2 = sELECT_TARGETTYPE.Length;
									break;
								}
							}
							else if (sELECT_TARGETTYPE[num2] == NrMagicInfo.eSelectTargetType.EXCLUDE_SPECIAL)
							{
								// The inner break leaves only this loop; the length check below
								// carries the rejection out of the type loop.
								for (int i = 0; i < this.magicInfo.SELECT_EXCLUDE_TARGET.Count; i++)
								{
									if (unitList[num].Kind == this.magicInfo.SELECT_EXCLUDE_TARGET[i])
									{
										num2 = sELECT_TARGETTYPE.Length;
										break;
									}
								}
								if (num2 == sELECT_TARGETTYPE.Length)
								{
									break;
								}
							}
							else
							{
								if (sELECT_TARGETTYPE[num2] == NrMagicInfo.eSelectTargetType.GENERAL && unitList[num].UnitType == GameDef.eUnitType.General)
								{
									break;
								}
								if (sELECT_TARGETTYPE[num2] == NrMagicInfo.eSelectTargetType.MECHANIC && unitList[num].UnitType == GameDef.eUnitType.Mechanic)
								{
									break;
								}
								if (sELECT_TARGETTYPE[num2] == NrMagicInfo.eSelectTargetType.SOLDIER && unitList[num].UnitType == GameDef.eUnitType.Soldier)
								{
									break;
								}
								if (sELECT_TARGETTYPE[num2] == NrMagicInfo.eSelectTargetType.BUILDING && unitList[num].UnitType == GameDef.eUnitType.Building)
								{
									break;
								}
							}
						}
						if (num2 < sELECT_TARGETTYPE.Length)
						{
							// With no option, the last qualifying unit in list order is kept.
							if (this.magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.NONE)
							{
								markUnit = unitList[num];
							}
							else if (this.magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.HP_LOW)
							{
								// HP_LOW keeps the damaged unit with the lowest HP ratio; a later
								// unit replaces the pick only when its ratio is strictly lower, so
								// ties keep the earlier one. A unit at 30/100 beats one at 50/80.
								if (unitList[num].HP < unitList[num].MaxHP)
								{
									if (markUnit == null)
									{
										markUnit = unitList[num];
									}
									else
									{
										// With 0 HP on either side no ratio is compared and the
										// scan moves to the next unit.
										if (markUnit.HP <= 0 || unitList[num].HP <= 0)
										{
											continue;
										}
										if ((double)markUnit.HP / (double)markUnit.MaxHP > (double)unitList[num].HP / (double)unitList[num].MaxHP)
										{
											markUnit = unitList[num];
										}
									}
								}
							}
							else if (this.magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.HP_LOW90)
							{
								// Same ranking, but only units below 90% of MaxHP after truncation
								// to int qualify: MaxHP 95 gives a threshold of 85, so a unit at
								// 85 HP is passed over.
								if (unitList[num].HP < (int)(unitList[num].MaxHP * 0.9))
								{
									if (markUnit == null)
									{
										markUnit = unitList[num];
									}
									else
									{
										if (markUnit.HP <= 0 || unitList[num].HP <= 0)
										{
											continue;
										}
										if ((double)markUnit.HP / (double)markUnit.MaxHP > (double)unitList[num].HP / (double)unitList[num].MaxHP)
										{
											markUnit = unitList[num];
										}
									}
								}
							}
							else if (this.magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.NEAR)
							{
								// NEAR and FAR rank by 2D distance from the owner, not from
								// _targetPos; num3 holds the best distance so far, and the two
								// options call IsT1OverT2 with its arguments in opposite order.
								if (markUnit == null)
								{
									markUnit = unitList[num];
									num3 = NkUtil.Distance2DFromVec3(this.owner.CenterPos, markUnit.CenterPos);
								}
								else
								{
									float num5 = NkUtil.Distance2DFromVec3(this.owner.CenterPos, unitList[num].CenterPos);
									if (SyncData.IsT1OverT2(num3, num5))
									{
										markUnit = unitList[num];
										num3 = num5;
									}
								}
							}
							else if (this.magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.FAR)
							{
								if (markUnit == null)
								{
									markUnit = unitList[num];
									num3 = NkUtil.Distance2DFromVec3(this.owner.CenterPos, markUnit.CenterPos);
								}
								else
								{
									float num6 = NkUtil.Distance2DFromVec3(this.owner.CenterPos, unitList[num].CenterPos);
									if (SyncData.IsT1OverT2(num6, num3))
									{
										markUnit = unitList[num];
										num3 = num6;
									}
								}
							}
							else if (this.magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.MONK_ONLY)
							{
								// Scores each unit, lower winning, against num3 that starts at 0.
								// A unit with the owner's UID as originUid that is not the owner
								// scores -(distance + 100000), so it outranks the owner; the
								// owner, when damaged, scores -(missing HP), its distance to
								// itself being 0; any other unit scores 0 and cannot be picked. A
								// damaged owner missing 40 HP scores -40, a unit 5 away -100005.
								float num7 = 0f;
								if (unitList[num].originUid == this.owner.UID && unitList[num].UID != this.owner.UID)
								{
									num7 -= NkUtil.Distance2DFromVec3(this.owner.CenterPos, unitList[num].CenterPos) + 100000f;
								}
								else if (unitList[num].UID == this.owner.UID && unitList[num].HP < unitList[num].MaxHP)
								{
									num7 -= NkUtil.Distance2DFromVec3(this.owner.CenterPos, unitList[num].CenterPos);
									num7 -= (float)(unitList[num].MaxHP - unitList[num].HP);
								}
								if (num3 != num7 && SyncData.IsT1OverT2(num3, num7))
								{
									markUnit = unitList[num];
									num3 = num7;
								}
							}
						}
					}
				}
			}
			// Owner-centred area magic with a pick is redirected onto the owner, as set up above.
			if (flag && markUnit != null)
			{
				markUnit = this.owner;
			}
		}

		/// <summary>
		/// Applies a magic's hit action. SELF magic retargets the live owner. The active point is
		/// the live target's centre, else targetPosition, and Action() runs once. With TARGET_AREA
		/// 0 only the live target is hit; if it is gone, the owner's first slot is left with half
		/// this magic's REUSETIME to wait. Otherwise each live unit GetUnitInDivideDist returns for
		/// targetPosition and TARGET_AREA that passes IsMagicTarget is hit, stopping after the
		/// first when FIRST_TARGET is set. Returns that unit or the passed target.
		/// </summary>
		public static BattleUnit ActiveMagicTarget(SimBattleRoom battleRoom, short ownerId, int ownerKind, long ownerUid, int ownerTeamId, Vector3 ownerCenterPos, BattleUnit target, Vector3 targetPosition, Vector3 dirPosition, BattleMagicAction hitAction, NrMagicInfo Info)
		{
			if (Info.TARGET_TEAM == NrMagicInfo.eTargetType.SELF)
			{
				BattleUnit unit = battleRoom.GetUnit(ownerId);
				if (GameDef.IsTargetLive(unit))
				{
					target = unit;
				}
			}
			if (GameDef.IsTargetLive(target))
			{
				hitAction.SetActivePos(target.CenterPos);
			}
			else
			{
				hitAction.SetActivePos(targetPosition);
			}
			hitAction.SetDirPos(dirPosition);
			hitAction.SetStartPos(ownerCenterPos);
			hitAction.Action();
			if (Info.TARGET_AREA == 0f)
			{
				if (GameDef.IsTargetLive(target))
				{
					hitAction.Action(target);
				}
				else
				{
					BattleUnit unit2 = battleRoom.GetUnit(ownerId);
					if (GameDef.IsTargetLive(unit2))
					{
						unit2.magics[0].SetMagicCoolTime(Info.REUSETIME / 2f);
					}
				}
			}
			else
			{
				List<BattleUnit> unitInDivideDist = battleRoom.GetUnitInDivideDist(targetPosition, Info.TARGET_AREA);
				NrMagicInfo.eSelectTargetType[] sELECT_TARGETTYPE = Info.SELECT_TARGETTYPE;
				for (int i = 0; i < unitInDivideDist.Count; i++)
				{
					BattleUnit battleUnit = unitInDivideDist[i];
					if (!GameDef.IsTargetDead(battleUnit) && BattleMagicObj.IsMagicTarget(ownerId, ownerKind, ownerUid, ownerTeamId, ownerCenterPos, battleUnit, targetPosition, Info))
					{
						hitAction.Action(battleUnit);
						if (Info.FIRST_TARGET)
						{
							return battleUnit;
						}
					}
				}
			}
			return target;
		}

		/// <summary>
		/// Decides whether one unit is hit, in order: life and targetability, team, mark, the shape
		/// test, then SELECT_TARGETTYPE. Unlike SelectUnit, a NONE entry here accepts at once,
		/// INCLUDE_SPECIAL and type matches accept, exclusions reject, and a list that ends with no
		/// NONE and no match rejects.
		/// </summary>
		public static bool IsMagicTarget(short ownerID, int ownerKind, long ownerUID, int ownerTeamID, Vector3 ownerPos, BattleUnit target, Vector3 targetPosition, NrMagicInfo Info)
		{
			NrMagicInfo.eSelectTargetType[] sELECT_TARGETTYPE = Info.SELECT_TARGETTYPE;
			// Dead units fail; a non-target kind fails unless TARGETTPYE_NONTARGET is set and the
			// kind is also one that IsNonTargetButMagicTargetUnit accepts.
			if (target.Dead || (GameDef.IsNonTargetUnit(target.Kind) && (!Info.TARGETTPYE_NONTARGET || !GameDef.IsNonTargetButMagicTargetUnit(target.Kind))))
			{
				return false;
			}
			if (Info.TARGET_TEAM == NrMagicInfo.eTargetType.ALLY && ownerTeamID != target.TeamID)
			{
				return false;
			}
			if (Info.TARGET_TEAM == NrMagicInfo.eTargetType.ENEMY && ownerTeamID == target.TeamID)
			{
				return false;
			}
			if (Info.TARGET_TEAM == NrMagicInfo.eTargetType.OWNER && ownerUID != target.UID)
			{
				return false;
			}
			if (Info.MARKING_VALUE >= 0 && target.marking.ContainsKey(Info.MARKING_VALUE) && target.marking[Info.MARKING_VALUE] > target.BattleRoom.ElapsedTime)
			{
				return false;
			}
			// SECTOR with BULLET hits a band: the unit's distance from the owner must be within 2
			// of the aim distance, so with the aim 10 away a unit 11 away passes and one 13 away
			// fails; its angle from the aim line is then tested against half the USETYPE_PARAM
			// angle.
			if (Info.USETYPE == NrMagicInfo.eUseType.SECTOR)
			{
				if (Info.BULLETTYPE == NrMagicInfo.eBulletType.BULLET)
				{
					float aimDist = NkUtil.Distance2DFromVec3(ownerPos, targetPosition);
					float targetDist = NkUtil.Distance2DFromVec3(ownerPos, target.CenterPos);
					if (Math.Abs(aimDist - targetDist) > 2f)
					{
						return false;
					}
					if (SyncData.IsT1OverT2(NkUtil.GetAngle(ownerPos, targetPosition, target.CenterPos), float.Parse(Info.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture) / 2f))
					{
						return false;
					}
				}
				else
				{
					// Without BULLET, SECTOR uses a filled wedge of radius TARGET_AREA around the
					// owner, with the same angle test.
					if (NkUtil.Distance2DFromVec3(ownerPos, target.CenterPos) > Info.TARGET_AREA)
					{
						return false;
					}
					if (SyncData.IsT1OverT2(NkUtil.GetAngle(ownerPos, targetPosition, target.CenterPos), float.Parse(Info.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture) / 2f))
					{
						return false;
					}
				}
			}
			else if (Info.USETYPE == NrMagicInfo.eUseType.STRAIGHT)
			{
				// STRAIGHT with BULLET hits units within USETYPE_PARAM of the point; otherwise it
				// tests the box from the owner to TARGET_AREA along the aim, passing USETYPE_PARAM
				// as the box's size argument.
				if (Info.BULLETTYPE == NrMagicInfo.eBulletType.BULLET)
				{
					if (NkUtil.Distance2DFromVec3(targetPosition, target.CenterPos) > float.Parse(Info.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture))
					{
						return false;
					}
				}
				else
				{
					Vector3 p = (targetPosition - ownerPos).normalized * Info.TARGET_AREA + ownerPos;
					if (!NkUtil.GetBoxInPoint(ownerPos, p, float.Parse(Info.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture), target.CenterPos))
					{
						return false;
					}
				}
			}
			else if (Info.USETYPE == NrMagicInfo.eUseType.CIRCLE || Info.USETYPE == NrMagicInfo.eUseType.TARGET || Info.USETYPE == NrMagicInfo.eUseType.STAND || Info.USETYPE == NrMagicInfo.eUseType.STAND_CIRCLE || Info.BULLETTYPE == NrMagicInfo.eBulletType.ZONE || Info.BULLETTYPE == NrMagicInfo.eBulletType.BULLET)
			{
				if (target.BattleRoom.simulator.FrameHashLogger.active)
				{
					string strLog = string.Format("[IsMagicTarget Dist: {0}{1}.{2} {3} Area:{4} Dist:{5}]", new object[]
					{
						target.CurPlayer.NickName,
						target.ID,
						target.Info.Name,
						Info.MAGIC_NAME,
						NkUtil.Distance2DFromVec3(targetPosition, target.CenterPos),
						Info.TARGET_AREA
					});
					target.BattleRoom.simulator.FrameHashLogger.Log(target.BattleRoom.SIMFRAME, target.BattleRoom.ELAPSEDTIME, strLog);
				}
				if (SyncData.IsT1OverT2(NkUtil.Distance2DFromVec3(targetPosition, target.CenterPos), Info.TARGET_AREA))
				{
					return false;
				}
			}
			// Each entry can decide the result on its own; a passed exclusion moves on to the next
			// entry.
			for (int i = 0; i < sELECT_TARGETTYPE.Length; i++)
			{
				if (sELECT_TARGETTYPE[i] == NrMagicInfo.eSelectTargetType.NONE)
				{
					return true;
				}
				if (sELECT_TARGETTYPE[i] == NrMagicInfo.eSelectTargetType.INCLUDE_SPECIAL)
				{
					for (int j = 0; j < Info.SELECT_INCLUDE_TARGET.Count; j++)
					{
						if (target.Kind == Info.SELECT_INCLUDE_TARGET[j])
						{
							i = sELECT_TARGETTYPE.Length;
							return true;
						}
					}
				}
				else
				{
					if (sELECT_TARGETTYPE[i] == NrMagicInfo.eSelectTargetType.SELF && target.ID == ownerID)
					{
						return true;
					}
					if (sELECT_TARGETTYPE[i] == NrMagicInfo.eSelectTargetType.EXCLUDE_OWNER)
					{
						if (target.ID == ownerID)
						{
							i = sELECT_TARGETTYPE.Length;
							return false;
						}
					}
					else if (sELECT_TARGETTYPE[i] == NrMagicInfo.eSelectTargetType.EXCLUDE_SAME_KIND)
					{
						if (target.Kind == ownerKind)
						{
							i = sELECT_TARGETTYPE.Length;
							return false;
						}
					}
					else if (sELECT_TARGETTYPE[i] == NrMagicInfo.eSelectTargetType.EXCLUDE_SPECIAL)
					{
						for (int k = 0; k < Info.SELECT_EXCLUDE_TARGET.Count; k++)
						{
							if (target.Kind == Info.SELECT_EXCLUDE_TARGET[k])
							{
								i = sELECT_TARGETTYPE.Length;
								return false;
							}
						}
					}
					else
					{
						if (sELECT_TARGETTYPE[i] == NrMagicInfo.eSelectTargetType.GENERAL && target.UnitType == GameDef.eUnitType.General)
						{
							return true;
						}
						if (sELECT_TARGETTYPE[i] == NrMagicInfo.eSelectTargetType.MECHANIC && target.UnitType == GameDef.eUnitType.Mechanic)
						{
							return true;
						}
						if (sELECT_TARGETTYPE[i] == NrMagicInfo.eSelectTargetType.SOLDIER && target.UnitType == GameDef.eUnitType.Soldier)
						{
							return true;
						}
						if (sELECT_TARGETTYPE[i] == NrMagicInfo.eSelectTargetType.BUILDING && target.UnitType == GameDef.eUnitType.Building)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Does nothing but report success, so a CHANGE_MAGIC swap still follows.
		/// </summary>
		private bool Magic_None()
		{
			return true;
		}

		/// <summary>
		/// Bound to POISON; does nothing and reports success.
		/// </summary>
		private bool Magic_Poison()
		{
			return true;
		}

		/// <summary>
		/// Bound to PLUNDER; does nothing and reports success.
		/// </summary>
		private bool Magic_Plunder()
		{
			return true;
		}

		/// <summary>
		/// Fires a BattleBullet_Magic at targetPos carrying a new BattleMagicAction for magicKind,
		/// and shows MAGIC_EFFECT there with twice TARGET_AREA as its size argument.
		/// </summary>
		private bool Magic_ActionNormal()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			this.owner.ShowMagic(this.magicInfo.MAGIC_EFFECT, this.targetPos, this.magicInfo.TARGET_AREA * 2f, 5f);
			return true;
		}

		/// <summary>
		/// Like the normal action, but the bullet is built with the target unit instead of the
		/// point, so target must be set.
		/// </summary>
		private bool Magic_ActionTarget()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.target, this.magicInfo.MAGICKIND, hitaction));
			this.owner.ShowMagic(this.magicInfo.MAGIC_EFFECT, this.targetPos, this.magicInfo.TARGET_AREA * 2f, 5f);
			return true;
		}

		/// <summary>
		/// Point bullet, with MAGIC_EFFECT shown on the owner rather than at the aim point.
		/// </summary>
		private bool Magic_PowerUp()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			this.owner.ShowTargetMagic(this.magicInfo.MAGIC_EFFECT, this.owner.CenterPos, 1f, 2.2f, this.owner.ID);
			return true;
		}

		/// <summary>
		/// Same bullet and effect as Magic_ActionNormal.
		/// </summary>
		private bool Magic_Meteo()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			this.owner.ShowMagic(this.magicInfo.MAGIC_EFFECT, this.targetPos, this.magicInfo.TARGET_AREA * 2f, 5f);
			return true;
		}

		/// <summary>
		/// Same bullet and effect as Magic_ActionNormal.
		/// </summary>
		private bool Magic_Fury()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			this.owner.ShowMagic(this.magicInfo.MAGIC_EFFECT, this.targetPos, this.magicInfo.TARGET_AREA * 2f, 5f);
			return true;
		}

		/// <summary>
		/// Point bullet plus an effect drawn from the owner toward targetPos.
		/// </summary>
		private bool Magic_WindKick()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			this.owner.ShowEffectLook(this.magicInfo.MAGIC_EFFECT, this.owner.CenterPos, this.targetPos, 1f, 2f);
			return true;
		}

		/// <summary>
		/// Same as Magic_WindKick.
		/// </summary>
		private bool Magic_WaveAttack()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			this.owner.ShowEffectLook(this.magicInfo.MAGIC_EFFECT, this.owner.CenterPos, this.targetPos, 1f, 2f);
			return true;
		}

		/// <summary>
		/// Zone bullet at targetPos that repeats the action, with BULLETSPEED as its loop argument.
		/// </summary>
		private bool Magic_GreatHeal()
		{
			BattleMagicAction battleMagicAction = new BattleMagicAction(this.owner, this.magicKind);
			BattleBullet_Magic_Zone battleBullet_Magic_Zone = new BattleBullet_Magic_Zone(this.owner, this.targetPos, this.magicInfo.MAGICKIND);
			battleBullet_Magic_Zone.SetLoop(battleMagicAction, this.magicInfo.BULLETSPEED);
			this.owner.bulletMgr.Create(battleBullet_Magic_Zone);
			return true;
		}

		/// <summary>
		/// Applies the action's targetAction straight to target, with no bullet; target must be
		/// non-null.
		/// </summary>
		private bool Magic_DoHeal()
		{
			BattleMagicAction battleMagicAction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.simViewer.Heal(this.target.ID);
			this.owner.simViewer.PlaySoldierReloadEffect(1f);
			battleMagicAction.targetAction.Action(this.target);
			return true;
		}

		/// <summary>
		/// Turns and plays an attack at target, fires a point bullet at targetPos and shows a
		/// bullet from target.ID; target must be non-null.
		/// </summary>
		private bool Magic_DoStun()
		{
			BattleMagicAction battleMagicAction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.simViewer.LookAt(this.target.CenterPos);
			this.owner.simViewer.Attack(this.target.ID, false);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, battleMagicAction));
			this.owner.simViewer.ShowBullet(this.target.ID, this.targetPos, GameDef.GetMagicKind(this.magicInfo.MAGIC_NAME));
			return true;
		}

		/// <summary>
		/// Bullet built with the target unit. The reload effect gets the share of cooldown left;
		/// when CHANGE_MAGIC is negative the cooldown began at cast start, so with a cast of 1.5
		/// and REUSETIME 10 it is about 0.85.
		/// </summary>
		private bool Magic_DoDeceive()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.simViewer.Attack(this.target.ID, false);
			this.owner.simViewer.PlaySoldierReloadEffect(this.GetMagicCoolTimePercent());
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.target, this.magicInfo.MAGICKIND, hitaction));
			this.owner.simViewer.ShowBullet(this.target.ID, this.target.CenterPos, GameDef.GetMagicKind(this.magicInfo.MAGIC_NAME));
			return true;
		}

		/// <summary>
		/// Point bullet, with MAGIC_EFFECT spawned at the owner.
		/// </summary>
		private bool Magic_Warp()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			this.owner.simViewer.MakeInstantObject(this.magicInfo.MAGIC_EFFECT, this.owner.CenterPos, 1f, 3f, this.owner.ID);
			return true;
		}

		private bool Magic_Immortal()
		{
			BattleMagicAction battleMagicAction = new BattleMagicAction(this.owner, this.magicKind);
			BattleBullet_Magic_Zone battleBullet_Magic_Zone = new BattleBullet_Magic_Zone(this.owner, this.targetPos, this.magicInfo.MAGICKIND);
			battleBullet_Magic_Zone.SetLoop(battleMagicAction, this.magicInfo.BULLETSPEED);
			this.owner.bulletMgr.Create(battleBullet_Magic_Zone);
			return true;
		}

		/// <summary>
		/// Reserves the target for boarding only when the owner carries nobody, the target is
		/// alive, not aboard a vehicle and not reserved by another live unit. On success the owner
		/// chases the target and ignores user commands; a false result skips any CHANGE_MAGIC swap.
		/// </summary>
		private bool Magic_Shuttle_On()
		{
			if (this.owner.vehicleRide.Count == 0 && GameDef.IsTargetLive(this.target) && this.target.isGetOnVehicle == null && (GameDef.IsTargetDead(this.target.isReservedVehicle) || this.target.isReservedVehicle == this.owner))
			{
				this.target.isReservedVehicle = this.owner;
				this.owner.targetAggroUnit = this.target;
				this.owner.IgnoreUserCommand = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Unloads only when the owner carries someone and targetPos lies on a grid cell of weight
		/// 1 or less; the owner records the drop point and ignores user commands. A point clamped
		/// to the grid edge in MagicActionCheck still has to pass the weight test.
		/// </summary>
		private bool Magic_Shuttle_Off()
		{
			if (this.owner.vehicleRide.Count != 0)
			{
				GridCell cell = this.owner.agent.navService.GetCell(this.targetPos);
				if (cell == null || cell.weight > 1)
				{
					return false;
				}
				this.owner.vehicleGetOffPos = this.targetPos;
				this.owner.IgnoreUserCommand = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Point bullet only, with no extra effect shown here.
		/// </summary>
		private bool Magic_RageAxe()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			return true;
		}

		/// <summary>
		/// Attack bullet at targetPos whose action is attached through SetFinish rather than
		/// SetLoop.
		/// </summary>
		private bool Magic_MoneyMany()
		{
			BattleMagicAction battleMagicAction = new BattleMagicAction(this.owner, this.magicKind);
			BattleBullet_Magic_Attack battleBullet_Magic_Attack = new BattleBullet_Magic_Attack(this.owner, this.targetPos, this.magicInfo.MAGICKIND);
			battleBullet_Magic_Attack.SetFinish(battleMagicAction);
			this.owner.bulletMgr.Create(battleBullet_Magic_Attack);
			return true;
		}

		/// <summary>
		/// Bullet built with 0.7 as an extra argument and a loop argument of 0, shown through
		/// ShowBullet with MAGIC_EFFECT parsed as an int; int.Parse throws a FormatException when
		/// that text is not an integer.
		/// </summary>
		private bool Magic_WindSlash()
		{
			BattleMagicAction battleMagicAction = new BattleMagicAction(this.owner, this.magicKind);
			BattleBullet_Magic_Bullet battleBullet_Magic_Bullet = new BattleBullet_Magic_Bullet(this.owner, this.targetPos, this.magicInfo.MAGICKIND, 0.7f);
			battleBullet_Magic_Bullet.SetLoop(battleMagicAction, 0f);
			this.owner.bulletMgr.Create(battleBullet_Magic_Bullet);
			this.owner.simViewer.ShowBullet(int.Parse(this.magicInfo.MAGIC_EFFECT), battleBullet_Magic_Bullet);
			return true;
		}

		/// <summary>
		/// Dedicated bullet built around the action; the viewer receives KEEPTIME + 1 for its
		/// effect.
		/// </summary>
		private bool Magic_CharmSong()
		{
			BattleMagicAction action = new BattleMagicAction(this.owner, this.magicKind);
			BattleBullet_CharmSong battleBullet_CharmSong = new BattleBullet_CharmSong(this.owner, this.targetPos, this.magicInfo.MAGICKIND, action);
			this.owner.bulletMgr.Create(battleBullet_CharmSong);
			this.owner.simViewer.Skill_CharmSong(this.magicInfo.MAGIC_EFFECT, this.targetPos, this.magicInfo.KEEPTIME + 1f, battleBullet_CharmSong);
			return true;
		}

		/// <summary>
		/// Attack bullet looping the action with BULLETSPEED; the viewer receives TARGET_AREA,
		/// KEEPTIME and a third of BULLETSPEED.
		/// </summary>
		private bool Magic_QuickWalk()
		{
			BattleMagicAction battleMagicAction = new BattleMagicAction(this.owner, this.magicKind);
			BattleBullet_Magic_Attack battleBullet_Magic_Attack = new BattleBullet_Magic_Attack(this.owner, this.targetPos, this.magicInfo.MAGICKIND);
			battleBullet_Magic_Attack.SetLoop(battleMagicAction, this.magicInfo.BULLETSPEED);
			this.owner.bulletMgr.Create(battleBullet_Magic_Attack);
			this.owner.simViewer.Skill_QuickWalk(this.targetPos, this.magicInfo.TARGET_AREA, this.magicInfo.KEEPTIME, this.magicInfo.BULLETSPEED / 3f);
			return true;
		}

		/// <summary>
		/// Same bullet and effect as Magic_ActionNormal.
		/// </summary>
		private bool Magic_Marionette()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			this.owner.ShowMagic(this.magicInfo.MAGIC_EFFECT, this.targetPos, this.magicInfo.TARGET_AREA * 2f, 5f);
			return true;
		}

		/// <summary>
		/// Same bullet and effect as Magic_ActionNormal.
		/// </summary>
		private bool Magic_Punish()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			this.owner.ShowMagic(this.magicInfo.MAGIC_EFFECT, this.targetPos, this.magicInfo.TARGET_AREA * 2f, 5f);
			return true;
		}

		/// <summary>
		/// Same as Magic_WindKick.
		/// </summary>
		private bool Magic_IceNeedle()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			this.owner.ShowEffectLook(this.magicInfo.MAGIC_EFFECT, this.owner.CenterPos, this.targetPos, 1f, 2f);
			return true;
		}

		/// <summary>
		/// Same as Magic_MoneyMany.
		/// </summary>
		private bool Magic_Adamant()
		{
			BattleMagicAction battleMagicAction = new BattleMagicAction(this.owner, this.magicKind);
			BattleBullet_Magic_Attack battleBullet_Magic_Attack = new BattleBullet_Magic_Attack(this.owner, this.targetPos, this.magicInfo.MAGICKIND);
			battleBullet_Magic_Attack.SetFinish(battleMagicAction);
			this.owner.bulletMgr.Create(battleBullet_Magic_Attack);
			return true;
		}

		/// <summary>
		/// Point bullet only.
		/// </summary>
		private bool Magic_ArrowShower()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			return true;
		}

		/// <summary>
		/// Bullet built with the target unit, with no extra effect; target must be set.
		/// </summary>
		private bool Magic_HolyProtect()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.target, this.magicInfo.MAGICKIND, hitaction));
			return true;
		}

		/// <summary>
		/// Bullet looping the action with 0.1 as its loop argument, plus an effect from the owner
		/// to targetPos given TARGET_AREA and 10.
		/// </summary>
		private bool Magic_WarHammer()
		{
			BattleMagicAction touchAction = new BattleMagicAction(this.owner, this.magicKind);
			BattleBullet_Magic_Bullet battleBullet_Magic_Bullet = new BattleBullet_Magic_Bullet(this.owner, this.targetPos, this.magicInfo.MAGICKIND);
			battleBullet_Magic_Bullet.SetLoop(touchAction, 0.1f);
			this.owner.bulletMgr.Create(battleBullet_Magic_Bullet);
			this.owner.ShowEffectLook(this.magicInfo.MAGIC_EFFECT, this.owner.CenterPos, this.targetPos, this.magicInfo.TARGET_AREA, 10f);
			return true;
		}

		/// <summary>
		/// Point bullet only.
		/// </summary>
		private bool Magic_Scout()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			return true;
		}

		/// <summary>
		/// Point bullet only.
		/// </summary>
		private bool Magic_Bomber()
		{
			BattleMagicAction hitaction = new BattleMagicAction(this.owner, this.magicKind);
			this.owner.bulletMgr.Create(new BattleBullet_Magic(this.owner, this.targetPos, this.magicInfo.MAGICKIND, hitaction));
			return true;
		}
	}
}
