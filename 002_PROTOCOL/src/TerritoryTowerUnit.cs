/*
 * Places a unit at a grid position plus a fixed offset given at construction, at a fixed height.
 * CreateUnit spawns the object, ChangePosition moves it and RemoveUnit removes it. The first two
 * need the object to exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerritoryTowerUnit
{
	public int level;
	public int kind;
	
	// 유닛생성 - idx , 랜덤 위치 지정을 위해서
	private float adjustX;
	private float adjustY;
	
	private long owner_uid;
	
	public TBaseObj baseObj;
	
	public TerritoryTowerUnit(long owner_uid, int kind, int level, float x, float y)
	{
		this.kind = kind;
		this.level = level;
		adjustX = x;
		adjustY = y;
		this.owner_uid = owner_uid;
	}
	
	public TBaseObj CreateUnit(int x, int y)
	{
		baseObj = TObjectManager.CreateUnit(owner_uid, -1, x + adjustX, y + adjustY, kind, 0, 1);
		baseObj.CenterPos.y = 3.5f;
		baseObj.baseGO.transform.position = baseObj.CenterPos;

		ChangeRandomLookAt();
		
		return baseObj;
	}
	
	public void ChangePosition(int posX, int posY)
	{
		baseObj.CenterPos.x = posX + adjustX;
		baseObj.CenterPos.y = 3.5f;
		// The grid y coordinate maps to world z, and the height is pinned to 3.5 as in CreateUnit.
		baseObj.CenterPos.z = posY + adjustY;

		GameObject obj = baseObj.baseGO;
		if (obj != null)
		{
			obj.transform.position = baseObj.CenterPos;
		}
	}
	
	public void ChangeRandomLookAt()
	{
		float dx = Random.Range(-1f, 1f);
		float dy = Random.Range(-1f, 1f);
		float dz = Random.Range(-1f, 1f);
		// Looks toward a random point within one unit on each axis around the center, which gives
		// a random facing.
		Vector3 targetPos = baseObj.CenterPos + new Vector3(dx, dy, dz);
		
		baseObj.LookAt(targetPos, false);
	}
	
	public void RemoveUnit()
	{
		if (baseObj != null)
		{
			baseObj.Remove();
		}
	}
}
