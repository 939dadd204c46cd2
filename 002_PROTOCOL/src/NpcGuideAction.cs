/*
 * Holds NPC guide actions, where each guide kind owns a list of actions kept in row order. Each
 * row fills an NrNpcGuideAction from columns 0 to 8. Add and LoadTXT both append to the list for
 * the row's Kind, creating the list on first use, so duplicates are kept rather than dropped.
 * GetActionList hands back the stored list, and GetAction picks one entry by position, returning
 * null when the kind is absent or the index is past the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class NrNpcGuideAction : ValtaNix.ISetRow
{
	public int Kind;
	public string EventName = string.Empty;
	public string TextGroup = string.Empty;
	public string TextKey = string.Empty;
	public int BuildingKind;
	public string UIName = string.Empty;
	public string CtrlName = string.Empty;
	public int IsEnablePickBuilding;
	public int IsEnablePickGround;

	public NrNpcGuideAction()
	{
	}

	public void SetData( ValtaNix.NDataReader.Row row )
	{
		row.GetColumn(0, ref this.Kind);
		row.GetColumn(1, ref this.EventName);
		row.GetColumn(2, ref this.TextGroup);
		row.GetColumn(3, ref this.TextKey);
		row.GetColumn(4, ref this.BuildingKind);
		row.GetColumn (5, ref this.UIName);
		row.GetColumn (6, ref this.CtrlName);
		row.GetColumn (7, ref this.IsEnablePickBuilding );
		row.GetColumn (8, ref this.IsEnablePickGround );
	}
}

public class TableNpcGuideAction : NrTSingleton<TableNpcGuideAction>, ValtaNix.ITable
{
	//각 Kind 당 여러 개의 Action 데이터가 저장됨.
	private Dictionary<int, List<NrNpcGuideAction>> npcGuideActionList = new Dictionary<int, List<NrNpcGuideAction>>();
	
	private TableNpcGuideAction() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add( ValtaNix.ISetRow isr )
	{
		NrNpcGuideAction npcGuideAction = isr as NrNpcGuideAction;
		if( npcGuideAction != null )
		{
			AddNpcGuideAction( npcGuideAction );
		}
		else
		{
			Debug.LogError("NrNpcGuideAction cast error!" );
		}
	}

	private void AddNpcGuideAction( NrNpcGuideAction info )
	{
		if(!npcGuideActionList.ContainsKey(info.Kind))
		{
			List<NrNpcGuideAction> actionList = new List<NrNpcGuideAction>();
			npcGuideActionList.Add(info.Kind, actionList);
		}
		
		// Appends in arrival order, so an action's index in GetAction is its position among the
		// rows of that Kind.
		npcGuideActionList[info.Kind].Add(info);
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
			NrNpcGuideAction npcGuideAction = new NrNpcGuideAction();
			npcGuideAction.SetData( row );

			// Repeats the steps of AddNpcGuideAction, so the two must be kept in step.
			if( !npcGuideActionList.ContainsKey(npcGuideAction.Kind) )
			{
				List<NrNpcGuideAction> actionList = new List<NrNpcGuideAction>();
				npcGuideActionList.Add(npcGuideAction.Kind, actionList);
			}

			npcGuideActionList[npcGuideAction.Kind].Add(npcGuideAction);

			++count;
		}

		NDebug.Log("NpcGuideAction Count = {0}", count );
	}

	public void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if( MonoPatch.Helper_TxtToGameData(filepath, ref dr) )
		{
			CommonParse(dr);
		}
	}

	public List<NrNpcGuideAction> GetActionList(int kind)
	{
		if(npcGuideActionList.ContainsKey(kind))
		{
			// Returns the stored list, not a copy, so any change the caller makes alters the
			// table.
			return npcGuideActionList[kind];
		}

		return null;
	}

	public NrNpcGuideAction GetAction(int kind, int index)
	{
		if( !npcGuideActionList.ContainsKey(kind) )
		{	
			return null;
		}

		// An empty list returns null, and an index at or past Count also returns null.
		if( npcGuideActionList[kind].Count <= 0 )
		{
			return null;
		}
		
		if( npcGuideActionList[kind].Count <= index )
		{
			return null;
		}
		
		return npcGuideActionList[kind][index];
	}

}
