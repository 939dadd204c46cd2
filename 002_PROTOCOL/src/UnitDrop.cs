using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The drop marks of the battle. BuildDropStart puts a mark where a tower is being dropped and it
/// stays until the answer: BuildDropEnd takes off the mark nearest that place, whether the tower
/// was built or refused. UnitDropEnd shows the drop effect on a unit that has landed.
/// </summary>
public class UnitDrop
{
	private const string BUILD_DROP_PATH = "Prefabs/Effects/eff_BuildDrop";
	private const string UNIT_DROP_PATH = "Prefabs/Effects/eff_FingerDrop";

	private static UnitDrop instance;
	private List<GameObject> buildDrops = new List<GameObject>();

	public static UnitDrop Instance
	{
		get
		{
			if (instance == null)
				instance = new UnitDrop();
			return instance;
		}
	}

	public void BuildDropStart(Vector3 pos, int kind, long cID)
	{
		GameObject mark = InstantObjectManager.Make(BUILD_DROP_PATH, pos);
		if (mark != null)
			buildDrops.Add(mark);
	}

	public void BuildDropEnd(Vector3 pos)
	{
		GameObject nearest = null;
		float nearestDist = float.MaxValue;
		foreach (GameObject mark in buildDrops)
		{
			Vector3 diff = mark.transform.position - pos;
			float dist = diff.x * diff.x + diff.z * diff.z;
			if (dist < nearestDist)
			{
				nearest = mark;
				nearestDist = dist;
			}
		}
		if (nearest == null)
			return;
		buildDrops.Remove(nearest);
		InstantObjectManager.Remove(BUILD_DROP_PATH, nearest);
	}

	public void UnitDropEnd(Vector3 pos, int kind, long uid, GameObject unitGO)
	{
		InstantObjectManager.Make(UNIT_DROP_PATH, pos + new Vector3(0, 0.1f, 0), 2.0f, unitGO);
	}
}
