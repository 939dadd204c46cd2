/*
 * A form with no controls and no per-frame work; opening and closing only run the base UIForm
 * behaviour.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;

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
