/*
 * Loads notification display settings keyed by notify kind: which atlas and sprite to show, main
 * and sub text references, a message color, a sound effect and a viewing time. SetData turns the
 * raw text columns into ready values, mapping "none" markers to empty strings or 0 and color names
 * to eSYSTEM_MESSAGE_TYPE. TableNotifySystemInfo stores each row with Dictionary.Add, so a
 * repeated Notify_Kind throws during loading. Get returns null for unknown kinds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class NrNotifySystemInfo : ValtaNix.ISetRow
{
	private static Dictionary<string, int> kv;

	public int		Notify_Kind;
	public string	atlas_name = string.Empty;
	public string	sprite_name = string.Empty;
	public string	Main_text_type = string.Empty;
	public int		Main_text_idx;
	public string	Sub_text_type = string.Empty;
	public int		Sub_text_idx;
	public GameDef.eSYSTEM_MESSAGE_TYPE	color;
	public string	sfx = string.Empty;
	public int		time_viewing;

	public NrNotifySystemInfo()
	{
	}

	/// <summary>
	/// Columns 3 and 6 are skipped. The sub text index and the color are read as strings first so
	/// that the "none" marker and color names can be handled.
	/// </summary>
	public void SetData( ValtaNix.NDataReader.Row row )
	{
		int columnId = 0;
		string temp_sprite_name = string.Empty;
		string temp_atlas_name = string.Empty;
		string temp_sub_text_idx = string.Empty;
		string temp_color = string.Empty;

		row.GetColumn( columnId++, ref Notify_Kind );
		row.GetColumn( columnId++, ref temp_atlas_name );
		row.GetColumn( columnId++, ref temp_sprite_name );
		columnId++;	//텍스트 코드.
		row.GetColumn( columnId++, ref Main_text_type );
		row.GetColumn( columnId++, ref Main_text_idx );
		columnId++;	//텍스트
		row.GetColumn( columnId++, ref Sub_text_type );
		row.GetColumn( columnId++, ref temp_sub_text_idx );
		row.GetColumn( columnId++, ref temp_color );
		row.GetColumn( columnId++, ref sfx );
		row.GetColumn( columnId++, ref time_viewing );

		// Only the sprite column is checked. "None" in any letter case clears both atlas and
		// sprite, even if an atlas name was given.
		if( temp_sprite_name.ToLower() == "none" )
		{
			atlas_name = string.Empty;
			sprite_name = string.Empty;
		}
		else
		{
			// Example: an atlas column of "Common" becomes "ArtResources/UI/Atlas/Common".
			atlas_name = string.Format("ArtResources/UI/Atlas/{0}",temp_atlas_name );
			sprite_name = temp_sprite_name;
		}

		if( temp_sub_text_idx.ToLower() == "none" )
		{
			Sub_text_type = string.Empty;
			Sub_text_idx = 0;
		}
		else
		{
			// Anything other than "none" must be an integer, or int.Parse throws.
			Sub_text_idx = int.Parse(temp_sub_text_idx);
		}

		temp_color = temp_color.ToLower();
		// Matching is case-insensitive after ToLower. Unknown names, including an empty column,
		// fall to DEFAULT.
		switch( temp_color )
		{
			case "notice": color = GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE; break;
			case "bluesky": color = GameDef.eSYSTEM_MESSAGE_TYPE.BLUESKY; break;
			case "white": color = GameDef.eSYSTEM_MESSAGE_TYPE.WHITE; break;
			default: color = GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT; break;
		}

		if( sfx.ToLower() == "none" )
		{
			sfx = string.Empty;
		}
	}
}

public class TableNotifySystemInfo : NrTSingleton<TableNotifySystemInfo>, ValtaNix.ITable
{
	Dictionary<int, NrNotifySystemInfo> m_notifySystemTable = new Dictionary<int, NrNotifySystemInfo>();

	private TableNotifySystemInfo() {}

	public void Add( ValtaNix.ISetRow isr )
	{
		NrNotifySystemInfo info = isr as NrNotifySystemInfo;
		if( info != null )
		{
			AddNotifySystemInfo( info );
		}
		else
		{
			Debug.LogError("NrPalaceInfo cast error!" );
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
			NrNotifySystemInfo notifySystemInfo = new NrNotifySystemInfo();
			notifySystemInfo.SetData( row );

			AddNotifySystemInfo(notifySystemInfo);

			++count;
		}

		NDebug.Log("NotifySystemInfo Count = {0}", count );
	}

	public void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if( MonoPatch.Helper_TxtToGameData(filepath, ref dr) )
		{
			CommonParse(dr);
		}
	}

	public void AddNotifySystemInfo( NrNotifySystemInfo info )
	{
		// Throws on a repeated Notify_Kind, on both the Add and the LoadTXT paths.
		m_notifySystemTable.Add( info.Notify_Kind, info );
	}
	
	public NrNotifySystemInfo Get( int notifyKey )
	{
		if( m_notifySystemTable.ContainsKey(notifyKey) == false )
		{
			return null;
		}

		return m_notifySystemTable[notifyKey];
	}
}
