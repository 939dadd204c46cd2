/*
 * Stores PvP achievement steps grouped by achievement Kind, keyed within each kind by a byte Step
 * number. Each row's title and status text come from NTextManager, using type and index columns
 * read just before them. Rows arrive through Add, which goes to AddPvPAchievementInfo, or through
 * LoadTXT, whose CommonParse repeats the same grouping inline. In both paths the first row for a
 * Kind and Step is kept and later duplicates are skipped. Lookups return a whole kind, a single
 * step, or the full two-level map.
 */
using UnityEngine;

using System.Collections.Generic;

public class NrPvPAchievementInfo : ValtaNix.ISetRow {
	public	int		Kind ;
	public	string	ConditionText = string.Empty ;
	/// <summary>
	/// Step is read as a byte and keys the inner dictionary, so step values run from 0 to 255.
	/// </summary>
	public	byte	Step ;
	public	int		Param ;
	public	string	TitleText_Type = string.Empty ;
	public	string	TitleText_Idx = string.Empty ;
	public	string	TitleText = string.Empty ;
	public	string	StatusText_Type = string.Empty ;
	public	string	StatusText_Idx = string.Empty ;
	public	string	StatusText = string.Empty ;
	public	int		RewardRice ;
	public	int		RewardTree ;
	public	int		RewardExp ;
	public	int		RewardCash ;
	public	int		effect_condition ;

	public NrPvPAchievementInfo()
	{
    }

    public void SetData( ValtaNix.NDataReader.Row row )
	{
		// Columns are read by position from 0. The reward columns come before the text columns,
		// and effect_condition is last.
		int	c = 0 ;

		row.GetColumn( c++, ref Kind ) ;
		row.GetColumn( c++, ref ConditionText ) ;
		row.GetColumn( c++, ref Step ) ;
		row.GetColumn( c++, ref Param ) ;
		row.GetColumn( c++, ref RewardRice ) ;
		row.GetColumn( c++, ref RewardTree ) ;
		row.GetColumn( c++, ref RewardExp ) ;
		row.GetColumn( c++, ref RewardCash ) ;

		row.GetColumn( c++, ref TitleText_Type ) ;
		row.GetColumn( c++, ref TitleText_Idx ) ;
		row.GetColumn( c++, ref TitleText ) ;
		// The TitleText column is read only to advance c. Its value is replaced by this lookup,
		// which depends on the type and index columns read just above.
		TitleText = ValtaNix.NTextManager.Instance.GetText( TitleText_Type, TitleText_Idx ) ;
		row.GetColumn( c++, ref StatusText_Type ) ;
		row.GetColumn( c++, ref StatusText_Idx ) ;
		row.GetColumn( c++, ref StatusText ) ;
		// Same pattern for the status text: reading the column keeps later positions aligned, and
		// the lookup result replaces its value.
		StatusText = ValtaNix.NTextManager.Instance.GetText( StatusText_Type, StatusText_Idx ) ;
		row.GetColumn( c++, ref effect_condition ) ;

	}
}
//-------------------------------------
public class TablePvPAchievementInfo : NrTSingleton< TablePvPAchievementInfo >, ValtaNix.ITable
{

    /// <summary>
    /// The outer key is Kind and the inner key is Step. For example, rows (Kind 7, Step 1) and
    /// (Kind 7, Step 2) share one inner dictionary holding two entries.
    /// </summary>
    private Dictionary< int, Dictionary< byte, NrPvPAchievementInfo > > achievementInfoList
        = new Dictionary<int, Dictionary<byte, NrPvPAchievementInfo>>();

	//////////////////////////////////////////////////////////////////////////
	TablePvPAchievementInfo()
	{
	}
	//////////////////////////////////////////////////////////////////////////
    public bool Initialize()
    {
        return true;
    }
    public void Add(ValtaNix.ISetRow isr)
    {
        NrPvPAchievementInfo info = isr as NrPvPAchievementInfo;
        if (info != null)
        {
            AddPvPAchievementInfo(info);
        }
        else
        {
            Debug.LogError("NrPvPAchievementInfo cast error!");
        }
    }
    //------------------------------------------------------------------------
	void	AddPvPAchievementInfo( NrPvPAchievementInfo info )
	{
		if ( !achievementInfoList.ContainsKey( info.Kind ) )
		{
            Dictionary<byte, NrPvPAchievementInfo> dic = new Dictionary<byte, NrPvPAchievementInfo>();

            achievementInfoList.Add( info.Kind, dic ) ;
        }

		// Only the first row for a given Kind and Step is stored; a later duplicate is dropped
		// without a message.
		if ( !achievementInfoList[ info.Kind ].ContainsKey( info.Step ) )
		{
		    achievementInfoList[info.Kind].Add(info.Step, info);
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
			NrPvPAchievementInfo	info = new NrPvPAchievementInfo() ;

			info.SetData( row ) ;

			// Repeats the insertion logic of AddPvPAchievementInfo, so a change to the grouping or
			// the duplicate rule must be made in both places.
			if ( !achievementInfoList.ContainsKey( info.Kind ) )
			{
                Dictionary<byte, NrPvPAchievementInfo> dic = new Dictionary<byte, NrPvPAchievementInfo>();

			    achievementInfoList.Add( info.Kind, dic );
            }

			if ( !achievementInfoList[ info.Kind ].ContainsKey( info.Step ) )
			{
			    achievementInfoList[info.Kind].Add(info.Step, info);
			}
            ++cnt;
        }

        NDebug.Log("pvp_achievement Count = {0}", cnt);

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

	public Dictionary< byte, NrPvPAchievementInfo >	Get( int kind )
	{
		// Returns the stored inner dictionary itself, or null for an unknown kind.
		if ( !achievementInfoList.ContainsKey( kind ) )
		{
			return null ;
		}
		
		return achievementInfoList[ kind ] ;
	}

    //전체 업적 리스트
	public	Dictionary< int, Dictionary< byte, NrPvPAchievementInfo > >	GetList() { return achievementInfoList ; }

	public NrPvPAchievementInfo Get( int kind, byte step )
	{
		// Both levels are checked before indexing, so an unknown kind or step returns null instead
		// of throwing KeyNotFoundException.
		if ( !achievementInfoList.ContainsKey( kind ) )
		{
			return null ;
		}
		if ( !achievementInfoList[ kind ].ContainsKey( step ) )
		{
			return null ;
		}
		
		return achievementInfoList[ kind ][ step ] ;
	}
}
