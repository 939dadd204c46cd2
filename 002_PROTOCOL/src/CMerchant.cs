using UnityEngine;

/// <summary>
/// A travelling merchant in the territory: the server names it by UID with the time it leaves;
/// CraeteObject puts its unit beside the palace, where it wanders (TerritoryAIMerchant) until the
/// server deletes it. Tapping it opens the secret market (MerchantController).
/// </summary>
public class CMerchant
{
	public class tMerchantInfo
	{
		public long i64UID;
		public long i64Elimination;
	}

	tMerchantInfo info;
	TUnitObj baseObj;
	TerritoryAIBehavior aiBehavior = new TerritoryAIBehavior();

	public CMerchant(tMerchantInfo info)
	{
		this.info = info;
	}

	public TUnitObj GetUnitObj()
	{
		return baseObj;
	}

	/// <summary>
	/// Without a palace there is nowhere to stand, and no unit is made.
	/// </summary>
	public void CraeteObject()
	{
		CTerritoryBuilding palace = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(GameDef.KIND_PALACE);
		if (palace == null || palace.buildingObj == null)
		{
			return;
		}

		Vector3 pos = palace.buildingObj.CenterPos;
		baseObj = (TUnitObj)TObjectManager.CreateUnit(info.i64UID, -1, pos.x, pos.z, GameDef.KIND_MERCHANT, 0, 1, true, false, 1);
		if (baseObj == null || baseObj.baseGO == null)
		{
			return;
		}

		NkUtil.GuarranteeComponent<MerchantController>(baseObj.baseGO).SetUnitObj(this);
		aiBehavior.CreateMerchantAI(this);
	}

	/// <summary>
	/// A cell can be walked on only if it exists, has the ATB flag, holds no object and is not
	/// blocked.
	/// </summary>
	public bool check_cell(float x, float y)
	{
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(x, y);
		if (null != cell && cell.IsATB(MapCell.eCELLATB.CELLATB_BUILD_LAND) && !cell.IsATB(MapCell.eCELLATB.CELLATB_BUFF_OBJECT))
		{
			return !cell.Block;
		}
		return false;
	}

	public void Update()
	{
		aiBehavior.Update();
	}
}
