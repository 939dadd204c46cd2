/*
 * Collects load-info rows into a list kept in load order. Each row holds a kind, a text column,
 * and two byte values named for siege and RTS.
 */
namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;
	using UnityEngine;

	public class NrLoadInfo : ValtaNix.ISetRow
	{
		public int kind;
		public string explain;
		public byte siege;
		public byte rts;

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int i = 0;

			row.GetColumn(i++, out this.kind);
			row.GetColumn(i++, out this.explain);
			row.GetColumn(i++, out this.siege);
			row.GetColumn(i++, out this.rts);
		}
	}

	/// <summary>
	/// 공성전, RTS에서 사용하는 컨텐츠별 카테고리 number 리스트.
	/// </summary>
	public class TableLoadInfo : NrTSingleton<TableLoadInfo>, ValtaNix.ITable
	{
		public List<NrLoadInfo> loadList = new List<NrLoadInfo>();

		private TableLoadInfo() { }

		public bool Initialize()
		{
			return true;
		}

		public void Release()
		{
			loadList.Clear();
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrLoadInfo info = (isr as NrLoadInfo);
			if (info != null)
			{
				Add(info);
			}
			else
			{
				MPLOG.LogError("NrLoadInfo cast error!");
			}
		}

		public void Add(NrLoadInfo info)
		{
			// Appends without checking, so rows with a repeated kind are all kept.
			loadList.Add(info);
		}

		public List<NrLoadInfo> Get()
		{
			// Returns the live list, the same one Release empties.
			return loadList;
		}
	}
}
