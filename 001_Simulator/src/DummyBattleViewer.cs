/*
 * Satisfies the ISimBattleViewer contract with members whose bodies are all empty, so code driving
 * a battle through that interface gets no camera, sound, effect, UI, result or server call out of
 * it. Creator is the factory hook that hands out instances. The class holds no fields, so
 * instances share nothing and keep nothing between calls. Ref parameters come back exactly as the
 * caller passed them, and optional parameters keep their declared defaults without being read.
 */
using System.Collections.Generic;

using UnityEngine;

using static GameDef;
using Simulator;

// 더미 배틀 뷰어
public class DummyBattleViewer : ISimBattleViewer
{
	/// <summary>
	/// Returns a new instance on every call, typed as the interface; since the class is stateless,
	/// which instance a caller holds makes no difference.
	/// </summary>
	public static ISimBattleViewer Creator(){ return new DummyBattleViewer();}

	/// <summary>
	/// No work happens at battle start, so there is nothing to reset or undo between battles.
	/// </summary>
	public void    StartBattle(){}
	public void    BuildDropFail(Vector3 position){}
	/// <summary>
	/// All arguments are ignored, and uid is not checked, so any value, zero included, is accepted.
	/// </summary>
	public void    SetSystemNotifyMessage(int notifyKey, string paramMain, string paramSub, long uid) {}
	//2014.05.07  GUID 타입을 추가
	 public void    SetSystemMessage(string msg, eSYSTEM_MESSAGE_TYPE type, long time, long id = -1){}
	
	/// <summary>
	/// The team-scoped variants discard teamID along with the message, so no filtering by team
	/// happens.
	/// </summary>
	public void    SetSystemMessageForTeam(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID){}
	public void    SetSystemMessageForTeamUseParser(string msg, eSYSTEM_MESSAGE_TYPE type, long time, int teamID, string parsStr, string changeStr){}
	/// <summary>
	/// The two MakeInstantObject overloads differ only in passing a centre and look position;
	/// neither creates anything, so prefName is never looked up.
	/// </summary>
	public void    MakeInstantObject(string prefName, Vector3 position, float scale, float time){}
	public void    MakeInstantObject(string prefName, Vector3 makePos, Vector3 centerPos, Vector3 LookPos, float scale, float time){}
	public void MakeInstantObjectForEndPlay(string prefName, Vector3 position, float scale, float time, float endTime, short id){}
	public void MakeInstantObjectForEndPlayDirection(string prefName, Vector3 position, float scale, float time, float endTime, float direction, short id){}
	public void    MakeInstantObjectForEndPlayForce(string prefName, Vector3 position, float scale, float time, float endTime){}
	/// <summary>
	/// posX, posY and usePos are ignored along with the rest, so no UI path is resolved.
	/// </summary>
	public void MakeInstantObjectForUI(string prefName, string uiPath, long uid, float time, float endTime, float scale, float direction, float posX, float posY, bool usePos){}
	/// <summary>
	/// Removal by rectangle finds nothing, because none of the make methods above created an
	/// object.
	/// </summary>
	public void RemoveInstantObject(string prefName, float x, float y, float width, float height){}
	public void RemoveInstantObjectForUI(string prefName, long uid){}
	public void    MakeWeatherEffect(string prefName, Vector3 position, float scale, float time, float endTime){}
	public void    RemoveWeatherEffect(float endTime){}
	/// <summary>
	/// The end frame is dropped; no end-of-simulation signal leaves this viewer.
	/// </summary>
	public void SendEndSim(int endFrame){}
	/// <summary>
	/// Each SendResult method from here down discards its arguments, so the BattlePlayer is never
	/// read and null is tolerated.
	/// </summary>
	public void    SendResultNormalBattle(BattlePlayer defenseplayer,float EndTimeElapsed) {}
	public void    SendResultConquest(BattlePlayer defenseplayer, float EndTimeElapsed){}
	public void	   SendResultSiegeGuildBattle(BattlePlayer defenseplayer,float EndTimeElapsed){}
	public void	   SendResultPvpBattle(bool is1stPlayer){}
	public void	   SendResultQuestBattle(){}
	public void	   SendResult_CampainBattle(){}
	public void	SendResult_Usemap() {}
	public void    QuestBattleComplete(){}
	/// <summary>
	/// Both QuestBattleComplete overloads are empty, so passing iswin changes nothing.
	/// </summary>
	public void    QuestBattleComplete(bool iswin){}
	
	//2013.12.22 게릴라 소환 팝업 조건 수정
	public void    SendBeaconUnitDeploy(long beaconid){}
	
	
	/// <summary>
	/// None of the audio methods play anything; randompitch defaults to true but is never read.
	/// </summary>
	public void    PlayAudio(Vector3 targetPos, string audioName, long uid){}
	public void    PlayAudio2D(string audioName, bool randompitch = true){}
	public void    PlayAudio2D(string audioName, long uid, bool randompitch = true){}
	public void    PlayAudioBGM(string audioName, long uid){}
	public void    PlayAudioAMB(string audioName, long uid){}
	public void    PlayAudioDelayNpc(string audioName){}
	public void    RefillDropLimit(){}
	public void    SendPlunderRevengeUpdate() {}

	public void    ShowStartNormalBattle() {}
	public void    ShowStartGuildBattle(BattlePlayer Offense, BattlePlayer Defense) {}
	public void    SiegeGuildBattleTimeStartBattle() {}
	/// <summary>
	/// The sync call sends nothing and reads nothing from defenseplayer.
	/// </summary>
	public void    SendToServerBattleSync(BattlePlayer defenseplayer) {}

	public void    SendItemUse(long uid, int kind, int level, bool suppported){}
	public void    SetDisableClientControl(bool usable){}
	
	/// <summary>
	/// Camera set, move, height, area and shake calls return at once; overloads taking ownerID
	/// behave exactly like those without it.
	/// </summary>
	public void    SetCameraPos(Vector2 pos){}
	public void    SetCameraPos(Vector2 pos, long ownerID) {}
	public void    MoveCameraPos(Vector2 pos, float time){}
	public void    MoveCameraPos(Vector2 pos, long ownerID, float time){}
	//2013.11.28  동적 카메라 위치를 조정하는 기능 = 2차 동적 카메라 기능이라 부름
	public void    SetCameraHeight(float height, long ownerID){}
	//2014.03.07 임시 요새.
	public void    SetCameraArea(long uid, float x, float y, float width, float height){}
	public void    ShakeCamera(float radius, float time){}
	public void    ShakeCameraInMonitor(Vector2 pos, float radius, float time){}
	public void    SetEventBattleTime(float lefttime){}
	public void    SetEventUnitDrop(int _kind){}
	/// <summary>
	/// The body never assigns accrueCoin, so the caller gets back its own starting value, for
	/// example 0 stays 0.
	/// </summary>
	public void    GetAccrueCoin(ref int accrueCoin){}

	public void    ShowGeneralRemakeCoolTime(int Kind, float cooltime, long uid){}

	public void    MakeSideUIEffect(string pref, float lifeTime, float endTime, float sacle, int kind, short unit_id, long uid){}
	public void    MakeMagicUIEffect(string pref, float lifeTime, float endTime, float scale, short unit_id, long uid){}
	public void    ShowSkillCoolTime(int Kind, short unit_id, float cooltime, long uid){}
	public void    Show_Upgrade_CoolTime(int techkind, long uid, bool isShow){}
	public void    Show_PVP_BuildHeadup(long buildingID, float amount, long uid){}
	public void    Updte_PVP_DropLimit(long uid){}
	public void    Notify_OverResource() {}
	/// <summary>
	/// The ItemWorker is not stored, so offence items passed here are not kept.
	/// </summary>
	public void    SetOffenceItems(ItemWorker itw) {}

	public void    PlayBattleEndSound(int winTeamID){}
	public void    GameOverPlayer(long uid){}
	/// <summary>
	/// Visibility checks do no work, and SetElapsedTimeOnlyQuest below likewise leaves nonPlayTime
	/// untouched.
	/// </summary>
	public void    CheckShowUnit(){}
	public void    CheckShoweEffect(){}
	//2014.10.30 quest only NonPlayTime SetValue
	public void    SetElapsedTimeOnlyQuest(ref float nonPlayTime, float elapsedTime){}
	// 2015.02.11 보스 어그로 표시
	public void    ShowAggro(short id){}
	
//----------------------------------------------------------------------------------------------------------------------
	//! DBG 
//----------------------------------------------------------------------------------------------------------------------
	// DBG 맵 히든 모드. 
	public void    DbgMapHack(bool show){}
	//! DBG 퍼포먼스 로깅 남겨서 활용.
	public void    DbgFastMake(){}
	//! DBG
	public void    DbgInitPerformance(int maxCnt){}
	/// <summary>
	/// Performance checking, saving and ending need no prior DbgInitPerformance call and leave no
	/// log.
	/// </summary>
	public void    DbgCheckPerformance(){}
	public void    DbgSavePerformance(int sec){}
	public void    DbgEndPerformance(){}
	//! DBG
	public void    DbgPathFindCnt(int type){}

	/// <summary>
	/// Both the completion and cancel flags are ignored.
	/// </summary>
	public void Show_Refresh_UpgradeBuilding(long uid, long buildingID, bool IsUpgradeComplete, bool bCancel){}





	//! added 2013/03/08
	public void AddPlayer(BattlePlayer player, int teamID){}
	

	//강탈 사용자 모드. 2015.04.19
	public void PlunderDisconnectEvent(long uid) {}
	public void PlunderDropOutEvent(long uid) {}
	public void OutRoomHashKeyFailed() {}
	/// <summary>
	/// Both OutRoomHashKeyFailed overloads take no action, with or without a uid.
	/// </summary>
	public void OutRoomHashKeyFailed(long uid) {}
	public void PlayAmb(string name){}
	/// <summary>
	/// Stopping an ambient sound that was never played behaves the same as any other call here.
	/// </summary>
	public void StopAmb(string name){}
	public void FadeOutAmb(string name){}

	//2015.10.05 Add Smart Ping
	public void  ShowMinimapEffect(long uid, Vector3 position, string prefName, float time){}
	public void ShowSmartPing(int i32TeamID, long i64UID, int i32Type, float fPosX, float fPosY){}

	//2015.10.23  시야 가림기능
	public void  MakeMapRevealer(long _uid, Vector3 _pos, float _time, int _sight){}
	/// <summary>
	/// Revealer removal has no revealer to remove, since MakeMapRevealer keeps nothing.
	/// </summary>
	public void RemoveMapRevealer(long _uid, float x, float y, float x2, float y2){}

	//2015.10.29 Server LastActionTime Check
	public void SetEvent_LastActionTimeCheck(float playtime) {}
	//2015.10.29 Server BuildStart Check
	public void SetEvent_BuildStart(long uid, int _kind){}
	//2015.11.18 UI 회전 켜고 끌 수 있는 버튼 상태값
	public void ShowRotateAllUnitUI(bool show){}
	public void ShowRotateAllBuildingUI(bool show){}


	public void OffDropLimitRangeAllUnitUI() {}

	//2016.01.06 퍼포먼스 수집 함수
	public void PerformanceWrite(string skillname) {}

	/// <summary>
	/// This viewer holds no tracking state, so there is nothing to switch off for the uid.
	/// </summary>
	public void CameraUnitTrackingOff(long uid) {}

	//2016.02.01 경보기 관련.
	public void AlertAttackAlarm(long uid, Vector3 _pos) {}

	//2016.02.01 대기병 추가
	public void UpdateReserveUnitUI() {}

	//2016.02.14 자원량 통합 체크
	public void AllChangeResourceCapacity(){}

	//2016.05.31 퀘스트 메시지 표시 유무
	public void Usemap_DisplayQuestMessage(long uid, string textKey, int questTalkSide) {}
	/// <summary>
	/// Hiding a quest message that was never displayed is no different from any other call.
	/// </summary>
	public void Usemap_HideQuestMessage(long uid, int questTalkSide) {}

	public void Usemap_GetServerValues(long uid) {}
	/// <summary>
	/// Neither dbValueIdx nor playerValueIdx is read, so no index is range-checked.
	/// </summary>
	public void Usemap_GetServerValue(long uid, int dbValueIdx, int playerValueIdx) {}
	public void Usemap_SetServerValues(long uid) {}
	public void Usemap_SetServerValue(long uid, int dbValueIdx, int playerValueIdx) {}

    /// <summary>
    /// Text and value indices are ignored, so any index value is accepted.
    /// </summary>
    public void Usemap_MissionText(long uid, int textIdx, int infoTextIdx, int valueIdx1, int valueIdx2) {}
    // 팝업도 유닛 복구만 할 수 있도록 타입 받기 
    public void Usemap_MissionTextHide(long uid, int type) {}

	//2016.08.02, 표식-새기능
	public void Usemap_ShowPoint(long uid, Vector3 _pos, float direction, float size) {}
	/// <summary>
	/// Point markers are neither shown nor hidden; the position is not matched against anything.
	/// </summary>
	public void Usemap_ShowPointHide(long uid, Vector3 _pos) {}

	//2017.05.10, 맵유즈 함수
	public void Usemap_SelectUnits(long uid, List<Simulator.BattleUnit> unitList) {}

	//2017.05.23 타이머
	public void Usemap_ShowCountDownTimer(long uid, int timeSec) { }
	//2017.08.28 Defeat Call. both team defeat overbirth.
	public void Usemap_Defeat(long uid) {}

	//2020.04.28 PlayerCommandControl
	public void Usemap_PlayerCommandControl(long uid, bool displayControl, bool unitControl) {}

}
