/*
 * Holds one tower's kind, level and position with the units shown on it. CreateObject clears the
 * old units, builds two new ones from the tower unit table row for this level, and creates each at
 * the tower position. ChangePosition and ChangeRandomLookAt are passed on to every unit.
 */
using System.Collections.Generic;
using BaseTable;

public class CTerritoryTowerData
{
	public int posX = 0;
	public int posY = 0;
	public int kind = 0;
	public int level = 0;
	public List<TerritoryTowerUnit> units = new List<TerritoryTowerUnit>();

	public CTerritoryTowerData(int kind, int level, int x, int y)
	{
		this.kind = kind;
		this.level = level;
		posX = x;
		posY = y;
	}

	public void MakeTowerUnit()
	{
        // The row is looked up by level alone; kind plays no part in choosing the units.
        BaseTable.NrTowerUnitInfo cTowerUnitInfo = NrTSingleton<TableTowerUnitInfo>.Instance.Get(level);
		// Entries 1 and 2 of the row's UnitKind and UnitLevel arrays are used, so both arrays need
		// at least three elements.
		units.Add(new TerritoryTowerUnit(NrTSingleton<CUser>.Instance.UID, cTowerUnitInfo.UnitKind[1], cTowerUnitInfo.UnitLevel[1], 1.25f, 0.75f));
        units.Add(new TerritoryTowerUnit(NrTSingleton<CUser>.Instance.UID, cTowerUnitInfo.UnitKind[2], cTowerUnitInfo.UnitLevel[2], 0.6f, 1.25f));
	}

	public void Clear()
	{
		foreach(TerritoryTowerUnit unit in units)
			unit.RemoveUnit();
		units.Clear();
	}

	public int Count()
	{
		return units.Count;
	}


	public void CreateObject()
	{
		// Clear runs first so repeated calls replace the units rather than stacking them;
		// afterwards exactly two units exist.
		Clear();
		MakeTowerUnit();
		foreach(TerritoryTowerUnit unit in units)
			unit.CreateUnit(posX, posY);
	}

	public void ChangePosition(int posX, int posY)
	{
		this.posX = posX;
		this.posY = posY;
		foreach(TerritoryTowerUnit unit in units)
			unit.ChangePosition(posX, posY);
	}

    public void ChangeRandomLookAt()
    {
        foreach (TerritoryTowerUnit unit in units)
            unit.ChangeRandomLookAt();
    }
}
