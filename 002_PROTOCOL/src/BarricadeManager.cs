/*
 * Holds one Barricade reference per territory cell in a CELL_NUM by CELL_NUM grid, with
 * bounds-checked reads and writes that barricades use to claim and vacate cells. Writes ignore
 * out-of-range coordinates, and reads return null for them.
 */
using UnityEngine;


class BarricadeManager : NrTSingleton<BarricadeManager> {


    public Barricade Prebar;

    private Barricade[,] dicBarricade = new Barricade[TerritoryMap.CELL_NUM, TerritoryMap.CELL_NUM];
    public Barricade[,] DICBARRICADE { get { return dicBarricade; } set { dicBarricade = value; } }


    private BarricadeManager() {
        for (int i = 0; i < TerritoryMap.CELL_NUM; i++) {
            for (int j = 0; j < TerritoryMap.CELL_NUM; j++) {
                dicBarricade[i, j] = null;
            }
        }
    }

    /// <summary>
    /// Adding only fills an empty cell, and removing only clears a cell still held by obj, so one
    /// barricade cannot evict another or clear a cell it no longer holds.
    /// </summary>
    public void ChangeBarricade(int x, int y, bool add, Barricade obj)
    {
        if (x < 0 || x >= TerritoryMap.CELL_NUM)
            return;

        if (y < 0 || y >= TerritoryMap.CELL_NUM)
            return;

        if (add)
        {
            if (dicBarricade[x, y] == null)
                dicBarricade[x, y] = obj;
        }
        else
        {
            if (dicBarricade[x, y] == obj)
                dicBarricade[x, y] = null;
        }
    }

    /// <summary>
    /// Like ChangeBarricade, except that adding also overwrites a cell currently held by _obj,
    /// letting obj take over from that one barricade.
    /// </summary>
    public void ChangeBarricadeLine(int x, int y, bool add, Barricade _obj, Barricade obj)
    {
        if (x < 0 || x >= TerritoryMap.CELL_NUM)
            return;

        if (y < 0 || y >= TerritoryMap.CELL_NUM)
            return;

        if (add)
        {
            if (dicBarricade[x, y] == null || dicBarricade[x, y] == _obj)
                dicBarricade[x, y] = obj;
        }
        else
        {
            if (dicBarricade[x, y] == obj)
                dicBarricade[x, y] = null;
        }
    }

    /// <summary>
    /// Asks each occupied cell to refresh its 3x3 neighbourhood, so a cell with several neighbours
    /// is rebuilt more than once.
    /// </summary>
    public void ResetBarricade() {

        for (int i = 0; i < TerritoryMap.CELL_NUM; i++) {
            for (int j = 0; j < TerritoryMap.CELL_NUM; j++) {
                if (dicBarricade[i, j] != null)                            
                    dicBarricade[i, j].OnChanged(i, j);
            }
        }
    }


    public Barricade GetBarricade(int x, int y)
    {
        if (x < 0 || x >= TerritoryMap.CELL_NUM)
            return null;

        if (y < 0 || y >= TerritoryMap.CELL_NUM)
            return null;

        return dicBarricade[x, y];
    }

}
