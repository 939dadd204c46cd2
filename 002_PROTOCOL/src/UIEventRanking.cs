/*
 * Event handlers for the ranking screen. OnClickUIOpen opens the ranking dialog and closes the
 * menu panel. Visiting a ranked user closes that dialog and sends a territory visit request for
 * the user stored in the button's data.
 */
using UnityEngine;
using ValtaNix;

using PROTOCOL;
using PROTOCOL.GAME;

public class UIEventRanking : MonoBehaviour
{
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
	
	private void OnClickVisit(GameObject sender)
	{    	
		UIFormManager.Instance.CloseUIForm<RankingDlg>(string.Empty);
		
		UIButtonEx kparam = sender.GetComponent<UIButtonEx>();
		
		GS_TERRITORY_VISIT_REQ req = new GS_TERRITORY_VISIT_REQ();
		// The button's data must be a boxed long, because unboxing any other type throws
		// InvalidCastException.
		req.visitUserID = (long)kparam.data;
        SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ, req );	
	}

	private void OnClickClose(GameObject sender)
	{
		UITool.ClosePanel(sender);
	}
	
	private void OnClickInfoClose(GameObject sender)
	{
		UITool.ClosePanel(sender);
	}
	
	public void OnClickUIOpen()
	{
		UIFormManager.Instance.OpenUIForm<RankingDlg>("Ranking_New_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		UITool.ClosePanel("Menu");
	}
}
