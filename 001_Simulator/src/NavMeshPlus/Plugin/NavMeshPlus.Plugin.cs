/*
 * Declares the contract a pathfinding agent exposes to the grid search, along with the enums it
 * uses: unit kind, action state, search algorithm choice, blocking rule, neighbor directions and a
 * bit layout for packed cell data. INavAgent bundles position, size, team and path options with
 * three callbacks. One tests whether a cell blocks an agent, and the other two supply the search's
 * start and target points.
 */
using UnityEngine;
using NavMeshPlus.Plugin;

// ==========================================
// File: NavMeshPlus.Plugin.cs
// Path: Assets/AceAStar_Example/Scripts/NavMeshPlus.Plugin.cs
// ==========================================
namespace NavMeshPlus.Plugin {
    public interface INavAgent {
        int Id { get; set; }    // block id (use this & ignore id)
        int UId { get; set; }   // unique id
        int TeamId { get; set; }
        Vector3 Position { get; set; }
        float Radius { get; set; }
        int Size { get; set; }
        float SteerRange { get; set; }  // -1: cell-based, 0: just position, > 0: adjust position within range.
        GridCell Cell { get; set; }
        ActionState State { get; set; }
        UnitType UnitType { get; set; }
        PathFindType PathType { get; set; }
        int Priority { get; set; }  // only valid in X-agent
        int IgnoreObstacleID { get; set; }
        int PathDepth { get; set; }
        int AttackRange { get; set; }
        bool UseWeightValue { get; set; }
        bool UseIgnoreOption { get; set; }

        bool CheckBlock(GridCell _cell, INavAgent _agent, int type);
        int PathFindToken();

        Vector3 GetTargetPoint();
        Vector3 GetStartPoint();
    }

    public enum ActionState {
        None,
        Stop,
        Move,
        Die
    }

    public enum PathFindType {
        normal,
        cell
    }

    public enum UnitType {
        None,
        Unit,
        Building,
        Air,
        DEFENSE_TOWER,
        TRAP,
    }

    /// <summary>
    /// The first four members match SearchAlgorithm in order, so casting between the two enums maps
    /// value for value; UseDefault (4) has no counterpart there.
    /// </summary>
    public enum AgentSearchAlgorithm {
        Boundary,
        IDAStar,
        AStar,
        Bfs,
        UseDefault,
    }

    public enum BlockCondition {
        FowardCheck,    // only forward
        StopCheck,      // include current cell
        Both,           // forward and current cell
    }

    /// <summary>
    /// Flags start at bit 16, leaving bits 0–15 unnamed; CAMEFROM spans three bits (21–23), holding
    /// 0–7, the same count as NeighborIndex's eight members.
    /// </summary>
    public enum BitFlag {
        WALKABLE = 1 << 16, // 0x00010000
        BORDER = 1 << 17, // 0x00020000
        NOFLY = 1 << 18, // 0x00040000
        IGNOREOBSTACLE = 1 << 19, // 0x00080000
        VISITED = 1 << 20, // 0x00100000
        CAMEFROM_SHIFT = 21,
        CAMEFROM = 7 << CAMEFROM_SHIFT, // 0x00E00000
        WEIGHT_SHIFT = 24,
        /// <summary>
        /// 255 &lt;&lt; 24 sets the sign bit, so as an int WEIGHT is -16777216.
        /// </summary>
        WEIGHT = 255 << WEIGHT_SHIFT, // 0xFF000000
    }

    public enum NeighborIndex {
        XM,
        XP,
        YM,
        YP,
        XMYM,
        XPYM,
        XMYP,
        XPYP
    }

    public enum SearchAlgorithm {
        BOUNDARY,
        IDASTAR,
        ASTAR,
        BFS,
    }
}
