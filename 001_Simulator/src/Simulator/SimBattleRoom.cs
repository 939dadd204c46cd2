using System;
using System.Collections.Generic;
using UnityEngine;
using BaseTable;
using NavMeshPlus.Plugin;

namespace Simulator
{
	public class SimBattleRoom
	{
		public enum eType
		{
			NONE = 0,
			SIEGE,
			PVP,
		}

		public enum eBattleType
		{
			NONE = 0,
			SIEGE,
			RTS,
		}
	}
}
