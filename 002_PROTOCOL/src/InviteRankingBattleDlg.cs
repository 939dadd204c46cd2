/*
 * A prompt inviting the player to a ranking battle. Outside the town, Yes flags the ranking-battle
 * advice manager, sends a move-to-town notice, reserves a move to the PvP stage and requests the
 * reinforcement reward. Inside the town it closes popup forms and opens the ranking start dialog
 * in ranking-battle mode. Either way the prompt then closes, and the Hide button only closes it.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using BaseTable;
using Teldetec.Framework.Stage;
using ValtaNix;

public class InviteRankingBattleDlg : UIForm
{
	private UILabel Label_Guide;
	private UILabel Label_Yes;
	private UIButtonEx Button_Yes;
	private UIButtonEx Button_Hide;

	public override void BindUIControls()
	{
		base.BindUIControls();

		this.BindControl(this.UIObject.transform, ref this.Label_Guide, "Label_Guide");
		
		// Yes and Hide are container children whose clickable parts are their sprites. If a
		// container is missing, binding stops early and the later controls stay null.
		Transform widgetTransform = this.UIObject.transform.FindChild("Button_Yes");
		if(null == widgetTransform)
			return;

		this.BindControl(widgetTransform, ref this.Button_Yes, "Sprite_Yes");
		this.BindControl(widgetTransform, ref Label_Yes, "Label_Yes");

		widgetTransform = this.UIObject.transform.FindChild("Button_Hide");
		if(null == widgetTransform)
			return;

		this.BindControl(widgetTransform, ref this.Button_Hide, "Sprite_No");
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents ();

		BindEvent(Button_Yes, new EventDelegate.Callback(OnClickYes));
		BindEvent(Button_Hide, new EventDelegate.Callback(Close));
	}

	private void OnClickYes()
	{
		if(Scene.CurScene != Scene.Type.TOWN)
		{
			// The flag is set before the scene move, so the advice manager already sees it when
			// the town and PvP stage load.
			RankingBattleAdviceManager.Instance.IsGoRankingBattle = true;

			GS_MOVE_SCENE_POS_NFY req = new GS_MOVE_SCENE_POS_NFY();
			req.ScenePos = (int)Scene.Type.TOWN;
			PacketSender.SendMoveScenePosReq(req);
			
			// 마을씬으로 이동하고, 랭킹배틀 UI가 보이도록 요청
			StageSystem.ReserveMoveStage(new PvPStage());
			
			// 랭킹지원전 보상 요청
			NrTSingleton<MyInfoManager>.Instance.Send_GS_PVP_REINFORCEMENT_GET_REQ(); 
		}
		else
		{
			// 여기서부터는 마을일때의 요청
			PVP_RankingStartDlg ranking_start_dlg = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlg>("pvp_rankingstart", "UI Root (2D)");
			// This acts only when the ranking start form exists and is not already visible. Popups
			// are closed first so the new dialog is not covered.
			if(ranking_start_dlg != null && ranking_start_dlg.Visible == false)
			{ 
				UIFormManager.Instance.AllCloseTypeUI(UIForm.eUIType.UI_POPUP);
				
				ranking_start_dlg.Set_DlgType(PVP_RankingStartDlg.E_DlgType.E_RANKING_BATTLE);
				ranking_start_dlg.Open();
			}
		}

		Close();
	}
}
