/*
 * Pairs a targeted and a non-targeted action for the same magic kind and owner, and forwards each
 * position setter to both. Either action can then be fired: Action(target) runs the targeted one
 * and Action() the non-targeted one. The owner is either a player with an explicit position or a
 * unit.
 */
using UnityEngine;
using System;
using BaseTable;

namespace Simulator
{
	public class BattleMagicAction
	{
		public BattleMagicNonTargetActive nonTargetAction;
		public BattleMagicTargetActive targetAction;
		
		public BattleMagicAction(BattlePlayer ownerPlayer, Vector3 magicPos, int magicKind)
		{
			nonTargetAction = new BattleMagicNonTargetActive(ownerPlayer, magicPos, magicKind);
			targetAction = new BattleMagicTargetActive(ownerPlayer, magicPos, magicKind);
		}
		
		public BattleMagicAction(BattleUnit owner, int magicKind)
		{
			nonTargetAction = new BattleMagicNonTargetActive(owner, magicKind);
			targetAction = new BattleMagicTargetActive(owner, magicKind);
		}
		
		public void SetStartPos(Vector3 pos)
		{
			nonTargetAction.SetStartPos(pos);
			targetAction.SetStartPos(pos);
		}
		
		public void SetActivePos(Vector3 pos)
		{
			nonTargetAction.SetActivePos(pos);
			targetAction.SetActivePos(pos);
		}
		
		public void SetDirPos(Vector3 pos)
		{
			nonTargetAction.SetDirPos(pos);
			targetAction.SetDirPos(pos);
		}
		
		public void Action(BattleUnit target)
		{
			targetAction.Action(target);
		}
		
		public void Action()
		{
			nonTargetAction.Action();
		}
	}
}
