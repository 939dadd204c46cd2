/*
 * Loads knockback distance and speed rows into the TableKnockbackSpeed singleton, keyed by the
 * integer in the first column, and logs the row count.
 */
using ValtaNix;


public static class KnockbackSpeedLoader
{
	static void CommonParse(NDataReader dr)
	{
		if( dr.BeginSection("[Table]") == false )
		{
			return;
		}

		int count = 0;
		
		// Column 1 is read into t only to step past it; its value is never stored.
		string t;
		int keyCode = 0;
		foreach( NDataReader.Row row in dr )
		{
			t = string.Empty;
			BaseTable.NrKnockbackSpeedInfo p = new BaseTable.NrKnockbackSpeedInfo();
			
			// Column 0 becomes the table key rather than a field of p.
			row.GetColumn( 0, ref keyCode);
			row.GetColumn( 1, ref t );
			row.GetColumn( 2, ref p.distance );
			row.GetColumn( 3, ref p.speed );

			NrTSingleton<BaseTable.TableKnockbackSpeed>.Instance.Add( keyCode, p );

			++count;
		}

		NDebug.Log("KnockbackSpeed Count = {0}", count );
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
