/*
 * Shows the daily attendance dialog: on open it closes itself at once if today's reward is already
 * claimed, a tutorial is running or the user status is 100, and otherwise it opens and fills the
 * view from the user's attendance state and the attendance table. Each child of the reward grid
 * shows the reward for day i+1 and an extra all-clear slot shows table row 6. The claim buttons
 * only send GS_ATTENDANCE_SET_REQ with a NORMAL or TOTAL_REWARD type. Whether each button is
 * clickable comes from the user's claimed count, applied through SetButtonDisable.
 */
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using BaseTable;

public class AttendanceDlg : UIForm
{
	public static string PREFABNAME = "rollbook";

	UIGrid		reward_grid = null;

	/// <summary>
	/// Only read in update, to show the stamp on the all-clear slot; nothing in this class sets it.
	/// </summary>
	public bool is_all_reward_complete = false;

	public override void BindUIControls()
	{
		UIButton button_close = null;
		BindControl<UIButton>(UIObject.transform, ref button_close, "Button_Close");			BindEvent(button_close, Close);
		BindControl<UIGrid>(UIObject.transform, ref reward_grid, "RewardGrid");
	}
	public override void Open()
	{
		// 출석보상완료, 튜토리얼, 튜토리얼RTS, user_status == 100
		if (NrTSingleton<CUser>.Instance.Is_Daily_Attendence_Reward_Complete
			|| NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial()
			|| NrTSingleton<QuestManager>.Instance.IsRTS_Tutorial()
			|| 100 == NrTSingleton<CUser>.Instance.UserStatus)
		{
			// Close and return before base.Open, so in these cases the form is never shown.
			Close();
			return;
		}
		base.Open();
		// Filled after base.Open, using the user's current attendance state.
		update();
	}
	public void update()
	{
		// One grid child per day, in order: child i shows table row i+1, so the grid's child order
		// must match the day order.
		for (int i = 0; i < reward_grid.transform.childCount; i++)
		{
			Transform child_transform = reward_grid.transform.GetChild(i);
			string	sprite_name = string.Empty;
			string label_name = string.Empty;
			string label_num = string.Empty;
			// If the table has no row for this day, GetRewardItem returns without assigning, and
			// the sprite and labels get empty strings.
			GetRewardItem(NrTSingleton<CUser>.Instance.Attendance_Type, i + 1, ref sprite_name, ref label_name, ref label_num);

			// Setting UI
			UISprite Sprite_Body = null;
			BindControl<UISprite>(child_transform, ref Sprite_Body, "Sprite_Body");
			Sprite_Body.spriteName = sprite_name;

			UILabel Label_RewardName = null;
			BindControl<UILabel>(child_transform, ref Label_RewardName, "Label_RewardName");
			Label_RewardName.text = label_name;

			UILabel Label_RewardNum = null;
			BindControl<UILabel>(child_transform, ref Label_RewardNum, "Label_RewardNum");
			Label_RewardNum.text = label_num;

			UIButtonEx Button_Ok = null;
			BindControl<UIButtonEx>(child_transform, ref Button_Ok, "Button_Ok");
			BindEvent(Button_Ok, onclick_attendance);	// 출석 버튼 event 등록
			// Only the slot whose index equals the claimed count can be clicked, and only while
			// today's reward is unclaimed; e.g. with a count of 2, child 2 (day 3) is enabled and
			// children 0 and 1 show the stamp.
			Button_Ok.enabled = (i == NrTSingleton<CUser>.Instance.Attandence_Reward_Count && !NrTSingleton<CUser>.Instance.Is_Daily_Attendence_Reward_Complete);
			SetButtonDisable(Button_Ok, Button_Ok.enabled);

			UISprite Sprite_CompleteStamp = null;
			BindControl<UISprite>(child_transform, ref Sprite_CompleteStamp, "Sprite_CompleteStamp");
			Sprite_CompleteStamp.gameObject.SetActive(i < NrTSingleton<CUser>.Instance.Attandence_Reward_Count);
		}

		{
			string sprite_name = string.Empty;
			string label_name = string.Empty;
			string label_num = string.Empty;
			// Row 6 of the same attendance type holds the all-clear reward, after the five daily
			// rows.
			GetRewardItem(NrTSingleton<CUser>.Instance.Attendance_Type, 6, ref sprite_name, ref label_name, ref label_num);

			var tf_all = NkUtil.GetChildNoRecursive(UIObject.transform, "AllClearReward");

			UISprite Sprite_Body = null;
			BindControl<UISprite>(tf_all, ref Sprite_Body, "Sprite_Body");
			Sprite_Body.spriteName = sprite_name;

			UILabel Label_RewardName = null;
			BindControl<UILabel>(tf_all, ref Label_RewardName, "Label_RewardName");
			Label_RewardName.text = label_name;

			UILabel Label_RewardNum = null;
			BindControl<UILabel>(tf_all, ref Label_RewardNum, "Label_RewardNum");
			Label_RewardNum.text = label_num;

			UIButtonEx Button_Ok = null;
			BindControl<UIButtonEx>(tf_all, ref Button_Ok, "Button_Ok");
			BindEvent(Button_Ok, onclick_reward);	// 출석 버튼 event 등록
			// Clickable only when the claimed count is exactly 5, i.e. all five daily rewards are
			// taken.
			Button_Ok.enabled = (5 == NrTSingleton<CUser>.Instance.Attandence_Reward_Count);
			SetButtonDisable(Button_Ok, Button_Ok.enabled);

			UISprite Sprite_CompleteStamp = null;
			BindControl<UISprite>(tf_all, ref Sprite_CompleteStamp, "Sprite_CompleteStamp");
			Sprite_CompleteStamp.gameObject.SetActive(is_all_reward_complete);
		}
	}
		
	/// <summary>
	/// Only sends the request and plays a sound; the dialog is not refreshed here.
	/// </summary>
	void onclick_attendance()
	{
		GS_ATTENDANCE_SET_REQ request = new GS_ATTENDANCE_SET_REQ();
		request.type = (int)GameDef.ATTENDANCE_SET_TYPE.NORMAL;
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ATTENDANCE_SET_REQ, request);
		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/ui_sfx_modechang_button", true, AudioManager.ePlayType.FORCE);
	}
	void onclick_reward()
	{
		GS_ATTENDANCE_SET_REQ request = new GS_ATTENDANCE_SET_REQ();
		request.type = (int)GameDef.ATTENDANCE_SET_TYPE.TOTAL_REWARD;
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ATTENDANCE_SET_REQ, request);
		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/ui_sfx_modechang_button", true, AudioManager.ePlayType.FORCE);
	}
	/// <summary>
	/// Turning off the BoxCollider stops clicks reaching the button, and SetState changes only how
	/// it looks, so both are set together.
	/// </summary>
	void SetButtonDisable(UIButtonEx Button, bool bActive)
	{
		BoxCollider collider = Button.GetComponent<BoxCollider>();
		collider.enabled = bActive;
		if( bActive == true )
			Button.SetState(UIButtonColor.State.Normal, true);
		else
			Button.SetState(UIButtonColor.State.Disabled, true);
	}

	/// <summary>
	/// The first positive field wins, in the order cash, gold, item, exploit, so a row with both
	/// cash and gold shows only the cash. For example, a row with cash 0 and gold 1500 gives
	/// Icon_Rice, "금화" and "1,500", formatted with {0:N0}. If the row is missing, the ref values
	/// keep whatever the caller passed in.
	/// </summary>
	void GetRewardItem(int type, int attendance_count, ref string sprite_name, ref string label_name, ref string label_num)
	{
		NrAttendanceInfo attendanceInfo = TableAttendance.Instance.Get(type, attendance_count);
		if (attendanceInfo == null)
			return;


		if (attendanceInfo.reward_cash > 0)
		{
			sprite_name = "Icon_Jade";
			label_name = "보옥";
			label_num = string.Format("{0:N0}", attendanceInfo.reward_cash);
		}
		else if (attendanceInfo.reward_gold > 0)
		{
			sprite_name = "Icon_Rice";
			label_name = "금화";
			label_num = string.Format("{0:N0}", attendanceInfo.reward_gold);
		}
		else if (attendanceInfo.reward_item_kind > 0)
		{
			BaseTable.NrItemInfo attendanceItem = BaseTable.TableItem.Instance.Get(attendanceInfo.reward_item_kind, 1);
			sprite_name = attendanceItem.ITEM_IMAGE;
			label_name = attendanceItem.ITEM_NAME;
			// Item counts use plain ToString, so they get no thousands separators, unlike the
			// other reward types.
			label_num = attendanceInfo.reward_item_num.ToString();
		}
		else if (attendanceInfo.reward_exploit > 0)
		{
			sprite_name = "Icon_Score_PVP";
			label_name = "공훈";
			label_num = string.Format("{0:N0}", attendanceInfo.reward_exploit);
		}
	}
}
