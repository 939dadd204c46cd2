/*
 * Keeps a fixed 150 by 150 grid of map cells for the current scene and ties each cell to the
 * matching cell of the NavGridMain path grid. Loading reads a per-scene tile file into the cells'
 * attributes and builds a nav grid context from it. It then links cells to nav cells, indexes wall
 * and hide cells by attribute and collects warp cells; Initialize clears those indexes first.
 * Building placement uses the footprint checks (IsEmptyCell and its two variants) and
 * AddBlock/RemoveBlock, which set each cell's Block flag and close or reopen the linked nav cells.
 * Other helpers search outward from a point for a matching cell, hand out wall cells to moving
 * units without repeats, list hunt positions and draw per-kind build-area overlays.
 */
using Teldetec.Framework.Stage;
using NavMeshPlus.Plugin;
using Simulator;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TerritoryMap : NrTSingleton<TerritoryMap>
{
    #region Structure
    /// <summary>
    /// Breadth-first search queue entry: a nav grid coordinate and its step count from the start.
    /// </summary>
    private struct quePoint
    {
        public int x;
        public int y;
        public int depth;
    }
    #endregion

    #region Enumeration

    /// <summary>
    /// Which build-area overlay a building kind uses; GK_MAX sizes m_GridQuad, one overlay per
    /// kind.
    /// </summary>
    private enum eGridKind
    {
        GK_NORMAL	= 0,
        GK_DEFENSE	= 1,
        GK_MOAT		= 2,
        GK_MAX,
    }

    /// <summary>
    /// The nav grid cell flags by their role on the wall: the floor beside it, the walkable top
    /// edge (the only flag IsWallCell lets through) and the wall itself.
    /// </summary>
    public enum eAttribute : ushort
    {
        WALL_FLOOR = (ushort)MAPCELLATB.CELLATB_WALLFLOOR,
        EDGE_FLOOR = (ushort)MAPCELLATB.CELLATB_DEFENSETOWER,
        WALL = (ushort)MAPCELLATB.CELLATB_BRRICADE,
    }
    #endregion

    /// <summary>
    /// Side length of the square cell grid; every loop and GetCell's bounds check use it.
    /// </summary>
    public static readonly int CELL_NUM = 150;

    public int PrevX;
    public int PrevY;

    /// <summary>
    /// Counts moving units started through IncreaseMoveUnit and not yet ended; with m_bFirstStart
    /// it decides when the wall-cell reservations in m_CampUnitWallCellList are cleared.
    /// </summary>
    private int m_iStartMoveUnitCnt = 0;
    private bool m_bFirstStart = false;

    private TerritoryMap()
    {
        // Fills every slot once, so GetCell never returns null for in-range coordinates; since the
        // array is square, filling it as [y, x] still covers every slot read as [x, y] elsewhere.
        for (int y = 0; y < CELL_NUM; ++y)
        {
            for (int x = 0; x < CELL_NUM; ++x)
            {
                cellArray[y, x] = new MapCell(y, x);
            }
        }
    }
    /// <summary>
    /// Indexed [x, y] by every method after construction.
    /// </summary>
    private MapCell[,] cellArray = new MapCell[CELL_NUM, CELL_NUM];
    /// <summary>
    /// Attribute-to-cells index built by AddATBCell during loading; only CELL_WALL and CELL_HIDE
    /// are ever keyed.
    /// </summary>
    private Dictionary<MapCell.eCELLATB, List<MapCell>> atbCellList = new Dictionary<MapCell.eCELLATB, List<MapCell>>();
    /// <summary>
    /// Hunt positions rebuilt by HuntMapSetting; HuntMap hands out this same list.
    /// </summary>
    private List<UnityEngine.Vector3> _huntmap = new List<UnityEngine.Vector3>();

    /// <summary>
    /// Static, so the setting is shared by every caller and is readable from the static
    /// IsEmptyCellForTerritory.
    /// </summary>
    private static bool isquesteditmode = false; // quest 모드로 설정되어 있는지 여부.
    public bool IsQuestEditMode
    {
        get { return isquesteditmode; }
        set { isquesteditmode = value; }
    }

    public int CELL_Num
    {
        get
        {
            return TerritoryMap.CELL_NUM;
        }
    }
    public List<UnityEngine.Vector3> HuntMap
    {
        get
        {
            return _huntmap;
        }
    }

    /// <summary>
    /// Empties each linked nav cell's agent list, leaving attributes, blocks and links as they are;
    /// cells with no nav cell are skipped.
    /// </summary>
    public void GridCellClear()
    {
        for (int y = 0; y < CELL_NUM; ++y)
        {
            for (int x = 0; x < CELL_NUM; ++x)
            {
                if (null != cellArray[y, x].gridCell)
                {
                    cellArray[y, x].gridCell.cellAgentList.Clear();
                }
            }
        }
    }
    /// <summary>
    /// Resets every cell and drops the wall/hide index and the warp list; it belongs before a new
    /// LoadCellAtb, since the loaders only append to those lists.
    /// </summary>
    public bool Initialize()
    {
        NDebug.Log("TerritoryMap.Initialize");

        for (int i = 0; i < TerritoryMap.CELL_NUM; i++)
        {
            for (int k = 0; k < TerritoryMap.CELL_NUM; k++)
            {
                cellArray[i, k].Init();
            }
        }
        atbCellList.Clear();
        warpList.Clear();
        return true;
    }
    /// <summary>
    /// Wall cells already handed to units by FindRandomWallFloor; GetWallRangeMapList leaves them
    /// out so no two units get the same cell.
    /// </summary>
    private List<MapCell> m_CampUnitWallCellList = new List<MapCell>();

    /// <summary>
    /// A cell qualifies for hunting when it is on the map, outside the battle area, not CELL_EMPTY,
    /// and has a wall cell between 3 and 7 cells away, both inclusive.
    /// </summary>
    bool check_hunt_cell(float x, float y)
    {
        MapCell cell = GetCell(x, y);
        if(null == cell)
            return false;
        if(!cell.IsBattleOutside())
            return false;
        if(cell.IsATB(MapCell.eCELLATB.CELL_EMPTY))
            return false;
        if(!IsWallNearbyCell(x, y, 7, 3 ))
            return false;
        return true;
    }

    /// <summary>
    /// Scans every cell and keeps those that pass check_hunt_cell and are navigable, as world
    /// positions (x, 0, y), so map y becomes world z.
    /// </summary>
    public void HuntMapSetting()
    {
        _huntmap.Clear();
        for(int x = 0; x < CELL_NUM ; x++)
        {
            for(int y = 0 ; y < CELL_NUM ; y++)
            {
                if(!check_hunt_cell(x, y))
                    continue;
                UnityEngine.Vector3 target = new UnityEngine.Vector3(x, 0, y);
                if (!NavGridMain.IsNavigable(target))
                    continue;
                _huntmap.Add(target);
            }
        }
    }
    /// <summary>
    /// The tile file loads first because it fills the cell attributes and the nav grid context that
    /// LoadCellNavGridPathFinder then links to; the value returned is that of the linking step.
    /// </summary>
    public bool LoadCellAtb(string scenename)
    {
        LoadCellBytes(scenename);
        return LoadCellNavGridPathFinder(); // GridCell 을 Scene 로드시키고, 그리드셀 atb를 내셀 atb에 불러온다.
    }
    /// <summary>
    /// Links map cell (x, y) to nav cell (x - X origin, y - Z origin); with origins 10 and 20, map
    /// cell (15, 30) links to nav cell (5, 10). Cells flagged Obstacle_TriangleSkip ignore
    /// obstacles and join warpList, and every cell goes to AddATBCell. An exception stops the scan
    /// and is logged with the cell reached and the grid values, and the method still returns true.
    /// </summary>
    public bool LoadCellNavGridPathFinder()
    {
        int gridSize = NavGridMain.GetSize();
        int widthspace = (int)NavGridMain.GetXOrigin();
        int heightspace = (int)NavGridMain.GetZOrigin();
        int x = 0, y = 0;
        try
        {
            for (y = 0; y < CELL_NUM; y++)
            {
                for (x = 0; x < CELL_NUM; x++)
                {
                    cellArray[x, y].gridCell = NavGridMain.GetCell(x - widthspace, y - heightspace);
                    if (null != cellArray[x, y].gridCell && cellArray[x, y].gridCell.GetFlagMask((ushort)NavCell.NavCellFlag.Obstacle_TriangleSkip))
                    {
                        cellArray[x, y].gridCell.isIgnoreObstacle = true;
                    }
                    if (null != cellArray[x, y].gridCell && cellArray[x, y].gridCell.GetFlagMask((ushort)NavCell.NavCellFlag.Obstacle_TriangleSkip))
                    {
                        warpList.Add(cellArray[x, y]);
                    }
                    AddATBCell(cellArray[x, y]);
                }
            }
        }
        catch(Exception e)
        {
            Debug.LogError(string.Format("로드셀 에러 : x - " + x + ", y - " + y + ", gridSize - " + gridSize + ", widthspace - " + widthspace + ", heightspace - " + heightspace + "\r\n" + e));
        }
        return true;
    }
    /// <summary>
    /// Reads the Resources asset Ndt/tileinfo_&lt;scene&gt;: three Int32 values (id, width,
    /// height), then width × height UInt16 attributes row by row, so value i * width + k goes to
    /// cell (k, i); with width 150, value index 151 belongs to cell (1, 1). The same attribute
    /// array builds a GridCells registered with NavGridMain under the scene name. Returns false
    /// when the asset is missing; read errors throw.
    /// </summary>
    public bool LoadCellBytes(string scenename)
    {
        string atbfilepath = (String.Format("Ndt/tileinfo_{0}", scenename));
        UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load(atbfilepath) as UnityEngine.TextAsset;
        if (null == textAsset)
        {
            UnityEngine.Debug.LogError(string.Format("load file error path:{0}", atbfilepath));
            return false;
        }
        MemoryStream memStream = new MemoryStream(textAsset.bytes);
        if (null == memStream)
        {
            UnityEngine.Debug.LogError(string.Format("memroy stream error:{0}", atbfilepath));
            return false;
        }
        BinaryReader reader = new BinaryReader(memStream);
        if (null == reader)
        {
            UnityEngine.Debug.LogError(string.Format("binary reader error:{0}", atbfilepath));
            return false;
        }
        int _id = 0;
        int _width = 0;
        int _height = 0;
        _id = reader.ReadInt32();
        _width = reader.ReadInt32();
        _height = reader.ReadInt32();
        UnityEngine.Debug.Log(string.Format("map info. id:{0}, width:{1}, height{2}, scenename:{3}", _id, _width, _height, atbfilepath));
        ushort[] atb = new ushort[_width * _height];
        for (int i = 0; i < _height; i++)
        {
            for (int k = 0; k < _width; k++)
            {
                cellArray[k, i].ATB = atb[i * _width + k] = (ushort)reader.ReadUInt16();
                AddATBCell(cellArray[k, i]);
            }
        }
        // The scene's nav grid is built from the same tile map, as the server builds its map (a
        // scene without its bundle brings none).
        GridCells gridCells = new GridCells();
        gridCells.LoadTileAtb(_width, atb);
        NavGridMain.AddContext(scenename, gridCells, 16);
        UnityEngine.Debug.Log(string.Format("Load Map Tile Atb successed. path:{0}", atbfilepath));
        return true;
    }
    
    /// <summary>
    /// Files a cell under CELL_WALL or, failing that, CELL_HIDE; a cell with both goes only under
    /// CELL_WALL, and other cells are not indexed.
    /// </summary>
    private void AddATBCell(MapCell cell)
    {
        if (cell.IsATB(MapCell.eCELLATB.CELL_WALL))
        {
            AddATBCellMap(MapCell.eCELLATB.CELL_WALL, cell);
        }
        else if (cell.IsATB(MapCell.eCELLATB.CELL_HIDE))
        {
            AddATBCellMap(MapCell.eCELLATB.CELL_HIDE, cell);
        }
    }
    /// <summary>
    /// Creates the list for an attribute on first use, then appends without checking for repeats.
    /// </summary>
    private void AddATBCellMap(MapCell.eCELLATB atb, MapCell cell)
    {
        if (false == atbCellList.ContainsKey(atb))
        {
            atbCellList.Add(atb, new List<MapCell>());
        }
        atbCellList[atb].Add(cell);
    }
    #region get
    /// <summary>
    /// Out-of-range coordinates give null, which callers treat as the map edge.
    /// </summary>
    public MapCell GetCell(int x, int y)
    {
        if (x < 0 || x >= TerritoryMap.CELL_NUM || y < 0 || y >= TerritoryMap.CELL_NUM)
            return null;
        return cellArray[x, y];
    }

    /// <summary>
    /// Casting truncates toward zero, so -0.5 becomes 0 and passes the bounds check.
    /// </summary>
    public MapCell GetCell(float x, float y) { return GetCell((int)x, (int)y); }

    /// <summary>
    /// Picks a uniformly random cell from the CELL_CAN_BUILDING_FIELD list, or cell (0, 0) when no
    /// such list exists.
    /// </summary>
    public MapCell GetRandBuildCell()
    {
        List<MapCell> list = GetCellListByATB(MapCell.eCELLATB.CELL_CAN_BUILDING_FIELD);
        if (null == list)
            return GetCell(0, 0);

        int rand = UnityEngine.Random.Range(0, list.Count);
        return list[rand];
    }
    
    /// <summary>
    /// Works like GetRandBuildCell for any attribute; since only wall and hide lists are ever
    /// built, other attributes give cell (0, 0).
    /// </summary>
    public MapCell GetRandomCell(MapCell.eCELLATB atb)
    {
        List<MapCell> list = GetCellListByATB(atb);
        if (null == list)
            return GetCell(0, 0);

        int rand = UnityEngine.Random.Range(0, list.Count);
        return list[rand];
    }
    #endregion
    /// <summary>
    /// Blocks a sizeX x sizeY footprint whose corner is cell. Cells past the map edge are skipped,
    /// and pathing is restricted only in the listed scene types. Towers, moats, fixtures, quest
    /// obstacles and lookout towers close every footprint cell to pathing with weight 10. Other
    /// non-camp buildings close only the interior with weight 5, so units can still walk the
    /// one-cell border ring. For example, a 4x4 building closes the inner 2x2.
    /// </summary>
    public void AddBlock(MapCell cell, int sizeX, int sizeY, int kind)
    {
        // A null cell or a negative corner does nothing; a footprint reaching past the far edge is
        // clipped by GetCell.
        if (null == cell || cell.X < 0 || cell.Y < 0)
            return;
        MapCell mapCell = null;

		for (int i = 0; i < sizeX; i++)
		{
            for (int k = 0; k < sizeY;k++)
            {
                mapCell = GetCell(cell.X + i, cell.Y + k);
                if (null == mapCell)
                    continue;

                // Block is set in every scene; only nav pathing depends on the scene type below.
                mapCell.Block = true;
                // Restrict Navigable
                if (Scene.CurScene == Scene.Type.FIELD ||
                    Scene.CurScene == Scene.Type.BATTLETEST ||
                    Scene.CurScene == Scene.Type.TOWNMAP_EDITOR ||
                    Scene.CurScene == Scene.Type.MAPPINGTOOL ||
                    Scene.CurScene == Scene.Type.BOSS_INVASION
                    )
                {
                    // Weight 10 marks full closures, and RemoveBlock relies on it to reopen border
                    // cells; camp kinds match neither branch here, so they only set Block.
                    if (GameDef.IsDefenseTower(kind) || GameDef.IsMoat(kind) || kind == (int)GameDef.eBUILDING_ID.Fixture || kind == (int)GameDef.eBUILDING_ID.QuestOnly_Obstacle || kind == (int)GameDef.eBUILDING_ID.LookoutTower)
                    {
                        if (null != cellArray[cell.X + i, cell.Y + k].gridCell)
                        {
                            cellArray[cell.X + i, cell.Y + k].gridCell.SetWeight(10);
                            cellArray[cell.X + i, cell.Y + k].gridCell.SetNavigable(false);
                        }
                    }
                    else if (false == GameDef.IsCamp(kind) && (i > 0 && i < (sizeX - 1) && k > 0 && k < (sizeY - 1)))
                    {
                        if (null != cellArray[cell.X + i, cell.Y + k].gridCell)
                        {
                            // A footprint 2 wide or less on either side has no interior, so this
                            // branch leaves its pathing open.
                            cellArray[cell.X + i, cell.Y + k].gridCell.SetWeight(5);
                            cellArray[cell.X + i, cell.Y + k].gridCell.SetNavigable(false);
                        }
                    }
                }
            }
		}
    }
    /// <summary>
    /// Always clears Block on the whole footprint and restores pathing on the interior, and on the
    /// border cells that AddBlock closed with weight 10 (towers, moats, fixtures and the like).
    /// </summary>
    public void RemoveBlock(MapCell cell, int sizeX, int sizeY)
    {
        if (null == cell || cell.X < 0 || cell.Y < 0)
            return;
        MapCell mapCell = null;
        for (int i = 0; i < sizeX; i++)
        {
            for (int k = 0; k < sizeY; k++)
            {
                mapCell = GetCell(cell.X + i, cell.Y + k);
                if (null == mapCell)
                    continue;

                mapCell.Block = false;

                // The weight test reads the nav cell's current weight, so any weight-10 border
                // cell in the footprint reopens, whatever closed it; reopened cells go back to
                // weight 1.
                if ((i > 0 && i < (sizeX - 1) && k > 0 && k < (sizeY - 1)) || (null != mapCell.gridCell && mapCell.gridCell.weight == 10))
                {
					if (null != cellArray[cell.X + i, cell.Y + k].gridCell)
                    {
                        cellArray[cell.X + i, cell.Y + k].gridCell.SetWeight(1);
                        cellArray[cell.X + i, cell.Y + k].gridCell.SetNavigable(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the target cell if it has the attribute; otherwise scans squares of half-size 1 to
    /// depth around it, each pass covering the whole square, lower x columns first. The result is
    /// the first match in that order, not always the closest: from (10, 10) a match at (8, 12) is
    /// returned before one at (12, 10). Null when nothing matches within depth.
    /// </summary>
    public MapCell FindNearestCell(UnityEngine.Vector3 target, MapCell.eCELLATB atb, int depth)
    {
        MapCell cell = GetCell(target.x, target.z);

        if (null != cell && cell.IsATB(atb)) return cell;

        int x = (int)target.x;
        int y = (int)target.z;

        for (int i = 1; i <= depth; ++i)
        {
            var sx = x - i;
            var sy = y - i;
            for (int x1 = 0; x1 <= i * 2; x1++)
            {
                for (int y1 = 0; y1 <= i * 2; y1++)
                {
                    cell = GetCell(sx + x1, sy + y1);
                    if (null == cell) continue;
                    if (cell.IsATB(atb)) return cell;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same outward search as FindNearestCell, testing each candidate corner with IsEmptyCell under
    /// the default battle type, so the territory rule applies. A null target or no hit within depth
    /// gives null.
    /// </summary>
    public MapCell FindEmptyCell(MapCell target, int sizeX, int sizeY, int kind, int depth)
    {
        if (null == target)
            return null;
        if (IsEmptyCell(target, sizeX, sizeY, kind))
            return target;
        
        for (int i = 1; i <= depth; i++)
        {
            int sx = target.X - i;
            int sy = target.Y - i;
            for (int x1 = 0; x1 <= i * 2; x1++)
            {
                for (int y1 = 0; y1 <= i * 2; y1++)
                {
                    MapCell cell = GetCell(sx + x1, sy + y1);
                    if (null == cell)
                        continue;
                    if (IsEmptyCell(cell, sizeX, sizeY, kind))
                        return cell;

                }
            }
        }
        return null;
    }
    /// <summary>
    /// Arena and Tag battles use the RTS rule; every other battle type, including the default NONE,
    /// uses the territory rule.
    /// </summary>
    static public bool IsEmptyCell(MapCell cell, int sizeX, int sizeY, int kind, GameDef.eBattleType battleType = GameDef.eBattleType.NONE ) 
    {
        if(battleType == GameDef.eBattleType.Arena ||
           battleType == GameDef.eBattleType.Tag)
            return IsEmptyCellForRTS(cell, sizeX, sizeY, kind);
        return IsEmptyCellForTerritory(cell, sizeX, sizeY, kind);
    }

    /// <summary>
    /// Checks the footprint plus a one-cell ring around it (no ring for traps), and any cell off
    /// the map fails. A blocked cell fails, except a ring cell holding a resource object when
    /// footprint plus ring spans more than 2 on both sides. A 2x2 building checks x and y from -1
    /// to 2, 16 cells, and may overlap resource objects on the ring; a 1x1 may not, since 1 + 1 is
    /// not above 2.
    /// </summary>
    static public bool IsEmptyCellForRTS(MapCell cell, int sizeX, int sizeY, int kind)
    {
        //  지형과 동급으로 갈수 없는 경계장벽 바로 바깥 사각형 라인까지 검사한다. 
        //  단, 지형지물은 포함하지 않는다. 장식물들은 충돌하지 않아야 한다. 
        //  bIsTrap인 경우 이것들(경계장벽, 지형지물) 검사를 하지 않는다 : NPC공격발사체, 던져지는 유닛등
		int extend = 1;
		if(GameDef.IsTrap(kind))
			extend = 0;
		for (int y = 0-extend; y < sizeY+extend; ++y)
        {
            for (int x = 0-extend; x < sizeX+extend; ++x)
            {
                MapCell gimme = NrTSingleton<TerritoryMap>.Instance.GetCell(cell.X + x, cell.Y + y);

                if (null == gimme)
                    return false;

				// Every checked cell asks SimBattleStage.battleRoom for the building there, so
				// this rule needs a battle room in place.
				Simulator.BattleUnit building_at_pos = SimBattleStage.battleRoom.GetBuildingPos(cell.X+x, cell.Y+y);
				if((-extend == x || -extend == y || sizeY == y || sizeX == x) && (sizeX+extend>2 &&sizeY+extend>2) && null != building_at_pos && GameDef.IsResourceObject(building_at_pos.Kind))
				{
					// 외곽선이고, 건물 사이즈가 그리드보다 큰 놈들은 장식물에 한하여 건물끼리 걸칠 수 있다
				}
				else if(gimme.Block == true)
				{
					return false;
				}
            }
        }
        return true;
    }
    /// <summary>
    /// Every footprint cell must be on the map and unblocked, and non-street buildings may not sit
    /// on CELL_HIDE. Defense towers other than kind 999 need CELL_INSIDE (or CELL_OUTSIDE as well
    /// in quest edit mode), moats need CELL_EMPTY, and all other kinds need a cell that is inside
    /// (waived in quest edit mode) and not CELL_EMPTY.
    /// </summary>
    static public bool IsEmptyCellForTerritory(MapCell cell, int sizeX, int sizeY, int kind)
    {
		bool neeWallInside = GameDef.IsDefenseTower(kind);
        bool bMoat = GameDef.IsMoat(kind);

		// Kind 999 skips the inside-wall rule and is checked as an ordinary building, as in
		// GetGridKind.
		if(neeWallInside && (kind == 999))
		{
			neeWallInside = false;
		}

        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                MapCell gimme = NrTSingleton<TerritoryMap>.Instance.GetCell(cell.X + x, cell.Y + y);
                if (null == gimme) return false;

                if (gimme.Block == true) return false;
                // 건물이나 기타등은 마을 벽위에 놓을수 없다.
                if (false == GameDef.IsStreetBuilding(kind))
                {
                    if (gimme.IsATB(MapCell.eCELLATB.CELL_HIDE)) return false;
                }
                if (neeWallInside)
                {
                    if (false == isquesteditmode)
                    {
                        if(false == gimme.IsATB(MapCell.eCELLATB.CELL_INSIDE)) return false;
                    }
                    else
                    {
                        if (false == gimme.IsATB(MapCell.eCELLATB.CELL_INSIDE) && false == gimme.IsATB(MapCell.eCELLATB.CELL_OUTSIDE))
                            return false;
                    }
                }
                else if(bMoat)
                {
                    if (false == gimme.IsATB(MapCell.eCELLATB.CELL_EMPTY)) return false;
                }
                else 
                {
                    if (false == isquesteditmode && false == gimme.IsInside()) return false; // 외부는 설치 불가능이다.
                    if (gimme.IsATB(MapCell.eCELLATB.CELL_EMPTY)) return false; // 외부는 설치 불가능이다.
                }
            }
        }
        return true;
    }

    static public bool IsNatureCellForHunt()
    {
        return false;
    }
    /// <summary>
    /// True only when every footprint cell lies on the map and has the attribute; a footprint of
    /// zero size gives true.
    /// </summary>
    static public bool IsAtbCell(MapCell cell, int sizeX, int sizeY, MapCell.eCELLATB atb)
    {
        MapCell gimme = null;

        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                gimme = NrTSingleton<TerritoryMap>.Instance.GetCell(cell.X + x, cell.Y + y);
                if (null == gimme)
                    return false;
                if (false == gimme.IsATB(atb))
                    return false;
            }
        }
        return true;
    }
    /// <summary>
    /// True when loading indexed at least one wall cell.
    /// </summary>
    public bool IsWallInMap()
    {
        List<MapCell> list = GetCellListByATB(MapCell.eCELLATB.CELL_WALL);
        if (null == list || list.Count == 0)
            return false;
        return true;
    }
    #region Warp
    /// <summary>
    /// Cells whose nav cell carries Obstacle_TriangleSkip, appended by LoadCellNavGridPathFinder
    /// and emptied by Initialize.
    /// </summary>
    private List<MapCell> warpList = new List<MapCell>();
    public bool IsWarpInMap()
    {
        if (null == warpList || warpList.Count == 0)
            return false;
        return true;
    }
    #endregion
    /// <summary>
    /// Returns the stored list itself, so changes made by a caller change the index; null for any
    /// attribute never keyed.
    /// </summary>
    public List<MapCell> GetCellListByATB(MapCell.eCELLATB atb)
    {
        if (false == atbCellList.ContainsKey(atb))
            return null;

        return atbCellList[atb];
    }

    /// <summary>
    /// Drops all reservations so every wall cell can be handed out again.
    /// </summary>
    public void ClearWallCell()
    {
        m_CampUnitWallCellList.Clear();
    }
    /// <summary>
    /// Picks a random unreserved wall cell within range and reserves it; when none is left, the
    /// move-unit count is lowered through DecreaseMoveUnit and null is returned.
    /// </summary>
    public MapCell FindRandomWallFloor(float x, float y, float range)
    {
        List<MapCell> wallList = GetWallRangeMapList(x, y, range);
        
        if (wallList.Count == 0)
        {
            DecreaseMoveUnit();
            return null;
        }

        int idx = UnityEngine.Random.Range(0, wallList.Count);
        m_CampUnitWallCellList.Add(wallList[idx]);

        return wallList[idx];
    }

    /// <summary>
    /// Uses straight-line distance from (x, y) to each wall cell, range inclusive, and leaves
    /// reserved cells out; the result is an empty list, never null.
    /// </summary>
    public List<MapCell> GetWallRangeMapList(float x, float y, float range)
    {
        List<MapCell> wallList = GetCellListByATB(MapCell.eCELLATB.CELL_WALL);

        List<MapCell> retList = new List<MapCell>();
        if (null == wallList)
            return retList;

        for (int i = 0; i < wallList.Count; ++i)
        {
            float dx = wallList[i].X - x;
            float dy = wallList[i].Y - y;

            if (Mathf.Sqrt(dx * dx + dy * dy) <= range && false == m_CampUnitWallCellList.Contains(wallList[i]))
            {
                retList.Add(wallList[i]);
            }
        }
        return retList;
    }

    /// <summary>
    /// True if some wall cell lies at a distance d with min &lt;= d &lt;= max; note the argument
    /// order, max before min. From (0, 0) with max 7 and min 3, a wall at (3, 4), distance 5,
    /// counts and one at (1, 1) does not.
    /// </summary>
    public bool IsWallNearbyCell(float x, float y, float max, float min)
    {
        List<MapCell> wallList = GetCellListByATB(MapCell.eCELLATB.CELL_WALL);
        if (null == wallList)
            return false;

        for (int i = 0; i < wallList.Count; ++i)
        {
            float dx = wallList[i].X - x;
            float dy = wallList[i].Y - y;

            if (Mathf.Sqrt(dx * dx + dy * dy) <= max &&
                Mathf.Sqrt(dx * dx + dy * dy) >= min)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first start after the count last reached zero clears the reservations, so a new round of
    /// units can take any wall cell; later starts in the same round keep them.
    /// </summary>
    public void IncreaseMoveUnit()
    {
        ++m_iStartMoveUnitCnt;

        if (1 == m_iStartMoveUnitCnt && false == m_bFirstStart)
        {
            if (m_CampUnitWallCellList.Count != 0)
            {
                m_CampUnitWallCellList.Clear();
            }
            m_bFirstStart = true;
        }
    }
    /// <summary>
    /// Reaching zero ends the round, so the next IncreaseMoveUnit clears the reservations again.
    /// </summary>
    public void DecreaseMoveUnit()
    {
        --m_iStartMoveUnitCnt;

        if (0 == m_iStartMoveUnitCnt)
        {
            m_bFirstStart = false;
        }
    }
    /// <summary>
    /// Euclidean distance in cells; 0 when either cell is null.
    /// </summary>
    public float Distance(MapCell src, MapCell target)
    {
        if (null == src || null == target)
            return 0;
        int x = target.X - src.X;
        int y = target.Y - src.Y;
        return Mathf.Sqrt(x * x + y * y);
    }
    /// <summary>
    /// Converts a world position to a nav grid coordinate and searches from there; answer stays
    /// (-1, -1) when the position is off the grid or nothing is found.
    /// </summary>
    public bool GetCloseATBPoint(Vector3 _pos, int depth, out NavMeshPlus.Plugin.Point answer, ushort bitFlag, ushort unBitFlag)
    {
        answer.x = -1;
        answer.y = -1;
        NavMeshPlus.Plugin.Point cPos;
        if (false == NavMeshPlus.Plugin.NavGridMain.GetGridCoord(_pos, out cPos))
        {
            return false;
        }
        return GetCloseATBPoint(cPos, depth, out answer, bitFlag, unBitFlag);
    }
    /// <summary>
    /// Same search, giving the found cell back as a world position through GetWorldPosition; on
    /// failure all three components stay -1.
    /// </summary>
    public bool GetCloseATBPoint(Vector3 _pos, int depth, out Vector3 _answer, ushort bitFlag, ushort unBitFlag)
    {
        _answer.x = -1;
        _answer.y = -1;
        _answer.z = -1;
        NavMeshPlus.Plugin.Point cPos;
        if(false == NavMeshPlus.Plugin.NavGridMain.GetGridCoord(_pos, out cPos))
        {
            return false;
        }
        NavMeshPlus.Plugin.Point answer;
        bool _b = GetCloseATBPoint(cPos, depth, out answer, bitFlag, unBitFlag);
        if(true == _b)
        {
            _answer = NavMeshPlus.Plugin.NavGridMain.GetWorldPosition(answer);
        }
        return _b;
    }
    /// <summary>
    /// Breadth-first search over side neighbours, tried in the order y+1, y-1, x+1, x-1, for the
    /// first nav cell that passes GetFlagMask for bitFlag and fails it for unBitFlag. Being breadth
    /// first, the answer is at the fewest steps from pos. Depth 0 tests only the start cell.
    /// </summary>
    public bool GetCloseATBPoint(NavMeshPlus.Plugin.Point pos, int depth, out NavMeshPlus.Plugin.Point answer, ushort bitFlag, ushort unBitFlag)
    {
        int[,] m = { { 0, 1 }, { 0, -1 }, { 1, 0 }, { -1, 0 } };
        answer.x = -1;
        answer.y = -1;
        quePoint cur = new quePoint();
        quePoint next = new quePoint();

        int nSize = NavGridMain.GetSize();

        int key_s_x = pos.x - depth;
        int key_s_y = pos.y - depth;

        Queue<quePoint> que = new Queue<quePoint>(depth * depth);

        // Visited marks cover the (2 × depth + 1) square centred on pos, shifted by key_s_x and
        // key_s_y, and any cell within depth steps falls inside it. For depth 2 at (5, 5) the
        // shift is (3, 3), the marks are 5x5, and (7, 5) maps to [4, 2].
        bool[ , ] visitor = new bool [depth * 2 + 1, depth * 2 + 1];

        cur.x = pos.x;
        cur.y = pos.y;
        que.Enqueue(cur);

        while (que.Count > 0)
        {
            cur = que.Dequeue();

            if (NavGridMain.GetCell(cur.x, cur.y).GetFlagMask(bitFlag) &&
                !NavGridMain.GetCell(cur.x, cur.y).GetFlagMask(unBitFlag))
            {
                answer.x = (short)cur.x;
                answer.y = (short)cur.y;
                return true;
            }

            // Cells at full depth are tested but not expanded.
            if (cur.depth >= depth) continue;

            for (int i = 0; i < 4; i++)
            {
                next.x = cur.x + m[i, 0];
                next.y = cur.y + m[i, 1];
                next.depth = cur.depth + 1;

                // Neighbours must lie between 0 and nSize - 2 on both axes.
                if (next.x < 0 || next.x >= nSize - 1 ||
                    next.y < 0 || next.y >= nSize - 1) continue;

                if (false == visitor[next.x - key_s_x, next.y - key_s_y])
                {
                    visitor[next.x - key_s_x, next.y - key_s_y] = true;
                    que.Enqueue(next);
                }
            }
        }
        return false;
    }
    /// <summary>
    /// One overlay per grid kind, created on first use by ShowBuildAreaGrid.
    /// </summary>
    GridQuad[] m_GridQuad = new GridQuad[(int)eGridKind.GK_MAX];
    private float mTileSize = 1;
    /// <summary>
    /// Creates or resizes the overlay for the kind's grid, loads its texture when it has no object
    /// yet, and shows or hides it. mGridSize keeps the nav grid size last seen here, and
    /// SetBuildAreaGrid sizes its table by it.
    /// </summary>
    public void ShowBuildAreaGrid(bool show, int iKind)
    {
        int nSize = NavGridMain.GetSize();
        eGridKind kind = GetGridKind(iKind);
        if (null == m_GridQuad[(int)kind])
        {
            m_GridQuad[(int)kind] = new GridQuad(nSize, mTileSize);
            m_GridQuad[(int)kind].GridAlpha = 0.8f;
        }
        else
        {
            m_GridQuad[(int)kind].SetTileInfo(nSize, mTileSize);
        }
        if (false == m_GridQuad[(int)kind].HasObject)
        {
            string filename = string.Empty;

            filename = "artresources/building/building_plate/field_grid.tga_mobile_and.assetbundle";

            Texture gridTexture = TsLoaderManager.Instance.Load_Resouce(filename, TsLoadRequest.LoadType.None) as Texture;
            m_GridQuad[(int)kind].SetGridTexture(gridTexture);
        }
        if (mGridSize != nSize)
        {
            mGridSize = nSize;
            m_GridQuad[(int)kind].SquareSideTileNum = mGridSize;
        }
        m_GridQuad[(int)kind].ShowGrid(show);
    }
    /// <summary>
    /// Starts at 0, so the first ShowBuildAreaGrid call always sets SquareSideTileNum.
    /// </summary>
    int mGridSize;

    /// <summary>
    /// Makes this kind's grid (hidden) with ShowBuildAreaGrid, then marks its free cells.
    /// </summary>
    public void SetBuildAreaGrid(int iKind)
    {
        // Only the field, town map editor and battle test scenes draw build areas.
        if(Scene.CurScene != Scene.Type.FIELD && 
            Scene.CurScene != Scene.Type.TOWNMAP_EDITOR &&
            Scene.CurScene != Scene.Type.BATTLETEST)
        {
            return;
        }
        ShowBuildAreaGrid(false, iKind);
        GridQuad grid = null;
        eGridKind kind = GetGridKind(iKind);
        grid = m_GridQuad[(int)kind];
        bool[][] pTable = new bool[mGridSize][];
        for (int i = 0; i < mGridSize; i++)
        {
            pTable[i] = new bool[mGridSize];
        }
        
        int widthspace = (int)NavGridMain.GetXOrigin();
        int heightspace = (int)NavGridMain.GetZOrigin();
        // Centres the overlay on the nav grid: origin plus half the side on each axis.
        grid.Position = new UnityEngine.Vector3(widthspace + mGridSize * 0.5f, 0, heightspace + mGridSize * 0.5f);

        for (int y = 0; y < CELL_NUM; y++)
        {
            for (int x = 0; x < CELL_NUM; x++)
            {
                if (null == cellArray[x, y].gridCell)
                    continue;
                // A cell is marked free when it is linked, unblocked and inside, and then passes
                // per-kind rules close to IsEmptyCellForTerritory's; quest edit mode is not
                // considered here.
                if (false == cellArray[x, y].Block && cellArray[x, y].IsInside())
                {
                    if(false == GameDef.IsStreetBuilding(iKind) && cellArray[x, y].IsATB(MapCell.eCELLATB.CELL_HIDE))
                        continue;
					if (eGridKind.GK_DEFENSE == kind && false == cellArray[x, y].IsATB(MapCell.eCELLATB.CELL_INSIDE))
                        continue;
                    if (eGridKind.GK_MOAT == kind && false == cellArray[x, y].IsATB(MapCell.eCELLATB.CELL_EMPTY))
                        continue;
                    if (eGridKind.GK_MOAT != kind && cellArray[x, y].IsATB(MapCell.eCELLATB.CELL_EMPTY))
                        continue;
                    // The table's second index is flipped: with origins 0 and size 150, cell (10,
                    // 20) sets pTable[10][129].
                    int _x = x - widthspace;
                    int _y = mGridSize - 1 - (y - heightspace);
                    pTable[_x][_y] = true;
                }
            }
        }
        grid.SetGridTable(pTable);
    }
    /// <summary>
    /// Maps a building kind to its overlay; kind 999 counts as normal even when it is a defense
    /// tower.
    /// </summary>
    private eGridKind GetGridKind(int iKind)
    {
        bool neeWallInside = GameDef.IsDefenseTower(iKind);
        bool bMoat = GameDef.IsMoat(iKind);

        if (neeWallInside)
        {
            if (iKind == 999) //Flag. 999 값은 특수타입.
            {
                return eGridKind.GK_NORMAL;
            }
            return eGridKind.GK_DEFENSE;
        }
        else if (bMoat)
        {
            return eGridKind.GK_MOAT;
        }
        else
        {
            return eGridKind.GK_NORMAL;
        }        
    }
}
