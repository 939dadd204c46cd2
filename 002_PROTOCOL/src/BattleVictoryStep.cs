/*
 * Shows the battle's destruction percentage on the attack screen and records when it first reaches
 * 50, 75 and 100. Initialize looks up the label and bar on the AttackMain_New5 form and resets the
 * display to zero. Update, during the BATTLE scene only, polls the room's break percentage and
 * hands it to SetDestroyRate. That method animates the label, fills the bar and sets each
 * milestone flag once.
 */
using UnityEngine;

/// <summary>
/// 승리에 필요한 파괴요소 등
/// </summary>
public class BattleVictoryStep
{
	// UI 구성요소
	private UILabel lb_destroy;
	private UISlider Sprite_Bar_fill;
	private UISprite Sprite_Bar;
	private UISprite spr_winrate_50;
	private UISprite spr_winrate_75;
	private UISprite spr_winrate_100;
	private UISprite spr_winrate_ani;
	private UISprite spr_winrate_ani_target;

	// 파괴율
	private float destoryrate = -1;

	// 파괴율 단계별 달성
	private bool is_worked_winrate_50 = false;
	private bool is_worked_winrate_75 = false;
	private bool is_worked_winrate_100 = false;

	public BattleVictoryStep()
	{
	}

	/// <summary>
	/// The counter runs from the previous rate to the new one: going from 20 to 35 gives prerate 15
	/// and counts from 20 to 35, with both ends truncated to int. The bar takes the rate as a
	/// fraction, so 35 gives 0.35.
	/// </summary>
	public void SetDestroyRate( float _destroyrate )
	{
		if (destoryrate == _destroyrate)
			return;

		float prerate = _destroyrate - destoryrate;
		this.destoryrate = _destroyrate;
		NrTSingleton<CountingNumeric>.Instance.Add( this.lb_destroy, (int)(this.destoryrate - prerate), (int)this.destoryrate,  "{0}%" );
		this.Sprite_Bar_fill.value = this.destoryrate / 100f;

		// Each milestone fires once, and a jump from 40 straight to 100 sets all three flags in
		// the same call.
		if (this.is_worked_winrate_50 == false && this.destoryrate >= 50)
			this.OnDestroyRate50();

		if (this.is_worked_winrate_75 == false && this.destoryrate >= 75)
			this.OnDestroyRate75();

		if (this.is_worked_winrate_100 == false && this.destoryrate >= 100)
			this.OnDestroyRate100();
	}

	// UI 생성
	private void MakeUI()
	{
		// If the form is not found, the UI references stay as they were.
		AttackMainDlg kBattleMain =
			UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)");
		if (null != kBattleMain)
		{
			// 파괴율 라벨
			this.lb_destroy = kBattleMain.GetNormalTopRightCtrl()._labelDestroyNum;
			// 파괴율 바 이미지
			this.Sprite_Bar = kBattleMain.GetNormalTopRightCtrl()._spriteBar;
			// 파괴율 바
			this.Sprite_Bar_fill = kBattleMain.GetNormalTopRightCtrl()._sliderWinRate;
		}
	}

	// 초기화
	public void Initialize()
	{
		// UI
		this.MakeUI();

		if (null != this.spr_winrate_50)
		{
			this.spr_winrate_50.spriteName = "Icon_nonstar";

		}

		if (null != this.spr_winrate_75)
		{
			this.spr_winrate_75.spriteName = "Icon_nonstar";
		}

		if (null != this.spr_winrate_100)
		{
			this.spr_winrate_100.spriteName = "Icon_nonstar";
		}

		// 파괴율	
		this.SetDestroyRate(0.0f);
		this.is_worked_winrate_50 = false;
		this.is_worked_winrate_75 = false;
		this.is_worked_winrate_100 = false;
		this.spr_winrate_ani = null;
		this.spr_winrate_ani_target = null;
	}

	// 파괴율 달성 여부
	public void OnDestroyRate50()
	{
		this.is_worked_winrate_50 = true;
	}

	public void OnDestroyRate75()
	{
		this.is_worked_winrate_75 = true;
	}

	public void OnDestroyRate100()
	{
		this.is_worked_winrate_100 = true;
	}

	// Game Flow
	public void Update()
	{
		// Does nothing unless the current scene is BATTLE.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.BATTLE)
			return;

		float rate = NrTSingleton<BattleRoom>.Instance.BreakPercent();
		this.SetDestroyRate(rate);

		// <<<<< 스타 모이는 에라이메이션 >>>>>
		if (null != this.spr_winrate_ani)
		{
			this.spr_winrate_ani.gameObject.SetActive(true);

			TweenPosition pos_tween = spr_winrate_ani.transform.GetComponent<TweenPosition>();
			TweenScale scale_tween = spr_winrate_ani.transform.GetComponent<TweenScale>();

			Vector3 original_pos = spr_winrate_ani.transform.position;

			spr_winrate_ani.transform.position = spr_winrate_ani_target.transform.position;

			Vector3 target_pos = spr_winrate_ani.transform.localPosition;

			spr_winrate_ani.transform.localPosition = original_pos; //< 시작점으로 돌려놓는다.
			pos_tween.to = target_pos;
			scale_tween.to = spr_winrate_ani_target.transform.localScale;
			pos_tween.Toggle();
			scale_tween.Toggle();
			this.spr_winrate_ani = null;
			this.spr_winrate_ani_target = null;
		}
	}
}
