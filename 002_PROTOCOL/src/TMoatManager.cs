/*
 * Picks which variant child of each moat building to show, based on which neighbouring cells hold
 * other moat buildings. Moats are registered with AddMoatList, and Initialize or
 * UpdateMoatDirection then walks each one. For each moat the walk finds its four neighbours by
 * footprint, chooses a suffix string and activates the child named moat_block_ plus that suffix.
 * The walk recurses into a neighbour and uses m_DirectionCheckList as a visited set, which is
 * cleared at the start of each walk from a list entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TMoatManager : MonoBehaviourSingleTon<TMoatManager>
{
	/// <summary>
	/// Matches the slot order used in the neighbour array: 0 top, 1 bottom, 2 right, 3 left.
	/// </summary>
	private enum eBuilding_Dir
	{
		BD_TOP,
		BD_BOTTOM,
		BD_RIGHT,
		BD_LEFT,
		BD_MAX
	}

	private const string DEFAULT_DIR = "02";

	private const string DEFAULT_PREFAB_NAME = "moat_block_";

	private List<long> m_DirectionCheckList = new List<long>();

	private List<TBuildingObj> m_MoatList = new List<TBuildingObj>();

	public void Initialize()
	{
		for (int i = 0; i < this.m_MoatList.Count; i++)
		{
			if (GameDef.IsMoat(this.m_MoatList[i].kind))
			{
				this.UpdateMoatDirection(this.m_MoatList[i]);
			}
		}
	}

	public void ClearMoatList()
	{
		this.m_MoatList.Clear();
	}

	public void AddMoatList(TBuildingObj obj)
	{
		this.m_MoatList.Add(obj);
	}

	private bool FindDirectionCheckList(long i64IDX)
	{
		for (int i = 0; i < this.m_DirectionCheckList.Count; i++)
		{
			if (this.m_DirectionCheckList[i] == i64IDX)
			{
				return true;
			}
		}
		return false;
	}

	private void AddDirectionCheckList(long i64IDX)
	{
		this.m_DirectionCheckList.Add(i64IDX);
	}

	public void UpdateMoatDirection()
	{
		for (int i = 0; i < this.m_MoatList.Count; i++)
		{
			this.UpdateMoatDirection(this.m_MoatList[i]);
		}
	}

	private void UpdateMoatDirection(TBuildingObj BuildingObj_Center)
	{
		this.m_DirectionCheckList.Clear();
		this.UpdateMoatDirectionLoop(BuildingObj_Center);
	}

	private void UpdateMoatDirectionLoop(TBuildingObj BuildingObj_Center)
	{
		// Non-moat buildings end the walk and get no variant set.
		if (!GameDef.IsMoat(BuildingObj_Center.kind))
		{
			return;
		}
		this.AddDirectionCheckList(BuildingObj_Center.IDX);
		// GetBuildingDirObject fills the slots as top, bottom, right, left; a null slot means no
		// moat building on that side.
		TBuildingObj[] array = new TBuildingObj[4];
		this.GetBuildingDirObject(BuildingObj_Center, ref array);
		string text = string.Empty;
		// Only the first occupied slot in the order top, bottom, right, left decides the branch,
		// and it is the one neighbour recursed into; the inner checks pick the suffix from the
		// other slots. For example, with top and left occupied and right empty, the suffix is 03.
		if (this.IS_NOT_NULL(array[0]))
		{
			if (this.IS_NOT_NULL(array[2]))
			{
				text = "06";
			}
			else if (this.IS_NOT_NULL(array[3]))
			{
				text = "03";
			}
			else if (this.IS_NOT_NULL(array[1]))
			{
				text = "02";
			}
			else if (this.IS_NULL(array[1]))
			{
				text = "08";
			}
			// The IDX check stops the recursion from bouncing back and forth between two moats
			// that are each other's neighbour.
			if (!this.FindDirectionCheckList(array[0].IDX))
			{
				this.UpdateMoatDirectionLoop(array[0]);
			}
		}
		else if (this.IS_NOT_NULL(array[1]))
		{
			if (this.IS_NOT_NULL(array[2]))
			{
				text = "05";
			}
			else if (this.IS_NOT_NULL(array[3]))
			{
				text = "01";
			}
			else if (this.IS_NOT_NULL(array[0]))
			{
				text = "02";
			}
			else if (this.IS_NULL(array[0]))
			{
				text = "07";
			}
			if (!this.FindDirectionCheckList(array[1].IDX))
			{
				this.UpdateMoatDirectionLoop(array[1]);
			}
		}
		else if (this.IS_NOT_NULL(array[2]))
		{
			if (this.IS_NOT_NULL(array[3]))
			{
				text = "04";
			}
			else if (this.IS_NOT_NULL(array[0]))
			{
				text = "06";
			}
			else if (this.IS_NOT_NULL(array[1]))
			{
				text = "05";
			}
			else
			{
				text = "09";
			}
			if (!this.FindDirectionCheckList(array[2].IDX))
			{
				this.UpdateMoatDirectionLoop(array[2]);
			}
		}
		else if (this.IS_NOT_NULL(array[3]))
		{
			if (this.IS_NOT_NULL(array[2]))
			{
				text = "04";
			}
			else if (this.IS_NOT_NULL(array[0]))
			{
				text = "03";
			}
			else if (this.IS_NOT_NULL(array[1]))
			{
				text = "05";
			}
			else
			{
				text = "10";
			}
			if (!this.FindDirectionCheckList(array[3].IDX))
			{
				this.UpdateMoatDirectionLoop(array[3]);
			}
		}
		else
		{
			// No neighbour on any side.
			text = "11";
		}
		// The centre's suffix is set only after its neighbour chain has been processed.
		this.SetMoatDirection(BuildingObj_Center, text);
	}

	private TBuildingObj[] GetBuildingDirObject(TBuildingObj BuildingObj_Center, ref TBuildingObj[] BuildingDirObject)
	{
		// Neighbour probes are the cells just past the footprint: for a 1x1 moat at (5, 7) the top
		// cell is (5, 8), bottom (5, 6), right (6, 7) and left (4, 7).
		int num = (int)BuildingObj_Center.Pos.x;
		int num2 = (int)BuildingObj_Center.Pos.z;
		Vector2[] array = new Vector2[(int)BuildingObj_Center.sizeX];
		Vector2[] array2 = new Vector2[(int)BuildingObj_Center.sizeX];
		Vector2[] array3 = new Vector2[(int)BuildingObj_Center.sizeX];
		Vector2[] array4 = new Vector2[(int)BuildingObj_Center.sizeX];
		for (int i = 0; i < (int)BuildingObj_Center.sizeX; i++)
		{
			array[i] = new Vector2((float)(num + i), (float)(num2 + (int)BuildingObj_Center.sizeY));
			array2[i] = new Vector2((float)(num + i), (float)(num2 - 1));
		}
		for (int j = 0; j < (int)BuildingObj_Center.sizeY; j++)
		{
			array3[j] = new Vector2((float)(num + (int)BuildingObj_Center.sizeX), (float)(num2 + j));
			array4[j] = new Vector2((float)(num - 1), (float)(num2 + j));
		}
		BuildingDirObject[0] = this.GetBuildingByPos(array);
		BuildingDirObject[1] = this.GetBuildingByPos(array2);
		BuildingDirObject[2] = this.GetBuildingByPos(array3);
		BuildingDirObject[3] = this.GetBuildingByPos(array4);
		return BuildingDirObject;
	}

	/// <summary>
	/// Returns the first listed moat whose count of footprint cells matching the probe cells equals
	/// its sizeX, or null if none matches.
	/// </summary>
	private TBuildingObj GetBuildingByPos(Vector2[] vPos)
	{
		TBuildingObj tBuildingObj = null;
		// The match count is reset for each building, so only that building's matches count.
		int num = 0;
		for (int i = 0; i < this.m_MoatList.Count; i++)
		{
			tBuildingObj = this.m_MoatList[i];
			num = 0;
			if (!(tBuildingObj == null))
			{
				Vector2[,] array = new Vector2[(int)tBuildingObj.sizeX, (int)tBuildingObj.sizeY];
				for (int j = 0; j < (int)tBuildingObj.sizeX; j++)
				{
					for (int k = 0; k < (int)tBuildingObj.sizeY; k++)
					{
						array[j, k] = new Vector2(tBuildingObj.Pos.x + (float)j, tBuildingObj.Pos.z + (float)k);
						for (int l = 0; l < (int)tBuildingObj.sizeX; l++)
						{
							if (array[j, k] == vPos[l])
							{
								num++;
							}
						}
					}
				}
				if (num == (int)tBuildingObj.sizeX)
				{
					return tBuildingObj;
				}
			}
		}
		return null;
	}

	private void SetMoatDirection(TBuildingObj BuildingObj_Center, string strDir)
	{
		string text = string.Format("{0}{1}", "moat_block_", strDir);
		// Every child is hidden first, so one variant shows when a child name matches and none
		// shows when no child is named for the suffix.
		Transform[] array = new Transform[BuildingObj_Center.body.transform.childCount];
		for (int i = 0; i < BuildingObj_Center.body.transform.childCount; i++)
		{
			array[i] = BuildingObj_Center.body.transform.GetChild(i);
			array[i].gameObject.SetActive(false);
		}
		for (int j = 0; j < array.Length; j++)
		{
			if (array[j].gameObject.name == text)
			{
				array[j].gameObject.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Shows the wood child and hides each child whose name lacks the moat_block_ prefix; other
	/// moat_block_ variants keep their current active state.
	/// </summary>
	public void Die(TBuildingObj obj)
	{
		string text = string.Format("{0}{1}", "moat_block_", "wood");
		Transform[] array = new Transform[obj.body.transform.childCount];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = obj.body.transform.GetChild(i);
			if (array[i].gameObject.name == text)
			{
				array[i].gameObject.SetActive(true);
			}
			else if (!array[i].gameObject.name.Contains("moat_block_"))
			{
				array[i].gameObject.SetActive(false);
			}
		}
	}

	private bool IS_NULL(TBuildingObj obj)
	{
		return obj == null;
	}

	private bool IS_NOT_NULL(TBuildingObj obj)
	{
		return !(obj == null);
	}
}
