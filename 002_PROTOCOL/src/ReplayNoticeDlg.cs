/*
 * Drives the on-screen panel for a replay played by SimReplayStage. set_stage links the stage,
 * shows its speed, and reads the plunder result for the two names and the gold maximum. The public
 * setters then update labels and sliders during playback. OnReplay_Start records the start time
 * and length that set_left_time counts down from, and OnReplay_End swaps the speed button for the
 * play-again button. totalPlunderAmount keeps adding up across SetPlunderGoldText calls until Open
 * zeroes it.
 */
using UnityEngine;
using System.Text;

public class ReplayNoticeDlg : UIForm {

	/// <summary>
	/// Set by set_stage. OnClick_SpeedUp and OnReplay_Start read from it, so set_stage has to run
	/// before them.
	/// </summary>
	SimReplayStage replay_stage;


	UILabel lb_time;


	UILabel lb_destroy;
	UILabel lb_plunder;
	UILabel lb_droplimit;

	UILabel lb_dropunitqty;
	UILabel lb_goldqty;

	UISlider sld_dropunit_rate;

	UISlider sld_gold_rate;
	UISlider sld_winrate;

	UIButton btn_speedup;
	UILabel lb_speedup;
	UIButton btn_exit;
	UIButtonEx btn_replayshare;
	UIButton btn_playagain;

	UILabel lb_attacker_name;
	UILabel lb_defender_name;

	UISprite spr_attacker_rankinggroup;
	UISprite spr_defender_rankinggroup;



	/// <summary>
	/// Time.time at OnReplay_Start and the replay length in seconds; set_left_time uses both.
	/// </summary>
	float battle_start_time;
	float battle_play_time;
	/// <summary>
	/// Running gold total, zeroed in Open and increased by each SetPlunderGoldText call.
	/// </summary>
	long  totalPlunderAmount;
	/// <summary>
	/// Gold ceiling for the gold slider, taken from winGold_Attack. While it is zero the slider
	/// stays at 0.
	/// </summary>
	int m_nMaxRice;
	bool  m_bIsAttack;

	/// <summary>
	/// One builder reused for number text, emptied by setting Length to 0 before each use.
	/// </summary>
	System.Text.StringBuilder tempString = new System.Text.StringBuilder();
	
	public override void BindUIControls()
	{
		//--각종 사용할 오브젝트 읽어옴
		Transform	objTop = NkUtil.GetChildNoRecursive( UIObject.transform, "Top" );
		BindControl<UILabel>( objTop, ref lb_time, "Label_CountDown" );
		

		Transform	objWinRate= NkUtil.GetChildNoRecursive( objTop, "WinRate" );
		BindControl<UILabel>( objWinRate, ref lb_destroy, "Label_DestroyNumber" );
		BindControl<UISlider>( objWinRate, ref sld_winrate, "ProgressBar_Resource1" );


		Transform	objBottomLeft = NkUtil.GetChildNoRecursive( UIObject.transform, "Bottomleft" );
		BindControl<UILabel>( objBottomLeft, ref lb_plunder, "Label_plunder" );
		BindControl<UILabel>( objBottomLeft, ref lb_droplimit, "Label_droplimit" );
		
		Transform	objBottomRight = NkUtil.GetChildNoRecursive( UIObject.transform, "BottomRight" );
		
		BindControl<UIButton>( objBottomRight, ref btn_speedup, "Button_SpeedUp" );
		
		BindControl<UILabel>( btn_speedup.transform, ref lb_speedup, "Label" );

		Transform	objCenter = NkUtil.GetChildNoRecursive( UIObject.transform, "Center" );
		
		BindControl<UIButtonEx>( objCenter, ref btn_replayshare,	"ReplayShare" );
		BindControl<UIButton>( objCenter, ref btn_playagain, "Button_PlayAgain" );
		
		Transform	objTopRight = NkUtil.GetChildNoRecursive( UIObject.transform, "TopRight" );
		
		BindControl<UIButton>( objTopRight, ref btn_exit, "Button_Back" );
		
		Transform	objTopLeft = NkUtil.GetChildNoRecursive( UIObject.transform, "TopLeft" );
		
		{
			Transform	objAttackerInfo = NkUtil.GetChildNoRecursive( objTopLeft, "Info_Attacker" );
			
			BindControl<UILabel>( objAttackerInfo, ref lb_attacker_name, "Label_AttackerName" );
			BindControl<UISprite>( objAttackerInfo, ref spr_attacker_rankinggroup, "Sprite_AttackerBattleField" );
		}
		{
			Transform	objDefenderInfo = NkUtil.GetChildNoRecursive( objTopLeft, "Info_Defender" );
			
			BindControl<UILabel>( objDefenderInfo, ref lb_defender_name, "Label_DefenderName" );
			BindControl<UISprite>( objDefenderInfo, ref spr_attacker_rankinggroup, "Sprite_DefenderBattleField" );
		}

		{
			Transform	objDropUnit = NkUtil.GetChildNoRecursive( objTopLeft, "DropUnit" );
			
			BindControl<UILabel>( objDropUnit, ref lb_dropunitqty, "Label_DropUnitQty" );
			BindControl<UISlider>( objDropUnit, ref sld_dropunit_rate, "ProgressBar_DropUnit" );

            // The drop-unit block starts hidden and the gold block shown. Both stay bound, so
            // their setters can still write to them.
            objDropUnit.gameObject.SetActive(false);
		}

		{
			Transform	objDropResource = NkUtil.GetChildNoRecursive( objTopLeft, "GetResource" );
			
			BindControl<UILabel>( objDropResource, ref lb_goldqty, "Label_GoldQty" );
			BindControl<UISlider>( objDropResource, ref sld_gold_rate, "ProgressBar_Gold" );

            objDropResource.gameObject.SetActive(true);
		}


	}
	
	public override void BindUIEvents()
	{
		BindEvent( btn_speedup, OnClick_SpeedUp );
		BindEvent( btn_exit, OnClick_Exit);	
		BindEvent( btn_replayshare, OnClick_ReplayShare);
		BindEvent( btn_playagain, OnClick_PlayAgain);	
	}

	
	public override void Open()
	{
		base.Open();

		// Open restores the playback layout: only exit and speed-up are visible, the destroy rate
		// shows 0% and the gold total is zeroed.
		btn_playagain.gameObject.SetActive(false);
		btn_exit.gameObject.SetActive(true);
		btn_speedup.gameObject.SetActive(true);
		btn_replayshare.gameObject.SetActive(false);

		set_breakpercent(0);

        totalPlunderAmount = 0;
	}

    public void Set_AttackerDefenderName(string attackerName,string defenderName)
    {
        lb_attacker_name.text = attackerName;
        lb_defender_name.text = defenderName;
    }

	public void set_stage( SimReplayStage _replay_stage ) 
	{
		replay_stage = _replay_stage ;

        // The speed is cast to int for display, so speeds 1, 2 and 4 show as X 1, X 2 and X 4.
        set_speedup_text((int)replay_stage.get_replay_speed());

        // The as cast yields null for any other result type. In that case the names become N/A,
        // and the gold maximum and gold label keep their previous values.
        PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 _result_info = replay_stage.get_plunder_result_info() as PROTOCOL.COMMON.PLUNDER_RESULT_INFO2;
        if (_result_info == null)
        {
            lb_attacker_name.text = "N/A";
            lb_defender_name.text = "N/A";
			
		}
		else 
		{


			lb_attacker_name.text = TKString.NEWString(_result_info.szID_Attack);
			lb_defender_name.text = TKString.NEWString(_result_info.szID_Defense);
            m_nMaxRice = _result_info.winGold_Attack;
            // Adding 0 leaves the total unchanged but redraws the gold label and slider against
            // the new maximum.
            SetPlunderGoldText(0);
        }

	}
	
	public void SetPlunderGoldText(long num)
	{
        totalPlunderAmount += num;

        tempString.Length = 0;
        // N0 adds group separators and drops decimals, so 1234567 shows as 1,234,567 under an
        // English culture.
        tempString.AppendFormat("{0:N0}", totalPlunderAmount);

        // The slider shows the total as a fraction of the maximum, so 2500 of 10000 sets it to
        // 0.25.
        if(m_nMaxRice != 0)
		    sld_gold_rate.value = (float)totalPlunderAmount / m_nMaxRice;
        else
            sld_gold_rate.value = 0;

        lb_goldqty.text = tempString.ToString();
	}

    public void SetDropLimitText(float now,float max)
    {
        tempString.Length = 0;
        // Both values get one decimal, so now 2.5 and max 10 show as 2.5 / 10.0 and set the slider
        // to 0.25.
        tempString.AppendFormat("{0:0.0} / {1:0.0}", now,max);


        sld_dropunit_rate.value = now / max;
        lb_dropunitqty.text = tempString.ToString();
    }

    public void set_time_text(string text) 
	{
		lb_time.text = text;
	}

	public void set_speedup_text(int speed) 
	{
		lb_speedup.text = string.Format("X {0}", speed);
	}

	private void OnClick_Exit()
	{
        // Hide로 하면 시간초 맞춰서 진행중인 게임이랑 섞인다.
        Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
    }

	private void OnClick_SpeedUp()
	{
		// Each click doubles the speed and wraps to 1 once it would pass 4, so speeds go 1, 2, 4,
		// then back to 1 because 8 exceeds 4.
		float m_fValue = replay_stage.get_replay_speed ();
		m_fValue *= 2.0f;
        if (m_fValue > 4.0f) {
			m_fValue = 1.0f;
		}
		replay_stage.set_replay_speed (m_fValue);
		set_speedup_text ((int)m_fValue);
	}

	private void OnClick_ReplayShare()
	{
    }


	private void OnClick_PlayAgain()
	{
		// Play again calls ReloadStage on the current stage to start the replay over.
		Teldetec.Framework.Stage.StageSystem.ReloadStage ();
	}

	public void OnReplay_Start()
	{

		btn_playagain.gameObject.SetActive(false);
		btn_replayshare.gameObject.SetActive(false);
		btn_speedup.gameObject.SetActive(true);
		
		// For Multi-Battle Result 동기화의 필요성.
		battle_start_time = Time.time;
		// Stored in seconds, so set_left_time can subtract the Time.time elapsed since the start.
		battle_play_time = replay_stage.get_replay_playTime();
		NDebug.Log("battle_play_time = {0}", battle_play_time);
	}

	public void OnReplay_End()
	{
		// When the replay ends, play-again is the only one of these three buttons left visible.
		// The exit button keeps its current state.
		btn_playagain.gameObject.SetActive(true);
		btn_replayshare.gameObject.SetActive(false);
		btn_speedup.gameObject.SetActive(false);
	}

	public void set_breakpercent(float percent)
	{
		// Without a bound slider nothing is updated, and the destroy label is left as it was too.
		if (sld_winrate == null)
		{
			return;
		}

		sld_winrate.value = percent;
        // percent is a 0 to 1 fraction, so 0.456 becomes 45.6 and shows 46%. Midpoints round to
        // even, so 0.125 gives 12.5 and shows 12%.
        lb_destroy.text = string.Format("{0}%", (int)System.Math.Round(percent * 100));
    }


	public void set_left_time( float left_time ) 
	{
		// The remaining time is the stored play time minus the time elapsed since the start, so a
		// play time of 180 with 30 seconds gone gives 150.
		left_time = battle_play_time - (Time.time - battle_start_time );
		
        // Clamped at zero, so the countdown never shows a negative time once playback runs past
        // its length.
        if( left_time <= 0 )
		{
			left_time = 0;
		}

		// The int cast truncates, so 149.7 seconds is shown as 149.
		lb_time.text = PublicMethod.BattleConvertTimeShortString((int)left_time, true);

	}
	

}
