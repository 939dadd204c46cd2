using System;
using System.Collections.Generic;
using UnityEngine;

namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// Path finding and movement checks on one GridCells map. Cells of weight above 1 are
	/// obstacles (a unit or a building stands there) that a blind search may pass through at their
	/// weight's cost; weight 255 cannot be passed. Grid coordinate = world position - origin.
	/// </summary>
	public class NavGridService
	{
		public const ushort TERRAIN_MASK_LAND = (ushort)MAPCELLATB.CELLATB_BUILD_LAND;
		public const ushort TERRAIN_MASK_INSIDE = (ushort)MAPCELLATB.CELLATB_UNITDROPLIMIT;
		public const ushort TERRAIN_MASK_WARP = (ushort)MAPCELLATB.CELLATB_IGNOREOBSTACLE;
		public const ushort TERRAIN_MASK_RICEFIELD = (ushort)MAPCELLATB.CELLATB_RICE;
		public const ushort TERRAIN_MASK_NO_FLY = (ushort)MAPCELLATB.CELLATB_NOFLY_ZONE;
		public const ushort TERRAIN_MASK_INVALID = (ushort)MAPCELLATB.CELLATB_BLOCK;

		static readonly int[] DX = { -1, 1, 0, 0, -1, 1, -1, 1 };
		static readonly int[] DY = { 0, 0, -1, 1, -1, -1, 1, 1 };

		GridCells gridCells;
		int expectedSearchDepth;
		List<INavAgent> agents = new List<INavAgent>();
		Queue<INavAgent> pathRequests = new Queue<INavAgent>();
		List<Point> resultPath = new List<Point>();

		public NavGridService(GridCells cells, int searchDepth)
		{
			gridCells = cells;
			expectedSearchDepth = searchDepth;
		}

		/// <summary>
		/// The block and agent checks of the current map.
		/// </summary>
		public NavGridService curContext { get { return this; } }

		/// <summary>
		/// The fly checks of the current map.
		/// </summary>
		public NavGridService navGridSearcher { get { return this; } }

		public int GetSize() { return gridCells.size; }

		/// <summary>
		/// True when a map with cells is loaded.
		/// </summary>
		public bool isMapExist { get { return gridCells != null && gridCells.cells.Count > 0; } }

		/// <summary>
		/// Forgets every agent and every queued path request (a battle is over).
		/// </summary>
		public void ClearNavAgent()
		{
			for (int i = 0; i < agents.Count; i++)
			{
				if (agents[i].Cell != null)
					agents[i].Cell.cellAgentList.Remove(agents[i]);
			}
			agents.Clear();
			pathRequests.Clear();
		}
		public float GetXOrigin() { return gridCells.xOrigin; }
		public float GetZOrigin() { return gridCells.zOrigin; }

		public GridCell GetCell(int x, int y)
		{
			return gridCells.GetCell(x, y);
		}

		public GridCell GetCell(Point p)
		{
			return gridCells.GetCell(p.x, p.y);
		}

		public GridCell GetCell(Vector3 pos)
		{
			Point p;
			GetGridCoord(pos, out p);
			return gridCells.GetCell(p.x, p.y);
		}

		public bool GetGridCoord(Vector3 pos, out Point p)
		{
			p = new Point((int)Math.Floor(pos.x - gridCells.xOrigin), (int)Math.Floor(pos.z - gridCells.zOrigin));
			return p.x >= 0 && p.y >= 0 && p.x < gridCells.size && p.y < gridCells.size;
		}

		/// <summary>
		/// The centre of the cell, at the cell's height.
		/// </summary>
		public Vector3 GetWorldPosition(Point p)
		{
			GridCell cell = GetCell(p);
			return new Vector3(p.x + gridCells.xOrigin + 0.5f, cell != null ? cell.height : 0f, p.y + gridCells.zOrigin + 0.5f);
		}

		/// <summary>
		/// The ground height at pos (0 off the grid).
		/// </summary>
		public float GetHeight(Vector3 pos)
		{
			GridCell cell = GetCell(pos);
			return cell != null ? cell.height : 0f;
		}

		/// <summary>
		/// Puts an obstacle (a building's footprint cell: its id, team and path weight) on the
		/// cell at world (x, z), or takes it off (the caller passes weight None, id 0, team -1).
		/// </summary>
		public void EnableObstacle(float x, float z, bool isEnable, short id, int teamID, byte weight)
		{
			GridCell cell = GetCell(new Vector3(x, 0f, z));
			if (cell == null)
				return;
			cell.weight = weight;
			cell.obstacleID = isEnable ? id : -1;
			cell.teamID = teamID;
		}

		/// <summary>
		/// A barricade's cell: an obstacle that also carries the barricade mark.
		/// </summary>
		public void EnableObstacleBrricade(float x, float z, bool isEnable, short id, int teamID, byte weight)
		{
			EnableObstacle(x, z, isEnable, id, teamID, weight);
			GridCell cell = GetCell(new Vector3(x, 0f, z));
			if (cell == null)
				return;
			if (isEnable)
				cell.SetFlagMask((ushort)MAPCELLATB.CELLATB_BRRICADE);
			else
				cell.flag = (ushort)(cell.flag & ~(int)MAPCELLATB.CELLATB_BRRICADE);
		}

		/// <summary>
		/// True when the size by size footprint at next lies on free ground (weight 1).
		/// </summary>
		public bool CheckSizeCanMoveWeight(Vector3 pos, Vector3 next, int size)
		{
			Point p;
			GetGridCoord(next, out p);
			for (int x = 0; x < Math.Max(1, size); x++)
			{
				for (int y = 0; y < Math.Max(1, size); y++)
				{
					if (!IsFree(GetCell(p.x + x, p.y + y)))
						return false;
				}
			}
			return true;
		}

		public void AddNavAgent(INavAgent agent)
		{
			if (!agents.Contains(agent))
				agents.Add(agent);
		}

		public void RemoveNavAgent(INavAgent agent)
		{
			agents.Remove(agent);
			GridCell cell = agent.Cell;
			if (cell != null)
				cell.cellAgentList.Remove(agent);
		}

		public int GetRequirePathCnt()
		{
			return pathRequests.Count;
		}

		public void RequestFindPath(INavAgent agent)
		{
			pathRequests.Enqueue(agent);
		}

		/// <summary>
		/// Runs the queued path requests of this frame, in the order they were made.
		/// </summary>
		public void Update()
		{
			int count = pathRequests.Count;
			for (int i = 0; i < count; i++)
			{
				pathRequests.Dequeue().PathFindToken();
			}
		}

		public bool CheckBlock(GridCell cell, INavAgent agent, int type)
		{
			if (cell == null || !cell.isNavigable || cell.weight >= 255)
				return true;
			if (cell.weight > 1 && !cell.isIgnoreObstacle && cell.obstacleID != agent.IgnoreObstacleID)
				return true;
			return false;
		}

		/// <summary>
		/// True when no other ground agent stands on the cell.
		/// </summary>
		public bool CheckAgentCell(GridCell cell, INavAgent agent)
		{
			if (cell == null)
				return false;
			for (int i = 0; i < cell.cellAgentList.Count; i++)
			{
				INavAgent other = cell.cellAgentList[i];
				if (other != agent && other.UnitType == UnitType.Unit && other.State == ActionState.Stop)
					return false;
			}
			return true;
		}

		public bool IsFlyableArea(Vector3 pos, int size)
		{
			Point p;
			GetGridCoord(pos, out p);
			for (int x = 0; x < Math.Max(1, size); x++)
			{
				for (int y = 0; y < Math.Max(1, size); y++)
				{
					GridCell cell = GetCell(p.x + x, p.y + y);
					if (cell == null || !cell.isFlyable)
						return false;
				}
			}
			return true;
		}

		bool IsFree(GridCell cell)
		{
			return cell != null && cell.isNavigable && cell.weight <= 1;
		}

		/// <summary>
		/// True when every cell on the straight line is free ground.
		/// </summary>
		public bool CanGo(Vector3 from, Vector3 to)
		{
			Vector3 d = to - from;
			d.y = 0;
			int steps = (int)(d.magnitude / 0.5f) + 1;
			for (int i = 0; i <= steps; i++)
			{
				if (!IsFree(GetCell(from + d * ((float)i / steps))))
					return false;
			}
			return true;
		}

		public bool CanGoWidthSize(Vector3 from, Vector3 to, INavAgent agent, bool checkAgent)
		{
			Vector3 d = to - from;
			d.y = 0;
			int steps = (int)(d.magnitude / 0.5f) + 1;
			int size = Math.Max(1, agent.Size);
			for (int i = 0; i <= steps; i++)
			{
				Point p;
				GetGridCoord(from + d * ((float)i / steps), out p);
				for (int x = 0; x < size; x++)
				{
					for (int y = 0; y < size; y++)
					{
						GridCell cell = GetCell(p.x + x, p.y + y);
						if (!IsFree(cell) || (checkAgent && !CheckAgentCell(cell, agent)))
							return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// The step target when its cell is open to the agent, else the current position.
		/// </summary>
		public Vector3 AdjustMovePosition(Vector3 pos, Vector3 target, Vector3 goal, INavAgent agent)
		{
			GridCell cell = GetCell(target);
			if (cell == null || !cell.isNavigable || cell.weight >= 255)
				return pos;
			if (cell.weight > 1 && cell != GetCell(pos) && cell.obstacleID != agent.IgnoreObstacleID && !cell.isIgnoreObstacle)
				return pos;
			return target;
		}

		public Vector3 AdjustNextMovePositionWithSize(Vector3 pos, Vector3 target, Vector3 goal, INavAgent agent)
		{
			if (CanGoWidthSize(target, target, agent, false))
				return target;
			return AdjustMovePosition(pos, target, goal, agent);
		}

		/// <summary>
		/// Turns dir towards a free side when the cell len ahead is blocked: tries 45 and 90 degrees
		/// either way. Returns whether the way ahead was blocked.
		/// </summary>
		public bool IsBlocked(Vector3 pos, float len, ref Vector3 dir, INavAgent agent)
		{
			return Steer(pos, len, ref dir, (c) => c == null || CheckBlock(c, agent, 0));
		}

		public bool IsFlyFowardBlocked(Vector3 pos, float len, ref Vector3 dir)
		{
			return Steer(pos, len, ref dir, (c) => c == null || !c.isFlyable);
		}

		bool Steer(Vector3 pos, float len, ref Vector3 dir, Func<GridCell, bool> blocked)
		{
			if (!blocked(GetCell(pos + dir * len)))
				return false;
			float[] angles = { 45f, -45f, 90f, -90f };
			for (int i = 0; i < angles.Length; i++)
			{
				float r = angles[i] * Mathf.Deg2Rad;
				Vector3 side = new Vector3(dir.x * Mathf.Cos(r) - dir.z * Mathf.Sin(r), 0, dir.x * Mathf.Sin(r) + dir.z * Mathf.Cos(r));
				if (!blocked(GetCell(pos + side * len)))
				{
					dir = side;
					return true;
				}
			}
			return true;
		}

		public void ClearTemporalReturnValueBuffers()
		{
			resultPath.Clear();
		}

		/// <summary>
		/// A* from start to goal over the 8 neighbours; obstacle cells cost their weight, cells of
		/// weight 255 are closed. The path stays in the buffer for Get1stObstacle and FillPath.
		/// searchDepth (in map widths) bounds the nodes opened.
		/// </summary>
		public bool FindPathBlindly(Vector3 start, Vector3 goal, int searchDepth, AgentSearchAlgorithm algorithm, INavAgent agent)
		{
			resultPath.Clear();
			Point s, g;
			GetGridCoord(start, out s);
			GetGridCoord(goal, out g);
			GridCell goalCell = GetCell(g);
			if (GetCell(s) == null || goalCell == null || goalCell.weight >= 255 || !goalCell.isNavigable)
				return false;

			int size = gridCells.size;
			Dictionary<int, int> cameFrom = new Dictionary<int, int>();
			Dictionary<int, int> cost = new Dictionary<int, int>();
			SortedSet<long> open = new SortedSet<long>();
			int startIdx = s.y * size + s.x;
			int goalIdx = g.y * size + g.x;
			cost[startIdx] = 0;
			open.Add(Key(Heuristic(s, g), startIdx));
			int limit = size * size * Math.Max(1, searchDepth);

			while (open.Count > 0 && limit-- > 0)
			{
				long top = open.Min;
				open.Remove(top);
				int cur = (int)(top & 0xFFFFFFF);
				if (cur == goalIdx)
				{
					for (int n = goalIdx; n != startIdx; n = cameFrom[n])
						resultPath.Add(new Point(n % size, n / size));
					resultPath.Reverse();
					return true;
				}
				int cx = cur % size, cy = cur / size;
				for (int i = 0; i < 8; i++)
				{
					GridCell next = GetCell(cx + DX[i], cy + DY[i]);
					if (next == null || next.weight >= 255 || !next.isNavigable)
						continue;
					int nIdx = (cy + DY[i]) * size + cx + DX[i];
					int step = (i < 4 ? 10 : 14) * Math.Max(1, next.isIgnoreObstacle ? 1 : next.weight);
					int c = cost[cur] + step;
					int old;
					if (cost.TryGetValue(nIdx, out old) && old <= c)
						continue;
					if (cost.ContainsKey(nIdx))
						open.Remove(Key(old + Heuristic(new Point(cx + DX[i], cy + DY[i]), g), nIdx));
					cost[nIdx] = c;
					cameFrom[nIdx] = cur;
					open.Add(Key(c + Heuristic(new Point(cx + DX[i], cy + DY[i]), g), nIdx));
				}
			}
			return false;
		}

		static long Key(int f, int idx)
		{
			return ((long)f << 28) | (long)idx;
		}

		static int Heuristic(Point a, Point b)
		{
			int dx = Math.Abs(a.x - b.x), dy = Math.Abs(a.y - b.y);
			return 10 * Math.Max(dx, dy) + 4 * Math.Min(dx, dy);
		}

		/// <summary>
		/// The first cell of the found path that another object blocks (weight above 1); with no
		/// agent, any blocking object counts.
		/// </summary>
		public bool Get1stObstacle(ref ObstacleInfo obstacle, INavAgent agent = null)
		{
			for (int i = 0; i < resultPath.Count; i++)
			{
				GridCell cell = GetCell(resultPath[i]);
				if (cell.weight > 1 && !cell.isIgnoreObstacle && cell.obstacleID >= 0 && (agent == null || cell.obstacleID != agent.Id))
				{
					obstacle = new ObstacleInfo(cell.obstacleID, resultPath[i]);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Pushes the found path from the goal back, so the next way point is on top.
		/// </summary>
		public void FillPath(Stack<Vector3> path)
		{
			for (int i = resultPath.Count - 1; i >= 0; i--)
				path.Push(GetWorldPosition(resultPath[i]));
		}

		/// <summary>
		/// Drops the way points that a straight walk from the previous kept point can skip.
		/// </summary>
		public List<Vector3> SetSimplifyPath(List<Vector3> path)
		{
			List<Vector3> result = new List<Vector3>();
			if (path == null || path.Count == 0)
				return result;
			result.Add(path[0]);
			for (int i = 1; i < path.Count - 1; i++)
			{
				if (!CanGo(result[result.Count - 1], path[i + 1]))
					result.Add(path[i]);
			}
			if (path.Count > 1)
				result.Add(path[path.Count - 1]);
			return result;
		}
	}
}
