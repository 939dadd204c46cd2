/*
 * Interface that a battle simulation reports to for effects, weather, audio, camera moves, UI
 * panels, system messages, usemap quest displays, and result and sync calls toward the server.
 * Every member returns void, so information flows into the implementation; GetAccrueCoin and
 * SetElapsedTimeOnlyQuest pass values back through ref parameters instead. Positions arrive as
 * Vector3 or Vector2 and times as floats, except for the long time of the system messages. Players
 * are identified by long uids.
 */
using UnityEngine;

namespace Simulator
{
    using System.Collections.Generic;

    public interface ISimBattleViewer
    {
        void StartBattle(); // 공격 시작하기 전에 하는 작업들
        void BuildDropFail(Vector3 position);    // 배치 실패시 알람 처리
        /// <summary>
        /// Callers may omit id, and it then defaults to -1. The time here is a long, unlike the
        /// float times used by the effect methods.
        /// </summary>
        void SetSystemMessage(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, long id = -1);
        /// <summary>
        /// The team variants take a teamID instead of an id. The parser form also passes parsStr
        /// and changeStr after the message.
        /// </summary>
        void SetSystemMessageForTeam(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID);
        void SetSystemMessageForTeamUseParser(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID, string parsStr, string changeStr);
        /// <summary>
        /// The message is selected by an integer notifyKey, takes two string parameters and is
        /// tagged with a uid.
        /// </summary>
        void SetSystemNotifyMessage(int notifyKey, string paramMain, string paramSub, long uid);
        void MakeInstantObject(string prefName, Vector3 position, float scale, float time);
        /// <summary>
        /// In this overload time comes before scale, the reverse of the first overload, so argument
        /// order must be checked when switching between them.
        /// </summary>
        void MakeInstantObject(string prefName, Vector3 makePos, Vector3 centerPos, Vector3 LookPos, float time, float scale); // 필살기 메테오
        /// <summary>
        /// The EndPlay variants add endTime after time. The Direction form also takes a direction,
        /// and the Force form is the only one without a short id.
        /// </summary>
        void MakeInstantObjectForEndPlay(string prefName, Vector3 position, float scale, float time, float endTime, short id);
        void MakeInstantObjectForEndPlayDirection(string prefName, Vector3 position, float scale, float time, float endTime, float direction, short id);
        void MakeInstantObjectForEndPlayForce(string prefName, Vector3 position, float scale, float time, float endTime);
        /// <summary>
        /// Besides the uid and uiPath, this takes explicit posX and posY coordinates and a usePos
        /// flag.
        /// </summary>
        void MakeInstantObjectForUI(string prefName, string uiPath, long uid, float time, float endTime, float scale, float direction, float posX, float posY, bool usePos);
        /// <summary>
        /// The removal area is a rectangle given as x, y, width and height, not a single point.
        /// </summary>
        void RemoveInstantObject(string prefName, float x, float y, float width, float height);
        /// <summary>
        /// Takes the same prefName and uid pair that MakeInstantObjectForUI receives.
        /// </summary>
        void RemoveInstantObjectForUI(string prefName, long uid);
        void MakeWeatherEffect(string prefName, Vector3 position, float scale, float time, float endTime);
        /// <summary>
        /// Takes only an endTime, with no prefab name or position.
        /// </summary>
        void RemoveWeatherEffect(float endTime);
        void SendEndSim(int endFrame);      // 서버에 시뮬레이션 종료 보냄
        /// <summary>
        /// All three result senders take the defending BattlePlayer and the elapsed end time. The
        /// PVP sender takes only a flag for the first player.
        /// </summary>
        void SendResultNormalBattle(BattlePlayer defenseplayer, float EndTimeElapsed); // 서버에 전투 결과 보냄
        void SendResultConquest(BattlePlayer defenseplayer, float EndTimeElapsed);     // 서버에 전투 결과 보냄
        void SendResultSiegeGuildBattle(BattlePlayer defenseplayer, float EndTimeElapsed);// 서버에 전투 결과 보냄
        void SendResultPvpBattle(bool is1stPlayer); // 서버에 PVP 전투 결과 보냄
        void SendResultQuestBattle();    // 서버에 퀘스트 보낸다
        void SendResult_CampainBattle();    // 서버에 캠페인 웨이브 결과 보냄
        void SendResult_Usemap();
        void QuestBattleComplete();
        void QuestBattleComplete(bool iswin);
        void SendBeaconUnitDeploy(long beaconid);    // 비콘 일꾼 생성
        void PlayAudio(Vector3 targetPos, string audioName, long uid);  // 오디오 출력
        void PlayAudio2D(string audioName, bool randompitch = true);  // 오디오 2D 출력
        /// <summary>
        /// Both 2D forms default randompitch to true. This overload differs only by the extra uid.
        /// </summary>
        void PlayAudio2D(string audioName, long uid, bool randompitch = true);  // 오디오 2D 출력
        void PlayAudioBGM(string audioName, long uid);  // 오디오 BGM 출력
        void PlayAudioAMB(string audioName, long uid);  // 오디오 AMB 출력
        void PlayAudioDelayNpc(string audioName);
        void RefillDropLimit(); 
        void SendPlunderRevengeUpdate();

        void ShowStartNormalBattle();
        void ShowStartGuildBattle(BattlePlayer Offense, BattlePlayer Defense);
        void SiegeGuildBattleTimeStartBattle();

        void SendToServerBattleSync(BattlePlayer defenseplayer);   // 서버와 싱크를 맞춤.

        void SendItemUse(long uid, int kind, int level, bool suppported); //상위 버프 시 전송
        void SetDisableClientControl(bool usable);

        /// <summary>
        /// The camera calls come in pairs, with and without an ownerID. The Move forms add a
        /// duration after the target position.
        /// </summary>
        void SetCameraPos(Vector2 pos);
        void SetCameraPos(Vector2 pos, long ownerID);
        void MoveCameraPos(Vector2 pos, float time);
        void MoveCameraPos(Vector2 pos, long ownerID, float time);
        /// <summary>
        /// Height has only an ownerID form, unlike SetCameraPos, which also has an overload without
        /// one.
        /// </summary>
        void SetCameraHeight(float height, long ownerID);
        /// <summary>
        /// The area is given as x, y, width and height, like the rectangle in RemoveInstantObject.
        /// </summary>
        void SetCameraArea(long uid, float x, float y, float width, float height);

        void ShowGeneralRemakeCoolTime(int Kind, float cooltime, long uid);

        /// <summary>
        /// The side effect carries an int kind that MakeMagicUIEffect lacks. Otherwise both take
        /// pref, lifeTime, endTime, scale, unit_id and uid.
        /// </summary>
        void MakeSideUIEffect(string pref, float lifeTime, float endTime, float scale, int kind, short unit_id, long uid);
        void MakeMagicUIEffect(string pref, float lifeTime, float endTime, float scale, short unit_id, long uid);
        void ShowSkillCoolTime(int Kind, short unit_id, float cooltime, long uid);
        void Show_Upgrade_CoolTime(int techkind, long uid, bool isShow);

        void Show_PVP_BuildHeadup(long buildingID, float amount, long uid);
        void ShakeCamera(float radius, float time);
        /// <summary>
        /// The in-monitor shake adds a position to the radius and time that ShakeCamera takes.
        /// </summary>
        void ShakeCameraInMonitor(Vector2 pos, float radius, float time);

        void SetEventBattleTime(float lefttime);
        void SetEventUnitDrop(int _kind);

        /// <summary>
        /// The coin value comes back through ref, so the caller's variable must be assigned before
        /// the call and may be changed by it.
        /// </summary>
        void GetAccrueCoin(ref int accrueCoin);

        void SetOffenceItems(ItemWorker itw);

        void PlayBattleEndSound(int winTeamID);
        void GameOverPlayer(long uid);

        /// <summary>
        /// nonPlayTime is passed by ref, so the implementation can update the caller's variable.
        /// elapsedTime is passed by value.
        /// </summary>
        void SetElapsedTimeOnlyQuest(ref float nonPlayTime, float elapsedTime);
        void ShowAggro(short id);

#region UnityDirect
        void DbgMapHack(bool show);
        void DbgFastMake();
        void DbgInitPerformance(int maxCnt);
        void DbgCheckPerformance();
        void DbgSavePerformance(int cnt);
        void DbgEndPerformance();
        void DbgPathFindCnt(int type);
#endregion

        void Show_Refresh_UpgradeBuilding(long uid, long buildingID, bool IsUpgradeComplete, bool bCancel);

        void Updte_PVP_DropLimit(long uid);        
        void Notify_OverResource();

        void PlunderDisconnectEvent(long uid);
        void PlunderDropOutEvent(long uid);

        void MakeMapRevealer(long _uid, Vector3 _pos, float _time, int _sight);
        /// <summary>
        /// Removal uses two corner points (x, y and x2, y2), whereas RemoveInstantObject uses a
        /// width and height.
        /// </summary>
        void RemoveMapRevealer(long _uid, float x, float y, float x2, float y2);

        void SetEvent_LastActionTimeCheck(float playtime);
        void SetEvent_BuildStart(long uid, int _kind);

        void OutRoomHashKeyFailed();
        void OutRoomHashKeyFailed(long uid);

        void ShowMinimapEffect(long uid, Vector3 position, string prefName, float time);
        /// <summary>
        /// Team, uid and an int type code come first, followed by the 2D position as two separate
        /// floats.
        /// </summary>
        void ShowSmartPing(int i32TeamID, long i64UID, int i32Type, float fPosX, float fPosY);

        void PlayAmb(string name);
        void StopAmb(string name);
        void FadeOutAmb(string name);
                
        void PerformanceWrite(string skillname);
        void ShowRotateAllUnitUI(bool show);
        void ShowRotateAllBuildingUI(bool show);
        void OffDropLimitRangeAllUnitUI();
        void CameraUnitTrackingOff(long uid);
        void AlertAttackAlarm(long uid, Vector3 pos);
        void UpdateReserveUnitUI();
        void AllChangeResourceCapacity();

        void Usemap_DisplayQuestMessage(long uid, string textKey, int questTalkSide);
        void Usemap_HideQuestMessage(long uid, int questTalkSide);
        void Usemap_MissionText(long uid, int textIdx, int infoTextIdx, int valueIdx1, int valueIdx2);
        void Usemap_MissionTextHide(long uid, int type);
        void Usemap_ShowPoint(long uid, Vector3 pos, float direction, float size);
        void Usemap_ShowPointHide(long uid, Vector3 pos);
        /// <summary>
        /// The singular get and set forms pair a dbValueIdx with a playerValueIdx. The plural forms
        /// take only the uid.
        /// </summary>
        void Usemap_GetServerValues(long uid);
        void Usemap_GetServerValue(long uid, int dbValueIdx, int playerValueIdx);
        void Usemap_SetServerValues(long uid);
        void Usemap_SetServerValue(long uid, int dbValueIdx, int playerValueIdx);
        /// <summary>
        /// The List is passed by reference, so the implementation and the caller share the same
        /// collection object.
        /// </summary>
        void Usemap_SelectUnits(long uid, List<BattleUnit> unitList);
        /// <summary>
        /// The countdown length is given in whole seconds as an int, unlike the float times used
        /// elsewhere.
        /// </summary>
        void Usemap_ShowCountDownTimer(long uid, int timeSec);
        void Usemap_Defeat(long uid);
        void Usemap_PlayerCommandControl(long uid, bool displayControl, bool unitControl);
    }
}
