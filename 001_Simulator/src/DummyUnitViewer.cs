/*
 * Stands in as the ISimUnitViewer for one simulated unit: nearly every member has an empty body,
 * so effects, sounds, UI, animation, tutorial and event hooks called by the simulator produce
 * nothing. The only state kept is the unit's short ID, copied from the BattleUnit in Create, and
 * an eState that Move sets to move while Stop, Die and RemoveUnit return it to idle. Creator hands
 * out a new instance per call, and TutorialIsUpdatable always answers false. Create has to run
 * before ID is relied on, otherwise ID reads 0.
 */
using UnityEngine;

using System.Collections.Generic;

using static GameDef;
using Simulator;

/// <summary>
/// 클라이언트 유닛 더미 클래스.
/// </summary>
public class DummyUnitViewer : ISimUnitViewer
{
	/// <summary>
	/// idle is the first member and so the enum default; a fresh viewer's state reads idle before
	/// any call.
	/// </summary>
	enum eState
	{
		idle, 
		move, 
		attack,
	}
	
	/// <summary>
	/// Holds 0 until Create copies the unit's ID; exposed read-only through ID.
	/// </summary>
	short id;
	eState state;
	/// <summary>
	/// pos and steeringTarget start at Vector3.zero and no method here assigns them afterwards.
	/// </summary>
	Vector3 pos = Vector3.zero;
	Vector3 steeringTarget = Vector3.zero;
	
	/// <summary>
	/// Returns a fresh viewer each time, so two units never share id or state.
	/// </summary>
	public static ISimUnitViewer Creator()	{ return new DummyUnitViewer();	}

	/// <summary>
	/// There is no setter; Create is the only member that changes this value.
	/// </summary>
	public short ID {get{return id;}}

	//2015.08.10 공격위치 올바른 우선순위인지 체크해주는 함수
	public void SetGeneralFollowUnitList(Dictionary<int, float> GeneralFollowUnitRate)
	{}

	//2015.09.07 공격유닛 콜라이더 유지 여부
	public void SizeUpBoxCollider(Vector3 scale){ }

	/// <summary>
	///  강제로 위치 조정 (밀리는게 아닌 순간이동)
	/// </summary>
	public void SetPositionForce(Vector3 pos){}
	/// <summary>
	/// Both position setters discard their input, and their parameters shadow the fields of the
	/// same names, so the stored vectors stay at zero.
	/// </summary>
	public void SetPosition(Vector3 pos, Vector3 steeringTarget){}
	/// <summary>
	/// The per-frame update does nothing, so the state field never drives any motion here.
	/// </summary>
	public void Update(){}
	/// <summary>
	/// Only the ID is kept, not the BattleUnit reference; a null unit throws here when its ID is
	/// read.
	/// </summary>
	public void Create(Simulator.BattleUnit unit) { this.id = unit.ID; }

	public void ShowAggro(int aggro){}
	public void Blink(bool run, float value){}
	public void BuildUp(bool bShow) { }
	public void ShowAttackLimit(int value){}
	public void ShowRange(bool bShow){}
	/// <summary>
	/// Both ShowRange overloads are empty, whether given a flag or a duration.
	/// </summary>
	public void ShowRange(float time) {}
	public void Rotate(float angle, float time){}
	/// <summary>
	/// Removing the unit resets state to idle, the same result as Die and Stop.
	/// </summary>
	public void RemoveUnit()
	{
		state = eState.idle;
	}
	/// <summary>
	/// Kill leaves state as it was, so a unit that called Move still reads move afterwards.
	/// </summary>
	public void Kill(short targetID)
	{
		
	}
	public void SetRunAwayMotion(bool val){}
	/// <summary>
	/// Die resets state to idle but keeps id, so ID still reports the dead unit's value.
	/// </summary>
	public void Die()
	{
		state = eState.idle;
	}
	public void Stop()
	{
		state = eState.idle;
	}
	/// <summary>
	/// Sets move without a target or position change; pos stays zero.
	/// </summary>
	public void Move()
	{
		state = eState.move;
	}
	/// <summary>
	/// Attack leaves state untouched: after Move then Attack the state still reads move.
	/// </summary>
	public void Attack(short id, bool playAttackSound){ }

	public void ShowHP(float hp, float MaxHP, float time){}
	public void ShowRiceHit(int hp, int maxhp){}
	/// <summary>
	/// hp, maxhp and damage are not checked, so zero or negative values pass through with no
	/// effect.
	/// </summary>
	public void Hit(int attackerKind, int hp, int maxhp, int lootResource, int damage, bool playHitSound)
	{
	}
	public void OpenGate(){}
	public void Heal(short target_id){}
	public void Deceive(short target_id){}
	public void BeDeceived(bool show){}
	public void ShowBeTrapped(bool _trapActive){}
	public void ShowBeStuned(bool _stunActive){}
	public void ShowBeFreezed(bool bfreezed, float a_fFreezingTime){}
	/// <summary>
	/// Knockback does not shift the stored pos.
	/// </summary>
	public void Knockback(Vector3 pos, float distance, float speed){}
	public void ShowBullet(short target_id, Vector3 targetPos, int hitCode){}

	/// <summary>
	/// This overload ignores the BattleBullet as well as the hit code.
	/// </summary>
	public void ShowBullet(int hitCode, Simulator.BattleBullet bullet) { }

	public void ShowDropUnit(Vector3 pos, int kind, long uid){}
	public void SetCatapultAngle(Vector3 pos){}

	//2015.09.07 캐터펄트 공격로직 무언가 안맞아서 짜여지지 않던것을 수정.
	public void ChangeCatapultTargetBlink(long targetID, long newtargetID){}

	public void Show(bool isshow){}
	
	/// <summary>
	/// Every effect method from here on returns without spawning anything, so prefName is never
	/// resolved and may name a prefab that does not exist.
	/// </summary>
	public void ShowEffect(string prefName, Vector3 position, float scale, float time, short id)
	{
    }	
	public void ShowEffectEndTime(string prefName, Vector3 position, float scale, float time, float endTime, short id)
	{
    }

	public void ShowEffectLook(string prefName, Vector3 posOwner, Vector3 posTarget, float scale, float time, short id){}
	/// <summary>
	/// The three ShowEffectLookAllyColor overloads differ in single versus separate X/Z scale and
	/// an extra containStr; all ignore teamID.
	/// </summary>
	public void ShowEffectLookAllyColor(string prefName, Vector3 posOwner, Vector3 posTarget, int teamID, float scale, float time, short id){}
	public void ShowEffectLookAllyColor(string prefName, Vector3 posOwner, Vector3 posTarget, int teamID, float scaleX, float scaleZ, float time, short id){}
	public void ShowEffectLookAllyColor(string prefName, Vector3 posOwner, Vector3 posTarget, int teamID, float scaleX, float scaleZ, float time, short id, string containStr) {}

	public void ShowLookDmAttackEffect(string prefName, string audioName, Vector3 pos, float scale, float time, short id)		{}
	public void ShowLookDmAttackEffectForItem(string prefName, string audioName, Vector3 pos, float scale, float time, short id)		{}
	/// <summary>
	/// key and show are ignored, so a call meant to show a keyed effect and one meant to hide it
	/// behave alike.
	/// </summary>
	public void ShowEffectKey(string prefName, Vector3 position, float scale, float time, float endtime, short id, int key, bool show){}
	public void ShowEffectSkillTime(string prefName, Vector3 position, float scale, float time, float endtime, short id){}
	
	public void ChangeUnitScale(float value){}
	public void SetUnitScale(float value){}
	public void SetUnitBlink(float value, float r, float g, float b){}
	public void MakeWeatherEffectForUnit(string prefName, Vector3 position, float scale){}
	public void RemoveWeatherEffectForUnit(string prefName){}
	
	public void MakeInstantObject(string prefName, Vector3 position, float scale, float time){}
	public void MakeInstantObject(string prefName, Vector3 position, float scale, float time, short unitID){}
	/// <summary>
	/// Colour, scale and unit ID arguments are dropped by every MakeInstantObject overload.
	/// </summary>
	public void MakeInstantObject(string prefName, Vector3 position, Color color, float scale, float time, short id){}
	public void MakeInstantObjectDmPos(string prefName, float scale, float time, short id) {}
	/// <summary>
	/// Neither srcID nor dstID is looked up, so no line is drawn between units.
	/// </summary>
	public void MakeLineRenderer(string prefName, Vector3 src, Vector3 dest, Color color, float time, short srcID, short dstID){}

	public void DestroyMagicEffectObj() { }

	/// <summary>
	/// randompitch and playType default to true and 1 when omitted, but neither is read.
	/// </summary>
	public void PlayAudio(bool isListeningOnlyMine, string audioName, bool randompitch = true, int playType = 1){}
	public void PlayAudio(bool isListeningOnlyMine, string audioName, string code, bool randompitch = true) { }
	public void PlayAudioDelayNpc(string audioName, bool randompitch = true){}
	public void PlayAudio2D(string audioName, bool randompitch = true){}
	public void PlayAudioGroup(bool isListeningOnlyMine, string groupName, float lifeTime = 0f){}
	
	public void ShowLabel(string labelName, string text){}
	/// <summary>
	/// fillAmount is not clamped or range-checked.
	/// </summary>
	public void ShowSlidePanel(string panelName, string text, float fillAmount){}

	public void DeleteUnitHeadUp(string strHeadUpName){}
	
	public void ClosePanel(string panelName){}
	/// <summary>
	/// Neither LookAt overload changes facing, whether given a position or an angle.
	/// </summary>
	public void LookAt(Vector3 pos){}
	public void LookAt(float angle){}
	public void Rotate(float angle){}
	
	public void GeneralSkillButtonUpdate(float percent){}
	/// <summary>
	/// The magic result and target position are not shown.
	/// </summary>
	public void GeneralUseSkill(eMAGIC_RESULT result, Vector3 magicTargetPos, int aniMotionNum){}
	
			//! [ 2014.09.26 ] 통합맵 보스 게이지바
	public void Show_PVP_BuildingGuage(bool showGage, float completeTime, float makeTime) {}

	public void UpdateGeneralSelectUI(long UID) { }
	public void Update_All_Select_UI(long UID) { }
	/// <summary>
	/// The passed BattleUnit is not read, so null is tolerated.
	/// </summary>
	public void Update_DeSelect_UI(long UID, Simulator.BattleUnit _unit) { }
	public void ActiveMechanicBtn(bool active) { }
	
	//2015.11.19 대기상태 UI 추가
	public void Refresh_MakeGeneralUI(long a_lUID, int a_nGeneralkind, bool a_bIsProceed) { }
	public void UpdateMakeUnitUI(long a_lUID) { }
	public void UpdateTotalWaitTime(bool isShow) { }
	
	/// <summary>
	/// Soldier counts are not compared or displayed, so cur above max raises nothing.
	/// </summary>
	public void ShowCampCapacity(int cur_soldier_num, int max_soldier_num, bool show){}
	
	//2018.12.03 전차병 - 전차 충전 사거리 배치
	public void SetDummyRange(float angle, float rangeMax, float rangeMin){}
	public void ShowDummyRange(bool bShow){}
	//2018.12.04 전차병 - 특정 HP 미만이 되면 후퇴
	public void SetChangeRotate(bool active){}
	//2018.12.06 컬링존 flag
	public void SetCullingZone(bool flag){}
	/// <summary>
	/// Like the single-argument SetChangeRotate, this overload stores neither flag.
	/// </summary>
	public void SetChangeRotate(bool active, bool isShow){}
	//2019.01.14 업그레이드 마크
	public void ShowUpgrade(bool show, bool extension){}
	//2019.01.14 로테이션 UI
	public void ShowRotateUI(bool show){}
	//2019.03.20 맵툴에서 설치된 건물들도 활성화시켜주는 함수
	public void SetBuildUp(bool isBuidup){}
	//2019.10.17 해방소녀 콜렉트 
	public void BuildDropEnd(long i64UID, Vector3 position){}
	//2021.09.28 트레일러 타겟 지정
	public void SetTrailerTarget(short target_id){}
	//2021.09.08 쌀집 자동 채집
	public void ShowCollectCount(long amount){}
	//2021.09.08 쌀집 자동 채집
	public void ChangeResourceCapacity(int hp, int maxHp, long amount){}
	public void DeleteMinimapObject() { }
	//2021.06.25 건물 경보기 알림
	public void ShowAlert(bool show){}
	public void ShowExclamation(float time){}
	//2016.02.01 대기병 추가
	public void UpdateReservedBuildCountUI(){}
	//2018.10.16 유닛 생산 대기열 기능 추가
	public void ShowGeneralCapacity(int cur_soldier_num, int max_soldier_num, bool show){}
	/// <summary>
	/// The three watch tower calls ignore target_id, so no target is held between them.
	/// </summary>
	public void WatchTower_Attack(short target_id){}
	public void WatchTower_Stop(){}
	public void WatchTower_ChangeTarget(short target_id){}

	//2016.06.12 건물 헤드업 삭제
	public void DeleteBuildingHeadup() { }
	//2016.06.12 철망 불 이펙트 삭제
	public void HideFireEffect() { }
	//2016.09.06 소환록 & 미니맵 이펙트
	public void ShowMinimapEffect(long uid, Vector3 position, string prefName, float time) {}
	//2016.09.27 장군, 본진 사이드 UI
	public void ShowGeneralSideUIEffect(long uid, int _kind, string prefName) {}
	public void ShowPalaceSideUIEffect(long uid, string prefName) {}
	//2016.09.27 본진 버프 활성화 체크
	public void ControlPalaceFillSprite(long uid, bool active) {}

	//2016.10.26 분대별 사이드UI 추가
	public void TeamChange(long new_uid) {}

	//2014.09.18 마법 캐스팅 모션 추가.
	public void MagicCasting(Vector3 targetPos, int aniMotionNum) {}
	//2014.09.18 마법 사용 모션 추가.
	public void MagicUse(Vector3 targetPos, int aniMotionNum) {}
	/// <summary>
	/// Trap, stun, freezing and burning statuses are not recorded, and their time arguments are
	/// ignored.
	/// </summary>
	public void SetTrap(bool bShow, float time) {}
	//2014.09.02 스턴 추가.
	public void SetStun(bool bShow) {}
	public void SetFreezing(bool bShow, float a_fFreezingTime) {}
	//2020.02.18 불타오르기 상태
	public void SetBurning(bool bShow, float a_fFreezingTime) {}
	
	//2014.10.27 Tutorial Update Time Separated
	public bool TutorialIsUpdatable(){ return false; }
	/// <summary>
	/// Tutorial HP and gate checks run no logic.
	/// </summary>
	public void DoTutorialHpCheck(int targetHp, int targetMaxHp, int targetKind) {}
	public void DoTutorialOpenGateCheck() { }
	
	public void PlayAnimation(int animation){}
	/// <summary>
	/// Forced and timed playback are ignored like the plain overload.
	/// </summary>
	public void PlayAnimation(int animation, bool forcePlay, float aniTime){}
	
	//2014.09.28 경고표시 추가
	public void SetEventBuildingDestroyed(int createPosX, int createPosY, int kind){}
	//2014.10.14 건물 경고 표시 추가
	public void SetEventBuildingHp(int createPosX, int createPosY, int kind, int hp){}
	/// <summary>
	/// Build, unit creation, kill, distance and skill event hooks raise nothing.
	/// </summary>
	public void SetEventBuildComplete(long uid, int _kind){}
	//2014.10.31 유닛이 일정 개수 이상 만들어 졌을 때
	public void SetEventUnitCreate(long uid, int _kind) {}
	//2014.11.04 for N kind unit kill
	public void SetEventUnitKilling(int kind) { }
	//2015.12.14 장군 근처
	public void SetEventUnitDistanceCheck(long uid, int _kind, int Pos_x, int Pos_y) {}
	//2015.11.16 스킬 사용가능 체크
	public void SetEventUnitSkillEnableCheck(long uid, int _kind, Simulator.BattleUnit.eState state, bool canuseskill) {}
	//2015.12.04 스킬 사용
	public void SetEventUnitSkillUse(long uid, int _kind) {}

	//2015.04.09 오크함정 추가
	public void SetDirection(float angle){}
	//2018.09.17 손가락 드랍 터치 표시 이펙트 추가.
	public void ShowFingerDropEffect() { }

	//2018.11.14 유닛의 animator 컨트롤 제어값
	public void SetAniControlState(int aniState) { }
	/// <summary>
	/// Animator control state is not applied, forced or not.
	/// </summary>
	public void SetAniControlForceStart() { }

	//2016.01.08 유닛 액티브 추가. Deceive와 거의 동일하나 AI위치를 무시하지 않음.
	public void SetActive(bool active) { }

	public void DefenseTowerResume() {}
	//건물 타워 회전
	public void SetTowerAngle(float angle) {}
	/// <summary>
	/// The visibility value is not clamped or stored.
	/// </summary>
	public void SetVisiblelity(float value) {}
	//2016.12.27 일꾼 일감 연출
	public void SetWorkerRice(int gather) { }
	//2017.03.08 참여하는 생산중 경과 연출
	public void PlayBuildingEffect(bool isPlay) {}
	/// <summary>
	/// chkSelObj and chkID are not consulted.
	/// </summary>
	public void SetUnitSelectEffect(bool show, bool chkSelObj, short chkID) { }

	
	//2016.03.24 발사체 연출.
	public void PlaySoldierCastEffect() { }
	/// <summary>
	/// Reload rate is not range-checked.
	/// </summary>
	public void PlaySoldierReloadEffect(float rate) { }
	
	//2016.06.16. 건물 파괴 불가 코스튬
    public void BuildingBroken(bool active) { }

	//2016.06.16. 철거 이펙트
    public void ShowRemoveBuilding(bool bActive, long i64OwnerUID) { }

	/// <summary>
	/// This class keeps no magic info, so there is nothing to invalidate.
	/// </summary>
	public void InvalidateMagicInfo(long uid) { }


	// 2015.11.18 유닛 생산완료 UI 표현
	public void PVP_MakeUnitComplete(long i64UID, int iWaitUnitCnt){}

	public void PVP_BuidCompelte(long i64UID) { }

	/// <summary>
	/// The aggro player uid is not stored.
	/// </summary>
	public void SetAggro(long aggroPlayerUid){}

	//2017.03.08 미니게이지류
	public void ShowGauge(bool show, float progress, float deltaSpeed, int gaugeType) {}

	//2020.02.05 Skill_CharmSong
	public void Skill_CharmSong(string prefName, UnityEngine.Vector3 targetPos, float time, Simulator.BattleBullet bullet) { }
	/// <summary>
	/// Skill_CharmSong keeps no effect or bullet, so there is nothing to stop.
	/// </summary>
	public void Skill_CharmSong_Stop() { }

	//2020.02.25 Skill_PhantomStep
	public void Skill_QuickWalk(UnityEngine.Vector3 targetPos, float radius, float time, float moveSpeed) { }

	public void AddMoatList() { }

	/// <summary>
	/// Tracking and target deactivation are not applied for any uid.
	/// </summary>
	public void UnitCameraTracking(bool tracking, long uid) { }
	public void DeActiveTarget(bool deActive) { }

	public void ShowSubRangeForReplay(float time, float angle) { }

	public void SetDemolish(bool value) { }
	
	//3차 기획 미라지 추가 2020.07.21
	public void SetCloaking(bool cloak) {}
	/// <summary>
	/// Cloak and decloak keep no flag, so their call order does not matter.
	/// </summary>
	public void SetDeCloaking(bool deCloak) {}
}
