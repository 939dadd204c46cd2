using System.Collections.Generic;
using UnityEngine;

namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// The registered nav grid maps by context name; the last one added is the current one.
	/// </summary>
	public static class NavGridMain
	{
		static Dictionary<string, NavGridService> contexts = new Dictionary<string, NavGridService>();
		static NavGridService current;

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

		public static bool GetGridCoord(Vector3 pos, out Point p)
		{
			p = new Point();
			return current != null && current.GetGridCoord(pos, out p);
		}
	}
}
