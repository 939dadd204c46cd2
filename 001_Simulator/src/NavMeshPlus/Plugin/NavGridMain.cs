using System.Collections.Generic;
using UnityEngine;

namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// The registered nav grid maps by context name; the last one added is the current one. Until a
	/// scene's nav grid registers, the current map is blank (a scene without its art has none).
	/// </summary>
	public static class NavGridMain
	{
		static Dictionary<string, NavGridService> contexts = new Dictionary<string, NavGridService>();
		static NavGridService current = new NavGridService(new GridCells(), 16);

		public static void AddContext(string contextName, GridCells gridCells, int expectedSearchDepth)
		{
			current = new NavGridService(gridCells, expectedSearchDepth);
			contexts[contextName] = current;
		}

		public static NavGridService GetService()
		{
			return current;
		}

		public static GridCell GetCell(int x, int y)
		{
			return current == null ? null : current.GetCell(x, y);
		}

		public static GridCell GetCell(Vector3 pos)
		{
			return current == null ? null : current.GetCell(pos);
		}

		public static int GetSize()
		{
			return current == null ? 0 : current.GetSize();
		}

		public static float GetXOrigin()
		{
			return current == null ? 0f : current.GetXOrigin();
		}

		public static float GetZOrigin()
		{
			return current == null ? 0f : current.GetZOrigin();
		}

		public static Vector3 GetWorldPosition(Point p)
		{
			return current == null ? Vector3.zero : current.GetWorldPosition(p);
		}

		/// <summary>
		/// The world position of the map's middle cell.
		/// </summary>
		public static Vector3 GetCenterWorldPos()
		{
			return GetWorldPosition(new Point(GetSize() / 2, GetSize() / 2));
		}

		public static bool CanGo(Vector3 from, Vector3 to)
		{
			return current != null && current.CanGo(from, to);
		}

		public static bool IsNavigable(Vector3 pos)
		{
			GridCell cell = GetCell(pos);
			return cell != null && cell.isNavigable && cell.weight < 255;
		}

		/// <summary>
		/// Puts an obstacle of the given path weight (1: none) with the object's id on the cell at
		/// world (x, z), or takes it off.
		/// </summary>
		public static void EnableObstacle(float x, float z, bool isEnable, int id, int weight)
		{
			if (current != null)
				current.EnableObstacle(x, z, isEnable, (short)id, -1, (byte)weight);
		}

		/// <summary>
		/// The path requests waiting for the next update.
		/// </summary>
		public static int GetRequirePathCnt()
		{
			return current == null ? 0 : current.GetRequirePathCnt();
		}

		public static bool GetGridCoord(Vector3 pos, out Point p)
		{
			p = new Point();
			return current != null && current.GetGridCoord(pos, out p);
		}
	}
}
