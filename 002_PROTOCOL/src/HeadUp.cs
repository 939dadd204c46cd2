/*
 * Abstract base class for head-up MonoBehaviours. It holds the owner object and helpers that
 * connect an NGUI control's event to a callback. CreateEvent gets or adds a component of type T
 * and passes it to BindEvent, which chooses the event by control type.
 */
#pragma warning disable 618
using UnityEngine;

//! 모든 HeadUp들의 기본 클래스
public abstract class HeadUp : UnityEngine.MonoBehaviour 
{
    public GameObject Owner { get; set; }

    protected void CreateEvent<T>(GameObject EventObject, EventDelegate.Callback _del) where T : Component
    {
        T ctrl = EventObject.GetComponent<T>();

        if (ctrl == null)
        {
            ctrl = EventObject.AddComponent<T>();
        }

        BindEvent(ctrl, _del);
    }

    protected void BindEvent(Component _control, EventDelegate.Callback _del)
    {
        if (_control == null)
        {
            Debug.LogWarning(" UI컨트롤이 null값을 가지고 있습니다.");
            return;
        }

        if (_control is UIButton)
        {
            BoxCollider _collider = _control.gameObject.GetComponent<BoxCollider>();
            if (_collider == null)
            {
                // A button without a BoxCollider gets a widget collider so it can receive clicks.
                NGUITools.AddWidgetCollider(_control.gameObject);
            }
            // Buttons bind onClick, while toggles, sliders and inputs bind onChange; any other
            // component type is ignored without a message.
            EventDelegate.Add((_control as UIButton).onClick, _del);
        }
        else if (_control is UIToggle)
            EventDelegate.Add((_control as UIToggle).onChange, _del);
        else if (_control is UISlider)
            EventDelegate.Add((_control as UISlider).onChange, _del);
        else if (_control is UIInput)
            EventDelegate.Add((_control as UIInput).onChange, _del);
    }
}
