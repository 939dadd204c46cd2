/*
 * Decides whether to open the mode change advice dialog, and sends the request that sets a user
 * action flag on the server. CheckModeChangeAdvice opens the dialog for each of two content
 * constants whose quest is complete, but only while the advice flag is still unset. The second
 * check also needs the PVP tutorial flag. Both checks can open the dialog in the same call.
 */
using UnityEngine;
using System;
using PROTOCOL;
using PROTOCOL.GAME;

public class ModeChangeAdviceManager : NrTSingleton<ModeChangeAdviceManager>
{
	private ModeChangeAdviceManager()
	{
	}
	
	// 시즌2 모드 전환 공고
	// 선공고
	public void CheckModeChangeAdvice()
	{
		// 자동 전쟁
		if (CanShowModeChangeAdvice(GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_FLAG_SHOW_ADVICE))
		{
			// If the contents table has no entry for this key, this check is skipped without
			// opening anything.
			NrContentsConstant constant = NrTSingleton<TableContentsConstant>.Instance.Get(10005);
			if (constant != null)
			{
				if (NrTSingleton<QuestManager>.Instance.IsQuestComplete(constant.quest_num))
				{
					UIFormManager.Instance.OpenUIForm<ModeChangeAdviceDlg>("ModeChangeAdvice", TsLoadRequest.LoadType.None, "UI Root (2D)");	
				}
			}		
		}

		// PVP
		if (CanShowModeChangeAdvice(GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_FLAG_SHOW_ADVICE))
		{
			NrContentsConstant constant = NrTSingleton<TableContentsConstant>.Instance.Get(10004);
			if (constant != null)
			{
				if (NrTSingleton<QuestManager>.Instance.IsQuestComplete(constant.quest_num))
				{
					const int iTutorialPVP = (int)GameDef.E_USER_ACTION_FLAG.ACTIONFLAG_TUTORIAL_PVP;
					bool bTutorialPVP = NrTSingleton<CUser>.Instance.GetActionFlag(iTutorialPVP);
					if (bTutorialPVP == true)
					{
						UIFormManager.Instance.OpenUIForm<ModeChangeAdviceDlg>("ModeChangeAdvice", TsLoadRequest.LoadType.None, "UI Root (2D)");	
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true while the flag is unset, so the advice keeps showing until CUser reports the
	/// flag as set.
	/// </summary>
	public bool CanShowModeChangeAdvice(GameDef.E_USER_ACTION_FLAG actionFlag)
	{
		Int32 nActionFlag = (int)actionFlag;
		
		if (NrTSingleton<CUser>.Instance.GetActionFlag(nActionFlag) == false)
		{
			return true;
		}

		return false;
	}

	public void ShowModeChangeAdvice(GameDef.E_USER_ACTION_FLAG actionFlag)
	{
		GS_USER_ACTION_FLAG_SET_REQ req = new GS_USER_ACTION_FLAG_SET_REQ();
		req.actionFlag = (Int32)actionFlag;
		req.type = 0;

		// Sends the flag with type 0 through SendPacket; no reply is handled here.
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, req);
	}
}
