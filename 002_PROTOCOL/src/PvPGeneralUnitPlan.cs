/// <summary>
/// Keeps a list of unit kind and rate entries for each general id, held in one dictionary that
/// every method shares. AddGeneral must register an id before AddGeneralUnitData stores anything
/// for it. Unknown ids, and kinds with no RTS unit info, are silently ignored.
/// </summary>
public class PvPGeneralUnitPlan : NrTSingleton<PvPGeneralUnitPlan>
{
	private System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<CampUnitData>> UnitDatas = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<CampUnitData>>();

	private PvPGeneralUnitPlan()
	{
	}

	public void AddGeneralUnitData(long generalid, int kind, int rate)
	{
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.RTS);
		if (nrUnitInfo == null)
		{
			return;
		}
		if (!this.UnitDatas.ContainsKey(generalid))
		{
			return;
		}
		// The same kind may be added more than once; entries are appended in call order.
		this.UnitDatas[generalid].Add(new CampUnitData(kind, rate));
	}

	public System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<CampUnitData>> GetGeneralUnitDatas()
	{
		// Returns the live dictionary, so any change the caller makes alters this plan.
		return this.UnitDatas;
	}

	public System.Collections.Generic.List<CampUnitData> GetGeneralUnitData(long generalid)
	{
		if (!this.UnitDatas.ContainsKey(generalid))
		{
			return null;
		}
		return this.UnitDatas[generalid];
	}

	public void AddGeneral(long generalid)
	{
		// Registering an id again keeps its existing list instead of clearing it.
		if (this.UnitDatas.ContainsKey(generalid))
		{
			return;
		}
		this.UnitDatas.Add(generalid, new System.Collections.Generic.List<CampUnitData>());
	}
}
