/*
 * Wraps one territory unit around its scene object and its AI. Create binds the object, builds AI
 * for the kind and attaches a controller that points back here. Update drives the AI only while an
 * object is bound, and Destroy tears both down. The camp assignment is kept as plain state for
 * callers to read.
 */
using UnityEngine;
using BaseTable;

public class CTerritoryUnit
{
	public TBaseObj baseObj;
	public int Kind;

	private CTerritoryBuilding camp;
	private bool disappear_arrive_camp;
	private bool move_camp;

	private TerritoryAIBehavior aiBehavior = new TerritoryAIBehavior();

	public CTerritoryUnit(int kind)
	{
		Kind = kind;
	}

	public void Create(TBaseObj obj)
	{
		baseObj = obj;
		CreateAI();

		TerritoryAIController controller = NkUtil.GuarranteeComponent<TerritoryAIController>(baseObj.baseGO);
		controller.unit = this;

		TUnitObj unitObj = obj as TUnitObj;
		if (unitObj != null)
		{
			unitObj.Jumpable = true;
		}
	}

	public void CreateAI()
	{
		BaseTable.NrUnitInfoType infoType = BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.RTS : BaseTable.NrUnitInfoType.Normal;
		BaseTable.NrUnitInfo b_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(Kind, infoType);

		// Table type and kind are checked separately, so one unit may get both AI setups, or
		// neither.
		if (b_info.Type == 2 || b_info.Type == 1)
			aiBehavior.CreateBelongCampAI(this);

		if (Kind == 1001 || Kind == 1000 || Kind == 997)
			aiBehavior.CreatePivotTowerAI(this);
	}
	
	public void MoveTo(Vector3 pos, bool usePathFind = true)
	{
		baseObj.MoveTo(pos, usePathFind);
	}

	public void Update()
	{
		if (baseObj != null)
		{			
			aiBehavior.Update();
		}
	}

	public void Destroy()
	{
		if (baseObj == null)
			return;

		// Only a TUnitObj with a live GameObject has its AI deleted and its GameObject destroyed.
		// baseObj is cleared in every case, so Update stops and the group can recreate the object
		// later.
		if (baseObj.baseGO != null && baseObj is TUnitObj)
		{
			aiBehavior.DeleteAI();

			Object.Destroy(baseObj.baseGO);
		}

		baseObj = null;
	}

	public void ResetCamp()
	{
		camp = null;
		disappear_arrive_camp = false;
		move_camp = false;
	}
	
	public void SetCamp(CTerritoryBuilding _camp, bool _disappear_arrive_camp, bool _move_camp)
	{
		camp = _camp;
		disappear_arrive_camp = _disappear_arrive_camp;
		move_camp = _move_camp;
	}
	
	public CTerritoryBuilding GetCamp()
	{
		return camp;
	}
	
	public bool IsDisappearArriveCamp()
	{
		return disappear_arrive_camp;
	}
	
	public bool IsMoveCamp()
	{
		return move_camp;
	}
}
