/*
 * Static holder for the current SubBattleRoomViewer and for battle selection flags, with battle
 * type and room type read from SimBattleStage.battleRoom. Create builds and initializes the viewer
 * only when none exists. CreateForGameHelp always replaces it with a help-mode viewer, and Release
 * drops the reference.
 */
using UnityEngine;

internal class BattleRoomViewer
{
    static public int SelectedUnitKind = -1;
    static public int SelectedItemKind = -1;
    static public int SelectedItemLevel = -1;
    static GameDef.eReserveUnitType m_eSelectReserveUnitType;

    public static bool IsRTS = false;
    public static bool IsQuest = false;
    public static bool IsQuestAddUnit = false;

    static Simulator.SimBattleRoom.eBattleType battleType;
    static SubBattleRoomViewer subViewer = null;

    public static SubBattleRoomViewer Instance
    {
        get
        {
            return subViewer;
        }
    }
    public static GameDef.eReserveUnitType GetSelectReserveUnitType()
    {
        return m_eSelectReserveUnitType;
    }
    public static void SetSelectReserveUnitType(GameDef.eReserveUnitType eType)
    {
        m_eSelectReserveUnitType = eType;
    }

    /// <summary>
    /// Falls back to NONE when no battle room exists, so callers can read it outside a battle.
    /// </summary>
    static public Simulator.SimBattleRoom.eBattleType BattleType
    {
        get
        {
            if (SimBattleStage.battleRoom == null)
            {
                return Simulator.SimBattleRoom.eBattleType.NONE;
            }
            return SimBattleStage.battleRoom.BattleType;
        }
    }
    /// <summary>
    /// Without a battle room the type reads as NORMAL.
    /// </summary>
    static public Simulator.SimBattleRoom.eType Type
    {
        get
        {
            if (SimBattleStage.battleRoom == null)
            {
                return Simulator.SimBattleRoom.eType.NORMAL;
            }
            return SimBattleStage.battleRoom.Type;
        }
    }

    static public void Create()
    {
        // A second Create without Release keeps the existing viewer untouched and only logs a
        // warning.
        if (null != subViewer)
        {
            NDebug.LogWarning("BattleRoomViewer가 이미 존재합니다. 초기화 하지 않습니다.[제거를 먼저 해야합니다.]");
            return;
        }

        NDebug.Log("BattleRoomViewer 를 초기화 합니다.");

        subViewer = new SubBattleRoomViewer();
        subViewer.Initialize();
    }

    /// <summary>
    /// Unlike Create, this overwrites any existing viewer without checking.
    /// </summary>
    static public void CreateForGameHelp()
    {
        subViewer = new SubBattleRoomViewer();
        subViewer.InitializeForGameHelp();
    }


    static public void Release()
    {
        NDebug.Log("BattleRoomViewer 를 제거 합니다.");

        subViewer = null;
    }
}
