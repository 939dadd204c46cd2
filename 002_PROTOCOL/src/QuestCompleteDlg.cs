/*
 * Builds and fills a quest-result panel. SetControl looks up the contents, gem and title nodes,
 * clears the reward grid and creates four reward slots from the QuestRewardUnit prefab, keeping
 * their widgets in a dictionary keyed 1 to 4. SetUI must run after SetControl. It switches between
 * the success and fail titles, shows the gem amount and fills the slots from rewardData in order,
 * then ShowContent makes the contents visible. Which unit table rows supply the portraits depends
 * on the current battle type.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestCompleteDlg : UIForm
{
	private const string UI_NAME = "QuestComplete_New2";
	private const float DELAY = 0.3f;
	private const float DURATION3 = 0.4f;
	private const float DURATION2 = 0.3f;


	private const string CONTENT_NAME_REWARD_UNIT = "QuestRewardUnit";
	private const int MAX_REWARD_UNIT = 4;



	/// <summary>
	/// Holds the widgets of one created reward slot, so SetUI can fill the slot without searching
	/// the hierarchy again.
	/// </summary>
	public class RewardUnitCtrl
	{
		public GameObject _goRewardUnit = null;
		public UILabel _labelCount = null;
		public UILabel _labelLevel = null;
		public UISprite _spriteFace = null;
	}

	Transform	_transContents = null;

	Transform	_transJade = null;
	UILabel		_labelJade = null;

	UILabel		_labelFail = null;
	UILabel		_labelSuccess = null;

	Transform	_transRewardUnit = null;
	UIGrid		_gridRewardUnit = null;

	Transform	_transScrollBg = null;

	/// <summary>
	/// Slot controls keyed 1 to MAX_REWARD_UNIT in creation order. The ContainsKey guard keeps the
	/// first control stored for a key and drops any later one.
	/// </summary>
	Dictionary<int, RewardUnitCtrl> _rewardUnitCtrlList = new Dictionary<int, RewardUnitCtrl>();


	public override void BindUIControls()
	{
		
	}

	public override void BindUIEvents()
	{
		
	}
	public override void Init()
	{
	}
	public override void SetControl()
	{
		// 컨텐츠	
		_transContents = NkUtil.GetChildNoRecursive( UIObject.transform, "Contetnts" );


		// 젬
		_transJade = NkUtil.GetChildNoRecursive( _transContents, "Jade" );
		BindControl<UILabel>(_transJade, ref _labelJade, "Label_Jade");

		BindControl<UILabel>(_transContents, ref _labelFail, "LabelTitle_Fail");
		BindControl<UILabel>(_transContents, ref _labelSuccess, "LabelTitle_Success");


		// 내용
		_transRewardUnit = NkUtil.GetChildNoRecursive( _transContents, "QuestRewardUnitControl" );
		BindControl<UIGrid>(_transRewardUnit, ref _gridRewardUnit, "QuestRewardUnitGrid");


		// 배경
		_transScrollBg = NkUtil.GetChildNoRecursive( UIObject.transform, "Sprite_ScrollBg" );


		// 임시 삭제
		for ( int i = 0 ; i < _gridRewardUnit.transform.childCount ; ++i )
		{
			Transform ti = _gridRewardUnit.transform.GetChild( i );
			if ( null == ti )
				continue;

			// Object.Destroy only takes effect at the end of the frame, so childCount stays fixed
			// while this loop runs. SetActive(false) hides each old child at once.
			ti.gameObject.SetActive(false);

			Object.Destroy( ti.gameObject );
		}


		// 보상
		string path = string.Format( "Interface/{0}", CONTENT_NAME_REWARD_UNIT );
		// If the prefab fails to load, no slots are created and the dictionary stays empty, so
		// SetUI then shows no rewards.
		Object o = Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if ( null == o )
			return;

		for ( int i = 1 ; i <= MAX_REWARD_UNIT ; ++i )
		{
			GameObject go = Object.Instantiate( o ) as GameObject;
			if ( null == go )
				continue;

			go.transform.parent = _gridRewardUnit.transform;

			Vector3 p = Vector3.zero;
			Vector3 s = new Vector3(1.0f, 1.0f, 0.0f);

			// Slots are laid out left to right by hand. With a cellWidth of 100, slots 1 to 4 sit
			// at x = 0, 100, 200 and 300.
			p.x = _gridRewardUnit.cellWidth * (i - 1);

			go.transform.localPosition	= p;
			go.transform.localScale		= s;

			// 이름 정리
			go.name = string.Format("{0}_{1:D2}", CONTENT_NAME_REWARD_UNIT, i);


			// 값 입력
			RewardUnitCtrl ctrl = new RewardUnitCtrl();
			ctrl._goRewardUnit	= go;
			BindControl<UILabel>(	go.transform, ref ctrl._labelCount,		"Label_count");	
			BindControl<UILabel>(	go.transform, ref ctrl._labelLevel,		"Label_Level");	
			BindControl<UISprite>(	go.transform, ref ctrl._spriteFace,		"Sprite_Face");	

			
			if ( false == _rewardUnitCtrlList.ContainsKey(i) )
				_rewardUnitCtrlList.Add(i, ctrl);
		}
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
	public override void Hide()
	{
		base.Hide();
	}
	public override void Show()
	{
		base.Show();

	}
	public bool IsShow()
	{
		if ( null == UIObject )
			return false;

		return UIObject.activeInHierarchy;
	}

	
	/// <summary>
	/// rewardData is read by consecutive keys starting at 0. Each slot, taken in the dictionary's
	/// enumeration order, gets the next key, and index only advances on a shown slot. With keys
	/// {0,1}, slots 1 and 2 show rewards and slots 3 and 4 are hidden. With keys {0,2}, key 1 is
	/// missing, so every slot after the first is hidden and key 2 is never shown.
	/// </summary>
	public void SetUI(bool isComplete, Dictionary<int,RewardData> rewardData, int cash)
	{
		_labelFail.gameObject.SetActive( isComplete == false );
		_labelSuccess.gameObject.SetActive( isComplete == true );

		// 젬
		_labelJade.text = string.Format("{0:N0}", cash);
		// The gem amount is shown with group separators, so 12345 reads as 12,345 under a culture
		// that uses commas. The gem row is hidden when cash is zero or negative.
		_transJade.gameObject.SetActive(0 < cash);



		// 보상		
		BaseTable.NrUnitInfoType unitType = BaseTable.NrUnitInfoType.TYPE_PVP_CHARACTER;

		// Chooses the row type for portrait lookups. TYPE_DUMMY_ATTACK uses
		// TYPE_NPC_AI_HUMAN_LEFT, and every other battle type uses TYPE_PVP_CHARACTER.
		switch ( BattleRoomViewer.BattleType )
		{
		case Simulator.SimBattleRoom.eBattleType.TYPE_DUMMY_START:
			unitType = BaseTable.NrUnitInfoType.TYPE_PVP_CHARACTER;
			break;
		case Simulator.SimBattleRoom.eBattleType.TYPE_DUMMY_ATTACK:
			unitType = BaseTable.NrUnitInfoType.TYPE_NPC_AI_HUMAN_LEFT;
			break;
		default:
			unitType = BaseTable.NrUnitInfoType.TYPE_PVP_CHARACTER;
			break;
		}
		

		int index = 0;

		foreach ( RewardUnitCtrl ctrl in _rewardUnitCtrlList.Values )
		{
			if ( null == ctrl )
				continue;

			if ( false == rewardData.ContainsKey(index) )
			{
				ctrl._goRewardUnit.SetActive( false );
				continue;
			}

			ctrl._goRewardUnit.SetActive( true );





			if ( RewardData.RewardType.Unit == rewardData[index]._Type )
			{
				ctrl._labelCount.text = string.Format("{0:N0}", rewardData[index]._Count);

				int lv = NrTSingleton<CTerritory>.Instance.GetUnitLevel(rewardData[index]._Kind);
				ctrl._labelLevel.text = string.Format("Lv.{0:N0}", lv);
				ctrl._labelLevel.gameObject.SetActive(true);


				// 이미지
				BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(rewardData[index]._Kind, unitType);
				// When no table row is found, here or in the item branch, the face sprite keeps
				// whatever name it had before.
				if ( null != unitInfo )
				{				
					string imageName = string.Format("Pot_{0}_attackMain", unitInfo.Code);
					ctrl._spriteFace.spriteName = imageName;
				}
			}
			else
			{
				// 비유닛데이터는 [Count] ## 200 형태로 표시
				ctrl._labelCount.text = string.Format("{0:N0}", rewardData[index]._Count);
				// Non-unit rewards hide the level label; the unit branch re-enables it for a
				// later unit reward in the same slot.
				ctrl._labelLevel.gameObject.SetActive(false);
	
				BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(rewardData[index]._Kind);
				if ( null != itemInfo )
				{
					ctrl._spriteFace.spriteName = itemInfo.ITEM_IMAGE;
				}
			}
				
			index++;
		}




		ShowContent();
	}

	private void ShowContent()
	{
		_transContents.gameObject.SetActive(true);

		// Removes any TweenScale on the contents immediately, so a scale tween left on that node
		// does not play on it.
		TweenScale ts = _transContents.GetComponent<TweenScale>();
		if ( null != ts )
			Object.DestroyImmediate(ts);

	}
}
