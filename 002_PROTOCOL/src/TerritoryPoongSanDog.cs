/*
 * Represents a unit bound to a doghouse position and an owner. CreateUnit spawns the unit object,
 * attaches a TerritoryAIBehavior built from this instance and copies the doghouse coordinates onto
 * the unit, and Update drives that behaviour. ChangeDogHousePosition keeps the stored coordinates
 * and the unit's copy in step, while ChangePosition moves the spawned unit itself. check_cell
 * tests whether a map cell is free build land.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerritoryPoongSanDog
{
    public int level;
    private float doghouse_x;
    private float doghouse_y;
    private float move_range;
    private long owner_uid;
    public TerritoryAIBehavior aiBehavior = new TerritoryAIBehavior();
    public int kind;
    public TUnitObj baseObj;

    public TerritoryPoongSanDog(long owner_uid, int kind, int level, float doghouse_x, float doghouse_y)
    {
        this.kind = kind;
        this.level = level;
        this.doghouse_x = doghouse_x;
        this.doghouse_y = doghouse_y;
        this.owner_uid = owner_uid;
        // The movement range is the AttackRangeMax of unit-table kind 0x3a at this level.
        this.move_range = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(0x3a, level, BaseTable.NrUnitInfoType.NONE).AttackRangeMax;
    }

    public TBaseObj CreateUnit(int x, int y)
    {
        this.baseObj = (TUnitObj) TObjectManager.CreateUnit(this.owner_uid, -1, x, y, this.kind, 0, 1, true, true, 1);
        // The AI is created even if the unit object could not be created.
        this.aiBehavior.CreatePoongSanAI(this);
        if (this.baseObj != null)
        {
            this.baseObj.doghouse_PosX = this.doghouse_x;
            this.baseObj.doghouse_PosY = this.doghouse_y;
        }
        return this.baseObj;
    }

    public void ChangeDogHousePosition(int posX, int posY)
    {
        this.doghouse_x = posX;
        this.doghouse_y = posY;
        if (null != this.baseObj)
        {
            this.baseObj.doghouse_PosX = posX;
            this.baseObj.doghouse_PosY = posY;
        }
    }

    /// <summary>
    /// The y argument maps to the world z axis; baseObj must already exist.
    /// </summary>
    public void ChangePosition(int posX, int posY)
    {
        this.baseObj.CenterPos.x = posX;
        this.baseObj.CenterPos.z = posY;
        GameObject baseGO = this.baseObj.baseGO;
        if (null != baseGO)
        {
            baseGO.transform.position = this.baseObj.CenterPos;
        }
    }

    /// <summary>
    /// Returns true only for an existing cell that has the build-land attribute, lacks the
    /// buff-object attribute and is not blocked.
    /// </summary>
    public bool check_cell(float x, float y)
    {
        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(x, y);
        if (((null != cell) && cell.IsATB(MapCell.eCELLATB.CELLATB_BUILD_LAND)) && !cell.IsATB(MapCell.eCELLATB.CELLATB_BUFF_OBJECT))
        {
            return !cell.Block;
        }
        return false;
    }

    public void RemoveUnit()
    {
        if (null != this.baseObj)
        {
            this.baseObj.Remove();
        }
    }

    public void Update()
    {
        this.aiBehavior.Update();
    }
}
