/*
 * Keeps a list of waiting entries, one per kind, each with a count and a registration time. The
 * totals combine those counts with unit table MakeTime and Space for the current RTS or Normal
 * mode, while GetTotalItemMakeTime reads the item table instead. GetRankFirstRegTime orders kinds
 * by registration time, and GetCapacity_CreateWaitUnit estimates how much space a given number of
 * seconds can produce.
 */
using System;
using System.Collections.Generic;
using BaseTable;

public class CWaitQue
{
    public List<ObjWait> waitQue = new List<ObjWait>();
    
    public CWaitQue()
    {
    }

    /// <summary>
    /// An existing kind has its count and time overwritten, not added to, so AddQue never creates a
    /// second entry for a kind.
    /// </summary>
    public void AddQue(int kind, Int16 count, long FirstRegTime)
    {
        ObjWait objQue = GetWaitQue(kind);
        if (objQue != null)
        {
            objQue.WaitCount = count;
            objQue.FirstRegTime = FirstRegTime;
        }
        else
        {
            objQue = new ObjWait();
            objQue.Kind = kind;
            objQue.WaitCount = count;
            objQue.FirstRegTime = FirstRegTime;
            waitQue.Add(objQue);
        }
    }

    public void RemoveAll()
    {
        waitQue.Clear();
    }

    public void RemoveQue(int kind, Int16 count)
    {
        ObjWait objQue = GetWaitQue(kind);
        if (objQue == null)
            return;

        // The entry is dropped once its count falls to zero or below; a kind that is not queued is
        // ignored.
        objQue.WaitCount -= count;
        if (objQue.WaitCount <= 0)
            waitQue.Remove(objQue);
    }

    public void RemoveQue(int kind)
    {
        ObjWait objQue = GetWaitQue(kind);
        // Drops the whole entry whatever its count.
        waitQue.Remove(objQue);
    }

    public long GetFirstRegTime(int kind)
    {
        ObjWait objQue = GetWaitQue(kind);
        if (objQue == null)
            return 0;
        return objQue.FirstRegTime;
    }
    public byte GetRankFirstRegTime(int UnitKind)
    {
        // Rank starts at the number of kinds with a positive count and drops once for each other
        // active kind registered later, or at the same time with a larger kind. Example: A at 10,
        // B at 5, C at 20, asking for A: start at 3, B is earlier so no change, C is later so the
        // result is 2.
        byte rank = GetTotalWaitPerKind();
        foreach (ObjWait wait in waitQue)
        {
            if (wait.Kind == UnitKind || wait.WaitCount == 0)
                continue;
            if (wait.FirstRegTime > GetFirstRegTime(UnitKind))
                rank--;
            else if (wait.FirstRegTime == GetFirstRegTime(UnitKind))
            {
                if (wait.Kind > UnitKind)
                    rank--;
            }
                
        }
        return rank;
    }

    /// <summary>
    /// Builds queued units one at a time in list order, spending Sec on each MakeTime, and stops at
    /// the first unit that does not fit. Example: Sec 25 and one entry with MakeTime 10, Space 2
    /// and count 3: two units fit (25 to 15 to 5), the third needs 10, so the result is 4.
    /// </summary>
    public int GetCapacity_CreateWaitUnit(int Sec)
    {
        int time = Sec;
        int capacity = 0;
        BaseTable.NrUnitInfoType eType = BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.RTS : BaseTable.NrUnitInfoType.Normal;
        foreach (ObjWait wait in waitQue)
        {
            if (wait.WaitCount == 0) continue;
            BaseTable.NrUnitInfo cUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(wait.Kind, eType);
            if (cUnitInfo == null)
                continue;
            for (int i = 0; i < wait.WaitCount; i++)
            {
                if (cUnitInfo.MakeTime <= time)
                {
                    capacity += cUnitInfo.Space;
                    time -= cUnitInfo.MakeTime;
                }
                else
                    return capacity;
            }
        }
        return capacity;
    }

    public int GetWaitCount(int kind)
    {
        ObjWait objQue = GetWaitQue(kind);
        if (objQue == null)
            return 0;
        return objQue.WaitCount;
    }

    public long GetTotalWaitCompleteTime()
    {
        long totalTime = 0;
        BaseTable.NrUnitInfoType eType = BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.RTS : BaseTable.NrUnitInfoType.Normal;
        foreach (ObjWait wait in waitQue)
        {
            BaseTable.NrUnitInfo cUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(wait.Kind, eType);
            if (cUnitInfo != null)
                totalTime += cUnitInfo.MakeTime * wait.WaitCount;
        }
        return totalTime;
    }

    public int GetTotalWaitCapacity()
    {
        int totalCapacity = 0;
        BaseTable.NrUnitInfoType eType = BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.RTS : BaseTable.NrUnitInfoType.Normal;
        foreach (ObjWait wait in waitQue)
        {
            BaseTable.NrUnitInfo cUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(wait.Kind, eType);
            if (cUnitInfo != null)
                totalCapacity += cUnitInfo.Space * wait.WaitCount;
        }
        return totalCapacity;
    }

    /// <summary>
    /// Linear search returning the first entry of the kind, or null.
    /// </summary>
    public ObjWait GetWaitQue(int kind)
    {
        foreach (ObjWait wait in waitQue)
        {
            if (wait.Kind == kind)
                return wait;
        }
        return null;
    }

    public byte GetTotalWaitPerKind()
    {
        byte kind = 0;
        foreach (ObjWait wait in waitQue)
        {
            if (wait.WaitCount > 0)
                kind++;
        }
        return kind;
    }

    public int GetTotalWaitCount()
    {
        int count = 0;
        foreach (ObjWait wait in waitQue)
        {
            count += wait.WaitCount;
        }
        return count;
    }

    public long GetTotalMakeTime()
    {
        long maketime = 0;
        BaseTable.NrUnitInfoType eType = BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.RTS : BaseTable.NrUnitInfoType.Normal;
        foreach (ObjWait wait in waitQue)
        {
            BaseTable.NrUnitInfo cUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(wait.Kind, eType);
            if (cUnitInfo == null)
                continue;
            maketime += cUnitInfo.MakeTime * wait.WaitCount;
        }
        return maketime;
    }
    public long GetTotalItemMakeTime()
    {
        long maketime = 0;
        for(int i = 0; i < waitQue.Count; ++i)
        {
            ObjWait wait = waitQue[i];
            int itemCode = wait.Kind;
            // Here Kind is used as an item code, and the craft time depends on the item level held
            // in the inventory.
            int level = NrTSingleton<Inventory>.Instance.GetItemLevel(itemCode);
            BaseTable.NrItemInfo cItemInfo = NrTSingleton<TableItem>.Instance.Get(itemCode, level);
            if (cItemInfo == null)
                continue;
            maketime += cItemInfo.CRAFT_TIME * wait.WaitCount;
        }
        return maketime;
    }
    public class ObjWait
    {
        public int Kind;
        public Int16 WaitCount;
        public long FirstRegTime;
    }
}
