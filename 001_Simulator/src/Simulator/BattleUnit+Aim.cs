namespace Simulator
{
    public partial class BattleUnit
    {
        /// <summary>
        /// Whether the target stands between this unit's minimum and maximum attack range.
        /// </summary>
        public bool CheckAttackRange(BattleUnit _target)
        {
            float dist;
            return CheckDistanceRange(_target, AttackRange, AttackRangeMin, out dist) == 0;
        }

        /// <summary>
        /// Whether the target lies inside the attack arc, half of the arc either side of the
        /// facing; a unit without an arc (or with a full round) attacks every way.
        /// </summary>
        public bool CheckAttackAngle(BattleUnit _target)
        {
            if (Info.AttackAngle <= 0f || Info.AttackAngle >= ATTACK_ROUND_ANGLE)
                return true;

            return !SyncData.IsT1OverT2(GetAngle(_target), Info.AttackAngle / 2f);
        }
    }
}
