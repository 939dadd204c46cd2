/*
 * Keeps a single farm settings row. Each Add replaces the stored row, so the last row added wins,
 * and Get returns the default-constructed row until one is added.
 */
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
public class TablePVPFarm : NrTSingleton<TablePVPFarm> , ITable
{
	public NrTablePVPFarm TablePvPFarmInfo = new NrTablePVPFarm();
    private TablePVPFarm() { }

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrTablePVPFarm info = isr as NrTablePVPFarm;
		if (info != null)
		{
			Add(info);
		}
		else
		{
			MPLOG.LogError("TablePVPFarm cast error!");
		}
	}
    /// <summary>
	/// 정보 입력.
	/// </summary>
	public void Add(NrTablePVPFarm info)
	{
		TablePvPFarmInfo = info;
	}

	public NrTablePVPFarm Get()
	{
		return TablePvPFarmInfo;
	}
}
}
