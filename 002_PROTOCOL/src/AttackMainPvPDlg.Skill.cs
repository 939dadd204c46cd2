/*
 * Drives the general unit's skill controls on the PvP battle screen: the skill button and its info
 * popup, a press-and-hold tooltip, and the drag-to-aim flow that casts the skill.
 * OnClickSkillButton records the caster and the start point, then InitUseType scales the indicator
 * objects and picks one UpdateUnitUseMagic_* method as the per-frame delegate. UpdateUseSKill runs
 * the cooldown fill and that delegate each frame. Each aiming method reads input through
 * UseMagicTouchCheck, draws indicators while the touch is held, casts through selObj.UseMagic on
 * release if isSkillUse was set, and then clears the delegate. A mission-complete effect and a
 * cheat request are also here.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;
using Simulator;
using BaseTable;
using ValtaNix;

public partial class AttackMainPvPDlg : UIForm {
    /// <summary>
    /// 숙제 완료 이펙트
    /// </summary>
    public void Show_mission_success_eff()
    {
        // The effect is placed from the reward button's world position, with x divided by 360 and
        // y scaled by 0.8; for example, a button at x 180 puts the effect at x 0.5.
        TopLeftCtrl ctrl = _topLeftCtrl;
        Transform quest_trans = ctrl.Trans_RewardGet_Button2;
        Vector3 effect_pos = quest_trans.position;
        effect_pos.x = effect_pos.x / 360f;
        effect_pos.y = effect_pos.y * 0.8f;

        string effectPath = "Prefabs/Effects/eff_ui_beginnerachievement";
        Object src = TsLoaderManager.Instance.Load_Object(effectPath, TsLoadRequest.LoadType.None);
        GameObject effect = Instantiate(src) as GameObject;

        // The sound plays even when the prefab fails to load or is not a GameObject, because it
        // comes before the null check.
        AudioManager.Instance.PlayUI(UIObject, "etc/ui_goal_complete", AudioManager.ePlayType.NONE);

        if (effect != null)
        {
            // Parenting to UIObject keeps the effect in the dialog's hierarchy, and DestroyObject
            // removes it after 2 seconds.
            effect.transform.parent = UIObject.transform;
            effect.transform.position = effect_pos;
            DestroyObject(effect, 2);
        }
    }

    /// <summary>
    /// Hides the guide label, its win object and its info label together.
    /// </summary>
    public void inactive_mission_text()
    {
        TopLeftCtrl ctrl = _topLeftCtrl;
        ctrl.Label_GuideCondition.gameObject.SetActive(false);
        ctrl.Gameobj_GuideCondition_WIN.SetActive(false);
        ctrl.Label_GuideConditionInfo.gameObject.SetActive(false);
    }

    private void ShowGuideInfo()
    {
        TopLeftCtrl ctrl = _topLeftCtrl;

        // activeInHierarchy is also false when a parent is inactive, so in that case the label is
        // set active even if its own flag was already on.
        bool val = ctrl.Label_GuideConditionInfo.gameObject.activeInHierarchy;
        ctrl.Label_GuideConditionInfo.gameObject.SetActive(!val);
    }

	/**
	@brief		치트 패킷을 서버로 보낸다.
	@param 		cheatSetKind		몇번 세트
	@param		cheatSetOptionIdx	세트의 옵션 인덱스
	*/
	void SendCheatPacket( int cheatSetKind, int cheatSetOptionIdx, int cheatInfoKind )
	{
		// Logged at error level on every call, before any check.
		Debug.LogError( "SendCheatPacket " + cheatSetKind + " " + cheatSetOptionIdx + " " + cheatInfoKind );

		// 클라에서 사용횟수를 측정해서 일부러 패킷을 서버로 보내지 않는 사람을 잡기 위해
		// 특정 옵션을 몇번 사용했는지 여기서도 한번 측정해서 서버로 보낸다.

		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer( NrTSingleton<CUser>.Instance.UID );
		// Without a BattlePlayer for the local UID, nothing is sent.
		if( player == null )
		{
			Debug.LogError( "CHEAT 해당 플레이어는 없습니다. " + NrTSingleton<CUser>.Instance.UID );
			return;
		}

		// 이 옵션에 대한 치트 사용횟수
		int useTime = 0;
		// An option index with no entry counts as zero uses.
		if( player.useCheatCount.ContainsKey( cheatSetOptionIdx ) == true )
		{
			useTime = player.useCheatCount[cheatSetOptionIdx];
		}

		// 이 치트가 허용하는 치트 사용횟수
		int cheatRepeatCount = SimBattleStage.battleRoom.battleCheat.GetCheatRepeatCount( cheatSetOptionIdx );
		// The test is strictly greater, so a count equal to the limit still sends; with a limit of
		// 3, a count of 3 is sent and a count of 4 is refused.
		if( useTime > cheatRepeatCount )
		{
			Debug.LogError( "CHEAT 사용 횟수를 넘었습니다. cnt:" + useTime + " limit:" + cheatRepeatCount + " kind:" + cheatSetKind + " option:" + cheatSetOptionIdx + " info:" + cheatInfoKind );
			return;
		}
				
		// The request carries the local UID, the current simulation frame, the three indices and
		// the client-side use count, so the server can compare that count with its own.
		PROTOCOL.GAME.GS_PVP_CHEAT_REQ req = new PROTOCOL.GAME.GS_PVP_CHEAT_REQ();
		req.TargetUid = NrTSingleton<CUser>.Instance.UID;
		req.FrameCnt = SimBattleStage.battleRoom.SimFrame;
		req.CheatSetKind = cheatSetKind;
		req.CheatSestOptionIdx = cheatSetOptionIdx;
		req.CheatInfoKind = cheatInfoKind;
		req.CheatUseCount = useTime;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CHEAT_REQ, req );
	}

	/// <summary>
	/// Each atlas is loaded only while its field is null, so repeated calls reuse it; if a load or
	/// GetComponent yields null, the field stays null and the next call tries again.
	/// </summary>
	void InitAtlasObj()
	{
		if (atlas_IconItemAtlas == null)
		{
			GameObject obj = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconItemAtlas", TsLoadRequest.LoadType.None);
			if(null != obj)
			{
				atlas_IconItemAtlas = obj.GetComponent<UIAtlas>();
			}
		}

		if (atlas_NewImageAtlasAttack == null)
		{
			GameObject obj = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
			if (null != obj)
			{
				atlas_NewImageAtlasAttack = obj.GetComponent<UIAtlas>();
			}
		}
	}

	/// <summary>
	/// Only drops the references; SetSkillUI reads these fields, so InitAtlasObj must run again
	/// before the skill UI is drawn.
	/// </summary>
	void ReleaseAtlasObj()
	{
		atlas_IconItemAtlas = null;
		atlas_NewImageAtlasAttack = null;
	}

	/**
	@brief		선택된 _obj에 대한  마법의 사용 여부를 확인하고 표시하는 기능
	@param[in]	unitObj			마법을 사용하려는 유닛.
	@remark		유닛의 클릭, 선택 이벤트가 발생할 때 호출이 될수있도록 처리함.
	*/
	public void ShowMagicUI(TBaseObj unitObj)
	{
		BottomLeftCtrl ctrl = _bottomLeftCtrl;

		// A null selection hides the skill button.
		if( unitObj == null )
		{
			ctrl.Gameobj_BtnSkill.SetActive(false);
			return;
		}
        // 매턴 구조 미션 완료 UnitTest (UnitTest에서 attack 하므로 지휘 불가처리를)
        if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.MAIN_QUEST_BATTLE && quest_recon_control == true && unitObj.kind == 15)
        {
            // In a main-quest battle with quest_recon_control set, units of kind 15 get no skill
            // button.
            ctrl.Gameobj_BtnSkill.SetActive(false);
            return;
        }

		Simulator.BattleUnit battleUnit = SimBattleStage.battleRoom.GetUnit( unitObj.ID );
		// For a dead unit, the method returns and the button keeps whatever state it had before.
		if ( GameDef.IsTargetDead(battleUnit) )
			return;
				
		BaseTable.NrMagicInfo magicInfo = battleUnit.GetUseMagicInfo();
		
		// 현재 유닛에 선택된 마법의 정보가 있는가?
		if( magicInfo != null )
		{
			// The button is shown only when the unit has a usable magic, and SetSkillUI then fills
			// its icon and name.
			ctrl.Gameobj_BtnSkill.SetActive(true);
			SetSkillUI( magicInfo, unitObj );


			// Kinds listed in SkillLimit keep the skill button but have the general-skill object
			// hidden.
			bool val = !SkillLimit.Contains(unitObj.kind);
			ctrl.Gameobj_GeneralSkill.SetActive(val);
		}
		else
		{
			ctrl.Gameobj_BtnSkill.SetActive(false);
		}
	}

	public void InvalidateMagicInfo( TBaseObj _obj )
	{
		// Only the current selection is refreshed. Unlike ShowMagicUI, there is no dead-unit
		// check, no kind-15 rule and no SkillLimit toggle.
		if( _obj == selObj )
		{
			BottomLeftCtrl ctrl = _bottomLeftCtrl;

			// 장군 UI가 비활성화 되어있을떄.
			if (ctrl.Gameobj_General == null)
			{
				Debug.LogError("GeneralUI is Null");
				return;
			}

			Simulator.BattleUnit battleUnit = SimBattleStage.battleRoom.GetUnit( _obj.ID );
			if ( battleUnit == null )
			{
				NDebug.LogError( "해당 유닛이 없습니다."+_obj.ID);
				return;
			}
				
			BaseTable.NrMagicInfo magicInfo = battleUnit.GetUseMagicInfo();
			// 현재 유닛에 선택된 마법의 정보가 있는가?
			if( magicInfo != null )
			{
				ctrl.Gameobj_BtnSkill.SetActive(true);
				SetSkillUI( magicInfo, _obj );
			}
			else
			{
				ctrl.Gameobj_BtnSkill.SetActive(false);
			}
		}
	}

	public void SetSkillUI(BaseTable.NrMagicInfo magicinfo, TBaseObj _obj)
	{
		BottomLeftCtrl ctrl = _bottomLeftCtrl;

		UILabel label = ctrl.Label_Skill;
		UISprite icon = ctrl.Sprite_Skill;

		// The "shuttle_GetOff" magic shows the icon of the first ridden vehicle that is
		// controllable and moves by air; a vehicle with Code 7 gets sprite "Pot_7_attackMain". If
		// no vehicle matches, the icon and label keep their previous values.
		if ( magicinfo.MAGIC_NAME == "shuttle_GetOff" )
		{
			Simulator.BattleUnit btlUnit = SimBattleStage.battleRoom.GetUnit(_obj.ID);
			if ( btlUnit != null )
			{
				for (int i = 0; i < btlUnit.vehicleRide.Count; ++i)
				{
					if (btlUnit.vehicleRide[i].Info.canControl > 0 && btlUnit.vehicleRide[i].moveType == BaseTable.NrUnitInfo.eMoveType.AIR)
					{
						icon.atlas = atlas_NewImageAtlasAttack;
						// The shared StringBuilder is cleared by setting its length to zero before
						// each use.
						m_sbTempString.Length = 0;
						icon.spriteName = m_sbTempString.AppendFormat("Pot_{0}_attackMain", btlUnit.vehicleRide[i].Info.Code).ToString(); 
						label.text = NTextManager.Instance.GetText(magicinfo.NAME_LANG_TYPE, magicinfo.NAME_LANG_IDX);

						break;
					}
				}
			}
		}
		else
		{
			// Every other magic uses the item atlas and takes the sprite name straight from
			// MAGIC_IMAGE.
			icon.atlas = atlas_IconItemAtlas;
			label.text = NTextManager.Instance.GetText(magicinfo.NAME_LANG_TYPE, magicinfo.NAME_LANG_IDX);
			icon.spriteName = magicinfo.MAGIC_IMAGE;
		}
	}

	void OnSelectMagicInfo(int _kind, bool isShow)
	{
		BottomLeftCtrl ctrl = _bottomLeftCtrl;

		// MoveCheck_SelectInfo runs before the repeat check, so it runs on every call, including
		// calls that change nothing else.
		MoveCheck_SelectInfo(ctrl);
		// 스킬 정보를 차지하는 이미지를 출력 중이여서 표시하지 않을때.
		if (m_nBeforeSelectKind == _kind && m_bIsAlreadyShow == isShow)
			return;

		// The kind and flag are stored before the selection checks below, so a repeat call with
		// the same arguments returns early even if an earlier call exited before filling the text.
		m_nBeforeSelectKind = _kind;
		m_bIsAlreadyShow = isShow;

		ctrl.GameObj_SelectedInfo.SetActive(isShow);
		
		// Hiding needs only the SetActive above; the text is filled only when showing.
		if (isShow == false)
			return;

		BaseTable.NrUnitInfo unitData = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);

		if (selObj == null)
			return;

		Simulator.BattleUnit battleUnit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
		if (battleUnit == null)
		{
			NDebug.LogError("해당 유닛이 없습니다." + selObj.ID);
			return;
		}
				
		BaseTable.NrMagicInfo magicInfo = battleUnit.GetUseMagicInfo();
		if (magicInfo == null)
			return;

		ctrl.Label_SelectedInfoTitle.text = NTextManager.Instance.GetText(magicInfo.NAME_LANG_TYPE, magicInfo.NAME_LANG_IDX);
		string tempstring = NTextManager.Instance.GetText(magicInfo.EXPLAIN_LANG_TYPE, magicInfo.EXPLAIN_LANG_IDX);
		string newString = string.Empty;
		// The number put into the description is CASTING_TIME plus MAGIC_TIME; for example, 1.5
		// and 8 give 9.5 in place of "param".
		float cooltime = magicInfo.CASTING_TIME + magicInfo.MAGIC_TIME;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref newString, tempstring, "param", cooltime);
		// The label gets the text with the parameter replaced by ReplaceParam.
		ctrl.Label_SelectedInfo.text = newString;
	}
	
	void UpgradeSkillInfo()
	{
		// Polled each update. After a press held for more than 1 second, the info is shown and
		// isPressShow is set, so the release handler closes it at once.
		if (IsPressMake == true && Mathf.Abs(IsPressStartTime - Time.realtimeSinceStartup) > 1.0f)
		{
			OnSelectMagicInfo(InfoKind, true);
			isPressShow = true;
		}
		else
		{
			isPressShow = false;
			if (IsReleaseMake == true)
			{
				// After a short tap, the info stays shown until 2 seconds have passed since
				// release and is then hidden once. For example, a release at 12.0 keeps it up
				// until just past 14.0.
				if (Mathf.Abs(IsReleaseStartTime - Time.realtimeSinceStartup) > 2.0f)
				{
					OnSelectMagicInfo(InfoKind, false);
					IsReleaseMake = false;
				}
				else
				{
					OnSelectMagicInfo(InfoKind, true);
				}
			}
		}
	}

	public void OnReleaseSkillInfo()
	{
		if (selObj == null)
			return;

		// Only general units have this press and release info.
		if (GameDef.IsGeneral(selObj.kind) == false)
			return;

		IsPressMake = false;
		IsPressStartTime = 0.0f;

		// A release before the 1-second hold threshold starts the 2-second display in
		// UpgradeSkillInfo. A release after it hides the popup immediately, if ActiveSelectInfo
		// reports it as shown.
		if( isPressShow == false )
		{
			IsReleaseMake = true;
			IsReleaseStartTime = Time.realtimeSinceStartup;
			InfoKind = selObj.kind;
		}
		else
		{
			if (ActiveSelectInfo())
			{
				OnSelectMagicInfo(InfoKind, false);
			}
		}
	}

	public void OnPressSkillInfo()
	{
		if (selObj == null)
			return;

		if (GameDef.IsGeneral(selObj.kind) == false)
			return;

		// Records the press time and cancels any pending release display, so UpgradeSkillInfo
		// measures the hold from now.
		InfoKind = selObj.kind;
		IsPressMake = true;
		IsReleaseMake = false;
		IsPressStartTime = Time.realtimeSinceStartup;
	}
	
	/**
	@brief		[Event Mothod] 선택된 유닛인 장군의 스킬 버튼이 눌렸을 시.
	@remark		유닛의 클릭, 선택 이벤트가 발생할 때 할수있도록 처리함.
				이와 비슷한 기능 함수 : InvalidateMagicInfo
	@see		InvalidateMagicInfo
	*/
	public void OnClickSkillButton()
	{
		cam = GlobalFunc.GetCamera();
		// Clicks are ignored while the camera has client control disabled.
		if (cam.DisableClientControl == true)
		{
			return;
		}
		// With several units selected, the unit comes from the pressed button's data and replaces
		// selObj.
		if (cam.GetCount_SelectGameObjList() > 1)
		{
			GameObject unitBtn = UIButtonEx.current.gameObject;
			UIButtonEx buttonEx = unitBtn.GetComponent<UIButtonEx>();
			if (buttonEx.data == null) return;
			Simulator.BattleUnit battleUnit = buttonEx.data as Simulator.BattleUnit;
			selObj = BattleRoomViewer.Instance.GetUnit(battleUnit.ID).get_obj();
		}

		if (selObj == null)
			return;

		float cooltime = BattleRoomViewer.Instance.GetUnit(selObj.ID).GetMagicCoolTime(0);

		// A positive value means the skill is still cooling down; -1 is also refused.
		if (cooltime > 0.0f || cooltime == -1.0f)
			return;

		// magicUseObj remembers the caster so its use effect can be turned off on release, even if
		// selObj changes.
		magicUseObj = selObj;
		Vector3 mousePoint = GlobalFunc.GetCamera().GetInputPoint();
		// magicStartPosition is the terrain point under the input at click time;
		// UseMagicTouchCheck measures touchdist from it.
		MainCameraController.PickMagicTerrain(mousePoint, out magicStartPosition);

		// The indicators and the delegate are set up before IsSkillButtonClick lets the delegate
		// act on the next update.
		InitUseType();

		IsSkillButtonClick = true;
	}

	void InitUseType()
	{
		if (selObj == null)
		{
			NDebug.LogError("선택된 유닛이 없습니다.");
			return;
		}

		BaseTable.NrUnitInfo unitData = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(selObj.kind, SimBattleStage.battleRoom.Type);

		Simulator.BattleUnit battleUnit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
		if (battleUnit == null)
		{
			NDebug.LogError("해당 유닛이 없습니다." + selObj.ID);
			return;
		}
				
		BaseTable.NrMagicInfo magicInfo = battleUnit.GetUseMagicInfo();
		// lastColor is reset to black each time aiming starts.
		lastColor = Color.black;
		switch (magicInfo.USETYPE)
		{
			// Scales are diameters, twice the table radius; for example, a TARGET_AREA of 3 scales
			// the circle to 6. A USETYPE not listed here leaves the delegate unchanged.
			case BaseTable.NrMagicInfo.eUseType.TARGET:
				UpdateUnitUseMagic = new USEMAGIC(UpdateUnitUseMagic_Circle);

				float mr_circle = magicInfo.TARGET_AREA * 2;
				magicCircle.transform.localScale = new Vector3(mr_circle, 1, mr_circle);

				float mr_range = magicInfo.MAGIC_RANGE * 2;
				magicRange.transform.localScale = new Vector3(mr_range, 1, mr_range);
				break;
			case BaseTable.NrMagicInfo.eUseType.STRAIGHT:
				UpdateUnitUseMagic = new USEMAGIC(UpdateUnitUseMagic_Straight);
				// The strip width is TARGET_AREA capped at 6. Its length is USETYPE_PARAM doubled,
				// parsed with the invariant culture so "4.5" always reads as 4.5 and gives 9.
				float width = (magicInfo.TARGET_AREA < 6) ? magicInfo.TARGET_AREA : 6;
				float distance = float.Parse(magicInfo.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture) * 2;
				magicStraight.transform.localScale = new Vector3(distance, 1, width);
				break;
			case BaseTable.NrMagicInfo.eUseType.STAND_CIRCLE:
				UpdateUnitUseMagic = new USEMAGIC(UpdateUnitUseMagic_StandCircle);

				float mr_StandCircle = magicInfo.TARGET_AREA * 2;
				magicCircle.transform.localScale = new Vector3(mr_StandCircle, 1, mr_StandCircle);
				break;
            case BaseTable.NrMagicInfo.eUseType.SECTOR:
				UpdateUnitUseMagic = new USEMAGIC(UpdateUnitUseMagic_Sector);

				// USETYPE_PARAM is read as an integer to pick the sector variant. magicSector_Sel
				// is set only in this case, which is why UseMagicTouchCheck checks it for null.
				magicSector_Sel = GetUseMagicSector(int.Parse(magicInfo.USETYPE_PARAM));
				if (magicSector_Sel == null)
				{
					Debug.LogError("해당 각도의 마법이 없습니다 " + magicInfo.USETYPE_PARAM);
					return;
				}

				// Unlike the other shapes, the sector scale is TARGET_AREA itself, not doubled.
				float mr_sector = magicInfo.TARGET_AREA;
				magicSector.transform.localScale = new Vector3(mr_sector, 1, mr_sector);
				break;

			case BaseTable.NrMagicInfo.eUseType.STAND:
				UpdateUnitUseMagic = new USEMAGIC(UpdateUnitUseMagic_Stand);
				
				float stand_TARGET_AREA = magicInfo.TARGET_AREA * 2;
				magicCircle.transform.localScale = new Vector3(stand_TARGET_AREA, 1, stand_TARGET_AREA);
				break;
			case BaseTable.NrMagicInfo.eUseType.HIGHLIGHT_TARGET:
				// Sized like TARGET, but it runs the snapping UpdateUnitUseMagic_Target delegate.
				UpdateUnitUseMagic = new USEMAGIC(UpdateUnitUseMagic_Target);

				float mr_TARGET_AREA = magicInfo.TARGET_AREA * 2;
				magicCircle.transform.localScale = new Vector3(magicInfo.TARGET_AREA * 2.0f, 1, magicInfo.TARGET_AREA * 2.0f);

				float mr_MAGIC_RANGE = magicInfo.MAGIC_RANGE * 2;
				magicRange.transform.localScale = new Vector3(mr_MAGIC_RANGE, 1, mr_MAGIC_RANGE);
				break;
		}
	}

	void UpdateUseSKill()
	{
		// Losing the selection ends any aiming in progress.
		if (selObj == null)
		{
			isSkillUse = false;
			IsSkillButtonClick = false;
			return;
		}
		// The cooldown fill is updated every frame, whether or not aiming is active.
		UpdateUnitMagicCoolTime();

		// The delegate is null once a cast has finished, so nothing runs until the next skill
		// click.
		if (UpdateUnitUseMagic != null)
			UpdateUnitUseMagic();
	}

	void UpdateUnitMagicCoolTime()
	{
		Simulator.BattleUnit bu = SimBattleStage.battleRoom.GetUnit(selObj.ID);
		
		if (bu == null)
			return;

		if (bu.magics == null)
			return;

		// Only the first magic's cooldown drives the fill; a missing or empty list leaves the fill
		// as it was.
		if (bu.magics.Count == 0 || bu.magics[0] == null )
			return;

		float fillAmount = bu.magics[0].GetMagicCoolTimePercent();
		_bottomLeftCtrl.fillsprite_generalSkill.fillAmount = fillAmount;
	}

	void UpdateUnitUseMagic_Sector()
	{
		if (IsSkillButtonClick == false)
			return;

		Vector3 sourcePos;
		Vector3 destPos;
		bool isTouch = false;
		if ( UseMagicTouchCheck(out sourcePos, out destPos, out isTouch) == false)
		{
			return;
		}

		// Flattening to the caster's height keeps the direction horizontal.
		destPos.y = sourcePos.y;

		if (isTouch == false)
		{
			IsSkillButtonClick = false;
			// A release without a completed drag, with isSkillUse false, ends aiming without
			// casting.
			if (isSkillUse == false)
				return;

			DisableMagicUseEffect(magicUseObj);

			InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", destPos, 0.6f);

			Simulator.BattleUnit battleUnit = SimBattleStage.battleRoom.GetUnit(selObj.ID);

			BaseTable.NrMagicInfo magicInfo = battleUnit.GetUseMagicInfo();
			if (magicInfo == null)
			{
				Debug.LogError("magicInfo is null");
				return;
			}

			// The cast point is TARGET_AREA units from the caster toward the touch. A caster at
			// the origin and a touch at (3,0,4) give direction (0.6,0,0.8); with TARGET_AREA 10
			// the point is (6,0,8).
			destPos = (destPos - sourcePos).normalized * magicInfo.TARGET_AREA + sourcePos;
			selObj.UseMagic(0, destPos.x, destPos.z);

			touchdist = 0;

			// Clearing the delegate ends aiming until the next skill click sets a new one.
			UpdateUnitUseMagic = null;
			return;
		}

		// While held, the sector is placed on the caster and turned toward the touch point.
		magicSector.SetActive(true);
		magicSector_Sel.SetActive(true);

		magicSector.transform.position = sourcePos;
		magicSector.transform.LookAt(destPos);

		isSkillUse = true;

	}

	/**
	@brief		[Event Mothod] 유닛에게 마법을 사용하는 기능을 수행하는 함수로서, "Normal_Target타입"의 인덱스를 가진 마법의 유닛을 컨트롤하는 함수
	@remark		유닛의 클릭, 선택 이벤트가 발생할 때 처리되는 함수
	*/
	void UpdateUnitUseMagic_Stand()
	{
		// Casts at the touch point itself, while the indicator circle stays centred on the caster.
		if (IsSkillButtonClick == false)
			return;

		Vector3 sourcePos;
		Vector3 destPos;
		bool isTouch = false;
		if (UseMagicTouchCheck(out sourcePos, out destPos, out isTouch) == false)
		{
			return;
		}

		destPos.y = sourcePos.y;

		if (isTouch == false)
		{
			IsSkillButtonClick = false;
			if (isSkillUse == false)
				return;

			DisableMagicUseEffect(magicUseObj);

			selObj.UseMagic(0, destPos.x, destPos.z);

			touchdist = 0;

			UpdateUnitUseMagic = null;
			return;
		}

		magicCircle.SetActive(true);
		magicCircle.transform.position = sourcePos;
		isSkillUse = true;
	}

    /// <summary>
    /// 손가락으로 드래그 선택 공격(선, 원)
    /// </summary>
    void UpdateUnitUseMagic_Target()
    {
        if (IsSkillButtonClick == false)
            return;

        Vector3 source_pos;
        Vector3 dest_pos;
        bool isTouch = false;
        bool enable = UseMagicTouchCheck(out source_pos, out dest_pos, out isTouch);
        if (enable == false)
            return;

        if (isTouch == true )
        {
            magicRange.SetActive(true);
            Vector3 mr_rpos = source_pos;
            magicRange.transform.position = mr_rpos;

            Color mr_color = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.STAND_RANGE, 3);
            Vector3 rot_pos = source_pos;

            // The range object's x scale is MAGIC_RANGE × 2, so this tests distance < MAGIC_RANGE.
            // With a range of 5 and a distance of 4, 8 < 10 turns the ring white; otherwise it
            // takes the table colour.
            if (NkUtil.Distance2DFromVec3(source_pos, dest_pos) * 2 < magicRange.transform.localScale.x )
            {
                // 캐릭터의 위치와 지정한 위치의 차이가 마법 범위 * 2 보다 적을 때
                mr_color = Color.white;
            }

            MagicRangeDye(mr_color);

            Simulator.BattleUnit battle_unit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
            BaseTable.NrMagicInfo magicInfo = battle_unit.GetUseMagicInfo();
            if (magicInfo == null)
            {
                Debug.LogError("magicInfo is null");
                return;
            }

            // near_distance2D starts at 3, so only units within 3 units of the touch can become
            // the target.
            List<Simulator.BattleUnit> findUnits = SimBattleStage.battleRoom.GetUnitInDivideDist(dest_pos, 3);

            Simulator.BattleUnit target_unit = null;
            float near_distance2D = 3.0f;
            for (int i = 0; i < findUnits.Count; ++i)
            {
                Simulator.BattleUnit checkUnit = findUnits[i];

                if (GameDef.IsNonTargetUnit(checkUnit.Kind) || GameDef.IsTargetDead(checkUnit) == true)
                    continue;

                // ENEMY keeps other teams, PARTY keeps units with the caster's UID, and ALLY keeps
                // the caster's team; other values apply no team filter.
                switch (magicInfo.TARGET_TEAM)
                {
                    case BaseTable.NrMagicInfo.eTargetType.ENEMY:
                        if (battle_unit.TeamID == checkUnit.TeamID)
                            continue;
                        break;
                    case BaseTable.NrMagicInfo.eTargetType.PARTY:
                        if (battle_unit.UID != checkUnit.UID)
                            continue;
                        break;
                    case BaseTable.NrMagicInfo.eTargetType.ALLY:
                        if (battle_unit.TeamID != checkUnit.TeamID)
                            continue;
                        break;
                }

                // The first four types are exclusions: a match breaks the loop and the unit is
                // skipped. The last four only mark a match. A unit is kept when no exclusion hits
                // and at least one kind matches, so an empty list selects nothing. With
                // [SELECT_SELF, CAPTAIN], the caster is skipped and a general passes.
                BaseTable.NrMagicInfo.eSelectTargetType[] selectTargets = magicInfo.SELECT_TARGETTYPE;
                int selIdx = 0;
                bool isFind = false;
                for (selIdx = 0; selIdx < selectTargets.Length; selIdx++)
                {
                    if (selectTargets[selIdx] == BaseTable.NrMagicInfo.eSelectTargetType.SELECT_SELF)
                    {
                        if (checkUnit == battle_unit)
                            break;
                    }
                    else if (selectTargets[selIdx] == BaseTable.NrMagicInfo.eSelectTargetType.SELECT_MY_TROOPERS)
                    {
                        if (checkUnit != battle_unit)
                            break;
                    }
                    else if (selectTargets[selIdx] == BaseTable.NrMagicInfo.eSelectTargetType.SELECT_SAME_TROOPER)
                    {
                        if (checkUnit.Kind == battle_unit.Kind)
                            break;
                    }
                    else if (selectTargets[selIdx] == BaseTable.NrMagicInfo.eSelectTargetType.SELECT_EXCLUDE)
                    {
                        // SELECT_EXCLUDE rejects the unit when its Kind appears in
                        // SELECT_EXCLUDE_TARGET.
                        int exidx = 0;
                        for (exidx = 0; exidx < magicInfo.SELECT_EXCLUDE_TARGET.Count; exidx++)
                        {
                            if (checkUnit.Kind == magicInfo.SELECT_EXCLUDE_TARGET[exidx])
                                break;
                        }
                        if (exidx < magicInfo.SELECT_EXCLUDE_TARGET.Count)
                            break;
                    }
                    else if (selectTargets[selIdx] == BaseTable.NrMagicInfo.eSelectTargetType.OCCUPATION_POINT)
                    {
                        if (checkUnit.UnitType == GameDef.eUnitType.UT_OCCUPATION)
                            isFind = true;
                    }
                    else if (selectTargets[selIdx] == BaseTable.NrMagicInfo.eSelectTargetType.BUILDING)
                    {
                        if (checkUnit.UnitType == GameDef.eUnitType.Building)
                            isFind = true;
                    }
                    else if (selectTargets[selIdx] == BaseTable.NrMagicInfo.eSelectTargetType.CAPTAIN)
                    {
                        if (checkUnit.UnitType == GameDef.eUnitType.General)
                            isFind = true;
                    }
                    else if (selectTargets[selIdx] == BaseTable.NrMagicInfo.eSelectTargetType.CORE)
                    {
                        if (checkUnit.UnitType == GameDef.eUnitType.UT_CORE)
                            isFind = true;
                    }
                }

                if (selIdx < selectTargets.Length || !isFind)
                    continue;

                // Of the units that pass, the one nearest to the touch in 2D wins.
                float area = NkUtil.Distance2DFromVec3(dest_pos, checkUnit.CenterPos);
                if (area < near_distance2D)
                {
                    near_distance2D = area;
                    target_unit = checkUnit;
                }
            }

            if (target_unit != null)
            {
                // The aim point snaps to the chosen unit's centre, so the line and circle show the
                // target.
                dest_pos = target_unit.CenterPos;
                useMagicTarget = target_unit;
            }
            else
            {
                useMagicTarget = null;
            }

            magicLine.SetActive(true);
            magicLine_Render.SetPosition(0, source_pos);
            magicLine_Render.SetPosition(1, dest_pos);

            magicCircle.SetActive(true);
            magicCircle.transform.position = dest_pos;
            magicCircle.transform.LookAt(dest_pos);

            isSkillUse = true;
        }
        else
        {
            IsSkillButtonClick = false;
            if (isSkillUse == false)
                return;

            DisableMagicUseEffect(magicUseObj);

            short target_id = -1;
            // Releasing with no unit under the aim ends aiming without casting.
            if (useMagicTarget != null)
            {
                target_id = useMagicTarget.ID;
                dest_pos = useMagicTarget.CenterPos;
                // The target's ID goes with the cast, so the magic is bound to that unit.
                selObj.UseMagic(0, dest_pos.x, dest_pos.z, target_id);

                InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", dest_pos, 0.6f);
            }

            touchdist = 0;

            UpdateUnitUseMagic = null;
            useMagicTarget = null;
        }
    }

	/// <summary>
	/// Works like the sector flow, but with the straight strip as the indicator; the cast point is
	/// TARGET_AREA along the drag direction.
	/// </summary>
	void UpdateUnitUseMagic_Straight()
	{
		if (IsSkillButtonClick == false)
			return;

		Vector3 sourcePos;
		Vector3 destPos;
		bool isTouch = false;
		if (UseMagicTouchCheck(out sourcePos, out destPos, out isTouch) == false)
		{
			return;
		}

		destPos.y = sourcePos.y;

		if (isTouch == false)
		{
			IsSkillButtonClick = false;
			if (isSkillUse == false)
				return;

			DisableMagicUseEffect(magicUseObj);

			InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", destPos, 0.6f);

			Simulator.BattleUnit battleUnit = SimBattleStage.battleRoom.GetUnit(selObj.ID);

			BaseTable.NrMagicInfo magicInfo = battleUnit.GetUseMagicInfo();
			if (magicInfo == null)
			{
				Debug.LogError("magicInfo is null");
				return;
			}

			destPos = (destPos - sourcePos).normalized * magicInfo.TARGET_AREA + sourcePos;
			selObj.UseMagic(0, destPos.x, destPos.z);

			touchdist = 0;

			UpdateUnitUseMagic = null;
			return;
		}

		magicStraight.SetActive(true);
		magicStraight.transform.position = sourcePos;
		magicStraight.transform.LookAt(destPos);

		isSkillUse = true;
	}

	/**
	@brief		[Event Mothod] 유닛에게 마법을 사용하는 기능을 수행하는 함수로서, 유닛과 수직한 위치에 "StandCircle지름MT거리"의 마법을 사용하는 함수
	@remark		유닛의 클릭, 선택 이벤트가 발생할 때 처리되는 함수
	*/
	void UpdateUnitUseMagic_StandCircle()
	{
		if (IsSkillButtonClick == false)
			return;

		Vector3 sourcePos;
		Vector3 destPos;
		bool isTouch = false;
		if (UseMagicTouchCheck(out sourcePos, out destPos, out isTouch) == false)
		{
			return;
		}

		destPos.y = sourcePos.y;

		BaseTable.NrUnitInfo unitData = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(selObj.kind, SimBattleStage.battleRoom.Type);

		Simulator.BattleUnit battleUnit = SimBattleStage.battleRoom.GetUnit(selObj.ID);
		if (battleUnit == null)
		{
			NDebug.LogError("해당 유닛이 없습니다." + selObj.ID);
			return;
		}

		BaseTable.NrMagicInfo magicInfo = battleUnit.GetUseMagicInfo();
		// The aim is locked to MAGIC_RANGE − 0.5 from the caster in the drag direction, so a range
		// of 4 puts the circle 3.5 units away. It is computed before the release check, so the
		// preview and the cast share it; a touch exactly on the caster gives a zero direction and
		// the caster's own position.
		destPos = (destPos - sourcePos).normalized * (magicInfo.MAGIC_RANGE - 0.5f) + sourcePos;
		if (isTouch == false)
		{
			IsSkillButtonClick = false;
			if (isSkillUse == false)
				return;

			DisableMagicUseEffect(magicUseObj);


			InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", destPos, 0.6f);

			selObj.UseMagic(0, destPos.x, destPos.z);

			touchdist = 0;

			UpdateUnitUseMagic = null;
			return;
		}

		magicCircle.SetActive(true);
		magicCircle.transform.position = destPos;
		magicCircle.transform.LookAt(destPos);

		isSkillUse = true;
	}

	/**
	@brief		[Event Mothod] 유닛에게 마법을 사용하는 기능을 수행하는 함수로서, "CIRCLE_GROUND 인덱스 -1 representpos"인 마법의 유닛을 컨트롤하는 함수
	@remark		유닛의 클릭, 선택 이벤트가 발생할 때 처리되는 함수
	*/
    void UpdateUnitUseMagic_Circle()
    {
        if (IsSkillButtonClick == false)
            return;

        Vector3 source_pos;
        Vector3 dest_pos;
        bool isTouch = false;
        if (UseMagicTouchCheck(out source_pos, out dest_pos, out isTouch) == false)
        {
            return;
        }

        // Unlike the other shapes, the height is not flattened, so the circle sits on the picked
        // terrain height.
        if (isTouch == true)
        {
            magicRange.SetActive(true);
            Vector3 mr_pos = source_pos;
            magicRange.transform.position = mr_pos;

            Color mr_color = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.STAND_RANGE, 3);
            if (NkUtil.Distance2DFromVec3(source_pos, dest_pos) * 2 < magicRange.transform.localScale.x)
            {
                mr_color = Color.white;
            }

            MagicRangeDye(mr_color);

            magicLine.SetActive(true);
            magicLine_Render.SetPosition(0, source_pos);
            magicLine_Render.SetPosition(1, dest_pos);

            magicCircle.SetActive(true);
            magicCircle.transform.position = dest_pos;
            magicCircle.transform.LookAt(dest_pos);

            isSkillUse = true;
        }
        else
        {
            IsSkillButtonClick = false;
            if (isSkillUse == false)
                return;

            DisableMagicUseEffect(magicUseObj);

            // Releasing over the minimap replaces the cast point with the world position under the
            // minimap touch and plays the minimap alarm. Otherwise the green grid effect marks the
            // ground.
            if (UICamera.hoveredObject == PvpMiniMap.Instance.UiMiniMap.gameObject)
            {
                Vector3 mini_touchpositon = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
                dest_pos.x = mini_touchpositon.x;
                dest_pos.z = mini_touchpositon.z;

                PvpMiniMap.Instance.ShowMinimapEffect( dest_pos, "eff_ui_PvpMinimap_alarm01", 1.0f);
            }
            else
            {
                InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", dest_pos, 0.6f);
            }

            selObj.UseMagic(0, dest_pos.x, dest_pos.z);

            touchdist = 0;

            UpdateUnitUseMagic = null;
        }
    }

	bool UseMagicTouchCheck(out Vector3 src, out Vector3 dest, out bool isTouch)
	{
		Vector3 mousePoint = GlobalFunc.GetCamera().GetInputPoint();

		Vector3 destPos;

		// The destination is the terrain point under the current input, while the source is the
		// caster's centre.
		MainCameraController.PickMagicTerrain(mousePoint, out destPos);

		src = selObj.CenterPos;
		dest = destPos;

		isTouch = false;
		touchdist = 0;
		// touchdist is the distance from the click-time start point to the current aim, and it is
		// refreshed on every call.
		touchdist = Vector3.Distance(magicStartPosition, dest);

		float inputY = 0;
		float inputX = 0;
		// A held left mouse button or any touch counts as held, and mouse coordinates take
		// priority over the first touch.
		if (Input.GetMouseButton(0) || 0 < Input.touchCount)
		{
			isTouch = true;
			inputY = (Input.GetMouseButton(0)) ? Input.mousePosition.y : Input.GetTouch(0).position.y;
			inputX = (Input.GetMouseButton(0)) ? Input.mousePosition.x : Input.GetTouch(0).position.x;
		}

		UIScrollView skillNumGrid = GetScrollView();
		UIPanel panel = skillNumGrid.GetComponent<UIPanel>();
		Vector2 bottomUIWH = Get_BottomUI_WH();

		// The camera's pass-UI state follows whether input is held.
		MainCameraController.Show_CameraPASSUI(isTouch);

		// Holding inside the bottom-left UI rectangle, with screen y below its height and x below
		// its width, cancels the preview: all indicators are hidden and isSkillUse is cleared. If
		// the finger is then lifted, the next frame reaches the caller's release branch with
		// isSkillUse false, so aiming ends without a cast.
		if ( (isTouch) && (bottomUIWH.y > inputY) && (inputX < bottomUIWH.x) )
		{
			magicRange.SetActive(false);

			magicSector.SetActive(false);
			if (magicSector_Sel != null)
			{
				magicSector_Sel.SetActive(false);
			}
			magicLine.SetActive(false);
			magicCircle.SetActive(false);
			magicStraight.SetActive(false);

			isSkillUse = false;

			return false;
		}

		return true;
	}
}
