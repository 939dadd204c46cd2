/*
 * Holds plain data for PvP battle state: destroyed buildings, reserve units with their support
 * type, and depot loot. DepotLootInfo turns accumulated damage into looted resources in proportion
 * to its capacity. Loot updates the real totals, while PreLoot keeps a separate estimate in the
 * temp fields.
 */
using UnityEngine;
using PROTOCOL.GAME.ID;
using PROTOCOL.GAME;
using PROTOCOL;

public class DestoryBuildingInfo
{
	public int kind;
	public int level;
}
public class ReserveUnitInfo
{
	public int kind;
	public int level;
	public int count;
	GameDef.eReserveUnitType m_eSupportUnitType;
	public string ReserveUnitType = string.Empty;
	
	/// <summary>
	/// When Type is omitted, ReserveUnitType becomes null, because the constructor runs after the
	/// empty-string initializer and overwrites it.
	/// </summary>
	public ReserveUnitInfo(int _kind, int _level, int _count, string Type = null)
	{
		kind = _kind;
		level = _level;
		count = _count;
		ReserveUnitType = Type;
	}
	public void SetSupportUnitType( GameDef.eReserveUnitType eType )
	{
		m_eSupportUnitType = eType;
	}

	public GameDef.eReserveUnitType GetSupportUnitType()
	{
		return m_eSupportUnitType;
	}

	public bool SupportUnitTypeCheck( GameDef.eReserveUnitType eType )
	{
		return m_eSupportUnitType == eType;
	}
	
}
public class DepotLootInfo
{
	public long		idx;
	public int		maxcapacity;
	public int		capacity;
	public int		lootAmount;
	public int		totalHP;
	public int		accDamage;
	public int 		buildkind;
	
	public int		maxlootAmount;
	
	public int 		tempAccDamage;
	public int 		tempLootAmount;
	
	
	public void Init()
	{
		idx = 0;
		buildkind = 0;
		maxcapacity = 0;
		capacity = 0;
		lootAmount = PublicMethod.SecureInt(0);
		totalHP = 0;
		accDamage = 0;
		tempAccDamage = 0;
		tempLootAmount = 0;
	}
	
	public int Loot(int damage)
	{
		if (damage == 0)
		{
			NDebug.Log("Damage is 0");
			return 0;
		}
		
		int tempLoot = PublicMethod.SecureInt(lootAmount);
		accDamage += damage;
		// Loot is capacity times accumulated damage divided by total HP, computed in long.
		// Example: capacity 1000 and totalHP 500 with damage 100 give 200, and 50 more damage
		// gives 300.
		long lootTemp = totalHP == 0 ? 0 : (long)capacity * accDamage / totalHP;
		lootAmount = PublicMethod.SecureInt((int)lootTemp);
		if (accDamage == 0)
		{
			NDebug.Log("accDamage is 0");
		}
		// Returns only the increase since the previous call, which is 100 for the second hit in
		// the example above.
		return PublicMethod.SecureInt(lootAmount) - tempLoot;
	}
	
	public int PreLoot(int damage)
	{		
		if (damage == 0)
		{
			return 0;
		}
		
		int goldgap = 0; 
		goldgap = tempLootAmount;
		
		// Uses tempAccDamage and tempLootAmount, so estimates never change accDamage or
		// lootAmount.
		tempAccDamage += damage;
		if (totalHP == 0)
		{
			tempLootAmount = 0;
		}
		else
		{
			tempLootAmount = capacity * tempAccDamage / totalHP;
		}	
		
		return tempLootAmount - goldgap;
		
	}
}
