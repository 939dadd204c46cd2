/*
 * Holds small pieces of simulator game state: a drop budget capped at a maximum, a supply that
 * pays out loot in proportion to the damage it takes, and plain records for a remake cooldown, an
 * attack alarm and a castle gate.
 */
using UnityEngine;

namespace Simulator
{
	public class DropLimit
	{
		private int max;
		private AC.ACFloat current; // 현재 양 -> 세이브 되어야 합니다.

		private const float updateInterval = 1.0f; // 1초
		private float lastTime;

		public int Max { get { return max; } private set { } }
		public float Current { get { return current.value; } private set { } }
		private readonly float updateAddAmount;

		public DropLimit(int max)
		{
			this.max = max;
			this.current.value = max;
			// One 360th of max; for example, max 720 gives 2.
			updateAddAmount = (float)SyncData.Round3(max / 360.0f);
		}
		
		public void Update(float elapsed)
		{
		}
		public void Change(float amount)
		{
			current.value += amount;
			// Only the top is clamped, so a negative amount can push current below zero.
			current.value = Mathf.Min(current.value, max);
		}
		public bool CanDrop(int space)
		{
			// The cast truncates, so a current of 2.9 fits a space of 2 but not 3.
			return (int)current.value >= space;
		}
		public void SetCurrent(float value)
		{
			// Unlike Change, this skips the max clamp.
			current.value = value;
		}
	}

	public class Supply
	{
		private long idx = 0;
		private int hp;
		private int maxHP;
		private int maxAmount;
		private int accureDamage;
		private int curLoot;

		public int CurLoot { get { return curLoot; } }
		public int MaxAmount { get { return maxAmount; } }
		public long IDX { get { return idx; } }

		public Supply(long idx, int _hp, int amount)
		{
			this.idx = idx;
			this.hp = _hp;
			this.maxHP = _hp;
			this.maxAmount = amount;
			this.accureDamage = 0;
			this.curLoot = 0;
		}

		public int Loot(int damage)
		{
			if (damage < 0)
				MPLOG.LogError("Error Loot Damage : {0}", new object[] { damage });

			if (hp <= 0)
				return 0;

			// Clamping damage to the remaining hp keeps accureDamage at or below maxHP, so total
			// loot never exceeds maxAmount.
			if (damage > hp)
				damage = hp;

			hp -= damage;
			accureDamage += damage;

			//a * b / c 공식 
			//a = MaxAmount / b = accureDamage / c = maxHP
			long a = (long)maxAmount * (long)accureDamage;
			// Pays the cumulative target minus what was already paid, so truncation leftovers are
			// recovered on later hits. For example, with maxAmount 100 and maxHP 30, hits of 10
			// pay 33, then 33, then 34.
			long b = (long)SyncData.Round3((double)a / maxHP) - (long)curLoot;

			if (b < 0)
				MPLOG.LogError("Error Loot Amount : {0}", new object[] { b });

			curLoot += (int)b;

			return (int)b;
		}
	}

	public class GeneralRemakeCoolTime
	{
		public int Kind = 0;
		public float CoolTime_Start = 0;

		private AC.ACFloat coolTime;

		public GeneralRemakeCoolTime(int Kind, float CoolTime_Start)
		{
			this.Kind = Kind;
			this.CoolTime_Start = CoolTime_Start;
			this.coolTime = new AC.ACFloat(0, AC.Instance.NewKey);
		}

		public float CoolTime { get { return coolTime.value; } set { coolTime.value= value; } }
	}

	public class AttackAlarm
	{
		public float alarmTime = 0;
		public Vector3	alarmPosition;
		public AttackAlarm(float _alramTime, Vector3 _alarmPosition)
		{
			alarmTime = _alramTime;
			alarmPosition = _alarmPosition;
		}
	}

	public class Siege_CastleGate
	{
		public BattleUnit unit;
		public Vector3	pos;
		public Siege_CastleGate(BattleUnit _unit, Vector3 _pos)
		{
			unit = _unit;
			pos = _pos;
		}
	}
}
