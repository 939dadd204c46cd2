/*
 * Reads a text data file and fills the TableHitInfo singleton with one NrHitInfo per row of the
 * "[Table]" section, keyed by its hitCode. It then logs how many rows were read.
 */
using ValtaNix;

public static class BulletLoader
{
	static void CommonParse(NDataReader dr)
	{
		// Without a "[Table]" section nothing is added and no count is logged.
		if( dr.BeginSection("[Table]") == false )
		{
			return;
		}

		int count = 0;
		
		foreach( NDataReader.Row row in dr )
		{
			BaseTable.NrHitInfo p = new BaseTable.NrHitInfo();
			p.SetData( row );
			
			NrTSingleton<BaseTable.TableHitInfo>.Instance.Add(p.hitCode, p);

			++count;
		}

		NDebug.Log("TableHit Count = {0}", count );
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// Bullet.txt 을 읽어 TableViews 넣음.
	/// </summary>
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
