/*
 * Handlers for common dialog buttons. Each routes a click to a panel close, a stage change, a
 * message-box answer or a request packet. Each public parameterless method reads the button from
 * UIButtonEx.current and passes its GameObject to a private overload that takes a sender. The
 * close handler picks its cleanup by the name of the panel that contains the sender. It then
 * resets building selection and quest selection. The two input handlers read UIInput fields from
 * panels found by name and send a packet only after their checks pass.
 */
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System;
using UnityEngine;

public class UIEventCommon : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Finds the panel that contains the sender and uses its name to choose what else to tear down.
	/// Every branch closes the panel through UITool and sets flag, so the building reselect below
	/// runs unless the CashNotice_New early return is taken.
	/// </summary>
	private void OnClickClose(GameObject sender)
	{
		// The name is saved in text before any branch runs, so the later CashNotice_New test still
		// sees the original name after uIPanel is reassigned from ClosePanel.
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(sender);
		bool flag = false;
		string text = uIPanel.name;
		if (text == "FriendList")
		{
			UIFormManager.Instance.CloseUIForm<FriendListDlg>(string.Empty);
			UIFormManager.Instance.CloseUIForm<FriendSubMenuDlg>(string.Empty);
		}
		else if (text == "BuildingInfo3_New")
		{
			// The child named "02.Info_Type1", the children "02.Info_Type2_1" to "_7" and the
			// children "02.Info_Type3_1" to "_3" are hidden, not destroyed. This way the shared
			// panel opens with none of them showing. Any child that is missing is skipped.
			Transform child = NkUtil.GetChild(uIPanel.gameObject.transform, "02.Info_Type1");
			if (null != child)
			{
				child.gameObject.SetActive(false);
			}
			for (int i = 1; i < 8; i++)
			{
				child = NkUtil.GetChild(uIPanel.gameObject.transform, string.Format("02.Info_Type2_{0}", i));
				if (null != child)
				{
					child.gameObject.SetActive(false);
				}
			}
			for (int j = 1; j < 4; j++)
			{
				child = NkUtil.GetChild(uIPanel.gameObject.transform, string.Format("02.Info_Type3_{0}", j));
				if (null != child)
				{
					child.gameObject.SetActive(false);
				}
			}
			UIButtonEx component = uIPanel.gameObject.GetComponent<UIButtonEx>();
			if (null != component)
			{
				// The help object's name is built from the button's data, which is cast to string.
				// For example, data "7" looks up the child "helpbuild_7(Clone)" and destroys it.
				string name = string.Format("helpbuild_{0}(Clone)", (string)component.data);
				Transform child2 = NkUtil.GetChild(uIPanel.gameObject.transform, name);
				if (null != child2)
				{
					UnityEngine.Object.Destroy(child2.gameObject);
				}
			}
			uIPanel = UITool.ClosePanel(sender);
			flag = true;
		}
		else if (text == "BuildingUpgradeInfo3_New")
		{
			Transform child = NkUtil.GetChild(uIPanel.gameObject.transform, "02.Info_Type1");
			if (null != child)
			{
				child.gameObject.SetActive(false);
			}
			for (int k = 1; k < 8; k++)
			{
				child = NkUtil.GetChild(uIPanel.gameObject.transform, string.Format("02.Info_Type2_{0}", k));
				if (null != child)
				{
					child.gameObject.SetActive(false);
				}
			}
			for (int l = 1; l < 4; l++)
			{
				child = NkUtil.GetChild(uIPanel.gameObject.transform, string.Format("02.Info_Type3_{0}", l));
				if (null != child)
				{
					child.gameObject.SetActive(false);
				}
			}
			flag = true;
			uIPanel = UITool.ClosePanel(sender);
		}
		else
		{
			uIPanel = UITool.ClosePanel(sender);
			flag = true;
		}
		// A CashNotice_New panel was already closed by the generic branch. Here it answers No to
		// the message box and returns before the building reselect, the quest reset and the
		// ControlAttentionDlg close.
		if (text == "CashNotice_New")
		{
			NrTSingleton<MessageBox>.Instance.OnNo();
			return;
		}
		if (flag)
		{
			NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
		}
		// Outside the tutorial, the current quest is saved into PrevSelectedQuest and then
		// cleared. During the tutorial the selection is kept.
		if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
			NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
		}
		UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);
	}

	public void OnClickRefresh()
	{
		GameObject sender = UIButtonEx.current.gameObject;
		this.OnClickRefresh(sender);
	}

	/// <summary>
	/// The panel is closed first, then a move to LoginStage is reserved.
	/// </summary>
	private void OnClickRefresh(GameObject sender)
	{
		UITool.ClosePanel(sender);
		StageSystem.ReserveMoveStage(new LoginStage());
	}

	private void OnClickQuickMakeOK(GameObject sender)
	{
		// A quick-make request is sent only when the OK button was clicked and MasterLevel is at
		// least 100. The password text is copied into the packet's PW field.
		if (sender.name.Equals("OKButton"))
		{
			UIPanel panel = UITool.GetPanel("QuickMake");
			UIInput control = UITool.GetControl<UIInput>(panel, "InputPW");
			if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
			{
				GS_QUICKMAKE_REQ gS_QUICKMAKE_REQ = new GS_QUICKMAKE_REQ();
				TKString.StringChar(control.value, ref gS_QUICKMAKE_REQ.PW);
				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_QUICKMAKE_REQ, gS_QUICKMAKE_REQ);
			}
		}
		// Any sender reaches this point, not only OK. Unless the battle room is in attack mode, a
		// move to TerritoryStage is reserved, and the panel is always closed.
		if (!NrTSingleton<BattleRoom>.Instance.IsABattleMode_ATTACK())
		{
			StageSystem.ReserveMoveStage(new TerritoryStage());
		}
		UITool.ClosePanel(sender);
	}

	public void OnClickPhoneNumber()
	{
		GameObject sender = UIButtonEx.current.gameObject;
		this.OnClickPhoneNumber(sender);
	}

	/// <summary>
	/// The phone number goes through these checks in order: not empty, parses as a long, at most 11
	/// characters, and equal to the confirmation field. The first check that fails shows its system
	/// message and returns with the panel still open. For example, "012345678901" parses but has 12
	/// characters, so it stops at the length check.
	/// </summary>
	private void OnClickPhoneNumber(GameObject sender)
	{
		UIPanel panel = UITool.GetPanel("CBTNotice_New");
		UIInput control = UITool.GetControl<UIInput>(panel, "InputText1");
		UIInput control2 = UITool.GetControl<UIInput>(panel, "InputText2");
		if (control.value == string.Empty)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "409", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			// Only the empty case clears both input fields. The other failures leave the typed
			// text in place.
			control.value = string.Empty;
			control2.value = string.Empty;
			return;
		}
		long num = 0L;
		bool flag = long.TryParse(control.value, out num);
		if (!flag)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "410", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			return;
		}
		if (control.value.Length > 11)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "411", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			return;
		}
		if (control.value.Equals(control2.value))
		{
			GS_CBT_USER_SET_NFY gS_CBT_USER_SET_NFY = new GS_CBT_USER_SET_NFY();
			TKString.StringChar(control.value, ref gS_CBT_USER_SET_NFY.phonenumber);
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CBT_USER_SET_NFY, gS_CBT_USER_SET_NFY);
		}
		else
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "412", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			return;
		}
		// The panel is closed only after the notify packet has been sent.
		UITool.ClosePanel(sender);
	}

	public void OnClickYes()
	{
		GameObject sender = UIButtonEx.current.gameObject;
		this.OnClickYes(sender);
	}

	private void OnClickYes(GameObject sender)
	{
		UITool.ClosePanel(sender);
		NrTSingleton<MessageBox>.Instance.OnYes();
	}

	public void OnClickNo()
	{
		GameObject sender = UIButtonEx.current.gameObject;
		this.OnClickNo(sender);
	}

	private void OnClickNo(GameObject sender)
	{
		UITool.ClosePanel(sender);
		NrTSingleton<MessageBox>.Instance.OnNo();
	}

	private void OnClickQuickMake(GameObject sender)
	{
		UITool.OpenPanel("QuickMake");
	}

	private void OnPwd_QuickMake(GameObject sender)
	{
		NDebug.Log("OnPwd_QuickMake");
	}

	public void OnClickUsePrisonerYes()
	{
		GameObject sender = UIButtonEx.current.gameObject;
		this.OnClickUsePrisonerYes(sender);
	}

	private void OnClickUsePrisonerYes(GameObject sender)
	{
		UITool.ClosePanel(sender);
		NrTSingleton<TerritoryWorker>.Instance.on_prisoner_use_yes();
	}

	private void OnClickUsePrisonerNo(GameObject sender)
	{
		UITool.ClosePanel(sender);
		NrTSingleton<TerritoryWorker>.Instance.on_prisoner_use_no();
	}

	private void OnClickCamera(GameObject sender)
	{
	}

	public void OnClickUpdate()
	{
		GameObject sender = UIButtonEx.current.gameObject;
		this.OnClickUpdate(sender);
	}

	private void OnClickUpdate(GameObject sender)
	{
		Application.OpenURL(CDefinePath.STR_APKDownloadPath);
	}

	public void OnClickClose()
	{
		// UIButton.current is checked first, then UIButtonEx.current, so this handler works for
		// either button type. If both are null, the sender passed on is null.
		GameObject gameObject = (null != UIButton.current) ? UIButton.current.gameObject : null;
		GameObject gameObject2 = (null != UIButtonEx.current) ? UIButtonEx.current.gameObject : null;
		GameObject sender = (null != gameObject) ? gameObject : gameObject2;
		this.OnClickClose(sender);
	}
}
