/*
 * Drives the scene view of one placed building: its collider and footprint grid, construction and
 * upgrade scaffolding, wreckage, fire and crop-step damage effects, head-up panels, and the
 * select, drag and release cycle on the territory map and in PvP battles. OnCreate calls
 * AdjustObject, which builds these parts from pooled or loaded prefabs chosen by kind, footprint
 * size and scene. Calls that arrive while the building is fogged are stored in reserved flags, and
 * OnUpdate replays them once the building is visible; OnUpdate also refreshes the build gauge, the
 * break display, delayed destruction and the delayed attack clip. Selection starts in Select,
 * SelectPvPBuilding or SelectInVisit, continues through Drag, and ends in ReleaseMine,
 * CancelSelect or PvPCancelBuild. These keep TSelectBuildingManager.SelectObj, the selected flag
 * and the TerritoryMap cell blocks in step. Parts taken from TObjectPool and HeadUpManager are
 * handed back by ReturnBuildingPart on removal and on delayed destruction.
 */
using NavMeshPlus.Plugin;
using Teldetec.Framework.Stage;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Simulator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// View object for a building on top of TBaseObj. The fields below hold pooled parts and head-up
/// panels so they can be shown, hidden and handed back without being looked up again.
/// </summary>
public class TBuildingObj : TBaseObj
{
	/// <summary>
	/// PvP action state of the building. SelectBuildingStateProgress reads it to decide whether the
	/// remove-building control shows, and whether that control is in its removing state.
	/// </summary>
	public enum eBuildingState
	{
		BS_NONE,
		BS_BUILDUP,
		BS_CREATE_UNIT,
		BS_TECH,
		BS_REMOVE,
		BS_MAX
	}

	/// <summary>
	/// Number of fire slots. fireObject is allocated with the same five entries, so ShowFireEffect
	/// lights one flame for each 20 percent of HP lost.
	/// </summary>
	private const int MAX_FIRESTEP = 5;

	/// <summary>
	/// Pooled footprint grid, present while the building is selected or dragged. ShowGrid(false)
	/// returns it to TObjectPool and sets the field back to null.
	/// </summary>
	public GameObject grid;

	/// <summary>
	/// Ground plate chosen by MakePlate, either the plain or the quest variant. Showing scaffolding
	/// or wreckage hides it.
	/// </summary>
	private GameObject plate;

	/// <summary>
	/// Construction scaffolding. GetBuildUp takes it from the pool and MakeBuildUp instantiates it
	/// from a prefab; ShowBuildUp(false) and ReturnBuildingPart hand it back.
	/// </summary>
	private GameObject buildup;

	/// <summary>
	/// Upgrade scaffolding, made on demand by ShowUpgrade. ShowUpgrade(false), Die and
	/// ReturnBuildingPart return it to the pool.
	/// </summary>
	private GameObject upgrade;

	/// <summary>
	/// Wreckage model picked by kind in MakeDestroy. It stays inactive until ShowDestroy(true).
	/// </summary>
	private GameObject destroy;

	private GameObject Roof;

	private GameObject build_confrim;

	private UISprite build_confirm_enable;

	private UISprite build_confirm_disable;

	/// <summary>
	/// Cleared by every cancel, PvP cancel and successful release.
	/// </summary>
	public bool isShowBuildConfirmButton;

	/// <summary>
	/// The BuildContinue child of the model, which carries four direction buttons. It stays null on
	/// models without that child, and the continue-button methods then do nothing.
	/// </summary>
	private GameObject buildcontinue;

	/// <summary>
	/// Buttons in SE, SW, NW, NE order. UpdateBuildContinueButton pairs index i with the i-th
	/// neighbouring cell, so this order must match that cell array.
	/// </summary>
	private List<GameObject> buildcontinue_buttons = new List<GameObject>();

	/// <summary>
	/// TerritoryObject on baseGO, linked back to this object. Its updatePivot flag is switched off
	/// while scaffolding shows or an attack tween runs, and back on by DefenseTowerResume or
	/// BuildingBroken(true).
	/// </summary>
	private TerritoryObject objectComponent;

	/// <summary>
	/// Name and level panel shown while the building is selected.
	/// </summary>
	private GameObject panelHeadUp;

	/// <summary>
	/// Build-progress gauge panel, shared by the timed, rate-based and PvP gauge variants.
	/// </summary>
	private GameObject panelBuildUp;

	private GameObject panelCollect;

	/// <summary>
	/// Normal resource icon. IsActiveResourceIcon reads it together with the full icon to decide
	/// whether a tap collects resources instead of selecting the building.
	/// </summary>
	public GameObject panelResourceIcon;

	public GameObject panelResourceIconFull;

	private GameObject panelBuildUpUnitFace;

	private GameObject panelQuestArrow;

	private GameObject panel_build_ing_prison;

	private GameObject panelRotate;

	private GameObject panelSoldierMake;

	private GameObject panelGeneralInjured;

	private GameObject panelCampCapacity;

	private GameObject panelBuildingSelect;

	private GameObject panelBuildConfirm;

	private GameObject go_reinforced;

	/// <summary>
	/// True while the name and level panel is shown. While it is set, the build gauge, resource
	/// icons and camp capacity panel are forced off.
	/// </summary>
	private bool isShowSelectBuild;

	/// <summary>
	/// Set by Drag and cleared when the selection ends. While it is set, the timed build gauge is
	/// forced off.
	/// </summary>
	private bool isDragBuilding;

	private UIProgressBar uifs_buildup_gauge;

	private UILabel uilb_buildup_time;

	private UISprite uispr_buildup_unitface;

	private Transform trans_campcapacity_full;

	private Transform trans_campcapacity_normal;

	private UILabel uilb_capacity_camp;

	/// <summary>
	/// Last arguments given to a build gauge call. The timed variant compares them so an unchanged
	/// request returns early. A completetime or maketime of -1 switches Update_buildheadup to the
	/// plain progress-rate mode.
	/// </summary>
	private bool buildup_enable;

	private long buildup_completetime;

	private long buildup_maketime;

	private string buildup_sprite_name = string.Empty;

	private float buildup_progressRate;

	/// <summary>
	/// While true, OnUpdate refills the HP bar over ten seconds after ShowBreak.
	/// </summary>
	private bool bShowBreak;

	private float showBreakStartTime;

	private Animation explosion_ani;

	/// <summary>
	/// Game time at which Attack_PlayAnimaition starts the attack clip. 0 means no clip is pending.
	/// </summary>
	private float attackPlayTime;

	private TBaseObj targetObj;

	/// <summary>
	/// Position before the latest drag step, with the real time of that step in fix_time.
	/// ReleaseMine snaps back to it when the release comes within BuildingMovetime of the step.
	/// </summary>
	private float fix_x;

	private float fix_z;

	private float fix_time;

	private GameObject ArrowEffect;

	/// <summary>
	/// When set, CheckShow plays the work animation each time the building is shown.
	/// </summary>
	public bool isStateWork;

	/// <summary>
	/// Set by ShowUpgrade. CheckShow uses it to decide whether the upgrade scaffold is visible.
	/// </summary>
	public bool isUpgrade;

	public bool isExtension;

	public bool isBuildup;

	public bool isChangeRotate;

	public bool isTrap;

	public bool selected;

	/// <summary>
	/// PlayCoinEffect shows coins on hit only when this is above zero.
	/// </summary>
	public int DropCoin;

	/// <summary>
	/// Last soldier count passed to ShowCampCapacity.
	/// </summary>
	public int Capacity;

	/// <summary>
	/// Three fill-level markers found under body in OnCreate. SetResourceCapcity and
	/// SetSiegeResourceCapcity show at most one of them at a time.
	/// </summary>
	private Transform[] resource_capcity = new Transform[3];

	private float[,] collect_capacity_table = new float[,]
	{
		{
			-0.6f,
			-1.3f,
			-1.3f
		},
		{
			-0.6f,
			-1.3f,
			-1.3f
		},
		{
			-0.3f,
			-1.3f,
			-1.3f
		},
		{
			0f,
			-1.3f,
			-1.3f
		},
		{
			0f,
			-0.6f,
			-1.3f
		},
		{
			-0.3f,
			-0.3f,
			-1.3f
		},
		{
			-0.6f,
			0f,
			-1.3f
		},
		{
			-0.6f,
			0f,
			-0.8f
		},
		{
			-0.6f,
			-0.3f,
			-0.5f
		},
		{
			-0.6f,
			-0.6f,
			-0.3f
		},
		{
			-0.6f,
			-1.3f,
			0f
		}
	};

	/// <summary>
	/// Direct children named worker of the build-up scaffold, collected when it is made.
	/// ShowBuildUpWorkers toggles them.
	/// </summary>
	private List<GameObject> goBuildUpWorkers = new List<GameObject>();

	private List<GameObject> goUpgradeWorkers = new List<GameObject>();

	private bool m_bIsFirstOpenUI = true;

	/// <summary>
	/// When false, the BS_NONE state hides the remove-building control.
	/// </summary>
	public bool CanRemoveBuilding = true;

	private TBuildingObj.eBuildingState m_eBuildingState;

	/// <summary>
	/// These flags hold actions requested while CenterPos was not actively visible under fog.
	/// ReservedGhostProcess performs each one on the first update in which the building is visible.
	/// </summary>
	private bool reserveDisableEtcOption;

	private bool reservedHide;

	private bool reservedDestroy;

	private bool reservedHpAction;

	private bool reservedRiceAction;

	/// <summary>
	/// Unlike the other reserved flags, this one is not cleared after use, so
	/// SetDeActive(reservedDeactiveSetting) runs on every visible update while it stays set.
	/// </summary>
	public bool reservedDeactive;

	public bool reservedDeactiveSetting;

	/// <summary>
	/// Last active state given to set_trap_active. The reload effect plays only on a change from
	/// false to true.
	/// </summary>
	private bool m_bRechargeState = true;

	/// <summary>
	/// Game time after which a dead building is queued for destruction. Die sets it five seconds
	/// ahead in ADVENTURE battles, and OnUpdate sets it to -1 once used.
	/// </summary>
	private float dieTime;

	/// <summary>
	/// Position recorded when the building is selected or released. Cancels move the building back
	/// to it unless it is Vector3.zero, which counts as unset.
	/// </summary>
	public Vector3 SelectedPos = Vector3.zero;

	/// <summary>
	/// Crop step objects in shuffled order. ShowRiceHpAction hides them from the front as HP falls.
	/// </summary>
	private GameObject[] riceObject;

	private int[] riceRand;

	/// <summary>
	/// Percent values held for the reserved HP and crop actions. -1 means none has been stored yet.
	/// </summary>
	private int reservedHpActionPercent = -1;

	private int reservedRiceActionPercent = -1;

	/// <summary>
	/// Number of crop steps. The default of four is replaced by the child count of body/active in
	/// SetRiceObject.
	/// </summary>
	private int MAX_RICESTEP = 4;

	private GameObject[] fireObject = new GameObject[5];

	/// <summary>
	/// Random start value. On 3D models ShowFireEffect flips it after each flame, so flames
	/// alternate between the x side and the z side.
	/// </summary>
	private bool showFireToggle;

	/// <summary>
	/// Selection grid effect made on select. RemoveEffectObj hands it back.
	/// </summary>
	private GameObject select_pvpbuilding;

	/// <summary>
	/// The eff_dummy child, or the work child when eff_dummy is absent. Its visibility follows
	/// CheckShow and DisableEtcOption.
	/// </summary>
	private Transform eff_dummy;

	private Transform transform_work;

	private Animator animator_buildingWork;

	private tk2dSpriteAnimator tk2d_animator_mill_rotate;

	private tk2dSpriteAnimator tk2d_animator_mill_circle;

	private GameObject brokenObject;

	/// <summary>
	/// Game time before which SelectMotion ignores new calls.
	/// </summary>
	private float lastSelectScaleTime;

	public bool IsShowSelectBuild
	{
		get
		{
			return this.isShowSelectBuild;
		}
	}

	public float Buildup_ProgressRate
	{
		get
		{
			return this.buildup_progressRate;
		}
	}

	/// <summary>
	/// A selected building refreshes the PvP remove control at once, so a state change shows
	/// without selecting again.
	/// </summary>
	public void SetBuildingState(TBuildingObj.eBuildingState eState)
	{
		this.m_eBuildingState = eState;
		if (this.selected)
		{
			this.SelectBuildingStateProgress();
		}
	}

	public TBuildingObj.eBuildingState GetBuildingState()
	{
		return this.m_eBuildingState;
	}

	/// <summary>
	/// SetSubkind runs first because it may swap sizeX and sizeY, and the collider, grid, barricade
	/// and wreckage code after it all size from those fields.
	/// </summary>
	public void AdjustObject()
	{
		this.SetSubkind();
		this.MakeObjectComponent();
		this.MakeCollider();
		this.SetRiceObject();
		// Kinds 20 and 27 also get a Barricade component sized to the footprint.
		if (this.kind == 20 || this.kind == 27)
		{
			this.MakeBarricade();
		}
		// In RTS or PvP battle scenes of ADVENTURE type, natural objects stop here. They get no
		// range, wreckage, continue buttons, head-up UI or accessories.
		if (Scene.CurScene == Scene.Type.BATTLE_RTS || Scene.CurScene == Scene.Type.BATTLE_PVP)
		{
			if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.ADVENTURE && GameDef.IsNaturalObject(this.kind))
			{
				return;
			}
		}
		this.MakeRange();
		this.MakeDestroy();
		this.MakeBuildContinue();
		this.MakeUI();
		this.InitBuildingAccessory();
	}

	/// <summary>
	/// isTrap must be read before AdjustObject, because MakeDestroy and the scaffolding methods
	/// choose their prefabs from it.
	/// </summary>
	public override void OnCreate()
	{
		if (this.unitInfo != null)
		{
			this.isTrap = (this.unitInfo.istrap > 0);
		}
		this.base_scale = 1f;
		// Random.Range with int bounds excludes the upper bound, so the start is 0 or 1 with equal
		// chance.
		this.showFireToggle = (UnityEngine.Random.Range(0, 2) == 0);
		this.AdjustObject();
		if (null != this.body)
		{
			// The markers are looked up after AdjustObject, since they are searched under body.
			this.resource_capcity[0] = NkUtil.GetChild(this.body.transform, "capacity_01");
			this.resource_capcity[1] = NkUtil.GetChild(this.body.transform, "capacity_02");
			this.resource_capcity[2] = NkUtil.GetChild(this.body.transform, "capacity_03");
		}
		// The worker and prison head-ups are removed in every scene except the player's own
		// territory.
		if (Scene.CurScene != Scene.Type.MY_TERRITORY)
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(this.baseGO, "Building/building_worker_palace", true);
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(this.baseGO, "Building/building_worker_beacon", true);
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(this.baseGO, "Building/building_prison", true);
		}
		this.Set_PVP_Palace_Label();
		// subkind is passed as an angle in degrees. SetDirection writes the truncated angle back
		// into subkind only when a range or dummy range exists.
		this.SetDirection((float)this.subkind, true);
		this.InitBrokenObject();
		// Marks creation as complete once every part above is in place.
		this.createFinish = true;
	}

	/// <summary>
	/// Writes the owner's nickname into the palace name head-up. This runs only for kind 15 in an
	/// ADVENTURE battle room.
	/// </summary>
	private void Set_PVP_Palace_Label()
	{
		if (SimBattleStage.battleRoom == null)
		{
			return;
		}
		if (SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.ADVENTURE)
		{
			return;
		}
		if (this.kind == 15)
		{
			GameObject headUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/building_UserName_Palace2", true);
			if (headUp)
			{
				BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(this.owner_uid);
				if (player == null)
				{
					Debug.LogError("Simulator.BattlePlayer 가 null 입니다");
					return;
				}
				UILabel childControl = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(headUp, "user_name_temp");
				if (childControl)
				{
					childControl.text = player.NickName;
				}
			}
		}
	}

	/// <summary>
	/// Hides the grid first, because ShowGrid(false) also clears FocusObj and the build-area grid.
	/// Pooled parts are then returned, and the component's back reference is dropped before base
	/// removal.
	/// </summary>
	public override void OnRemove()
	{
		if (this.baseGO == null)
		{
			return;
		}
		if (this.grid != null && this.grid.activeSelf)
		{
			this.ShowGrid(false);
		}
		this.ReturnBuildingPart();
		this.objectComponent.BaseObj = null;
		base.OnRemove();
	}

	/// <summary>
	/// Called on every update, but does nothing while CenterPos is outside active fog visibility,
	/// so the stored actions wait. The flags run in a fixed order: deactivation, UI teardown, fire,
	/// crop steps, the wreckage swap, and then destruction.
	/// </summary>
	private void ReservedGhostProcess()
	{
		if (!FOWSystem.IsActiveVisible(this.CenterPos))
		{
			return;
		}
		if (this.reservedDeactive)
		{
			this.SetDeActive(this.reservedDeactiveSetting);
		}
		if (this.reserveDisableEtcOption)
		{
			this.DisableEtcOption();
			this.reserveDisableEtcOption = false;
		}
		if (this.reservedHpAction)
		{
			this.ShowFireEffect(this.reservedHpActionPercent);
			this.reservedHpAction = false;
		}
		if (this.reservedRiceAction)
		{
			this.ShowRiceHpAction(this.reservedRiceActionPercent);
			this.reservedRiceAction = false;
		}
		if (this.reservedHide)
		{
			this.ShowDestroy(true);
			this.HideFireEffect();
			this.SetColliderEnable(false);
			this.reservedHide = false;
		}
		// ReleaseSetting runs before the GameObject is destroyed. The flag is set by OnUpdate once
		// dieTime has passed.
		if (this.reservedDestroy)
		{
			this.ReleaseSetting();
			UnityEngine.Object.Destroy(this.baseGO);
			this.reservedDestroy = false;
		}
	}

	/// <summary>
	/// The ghost process runs before the gauge refresh, so actions held under fog are applied in
	/// the same frame the building becomes visible.
	/// </summary>
	public override void OnUpdate()
	{
		base.OnUpdate();
		this.ReservedGhostProcess();
		this.Update_buildheadup();
		if (this.bShowBreak)
		{
			// Break display: the HP fill rises linearly from 0 to 1 over ten seconds. For example,
			// 3 s after ShowBreak the fill is 0.3. Values between 0 and 0.1 are raised to 0.1 so
			// the bar shows from the first frames.
			float num = Time.time - this.showBreakStartTime;
			if (num > 10f)
			{
				this.bShowBreak = false;
			}
			float num2 = num / 10f;
			if (num2 > 0f && (double)num2 < 0.1)
			{
				num2 = 0.1f;
			}
			this.ShowHP(num2, 2f);
		}
		// Applies only to dead buildings with a pending dieTime, which Die sets only in ADVENTURE
		// battles. dieTime becomes -1 so this runs once, and destruction itself waits for
		// ReservedGhostProcess on a later visible update.
		if (this.dieTime > 0f && this.dieTime < Time.time && this.objectState == TBaseObj.eObjState.Dead)
		{
			this.dieTime = -1f;
			this.reservedDestroy = true;
			this.ReturnBuildingPart();
		}
		this.Attack_PlayAnimaition();
	}

	/// <summary>
	/// Derives a facing index when none was given, then puts the footprint into the order the
	/// facing expects.
	/// </summary>
	public void SetSubkind()
	{
		if (this.body == null)
		{
			return;
		}
		// When subkind is 0 it is set from the y component of the body's localRotation: 0, 90, 180
		// and 270 give 1 to 4. Any other value leaves it at 0.
		if (this.subkind == 0)
		{
			if (base.body.transform.localRotation.y == 0f)
			{
				this.subkind = 1;
			}
			if (base.body.transform.localRotation.y == 90f)
			{
				this.subkind = 2;
			}
			if (base.body.transform.localRotation.y == 180f)
			{
				this.subkind = 3;
			}
			if (base.body.transform.localRotation.y == 270f)
			{
				this.subkind = 4;
			}
		}
		// For subkinds 1 and 3 the footprint is ordered small side first, so 4x2 becomes 2x4.
		// Other subkinds keep the table order.
		if (this.subkind == 1 || this.subkind == 3)
		{
			if (this.sizeX > this.sizeY)
			{
				int num = this.sizeX;
				this.sizeX = this.sizeY;
				this.sizeY = num;
			}
		}
	}

	/// <summary>
	/// Needs a TerritoryObject already on baseGO and links it both ways. Its direction takes
	/// subkind, and its angle is half the table AttackAngle, so an AttackAngle of 120 gives 60.
	/// </summary>
	public void MakeObjectComponent()
	{
		this.objectComponent = this.baseGO.GetComponent<TerritoryObject>();
		this.objectComponent.BaseObj = this;
		this.objectComponent.direction = this.subkind;
		// Table rows are chosen by a row type derived from the battle room type, and None is used
		// outside a battle. Most table lookups in this class repeat this pattern.
		BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(this.kind, this.level, infoType);
		if (nrUnitInfo != null)
		{
			this.objectComponent.angle = nrUnitInfo.AttackAngle / 2f;
		}
	}

	/// <summary>
	/// Sizes the box collider to the footprint with a height chosen by kind, then resets the
	/// territory build grid.
	/// </summary>
	public void MakeCollider()
	{
		// In RTS battles, kinds 20, 27 and 17 keep their collider as it is and skip the grid
		// reset.
		if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS && (this.kind == 20 || this.kind == 27 || this.kind == 17))
		{
			return;
		}
		this.col = this.baseGO.GetComponent<BoxCollider>();
		if (this.col == null)
		{
			return;
		}
		// Box height by kind: 0.1 by default, 3.5 for defense towers, 1 for kinds 20 and 27, 2.5
		// for 999, 3 for 17, and 2 for 3001 and 3002.
		float num = 0.1f;
		if (GameDef.IsDefenseTower(this.kind))
		{
			num = 3.5f;
		}
		else if (this.kind == 20 || this.kind == 27)
		{
			num = 1f;
		}
		else if (this.kind == 999)
		{
			num = 2.5f;
		}
		else if (this.kind == 17)
		{
			num = 3f;
		}
		else if (this.kind == 3001 || this.kind == 3002)
		{
			num = 2f;
		}
		// Width and depth are divided by the collider transform's scale, so the box covers the
		// footprint in world units. For example, sizeX 3 at localScale.x 0.5 gives a local size of
		// 6. The center is half of each size, so the box starts at the object's origin corner.
		this.col.size = new Vector3((float)this.sizeX / this.col.transform.localScale.x, num, (float)this.sizeY / this.col.transform.localScale.z);
		this.col.center = new Vector3(this.col.size.x / 2f, num / 2f, this.col.size.z / 2f);
		// In territory scenes this hides the build-area grid and clears focus after the collider
		// changes.
		this.MakeGrid();
	}

	/// <summary>
	/// Adds a kinematic Rigidbody without gravity, so physics never moves the building but it still
	/// takes part in collision events. Only one is added per building.
	/// </summary>
	private void MakeRigidbody()
	{
		if (this.rigidbody == null)
		{
			this.rigidbody = this.baseGO.AddComponent<Rigidbody>();
			this.rigidbody.useGravity = false;
			this.rigidbody.isKinematic = true;
			this.rigidbody.angularDrag = 0f;
		}
	}

	/// <summary>
	/// Heights here are 4 for towers and kind 17, and there is no 3001 or 3002 case. The center set
	/// by MakeCollider is left unchanged.
	/// </summary>
	public void ChangeColliderSize(bool bselect)
	{
		if (this.col == null)
		{
			return;
		}
		float num = 0.1f;
		if (this.IsDefenseTower())
		{
			num = 4f;
		}
		else if (this.kind == 20 || this.kind == 27)
		{
			num = 1f;
		}
		else if (this.kind == 999)
		{
			num = 2.5f;
		}
		else if (this.kind == 17)
		{
			num = 4f;
		}
		// While selected the box grows 1.5 times on all three axes, except for defense towers. For
		// example, a 2x2 non-tower at unit scale goes from (2, 0.1, 2) to (3, 0.15, 3).
		float num2 = (!bselect) ? 1f : 1.5f;
		if (this.IsDefenseTower())
		{
			num2 = 1f;
		}
		this.col.size = new Vector3((float)this.sizeX / this.col.transform.localScale.x, num, (float)this.sizeY / this.col.transform.localScale.z) * num2;
	}

	/// <summary>
	/// Adds a Barricade to body, sizes it to the footprint, puts it on the D01_BARRICADE layer and
	/// links it back to this building. Repeated calls add another component each time.
	/// </summary>
	public Barricade MakeBarricade()
	{
		Barricade barricade = this.body.gameObject.AddComponent<Barricade>();
		barricade.enabled = true;
		barricade.SetSize(this.sizeX, this.sizeY);
		barricade.gameObject.layer = LayerMask.NameToLayer("D01_BARRICADE");
		barricade.buildingobj = this;
		return barricade;
	}

	/// <summary>
	/// Kinds 20, 27, 2002, 2003, 23, 17 and 15 have no scaffolding and get null.
	/// </summary>
	public GameObject GetBuildUp()
	{
		if (this.kind == 20 || this.kind == 27 || this.kind == 2002 || this.kind == 2003 || this.kind == 23 || this.kind == 17 || this.kind == 15)
		{
			return null;
		}
		BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfoType infoType2 = BaseTable.NrBuildingInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType2 = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(this.kind, infoType2);
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(this.kind, infoType);
		// The pool key puts the table SizeY first, so SizeX 3 with SizeY 2 gives build_new_2x3.
		// Kind 9 and kind 999 or traps replace this key.
		string text = string.Format("build_new_{0}x{1}", nrBuildingInfo.SizeY, nrBuildingInfo.SizeX);
		if (this.kind == 9)
		{
			text = "build_new_camp";
		}
		else if (this.kind == 999 || this.isTrap)
		{
			text = "build_new_firewagon";
		}
		// Item-producing buildings and kind 2001 take the tree variant. This check comes last, so
		// it wins over every key above.
		if (nrBuildingInfo.PRODUCE_ITEM_KIND > 0 || this.kind == 2001)
		{
			text = "build_new_2x2_tree";
		}
		this.buildup = TObjectPool.Instance.GetObjectPool(text);
		// Parented under baseGO at the center child's local position when one exists, otherwise at
		// the body's. It is left inactive, and direct children named worker are collected for
		// ShowBuildUpWorkers.
		if (null != this.buildup && null != this.baseGO && null != this.body)
		{
			this.buildup.transform.parent = this.baseGO.transform;
			this.buildup.transform.localPosition = ((!(this.trans_center != null)) ? this.body.transform.localPosition : this.trans_center.localPosition);
			this.buildup.SetActive(false);
			this.goBuildUpWorkers.Clear();
			int childCount = this.buildup.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = this.buildup.transform.GetChild(i);
				if (null != child && "worker" == child.name)
				{
					this.goBuildUpWorkers.Add(child.gameObject);
				}
			}
		}
		return this.buildup;
	}

	/// <summary>
	/// Same choice of model as GetBuildUp, but it loads and instantiates a prefab path instead of
	/// taking one from the pool. Kind 2001 is rejected up front instead of mapping to the tree.
	/// </summary>
	public void MakeBuildUp()
	{
		if (this.kind == 20 || this.kind == 27 || this.kind == 2001 || this.kind == 2002 || this.kind == 2003 || this.kind == 23 || this.kind == 17 || this.kind == 15)
		{
			return;
		}
		BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfoType infoType2 = BaseTable.NrBuildingInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType2 = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(this.kind, infoType2);
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(this.kind, infoType);
		string text = string.Format("{0}Buildup_01/build_new_{1}x{2}", "Prefabs/building/", nrBuildingInfo.SizeY, nrBuildingInfo.SizeX);
		if (this.kind == 9)
		{
			text = string.Format("{0}Buildup_01/build_new_camp", "Prefabs/building/");
		}
		else if (this.kind == 999 || this.isTrap)
		{
			text = string.Format("{0}Buildup_01/build_new_firewagon", "Prefabs/building/");
		}
		if (nrBuildingInfo.PRODUCE_ITEM_KIND > 0)
		{
			text = string.Format("{0}Buildup_01/build_new_2x2_tree", "Prefabs/building/");
		}
		// A missing prefab leaves buildup as it was.
		UnityEngine.Object prefab = TsLoaderManager.Instance.Load_Object(text, TsLoadRequest.LoadType.None);
		if (prefab == null)
		{
			return;
		}
		this.buildup = (UnityEngine.Object.Instantiate(prefab) as GameObject);
		if (null != this.buildup && null != this.baseGO && null != this.body)
		{
			this.buildup.transform.parent = this.baseGO.transform;
			this.buildup.transform.localPosition = ((!(this.trans_center != null)) ? this.body.transform.localPosition : this.trans_center.localPosition);
			this.buildup.SetActive(false);
			this.goBuildUpWorkers.Clear();
			int childCount = this.buildup.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = this.buildup.transform.GetChild(i);
				if (null != child && "worker" == child.name)
				{
					this.goBuildUpWorkers.Add(child.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Wreckage key by kind: 1x1 for 20 and 27; 2x2 for towers, traps, 24 to 26 and 42 to 45; 5x5
	/// for 9 and 41; 6x6 for 15; a castle-gate model for 17; and 4x4 for everything else.
	/// </summary>
	public void MakeDestroy()
	{
		string loadedLevelName = Application.loadedLevelName;
		string objkey;
		if (this.kind == 20 || this.kind == 27)
		{
			objkey = "wreckage1x1";
		}
		else if (GameDef.IsDefenseTower(this.kind) || this.isTrap)
		{
			objkey = "wreckage2x2";
		}
		else if (this.kind == 24 || this.kind == 25 || this.kind == 26)
		{
			objkey = "wreckage2x2";
		}
		else if (this.kind == 42 || this.kind == 43 || this.kind == 44 || this.kind == 45)
		{
			objkey = "wreckage2x2";
		}
		else if (this.kind == 9 || this.kind == 41)
		{
			objkey = "wreckage5x5";
		}
		else if (this.kind == 15)
		{
			objkey = "wreckage6x6";
		}
		else if (this.kind == 17)
		{
			objkey = "wreckage_castlegate";
		}
		else
		{
			objkey = "wreckage4x4";
		}
		this.destroy = TObjectPool.Instance.GetObjectPool(objkey);
		if (null != this.destroy)
		{
			if (null != this.baseGO && null != this.body)
			{
				this.destroy.transform.parent = this.baseGO.transform;
				// Placed at the footprint center, so sizeX 4 and sizeY 4 give (2, 0, 2).
				this.destroy.transform.localPosition = new Vector3((float)this.sizeX / 2f, 0f, (float)this.sizeY / 2f);
				if (this.kind == 17)
				{
					// Kind 17 copies the body's world rotation as the wreckage's local rotation,
					// so the wreckage matches the gate's facing.
					this.destroy.transform.localRotation = this.body.transform.rotation;
				}
			}
			// Deactivated even when baseGO or body is missing, so a pooled wreckage never shows
			// before ShowDestroy.
			this.destroy.SetActive(false);
		}
	}

	public void MakeBuildContinue()
	{
		Transform transform = NkUtil.GetChild(this.baseGO.transform, "BuildContinue");
		if (null == transform)
		{
			return;
		}
		this.buildcontinue = transform.gameObject;
		// The buttons of this model only: an upgrade's new model (ChangeGameObject) makes its own four.
		this.buildcontinue_buttons.Clear();
		this.buildcontinue.SetActive(false);
		string[] array = new string[]
		{
			"Button1",
			"Button2",
			"Button3",
			"Button4"
		};
		string[] array2 = new string[]
		{
			"OnClickContinueMake_SE",
			"OnClickContinueMake_SW",
			"OnClickContinueMake_NW",
			"OnClickContinueMake_NE"
		};
		// Button i carries this building as its data and sends the i-th handler name to the scene
		// object named UIEventBuildSelect.
		for (int i = 0; i < array.Length; i++)
		{
			UIButtonEx uIButtonEx = null;
			UIButtonMessage uIButtonMessage = null;
			uIButtonEx = UITool.GetControl<UIButtonEx>(this.buildcontinue, array[i]);
			uIButtonEx.data = this;
			uIButtonMessage = uIButtonEx.GetComponent<UIButtonMessage>();
			uIButtonMessage.target = GameObject.Find("UIEventBuildSelect");
			uIButtonMessage.functionName = array2[i];
			this.buildcontinue_buttons.Add(uIButtonEx.gameObject);
		}
	}

	/// <summary>
	/// Siege variant, used in the BATTLE_RTS scene.
	/// </summary>
	public void SetSiegeResourceCapcity(float percent)
	{
		if (null == this.body)
		{
			return;
		}
		Transform[] array = this.resource_capcity;
		// All markers are hidden first. If any marker is missing, the method returns at that point
		// and none is shown.
		for (int i = 0; i < array.Length; i++)
		{
			Transform transform = array[i];
			if (null == transform)
			{
				return;
			}
			transform.gameObject.SetActive(false);
		}
		// Shows one marker by fraction: 0.67 or more shows the third, 0.34 or more the second, and
		// above 0.01 the first. So 0.5 shows the second and 0.005 shows none.
		if (percent >= 0.67f)
		{
			this.resource_capcity[2].gameObject.SetActive(true);
		}
		else if (percent >= 0.34f)
		{
			this.resource_capcity[1].gameObject.SetActive(true);
		}
		else if (percent > 0.01f)
		{
			this.resource_capcity[0].gameObject.SetActive(true);
		}
	}

	public void SetResourceCapcity(float percent)
	{
		if (null == this.body)
		{
			return;
		}
		Transform[] array = this.resource_capcity;
		for (int i = 0; i < array.Length; i++)
		{
			Transform transform = array[i];
			if (null == transform)
			{
				return;
			}
			transform.gameObject.SetActive(false);
		}
		// Territory thresholds: 0.8 or more shows the third marker, 0.3 or more the second, and
		// anything above 0 the first. So 0.5 shows the second and 0 shows none.
		if (percent >= 0.8f)
		{
			this.resource_capcity[2].gameObject.SetActive(true);
		}
		else if (percent >= 0.3f)
		{
			this.resource_capcity[1].gameObject.SetActive(true);
		}
		else if (percent > 0f)
		{
			this.resource_capcity[0].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Chooses the siege thresholds in the BATTLE_RTS scene and the territory thresholds everywhere
	/// else.
	/// </summary>
	public void SetCollectCapacity(float percent)
	{
		if (Scene.CurScene == Scene.Type.BATTLE_RTS)
		{
			this.SetSiegeResourceCapcity(percent);
		}
		else
		{
			this.SetResourceCapcity(percent);
		}
	}

	/// <summary>
	/// Swaps the building body for its construction scaffolding, or back again.
	/// </summary>
	public void ShowBuildUp(bool bshow)
	{
		if (bshow)
		{
			// Scaffolding is fetched from the pool and activated only when none is held. Hiding
			// returns it and clears the field.
			if (this.buildup == null)
			{
				this.buildup = this.GetBuildUp();
				if (null != this.buildup)
				{
					this.buildup.SetActive(true);
				}
			}
		}
		else if (this.buildup != null)
		{
			TObjectPool.Instance.ReturnObject(this.buildup);
			this.buildup = null;
		}
		// The body and plate always show the opposite of the scaffolding.
		if (null != this.body)
		{
			this.body.SetActive(!bshow);
			if (this.plate != null)
			{
				this.plate.SetActive(!bshow);
			}
		}
		// Turret tracking is switched off while the scaffolding shows, and any running pivot tween
		// is stopped.
		if (null != this.objectComponent)
		{
			this.objectComponent.updatePivot = !bshow;
			if (!this.objectComponent.updatePivot && this.pivot != null)
			{
				iTween.Stop(this.pivot);
			}
		}
	}

	public void SetColliderEnable(bool enable)
	{
		if (this.col != null)
		{
			this.col.enabled = enable;
		}
	}

	public bool IsShowDestroy()
	{
		return !(this.destroy == null) && this.destroy.activeSelf;
	}

	/// <summary>
	/// Showing wreckage also hides the upgrade scaffold, the plate and the body. Hiding it brings
	/// the plate and body back.
	/// </summary>
	public void ShowDestroy(bool bshow)
	{
		if (null == this.body)
		{
			return;
		}
		if (bshow && this.upgrade != null)
		{
			this.upgrade.SetActive(false);
		}
		if (this.plate != null)
		{
			this.plate.SetActive(!bshow);
		}
		// The wreckage is never shown for traps or kind 3001, though hiding always goes through.
		// It is toggled only when no fog system exists or the position is visible.
		if (null != this.destroy && ((!this.IsTrap() && this.kind != 3001) || !bshow) && (FOWSystem.instance == null || FOWSystem.instance.IsVisible(this.baseGO.transform.position)))
		{
			this.destroy.SetActive(bshow);
		}
		if (this.body != null)
		{
			this.body.gameObject.SetActive(!bshow);
		}
	}

	/// <summary>
	/// Chooses the effect by the larger footprint side: towers use the tower effect, 2 or less uses
	/// small, 3 to 4 uses middle, and anything larger uses big. For example, 3x5 uses 5, so big.
	/// </summary>
	public void ShowExplosion()
	{
		int num = (this.sizeX <= this.sizeY) ? this.sizeY : this.sizeX;
		string assetName;
		if (GameDef.IsDefenseTower(this.kind))
		{
			assetName = string.Format("prefabs/effects/eff_grid_explosion_tower", new object[0]);
		}
		else if (num <= 2)
		{
			assetName = string.Format("prefabs/effects/eff_grid_explosion_small", new object[0]);
		}
		else if (num <= 4)
		{
			assetName = string.Format("prefabs/effects/eff_grid_explosion_middle", new object[0]);
		}
		else
		{
			assetName = string.Format("prefabs/effects/eff_grid_explosion_big", new object[0]);
		}
		InstantObjectManager.Make(assetName, this.CenterPos, 10f, null);
	}

	/// <summary>
	/// Towers get the protection effect at scale 1. Other buildings scale it uniformly by sizeX, so
	/// a 4-wide building gets scale 4.
	/// </summary>
	private void make_reinforce()
	{
		if (null == this.trans_center)
		{
			return;
		}
		string text = string.Empty;
		float localScale_XYZ = 0f;
		if (this.IsDefenseTower())
		{
			text = "Prefabs/Effects/eff_buff_portection_tower";
			localScale_XYZ = 1f;
		}
		else
		{
			text = "Prefabs/Effects/eff_buff_portection";
			localScale_XYZ = (float)this.sizeX;
		}
		UnityEngine.Object prefab = TsLoaderManager.Instance.Load_Object(text, TsLoadRequest.LoadType.None);
		this.go_reinforced = (UnityEngine.Object.Instantiate(prefab) as GameObject);
		if (null == this.go_reinforced)
		{
			return;
		}
		this.go_reinforced.transform.parent = this.trans_center;
		this.go_reinforced.transform.localPosition = new Vector3(0f, 0f, 0f);
		this.go_reinforced.transform.localScale = new Vector3(localScale_XYZ, localScale_XYZ, localScale_XYZ);
	}

	/// <summary>
	/// The effect is made the first time it is shown. A hide request before that does nothing.
	/// </summary>
	public void ShowReinforce(bool show)
	{
		if (null == this.go_reinforced && !show)
		{
			return;
		}
		if (null == this.go_reinforced)
		{
			this.make_reinforce();
		}
		if (this.go_reinforced != null)
		{
			this.go_reinforced.gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// Pooled upgrade scaffold. Kinds 20, 27 and 23 have none and get null.
	/// </summary>
	public GameObject GetUpgrade()
	{
		if (this.kind == 20 || this.kind == 27 || this.kind == 23)
		{
			return null;
		}
		BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfoType infoType2 = BaseTable.NrBuildingInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType2 = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(this.kind, infoType2);
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(this.kind, infoType);
		int num = this.sizeX;
		int num2 = this.sizeY;
		if (num > this.sizeY)
		{
			// Three XORs swap the two ints without a temporary, so the small side comes first:
			// (4,2) becomes (6,2), then (6,4), then (2,4), giving build_ing_2x4_01.
			num ^= num2;
			num2 ^= num;
			num ^= num2;
		}
		string text = string.Format("build_ing_{0}x{1}_01", num, num2);
		if (this.kind == 999 || this.isTrap)
		{
			text = "build_ing_firewagon";
		}
		// Later checks replace earlier keys. The ADVENTURE pvp_ key replaces the firewagon key;
		// kinds 9, 17 and 15 replace that; and the item-producing tree key replaces everything.
		if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.ADVENTURE)
		{
			text = string.Format("pvp_build_ing_{0}x{1}_01", num, num2);
		}
		if (this.kind == 9)
		{
			text = "build_ing_camp_01";
		}
		if (this.kind == 17)
		{
			text = "build_ing_castlegate_01";
		}
		if (this.kind == 15)
		{
			text = "build_ing_palace_01";
		}
		if (nrBuildingInfo.PRODUCE_ITEM_KIND > 0)
		{
			text = "build_ing_2x2_tree";
		}
		this.upgrade = TObjectPool.Instance.GetObjectPool(text);
		// A pool miss is logged, and null is returned with upgrade left null.
		if (this.upgrade == null)
		{
			Debug.LogError("Upgrade Load Fail !! : " + text);
			return null;
		}
		if (null != this.upgrade && null != this.baseGO && null != this.body)
		{
			this.upgrade.transform.parent = this.baseGO.transform;
			this.upgrade.transform.localPosition = ((!(this.trans_center != null)) ? this.body.transform.localPosition : this.trans_center.localPosition);
			this.upgrade.SetActive(false);
			this.goUpgradeWorkers.Clear();
			int childCount = this.upgrade.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = this.upgrade.transform.GetChild(i);
				if (null != child && "worker" == child.name)
				{
					this.goUpgradeWorkers.Add(child.gameObject);
				}
				// In ADVENTURE battles every direct child, not only the workers, gets _DyeColor in
				// the owner's team colour. NEXUS uses userColor, GVG uses userNum minus one,
				// multi-team games ask TeamManager, and other games use userNum.
				if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.ADVENTURE)
				{
					BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(this.owner_uid);
					if (player != null)
					{
						Color dyeColor = default(Color);
						if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.NEXUS)
						{
							dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.Pvp_Team, player.userColor);
						}
						else if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.GVG)
						{
							dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.Pvp_Team, player.userNum - 1);
						}
						else if (TeamManager.Instance.GetMultiTeam())
						{
							dyeColor = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.Pvp_Team, player);
						}
						else
						{
							dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.Pvp_Team, player.userNum);
						}
						MaterialController.ChangeColor(child.gameObject, "_DyeColor", dyeColor);
					}
				}
			}
		}
		// Kind 17 takes the body's world rotation, the same rule used for its wreckage.
		if (this.kind == 17)
		{
			this.upgrade.transform.localRotation = this.body.transform.rotation;
		}
		return this.upgrade;
	}

	/// <summary>
	/// Load-and-instantiate counterpart of GetUpgrade. It has no ADVENTURE key and no team tint,
	/// and kinds 9, 17, 15 and 999 or traps form one else-if chain with the tree check still
	/// overriding.
	/// </summary>
	public void MakeUpgrade()
	{
		if (this.kind == 20 || this.kind == 27 || this.kind == 23)
		{
			return;
		}
		BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfoType infoType2 = BaseTable.NrBuildingInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType2 = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(this.kind, infoType2);
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(this.kind, infoType);
		int num = this.sizeX;
		int num2 = this.sizeY;
		if (num > this.sizeY)
		{
			num ^= num2;
			num2 ^= num;
			num ^= num2;
		}
		string text = string.Format("Prefabs/building/Buildup_01/Build_ing_{0}x{1}_01", num, num2);
		if (this.kind == 9)
		{
			text = string.Format("{0}build_ing_camp_01", "Prefabs/building/Buildup_01/");
		}
		else if (this.kind == 17)
		{
			text = string.Format("{0}build_ing_castlegate_01", "Prefabs/building/Buildup_01/");
		}
		else if (this.kind == 15)
		{
			text = string.Format("{0}build_ing_palace_01", "Prefabs/building/Buildup_01/");
		}
		else if (this.kind == 999 || this.isTrap)
		{
			text = string.Format("{0}build_ing_firewagon", "Prefabs/building/Buildup_01/");
		}
		if (nrBuildingInfo.PRODUCE_ITEM_KIND > 0)
		{
			text = string.Format("{0}build_ing_2x2_tree", "Prefabs/building/Buildup_01/");
		}
		UnityEngine.Object prefab = TsLoaderManager.Instance.Load_Object(text, TsLoadRequest.LoadType.None);
		if (prefab == null)
		{
			return;
		}
		this.upgrade = (UnityEngine.Object.Instantiate(prefab) as GameObject);
		if (null != this.upgrade && null != this.baseGO && null != this.body)
		{
			this.upgrade.transform.parent = this.baseGO.transform;
			this.upgrade.transform.localPosition = ((!(this.trans_center != null)) ? this.body.transform.localPosition : this.trans_center.localPosition);
			this.upgrade.SetActive(false);
			this.goUpgradeWorkers.Clear();
			int childCount = this.upgrade.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = this.upgrade.transform.GetChild(i);
				if (null != child && "worker" == child.name)
				{
					this.goUpgradeWorkers.Add(child.gameObject);
				}
			}
		}
		if (this.kind == 17)
		{
			this.upgrade.transform.localRotation = this.body.transform.rotation;
		}
	}

	/// <summary>
	/// isUpgrade is recorded first, so CheckShow can later show or hide the scaffold.
	/// </summary>
	public void ShowUpgrade(bool bshow)
	{
		this.isUpgrade = bshow;
		if (bshow)
		{
			if (this.upgrade == null)
			{
				this.upgrade = this.GetUpgrade();
			}
			// In ADVENTURE battles the scaffold is switched on only where CenterPos is
			// fog-visible. Otherwise it stays inactive as GetUpgrade left it, until CheckShow
			// turns it on.
			if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.ADVENTURE)
			{
				if (BattleRoomViewer.Instance.CheckFogVisible(this.CenterPos))
				{
					this.upgrade.SetActive(true);
					this.upgrade.transform.localScale = Vector3.one;
					GameObject gameObject = NkUtil.GetChild(this.upgrade, "worker");
					if (gameObject != null)
					{
						gameObject.SetActive(true);
						// The worker child is shown at twice its scale on each axis.
						gameObject.transform.localScale = new Vector3(2f, 2f, 2f);
					}
				}
			}
			else
			{
				this.upgrade.SetActive(true);
				this.upgrade.transform.localScale = Vector3.one;
				GameObject gameObject2 = NkUtil.GetChild(this.upgrade, "worker");
				if (gameObject2 != null)
				{
					// RTS battles show the scaffold without its worker.
					if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
					{
						gameObject2.SetActive(false);
					}
					else
					{
						gameObject2.SetActive(true);
						gameObject2.transform.localScale = new Vector3(2f, 2f, 2f);
					}
				}
			}
		}
		else if (this.upgrade != null)
		{
			TObjectPool.Instance.ReturnObject(this.upgrade);
			this.upgrade = null;
		}
		if (null != this.body)
		{
			if (this.objectComponent != null)
			{
				this.objectComponent.updatePivot = !bshow;
				if (!this.objectComponent.updatePivot && this.pivot != null)
				{
					iTween.Stop(this.pivot);
				}
			}
			else
			{
				Debug.LogError("objectComponent가 null 입니다. 확인해주세요.");
			}
		}
		// In RTS, the fog reveal radius is the table Sight while the building is not upgrading or
		// is extending. During a plain upgrade it shrinks to 2.
		if (BattleRoomViewer.IsRTS)
		{
			if (!this.isUpgrade || this.isExtension)
			{
				BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.RTS;
				if (SimBattleStage.battleRoom != null)
				{
					infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
				}
				BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(this.kind, infoType);
				if (FOWSystem.instance != null)
				{
					base.SetFowRange(nrUnitInfo.Sight, FOWSystem.instance.revealMargin, 0.5f);
				}
			}
			else if (FOWSystem.instance != null)
			{
				base.SetFowRange(2f, FOWSystem.instance.revealMargin, 0.5f);
			}
		}
	}

	/// <summary>
	/// Creates no grid. In territory scenes it turns off the build-area grid, clears FocusObj and
	/// hides CamFG1, the same state ShowGrid(false) leaves.
	/// </summary>
	public void MakeGrid()
	{
		if (Scene.CurScene == Scene.Type.MY_TERRITORY || Scene.CurScene == Scene.Type.FOREST_TERRITORY || Scene.CurScene == Scene.Type.QUEST_TERRITORY)
		{
			NrTSingleton<TerritoryMap>.Instance.ShowBuildAreaGrid(false, this.kind);
			NrTSingleton<TSelectBuildingManager>.Instance.FocusObj = null;
			MainCameraController.CamFG1.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Requires a center child directly under baseGO with a plate child inside it. Without them,
	/// plate stays unset.
	/// </summary>
	public void MakePlate()
	{
		if (this.body == null)
		{
			return;
		}
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(this.baseGO.transform, "center");
		if (null == childNoRecursive)
		{
			return;
		}
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(childNoRecursive, "plate");
		if (childNoRecursive2 == null)
		{
			return;
		}
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(childNoRecursive, "plate_quest");
		string loadedLevelName = Application.loadedLevelName;
		bool flag = false;
		// The quest plate is used on levels whose names start with monster or questwall, and in
		// RTS, but only if a plate_quest child exists. Otherwise the plain plate is used, and the
		// plate not chosen is switched off.
		if (loadedLevelName.StartsWith("monster") || loadedLevelName.StartsWith("questwall") || BattleRoomViewer.IsRTS)
		{
			flag = true;
		}
		if (flag && null == childNoRecursive3)
		{
			flag = false;
		}
		if (flag)
		{
			childNoRecursive2.gameObject.SetActive(false);
			if (childNoRecursive3)
			{
				childNoRecursive3.gameObject.SetActive(true);
			}
			this.plate = childNoRecursive3.gameObject;
		}
		else
		{
			childNoRecursive2.gameObject.SetActive(true);
			if (childNoRecursive3)
			{
				childNoRecursive3.gameObject.SetActive(false);
			}
			this.plate = childNoRecursive2.gameObject;
		}
		if (this.plate != null && this.kind == 17)
		{
			this.plate.transform.localRotation = this.body.transform.rotation;
		}
	}

	/// <summary>
	/// In the player's own territory, camps get their capacity panel and kinds 0, 40 and 46 get
	/// both resource icons. The name panel flag starts cleared.
	/// </summary>
	public void MakeUI()
	{
		if (BaseTable.TableBuildingInfo.IsCamp(this.kind) && Scene.CurScene == Scene.Type.MY_TERRITORY)
		{
			this.panelCampCapacity = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "building/Capacity_Camp", false);
			this.trans_campcapacity_normal = NkUtil.GetChildNoRecursive(this.panelCampCapacity.transform, "Normal");
			this.trans_campcapacity_full = NkUtil.GetChildNoRecursive(this.panelCampCapacity.transform, "Full");
			this.uilb_capacity_camp = UITool.GetControl<UILabel>(this.trans_campcapacity_normal.gameObject, "unit_num");
		}
		if (Scene.CurScene == Scene.Type.MY_TERRITORY)
		{
			if (this.kind == 0 || this.kind == 40 || this.kind == 46)
			{
				string iconName = string.Format("building/{0}", this.get_resource_icon_name(this.kind, false));
				string iconFullName = string.Format("building/{0}", this.get_resource_icon_name(this.kind, true));
				this.panelResourceIcon = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, iconName, false);
				this.panelResourceIconFull = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, iconFullName, false);
			}
		}
		this.isShowSelectBuild = false;
	}

	/// <summary>
	/// Gives the panel's Sprite a BoxCollider sized to the widget and a TerritoryObject linked to
	/// this building, the same link MakeObjectComponent makes for baseGO.
	/// </summary>
	private void MakeIconCollider(UIPanel targetPanel, string makeObjName)
	{
		if (null != targetPanel)
		{
			UISprite control = UITool.GetControl<UISprite>(targetPanel, "Sprite");
			if (null != control)
			{
				NkUtil.GuarranteeComponent<BoxCollider>(control.gameObject);
				if (control.GetComponent<UIWidget>() != null)
				{
					control.GetComponent<BoxCollider>().size = control.GetComponent<UIWidget>().localSize;
				}
				TerritoryObject territoryObject = NkUtil.GuarranteeComponent<TerritoryObject>(control.gameObject);
				territoryObject.BaseObj = this;
			}
		}
	}

	/// <summary>
	/// Pool key with the small side first, so a 4x2 footprint uses BuildingGrid2_4. The grid is
	/// parented at baseGO's origin.
	/// </summary>
	public GameObject GetGrid()
	{
		if (this.grid == null)
		{
			int num = this.sizeX;
			int num2 = this.sizeY;
			if (this.sizeX > this.sizeY)
			{
				num = this.sizeY;
				num2 = this.sizeX;
			}
			string key = string.Format("BuildingGrid{0}_{1}", num, num2);
			this.grid = TObjectPool.Instance.GetObjectPool(key);
			this.grid.transform.parent = this.baseGO.transform;
			this.grid.transform.localPosition = Vector3.zero;
			// Child layers are moved between D02_PASS_PreFOW and D03_WARFOG, in opposite
			// directions for RTS and for other scenes.
			if (BattleRoomViewer.IsRTS)
			{
				NkUtil.SetAllChildLayer(this.grid, LayerMask.NameToLayer("D02_PASS_PreFOW"), LayerMask.NameToLayer("D03_WARFOG"));
			}
			else
			{
				NkUtil.SetAllChildLayer(this.grid, LayerMask.NameToLayer("D03_WARFOG"), LayerMask.NameToLayer("D02_PASS_PreFOW"));
			}
		}
		return this.grid;
	}

	/// <summary>
	/// The layer swap always runs. The grid, build-area grid, focus and arrow need a collider, so a
	/// building without one stops after the layer swap.
	/// </summary>
	public void ShowGrid(bool bshow)
	{
		this.change_select_shader(bshow);
		if (this.col == null)
		{
			return;
		}
		if (bshow)
		{
			// Showing takes the grid from the pool once. Hiding returns it to the pool so it is
			// not held between selections.
			if (this.grid == null)
			{
				this.grid = this.GetGrid();
			}
			this.grid.SetActive(true);
		}
		else if (this.grid != null)
		{
			TObjectPool.Instance.ReturnObject(this.grid);
			this.grid = null;
		}
		// In territory scenes the map's build-area grid, FocusObj and CamFG1 follow the grid's
		// visibility.
		if (Scene.CurScene == Scene.Type.MY_TERRITORY || Scene.CurScene == Scene.Type.FOREST_TERRITORY || Scene.CurScene == Scene.Type.QUEST_TERRITORY)
		{
			NrTSingleton<TerritoryMap>.Instance.ShowBuildAreaGrid(bshow, this.kind);
			if (bshow)
			{
				NrTSingleton<TSelectBuildingManager>.Instance.FocusObj = this;
			}
			else
			{
				NrTSingleton<TSelectBuildingManager>.Instance.FocusObj = null;
			}
			MainCameraController.CamFG1.gameObject.SetActive(bshow);
		}
		if (!BattleRoomViewer.IsRTS)
		{
			this.ShowArrow(bshow);
		}
	}

	/// <summary>
	/// Placement is only allowed in ADVENTURE battle rooms. Every footprint cell from (posX, posY)
	/// must be outside the player's team fog, navigable, and free of defense-tower or trap agents.
	/// For example, 2x2 at (10,5) checks (10,5), (10,6), (11,5) and (11,6). Callers must keep the
	/// footprint inside the cell array, which is indexed directly.
	/// </summary>
	public static bool CanRTSConstructBuilding(int posX, int posY, int sizeX, int sizeY)
	{
		if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.ADVENTURE)
		{
			return false;
		}
		int teamID = SimBattleStage.battleRoom.GetTeamID(NrTSingleton<CUser>.Instance.UID);
		MapCell[,] cells = SimBattleStage.battleRoom.CellManager.GetCells();
		for (int i = 0; i < sizeX; i++)
		{
			for (int j = 0; j < sizeY; j++)
			{
				if (SimBattleStage.battleRoom.IsPosFog(new Vector3((float)(posX + i), 0f, (float)(posY + j)), teamID) || !cells[posX + i, posY + j].gridCell.isNavigable)
				{
					return false;
				}
				for (int k = 0; k < cells[posX + i, posY + j].gridCell.cellAgentList.Count; k++)
				{
					if (cells[posX + i, posY + j].gridCell.cellAgentList[k].UnitType == UnitType.DEFENSE_TOWER || cells[posX + i, posY + j].gridCell.cellAgentList[k].UnitType == UnitType.TRAP)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Tints the grid by whether the building could be placed at its current cell.
	/// </summary>
	public override void SetColorFromMovable()
	{
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(this.baseGO.transform.position.x, this.baseGO.transform.position.z);
		if (cell == null)
		{
			return;
		}
		bool flag = TerritoryMap.IsEmptyCell(cell, this.sizeX, this.sizeY, this.kind, this.GetBattleType());
		// In BATTLE_RTS the RTS construction rule must also pass. Kinds 0 and 46 additionally need
		// some deco unit whose center lies within 7 units on the ground plane.
		if (Scene.CurScene == Scene.Type.BATTLE_RTS)
		{
			int teamID = SimBattleStage.battleRoom.GetTeamID(NrTSingleton<CUser>.Instance.UID);
			BattleTeam team = SimBattleStage.battleRoom.GetTeam(teamID);
			if (team == null)
			{
				return;
			}
			if (!TBuildingObj.CanRTSConstructBuilding(cell.X, cell.Y, this.sizeX, this.sizeY))
			{
				flag = false;
			}
			if (flag && BattleRoomViewer.IsRTS && (this.kind == 0 || this.kind == 46))
			{
				flag = false;
				List<Simulator.BattleUnit> decoUnitList = SimBattleStage.battleRoom.GetDecoUnitList();
				for (int i = 0; i < decoUnitList.Count; i++)
				{
					Simulator.BattleUnit battleUnit = decoUnitList[i];
					float num = NkUtil.Distance2DFromVec3(this.CenterPos, battleUnit.CenterPos);
					if (num < 7f)
					{
						flag = true;
						break;
					}
				}
			}
		}
		// Teal when placeable, dark red when not. Footprints one cell wide in either direction are
		// not tinted.
		if (this.grid != null && this.sizeX > 1 && this.sizeY > 1)
		{
			Color color = (!flag) ? new Color(0.537f, 0f, 0f) : new Color(0.427f, 1f, 0.929f);
			Renderer[] componentsInChildren = this.grid.GetComponentsInChildren<Renderer>();
			for (int j = 0; j < componentsInChildren.Length; j++)
			{
				Renderer renderer = componentsInChildren[j];
				Material[] materials = renderer.materials;
				for (int k = 0; k < materials.Length; k++)
				{
					Material material = materials[k];
					material.SetColor("_Color", color);
				}
			}
		}
	}

	/// <summary>
	/// The panel is made once and reused. The amount is formatted with group separators, so 1234
	/// shows as +1,234 under a culture that groups with commas.
	/// </summary>
	public void ShowCollectCount(long amount)
	{
		if (this.panelCollect == null)
		{
			this.panelCollect = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/get_resource", true);
		}
		UILabel childControl = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(this.panelCollect, "get_resource_Label");
		if (childControl == null)
		{
			return;
		}
		childControl.text = string.Format("+{0:N0}", amount);
		TweenPosition component = childControl.GetComponent<TweenPosition>();
		TweenAlpha component2 = childControl.GetComponent<TweenAlpha>();
		// Both tweens restart from their beginning, so repeated collects replay the float-up
		// animation.
		component.ResetToBeginning();
		component.PlayForward();
		component2.ResetToBeginning();
		component2.PlayForward();
	}

	/// <summary>
	/// Shows or removes the name and level panel for allied buildings.
	/// </summary>
	public void ShowHeadpUp(bool bshow, int level)
	{
		bool flag = false;
		// While the normal resource icon is visible (not the full one), the panel is removed and
		// nothing else happens, since a tap there collects resources.
		bool flag2 = this.IsActiveResourceIcon(ref flag);
		if (flag2 && !flag)
		{
			this.isShowSelectBuild = false;
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelHeadUp, false);
			return;
		}
		if (BattleRoomViewer.IsRTS)
		{
			return;
		}
		// Kind 2001 and removable natural objects use the panel without a level.
		if (bshow && this.teamAlly)
		{
			if (this.kind == 2001 || GameDef.IsCanRemoveNaturalObj(this.kind))
			{
				this.panelHeadUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "building/building_headuptext_NonLevel", true);
			}
			else
			{
				this.panelHeadUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "building/building_headuptext", true);
			}
			this.isShowSelectBuild = true;
		}
		// Non-allies with no panel stop here. A non-ally that still holds a panel from before has
		// it refilled.
		if (this.panelHeadUp == null)
		{
			return;
		}
		if (!bshow)
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelHeadUp, false);
			this.isShowSelectBuild = false;
			return;
		}
		if (null != this.panelHeadUp)
		{
			bool flag3 = true;
			// Kind 2001 hides its level label.
			if (this.kind == 2001)
			{
				flag3 = false;
			}
			UILabel childControl = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(this.panelHeadUp, "building_level");
			UILabel childControl2 = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(this.panelHeadUp, "building_name");
			if (childControl != null)
			{
				childControl.text = string.Format("Lv.{0}", level);
				childControl.gameObject.SetActive(flag3);
			}
			if (childControl2 != null)
			{
				BaseTable.NrBuildingInfoType infoType = BaseTable.NrBuildingInfoType.None;
				if (SimBattleStage.battleRoom != null)
				{
					infoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
				}
				// The name comes from the level-1 building row, so the label does not change with
				// level.
				BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(this.kind, 1, infoType);
				if (nrBuildingInfo == null)
				{
					return;
				}
				childControl2.text = NTextManager.Instance.GetText(nrBuildingInfo.LangType, nrBuildingInfo.LangIDX, string.Empty);
			}
		}
	}

	/// <summary>
	/// Timed build gauge driven by a completion time and a total duration.
	/// </summary>
	public void Show_BuildHeadup(bool bshow, long completetime, long maketime, string sprite_name, bool prisoner_used)
	{
		// Forced off while the name panel shows or while dragging. A call that repeats every
		// stored value returns early, so per-frame callers do not fetch the panel again.
		bshow = (this.IsShowSelectBuild ? false : bshow);
		bshow = (this.isDragBuilding ? false : bshow);
		if (this.buildup_enable == bshow && this.buildup_completetime == completetime && this.buildup_maketime == maketime && this.buildup_sprite_name == sprite_name)
		{
			return;
		}
		this.buildup_enable = bshow;
		this.buildup_completetime = completetime;
		this.buildup_maketime = maketime;
		this.buildup_sprite_name = sprite_name;
		if (bshow && this.teamAlly)
		{
			if (this.kind == 15)
			{
				this.panelBuildUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/build_ing_gauge_Palace2", true);
			}
			else
			{
				this.panelBuildUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/build_ing_gauge_Etc2", true);
			}
			if (null == this.panelBuildUp)
			{
				return;
			}
			this.uifs_buildup_gauge = this.panelBuildUp.GetComponent<UIProgressBar>();
			if (null == this.uifs_buildup_gauge)
			{
				return;
			}
			this.uilb_buildup_time = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(this.panelBuildUp, "Label");
			if (null == this.uilb_buildup_time)
			{
				return;
			}
			UISprite childControl = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(this.uifs_buildup_gauge.gameObject, "Foreground");
			if (null != childControl)
			{
				// Gauge colour by territory status: cyan for BUILDING or EXTENDING, green for
				// UPGRADING, and orange for anything else.
				Color color = Color.white;
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding((long)this.IDX);
				// If IDX has no territory record, this returns before the first refresh, after the
				// new values were already stored.
				if (building == null)
				{
					return;
				}
				CTerritoryBuilding.Status status = building.GetStatus();
				if (status != CTerritoryBuilding.Status.BUILDING && status != CTerritoryBuilding.Status.EXTENDING)
				{
					if (status != CTerritoryBuilding.Status.UPGRADING)
					{
						color = new Color(0.85882354f, 0.29411766f, 0.039215688f);
					}
					else
					{
						color = new Color(0f, 0.6117647f, 0.078431375f);
					}
				}
				else
				{
					color = new Color(0f, 0.827451f, 0.90588236f);
				}
				childControl.color = color;
			}
			if (prisoner_used)
			{
				this.panel_build_ing_prison = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/build_ing_prison", true);
				if (null == this.panel_build_ing_prison)
				{
					return;
				}
			}
			this.Update_buildheadup();
		}
		else
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelBuildUp, false);
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelBuildUpUnitFace, false);
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panel_build_ing_prison, false);
		}
	}

	/// <summary>
	/// Rate-based gauge used where no clock values exist. Both time fields are set to -1 below,
	/// which selects rate mode in Update_buildheadup.
	/// </summary>
	public void Show_BuildHeadup(bool bshow, float progressRate)
	{
		if (!BattleRoomViewer.IsRTS)
		{
			bshow = (this.IsShowSelectBuild ? false : bshow);
		}
		// Changes under 0.01 are ignored, even when only bshow differs. So 0.500 to 0.505 is
		// skipped, while 0.50 to 0.52 redraws.
		if (Math.Abs(this.buildup_progressRate - progressRate) < 0.01f)
		{
			return;
		}
		this.buildup_enable = bshow;
		this.buildup_completetime = -1L;
		this.buildup_maketime = -1L;
		this.buildup_progressRate = progressRate;
		if (bshow && this.teamAlly)
		{
			if (this.kind == 15)
			{
				this.panelBuildUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/build_ing_gauge_Palace2", true);
			}
			else
			{
				this.panelBuildUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/build_ing_gauge_Etc2", true);
			}
			if (null == this.panelBuildUp)
			{
				return;
			}
			this.uifs_buildup_gauge = this.panelBuildUp.GetComponent<UIProgressBar>();
			if (null == this.uifs_buildup_gauge)
			{
				return;
			}
			this.uilb_buildup_time = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(this.panelBuildUp, "Label");
			if (null == this.uilb_buildup_time)
			{
				return;
			}
			// The palace fill is cyan and every other building's fill is green.
			UISprite childControl = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UISprite>(this.uifs_buildup_gauge.gameObject, "FilledSprite");
			if (null != childControl)
			{
				Color color = childControl.color;
				if (this.kind == 15)
				{
					color = new Color(0f, 0.82f, 0.9f);
				}
				else
				{
					color = new Color(0f, 0.61f, 0.07f);
				}
				childControl.color = color;
			}
			this.Update_buildheadup();
		}
		else
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelBuildUp, false);
		}
		// A rate of 0 or less always removes the gauge, even one shown just above.
		if (progressRate <= 0f)
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelBuildUp, false);
		}
	}

	/// <summary>
	/// PvP gauge. A dead building can hide it but never show it.
	/// </summary>
	public void Show_PVP_BuildHeadup(bool bshow, float progressRate)
	{
		if (this.objectState == TBaseObj.eObjState.Dead && bshow)
		{
			return;
		}
		// Uses a finer 0.005 threshold, applied only when showing, so hide requests always go
		// through.
		if (bshow && Math.Abs(this.buildup_progressRate - progressRate) < 0.005f)
		{
			return;
		}
		this.buildup_enable = bshow;
		this.buildup_completetime = -1L;
		this.buildup_maketime = -1L;
		this.buildup_progressRate = progressRate;
		if (bshow && this.teamAlly)
		{
			// The panel and its gauge are fetched once and reused while the panel exists.
			if (this.panelBuildUp == null)
			{
				if (this.kind == 15)
				{
					this.panelBuildUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/build_ing_PVP_Palace2", true);
				}
				else
				{
					this.panelBuildUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/build_ing_PVP_Etc2", true);
				}
				this.uifs_buildup_gauge = this.panelBuildUp.GetComponent<UIProgressBar>();
			}
			if (null == this.panelBuildUp)
			{
				return;
			}
			if (null == this.uifs_buildup_gauge)
			{
				return;
			}
			this.panelBuildUp.gameObject.SetActive(true);
			this.Update_PVP_buildheadup();
		}
		else
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelBuildUp, false);
		}
		if (progressRate <= 0f)
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelBuildUp, false);
		}
	}

	/// <summary>
	/// Drives MainDlg's building action buttons for this building, or clears them.
	/// </summary>
	public void ShowSelectBuildHeadUp(bool bshow, int level, bool isVisit, bool isCheckCollectResources = true)
	{
		bool flag = false;
		bool flag2 = false;
		// With the check on, a visible normal resource icon blocks the buttons, the same rule as
		// in ShowHeadpUp.
		if (isCheckCollectResources)
		{
			flag2 = this.IsActiveResourceIcon(ref flag);
		}
		if (flag2 && !flag)
		{
			return;
		}
		if (bshow)
		{
			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != mainDlg)
			{
				// Visit mode reads the visited territory and uses the visit buttons, which are
				// skipped for kinds 2001 to 2003. Hiding passes null to the matching setter.
				CTerritoryBuilding building = (!isVisit) ? NrTSingleton<CTerritory>.Instance.GetBuilding(this.IDX) : NrTSingleton<CVisitTerritory>.Instance.GetBuilding(this.IDX);
				if (building != null)
				{
					if (!isVisit)
					{
						mainDlg.SetButton(building);
					}
					else if (this.kind != 2003 && this.kind != 2002 && this.kind != 2001)
					{
						mainDlg.SetButtonVisit(building);
					}
				}
			}
		}
		else
		{
			MainDlg mainDlg2 = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != mainDlg2)
			{
				if (!isVisit)
				{
					mainDlg2.SetButton(null);
				}
				else
				{
					mainDlg2.SetButtonVisit(null);
				}
			}
		}
	}

	/// <summary>
	/// Called each update through OnUpdate, so the label counts down without new calls.
	/// </summary>
	private void Update_buildheadup()
	{
		if (null == this.panelBuildUp)
		{
			return;
		}
		if (null == this.uifs_buildup_gauge)
		{
			return;
		}
		if (null == this.uilb_buildup_time)
		{
			return;
		}
		if (!this.buildup_enable)
		{
			return;
		}
		if (this.buildup_completetime > -1L && this.buildup_maketime > -1L)
		{
			// Remaining time is clamped at 0, and the fill is 1 minus remaining over the total.
			// For example, a total of 600 with 150 left gives 1 - 150/600 = 0.75, and the label
			// shows the 150 as short time text.
			long num = this.buildup_completetime - PublicMethod.time();
			num = Math.Max(num, 0L);
			float num2 = 1f - (float)num / (float)this.buildup_maketime;
			this.uifs_buildup_gauge.value = num2;
			this.uilb_buildup_time.text = PublicMethod.ConvertTimeShortString((int)num, true);
		}
		else
		{
			this.uifs_buildup_gauge.value = this.buildup_progressRate;
			this.uilb_buildup_time.text = string.Empty;
		}
	}

	/// <summary>
	/// PvP counterpart of Update_buildheadup. It uses the same fill rule and has no time label.
	/// </summary>
	private void Update_PVP_buildheadup()
	{
		if (null == this.panelBuildUp)
		{
			return;
		}
		if (null == this.uifs_buildup_gauge)
		{
			return;
		}
		if (!this.buildup_enable)
		{
			return;
		}
		if (this.buildup_completetime > -1L && this.buildup_maketime > -1L)
		{
			long num = this.buildup_completetime - PublicMethod.time();
			num = Math.Max(num, 0L);
			float value = 1f - (float)num / (float)this.buildup_maketime;
			this.uifs_buildup_gauge.value = value;
		}
		else
		{
			this.uifs_buildup_gauge.value = this.buildup_progressRate;
		}
	}

	/// <summary>
	/// Lifts the name panel to y = 3 while the gauge is enabled and drops it to 0 otherwise, so the
	/// two panels do not overlap.
	/// </summary>
	private void ArrangeHeadup()
	{
		if (null == this.panelBuildUp)
		{
			return;
		}
		if (this.buildup_enable)
		{
			Vector3 localPosition = this.panelHeadUp.transform.localPosition;
			localPosition.y = 3f;
			this.panelHeadUp.transform.localPosition = localPosition;
		}
		else
		{
			Vector3 localPosition2 = this.panelHeadUp.transform.localPosition;
			localPosition2.y = 0f;
			this.panelHeadUp.transform.localPosition = localPosition2;
		}
	}

	/// <summary>
	/// Showing fetches the arrow panel and stores it. Hiding deletes it through the stored field.
	/// </summary>
	public void ShowQuestArrow(bool bshow)
	{
		if (!bshow)
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelQuestArrow, false);
			return;
		}
		this.panelQuestArrow = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "quest_arrow", true);
		NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "quest_arrow", bshow);
	}

	/// <summary>
	/// Immediate removal with no death effect, fog wait or delay. The selection is dropped through
	/// PvPCancelBuild and pooled parts are returned before baseGO is destroyed.
	/// </summary>
	public override void RemoveUnit()
	{
		base.RemoveUnit();
		this.objectState = TBaseObj.eObjState.Dead;
		this.DisableEtcOption();
		this.PvPCancelBuild();
		this.ReturnBuildingPart();
		UnityEngine.Object.Destroy(this.baseGO);
		this.ReleaseSetting();
	}

	/// <summary>
	/// Death visuals: explosion or wreckage by kind, camera shake, sound, and in ADVENTURE a
	/// delayed destruction.
	/// </summary>
	public override void Die()
	{
		base.Die();
		this.objectState = TBaseObj.eObjState.Dead;
		// UI teardown is deferred to ReservedGhostProcess, so it happens only once the building is
		// visible.
		this.reserveDisableEtcOption = true;
		// A trap explodes and turns into wreckage only if it has not already fired. Attack sets
		// isChangeRotate when a trap plays its attack.
		if (this.IsTrap())
		{
			if (!this.isChangeRotate)
			{
				this.ShowExplosion();
				this.reservedHide = true;
			}
		}
		else if (this.kind != 1025)
		{
			if (this.kind == 15)
			{
				// The palace effect plays while the game is not over, or in RTS battles. The
				// center child is hidden and the wreckage swap is deferred.
				if ((SimBattleStage.battleRoom != null && !SimBattleStage.battleRoom.IsEndGame) || SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
				{
					InstantObjectManager.Make("Prefabs/Effects/eff_grid_explosion_palace", this.CenterPos, 5f, null);
				}
				this.trans_center.gameObject.SetActive(false);
				this.reservedHide = true;
			}
			else if (this.kind == 2001)
			{
				// Kind 2001 explodes but keeps its model, since no hide is deferred.
				this.ShowExplosion();
			}
			else if (GameDef.IsMoat(this.kind))
			{
				// Moats hand their death to TMoatManager instead of showing an explosion.
				MonoBehaviourSingleTon<TMoatManager>.Instance.Die(this);
			}
			else
			{
				this.ShowExplosion();
				this.reservedHide = true;
			}
		}
		// The camera shakes at the body's ground position for every death except barricades and
		// natural objects.
		if (!GameDef.IsBarricadeBuilding(this.kind) && !GameDef.IsNaturalObject(this.kind))
		{
			Vector2 a = new Vector2(this.body.transform.position.x, this.body.transform.position.z);
			GlobalFunc.GetCamera().Shake(a, 0.4f);
		}
		// The upgrade scaffold goes back to the pool at once, so it never shows over the wreckage.
		if (this.upgrade != null)
		{
			TObjectPool.Instance.ReturnObject(this.upgrade);
			this.upgrade = null;
		}
		// A dead building that is still selected has its selection cancelled.
		this.CheckCancelSelect();
		if (this.kind == 20 || this.kind == 27)
		{
			AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "CHAR/SFX_BARICADE_BREAK", true, AudioManager.ePlayType.OVERLAP);
		}
		else if (this.kind == 1025)
		{
			AudioManager.Instance.PlaySFX(this.baseGO, "Etc/sfx_success_rice_01", true, AudioManager.ePlayType.OVERLAP);
		}
		else if (this.kind != 15)
		{
			AudioManager.Instance.PlaySFX(this.baseGO, "BUILDING/sfx_building_break", false, AudioManager.ePlayType.OVERLAP);
		}
		if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.ADVENTURE)
		{
			// Destruction is queued five seconds later through OnUpdate.
			this.dieTime = Time.time + 5f;
		}
		this.ShowReinforce(false);
	}

	/// <summary>
	/// Half the larger footprint side in integer division, so 5x3 gives 2. Without a body the bound
	/// is 0.
	/// </summary>
	public override float GetBound()
	{
		if (this.body == null)
		{
			return 0f;
		}
		return (float)((this.sizeX <= this.sizeY) ? (this.sizeY / 2) : (this.sizeX / 2));
	}

	public void UpdateLevel(int _level)
	{
		if (null == this.panelHeadUp)
		{
			return;
		}
		UILabel control = UITool.GetControl<UILabel>(this.panelHeadUp, "building_level");
		if (null == control)
		{
			return;
		}
		control.text = string.Format("Lv.{0}", _level);
	}

	/// <summary>
	/// Kind 40 uses the horse icon, tree buildings the fruit icon, and all others the coin icon.
	/// full selects the resourcefull variant.
	/// </summary>
	private string get_resource_icon_name(int kind, bool full)
	{
		BaseTable.NrBuildingInfoType infoType = BaseTable.NrBuildingInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		if (kind == 40)
		{
			return (!full) ? "get_resource_horse" : "get_resourcefull_horse";
		}
		if (NrTSingleton<BaseTable.TableBuildingInfo>.Instance.IsTree(kind, infoType))
		{
			return (!full) ? "get_resource_fruit" : "get_resourcefull_fruit";
		}
		return (!full) ? "get_resource_coin" : "get_resourcefull_coin";
	}

	/// <summary>
	/// Shows at most one of the two resource icons, creating each the first time it is needed.
	/// </summary>
	public void ShowResourceIcon(bool bshow, bool _full)
	{
		// Forced off while the name panel shows, in territory edit or extend mode, and during the
		// tutorial.
		bshow = (this.IsShowSelectBuild ? false : bshow);
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			bshow = false;
		}
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			bshow = false;
		}
		if (bshow)
		{
			if (_full)
			{
				if (this.panelResourceIcon != null)
				{
					this.panelResourceIcon.SetActive(false);
				}
				if (this.panelResourceIconFull == null)
				{
					string objName = this.get_resource_icon_name(this.kind, _full);
					objName = string.Format("building/{0}", objName);
					this.panelResourceIconFull = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, objName, true);
				}
				else
				{
					this.panelResourceIconFull.SetActive(true);
				}
			}
			else
			{
				if (this.panelResourceIconFull != null)
				{
					this.panelResourceIconFull.SetActive(false);
				}
				if (this.panelResourceIcon == null)
				{
					string objName2 = this.get_resource_icon_name(this.kind, _full);
					objName2 = string.Format("building/{0}", objName2);
					this.panelResourceIcon = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, objName2, true);
				}
				else
				{
					this.panelResourceIcon.SetActive(true);
				}
			}
		}
		else
		{
			if (this.panelResourceIcon != null)
			{
				this.panelResourceIcon.SetActive(false);
			}
			if (this.panelResourceIconFull != null)
			{
				this.panelResourceIconFull.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Both icons must exist. The normal icon is checked first if both are active. _full is written
	/// only when true is returned, so callers must initialise it.
	/// </summary>
	public bool IsActiveResourceIcon(ref bool _full)
	{
		if (null == this.panelResourceIcon)
		{
			return false;
		}
		if (null == this.panelResourceIconFull)
		{
			return false;
		}
		if (this.panelResourceIcon.gameObject.activeInHierarchy)
		{
			_full = false;
			return true;
		}
		if (this.panelResourceIconFull.gameObject.activeInHierarchy)
		{
			_full = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The confirm panel is made once. Hiding deletes it, and the button state is refreshed after
	/// either change.
	/// </summary>
	public void ShowBuildConfirmButton(bool bshow)
	{
		if (bshow)
		{
			if (this.panelBuildConfirm == null)
			{
				this.panelBuildConfirm = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "building/Btn_BuildOK", true);
			}
		}
		else
		{
			if (this.panelBuildConfirm == null)
			{
				return;
			}
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelBuildConfirm, false);
		}
		this.UpdateBuildConfirmButton();
	}

	/// <summary>
	/// Enables the confirm button when the footprint at baseGO's cell is free, using the rules for
	/// no battle type.
	/// </summary>
	public void UpdateBuildConfirmButton()
	{
		if (null == this.panelBuildConfirm)
		{
			return;
		}
		Btn_BuildOK component = this.panelBuildConfirm.GetComponent<Btn_BuildOK>();
		if (null == component)
		{
			return;
		}
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(this.baseGO.transform.position.x, this.baseGO.transform.position.z);
		if (cell == null)
		{
			return;
		}
		if (TerritoryMap.IsEmptyCell(cell, this.sizeX, this.sizeY, this.kind, GameDef.eBattleType.NONE))
		{
			component.SetButton(true);
		}
		else
		{
			component.SetButton(false);
		}
	}

	/// <summary>
	/// Toggles the continue buttons' container, then decides which of the four buttons show.
	/// </summary>
	public void ShowBuildContinueButton(bool show)
	{
		if (this.buildcontinue == null)
		{
			return;
		}
		this.buildcontinue.SetActive(show);
		this.UpdateBuildContinueButton();
	}

	/// <summary>
	/// If the current cell is free, all four buttons are hidden.
	/// </summary>
	public void UpdateBuildContinueButton()
	{
		if (null == this.buildcontinue)
		{
			return;
		}
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(this.Pos.x, this.Pos.z);
		if (TerritoryMap.IsEmptyCell(cell, this.sizeX, this.sizeY, this.kind, GameDef.eBattleType.NONE))
		{
			using (List<GameObject>.Enumerator enumerator = this.buildcontinue_buttons.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					GameObject current = enumerator.Current;
					current.SetActive(false);
				}
				return;
			}
		}
		// Neighbours one cell away, index-matched to the buttons: SE checks (X, Y-1), SW (X-1, Y),
		// NW (X, Y+1) and NE (X+1, Y). Each button shows only where the whole footprint would fit
		// at that cell.
		MapCell[] array = new MapCell[]
		{
			new MapCell(cell.X, cell.Y - 1),
			new MapCell(cell.X - 1, cell.Y),
			new MapCell(cell.X, cell.Y + 1),
			new MapCell(cell.X + 1, cell.Y)
		};
		for (int i = 0; i < this.buildcontinue_buttons.Count; i++)
		{
			if (TerritoryMap.IsEmptyCell(array[i], this.sizeX, this.sizeY, this.kind, GameDef.eBattleType.NONE))
			{
				this.buildcontinue_buttons[i].SetActive(true);
			}
			else
			{
				this.buildcontinue_buttons[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Tints only buildings with a 1x1 footprint: reddish while floating, white otherwise.
	/// </summary>
	public void SetFloatingColor(bool isFloating)
	{
		if (null == this.body)
		{
			return;
		}
		if (this.sizeX <= 1 && this.sizeY <= 1)
		{
			Color color = (!isFloating) ? new Color(1f, 1f, 1f) : new Color(1f, 0.5f, 0.5f);
			Renderer component = this.body.GetComponent<Renderer>();
			if (null != component)
			{
				// Reading Renderer.materials gives per-renderer material instances, so the tint
				// does not spread to other objects sharing the material.
				Material[] materials = component.materials;
				for (int i = 0; i < materials.Length; i++)
				{
					Material material = materials[i];
					material.SetColor("_Color", color);
				}
			}
			Renderer[] componentsInChildren = this.body.GetComponentsInChildren<Renderer>();
			for (int j = 0; j < componentsInChildren.Length; j++)
			{
				Renderer renderer = componentsInChildren[j];
				Material[] materials = renderer.materials;
				for (int k = 0; k < materials.Length; k++)
				{
					Material material2 = materials[k];
					material2.SetColor("_Color", color);
				}
			}
		}
	}

	/// <summary>
	/// Forced off while the name panel shows, and only allies update it.
	/// </summary>
	public void ShowCampCapacity(int cur_soldier_num, int max_solider_num, bool show)
	{
		show = (this.IsShowSelectBuild ? false : show);
		if (!this.teamAlly)
		{
			return;
		}
		if (this.panelCampCapacity == null)
		{
			return;
		}
		this.panelCampCapacity.SetActive(show);
		this.Capacity = cur_soldier_num;
		// A full camp shows the full variant without numbers. For example, 20 of 20 is full, while
		// 19 of 20 shows the label 19/20.
		bool active = cur_soldier_num >= max_solider_num;
		if (active)
		{
			this.trans_campcapacity_full.gameObject.SetActive(true);
			this.trans_campcapacity_normal.gameObject.SetActive(false);
		}
		else
		{
			this.trans_campcapacity_full.gameObject.SetActive(false);
			this.trans_campcapacity_normal.gameObject.SetActive(true);
			this.uilb_capacity_camp.text = string.Format("{0}/{1}", cur_soldier_num, max_solider_num);
		}
	}

	/// <summary>
	/// Plays the attack clip on the first update at or after attackPlayTime.
	/// </summary>
	public void Attack_PlayAnimaition()
	{
		if (this.attackPlayTime == 0f || Time.time < this.attackPlayTime)
		{
			return;
		}
		// The pending time is cleared before the active check, so an inactive animator drops the
		// clip instead of trying again.
		this.attackPlayTime = 0f;
		Animator component = this.body.GetComponent<Animator>();
		if (null != component)
		{
			AnimatorStateInfo currentAnimatorStateInfo = component.GetCurrentAnimatorStateInfo(0);
			if (!component.gameObject.activeInHierarchy)
			{
				return;
			}
			// The clip is chosen by the current state's name: idle leads to attack and Idle leads
			// to Attack. Any other state calls Play(0).
			if (currentAnimatorStateInfo.IsName("idle"))
			{
				component.Play("attack");
			}
			else if (currentAnimatorStateInfo.IsName("Idle"))
			{
				component.Play("Attack");
			}
			else
			{
				component.Play(0);
			}
		}
	}

	/// <summary>
	/// Stops turret tracking and its pivot tween.
	/// </summary>
	public void DefenseTowerStop()
	{
		if (this.objectComponent != null)
		{
			this.objectComponent.updatePivot = false;
			if (this.pivot != null)
			{
				iTween.Stop(this.pivot);
			}
		}
	}

	/// <summary>
	/// Turns turret tracking back on and resumes the pivot tween.
	/// </summary>
	public void DefenseTowerResume()
	{
		if (this.objectComponent != null)
		{
			this.objectComponent.updatePivot = true;
			if (this.pivot != null)
			{
				iTween.Resume(this.pivot);
			}
		}
	}

	public override void Attack(TBaseObj obj, bool playAttackSound)
	{
		// A trap with an animator plays attack on layer 0 and marks itself fired. It returns
		// before base.Attack, so only traps without an animator continue.
		if (this.IsTrap())
		{
			Animator component = this.body.GetComponent<Animator>();
			if (null != component)
			{
				if (!component.gameObject.activeInHierarchy)
				{
					return;
				}
				component.Play("attack", 0);
				this.isChangeRotate = true;
				return;
			}
		}
		// Tracking stops so the pivot tween below is not overridden, and the pivot faces the
		// target over 0.5, or the building's own center when the target is null.
		if (this.objectComponent != null)
		{
			this.objectComponent.updatePivot = false;
		}
		if (this.pivot != null)
		{
			iTween.Stop(this.pivot);
		}
		if (obj == null)
		{
			this.LookTo(this.CenterPos, 0.5f);
		}
		else
		{
			this.LookTo(obj.CenterPos, 0.5f);
		}
		// The attack clip starts from OnUpdate on the first frame at least 0.01 later, not in this
		// call.
		this.attackPlayTime = Time.time + 0.01f;
		base.Attack(obj, playAttackSound);
	}

	/// <summary>
	/// Showing restarts the alert's scale tween each time. Hiding deletes the panel by name.
	/// </summary>
	public void ShowAlert(bool show)
	{
		if (show)
		{
			GameObject headUp = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/alert", true);
			TweenScale component = headUp.GetComponent<TweenScale>();
			if (component != null)
			{
				component.ResetToBeginning();
				component.PlayForward();
			}
		}
		else
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(this.baseGO, "Building/alert", true);
		}
	}

	/// <summary>
	/// Only the pivot turns, toward the target at the pivot's own height, so only its heading
	/// changes. Buildings without a pivot ignore the call.
	/// </summary>
	public override void LookTo(Vector3 pos, float time)
	{
		if (null == this.body)
		{
			return;
		}
		if (this.pivot != null)
		{
			iTween.LookTo(this.pivot, new Vector3(pos.x, this.pivot.transform.position.y, pos.z), time);
		}
	}

	/// <summary>
	/// Tweens to the given heading with a spring ease, rotating the pivot when there is one and the
	/// body otherwise.
	/// </summary>
	public override void Rotate(float angle, float time)
	{
		if (null == this.body)
		{
			return;
		}
		Quaternion quaternion = Quaternion.AngleAxis(angle, Vector3.up);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("time", time);
		hashtable.Add("easetype", iTween.EaseType.spring);
		hashtable.Add("rotation", quaternion.eulerAngles);
		if (this.pivot != null)
		{
			iTween.RotateTo(this.pivot, hashtable);
		}
		else
		{
			iTween.RotateTo(this.body, hashtable);
		}
	}

	public override void Hit(int attackerKind, int hp, int maxhp, int damage, bool playHitSound)
	{
		if (null == this.body)
		{
			return;
		}
		bool flag = false;
		// The body shakes when a hit deals 5 percent or more of max HP, and otherwise on a 1-in-5
		// chance. For example, 30 damage against 1000 max is 3 percent, so only the random chance
		// applies. It also needs a kind that allows shaking and a visible center.
		float num = (float)damage / (float)maxhp * 100f;
		if (num >= 5f)
		{
			flag = true;
		}
		else if (UnityEngine.Random.Range(0, 5) == 0)
		{
			flag = true;
		}
		if (flag && !GameDef.IsHitNoShake(this.kind) && FOWSystem.IsActiveVisible(this.CenterPos))
		{
			iTween.ShakePosition(this.body, new Vector3(0.1f, 0f, 0.1f), 0.5f);
		}
		// Kinds 0, 4 and 3001 drop a coin effect on each hit when max HP is positive.
		if (0 < maxhp && (this.kind == 0 || this.kind == 4 || this.kind == 3001))
		{
			this.PlayCoinEffect();
		}
		if (hp > 0)
		{
			// A live kind 3001 in its idle state plays its open clip.
			if (this.kind == 3001)
			{
				Animator component = this.body.GetComponent<Animator>();
				if (null != component)
				{
					if (!component.gameObject.activeInHierarchy)
					{
						return;
					}
					AnimatorStateInfo currentAnimatorStateInfo = component.GetCurrentAnimatorStateInfo(0);
					if (currentAnimatorStateInfo.IsName("idle"))
					{
						component.Play("open");
					}
				}
			}
			BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.None;
			if (SimBattleStage.battleRoom != null)
			{
				infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
			}
			BaseTable.NrHitInfo nrHitInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.GetHitCodeToUnitKind(attackerKind, infoType);
			// The spark plays when the attacker has no hit row, or its row enables building hit
			// effects. Kind 3001 never shows it.
			if (nrHitInfo == null || nrHitInfo.buildingHitEffect > 0)
			{
				if (this.kind != 3001)
				{
					Vector3 vector = this.CenterPos;
					// The offset uses random x and z in [-0.5, 2.5), normalised and scaled to half
					// the bound plus 0.5. For example, a bound of 2 places the spark 1.5 units
					// from the center, and towers raise it by 1.5.
					Vector3 vector2 = new Vector3(UnityEngine.Random.Range(-0.5f, 2.5f), 0f, UnityEngine.Random.Range(-0.5f, 2.5f));
					vector2 = vector2.normalized * (this.GetBound() / 2f + 0.5f);
					if (this.IsDefenseTower())
					{
						vector2.y += 1.5f;
					}
					vector += vector2;
					string assetName = string.Format("Prefabs/Effects/eff_hit_structure01", new object[0]);
					GameObject gameObject = InstantObjectManager.Make(assetName, vector, 2f, null, UnityEngine.Random.Range(0.7f, 1f));
					if (gameObject != null)
					{
						gameObject.transform.Rotate(0f, UnityEngine.Random.Range(0f, 360f), 0f);
					}
				}
			}
		}
		base.Hit(attackerKind, hp, maxhp, damage, playHitSound);
	}

	/// <summary>
	/// Empties the HP bar now; OnUpdate then refills it over ten seconds.
	/// </summary>
	public void ShowBreak()
	{
		this.bShowBreak = true;
		this.ShowHP(0f, 2f);
		this.showBreakStartTime = Time.time;
	}

	/// <summary>
	/// Routes an HP percentage to the right damage display. Barricades and kind 3001 show none.
	/// </summary>
	public void ShowBuildingHpEvent(int percent)
	{
		if (null == this.body)
		{
			return;
		}
		if (GameDef.IsBarricadeBuilding(this.kind) || this.kind == 3001)
		{
			return;
		}
		// Resource objects lose crop steps. Other buildings burn unless they carry a buff object
		// kind.
		if (GameDef.IsResourceObject(this.kind))
		{
			this.ShowRiceHpAction(percent);
		}
		else if (this.unitInfo.BuffObjectKind <= 0)
		{
			this.ShowFireEffect(percent);
		}
	}

	/// <summary>
	/// Only resource objects set this up. The steps are the children of body/active, so
	/// MAX_RICESTEP becomes their count.
	/// </summary>
	private void SetRiceObject()
	{
		if (!GameDef.IsResourceObject(this.kind))
		{
			return;
		}
		GameObject child = NkUtil.GetChild(this.body, "active");
		if (child != null)
		{
			this.MAX_RICESTEP = child.transform.childCount;
			this.riceObject = new GameObject[this.MAX_RICESTEP];
			this.riceRand = new int[this.MAX_RICESTEP];
			for (int i = 0; i < this.MAX_RICESTEP; i++)
			{
				this.riceObject[i] = child.transform.GetChild(i).gameObject;
			}
			// Makes twice as many random swaps as there are steps, so the order in which steps
			// disappear varies per building.
			int num = this.MAX_RICESTEP * 2;
			for (int j = 0; j < num; j++)
			{
				int num2 = UnityEngine.Random.Range(0, this.MAX_RICESTEP);
				int num3 = UnityEngine.Random.Range(0, this.MAX_RICESTEP);
				if (num2 != num3)
				{
					GameObject gameObject = this.riceObject[num2];
					this.riceObject[num2] = this.riceObject[num3];
					this.riceObject[num3] = gameObject;
				}
			}
		}
	}

	/// <summary>
	/// While the building is fogged, the percent is stored and replayed by ReservedGhostProcess.
	/// </summary>
	public void ShowRiceHpAction(int percent)
	{
		if (!FOWSystem.IsActiveVisible(this.CenterPos))
		{
			this.reservedRiceAction = true;
			this.reservedRiceActionPercent = percent;
			return;
		}
		// Hidden steps = (99 - percent) / (100 / MAX_RICESTEP) in integer math. With four steps
		// the divisor is 25: 99 hides none, 74 hides one, 24 hides three, and 0 also hides three.
		int num = (99 - percent) / (100 / this.MAX_RICESTEP);
		for (int i = 0; i < this.riceObject.Length; i++)
		{
			if (i < num)
			{
				if (this.riceObject[i] != null && this.riceObject[i].activeSelf)
				{
					this.riceObject[i].SetActive(false);
				}
			}
			else if (this.riceObject[i] != null && !this.riceObject[i].activeSelf)
			{
				this.riceObject[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// While the building is fogged, the percent is stored and replayed once it is visible.
	/// </summary>
	public void ShowFireEffect(int percent)
	{
		if (!FOWSystem.IsActiveVisible(this.CenterPos))
		{
			this.reservedHpAction = true;
			this.reservedHpActionPercent = percent;
			return;
		}
		// Flame count = (100 - percent) / 20, so 100 gives 0, 81 gives 0, 80 gives 1, 45 gives 2
		// and 0 gives 5. Slots below the count keep or get a flame, and higher slots have theirs
		// removed.
		int num = (100 - percent) / 20;
		for (int i = 0; i < this.fireObject.Length; i++)
		{
			if (i < num)
			{
				if (this.fireObject[i] == null)
				{
					float x = 0f;
					float z = 0f;
					float y = 0f;
					// Flat models place flames at random inside the footprint. 3D towers start at
					// 1.1 on both axes and randomise one axis; other 3D models randomise along x
					// or z, switching axis after each flame.
					if (this.unitInfo.Is3D == 0)
					{
						x = UnityEngine.Random.Range(0.5f, (float)this.sizeX - 1f);
						z = UnityEngine.Random.Range(0.5f, (float)this.sizeY - 1f);
						y = UnityEngine.Random.Range(0f, 0.5f);
					}
					else
					{
						if (GameDef.IsDefenseTower(this.kind))
						{
							x = 1.1f;
							z = 1.1f;
							if (this.showFireToggle)
							{
								x = UnityEngine.Random.Range(1.3f, (float)this.sizeX + 0.7f);
							}
							else
							{
								z = UnityEngine.Random.Range(1.3f, (float)this.sizeY + 0.7f);
							}
						}
						else if (this.showFireToggle)
						{
							x = UnityEngine.Random.Range(0.5f, (float)this.sizeX);
						}
						else
						{
							z = UnityEngine.Random.Range(0.5f, (float)this.sizeY);
						}
						y = UnityEngine.Random.Range(0.3f, 1f);
						this.showFireToggle = !this.showFireToggle;
					}
					// The offset is added to baseGO's world position without its rotation, and the
					// flame is parented to body.
					Vector3 worldPosition = new Vector3(x, y, z);
					worldPosition += this.baseGO.transform.position;
					this.fireObject[i] = InstantObjectManager.Make("Prefabs/Effects/eff_fire_01", worldPosition, 0f, this.body, UnityEngine.Random.Range(1f, 2.5f));
				}
			}
			else if (this.fireObject[i] != null)
			{
				InstantObjectManager.Remove("Prefabs/Effects/eff_fire_01", this.fireObject[i]);
				this.fireObject[i] = null;
			}
		}
	}

	/// <summary>
	/// Spawns the coin effect at dm_target when the building drops coins.
	/// </summary>
	private void PlayCoinEffect()
	{
		if (this.DropCoin <= 0)
		{
			return;
		}
		InstantObjectManager.Make("Prefabs/Effects/eff_coin_hit", this.dm_target.position, 1.2f, null);
	}

	/// <summary>
	/// Stops when the scaffold holding the first worker is inactive in the hierarchy. Kinds 20, 27
	/// and 2001 to 2003 never toggle workers.
	/// </summary>
	public void ShowBuildUpWorkers(bool isShow)
	{
		if (0 >= this.goBuildUpWorkers.Count)
		{
			return;
		}
		if (null != this.goBuildUpWorkers[0] && !this.goBuildUpWorkers[0].transform.parent.gameObject.activeInHierarchy)
		{
			return;
		}
		if (this.kind == 20)
		{
			return;
		}
		if (this.kind == 27)
		{
			return;
		}
		if (this.kind == 2001)
		{
			return;
		}
		if (this.kind == 2002)
		{
			return;
		}
		if (this.kind == 2003)
		{
			return;
		}
		using (List<GameObject>.Enumerator enumerator = this.goBuildUpWorkers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GameObject current = enumerator.Current;
				if (null == current)
				{
				}
				else
				{
					current.SetActive(isShow);
				}
			}
		}
	}

	/// <summary>
	/// Same rules as ShowBuildUpWorkers, applied to the upgrade scaffold's workers.
	/// </summary>
	public void ShowUpgradeWorkers(bool isShow)
	{
		if (0 >= this.goUpgradeWorkers.Count)
		{
			return;
		}
		if (null != this.goUpgradeWorkers[0] && !this.goUpgradeWorkers[0].transform.parent.gameObject.activeInHierarchy)
		{
			return;
		}
		if (this.kind == 20)
		{
			return;
		}
		if (this.kind == 27)
		{
			return;
		}
		if (this.kind == 2001)
		{
			return;
		}
		if (this.kind == 2002)
		{
			return;
		}
		if (this.kind == 2003)
		{
			return;
		}
		using (List<GameObject>.Enumerator enumerator = this.goUpgradeWorkers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GameObject current = enumerator.Current;
				if (null == current)
				{
				}
				else
				{
					current.SetActive(isShow);
				}
			}
		}
	}

	/// <summary>
	/// Showing fetches the soldier-make panel, and hiding deletes it.
	/// </summary>
	public void ShowSoldierMake(bool isShow)
	{
		if (isShow)
		{
			this.panelSoldierMake = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/soldiermake", true);
		}
		else
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelSoldierMake, false);
		}
	}

	/// <summary>
	/// Showing fetches the injured-general panel, and hiding deletes it.
	/// </summary>
	public void ShowGeneralInjured(bool isShow)
	{
		if (isShow)
		{
			this.panelGeneralInjured = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/general_injured", true);
		}
		else
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelGeneralInjured, false);
		}
	}

	/// <summary>
	/// Does nothing while fogged. Otherwise it hides direct body children whose names start with
	/// eff_fire_, which is where ShowFireEffect parents its flames.
	/// </summary>
	public void HideFireEffect()
	{
		if (!FOWSystem.IsActiveVisible(this.CenterPos))
		{
			return;
		}
		if (null != this.body)
		{
			int childCount = this.body.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = this.body.transform.GetChild(i);
				if (null != child && child.name.StartsWith("eff_fire_"))
				{
					child.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Moves the dragged building so its footprint centers under the pointer, snapping to whole
	/// cells.
	/// </summary>
	public override void Drag(Vector3 pos, Vector3 fix)
	{
		// Outside quest edit mode, kind 17 and removable natural objects cannot be dragged.
		if (!NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			if (this.kind == 17 || GameDef.IsCanRemoveNaturalObj(this.kind))
			{
				return;
			}
		}
		if (this.baseGO == null)
		{
			return;
		}
		int num = (int)this.baseGO.transform.position.x;
		int num2 = (int)this.baseGO.transform.position.y;
		int num3 = (int)this.baseGO.transform.position.z;
		// Target corner = pointer plus the truncated offset minus half the footprint, then
		// truncated. For example, pos.x 10.7, fix.x 0 and sizeX 3 give 10.7 - 1 = 9.7, which
		// becomes 9.
		int num4 = (int)(pos.x + (float)((int)fix.x) - (float)(this.sizeX / 2));
		int num5 = (int)(pos.z + (float)((int)fix.z) - (float)(this.sizeY / 2));
		// The move, sound and grid set-up happen only when the target cell differs from the
		// current one.
		if (num != num4 || num3 != num5)
		{
			AudioManager.Instance.PlayUI(this.baseGO, "BUILDING/UI_SFX_BUILDING_MOVE", AudioManager.ePlayType.NONE);
			MapCell mapCell = NrTSingleton<TerritoryMap>.Instance.FindEmptyCell(new MapCell(num4, num5), this.sizeX, this.sizeY, this.kind, 2);
			// In ADVENTURE battles the height comes from the nav cell at the target. Elsewhere it
			// comes from the nearby free cell, when one was found.
			float num6 = pos.y;
			if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.ADVENTURE)
			{
				GridCell cell = NavGridMain.GetCell(new Vector3((float)num4, 0f, (float)num5));
				if (cell != null)
				{
					num6 = cell.height;
				}
			}
			else if (mapCell != null)
			{
				GridCell cell2 = NavGridMain.GetCell(new Vector3((float)mapCell.X, 0f, (float)mapCell.Y));
				num6 = cell2.height;
			}
			// Towers and kind 49 jump to the nearest free cell. Everything else goes to the raw
			// target, even if it is blocked.
			if (mapCell != null && (this.IsDefenseTower() || this.kind == 49))
			{
				this.SetPosition((float)mapCell.X, num6, (float)mapCell.Y);
				num4 = mapCell.X;
				num5 = mapCell.Y;
			}
			else
			{
				this.SetPosition((float)num4, num6, (float)num5);
			}
			this.ShowHeadpUp(false, 1);
			if (Scene.CurScene != Scene.Type.VISIT_TERRITORY)
			{
				this.ShowSelectBuildHeadUp(false, 1, false, true);
			}
			else
			{
				this.ShowSelectBuildHeadUp(false, 1, true, true);
			}
			this.ShowRotateUI(false);
			// The position before this step is saved so a quick release in ReleaseMine can undo
			// it.
			this.fix_x = (float)num;
			this.fix_z = (float)num3;
			this.fix_time = Time.realtimeSinceStartup;
			// Only the first move of a drag sets isDrag, prepares the build-area grid and shows
			// the footprint grid.
			if (!NrTSingleton<TSelectBuildingManager>.Instance.isDrag)
			{
				NrTSingleton<TSelectBuildingManager>.Instance.isDrag = true;
				if (this.GetBuilding() != null)
				{
					BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.None;
					if (SimBattleStage.battleRoom != null)
					{
						infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
					}
					NrTSingleton<TerritoryMap>.Instance.SetBuildAreaGrid(this.kind);
				}
				this.ShowGrid(true);
			}
		}
		// These refreshes run on every drag call, whether or not the building moved.
		this.SetColorFromMovable();
		this.UpdateBuildConfirmButton();
		this.UpdateBuildContinueButton();
		// Tower units and the dog house follow the new corner, and kind 49 updates the moat
		// directions.
		this.UpdateTowerUnitPosition(num4, num5);
		this.UpdateDogHousePosition(num4, num5);
		if (this.kind == 49)
		{
			MonoBehaviourSingleTon<TMoatManager>.Instance.UpdateMoatDirection();
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode && this.kind == 17)
		{
			NrTSingleton<CTerritory>.Instance.RotateCastleGate(this.IDX, (int)this.Pos.x, (int)this.Pos.z);
		}
		this.isDragBuilding = true;
	}

	/// <summary>
	/// Moves the building's tower units to the given cell, when the building has tower data.
	/// </summary>
	public void UpdateTowerUnitPosition(int posX, int posY)
	{
		CTerritoryBuilding building = this.GetBuilding();
		if (building == null || building.tower_data == null)
		{
			return;
		}
		building.tower_data.ChangePosition(posX, posY);
	}

	/// <summary>
	/// Moves the building's dog house to the given cell, when the building has dog-house data.
	/// </summary>
	public void UpdateDogHousePosition(int posX, int posY)
	{
		CTerritoryBuilding building = this.GetBuilding();
		if (building == null || building.doghouse_data == null)
		{
			return;
		}
		building.doghouse_data.ChangeDogHousePosition(posX, posY);
	}

	/// <summary>
	/// Territory selection: picks up the building, frees its cells and opens its panels, or
	/// collects its resources.
	/// </summary>
	public override void Select(bool isCheckCollectResources = true)
	{
		// During a tutorial that limits picking to one build kind, other buildings ignore taps.
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnablePickBuilding && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableBuildArrow && this.kind != NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildKind)
		{
			return;
		}
		// When resources are not being checked, the resource icons are hidden first.
		if (!isCheckCollectResources)
		{
			this.ShowResourceIcon(false, false);
		}
		if (GameDef.IsCanRemoveNaturalObj(this.kind) && (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode || NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode))
		{
			return;
		}
		if (!NrTSingleton<NpcGuide>.Instance.IsMatchBuildKind(this.kind))
		{
			return;
		}
		// Tapping the building that is already selected only refreshes its panels.
		if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == this)
		{
			if (Scene.CurScene != Scene.Type.BATTLE_RTS)
			{
				this.ShowHeadpUp(true, NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.level);
				if (!NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode && !NrTSingleton<CTerritoryEdit>.Instance.IsEditMode && !NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode)
				{
					this.ShowSelectBuildHeadUp(true, NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.level, false, isCheckCollectResources);
				}
			}
			return;
		}
		// Releases any previous selection. If this building still counts as selected afterwards,
		// nothing more happens.
		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
		if (this.selected)
		{
			return;
		}
		NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding(this);
		this.SelectedPos = this.Pos;
		bool flag = false;
		bool flag2 = this.IsActiveResourceIcon(ref flag);
		// The pop animation is skipped while the normal resource icon shows, since that tap
		// collects.
		if (!flag2 || flag)
		{
			if (null != this.body)
			{
				float num = 1f;
				float num2 = num * 0.9f;
				Vector3 to = new Vector3(num2, num2, num2);
				Vector3 scaleTo = new Vector3(num, num, num);
				// The scale starts at 0.9 and tweens to 1 over 0.5 along a curve that overshoots:
				// 0 at the start, 1.6 at 0.3, 0.85 at 0.65 and 1 at the end. Any earlier
				// TweenScale is destroyed so this one starts fresh.
				AnimationCurve animationCurve = new AnimationCurve(new Keyframe[]
				{
					new Keyframe(0f, 0f, 0f, 8f),
					new Keyframe(0.3f, 1.6f, 0f, 0.2f),
					new Keyframe(0.65f, 0.85f, 0f, 0.2f),
					new Keyframe(1f, 1f, -0.1f, 0f)
				});
				this.body.transform.localScale = to;
				if (this.body.GetComponent<TweenScale>() != null)
				{
					UnityEngine.Object.DestroyImmediate(this.body.GetComponent<TweenScale>(), true);
				}
				TweenScale tweenScale = TweenScale.Begin(this.body, 0.5f, scaleTo);
				tweenScale.animationCurve = animationCurve;
			}
		}
		this.selected = true;
		// The building's own cells are freed on the map, so placement checks while dragging do not
		// treat it as blocking itself. CancelSelect and ReleaseMine block the cells again.
		NrTSingleton<TerritoryMap>.Instance.RemoveBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(this.Pos.x, this.Pos.z), this.sizeX, this.sizeY);
		this.Blink(true, 1f);
		this.Floating(false);
		this.ShowRange(true, false);
		this.ChangeColliderSize(true);
		this.ShowRotateUI(true);
		this.SetColorFromMovable();
		// The selection grid effect is scaled by the larger footprint side.
		float amount = (float)((this.sizeX <= this.sizeY) ? this.sizeY : this.sizeX);
		this.select_pvpbuilding = InstantObjectManager.Make("Prefabs/Effects/eff_grid_select_grid", this.CenterPos, -1f, this.baseGO, amount);
		CTerritoryBuilding building = this.GetBuilding();
		// With no territory record, the build-area grid and footprint grid show at once and no
		// panels open.
		if (building == null)
		{
			NrTSingleton<TerritoryMap>.Instance.SetBuildAreaGrid(this.kind);
			this.ShowGrid(true);
			return;
		}
		// A successful collect ends the selection here.
		if (isCheckCollectResources && this.CollectResources(building))
		{
			return;
		}
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, string.Format("BUILDING/UI_SFX_PICK_UP_{0}", AudioManager.Instance.ChangeBuildingCode(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.code)), true, AudioManager.ePlayType.OVERLAP);
		this.ShowHeadpUp(true, building.level);
		if (Scene.CurScene != Scene.Type.BATTLE_RTS && !NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode && !NrTSingleton<CTerritoryEdit>.Instance.IsEditMode && !NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode)
		{
			this.ShowSelectBuildHeadUp(true, building.level, false, isCheckCollectResources);
		}
		this.ShowBuildUpWorkers(false);
		this.ShowUpgradeWorkers(false);
		// In territory edit or extend mode the move button is shown. If move-on-select is active,
		// the edit manager's OnRemove runs for this IDX and the selection is released. Kind 17 is
		// excluded.
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			if (this.kind != 17)
			{
				if (!NrTSingleton<CTerritoryEdit>.Instance.IsSelectMoveOn)
				{
					NrTSingleton<CTerritoryEdit>.Instance.ShowOneMoveButton(true, (long)this.IDX);
				}
				else
				{
					NrTSingleton<CTerritoryEdit>.Instance.SelectedBuildingIDX = (long)this.IDX;
					NrTSingleton<CTerritoryEdit>.Instance.OnRemove();
					NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
				}
			}
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			if (!NrTSingleton<CQuestTerritoryEdit>.Instance.IsSelectMoveOn)
			{
				NrTSingleton<CQuestTerritoryEdit>.Instance.ShowOneMoveButton(true, (long)this.IDX);
				NrTSingleton<CQuestTerritoryEdit>.Instance.SetBuildingLevelUI(this.IDX);
			}
			else
			{
				NrTSingleton<CQuestTerritoryEdit>.Instance.SelectedBuildingIDX = (long)this.IDX;
				NrTSingleton<CQuestTerritoryEdit>.Instance.OnRemove();
				NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
			}
		}
		// Edit modes stop before the tutorial and NPC guide events.
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode || NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			return;
		}
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableBuildArrow && this.kind == NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildKind)
		{
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
		}
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.SelectBuilding);
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.Click);
	}

	/// <summary>
	/// Showing takes the move arrow from the pool, or loads it when the pool has none, and parents
	/// it to the grid's first child.
	/// </summary>
	private void ShowArrow(bool bActive)
	{
		if (bActive)
		{
			if (this.ArrowEffect == null)
			{
				this.ArrowEffect = TObjectPool.Instance.GetObjectPool("eff_ui_movearrow");
				if (null == this.ArrowEffect)
				{
					GameObject gameObject = TsLoaderManager.Instance.Load_Object("prefabs/effects/eff_ui_movearrow", TsLoadRequest.LoadType.None) as GameObject;
					this.ArrowEffect = (UnityEngine.Object.Instantiate(gameObject) as GameObject);
					this.ArrowEffect.name = gameObject.name;
				}
			}
			this.ArrowEffect.SetActive(true);
			if (this.grid != null && this.grid.transform.GetChild(0) != null)
			{
				this.ArrowEffect.transform.parent = this.grid.transform.GetChild(0);
			}
			this.ArrowEffect.transform.localPosition = Vector3.zero;
			Animator componentInChildren = this.ArrowEffect.GetComponentInChildren<Animator>();
			// The arrow clip is chosen by sizeX, using the _high variant for towers and trees.
			if (this.IsDefenseTower() || this.IsTree())
			{
				componentInChildren.Play(string.Format("eff_{0}grid_high", this.sizeX));
			}
			else
			{
				componentInChildren.Play(string.Format("eff_{0}grid", this.sizeX));
			}
		}
		else
		{
			// Hiding returns the arrow to the pool.
			TObjectPool.Instance.ReturnObject(this.ArrowEffect);
			this.ArrowEffect = null;
		}
	}

	/// <summary>
	/// Selects a barricade without going through TSelectBuildingManager.SelectBuilding. The pickup
	/// sound comes from the manager's current SelectObj, so a selection must already exist.
	/// </summary>
	public void SelectBarricadeLine()
	{
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnablePickBuilding && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableBuildArrow && this.kind != NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildKind)
		{
			return;
		}
		if (!NrTSingleton<NpcGuide>.Instance.IsMatchBuildKind(this.kind))
		{
			return;
		}
		this.selected = true;
		this.SelectedPos = this.Pos;
		NrTSingleton<TerritoryMap>.Instance.RemoveBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(this.Pos.x, this.Pos.z), this.sizeX, this.sizeY);
		this.Blink(true, 1f);
		this.Floating(false);
		this.ShowRange(true, false);
		this.ChangeColliderSize(true);
		this.ShowRotateUI(true);
		this.SetColorFromMovable();
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, string.Format("BUILDING/UI_SFX_PICK_UP_{0}", AudioManager.Instance.ChangeBuildingCode(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.code)), true, AudioManager.ePlayType.OVERLAP);
		this.ShowBuildUpWorkers(false);
		this.ShowUpgradeWorkers(false);
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.SelectBuilding);
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.Click);
	}

	/// <summary>
	/// Hands back the selection grid effect.
	/// </summary>
	private void RemoveEffectObj()
	{
		InstantObjectManager.Remove("Prefabs/Effects/eff_grid_select_grid", this.select_pvpbuilding);
	}

	/// <summary>
	/// PvP selection: selects the building, stops dragging and fills the battle dialog.
	/// </summary>
	public void SelectPvPBuilding()
	{
		MainCameraController camera = GlobalFunc.GetCamera();
		// A temporary drag object clears all selection and its effect instead of being selected.
		if (this.isDragTempObject)
		{
			NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
			camera.DeSelect_AllObj();
			camera.DeSelect_SelObj();
			camera.DeSelect_PreSelObj();
			this.RemoveEffectObj();
			return;
		}
		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
		NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding(this);
		NrTSingleton<TSelectBuildingManager>.Instance.dragEnable = false;
		camera.DeSelect_AllObj();
		camera.DeSelect_SelObj();
		camera.DeSelect_PreSelObj();
		this.SelectedPos = this.Pos;
		bool flag = true;
		// In observe mode with time stopped, the pop tween is skipped.
		if (NrTSingleton<CUser>.Instance.IsObserveMode && Time.timeScale == 0f)
		{
			flag = false;
		}
		Hashtable hashtable = new Hashtable();
		if (hashtable != null && flag)
		{
			hashtable.Add("time", 1f);
			hashtable.Add("scale", new Vector3(1.07f, 1.07f, 1.07f));
			hashtable.Add("easetype", iTween.EaseType.easeOutElastic);
			if (null != this.baseGO)
			{
				// An existing iTween is removed and the scale reset to 1, so the pop starts from
				// normal size.
				if (this.baseGO.GetComponent<iTween>())
				{
					UnityEngine.Object.DestroyImmediate(this.body.GetComponent<iTween>(), true);
					this.baseGO.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				iTween.ScaleFrom(this.baseGO, hashtable);
			}
		}
		this.selected = true;
		this.Blink(true, 1f);
		this.Floating(false);
		this.select_pvpbuilding = InstantObjectManager.Make("Prefabs/Effects/eff_grid_select_grid", this.CenterPos, -1f, this.baseGO, (float)this.sizeX);
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(this.kind, BaseTable.NrUnitInfoType.RTS);
		if (this is TBuildingObj)
		{
			BattleRoomViewer.Instance.ShowRotateAllUnitUI(false);
			this.ShowRange(true, false);
			this.ShowHeadpUp(true, this.level);
		}
		if (null != this.baseGO)
		{
			AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, string.Format("BUILDING/UI_SFX_PICK_UP_{0}", AudioManager.Instance.ChangeBuildingCode(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.code)), true, AudioManager.ePlayType.OVERLAP);
		}
		BaseTable.NrBuildingInfoType infoType = BaseTable.NrBuildingInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(this.kind, this.level, infoType);
		// The rotate UI and dummy range show for kind 998 while extending, and for kinds 999 and
		// 1002 while building up. In both cases the building must also be rotatable and
		// client-owned.
		if (this.kind == 998)
		{
			if (this.isExtension && this.isChangeRotate && this.clientObj)
			{
				this.ShowPvPRotateUI(true);
				this.ShowDummyRange(true, false);
			}
		}
		else if ((this.kind == 999 || this.kind == 1002) && this.isBuildup && this.isChangeRotate && this.clientObj)
		{
			this.ShowPvPRotateUI(true);
			this.ShowDummyRange(true, false);
		}
		// Observers get the spectator panel, and players get the attack dialog.
		if (NrTSingleton<CUser>.Instance.IsObserveMode)
		{
			this.SelectPVPBuildingUIUpdate_Observe(nrBuildingInfo);
		}
		else
		{
			this.SelectPVPBuildingUIUpdate_Normal(nrBuildingInfo);
		}
	}

	/// <summary>
	/// The HP is refreshed first. If the dialog already shows the current selection, nothing else
	/// changes.
	/// </summary>
	private void SelectPVPBuildingUIUpdate_Normal(BaseTable.NrBuildingInfo BuildingInfo)
	{
		AttackMainPvPDlg uIForm = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		uIForm.Refresh_BuildingHp(this);
		uIForm.isGeneralSelect = false;
		uIForm.isAllGeneralSelect = false;
		if (uIForm.selObj == NrTSingleton<TSelectBuildingManager>.Instance.SelectObj)
		{
			return;
		}
		uIForm.selObj = this;
		uIForm.ShowSelectUI(true);
		this.m_bIsFirstOpenUI = true;
		uIForm.InitBuildingSelectUI(BuildingInfo, true, false);
		uIForm.SetRemainTime(this, false);
		// While a plain upgrade's scaffold is visible the dialog offers build cancel. Otherwise it
		// shows unit production and the remove state.
		if (this.upgrade != null && !this.isExtension && this.upgrade.activeInHierarchy)
		{
			uIForm.Init_Button_BuildCancel(this.kind);
		}
		else
		{
			uIForm.Update_MakeUnitUI(this);
			if (this.m_bIsFirstOpenUI)
			{
				this.m_bIsFirstOpenUI = false;
			}
			this.SelectBuildingStateProgress();
		}
	}

	/// <summary>
	/// Passes this building and its table row to the spectator dialog.
	/// </summary>
	private void SelectPVPBuildingUIUpdate_Observe(BaseTable.NrBuildingInfo BuildingInfo)
	{
		PVP_ObserveMainDlg observeDlg = UIFormManager.Instance.FindUIForm<PVP_ObserveMainDlg>("pvp_specmode2");
		observeDlg.SettingBuildingInfo(this, BuildingInfo);
	}

	/// <summary>
	/// Shows the remove control in the attack dialog according to m_eBuildingState.
	/// </summary>
	private void SelectBuildingStateProgress()
	{
		AttackMainPvPDlg uIForm = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		BaseTable.NrBuildingInfoType infoType = BaseTable.NrBuildingInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(this.kind, this.level, infoType);
		// The icon name is Body_, the lowercased table code and 01, so a code Tower gives
		// Body_tower_01.
		string sprite_name = string.Format("Body_{0}_{1:D2}", nrBuildingInfo.Code.ToLower(), 1).ToString();
		// BS_NONE offers removal except for kind 15 or when CanRemoveBuilding is false. BS_REMOVE
		// shows the control in its removing state, and the busy states hide it.
		switch (this.m_eBuildingState)
		{
		case TBuildingObj.eBuildingState.BS_NONE:
			if (this.kind != 15 && this.CanRemoveBuilding)
			{
				uIForm.ShowRemoveBuilding(true, sprite_name);
				uIForm.SetRemoveBuildingState(false);
			}
			else
			{
				uIForm.ShowRemoveBuilding(false, string.Empty);
			}
			break;
		case TBuildingObj.eBuildingState.BS_TECH:
			uIForm.ShowRemoveBuilding(false, string.Empty);
			break;
		case TBuildingObj.eBuildingState.BS_BUILDUP:
			uIForm.ShowRemoveBuilding(false, string.Empty);
			break;
		case TBuildingObj.eBuildingState.BS_CREATE_UNIT:
			uIForm.ShowRemoveBuilding(false, string.Empty);
			break;
		case TBuildingObj.eBuildingState.BS_REMOVE:
			uIForm.ShowRemoveBuilding(true, sprite_name);
			uIForm.SetRemoveBuildingState(true);
			break;
		}
	}

	/// <summary>
	/// Visit-mode selection: the same pop and panels as other selections, with the level read from
	/// the visited territory.
	/// </summary>
	public override void SelectInVisit()
	{
		float[,] array = new float[,]
		{
			{
				0f,
				0f,
				0f,
				0f,
				0f
			},
			{
				0f,
				0f,
				0f,
				0f,
				0f
			},
			{
				-42.5f,
				42.5f,
				0f,
				0f,
				0f
			},
			{
				-85f,
				0f,
				85f,
				0f,
				0f
			},
			{
				-127.5f,
				-42.5f,
				42.5f,
				127.5f,
				0f
			},
			{
				-170f,
				-85f,
				0f,
				85f,
				170f
			}
		};
		// Tapping the building that is already selected only refreshes the visit buttons.
		if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == this)
		{
			if (this is TBuildingObj)
			{
				this.ShowSelectBuildHeadUp(true, NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.level, true, true);
			}
			return;
		}
		if (this.selected)
		{
			return;
		}
		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
		NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding(this);
		this.SelectedPos = this.Pos;
		Hashtable hashtable = new Hashtable();
		if (hashtable != null)
		{
			hashtable.Add("time", 1f);
			hashtable.Add("scale", new Vector3(1.07f, 1.07f, 1.07f));
			hashtable.Add("easetype", iTween.EaseType.easeOutElastic);
			if (null != this.baseGO)
			{
				if (this.baseGO.GetComponent<iTween>())
				{
					UnityEngine.Object.DestroyImmediate(this.body.GetComponent<iTween>(), true);
					this.baseGO.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				iTween.ScaleFrom(this.baseGO, hashtable);
			}
		}
		this.selected = true;
		this.Blink(true, 1f);
		this.Floating(false);
		// The level defaults to 1 when the visited territory has no record, and the pickup sound
		// is then skipped.
		int num = 1;
		CTerritoryBuilding cTerritoryBuilding = null;
		cTerritoryBuilding = NrTSingleton<CVisitTerritory>.Instance.GetBuilding((long)this.IDX);
		if (cTerritoryBuilding != null)
		{
			num = cTerritoryBuilding.level;
		}
		if (this is TBuildingObj)
		{
			this.ShowRange(true, false);
			this.ShowHeadpUp(true, num);
			this.ShowSelectBuildHeadUp(true, num, true, true);
		}
		if (cTerritoryBuilding == null)
		{
			return;
		}
		if (null != this.baseGO)
		{
			AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, string.Format("BUILDING/UI_SFX_PICK_UP_{0}", AudioManager.Instance.ChangeBuildingCode(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.code)), true, AudioManager.ePlayType.OVERLAP);
		}
	}

	/// <summary>
	/// Cancels only when this building is the manager's current selection.
	/// </summary>
	public void CheckCancelSelect()
	{
		if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == this)
		{
			this.CancelSelect();
		}
	}

	/// <summary>
	/// Ends the selection like CancelSelect but also resets the attack dialog. Where CancelSelect
	/// blocks the cells at SelectedPos again, this frees them; RemoveUnit calls it just before
	/// destroying the building.
	/// </summary>
	public void PvPCancelBuild()
	{
		if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != this)
		{
			return;
		}
		this.ShowBuildUpWorkers(true);
		this.ShowUpgradeWorkers(true);
		// The building moves back to where it was picked up, unless SelectedPos is zero, which
		// means unset.
		if (this.SelectedPos != Vector3.zero)
		{
			this.baseGO.transform.position = this.SelectedPos;
		}
		UITool.ClosePanelOnBuildRelease();
		AttackMainPvPDlg uIForm = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm.selObj is TBuildingObj)
		{
			uIForm.selObj = null;
		}
		uIForm.InitBuildingSelectUI(null, false);
		this.ShowGrid(false);
		this.ShowRange(false, false);
		this.ShowDummyRange(false, false);
		this.ShowHeadpUp(false, 1);
		this.ShowSelectBuildHeadUp(false, 1, false, true);
		this.ChangeColliderSize(false);
		this.ShowRotateUI(false);
		this.ShowPvPRotateUI(false);
		this.ShowBuildContinueButton(false);
		this.SetColorFromMovable();
		this.Blink(false, 0f);
		this.Floating(false);
		this.UpdateTowerUnitPosition((int)this.SelectedPos.x, (int)this.SelectedPos.z);
		this.RemoveEffectObj();
		NrTSingleton<TerritoryMap>.Instance.RemoveBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(this.SelectedPos.x, this.SelectedPos.z), this.sizeX, this.sizeY);
		this.selected = false;
		this.isShowBuildConfirmButton = false;
		NrTSingleton<TSelectBuildingManager>.Instance.isDrag = false;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
		NrTSingleton<TSelectBuildingManager>.Instance.dragEnable = true;
		this.isDragBuilding = false;
	}

	/// <summary>
	/// Undoes a drag: restores the pick-up position, tears down the selection UI, and blocks the
	/// original cells again to reverse Select's RemoveBlock.
	/// </summary>
	public override bool CancelSelect()
	{
		if (this.baseGO == null)
		{
			return false;
		}
		this.ShowBuildUpWorkers(true);
		this.ShowUpgradeWorkers(true);
		if (this.SelectedPos != Vector3.zero)
		{
			this.baseGO.transform.position = this.SelectedPos;
		}
		UITool.ClosePanelOnBuildRelease();
		this.ShowGrid(false);
		this.ShowRange(false, false);
		this.ShowDummyRange(false, false);
		this.ShowHeadpUp(false, 1);
		if (Scene.CurScene != Scene.Type.VISIT_TERRITORY)
		{
			this.ShowSelectBuildHeadUp(false, 1, false, true);
		}
		else
		{
			this.ShowSelectBuildHeadUp(false, 1, true, true);
		}
		this.ChangeColliderSize(false);
		this.ShowRotateUI(false);
		this.ShowPvPRotateUI(false);
		this.ShowBuildContinueButton(false);
		this.SetColorFromMovable();
		this.Blink(false, 0f);
		this.Floating(false);
		this.UpdateTowerUnitPosition((int)this.SelectedPos.x, (int)this.SelectedPos.z);
		this.RemoveEffectObj();
		NrTSingleton<TerritoryMap>.Instance.AddBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(this.SelectedPos.x, this.SelectedPos.z), this.sizeX, this.sizeY, this.kind);
		this.selected = false;
		this.isShowBuildConfirmButton = false;
		NrTSingleton<TSelectBuildingManager>.Instance.isDrag = false;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
		NrTSingleton<TSelectBuildingManager>.Instance.dragEnable = true;
		// In RTS, a dead building still held by the dialog is cleared from it.
		if (BattleRoomViewer.IsRTS)
		{
			AttackMainPvPDlg uIForm = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (uIForm.selObj != null && uIForm.selObj.objectState == TBaseObj.eObjState.Dead)
			{
				uIForm.selObj = null;
				uIForm.ShowSelectUI(false);
				uIForm.InitBuildingSelectUI(null, false);
			}
		}
		this.isDragBuilding = false;
		return true;
	}

	/// <summary>
	/// Visit-mode release: clears the selection and hides the panels. The building is never moved,
	/// so no cells or positions change.
	/// </summary>
	public override bool ReleaseInVisit()
	{
		if (this.baseGO == null)
		{
			NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
			return true;
		}
		UITool.ClosePanelOnBuildRelease();
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
		this.selected = false;
		this.ShowGrid(false);
		this.ShowRange(false, false);
		this.ShowHeadpUp(false, 1);
		this.ShowSelectBuildHeadUp(false, 1, true, true);
		this.Blink(false, 0f);
		this.Floating(false);
		return true;
	}

	/// <summary>
	/// Temporary objects return true without running ReflexMine, because of the short-circuit.
	/// </summary>
	public override bool Release()
	{
		if (Scene.CurScene == Scene.Type.VISIT_TERRITORY)
		{
			return this.ReleaseInVisit();
		}
		NrTSingleton<TSelectBuildingManager>.Instance.isDrag = false;
		return this.tempObject || this.ReleaseMine();
	}

	/// <summary>
	/// Drops the dragged building. It returns false and stays selected when the spot is blocked,
	/// and commits the move otherwise.
	/// </summary>
	public override bool ReleaseMine()
	{
		if (this.baseGO == null)
		{
			NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
			return true;
		}
		// A release within BuildingMovetime of the last drag step undoes that step. For example,
		// with a move time of 0.2, releasing 0.1 after a step goes back one cell.
		if (Math.Abs(this.fix_time - Time.realtimeSinceStartup) < NrTSingleton<TSelectBuildingManager>.Instance.BuildingMovetime)
		{
			this.SetPosition(this.fix_x, this.Pos.y, this.fix_z);
		}
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.ShowOneMoveButton(false, 0L);
			NrTSingleton<CTerritoryEdit>.Instance.IsMovedBuilding = true;
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.ShowOneMoveButton(false, 0L);
			NrTSingleton<CQuestTerritoryEdit>.Instance.IsMovedBuilding = true;
		}
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(this.Pos.x, this.Pos.z);
		if (cell == null)
		{
			return false;
		}
		// A blocked spot plays the refusal sound, or the drop sound in BATTLE_RTS, and returns
		// false.
		if (!TerritoryMap.IsEmptyCell(cell, this.sizeX, this.sizeY, this.kind, this.GetBattleType()))
		{
			if (Scene.CurScene != Scene.Type.BATTLE_RTS)
			{
				if (!GameDef.IsCanRemoveNaturalObj(this.kind))
				{
					AudioManager.Instance.PlaySFX(this.baseGO, "ETC/UI_SFX_BUILDING_MOVENOT_MESSAGE", true, AudioManager.ePlayType.OVERLAP);
				}
			}
			else
			{
				AudioManager.Instance.PlaySFX(this.baseGO, string.Format("BUILDING/UI_SFX_DROP_{0}", AudioManager.Instance.ChangeBuildingCode(this.code)), true, AudioManager.ePlayType.OVERLAP);
			}
			return false;
		}
		this.ShowBuildUpWorkers(true);
		this.ShowUpgradeWorkers(true);
		this.ShowRotateUI(false);
		UITool.ClosePanelOnBuildRelease();
		this.SelectedPos = this.Pos;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
		this.selected = false;
		this.isShowBuildConfirmButton = false;
		this.ShowGrid(false);
		this.ShowRange(false, false);
		this.ShowHeadpUp(false, 1);
		this.ShowSelectBuildHeadUp(false, 1, false, true);
		this.ChangeColliderSize(false);
		this.ShowBuildContinueButton(false);
		this.Blink(false, 0f);
		this.Floating(false);
		if (BattleRoomViewer.IsRTS)
		{
			AttackMainPvPDlg uIForm = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
			uIForm.InitBuildingSelectUI(null, false, false);
			// In RTS, kinds 0 and 46 also need a deco unit within 7 units. Without one the release
			// is refused, after the selection state above has already been cleared.
			if (this.kind == 0 || this.kind == 46)
			{
				bool flag = false;
				List<Simulator.BattleUnit> decoUnitList = SimBattleStage.battleRoom.GetDecoUnitList();
				for (int i = 0; i < decoUnitList.Count; i++)
				{
					Simulator.BattleUnit battleUnit = decoUnitList[i];
					float num = NkUtil.Distance2DFromVec3(this.CenterPos, battleUnit.CenterPos);
					if (num < 7f)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					AudioManager.Instance.PlaySFX(this.baseGO, "ETC/UI_SFX_BUILDING_MOVENOT_MESSAGE", true, AudioManager.ePlayType.OVERLAP);
					return false;
				}
			}
		}
		this.RemoveEffectObj();
		// The cells at the new spot are blocked before the move is reported.
		NrTSingleton<TerritoryMap>.Instance.AddBlock(cell, this.sizeX, this.sizeY, this.kind);
		if (this.tempObject)
		{
			// A new temporary building asks the server to build. Both cancel and the cash-shop
			// path go to the canceled handler.
			NrTSingleton<TerritoryWorker>.Instance.tryToBuild((short)cell.X, (short)cell.Y, this.kind, this.subkind, 1, new AcceptedDelegate(this._delegate_build_accepted), new CanceledDelegate(this._delegate_build_canceled), new GotoCashshopDelegate(this._delegate_build_canceled));
		}
		else if (this.kind == 17)
		{
			// Kind 17 moves only in quest edit, and then returns without the steps below.
			if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
			{
				NrTSingleton<CQuestTerritoryEdit>.Instance.MoveBuilding(this.IDX, cell.X, cell.Y);
			}
			return true;
		}
		else if (!NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode && !NrTSingleton<CTerritoryEdit>.Instance.IsEditMode && !NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode && !BattleRoomViewer.IsRTS)
		{
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding((long)this.IDX);
			// A move request is sent only when the cell differs from the stored record, or when
			// there is no record.
			if (building == null || building.cell.X != cell.X || building.cell.Y != cell.Y)
			{
				GS_BUILD_MOVE_REQ gS_BUILD_MOVE_REQ = new GS_BUILD_MOVE_REQ();
				gS_BUILD_MOVE_REQ.BIDX = (long)this.IDX;
				gS_BUILD_MOVE_REQ.Target_Cell_X = (short)cell.X;
				gS_BUILD_MOVE_REQ.Target_Cell_Y = (short)cell.Y;
				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_BUILD_MOVE_REQ, gS_BUILD_MOVE_REQ);
			}
		}
		else if (!BattleRoomViewer.IsRTS)
		{
			// In edit modes the move is applied locally to the territory being edited.
			if (!NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
			{
				NrTSingleton<CTerritory>.Instance.MoveBuilding(this.IDX, cell.X, cell.Y);
			}
			else
			{
				NrTSingleton<CQuestTerritoryEdit>.Instance.MoveBuilding(this.IDX, cell.X, cell.Y);
			}
		}
		this.isDragBuilding = false;
		return true;
	}

	/// <summary>
	/// A full icon shows a notice and returns false, so selection continues. A normal icon sends
	/// the collect request, ends the selection and returns true.
	/// </summary>
	public bool CollectResources(CTerritoryBuilding _building)
	{
		bool flag = false;
		if (this.IsActiveResourceIcon(ref flag))
		{
			if (flag)
			{
				string text = string.Empty;
				if (this.kind == 40)
				{
					text = NTextManager.Instance.GetText("Notify", "131", string.Empty);
				}
				else
				{
					text = NTextManager.Instance.GetText("Notify", "64", string.Empty);
				}
				GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			}
			else
			{
				_building.CollectRequest();
				NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// In quest edit mode buildings come from the edit copy; otherwise they come from the player's
	/// territory.
	/// </summary>
	public CTerritoryBuilding GetBuilding()
	{
		if (!NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			return NrTSingleton<CTerritory>.Instance.GetBuilding((long)this.IDX);
		}
		return NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuilding((long)this.IDX);
	}

	/// <summary>
	/// The temporary building gets no rotate UI, and only kinds with a positive AttackAngle get it.
	/// Any current rotation is released before the buttons change.
	/// </summary>
	public void ShowRotateUI(bool bShow)
	{
		CTerritoryBuilding tempBuildling = NrTSingleton<CTerritory>.Instance.GetTempBuildling();
		if (tempBuildling != null && tempBuildling.IDX == this.IDX)
		{
			return;
		}
		BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.None;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(this.kind, infoType);
		if (nrUnitInfo == null)
		{
			return;
		}
		if (nrUnitInfo.AttackAngle <= 0f)
		{
			return;
		}
		this.objectComponent.ReleaseRotate();
		if (bShow)
		{
			this.panelRotate = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/Btn_attack_fov_button", true);
			// The buttons send their messages to baseGO, so the building's own components receive
			// the rotate clicks.
			UIButton control = UITool.GetControl<UIButtonEx>(this.panelRotate, "Button1");
			if (null != control)
			{
				UIButtonMessage[] components = control.GetComponents<UIButtonMessage>();
				for (int i = 0; i < components.Length; i++)
				{
					UIButtonMessage uIButtonMessage = components[i];
					uIButtonMessage.target = this.baseGO;
				}
			}
			UIButton control2 = UITool.GetControl<UIButtonEx>(this.panelRotate, "Button2");
			if (null != control2)
			{
				UIButtonMessage[] components = control2.GetComponents<UIButtonMessage>();
				for (int i = 0; i < components.Length; i++)
				{
					UIButtonMessage uIButtonMessage2 = components[i];
					uIButtonMessage2.target = this.baseGO;
				}
			}
		}
		else if (null != this.panelRotate)
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelRotate, false);
		}
	}

	/// <summary>
	/// When the local player's last waiting unit completes (a count of 1 before this one), the
	/// state returns to BS_NONE.
	/// </summary>
	public void PVP_MakeUnitComplete(long i64UID, int iWaitUnitCnt)
	{
		if (i64UID == NrTSingleton<CUser>.Instance.UID && iWaitUnitCnt - 1 == 0)
		{
			this.SetBuildingState(TBuildingObj.eBuildingState.BS_NONE);
		}
	}

	/// <summary>
	/// The local builder's building returns to BS_NONE. An enemy-built trap is hidden from this
	/// player, and ADVENTURE buildings get their Rigidbody now.
	/// </summary>
	public void PVP_BuidCompelte(long i64UID)
	{
		if (i64UID == NrTSingleton<CUser>.Instance.UID)
		{
			this.SetBuildingState(TBuildingObj.eBuildingState.BS_NONE);
		}
		BattlePlayer builder = SimBattleStage.battleRoom.GetPlayer(i64UID);
		BattlePlayer myPlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		if (builder != null && myPlayer != null && builder.teamID != myPlayer.teamID && GameDef.IsTrap(this.kind))
		{
			this.Show(false);
		}
		if (BattleRoomViewer.BattleType == SimBattleRoom.eBattleType.ADVENTURE)
		{
			this.MakeRigidbody();
		}
	}

	/// <summary>
	/// Quest and forest territory scenes always hide the rotate UI.
	/// </summary>
	public void ShowPvPRotateUI(bool bShow)
	{
		if (this.objectComponent == null)
		{
			return;
		}
		this.objectComponent.ReleaseRotate();
		if (Scene.CurScene == Scene.Type.QUEST_TERRITORY || Scene.CurScene == Scene.Type.FOREST_TERRITORY)
		{
			bShow = false;
		}
		if (bShow)
		{
			this.panelRotate = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(this.baseGO, "Building/Btn_attack_fov_button", true);
			UIButton leftButton = UITool.GetControl<UIButtonEx>(this.panelRotate, "Button1");
			if (null != leftButton)
			{
				foreach (UIButtonMessage message in leftButton.GetComponents<UIButtonMessage>())
				{
					message.target = this.baseGO;
				}
			}
			UIButton rightButton = UITool.GetControl<UIButtonEx>(this.panelRotate, "Button2");
			if (null != rightButton)
			{
				foreach (UIButtonMessage message2 in rightButton.GetComponents<UIButtonMessage>())
				{
					message2.target = this.baseGO;
				}
			}
		}
		else if (null != this.panelRotate)
		{
			NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref this.panelRotate, false);
		}
	}

	/// <summary>
	/// Passes the angle to the TerritoryObject, which turns the tower.
	/// </summary>
	public void SetTowerAngle(float angle)
	{
		if (this.objectComponent == null)
		{
			return;
		}
		this.objectComponent.SetDirection(angle);
	}

	/// <summary>
	/// Rotates the range and dummy range about the up axis. subkind keeps the truncated angle, so
	/// 89.6 is stored as 89; without either range subkind is unchanged.
	/// </summary>
	public override void SetDirection(float angle, bool forceupdate)
	{
		if (this.range != null)
		{
			this.range.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
			this.subkind = (int)angle;
		}
		if (this.dummyRange != null)
		{
			this.dummyRange.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
			this.subkind = (int)angle;
		}
	}

	/// <summary>
	/// Moves the building between its normal layer and the pass layer, which is D06_PASS_UI in RTS
	/// and D04_PASS_PostFOW elsewhere. Kind 17 is never moved.
	/// </summary>
	public void change_select_shader(bool select)
	{
		if (this.kind == 17)
		{
			return;
		}
		CTerritoryBuilding building = this.GetBuilding();
		int buildingLayer = LayerMask.NameToLayer("D01_BUILDING");
		int passLayer = LayerMask.NameToLayer(BattleRoomViewer.IsRTS ? "D06_PASS_UI" : "D04_PASS_PostFOW");
		if (select)
		{
			NkUtil.SetAllChildLayer(this.baseGO, buildingLayer, passLayer);
		}
		else
		{
			NkUtil.SetAllChildLayer(this.baseGO, passLayer, buildingLayer);
		}
		// The building's tower units switch between the default layer and the same pass layer.
		if (building != null && building.tower_data != null && building.tower_data.units != null)
		{
			int defaultLayer = (int)UnityDefine.TsLayer.DEFAULT;
			foreach (TerritoryTowerUnit unit in building.tower_data.units)
			{
				if (select)
				{
					NkUtil.SetAllChildLayer(unit.baseObj.baseGO, defaultLayer, passLayer);
				}
				else
				{
					NkUtil.SetAllChildLayer(unit.baseObj.baseGO, passLayer, defaultLayer);
				}
			}
		}
		// The selection grid effect switches between D00_PASS_BG and D03_WARFOG.
		if (this.select_pvpbuilding != null)
		{
			if (select)
			{
				NkUtil.SetAllChildLayer(this.select_pvpbuilding, LayerMask.NameToLayer("D00_PASS_BG"), LayerMask.NameToLayer("D03_WARFOG"));
			}
			else
			{
				NkUtil.SetAllChildLayer(this.select_pvpbuilding, LayerMask.NameToLayer("D03_WARFOG"), LayerMask.NameToLayer("D00_PASS_BG"));
			}
		}
	}

	/// <summary>
	/// Switches a trap between its armed idle clip and idle_deactive. Nothing happens while the
	/// animator is inactive.
	/// </summary>
	public void set_trap_active(bool active)
	{
		Animator component = this.body.GetComponent<Animator>();
		if (component == null)
		{
			return;
		}
		if (!component.gameObject.activeInHierarchy)
		{
			return;
		}
		if (active)
		{
			if (!this.m_bRechargeState)
			{
				InstantObjectManager.Make("Prefabs/Effects/eff_trap_reload", this.baseGO.transform.localPosition, 2f, null);
			}
			component.Play("idle", 0);
		}
		else
		{
			component.Play("idle_deactive", 0);
		}
		this.m_bRechargeState = active;
	}

	/// <summary>
	/// Returns every pooled part and head-up and clears the fields, so a second call passes only
	/// nulls.
	/// </summary>
	public void ReturnBuildingPart()
	{
		TObjectPool.Instance.ReturnObject(this.destroy);
		TObjectPool.Instance.ReturnObject(this.buildup);
		TObjectPool.Instance.ReturnObject(this.upgrade);
		NrTSingleton<HeadUpManager>.Instance.ReturnObject(this.btn_palaceupgrade);
		NrTSingleton<HeadUpManager>.Instance.ReturnObject(this.panelCampCapacity);
		NrTSingleton<HeadUpManager>.Instance.ReturnObject(this.panelResourceIcon);
		NrTSingleton<HeadUpManager>.Instance.ReturnObject(this.panelResourceIconFull);
		NrTSingleton<HeadUpManager>.Instance.ReturnObject(this.HP_Object);
		this.destroy = null;
		this.buildup = null;
		this.upgrade = null;
		this.btn_palaceupgrade = null;
		this.panelCampCapacity = null;
		this.panelResourceIcon = null;
		this.panelResourceIconFull = null;
		this.HP_Object = null;
	}

	/// <summary>
	/// Kind 1000 keeps its orb child, which BuildingBroken toggles.
	/// </summary>
	private void InitBrokenObject()
	{
		if (this.kind == 1000)
		{
			this.brokenObject = NkUtil.GetChild(this.baseGO, "eff_lightningtower_orb");
		}
	}

	/// <summary>
	/// The orb shows only while the building is working. Towers with a pivot also stop or resume
	/// tracking to match.
	/// </summary>
	public void BuildingBroken(bool active)
	{
		if (this.brokenObject != null)
		{
			this.brokenObject.SetActive(active);
		}
		if (GameDef.IsDefenseTower(this.kind) && this.pivot != null && this.objectComponent != null)
		{
			this.objectComponent.updatePivot = active;
			if (active)
			{
				iTween.Resume(this.pivot);
			}
			else
			{
				iTween.Stop(this.pivot);
			}
		}
	}

	/// <summary>
	/// Hides all interaction UI, effects and workers, and disables the collider so the building can
	/// no longer be picked.
	/// </summary>
	public void DisableEtcOption()
	{
		if (this.HP_Object != null)
		{
			this.HP_Object.SetActive(false);
		}
		if (this.col != null)
		{
			this.col.enabled = false;
		}
		this.PlayBuildingEffect(false);
		this.ShowGrid(false);
		this.ShowRange(false, true);
		this.ShowDummyRange(false, true);
		this.ShowHeadpUp(false, 1);
		this.ShowSelectBuildHeadUp(false, 1, false, true);
		this.ShowRotateUI(false);
		this.ShowPvPRotateUI(false);
		this.ShowBuildContinueButton(false);
		this.Blink(false, 0f);
		this.Floating(false);
		this.ShowBuildUpWorkers(false);
		this.ShowUpgradeWorkers(false);
		this.Show_PVP_BuildHeadup(false, -1f);
		if (this.eff_dummy != null)
		{
			((Component)this.eff_dummy).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// In battles, a cloaked building that is not decloaked ignores visibility changes.
	/// </summary>
	public override void CheckShow(bool show)
	{
		if (SimBattleStage.battleRoom != null && this.cloak && !this.decloak)
		{
			return;
		}
		if (this.eff_dummy != null)
		{
			((Component)this.eff_dummy).gameObject.SetActive(show);
		}
		// The work animation plays only when the building is shown and isStateWork is set.
		if (!show || !this.isStateWork)
		{
			this.PlayBuildingEffect(false);
		}
		else
		{
			this.PlayBuildingEffect(true);
		}
		// The upgrade scaffold and build gauge show only when the building is shown and its own
		// flag is set.
		if (!show || !this.isUpgrade)
		{
			if (this.upgrade != null)
			{
				this.upgrade.SetActive(false);
			}
		}
		else if (this.upgrade != null)
		{
			this.upgrade.SetActive(true);
		}
		if (!show || !this.buildup_enable)
		{
			if (this.panelBuildUp != null)
			{
				this.panelBuildUp.SetActive(false);
			}
		}
		else if (this.panelBuildUp != null)
		{
			this.panelBuildUp.SetActive(true);
		}
	}

	/// <summary>
	/// Finds the work animator and effect anchor. For kind 46 it also finds the mill sprite
	/// animators and disables them until PlayMillAnimator turns them on.
	/// </summary>
	private void InitBuildingAccessory()
	{
		if (this.body == null)
		{
			return;
		}
		this.transform_work = NkUtil.GetChildNoRecursive(this.body.transform, "work");
		if (this.transform_work != null)
		{
			this.animator_buildingWork = this.transform_work.GetComponent<Animator>();
		}
		this.eff_dummy = NkUtil.GetChildNoRecursive(this.baseGO.transform, "eff_dummy");
		if (this.eff_dummy == null)
		{
			this.eff_dummy = NkUtil.GetChildNoRecursive(this.baseGO.transform, "work");
		}
		if (this.kind == 46)
		{
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(this.body.transform, "mill_01");
			if (childNoRecursive != null)
			{
				Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(childNoRecursive, "mill_rotateSprite");
				if (childNoRecursive2 != null)
				{
					this.tk2d_animator_mill_rotate = childNoRecursive2.GetComponent<tk2dSpriteAnimator>();
					if (this.tk2d_animator_mill_rotate != null)
					{
						((Behaviour)this.tk2d_animator_mill_rotate).enabled = false;
					}
				}
				Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(childNoRecursive, "mill_circleSprite");
				if (childNoRecursive3 != null)
				{
					this.tk2d_animator_mill_circle = childNoRecursive3.GetComponent<tk2dSpriteAnimator>();
					if (this.tk2d_animator_mill_circle != null)
					{
						((Behaviour)this.tk2d_animator_mill_circle).enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Switches the work animator between its work and idle clips.
	/// </summary>
	public void PlayBuildingEffect(bool isPlay)
	{
		if (null == this.body || null == this.transform_work || null == this.animator_buildingWork)
		{
			return;
		}
		// Fog stops the work clip from starting, but never stops it from ending.
		if (isPlay && BattleRoomViewer.Instance != null && !BattleRoomViewer.Instance.CheckFogVisible(this.CenterPos))
		{
			return;
		}
		if (!this.animator_buildingWork.gameObject.activeSelf)
		{
			return;
		}
		// The animator is enabled on first use, since it may start disabled.
		if (!this.animator_buildingWork.enabled)
		{
			this.animator_buildingWork.enabled = true;
		}
		this.animator_buildingWork.Play(isPlay ? "work" : "idle", 0);
	}

	/// <summary>
	/// Only kind 46 with both mill animators found is affected.
	/// </summary>
	public void PlayMillAnimator(bool isPlay)
	{
		if (this.kind != 46 || this.tk2d_animator_mill_rotate == null || this.tk2d_animator_mill_circle == null)
		{
			return;
		}
		((Behaviour)this.tk2d_animator_mill_rotate).enabled = isPlay;
		((Behaviour)this.tk2d_animator_mill_circle).enabled = isPlay;
	}

	/// <summary>
	/// One pop per second, matching the one-second tween.
	/// </summary>
	public void SelectMotion()
	{
		if (this.lastSelectScaleTime > Time.time)
		{
			return;
		}
		Hashtable hashtable = new Hashtable();
		if (hashtable != null)
		{
			this.lastSelectScaleTime = Time.time + 1f;
			hashtable.Add("time", 1f);
			hashtable.Add("scale", new Vector3(1.07f, 1.07f, 1.07f));
			hashtable.Add("easetype", iTween.EaseType.easeOutElastic);
			if (null != this.baseGO)
			{
				if (this.baseGO.GetComponent<iTween>())
				{
					UnityEngine.Object.DestroyImmediate(this.body.GetComponent<iTween>(), true);
					this.baseGO.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				iTween.ScaleFrom(this.baseGO, hashtable);
			}
		}
	}
}
