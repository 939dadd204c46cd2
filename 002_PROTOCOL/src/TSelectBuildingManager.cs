/*
 * Tracks the buildings the player has selected and moves them as a group. SelectBuilding records
 * one building and its starting position. SelectBarricadeLine can then replace the list with the
 * longest unbroken row or column of barricades through that cell. Drag, the drag-offset setters
 * and RotateSelectBarricadeLine act on every listed building. A release or cancel method ends the
 * selection; only ReleaseSelectBuilding can leave the list uncleared.
 */
using UnityEngine;
using System.Collections.Generic;


public class TSelectBuildingManager : NrTSingleton<TSelectBuildingManager>
{
	private TSelectBuildingManager()
	{

	}
	
	private TBaseObj selectObj = null;
	private Vector3 selectObjOrgPos 			= Vector3.zero;
	public Vector3 SelectObjOrgPos { get { return selectObjOrgPos; } }

	public bool 	dragEnable					= true;


	public bool isBarricaderelineReleasecancle	= false;
	public int  BarricadelineReleaseCount		= 0;
	
	
	/// <summary>
	/// The setter stores the building's position at selection time, which SelectBarricadeLine later
	/// reads as its grid cell; assigning null keeps the previous position.
	/// </summary>
	public TBaseObj SelectObj {
		set {
			selectObj = value;
			if (value != null)
			{
				selectObjOrgPos = value.Pos;
			}
		}
		get { return selectObj; }
	}

	private TBaseObj focusObj	= null;
	public TBaseObj FocusObj {
		set { focusObj = value; }
		get { return focusObj; }
	}

	private List<TBuildingObj> selectobjlist = new List<TBuildingObj>();
	public  List<TBuildingObj> SelectObjList { get { return selectobjlist; } }

	public  bool	isDrag;
	public float 	BuildingMovetime;
	
	public bool isBarricadeLineSelect()
	{
		// True only when two or more buildings are listed.
		if(1 >= selectobjlist.Count)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	public void SelectBuilding(TBuildingObj Obj)
	{
		if(Obj == null)
			return;
		
		SelectObj = Obj;
		// The list is appended to, not reset, so earlier entries stay until a release or cancel
		// clears it.
		selectobjlist.Add(Obj);
	}

	public void SelectBarricadeLine()
	{
		if(SelectObj == null || !GameDef.IsBarricadeBuilding(SelectObj.kind))
		{
			return; 
		}
		
		((TBuildingObj)SelectObj).ShowBuildContinueButton(false);
		// Truncating the stored position gives the grid cell indices.
		int x = (int)selectObjOrgPos.x;
		int z = (int)selectObjOrgPos.z;

		List<TBuildingObj> xLineList = new List<TBuildingObj> ();
		List<TBuildingObj> zLineList = new List<TBuildingObj> ();
		Barricade curSelectBarricade = NrTSingleton<BarricadeManager>.Instance.GetBarricade(x, z);

		// Each loop walks outward until the first empty cell. The forward loops start at the
		// selected cell and the backward loops one cell before it, so the selected barricade
		// appears once in each list.
		for (int idx = x; idx < TerritoryMap.Instance.CELL_Num; ++idx) 
		{
			Barricade barricade = NrTSingleton<BarricadeManager>.Instance.GetBarricade(idx, z);
			
			if(barricade == null)
			{
           		break;
			}			

			xLineList.Add(barricade.buildingobj as TBuildingObj);
		}
		
		for (int idx = x-1; idx >= 0; --idx) 
		{
			Barricade barricade = NrTSingleton<BarricadeManager>.Instance.GetBarricade(idx, z);
			
			if(barricade == null)
			{
            	break;
			}			
			
			xLineList.Add(barricade.buildingobj as TBuildingObj);
		}
		

		for (int idx = z; idx < TerritoryMap.Instance.CELL_Num; ++idx) 
		{
			Barricade barricade = NrTSingleton<BarricadeManager>.Instance.GetBarricade(x, idx);
			
			if(barricade == null)
			{
            	break;
			}
			
			zLineList.Add(barricade.buildingobj as TBuildingObj);
		}

		for (int idx = z-1; idx >= 0; --idx) 
		{
			Barricade barricade = NrTSingleton<BarricadeManager>.Instance.GetBarricade(x, idx);
			
			if(barricade == null)
			{
            	break;
			}			

			zLineList.Add(barricade.buildingobj as TBuildingObj);
		}

		// On a tie the column list wins; for example, 3 in the row and 3 in the column picks the
		// column.
		selectobjlist = xLineList.Count > zLineList.Count? xLineList : zLineList;

		foreach (TBuildingObj obj in selectobjlist)
		{
			obj.SelectBarricadeLine();
		}
	}

	public void Drag(Vector3 hitpoint)
	{
		foreach(TBuildingObj obj in SelectObjList)
			obj.Drag(hitpoint, obj.dragBuildingFixPos);
	}


	public void SetdragBuildingFixPos (TBuildingObj tobj, Vector3 point)
	{
		if (tobj != null)
			tobj.dragBuildingFixPos = tobj.CenterPos - point;
	}

	/// <summary>
	/// Offsets are set only when the hit collider belongs to a listed building; every listed
	/// building then gets its own offset, so the group keeps its spacing while dragged. Otherwise
	/// dragMode is left unchanged.
	/// </summary>
	public void SetdragBuildingFixPos(RaycastHit hit, ref MainCameraController.eDragMode dragMode)
	{
		bool isSelectObjList = false;

		foreach(TBuildingObj obj in SelectObjList)
		{
			if(hit.collider.gameObject == obj.baseGO)
			{
				isSelectObjList = true;
				break;
			}
		}
		
		if(isSelectObjList)
		{
			foreach(TBuildingObj obj in SelectObjList)
			{
				dragMode = MainCameraController.eDragMode.PickBuilding;
				obj.dragBuildingFixPos = obj.CenterPos - hit.point;
			}
		}
	}

	public void RotateSelectBarricadeLine()
	{
		foreach (TBuildingObj obj in selectobjlist)
		{
			if(obj == selectObj)
			{
				continue;
			}

			bool isXMove = true;
			// This turns the line a quarter turn around the selected building. A building 2 cells
			// along x moves to 2 cells along z; one 2 cells along z moves to 2 cells back along x.
			float diff = obj.Pos.x - selectObj.Pos.x;

			if(diff == 0)
			{
				diff = obj.Pos.z - selectObj.Pos.z;
				isXMove = false;
			}
					
			if(isXMove)
			{
				obj.SetPosition(selectObj.Pos.x, obj.Pos.y, obj.Pos.z + diff);
			}
			else
			{
				obj.SetPosition(obj.Pos.x - diff, obj.Pos.y, selectObj.Pos.z);
			}

			obj.SetColorFromMovable();
		}
	}

	/// <summary>
	/// Returns false if any other listed building shares the selected building's x, meaning the
	/// line runs along z.
	/// </summary>
	public bool isXline()
	{
		bool isXMove = true;

		foreach (TBuildingObj obj in selectobjlist)
		{
			if(obj == selectObj)
			{
				continue;
			}

			float diff = obj.Pos.x - selectObj.Pos.x;

			if(diff == 0)
			{
				isXMove = false;
			}
		}
		return isXMove;
	}

	//배치 불가능할때 터치가 떨어지면
	public void ReleaseCancelSelectBuilding() {
		dragEnable = true;

		foreach(TBuildingObj obj in selectobjlist)
		{
			// Buildings whose Release fails are cancelled instead, and the list is always cleared.
			if (!obj.Release())
				obj.CancelSelect();
		}
		selectobjlist.Clear();
	}
	
    public void ReleaseSelectBuilding()
    {

		bool TempObjectFlag = true;
		foreach(TBuildingObj obj in selectobjlist)
		{
			// Release runs on every building; the list is kept if any release fails or any
			// building is a temp object.
			if (!obj.Release() || obj.tempObject == true)
			{
				TempObjectFlag = false;
			}
		}

		if(TempObjectFlag == true)
			selectobjlist.Clear();
    }

	public void CancleSelectBuilding ()
	{
		dragEnable = true;

		foreach (TBuildingObj obj in selectobjlist)
		{
			obj.CancelSelect();
		}

		selectobjlist.Clear ();
	}
}
