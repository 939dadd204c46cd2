using System;
using System.Collections.Generic;
using UnityEngine;

namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// The cells of one nav grid map, size by size, row by row (index = y * size + x), one world
	/// unit a cell, starting at (xOrigin, zOrigin).
	/// </summary>
	[Serializable]
	public class GridCells
	{
		public int size;
		public float xOrigin;
		public float zOrigin;
		public bool useOverWallDetour;
		public List<GridCell> cells = new List<GridCell>();

		[NonSerialized][fastJSON.JsonIgnore]
		List<GridCell> savedCells;

		/// <summary>
		/// The cells a side and the world size of a cell, as the tile grid reads them.
		/// </summary>
		public int gridSize { get { return size; } }
		public float cellSize { get { return 1f; } }

		/// <summary>
		/// Sets each cell's coordinate and navigability from its weight; run after loading.
		/// </summary>
		public void InitializeTileInfo()
		{
			for (int i = 0; i < cells.Count; i++)
			{
				GridCell cell = cells[i];
				cell.coord = new Point(i % size, i / size);
				cell.isNavigable = cell.weight < 255;
				cell.cellAgentList = new List<INavAgent>();
			}
		}

		/// <summary>
		/// Builds the grid from a tile attribute map (MAPCELLATB per cell, as the server's tileinfo
		/// files hold it): water and blocked cells are not navigable.
		/// </summary>
		public void LoadTileAtb(int width, ushort[] atb)
		{
			size = width;
			cells.Clear();
			for (int i = 0; i < atb.Length; i++)
			{
				GridCell cell = new GridCell();
				cell.flag = atb[i];
				if ((atb[i] & ((int)MAPCELLATB.CELLATB_WATER | (int)MAPCELLATB.CELLATB_BLOCK)) != 0)
					cell.weight = 255;
				cells.Add(cell);
			}
			InitializeTileInfo();
		}

		public GridCell GetCell(int x, int y)
		{
			if (x < 0 || y < 0 || x >= size || y >= size)
				return null;
			int idx = y * size + x;
			return idx < cells.Count ? cells[idx] : null;
		}

		/// <summary>
		/// Keeps a copy of the cells (newData false: restores the copy).
		/// </summary>
		public void Bake(bool newData)
		{
			if (newData || savedCells == null)
			{
				savedCells = new List<GridCell>(cells);
			}
			else
			{
				cells = new List<GridCell>(savedCells);
				InitializeTileInfo();
			}
		}

		public void RemoveGridCell()
		{
			savedCells = null;
		}

		Vector3 GetCellCenter(GridCell cell)
		{
			return new Vector3(cell.coord.x + xOrigin + 0.5f, cell.height, cell.coord.y + zOrigin + 0.5f);
		}

		/// <summary>
		/// Draws each cell in the editor: red where it is not navigable, green where it is, blue where
		/// it can be flown over, each colour only when asked for.
		/// </summary>
		public void OnDrawGizmosGridCell(bool showRed, bool showGreen, bool showBlue)
		{
			for (int i = 0; i < cells.Count; i++)
			{
				GridCell cell = cells[i];
				Gizmos.color = new Color(showRed && !cell.isNavigable ? 1f : 0f, showGreen && cell.isNavigable ? 1f : 0f,
					showBlue && cell.isFlyable ? 1f : 0f, 0.5f);
				Gizmos.DrawCube(GetCellCenter(cell), new Vector3(0.9f, 0.05f, 0.9f));
			}
		}

		/// <summary>
		/// Draws the cells that carry any of the flag bits.
		/// </summary>
		public void OnDrawGizmosTileInfo(ushort flagMask)
		{
			Gizmos.color = Color.yellow;
			for (int i = 0; i < cells.Count; i++)
			{
				if (cells[i].GetFlagMask(flagMask))
					Gizmos.DrawCube(GetCellCenter(cells[i]), new Vector3(0.5f, 0.1f, 0.5f));
			}
		}

		/// <summary>
		/// Draws the brush: a square of brushSize cells centred on pos.
		/// </summary>
		public void DrawGizmosBrush(int brushSize, Vector3 pos)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawCube(pos, new Vector3(brushSize, 0.1f, brushSize));
		}
	}
}
