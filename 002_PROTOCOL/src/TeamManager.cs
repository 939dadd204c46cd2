/*
 * Groups the battle room's players into teams and supplies team IDs, localized team names and
 * observe-mode colors by team and player position. Instance builds the static color table first,
 * and Initialize fills the team map from SimBattleStage.battleRoom. Lookups by team index walk the
 * map in the dictionary's enumeration order and count each distinct teamID, so index 0 is the
 * first team met, not team ID 0. Team 5 and uid -1 players stay out of the map, and the per-player
 * color methods give them black or slot 0.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;
using Simulator;
using BaseTable;

public class TeamManager : MonoBehaviour
{
    ///////////////////////////////////////////////////////////////////////
    public const int TEAM_HAVE_MAX_PLAYER = 2;
    public const int PLAYER_HAVE_MAX_GENERAL = 3;
    public const int BUILDING_UPGRADE_MAX_CNT = 5;
    public const int GENERAL_UNIT_MAX_CNT = 5;

    public const int TEAM_COLOR_CNT = 4;

    static private TeamManager Inst;
    ///////////////////////////////////////////////////////////////////////

    //for observe mode
    public const int MULTI_TEAM_PLAYER_CNT = 2;
    public const int MULTI_TEAM_TEAM_CNT = 1;

    private static string RootGameObjectName = "@TeamManager";
    private static GameObject RootGameObject = null;


    /// <summary>
    /// Indexed as [color type, slot]. Row i holds table colors for eColorType i, and columns 0 to 3
    /// hold blue, sky blue, red and orange.
    /// </summary>
    static Color[,]      m_ObserveColor = new Color[(int)TEAM_COLOR_CNT, (int)TEAM_COLOR_CNT];     //Client 전역으로 사용하기 위해 static 사용


    /// <summary>
    /// Keyed by teamID; each list keeps that team's players in the order InitTeamPlayerList added
    /// them.
    /// </summary>
    Dictionary<long, List<BattlePlayer>> m_TeamPlayerList = new Dictionary<long, List<BattlePlayer>>();

    /// <summary>
    /// InGameManager의 Instance와 비슷한 녀석이라 보면 되겠습니다.
    /// 이렇게 만들어 놓으면 처음 사용하는 값이 다른곳에서 Create되는 등의 일이 일어나지 않음
    /// </summary>
    public static TeamManager Instance
    {
        get
        {
            if (Inst == null)
            {
                RootGameObject = new GameObject(RootGameObjectName);
                Inst = RootGameObject.AddComponent<TeamManager>();
                // Colors are filled before returning, so the first caller already sees them.
                // DontDestroyOnLoad keeps the object across scene loads until Release.
                InitializeColor();
                DontDestroyOnLoad(RootGameObject);
            }
            return Inst;
        }
    }

    //관전모드 색상 초기화
    public static void InitializeColor()
    {
        BaseTable.TableColorInfo.eColorName eColorName = TableColorInfo.eColorName.CN_BLUE;

        for ( int i = 0; i < (int)TEAM_COLOR_CNT; i++ )
        {
            for ( int j = 0; j < (int)TEAM_COLOR_CNT; j++ )
            {
                switch ( j )
                {
                    case 0: eColorName = TableColorInfo.eColorName.CN_BLUE; break;
                    case 1: eColorName = TableColorInfo.eColorName.CN_SKYBLUE; break;
                    case 2: eColorName = TableColorInfo.eColorName.CN_RED; break;
                    case 3: eColorName = TableColorInfo.eColorName.CN_ORANGE; break;

                }

                // The cast (TableColorInfo.eColorType)i takes color types 0 to 3, and every call
                // rebuilds all 16 entries.
                NrColorInfo.tColorInfo ColorInfo = NrTSingleton<TableColorInfo>.Instance.GetColor((TableColorInfo.eColorType)i, (int)eColorName);
                m_ObserveColor[i, j] = new Color(ColorInfo.R, ColorInfo.G, ColorInfo.B, ColorInfo.A);
            }
        }
        NDebug.Log("TeamManager :  InitializeColor");
    }

    public void Initialize()
    {
        
        
        // Reads the battle room once; later changes to the room reach the map only when this runs
        // again.
        InitTeamPlayerList();

    }

    public void Release()
    {
        // After the destroy, Unity's == null test on Inst is true, so the next Instance access
        // builds a fresh manager with an empty team map.
        Destroy(RootGameObject);
    }

    /// <summary>
    /// Counts a new team each time the teamID changes while walking the lists, skipping teamID 0
    /// and 6 or above. For example, lists for team 2 then team 1 give index 0 → 2, index 1 → 1 and
    /// index 2 → -1. An empty map also gives -1.
    /// </summary>
    public int GetTeamID(int iTeamIdx)
    {
        int iTeamId = 0;
        int iTeamPlayerIdx = 0;
        Dictionary<long, List<BattlePlayer>> TeamPlayerList = GetTeamPlayerList();
        if (TeamPlayerList.Count == 0)
            return -1;

        foreach (List<BattlePlayer> value in TeamPlayerList.Values )
        {
            for (int i = 0; i< value.Count; i++ )
            {
                if (value[i].teamID == 0 || value[i].teamID >= 6)
                    continue;

                if (iTeamId != value[i].teamID)
                {
                    iTeamId = value[i].teamID;
                    if (iTeamPlayerIdx == iTeamIdx)
                        return iTeamId;
                    ++iTeamPlayerIdx;
                }
            }

        }
        return -1;

    }

    public string GetTeamName_ID(int iTeamID)
    {
        // Team IDs 1 to 4 pick interface text keys 1628 to 1631; any other ID leaves the key at 0
        // and returns whatever the text manager gives for it.
        int nTextKey = 0;
        switch (iTeamID)
        {
            case 1: nTextKey = 1628; break;
            case 2: nTextKey = 1629; break;
            case 3: nTextKey = 1630; break;
            case 4: nTextKey = 1631; break;
        }

        return NTextManager.Instance.GetText("interface",nTextKey);
    }
    public string GetTeamName_IDX(int iTeamIdx)
    {
        int nTextKey = 0;
        int iTeamID = 0;
        // A team index out of range yields -1 here, which falls through to text key 0.
        iTeamID = GetTeamID(iTeamIdx);
        switch (iTeamID)
        {
            case 1: nTextKey = 1628; break;
            case 2: nTextKey = 1629; break;
            case 3: nTextKey = 1630; break;
            case 4: nTextKey = 1631; break;
        }

        return NTextManager.Instance.GetText("interface", nTextKey);
    }

    public List<BattlePlayer> GetTeamPlayerList(int iTeamIdx)
    {
        List<BattlePlayer> TeamIdxList = new List<BattlePlayer>();
        // Builds a new list from every stored list whose players match the team ID found for this
        // index, so changing the result leaves the map untouched.
        int iTeamId = GetTeamID(iTeamIdx);
        Dictionary<long, List<BattlePlayer>> TeamPlayerList = GetTeamPlayerList();
        if (TeamPlayerList.Count == 0)
            return TeamIdxList;

        foreach (List<BattlePlayer> value in TeamPlayerList.Values)
        {
            for (int i = 0; i < value.Count; i++)
            {
                if (iTeamId == value[i].teamID )
                {
                    TeamIdxList.Add(value[i]);

                }
            }

        }
        return TeamIdxList;

    }

    // (# 팀 : ID) 식별자(게임상 값), (# 팀 : Index) 순서
    private void SetTeamPlayerList(long i64TeamID, BattlePlayer player)
    {
        if (m_TeamPlayerList.ContainsKey(player.teamID))
        {
            m_TeamPlayerList[player.teamID].Add(player);
        }
        else
        {
            List<BattlePlayer> newList = new List<BattlePlayer>();
            newList.Add(player);
            m_TeamPlayerList.Add(player.teamID, newList);
        }
    }


    private void InitTeamPlayerList()
    {
        // The (object) cast compares the plain reference and bypasses any overloaded ==; with no
        // battle room the map stays as it was.
        if ( (object)SimBattleStage.battleRoom == null )
            return;

        Dictionary<long, BattlePlayer> playerDic = SimBattleStage.battleRoom.GetPlayerDic();

        //Dictionary 정렬을 위한 과정 ( sim의 sort 시간을 게임상으로 가져오는것 )
        List<Simulator.BattlePlayer> itemList = new List<Simulator.BattlePlayer>();
        foreach (Simulator.BattlePlayer value in playerDic.Values)
        {
            itemList.Add(value);
        }

        // The sort by userNum runs after the team sort, and List.Sort is not stable. The final
        // order is therefore by userNum, and players with equal userNums keep no guaranteed team
        // order.
        itemList.Sort(TeamSort);
        itemList.Sort(
            (Simulator.BattlePlayer temp, Simulator.BattlePlayer dest) =>
        {
            return temp.userNum.CompareTo(dest.userNum);
        }
        );

        // ♣♣♣♣♣ itemList 정렬의 순서가 만약 : user -> cpu -> obstacle, 인경우
        // SetTeamPlayerList()의 if()에 따른 Sorting과 팀의 총 Count는 변경되지 않습니다.

        List<Simulator.BattlePlayer> userPlayerList = GetUserPlayerList(itemList);
        List<Simulator.BattlePlayer> CpuPlayerList = GetCPUPlayerList(itemList);
        //Obstacle 리스트는 Team 생성에 필요가 없습니다. ( 언제든지 바로 추가가 가능하기 때문 )

		for ( int ii = 0; ii < CpuPlayerList.Count; ii++ )
		{
			userPlayerList.Add( CpuPlayerList[ii] );
		}

        for ( int i = 0; i< userPlayerList.Count; i++)
        {
            if (userPlayerList[i].teamID == 5)      //Over팀 제외
                continue;
            if ( userPlayerList[i].uid == (-1) )    //OverObstacle팀 제외
                    continue;
           

            SetTeamPlayerList(userPlayerList[i].teamID, userPlayerList[i]);
        }
    }
    private int TeamSort(BattlePlayer Temp, BattlePlayer Dest)
    {
        int iTemp = Temp.teamID;
        int iDest = Dest.teamID;

        if (iTemp < iDest) return -1;
        else if (iTemp == iDest) return 0;
        else return 1;
    }

    /// <summary>
    /// Returns the live map, not a copy, so a caller that changes it changes what every lookup
    /// sees.
    /// </summary>
    public Dictionary<long, List<BattlePlayer>> GetTeamPlayerList()
    {
        return m_TeamPlayerList;
    }

    //User만 걸러서 List에 넣기
    private List<BattlePlayer> GetUserPlayerList(List<Simulator.BattlePlayer> BattlePlayerList)
    {
        List<BattlePlayer> UserPlayerList = new List<BattlePlayer>();
        for (int i = 0; i < BattlePlayerList.Count; i++)
        {
            if (BattlePlayerList[i].uid > 0)
                UserPlayerList.Add(BattlePlayerList[i]);

        }

        return UserPlayerList;
    }

    //CPU만 걸러서 List에 넣기
    private List<BattlePlayer> GetCPUPlayerList(List<Simulator.BattlePlayer> BattlePlayerList)
    {
        List<BattlePlayer> CPUPlayerList = new List<BattlePlayer>();

        for (int i = 0; i < BattlePlayerList.Count; i++)
        {
            if (BattlePlayerList[i].uid != (-1))
            {
                if (BattlePlayerList[i].uid < 0)
                    CPUPlayerList.Add(BattlePlayerList[i]);
            }
        }
        return CPUPlayerList;
    }

    /// <summary>
    /// Counts players of the team found for iTeamIdx across all lists and returns the iPlayerIdx-th
    /// one, or null when that team or position does not exist.
    /// </summary>
    public BattlePlayer GetTeamPlayer(int iTeamIdx, int iPlayerIdx)
    {
        int iTeamId = GetTeamID(iTeamIdx);

        int TeamIdx = 0;
        Dictionary<long, List<BattlePlayer>> TeamPlayerList = GetTeamPlayerList();


        foreach (List<BattlePlayer> value in TeamPlayerList.Values)
        {
            for (int i = 0; i < value.Count; i++)
            {
                if (iTeamId == value[i].teamID)
                {
                    if (TeamIdx == iPlayerIdx)
                        return value[i];
                    ++TeamIdx;
                }
            }

        }

        return null;

    }

    /// <summary>
    /// Gives the position of the list holding this player, counting every key. GetTeamID skips
    /// teamID 0 and 6 or above, so the two indexes line up only when no such teams are stored.
    /// </summary>
    private int GetTeamIdx(BattlePlayer OwnerPlayer)
    {
        int iTeamIdx = 0;

        Dictionary<long, List<BattlePlayer>> TeamPlayerList = GetTeamPlayerList();
        foreach (KeyValuePair<long, List<BattlePlayer>> player in TeamPlayerList)
        {
            for (int i = 0; i < player.Value.Count; i++)
            {
                if (player.Value[i] == OwnerPlayer)
                    return iTeamIdx;
            }
            ++iTeamIdx;
        }

        return -1;
    }

    /// <summary>
    /// Position inside the player's own team list, found through the teamID key; -1 if the team or
    /// player is absent.
    /// </summary>
    private int GetTeamPlayerIdx(BattlePlayer OwnerPlayer)
    {
        Dictionary<long, List<BattlePlayer>> TeamPlayerList = GetTeamPlayerList();
        if (TeamPlayerList.ContainsKey(OwnerPlayer.teamID))
        {
            List<BattlePlayer> OwnerPlayerList = TeamPlayerList[OwnerPlayer.teamID];
            for (int j = 0; j < OwnerPlayerList.Count; j++)
            {
                if (OwnerPlayerList[j] == OwnerPlayer)
                    return j;
            }
        }

        return -1;
    }

    public Color GetTeamColor(BaseTable.TableColorInfo.eColorType Type, BattlePlayer OwnerPlayer)
    {
        Color ObColor = new Color(0.0f, 0.0f, 0.0f);

        // Null, team 5 and uid -1 players get opaque black. A player missing from the map gets
        // slot 0 through GetTeamColorIdx, and slot 4 or above stays black.
        if ( (object)OwnerPlayer == null || OwnerPlayer.teamID == 5 || OwnerPlayer.uid == (-1) )
        {
            return ObColor;
        }
        else
        {
            int iTeamColorIdx = GetTeamColorIdx(OwnerPlayer);
            if (iTeamColorIdx < TEAM_COLOR_CNT)
                ObColor = m_ObserveColor[(int)Type, iTeamColorIdx];
        }

        return ObColor;
    }

    public Color GetTeamColor(BaseTable.TableColorInfo.eColorType Type, int iTeamIdx, int iPlayerIdx)
    {
        // A slot past the 4-slot range gives opaque black; iPlayerIdx above 1 reuses another
        // team's slot.
        Color Val = new Color(0.0f, 0.0f, 0.0f);
        // For example, team index 1 with player 0 gives slot 2, and team index 1 with player 2
        // gives 4.
        if (iTeamIdx * 2 + iPlayerIdx < TEAM_COLOR_CNT)
            Val = m_ObserveColor[(int)Type, iTeamIdx * 2 + iPlayerIdx];
        return Val;
    }

    public int GetTeamColorIdx(BattlePlayer OwnerPlayer)
    {

        if ( (object)OwnerPlayer == null || OwnerPlayer.teamID == 5 || OwnerPlayer.uid == (-1) )
            return 0;

        int iTeamIdx = GetTeamIdx(OwnerPlayer);
        int iPlayerIdx = GetTeamPlayerIdx(OwnerPlayer);

        if (iTeamIdx == -1 || iPlayerIdx == -1)
            return 0;

        // Two slots per team: team index 0 maps to slots 0 and 1 for players 0 and 1, and team
        // index 1 with player 1 gives 3 (orange). A third team starts at slot 4, past the table.
        return iTeamIdx * 2 + iPlayerIdx;
    }

    public bool GetMultiTeam()
    {
        // Reports only the user's observe-mode flag; the team map is not consulted.
        return NrTSingleton<CUser>.Instance.IsObserveMode; 
    }
}
