/*
 * Mode selection screen that offers a territory mode and a PvP mode. Both buttons stay disabled
 * until the opening EPAnimation's end callback enables them and sets isEndOpenningAnim. A click
 * plays a sound, then after 0.3 s a named Invoke registers the matching move method as the
 * DPAnimation end callback. It then closes the form, either directly or after the intro movie,
 * which plays once per login ID. Pressing a button also sends a message to UIObject that spawns a
 * short-lived effect on a frame.
 */
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Teldetec.Framework.Stage;
using ValtaNix;
using PROTOCOL;
using UnityEngine;

public class SelectModeDlg : UIForm
{
	private UIButtonEx Btn_Territory;
	private UIButtonEx Btn_PVP;

	private UILabel Label_Territory;
	private UILabel Label_PVP;

	private Transform Trans_Territory;
	private Transform Trans_PVP;

	private UILabel Label_Territory_Title;
	private UILabel Label_PVP_Title;

	private Transform Trans_Frame_L;
	private Transform Trans_Frame_R;

	private UIButtonMessage Button_Frame_L;
	private UIButtonMessage Button_Frame_R;

	public bool isEndOpenningAnim;

	public override void BindUIControls()
	{
		Trans_Territory = NkUtil.GetChildNoRecursive(UIObject.transform, "Sprite_L");
		Trans_PVP = NkUtil.GetChildNoRecursive(UIObject.transform, "Sprite_R");

		BindControl<UIButtonEx>(UIObject.transform, ref Btn_Territory, "Sprite_L");
		BindControl<UIButtonEx>(UIObject.transform, ref Btn_PVP, "Sprite_R");

		// Both buttons remain off until EPEndCallBackFuntion re-enables them, so clicks are
		// ignored during the opening animation.
		Btn_Territory.isEnabled = false;
		Btn_PVP.isEnabled = false;

		BindControl<UILabel>(Btn_Territory.transform, ref Label_Territory_Title, "Label");
		BindControl<UILabel>(Btn_PVP.transform, ref Label_PVP_Title, "Label");

		BindControl<UILabel>(UIObject.transform, ref Label_Territory,  "Label_Guide1");
		BindControl<UILabel>(UIObject.transform, ref Label_PVP,  "Label_Guide2");

		// Frame_L comes from "Mode_PVP" and Frame_R from "Mode_Castle", so the PvP button
		// (Sprite_R) drives the L frame and the territory button (Sprite_L) drives the R frame.
		Transform trsAnim = UIObject.transform.FindChild("Mode_PVP");
		Trans_Frame_L = trsAnim.FindChild("SelectMode_FrameBg01");
		trsAnim = UIObject.transform.FindChild("Mode_Castle");
		Trans_Frame_R = trsAnim.FindChild("SelectMode_FrameBg02");
		
		// On press, each component sends its functionName to UIObject, which is how OnPressPVP and
		// OnPressTerritory are reached.
		Button_Frame_L = Btn_PVP.gameObject.AddComponent<UIButtonMessage>();
		Button_Frame_R = Btn_Territory.gameObject.AddComponent<UIButtonMessage>();
		
		Button_Frame_L.trigger = UIButtonMessage.Trigger.OnPress;
		Button_Frame_R.trigger = UIButtonMessage.Trigger.OnPress;
		
		Button_Frame_L.target = UIObject;
		Button_Frame_R.target = UIObject;
		
		Button_Frame_L.functionName = "OnPressPVP";
		Button_Frame_R.functionName = "OnPressTerritory";

		EPAnimation Anim = UIObject.GetComponent<EPAnimation>();
		if (Anim)
			Anim.SetEndCallback(EPEndCallBackFuntion);
	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_Territory, OnClickTerritory);
		BindEvent(Btn_PVP, OnClickPVP);
	}

	public override void Init()
	{
		Label_Territory_Title.text = NTextManager.Instance.GetText("PvP", "179");
		Label_PVP_Title.text = NTextManager.Instance.GetText("PvP", "180");

		Label_Territory.text = NTextManager.Instance.GetText("PvP", "177");
		Label_PVP.text = NTextManager.Instance.GetText("PvP", "178");
	}

	public override void Open()
	{
		base.Open();
		// The flag is reset on every open and becomes true again only through the end callback.
		isEndOpenningAnim = false;

		// SelectMode UI OPEN Sound PLAY
		PlayUISound(UIObject, eSoundType.ST_START, AudioManager.ePlayType.NONE);
	}

	public override void Close()
	{
		// SelectMode UI CLOSE SOUND PLAY
		PlayUISound(UIObject, eSoundType.ST_END, AudioManager.ePlayType.OVERLAP);

		base.Close();
	}
	private void Show_ButtonUI()
	{
		Trans_Territory.gameObject.SetActive(true);
		Trans_PVP.gameObject.SetActive(true);
	}

	/// <summary>
	/// Passing true enables the PvP button. A false set before the opening animation ends is
	/// overridden when EPEndCallBackFuntion re-enables both buttons.
	/// </summary>
	public void DisablePVPBtn(bool flag)
	{
		Btn_PVP.isEnabled = flag;
	}

	private void EPEndCallBackFuntion()
	{
		Btn_Territory.isEnabled = true;
		Btn_PVP.isEnabled = true;
		isEndOpenningAnim = true;
	}

	/// <summary>
	/// Outside the editor, returns true only on the first call for a given login ID on this device.
	/// The key is "INTRO_MOVIE_" followed by the login ID's hash code.
	/// </summary>
	public bool IntroMovieCheck()
	{
		if (TsPlatform.IsEditor == true)
			return false; 

		GameObject FreamWorkObj =  GameObject.Find("@MainFrameWork");
		MainFramework FreamWork = FreamWorkObj.GetComponent<MainFramework>();
		
		
		string KeyName = "INTRO_MOVIE_" + NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID().GetHashCode();
		
		// A missing key reads as the default 0, meaning the movie has not played. It is marked as
		// 1 straight away, so later calls return false.
		bool bMoviePlay = PlayerPrefs.GetInt(KeyName, 0) == 0 ? true : false;

		if(bMoviePlay)
			PlayerPrefs.SetInt(KeyName, 1);
		return bMoviePlay;
	}

	/// <summary>
	/// With no territory change pending, it sends scene position 1 and reserves TerritoryStage.
	/// Otherwise it reserves TerritoryEditStage in extend mode and sends no packet.
	/// </summary>
	private void move_territory()
	{
		if (NrTSingleton<CTerritory>.Instance.GetTerritoryChange() == false)
		{
			GS_MOVE_SCENE_POS_NFY request = new GS_MOVE_SCENE_POS_NFY();
			request.ScenePos = 1;
			request.IsFirstMove = true;
			SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MOVE_SCENE_POS_NFY,  request);
			
			StageSystem.ReserveMoveStage( new TerritoryStage() );
		}
		else
		{
			StageSystem.ReserveMoveStage( new TerritoryEditStage() );
			NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode = true;
		}
	}

	private void move_pvp()
	{
		GS_MOVE_SCENE_POS_NFY request = new GS_MOVE_SCENE_POS_NFY();
		// PvP reports scene position 2, where territory reports 1.
		request.ScenePos = 2;
		request.IsFirstMove = true;
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MOVE_SCENE_POS_NFY,  request);

		// The open-limit entry is parsed into package, group and kind. If that quest is not
		// complete, it is started instead of opening the PvP main UI.
		string questInfo = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum( 10002 );
		byte questPackageKind = QuestManager.ParseQuestPackageKind( questInfo );
		byte questGroupKind = QuestManager.ParseQuestGroupKind( questInfo );
		short questKind = QuestManager.ParseQuestKind( questInfo );
		
		if ( !NrTSingleton<QuestManager>.Instance.IsComplete( questPackageKind, questGroupKind, questKind ) )
		{
			NrTSingleton<QuestManager>.Instance.StratQuest( questPackageKind, questGroupKind, questKind );
		}
		else
		{
			// This branch runs only once the quest is complete. The main UI opens only if it is
			// found, but the remaining setup steps run regardless.
			PVP_MainUIDlg pvpMainUiDlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>( "PVP_MainUI6", "UI Root (2D)" );
			
			if( pvpMainUiDlg != null )
			{
				pvpMainUiDlg.Open();
			}

			NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();
			NrTSingleton<MailDetector>.Instance.checkNewMail();
			GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);

			// BGM Sound Change
			AudioManager.Instance.PlayBGMSet("pvp_battle_wait", false);

			// 구원 병사 조회
			NrTSingleton<MyInfoManager>.Instance.Send_GS_PVP_REINFORCEMENT_GET_REQ();
		}
	}

	private void OnClickPVP()
	{
		PlayUISound(Btn_PVP.gameObject, eSoundType.ST_CLICK, AudioManager.ePlayType.OVERLAP);
		// The method is invoked by name after 0.3 s, so the string must match the method's name
		// exactly.
		Invoke("InvokeClickPVP", 0.3f);
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("pvp_click");
		NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog("ENTER_SELECT_MODE_COMPLETE");
	}

	private void OnClickTerritory()
	{
		PlayUISound(Btn_Territory.gameObject, eSoundType.ST_CLICK, AudioManager.ePlayType.OVERLAP);
		Invoke("InvokeClickTerritory", 0.3f);
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("castle_click");
		NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog("ENTER_SELECT_MODE_COMPLETE");

	}

	private void InvokeClickPVP()
	{
		// move_pvp runs only as the DPAnimation end callback. Without that component, nothing here
		// moves to the PvP scene.
		DPAnimation Anim  = UIObject.GetComponent<DPAnimation>();
		if (Anim) 
			Anim.SetEndCallback(move_pvp);

		if (IntroMovieCheck() == true)
		{ 
			// Close is passed as the movie's completion callback, so closing, and with it the
			// move, waits until the movie ends.
			NrTSingleton<MoviePlayer>.Instance.PlayFromAsset("gt_intro.mp4", true, Close);
		}
		else
		{
		
			Close();
		}
	}

	private void InvokeClickTerritory()
	{
		// The same pattern as the PvP path applies: move_territory runs only through the
		// DPAnimation end callback.
		DPAnimation Anim  = UIObject.GetComponent<DPAnimation>();
		if (Anim) 
			Anim.SetEndCallback(move_territory);

		if (IntroMovieCheck() == true)
		{ 
			NrTSingleton<MoviePlayer>.Instance.PlayFromAsset("gt_intro.mp4", true, Close);
		}
		else
		{

			Close();
		}
	}

	//======================================================================================
	// SOUND Lib
	//======================================================================================
	enum eSoundType { ST_OPEN, ST_CLOSE, ST_START, ST_END, ST_CLICK, ST_MAX }
	/// <summary>
	/// ST_OPEN, ST_CLOSE and ST_MAX have no case, so they play nothing.
	/// </summary>
	private void PlayUISound(GameObject SoundTarget, eSoundType eType, AudioManager.ePlayType ePlayType)
	{
		switch (eType)
		{
			case eSoundType.ST_START:
				AudioManager.Instance.PlayUI(SoundTarget, "ETC/UI_SFX_MENU_MODE_START", ePlayType);
				break;
			case eSoundType.ST_END:
				AudioManager.Instance.PlayUI(SoundTarget, "ETC/UI_SFX_MENU_MODE_END", ePlayType);
				break;
			case eSoundType.ST_CLICK:
				AudioManager.Instance.PlayUI(SoundTarget, "ETC/UI_SFX_MENU_MODE_CLICK", ePlayType);
				break;
		}
	}

	private void OnPressPVP()
	{
		string res = "Prefabs/Effects/eff_ui_selectmode_button";
		// Both press handlers load the same effect prefab. Each press spawns a new copy.
		GameObject effect = TsLoaderManager.Instance.Load_Object(res, TsLoadRequest.LoadType.None);
		
		GameObject duplicate = (GameObject)GameObject.Instantiate(effect);
		// Parenting to the frame and zeroing localPosition centres the effect on that frame.
		duplicate.transform.parent = Trans_Frame_L;
		duplicate.transform.localPosition = Vector3.zero;

		// Each copy removes itself after 0.2 s, so repeated presses do not leave effects behind.
		GameObject.Destroy(duplicate, 0.2f);
	}

	/// <summary>
	/// Territory presses place the effect on Trans_Frame_R, which sits under "Mode_Castle".
	/// </summary>
	private void OnPressTerritory()
	{
		string res = "Prefabs/Effects/eff_ui_selectmode_button";
		GameObject effect = TsLoaderManager.Instance.Load_Object(res, TsLoadRequest.LoadType.None);
		
		GameObject duplicate = (GameObject)GameObject.Instantiate(effect);
		duplicate.transform.parent = Trans_Frame_R;
		duplicate.transform.localPosition = Vector3.zero;

		GameObject.Destroy(duplicate, 0.2f);
	}
}
