/*
 * Fills the battle-start dialog for the quest currently selected in QuestManager. SetControl binds
 * labels and buttons and empties the reward grid. It then creates MAX_CONTENT reward slots from a
 * prefab and records their controls in _rewardUnitInfoList under keys 1 to MAX_CONTENT. Open
 * writes the title, the group text, and the rice and cash totals, then places unit rewards and
 * after them item rewards into the slots. Leftover slots are hidden, or the whole reward area when
 * nothing applies. SetGroupIndex stores the group number that Open shows. The two buttons start
 * the selected quest or close this form.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL.GAME;
using Quest;

public class QuestSelectBattleStartDlg : UIForm
{
	public override void						BindUIControls()			{}
	public override void						BindUIEvents()				{}
	public override void						Init()						{}
	public override void						SetControl()
	{
		if(null == UIObject)
		{
			return ;
		}

		// The rice and cash labels are bound only when their container objects exist.
		Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "01.Rice");
		if(null != trans)
		{
			BindControl(trans, ref _labelRice, "Label_RiceNumber");
		}

		trans = NkUtil.GetChildNoRecursive(UIObject.transform, "03.Cash");
		if(null != trans)
		{
			BindControl(trans, ref _labelCash, "Label_CashNumber");
		}

		BindControl(UIObject.transform, ref _labelRewardUnitTitle, "Label_RewardUnitTitle");
		Transform trans1 = NkUtil.GetChildNoRecursive(UIObject.transform, "QuestRewardUnitControl");
		if(null != trans1)
		{
			_goRewardUnitControl = trans1.gameObject;
			BindControl(trans1, ref _gridQuestRewardUnit, "QuestRewardUnitGrid");
			
			// Clears the grid's existing children. Destroy is deferred until the end of the frame,
			// so childCount does not shrink during the loop and every child is visited.
			// SetActive(false) hides each one at once.
			for (int i = 0; i < _gridQuestRewardUnit.transform.childCount; i++)
			{
				Transform tr = _gridQuestRewardUnit.transform.GetChild (i);
				if (null == tr)
					continue;
				
				tr.gameObject.SetActive (false);
				Destroy(tr.gameObject);
			}
			
			// Gives "Interface/QuestRewardUnit", the prefab loaded once and then copied for each
			// slot.
			string strfileName = string.Format("Interface/{0}", UI_CONTENT_NAME);
			
			Object item = Load_Non_Instantiate(strfileName, "UI Root (2D)", TsLoadRequest.LoadType.None);
			
			if(null != item)
			{
				// Slots are numbered 1 to MAX_CONTENT, each one cellWidth further along x. With a
				// cellWidth of 100, slots 1, 2 and 3 sit at 0, 100 and 200 and are named
				// QuestRewardUnit01 to QuestRewardUnit03.
				for (int i = 1; i <= MAX_CONTENT; i++)
				{
					GameObject go = Instantiate(item) as GameObject;
					if(null != go)
					{
						go.transform.parent = _gridQuestRewardUnit.transform;
						go.transform.localScale = _gridQuestRewardUnit.transform.localScale;
						
						Vector3 pos = Vector3.zero;
						pos.x = _gridQuestRewardUnit.cellWidth * (i - 1);
						go.transform.localPosition = pos;
						
						go.name = string.Format("{0}{1:D2}", UI_CONTENT_NAME, i);
						
						RewardUnitInfo info = new RewardUnitInfo();
						info._go = go;
						BindControl(go.transform, ref info._labelRewardUnitCnt, "Label_count");
						BindControl(go.transform, ref info._spriteRewardUnitFace, "Sprite_Face");
						BindControl(go.transform, ref info._labelRewardUnitLevel, "Label_Level");
						BindControl(go.transform, ref info._labelRewardUnitPopulation, "Label_usepopulation");
						// The level label is always hidden; only the count, face and population
						// are used.
						info._labelRewardUnitLevel.gameObject.SetActive(false);
						
						// Removing an existing key first means a repeated SetControl replaces the
						// stale slot. SortedDictionary.Add would throw on a duplicate key.
						if(_rewardUnitInfoList.ContainsKey(i))
						{
							_rewardUnitInfoList.Remove(i);
						}
						_rewardUnitInfoList.Add(i, info);
					}
				}
			}
		}
		
		Transform trans2 = NkUtil.GetChildNoRecursive(UIObject.transform, "Title");
		if(null != trans2)
		{
			BindControl(trans2, ref _labelQuestGroup, "20Label_Group2Category");
			BindControl(trans2, ref _labelQuestTitle, "20Label_Group2");
		}
		BindControl(UIObject.transform, ref _buttonBattleStart, "BattleStartButton");
		BindControl(_buttonBattleStart.transform, ref _labelBattleStart, "Label_BattleStart");
		Transform trans3 = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(trans3, ref _buttonClose, "CloseButton");
		
		BindEvent(_buttonBattleStart, OnClickBattleStart);
		BindEvent(_buttonClose, OnClickQuestBattleStartClose);
	}
	public override void						Update()					{}
	public override void						Open()
	{
		base.Open();
		
		// The selected quest id is split into package, group and quest kinds for the lookup. If no
		// quest matches, every label keeps its old text.
		string questId = NrTSingleton<QuestManager>.Instance.SelectedQuest;
		byte pk = QuestManager.ParseQuestPackageKind(questId);
		byte gk = QuestManager.ParseQuestGroupKind(questId);
		short qk = QuestManager.ParseQuestKind(questId);
		
		Quest.Quest currentQuest = NrTSingleton<QuestManager>.Instance.GetQuest(pk, gk, qk);
		if (currentQuest == null) return;

		string title = currentQuest.GetTitle();
		_labelQuestTitle.text = title;
		
		string questPack = ValtaNix.NTextManager.Instance.GetText("System", 96);//대분류
		
		string Group = string.Empty;
		// Fills the "param" slot with the package kind and "param1" with _groupIndex plus 1, so a
		// stored index of 0 shows as 1.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Group, questPack, "param", pk.ToString(),
		                                                "param1", (_groupIndex + 1).ToString());
		_labelQuestGroup.text = Group;

		_labelBattleStart.text = ValtaNix.NTextManager.Instance.GetText("Interface", 547);//전투개시
		
		// Remaining rice is the reward minus what was taken, floored at zero. A reward of 500 with
		// 700 taken gives -200, which shows as 0.
		int rice = currentQuest.RewardRice - currentQuest.TakeRice;
		rice = (rice >= 0) ? rice : 0;
		int cash = 0;
		// Cash is summed only for an incomplete quest, parsing each cash reward's Param1 as an
		// integer: rewards of 100 and 50 show as 150. A completed quest shows 0.
		if (currentQuest.IsComplete() == false)
		{
			Quest.QuestReward[] cashReward = currentQuest.FindReward(Quest.QuestReward.QUESTREWARD.CASH);
			foreach (Quest.QuestReward tCashReward in cashReward)
			{
				cash += int.Parse(tCashReward.Param1);
			}
		}
		// N0 adds group separators (1500 becomes "1,500"), and "[-]" ends an NGUI colour tag.
		_labelRice.text = string.Format("{0:N0}[-]", rice);
		_labelCash.text = string.Format("{0:N0}[-]", cash);
		
		Quest.QuestReward[] unitRewardList = currentQuest.FindReward(Quest.QuestReward.QUESTREWARD.UNIT);
		Quest.QuestReward[] itemRewards = currentQuest.FindReward(Quest.QuestReward.QUESTREWARD.ITEM);
		// The reward area is shown only when there are unit or item rewards and the quest is not
		// complete. Every other case falls through to the two hides at the end.
		if(0< unitRewardList.Length ||0<itemRewards.Length)
		{
			if (currentQuest.IsComplete() == false)
			{
				int iCount = 1;
				foreach (Quest.QuestReward tUnitReward in unitRewardList)
				{
					// iCount starts at 1 and the loop stops once it passes MAX_CONTENT. With
					// MAX_CONTENT 3, at most three rewards fill slots 1 to 3; units are placed
					// first, then items.
					if(iCount >MAX_CONTENT)
					{
						break;
					}
					
					// Param1 is the unit code, which names the face sprite, and Param2 is shown as
					// the count text.
					string imageName = string.Format("Pot_{0}_attackMain", tUnitReward.Param1);
					string unitCount = tUnitReward.Param2;

					if(_rewardUnitInfoList.ContainsKey(iCount))
					{
						_rewardUnitInfoList[iCount]._spriteRewardUnitFace.spriteName = imageName;
						_rewardUnitInfoList[iCount]._labelRewardUnitCnt.text = unitCount;
						// The unit is looked up as an NPC type. Its Space value fills the
						// population label, which is hidden for heroes. If no entry is found, the
						// label keeps its previous state.
						int kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(tUnitReward.Param1,
						                                                                         BaseTable.NrUnitInfoType.NPC);
						BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.NPC);
						if(null != unitInfo)
						{
							_rewardUnitInfoList[iCount]._labelRewardUnitPopulation.text = string.Format("{0:N0}", unitInfo.Space);
							_rewardUnitInfoList[iCount]._labelRewardUnitPopulation.gameObject.SetActive(
							    !(unitInfo.Type == BaseTable.NrUnitInfo.eType.HERO));
						}
						_rewardUnitInfoList[iCount]._go.SetActive(true);
					}
					iCount ++;
				}

				foreach (Quest.QuestReward tItemReward in itemRewards)
				{
					if(iCount >MAX_CONTENT)
					{
						break;
					}

					// An item missing from the item table is skipped before iCount advances, so it
					// does not use up a slot.
					int kind = NrTSingleton<BaseTable.TableItem>.Instance.FindKindByCode(tItemReward.Param1);
					BaseTable.NrItemInfo iteminfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind);
					if(null == iteminfo)
					{
						continue;
					}

					string imageName = iteminfo.ITEM_IMAGE.ToLower();
					string unitCount = tItemReward.Param2;
					
					if(_rewardUnitInfoList.ContainsKey(iCount))
					{
						_rewardUnitInfoList[iCount]._spriteRewardUnitFace.spriteName = imageName;
						_rewardUnitInfoList[iCount]._labelRewardUnitCnt.text = unitCount;
						_rewardUnitInfoList[iCount]._labelRewardUnitPopulation.gameObject.SetActive(false);
						_rewardUnitInfoList[iCount]._go.SetActive(true);
					}
					iCount ++;
				}

				// Hides the slots that were not filled. For example, one unit and one item leave
				// iCount at 3, so slot 3 is hidden.
				for (int i = iCount; i <=MAX_CONTENT; i++)
				{
					if(_rewardUnitInfoList.ContainsKey(i))
					{
						_rewardUnitInfoList[i]._go.SetActive(false);
					}
				}

				_labelRewardUnitTitle.gameObject.SetActive(true);
				_goRewardUnitControl.gameObject.SetActive(true);
				// Returning here skips the hiding at the end of the method.
				return;
			}
		}

		_labelRewardUnitTitle.gameObject.SetActive(false);
		_goRewardUnitControl.gameObject.SetActive(false);
	}
	public override void						Close()						{ base.Close(); }
	public override void						Hide()						{ base.Hide(); }
	public override void						Show()						{ base.Show(); }

	/// <summary>
	/// Input that is not a number leaves everything unchanged. The same applies when no quest is
	/// selected, in which case _groupIndex is not stored either. Open later rewrites the group
	/// label in its own format, using the stored index.
	/// </summary>
	public void									SetGroupIndex(string strGroupIndex)
	{
		int groupIndex = 0;
		bool result = int.TryParse(strGroupIndex, out groupIndex);
		if(!result)
		{
			return ;
		}

		string questId = NrTSingleton<QuestManager>.Instance.SelectedQuest;
		byte pk = QuestManager.ParseQuestPackageKind(questId);
		byte gk = QuestManager.ParseQuestGroupKind(questId);
		short qk = QuestManager.ParseQuestKind(questId);
		
		Quest.Quest currentQuest = NrTSingleton<QuestManager>.Instance.GetQuest(pk, gk, qk);
		if (currentQuest == null) return;
		
		string Group = string.Empty;
		string userGroup = ValtaNix.NTextManager.Instance.GetText("Interface", "1671", string.Empty);//group
		// Shows the index plus 1, so the string "0" displays as group 1.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Group, userGroup, "param", (groupIndex+1).ToString());
		_labelQuestGroup.text = Group;

		_groupIndex = groupIndex;
	}

	/// <summary>
	/// Starts the quest named by QuestManager's Select kinds, passing the kinds read back from the
	/// quest that was found.
	/// </summary>
	void 										OnClickBattleStart()
	{
		Quest.Quest currentQuest = NrTSingleton<QuestManager>.Instance.GetQuest(
			NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind,
			NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind,
			NrTSingleton<QuestManager>.Instance.SelectQuestKind);

		NrTSingleton<QuestManager>.Instance.StratQuest(currentQuest.PackageKind, currentQuest.GroupKind, currentQuest.Kind);
	}
	/// <summary>
	/// Sends a cooldown-complete request for the currently selected package, group and quest kinds.
	/// </summary>
	void										on_quest_cooltime_complete_yes(string userdata)
	{
		//	ment 대기시간 해제 응답 처리
		GS_QUEST_COOLTIME_COMPLETE_REQ SendPacket = new GS_QUEST_COOLTIME_COMPLETE_REQ();
		SendPacket.QuestPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		SendPacket.QuestGroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
		SendPacket.QuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
		
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_COOLTIME_COMPLETE_REQ, SendPacket);
	}
	/// <summary>
	/// Closes this form through the form manager rather than calling Close directly.
	/// </summary>
	void										OnClickQuestBattleStartClose()
	{
		UIFormManager.Instance.CloseUIForm<QuestSelectBattleStartDlg>(string.Empty);
	}

	private UILabel								_labelRice;
	private UILabel								_labelCash;
	private UILabel								_labelRewardUnitTitle;

	private	UIGrid								_gridQuestRewardUnit;
	private	UILabel								_labelQuestGroup;
	private	UILabel								_labelQuestTitle;

	private GameObject							_goRewardUnitControl;
	private UIButtonEx							_buttonBattleStart;
	private UILabel								_labelBattleStart;
	private UIButton							_buttonClose;

	private const string UI_NAME = "QuestSelect_BattleStart_New";
	private const string UI_CONTENT_NAME = "QuestRewardUnit";

	private int 								_groupIndex = 0;
	/// <summary>
	/// Sets both how many slots SetControl creates and how many rewards Open can place.
	/// </summary>
	private int									MAX_CONTENT = 3;
	
	/// <summary>
	/// Holds the controls of one reward slot, as bound in SetControl.
	/// </summary>
	public class RewardUnitInfo
	{
		public GameObject _go;
		public UILabel _labelRewardUnitCnt;
		public UISprite _spriteRewardUnitFace;
		public UILabel _labelRewardUnitLevel;
		public UILabel _labelRewardUnitPopulation;
	}
	/// <summary>
	/// Maps slot numbers 1 to MAX_CONTENT to their controls. Open looks up these keys in slot
	/// order.
	/// </summary>
	private SortedDictionary<int, RewardUnitInfo> _rewardUnitInfoList = new SortedDictionary<int, RewardUnitInfo>();
}
