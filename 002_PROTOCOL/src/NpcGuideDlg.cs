/*
 * Binds the controls of a guide dialog once, then lets callers switch it between four layouts with
 * the SetMessageType methods. SetControl wires each button by method name to the first script on
 * the scene object "UIEventGuide". It must run before any SetMessageType call, because those
 * methods use the bound fields directly. Each layout sets the info text and shows or hides the
 * yes/no buttons, the condition label, the OK button, the expected-reward group and the reward-get
 * button. Buttons that carry a value keep it in their data field, where the event script can read
 * it. Closing the dialog also tells the NpcGuide singleton to close its UI.
 */
using UnityEngine;
using System;
using Teldetec.Framework.Stage;

public class NpcGuideDlg : UIForm
{
    const string UI_NAME = "SoldierMakeGuide_New";

    UIButton        _buttonNo               = null;
    UIButtonEx      _buttonYes              = null;
    /// <summary>
    /// Bound to the same Sprite_Scroll object that SetControl first gives a button and collider, so
    /// the whole scroll area acts as one button.
    /// </summary>
    UIButtonEx      _buttonAll              = null;                 // 튜토리얼 스프라이트 및 타이틀 및 설명
    UILabel         _label                  = null;
    UILabel         _labelCondition         = null;                 // 설명 2줄
    UIButtonEx      _buttonOk               = null;
    UIButtonEx      _buttonRewardGet        = null;                 // 일일 퀘스트 상자 열었을 때
    UILabel         _labelCost              = null;                 // 보상 상자 캐쉬 수치
    /// <summary>
    /// Group holding the expected reward cost; layout 4 shows it only while the reward can't be
    /// collected yet.
    /// </summary>
    GameObject      _goExpectReward         = null;
    UILabel         _labelExpectCost        = null;

    public NpcGuideDlg()
    {

    }

    public override void BindUIControls()
    {

    }

    public override void BindUIEvents()
    {

    }

    public override void Init()
    {

    }

    /// <summary>
    /// Binds every control and registers the click handlers. It calls
    /// GameObject.Find("UIEventGuide") and uses the result, so that object must exist in the scene
    /// when this runs.
    /// </summary>
    public override void SetControl()
    {
        UISprite sprTemp = null;
        // If the scroll sprite lacks a UIButtonEx or a BoxCollider, one is added, so it can
        // receive clicks even when the prefab has neither.
        BindControl<UISprite>(UIObject.transform, ref sprTemp, "Sprite_Scroll", 0);
        if (null != sprTemp)
        {
            UIButtonEx button = sprTemp.GetComponent<UIButtonEx>();
            if (null == button)
            {
                button = sprTemp.gameObject.AddComponent<UIButtonEx>();
            }

            BoxCollider boxCollider = sprTemp.GetComponent<BoxCollider>();
            if (null == boxCollider)
            {
                boxCollider = sprTemp.gameObject.AddComponent<BoxCollider>();
            }

            // The collider takes the sprite's size, and then its center moves to y = -130 while x
            // and z are kept. Vector3 is a struct, so it is copied out, changed and written back.
            boxCollider.size = sprTemp.localSize;
            Vector3 center = boxCollider.center;
            center.y = -130.0f;
            boxCollider.center = center;
        }

        BindControl<UIButton>(UIObject.transform, ref _buttonNo, "Button_No", 0);
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonYes, "Button_Yes", 0);
        // Binding after the components are added means _buttonAll finds the UIButtonEx that may
        // have been created above.
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonAll, "Sprite_Scroll", 0);
        BindControl<UILabel>(UIObject.transform, ref _label, "Label_Info", 0);
        BindControl<UILabel>(UIObject.transform, ref _labelCondition, "Condition_Label", 0);
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonOk, "Button_OK", 0);
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonRewardGet, "Button_RewardGet", 0);

        // The reward button's own sprite is removed at once with DestroyImmediate, so the button
        // itself draws no sprite; its child cost label is bound next.
        UISprite spBack = _buttonRewardGet.GetComponent<UISprite>();
        if (null != spBack)
        {
            UnityEngine.Object.DestroyImmediate(spBack);
        }

        BindControl<UILabel>(_buttonRewardGet.transform, ref _labelCost, "Label_Cost", 0);      // 보상 상자 캐쉬 수치

        // GetChildNoRecursive searches direct children only, and the result is used right away, so
        // BegginerExpectReward must be a direct child of the dialog root.
        Transform tmTemp = NkUtil.GetChildNoRecursive(UIObject.transform, "BegginerExpectReward");
        _goExpectReward = tmTemp.gameObject;

        BindControl<UILabel>(tmTemp, ref _labelExpectCost, "Label_Cost", 0);


        GameObject eventRoot = GameObject.Find("UIEventGuide");
        // GetComponent<MonoBehaviour> returns the first script on that object. Each EventDelegate
        // below then calls a method on it by name, so those names must match that script's
        // methods.
        MonoBehaviour scriptEvent = eventRoot.GetComponent<MonoBehaviour>();

        // Handlers are added to the lists, not replacing them, so running SetControl twice would
        // register each one twice.
        _buttonYes.onClick.Add(new EventDelegate(scriptEvent, "OnClickRewardGet"));
        _buttonNo.onClick.Add(new EventDelegate(scriptEvent, "OnClickNo"));
        _buttonAll.onClick.Add(new EventDelegate(scriptEvent, "OnClickNormal"));
        _buttonRewardGet.onClick.Add(new EventDelegate(scriptEvent, "OnClickAchievementBasicRewardGet"));
        _buttonOk.onClick.Add(new EventDelegate(scriptEvent, "OnClickAchievementBasicOk"));

        // Turning off the root collider means the dialog root itself takes no clicks; only the
        // scroll and the buttons do.
        BoxCollider col = UIObject.GetComponent<BoxCollider>();
        if (null != col)
        {
            col.enabled = false;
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
        // After the base close, the NpcGuide singleton is told to close its UI, which keeps its
        // state in step with this dialog.
        NrTSingleton<NpcGuide>.Instance.CloseUI();
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }
    
    /// <summary>
    /// Layout 1 shows the text only, hides every other control and leaves the whole scroll
    /// clickable through OnClickNormal. The white hover, pressed and disabled colors keep the
    /// scroll from tinting.
    /// </summary>
    public void SetMessageType1(string contents)
    {
        _label.text = contents;
        _buttonYes.gameObject.SetActive(false);
        _buttonNo.gameObject.SetActive(false);
        _labelCondition.gameObject.SetActive(false);
        _buttonOk.gameObject.SetActive(false);

        _goExpectReward.SetActive(false);
        _buttonRewardGet.gameObject.SetActive(false);

        UIButtonEx button = _buttonAll.GetComponent<UIButtonEx>();
        if (null != button)
        {
            button.enabled = true;
            button.hover = new Color(1.0f, 1.0f, 1.0f);
            button.pressed = new Color(1.0f, 1.0f, 1.0f);
            button.disabledColor = new Color(1.0f, 1.0f, 1.0f);
        }

        BoxCollider box = _buttonAll.GetComponent<BoxCollider>();
        if (null != box)
        {
            box.enabled = true;
        }
    }

    /// <summary>
    /// Layout 2 is a yes/no choice. The action kind goes into _buttonYes.data for OnClickRewardGet
    /// to read. The scroll's UIButtonEx component is disabled while its collider stays enabled.
    /// </summary>
    public void SetMessageType2(string contents, int npcGuideActionKind)
    {
        _label.text = contents;
        _buttonYes.data = npcGuideActionKind;
        _buttonYes.gameObject.SetActive(true);
        _buttonNo.gameObject.SetActive(true);
        _labelCondition.gameObject.SetActive(false);
        _buttonOk.gameObject.SetActive(false);

        _goExpectReward.SetActive(false);
        _buttonRewardGet.gameObject.SetActive(false);

        UIButtonEx button = _buttonAll.GetComponent<UIButtonEx>();
        if (null != button)
        {
            button.enabled = false;
            button.hover = new Color(1.0f, 1.0f, 1.0f);
            button.pressed = new Color(1.0f, 1.0f, 1.0f);
            button.disabledColor = new Color(1.0f, 1.0f, 1.0f);
        }

        BoxCollider box = _buttonAll.GetComponent<BoxCollider>();
        if (null != box)
        {
            box.enabled = true;
        }
    }

    /// <summary>
    /// Layout 3 matches layout 1 but adds a second line of text in the condition label.
    /// </summary>
    public void SetMessageType3(string contents1, string contents2)
    {
        _label.text = contents1;
        _labelCondition.text = contents2;
        _buttonYes.gameObject.SetActive(false);
        _buttonNo.gameObject.SetActive(false);
        _labelCondition.gameObject.SetActive(true);
        _buttonOk.gameObject.SetActive(false);

        _goExpectReward.SetActive(false);
        _buttonRewardGet.gameObject.SetActive(false);

        UIButtonEx button = _buttonAll.GetComponent<UIButtonEx>();
        if (null != button)
        {
            button.enabled = true;
        }

        BoxCollider box = _buttonAll.GetComponent<BoxCollider>();
        if (null != box)
        {
            box.enabled = true;
            button.hover = new Color(1.0f, 1.0f, 1.0f);
            button.pressed = new Color(1.0f, 1.0f, 1.0f);
            button.disabledColor = new Color(1.0f, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Layout 4 is an achievement reward. When canGetReward is true, only the reward-get button
    /// shows, carrying kind in its data. When it is false, the OK button and the expected reward
    /// group show instead. Both cost labels are filled in either case.
    /// </summary>
    public void SetMessageType4(string contents1, int kind, bool canGetReward)
    {
        // Comparing against true shows the reward-get button exactly when canGetReward is true,
        // which is the opposite of the OK button and the expected reward group.
        bool visible_true = true;

        _label.text = contents1;
        _buttonYes.gameObject.SetActive(false);
        _buttonNo.gameObject.SetActive(false);
        _labelCondition.gameObject.SetActive(false);
        _buttonOk.gameObject.SetActive(!canGetReward);

        _goExpectReward.SetActive(!canGetReward);
        _buttonRewardGet.gameObject.SetActive(visible_true == canGetReward);
        _buttonRewardGet.data = kind;

        UIButtonEx button = _buttonAll.GetComponent<UIButtonEx>();
        if (null != button)
        {
            button.enabled = false;
            button.hover = new Color(1.0f, 1.0f, 1.0f);
            button.pressed = new Color(1.0f, 1.0f, 1.0f);
            button.disabledColor = new Color(1.0f, 1.0f, 1.0f);
        }

        BoxCollider box = _buttonAll.GetComponent<BoxCollider>();
        if (null != box)
        {
            box.enabled = true;
        }

        // The reward table depends on the current scene: SIEGE reads the basic achievement table
        // and every other scene reads the PvP table. If kind is not found, both cost labels keep
        // their old text.
        if (Scene.CurScene == Scene.Type.SIEGE)
        {
            NrAchievementBasic data = NrTSingleton<TableAchievementBasic>.Instance.Get(kind);
            if (data != null)
            {
                // N0 adds group separators and drops decimals, so 12500 becomes 12,500 under an
                // en-US culture. The trailing [-] is NGUI's tag that ends a color.
                _labelExpectCost.text = string.Format("{0:N0}[-]", data.RewardCash);
                _labelCost.text = string.Format("{0:N0}[-]", data.RewardCash);
            }
        }
        else
        {
            NrPvPAchievementBasic data = NrTSingleton<TablePvPAchievementBasic>.Instance.Get(kind);

            if (data != null)
            {
                _labelExpectCost.text = string.Format("{0:N0}[-]", data.RewardCash);
                _labelCost.text = string.Format("{0:N0}[-]", data.RewardCash);
            }
        }
    }

    /// <summary>
    /// True only while the dialog root is active in the hierarchy, so it is false whenever any
    /// parent is inactive.
    /// </summary>
    public bool IsShow()
    {
        return UIObject.activeInHierarchy;
    }
}
