/*
 * Records which UI controls in a prefab call which targets, storing each target by name, and later
 * rebinds them to same-named objects at runtime. Set_UITarget scans a prefab and fills three
 * parallel lists, with one entry per targeted delegate. Every other method indexes those lists
 * together, so they must keep the same length and order. At Start, unless SetBindEvent or
 * SetDestroy(false) ran first, Set_EventData rebinds each entry to a child of the scene object
 * UIEvent and then destroys this component. SetBindEvent instead applies the entries to same-named
 * controls found anywhere under another object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEventData : MonoBehaviour
{
    /// <summary>
    /// Set true in Awake; Start rebinds and self-destructs only while it is still true, so calling
    /// SetBindEvent or SetDestroy(false) between Awake and Start suppresses that.
    /// </summary>
    private bool isDestroy = false;
    private Transform uievent = null;

    /// <summary>
    /// mcontrols, mtargets and methods are parallel lists: entry i holds a control, the name of the
    /// object its delegate targeted, and that delegate, which is null for UIButtonMessage entries.
    /// </summary>
    [SerializeField]
    List<Component> mcontrols = new List<Component>();
    [SerializeField]
    List<string> mtargets = new List<string>();
    [SerializeField]
    List<EventDelegate> methods = new List<EventDelegate>();

    private List<Component> ControlList
    {
        get { return mcontrols; }
        set { mcontrols = value; }
    }
    private List<string> TargetList
    {
        get { return mtargets; }
        set { mtargets = value; }
    }
    private List<EventDelegate> MethodList
    {
        get { return methods; }
        set { methods = value; }
    }

    void Awake()
    {
        isDestroy = true;
    }
	void Start () 
    {
        // With no recorded controls, Start skips the scene lookup entirely.
        if (mcontrols.Count == 0)
            return;
        // Requires an active GameObject named UIEvent in the scene, because GameObject.Find only
        // returns active objects.
        uievent = GameObject.Find("UIEvent").transform;
        if (isDestroy)
            Set_EventData(uievent);
    }

    public void SetBindEvent(Transform UIObject)
    {
        // Clearing the flag here keeps Start from also running Set_EventData and destroying this
        // component.
        isDestroy = false;
        uievent = GameObject.Find("UIEvent").transform;

        for (int i = 0; i < ControlList.Count; i++)
        {
            Component control = ControlList[i];
            // Looks up a child at any depth whose name matches the stored control's name, so
            // renamed controls are skipped.
            Transform target = FindDeepChild(UIObject, control.gameObject.name);
            if (target == null)
                continue;
            // An entry whose target name has no child under UIEvent is skipped, and that control
            // is left unbound.
            if (uievent.FindChild(TargetList[i]) == null)
                continue;

            if (control is UIButtonMessage)
            {
                // The stored target name is a direct child of UIEvent here.
                target.GetComponent<UIButtonMessage>().target = uievent.FindChild(TargetList[i]).gameObject;
            }
            else if (control is UIToggle)
            {
                // The delegate's target becomes whichever MonoBehaviour GetComponent returns on
                // the named object, so the stored method name must exist on that component.
                MethodList[i].target = uievent.FindChild(TargetList[i]).gameObject.GetComponent<MonoBehaviour>();
                EventDelegate.Add(target.GetComponent<UIToggle>().onChange, MethodList[i]);
            }
            else if (control is UIInput)
            {
                MethodList[i].target = uievent.FindChild(TargetList[i]).gameObject.GetComponent<MonoBehaviour>();
                UIInput anInput = target.GetComponent<UIInput>();
                // The match checks only method names against the live control's current onChange
                // list, not the list the entry was recorded from.
                string method = MethodList[i].methodName;
                // Entries stored from onChange go back to onChange; the rest go to onSubmit.
                EventDelegate.Add(anInput.onChange.Exists(d => d.methodName == method) ? anInput.onChange : anInput.onSubmit, MethodList[i]);
            }
            else if (control is UISlider)
            {
                MethodList[i].target = uievent.FindChild(TargetList[i]).gameObject.GetComponent<MonoBehaviour>();
                EventDelegate.Add(target.GetComponent<UISlider>().onChange, MethodList[i]);
            }
            else if (control is UIButton)
            {
                MethodList[i].target = uievent.FindChild(TargetList[i]).gameObject.GetComponent<MonoBehaviour>();
                EventDelegate.Add(target.GetComponent<UIButton>().onClick, MethodList[i]);
            }
        }
    }
    /// <summary>
    /// Depth-first search: at each level it checks the direct children by name before descending,
    /// and it returns the first match, or null when nothing matches.
    /// </summary>
    private Transform FindDeepChild(Transform parent, string name)
    {
        Transform found = parent.FindChild(name);
        if (found != null)
            return found;
        for (int i = 0; i < parent.childCount; i++)
        {
            found = FindDeepChild(parent.GetChild(i), name);
            if (found != null)
                return found;
        }
        return null;
    }
    public void SetDestroy(bool _isDestroy)
    {
        isDestroy = _isDestroy;
    }
    public void Set_UITarget2(GameObject prefab)
    {
        Component[] controls = prefab.transform.GetComponentsInChildren(typeof(Component), true);

        for (int i = 0; i < controls.Length; i++)
        {
            UIToggle aToggle = controls[i] as UIToggle;
            UISlider aSlider = controls[i] as UISlider;
            UIButton aButton = controls[i] as UIButton;
            if (aToggle)
            {
                continue;
            }
            else if (aSlider)
            {
                continue;
            }
            else if (aButton)
            {
            }
        }
    }

    public void Set_UITarget(GameObject prefab)
    {
        // All three lists are cleared together so that their indices stay aligned.
        ControlList.Clear();
        TargetList.Clear();
        MethodList.Clear();

        // Passing true for includeInactive records controls on inactive objects in the prefab as
        // well.
        Component[] buttons = prefab.transform.GetComponentsInChildren(typeof(UIButtonMessage), true);
        Component[] toggles = prefab.transform.GetComponentsInChildren(typeof(UIToggle), true);
        Component[] inputs = prefab.transform.GetComponentsInChildren(typeof(UIInput), true);
        Component[] sliders = prefab.transform.GetComponentsInChildren(typeof(UISlider), true);
        Component[] uibuttons = prefab.transform.GetComponentsInChildren(typeof(UIButton), true);

        // Entries are appended by type in a fixed order: UIButtonMessage, UIToggle, UIInput,
        // UISlider, UIButton. For example, a toggle with two targeted onChange delegates adds two
        // entries that share the same control.
        for (int i = 0; i < buttons.Length; i++)
        {
            UIButtonMessage aButton = buttons[i] as UIButtonMessage;
            // Controls or delegates without a target are not recorded, because there would be no
            // target name to look up later.
            if (aButton.target == null)
                continue;
            ControlList.Add(aButton);
            TargetList.Add(aButton.target.name);
            // The null keeps methods aligned; UIButtonMessage entries are rebound by setting their
            // target object, not through a delegate.
            MethodList.Add(null);
        }

        for (int i = 0; i < toggles.Length; i++)
        {
            UIToggle aToggle = toggles[i] as UIToggle;

            for (int j = 0; j < aToggle.onChange.Count; j++)
            {
                if (aToggle.onChange[j].target == null)
                    continue;
                ControlList.Add(aToggle);
                TargetList.Add(aToggle.onChange[j].target.name);
                MethodList.Add(aToggle.onChange[j]);
            }
        }
        // One UIInput can add entries from both onChange and onSubmit, and all of them point at
        // the same control.
        for (int i = 0; i < inputs.Length; i++)
        {
            UIInput anInput = inputs[i] as UIInput;
            for (int j = 0; j < anInput.onChange.Count; j++)
            {
                if (anInput.onChange[j].target == null)
                    continue;
                ControlList.Add(anInput);
                TargetList.Add(anInput.onChange[j].target.name);
                MethodList.Add(anInput.onChange[j]);
            }
            for (int j = 0; j < anInput.onSubmit.Count; j++)
            {
                if (anInput.onSubmit[j].target == null)
                    continue;
                ControlList.Add(anInput);
                TargetList.Add(anInput.onSubmit[j].target.name);
                MethodList.Add(anInput.onSubmit[j]);
            }
        }
        for (int i = 0; i < sliders.Length; i++)
        {
            UISlider aSlider = sliders[i] as UISlider;
            for (int j = 0; j < aSlider.onChange.Count; j++)
            {
                if (aSlider.onChange[j].target == null)
                    continue;

                ControlList.Add(aSlider);
                TargetList.Add(aSlider.onChange[j].target.name);
                MethodList.Add(aSlider.onChange[j]);
            }
            
        }

        for (int i = 0; i < uibuttons.Length; i++)
        {
            UIButton uibutton = uibuttons[i] as UIButton;
            for (int j = 0; j < uibutton.onClick.Count; j++)
            {
                if (uibutton.onClick[j].target == null)
                    continue;

                ControlList.Add(uibutton);
                TargetList.Add(uibutton.onClick[j].target.name);
                MethodList.Add(uibutton.onClick[j]);
            }
            
        }
    }
    void CleanUpList()
    {
        // Iterates backwards so that RemoveAt does not shift entries not yet visited. Each list
        // drops the same index. Destroyed components compare equal to null through Unity's ==
        // operator.
        for(int i = mcontrols.Count - 1; i >= 0; i--)
        {
            if(mcontrols[i] == null)
            {
                mcontrols.RemoveAt(i);
                mtargets.RemoveAt(i);
                methods.RemoveAt(i);
            }
        }
    }
    public void Set_EventData(Transform uiroot)
    {
        CleanUpList();

        // A false result only means that this entry stayed unbound; the loop continues either way.
        for(int i = 0 ; i < mcontrols.Count; i++)
        {
            if(Set_EventEachControl(uiroot, i) == false)
                continue;
        }

        // Once binding is done this component removes itself; passing true allows the removal even
        // when the component belongs to an asset.
        if (transform.GetComponent("UIEventData") != null)
            DestroyImmediate(transform.GetComponent("UIEventData"), true);

    }
    /// <summary>
    /// Binds entry i against the children of uiroot. Returns false when the control's object no
    /// longer carries a component of that type or when the target name is not found under uiroot.
    /// Otherwise returns true, including for types that no branch handles.
    /// </summary>
    public bool Set_EventEachControl(Transform uiroot, int i)
    {
        if (ControlList[i] is UIButtonMessage)
        {
            if (ControlList[i].GetComponent<UIButtonMessage>() == null)
                return false;
            if (uiroot.FindChild(TargetList[i]) == null)
                return false;
            (ControlList[i] as UIButtonMessage).target = uiroot.FindChild(TargetList[i]).gameObject;
        }
        else if (ControlList[i] is UIToggle)
        {
            if (ControlList[i].GetComponent<UIToggle>() == null)
                return false;
            if (uiroot.FindChild(TargetList[i]) == null)
                return false;
            MethodList[i].target = uiroot.FindChild(TargetList[i]).gameObject.GetComponent<MonoBehaviour>();
            // EventDelegate.Add keeps the delegates already in the list, so a control with several
            // stored delegates keeps them all bound.
            EventDelegate.Add((ControlList[i] as UIToggle).onChange, MethodList[i]);

        }
        else if (ControlList[i] is UIInput)
        {
            if (ControlList[i].GetComponent<UIInput>() == null)
                return false;
            if (uiroot.FindChild(TargetList[i]) == null)
                return false;
            MethodList[i].target = uiroot.FindChild(TargetList[i]).gameObject.GetComponent<MonoBehaviour>();
            UIInput anInput = ControlList[i] as UIInput;
            string method = MethodList[i].methodName;
            // Entries stored from onChange go back to onChange; the rest go to onSubmit.
            EventDelegate.Add(anInput.onChange.Exists(d => d.methodName == method) ? anInput.onChange : anInput.onSubmit, MethodList[i]);

        }
        else if (ControlList[i] is UISlider)
        {
            if (ControlList[i].GetComponent<UISlider>() == null)
                return false;
            if (uiroot.FindChild(TargetList[i]) == null)
                return false;
            MethodList[i].target = uiroot.FindChild(TargetList[i]).gameObject.GetComponent<MonoBehaviour>();
            EventDelegate.Add((ControlList[i] as UISlider).onChange, MethodList[i]);

        }
        else if (ControlList[i] is UIButton)
        {
            if (ControlList[i].GetComponent<UIButton>() == null)
                return false;
            if (uiroot.FindChild(TargetList[i]) == null)
                return false;
            MethodList[i].target = uiroot.FindChild(TargetList[i]).gameObject.GetComponent<MonoBehaviour>();
            EventDelegate.Add((ControlList[i] as UIButton).onClick, MethodList[i]);

        }
        return true;
    }
}
