/*
 * Groups prefab control rows by a main group name, then a sub group name, then an Order number, so
 * GetList can hand back a sub group's rows already sorted by Order. Rows reach AddPrefabControl
 * either through Add or through LoadTXT, which reads a text file's [Table] section and parses each
 * row with SetData. The nested collections are built as new group names appear. For a given main
 * group, sub group and Order, the first row is the one kept.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------
// NrPrefabControlInfo
//-------------------------------------------------------
public class NrPrefabControlInfo : ValtaNix.ISetRow {

    public string GroupMain = string.Empty;
    public string GroupSub = string.Empty;
    public int Order;
    public int TargetKind;
    public string TargetName = string.Empty;
    public string PrefabName = string.Empty;
    public string ObjectName = string.Empty;
    public string EventReceiver = string.Empty;
    public string FunctionName = string.Empty;

    public NrPrefabControlInfo()
	{
	}

    /// <summary>
    /// Reading starts at column 1, so column 0 of each row is never read; the nine fields follow in
    /// fixed order.
    /// </summary>
    public void SetData( ValtaNix.NDataReader.Row row )
	{
        row.GetColumn( 1, ref GroupMain );
        row.GetColumn( 2, ref GroupSub );
        row.GetColumn( 3, ref Order );
        row.GetColumn( 4, ref TargetKind );
        row.GetColumn( 5, ref TargetName );
        row.GetColumn( 6, ref PrefabName );
        row.GetColumn( 7, ref ObjectName );
        row.GetColumn( 8, ref EventReceiver );
        row.GetColumn( 9, ref FunctionName );
	}
}

//-------------------------------------------------------
// TablePrefabControl
//-------------------------------------------------------
public class TablePrefabControl : NrTSingleton< TablePrefabControl >, ValtaNix.ITable
{
    /// <summary>
    /// A three-level index: GroupMain, then GroupSub, then Order. The innermost SortedDictionary
    /// keeps rows in ascending Order whatever order the file lists them in.
    /// </summary>
    public Dictionary< string, Dictionary< string, SortedDictionary< int, NrPrefabControlInfo > > > _prefCtrlInfoList
        = new Dictionary<string, Dictionary<string, SortedDictionary<int, NrPrefabControlInfo>>>() ;

	//////////////////////////////////////////////////////////////////////////
	TablePrefabControl()
	{
	}
	//------------------------------------------------------------------------
    public bool Initialize()
    {
        return true;
    }
    public void Add(ValtaNix.ISetRow isr)
    {
        NrPrefabControlInfo pfCtrl = isr as NrPrefabControlInfo;
        if (pfCtrl != null)
        {
            AddPrefabControl(pfCtrl);
        }
        else
        {
            Debug.LogError("NrPrefabControlInfo cast error!");
        }
    }

    //------------------------------------------------------------------------	
    void AddPrefabControl( NrPrefabControlInfo info )
	{

		// Each level is created only when missing, so later rows with the same names reuse the
		// existing collections.
		if ( !_prefCtrlInfoList.ContainsKey( info.GroupMain ) )
		{
            Dictionary< string, SortedDictionary<int, NrPrefabControlInfo> > list
				= new Dictionary<string, SortedDictionary<int, NrPrefabControlInfo>>() ;

            _prefCtrlInfoList.Add( info.GroupMain, list );
		}

		if ( !_prefCtrlInfoList[ info.GroupMain ].ContainsKey( info.GroupSub ) )
		{
			SortedDictionary<int, NrPrefabControlInfo> order
					= new SortedDictionary<int, NrPrefabControlInfo>() ;

            _prefCtrlInfoList[ info.GroupMain ].Add( info.GroupSub, order );
		}

		// A duplicate Order within the same sub group is skipped without a message, and the
		// earlier row stays.
		if ( !_prefCtrlInfoList[ info.GroupMain ][ info.GroupSub ].ContainsKey( info.Order ) )
		{
			_prefCtrlInfoList[ info.GroupMain ][ info.GroupSub ].Add( info.Order , info ) ;
		}
	}
    //------------------------------------------------------------------------
    void CommonParse(ValtaNix.NDataReader dr)
    {
        // Without a [Table] section the reader yields no rows and the table stays as it was.
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int cnt = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrPrefabControlInfo	info = new NrPrefabControlInfo();
            info.SetData(row);

			AddPrefabControl( info );

            ++cnt;
        }
        NDebug.Log( "prefab control count = {0}", cnt );

    }

	//////////////////////////////////////////////////////////////////////////
    public void LoadTXT(string filepath)
    {
        ValtaNix.NDataReader dr = new ValtaNix.NDataReader();
        // If the file cannot be turned into a reader, parsing is skipped and no rows are added.
        if (!MonoPatch.Helper_TxtToGameData(filepath, ref dr))
        {
            return;
        }

        CommonParse(dr);
    }

	//////////////////////////////////////////////////////////////////////////
	public SortedDictionary< int, NrPrefabControlInfo > GetList( string groupMain, string groupSub )
	{
		// Both keys must exist, otherwise the result is null. The returned collection is the
		// stored one, so changes a caller makes to it alter the table. Iterating it yields rows by
		// ascending Order: Orders 3, 1, 2 in the file come back as 1, 2, 3.
		if ( _prefCtrlInfoList.ContainsKey( groupMain ) &&_prefCtrlInfoList[ groupMain ].ContainsKey( groupSub ) )
		{
			return _prefCtrlInfoList[ groupMain ][ groupSub ];
		}

		return null ;
	}
}
