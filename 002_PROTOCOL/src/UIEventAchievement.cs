/*
 * Handles the achievement button and the reward-claim button, choosing the town or PvP achievement
 * system by the current scene. Opening shows the matching dialog, clears its notice flag and
 * closes the "Menu" panel. Claiming reads an achievement kind from the pressed UIButtonEx, checks
 * that the next step exists and its required progress is met, then sends a completion request
 * packet. The parameterless overloads serve callers that pass no sender.
 */
using UnityEngine;
using Teldetec.Framework.Stage;

public class UIEventAchievement:MonoBehaviour
{
	void Start()
	{
	}
	
	void Update()
	{
	}

	void OnClickUIOpen(GameObject sender)
	{
		// The town path also releases the selected building before opening; this PvP path does not
		// check IsAllComplete.
		if(Scene.CurScene == Scene.Type.TOWN)
		{
			NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
			AchievementDlg dlg = UIFormManager.Instance.OpenUIForm<AchievementDlg>("QuestAchievement_New2",TsLoadRequest.LoadType.None,"UI Root (2D)");
			
			if( null != dlg )
			{
				dlg.SetData( true, 0 );
			}
			
			NrTSingleton<CAchievement>.Instance.SetNotice(false);
			
			UIPanelCache.ClosePanel("Menu",false);
		}
		else
		{
			PvPAchievementDlg dlg = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("pvp_Achievement","UI Root (2D)",TsLoadRequest.LoadType.None);
			
			if( null != dlg )
			{
				dlg.Open();
			}
			
			NrTSingleton<CPvPAchievement>.Instance.SetNotice(false);
			
			UIPanelCache.ClosePanel("Menu",false);
		}
	}
	
	/// <summary>
	/// Every failed check returns silently, so no packet is sent.
	/// </summary>
	void OnClickRewardGet(GameObject sender)
	{
		if(Scene.CurScene == Scene.Type.TOWN)
		{
			UIButtonEx check_com_str = sender.GetComponent<UIButtonEx>();
			if ( null == check_com_str)
				return;

			if ( null == check_com_str.data)
				return;

			// The unboxing cast requires data to hold a boxed int.
			int achM_kind = (int)check_com_str.data;
			byte nextStep = NrTSingleton<CAchievement>.Instance.GetStep(achM_kind);
			// Looks up the step after the current one; a missing table entry for step + 1 ends the
			// handler.
			NrAchievementInfo nextInfo = NrTSingleton<TableAchievementInfo>.Instance.Get(achM_kind,(byte)(nextStep+1));
			if(nextInfo == null)
				return;
			
			// Progress must reach the next step's Param: with Param 100 and progress 80 the
			// handler returns, and at 100 it sends.
			if(nextInfo.Param > NrTSingleton<CAchievement>.Instance.GetParam(achM_kind))
				return;
			
			PROTOCOL.GAME.GS_ACHIEVEMENT_COMPLETE_REQ kPacket = new PROTOCOL.GAME.GS_ACHIEVEMENT_COMPLETE_REQ();
			kPacket.KInd = achM_kind;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ACHIEVEMENT_COMPLETE_REQ, kPacket);

			/// 버튼이름이 RewardGet_Button 이면, 강제팝업인 경우이므로, 닫으면 안됨.
			/// 닫히는 처리는 서버 응답 받은 후 처리

			if ( !sender.name.Equals( "RewardGet_Button" ) )
			{
				UITool.ClosePanel( sender );
			}
		}
		else
		{
			// PvP rewards can be claimed only after CPvPAchievementBasic reports everything
			// complete.
			if(false == NrTSingleton<CPvPAchievementBasic>.Instance.IsAllComplete())
				return;


			UIButtonEx com_str = sender.GetComponent<UIButtonEx>();
			if ( null == com_str)
				return;
			
			if ( null == com_str.data)
				return;
			
			int achM_kind = (int)com_str.data;
			byte nextStep = NrTSingleton<CPvPAchievement>.Instance.GetStep(achM_kind);
			NrPvPAchievementInfo nextInfo = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(achM_kind,(byte)(nextStep+1));
			if(nextInfo == null)
				return;
			
			if(nextInfo.Param > NrTSingleton<CPvPAchievement>.Instance.GetParam(achM_kind))
				return;
			
			PROTOCOL.GAME.GS_PVP_ACHIEVEMENT_COMPLETE_REQ kPacket = new PROTOCOL.GAME.GS_PVP_ACHIEVEMENT_COMPLETE_REQ();
			kPacket.KInd = achM_kind;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ACHIEVEMENT_COMPLETE_REQ, kPacket);

			/// 버튼이름이 RewardGet_Button 이면, 강제팝업인 경우이므로, 닫으면 안됨.
			/// 닫히는 처리는 서버 응답 받은 후 처리

			if ( !sender.name.Equals( "RewardGet_Button" ) )
			{
				UITool.ClosePanel( sender );
			}
		}
	}

	/// <summary>
	/// Unlike the sender overload, this one closes the menu through the SubMainDlg form and
	/// requires IsAllComplete before opening the PvP dialog.
	/// </summary>
	public void OnClickUIOpen()
	{
		if(Scene.CurScene == Scene.Type.TOWN)
		{
			NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
			AchievementDlg dlg = UIFormManager.Instance.OpenUIForm<AchievementDlg>("QuestAchievement_New2",TsLoadRequest.LoadType.None,"UI Root (2D)");
			
			if( null != dlg )
			{
				dlg.SetData( true, 0 );
			}
			
			NrTSingleton<CAchievement>.Instance.SetNotice(false);
			
			SubMainDlg submainDlg = UIFormManager.Instance.GetUIForm<SubMainDlg>("Menu","UI Root (2D)",TsLoadRequest.LoadType.None);
			
			if( null != submainDlg )
			{
				submainDlg.Close();
			}
		}
		else
		{
			if(false == NrTSingleton<CPvPAchievementBasic>.Instance.IsAllComplete())
				return;


			PvPAchievementDlg dlg = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("pvp_Achievement","UI Root (2D)",TsLoadRequest.LoadType.None);
			
			if( null != dlg )
			{
				dlg.Open();
			}
			
			NrTSingleton<CPvPAchievement>.Instance.SetNotice(false);
			
			SubMainDlg submainDlg = UIFormManager.Instance.GetUIForm<SubMainDlg>("Menu","UI Root (2D)",TsLoadRequest.LoadType.None);
			
			if( null != submainDlg )
			{
				submainDlg.Close();
			}
		}
	}
	
	public void OnClickRewardGet()
	{
		// The sender is taken from UIButtonEx.current, the button whose click is being handled.
		GameObject go = UIButtonEx.current.gameObject;
		OnClickRewardGet(go);
	}
}
