using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.FRIEND;
using Protocol;

/// <summary>
/// A full-screen black form with no controls of its own; it only opens and closes.
/// </summary>
public class AllBlackBackGroundDlg : UIForm
{
	
	public override void SetControl()
	{
	}
	
	public override void Update()
	{
	}
	
	public override void Open()
	{
		base.Open();
	}
	
	public override void Close()
	{
		base.Close();
	}
}
