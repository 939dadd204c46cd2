/*
 * Shows one guild news entry in a grid row and lets the player claim the reward attached to it.
 * SetGridData copies the news ID and reward fields into the row and formats the text and date. It
 * shows the reward button only for an unclaimed entry that has some reward, and lights the balloon
 * for entries under a day old. OnClick_Reward checks the manager's remaining claim count, hides
 * the button and marks the entry claimed. It then sends a news delete request built from the
 * copied fields and shows a loading spinner.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using GAME;
using ValtaNix;

public class CGF_GuildMemberNewsDlg_NewsList : CustomGridFunction
{
	long m_newsID;
	int m_rewardGold;
	int m_rewardCash;
	PROTOCOL.COMMON.ITEM_INFO m_rewardItem;

	Transform trans;

	UILabel lb_news;
	UILabel lb_date;
    Transform trans_ballon;

	UIButtonEx btn_reward;
	UILabel lb_reward_gold;
	UISprite spr_gold;
	UISprite spr_gold_Shadow;

	protected override void BindControls()
	{
		base.BindControls();

		BindControl<UILabel>(transform, ref lb_news, "Label_News");
		BindControl<UILabel>(transform, ref lb_date, "Label_Time");
		trans_ballon = NkUtil.GetChildNoRecursive(transform, "Balloon");

		BindControl<UIButtonEx>(transform, ref btn_reward, "Btn_Reward");
		BindControl<UILabel>(btn_reward.transform, ref lb_reward_gold, "Label_Gold");
		BindControl<UISprite>(btn_reward.transform, ref spr_gold, "Sprite_Gold");
		BindControl<UISprite>(btn_reward.transform, ref spr_gold_Shadow, "Sprite_Gold_Shadow");
	}
	protected override void BindEvents()
	{
		base.BindEvents();

		BindEvent(btn_reward, new EventDelegate.Callback(OnClick_Reward));
	}

    PROTOCOL.COMMON.NEWGUILD_MEMBER_NEWS_INFO m_news;

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);
		m_news = (PROTOCOL.COMMON.NEWGUILD_MEMBER_NEWS_INFO)obj[1];

		m_newsID = m_news.newsID;

		m_rewardGold = m_news.rewardGold;
		m_rewardCash = m_news.rewardCash;
		m_rewardItem = m_news.rewardItem;

		trans_ballon.gameObject.SetActive(false);

		lb_news.text = parsing_news(TKString.NEWString(m_news.szNews));
		lb_date.text = get_date(m_news.date);
		
		// The button needs isRewarded 0 and at least one nonzero reward. The icon then shows only
		// the first positive reward in the order gold, cash, item, and for an item it uses the
		// item table's image and the item count.
		bool reward_check = (m_news.isRewarded == 0) && (m_rewardGold != 0 || m_rewardCash != 0 || m_rewardItem.ItemKind != 0);
		btn_reward.gameObject.SetActive(reward_check);

		if (m_rewardGold > 0)
		{
			spr_gold.spriteName = "Icon_Rice";
			lb_reward_gold.text = string.Format("{0:N0}", m_news.rewardGold);
		}
		else if (m_rewardCash > 0)
		{
			spr_gold.spriteName = "Icon_Jade";
			lb_reward_gold.text = string.Format("{0:N0}", m_news.rewardCash);
		}
		else if(m_rewardItem.ItemKind > 0)
		{
			var info = NrTSingleton<BaseTable.TableItem>.Instance.Get(m_rewardItem.ItemKind);
			if(info != null)
			{
				spr_gold.spriteName = info.ITEM_IMAGE;
				spr_gold_Shadow.spriteName = info.ITEM_IMAGE;
			}

			lb_reward_gold.text = string.Format("{0:N0}", m_news.rewardItem.ItemNum);
		}

		trans_ballon.gameObject.SetActive(isHotNews(PublicMethod.time(), m_news.date));
	}

	void OnClick_Reward()
	{
		string str = string.Empty;

		// reward check 
		if (NrTSingleton<NewGuildNewsManager>.Instance.GetRemainedRewardCount() <= 0)
		{
			// With no claims left, only a message is shown, and the button and entry stay as they
			// are.
			str = NTextManager.Instance.GetText("Interface", "747"); 
			GlobalFunc.SetSystemMessage(str, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
			return;
		}

		str = ValtaNix.NTextManager.Instance.GetText("Interface", 1164); 
		GlobalFunc.SetSystemMessage(str, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);

		btn_reward.gameObject.SetActive(false);

		// The entry is marked claimed and the button hidden before the request goes out.
		m_news.isRewarded = 1;

		send_gs_newguild_member_news_del_req();
	}

	bool isHotNews(long now, long time)
	{
		long day = 60 * 60 * 24; // sec
		// Both values are in seconds, so an entry is hot when it is less than 86400 seconds old:
		// now 200000 and time 120000 give 80000, which is hot.
		return (now - time) < day;
	}

	string parsing_news(string parseString)
	{
		NParamString param = new NParamString();
		// Placeholders in the raw news string are first resolved through the text manager, then
		// passed through CTextParser's ReplaceParam with no extra pairs.
		string parseResult = param.ParseParamString(parseString, ValtaNix.NTextManager.Instance);

		string str = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, parseResult);

		return str;
	}

	void send_gs_newguild_member_news_del_req()
	{
		GS_NEWGUILD_MEMBER_NEWS_DEL_REQ request = new GS_NEWGUILD_MEMBER_NEWS_DEL_REQ();

		request.newsID = m_newsID;
		request.reward_gold = m_rewardGold;
		request.reward_cash = m_rewardCash;
		request.reward_Item.ItemID = m_rewardItem.ItemID;
		request.reward_Item.ItemKind = m_rewardItem.ItemKind;
		request.reward_Item.ItemLevel = m_rewardItem.ItemLevel;
		request.reward_Item.ItemNum = m_rewardItem.ItemNum;
		// The claim also carries the manager's current reward base time and reward count.
		request.old_reward_baseTime = NrTSingleton<NewGuildNewsManager>.Instance.GetRewardBaseTime();
		request.old_reward_count = NrTSingleton<NewGuildNewsManager>.Instance.GetRewardCount();

		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_NEWGUILD_MEMBER_NEWS_DEL_REQ, request);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
	}

	string get_date(long time)
	{
		var due = PublicMethod.GetDueDate(time);
		string str = NTextManager.Instance.GetText("Interface", "1119");
		string str_param = string.Empty;

		// Time parts are joined without zero padding, so 9:05:07 appears as 9:5:7.
		string paramTime = string.Format("{0}:{1}:{2}", due.Hour, due.Minute, due.Second);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str_param, str, "param1", due.Month, "param2", due.Day, "param3", paramTime);

		return str_param;
	}
}
