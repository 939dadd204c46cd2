/*
 * A continuous breath attack tied to its owner's current Target, run as a small state machine.
 * FIRE waits 0.3 seconds after creation, then ATTACKING hits the owner's Target every 0.2 seconds.
 * CHANGING_TARGET, entered through watchtower_change_target, tells the viewer about the new target
 * and resumes attacking. DESTROYING waits 0.6 seconds before the bullet reports REMOVE. Only an
 * owner of one specific Kind runs this, and any other owner removes the bullet at once.
 */
using BaseTable;
using UnityEngine;

namespace Simulator
{
	public class BattleBullet_WatchTower : BattleBullet
	{
		//망루 용의 브레쓰
		private enum eWATCHTOWER_STATE
		{
			FIRE,
			ATTACKING,
			CHANGING_TARGET,
			DESTROYING
		}
		
		float watchtower_changing_speed = 10f;
		private eWATCHTOWER_STATE watchtower_state;
 		private float time_watchtower_damage = 0f;
		private float time_watchtower_start = 0f;
		private float time_watchtower_changing_target = 0f;
		private float time_watchtower_destroying = 0f;
		private float time_watchtower_moving = 0f;
		private Vector3 watchtower_dest;
		
		public BattleBullet_WatchTower(BattleUnit _owner, BattleUnit _target, float elapsedTime)
		{
			InitBullet(_owner);
			target = _target;
			time_watchtower_start = elapsedTime;
			time_watchtower_damage = elapsedTime;
			watchtower_dest = target.CenterPos;
			watchtower_state = eWATCHTOWER_STATE.FIRE;
		}
		
		public override BattleBullet Update()
		{
			if (owner != null && owner.Kind == 1000)
			{
				result = watchtower_action(elapsedTime) ? STATE_BULLET.REUSE : STATE_BULLET.REMOVE;
				return this;
			}

			result = STATE_BULLET.REMOVE;
			return this;
		}
		
		private bool watchtower_check_destroy()
		{
			if (owner.Target == null)
				return true;
			
			if (owner.Target.Dead || owner.Target.createFinish == false)
				return true;
			
			return false;
		}
		
		private bool watchtower_action(float elapsedTime)
		{
			// A dead owner ends the bullet immediately.
			if (owner.Dead)
				return false;
			
			// A missing, dead or not yet created target switches to DESTROYING for 0.6 seconds.
			// This runs before the switch, so no case reads a missing target.
			if (watchtower_state != eWATCHTOWER_STATE.DESTROYING)
			{
				if (watchtower_check_destroy())
				{
					watchtower_state = eWATCHTOWER_STATE.DESTROYING;
					time_watchtower_destroying = elapsedTime + 0.6f;
				}
			}
			
			switch(watchtower_state)
			{
				case eWATCHTOWER_STATE.FIRE:
					watchtower_dest = owner.Target.CenterPos;
					if (SyncData.IsT1OverT2(time_watchtower_start + 0.3d, elapsedTime))
						return true;
					watchtower_state = eWATCHTOWER_STATE.ATTACKING;
					break;
					
				case eWATCHTOWER_STATE.ATTACKING:
					watchtower_dest = owner.Target.CenterPos;
					if (SyncData.IsT1OverT2(time_watchtower_damage + 0.2d, elapsedTime))
						return true;
					
					time_watchtower_damage = elapsedTime;
					// Damage per 0.2-second tick, truncated to int: AttackPower 100 with
					// AttackSpeed 1 gives 20, and with AttackSpeed 2 gives 10.
					int damage = (int)(0.2d * owner.AttackPower / owner.AttackSpeed);
					owner.Hit(false, damage, owner.Target);
					break;
				
				case eWATCHTOWER_STATE.CHANGING_TARGET:
					watchtower_state = eWATCHTOWER_STATE.ATTACKING;
					owner.simViewer.WatchTower_ChangeTarget(owner.Target.ID);
					break;
				
				case eWATCHTOWER_STATE.DESTROYING:
					if (SyncData.IsT1OverT2(elapsedTime, time_watchtower_destroying))
					{
						return false;
					}
					break;
			}
			
			return true;
		}
		
		
		/// <summary>
		/// Swaps this bullet's target and leaves the viewer notice for the next Update. The states
		/// themselves read owner.Target, not this field.
		/// </summary>
		public void watchtower_change_target(float elapsedTime, BattleUnit new_target, ref float time_changing)
		{
			target = new_target;
			watchtower_state = eWATCHTOWER_STATE.CHANGING_TARGET;
			time_watchtower_moving = elapsedTime;
		}

	}
}
