/*
 * Shows the opening card of a replay. BindUIControls looks up the attacker and defender blocks and
 * the exit button. set_data fills in the battle date, both names and both guild names. The exit
 * button leaves the replay by reserving a move to the territory stage.
 */
using UnityEngine;
using Teldetec.Framework.Stage;

public class ReplayFirstDlg : UIForm
{
	UILabel	lb_name_attack;
	UISprite spr_groupkind_attack;
	UILabel	lb_guildname_attack;

	UILabel	lb_name_defense;
	UISprite spr_groupkind_defense;
	UILabel	lb_guildname_defense;

	UILabel	lb_date;
	UIButton btn_exit;

	/// <summary>
	/// The attacker and defender blocks both contain children named Label_Name and Label_GuildName,
	/// so the parent transform decides which field each lookup fills.
	/// </summary>
	public override void BindUIControls()
	{
		//--각종 사용할 오브젝트 읽어옴
		Transform	objNoticeRoot = NkUtil.GetChildNoRecursive( UIObject.transform, "Text" );
		BindControl<UILabel>( objNoticeRoot, ref lb_date, "Label_Date" );

		Transform	objAttacker = NkUtil.GetChildNoRecursive( objNoticeRoot, "AttackerInfo" );

		BindControl<UILabel>( objAttacker, ref lb_name_attack, "Label_Name" );
		BindControl<UISprite>( objAttacker, ref spr_groupkind_attack, "Sprite_AttackerBattleField" );
		BindControl<UILabel>( objAttacker, ref lb_guildname_attack, "Label_GuildName" );

		Transform	objDefender = NkUtil.GetChildNoRecursive( objNoticeRoot, "DefenderInfo" );

		BindControl<UILabel>( objDefender, ref lb_name_defense, "Label_Name" );
		BindControl<UISprite>( objDefender, ref spr_groupkind_defense, "Sprite_DefenderBattleField" );
		BindControl<UILabel>( objDefender, ref lb_guildname_defense, "Label_GuildName" );

		BindControl<UIButton>( UIObject.transform, ref btn_exit, "Button_Back" );

		// The exit button is made visible every time the controls are bound, whatever its state in
		// the prefab.
		btn_exit.gameObject.SetActive(true);
	}

	public override void BindUIEvents()
	{
		BindEvent( btn_exit, OnClick_Exit );
	}

	public void set_data( System.DateTime date, string name_attack, string name_defense
         , string guildname_attack, string guildname_defense )
	{
        // The date comes from a localized template whose param1 to param5 are replaced with year,
        // month, day, hour and minute as plain integers, so minute 9 is passed as 9 with no zero
        // padding added here.
        string tempNoti = ValtaNix.NTextManager.Instance.GetText("System", "90");
        string timeNoti = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref timeNoti, tempNoti,
            "param1", date.Year,
            "param2", date.Month,
            "param3", date.Day,
            "param4", date.Hour,
            "param5", date.Minute);

        lb_date.text = timeNoti;
		
		lb_name_attack.text = name_attack;
		lb_name_defense.text = name_defense;

		// A guild label is shown only for a non-empty name. The text is still assigned when the
		// label is hidden.
		lb_guildname_attack.gameObject.SetActive( !string.IsNullOrEmpty( guildname_attack ) );
		lb_guildname_attack.text = guildname_attack;
		lb_guildname_defense.gameObject.SetActive( !string.IsNullOrEmpty( guildname_defense ) );
		lb_guildname_defense.text = guildname_defense;
	}

	private void OnClick_Exit()
	{
		// Hide로 하면 시간초 맞춰서 진행중인 게임이랑 섞인다.
		StageSystem.ReserveMoveStage (new TerritoryStage ());
	}
}
