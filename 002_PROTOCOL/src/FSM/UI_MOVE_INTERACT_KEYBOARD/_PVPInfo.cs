using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void AcceptedDelegate();
public delegate void ButtnEventDelegate(string userData);
public delegate void CallBack_Ranking_Info(int page, List<CPVP_RankingInfo> list_Rankinginfo);
public delegate void CanceledDelegate();
public delegate void GotoCashshopDelegate();
public delegate void GuildSearchDelegate(string guildName);
public delegate void MovieFinishDelegate();

public interface GameHelpEvent
{
	float playTime { get; set; }
	
	string Title();
	string Comment();
	string CommnetView(List<GameLocation> locationList);
	
	GameHelpEvent Copy();
	
	void Action();
}

public delegate void allranking_userrankinginfo_delegate(int total_userranking_num, int page, AllRanking_UserRankingInfo[] user_ranking_info);

public delegate void battlefieldranking_rankinginfo_delegate(bool battlefield_closed, int page, int groupkind, List<BattleFieldRanking_RankingInfo> battlefieldranking_rankinginfo);

public delegate void friendranking_rankinginfo_delegate( int page, List<FriendRanking_RankingInfo> friendranking_rankinginfo ); 
public delegate void on_received_battlerecord_delegate( int total_battle_records_num, int page, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2> battle_records );
public delegate void on_received_pvp_battlerecord_delegate( int total_battle_records_num, int page, List<PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO> battle_records );
public delegate void on_received_pvp_guildbattle_bestmatch( List<PROTOCOL.COMMON.PVP_GUILDBATTLE_BESTMATCH_INFO> a_List_BestMatchInfo );
public delegate void on_received_pvp_guildbattle_history( List<PROTOCOL.COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> a_List_HistoryInfo );
public delegate void on_received_pvp_guildbattle_leagueinfo_deleagate( byte _e_GuildBattleState );
public delegate void on_received_pvp_guildbattle_today_result( PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_INFO[] a_ResultInfo, List<PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO> a_listData );
public delegate void on_received_pvp_leaguetable_delegate( int total_leaguetable_num, int page, List<PROTOCOL.COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> leaguetable_info );

public delegate void searchuser_userrankinginfo_delegate(int page, List<SearchUserRanking_RankingInfo> searchuserranking_rankinginfo);

namespace FSM.UI_MOVE_INTERACT_KEYBOARD
{
	/// <summary>
	/// The states cycle in declared order: original, moving to keyboard, keyboard visible, moving
	/// back, and then original again.
	/// </summary>
	public enum STATE
	{
		ORIGINAL_POSITION,						// 원본 위치
		MOVE_FROM_ORIGINAL_TO_KEYBOARD,			// 원본위치->키보드 위치로 이동
		KEYBARD_VISIBLE_POSITION,				// 키보드가 보이는 위치
		MOVE_FROM_KEYBOARD_TO_ORIGINAL,			// 키보드->원본위치로 이동
	}
}

/// <summary>
/// UT_MAX (3) counts the members and is not a real user type.
/// </summary>
public enum E_UserType
{
	UT_NONE = 0,
	UT_NORMAL,
	UT_OBSERVE,
	UT_MAX,
}

/// <summary>
/// Numbering starts at 1 (eBlue 1 through eObserve 5, eMax 6), so default(E_TeamType) matches no
/// member.
/// </summary>
public enum E_TeamType
{
	eBlue = 1,
	eGreen,
	eRed,
	ePurple,
	eObserve,
	eMax,
}

/// <summary>
/// Values are pinned to 1..3, and 0 matches no nation.
/// </summary>
public enum E_NationType
{
	eKoguryu	= 1,
	eBaekJe		= 2,
	eSilLa		= 3,
	// The first and the last of the three kingdoms, the range the ranking start dialog walks.
	E_SAMGUK	= eKoguryu,
	E_ONODE		= eSilLa,
}

/// <summary>
/// eOptionEnd (3) is the option count, not an option.
/// </summary>
public enum OPTION_VALUE
{
	eOption1 = 0,
	eOption2,
	eOption3,
	eOptionEnd,
}

//화살표를 그려줄 타입
public enum E_RoomChageType
{
	/// <summary>
	/// Numbering starts at 1, ending with eChangeSlot at 9.
	/// </summary>
	eGeneral = 1,
	eTeam,
	eSlotClose, //닫는다(비우기)
	eSlotOpen, //연다(채우기)
	eNpc,
	eUser,
	eReady,
	eMapChage,
	eChangeSlot,
};

public enum E_PlayerCountType
{	
	e1vs1 = 0,
	e2vs2 = 1,
	/// <summary>
	/// The five-slot room that random and guild matches are rebuilt into on the client.
	/// </summary>
	eFive = 2,
};

public enum E_RoomType
{
	ePublic	= 0,
	ePrivate,
};

public enum E_RoomStatus
{
	eWait = 0,
	eBattleStart,	
};

public enum eBuffType
{
	HP = 0,
	MAXHP,
	ATTACKPOWER,
	ATTACKSPEED,
	MOVESPEED,
	TEAMCHANGE,
	STUN,
	FREEZE,
	DEATH,
	SCALE,
	BLINK,
	ATTACKWEIGHT,
};

/// <summary>
/// Values run 0..12 in declared order, so inserting a member before OpenGate shifts every later
/// one. BattlesStart stays at 100 regardless.
/// </summary>
public enum eReplayHead
{
	Create = 0,
	Wait,
	Move,
	Attack,
	Jump,
	Heal,
	Healed,
	Die,
	Warp,
	Hit,
	Deceive,
	Stun,
	OpenGate,
	BattlesStart = 100,
};

public enum e_team
{
	e_Myteam = 0,
	e_OtherTeam = 1,
};

/// <summary>
/// Flags sit in bits 24 to 26 and never touch the low 24 bits. For example, FlipX | Rot90 =
/// 0x05000000.
/// </summary>
[System.Flags]
public enum tk2dTileFlags
{
	None	= 0,
	FlipX	= 0x01000000,
	FlipY	= 0x02000000,
	Rot90	= 0x04000000,
};

namespace WELVIVIK
{
	/// <summary>
	/// ETC is -1 and AUSTRIA is 0, running alphabetically to USA at 22, with THAILAND appended at
	/// 23. Inserting a country mid-list renumbers every later one.
	/// </summary>
	public enum NPCountry {
		ETC = -1,
		AUSTRIA,		//오스트리아
		AUSTRALIA,		//호주
		BRAZIL,			//브라질
		CANADA,			//캐나다
		CHINA,			//중국
		FRANCE,			//프랑스
		GERMANY,		//독일
		HONGKONG,		//홍콩
		INDIA,			//인도
		ITALY,			//이탈리아
		JAPAN,			//일본
		KOREA,			//대한민국
		MEXICO,			//멕시코
		NETHERLANDS,	//네덜란드
		RUSSIA,			//러시아
		SINGAPORE,		//싱가폴
		SPAIN,			//스페인
		SWEDEN,			//스웨덴
		SWITZERLAND,	//스위스
		TAIWAN,			//대만
		TURKEY,			//터키
		UNITEDKINGDOM,	//영국
		USA,			//미국
		THAILAND        //태국
	};
	
	public interface INPListener : INPListenerType{
		/// <summary>
		/// Result的回调函数, 立即调用
		/// </summary>
		/// <param name="npResult"></param>
		void OnResult(NPResult npResult);
	}		
	
	public interface INPBannerListener : INPListenerType{
		/// <summary>
		/// 랜딩페이지랑 관련된 정보
		/// </summary>
		/// <param name="landInfo"></param>
		void OnBannerClick(string landInfo);

		/// <summary>
		/// 무조건 호출(아마도...)
		/// </summary>
		/// <param name="npResult"></param>
		void OnBannerFailed(NPResult npResult);
		
		/// <summary>
		/// 베너해제
		/// </summary>
		void OnBannerDismiss();
	}

	public interface INPPlateListener : INPListenerType{
		void OnClickUserButton(System.String meta);
	}
	
	public interface INPRecvNotificationListener : INPListenerType{
		void OnRecvNotification(SimpleJSON.JSONNode recvNotification);
	}

	public interface INPOnCloseListener : INPListenerType{
		void OnClose(NPCloseResult npResult);
	}

	public interface INPEndingBannerListener : INPListenerType{

		/// <summary>
		/// 랜딩페이지랑 관련된 정보
		/// </summary>
		/// <param name="landInfo"></param>
		void OnEndingBannerClick(string landInfo);
		
		/// <summary>
		/// 무조건 호출(아마도...)
		/// </summary>
		/// <param name="npResult"></param>
		void OnEndingBannerFailed(NPResult npResult);
		
		/// <summary>
		/// 베너해제
		/// </summary>
		void OnEndingBannerDismiss();
		
		/// <summary>
		/// 게임종료 콜백
		/// </summary>
		void OnEndingBannerExit();
	}
}
