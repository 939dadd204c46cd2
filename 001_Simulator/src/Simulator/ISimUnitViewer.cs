/*
 * Presentation interface for a single battle unit. Create takes the BattleUnit, and the other
 * methods carry its motion, attacks and hits, buff states, effects, audio, head-up UI and tutorial
 * checks as plain values. Only TutorialIsUpdatable returns anything (a bool); every other member
 * returns void. Target ids are passed as shorts, while uids are longs.
 */
using UnityEngine;

namespace Simulator
{
    using System.Collections.Generic;

    public interface ISimUnitViewer
    {
        void Create(BattleUnit unit);
        void ShowAggro(int aggro);
        void Blink(bool run, float value);
        void BuildUp(bool bShow);
        void ShowAttackLimit(int value);
        /// <summary>
        /// ShowRange has a bool overload that toggles the display and a float overload that takes a
        /// time instead.
        /// </summary>
        void ShowRange(bool bShow);
        void ShowRange(float time);
        /// <summary>
        /// This Rotate takes a time. The one-argument Rotate further down takes only the angle.
        /// </summary>
        void Rotate(float angle, float time);
        void RemoveUnit();
        void SetRunAwayMotion(bool val);    // 도망갈때 모션 처리

        void Die();
        void Kill(short targetID);
        void Stop();
        void Move();
        /// <summary>
        /// With playAttackSound the caller can leave the sound out. Hit has the same kind of flag,
        /// playHitSound.
        /// </summary>
        void Attack(short id, bool playAttackSound);
        /// <summary>
        /// HP is passed as floats here, but as ints in ShowRiceHit and Hit.
        /// </summary>
        void ShowHP(float hp, float maxhp, float time);
        void ShowRiceHit(int hp, int maxhp);
        /// <summary>
        /// The order is attackerKind, hp, maxhp, lootResource, damage. All are ints, so a swapped
        /// pair such as hp and damage still compiles.
        /// </summary>
        void Hit(int attackerKind, int hp, int maxhp, int lootResource, int damage, bool playHitSound);
        void OpenGate();
        void Heal(short target_id);              // target_id 는 내가 치료를 해줄 대상 (치료는 공격 모션으로 표시함.)
        void Deceive(short target_id);
        void BeDeceived(bool show);    // 미혹에 걸렸을 때 표시
        void Knockback(Vector3 pos, float distance, float speed);
        /// <summary>
        /// The two ShowBullet forms take either a target id, a position and a hitCode, or a hitCode
        /// followed by a BattleBullet.
        /// </summary>
        void ShowBullet(short target_id, Vector3 targetPos, int hitCode);
        void ShowBullet(int hitCode, BattleBullet bullet);

        void SetPositionForce(Vector3 pos); // UnitViewer의 class인 IUnitViewComponent의 SetPositionForce()를 호출, 포탑(Tower) 류에서 사용됨
        /// <summary>
        /// Unlike SetPositionForce, this also takes a steeringTarget.
        /// </summary>
        void SetPosition(Vector3 pos, Vector3 steeringTarget);
        void ShowDropUnit(Vector3 pos, int kind, long uid);
        void SetCatapultAngle(Vector3 pos);
        void ChangeCatapultTargetBlink(long targetID, long newtargetID);   //대포 타겟 변경 알림
        void ShowEffect(string prefName, Vector3 position, float scale, float time, short id);   // 딱 한번 나오는 이펙트 처리 용도로 사용 예)필살기 등
        void ShowEffectLook(string prefName, Vector3 posOwner, Vector3 posTarget, float scale, float time, short id);   // 딱 한번 나오는 이펙트 처리 용도로 사용 예)필살기 등
        /// <summary>
        /// The AllyColor overloads take either one uniform scale or separate scaleX and scaleZ,
        /// optionally followed by containStr.
        /// </summary>
        void ShowEffectLookAllyColor(string prefName, Vector3 posOwner, Vector3 posTarget, int teamID, float scale, float time, short id);   //수석 용도
        void ShowEffectLookAllyColor(string prefName, Vector3 posOwner, Vector3 posTarget, int teamID, float scaleX, float scaleZ, float time, short id);   //수석 용도
        void ShowEffectLookAllyColor(string prefName, Vector3 posOwner, Vector3 posTarget, int teamID, float scaleX, float scaleZ, float time, short id, string containStr);   //수석 용도
        void ShowLookDmAttackEffect(string prefName, string audioName, Vector3 pos, float scale, float time, short id);
        void ShowLookDmAttackEffectForItem(string prefName, string audioName, Vector3 pos, float scale, float time, short id);
        /// <summary>
        /// The EndTime and SkillTime variants share the parameters prefName, position, scale, time,
        /// endtime and id. ShowEffectKey adds a key and a show flag.
        /// </summary>
        void ShowEffectEndTime(string prefName, Vector3 position, float scale, float time, float endTime, short id);
        void ShowEffectKey(string prefName, Vector3 position, float scale, float time, float endtime, short id, int key, bool show);
        void ShowEffectSkillTime(string prefName, Vector3 position, float scale, float time, float endtime, short id);
        void Show(bool isshow);

        // 비콘, 인질 크기 변경
        void ChangeUnitScale(float value);
        void SetUnitScale(float value);
        /// <summary>
        /// The blink takes a float value plus r, g and b components, whereas the two scale calls
        /// take a single float.
        /// </summary>
        void SetUnitBlink(float value, float r, float g, float b);

        void MakeWeatherEffectForUnit(string prefName, Vector3 position, float scale);
        void RemoveWeatherEffectForUnit(string prefName);
        void MakeInstantObject(string prefName, Vector3 position, float scale, float time);
        /// <summary>
        /// The three MakeInstantObject overloads are plain, with a Color and an id, or with only an
        /// id. The Color sits between position and scale.
        /// </summary>
        void MakeInstantObject(string prefName, Vector3 position, Color color, float scale, float time, short id);
        void MakeInstantObject(string prefName, Vector3 position, float scale, float time, short id);
        /// <summary>
        /// The line connects src to dest and records both srcID and dstID.
        /// </summary>
        void MakeLineRenderer(string prefName, Vector3 src, Vector3 dest, Color color, float time, short srcID, short dstID);
        void DestroyMagicEffectObj();
        void MakeInstantObjectDmPos(string prefName, float scale, float time, short id);
        void PlayAnimation(int animation);
        /// <summary>
        /// The short overload passes only the animation. This one adds forcePlay and aniSpeed.
        /// </summary>
        void PlayAnimation(int animation, bool forcePlay, float aniSpeed);
        /// <summary>
        /// Both PlayAudio forms default randompitch to true. This one also defaults playType to 1,
        /// and the next inserts a code string before randompitch.
        /// </summary>
        void PlayAudio(bool isListeningOnlyMine, string audioName, bool randompitch = true, int playType = 1);
        void PlayAudio(bool isListeningOnlyMine, string audioName, string code, bool randompitch = true);
        void PlayAudioDelayNpc(string audioName, bool randompitch = true);
        void PlayAudio2D(string audioName, bool randompitch = true);
        /// <summary>
        /// lifeTime defaults to 0f when omitted.
        /// </summary>
        void PlayAudioGroup(bool isListeningOnlyMine, string groupName, float lifeTime = 0f);

        void ShowLabel(string labelName, string text);
        void ShowSlidePanel(string panelName, string text, float fillAmount);
        void DeleteUnitHeadUp(string strHeadUpName);
        void ClosePanel(string panelName);

        /// <summary>
        /// LookAt accepts either a target position or an angle. Rotate(angle) below has no
        /// duration.
        /// </summary>
        void LookAt(Vector3 pos);
        void LookAt(float angle);
        void Rotate(float angle);

        void GeneralSkillButtonUpdate(float percent);
        void GeneralUseSkill(GameDef.eMAGIC_RESULT result, Vector3 magicTargetPos, int aniMotionNum);
        void Show_PVP_BuildingGuage(bool showGage, float completeTime, float makeTime);
        void UpdateGeneralSelectUI(long UID);
        void Update_All_Select_UI(long UID);
        // 선택 UI 해제(좌우 업그레이드 패널, 좌우 사이드 UI(장군 스킬 추가))
        void Update_DeSelect_UI(long UID, BattleUnit _unit);
        void ActiveMechanicBtn(bool active);
        void Refresh_MakeGeneralUI(long a_lUID, int a_nGeneralkind, bool a_bIsProceed);
        void UpdateMakeUnitUI(long a_lUID);
        void UpdateTotalWaitTime(bool isShow);
        void ShowCampCapacity(int cur_soldier_num, int max_soldier_num, bool show);

        // 대포탑, 저격탑 사거리 숨기기
        void SetDummyRange(float angle, float rangeMax, float rangeMin); 
        void ShowDummyRange(bool bShow);

        // 돌리기 모드 처리
        void SetChangeRotate(bool active);
        void SetChangeRotate(bool active, bool isShow);
        void ShowRotateUI(bool show);
        void ShowUpgrade(bool show, bool extension);

        void SetBuildUp(bool isBuidup);
        /// <summary>
        /// The Dictionary is passed by reference, so the implementation sees the same object that
        /// the caller keeps.
        /// </summary>
        void SetGeneralFollowUnitList(Dictionary<int, float /* follow rate */ > GeneralFollowUnitRate);
        void SizeUpBoxCollider(Vector3 scale);
        void BuildDropEnd(long i64UID, Vector3 position);
        void SetTrailerTarget(short target_id);
        void ShowCollectCount(long amount);
        void ChangeResourceCapacity(int hp, int maxHp, long amount);
        void ShowAlert(bool show);
        void ShowExclamation(float time);
        void UpdateReservedBuildCountUI();
        void ShowGeneralCapacity(int cur_soldier_num, int max_soldier_num, bool show);

        void DeleteBuildingHeadup();
        void HideFireEffect();
        void DeleteMinimapObject();

        void TeamChange(long new_uid);

        void WatchTower_Attack(short target_id);
        void WatchTower_Stop();
        void WatchTower_ChangeTarget(short target_id);
        void ShowMinimapEffect(long uid, Vector3 position, string prefName, float time);

        void ShowGeneralSideUIEffect(long uid, int _kind, string prefName);
        void ShowPalaceSideUIEffect(long uid, string prefName);
        void ControlPalaceFillSprite(long uid, bool active);

        void MagicCasting(Vector3 targetPos, int aniMotionNum);
        void MagicUse(Vector3 targetPos, int aniMotionNum);

		// 버프에 관련된 호출들 처리
        void SetTrap(bool bShow, float value);
        void SetStun(bool bShow);
        void SetFreezing(bool bShow, float a_fFreezingTime);
        void SetBurning(bool bShow, float a_fFreezingTime);

        // 튜토로얼
        bool TutorialIsUpdatable();
        /// <summary>
        /// The tutorial checks receive raw values (hp, kind, createPos coordinates) rather than the
        /// unit object.
        /// </summary>
        void DoTutorialHpCheck(int targetHp, int targetMaxHp, int targetKind);
        void DoTutorialOpenGateCheck();
        void SetEventBuildingDestroyed(int createPosX, int createPosY, int kind);
        void SetEventBuildComplete(long uid, int _kind);
        void SetEventUnitCreate(long uid, int _kind);
        void SetEventUnitKilling(int kind);
        void SetEventUnitDistanceCheck(long uid, int _kind, int Pos_x, int Pos_y);
        /// <summary>
        /// The skill-enable check receives the unit's BattleUnit.eState and whether it can use its
        /// skill.
        /// </summary>
        void SetEventUnitSkillEnableCheck(long uid, int _kind, BattleUnit.eState state, bool canuseskill);
        void SetEventUnitSkillUse(long uid, int _kind);
        void SetEventBuildingHp(int createPosX, int createPosY, int kind, int hp);

        void SetDirection(float angle);
        void ShowFingerDropEffect();
        void SetAniControlState(int aniState);
        void SetAniControlForceStart();
        void SetActive(bool active);

        void DefenseTowerResume();

        void SetTowerAngle(float angle);

        void SetVisiblelity(float value);   //위장, 은신
        void SetWorkerRice(int gather);

        void PlayBuildingEffect(bool isPlay);
        /// <summary>
        /// chkSelObj and chkID travel together as a flag and a short id beside the show flag.
        /// </summary>
        void SetUnitSelectEffect(bool show, bool chkSelObj, short chkID);
        void PlaySoldierCastEffect();
        void PlaySoldierReloadEffect(float rate);
        void BuildingBroken(bool active);
        void ShowRemoveBuilding(bool bActive, long i64OwnerUID);
        void InvalidateMagicInfo(long uid);

        void PVP_MakeUnitComplete(long i64UID, int iWaitUnitCnt);
        void PVP_BuidCompelte(long i64UID);
        void SetAggro(long aggroPlayerUid);
        /// <summary>
        /// Besides the show flag, the gauge takes a progress value, a deltaSpeed and an int
        /// gaugeType.
        /// </summary>
        void ShowGauge(bool show, float progress, float deltaSpeed, int gaugeType);
        void DeActiveTarget(bool deActive);
        void ShowSubRangeForReplay(float time, float angle);
        void SetDemolish(bool value);
        void SetCloaking(bool cloak);
        void SetDeCloaking(bool deCloak);

        /// <summary>
        /// Starting CharmSong takes a prefab, a target position, a time and the BattleBullet.
        /// Skill_CharmSong_Stop takes no arguments.
        /// </summary>
        void Skill_CharmSong(string prefName, Vector3 targetPos, float time, BattleBullet bullet);
        void Skill_CharmSong_Stop();

        void Skill_QuickWalk(Vector3 targetPos, float radius, float time, float moveSpeed);

        void AddMoatList();
        /// <summary>
        /// Passes the uid alongside the tracking flag.
        /// </summary>
        void UnitCameraTracking(bool tracking, long uid);
    }
}
