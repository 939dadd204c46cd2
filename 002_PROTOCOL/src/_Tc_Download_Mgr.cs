/*
 * Defines help entries read from table rows and stores them by Kind. Each entry names an atlas,
 * sprites and text ids for its title, explanation, help pages and tip. Rows only enter through
 * Add, which keeps the first entry for a Kind and logs an error when the cast fails. Get returns
 * null for an unknown kind.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class NrHelpInfoCash : ValtaNix.ISetRow
{
	public int		Kind;
	public string	Comment;
	public string	AtlasName;
	public string	SpritePort;
	public int		LangIdExplain;
	public string	SpriteHelpImage1;
	public int		LangIdHelp1;
	public string	SpriteHelpImage2;
	public int		LangIdHelp2;
	public int		LangIdTip;
	public int		Type;
	public int		LangIdTitle;
	
	public NrHelpInfoCash()
	{
	}

	/// <summary>
	/// Reads twelve columns, 0 to 11, in the order the fields are declared.
	/// </summary>
	public void SetData( ValtaNix.NDataReader.Row row )
	{
		int columnId = 0;
		row.GetColumn( columnId++, ref Kind );
		row.GetColumn( columnId++, ref Comment );
		row.GetColumn( columnId++, ref AtlasName );
		row.GetColumn( columnId++, ref SpritePort );
		row.GetColumn( columnId++, ref LangIdExplain );
		row.GetColumn( columnId++, ref SpriteHelpImage1 );
		row.GetColumn( columnId++, ref LangIdHelp1 );
		row.GetColumn( columnId++, ref SpriteHelpImage2 );
		row.GetColumn( columnId++, ref LangIdHelp2 );
		row.GetColumn( columnId++, ref LangIdTip );
		row.GetColumn( columnId++, ref Type );
		row.GetColumn( columnId++, ref LangIdTitle );
	}
}

public class TableHelpInfoCash : NrTSingleton<TableHelpInfoCash>, ValtaNix.ITable
{
	Dictionary<int, NrHelpInfoCash>	_helpInfoCashList = new Dictionary<int, NrHelpInfoCash>();
	
	private TableHelpInfoCash() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add( ValtaNix.ISetRow isr )
	{
		NrHelpInfoCash helpInfoCash = isr as NrHelpInfoCash;
		if( helpInfoCash != null )
		{
			// A later row with the same Kind is dropped silently.
			if( !_helpInfoCashList.ContainsKey(helpInfoCash.Kind) )
				_helpInfoCashList.Add( helpInfoCash.Kind, helpInfoCash );
		}
		else
		{
			Debug.LogError("NrHelpInfoCash cast error!" );
		}
	}
	
	public NrHelpInfoCash Get( int kind )
	{
		if( !_helpInfoCashList.ContainsKey(kind) )
			return null;
		return _helpInfoCashList[kind];
	}
}
