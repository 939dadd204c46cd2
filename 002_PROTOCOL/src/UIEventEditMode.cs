/*
 * Button and toggle handlers for territory layout editing. Each one forwards to the CTerritoryEdit
 * singleton when it is in extend or edit mode, to CQuestTerritoryEdit when it is in edit mode, or
 * to both when both are active. The remove-all, save and exit handlers first check whether a
 * confirmation is needed, meaning buildings are in inventory or have been moved. If so, they open
 * a MessageBox and return early. The matching ...Yes callback runs later and checks the modes
 * again before acting. Several level, color and hit-point handlers act only on the quest editor.
 */
using Teldetec.Framework.Stage;
using System;
using UnityEngine;

public class UIEventEditMode : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// The selected building is released before the move to the edit stage is reserved.
	/// </summary>
	private void OnClickUIOpen(GameObject sender)
	{
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		StageSystem.ReserveMoveStage(new TerritoryEditStage());
	}

	/// <summary>
	/// The toggle's value is read before optionCanBeNone is set to true, which lets the toggle be
	/// switched off. Each active editor then stores the value as IsSelectMoveOn.
	/// </summary>
	public void OnClickSelectMove()
	{
		bool value = UIToggle.current.value;
		UIToggle.current.optionCanBeNone = true;
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.IsSelectMoveOn = value;
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.IsSelectMoveOn = value;
		}
	}

	/// <summary>
	/// After each active editor removes its item, the shared TSelectBuildingManager selection is
	/// cleared. This happens whatever the mode.
	/// </summary>
	private void OnClickOnMove(GameObject sender)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnRemove();
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnRemove();
		}
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
	}

	/// <summary>
	/// When the active editor has buildings in inventory, a confirmation with OnRemoveAllYes is
	/// shown. The return then skips the CQuestTerritoryEdit branch, so that editor is handled in
	/// the callback instead. With no buildings in inventory, removal runs at once.
	/// </summary>
	private void OnClickAllMove(GameObject sender)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			if (NrTSingleton<CTerritoryEdit>.Instance.GetInvenBuildingCount() > 0)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.OnRemoveAllYes), null, ValtaNix.NTextManager.Instance.GetText("Interface", "1566", string.Empty), ValtaNix.NTextManager.Instance.GetText("Interface", "1567", string.Empty), null);
				return;
			}
			else
			{
				NrTSingleton<CTerritoryEdit>.Instance.OnRemoveAll();
			}
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			if (NrTSingleton<CQuestTerritoryEdit>.Instance.GetInvenBuildingCount() > 0)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.OnRemoveAllYes), null, ValtaNix.NTextManager.Instance.GetText("Interface", "1566", string.Empty), ValtaNix.NTextManager.Instance.GetText("Interface", "1567", string.Empty), null);
				return;
			}
			else
			{
				NrTSingleton<CQuestTerritoryEdit>.Instance.OnRemoveAll();
			}
		}
	}

	/// <summary>
	/// This runs after the user confirms remove-all. The modes are checked again at that time and
	/// OnRemoveAll is applied to every editor that is active.
	/// </summary>
	private void OnRemoveAllYes(string userData)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnRemoveAll();
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnRemoveAll();
		}
	}

	/// <summary>
	/// The sender is passed on so the editor can tell which reserved building was clicked.
	/// </summary>
	private void OnClickBuildingSelect(GameObject sender)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnSelectReserved(sender);
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnSelectReserved(sender);
		}
	}

	private void OnClickBuildingLevelPlus()
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingLevelPlus();
		}
	}

	private void OnClickBuildingLevelMinus()
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingLevelMinus();
		}
	}

	private void OnClickBuildingColorNext(GameObject sender)
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingColorNext();
		}
	}

	private void OnClickBuildingColorPrev(GameObject sender)
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingColorPrev();
		}
	}

	private void OnClickBuildingHpLevelPlus(GameObject sender)
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingHpLevelPlus();
		}
	}

	private void OnClickBuildingHpLevelMinus(GameObject sender)
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingHpLevelMinus();
		}
	}

	/// <summary>
	/// Like OnClickSelectMove, the toggle value is captured and the toggle is allowed to be off.
	/// The value is used only by the quest editor.
	/// </summary>
	public void OnClickBuildingStatus()
	{
		bool value = UIToggle.current.value;
		UIToggle.current.optionCanBeNone = true;
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingStatus(value);
		}
	}

	/// <summary>
	/// Moved buildings in edit mode lead to a confirmation with OnSaveYes, and the early return
	/// skips the later branches, including the extend-mode save. Without moved buildings, OnSaveOk
	/// runs directly, and the extend save still follows if extend mode is on.
	/// </summary>
	private void OnClickSave(GameObject sender)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			if (NrTSingleton<CTerritoryEdit>.Instance.IsMovedBuilding)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.OnSaveYes), null, ValtaNix.NTextManager.Instance.GetText("Interface", "1564", string.Empty), ValtaNix.NTextManager.Instance.GetText("Interface", "1565", string.Empty), null);
				return;
			}
			else
			{
				NrTSingleton<CTerritoryEdit>.Instance.OnSaveOk();
			}
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsMovedBuilding)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.OnSaveYes), null, ValtaNix.NTextManager.Instance.GetText("Interface", "1564", string.Empty), ValtaNix.NTextManager.Instance.GetText("Interface", "1565", string.Empty), null);
				return;
			}
			else
			{
				NrTSingleton<CQuestTerritoryEdit>.Instance.OnSaveOk();
			}
		}
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnExtendSaveOk();
		}
	}

	/// <summary>
	/// OnSaveYes only calls OnSaveOk for the editors in edit mode. It does not run OnExtendSaveOk.
	/// </summary>
	private void OnSaveYes(string userData)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnSaveOk();
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnSaveOk();
		}
	}

	/// <summary>
	/// This has the same shape as OnClickSave. A confirmation with OnExitYes is shown when
	/// buildings were moved. Otherwise OnExit runs directly, followed by OnExtendExit when extend
	/// mode is on.
	/// </summary>
	private void OnClickExit(GameObject sender)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			if (NrTSingleton<CTerritoryEdit>.Instance.IsMovedBuilding)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.OnExitYes), null, ValtaNix.NTextManager.Instance.GetText("Interface", "1562", string.Empty), ValtaNix.NTextManager.Instance.GetText("Interface", "1563", string.Empty), null);
				return;
			}
			else
			{
				NrTSingleton<CTerritoryEdit>.Instance.OnExit();
			}
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsMovedBuilding)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.OnExitYes), null, ValtaNix.NTextManager.Instance.GetText("Interface", "1562", string.Empty), ValtaNix.NTextManager.Instance.GetText("Interface", "1563", string.Empty), null);
				return;
			}
			else
			{
				NrTSingleton<CQuestTerritoryEdit>.Instance.OnExit();
			}
		}
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnExtendExit();
		}
	}

	/// <summary>
	/// The confirmed exit covers edit mode only. Extend mode is not exited here.
	/// </summary>
	private void OnExitYes(string userData)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnExit();
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnExit();
		}
	}

	/// <summary>
	/// This is the general click route in edit mode. The sender is passed to each active editor, so
	/// both receive it when both are active.
	/// </summary>
	private void OnClick(GameObject sender)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnClick(sender);
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClick(sender);
		}
	}

	/// <summary>
	/// Public entry for the UI-open button. It reads UIButtonEx.current, which must be set by the
	/// button that is firing.
	/// </summary>
	public void OnClickUIOpen()
	{
		GameObject sender = UIButtonEx.current.gameObject;
		this.OnClickUIOpen(sender);
	}
}
