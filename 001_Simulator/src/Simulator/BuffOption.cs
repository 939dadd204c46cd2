/*
 * Defines the individual effects a buff can carry. BuffOption is a base class whose four virtual
 * methods do nothing. Each subclass stores its owner in Setting, applies its change to the owning
 * BattleUnit in Active, reverses it in DeActive and, for periodic effects, acts in Update, which
 * BattleUnitBuffManager calls about every half second. Options marked percentage turn their
 * fraction into an absolute amount during Setting, so Active and DeActive add and subtract the
 * same number. Some effects, such as one-off HP changes and timed locks, leave DeActive empty and
 * are not undone on removal.
 */
using System.Collections.Generic;

namespace Simulator
{
    public class BuffOption
    {
        public BattleUnit owner;
        public float value; //버프 파라미터가 하나인것들은 여기 value에 넣어주면됨
        public BuffOption()
        {

        }

        /// <summary>
        /// Called once before Active; every shown subclass stores the owner here, and
        /// BattleUnitBuff.BuffStart skips options whose owner is still null.
        /// </summary>
        public virtual void Setting(BattleUnit owner)
        {

        }
        /// <summary>
        /// Called from BuffCehcek while the buff is active; only periodic effects override it.
        /// </summary>
        public virtual void Update()
        {

        }

        public virtual void Active()
        {

        }

        public virtual void DeActive()
        {

        }
    }

    public class BuffAttackWeight : BuffOption
    {
        //공격 선호도
        public int targetKind;
        /// <summary>
        /// value is the weight passed to StatusChange_AttackWeight for targetKind; DeActive passes
        /// the same value with false.
        /// </summary>
        public BuffAttackWeight(int _targetKind, float value)
        {
            this.value = value;
            targetKind = _targetKind;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_AttackWeight(true, targetKind, value);
        }

        public override void DeActive()
        {
            owner.StatusChange_AttackWeight(false, targetKind, value);
        }
    }

    public class BuffHP : BuffOption
    {
        public bool percentage;
        public BuffHP(float value, bool percentage = false)
        {
            this.value = value;
            this.percentage = percentage;
        }

        /// <summary>
        /// With percentage set, value is a fraction of MaxHP at setting time, e.g. 0.1 of 1000
        /// becomes 100.
        /// </summary>
        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            if (percentage)
            {
                value = owner.MaxHP * value;
            }
        }

        /// <summary>
        /// Applied once as a change to current HP; DeActive is empty, so the change stays after the
        /// buff ends.
        /// </summary>
        public override void Active()
        {
            owner.StatusChange_Hp((int)value, null);
        }

        public override void DeActive()
        {

        }
    }

    public class BuffMAXHP : BuffOption
    {
        public bool percentage;
        public BuffMAXHP (float value, bool percentage = false)
        {
            this.value = value;
            this.percentage = percentage;
        }

        /// <summary>
        /// The percentage is taken of MaxHP before this buff raises it, so the amounts added and
        /// later removed match.
        /// </summary>
        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            if (percentage)
            {
                value = owner.MaxHP * value;
            }
        }

        public override void Active()
        {
            owner.StatusChange_MaxHp((int)value);   //최대 HP 증가시킴
            owner.StatusChange_Hp((int)value, null);   //체력도 올려줌
        }

        /// <summary>
        /// Only maximum HP is lowered on removal; the current HP added in Active is not taken back
        /// here.
        /// </summary>
        public override void DeActive()
        {
            owner.StatusChange_MaxHp((int)value * -1);
        }
    }

    public class BuffAttackPower : BuffOption
    {
        public bool percentage;
        public BuffAttackPower(float value, bool percentage = false)
        {
            this.value = value;
            this.percentage = percentage;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            // The product is truncated when applied, e.g. AttackPower 45 times 0.1 gives 4.5, so 4
            // is added and later removed.
            if (percentage)
            {
                value = owner.AttackPower * value;
            }
        }

        public override void Active()
        {
            owner.StatusChange_AttackPower((int)value);
        }

        public override void DeActive()
        {
            owner.StatusChange_AttackPower((int)value * -1);
        }
    }

    public class BuffAttackSpeed : BuffOption
    {
        public bool percentage;
        public BuffAttackSpeed(float value, bool percentage = false)
        {
            this.value = value;
            this.percentage = percentage;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            if (percentage)
            {
                value = owner.AttackSpeed * value;
            }
        }

        /// <summary>
        /// Attack speed keeps the fractional value, unlike attack power, which is truncated to int.
        /// </summary>
        public override void Active()
        {
            owner.StatusChange_AttackSpeed(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_AttackSpeed(value * -1.0f);
        }
    }

    public class BuffMoveSpeed : BuffOption
    {
        public bool percentage;
        public BuffMoveSpeed(float value, bool percentage = false)
        {
            this.value = value;
            this.percentage = percentage;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            if (percentage)
            {
                value = owner.agent.speed * value;
            }

            // Clamps a slowdown so speed cannot go below zero, e.g. speed 3 with value -5 becomes
            // -3, and DeActive adds the same clamped 3 back.
            if (value + owner.agent.speed < 0.0f)
            {
                value = -owner.agent.speed;
            }
        }

        public override void Active()
        {
            owner.StatusChange_MoveSpeed(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_MoveSpeed(value * -1.0f);
        }
    }

    public class BuffBeDeceived : BuffOption
    {
        /// <summary>
        /// Id handed to StatusChange_Deceived on activation; DeActive passes -10000 instead.
        /// </summary>
        private long newUID;
        public BuffBeDeceived(long userID)
        {
            newUID = userID;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Deceived(newUID);
        }

        public override void DeActive()
        {
            owner.StatusChange_Deceived(-10000);
        }
    }

    public class BuffStun : BuffOption
    {
        public BuffStun(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;

        }

        public override void Active()
        {
            owner.StatusChange_Stun(value);
        }

        public override void DeActive()
        {
            // Removal passes -1 rather than the original duration; Freeze, Burn, Trap, Immortal,
            // Reflect, ImmuneBadStatus and NonTarget do the same.
            owner.StatusChange_Stun(-1.0f);
        }
    }

    public class BuffFreeze : BuffOption
    {
        public BuffFreeze(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Freeze(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Freeze(-1.0f);
        }
    }

    public class BuffFBurn : BuffOption
    {
        public BuffFBurn(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Burn(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Burn(-1.0f);
        }
    }

    public class BuffTrap : BuffOption
    {
        public BuffTrap(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Trap(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Trap(-1.0f);
        }
    }

    public class BuffScale : BuffOption
    {
        public BuffScale(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Scale(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Scale(value * -1.0f);
        }
    }

    public class BuffBlink : BuffOption
    {
        private float time = 1.0f;
        private float r = 1.0f;
        private float g = 1.0f;
        private float b = 1.0f;

        /// <summary>
        /// Reads the value as decimal digits: units is blue, tens green, hundreds red, and the rest
        /// the time. For example, 1959 gives b 9, g 5, r 9 and time 1.
        /// </summary>
        public BuffBlink(float value)
        {
            b = (int)value % 10; //b 색 구함
            value /= 10;
            g = (int)value % 10; //g 색 구함
            value /= 10;
            r = (int)value % 10; //r 색 구함
            value /= 10;

            time = (int)value;

            // Maps each digit from 1 to 9 onto 0 to 1 in steps of 1/8, so 9 gives 1.0 and 5 gives
            // 0.5. A digit 0 gives -0.125 and is logged as an error, but the value is kept.
            r = (r - 1) / 8.0f;
            g = (g - 1) / 8.0f;
            b = (b - 1) / 8.0f;

            if (r < 0 || r > 1.0f || g < 0 || g > 1.0f || b < 0 || b > 1.0f)
            {
                MPLOG.LogError("버프 블링크 에러! 파라미터 값이 이상합니다. time " + time + " r " + r + " g " + g + " b " + b);
            }
        }


        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Blink(time, r, g, b);
        }

        public override void DeActive()
        {
            owner.StatusChange_Blink(0.0f, 0.0f, 0.0f, 0.0f);
        }
    }

    public class BuffDeath : BuffOption
    {
        public BuffDeath()
        {

        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
        }

        /// <summary>
        /// The owner dies when the buff is removed, including normal expiry, not when it starts;
        /// BuffRemove skips this call if the owner is already dead.
        /// </summary>
        public override void DeActive()
        {
            owner.Die();
        }
    }

    class BuffImmortal : BuffOption
    {
        public BuffImmortal(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Immortal(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Immortal(-1);
        }
    }

    public class BuffDefensePower : BuffOption
    {
        public bool percentage;
        /// <summary>
        /// percentage has no default here and is not converted in Setting; instead it chooses which
        /// of the two defence setters receives value.
        /// </summary>
        public BuffDefensePower(float value, bool percentage)
        {
            this.value = value;
            this.percentage = percentage;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            if (percentage)
            {
                owner.StatusChange_DefensePowerPer(value);
            }
            else
            {
                owner.StatusChange_DefensePower((int)value);
            }
        }

        public override void DeActive()
        {
            if (percentage)
            {
                owner.StatusChange_DefensePowerPer(value * -1);
            }
            else
            {
                owner.StatusChange_DefensePower((int)value * -1);
            }
        }
    }

    class BuffReflect : BuffOption
    {
        public BuffReflect(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Reflect(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Reflect(-1);
        }
    }

    class BuffImmuneBadStatus : BuffOption
    {
        public BuffImmuneBadStatus(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_ImmuneBadStatus(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_ImmuneBadStatus(-1);
        }
    }

    class BuffDotDamage : BuffOption
    {
        private float lastDotTime = 0; 
        private BattleUnit attacker;  
        private float dotTiming = 1;
        public BuffDotDamage(float value, BattleUnit attacker)
        {
            // Damage is stored negated so StatusChange_Hp lowers HP, with the attacker passed as
            // the source.
            this.value = -value;
            this.attacker = attacker;
        }

        public BuffDotDamage(float value, float timing, BattleUnit attacker)
        {
            this.value = -value;
            this.attacker = attacker;
            dotTiming = timing;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {

        }

        public override void DeActive()
        {

        }

        public override void Update()
        {
            if (GameDef.IsTargetDead(owner))
            {
                return;
            }

            // Ticks are skipped while bit 32 of the owner's regist_status is set.
            if ((owner.regist_status & 32) > 0)
            {
                return;
            }

            float curTime = owner.BattleRoom.ElapsedTime;
            // When SyncData.IsT1OverT2 reports the current time past lastDotTime, damage is
            // applied and the next tick is scheduled dotTiming later; lastDotTime starts at 0, so
            // the first tick does not wait a full interval.
            if (SyncData.IsT1OverT2(curTime, lastDotTime))
            {
                lastDotTime = curTime + dotTiming;
                owner.StatusChange_Hp((int)value,attacker);
            }
        }
    }

    class BuffNonTarget : BuffOption
    {
        public BuffNonTarget(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_NonTarget(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_NonTarget(-1);
        }
    }

    class BuffShield : BuffOption
    {
        private string buffEffect;
        private int effectKey;
        private float effectScale;
        private float effectTime;
        public BuffShield(float value, string buffEffect, float scale, float keepTime)
        {
            this.value = value;
            this.buffEffect = buffEffect;
            effectTime = keepTime;
            effectScale = scale;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            // Takes the owner's next effect key and advances the counter, so each shield's effect
            // is shown and later hidden by its own key.
            effectKey = owner.effectKey;
            owner.effectKey += 1;
        }

        public override void Active()
        {
            // Registers the shield in owner.buffShield and shows its effect; DeActive removes it
            // and calls ShowEffectKey with the same key and false.
            owner.buffShield.Add(this);
            owner.simViewer.ShowEffectKey(buffEffect, owner.CenterPos, effectScale, effectTime, 1.0f, owner.ID, effectKey, true);
        }

        public override void DeActive()
        {
            owner.buffShield.Remove(this);
            owner.simViewer.ShowEffectKey(buffEffect, owner.CenterPos, effectScale, effectTime, 1.0f, owner.ID, effectKey, false);
        }
    }

    class BuffPullTarget : BuffOption
    {
        private BattleUnit pullTarget;
        public BuffPullTarget(BattleUnit target, float power)
        {
            pullTarget = target;
            value = power;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_PullTarget(pullTarget, value);
        }

        public override void DeActive()
        {
            // Removal clears the pull target and passes the negated power.
            owner.StatusChange_PullTarget(null, -value);
        }
    }

    class BuffNonAttack : BuffOption
    {
        public BuffNonAttack(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            // Sets an absolute battle time until which attacks are blocked; DeActive is empty, so
            // removing the buff early does not lift the lock.
            owner.NonAttackTime = owner.BattleRoom.ElapsedTime + value;
        }

        public override void DeActive()
        {
        }
    }

    class BuffNonSkill : BuffOption
    {
        public BuffNonSkill(float value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            // Works like BuffNonAttack but for skills: the lock ends at its own time, not when the
            // buff is removed.
            owner.NonSkillTime = owner.BattleRoom.ElapsedTime + value;
        }

        public override void DeActive()
        {
        }
    }

    class BuffLifeSteal : BuffOption
    {
        private float lastDotTime = 0;
        private BattleUnit attacker;
        private int healDmg;
        private int attackDmg;
        private float dotTiming = 1;
        public BuffLifeSteal(int attackDmg, int healDmg, float interval, BattleUnit attacker)
        {
            this.attacker = attacker;
            // The drain amount is stored negated for StatusChange_Hp, while the heal stays
            // positive for the attacker.
            this.attackDmg = -attackDmg;
            this.healDmg = healDmg;
            dotTiming = interval;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {

        }

        public override void DeActive()
        {

        }

        public override void Update()
        {
            if (GameDef.IsTargetDead(owner))
            {
                return;
            }

            // Draining stops while either the drained owner or the attacker is dead.
            if (GameDef.IsTargetDead(attacker))
            {
                return;
            }

            float curTime = owner.BattleRoom.ElapsedTime;
            if (SyncData.IsT1OverT2(curTime, lastDotTime))
            {
                lastDotTime = curTime + dotTiming;
                // Each tick takes attackDmg from the owner, credited to the attacker, and gives
                // healDmg to the attacker; the two amounts are independent.
                owner.StatusChange_Hp(attackDmg, attacker);
                attacker.StatusChange_Hp(healDmg, null);
            }
        }
    }

    class BuffDecloaking : BuffOption
    {
        private float keeptime = -1;
        public BuffDecloaking(float keepTime)
        {
            keeptime = keepTime;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            // Only applies decloaking for keeptime; nothing is reversed on removal.
            owner.StatusChange_Decloaking(keeptime);
        }

        public override void DeActive()
        {

        }
    }
}
