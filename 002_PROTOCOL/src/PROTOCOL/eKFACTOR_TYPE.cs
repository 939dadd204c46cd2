namespace PROTOCOL
{
	/// <summary>
	/// Unit factors. CampUnitPlan asks CTerritory.IsUnitAvailable about a unit with
	/// KFACTOR_TYPE_DISABLE_UNIT as its level, so it is 1, the level every unit kind has.
	/// </summary>
	public enum eKFACTOR_TYPE
	{
		KFACTOR_TYPE_DISABLE_UNIT = 1,
	}
}
