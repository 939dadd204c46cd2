/*
 * Shows ranking group details. There is one toggle per child of Step, keyed by a group kind parsed
 * from the child's name, and a checked toggle fills the Explain panel with that group's title,
 * medal, rewards and score range. Children whose kind has no table row get key 0, which shows a
 * lower-group title and hides the rewards and score. set_myranking_group marks one group as its
 * own, and choosing that group also shows the Label_Mygrade object.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL.GAME;
using ValtaNix;

public class RankingInfoDlg : UIForm {

	UIButton btn_close;
	Transform trans_mygrade;
	class StepInfo
	{
		private int groupkind;
		public UIToggle toggle = null;
		public UIButtonEx button = null;
	}
	Dictionary<int, StepInfo> step_infos = new Dictionary<int, StepInfo>();

	class ExplainInfo
	{
		public UILabel lb_title = null;
		public UISprite spr_medal = null;

		public Transform trans_goldreward = null;
		public UILabel lb_ricebonus = null;

		public Transform trans_jadereward = null;
		public UILabel lb_1st_reward = null;
		public UILabel lb_2nd_reward = null;
		public UILabel lb_3rd_reward = null;

		public Transform trans_info = null;
		public UILabel lb_score = null;

		public Transform trans_mygrade = null;
	}
	ExplainInfo explaininfo = new ExplainInfo();

	public override void BindUIControls()
	{
		// Step
		Transform trans_step = NkUtil.GetChildNoRecursive(UIObject.transform, "Step");
		for (int i = 0; i < trans_step.childCount; ++i)
		{
			Transform trans_child = trans_step.GetChild(i);

			// Everything after the first 13 characters of the child name must parse as an int, or
			// int.Parse throws. The table lookup then decides whether that value or 0 becomes the
			// key and button data.
			int groupkind = int.Parse(trans_child.name.Substring(13));

			StepInfo stepInfo = new StepInfo();
			stepInfo.button = trans_child.GetComponent<UIButtonEx>();
			stepInfo.toggle = trans_child.GetComponent<UIToggle>();

			NrRankingGroupInfo rankinggroupInfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(groupkind);
			if (null != rankinggroupInfo)
			{
				stepInfo.button.data = groupkind;
				step_infos.Add(groupkind, stepInfo);
			}
			else
			{
				stepInfo.button.data = 0;
				step_infos.Add(0, stepInfo);
			}
		}

		Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(win, ref btn_close, "Button_Close");

		Transform explain = NkUtil.GetChildNoRecursive(UIObject.transform, "Explain");

		BindControl(explain, ref explaininfo.lb_title, "Label_Title");
		BindControl(explain, ref explaininfo.spr_medal, "Sprite (Icon_Medal)");

		// 세계 랭킹은 골드보상만 있다.
		explaininfo.trans_goldreward = NkUtil.GetChildNoRecursive(explain, "Gold_Reward");
		BindControl(explaininfo.trans_goldreward, ref explaininfo.lb_ricebonus, "Label_RiceBonus");

		// 영지 랭킹은 골드보상이 없다.
		explaininfo.trans_jadereward = NkUtil.GetChildNoRecursive(explain, "Jade_Reward");
		// The jade block is optional in the prefab, and every later use checks it for null.
		if (null != explaininfo.trans_jadereward)
		{
			BindControl(explaininfo.trans_jadereward, ref explaininfo.lb_1st_reward, "Label_1st_Reward");
			BindControl(explaininfo.trans_jadereward, ref explaininfo.lb_2nd_reward, "Label_2nd_Reward");
			BindControl(explaininfo.trans_jadereward, ref explaininfo.lb_3rd_reward, "Label_3rd_Reward");
		}

		explaininfo.trans_info = NkUtil.GetChildNoRecursive(explain, "Info");

		// 세계랭킹은 하한점수가 없다.
		BindControl(explaininfo.trans_info, ref explaininfo.lb_score, "Label_score");
		
		// 하위등급은 툴팁이 없다.
		trans_mygrade = NkUtil.GetChildNoRecursive(explain, "Label_Mygrade");

	}
	public override void BindUIEvents()
	{
		BindEvent(btn_close, OnClick_Close);
		foreach(KeyValuePair<int, StepInfo> pair in step_infos)
		{
			BindEvent(pair.Value.toggle, OnClick_Ranking);
		}

	}

	int myranking_groupkind = 0;
	public void set_myranking_group(int groupkind)
	{
		// Kinds without a step are ignored. Otherwise the kind is recorded and its toggle is
		// checked.
		if (false == step_infos.ContainsKey(groupkind))
			return;

		myranking_groupkind = groupkind;
		step_infos[groupkind].toggle.value = true;
	}

	void OnClick_Ranking()
	{
		// 실제 버튼이 선택된것이 아니라, 버튼이 꺼지는 경우가 같이 온다. 걸러낸다.
		if (false == UIToggle.current.value)
			return;

		UIButtonEx ub = UIToggle.current.GetComponent<UIButtonEx>();
		// The group kind comes from the data stored on the same object's button during binding.
		int groupkind = (int)ub.data;

		// The own-grade label shows only while the recorded own group is the one selected.
		trans_mygrade.gameObject.SetActive(groupkind == myranking_groupkind);

		// 하위등급이 아닌 경우, 상위랭킹 정보
		bool showLowerInfo = groupkind == 0;

		explaininfo.trans_goldreward.gameObject.SetActive(!showLowerInfo);
		if (null != explaininfo.trans_jadereward)
		{
			// The jade block is hidden for every group here, even though its labels are filled
			// below.
			explaininfo.trans_jadereward.gameObject.SetActive(false);
		}
		explaininfo.trans_info.gameObject.SetActive(!showLowerInfo);

		if (showLowerInfo)
		{
			explaininfo.spr_medal.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(groupkind);
	
			// 하위 등급에대한 타이틀
			explaininfo.lb_title.text = NTextManager.Instance.GetText("Interface", "670", string.Empty);

			return;
		}
		else
		{
			NrRankingGroupInfo groupInfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(groupkind);

			// 타이틀 갱신
			explaininfo.lb_title.text = groupInfo.gruopname;

			// 계급 이미지 갱신
			explaininfo.spr_medal.spriteName = groupInfo.SPRITENAME;

			// 골드보상 갱신
			explaininfo.lb_ricebonus.text = string.Format("{0:N0}", groupInfo.bonus_rice);

			// 영지랭킹 보상 갱신
			if (null != explaininfo.trans_jadereward)
			{
				explaininfo.lb_1st_reward.text = string.Format("{0:N0}", groupInfo.reward_cash_1st);
				explaininfo.lb_2nd_reward.text = string.Format("{0:N0}", groupInfo.reward_cash_2nd);
				explaininfo.lb_3rd_reward.text = string.Format("{0:N0}", groupInfo.reward_cash_3rd);
			}

			// 하한점수 갱신
			if (0 == groupInfo.maxscore)
			{
				explaininfo.lb_score.text = string.Format("{0:N0}~", groupInfo.minscore);
			}
			else
			{
				explaininfo.lb_score.text = string.Format("{0:N0}~{1:N0}", groupInfo.minscore, groupInfo.maxscore);
			}
		}	
	}

	void OnClick_Close()
	{
		UIFormManager.Instance.CloseUIForm<RankingInfoDlg>(string.Empty);
	}
}
