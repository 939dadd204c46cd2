/*
 * Builds and queries a square grid of MapCell objects that mirrors a navigation grid service,
 * padded on each side by the service's X origin. LoadCellAtb must run first: it creates the cells,
 * links each one to its grid cell, collects warp and wall-floor cells, and allocates the placement
 * board. LoadCellBytes can then overwrite cell attributes from a resource file. Cell predicates
 * feed SetPvPEmptyBoard, which builds a summed-area count that the GetPvPEmpty methods scan for
 * free rectangles. GetCloseATBPoint runs a breadth-first search and tests each cell it reaches
 * with one of the closeFunc predicates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using NavMeshPlus.Plugin;

namespace Simulator
{
    /// <summary>
    /// Receives map-array coordinates. SetPvPEmptyBoard counts a cell as free (value 1) when the
    /// function returns false, so the Is... predicates below, whose true result excludes a cell,
    /// fit this shape.
    /// </summary>
    public delegate bool CellCheckFuncDelegate(int x, int y);
    
    /// <summary>
    /// cellArray, gridService and emptyBoard are null until LoadCellAtb runs, so that call must
    /// come before any other member is used.
    /// </summary>
    public class CellManager
    {

	    public static bool isQuestEditMode = false;	
        /// <summary>
        /// Side length of cellArray: the grid size plus the integer X origin on both sides, set at
        /// load.
        /// </summary>
        public int mapSize;
        public int gridSize;
        public struct dummyFogData
        {
            public int sight;
            public Vector3 position;
        };

        public dummyFogData[,] dummyFogSight;
        /// <summary>
        /// Length of dummyFogSight's first dimension, which equals its second.
        /// </summary>
        public int dummyFogLength;

        /// <summary>
        /// Indexed [x, y] in map coordinates; map cell (x, y) links to grid cell (x - XOrigin, y -
        /// ZOrigin).
        /// </summary>
        private MapCell[,] cellArray;
        
        private NavMeshPlus.Plugin.NavGridService gridService;

        /// <summary>
        /// The code shown adds only the wall-floor attribute, through AddATBCell(MapCell); each
        /// list is created on its first add.
        /// </summary>
        private Dictionary<MapCell.eCELLATB, List<MapCell>> atbCellList = new Dictionary<MapCell.eCELLATB, List<MapCell>>();

        private SimBattleRoom battleRoom;

        /// <summary>
        /// Map index of the first cell with a grid cell, scanning rows of y with x inner.
        /// emptyBoard index (i, j) maps to map cell (firstGridPosX + i, firstGridPosY + j).
        /// </summary>
        private int firstGridPosX;
        private int firstGridPosY;
        
        /// <summary>
        /// Summed-area table in grid-sized coordinates. InitPvPEmptyBoard allocates it once and
        /// SetPvPEmptyBoard fills it.
        /// </summary>
        private int[,] emptyBoard;
        /// <summary>
        /// Scratch list that GetPvPEmptyRandomPos clears on each call, so its contents hold only
        /// until the next call.
        /// </summary>
        private List<NavMeshPlus.Plugin.Point> availableList = new List<NavMeshPlus.Plugin.Point>(150 * 150);

        /// <summary>
        /// Bounds of the region last filled by SetPvPEmptyBoard. The positional GetPvPEmptyPos
        /// scans only this region, so it must follow a SetPvPEmptyBoard call.
        /// </summary>
        private int findEmptyMinX;
        private int findEmptyMinY;
        private int findEmptyMaxX;
        private int findEmptyMaxY;

        private List<MapCell> warpList = new List<MapCell>();

        /// <summary>
        /// Only stores the room, whose simRandom drives the random choices below; no cells exist
        /// until LoadCellAtb.
        /// </summary>
        public CellManager(SimBattleRoom _battleRoom)
        {
            battleRoom = _battleRoom;
        }

        /// <summary>
        /// Stores the grid service, which every later query reads, then rebuilds all cells from it.
        /// A second call replaces the cells and clears the warp and attribute lists.
        /// </summary>
        public bool LoadCellAtb(NavMeshPlus.Plugin.NavGridService service)
        {
            gridService = service;
            return this.LoadCellNavGridPathFinder();
        }

        private bool LoadCellNavGridPathFinder()
        {
			gridSize = gridService.GetSize();
            int widthSpace = (int)gridService.GetXOrigin();
            int heightSpace = (int)gridService.GetZOrigin();

            // Only the X origin pads the size, so the array is square and the Z origin only shifts
            // lookups. With gridSize 100 and X origin 10, mapSize is 120 and map cell (10, 10)
            // reads grid cell (0, 0).
            mapSize = gridSize + widthSpace * 2;  //무조건 사각형 일듯

            cellArray = new MapCell[mapSize, mapSize];
            for (int x = 0; x < mapSize; x++)
                for (int y = 0; y < mapSize; y++)
                {
                    cellArray[x, y] = new MapCell(x, y);
                    cellArray[x, y].Init();
                }

            atbCellList.Clear();
            warpList.Clear();

			bool bSetFirstGridPos = false;
			int x2 = 0;
			int y2 = 0;

			// An exception stops the scan at the failing cell. The catch logs x2 and y2 at that
			// point and the load still returns true, so the remaining cells stay unlinked.
			try{
	            for (y2 = 0; y2 < mapSize; y2++)
	            {
	                for (x2 = 0; x2 < mapSize; x2++)
	                {
			            // gridCell is null where the service has no cell, and the block below is
			            // skipped. The Is... predicates further down dereference gridCell without
			            // this check.
			            cellArray[x2, y2].gridCell = gridService.GetCell(x2 - widthSpace, y2 - heightSpace);

			            if (cellArray[x2, y2].gridCell != null)
			            {
			                if (bSetFirstGridPos == false)
			                {
			                    bSetFirstGridPos = true;
			                    firstGridPosX = x2;
			                    firstGridPosY = y2;
			                }

			                cellArray[x2, y2].gridCell.SetObstacleID(-1);

			                // Warp cells are set to ignore obstacles and recorded in warpList,
			                // which IsWarpInMap reads.
			                if ( cellArray[x2, y2].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_WARP) == true)
			                {
			                    cellArray[x2, y2].gridCell.isIgnoreObstacle = true;
			                    warpList.Add(cellArray[x2, y2]);
			                }
                            
			                // Only the no-fly flag changes isFlyable here; other cells keep the
			                // value their grid cell already had.
			                if (cellArray[x2, y2].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_NO_FLY) == true)
			                {
			                    cellArray[x2, y2].gridCell.isFlyable = false;
			                }
			            }
			              
			            // Every cell, padded or not, goes to AddATBCell, which keeps only
			            // wall-floor cells.
			            AddATBCell(cellArray[x2, y2]);
		            }
	            }
			}catch(Exception e){
                MPLOG.LogError(string.Format("로드셀 에러 : x - {0}, y - {1}, gridSize - {2}, widthspace - {3}, heightspace - {4}" +
                                            "\r\n{5}", x2, y2, gridSize, widthSpace, heightSpace, e));
			}

            // The board is allocated only on the first load; later loads reuse it at its first
            // size.
            InitPvPEmptyBoard();

	        // Side is gridSize / 3 rounded up; for gridSize 100 that is (100 + 2) / 3 = 34.
	        dummyFogSight = new dummyFogData[(gridSize + 2) / 3, (gridSize + 2) / 3];
            dummyFogLength = dummyFogSight.GetLength(0);
            return true;
        }

		/// <summary>
		/// Overwrites cell attributes from a Resources text asset named after the scene. cellArray
		/// must already exist from LoadCellAtb, and the file's width and height must not exceed
		/// mapSize, or the indexing throws.
		/// </summary>
		public bool LoadCellBytes(string scenename){

            string strPath = string.Format("Ndt/@server/tileinfo_{0}", scenename);

            //파일 로드.
            TextAsset tileData = Resources.Load(strPath) as TextAsset;
            if (tileData == null)
            {
                MPLOG.LogError(string.Format("load file error path:{0}", strPath));
                return false;
            }

            //메모리 스트림 열기
            MemoryStream ms = new MemoryStream(tileData.bytes);
            if (ms == null)
            {
                MPLOG.LogError(string.Format("memroy stream error:{0}", strPath));
                return false;
            }

            //바이너리 리더 열기.
            BinaryReader br = new BinaryReader(ms);
            if (br == null)
            {
                MPLOG.LogError(string.Format("binary reader error:{0}", strPath));
                return false;
            }


            //아이디 읽기
            int tileid = 0;
            int width = 0;
            int height = 0;

            // Header of three little-endian 32-bit integers (id, width, height), followed by width
            // * height 16-bit attributes in rows of y with x inner.
            tileid = br.ReadInt32();
            width = br.ReadInt32();
            height = br.ReadInt32();

            MPLOG.Log(string.Format("map info. id:{0}, width:{1}, height{2}, scenename:{3}", tileid, width, height, strPath));
            
            for (int y = 0; y < height; y++)
            {
				for(int x = 0; x < width; x++){
				
					cellArray[x,y].ATB =  br.ReadUInt16();
                    // Cells whose new attribute has the wall-floor bit are appended to that list,
                    // which has no duplicate check, so a cell already added during LoadCellAtb
                    // appears twice.
                    AddATBCell(cellArray[x, y]);
				}
            }

            MPLOG.Log(string.Format("Load Map Tile Atb successed. path:{0}", strPath));

			return true;
		}

        /// <summary>
        /// Files a cell only under CELLATB_WALLFLOOR. Other attributes are never indexed, so
        /// GetCellListByATB returns null for them.
        /// </summary>
        void AddATBCell(MapCell cell)
        {
            if(cell.IsATB( MapCell.eCELLATB.CELLATB_WALLFLOOR ))
            {
                AddATBCell(MapCell.eCELLATB.CELLATB_WALLFLOOR, cell);
            } 
        }

        void AddATBCell(MapCell.eCELLATB atb, MapCell cell)
        {
            if (atbCellList.ContainsKey(atb) == false)
            {
                atbCellList.Add(atb, new List<MapCell>());
            }
            atbCellList[atb].Add(cell);
        }


        /// <summary>
        /// Returns the live array, not a copy, so changes made by callers affect this manager.
        /// </summary>
        public MapCell[,] GetCells()
        {
            return cellArray;
        }

        /// <summary>
        /// Bounds-checked lookup in map coordinates; returns null outside 0..mapSize-1 on either
        /// axis.
        /// </summary>
        public MapCell GetCell(int x, int y)
        {
            if (x < 0 || x >= mapSize || y < 0 || y >= mapSize)
                return null;

            return cellArray[x, y];
        }

        /// <summary>
        /// Truncates toward zero: -0.5 becomes 0 and returns cell 0, while -1.5 becomes -1 and
        /// returns null.
        /// </summary>
        public MapCell GetCell(float x, float y)
        {
            return GetCell((int)x, (int)y);
        }

        /// <summary>
        /// 블록 맵 셋팅(정사각형만)
        /// </summary>
        /// <param name="cell">해당 충돌블럭 사이즈</param>
        /// <param name="sizeX">충돌범위(가로)</param>
        /// <param name="sizeY">충돌범위(세로)</param>
        public void AddBlock(MapCell cell, int sizeX, int sizeY)
        {
            MapCell cellTemp = null;
            // Covers the rectangle from (cell.X, cell.Y) toward increasing x and y. With sizeX 2
            // and sizeY 3 at (5, 5) it covers x 5..6 and y 5..7, and cells off the map are
            // skipped.
            for (int i = 0; i < sizeX; i++)
            {
                for (int j = 0; j < sizeY; j++)
                {
                    cellTemp = GetCell(cell.X + i, cell.Y + j);
                    if (cellTemp == null)
                        continue;
                    cellTemp.Block = true;
                }
            }
        }

        /// <summary>
        /// 블록 맵 제거(정사각형만)
        /// </summary>
        /// <param name="cell">해당 충돌블럭 사이즈</param>
        /// <param name="sizeX">충돌범위(가로)</param>
        /// <param name="sizeY">충돌범위(세로)</param>
        public void RemoveBlock(MapCell cell, int sizeX, int sizeY)
        {
            MapCell cellTemp = null;
            // Clears Block without counting overlaps, so removing one footprint also frees cells
            // it shares with another block that is still placed.
            for (int i = 0; i < sizeX; i++)
            {
                for (int j = 0; j < sizeY; j++)
                {
                    cellTemp = GetCell(cell.X + i, cell.Y + j);
                    if (cellTemp == null)
                        continue;
                    cellTemp.Block = false;
                }
            }
        }

        /// <summary>
        /// Returns the target cell if it matches. Otherwise it scans square rings of growing radius
        /// up to depth and returns the first match in scan order, which is not the exact nearest.
        /// GetCell returns null off the map, and such cells are skipped.
        /// </summary>
        public MapCell FindNearestCell(Vector3 target, MapCell.eCELLATB atb, int depth)
        {
            MapCell nearestCell = null;

            nearestCell = GetCell(target.x, target.z);
            if (nearestCell != null && nearestCell.IsATB(atb))
                return nearestCell;

            // Each ring i scans the whole (2i + 1) square from (tX - i, tY - i), so inner cells
            // are tested again: 9 cells for i = 1 and 25 for i = 2.
            int tX = (int)target.x;
            int tY = (int)target.z;
            for (int i = 1; i <= depth; i++)
            {
                int startX = tX - i;
                int startY = tY - i;

                for (int x = 0; x <= i * 2; x++)
                {
                    for (int y = 0; y <= i * 2; y++)
                    {
                        nearestCell = GetCell(startX + x, startY + y);
                        if (nearestCell == null)
                            continue;

                        if (nearestCell.IsATB(atb))
                            return nearestCell;
                    }
                }
            }

            return null;
        }

        public void InitPvPEmptyBoard()
        {
			// Sized by the grid service rather than mapSize, because board indices are offsets
			// from firstGridPos.
			int sizeX = gridService.GetSize();  

			// An existing board is kept even if the grid size has changed since it was made.
			if (emptyBoard == null)
			{
				this.emptyBoard = new int[sizeX, sizeX];
			}   		
        }

        /// <summary>
        /// Indexes cellArray and gridCell without checks, so x and y must be inside the map and the
        /// cell must have a grid cell. Returns true for a blocked cell, weight above 1, the invalid
        /// flag, a missing land flag or any agent, stopping at the first hit.
        /// </summary>
        public bool IsBlockCell(int x, int y)
        {
			if (cellArray[x, y].Block == true)
				return true;

			if (cellArray[x, y].gridCell.weight > 1)
				return true;
			        
			if (cellArray[x, y].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_INVALID) == true)
                return true;
			        
			if (cellArray[x, y].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_LAND) == false)
                return true;
			 
			if (cellArray[x, y].gridCell.cellAgentList.Count > 0)
                return true;
			        
			return false;

        }

        /// <summary>
        /// A cell returns false only when it carries flag 16 and passes the first three checks;
        /// every other path, the agent check included, ends in true.
        /// </summary>
        public bool IsWallCell(int x, int y)
        {
            if (cellArray[x, y].Block == true)
                return true;

            if (cellArray[x, y].gridCell.weight > 1)
                return true;
			        
            if (cellArray[x, y].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_INVALID) == true)
                return true;
			        
            if( cellArray[x, y].gridCell.GetFlagMask(16) == true )
                return false;
			        
            if (cellArray[x, y].gridCell.cellAgentList.Count > 0)
                return true;
			        

            return true;

        }

        /// <summary>
        /// Same as IsBlockCell without the agent check, so occupied land cells return false here.
        /// </summary>
        public bool IsNotTreeCell(int x, int y)
        {
            if (cellArray[x, y].Block == true)
                return true;

            if (cellArray[x, y].gridCell.weight > 1)
                return true;
			        
            if ( cellArray[x, y].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_INVALID) == true )
                return true;
			        
            if (cellArray[x, y].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_LAND) == false)
                return true;
			        

            return false;

        }
        /// <summary>
        /// Like IsNotTreeCell, but requires the rice-field flag instead of land; the same indexing
        /// preconditions apply.
        /// </summary>
        public bool IsNotRiceCell(int x, int y)
        {
            if (cellArray[x, y].Block == true)
                return true;

            if (cellArray[x, y].gridCell.weight > 1)
                return true;

            if (cellArray[x, y].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_INVALID) == true)
                return true;

            if (cellArray[x, y].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_RICEFIELD) == false)
                return true;


            return false;

        }
        /// <summary>
        /// Returns false only for a land cell that is not blocked, not invalid and not flagged
        /// inside; weight and agents are not checked.
        /// </summary>
        public bool IsNotInsideCell(int x, int y)
        {
            if (cellArray[x, y].Block == true)
                return true;
			        
            if (cellArray[x, y].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_INVALID) == true)
                return true;
			        
            if ( cellArray[x, y].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_INSIDE) == true)
                return true;
			        
            if (cellArray[x, y].gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_LAND) == true)
                return false;
			        
            return true;  

        }

        /// <summary>
        /// The only predicate here that accepts a null gridCell, which yields true. Returning false
        /// needs flag 4, weight at most 1 and no agents.
        /// </summary>
        public bool IsBuffObjectCell(int x, int y)
        {
			if(cellArray[x, y].Block == true)
				return true;
			
			if(cellArray[x, y].gridCell != null)
			{
				if(cellArray[x, y].gridCell.weight > 1 || cellArray[x, y].gridCell.cellAgentList.Count > 0)
                {
					return true;
				}
			}

            if( cellArray[x, y].gridCell != null && (cellArray[x, y].gridCell.GetFlagMask(4) == true) )
                return false;

			return true;  
        }


        #region onlypvp

        /// <summary>
        /// pvp모드에서만 작동함.
        /// </summary>
        public void SetPvPEmptyBoard(CellCheckFuncDelegate func)
        {
            // Fills the board over the whole grid, from (0, 0) up to the grid size.
            int sizeX = gridService.GetSize();
            SetPvPEmptyBoard(func, 0, 0, sizeX, sizeX);
        }
        public void SetPvPEmptyBoard(CellCheckFuncDelegate func, int minX, int minY, int maxX, int maxY)
        {
			int sizeX = gridService.GetSize();

            // Clamps the region to the board: a negative min becomes 0, a max past the grid size
            // becomes the size, and max is exclusive.
            minX = minX < 0 ? 0 : minX;
            minY = minY < 0 ? 0 : minY;
            maxX = maxX > sizeX ? sizeX : maxX;
            maxY = maxY > sizeX ? sizeX : maxY;

            int x, y, value;
            int mappingX = firstGridPosX + minX;
            int mappingY = firstGridPosY + minY;

            findEmptyMinX = minX;
            findEmptyMinY = minY;
            findEmptyMaxX = maxX ;
            findEmptyMaxY = maxY ;

            // A cell adds 1 when func, called with firstGridPos plus the board index, returns
            // false, and 0 otherwise. Entry (x, y) ends up counting such cells over [minX..x] x
            // [minY..y].
            emptyBoard[minX, minY] = func(mappingX, mappingY) ? 0 : 1;

            // The first row and first column are plain running sums, which seed the recurrence
            // below.
            for (x = minX + 1; x < maxX; x++)
            {
                value = func(firstGridPosX + x, mappingY) ? 0 : 1;
                emptyBoard[x, minY] = emptyBoard[x - 1, minY] + value;
            }

            for (y = minY + 1; y < maxY; y++)
            {
                value = func(mappingX, firstGridPosY + y) ? 0 : 1;
                emptyBoard[minX, y] = emptyBoard[minX, y - 1] + value;
            }

            for (x = minX + 1; x < maxX; x++)
            {
				for(y = minY + 1; y < maxY; y++)
				{
					value = func(firstGridPosX + x, firstGridPosY + y) ? 0 : 1;
					// For a 2 x 2 region where func is false everywhere the board reads 1, 2 / 2,
					// 4; the last entry is 2 + 2 - 1 + 1 = 4.
					emptyBoard[x, y] = emptyBoard[x-1, y] + emptyBoard [x, y-1] - emptyBoard[x-1, y-1] + value;
				}
            }
        }


        /// <summary>
        /// pvp모드에서만 작동함.
        /// </summary>
        public void GetPvPEmptyPos(int sizeX, int sizeY, int buildSpace, int targetX, int targetY, float randomRadious, int randomRate, out int answerPosX, out int answerPosY, bool checkLine)
        {
            // A negative targetX means no target, and the first fit in scan order (lowest x, then
            // lowest y) is returned. This test reads targetX before the origin shift below.
            bool isTarget = targetX < 0 ? false : true;
            int x, y;
            int widthSpace = (int)gridService.GetXOrigin();
            int heightSpace = (int)gridService.GetZOrigin();

            targetX -= widthSpace;
            targetY -= heightSpace;

            answerPosX = -1;
            answerPosY = -1;
            int leftUp, up, left, now;

            // The footprint is the building plus buildSpace on every side, and endMinX is the
            // offset from its first corner to its far corner. For sizeX 2 and buildSpace 1 the
            // footprint is 4 wide and endMinX is 3; with sizeY 2, needSpace is 16.
            int endMinX = sizeX - 1 + buildSpace * 2;
            int endMinY = sizeY - 1 + buildSpace * 2;

            // Exclusive end for start indices that keeps the far corner below findEmptyMax. With
            // max 10 and a 4-wide footprint, x runs to 6, whose far corner is 9.
            int findEmptyEndX = findEmptyMaxX - sizeX + 1 - buildSpace * 2;
            int findEmptyEndY = findEmptyMaxY - sizeY + 1 - buildSpace * 2;

            int needSpace = (sizeX + buildSpace * 2) * (sizeY + buildSpace * 2);
            float last_distance = 9999999.0f;

            for (x = findEmptyMinX; x < findEmptyEndX; x++)
            {
				for (y = findEmptyMinY; y < findEmptyEndY; y++) 
				{
					// Rectangle sum by inclusion-exclusion. Terms at the region's first row or
					// column are 0 because the board's sums start there. A sum equal to needSpace
					// means func returned false for every footprint cell.
					now = emptyBoard[x + endMinX, y + endMinY];
					left = y == findEmptyMinY ? 0 : emptyBoard[x + endMinX, y - 1];
					up = x == findEmptyMinX ? 0 : emptyBoard[x - 1, y + endMinY];
					leftUp = (x == findEmptyMinX || y == findEmptyMinY) ? 0 : emptyBoard[x - 1, y - 1];
					if (needSpace == now - up - left + leftUp)
					{
                        if (isTarget == false)
						{
							// The answer is the building's corner inside the margin, turned back
							// into map coordinates by adding firstGridPos.
							answerPosX = (short)x + firstGridPosX + buildSpace;
							answerPosY = (short)y + firstGridPosY + buildSpace;
							return;
						}                        
						// Squared distance from the target to x + endMinX / 2 in integer division,
						// roughly the middle of the footprint; for endMinX 3 that is x + 1.
						float distance = (targetX - (x + endMinX / 2)) * (targetX - (x + endMinX / 2)) 
							+ (targetY - (y + endMinY / 2)) * (targetY - (y + endMinY / 2));

						// randomRadious is compared with squared distances. A candidate more than
						// randomRadious closer than the best replaces it. One within randomRadious
						// of the best, closer or farther, replaces it when simRandom.Range(0, 100)
						// is below randomRate. If nothing fits, both outputs stay -1.
						if (distance - last_distance < -randomRadious)
						{
							last_distance = distance;
							answerPosX = (short)x + firstGridPosX + buildSpace;
							answerPosY = (short)y + firstGridPosY + buildSpace;
						}
						else if (distance - last_distance < randomRadious)
						{
                            if (battleRoom.simRandom.Range(0,100) < randomRate)  
							{
								last_distance = distance;
								answerPosX = (short)x + firstGridPosX + buildSpace;
								answerPosY = (short)y + firstGridPosY + buildSpace;
							}
						}
					}
				}
			}
        }

        /// <summary>
        /// Scans the whole grid with no margin and adds, in map coordinates, the corner of every
        /// fitting sizeX x sizeY rectangle. findEmpty bounds are ignored, so entries outside the
        /// last filled region hold stale values. Dictionary.Add throws if the caller's dictionary
        /// already holds a point.
        /// </summary>
        public void GetPvPEmptyPos(Dictionary<NavMeshPlus.Plugin.Point, bool> availableList, int sizeX, int sizeY)
        {
            int x, y;

            Point cloneP; //SmallBUilding원점

            int sizeWorld = gridService.GetSize();

            int leftUp, up, left, now;

            int endMinX = sizeX - 1; //SmallBuilding
            int endMinY = sizeY - 1; //SmallBuilding

            // For sizeX 3 on a grid of 100, x runs 0..97, which keeps x + 2 inside the board.
            int findEmptyEndX = sizeWorld - sizeX + 1;
            int findEmptyEndY = sizeWorld - sizeY + 1;

            int needSpace = sizeX * sizeY; //SmallBuilding

            for (x = 0; x < findEmptyEndX; x++)
            {
                for (y = 0; y < findEmptyEndY; y++)
                {
                    now = emptyBoard[x + endMinX, y + endMinY];
                    left = y == 0 ? 0 : emptyBoard[x + endMinX, y - 1];
                    up = x == 0 ? 0 : emptyBoard[x - 1, y + endMinY];
                    leftUp = (x == 0 || y == 0) ? 0 : emptyBoard[x - 1, y - 1];
                    if (needSpace == now - up - left + leftUp)
                    {
                        cloneP.x = (short)(x + firstGridPosX); ;
                        cloneP.y = (short)(y + firstGridPosY); 
                        availableList.Add(cloneP,true);
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as the dictionary overload. It collects corners into availableList and picks
        /// one index through simRandom.Range(0, Count - 1); randomPnt stays (-1, -1) when nothing
        /// fits.
        /// </summary>
        public void GetPvPEmptyRandomPos(int sizeX, int sizeY, out Point randomPnt)
        {
            randomPnt.x = -1;
            randomPnt.y = -1;

            int x, y;
            Point cloneP; //SmallBUilding원점

            int sizeWorld = gridService.GetSize();

            int leftUp, up, left, now;

            int endMinX = sizeX - 1; //SmallBuilding
            int endMinY = sizeY - 1; //SmallBuilding

            int findEmptyEndX = sizeWorld - sizeX + 1;
            int findEmptyEndY = sizeWorld - sizeY + 1;

            int needSpace = sizeX * sizeY; //SmallBuilding

            availableList.Clear();

            for (x = 0; x < findEmptyEndX; x++)
            {
                for (y = 0; y < findEmptyEndY; y++)
                {
                    now = emptyBoard[x + endMinX, y + endMinY];
                    left = y == 0 ? 0 : emptyBoard[x + endMinX, y - 1];
                    up = x == 0 ? 0 : emptyBoard[x - 1, y + endMinY];
                    leftUp = (x == 0 || y == 0) ? 0 : emptyBoard[x - 1, y - 1];
                    if (needSpace == now - up - left + leftUp)
                    {

                        cloneP.x = (short)(x + firstGridPosX); ;
                        cloneP.y = (short)(y + firstGridPosY);

                        availableList.Add(cloneP);
                    }
                }
            }

            if (availableList.Count > 0)
            {
                int randomIdx =  battleRoom.simRandom.Range(0, availableList.Count - 1);
                randomPnt = availableList[randomIdx];
            }
        }

        #endregion

        public void GetMapCenter(out int sizeX,  out int sizeY)
        {
            // Both outputs are mapSize / 2 because the map is square; a mapSize of 121 gives 60.
            sizeX = mapSize / 2;
            sizeY = mapSize / 2;
        }

        public bool IsCellInCastle(NavMeshPlus.Plugin.GridCell _cell)
        {
            // True when the grid cell carries flag 13; a null cell gives false.
            ushort LayerMask = 13;
            if (null == _cell)
                return false;

            return _cell.GetFlagMask(LayerMask);
            
        }

        public bool IsUnitInCastle(BattleUnit _unit)
        {
            ushort LayerMask = 13;
			NavMeshPlus.Plugin.GridCell cell = _unit.GetGridCell();

            // Dead units and units without a grid cell count as outside.
            if (GameDef.IsTargetDead(_unit) || cell == null)
                return false;

			return cell.GetFlagMask(LayerMask);
        }

        public bool IsWallInMap()
        {
            // Reads the wall-floor list built by AddATBCell, so the result reflects the last load.
            List<MapCell> wallflag = this.GetCellListByATB(MapCell.eCELLATB.CELLATB_WALLFLOOR);

            if (null == wallflag || wallflag.Count == 0)
                return false;

            return true;
        }

        public bool IsWarpInMap()
        {
            if (null == warpList || warpList.Count == 0)
                return false;

            return true;
        }

        public List<MapCell> GetCellListByATB(MapCell.eCELLATB atb)
        {
            // Returns the stored list itself, or null rather than an empty list for an attribute
            // never added.
            if (!atbCellList.ContainsKey(atb))
            {
                return null;
            }

            return atbCellList[atb];
        }

        public float Distance(MapCell src, MapCell target)
        {
            // Euclidean distance in cells, so (0, 0) to (3, 4) gives 5. A null argument gives 0,
            // the same result as identical cells.
            if (src == null || target == null)
                return 0;

            int x = target.X - src.X;
            int y = target.Y - src.Y;

            return Mathf.Sqrt((x * x) + (y * y));
        }


        /// <summary>
        /// Predicate for GetCloseATBPoint. It receives a center grid cell and a window size and
        /// decides whether the square window around that cell meets a condition.
        /// </summary>
        public delegate bool CLOSEFUNCTOR(GridCell cell, int size); 

        /// <summary>
        /// Breadth-first search entry: a grid position and the number of steps taken from the
        /// start.
        /// </summary>
        private struct quePoint
        {
            public int x;
            public int y;
            public int depth;
        };

        //Wall 위치에서 가까운 위치
        public bool closeFunc_Wall_Ignore(GridCell cell, int size)
        {
            if (cell == null)
                return false;

            // An even size shifts the window toward positive coordinates: size 4 subtracts 1, so
            // the window covers coord - 1 to coord + 2.
            int startX = cell.coord.x;
            int startY = cell.coord.y;

            startX -= (size - 1) / 2; //int 용 코드, 5 - 1 / 2 = 2,  1, 3, 5, 7, 9  (x -2 원점 x + 2 와 동일갯수)
            startY -= (size - 1) / 2;

            // Cells are scanned with x outer and the first decisive cell wins. A missing or
            // weighted cell met before any flag-8, non-warp cell gives false; one met after it is
            // never checked.
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    GridCell now = gridService.GetCell(startX + x, startY + y);
                    if (now == null || now.weight > 1)
                    {
                        return false;
                    }

                    if (now.GetFlagMask(8) == true &&
						now.GetFlagMask(NavGridService.TERRAIN_MASK_WARP) == false)
                    {
                        return true;
                    }
                }
            }

           
            return false;
        }

        //높이지점에서 가까운 위치
        public bool closeFunc_isWeight(GridCell cell, int size)
        {
            if (cell == null)
                return false;

            int startX = cell.coord.x;
            int startY = cell.coord.y;

            startX -= (size - 1) / 2;
            startY -= (size - 1) / 2;

            // Every window cell must exist, have weight at most 1, be navigable, lie within 0.5 of
            // the center cell's height and hold no agent of UnitType.Unit. Any failure returns
            // false at once.
            float val = cell.height;

            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {                
                    GridCell now = gridService.GetCell(startX + x, startY + y);

                    if (now == null || now.weight > 1 || now.isNavigable == false || Math.Abs( val - now.height ) > 0.5f)
                    {
                        return false;
                    }

                    if (now.cellAgentList.Count > 0)
                    {
                        for (int i = 0; i < now.cellAgentList.Count; i++)
                        {
							if (now.cellAgentList [i].UnitType == UnitType.Unit)
								return false;
                        }
                    }
                }
            }

            return true;
        }


        //갈  수 있는 위치
        public bool closeFunc_isNavigable(GridCell cell, int size)
        {
            if (cell == null)
                return false;

            int startX = cell.coord.x;
            int startY = cell.coord.y;

            startX -= (size - 1) / 2;
            startY -= (size - 1) / 2;

            // Only existence, weight at most 1 and navigability are required; height and agents
            // are ignored.
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    GridCell now = gridService.GetCell(startX + x, startY + y);
                    if (now == null)
                    {
                        return false;
                    }

                    if (now.weight > 1 ||
                        now.isNavigable == false)
                    {
                        return false;
                    }
                }
            }


            return true;
        }


        //갈  수 있는 , Unit 없는
        public bool closeFunc_isNavigableNoUnit(GridCell cell, int size)
        {
            if (cell == null)
                return false;

            int startX = cell.coord.x;
            int startY = cell.coord.y;

            startX -= (size - 1) / 2;
            startY -= (size - 1) / 2;

            // Same height and navigability rules as closeFunc_isWeight, but any agent other than
            // UnitType.Air rejects the window.
            float val = cell.height;

            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    GridCell now = gridService.GetCell(startX + x, startY + y);
                    if (now == null)
                    {
                        return false;
                    }

					if (now.weight > 1 || now.isNavigable == false || Math.Abs( val - now.height ) > 0.5f)
                    {
                        return false;
                    }

                    if (now.cellAgentList.Count > 0)
                    { 
                        for (int i = 0; i < now.cellAgentList.Count; i++)
                        {
							if (now.cellAgentList [i].UnitType == UnitType.Air) //허공은 상관없이.
                                continue;

                            return false;
                        }
                    }
                }
            }

            return true;
        }


        //갈  수 있는 , No Air Unit
        public bool closeFunc_isNoAir(GridCell cell, int size)
        {
            if (cell == null)
                return false;

            int startX = cell.coord.x;
            int startY = cell.coord.y;

            startX -= (size - 1) / 2;
            startY -= (size - 1) / 2;

            // Requires only that every cell exists and holds no Air agent. Weight and navigability
            // are not checked, so a window over blocked ground can pass.
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    GridCell now = gridService.GetCell(startX + x, startY + y);
                    if (now == null)
                    {
                        return false;
                    }

                    if (now.cellAgentList.Count > 0)
                    {
                        for (int i = 0; i < now.cellAgentList.Count; i++)
                        {
							if (now.cellAgentList [i].UnitType == UnitType.Air)
                                return false;
                        }
                    }
                }
            }

            return true;
        }

        //외성 바깥에서 가까운 위치
        public bool closeFunc_closeOutSide(GridCell cell, int size)
        {
            if (cell == null)
                return false;

			ushort castleMask = 13;

            int startX = cell.coord.x;
            int startY = cell.coord.y;

            startX -= (size - 1) / 2;
            startY -= (size - 1) / 2;

            // Returns true at the first cell that lacks flag 13 and has weight exactly 1, and
            // false at the first missing cell if that comes earlier in the scan.
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    GridCell now = gridService.GetCell(startX + x, startY + y);
                    if (now == null)
                    {
                        return false;
                    }

                    if (now.GetFlagMask(castleMask) == false &&
                        now.weight == 1    
                        )
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        public bool GetCloseATBPoint(Vector3 _pos, int depth, int size, out Point answer, CLOSEFUNCTOR closeFunc)
        {
            // A position outside the grid returns false and leaves answer at (-1, -1).
            answer.x = -1;
            answer.y = -1;


            Point pos;
            if (gridService.GetGridCoord(_pos, out pos) == false)
                return false;

            return GetCloseATBPoint(pos, depth, size, out answer, closeFunc);
        }

        //해당 위치부터 범위내의 사각형까지 찾는다.
        public bool GetCloseATBPoint(Point pos,  int depth, int size, out Point answer, CLOSEFUNCTOR closeFunc)
        {
            // The neighbor order +y, -y, +x, -x decides which of several equally near cells is
            // found first.
            int[,] dir = new int[4, 2] {
                        { 0, +1 }, { 0, -1 }, { +1, 0 }, { -1, 0 }
                    };

            answer.x = -1;
            answer.y = -1;


            quePoint target;
            target = new quePoint();
            quePoint next;
            next = new quePoint();

            int sizeX = gridService.GetSize();

            // check covers the (2 * depth + 1) square around pos. A point is expanded only below
            // depth steps, so each queued point stays at most depth away on each axis; for depth 3
            // the array is 7 x 7, offset by pos - 3.
            int startX = pos.x - depth;
            int startY = pos.y - depth;
            Queue<quePoint> queue = new Queue<quePoint>(depth * depth);
            bool[,] check = new bool[depth * 2 + 1, depth * 2 + 1];

            target.x = pos.x;
            target.y = pos.y;

            queue.Enqueue(target);

            // Cells are tested in order of step count, so the answer needs the fewest 4-neighbor
            // steps from pos within depth. The start is not marked in check, so it can be queued
            // again from a neighbor.
            while (queue.Count > 0)
            {

                target = queue.Dequeue();

                GridCell nowcell = gridService.GetCell(target.x, target.y);
                // A missing cell is neither tested nor expanded.
                if (nowcell == null)
                    continue;			
                
                if (closeFunc.Invoke(nowcell, size))
                {
                    // The answer is in grid coordinates, unlike the PvP methods, which add
                    // firstGridPos.
                    answer.x = (short)target.x;
                    answer.y = (short)target.y;
                    return true;
                }

                // Cells at depth steps are tested but not expanded; with depth 0 only pos itself
                // is tested.
                if (target.depth >= depth)
                    continue;

                for (int i = 0; i < 4; i++)
                {
                    next.x = target.x + dir[i, 0];
                    next.y = target.y + dir[i, 1];
                    next.depth = target.depth + 1;

                    // Points outside 0..size-1 on either axis are dropped before check is read.
                    if (next.x < 0 || next.x >= sizeX || next.y < 0 || next.y >= sizeX)
                        continue;


                    if (check[next.x - startX, next.y - startY] == false)
                    {
                        check[next.x - startX, next.y - startY] = true;
                        queue.Enqueue(next);
                    }
                }
            }

            return false;
        }
    }
}
