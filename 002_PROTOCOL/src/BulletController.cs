/*
 * Flies one projectile from its owner's attack point to a target and applies the owner's damage
 * when it lands. The Fire overloads narrow from a target unit to a world position and then to
 * start and end points, setting owner, flags, owner kind and tween preset along the way. The tween
 * calls HitAction on arrival, which spawns a kind-specific effect, may shake the camera, and calls
 * the owner's Hit or SplashHit. Watch tower shots instead grow beam lines toward the target over
 * 0.4 s and deal damage every 0.2 s until the owner or target drops. Update hands the object back
 * to BattleBulletManager once DeadTime passes.
 */
using UnityEngine;
using System.Collections.Generic;
using TsTween;
using System;

public class BulletController : MonoBehaviour
{
    /// <summary>
    /// World start and end of the current shot; the end gets a random offset before tweening, and
    /// TargetPos is the splash centre passed to SplashHit.
    /// </summary>
    public Vector3 TargetPos = Vector3.zero;
    public Vector3 StartPos = Vector3.zero;
    /// <summary>
    /// Extra arc height added in _CalcBulletPath.
    /// </summary>
    public float FixHeight = 0.0f;
    public float Speed = 1.0f;
    /// <summary>
    /// Once bDestory is set, Update calls Remove on the first frame after DeadTime.
    /// </summary>
    float DeadTime = 0.0f;
    bool bDestory = false;
    public GameObject body = null;

    private BattleUnit owner;
    private BattleUnit target = null;
    private bool killinstantly = false;
    private bool splash = false;
    private bool damage = false;
    private bool shakeCamera = false;

    private GameObject eff_watchtower = null;
    /// <summary>
    /// Real-time stamp of the last watch tower damage tick.
    /// </summary>
    private float time_watchtower_damage = 0;

    private Transform eff_start = null;
    private Transform eff_target = null;

    private float time_watchtower_start = 0;
    private bool show_watchtower_targeteffect = false;

    /// <summary>
    /// Beam lines of the watch tower effect, filled in by Fire.
    /// </summary>
    private List<LineRenderer> lr_watchtower = new List<LineRenderer>();

    /// <summary>
    /// Owner's kind ID; it selects the tween preset, the hit effect and the watch tower handling.
    /// </summary>
    [SerializeField]
    private int ownerKind = 0;
    string mPresetName = string.Empty;
    public string PresetName
    {
        get { return mPresetName; }
        private set { this.mPresetName = value; }
    }

    /// <summary>
    /// Maps an owner kind to a tween path preset name; any kind not listed, such as eIceTower, uses
    /// CommonPath.
    /// </summary>
    public void SetOwnerKindID(int id)
    {
        switch (id)
        {
            case BaseTable.ArmyUnitTable.eCatapult:
                this.PresetName = "CatapultPath";
                break;
            case BaseTable.ArmyUnitTable.eTurret:
            case BaseTable.ArmyUnitTable.eStoneTurret:
                this.PresetName = "TurretPath";
                break;
            case BaseTable.ArmyUnitTable.eFireArrowTower:
            case BaseTable.ArmyUnitTable.eArrowTower:
                this.PresetName = "ArcherPath";
                break;
            case BaseTable.ArmyUnitTable.eCrossbowTower:
                this.PresetName = "CrossbowPath";
                break;
            case BaseTable.ArmyUnitTable.eWatchTower:
                this.PresetName = "WatchTowerPath";
                break;
            case BaseTable.ArmyUnitTable.eSwampArchwizardTower:
            case BaseTable.ArmyUnitTable.eMagicTower:
            case BaseTable.ArmyUnitTable.eElectricityTower:
                this.PresetName = "SpellPath";
                break;
            case BaseTable.ArmyUnitTable.eFireWagonTower:
                this.PresetName = "FireWagonPath";
                break;
            default:
                this.PresetName = "CommonPath";
                break;
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    public void Fire()
	{
	}

	public void OnDisable()
	{
		TsTween.Helper.BulletStop(gameObject);
	}

	public void Fire(Vector3 src, Vector3 dst)
	{
        this.StartPos = src;
        this.TargetPos = dst;
        //
        Transform child = gameObject.transform.Find("body");
        // Without a body child, shots land within 0.2 units of the target on X and Z; with one,
        // the scatter widens to 1.5.
        if (child == null)
        {
            // A watch tower shot without a body is not tweened and registers no HitAction; it only
            // starts the damage clock that crossbow_hitaction ticks.
            if (ownerKind == BaseTable.ArmyUnitTable.eWatchTower)
            {
                this.time_watchtower_damage = Time.realtimeSinceStartup;
            }
            else
            {
                Vector3 startPos = StartPos;
                Vector3 endPos = TargetPos + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 0.0f, UnityEngine.Random.Range(-0.2f, 0.2f));
                Helper.BulletMoveTo(this.gameObject, PresetName, startPos, endPos, new System.Action(HitAction));
            }
        }
        else
        {
			Vector3 startPos = StartPos;
			Vector3 endPos = TargetPos + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0.0f, UnityEngine.Random.Range(-1.5f, 1.5f));
            Helper.BulletMoveTo(this.gameObject, PresetName, startPos, endPos, new System.Action(HitAction));
		}

        // The beam needs target, which only the BattleUnit overload of Fire sets, and owner, which
        // the position overload sets before calling here.
        if (ownerKind == BaseTable.ArmyUnitTable.eWatchTower && target != null)
        {
            Transform WT_Effect = NkUtil.GetChildNoRecursive(gameObject.transform, "lightningtower_attack");

            // Lines line01 to line03 start out stretched from the owner's attack point to the
            // owner's DM_Target; update_watchtower_effect then moves their far end.
            for(int i=0;i<3;i++)
            {
                string str = string.Format("line{0:D2}", i + 1);
                Transform line = NkUtil.GetChildNoRecursive(WT_Effect, str);
                LineRenderer lr = line.GetComponent<LineRenderer>();
                this.lr_watchtower.Add(lr);

                lr.SetPosition(0, owner.Dm_Attack.position);
                lr.SetPosition(1, owner.DM_Target.position);
            }

            this.eff_start = NkUtil.GetChildNoRecursive(WT_Effect, "start");
            eff_start.position = owner.Dm_Attack.position;

            this.eff_target = NkUtil.GetChildNoRecursive(WT_Effect, "target");
            this.eff_target.position = target.DM_Target.position;
            // The impact effect stays hidden until the beam reaches full length.
            this.eff_target.gameObject.SetActive(false);

            this.show_watchtower_targeteffect = false;

            this.time_watchtower_start = Time.realtimeSinceStartup;
        }
    }

    public void Fire(BattleUnit owner, BattleUnit _target
        , bool _killinstantly
        , bool _damage
        , bool _splash)
    {
        // Missing or dead targets are ignored, so no bullet state changes.
        if (_target == null)
            return;

        if (_target.State == BattleUnit.eState.Dead)
            return;

        this.target = _target;

        Vector3 targetpos = target.DM_Target.position;

        // Splash shots aim at the target's centre instead of its DM_Target point.
        if (_splash)
            targetpos = target.CenterPos;

        this.Fire(owner, targetpos, _killinstantly, _damage, _splash);
    }
    public void Fire( BattleUnit owner, Vector3 targetpos
        , bool _killinstantly
        , bool _damage
        , bool _splash)
    {
        owner.curBullet = this;

        this.killinstantly = _killinstantly;
        this.splash = _splash;
        this.damage = _damage;

        // Splash shots shake the camera on impact, except those from ice towers.
        if (splash == true)
        {
            if (owner.Kind != BaseTable.ArmyUnitTable.eIceTower)
            {
                this.shakeCamera = true;
            }
        }

		this.owner = owner;
		// ownerKind and the preset must be set before the two-point Fire, which branches on
		// ownerKind and tweens with PresetName.
		ownerKind = owner.Kind;
        SetOwnerKindID(ownerKind);

		// Fire wagon shots start within 0.5 units of the attack point on X and Z.
		if (ownerKind == BaseTable.ArmyUnitTable.eFireWagonTower)
        {
            Vector3 _owenrAttackPos = new Vector3( owner.Dm_Attack.position.x, owner.Dm_Attack.position.y ,owner.Dm_Attack.position.z);
			_owenrAttackPos.x += UnityEngine.Random.Range(-0.5f, 0.5f);
			_owenrAttackPos.z += UnityEngine.Random.Range(-0.5f, 0.5f);

			Fire( _owenrAttackPos, targetpos );
        }
        else {
            Fire( owner.Dm_Attack.position, targetpos );
        }
    }
    /// <summary>
    /// Builds a two-point arc. path[0] is the midpoint raised by a quarter of the distance plus
    /// FixHeight, and path[1] is the target offset by up to 0.2 on X and Z and raised by 1. E.g.
    /// start (0,0,0), target (8,0,0) and FixHeight 1 give path[0] = (4,3,0). The array needs at
    /// least two elements.
    /// </summary>
    void _CalcBulletPath(Vector3[] path)
    {
        Vector3 mid;
        mid = new Vector3();

        mid = (StartPos + TargetPos) / 2.0f;

        float disruption = UnityEngine.Vector3.Distance(StartPos, TargetPos) / 4.0f + FixHeight;

        mid.y += disruption;
        path[0] = mid;

        float fRandX = UnityEngine.Random.Range(-0.2f, 0.2f);
        float fRandZ = UnityEngine.Random.Range(-0.2f, 0.2f);

        path[1] = TargetPos;
        path[1].x += fRandX;
        path[1].z += fRandZ;
        path[1].y += 1.0f;


    }

    /// <summary>
    /// Grows the watch tower beam from the owner's attack point toward the target's DM_Target over
    /// 0.4 s of real time.
    /// </summary>
    void update_watchtower_effect()
    {
        if (this.ownerKind != BaseTable.ArmyUnitTable.eWatchTower)
            return;

        if (this.target == null)
            return;

        float dt = Time.realtimeSinceStartup - time_watchtower_start;
        // ratio is clamped to 0.1..1, so the beam starts a tenth of the way out; e.g. 0.2 s after
        // the shot gives 0.5, halfway.
        float ratio = dt / 0.4f;

        if (ratio < 0.1f) ratio = 0.1f;
        if (ratio > 1.0f) ratio = 1.0f;

        Vector3 startPos = owner.Dm_Attack.position;

        Vector3 diff = (target.DM_Target.position - startPos) * (ratio);
        Vector3 startPosAdjusted = startPos + diff;

        Vector3 endPos = startPosAdjusted;

        // Texture tiling follows the 2D beam length, one repeat per 10 units, measured from the
        // StartPos field.
        float textureScaleX = NkUtil.Distance2DFromVec3(StartPos, endPos) / 10f;

        float textureOffsetX1 = (Time.realtimeSinceStartup * 2f) % 1f;
        float textureOffsetX2 = (Time.realtimeSinceStartup) % 1f;

        for (int i = 0; i < this.lr_watchtower.Count; i++)
        {
            this.lr_watchtower[i].SetPosition(1, endPos);

            Renderer[] rendererList = this.lr_watchtower[i].GetComponentsInChildren<Renderer>(true);
            if( i < 2 )
            {
                foreach (Renderer renderer in rendererList)
                {
                    foreach (Material mat in renderer.materials)
                    {
                        mat.mainTextureScale = new Vector2(textureScaleX, mat.mainTextureScale.y);
                        if (i == 0)
                        {
                            mat.mainTextureOffset = new Vector2(-textureOffsetX1, mat.mainTextureOffset.y);
                        }
                        else
                        {
                            mat.mainTextureOffset = new Vector2(-textureOffsetX2, mat.mainTextureOffset.y);
                        }

                    }
                }
            }
        }

        // When the beam first reaches full length the impact effect is shown, and from then on it
        // follows the beam's end.
        if (show_watchtower_targeteffect == false)
        {
            if (ratio >= 1.0f)
            {
                this.show_watchtower_targeteffect = true;
                this.eff_target.gameObject.SetActive(true);
            }
        }

        if (this.show_watchtower_targeteffect == true)
        {
            this.eff_target.position = endPos;
        }
    }
    // Update is called once per frame
    void Update()
    {
        update_watchtower_effect();
      
        crossbow_hitaction(); //crossbow_hitaction must be placed above the code " if (bDestory && Time.time > DeadTime)"

        if (bDestory)
        {
            if (Time.time > DeadTime)
            {
                Remove();
            }
        }
    }

    /// <summary>
    /// Damage over time for watch tower shots: the shot is ended 0.5 s after the owner dies or
    /// loses or kills its target; otherwise damage is dealt once per 0.2 s of real time.
    /// </summary>
    void crossbow_hitaction()
    {
        if (this.ownerKind != BaseTable.ArmyUnitTable.eWatchTower)
            return;

        if (this.bDestory == true)
            return;

        bool bBreak = false;
        if (this.owner.Dead)
            bBreak = true;
        if (this.owner.Target == null)
            bBreak = true;
        else if (this.owner.Target.Dead)
            bBreak = true;

        if (bBreak)
        {
            DeadTime = Time.time + 0.5f;
            bDestory = true;
            return;
        }

        float gpt_now = Time.realtimeSinceStartup;

        if (time_watchtower_damage + 0.2 >= gpt_now)
            return;

        time_watchtower_damage = gpt_now;

        // Damage per tick is 0.2 times AttackPower divided by AttackSpeed, truncated; e.g.
        // AttackPower 50 and AttackSpeed 1 give 10.
        int s = (int)(0.2 * owner.AttackPower / owner.AttackSpeed);
        owner.Hit(false, s);
    }

    void HitAction()
    {
        // Keeps the bullet for 0.2 s after impact before Update calls Remove.
        DeadTime = Time.time + 0.2f;
        bDestory = true;

        if (this.ownerKind == BaseTable.ArmyUnitTable.eWatchTower)
        {
            InstantObjectManager.Make("Prefabs/Effects/eff_fall_lightningtower", this.transform.position, 2f, null);
        }
        else if (ownerKind == BaseTable.ArmyUnitTable.eStoneTurret || ownerKind == BaseTable.ArmyUnitTable.eTurret )
        {
            InstantObjectManager.Make("Prefabs/Effects/eff_explosion_turret_stone", this.transform.position, 2f, null);
        }
        else if (ownerKind == BaseTable.ArmyUnitTable.eCatapult)
        {
            InstantObjectManager.Make("Prefabs/Effects/eff_explosion_catapult_stone", this.transform.position, 2f, null);
        }
		else if (ownerKind == BaseTable.ArmyUnitTable.eElectricityTower || ownerKind == BaseTable.ArmyUnitTable.eSwampArchwizardTower)
        {
            InstantObjectManager.Make("Prefabs/Effects/eff_hit_blue", this.transform.position, 2f, null);
        }
        else if (ownerKind == BaseTable.ArmyUnitTable.eMagicTower)
        {
            InstantObjectManager.Make("Prefabs/Effects/eff_hit_red", this.transform.position, 2f, null);
        }
        else if (this.ownerKind == BaseTable.ArmyUnitTable.eIceTower)
        {
            InstantObjectManager.Make("Prefabs/Effects/eff_icetower_explosion", this.transform.position, 2f, null);
        }

        // Effects play even for shots fired without damage; the shake and the hit both need the
        // damage flag and an owner.
        if (damage == false)
            return;

        if (owner == null)
            return;

        if (shakeCamera == true)
        {
            // 화면 진동
            Vector2 shakePos = new Vector2(this.transform.position.x, this.transform.position.z);
            GlobalFunc.GetCamera().Shake(shakePos, 0.2f);
        }
        // Splash damage is centred on TargetPos, the aim point before the random landing offset.
        if (splash == true)
            owner.SplashHit(this.TargetPos);
        else
            owner.Hit(killinstantly);
    }
    /// <summary>
    /// Returns the object to BattleBulletManager under ownerKind and clears bDestory so Update does
    /// not remove it again.
    /// </summary>
    public void Remove()
    {
        NrTSingleton<BattleBulletManager>.Instance.RemoveBullet(ownerKind, this.gameObject);

        bDestory = false;

        owner = null;
    }

    public BattleUnit get_target()
    {
        return this.target;
    }
}
