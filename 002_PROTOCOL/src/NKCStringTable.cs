/// <summary>
/// Texts by one key "Group_Index" (as "SystemMessage_152"): the text of that group and index in
/// the game's text tables (NTextManager); empty when there is none.
/// </summary>
public class NKCStringTable : NrTSingleton<NKCStringTable>
{
	private NKCStringTable()
	{
	}

	public string GetString( string key )
	{
		int iSplit = key.LastIndexOf( '_' );
		if ( iSplit <= 0 )
		{
			return string.Empty;
		}

		return ValtaNix.NTextManager.Instance.GetText( key.Substring( 0, iSplit ), key.Substring( iSplit + 1 ) );
	}
}
