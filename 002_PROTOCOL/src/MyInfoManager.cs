using UnityEngine;
using System.Collections.Generic;
using Simulator;
using BaseTable;
using PROTOCOL;
using PROTOCOL.GAME;

/// <summary>
/// Caches the level and experience of each unit the player owns, keyed by kind, with a separate map
/// for generals.
/// </summary>
public class MyInfoManager : NrTSingleton<MyInfoManager>
{
    // UI용 타입, 무장,병사,건물
    public enum eLevelUpGrid : int
    {
        General = 0,
        Soldier,
        Building,
        // The PvP unit types (TablePvpUnitBasicInfo.eUnitType) of the buildings: the defence
        // towers and the other buildings.
        Building_AD = (int)TablePvpUnitBasicInfo.eUnitType.UT_DEFENCETOWER,
        Building_BG = (int)TablePvpUnitBasicInfo.eUnitType.UT_BUILDING,
    }
	
	private MyInfoManager()
	{
	}
	
	Dictionary<int, PVP_REINFORCEMENT_INFO> InfoList = new Dictionary<int, PVP_REINFORCEMENT_INFO>();

	// 무장
	Dictionary<int, PVP_REINFORCEMENT_INFO> GeneralInfoList = new Dictionary<int, PVP_REINFORCEMENT_INFO>();

	public void Init()
	{

	}

	public void Update()
	{

	}
	
	// 유저가 보유하고 있는 유닛 정보를 셋팅한다. KIND , LEVEL , EXP
	public void SetInfo( PVP_REINFORCEMENT_INFO info )
	{
		// 해당레벨의 최대 경험치도 올바르지 않고, 
		// 최대레벨인 경우에 음수가 들어옴
		// 레벨은 근본적으로 잘못 넘어올수 있음
		int MAX_LEVEL = NrTSingleton<TableUnitInfo>.Instance.GetMaxLevel(info.Kind, NrUnitInfoType.SIEGE);
		// Levels at or above the max are clamped and their experience set to 0, which also covers
		// the negative experience sent at max level.
		if( info.Level >= MAX_LEVEL )
		{
			info.Level = MAX_LEVEL;
			info.Exp = 0;
		}

		// A later entry for the same kind replaces the earlier one. Both maps share the same
		// object.
		if( InfoList.ContainsKey( info.Kind ) == false )
		{
			InfoList.Add( info.Kind , info );
		}
		else
		{
			InfoList[info.Kind] = info;
		}

		SetGeneraInfo(info);
	}
	
	public PVP_REINFORCEMENT_INFO GetInfo( int _kind )
	{
		if( InfoList.ContainsKey( _kind ) == true )
		{
			return InfoList[_kind];
		}

		// 보유하고 있지 않은 무장은 제일 낮은 레벨로 설정한다
		NrUnitInfo _info = NrTSingleton<TableUnitInfo>.Instance.Get( _kind , NrUnitInfoType.SIEGE );
		
		if( _info == null )
			return null;
	
		PVP_REINFORCEMENT_INFO info = new PVP_REINFORCEMENT_INFO();
		info.Kind = _kind;
		info.Level = 1;
		info.Exp = 0;

		return info;
	}

	public Dictionary<int, PVP_REINFORCEMENT_INFO> GetInfoList()
	{
		return InfoList;
	}

	// 무장 정보를 셋팅한다.
	public void SetGeneraInfo( PVP_REINFORCEMENT_INFO info )
	{
		// Non-general kinds are only kept in InfoList.
		if (GameDef.IsGeneral(info.Kind) == false) return;

		if( GeneralInfoList.ContainsKey( info.Kind ) == false )
		{
			GeneralInfoList.Add( info.Kind , info );
		}
		else
		{
			GeneralInfoList[info.Kind] = info;
		}
	}

	// 무장 정보를 얻는다.
	public PVP_REINFORCEMENT_INFO GetGeneralInfo( int _kind )
	{
		if( GeneralInfoList.ContainsKey( _kind ) == true )
		{
			return GeneralInfoList[_kind];
		}
		
		return null;
	}

	// 보유한 무장 리스트
	public Dictionary<int, PVP_REINFORCEMENT_INFO> GetGeneralInfoList()
	{
		return GeneralInfoList;
	}
	
	public Dictionary<int, PVP_REINFORCEMENT_INFO>.KeyCollection GetGeneralInfoKindList()
	{
		return GeneralInfoList.Keys;
	}
	
	/// <summary>
	/// 무장정보 요청.
	/// </summary>
	public void Send_GS_PVP_REINFORCEMENT_GET_REQ()
	{
		GS_PVP_REINFORCEMENT_GET_REQ sendInfo = new GS_PVP_REINFORCEMENT_GET_REQ();
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_REINFORCEMENT_GET_REQ, sendInfo);

		return;
	}

	public void Clear()
	{
		InfoList.Clear();
		GeneralInfoList.Clear();
	}

}
