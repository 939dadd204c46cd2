/*
 * Makes a unit go after the opposing player's castle gates. While it has no live target, it picks
 * the gate nearest in 2D distance, falls back to a normal enemy search when that player has no
 * gates, and dies if it still has no live target.
 */
using UnityEngine;

namespace Simulator
{
    public class BattleAIGateDestroyer : BattleAINormal
    {
        bool checkEnemy = false;
        BattlePlayer enemyPlayer;
        BattleUnit _targetUnit;

        public BattleAIGateDestroyer(BattleUnit unit)
            : base(unit)
        {
            // The opposing player is fixed once here; gate choice reads its CastleGateList on
            // every re-target.
            enemyPlayer = unit.BattleRoom.GetOtherUser(unit.UID);
        }

        protected override void FindEnemy()
        {
            if (GameDef.IsTargetDead(_targetUnit))
            {
                if (0 < enemyPlayer.CastleGateList.Count)
                {
                    float minDist = 1000000;
                    for (int i = 0; i < enemyPlayer.CastleGateList.Count; ++i)
                    {
                        float dist = NkUtil.Distance2DFromVec3(enemyPlayer.CastleGateList[i].pos, _unit.CenterPos);
                        if ( SyncData.IsT1OverT2(minDist, dist) )
                        {
                            _targetUnit = enemyPlayer.CastleGateList[i].unit;
                            minDist = dist;
                        }
                    }
                }
                else if (!checkEnemy)
                {
                    // The fallback search runs only until it first yields a live target; after
                    // that checkEnemy stays true and a dead target leads straight to Die.
                    _unit.BattleUnitFindEnemy(_unit, false);
                    _targetUnit = _unit.Target;

                    if ( GameDef.IsTargetLive( _targetUnit ) )
                    {
                        checkEnemy = true;
                    }
                }
            }

            if (GameDef.IsTargetDead(_targetUnit))
            {
                _unit.Die();
            }
            else
            {
                _unit.Target = _targetUnit;
            }
        }

    }
}
