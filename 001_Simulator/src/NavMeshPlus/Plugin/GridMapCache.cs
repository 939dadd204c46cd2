using System.Collections.Generic;
using UnityEngine;
using RoadPointSystem;

namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// Road point graphs by map, read once from Resources (Ndt/@server/roadpoint_{mapID}, the JSON
	/// that RoadPoints saves) and kept.
	/// </summary>
	public static class GridMapCache
	{
		static Dictionary<int, RoadPoints> roadPoints = new Dictionary<int, RoadPoints>();

		public static RoadPoints GetGridRoadPoint(int mapID)
		{
			RoadPoints rp;
			if (roadPoints.TryGetValue(mapID, out rp))
				return rp;
			TextAsset text = Resources.Load<TextAsset>(string.Format("Ndt/@server/roadpoint_{0}", mapID));
			if (text != null)
				rp = fastJSON.JSON.ToObject<RoadPoints>(text.text);
			roadPoints[mapID] = rp;
			return rp;
		}
	}
}
