/*
 * Builds a unit's list of special attacks from a slash-separated spec string, then decides per
 * target whether any of them applies and plays their effects and actions. SpecialAttackCondition
 * runs first and returns the highest value among matching entries. When recording is on, it also
 * stores on each entry whether that entry matched. SpecialAttackEffect and SpecialAttackAction
 * then fire an entry if it matches now or was recorded as matching. A hit checked while recording
 * therefore still lands even if the target changed in between, for example a building that was
 * repaired to full.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
    public class BattleSpecialAttack
    {
        BattleUnit			owner;			// 이펙트 하는 놈
		bool				recordCondition;
		
		public List<SpecialAttack>	SpecialAttacklList	= new List<SpecialAttack>();

		public BattleSpecialAttack(BattleUnit _owner, string param)
		{
			SetAttackSpecial(_owner, param);
		}

		// 특별공격 세팅
		public void SetAttackSpecial(BattleUnit _owner, string param)
		{
			owner	= _owner;

			SpecialAttacklList.Clear();

			string[] paramList = param.Split('/');
			// An empty spec or a first entry of "0" leaves the list cleared, so the unit has no
			// special attacks.
			if (paramList.Length == 0 || paramList[0] == string.Empty || paramList[0] == "0")
                return;

			for (int i = 0; i < paramList.Length; ++i)
			{
				// Each entry is "NAME-hitCode-resVal-param". For example,
				// "ALLY_BUILDING_REPAIR-3-2-50" gives hitCode 3, resVal 2 and param "50".
				string[]		temp	= paramList[i].Split('-');

				SpecialAttack	attack	= null;
				// Unknown names leave attack null, and that entry is skipped without error.
				if (temp[0] == "ALLY_BUILDING_REPAIR") 			{	attack = new SpecialAttack_Ally_Building_Repair();	}
				else if (temp[0] == "ALLY_BUILDING_FAST")		{	attack = new SpecialAttack_Ally_Building_Fast();	}

				if (attack != null)
				{
					attack.SetOption(int.Parse(temp[1]), int.Parse(temp[2]), temp[3]);
					SpecialAttacklList.Add(attack);
				}
			}
		}

		/// <summary>
		/// Switching recording from on to off clears every entry's stored flag, so stale matches
		/// stop forcing Effect and Action. Turning it on leaves the flags until the next Condition
		/// pass overwrites them.
		/// </summary>
		public void RecordCondition(bool active)
		{
			if (recordCondition == true && active == false)
			{
				for (int i = 0; i < SpecialAttacklList.Count; ++i)
					SpecialAttacklList[i].recordCondition = false;
			}

			recordCondition = active;
		}

		// 타격 가능 여부( hitType, 0:미타격, 1:일반타격, 2:특수타격 )
		public int SpecialAttackCondition(BattleUnit _target, bool record)
        {
			RecordCondition(record);

            if (GameDef.IsTargetDead(_target)) return 0;

            int hitType = 0;

            for (int i = 0; i < SpecialAttacklList.Count; i++)
            {
                int specialCondition = SpecialAttacklList[i].Condition(owner, _target);
				// While recording, each entry's flag is overwritten with this pass's result, so an
				// entry that no longer matches is cleared.
				if (recordCondition)
					SpecialAttacklList[i].recordCondition = (specialCondition > 0) ? true : false;

                // The result is the largest resVal among matching entries. If entries return 0 and
                // 2, the hit type is 2.
                if (specialCondition > hitType)
                    hitType = specialCondition;
            }

            return hitType;
        }

		// 타격 보여주기(이펙트, 사운드) - ( 이벤트 흐름에 잡히는 부분 )
		public bool SpecialAttackEffect(BattleUnit _target)
		{
			if (GameDef.IsTargetDead(_target)) return false;

			bool bSpecialAttackEffect = false;

			for (int i = 0; i < SpecialAttacklList.Count; i++)
			{
				int specialCondition = SpecialAttacklList[i].Condition(owner, _target);
				// An entry fires if it matches now or was flagged during an earlier recorded
				// Condition pass.
				if (specialCondition > 0 || SpecialAttacklList[i].recordCondition)
				{
					// The returned value comes from the last entry that fired, not an OR across
					// all of them.
					bSpecialAttackEffect = SpecialAttacklList[i].Effect(owner, _target);
				}
			}

			return bSpecialAttackEffect;
		}

		// 타격 액션하기 - ( 이벤트 흐름에 잡히는 부분 )
		public bool SpecialAttackAction(BattleUnit _target)
        {
			if (GameDef.IsTargetDead(_target)) return false;

			bool bSpecialAttack    = false;

            for (int i = 0; i < SpecialAttacklList.Count; i++)
            {
                int specialCondition = SpecialAttacklList[i].Condition(owner, _target);
                if (specialCondition > 0 || SpecialAttacklList[i].recordCondition)
                {
                    bSpecialAttack = SpecialAttacklList[i].Action(owner, _target);
                }
            }

            return bSpecialAttack;
        }

		#region Attack
		public class SpecialAttack
		{
			/// <summary>
			/// Set by the owning BattleSpecialAttack during recorded Condition passes and cleared
			/// when recording stops.
			/// </summary>
			public bool		recordCondition;

			protected int	hitCode;
			protected int	resVal;
			protected string param;
			public SpecialAttack()
			{
			}

			public void SetOption(int _hitCode, int _resVal, string _param)
			{
				hitCode = _hitCode;
				resVal = _resVal;
				param = _param;
			}

			/// <summary>
			/// The base class returns -1, which never exceeds the starting hit type of 0, so it
			/// never counts as a hit.
			/// </summary>
			public virtual int Condition(BattleUnit owner, BattleUnit target)	{ return -1; }
			public virtual bool Effect(BattleUnit owner, BattleUnit target)		{ return false; }
			public virtual bool Action(BattleUnit owner, BattleUnit target)		{ return false; }
		}

		// 아군 건물 수리 : 기지에 닿으면 Hp 회복
		public class SpecialAttack_Ally_Building_Repair : SpecialAttack
		{
			public SpecialAttack_Ally_Building_Repair()
			{
			}

			public override int Condition(BattleUnit owner, BattleUnit target)
			{
				// Repair applies only to same-team buildings below max HP that are not in Buildup.
				// The returned resVal becomes the hit type.
				if (target.UnitType != GameDef.eUnitType.Building || owner.TeamID != target.TeamID || target.HP >= target.MaxHP || target.State == BattleUnit.eState.Buildup)
					return 0;

				return resVal;
			}

			public override bool Effect(BattleUnit owner, BattleUnit target)
			{
				BaseTable.NrHitInfo hitInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);
				// With no hit info, or an effect name of "NONE", it returns true without playing
				// the sound either.
				if (hitInfo == null || hitInfo.attackEffectName == "NONE")
					return true;

				if (hitInfo.attackEffectName != "NONE")
				{
					string fullname = string.Format("Prefabs/Effects/{0}", hitInfo.attackEffectName);
					owner.ShowEffectLook(fullname, owner.CenterPos, target.CenterPos, 1f, 3f);
				}

				if (hitInfo.attackSoundName != "NONE")
				{
					int random = owner.BattleRoom.simRandom.Range(1, hitInfo.attackSoundCount);
					// The sound name is the base name followed by the random number, for example
					// "hit" + 2 gives "hit2".
					string soundname = string.Format("{0}{1}", hitInfo.attackSoundName, random);
					owner.simViewer.PlayAudio(false, soundname, true, 1);
				}

				return true;
			}

			public override bool Action(BattleUnit owner, BattleUnit target)
			{
				// The param is parsed as an integer HP amount per action, and the owner is passed
				// as the source.
				target.StatusChange_Hp(int.Parse(param), owner);

				return true;
			}
		}

		// 아군 건물 빠르게 듬 : 기지에 닿으면 빠르게 건설진행
		public class SpecialAttack_Ally_Building_Fast : SpecialAttack
		{
			public SpecialAttack_Ally_Building_Fast()
			{
			}

			public override int Condition(BattleUnit owner, BattleUnit target)
			{
				// Fast build applies only to same-team buildings currently in the Buildup state.
				if (target.UnitType != GameDef.eUnitType.Building || owner.TeamID != target.TeamID || target.State != BattleUnit.eState.Buildup)
					return 0;

				return resVal;
			}

			public override bool Effect(BattleUnit owner, BattleUnit target)
			{
				BaseTable.NrHitInfo hitInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);
				// Unlike repair, an effect name of "NONE" here still lets the sound play.
				if (hitInfo == null)
					return true;

				if (hitInfo.attackEffectName != "NONE")
				{
					string fullname = string.Format("Prefabs/Effects/{0}", hitInfo.attackEffectName);
					owner.ShowEffectLook(fullname, owner.CenterPos, target.CenterPos, 1f, 3f);
				}

				if (hitInfo.attackSoundName != "NONE")
				{
					int random = owner.BattleRoom.simRandom.Range(1, hitInfo.attackSoundCount);
					string soundname = string.Format("{0}{1}", hitInfo.attackSoundName, random);
					owner.simViewer.PlayAudio(false, soundname, true, 1);
				}

				return true;
			}

			public override bool Action(BattleUnit owner, BattleUnit target)
			{
				// The invariant culture makes "1.5" parse the same under any system locale.
				target.BuildBuildingProgress(float.Parse(param, System.Globalization.CultureInfo.InvariantCulture));
				return true;
			}
		}
		#endregion
	}
}
