using System.Collections.Generic;
using Teldetec.Framework.Stage;
using UnityEngine;

/// <summary>
/// The player at the device, for the Player's --id and --password: where a person would tap, it
/// ticks the login panel's three terms boxes and agrees, answers yes to each message box shown
/// (the services terms, the download without Wi-Fi), types the id and password into the login
/// panel and presses its login button, once, and chooses the territory (or, with Pvp, the PvP side) on the mode choice
/// once it stands, the player's territory and quests taken in; where the preload's end put the PvP lobby in the
/// choice's place (the choice unchosen, or pressed too late to act), it presses the lobby's territory button while
/// the lobby stands, until the territory is entered (not with Pvp). Taps go in as UICamera sends them ("OnClick").
/// </summary>
public class LoginUser
{
	public string Id;
	public string Password;
	public bool Pvp;

	private bool loginPressed;
	private bool territoryEntered;

	public void Tap()
	{
		SelectModeDlg mode = ( Id == null ) ? null : UIFormManager.Instance.FindUIForm<SelectModeDlg>( "SelectMode_New" );
		// The choice stands once the game has taken in what the patch end brings (the territory, the quests after it).
		if ( mode != null && mode.gameObject.activeInHierarchy && NrTSingleton<CTerritory>.Instance.AllDataReceived )
		{
			mode.GetControl<UIButton>( Pvp ? "Sprite_R" : "Sprite_L" ).SendMessage( "OnClick" );
		}
		// The choice goes at the preload's end, which enters the PvP lobby, with a press made too late (the choice acts
		// 0.3 s after it): the lobby's territory button takes the territory, pressed again where the lobby drops it
		// (its unlock effect running).
		territoryEntered |= Scene.CurScene == Scene.Type.TERRITORY;
		PVP_MainUIDlg lobby = ( Id == null || Pvp || territoryEntered ) ? null : UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>( "PVP_MainUI6" );
		if ( lobby != null && lobby.Visible && NrTSingleton<CTerritory>.Instance.AllDataReceived )
		{
			lobby.GetControl<UIButtonEx>( "Button_Territory" ).SendMessage( "OnClick" );
		}
		// A box may stand after the login panel has closed (the download without Wi-Fi).
		foreach ( UIForm box in ( ( Id == null ) ? null : UIFormManager.Instance.FindUIFormList<MessageBoxDlg>() ) ?? new List<UIForm>() )
		{
			if ( box.Visible )
			{
				box.GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );
			}
		}
		LoginDlg login = ( Id == null ) ? null : UIFormManager.Instance.FindUIForm<LoginDlg>( "LoginPanel_New2" );
		if ( login == null || !login.gameObject.activeInHierarchy )
		{
			return;
		}
		// The terms show in place of the bottom controls (LoginDlg.active_terms_agreement_controls).
		if ( !login.UIObject.transform.FindChild( "Bottom" ).gameObject.activeSelf )
		{
			login.GetControl<UIToggle>( "Checkbox_Terms" ).value = true;
			login.GetControl<UIToggle>( "Checkbox_PersonalInfo" ).value = true;
			login.GetControl<UIToggle>( "Checkbox_PersonalInfo2" ).value = true;
			login.GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );
		}
		UIInput id = login.GetControl<UIInput>( "InputID" );
		if ( !loginPressed && id.gameObject.activeSelf && id.enabled )
		{
			id.value = Id;
			login.GetControl<UIInput>( "InputPW" ).value = Password;
			login.GetControl<UIButton>( "Button" ).SendMessage( "OnClick" );
			loginPressed = true;
		}
	}
}
