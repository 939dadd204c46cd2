/*
 * Runs a scripted, step-by-step tutorial by reading per-step rows from TableQuestTutorial,
 * applying each row to the UI, the territory and the camera, and keeping the row's settings in
 * public properties for other code to read. DoTutorial is the single advance point. It finds the
 * first incomplete tutorial quest in group (0,0), may jump ahead to a step worked out by
 * GetTempQuestStep, applies row QuestStep+1 and then increments QuestStep. Update drives per-frame
 * work: finger blinking, advancing after a delay, and camera zoom. UpdateCheckUnit advances once
 * enough units exist. The finger, UI arrows, drop circle and world arrow are kept in fields, and
 * each is destroyed before it is made again. RestoreUIState gives back the UI that the steps
 * restricted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quest;
using BaseTable;
using Teldetec.Framework.Stage;
using ValtaNix;
using Simulator;

/// <summary>
/// One instance holds the whole tutorial state. Step settings are copied into these properties by
/// DoTutorial and stay unchanged until the next DoTutorial call overwrites them.
/// </summary>
public class QuestTutorial
{
	/// <summary>
	/// Both pick flags start true, so picking buildings and ground is allowed until a step row
	/// turns them off.
	/// </summary>
	private bool _IsEnablePickBuilding = true;
	public bool IsEnablePickBuilding { get { return _IsEnablePickBuilding; } set { _IsEnablePickBuilding = value; } }
	private bool _IsEnablePickGround = true;
	public bool IsEnablePickGround { get { return _IsEnablePickGround; } set { _IsEnablePickGround = value; } }

	
	private int _UnitKind1;					// 유닛구합[슬롯1
	public int UnitKind1 { get { return _UnitKind1; } set { _UnitKind1 = value; } }

	private int _UnitKind2;					// 유닛구합[슬롯2]
	public int UnitKind2 { get { return _UnitKind2; } set { _UnitKind2 = value; } }

	private int _UnitKind3;					// 유닛구합[슬롯3]
	public int UnitKind3 { get { return _UnitKind3; } set { _UnitKind3 = value; } }

	private int _UnitKind4;					// 유닛구합[슬롯4]
	public int UnitKind4 { get { return _UnitKind4; } set { _UnitKind4 = value; } }

	/// <summary>
	/// Starts true. While it is true, ClearUnitInfo leaves the unit groups of the previous step
	/// untouched.
	/// </summary>
	private bool _IsUnitDBUpdate = true;
	public bool IsUnitDBUpdate { get { return _IsUnitDBUpdate; } set { _IsUnitDBUpdate = value; } }

	private bool _IsEnableBuild;							// 건물생성	
	public bool IsEnableBuild { get { return _IsEnableBuild; } set { _IsEnableBuild = value; } }

	private int _BuildKind;									// 건물생성[건물종류]	
	public int BuildKind { get { return _BuildKind; } set { _BuildKind = value; } }

	private int _BuildPosX;									// 건물생성[800,610]에 보여준다.	
	public int BuildPosX { get { return _BuildPosX; } set { _BuildPosX = value; } }

	private int _BuildPosY;									   
	public int BuildPosY { get { return _BuildPosY; } set { _BuildPosY = value; } }

	private int _BuildSubkind;								// 0(기본) 1(전체맵 해금)	
	public int BuildSubkind { get { return _BuildSubkind; } set { _BuildSubkind = value; } }

	private bool _IsEnableBuildArrow;						// 건물생성에 [건물 생성시 화살표 보여줌]이 체크되어 있는경우 화살표 보여줌	
	public bool IsEnableBuildArrow { get { return _IsEnableBuildArrow; } set { _IsEnableBuildArrow = value; } }

	private bool _IsCheckUnit;								// 유닛체크[유닛체크하기]	
	public bool IsCheckUnit { get { return _IsCheckUnit; } set { _IsCheckUnit = value; } }

	private bool _IsEnableMakeOk;							// 유닛쌓기[유닛쌓기 OK 버튼을 보여줌]	
	public bool IsEnableMakeOk { get { return _IsEnableMakeOk; } set { _IsEnableMakeOk = value; } }

	private int _CheckUnitKind;								// 유닛체크[체크유닛종류]									   
	public int CheckUnitKind { get { return _CheckUnitKind; } set { _CheckUnitKind = value; } }

	private int _CheckUnitNum;								// 유닛체크[체크유닛수량]					   
	public int CheckUnitNum { get { return _CheckUnitNum; } set { _CheckUnitNum = value; } }

	private bool _IsShowDropPos;							// 유닛배치[범위] 하위칸에 1(보여줌)인경우 유닛 배치 범위 표시		
	public bool IsShowDropPos { get { return _IsShowDropPos; } set { _IsShowDropPos = value; } }

	/// <summary>
	/// Stored as (DropPosX, 0, DropPosY): the table's Y becomes the world Z axis.
	/// </summary>
	private Vector3 _vDropPos = Vector3.zero;				// 유닛배치[위치] 하위칸에 1(보여줌)인경우 유닛 배치 범위 표시 보여지는 위치
	public Vector3 vDropPos { get { return _vDropPos; } set { _vDropPos = value; } }

	/// <summary>
	/// DoTutorial resets this to zero when a quest starts from step 0. A non-zero value lets the
	/// drop marker and world arrow follow this position instead of the table's drop position.
	/// </summary>
	private Vector3 _vSoldierMoverPos = Vector3.zero;
	public Vector3 vSoldierMoverPos { get { return _vSoldierMoverPos; } set { _vSoldierMoverPos = value; } }

	/// <summary>
	/// DoTutorial resets this to 4 on every step and replaces it with AttackRange when AttackRange
	/// is positive.
	/// </summary>
	private float _DropRange;								// 유닛배치[범위]	
	public float DropRange { get { return _DropRange; } set { _DropRange = value; } }

	private float _AttackRange;								// 유닛배치[범위]	
	public float AttackRange { get { return _AttackRange; } set { _AttackRange = value; } }

	private int _DropUnitKind;								// 유닛배치[셀프배치 유닛종류]	
	public int DropUnitKind { get { return _DropUnitKind; } set { _DropUnitKind = value; } }

	private bool _IsEnableFinger;							// 손가락[손가락 보여줌]
	public bool IsEnableFinger { get { return _IsEnableFinger; } set { _IsEnableFinger = value; } }

	private bool _IsEnableArrow;							// 화살표[화살표 보여줌]
	public bool IsEnableArrow { get { return _IsEnableArrow; } set { _IsEnableArrow = value; } }

	private bool _IsEnableDelay;							// 딜레이시간[딜레이시간 사용여부]														
	public bool IsEnableDelay { get { return _IsEnableDelay; } set { _IsEnableDelay = value; } }
	private float _DelayTime;								// 딜레이시간[딜레이시간(초)]										   
	public float DelayTime { get { return _DelayTime; } set { _DelayTime = value; } }
	/// <summary>
	/// Real-time seconds at which the current delay started. A value of 0 means the delay has not
	/// started, and UpdateCheckDelayDo will not fire.
	/// </summary>
	private float _StartTime;
	public float StartTime { get { return _StartTime; } set { _StartTime = value; } }

	private bool _IsDefenseBattle;							// 방어전투[방어전투]														
	public bool IsDefenseBattle { get { return _IsDefenseBattle; } set { _IsDefenseBattle = value; } }
	private int _OffenseUnitKind1;							// 방어전투[적공격유닛타입(적 정보중에 공격유닛 슬롯 1에 해당되는 유닛)]										   
	public int OffenseUnitKind1 { get { return _OffenseUnitKind1; } set { _OffenseUnitKind1 = value; } }
	private int _OffenseUnitNum1;							// 방어전투[적공격유닛수량(적 정보중에 공격유닛 슬롯 1에 해당되는 수량)]										   
	public int OffenseUnitNum1 { get { return _OffenseUnitNum1; } set { _OffenseUnitNum1 = value; } }
	private int _OffenseUnitKind2;							// 방어전투[적공격유닛타입(적 정보중에 공격유닛 슬롯 2에 해당되는 유닛)]										   
	public int OffenseUnitKind2 { get { return _OffenseUnitKind2; } set { _OffenseUnitKind2 = value; } }
	private int _OffenseUnitNum2;							// 방어전투[적공격유닛수량(적 정보중에 공격유닛 슬롯 2에 해당되는 수량)]										   
	public int OffenseUnitNum2 { get { return _OffenseUnitNum2; } set { _OffenseUnitNum2 = value; } }
	private float _OffenseDropPosX;							// 방어전투[적공격유닛배치 위치x]										   
	public float OffenseDropPosX { get { return _OffenseDropPosX; } set { _OffenseDropPosX = value; } }
	private float _OffenseDropPosY;							// 방어전투[적공격유닛배치 위치y]										   
	public float OffenseDropPosY { get { return _OffenseDropPosY; } set { _OffenseDropPosY = value; } }

	private bool _IsEnableSkip;								// 퀘스트스킵[퀘스트스킵 버튼을 보여줌]	
	public bool IsEnableSkip { get { return _IsEnableSkip; } set { _IsEnableSkip = value; } }

	private bool _IsCameraMove;								// 카메라이동[카메라이동 유무]	
	public bool IsCameraMove { get { return _IsCameraMove; } set { _IsCameraMove = value; } }
	private float _CameraPosX;								// 카메라이동[목표위치 x]			
	public float CameraPosX { get { return _CameraPosX; } set { _CameraPosX = value; } }
	private float _CameraPosY;								// 카메라이동[목표위치 y]			
	public float CameraPosY { get { return _CameraPosY; } set { _CameraPosY = value; } }
	private float _CameraHeight;							// 카메라이동[목표 Height]			
	public float CameraHeight { get { return _CameraHeight; } set { _CameraHeight = value; } }
	/// <summary>
	/// Growth rate used by UpdateCameraHeight. It eases toward 1 and is reset to 0 when a step
	/// starts a new zoom.
	/// </summary>
	private float _AddSize = 0f;
	/// <summary>
	/// 1 zooms out and 2 zooms in, both over several frames. 0 with a positive CameraHeight sets
	/// the height at once. UpdateCameraHeight sets it back to 0 when the target is reached.
	/// </summary>
	private int _CameraZoom;								// 카메라이동[멀어지기, 가까워지기]	
	public int CameraZoom { get { return _CameraZoom; } set { _CameraZoom = value; } }

	private int _DestroyBuildHpRate;						// 건물파괴[진행률(0,20,40,60,80,100)]			
	public int DestroyBuildHpRate { get { return _DestroyBuildHpRate; } set { _DestroyBuildHpRate = value; } }

	private int _DestroyBuildKind;							// 건물파괴[건물종류]			
	public int DestroyBuildKind { get { return _DestroyBuildKind; } set { _DestroyBuildKind = value; } }

	private bool _IsUnbeatable;								// 방어전투[미처보호여부]														
	public bool IsUnbeatable { get { return _IsUnbeatable; } set { _IsUnbeatable = value; } }

	private int _TargetBuildKInd;							// 특정건물파괴[대상건물종류]										   
	public int TargetBuildKind { get { return _TargetBuildKInd; } set { _TargetBuildKInd = value; } }

	private string _uiName = string.Empty;								// UI 명
	public string UIName { get { return _uiName; } set { _uiName = value; } }

	private string _enableControl = string.Empty;						// 활성화 해야하는 jObject 명
	public string EnableControl { get { return _enableControl; } set { _enableControl = value; } }

	private float _FingerPosX;
	public float FingerPosX { get { return _FingerPosX; } set { _FingerPosX = value; } }

	private float _FingerPosY;
	public float FingerPosY { get { return _FingerPosY; } set { _FingerPosY = value; } }

	/// <summary>
	/// Count of rows already applied. DoTutorial loads row QuestStep+1 and then increments it, so
	/// after row N runs it holds N.
	/// </summary>
	private byte _QuestStep;
	public byte QuestStep { get { return _QuestStep; } set { _QuestStep = value; } }

	private float _FingerAniTime = 0.5f;									// 반짝이는 시간 조절
	/// <summary>
	/// Real time of the last finger blink tick. UpdateFinger compares it with _FingerAniTime.
	/// </summary>
	private float _LastSyncTime;
	/// <summary>
	/// Alternates on each blink tick. The drop effect spawns only on ticks where it was false
	/// before toggling.
	/// </summary>
	private bool _FingerFlag = false;

	private UISprite _SpriteFinger1 = null;
	private UISprite _SpriteFinger2 = null;

	/// <summary>
	/// Marker instances. Each Hide method destroys the matching field's object, and the Show and
	/// SetEnable methods replace it.
	/// </summary>
	private GameObject _goFinger = null;
	private GameObject _goArrow = null;
	private GameObject _goArrowQuestUI = null;
	private GameObject _goDropPos = null;
	private GameObject _goArrowObj = null;
	/// <summary>
	/// Cached parent for world-space markers, filled in lazily by GetObjectRoot.
	/// </summary>
	private GameObject _root = null;

	/// <summary>
	/// Once quest (1,1,80) is complete, SetArrowQuestButton clears this, and the attack-button
	/// arrow is not shown again by that method.
	/// </summary>
	private bool _IsShowQuestArrow = true;
	public bool IsShowQuestArrow { get { return _IsShowQuestArrow; } set { _IsShowQuestArrow = value; } }

	public bool IsTutorial(byte packagekind, byte groupkind, short questkind)
	{
		return NrTSingleton<TableQuestTutorial>.Instance.IsTutorial(packagekind, groupkind, questkind);
	}

	/// <summary>
	/// Checks the quest QuestManager currently has selected, rather than the one DoTutorial would
	/// pick from group (0,0).
	/// </summary>
	public bool IsTutorial()
	{
		return IsTutorial(NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind, NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind, NrTSingleton<QuestManager>.Instance.SelectQuestKind);
	}

	/// <summary>
	/// Works out how many rows to skip when a tutorial is resumed, based on the real state of
	/// buildings and units. Rows that neither break nor match add 1 each. Example: two plain rows
	/// give 2, then a build row whose building is still under construction adds 3, so the result is
	/// 5 and DoTutorial loads row 6. The method returns 0 when QuestStep is already non-zero, when
	/// no row broke the loop, or when no row had a build or unit check.
	/// </summary>
	public byte GetTempQuestStep(byte packagekind, byte groupkind, short questkind)
	{
		byte TempQuestStep = 0;

		bool isResult = false;
		bool isBuildingExist = false;
		bool isCheckUnitExist = false;

		if (QuestStep == 0)
		{
			// Rows are visited in the order the dictionary enumerates them. TempQuestStep counts
			// the rows passed so far.
			Dictionary<byte, NrQuestTutorialInfo> di_Step = NrTSingleton<TableQuestTutorial>.Instance.GetList(packagekind, groupkind, questkind);
			foreach (NrQuestTutorialInfo step in di_Step.Values)
			{
				if (step.IsEnableBuild == 1)
				{
					// Looks up the building by kind alone. The row's level requirement is compared
					// below.
					CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(step.BuildKind);
					if (building != null)
					{
						isBuildingExist = true;

						// 건물을 건설중일경우 완료될때까지 대기시킴
						if (CTerritoryBuilding.Status.BUILDING == building.GetStatus())
						{
							// The building is still being built, so the result skips 3 rows past
							// the current count and selects the building so the player sees it.
							TempQuestStep += 3;
							isResult = true;
							building.buildingObj.Select();
							break;
						}
						// 건물 레벨이 업그레이드 조건보다 낮은경우
						else if (building.level < step.BuildLevel)
						{
							// 건물이 업그레이드 중이라면 
							if (CTerritoryBuilding.Status.EXTENDING == building.GetStatus())
							{
								// 건물 업그레이드 조건보다 낮다면
								if (building.level < step.BuildLevel)
								{
									// The building is being upgraded but is not yet at BuildLevel,
									// so the result skips 2 rows past the current count and
									// selects the building.
									TempQuestStep += 2;
									isResult = true;
									building.buildingObj.Select();
									break;
								}
							}
							else
							{
								// Steps back one row, but never below 0. Example: three plain rows
								// give 3, and a building below the required level that is not
								// upgrading makes it 2, so DoTutorial loads row 3.
								TempQuestStep = (byte)(TempQuestStep == 0 ? 0 : TempQuestStep - 1);
								isResult = true;
								break;
							}
						}
						// 건물을 업그레이드중이나 완료되었을경우
						else if (CTerritoryBuilding.Status.NONE != building.GetStatus())
						{
							// Any status other than NONE with the level already met. This only
							// counts as a result when the row asks for a level above 1.
							if (1 < step.BuildLevel)
							{
								TempQuestStep += 3;
								isResult = true;
								break;
							}
						}
						// 업그레이드가 필요한 퀘스트인데 업그레이드 진행을 하지 않았을 경우
						else if (1 < step.BuildLevel)
						{
							// A level above 1 is required and already met, and the building is
							// idle, so the result skips 4 rows past the current count.
							TempQuestStep += 4;
							isResult = true;
							break;
						}
					}
					else
					{
						// The required building does not exist, so the step before this row is
						// replayed, using the same floor-at-0 step back.
						TempQuestStep = (byte)(TempQuestStep == 0 ? 0 : TempQuestStep - 1);

						isResult = true;
						break;
					}
				}

				if (step.IsCheckUnit == 1 && step.CheckUnitKind > 0)
				{
					// Marks that a unit-check row existed, so the result is not reset at the end
					// even when this row falls through.
					isCheckUnitExist = true;
					// 유닛체크
					{
						int trainingUnitNum = 0;

						// Units still in training are summed across every building, so queued
						// units count toward the target.
						List<CTerritoryBuilding> buildingList = NrTSingleton<CTerritory>.Instance.GetBuildingList();
						for (int i = 0; i < buildingList.Count; ++i)
						{
							trainingUnitNum += buildingList[i].GetTrainingUnitNum(step.CheckUnitKind);
						}

						int unitCount = NrTSingleton<CTerritory>.Instance.GetUnitCount(step.CheckUnitKind);
						// Units already owned meet the target, so the result skips 4 rows past the
						// current count.
						if (unitCount >= step.CheckUnitNum)
						{
							TempQuestStep += 4;
							isResult = true;
							break;
						}
						else
						{
							// 생산중이 유닛들이 있으나 체크 수량이 맞지 않을경우 체크유닛 2번째 UI를 열어준다.
							if (trainingUnitNum + unitCount < step.CheckUnitNum)
							{
								// 병력생산
								CTerritoryBuilding b = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)GameDef.eBUILDING_ID.BASECAMP);
								if (b != null)
								{
									b.buildingObj.Select();
								}

								TempQuestStep = (byte)(TempQuestStep == 0 ? 0 : TempQuestStep - 1);

								isResult = true;
								break;
							}
						}
					}
				}

				// Reached only by rows that did not break: either no build or check flag, or a
				// check that fell through.
				TempQuestStep++;
			}

			// Both resets run regardless of the count. A loop that ended without a break, or a
			// step list with no build or unit-check rows, resumes from step 0.
			if (!isResult)
				TempQuestStep = 0;

			// building or checkunit의 정보가 빠져있어 결과가 나오지 않을경우
			if (!isBuildingExist && !isCheckUnitExist)
				TempQuestStep = 0;
		}

		return TempQuestStep;
	}

	/// <summary>
	/// Returns the first quest in group (0,0)'s QuestLine that is a tutorial and not yet complete.
	/// Returns 0 when the group is missing or every tutorial quest is done.
	/// </summary>
	public short GetTutoQuestKind()
	{
		QuestGroup group = NrTSingleton<QuestManager>.Instance.GetGroup((byte)0, (byte)0);
		if (group == null)
			return 0;

		short tutoQuestKind = 0;

		List<short> li = group.QuestLine;
		foreach (short questKind in li)
		{
			if (IsTutorial(group.PackageKind, group.Kind, questKind) && !NrTSingleton<QuestManager>.Instance.IsComplete(group.PackageKind, group.Kind, questKind))
			{
				tutoQuestKind = questKind;
				break;
			}
		}

		return tutoQuestKind;
	}

	/// <summary>
	/// Counts tutorial quests in group (0,0), whether complete or not. Returns 0 when the group is
	/// missing.
	/// </summary>
	public int GetTutoQuestCount()
	{
		QuestGroup group = NrTSingleton<QuestManager>.Instance.GetGroup((byte)0, (byte)0);
		if (group == null)
			return 0;

		int tutoCount = 0;

		List<short> li = group.QuestLine;
		foreach (short questKind in li)
		{
			if (IsTutorial(group.PackageKind, group.Kind, questKind))
			{
				tutoCount++;
			}
		}

		return tutoCount;
	}

	/* Tutorial Method */
	public void DoTutorial(string strEventUIName = "")
	{
		// Package and group are fixed at 0. Only the quest kind comes from GetTutoQuestKind, and a
		// result of 0 makes the whole call do nothing.
		byte questpackagekind = 0;
		byte questgroupkind = 0;
		short questkind = GetTutoQuestKind();

		if (questkind > 0)
		{
			// 건물 생성 마지막 단계부터 시작
			byte TempQuestStep = 0;
			// Non-zero only while QuestStep is still 0. Once a step has been applied, the current
			// count is kept as it is.
			TempQuestStep = GetTempQuestStep(questpackagekind, questgroupkind, questkind);

			if (TempQuestStep > 0)
			{
				// 진행중이던 퀘스트 이외 퀘스트가 시작될수 있으므로 퀘스트 정보 갱신
				NrTSingleton<QuestManager>.Instance.SelectedQuest = QuestManager.MakeCode(questpackagekind, questgroupkind, questkind);
				// Selects the quest before jumping, because the quest being resumed may differ
				// from the one QuestManager had selected.
				QuestStep = TempQuestStep;
			}

			// 0단계 부터 시작일때 굴뚝을 보고 있을수 있으므로 리셋.
			if (QuestStep == 0)
			{
				NrTSingleton<QuestManager>.Instance.SelectedQuest = QuestManager.MakeCode(questpackagekind, questgroupkind, questkind);

				// A fresh start drops any remembered soldier mover position, so the checks further
				// down fall back to the table's drop position.
				vSoldierMoverPos = Vector3.zero;

				#region Funnels
				string strMsg = string.Format("SIEGE_TUTORIAL_{0}_START", questkind);
				NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog(strMsg);
				#endregion
			}

			// Rows are keyed from 1, so QuestStep 0 loads row 1. A missing row ends the call with
			// QuestStep unchanged.
			NrQuestTutorialInfo info = NrTSingleton<TableQuestTutorial>.Instance.Get(questpackagekind, questgroupkind, questkind, (byte)(QuestStep + 1));
			if (info == null)
				return;

			// DropUnitKind, IsEnableArrow and vSoldierMoverPos still hold the previous step's
			// values here, because they are reassigned further down. This holds the tutorial until
			// a soldier mover position is known.
			if (!IsEnableArrow && DropUnitKind == (int)MONSTER_TYPE.MONSTER_KIND31 && vSoldierMoverPos == Vector3.zero)
			{
				return;
			}

			// When a UI event name is passed, only a row whose EventUIName equals it may run. Any
			// other event returns without applying the row, though a resume jump above may already
			// have changed QuestStep.
			if (!string.IsNullOrEmpty(strEventUIName) && !info.EventUIName.Equals(strEventUIName))
			{
				return;
			}

			// Everything below copies the row into locals. Table flags are stored as numbers, and
			// any non-zero value counts as true.
			_uiName = info.UIName;
			bool isUIShow = info.IsUIShow == 0 ? false : true;
			string enableControlName = info.EnableControlName;
			bool isEnablePickBuilding = info.IsEnablePickBuilding == 0 ? false : true;
			bool isEnablePickGround = info.IsEnablePickGround == 0 ? false : true;
			int unitKind1 = info.UnitKind1;
			int unitCnt1 = info.UnitCnt1;
			int unitKind2 = info.UnitKind2;
			int unitCnt2 = info.UnitCnt2;
			int unitKind3 = info.UnitKind3;
			int unitCnt3 = info.UnitCnt3;
			int unitKind4 = info.UnitKind4;
			int unitCnt4 = info.UnitCnt4;
			bool isUnitDBUpdate = info.IsUnitDBUpdate == 0 ? false : true;
			bool isEnableFinger = info.IsEnableFinger == 0 ? false : true;
			float fingerPosX = info.FingerPosX;
			float fingerPosY = info.FingerPosY;
			bool isEnableArrow = info.IsEnableArrow == 0 ? false : true;
			bool isUICheck = info.IsUICheck == 0 ? false : true;
			string checkControlName = info.CheckControlName;
			bool isEnableFirstBattleResult = info.IsEnableFirstBattleResult == 0 ? false : true;
			bool isEnableBattleTop = info.IsEnableBattleTop == 0 ? false : true;
			bool isEnableBuild = info.IsEnableBuild == 0 ? false : true;
			int buildKind = info.BuildKind;
			int buildPosX = info.BuildPosX;
			int buildPosY = info.BuildPosY;
			// Starts at 0. It only changes if the map's tutorial settings supply a subkind in
			// GetBuildingPos.
			int buildSubkind = 0;		
			bool isEnableBuildArrow = info.IsEnableBuildArrow == 0 ? false : true;
			bool isCheckUnit = info.IsCheckUnit == 0 ? false : true;
			bool isEnableMakeOk = info.IsEnableMakeOk == 0 ? false : true;
			int checkUnitKind = info.CheckUnitKind;
			int checkUnitNum = info.CheckUnitNum;
			bool isDefenseBattle = info.IsDefenseBattle == 0 ? false : true;
			int offenseUnitKind1 = info.OffenseUnitKind1;
			int offenseUnitNum1 = info.OffenseUnitNum1;
			int offenseUnitKind2 = info.OffenseUnitKind2;
			int offenseUnitNum2 = info.OffenseUnitNum2;
			float offenseDropPosX = info.OffenseDropPosX;
			float offenseDropPosY = info.OffenseDropPosY;
			bool isShowDropPos = info.IsShowDropPos == 0 ? false : true;
			int dropUnitKind = info.DropUnitKind;
			float dropPosX = info.DropPosX;
			float dropPosY = info.DropPosY;
			bool isEnableDelay = info.IsEnableDelay == 0 ? false : true;
			float delayTime = info.DelayTime;
			string dialogueControlName = info.DialogueControlName;
			string spriteControlName = info.SpriteControlName;
			bool isDelayCheckClickEvent = info.IsDelayCheckClickEvent == 0 ? false : true;
			bool isQuestComplete = info.IsQuestComplete == 0 ? false : true;
			bool isEnableSkip = info.IsEnableSkip == 0 ? false : true;
			bool isCameraMove = info.IsCameraMove == 0 ? false : true;
			float cameraPosX = info.CameraPosX;
			float cameraPosY = info.CameraPosY;
			float cameraHeight = info.CameraHeight;
			int cameraZoom = info.CameraZoom;
			int destroy_Build_Hp_Rate = info.Destroy_Build_Hp_Rate;
			// An empty field becomes -1, meaning no building. Text that is not an integer makes
			// int.Parse throw a FormatException.
			int destroy_Build_Kind = string.IsNullOrEmpty(info.Destroy_Build_Kind) ? -1 : int.Parse(info.Destroy_Build_Kind);
			bool is_Unbeatable = info.Is_Unbeatable == 0 ? false : true;
			int target_Build_Kind = string.IsNullOrEmpty(info.Target_Build_Kind) ? -1 : int.Parse(info.Target_Build_Kind);
			bool isControlAttention = info.IsEnableControlAttention == 0 ? false : true;
			byte questLabelType = info.MsgType;
			string questLabelTextKey1 = info.MsgTextKey1;
			string questLabelTextKey2 = info.MsgTextKey2;
			int questLabelWithKind = info.MsgWithKind;
			bool isSupportUnit = info.IsSupportUnit == 0 ? false : true;
			bool isStairSoldierMover = info.IsStairSoldierMover == 0 ? false : true;

			// Splits "parent/control" into two parts. Example: "06.BottomRight/Button_Attack"
			// gives parent "06.BottomRight" and control "Button_Attack". One part gives just a
			// control name. Three or more parts leave both parent and control empty.
			string[] splitControlName = enableControlName.Split('/');
			string controlParent = string.Empty;
			_enableControl = string.Empty;
			if (1 == splitControlName.Length)
			{
				_enableControl = splitControlName[0];
			}
			else if (2 == splitControlName.Length)
			{
				controlParent = splitControlName[0];
				_enableControl = splitControlName[1];
			}

			// Rows naming "SelectBuilding" skip the UI restriction and the UI arrow.
			if (!string.IsNullOrEmpty(_uiName) && !_uiName.Equals("SelectBuilding"))
			{
				SetEnableUI(_uiName, isUIShow, _enableControl, isUICheck, controlParent, checkControlName, isCheckUnit);
			}

			// TutorialMarket
			if (_enableControl.Equals("Button_Market"))
			{
				// Stepping onto the market button makes an extra call on the main UI dialog,
				// passing null to SetButton.
				MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
				if (null != mainDlg)
				{
					mainDlg.SetButton(null);
				}
			}

			IsEnableMakeOk = isEnableMakeOk;
			IsEnablePickBuilding = isEnablePickBuilding;
			IsEnablePickGround = isEnablePickGround;
			ClearUnitInfo();
			UnitKind1 = unitKind1;
			UnitKind2 = unitKind2;
			UnitKind3 = unitKind3;
			UnitKind4 = unitKind4;

			// Normal steps write the units straight into the territory. Support-unit steps send
			// them to the battle simulator instead.
			if(!isSupportUnit)
			{
				SetUnitInfo(unitKind1, unitCnt1);
				SetUnitInfo(unitKind2, unitCnt2);
				SetUnitInfo(unitKind3, unitCnt3);
				SetUnitInfo(unitKind4, unitCnt4);
			}
			else
			{
				SetSupportUnit(unitKind1, unitCnt1);
				SetSupportUnit(unitKind2, unitCnt2);
				SetSupportUnit(unitKind3, unitCnt3);
				SetSupportUnit(unitKind4, unitCnt4);
			}

			IsUnitDBUpdate = isUnitDBUpdate;

			FingerPosX = fingerPosX;
			FingerPosY = fingerPosY;
			// Any finger already on screen is destroyed before a new one is made.
			SetEnableFinger(isEnableFinger, fingerPosX, fingerPosY);
			IsEnableFinger = isEnableFinger;

			// UI 화살표 표시
			if ((!string.IsNullOrEmpty(_uiName)) && !_uiName.Equals("SelectBuilding"))
			{
				SetEnableArrow(questpackagekind, questgroupkind, questkind, isEnableArrow, _uiName, controlParent, _enableControl);
			}
			IsEnableArrow = isEnableArrow;

			// UI 조작 설명
			if (isControlAttention)
			{
				// GetUIForm is passed a load type and a root, while the other branch only closes
				// the form. So the attention dialog is fetched only when the row asks for it, and
				// closed otherwise.
				ControlAttentionDlg controlAttentionDlg = UIFormManager.Instance.GetUIForm<ControlAttentionDlg>("ControlAttentionBG_New", "UI Root (2D)", TsLoadRequest.LoadType.None);

				if (null != controlAttentionDlg)
				{
					controlAttentionDlg.SetControl(_uiName, controlParent, _enableControl);
				}
			}
			else
			{
				// ControlAttentionDlg가 퀘스트중 뜨는 경우는 TutorialInfo에서 제공하는 프로퍼티 데이터에 의해 처리한다.
				UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);
			}

			// 전투결과 다이얼로그
			if(!isEnableFirstBattleResult)
			{
				UIFormManager.Instance.CloseUIForm<FirstBattleRecordDlg>(string.Empty);
			}

			// Chat and user name are requested off and the shield timer on. The setters below can
			// still force chat or name off whatever is requested.
			SetEnableBattleTopUI(isEnableBattleTop);
			SetEnableChatArea(false);
			SetEnableUserName(false);
			SetEnableShieldTime(true);

			Int16 mapuniq = NrTSingleton<CTerritory>.Instance.GetMapUniq();
			// Per-map settings may overwrite the row's build position and subkind through the ref
			// arguments before they are stored.
			NrTSingleton<TableQuestTutorialSettings>.Instance.GetBuildingPos(mapuniq, buildKind, ref buildPosX, ref buildPosY, ref buildSubkind);
			SetCreateTempBuildingInfo(buildKind, buildPosX, buildPosY, buildSubkind);
			IsEnableBuild = isEnableBuild;
			SetBuildArrow(buildKind, isEnableBuildArrow);
			IsEnableBuildArrow = isEnableBuildArrow;

			// 유닛체크
			SetCreateUnitInfo(checkUnitKind, checkUnitNum);
			// Set before SetMakeUnitUITutor runs further down, so the unit dialog sees this step's
			// unit-check flag.
			IsCheckUnit = isCheckUnit;

			// 방어전투
			if (isDefenseBattle)
			{
				// Any selected building is deselected before the defense battle stage is reserved.
				CTerritoryBuilding selectBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
				if (selectBuilding != null && selectBuilding.buildingObj != null)
				{
					NrTSingleton<TSelectBuildingManager>.Instance.CancleSelectBuilding();
				}

				OffenseUnitKind1 = offenseUnitKind1;
				OffenseUnitNum1 = offenseUnitNum1;
				OffenseUnitKind2 = offenseUnitKind2;
				OffenseUnitNum2 = offenseUnitNum2;
				OffenseDropPosX = offenseDropPosX;
				OffenseDropPosY = offenseDropPosY;
			
				// Writes straight into the backing fields. A map-specific enemy position therefore
				// replaces the table values just assigned, and the camera move on the next line
				// uses the result.
				NrTSingleton<TableQuestTutorialSettings>.Instance.GetEnemyPos(mapuniq, ref _OffenseDropPosX, ref _OffenseDropPosY);

				PublicMethod.CameraMoveToTerrainPos(OffenseDropPosX, OffenseDropPosY, 0f, 0.25f);

				//방공전투
				NrTSingleton<BattleRoom>.Instance.SetBattleMode(BattleRoom.eBattleMode.BATTLE_DEFENSE);
				// Switches the battle room to defense mode and reserves the defense stage to be
				// pushed, marking both the room and the viewer as quest-driven.
				StageSystem.ReservePushStage(new BattleDefenseStage());

				//방어시 시전의 권한을 가진 플레이어가 누구인지 파악해두어야 된다.
				NrTSingleton<BattleRoom>.Instance.IsQuest = true;
				BattleRoomViewer.IsQuest = true;
			}

			// 유닛 드랍 위치를 보여줍니다.
			{
				// Becomes true only when a sprite control is named and a target building kind is
				// set, that is, when target_Build_Kind is 0 or more.
				bool isSupportShowDropPos = false;
				if (!string.IsNullOrEmpty(spriteControlName))
				{
					isSupportShowDropPos = true;
				}

				if (0 > target_Build_Kind)
				{
					isSupportShowDropPos = false;
				}

				// The drop circle is redrawn only when the step neither follows a stair soldier
				// mover nor names a target building.
				if (!isStairSoldierMover && 0 > target_Build_Kind)
				{
					SetEnableDropPos(isShowDropPos, dropPosX, dropPosY, isSupportShowDropPos);
				}

				IsShowDropPos = isShowDropPos;
				DropUnitKind = dropUnitKind;
				// Stored even when the circle is not drawn, so other code reading vDropPos gets
				// this step's position.
				vDropPos = new Vector3(dropPosX, 0f, dropPosY);
			}

			// 대상 유닛 지정 우선하려면 0보다 커야 한다.
			if (Vector3.zero != vSoldierMoverPos && isStairSoldierMover || 0 <= target_Build_Kind)
			{
				// 보병수송기가 있으면 보병수송기 위치를 따라간다.
				if (0 <= target_Build_Kind)
				{
					// With a target building, the world arrow sits at the table's drop position
					// with height -5.
					SetEnableArrowObject(dropPosX, dropPosY, -5);
				}
				else
				{
					// Otherwise the arrow and the drop position follow the soldier mover, using
					// its x and z.
					IsShowDropPos = true;
					vDropPos = vSoldierMoverPos;
					SetEnableArrowObject(vDropPos.x, vDropPos.z);
				}
			}
			else
			{
				HideArrowObject();
			}

			// Example: AttackRange 6.5 gives DropRange 6.5, while AttackRange 0 leaves the 4
			// default.
			DropRange = 4f;
			if (0f < AttackRange)
			{
				DropRange = AttackRange;
			}

			// 딜레이 타임
			IsEnableDelay = isEnableDelay;
			DelayTime = delayTime;
			// The delay clock starts only when a dialogue control is named. Without one, StartTime
			// keeps its earlier value.
			if (!string.IsNullOrEmpty(dialogueControlName))
			{
				StartTime = Time.realtimeSinceStartup;
			}

			// Click-checked delays zero the clock, and UpdateCheckDelayDo ignores a StartTime of 0
			// until something else sets it.
			if (isDelayCheckClickEvent)
			{
				StartTime = 0;
			}

			// 대사 텍스트
			if (!string.IsNullOrEmpty(questLabelTextKey1) || !string.IsNullOrEmpty(questLabelTextKey2))
			{
				// Either key present opens the label. Each text is looked up in the "Interface"
				// table, and an empty key becomes an empty string.
				QuestLabelDlg questLabelDlg = UIFormManager.Instance.OpenUIForm<QuestLabelDlg>("QuestLabel_New", TsLoadRequest.LoadType.None, "UI Root (2D)");

				if (null != questLabelDlg)
				{
    					string label1 = !string.IsNullOrEmpty(questLabelTextKey1) ? NTextManager.Instance.GetText("Interface", questLabelTextKey1, string.Empty) : string.Empty;
        				string label2 = !string.IsNullOrEmpty(questLabelTextKey2) ? NTextManager.Instance.GetText("Interface", questLabelTextKey2, string.Empty) : string.Empty;

    					questLabelDlg.SetLabel((QuestLabelDlg.eQuestLabelType)questLabelType, label1, label2, questLabelWithKind, isEnableSkip);
				}
			}
			else
			{
				UIFormManager.Instance.CloseUIForm<QuestLabelDlg>(string.Empty);
			}

			// 튜토리얼 퀘스트 클리어 처리 
			if (isQuestComplete)
			{
				// Completion is sent to QuestManager in the same call that applies the row, so the
				// next GetTutoQuestKind call can move on to the next tutorial quest once the quest
				// counts as complete.
				NrTSingleton<QuestManager>.Instance.SendComplete(questpackagekind, questgroupkind, questkind);
			}

			// 튜토리얼 스킵 유무 처리
			IsEnableSkip = isEnableSkip;

			// 카메라 이동
			IsCameraMove = isCameraMove;
			CameraPosX = cameraPosX;
			CameraPosY = cameraPosY;
			CameraHeight = cameraHeight;
			CameraZoom = cameraZoom;

			if (IsCameraMove)
			{
				// Moves over 0.25 seconds, the same duration as the defense battle camera move
				// above.
				PublicMethod.CameraMoveToTerrainPos(CameraPosX, CameraPosY, 0f, 0.25f);
			}

			// A new zoom restarts the eased growth from 0, so each zoom begins slowly.
			if (0 < cameraZoom && 0f < cameraHeight)
			{
				_AddSize = 0f;
			}

			// With no zoom mode, a positive height is applied at once rather than over several
			// frames.
			if (cameraZoom == 0 && 0f < cameraHeight)
			{
				GlobalFunc.GetCamera().SetHeight(cameraHeight);
			}

			// 유닛 생산
			SetMakeUnitUITutor();

			// 건물파괴
			DestroyBuildHpRate = destroy_Build_Hp_Rate;
			// -1 from parsing means no building kind was given.
			DestroyBuildKind = destroy_Build_Kind;

			// 미처보호여부
			IsUnbeatable = is_Unbeatable;
			// After this assignment the call ends by incrementing QuestStep, so the next
			// DoTutorial call applies the next row.
			TargetBuildKind = target_Build_Kind;

			// next step
			QuestStep++;
		}
	}

	/* Event Method */
	private void SetEnableUI(string _uiName, bool _isUIShow, string _enableControlName, bool _isUICheck, string _checkControlParent, string _checkControlName, bool _isCheckUnit)
	{
		// Each lookup failure returns silently. A step whose UI is not loaded changes nothing
		// here.
		UIForm uiForm = UIFormManager.Instance.FindUIForm(_uiName);
		if (null == uiForm)
		{
			return;
		}

		UIPanel uiPanel = uiForm.GetComponent<UIPanel>();
		if (null == uiPanel)
		{
			return;
		}

		// Opens a hidden form only when the row asks for it to be shown. A form that is already
		// visible is left as it is.
		if (_isUIShow && !uiForm.Visible)
		{
			// false가 기본이기 때문에 setvalid를 해주지 않는다.
			uiForm.Open();
		}

		// 유닛체크 UI인데 닫기버튼이 보여지면 보호 Timer도 같이 돌아가서 batterUI동작에 장애가 됨.
		if (!_isCheckUnit && null != uiPanel)
		{
			// On steps other than unit checks, the close button is visible only when the step
			// highlights that button itself.
			bool isActive = _enableControlName.Equals("CloseButton");
			Transform trCloseButton = NkUtil.GetChild(uiPanel.transform, "CloseButton");
			if (null != trCloseButton)
			{
				trCloseButton.gameObject.SetActive(isActive);
			}
		}

		// Calls SetWidgetEnable with false, passing the highlighted control and its parent.
		PublicMethod.SetWidgetEnable(_uiName, false, _checkControlParent, _enableControlName);

		// On the main UI, every direct child of the panel is deactivated. The parent named in the
		// control path is then switched back on just below.
		if (_uiName.Equals("yMainUI_New6"))
		{
			int childCnt = uiPanel.transform.childCount;
			for (int i = 0; i < childCnt; ++i)
			{
				Transform childTransform = uiPanel.transform.GetChild(i);
				if (null != childTransform)
				{
					childTransform.gameObject.SetActive(false);
				}
			}
		}

		Transform tranParent = !string.IsNullOrEmpty(_checkControlParent) ? NkUtil.GetChild(uiPanel.transform, _checkControlParent) : null;
		if (null != tranParent)
		{
			tranParent.gameObject.SetActive(true);
		}

		if (_isUICheck)
		{
			PublicMethod.SetWidgetChecked(_uiName, false, _checkControlName);

			// 특정 UI에서 Toggle의 체크가 해제되어 있다.
			if (null != uiPanel)
			{
				Transform tranCheckParent = !string.IsNullOrEmpty(_checkControlParent) ? NkUtil.GetChild(uiPanel.transform, _checkControlParent) : null;
				// The toggle is looked up under the named parent when one exists, and under the
				// whole panel otherwise. It is then forced to checked.
				Transform tranExtendButton = (null != tranCheckParent) ? NkUtil.GetChild(tranCheckParent, _checkControlName) : NkUtil.GetChild(uiPanel.transform, _checkControlName);
				if (null != tranExtendButton)
				{
					UIToggle toggleExtendButton = tranExtendButton.GetComponent<UIToggle>();
					if (null != toggleExtendButton)
					{
						toggleExtendButton.value = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Makes the territory hold exactly _unitCnt units of a kind, and ignores a kind or count of 0
	/// or less. Example: an existing group of 3 with a target of 5 is cleared and AddUnit is called
	/// 5 times. A group of 5 is left untouched. A missing group gets 5 AddUnit calls directly.
	/// </summary>
	private void SetUnitInfo(int _unitKind, int _unitCnt)
	{
		// 정보 없을경우 등록시킴
		if (_unitKind > 0 && _unitCnt > 0)
		{
			CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(_unitKind);
			if (unitGroup != null)
			{
				if (NrTSingleton<CTerritory>.Instance.GetUnitCount(_unitKind) != _unitCnt)
				{
					unitGroup.Clear();

					for (short i = 0; i < _unitCnt; ++i)
					{
						NrTSingleton<CTerritory>.Instance.AddUnit(_unitKind);
					}
				}
			}
			else
			{
				for (short i = 0; i < _unitCnt; ++i)
				{
					NrTSingleton<CTerritory>.Instance.AddUnit(_unitKind);
				}
			}
		}
	}

	/// <summary>
	/// Sends the units to the battle simulator, stamped 2 frames after its current frame. Example:
	/// at frame 120 the message carries 122. This does nothing when no BattleRoomViewer instance
	/// exists or when kind or count is 0 or less.
	/// </summary>
	private void SetSupportUnit(int unitKind, int unitCnt)
	{
		if (unitKind <= 0 || unitCnt <= 0)
			return;

		if (BattleRoomViewer.Instance != null)
		{
			BattleRoomViewer.IsQuestAddUnit = true;

            SimQuestUnitInfo quest = new SimQuestUnitInfo(SimBattleStage.simulator.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind), unitCnt);
			SimBattleStage.simulator.EnqueSyncMessage(quest);
		}
	}

	/// <summary>
	/// Clears the four remembered unit slots only when IsUnitDBUpdate is false. Slots with kind 0
	/// or less are skipped.
	/// </summary>
	public void ClearUnitInfo()
	{
		if (!IsUnitDBUpdate)
		{
			ClearUnitInfo(UnitKind1);
			ClearUnitInfo(UnitKind2);
			ClearUnitInfo(UnitKind3);
			ClearUnitInfo(UnitKind4);
		}
	}

	private void ClearUnitInfo(int _unitKind)
	{
		if (_unitKind > 0)
		{
			CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(_unitKind);
			if (unitGroup != null)
			{
				unitGroup.Clear();
			}
		}
	}

	/// <summary>
	/// Always removes the old finger first, so at most one finger made by this path exists.
	/// </summary>
	private void SetEnableFinger(bool _isEnableFinger, float _posX, float _posY)
	{
		HideFinger();
		if (_isEnableFinger)
		{
			ShowFinger(_posX, _posY);
		}
		else
		{
			HideFinger();
		}
	}

	/// <summary>
	/// Clears both UI arrows before deciding, so turning the arrow off also removes the quest UI
	/// arrow.
	/// </summary>
	private void SetEnableArrow(byte questpackagekind, byte questgroupkind, short questkind, bool isEnableArrow, string uiName, string checkControlParent, string enableControlName)
	{
		HideArrow();
		if (isEnableArrow)
		{
			ShowArrow(questpackagekind, questgroupkind, questkind, uiName, checkControlParent, enableControlName);
		}
		else
		{
			HideArrow();
		}
	}

	public void SetEnableBattleTopUI(bool _isEnableBattleTop)
	{
		AttackMainDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5");
		if (null != attackMainDlg)
		{
			attackMainDlg.SetEnableBattleTopUI(_isEnableBattleTop);
		}
	}

	/// <summary>
	/// Only stores the values. Nothing is built here.
	/// </summary>
	public void SetCreateTempBuildingInfo(int _buildKind, int _buildPosX, int _buildPosY, int _buildSubkind)
	{
		BuildKind = _buildKind;
		BuildPosX = _buildPosX;
		BuildPosY = _buildPosY;
		BuildSubkind = _buildSubkind;
	}

	/// <summary>
	/// Toggles the quest arrow on the building of that kind, and does nothing if no such building
	/// exists.
	/// </summary>
	public void SetBuildArrow(int _buildKind, bool _isEnableBuildArrow)
	{
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(_buildKind);
		if (null != building)
		{
			building.buildingObj.ShowQuestArrow(_isEnableBuildArrow);

			// 큐브 중앙으로 카메라를 이동
			Vector3 objPos = Vector3.zero;
			objPos.x = building.buildingObj.CenterPos.x;
			objPos.z = building.buildingObj.CenterPos.z;
			// The building's centre is taken at height 1 so it can be projected onto the screen.
			objPos.y = 1f;

			// 터치구역을 가리기 때문에 화면 상단으로 벗어나도록 카메라를 이동
			if (_isEnableBuildArrow)
			{
				float screenWidth = Screen.width;
				float screenHeight = Screen.height;

				Vector3 move = Vector3.zero;
				// Example: on a 1080-pixel-high screen the aim point is raised by 135 pixels. The
				// camera target then moves to the terrain under that raised point, which places
				// the building lower on screen.
				move.y = screenHeight * 0.125f;

				Vector3 screenPos = MainCameraController.CamMain.WorldToScreenPoint(objPos);
				Vector3 temPos = screenPos + move;
				Ray screenPointToRay = MainCameraController.CamMain.ScreenPointToRay(temPos);

				int layermask = 1 << LayerMask.NameToLayer("D00_TERRAIN");
				RaycastHit hitInfo;
				// The ray is cast only against the D00_TERRAIN layer, up to 180 units. CamTarget
				// is then tweened to the hit point over 1 second.
				Physics.Raycast(screenPointToRay, out hitInfo, 180, layermask);

				GameObject obj = GameObject.Find("CamTarget");
				if (null != obj)
				{
					iTween.MoveTo(obj, hitInfo.point, 1f);
				}
			}
		}
	}

	/// <summary>
	/// Only stores the target. UpdateCheckUnit compares against it later.
	/// </summary>
	public void SetCreateUnitInfo(int _checkUnitKind, int _checkUnitNum)
	{
		CheckUnitKind = _checkUnitKind;
		CheckUnitNum = _checkUnitNum;
	}

	/// <summary>
	/// Matches any of the four slots. Empty slots hold 0, so passing 0 returns true whenever any
	/// slot is unset.
	/// </summary>
	public bool IsUnitKind(int _unitKind)
	{
		if (UnitKind1 == _unitKind)
		{
			return true;
		}

		if (UnitKind2 == _unitKind)
		{
			return true;
		}

		if (UnitKind3 == _unitKind)
		{
			return true;
		}

		if (UnitKind4 == _unitKind)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Undoes the restrictions of every row of the selected quest. Widgets are re-enabled and close
	/// buttons shown for every named UI except "SelectBuilding_New". The attention dialog is reset,
	/// and QuestManager's tutorial UI and control names are cleared.
	/// </summary>
	public void RestoreUIState()
	{
		byte packagekind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		byte groupkind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
		short questkind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;

		Dictionary<byte, NrQuestTutorialInfo> di_Step = NrTSingleton<TableQuestTutorial>.Instance.GetList(packagekind, groupkind, questkind);
		if (null != (object)di_Step)
		{
			// 튜토리얼 UI상태를 복원할때 원인! (완료되지 않은 튜토리얼 : UIName 존재 로."SelectBuilding" 이 나옴)
			foreach (NrQuestTutorialInfo info in di_Step.Values)
			{
				if (!string.IsNullOrEmpty(info.UIName))
				{
					if (!string.IsNullOrEmpty(info.UIName) && !info.UIName.Equals("SelectBuilding_New"))
					{
						PublicMethod.SetWidgetEnable(info.UIName, true, string.Empty, string.Empty);

						// CloseButton
						UIForm uiForm = UIFormManager.Instance.FindUIForm(info.UIName);
						if (null != uiForm)
						{
							Transform closeButton = NkUtil.GetChild(uiForm.transform, "CloseButton");
							if (null != closeButton)
							{
								closeButton.gameObject.SetActive(true);
							}
						}
					}

					ControlAttentionDlg controlAttentionDlg = UIFormManager.Instance.GetUIForm<ControlAttentionDlg>("ControlAttentionBG_New", "UI Root (2D)", TsLoadRequest.LoadType.None);

					if (null != controlAttentionDlg)
					{
						controlAttentionDlg.ResetControlInfo();
					}
				}
			}

			NrTSingleton<QuestManager>.Instance.TutorialInfo.UIName = string.Empty;
			NrTSingleton<QuestManager>.Instance.TutorialInfo.EnableControl = string.Empty;
		}

		// The shared UI is turned back on. Chat can still stay off here, because SetEnableChatArea
		// forces it off until tutorial quest 0-4 is complete.
		SetEnableBattleTopUI(true);
		SetEnableChatArea(true);
		SetEnableUserName(true);
		SetEnableShieldTime(true);
		// Removes the finger, both UI arrows and the world arrow. The drop circle is left in
		// place.
		HideFinger();
		HideArrow();
		HideArrowObject();

		// 튜토리얼 라벨 정리
		QuestLabelDlg questLabelDlg = UIFormManager.Instance.FindUIForm<QuestLabelDlg>("QuestLabel_New");
		if (null != questLabelDlg)
		{
			questLabelDlg.SetLabelHide();
		}

		// AttackMainDlg
		AttackMainDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5");
		if (null != attackMainDlg)
		{
			attackMainDlg.SetUI(AttackMainDlg.eType.NORMAL);
		}
	}

	/* Arrow & Dim */
	public void ShowFinger(float posX, float posY)
	{
		string path = @"Interface/tuto_finger";
		// The prefab is loaded first and instantiated further down under "UI Root (2D)/Anchor".
		// Returns silently if the prefab, the root or the anchor is missing.
		UnityEngine.Object finger = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == finger)
		{
			return;
		}

		GameObject rootObj = GameObject.Find("UI Root (2D)");
		if (null == rootObj)
		{
			return;
		}

		Transform anchor = NkUtil.GetChild(rootObj.transform, @"Anchor");
		if (null == anchor)
			return;

		_goFinger = UnityEngine.Object.Instantiate(finger) as GameObject;
		if (null == _goFinger)
		{
			return;
		}

		_goFinger.transform.parent = anchor;
		Vector3 scale = new Vector3();
		scale.x = 1;
		scale.y = 1;
		scale.z = 1;
		_goFinger.transform.localScale = scale;

		Vector3 pos = new Vector3();
		pos.x = posX;
		pos.y = posY;
		// The x and y come from the caller, while z keeps the prefab's own depth.
		pos.z = _goFinger.transform.localPosition.z;
		_goFinger.transform.localPosition = pos;

		// Resets the blink clock and hides both sprites, so UpdateFinger's first tick comes
		// _FingerAniTime seconds after this.
		_LastSyncTime = Time.realtimeSinceStartup;
		_SpriteFinger1 = UITool.GetControl<UISprite>(_goFinger, "Sprite (tuto_finger_01)");
		_SpriteFinger2 = UITool.GetControl<UISprite>(_goFinger, "Sprite (tuto_finger_02)");
		_SpriteFinger1.gameObject.SetActive(false);
		_SpriteFinger2.gameObject.SetActive(false);

		_goFinger.SetActive(true);
	}

	public void HideFinger()
	{
		if (null != _goFinger)
		{
			UnityEngine.Object.Destroy(_goFinger);
		}
	}

	/// <summary>
	/// Picks the arrow orientation for a tutorial quest's control and does nothing for non-tutorial
	/// quests. A close button gets an arrow below it. Button_Attack on the main UI gets a sideways
	/// arrow. InfoButton gets an arrow below, and every other control gets one above.
	/// </summary>
	public void ShowArrow(byte questpackagekind, byte questgroupkind, short questkind, string uiName, string _checkControlParent, string uiControlName)
	{
		if (IsTutorial(questpackagekind, questgroupkind, questkind))
		{
			if ("yMainUI_New6" != uiName)
			{
				if ("CloseButton" != uiControlName)
				{
					ShowArrow(uiName, _checkControlParent, uiControlName, true, false, true);
				}
				else
				{
					ShowArrow(uiName, _checkControlParent, uiControlName, false, false, true);
				}
			}
			else
			{
				if (uiControlName.Equals("Button_Attack"))
				{
					ShowArrow(uiName, _checkControlParent, uiControlName, false, false, false, 80);
				}
				else if (uiControlName.Equals("InfoButton"))
				{
					ShowArrow(uiName, _checkControlParent, uiControlName, false, false, true);
				}
				else
				{
					ShowArrow(uiName, _checkControlParent, uiControlName, true, false, true);
				}
			}
		}
	}

	/// <summary>
	/// Attaches the arrow as a child of the target control, so it follows the control. The control
	/// is searched under the parent path when one is given. Any missing piece returns before the
	/// arrow exists, except a missing BoxCollider, which leaves the arrow at local (0, 0, -30)
	/// unrotated.
	/// </summary>
	public void ShowArrow(string uiName, string _checkControlParent, string uiControlName, bool isDown, bool isLeft, bool isHorizon, int depth = 80)
	{
		UIForm form = UIFormManager.Instance.FindUIForm(uiName);
		if (null == form)
		{
			return;
		}

		Transform checkTransform = form.transform;
		if (!string.IsNullOrEmpty(_checkControlParent))
		{
			Transform transform = NkUtil.GetChild(form.transform, _checkControlParent);
			if (null == transform)
			{
				return;
			}

			checkTransform = transform;
		}

		Transform child = NkUtil.GetChild(checkTransform, uiControlName);
		if (null == child)
		{
			return;
		}

		// 그림 위치 및 화살표 타입
		float xPos = 0;
		float yPos = 0;
		float zPos = -30;
		float scale = 1;
		float rotationZ = 0;

		string path = @"Interface/tuto_arrow";
		UnityEngine.Object arrow = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == arrow)
		{
			return;
		}

		_goArrow = UnityEngine.Object.Instantiate(arrow) as GameObject;
		if (null == _goArrow)
		{
			return;
		}

		Vector2 formSize = new Vector2();
		UISprite uiSprite = _goArrow.GetComponentInChildren<UISprite>();
		if (null != uiSprite)
		{
			// The arrow sprite's size sets the offset from the control's collider centre.
			formSize = uiSprite.localSize;
		}

		BoxCollider boxCollider = child.GetComponent<BoxCollider>();
		if (null != boxCollider)
		{
			// Example: with collider centre (10, 20) and sprite 40x60, a horizontal arrow pointing
			// down sits at (10, 60) with rotation 0. A vertical arrow with isLeft false sits at
			// (-50, 20) with rotation 90. The y offset uses the sprite's width and the x offset
			// its height.
			if (isHorizon)
			{
				xPos = boxCollider.center.x;
				if (isDown)
				{
					yPos = boxCollider.center.y + formSize.x;
					rotationZ = 0;
				}
				else
				{
					yPos = boxCollider.center.y - formSize.x;
					rotationZ = 180;
				}
			}
			else
			{
				yPos = boxCollider.center.y;
				if (isLeft)
				{
					xPos = boxCollider.center.x + formSize.y;
					rotationZ = 270;
				}
				else
				{
					xPos = boxCollider.center.x - formSize.y;
					rotationZ = 90;
				}
			}
		}

		_goArrow.transform.parent = child;
		Vector3 vecScale = new Vector3();
		vecScale.x = scale;
		vecScale.y = scale;
		vecScale.z = scale;
		_goArrow.transform.localScale = vecScale;

		Vector3 pos = new Vector3();
		pos.x = xPos;
		pos.y = yPos;
		pos.z = zPos;
		_goArrow.transform.localPosition = pos;

		Vector3 rotation = new Vector3();
		rotation.x = 0;
		rotation.y = 0;
		rotation.z = rotationZ;
		_goArrow.transform.localEulerAngles = rotation;

		UIPanel panel = _goArrow.GetComponent<UIPanel>();
		// The caller's depth orders the arrow panel. SetArrowQuestButton passes 6 and other
		// callers use 80.
		panel.depth = depth;

		_goArrow.SetActive(true);

		// A disabled target button is switched back on so the player can press the control the
		// arrow points at.
		UIButton button = child.GetComponent<UIButton>();
		if (null != button && false == button.isEnabled)
			button.isEnabled = true;
	}

	/// <summary>
	/// Variant used for quest UI panels. It keeps its own arrow field, uses z -10 and a fixed depth
	/// of 80, and does not re-enable the button. Its offsets use the sprite's height for y and its
	/// width for x.
	/// </summary>
	public void ShowArrowQuestUI(string uiName, string _checkControlParent, string uiControlName, bool isDown, bool isLeft, bool isHorizon)
	{
		UIPanel panel = UITool.GetPanel(uiName);
		Transform checkTransform = panel.transform;
		if (!string.IsNullOrEmpty(_checkControlParent))
		{
			Transform transform = NkUtil.GetChild(panel.transform, _checkControlParent);
			if (null == transform)
			{
				return;
			}

			checkTransform = transform;
		}

		Transform child = NkUtil.GetChild(checkTransform, uiControlName);
		if (null == child)
		{
			return;
		}

		// 그림 위치 및 화살표 타입
		float xPos = 0;
		float yPos = 0;
		float zPos = -10;
		float scale = 1;
		float rotationZ = 0;

		string path = @"Interface/tuto_arrow";
		UnityEngine.Object arrow = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == arrow)
		{
			return;
		}

		_goArrowQuestUI = UnityEngine.Object.Instantiate(arrow) as GameObject;
		if (null == _goArrowQuestUI)
		{
			return;
		}

		Vector2 formSize = new Vector2();
		UISprite uiSprite = _goArrowQuestUI.GetComponentInChildren<UISprite>();
		if (null != uiSprite)
		{
			formSize = uiSprite.localSize;
		}

		BoxCollider boxCollider = child.GetComponent<BoxCollider>();
		if (null != boxCollider)
		{
			if (isHorizon)
			{
				xPos = boxCollider.center.x;
				if (isDown)
				{
					yPos = boxCollider.center.y + formSize.y;
					rotationZ = 0;
				}
				else
				{
					yPos = boxCollider.center.y - formSize.y;
					rotationZ = 180;
				}
			}
			else
			{
				yPos = boxCollider.center.y;
				if (isLeft)
				{
					xPos = boxCollider.center.x + formSize.x;
					rotationZ = 270;
				}
				else
				{
					xPos = boxCollider.center.x - formSize.x;
					rotationZ = 90;
				}
			}
		}

		_goArrowQuestUI.transform.parent = child;
		Vector3 vecScale = new Vector3();
		vecScale.x = scale;
		vecScale.y = scale;
		vecScale.z = scale;
		_goArrowQuestUI.transform.localScale = vecScale;

		Vector3 pos = new Vector3();
		pos.x = xPos;
		pos.y = yPos;
		pos.z = zPos;
		_goArrowQuestUI.transform.localPosition = pos;

		Vector3 rotation = new Vector3();
		rotation.x = 0;
		rotation.y = 0;
		rotation.z = rotationZ;
		_goArrowQuestUI.transform.localEulerAngles = rotation;
		
		UIPanel panel2 = _goArrowQuestUI.GetComponent<UIPanel>();
		panel2.depth = 80;

		_goArrowQuestUI.SetActive(true);
	}

	/// <summary>
	/// Destroys both UI arrow kinds together.
	/// </summary>
	public void HideArrow()
	{
		if (null != _goArrow)
		{
			UnityEngine.Object.Destroy(_goArrow);
		}

		if (null != _goArrowQuestUI)
		{
			UnityEngine.Object.Destroy(_goArrowQuestUI);
		}
	}

	/// <summary>
	/// Replaces any existing drop circle. The last argument only controls whether the camera moves
	/// to the new circle.
	/// </summary>
	public void SetEnableDropPos(bool _isShowDropPos, float _posX, float _posY, bool _isCameraMoveToDropPos)
	{
		if (_isShowDropPos)
		{
			HideDropPos();
			ShowDropPos(_posX, _posY, _isCameraMoveToDropPos);
		}
		else
		{
			HideDropPos();
		}
	}

	private GameObject GetObjectRoot()
	{
		if (_root == null)
		{
			_root = GameObject.Find(@"@InstantObject");

			if (_root == null)
			{
				_root = new GameObject(@"@InstantObject");
				UnityEngine.Object.DontDestroyOnLoad(_root);
			}
		}
		return _root;
	}

	public void ShowDropPos(float _posX, float _posY, bool _isCameraMoveToDropPos)
	{
		Vector3 position = Vector3.zero;
		// The caller's Y becomes world Z. The circle sits at height 1.
		position.x = _posX;
		position.z = _posY;
		position.y = 1f;

		UnityEngine.Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(@"Interface/attack_fov", "UI Root (2D)", TsLoadRequest.LoadType.None);
		_goDropPos = UnityEngine.Object.Instantiate(obj) as GameObject;
		// Only the "attack_range_large" child is kept as the drop marker, and it is scaled by 10.
		_goDropPos = NkUtil.GetChild(_goDropPos, @"attack_range_large");

		if (null == _goDropPos)
		{
			return;
		}

		_goDropPos.transform.position = position;
		_goDropPos.transform.localScale = new Vector3(10f, 10f, 10f);
		_goDropPos.transform.parent = GetObjectRoot().transform;

		_goDropPos.SetActive(true);

		// 카메라를 드랍 포인트로 이동 ( 화면 4분의1 에서 보여짐 )
		if (_isCameraMoveToDropPos)
		{
			float screenWidth = Screen.width;
			float screenHeight = Screen.height;

			Vector3 move = Vector3.zero;
			// Example: on a 1920x1080 screen the aim point shifts by 480 pixels right and 135
			// pixels up. The camera target then tweens to the terrain under it, leaving the circle
			// in the lower-left quarter of the view.
			move.x = screenWidth * 0.25f;
			move.y = screenHeight * 0.125f;

			Vector3 screenPos = MainCameraController.CamMain.WorldToScreenPoint(position);
			Vector3 temPos = screenPos + move;
			Ray screenPointToRay = MainCameraController.CamMain.ScreenPointToRay(temPos);

			int layermask = 1 << LayerMask.NameToLayer("D00_TERRAIN");
			RaycastHit hitInfo;
			Physics.Raycast(screenPointToRay, out hitInfo, 180, layermask);

			GameObject obj2 = GameObject.Find("CamTarget");
			if (null != obj2)
			{
				iTween.MoveTo(obj2, hitInfo.point, 1f);
			}
		}
	}

	public void HideDropPos()
	{
		if (null != _goDropPos)
		{
			UnityEngine.Object.Destroy(_goDropPos);
		}
	}

	/// <summary>
	/// Places the world arrow at (x, height, y), 10 times scale, under the instant-object root. The
	/// default height is 1, and DoTutorial passes -5 for target buildings.
	/// </summary>
	public void SetEnableArrowObject(float _posX, float _posY, float _height = 1f)
	{
		HideArrowObject();

		Vector3 position = Vector3.zero;
		position.x = _posX;
		position.z = _posY;
		position.y = _height;

		UnityEngine.Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(@"Interface/tuto_arrow_object", "UI Root (2D)", TsLoadRequest.LoadType.None);
		_goArrowObj = UnityEngine.Object.Instantiate(obj) as GameObject;
		if (null != _goArrowObj)
		{
			_goArrowObj.transform.position = position;
			_goArrowObj.transform.localScale = new Vector3(10f, 10f, 10f);
			_goArrowObj.transform.parent = GetObjectRoot().transform;

			_goArrowObj.SetActive(true);
		}
	}

	public void HideArrowObject()
	{
		if (null != _goArrowObj)
		{
			UnityEngine.Object.Destroy(_goArrowObj);
		}
	}

	/// <summary>
	/// Order per call: finger blink first, then a delay check that may advance the step, then
	/// camera zoom. Update does not call UpdateCheckUnit.
	/// </summary>
	public void Update()
	{
		UpdateFinger();
		UpdateCheckDelayDo();

		UpdateCameraHeight();
	}

	public void UpdateFinger()
	{
		if (null == _goFinger)
		{
			return;
		}

		if(!_goFinger.activeInHierarchy)
		{
			return ;
		}

		// Runs every _FingerAniTime seconds of real time. Both sprites are hidden, and on every
		// other tick a finger-drop effect spawns at world (FingerPosX, 1, FingerPosY). Example:
		// with 0.5 seconds and the flag starting false, effects appear at 0.5 and 1.5 seconds
		// after ShowFinger.
		if (null != _SpriteFinger1 && null != _SpriteFinger2 && Time.realtimeSinceStartup > (_LastSyncTime + _FingerAniTime) )
		{
			_SpriteFinger1.gameObject.SetActive(false);
			_SpriteFinger2.gameObject.SetActive(false);

			if (_FingerFlag == false)
			{
				Vector3	pos			= Vector3.zero;
						pos.x		= _FingerPosX;
						pos.y		= 1f;
                        pos.z		= _FingerPosY;

				InstantObjectManager.Make(@"Prefabs/Effects/eff_FingerDrop", pos, 1f);
			}
			_FingerFlag = !_FingerFlag;

			_LastSyncTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Advances the tutorial once enough units exist, and does nothing when CheckUnitKind is 0 or
	/// less.
	/// </summary>
	public void UpdateCheckUnit()
	{
		// 유닛 체크가 되면 다음 단계로 진행 시키고 유닛생산UI close
		if (CheckUnitKind > 0)
		{
			// 튜토리얼에서 체크
			if (IsCheckUnit)
			{
				// While the step is a unit check, any selected building is released on each call.
				NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();

				// 체크유닛
				{
					int unitCount = NrTSingleton<CTerritory>.Instance.GetUnitCount(CheckUnitKind);

					int trainingUnitNum = 0;

					List<CTerritoryBuilding> buildingList = NrTSingleton<CTerritory>.Instance.GetBuildingList();
					for (int i = 0; i < buildingList.Count; ++i)
					{
						trainingUnitNum += buildingList[i].GetTrainingUnitNum(CheckUnitKind);
					}

					// In tutorial check mode, units in training count toward the target. Example:
					// a target of 5 with 2 owned and 3 training advances now. The other branch
					// waits until 5 are owned.
					if (unitCount + trainingUnitNum >= CheckUnitNum)
					{
						DoTutorial();
					}
				}
			}
			else
			{
				int unitCount = NrTSingleton<CTerritory>.Instance.GetUnitCount(CheckUnitKind);
				if (unitCount >= CheckUnitNum)
				{
					DoTutorial();
				}
			}
		}
	}

	public void UpdateCheckDelayDo()
	{
		if (IsEnableDelay)
		{
			// Fires once more than DelayTime seconds of real time have passed. Example: StartTime
			// 100 and DelayTime 2 advance on the first call after 102. A StartTime of 0 never
			// fires.
			if (StartTime > 0f && DelayTime < Time.realtimeSinceStartup - StartTime)
			{
				DoTutorial();
			}
		}
	}

	/// <summary>
	/// Runs only with a positive target height and a zoom mode above 0. The growth step eases
	/// toward 1 each frame, at twice the rate when zooming in. Example: at a 0.02-second frame, the
	/// step grows 0, 0.02, 0.0396 when zooming out, and 0, 0.04 when zooming in.
	/// </summary>
	private void UpdateCameraHeight()
	{
		if (0f >= CameraHeight)
		{
			return;
		}

		if (0 >= CameraZoom)
		{
			return;
		}

		// 카메라 멀어지기
		if (1 == CameraZoom)
		{
			_AddSize = Mathf.Lerp(_AddSize, 1f, Time.deltaTime);
			if (GlobalFunc.GetCamera().Height < CameraHeight)
			{
				GlobalFunc.GetCamera().AddCamSize(_AddSize);
			}
			else
			{
				// Once the height has been passed, zoom mode is cleared and later frames return
				// early.
				CameraZoom = 0;
			}
		}

		// 카메라 가까워지기
		if (2 == CameraZoom)
		{
			_AddSize = Mathf.Lerp(_AddSize, 1f, Time.deltaTime * 2f);
			if (GlobalFunc.GetCamera().Height > CameraHeight)
			{
				GlobalFunc.GetCamera().AddCamSize(-_AddSize);
			}
			else
			{
				CameraZoom = 0;
			}
		}
	}

	/// <summary>
	/// True when any positive entry in the quest's NextQuestKind list is a tutorial quest in the
	/// same package and group. Entries of 0 or less are skipped.
	/// </summary>
	public bool IsNextTutorial(byte questpackagekind, byte questgroupkind, short questkind)
	{
		bool isNextTutorial = false;

		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(questpackagekind, questgroupkind, questkind);
		if (null != quest)
		{
			for (int i = 0; i < quest.NextQuestKind.Length; ++i)
			{
				int value = quest.NextQuestKind[i];
				if (value <= 0)
				{
					continue;
				}
				else
				{
					if (IsTutorial(questpackagekind, questgroupkind, (short)value))
					{
						isNextTutorial = true;
						break;
					}
				}
			}
		}

		return isNextTutorial;
	}

	/// <summary>
	/// Looks only at PREQUEST preconditions and parses each one's Param1 into a quest kind. The
	/// result is true when any positive kind is a tutorial in the same package and group.
	/// </summary>
	public bool IsPreTutorial(byte questpackagekind, byte questgroupkind, short questkind)
	{
		bool isPreTutorial = false;

		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(questpackagekind, questgroupkind, questkind);
		if (null != quest)
		{
			QuestPreConditionData[] arPreQuest = quest.FindPreConditions(QuestPreCondition.PRECONDITION.PREQUEST);
			if (null != arPreQuest)
			{
				for (int i = 0; i < arPreQuest.Length; ++i)
				{
					short preQuestKind = QuestManager.ParseQuestKind(arPreQuest[i].Param1);
					if (preQuestKind <= 0)
					{
						continue;
					}
					else
					{
						if (IsTutorial(questpackagekind, questgroupkind, preQuestKind))
						{
							isPreTutorial = true;
							break;
						}
					}
				}
			}
		}

		return isPreTutorial;
	}

	public void SetBattleCount()
	{
		AttackMainDlg attackMainDlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != attackMainDlg)
		{
			attackMainDlg.SetBattleCount();
		}
	}

	/// <summary>
	/// While the flag is set and quest (1,1,80) is incomplete, a sideways arrow is drawn on the
	/// main UI attack button at depth 6. Once that quest is complete, the flag is cleared for good.
	/// </summary>
	public void SetArrowQuestButton()
	{
		if (!IsShowQuestArrow)
		{
			HideArrow();
			return;
		}

		if (!NrTSingleton<QuestManager>.Instance.IsComplete(1, 1, 80))
		{
			HideArrow();
			ShowArrow("yMainUI_New6", "06.BottomRight", "Button_Attack", false, false, false, 6);
		}
		else
		{
			IsShowQuestArrow = false;
			HideArrow();
		}
	}

	/// <summary>
	/// A requested true is overridden to false until the quest is complete, so even RestoreUIState
	/// cannot show chat early. Does nothing when the main UI is not loaded.
	/// </summary>
	public void SetEnableChatArea(bool _isEnable)
	{
		// 튜토리얼 0-0-4 퀘스트가 완료되지 않았으면 채팅창 비활성화
		if (!NrTSingleton<QuestManager>.Instance.IsComplete((byte)eQUEST_TYPE.TUTORIAL, 0, 4))
		{
			_isEnable = false;
		}

		MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
		if (null == mainDlg)
		{
			return;
		}

		mainDlg.ShowChatArea(_isEnable);
	}

	/// <summary>
	/// A user whose status is REFUGEE never gets the name shown, whatever is requested.
	/// </summary>
	public void SetEnableUserName(bool _isEnable)
	{
		// 편한대로 처리중입니다.
		if (NrTSingleton<CUser>.Instance.UserStatus == (int)USER_STATUS.REFUGEE)
		{
			_isEnable = false;
		}

		MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
		if (null == mainDlg)
		{
			return;
		}

		mainDlg.ShowUserName(_isEnable);
	}

	/// <summary>
	/// Passes the request straight through, with no override. Does nothing when the main UI is not
	/// loaded.
	/// </summary>
	public void SetEnableShieldTime(bool _isEnable)
	{
		MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
		if (null == mainDlg)
		{
			return;
		}

		mainDlg.ShowShieldTime(_isEnable);
	}

	// 유닛 생산창의 튜토리얼 part 를 보여줌 ( 생산버튼 강제 생성 및 category sW 고정 )
	private void SetMakeUnitUITutor()
	{
		// Uses the IsCheckUnit value stored earlier in the same DoTutorial call, so the unit
		// dialog matches the current step.
		MakeUnitDlg makeUnitDlg = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != makeUnitDlg)
		{
			makeUnitDlg.EnableTutoObj(IsCheckUnit);
		}
	}
}
