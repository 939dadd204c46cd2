/*
 * Shows a dialog listing up to four suggested building actions (extend, build new or remove), each
 * with its name, picture, description and cost, beside cash and rice readouts with purchase
 * buttons. BindUIControls binds the fixed controls and caches the localized action suffixes.
 * SetControl loads the entry prefab. Each Open rebuilds the entries through SetData, which clones
 * prefab slots on demand via GetContents and AddContents. Every slot button stores its order as a
 * string, and OnClickSetBuilding decodes it to place a temporary building or to move the camera to
 * an existing one, then closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using ValtaNix;

public class MoneyPromotionDlg : UIForm
{
	/// <summary>
	/// Controls of one cloned entry slot, filled by AddContents and reused across Opens.
	/// </summary>
	public class UIInfoEx
	{
		public GameObject _go;
		public UIButtonEx _buttonEx;
		public UILabel _labelName;
		public UIButtonEx _buttonHelp;
		public UISprite _spriteBody;
		public UILabel _labelInfo;
		public UILabel _labelCost;
	}

	/// <summary>
	/// One candidate action gathered by SetData; _idx points to an existing building and stays 0
	/// for new construction orders.
	/// </summary>
	public class OrderInfo
	{
		public long _idx;
		public int _buildKind;
		public int _buildLv;
		public MoneyPromotionDlg.OrderInfoType _type;
	}

	public enum OrderInfoType
	{
		BUILD_TYPE = 0,
		EXTEND_TYPE = 1,
		REMOVE_TYPE = 2
	}

	/// <summary>
	/// Prefab name, used both for the load path under Interface/ and as the prefix of each slot's
	/// object name.
	/// </summary>
	private const string UI_CONTETN = "BuildingButton_MoneyPromotion";

	private const int MAX_CONTENTS = 4;

	private GameObject _prefabContents;

	private UIScrollView _scrollView;

	private UIGrid _grid;

	private UIButtonEx _buttonClose;

	private UIButton _buttonCash;

	private UIButton _buttonResource;

	private UILabel _labelCash;

	private UISprite _spriteCash;

	private UILabel _labelResource;

	private UISprite _spriteResource;

	private UISlider _sliderResource;

	/// <summary>
	/// Entry slots keyed by display position starting at 0; they are created lazily and are hidden,
	/// never removed.
	/// </summary>
	private Dictionary<int, UIInfoEx> _listContents = new Dictionary<int, UIInfoEx>();

	/// <summary>
	/// Rebuilt by every SetData in the order extend, build, remove, so only the first four of that
	/// sequence get shown.
	/// </summary>
	private List<OrderInfo> _targetBuildList = new List<OrderInfo>();

	private StringBuilder _stringBuilder = new StringBuilder();

	/// <summary>
	/// Suffixes appended to entry names, loaded once in BindUIControls.
	/// </summary>
	private string _strBuild = string.Empty;

	private string _strExtend = string.Empty;

	private string _strRemove = string.Empty;

	public ResourceUIData riceUIData = new ResourceUIData();

	public ResourceUIData cashUIData = new ResourceUIData();

	public override void BindUIControls()
	{
		this.BindControl<UIScrollView>(UIObject.transform, ref this._scrollView, "DragPanel");
		this.BindControl<UIGrid>(this._scrollView.transform, ref this._grid, "Button_recommend");
		// Hides every child already under the grid, so only slots cloned by AddContents are
		// visible.
		int childCount = this._grid.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform child = this._grid.transform.GetChild(i);
			if (null == child)
			{
				continue;
			}
			child.gameObject.SetActive(false);
		}
		// The close button is bound only when a "Win" child exists; otherwise _buttonClose stays
		// unset.
		Transform winRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		if (null != winRoot)
		{
			this.BindControl<UIButtonEx>(winRoot, ref this._buttonClose, "CloseButton");
		}
		Transform cashRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "Cash");
		this.BindControl<UIButton>(cashRoot, ref this._buttonCash, "BuyButton");
		this.BindControl<UILabel>(cashRoot, ref this._labelCash, "Label_Cash");
		this.BindControl<UISprite>(cashRoot, ref this._spriteCash, "Icon_Jade");
		// Records the icon and label with their local scales as they are at bind time.
		this.cashUIData.icon = this._spriteCash;
		this.cashUIData.defualticonscale = this._spriteCash.gameObject.transform.localScale;
		this.cashUIData.label = this._labelCash;
		this.cashUIData.defaultlabelscale = this._labelCash.gameObject.transform.localScale;
		Transform resourceRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "Resource1");
		this.BindControl<UIButton>(resourceRoot, ref this._buttonResource, "BuyButton");
		this.BindControl<UILabel>(resourceRoot, ref this._labelResource, "Label_Resource1Qty");
		this.BindControl<UISprite>(resourceRoot, ref this._spriteResource, "Icon_Rice");
		this.BindControl<UISlider>(resourceRoot, ref this._sliderResource, "ProgressBar_Resource1");
		this.riceUIData.icon = this._spriteResource;
		this.riceUIData.defualticonscale = this._spriteResource.gameObject.transform.localScale;
		this.riceUIData.label = this._labelResource;
		this.riceUIData.defaultlabelscale = this._labelResource.gameObject.transform.localScale;
		// Purchase clicks are routed by method name to the first MonoBehaviour on the scene object
		// named "UIEventCash". That object must exist when this runs, because its component is
		// fetched without a null check.
		GameObject gameObject = GameObject.Find("UIEventCash");
		MonoBehaviour component = gameObject.GetComponent<MonoBehaviour>();
		this._buttonCash.onClick.Add(new EventDelegate(component, "OnClickBuyCash"));
		this._buttonResource.onClick.Add(new EventDelegate(component, "OnClickBuyRice"));
		this._strBuild = NTextManager.Instance.GetText("System", 203);
		this._strExtend = NTextManager.Instance.GetText("System", 138);
		this._strRemove = NTextManager.Instance.GetText("Interface", 1718);
	}

	public override void BindUIEvents()
	{
		base.BindEvent(this._buttonClose, new EventDelegate.Callback(this.OnClickClose));
	}

	public override void SetControl()
	{
		// Loads the prefab asset without instantiating it. AddContents clones it, so this must
		// have run before any slot is created.
		string path = string.Format("Interface/{0}", MoneyPromotionDlg.UI_CONTETN);
		this._prefabContents = base.Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
	}

	public override void Open()
	{
		base.Open();
		this.SetData();
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
		long maxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.Rice);
		// Fraction of rice to capacity; for example, 2,500 rice of a 10,000 maximum gives 0.25.
		float progress = (float)NrTSingleton<CTerritory>.Instance.GetRice() / (float)maxResource;
		this.SetRiceProgress(progress);
	}

	/// <summary>
	/// Returns the slot for a position, creating it first if it does not exist yet.
	/// </summary>
	private UIInfoEx GetContents(int index)
	{
		if (!this._listContents.ContainsKey(index))
		{
			this.AddContents(index);
		}
		return this._listContents[index];
	}

	private void AddContents(int index)
	{
		if (this._listContents.ContainsKey(index))
		{
			return;
		}
		// Each slot is a fresh clone, parented to the grid and given the grid's scale.
		GameObject gameObject = UnityEngine.Object.Instantiate(this._prefabContents) as GameObject;
		if (null == gameObject)
		{
			return;
		}
		gameObject.transform.parent = this._grid.transform;
		gameObject.transform.localScale = this._grid.transform.localScale;
		// Names slots with a one-based, two-digit suffix, so index 0 becomes
		// "BuildingButton_MoneyPromotion01".
		gameObject.name = string.Format("{0}{1:D2}", MoneyPromotionDlg.UI_CONTETN, index + 1);
		gameObject.SetActive(true);
		UIInfoEx uIInfoEx = new UIInfoEx();
		uIInfoEx._go = gameObject;
		uIInfoEx._buttonEx = gameObject.GetComponent<UIButtonEx>();
		this.BindControl<UILabel>(gameObject.transform, ref uIInfoEx._labelName, "Label_Name");
		this.BindControl<UIButtonEx>(gameObject.transform, ref uIInfoEx._buttonHelp, "Button_Help");
		// The help button is hidden on every slot.
		if (null != uIInfoEx._buttonHelp)
		{
			uIInfoEx._buttonHelp.gameObject.SetActive(false);
		}
		this.BindControl<UISprite>(gameObject.transform, ref uIInfoEx._spriteBody, "Sprite_body");
		this.BindControl<UILabel>(gameObject.transform, ref uIInfoEx._labelInfo, "Label_Info");
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(gameObject.transform, "Resource");
		this.BindControl<UILabel>(childNoRecursive, ref uIInfoEx._labelCost, "Label_Cost");
		// All slot buttons share OnClickSetBuilding, which tells them apart through
		// UIButtonEx.current and its data string.
		base.BindEvent(uIInfoEx._buttonEx, new EventDelegate.Callback(this.OnClickSetBuilding));
		this._listContents.Add(index, uIInfoEx);
	}

	private void SetData()
	{
		// The sources are sorted dictionaries, so within each action type the entries follow
		// ascending key order.
		this._targetBuildList.Clear();
		SortedDictionary<int, MoneyPromotion.MPInfo> extendableBuildingList = NrTSingleton<MoneyPromotion>.Instance.GetExtendableBuildingList();
		SortedDictionary<int, MoneyPromotion.MPInfo> newBuildingList = NrTSingleton<MoneyPromotion>.Instance.GetNewBuildingList();
		SortedDictionary<int, MoneyPromotion.MPInfo> removableBuildingList = NrTSingleton<MoneyPromotion>.Instance.GetRemovableBuildingList();
		foreach (MoneyPromotion.MPInfo extendInfo in extendableBuildingList.Values)
		{
			OrderInfo orderInfo = new OrderInfo();
			orderInfo._idx = extendInfo._idx;
			orderInfo._buildKind = extendInfo._kind;
			orderInfo._buildLv = extendInfo._Lv;
			orderInfo._type = MoneyPromotionDlg.OrderInfoType.EXTEND_TYPE;
			this._targetBuildList.Add(orderInfo);
		}
		foreach (MoneyPromotion.MPInfo newInfo in newBuildingList.Values)
		{
			OrderInfo buildOrder = new OrderInfo();
			buildOrder._buildKind = newInfo._kind;
			buildOrder._buildLv = newInfo._Lv;
			buildOrder._type = MoneyPromotionDlg.OrderInfoType.BUILD_TYPE;
			this._targetBuildList.Add(buildOrder);
		}
		foreach (MoneyPromotion.MPInfo removeInfo in removableBuildingList.Values)
		{
			OrderInfo removeOrder = new OrderInfo();
			removeOrder._idx = removeInfo._idx;
			removeOrder._buildKind = removeInfo._kind;
			removeOrder._buildLv = removeInfo._Lv;
			removeOrder._type = MoneyPromotionDlg.OrderInfoType.REMOVE_TYPE;
			this._targetBuildList.Add(removeOrder);
		}
		// count is the next slot position; it advances only after a slot has been fully filled.
		int count = 0;
		foreach (OrderInfo order in this._targetBuildList)
		{
			// Caps the shown entries at four; any later orders are dropped.
			if (4 <= count)
			{
				break;
			}
			UIInfoEx contents = this.GetContents(count);
			if (contents == null)
			{
				continue;
			}
			contents._go.SetActive(true);
			BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(order._buildKind, order._buildLv, BaseTable.NrBuildingInfoType.SIEGE);
			// An order with no SIEGE table entry is skipped without advancing count, so the next
			// order fills the same, already activated slot.
			if (nrBuildingInfo == null)
			{
				continue;
			}
			string value = string.Empty;
			if (order._type == MoneyPromotionDlg.OrderInfoType.EXTEND_TYPE)
			{
				value = this._strExtend;
			}
			if (order._type == MoneyPromotionDlg.OrderInfoType.BUILD_TYPE)
			{
				value = this._strBuild;
			}
			if (order._type == MoneyPromotionDlg.OrderInfoType.REMOVE_TYPE)
			{
				value = this._strRemove;
			}
			this._stringBuilder.Length = 0;
			// For example, a building named X at level 3 yields "X Lv.3 " followed by the action
			// suffix.
			this._stringBuilder.AppendFormat("{0} Lv.{1} {2}", nrBuildingInfo.Name, order._buildLv, value);
			contents._labelName.text = this._stringBuilder.ToString();
			// Chooses the atlas and sprite variant by kind. Kind 17 and kinds accepted by
			// IsCanRemoveNaturalObj use BuildSelectAtlas2 with _01, kind 15 uses BuildSelectAtlas2
			// with _02, and every other kind uses BuildSelectAtlas with _01. The building code is
			// lowercased in each case.
			if (GameDef.IsCanRemoveNaturalObj(nrBuildingInfo.Kind) || nrBuildingInfo.Kind == 17)
			{
				// If the atlas fails to load, the slot keeps its previous atlas, but the sprite
				// name still changes.
				GameObject atlasObject = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/BuildSelectAtlas2", TsLoadRequest.LoadType.None);
				if (null != atlasObject)
				{
					contents._spriteBody.atlas = atlasObject.GetComponent<UIAtlas>();
				}
				contents._spriteBody.spriteName = string.Format("Body_{0}_01", nrBuildingInfo.Code.ToLower());
			}
			else if (nrBuildingInfo.Kind == 15)
			{
				GameObject atlasObject2 = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/BuildSelectAtlas2", TsLoadRequest.LoadType.None);
				if (null != atlasObject2)
				{
					contents._spriteBody.atlas = atlasObject2.GetComponent<UIAtlas>();
				}
				contents._spriteBody.spriteName = string.Format("Body_{0}_02", nrBuildingInfo.Code.ToLower());
			}
			else
			{
				GameObject defaultAtlasObject = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/BuildSelectAtlas", TsLoadRequest.LoadType.None);
				if (null != defaultAtlasObject)
				{
					contents._spriteBody.atlas = defaultAtlasObject.GetComponent<UIAtlas>();
				}
				contents._spriteBody.spriteName = string.Format("Body_{0}_01", nrBuildingInfo.Code.ToLower());
			}
			// Encodes the order as "kind_type_idx" for OnClickSetBuilding; for example, kind 12
			// extended at building 3005 gives "12_1_3005", and build orders end in "_0".
			contents._buttonEx.data = string.Format("{0}_{1}_{2}", order._buildKind, (int)order._type, order._idx);
			string text = NTextManager.Instance.GetText(nrBuildingInfo.EXPLAIN2_LANG_TYPE, nrBuildingInfo.EXPLAIN2_LANG_IDX, string.Empty);
			contents._labelInfo.text = text;
			string costText = string.Empty;
			// Extend and build orders both show CostRice, while removal shows i32DestroyCost. N0
			// adds group separators, so 12000 becomes "12,000" under a comma-grouping culture.
			if (order._type == MoneyPromotionDlg.OrderInfoType.EXTEND_TYPE)
			{
				costText = string.Format("{0:N0}", nrBuildingInfo.CostRice);
			}
			if (order._type == MoneyPromotionDlg.OrderInfoType.BUILD_TYPE)
			{
				costText = string.Format("{0:N0}", nrBuildingInfo.CostRice);
			}
			if (order._type == MoneyPromotionDlg.OrderInfoType.REMOVE_TYPE)
			{
				costText = string.Format("{0:N0}", nrBuildingInfo.i32DestroyCost);
			}
			contents._labelCost.text = costText;
			count++;
		}
		// Hides slots left over from an earlier Open that had more entries; this relies on slot
		// keys being contiguous from 0.
		for (int j = count; j < this._listContents.Count; j++)
		{
			this._listContents[j]._go.SetActive(false);
		}
		// Re-lays the grid after slots were shown or hidden.
		this._grid.Reposition();
	}

	private void OnClickSetBuilding()
	{
		// The selection and any temporary building are cleared before parsing, so they are dropped
		// even when the click's data is rejected.
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
		UIButtonEx current = UIButtonEx.current;
		if (null == current)
		{
			return;
		}
		string text = (string)current.data;
		string[] array = text.Split(new char[]
		{
			'_'
		});
		// Data with fewer than three parts is ignored, and the dialog stays open.
		if (3 > array.Length)
		{
			return;
		}
		int buildKind = int.Parse(array[0]);
		// Negative kinds are rejected in the same way, leaving the dialog open.
		if (0 > buildKind)
		{
			return;
		}
		int orderType = int.Parse(array[1]);
		long buildIdx = long.Parse(array[2]);
		// Type 0 is BUILD_TYPE and places a new temporary building; types 1 (extend) and 2
		// (remove) both jump to the existing building by its index.
		if (orderType == 0)
		{
			this.SetTempBuilding(buildKind);
		}
		else
		{
			this.SetExtensableAndRemovableBuilding(buildIdx);
		}
		// The dialog closes after either branch, even when the helper returned early.
		base.Close();
	}

	private void SetTempBuilding(int buildKind)
	{
		bool canBuild = false;
		bool limitReached;
		bool unusedFlag;
		bool blocked;
		int unusedValue;
		int shortageA;
		int shortageB;
		// CanBuild reports its verdict and its reasons through out parameters; only limitReached,
		// blocked, shortageA and shortageB are read here.
		canBuild = NrTSingleton<CTerritory>.Instance.CanBuild(buildKind, out limitReached, out unusedFlag, out blocked, out unusedValue, out shortageA, out shortageB);
		// Reasons are checked in a fixed order, and only the first match is reported; the two
		// shortage cases also play an error sound.
		if (!canBuild && limitReached)
		{
			// These six kinds get a different limit message from all other kinds.
			if (buildKind == 26 || buildKind == 42 || buildKind == 44 || buildKind == 25 || buildKind == 43 || buildKind == 45)
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1539", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			}
			else
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "349", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			}
			return;
		}
		if (!canBuild && blocked)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "350", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			return;
		}
		if (!canBuild && 0 < shortageA)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "351", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/UI_SFX_ERROR_MESSAGE", true, AudioManager.ePlayType.OVERLAP);
			return;
		}
		if (!canBuild && 0 < shortageB)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "352", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/UI_SFX_ERROR_MESSAGE", true, AudioManager.ePlayType.OVERLAP);
			return;
		}
		// When building is allowed, the temporary building goes at the terrain point under the
		// screen center, with x and z truncated to integers.
		Vector3 terrainPosFromScreenCenter = MainCameraController.GetTerrainPosFromScreenCenter();
		NrTSingleton<CTerritory>.Instance.CreateTempBuilding(buildKind, 0, (int)terrainPosFromScreenCenter.x, (int)terrainPosFromScreenCenter.z);
	}

	private void SetExtensableAndRemovableBuilding(long buildIdx)
	{
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(buildIdx);
		if (building == null)
		{
			return;
		}
		// Centers the camera one cell past the building's middle; for example, cell (10, 20) with
		// SizeX 4 gives (13, 23).
		GlobalFunc.GetCamera().MoveCamera((float)building.cell.X + building.buildinginfo.SizeX / 2f + 1f, (float)building.cell.Y + building.buildinginfo.SizeX / 2f + 1f);
		building.buildingObj.Select(false);
	}

	private void OnClickClose()
	{
		base.Close();
	}

	/// <summary>
	/// Loads a texture from artresources/ui/BodyPortraits; a missing asset and a non-texture asset
	/// both log the path and return null.
	/// </summary>
	private Texture LoadPortraitPng(string filename)
	{
		string text = string.Format("artresources/ui/BodyPortraits/{0}", filename);
		UnityEngine.Object @object = TsLoaderManager.Instance.Load_Resouce(text, TsLoadRequest.LoadType.None);
		if (null == @object)
		{
			Debug.LogError(string.Format("Load Fail : {0}", text));
			return null;
		}
		if (@object is UnityEngine.Texture)
		{
			UnityEngine.Texture result = @object as UnityEngine.Texture;
			return result;
		}
		Debug.LogError(string.Format("Load Fail : {0}", text));
		return null;
	}

	public void SetRiceProgress(float progress)
	{
		this._sliderResource.value = progress;
		// Called right after the value is set so the bar reflects it at once.
		this._sliderResource.ForceUpdate();
	}

	/// <summary>
	/// Accessors that return the same instances as the public fields.
	/// </summary>
	public ResourceUIData get_riceUIData()
	{
		return this.riceUIData;
	}

	public ResourceUIData get_cashUIData()
	{
		return this.cashUIData;
	}
}
