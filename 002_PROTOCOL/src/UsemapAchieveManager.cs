/*
 * Tracks per-usemap progress in four dictionaries keyed by usemap kind: view-complete flags, the
 * latest achieve packet, and per-reward-type claim flags for mission rewards and for normal
 * rewards. An achievement check combines the stored packet with the TableUsemapControl row. Each
 * of the three reward slots names which packet field to read, a threshold and a comparison
 * direction. Set_UsemapView_Data must seed the view dictionary before Set_View_Complete or
 * Compare_View_Complete can record anything, because both ignore unknown kinds.
 * Is_Exist_Achieve_Complete scans every table entry for slots that are achieved but not yet
 * claimed.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;

// USEMAP_ACHIEVE_INFO와 비슷하지만, 
// GAME_SERVER에서 보낸 '패킷', '정보'와 PROTOCOL_GS 에서 물려받은 정보, 그리고 로컬에 있는 Table 정보까지 
// 모두 조합해서 유저한테 보여줄 데이터



public class UsemapAchieveManager : NrTSingleton<UsemapAchieveManager>
{
    // 유즈맵 보기 완료 여부
    // Key, Value
    Dictionary<int, bool> dic_UsemapViewData = new Dictionary<int, bool>();

    // 유즈맵 달성 정보
    // Key, Value
    Dictionary<int, PVP_USEMAP_ACHIEVE_INFO> dic_AchieveData = new Dictionary<int, PVP_USEMAP_ACHIEVE_INFO>();

	// key : byUsemapKind, Value - key : rewardtype, value : complete
    // 유저가 유즈맵 미션 달성 시 물품을 지급받았는지 여부
    Dictionary<int, Dictionary<byte, bool>> dic_UsemapRewardData = new Dictionary<int, Dictionary<byte, bool>>();

    // 유저가 유즈맵 미션 이외의 일반 보상을 수령했는지 여부
    Dictionary<int, Dictionary<byte, bool>> dic_NormalRewardData = new Dictionary<int, Dictionary<byte, bool>>();


    UsemapAchieveManager()
	{
	}

    public bool Initialize()
    {
        return true;
    }

    /// <summary>
    /// Inserts or overwrites one flag and creates the inner dictionary on first use. Only a byte of
    /// exactly 1 counts as complete; 0, 2 or 255 are all stored as false.
    /// </summary>
    public void Set_UsemapReward_Data( int a_nUsemapKind, byte a_byRewardType, byte a_byIsComplete )
    {
        bool bIsComplete = a_byIsComplete == 1 ? true : false;

        if (dic_UsemapRewardData.ContainsKey(a_nUsemapKind) == true)
        {
            if (dic_UsemapRewardData[a_nUsemapKind].ContainsKey(a_byRewardType) == false)
            {
                dic_UsemapRewardData[a_nUsemapKind].Add(a_byRewardType, bIsComplete);
            }
            else
            {
                dic_UsemapRewardData[a_nUsemapKind][a_byRewardType] = bIsComplete;
            }
        }
        else
        {
            Dictionary<byte, bool> dic_RewardData_add = new Dictionary<byte, bool>();
            dic_RewardData_add.Add(a_byRewardType, bIsComplete);
            dic_UsemapRewardData.Add(a_nUsemapKind, dic_RewardData_add);
        }
    }

    /// <summary>
    /// Same insert-or-overwrite rule as the mission rewards, kept separately. Is_Complete_Reward
    /// and Get_Complete_Count read only the mission dictionary.
    /// </summary>
    public void Set_NormalReward_Data( int a_nUsemapKind, byte a_byRewardType, byte a_byIsComplete )
    {
        bool bIsComplete = a_byIsComplete == 1 ? true : false;

        if( dic_NormalRewardData.ContainsKey( a_nUsemapKind ) == true )
        {
            if( dic_NormalRewardData[ a_nUsemapKind ].ContainsKey( a_byRewardType ) == false )
            {
                dic_NormalRewardData[ a_nUsemapKind ].Add( a_byRewardType, bIsComplete );
            }
            else
            {
                dic_NormalRewardData[ a_nUsemapKind ][ a_byRewardType ] = bIsComplete;
            }
        }
        else
        {
            Dictionary<byte, bool> dic_RewardData_add = new Dictionary<byte, bool>();

            dic_RewardData_add.Add( a_byRewardType, bIsComplete );

            dic_NormalRewardData.Add( a_nUsemapKind, dic_RewardData_add );
        }
    }

    /// <summary>
    /// False for an unknown kind or reward type; otherwise the stored flag.
    /// </summary>
    public bool Is_Complete_Reward( int a_nUsemapKind, byte a_byRewardType )
    {
        if( dic_UsemapRewardData.ContainsKey( a_nUsemapKind ) == false )
        {
            return false;
        }
        else
        {
            if( dic_UsemapRewardData[ a_nUsemapKind ].ContainsKey( a_byRewardType ) == false )
            {
                return false;
            }

            return dic_UsemapRewardData[ a_nUsemapKind ][ a_byRewardType ]; //if complete, return true
        }
    }

    /// <summary>
    /// Counts true entries only. For example, {0:true, 1:false, 2:true} gives 2, and an unknown
    /// kind gives 0.
    /// </summary>
    public int Get_Complete_Count( int a_nUsemapKind )
    {
        if( dic_UsemapRewardData.ContainsKey( a_nUsemapKind ) == false )
        {
            return 0;
        }
        else
        {
            int nCompleteCount = 0;
            foreach( KeyValuePair< byte, bool > kValue in dic_UsemapRewardData[ a_nUsemapKind ] )
            {
                if( kValue.Value == true )
                {
                    nCompleteCount++;
                }
            }

            return nCompleteCount;
        }
    }

    public int Get_AchieveCount( int UsemapKind )
    {
        int nCompleteCount = 0;

        // Checks the three reward slots, 0 to 2.
        for( int i = 0; i < 3; ++i )
        {
            if( Is_Complete_Achieve( UsemapKind, i ) == true )
            {
                nCompleteCount++;
            }
        }
        return nCompleteCount;
    }

    //해당 달성도를 완료했는지 여부.
    public bool Is_Complete_Achieve( int a_nUsemapKind, int a_nRewardIndex )
    {
        if( dic_AchieveData.ContainsKey( a_nUsemapKind ) == false )
        {
            return false;
        }

        // Indexes above 2 return false; callers pass slot indexes 0 to 2.
        if( a_nRewardIndex > 2 )
        {
            return false;
        }

        var Data = NrTSingleton<TableUsemapControl>.Instance.Get( a_nUsemapKind );
        if( null == Data )
        {
            return false;
        }

		// reward_UsemapValue_Idx maps the slot to a field code that Get_RewardValue resolves (26
		// to 30).
		int nValue = Get_RewardValue(a_nUsemapKind, Data.reward_UsemapValue_Idx[a_nRewardIndex]);

        // reward_Quantity selects the comparison: 0 means at most the threshold and 1 means at
        // least it, while any other value never completes. For example, with quantity 1 and
        // threshold 5, a value of 7 completes; with quantity 0, the same value does not.
        if( Data.reward_Quantity[ a_nRewardIndex ] == 0 ) //이하이면 조건 충족
        {
            if( nValue <= Data.reward_Value[a_nRewardIndex] )
            {
                return true;
            }
        }
        else if( Data.reward_Quantity[ a_nRewardIndex ] == 1 ) //이상이면 조건 충족
        {
            if( nValue >= Data.reward_Value[a_nRewardIndex] )
            {
                return true;
            }
        }
        return false;
    }

    
    //현재 유저가 '완료된 유즈맵'에서 아직 보상을 받지 않은 항목들이 있는지 여부.
    public bool Is_Exist_Achieve_Complete()
    {
        int nCount = 0;

        var list = NrTSingleton<TableUsemapControl>.Instance.GetList();

        foreach( var item in list )
        {
			//Tutorial UI Open setting Check
			for( int i = 0; i < 3; ++i )
            {
				// None of the checks before the final test depend on i, so a missing map row or a
				// tutorial gate skips all three slots of that kind. The row is looked up at the
				// kind plus 1000000.
				NrPvpMapInfo MapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get( item.kind + 1000000 );

				if( null == MapInfo )
				{
					NDebug.LogWarning( "NrPvpMapInfo is null - kind {0}", item.kind + 1000000 );
					continue;
				}
				
				if( NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI( MapInfo.open_tutorial_kind, false ) == true )
					continue;
				
				if( NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI( MapInfo.close_tutorial_kind, true ) == true )
					continue;
					
				// The mission reward type byte is the slot index itself, so slot i is claimed when
				// reward type i is flagged complete.
				if( Is_Complete_Achieve( item.kind, i ) == true && Is_Complete_Reward( item.kind, (byte)i ) == false )
					nCount++;
            }
		}

		NDebug.Log("complete Usemap count : {0}", nCount);

		if (nCount > 0)
			return true;

        return false;
    }

    /// <summary>
    /// Uses the same guards as Is_Complete_Achieve. Every failure returns 0, which cannot be told
    /// apart from real zero progress.
    /// </summary>
    public int Get_CurrentAchieve_Value( int a_nUsemapKind, int a_nRewardIndex )
    {
        if( dic_AchieveData.ContainsKey( a_nUsemapKind ) == false )
        {
            return 0;
        }

        if( a_nRewardIndex > 2 )
        {
            return 0;
        }

        var Data = NrTSingleton<TableUsemapControl>.Instance.Get( a_nUsemapKind );
        if( null == Data )
        {
            return 0;
        }

        return Get_RewardValue( a_nUsemapKind, Data.reward_UsemapValue_Idx[ a_nRewardIndex ] );
    }

    // 보상 인덱스에 해당하는 달성 값을 반환함.
    private int Get_RewardValue( int a_nUsemapKind, int a_nRewardIndex )
    {
        if( dic_AchieveData.ContainsKey( a_nUsemapKind ) == false )
        {
            return 0;
        }

        // Field codes outside 26 to 30 leave Value at 0.
        int Value = 0;
       if( a_nRewardIndex == 26 )
        {
            Value = dic_AchieveData[ a_nUsemapKind ].i32AcheiveData1;
        }
        else if( a_nRewardIndex == 27 )
        {
            Value = dic_AchieveData[ a_nUsemapKind ].i32AcheiveData2;
        }
        else if( a_nRewardIndex == 28 )
        {
            Value = dic_AchieveData[ a_nUsemapKind ].i32AcheiveData3;
        }
        else if( a_nRewardIndex == 29 )
        {
            Value = dic_AchieveData[ a_nUsemapKind ].i32PlayCount;
        }
        else if( a_nRewardIndex == 30 )
        {
            Value = dic_AchieveData[ a_nUsemapKind ].i32CompleteCount;
        }

        return Value;
    }

    //유저에게 보여지는 각 리스트의 유즈맵 Key를 등록한다.
    public void Set_UsemapView_Data()
    {
        // Adds every table kind as not viewed. Add_UsemapView_Data keeps existing entries, so
        // calling this again does not clear completed flags.
        List<int> KindList = NrTSingleton<TableUsemapControl>.Instance.GetKindList();

        foreach( var item in KindList )
        {
            Add_UsemapView_Data( item );
        }

        NDebug.Log("SetUsemapView_Data");
    }

    //각 유즈맵 컨트롤 Key값을 만들고 View 완료된 적이 없다고 추가.
    public void Add_UsemapView_Data( int a_nUsemapKind )
    {
        if( dic_UsemapViewData.ContainsKey( a_nUsemapKind ) == true )
        {
            return;
        }

        dic_UsemapViewData.Add( a_nUsemapKind, false );
    }

    //View를 완료했었는지 여부
    public bool Is_Complete_View( int a_nUsemapKind )
    {
		// An unknown kind logs an error and counts as not viewed.
		if( dic_UsemapViewData.ContainsKey( a_nUsemapKind ) == false )
		{
			NDebug.LogError( "Not found key" );
			return false;
		}

        return dic_UsemapViewData[ a_nUsemapKind ];
    }

    //View를 완료했음을 표시한다.
    public void Set_View_Complete( int a_nUsemapKind, int a_nPlayCount )
    {
        if( dic_UsemapViewData.ContainsKey( a_nUsemapKind ) == false )
        {
            return;
        }

        // A play count of 0 sets the flag back to false; any positive count sets it true.
        bool bIsComplete = a_nPlayCount > 0 ? true : false;
        dic_UsemapViewData[ a_nUsemapKind ] = bIsComplete;
    }

    /// <summary>
    /// Stores the whole packet per kind, so the latest packet replaces the previous one.
    /// </summary>
    public void Set_AcheiveData( PVP_USEMAP_ACHIEVE_INFO data )
    {
        if( dic_AchieveData.ContainsKey( data.i32UsemapKind ) == true )
        {
            dic_AchieveData[ data.i32UsemapKind ] = data;
        }
        else
        {
            dic_AchieveData.Add( data.i32UsemapKind, data );
        }
    }

    public int Get_CompleteCount( int a_nUsemapKind )
    {
        if( dic_AchieveData.ContainsKey( a_nUsemapKind ) == false )
        {
            // -1 marks an unknown kind, distinct from a real count of 0; Get_PlayCount uses the
            // same rule.
            return -1;
        }

        return dic_AchieveData[a_nUsemapKind].i32CompleteCount;
    }

    public int Get_PlayCount( int a_nUsemapKind )
    {
        if( dic_AchieveData.ContainsKey( a_nUsemapKind ) == false )
        {
            return -1;
        }

        return dic_AchieveData[a_nUsemapKind].i32PlayCount;
    }

    /// <summary>
    /// Derives each view flag from the stored play count. Only kinds already seeded by
    /// Set_UsemapView_Data are updated.
    /// </summary>
    public void Compare_View_Complete()
    {
        foreach( KeyValuePair< int, PVP_USEMAP_ACHIEVE_INFO > kInfo in dic_AchieveData )
        {
            Set_View_Complete( kInfo.Key, kInfo.Value.i32PlayCount );
        }
    }
}
