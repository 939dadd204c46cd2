/*
 * Holds one guide condition record per NPC guide kind: a list of condition strings, a sort order
 * and a cool time. SetData removes spaces from the condition column and splits it on '|'. The
 * table keeps only the first record for each Kind, whether rows arrive through Add or LoadTXT.
 * Lookups by kind return null, or 0 for the cool time, when the kind is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class NrNpcGuideCondition : ValtaNix.ISetRow
{
	public int Kind;
	public List<string> Conditions = new List<string>();
	public int SortOrder;
	public long CoolTime;

	public NrNpcGuideCondition()
	{
	}

	public void SetData( ValtaNix.NDataReader.Row row )
	{
		row.GetColumn(0, ref this.Kind);

		string tempCondition = string.Empty;
		row.GetColumn(1, ref tempCondition );
		
		// Example: "a | b||c" becomes "a|b||c", which splits into "a", "b", "" and "c". The empty
		// piece is skipped, giving a, b and c.
		string conditionString = tempCondition.Replace(" ", string.Empty);
		string[] conditionArr = conditionString.Split('|');

		if( !string.IsNullOrEmpty(conditionString) )
		{			
			for( int i = 0; i < conditionArr.Length; ++i)
			{
				if( string.IsNullOrEmpty(conditionArr[i]) )
				{
					continue;
				}

				Conditions.Add( conditionArr[i] );
			}
		}
		else
		{
			// An empty column still yields one entry, an empty string, so Conditions always has at
			// least one entry after SetData.
			Conditions.Add( conditionString );
		}
		
		row.GetColumn(2, ref this.SortOrder);
		// Column 3 is not read.
		row.GetColumn( 4, ref this.CoolTime );
	}
}

public class TableNpcGuideCondition : NrTSingleton<TableNpcGuideCondition>, ValtaNix.ITable
{
	private Dictionary<int, NrNpcGuideCondition> npcGuideConditionList = new Dictionary<int, NrNpcGuideCondition>();
	
	private TableNpcGuideCondition() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add( ValtaNix.ISetRow isr )
	{
		NrNpcGuideCondition npcGuideCondition = isr as NrNpcGuideCondition;
		if( npcGuideCondition != null )
		{
			AddNpcGuideCondition( npcGuideCondition );
		}
		else
		{
			Debug.LogError("NrNpcGuideCondition cast error!" );
		}
	}

	private void AddNpcGuideCondition( NrNpcGuideCondition info )
	{
		if(!npcGuideConditionList.ContainsKey(info.Kind))
		{
			npcGuideConditionList.Add(info.Kind, info);
		}
	}

	private void CommonParse(NDataReader dr)
	{
		if( dr.BeginSection("[Table]") == false )
		{
			return;
		}

		int count = 0;
		
		foreach( NDataReader.Row row in dr )
		{
			NrNpcGuideCondition npcGuideCondition = new NrNpcGuideCondition();
			npcGuideCondition.SetData( row );

			// Duplicates are ignored here, but count still includes them, so the logged number is
			// rows read, not records stored.
			if( !npcGuideConditionList.ContainsKey(npcGuideCondition.Kind) )
			{
				npcGuideConditionList.Add(npcGuideCondition.Kind, npcGuideCondition);
			}
			++count;
		}

		NDebug.Log("NpcGuideCondition Count = {0}", count );
	}

	public void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if( MonoPatch.Helper_TxtToGameData(filepath, ref dr) )
		{
			CommonParse(dr);
		}
	}

	public List<string> GetConditions(int kind)
	{
		if( npcGuideConditionList.ContainsKey(kind) )
		{
			return npcGuideConditionList[kind].Conditions;
		}

		return null;
	}

	/// <summary>
	/// Returns a live view of the keys, so it reflects later additions.
	/// </summary>
	public Dictionary<int, NrNpcGuideCondition>.KeyCollection GetKeys()
	{
		return npcGuideConditionList.Keys;
	}
	
	public NrNpcGuideCondition GetInfo( int kind )
	{
		if( npcGuideConditionList.ContainsKey(kind) )
		{
			return npcGuideConditionList[kind];
		}

		return null;
	}


	public long GetCoolTime( int kind )
	{
		if( npcGuideConditionList.ContainsKey(kind) )
		{
			return npcGuideConditionList[kind].CoolTime;
		}

		return 0;
	}
}
