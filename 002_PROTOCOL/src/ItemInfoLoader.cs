/*
 * Loads item rows from a text data file into the TableItem singleton, keying each NrItemInfo by
 * its ITEM_KIND and ITEM_LV, and logs the row count. Parsing only happens after
 * MonoPatch.Helper_TxtToGameData succeeds on the file.
 */
using ValtaNix;


public static class ItemInfoLoader
{
	static void CommonParse(NDataReader dr)
	{
		if( dr.BeginSection("[Table]") == false )
		{
			return;
		}

		int count = 0;
		
		foreach( NDataReader.Row row in dr )
		{
			// Counted before the row is parsed, so the logged number is the rows seen in the
			// section.
			++count;
			
			BaseTable.NrItemInfo p = new BaseTable.NrItemInfo();
			p.SetData( row );
			
			NrTSingleton<BaseTable.TableItem>.Instance.AddItemInfo(p.ITEM_KIND, p.ITEM_LV, p );
		}

		NDebug.Log("Item Count = {0}", count );
	}

	//----------------------------------------------------------------------
	public static void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if( MonoPatch.Helper_TxtToGameData(filepath, ref dr) )
		{
			CommonParse(dr);
		}
	}
	//----------------------------------------------------------------------
}
