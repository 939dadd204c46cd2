using System;
using System.Collections.Generic;
using UnityEngine;

namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// One cell of the nav grid. weight 1 is free ground, above 1 is an obstacle (255: not
	/// navigable). The low 16 bits of the flags are the terrain mask (MAPCELLATB values).
	/// </summary>
	[Serializable]
	public class GridCell
	{
		public const ushort GRID_FLAG_ONTHEFLOOR = (ushort)MAPCELLATB.CELLATB_TESTSIGHT;
		public const ushort GRID_FLAG_FOLLOWING = (ushort)MAPCELLATB.CELLATB_TESTSIGHT2;

		/// <summary>
		/// Flags the agents test beside the terrain mask. No bit of the tile files marks a ladder, so
		/// no cell has it.
		/// </summary>
		public static class GridCellFlag
		{
			public const int Ladder = 1 << 16;
		}

		public Point coord;
		public float height;
		public int weight = 1;
		public ushort flag;
		public bool isNavigable = true;
		public bool isFlyable = true;
		public bool isIgnoreObstacle;
		public int obstacleID = -1;
		public int teamID = -1;

		[NonSerialized][fastJSON.JsonIgnore]
		public List<INavAgent> cellAgentList = new List<INavAgent>();

		public bool GetFlagMask(int mask)
		{
			return (flag & mask) != 0;
		}

		public void SetFlagMask(ushort mask)
		{
			flag |= mask;
		}

		public void SetWeight(int value)
		{
			weight = value;
		}

		public void SetNavigable(bool navigable)
		{
			isNavigable = navigable;
		}

		public void SetObstacleID(int id)
		{
			obstacleID = id;
		}

		/// <summary>
		/// How many agents stand on the cell.
		/// </summary>
		public int GetUserInfoFlag()
		{
			return cellAgentList.Count;
		}
	}
}
