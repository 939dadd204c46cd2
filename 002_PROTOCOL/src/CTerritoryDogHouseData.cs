/*
 * Holds one dog house's kind, level and position together with the dogs it owns, and passes Update
 * and position changes on to every dog. CreateObject rebuilds the dogs from scratch: Clear removes
 * each existing dog's unit, MakePoongSanDog adds one new dog, and each listed dog is then created
 * at the house position.
 */
using System.Collections.Generic;
using BaseTable;

public class CTerritoryDogHouseData
{
	public int posX = 0;
	public int posY = 0;
	public int kind = 0;
	public int level = 0;
	public List<TerritoryPoongSanDog> units = new List<TerritoryPoongSanDog>();

	public CTerritoryDogHouseData(int kind, int level, int x, int y)
	{
		this.kind = kind;
		this.level = level;
		posX = x;
		posY = y;
	}

	public void MakePoongSanDog()
	{
        // The dog is tied to the current user's UID and takes this house's level and position; it
        // is only listed here, and its unit is created later by CreateObject.
        units.Add(new TerritoryPoongSanDog(NrTSingleton<CUser>.Instance.UID, 1054, level, posX, posY));
	}

	public void Add(TerritoryPoongSanDog unit)
	{
		units.Add(unit);
	}

	public void Remove(TerritoryPoongSanDog unit)
	{
		units.Remove(unit);
	}

	public void Clear()
	{
		// Unlike Remove, which only drops a dog from the list, Clear first calls RemoveUnit on
		// each dog.
		foreach(TerritoryPoongSanDog unit in units)
			unit.RemoveUnit();
		units.Clear();
	}

	public int Count()
	{
		return units.Count;
	}

	public void Update()
	{
		for(int i = 0; i < units.Count; ++i)
		{
			units[i].Update();
		}
	}

	public void ChangeDogHousePosition(int posX, int posY)
	{
		this.posX = posX;
		this.posY = posY;
		for(int i = 0; i < units.Count; ++i)
		{
			units[i].ChangeDogHousePosition(posX, posY);
		}
	}

	public void ChangePosition(int posX, int posY)
	{
		this.posX = posX;
		this.posY = posY;
		foreach(TerritoryPoongSanDog unit in units)
			unit.ChangePosition(posX, posY);
	}

	public void CreateObject()
	{
		Clear();
		// After this step the list holds exactly one dog.
		MakePoongSanDog();
		foreach(TerritoryPoongSanDog unit in units)
			unit.CreateUnit(posX, posY);
	}
}
