/*
 * Shows the palace upgrade result: which unlocks the new palace level brings, and a reward button.
 * SetControl binds the labels, up to eight icon slots and the reward button, and this must happen
 * before SetData. SetData reads the upgrade table row for the level, fills each slot, then hides
 * everything and starts a chain of steps: the title and level labels shrink in one after the other
 * through tween callbacks, then Update reveals icons at 100 ms intervals and finally shows a
 * pulsing reward button. Portrait textures loaded along the way are recorded and unloaded again in
 * Close.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ValtaNix;

public class PalaceUpgradeInfoDlg : UIForm
{
    //=========================================================================
    // Enum & Struct ( class ), Delegate
    //=========================================================================
    private class IconData
    {
        /// <summary>
        /// Root of the slot (Icon1 to Icon8). The whole slot is deactivated and reactivated during
        /// the reveal.
        /// </summary>
        public GameObject _goIcon;
        public UIButtonEx _buttonInfo;
        /// <summary>
        /// Both portrait fields are bound to the same child name. SetData activates both objects
        /// and enables only one component, so a building gets the texture and a unit gets the atlas
        /// sprite.
        /// </summary>
        public UITexture building_portrait = null;
        public UISprite unit_portrait = null;
        public UISprite _spriteNewIcon;
        public Transform _transAvailable;
        public UILabel _labelIncreaseBuildNum;        
        /// <summary>
        /// Set by SetData when the table row has data for this slot. Update and SetData use it to
        /// decide which slots take part in the reveal.
        /// </summary>
        public bool _isShow = false;
        /// <summary>
        /// Resting position taken at bind time. It is the end point of the slide-up tween, because
        /// PlayAnimationInfoData moves the live icon to y = -135 before tweening.
        /// </summary>
        public Vector3 _localPosition = Vector3.zero;
    }

    //=========================================================================
    // Constants
    //=========================================================================
    const string UI_NAME = "PalaceUpgradeInfo_New3";

    /// <summary>
    /// Slots are keyed 1 to MAX_CONTENTS, which matches the Icon1 to Icon8 child names and the
    /// table's innerData keys.
    /// </summary>
    const int MAX_CONTENTS = 8;
    /// <summary>
    /// Length in seconds of the title, level and icon tweens. The reward button uses its own 0.5 s
    /// pulse.
    /// </summary>
    const float DURATION = 0.3f;

    //=========================================================================
    // Member Variables
    //=========================================================================
    UILabel _labelTitle;    
    UILabel _labelLevel;
    UIButton _buttonRewardGet;
    UILabel _labelCost;
    UILabel _labelRewardGet;

    /// <summary>
    /// True when the palace has already levelled up. It decides the printed level, the reward text
    /// and whether closing reselects a building.
    /// </summary>
    bool _isLevelUp = false;
    /// <summary>
    /// Holds only the slots whose IconN child was found. A missing child leaves a gap in the keys,
    /// and Update's reveal stops at the first gap.
    /// </summary>
    private Dictionary<int, IconData> _iconData = new Dictionary<int, IconData>();

    /// <summary>
    /// Taken from the prefab's TweenPosition on an icon, the last one found that has a curve.
    /// Reused for every icon's slide, because those tweens are destroyed and rebuilt.
    /// </summary>
    AnimationCurve _infoDataAnimCurve;
    bool _isShowInfoData = false;
    /// <summary>
    /// Next slot key for Update to reveal. SetData resets it to 1, and it runs past MAX_CONTENTS to
    /// end the reveal.
    /// </summary>
    int _infoDataAnimIndex = 1;
    /// <summary>
    /// Time of the last reveal step. Update waits 100 ms from it before the next icon.
    /// </summary>
    DateTime _lastUpdateTime = DateTime.Now;        //프레임마다 연출하지 않기 위해

    //illustration
    private List<string> loaded_portrait_png = new List<string>();

    //=========================================================================
    // Instance
    //=========================================================================
    public PalaceUpgradeInfoDlg()
    {
    }

    //=========================================================================
    // Override Methods
    //=========================================================================
    public override void BindUIControls()
    {

    }

    public override void BindUIEvents()
    {

    }

    public override void Init()
    {
    }
    //=========================================================================
    // Methods
    //=========================================================================
    private void SetControlPalaceTitle()
    {
        if (null == UIObject)
            return;

        BindControl(UIObject.transform, ref _labelTitle, "Label_title");
    }

    private void SetControlPalaceLevel()
    {
        if (null == UIObject)
            return;

        BindControl(UIObject.transform, ref _labelLevel, "Label_level");
    }

    private void SetControlIconData()
    {
        if (null == UIObject)
            return;

        // The search stops silently if PrintIcon or Grid is absent, so _iconData stays empty and
        // the reveal later does nothing.
        Transform oPrintIconTrans = NkUtil.GetChildNoRecursive(UIObject.transform, "PrintIcon");
        if (null == oPrintIconTrans)
            return;

        Transform gridTrans = NkUtil.GetChildNoRecursive(oPrintIconTrans, "Grid");
        if (null == gridTrans)
            return;

        // The info buttons route clicks by method name to a MonoBehaviour on the scene object
        // UIEventUnitInfo. That object must exist when this runs, or GetComponent is called on
        // null.
        GameObject objDlg = GameObject.Find("UIEventUnitInfo");
        MonoBehaviour mono = objDlg.GetComponent<MonoBehaviour>();

        for (int i = 1; i <= MAX_CONTENTS; i++)
        {
            // Slots already bound are skipped, so a repeated SetControl does not add a second
            // click handler or a duplicate key.
            if (true == _iconData.ContainsKey(i))
                continue;

            string goName = string.Format("Icon{0}", i);
            Transform iconTrans = NkUtil.GetChildNoRecursive(gridTrans, goName);
            if (null == iconTrans)
                continue;

            IconData iconData = new IconData();
            iconData._goIcon = iconTrans.gameObject;
            iconData._localPosition = iconTrans.localPosition;
            BindControl(iconTrans, ref iconData._buttonInfo, "Button_Info");
			BindControl(iconTrans, ref iconData.building_portrait, "Sprite (Body_palace_01)");
			BindControl(iconTrans, ref iconData.unit_portrait, "Sprite (Body_palace_01)");
			BindControl(iconTrans, ref iconData._spriteNewIcon, "Sprite (Icon_new)");
            iconData._transAvailable = NkUtil.GetChildNoRecursive(iconTrans, "Available");
            if (null != iconData._transAvailable)
            {
                // This label sits under Available, so hiding Available in SetData also hides the
                // "+N" count.
                BindControl(iconData._transAvailable, ref iconData._labelIncreaseBuildNum, "Labe");
            }

            //TweenPosition 애니메이션 시킬때 쓰일 curve얻어옴
            TweenPosition tp = iconTrans.gameObject.GetComponent<TweenPosition>();
            if (null != tp)
            {
                AnimationCurve curve = tp.animationCurve;
                if (null != curve)
                {
                    // Overwritten by each later icon that has a curve, so the last such icon
                    // decides the curve for all.
                    _infoDataAnimCurve = curve;
                }
            }

            // The button's data, set in SetData, tells the handler which building, unit or system
            // the slot describes.
            iconData._buttonInfo.onClick.Add(new EventDelegate(mono, "OnClickUnitInfo"));
            _iconData.Add(i, iconData);
        }
    }

    private void SetControlReward()
    {
        if (null == UIObject)
            return;

        BindControl(UIObject.transform, ref _buttonRewardGet, "Button_RewardGet");
        BindControl(_buttonRewardGet.transform, ref _labelCost, "Label_Cost");
        BindControl(_buttonRewardGet.transform, ref _labelRewardGet, "Label");

        // Like the icon buttons, the reward click is sent by name to a MonoBehaviour on the scene
        // object UIEventPalaceUpgrade.
        GameObject objDlg = GameObject.Find("UIEventPalaceUpgrade");
        MonoBehaviour mono = objDlg.GetComponent<MonoBehaviour>();
        _buttonRewardGet.onClick.Add(new EventDelegate(mono, "OnClickRewardGet"));
    }

    /// <summary>
    /// Binds everything SetData and the animations use. SetData dereferences _labelCost,
    /// _labelTitle and the reward button without null checks.
    /// </summary>
    public override void SetControl()
    {
        SetControlPalaceTitle();
        SetControlPalaceLevel();
        SetControlIconData();
        SetControlReward();
    }

    /// <summary>
    /// Runs the staggered icon reveal that PlayAnimationInfoData turns on. Each pass moves at most
    /// one slot forward, and only when 100 ms have passed.
    /// </summary>
    public override void Update()
    {
        if (false == _isShowInfoData)
            return;

        //프레임 체크
        long thicks = (DateTime.Now.Ticks / 10000);
        long lastThicks = (_lastUpdateTime.Ticks / 10000);
        // Ticks / 10000 gives milliseconds. For example, last at 5000 ms and now at 5080 ms means
        // wait, while 5100 ms proceeds.
        if (thicks < (lastThicks + 100))
            return;

        // The first missing key ends the reveal. With all eight slots bound, index 9 is the stop,
        // and the reward button then appears.
        if (_iconData.ContainsKey(_infoDataAnimIndex) == false)
        {
            _isShowInfoData = false;
            PlayAnimationRewardButton();
            return;
        }

        // Slots with no data still use up a 100 ms step, but they stay hidden.
        if (_iconData[_infoDataAnimIndex]._isShow)
        {
            _iconData[_infoDataAnimIndex]._goIcon.SetActive(true);
        }
        
        _infoDataAnimIndex++;
        _lastUpdateTime = DateTime.Now;
    }

    public override void Open()
    {
		base.Open();

		// Plays the castle level-up sound each time the dialog opens, using the OVERLAP play type.
		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/castle_levelup_ui", true, AudioManager.ePlayType.OVERLAP);
    }

	public override void Close ()
	{
		base.Close ();

		// Unloads the portrait textures that SetData loaded for this showing.
		free_potrait_png ();
	}

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    /// <summary>
    /// Must follow SetControl. Fills every bound slot from the upgrade table and then starts the
    /// title, level, icons and button sequence from scratch.
    /// </summary>
    public void SetData(bool isLevelUp)
    {
        _isLevelUp = isLevelUp;
        _infoDataAnimIndex = 1;
        _isShowInfoData = false;

        int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
        // Before the level-up the dialog previews the next level. For example, at palace level 4,
        // false shows level 5 and true shows level 4.
        int printLevel = _isLevelUp ? palaceLevel : palaceLevel + 1;

        if (null != _labelLevel)
            _labelLevel.text = string.Format("레벨 {0:N0}[-]의 궁궐이 되었습니다!", printLevel);

        // With no table row for the level the method returns before the sequence starts, and the
        // hidden state from any earlier run stays as it was.
        NrPalaceUpgradeData data = NrTSingleton<TablePalaceUpgradeInfo>.Instance.Get(printLevel);
        if (null == data)
            return;

        for (int i = 1; i <= MAX_CONTENTS; i++)
        {
            if (false == _iconData.ContainsKey(i))
                continue;

            // A slot is shown only when the row's innerData has the same key.
            if (true == data.innerData.ContainsKey(i))
            {
                _iconData[i]._isShow = true;
                if (null != _iconData[i]._goIcon)
                    _iconData[i]._goIcon.gameObject.SetActive(true);

                if (null != _iconData[i]._buttonInfo)
                {
                    _iconData[i]._buttonInfo.gameObject.SetActive(true);
                    if (0 <= data.innerData[i].BuildingUnitKind)
                    {
                        _iconData[i]._buttonInfo.data = data.innerData[i].BuildingUnitKind;
                    }

                    // When both are set, SystemKind overwrites the unit kind, so the button
                    // carries the string.
                    if (false == String.IsNullOrEmpty(data.innerData[i].SystemKind))
                    {
                        _iconData[i]._buttonInfo.data = data.innerData[i].SystemKind;
                    }
                }

                // A portrait is drawn when the entry names a unit kind (zero or above) or a system
                // kind. Otherwise both portrait objects are hidden.
                if (0 <= data.innerData[i].BuildingUnitKind || false == String.IsNullOrEmpty(data.innerData[i].SystemKind))
                {
                    bool isBuilding = false;
                    string spriteName = string.Empty;

                    // System kinds are drawn as building textures. Only "EXPAND" has a file name
                    // mapped here.
                    if (false == string.IsNullOrEmpty(data.innerData[i].SystemKind))
                    {
                        isBuilding = true;
                        if (data.innerData[i].SystemKind == "EXPAND")
                            spriteName = "icon_expand.png";
                    }
                    else
                    {
                        // The unit table decides building versus unit. Buildings use their level 1
                        // art, whatever the palace level.
                        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data.innerData[i].BuildingUnitKind, BaseTable.NrUnitInfoType.SIEGE);
                        isBuilding = ((int)GameDef.eUnitType.Building == unitInfo.Type);
                        if (isBuilding)
                        {
                            int buildingLevel = 1;
                            BaseTable.NrBuildingInfo buildInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(data.innerData[i].BuildingUnitKind, buildingLevel, BaseTable.NrBuildingInfoType.SIEGE);
                            // For example, Code "gate" and IMG_NUM 3 give "body_gate_03.png" under
                            // BodyPortraits.
                            spriteName = string.Format("body_{0}_{1:D2}.png", buildInfo.Code, buildInfo.IMG_NUM);
                        }
                        else
                        {
                            // Units are drawn from the attack atlas. The atlas is assigned to the
                            // sprite before the sprite name, so the name resolves in that atlas.
                            GameObject goAtlas = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
                            UIAtlas atlas = goAtlas.GetComponent<UIAtlas>();
                            _iconData[i].unit_portrait.atlas = atlas;
                            spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());
                        }
                    }             
                    _iconData[i].unit_portrait.gameObject.SetActive(true);
                    _iconData[i].building_portrait.gameObject.SetActive(true);

                    // This enables the sprite only for non-buildings and the texture only for
                    // buildings.
                    _iconData[i].unit_portrait.enabled = (0 == (isBuilding == true ? 1 : 0));
                    _iconData[i].building_portrait.enabled = (1 == (isBuilding == true ? 1 : 0));

					if (isBuilding) {
						// The loaded texture is recorded by load_portrait_png, so Close can unload
						// it.
						_iconData [i].building_portrait.mainTexture = load_portrait_png (spriteName);
					} else {
						_iconData [i].unit_portrait.spriteName = spriteName;
					}
                }
                else
                {
                    _iconData[i].unit_portrait.gameObject.SetActive(false);
                    _iconData[i].building_portrait.gameObject.SetActive(false);
                }

                if (null != _iconData[i]._spriteNewIcon)
                {
                    bool isNew = data.innerData[i].NewEffect;
                    _iconData[i]._spriteNewIcon.gameObject.SetActive(isNew);
                }

                int increaseBuildNum = data.innerData[i].IncreaseBuildNum;
                // The count is always written, for example increaseBuildNum 2 gives "+2". A value
                // of 0 or below hides the Available parent and the label with it.
                bool issshowAvailable = (0 >= increaseBuildNum) ? false : true;
                if (null != _iconData[i]._labelIncreaseBuildNum)
                {
                    _iconData[i]._labelIncreaseBuildNum.text = string.Format("+{0:N0}", increaseBuildNum);
                    _iconData[i]._labelIncreaseBuildNum.gameObject.SetActive(true);
                }

                if (null != _iconData[i]._transAvailable)
                {
                    _iconData[i]._transAvailable.gameObject.SetActive(issshowAvailable);
                }
            }
            else
            {
                // Slots with no data are fully hidden and marked _isShow false, so the reveal
                // skips them.
                _iconData[i]._isShow = false;
                if (null != _iconData[i]._goIcon)
                    _iconData[i]._goIcon.gameObject.SetActive(false);

                if (null != _iconData[i]._buttonInfo)
                {
                    _iconData[i]._buttonInfo.gameObject.SetActive(false);
                }

                if (null != _iconData[i].building_portrait)
                {
                    _iconData[i].building_portrait.gameObject.SetActive(false);
                }

                if (null != _iconData[i].unit_portrait)
                {
                    _iconData[i].unit_portrait.gameObject.SetActive(false);
                }

                if (null != _iconData[i]._spriteNewIcon)
                {
                    _iconData[i]._spriteNewIcon.gameObject.SetActive(false);
                }

                if (null != _iconData[i]._labelIncreaseBuildNum)
                {
                    _iconData[i]._labelIncreaseBuildNum.gameObject.SetActive(false);
                }

                if (null != _iconData[i]._transAvailable)
                {
                    _iconData[i]._transAvailable.gameObject.SetActive(false);
                }
            }
        }
        // For example, rewardCash 1500 shows as "1,500", with grouping set by the current culture.
        _labelCost.text = string.Format("{0:N0}[-]", data.rewardCash);

        string rewardText = string.Empty;
        // The button label differs by state: text 772 when already levelled up, and text 1862
        // otherwise.
        if (_isLevelUp)
        {
            rewardText = NTextManager.Instance.GetText("Interface", 772);
        }
        else
        {
            rewardText = NTextManager.Instance.GetText("Interface", 1862);
        }

        _labelRewardGet.text = rewardText;

        // Everything is hidden here so the animations can bring each part back in order. Slots
        // with no data were already hidden above.
        _labelTitle.gameObject.SetActive(false);
        _labelLevel.gameObject.SetActive(false);
        for (int i = 1; i <= MAX_CONTENTS; i++)
        {
            if (false == _iconData[i]._isShow)
            {
                continue;
            }

            _iconData[i]._goIcon.SetActive(false);
        }
        _buttonRewardGet.gameObject.SetActive(false);

        PlayAnimationTitle();
    }

    /// <summary>
    /// Scales the title from 2x to 1x once. Its onFinished callback, added as one-shot, starts the
    /// level label's animation.
    /// </summary>
    private void PlayAnimationTitle()
    {
        _labelTitle.gameObject.SetActive(true);

        AnimationCurve curve = null;
        TweenScale ts = _labelTitle.gameObject.GetComponent<TweenScale>();
        if (null != ts)
        {
            curve = ts.animationCurve;
            // The prefab's curve is kept before the tween is destroyed. DestroyImmediate removes
            // it at once, so the new component is the only TweenScale on the object.
            GameObject.DestroyImmediate(ts);
        }

        ts = _labelTitle.gameObject.AddComponent<TweenScale>();
        if (null != ts)
        {
            ts.from.x = 2f;
            ts.from.y = 2f;
            ts.from.z = 2f;
            ts.to.x = 1f;
            ts.to.y = 1f;
            ts.to.z = 1f;
            ts.style = UITweener.Style.Once;
            ts.animationCurve = curve;
            ts.duration = DURATION;
            ts.ignoreTimeScale = true;
            // The final true registers the callback as one-shot, so a rebuilt tween does not chain
            // twice.
            EventDelegate.Add(ts.onFinished, PlayAnimationLevel, true);
        }
    }

    /// <summary>
    /// Does the same 2x to 1x scale for the level label, then hands off to the icon reveal.
    /// </summary>
    private void PlayAnimationLevel()
    {
        _labelLevel.gameObject.SetActive(true);

        AnimationCurve curve = null;
        TweenScale ts = _labelLevel.gameObject.GetComponent<TweenScale>();
        if (null != ts)
        {
            curve = ts.animationCurve;
            GameObject.DestroyImmediate(ts);
        }

        ts = _labelLevel.gameObject.AddComponent<TweenScale>();
        if (null != ts)
        {
            ts.from.x = 2f;
            ts.from.y = 2f;
            ts.from.z = 2f;
            ts.to.x = 1f;
            ts.to.y = 1f;
            ts.to.z = 1f;
            ts.style = UITweener.Style.Once;
            ts.animationCurve = curve;
            ts.duration = DURATION;
            ts.ignoreTimeScale = true;
            EventDelegate.Add(ts.onFinished, PlayAnimationInfoData, true);
        }
    }

    /// <summary>
    /// Puts every icon at its slide start and switches Update into reveal mode. Icons are still
    /// inactive here, and Unity does not run components on inactive objects, so each slide plays as
    /// Update activates its icon.
    /// </summary>
    private void PlayAnimationInfoData()
    {
        // With no bound slots the sequence ends here, and the reward button never appears.
        if (0 >= _iconData.Count)
            return;

        _isShowInfoData = true;
        _lastUpdateTime = DateTime.Now;

        for (int i = 1; i <= MAX_CONTENTS; i++)
        {
            GameObject go = _iconData[i]._goIcon;
            Vector3 originPos = go.transform.localPosition;
            // The icon is moved to the start position now, so it does not flash at its resting
            // place when it is activated.
            originPos.y = -135f;
            go.transform.localPosition = originPos;

            TweenPosition tp = go.GetComponent<TweenPosition>();
            if (null != tp)
            {
                GameObject.DestroyImmediate(tp);
            }

            tp = go.AddComponent<TweenPosition>();
            if (null != tp)
            {
                Vector3 toPos = _iconData[i]._localPosition;
                Vector3 fromPos = toPos;
                fromPos.y = -135f;

                tp.from = fromPos;
                tp.to = toPos;
                tp.style = UITweener.Style.Once;
                // Every icon shares the curve captured from the prefab at bind time.
                tp.animationCurve = _infoDataAnimCurve;
                tp.duration = DURATION;
                tp.ignoreTimeScale = true;
            }
        }
    }

    /// <summary>
    /// Shows the reward button after the last icon. It loops a 1x to 1.1x scale in PingPong style
    /// until the dialog goes away.
    /// </summary>
    private void PlayAnimationRewardButton()
    {
        _isShowInfoData = false;
        _buttonRewardGet.gameObject.SetActive(true);

        TweenScale ts = _buttonRewardGet.gameObject.GetComponent<TweenScale>();
        if (null != ts)
        {
            GameObject.DestroyImmediate(ts);
        }

        ts = _buttonRewardGet.gameObject.AddComponent<TweenScale>();
        if (null != ts)
        {
            ts.from.x = 1f;
            ts.from.y = 1f;
            ts.from.z = 1f;
            ts.to.x = 1.1f;
            ts.to.y = 1.1f;
            ts.to.z = 1.1f;
            ts.style = UITweener.Style.PingPong;
            ts.duration = 0.5f;
            ts.ignoreTimeScale = true;
        }
    }
    #region UI Event
    public void OnClickIcon(GameObject sender)
    {
    }

    public void OnClickRewardGet(GameObject sender)
    {
        UIFormManager.Instance.CloseUIForm<PalaceUpgradeInfoDlg>(string.Empty);

        //레벨 열기/돌아가기
        if (false == _isLevelUp)
        {
            // Before a level-up, closing goes back to building selection in the territory. After a
            // level-up it only closes.
            NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
        }
    }
    #endregion

	/// <summary>
	/// Unloads every recorded portrait and empties the list, so a second Close has nothing to
	/// release.
	/// </summary>
	private	void	free_potrait_png()
	{
		if ( loaded_portrait_png.Count <= 0 ) return;

		foreach (string tmp in loaded_portrait_png) {
			TsLoaderManager.Instance.Unload (tmp);
		}

		loaded_portrait_png.Clear ();
	}

	private	Texture	load_portrait_png( string filename )
	{
		string path = string.Format( "artresources/ui/BodyPortraits/{0}", filename );
		UnityEngine.Object tmp = TsLoaderManager.Instance.Load_Resouce( path, TsLoadRequest.LoadType.None );
		// A failed load is not recorded, and the portrait gets a null texture.
		if ( null == tmp ) return null;

		// The bare file name is recorded, not the full path.
		loaded_portrait_png.Add( filename );

		return tmp as Texture;
	}
}
