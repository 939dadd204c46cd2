/*
 * Applies healing requests and timed trap, stun and freeze statuses to a unit. Each status method
 * stores an absolute end time, measured on the unit's elapsedTime clock. Dead units, units with
 * ImmuneBadStatus, and units whose regist_status has the matching bit set get no status.
 */
namespace Simulator
{
    public partial class BattleUnit
    {
        /// <summary>
        /// Returns false when nothing is queued: non-target units or units already at or above
        /// MaxHP. Otherwise it adds to HealAmount and returns true.
        /// </summary>
        public bool Healed(int amount)
        {
            if (GameDef.IsNonTargetUnit(this.kind))
                return false;

            if (this.HP >= this.MaxHP)
                return false;

            this.HealAmount += amount;
            // A non-zero HealingStateTime means a heal is already running, so the amount only
            // stacks and the HP bar is not shown again.
            if (this.HealingStateTime != 0f)
                return true;

            this.HealingStateTime = this.elapsedTime;
            this.simViewer.ShowHP(this.HP, this.MaxHP, 2f);
            return true;
        }

        public void BeTrapped(float duration)
        {
            if (Dead || ImmuneBadStatus || GameDef.IsNonTargetUnit(kind))
                return;

            // A set trap bit in regist_status makes the unit resist, and the request is dropped.
            if ((regist_status & GameDef.STATUS_TRAP) > 0)
                return;

            // A positive duration becomes an absolute end time, e.g. 3 s at elapsedTime 10 stores
            // 13; zero or negative values are stored unchanged.
            if (duration > 0f)
                duration += elapsedTime;

            // Trapping a cloaked unit reveals it: DeCloakingTime is pushed far ahead, visibility
            // goes to full and the uncloak effect spawns at its center.
            if (Cloaking)
            {
                DeCloakingTime = 1000000.0f;
                simViewer.SetVisiblelity(1f);
                simViewer.MakeInstantObject("prefabs/Effects/eff_cast_uncloaking", CenterPos, 1f, 3f, ID);
            }

            BeTrapTime = duration;
        }

        /// <summary>
        /// Same pattern as BeTrapped: stun bit resistance, relative-to-absolute duration, no cloak
        /// handling.
        /// </summary>
        public void BeStuned(float duration)
        {
            if (Dead || ImmuneBadStatus || GameDef.IsNonTargetUnit(kind))
                return;

            if ((regist_status & GameDef.STATUS_STUN) > 0)
                return;

            if (duration > 0f)
                duration += elapsedTime;

            BeStunTime = duration;
        }

        /// <summary>
        /// Unlike the trap and stun methods, non-target units are not excluded here; only death,
        /// immunity and the freeze resistance bit block it.
        /// </summary>
        public void Freezing(float duration)
        {
            if (Dead || ImmuneBadStatus)
                return;

            if ((regist_status & GameDef.STATUS_FREEZE) > 0)
                return;

            if (duration > 0f)
                duration += elapsedTime;

            BeFreezingTime = duration;
        }
    }
}
