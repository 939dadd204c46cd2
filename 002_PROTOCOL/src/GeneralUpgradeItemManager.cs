/*
 * Keeps at most one GeneralUpgradeItemInfo for each unit kind in a singleton dictionary: SetInfo
 * replaces any existing entry, GetInfo returns null for kinds never set, and Clear removes every
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;




class GeneralUpgradeItemManager : NrTSingleton< GeneralUpgradeItemManager >
{
    private Dictionary<int, GeneralUpgradeItemInfo> _infoList = new Dictionary<int, GeneralUpgradeItemInfo>();


	private GeneralUpgradeItemManager()
    {
        
    }
    
	public void Clear()
	{
		_infoList.Clear();
	}


   public void SetInfo( int unitKind, int reqItemKind, int reqItemCount, long completeTime, byte state )
    {
        // The old entry is removed first because Dictionary.Add throws when the key already
        // exists; a repeated unit kind is therefore overwritten.
        if( _infoList.ContainsKey( unitKind ) == true )
        {
            _infoList.Remove( unitKind );
        }

        GeneralUpgradeItemInfo info = new GeneralUpgradeItemInfo();
        if( info != null )
        {
			info.SetInfo( reqItemKind, reqItemCount, completeTime, state );
            _infoList.Add( unitKind, info );
        }
    }

    public GeneralUpgradeItemInfo GetInfo( int unitKind )
    {
        // Checking the key first means an unknown unit kind gives null instead of throwing
        // KeyNotFoundException.
        if( _infoList.ContainsKey( unitKind ) == false )
        {
            return null;
        }

        return _infoList[unitKind];
    }
    
    
}
