/*
 * Stores one basic PvP achievement row per Kind, with its title taken from NTextManager using the
 * row's text group and title key. Rows enter through Add or through LoadTXT, which parses a text
 * file's [Table] section. Both paths insert with Dictionary.Add, so a second row with an existing
 * Kind throws ArgumentException. Get looks up one row by Kind, and GetKeys exposes every loaded
 * Kind.
 */
using UnityEngine;

using System.Collections.Generic;

public class NrPvPAchievementBasic : ValtaNix.ISetRow {
	public	int	Kind ;
	public	string Title = string.Empty ;
	public	int	RewardCash ;
	public	int	Condition ;
    public string TextGroup = string.Empty;
    public string FirstKey = string.Empty;
    public string CompleteKey = string.Empty;
    public string ButtonIcon = string.Empty;
    public string TitleKey = string.Empty;

	public	int	RequireKind ;
	public	int	RequireActionFlag ;

	public NrPvPAchievementBasic()
	{

    }

    /// <summary>
    /// Columns are read by fixed index. RequireKind and RequireActionFlag sit at 4 and 5, before
    /// the text columns at 6 to 10.
    /// </summary>
    public void SetData( ValtaNix.NDataReader.Row row )
	{
		row.GetColumn( 0, ref Kind ) ;
		row.GetColumn( 1, ref Title ) ;
		row.GetColumn( 2, ref RewardCash ) ;
		row.GetColumn( 3, ref Condition ) ;

		row.GetColumn( 4, ref RequireKind ) ;
		row.GetColumn( 5, ref RequireActionFlag ) ;

        row.GetColumn( 6, ref TextGroup);
        row.GetColumn( 7, ref FirstKey);
        row.GetColumn( 8, ref CompleteKey);
        row.GetColumn( 9, ref ButtonIcon);
        row.GetColumn( 10, ref TitleKey);

        // Whatever column 1 held is replaced by the text found for TextGroup and TitleKey, so this
        // lookup needs both of those columns to be read first.
        Title = ValtaNix.NTextManager.Instance.GetText(TextGroup, TitleKey);
	}
}
//-------------------------------------
public class TablePvPAchievementBasic : NrTSingleton< TablePvPAchievementBasic >, ValtaNix.ITable
{
    private Dictionary<int, NrPvPAchievementBasic> achievementBasicInfo = new Dictionary<int, NrPvPAchievementBasic>();

	//////////////////////////////////////////////////////////////////////////
	TablePvPAchievementBasic()
	{
	}
	//////////////////////////////////////////////////////////////////////////
    public bool Initialzie()
    {
        return true;
    }
    public void Add(ValtaNix.ISetRow isr)
    {
        NrPvPAchievementBasic info = isr as NrPvPAchievementBasic;
        if (info != null)
        {
            achievementBasicInfo.Add(info.Kind, info);
        }
        else
        {
            Debug.LogError("NrPvPAchievementBasic cast error!");
        }
    }

    void CommonParse(ValtaNix.NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }
        int cnt = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
			NrPvPAchievementBasic	info = new NrPvPAchievementBasic() ;

			info.SetData( row );
		
			++cnt ;
			achievementBasicInfo.Add( info.Kind, info ) ;
        }
    }

    public void LoadTXT(string filepath)
    {
        ValtaNix.NDataReader dr = new ValtaNix.NDataReader();
        if (!MonoPatch.Helper_TxtToGameData(filepath, ref dr))
        {
            return;
        }

        CommonParse(dr);
    }

    //////////////////////////////////////////////////////////////////////////
    public NrPvPAchievementBasic Get(int kind)
    {
        // Returns null for an unknown Kind rather than throwing.
        if (!achievementBasicInfo.ContainsKey(kind))
        {
            return null;
        }

        return achievementBasicInfo[kind];
    }

	/// <summary>
	/// Returns the dictionary's live key view, which reflects later additions. It must not be
	/// enumerated while rows are being added, or enumeration throws InvalidOperationException.
	/// </summary>
	public Dictionary<int, NrPvPAchievementBasic>.KeyCollection	GetKeys() { return achievementBasicInfo.Keys; }
}
