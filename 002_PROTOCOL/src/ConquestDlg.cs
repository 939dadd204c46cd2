/*
 * Shows the conquest map with up to seven target slots filled from ConquestWorker's target list,
 * an overall rank taken from the average destroy percent, and either a progress panel or a reward
 * panel. BindUIControls must run first, because it builds the seven slot records from Position01
 * to Position07. Open then calls update_conquest, which rewrites those slots from ConquestWorker.
 * Each slot's battle button carries its target's user ID as data; onclick_battlestart reads it
 * back to request a battle, and onclick_reward sends the reward request.
 */
using UnityEngine;
using PROTOCOL;

public class ConquestDlg : UIForm
{
	// 최대 7명의 캐릭터를 공격할 수 있다 
	const int max_conquest = 7;

	public static string	UI_PREFAB_NAME		= "Conquest3";

	/// <summary>
	/// Controls for one conquest target slot. BindUIControls fills them once and update_conquest
	/// rewrites them on each refresh.
	/// </summary>
	class conquest_obj
	{
		public GameObject	obj;
		public GameObject	go_complete;
		public GameObject	go_class;
		public UISprite		sprite_class;
		public UILabel		label_class;
		public GameObject	go_rate;
		public UILabel		label_rate;
		public UIButtonEx	btn_enterbattle;
	}

	GameObject		go_condition_ing;
	UILabel			label_conquest_ing_num;
	UISprite		sprite_rank;
	GameObject		go_condition_result;
	UISprite		sprite_reward_class;
	UILabel			label_reward_gold;
	UIButtonEx		btn_reward;
	UILabel			label_kangketo_level;
	UILabel			label_available_reward_num;
	UILabel			label_resource_num;
	/// <summary>
	/// Indexed by target order minus one, so slot 0 shows the target whose order is 1.
	/// </summary>
	conquest_obj[]	conquest_targets_ui = new conquest_obj[max_conquest];

	public override void BindUIControls()
	{
		Transform	trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		UIButton	btn_close = null;
		BindControl(UIObject.transform, ref	btn_close, "Btn_Close");
		BindEvent(btn_close, this.Close);

		go_condition_ing = NkUtil.GetChildNoRecursive(UIObject.transform, "Condition_Ing").gameObject;
		BindControl(go_condition_ing.transform, ref	label_conquest_ing_num,	"Label_ConquestIngText");
		BindControl(go_condition_ing.transform, ref	sprite_rank,			"Sprite_Rank");
		UIButtonEx	help_ing = null;
		BindControl(go_condition_ing.transform, ref	help_ing,	"Btn_Help");
		BindEvent(help_ing, onclick_help);

		go_condition_result = NkUtil.GetChildNoRecursive(UIObject.transform, "Condition_Result").gameObject;
		BindControl(go_condition_result.transform, ref	sprite_reward_class,	"Sprite_Class");
		BindControl(go_condition_result.transform, ref	label_reward_gold,		"Label_ResourceNum");
		BindControl(go_condition_result.transform, ref	label_kangketo_level,	"Label_Level");
		UIButtonEx	help_result = null;
		BindControl(go_condition_result.transform, ref	help_result,	"Btn_Help");
		BindEvent(help_result, onclick_help);
		BindControl(go_condition_result.transform, ref	btn_reward,	"Button_GetReward");
		BindEvent(btn_reward, onclick_reward);

		Transform	panel = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel");
		Transform	trans_map = NkUtil.GetChildNoRecursive(panel, "ConquestMap3");
		for (int i = 0; i < max_conquest; ++i)
		{
			conquest_targets_ui[i] = new conquest_obj();
			conquest_obj	conquest_ui = conquest_targets_ui[i];
			// D2 pads the 1-based index to two digits: i = 0 finds Position01 and i = 6 finds
			// Position07.
			conquest_ui.obj = NkUtil.GetChildNoRecursive(trans_map, string.Format( "Position{0:D2}", i + 1)).gameObject;

			Transform	trans_cup = NkUtil.GetChildNoRecursive(conquest_ui.obj.transform, "MapPiece");
			conquest_ui.go_complete = NkUtil.GetChildNoRecursive(trans_cup, "Sprite_MapPiece").gameObject;

			// The MapPiece button starts a battle when clicked; update_conquest sets its data to
			// the target's user ID later.
			BindControl(conquest_ui.obj.transform, ref	conquest_ui.btn_enterbattle, "MapPiece");
			BindEvent(conquest_ui.btn_enterbattle, onclick_battlestart);
			// 적 정보
			conquest_ui.go_rate = NkUtil.GetChildNoRecursive(conquest_ui.obj.transform, "Info_Enemy").gameObject;
			BindControl(conquest_ui.go_rate.transform, ref	conquest_ui.label_rate,	"Label_Rate");
		}
	}

	public override void Open()
	{
		base.Open();
		update_conquest();
	}

	public override void Update()
	{
		base.Update();
	}

	// 정복퀘스트 갱신
	void update_conquest()
	{	
		// Slots with no matching entry in this list are not reset, so they keep whatever they
		// showed before.
		var conquest_list = NrTSingleton<ConquestWorker>.Instance.get_conquest_targets();

		for (int i = 0; i < conquest_list.Count; ++i)
		{
			var target = conquest_list[i];
			// order is 1-based and must lie in 1..7 to index conquest_targets_ui.
			int pos = target.order - 1;
			var conquest_ui = conquest_targets_ui[pos];
			// 파괴 퍼센트
			conquest_ui.go_rate.SetActive(target.destroy_percent > 0);
			// The rate text is written even at 0%, though its holder is hidden then; a value of 35
			// shows as 35%.
			conquest_ui.label_rate.text = string.Format("{0}%", target.destroy_percent);
			
			// 50이상이면 완료
			conquest_ui.go_complete.SetActive(target.destroy_percent >= 50);
			// onclick_battlestart reads this user ID back as a long, which is how the clicked slot
			// identifies its target.
			conquest_ui.btn_enterbattle.data = target.userID;
		}

		// The ladder below maps 100 or more to SS, 90–99 to S, 80–89 to A, 66–79 to B and 51–65 to
		// C; an average of 72 picks B.
		int average = NrTSingleton<ConquestWorker>.Instance.get_average_destroy_percent();

		if (average >= 100)
			sprite_rank.spriteName = "SS";
		else if (average >= 90 && average <= 99)
			sprite_rank.spriteName = "S";
		else if (average >= 80 && average <= 89)
			sprite_rank.spriteName = "A";
		else if (average >= 66 && average <= 79)
			sprite_rank.spriteName = "B";
		else if (average >= 51 && average <= 65)
			sprite_rank.spriteName = "C";

		// At 50 or below no branch above sets a name, and the sprite is hidden, so a stale rank
		// name never shows.
		sprite_rank.gameObject.SetActive(average > 50);
		// Shows the completed count over seven; 3 completed targets read 3/7.
		label_conquest_ing_num.text =	string.Format("진행 중.. {0}/{1}", NrTSingleton<ConquestWorker>.Instance.GetCompleteCount(), max_conquest);
		// Exactly one of the result and progress panels is shown, depending on whether a reward
		// can be claimed.
		bool	bShowResult = NrTSingleton<ConquestWorker>.Instance.CanReward();
		go_condition_result.SetActive(bShowResult);
		go_condition_ing.SetActive(!bShowResult);

		NrConquestInfo	info = NrTSingleton<ConquestWorker>.Instance.GetReward();
		if (info != null)
		{
			// GRADE 1 to 5 map to SS, S, A, B and C, matching the rank ladder above; any other
			// grade leaves the previous sprite name.
			if (info.GRADE == 1)
				sprite_reward_class.spriteName =	"SS";
			else if (info.GRADE == 2)
				sprite_reward_class.spriteName =	"S";
			else if (info.GRADE == 3)
				sprite_reward_class.spriteName =	"A";
			else if (info.GRADE == 4)
				sprite_reward_class.spriteName =	"B";
			else if (info.GRADE == 5)
				sprite_reward_class.spriteName =	"C";

			label_reward_gold.text =	string.Format("{0:N0}", info.GOLD_REWARD);
			label_kangketo_level.text = string.Format("Lv.{0}", info.REWARD_GENERAL_LV);
		}
		// The claim button is shown again on every refresh so that the waiting check below can
		// hide it when needed.
		btn_reward.gameObject.SetActive(true);

		// In the waiting state the result panel is forced visible whatever CanReward returned, but
		// the claim button is hidden.
		if (NrTSingleton<ConquestWorker>.Instance.conquest_state == GameDef.eCONQUEST_STATE.E_CONQUEST_STATE_WAITING)
		{
			go_condition_result.SetActive(true);
			btn_reward.gameObject.SetActive(false);
			go_condition_ing.SetActive(false);
		}
	}

	void onclick_help()
	{
		var dlg = UIFormManager.Instance.GetUIForm<ConquestInfoDlg>(ConquestInfoDlg.UI_PREFAB_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
		dlg.Open();
	}

	void onclick_reward()
	{
		// The reward request is sent with no fields set.
		PROTOCOL.GAME.GS_CONQUEST_REWARD_REQ	req = new PROTOCOL.GAME.GS_CONQUEST_REWARD_REQ();
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CONQUEST_REWARD_REQ, req);
	}

	void onclick_battlestart()
	{
		PROTOCOL.GAME.GS_CONQUEST_TARGET_SEARCH_REQ	req = new PROTOCOL.GAME.GS_CONQUEST_TARGET_SEARCH_REQ();
		req.Type = 1;
		req.UID = NrTSingleton<CUser>.Instance.UID;
		// UIButtonEx.current is the button that raised this click, so its data is the user ID
		// stored by update_conquest; the cast needs that data to hold a long.
		req.TargetUID = (long)UIButtonEx.current.data;
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CONQUEST_TARGET_SEARCH_REQ, req);
		// The simulator-battle flag is set right after the search request is sent.
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
	}
}
