/*
 * Keeps timed status effects on one battle unit. Each BattleUnitBuffManager holds a list of
 * BattleUnitBuff entries. Its Update advances each entry from INIT through SETTING to ACTIVE and
 * removes the entry once its absolute end time passes. A buff applies a list of BuffOption
 * objects: Setting binds an option to the unit and may turn a percentage into an amount, Active
 * applies the change, and DeActive undoes it where the option has an undo step. Non-repeating
 * buffs replace an earlier buff with the same key, and MakeBuffKey builds integer keys from names.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;

public class BattleUnitBuffManager
{
	// 버프를 체크하고 날려줌.
	BattleUnit owner;
	/// <summary>
	/// Entries are only ever added at the tail.
	/// </summary>
	public LinkedList<BattleUnitBuff> buffList = new LinkedList<BattleUnitBuff>();

	public BattleUnitBuffManager( BattleUnit owner )
	{
		this.owner = owner;
	}

	// 버프를 리스트에 추가함.
	public void Add(int _buffkey, bool repeat, float keepTime, params BuffOption[] buffParam)
	{
		if (owner.Kind == 1023)
			return;

		int key = _buffkey;

		if ((key) == -1)
		{
			key = owner.Kind;
		}

		if (repeat == false)
		{
			RemoveRepeatBuff(key);
		}

		BattleUnitBuff buff = new BattleUnitBuff(owner, key, repeat, keepTime, buffParam);
		buffList.AddLast(buff);
	}

	// 버프를 리스트에 추가함.
	public void Add(int _buffkey, bool repeat, float keepTime, List<BuffOption> buffParam)
	{
		if (owner.Kind == 1023)
			return;

		int key = _buffkey;

		if ((key) == -1)
		{
			key = owner.Kind;
		}

		if (repeat == false)
		{
			RemoveRepeatBuff(key);
		}

		BattleUnitBuff buff = new BattleUnitBuff(owner, key, repeat, keepTime, buffParam);
		buffList.AddLast(buff);
	}

	/// <summary>
	/// Only the first match is removed. The break also ends the foreach right after the list
	/// changes, which the enumerator would otherwise reject.
	/// </summary>
	private void RemoveRepeatBuff( int buffkey )
	{
		foreach (BattleUnitBuff ubuff in buffList)
		{
			if (ubuff.buffKey == buffkey)
			{
				ubuff.BuffRemove();
				buffList.Remove(ubuff);
				break;
			}
		}
	}

	public void Update()
	{
		LinkedListNode<BattleUnitBuff> node = this.buffList.First;

		while (node != null)
		{
			// The next node is read before BuffCehcek because that call can remove the current
			// node from the list.
			LinkedListNode<BattleUnitBuff> next = node.Next;
			BattleUnitBuff ubuff = node.Value;

			BuffCehcek(ubuff);

			node = next;
		}
	}

	/// <summary>
	/// The state checks are not exclusive, so a new buff goes from INIT to SETTING to ACTIVE in a
	/// single call and its options take effect at once. It is removed on a later call, once
	/// Time.time passes keeptime.
	/// </summary>
	public void BuffCehcek( BattleUnitBuff buff )
	{
		if (buff.state == BattleUnitBuff.eBuffState.INIT)
			buff.BuffSetting();

		if (buff.state == BattleUnitBuff.eBuffState.SETTING)
			buff.BuffStart();

		if (buff.state == BattleUnitBuff.eBuffState.ACTIVE && buff.keeptime < Time.time)
		{
			buff.BuffRemove();
			buffList.Remove(buff);
		}
	}
	
	public void RemoveAll()
	{
		// Removes entries from the tail, one per entry counted at the start, and undoes each buff
		// first.
		int listCnt = this.buffList.Count;

		for (int i = listCnt; i > 0; --i)
		{
			BattleUnitBuff ubuff = this.buffList.Last.Value;
			ubuff.BuffRemove();

			this.buffList.Remove(ubuff);
		}
	}
	
	// 이름을 버프키로 만들어줌
	public static int MakeBuffKey(string name)
	{
		// Sums each character code times the square of its 1-based position; for "AB" that is 65*1
		// + 66*4 = 329. Different names can produce the same key.
		int key = 0;

		for (int n = 1; n <= name.Length; n++)
			key += name[n - 1] * n * n;

		return key;
	}
}

/// <summary>
/// One applied buff: keeptime holds its end time on the Time.time clock, and state tracks how far
/// its options have been applied.
/// </summary>
public class BattleUnitBuff
{
	public enum eBuffState
	{
		IDLE,
		INIT,
		SETTING,
		ACTIVE,
		DEACTIVE,
	}

	public List<BuffOption> buffOption;
	public BattleUnit owner;

	public float keeptime;
	public bool repeat;
	public int buffKey;

	public eBuffState state;

	public BattleUnitBuff(BattleUnit _owner, int _buffKey, bool _repeat, float _keepTime, params BuffOption[] buffParam)
	{
		// Copies the params array into a list so that both constructors store the same kind of
		// option list.
		List<BuffOption> _buffOption = new List<BuffOption>(buffParam.Length);

		for (int n = 0; n < buffParam.Length; ++n)
			_buffOption.Add(buffParam[n]);

		BuffInit(_owner, _buffKey, _repeat, _keepTime, _buffOption);
	}
	public BattleUnitBuff(BattleUnit _owner, int _buffKey, bool _repeat, float _keepTime, List<BuffOption> buffParam)
	{
		BuffInit(_owner, _buffKey, _repeat, _keepTime, buffParam);
	}

	public void BuffInit(BattleUnit _owner, int _buffKey, bool _repeat, float _keepTime, List<BuffOption> buffParam)
	{
		this.owner = _owner;
		this.buffKey = _buffKey;
		this.repeat = _repeat;
		// Converts the duration into an end time; for example, 5 s given at Time.time 12 ends at
		// 17.
		this.keeptime = _keepTime + Time.time;
		
		if (this.buffOption != null)
		{
			this.buffOption.Clear();
			this.buffOption = null;
		}

		this.buffOption = buffParam;

		this.state = eBuffState.INIT;
	}

	/// <summary>
	/// Options are skipped while the unit is missing or dead. A skipped option keeps a null owner,
	/// so BuffStart and BuffRemove later skip it too.
	/// </summary>
	public void BuffSetting()
	{
		for (int n = 0; n < this.buffOption.Count; n++)
		{
			if ( owner == null || owner.State == BattleUnit.eState.Dead )
				continue;

			this.buffOption[n].Setting(this.owner);
		}

		this.state = eBuffState.SETTING;
	}

	public void BuffStart()
	{
		for (int n = 0; n < this.buffOption.Count; n++)
		{
			if ( this.buffOption[n].owner == null || this.buffOption[n].owner.State == BattleUnit.eState.Dead )
				continue;

			this.buffOption[n].Active();
		}

		this.state = eBuffState.ACTIVE;
	}

	/// <summary>
	/// Undoes each bound option whose owner is still alive, then empties the option list, so a
	/// second call does nothing.
	/// </summary>
	public void BuffRemove()
	{
		for (int n = 0; n < this.buffOption.Count; n++)
		{
			if ( this.buffOption[n].owner == null || this.buffOption[n].owner.State == BattleUnit.eState.Dead )
				continue;

			this.buffOption[n].DeActive();
		}

		this.buffOption.Clear();
		this.state = eBuffState.DEACTIVE;
	}
}

/// <summary>
/// Base effect whose virtual methods do nothing unless a subclass overrides them; value holds the
/// effect amount.
/// </summary>
public class BuffOption
{
	public BattleUnit owner;
	public float value;

	public BuffOption() {}
	public virtual void Setting(BattleUnit owner) {}
	public virtual void Active() {}
	public virtual void DeActive() {}
}

public class BuffAttackWeight : BuffOption
{
	public int targetKind;

	public BuffAttackWeight(int _targetKind, float value)
	{
		this.value = value;
		this.targetKind = _targetKind;
	}
	public override void Setting(BattleUnit owner) { this.owner = owner; }
	public override void Active()	{ owner.StatusChange_AttackWeight(true, targetKind, value); }
	public override void DeActive() {   owner.StatusChange_AttackWeight(false, targetKind, value); }
}

public class BuffHP : BuffOption
{
	public bool percentage;

	public BuffHP(float value, bool percentage = false)
	{
		this.value = value;
		this.percentage = percentage;
	}
	public override void Setting(BattleUnit owner)	
	{ 
		this.owner = owner;

		// A percentage is resolved against the unit once: value 10 on a unit with MaxHP 500
		// becomes 50 and is used as a flat amount from then on.
		if (percentage)
			value = (owner.MaxHP * value) * 0.01f;
	}
	/// <summary>
	/// Heals or damages by the truncated amount once; nothing is reverted when the buff is removed.
	/// </summary>
	public override void Active() { owner.StatusChange_Hp( (int)value, null); }
	public override void DeActive() { }
}

class BuffMAXHP : BuffOption
{
	public bool percentage;
	public BuffMAXHP(float value, bool percentage = false)
	{
		this.value = value;
		this.percentage = percentage;
	}

	public override void Setting(BattleUnit owner)
	{
		this.owner = owner;

		if (percentage)
			value = (owner.MaxHP * value) * 0.01f;
	}

	/// <summary>
	/// Raises MaxHP and current HP by the same amount, while DeActive lowers only MaxHP.
	/// </summary>
	public override void Active()
	{
		owner.StatusChange_MaxHp((int)value);
		owner.StatusChange_Hp((int)value, null);
	}
	public override void DeActive() { owner.StatusChange_MaxHp((int)value * -1); }
}

class BuffAttackPower : BuffOption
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
		
		if (percentage)
			value = (owner.AttackPower * value) * 0.01f;
	}

	public override void Active() { owner.StatusChange_AttackPower((int)value); }
	public override void DeActive() { owner.StatusChange_AttackPower((int)value * -1); }
}

class BuffAttackSpeed : BuffOption
{
	public bool percentage;
	public BuffAttackSpeed(float value, bool percentage = false)
	{
		this.value = value ;
		this.percentage = percentage;
	}

	public override void Setting(BattleUnit owner)
	{
		this.owner = owner;
		
		if (percentage)
			value = (owner.AttackSpeed * value) * 0.01f;
	}


	/// <summary>
	/// Speed changes keep the fractional amount, whereas attack power and HP changes are truncated
	/// to int.
	/// </summary>
	public override void Active() { owner.StatusChange_AttackSpeed(value); }
	public override void DeActive() { owner.StatusChange_AttackSpeed((value) * (-1)); }
}

class BuffMoveSpeed : BuffOption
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
			value = (owner.MoveSpeed * value) * 0.01f;
	}


	public override void Active() { owner.StatusChange_MoveSpeed(value); }
	public override void DeActive() { owner.StatusChange_MoveSpeed(value * -1); }
}

class BuffTeamChange : BuffOption
{
	public BuffTeamChange(float value)
	{
		this.value = value;
	}
	public override void Setting(BattleUnit owner)	{ this.owner = owner; }

	/// <summary>
	/// Applying and undoing both pass the same value to StatusChange_Team.
	/// </summary>
	public override void Active() { owner.StatusChange_Team((int)value); }
	public override void DeActive() { owner.StatusChange_Team((int)value); }
}

class BuffStun : BuffOption
{
	public BuffStun(float value)
	{
		this.value = value;
	}
	public override void Setting(BattleUnit owner)	{ this.owner = owner; }

	/// <summary>
	/// Stun and freeze are applied with value and have no undo step.
	/// </summary>
	public override void Active() { owner.StatusChange_Stun(value); }
	public override void DeActive() { }
}

class BuffFreeze : BuffOption
{
	public BuffFreeze(float value)
	{
		this.value = value;
	}
	public override void Setting(BattleUnit owner)	{ this.owner = owner; }

	public override void Active() { owner.StatusChange_Freeze(value); }
	public override void DeActive() { }
}

class BuffScale : BuffOption
{
	public BuffScale(float value)
	{
		this.value = value;
	}
	public override void Setting(BattleUnit owner)	{ this.owner = owner; }

	public override void Active() { owner.StatusChange_Scale(value); }
	public override void DeActive() { owner.StatusChange_Scale(value * -1.0f); }
}

class BuffBlink : BuffOption
{
	private float time = 1.0f;
	private float r = 1.0f;
	private float g = 1.0f;
	private float b = 1.0f;
	
	/// <summary>
	/// Reads the integer part of value as decimal digits: the last three give b, g and r, and the
	/// remaining leading digits give time. Each colour digit d maps to (d-1)/8, so 1 to 9 cover 0
	/// to 1. For example, 1559 gives b=1, g=0.5, r=0.5 and time=1. A 0 digit makes a channel
	/// negative and triggers the error log.
	/// </summary>
	public BuffBlink(float value)
	{
		this.b = (int)value % 10;
		value = value / 10;
		this.g = (int)value % 10;
		value = value / 10;
		this.r = (int)value % 10;
		value = value / 10;
		this.time = (int)(value);
		this.r = (this.r - 1) / 8;
		this.g = (this.g - 1) / 8;
		this.b = (this.b - 1) / 8;
		if (this.r < 0 || this.r > 1 || this.g < 0 || this.g > 1 || this.b < 0 || this.b > 1)
		{
			Debug.LogError("버프 블링크 에러! 파라미터 값이 이상합니다. "
				+ "time " + time + " r " + r + " g " + g + " b " + b);
		}
	}

	public override void Setting(BattleUnit owner)	{ this.owner = owner; }

	public override void Active() { owner.StatusChange_Blink(time, r, g, b); }
	/// <summary>
	/// Removal resets the blink with zeros.
	/// </summary>
	public override void DeActive() { owner.StatusChange_Blink(0, 0, 0, 0); }
}

class BuffDeath : BuffOption
{
	public BuffDeath()
	{
	}
	public override void Setting(BattleUnit owner)	{ this.owner = owner; }

	public override void Active() {}
	/// <summary>
	/// The unit dies when this buff ends or is removed, unless the owner is already dead at that
	/// point.
	/// </summary>
	public override void DeActive() { owner.Die(); }

}
