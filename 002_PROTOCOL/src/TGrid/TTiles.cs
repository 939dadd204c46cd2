/*
 * Keeps a square grid of tiles laid over a NavMeshPlus cell grid; each tile holds a shape code
 * (quadBit), a brush name and the GameObject built for it. TileGrid changes a tile's code and
 * rebuilds its object through a caller-supplied CreateTileBlock delegate. TTiles maps world x/z
 * positions to tile coordinates and row-major indexes. InitializeWithNavMeshPlus must run before
 * any lookup, because it sets the size, origin and cell size that the coordinate math uses.
 */
using UnityEngine;
using NavMeshPlus.Plugin;

namespace TGrid {
	[System.Serializable]
	public class TileGrid {
		/// <summary>
		/// 0 means empty with no object, and Mask combines 1 to 15 as four bits, with 15 as a full
		/// tile. 16 to 19 come only from DeployStep. Change passes quadBit - 1 to the delegate, so
		/// codes 1..19 become block indexes 0..18.
		/// </summary>
		[SerializeField] public int		quadBit;
		[SerializeField] public string	brushName;
		[SerializeField] public GameObject	goTileObj;
		public	Point	pnt;

		/// <summary>
		/// idx is quadBit - 1, and ReCreate is true only when called from TTiles.ReCreate, where a
		/// null return keeps the old object.
		/// </summary>
		public delegate GameObject CreateTileBlock(string bName, int idx, TileGrid tgrid, bool ReCreate);

		/// <summary>
		/// Returns true only if the tile changed: erasing an empty tile, or painting a full tile
		/// with the same brush, does nothing. Erasing keeps the current brush name.
		/// </summary>
		public bool	Paint(string bName, bool erase, CreateTileBlock createTileBlock) {
			if(erase) {
				if(quadBit != 0) {
					Change(0, brushName, createTileBlock);
					return true;
				}
			}
			else {
				if( (quadBit != 15) || brushName != bName) {
					Change(15, bName, createTileBlock);
					return true;
				}
			}
			return false;
		}

		public void	Change(int qbit, string bName, CreateTileBlock createTileBlock) {
			quadBit = qbit;
			brushName = bName;
			
			// Destroy Prev Nav Obj
			if(goTileObj != null) {
				GameObject.DestroyImmediate(goTileObj);
			}

			// The old object is already gone, so a code of 0 or above 19, or a null delegate,
			// leaves the tile with no object. Example: qbit 15 requests block index 14.
			if(qbit <= 0 || qbit > 19) return;

			// Create New Nav Obj
			if(createTileBlock != null) {
				goTileObj = createTileBlock(brushName, quadBit - 1, this, false);
			}
		}

		public void	Mask(int mask, bool erase, string bName, CreateTileBlock createTileBlock) {
			int qbit = quadBit;
			if(erase) {
				// Clears the masked bits and anything above the low four bits, keeping the old
				// brush; e.g. quadBit 15 with mask 3 gives 15 & 12 = 12, while painting 12 | 3
				// gives 15.
				qbit &= 15 & ~mask;
				bName = brushName;
			} else {
				qbit |= mask;
			}
			
			if(qbit != quadBit || brushName != bName) {
				Change(qbit, bName, createTileBlock);
			}
		}
		
		/// <summary>
		/// Replaces only the codes 3, 5, 10 and 12 with 18, 19, 17 and 16; any other code is left
		/// as is.
		/// </summary>
		public void	DeployStep(string bName, CreateTileBlock createTileBlock) {
			switch(quadBit) {
			case 3:
				Change(18, bName, createTileBlock);
				break;
			case 5:
				Change(19, bName, createTileBlock);
				break;
			case 10:
				Change(17, bName, createTileBlock);
				break;
			case 12:
				Change(16, bName, createTileBlock);
				break;

			default:
				break;
			}
		}
	}

	[System.Serializable]
	public partial class TTiles {
		public const int RATIO = 4;
		[SerializeField] private int			w;
		[SerializeField] private int			h;
		[SerializeField] private float			xorg;
		[SerializeField] private float			zorg;
		[SerializeField] private float			cellsize;
		[SerializeField] private TileGrid[]		tileGrids;
		
		public int tileCount { get { return tileGrids.Length; 	} }
		public int width 	 { get { return w; 					} }
		public int height 	 { get { return h; 					} }

		public GameObject GetTileObject(int idx) { return tileGrids[idx].goTileObj; }
		
		public void RemoveTileGrid() { tileGrids = null; }
		
		/// <summary>
		/// Example: gridSize 64 and cellSize 0.5 give a 16 by 16 grid of 2-unit tiles. A serialized
		/// array at least w*h long is kept, so painted tiles survive; a shorter one is replaced.
		/// </summary>
		public void		InitializeWithNavMeshPlus(GridCells gcells) {
			xorg = gcells.xOrigin;
			zorg = gcells.zOrigin;
			w = gcells.gridSize / RATIO;
			h = gcells.gridSize / RATIO;
			cellsize = gcells.cellSize * RATIO;
			
			if(tileGrids == null || tileGrids.Length < w * h) {
				tileGrids = new TileGrid[w * h];
				Debug.LogWarning("InitializeWithNavMeshPlus! Create New TileGrid[]");
			}
			else {
				Debug.Log("InitializeWithNavMeshPlus! Use Serialized TileGrid[]");
			}
			
			InitializeTileGrid();
		}
		
		public void	InitializeTileGrid() {
			if(h <= 0 || w <= 0) {
				Debug.LogError(string.Format("Error! InitializeRunTImeData! Width or Height is 0!"));
				return;
			}

			// A freshly allocated array has every slot null, so checking slot 0 tells it apart
			// from a deserialized, already filled one.
			if(tileGrids[0] == null) {
				Debug.LogWarning("Create TileGrid! InitializeRunTImeData.");
				for(int i = 0; i < tileGrids.Length; ++i) {
					tileGrids[i] = new TileGrid();
				}
			}

			for(int i = 0; i < h; ++i) {
				for(int j = 0; j < w; ++j) {
					// Width equals height after InitializeWithNavMeshPlus, so i * h + j matches
					// the row-major index from GetGridIndex.
					TileGrid	tg 	= tileGrids[i * h + j];
					tg.pnt.x = (short)j;
					tg.pnt.y = (short)i;
				}
			}
			Debug.Log("End. InitializeRunTImeData!");
		}

		/// <summary>
		/// Takes row then column, and returns null instead of throwing off the grid.
		/// </summary>
		public TileGrid this[int y, int x] {

			get {
				if(x < 0 || x >= w || y < 0 || y >= h) return null;
				return tileGrids[y * h + x];
			}
		}

		public TileGrid this[float y, float x] {
			
			get {
				Point	pnt;
				GetGridCoord(x, y, out pnt);
				if( GetGridCoord(x, y, out pnt) ) {
					return tileGrids[pnt.y * h + pnt.x];
				}
				return null;
			}
		}

		/// <summary>
		/// Snaps a position to the centre of its tile, keeping pos.y; with origin 0 and cellsize 2,
		/// x = 3.1 becomes 3. Off the grid it snaps to cellsize steps counted from world zero, not
		/// from the origin.
		/// </summary>
		public Vector3	GetGridBrushPosition(Vector3 pos) {
			Point	pnt;
			if(GetGridCoord(pos.x, pos.z, out pnt) ) {
				pos.x = pnt.x * cellsize + cellsize * 0.5f + xorg;
				pos.z = pnt.y * cellsize + cellsize * 0.5f + zorg;
			}
			else {
				pos.x = (float)System.Math.Floor(pos.x / cellsize) * cellsize + cellsize * 0.5f;
				pos.z = (float)System.Math.Floor(pos.z / cellsize) * cellsize + cellsize * 0.5f;
			}
			return pos;
		}

		/// <summary>
		/// The tile under world (x, z); false outside the grid.
		/// </summary>
		public bool		GetGridCoord(float x, float z, out Point pnt) {
			// Floor keeps points just below the origin out of range: x - xorg = -0.5 with cellsize
			// 2 gives -1, not 0.
			pnt = new Point((int)System.Math.Floor((x - xorg) / cellsize), (int)System.Math.Floor((z - zorg) / cellsize));
			return pnt.x >= 0 && pnt.x < w && pnt.y >= 0 && pnt.y < h;
		}

		public Vector3	GetWorldPosition(int x, int y) {
			Vector3	pos;
			pos.x = x * cellsize + cellsize * 0.5f + xorg;
			pos.z = y * cellsize + cellsize * 0.5f + zorg;
			pos.y = 0f;

			return pos;
		}
		public int		GetGridIndex(Point pnt) 	{
			return w * pnt.y + pnt.x;
		}

		/// <summary>
		/// Only tiles that already have an object are rebuilt. The old object is destroyed only
		/// after a new one comes back, so a null result keeps it.
		/// </summary>
		public void ReCreate(TileGrid.CreateTileBlock createTileBlock) {
			foreach(TileGrid tgrid in tileGrids) {
				if(tgrid.goTileObj != null) {
					GameObject goPrev = tgrid.goTileObj;
					tgrid.goTileObj = createTileBlock(tgrid.brushName, tgrid.quadBit - 1, tgrid, true);

					if(tgrid.goTileObj == null) {
						tgrid.goTileObj = goPrev;
						
						NDebug.LogWarning("Fail Relink Prefab - {0}", goPrev.name);
					}
					else {
						GameObject.DestroyImmediate(goPrev);
					}
				}
			}
		}
	}
}
