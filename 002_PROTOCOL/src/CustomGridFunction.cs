/*
 * Base component for a grid row. Awake calls BindControls and then BindEvents, which subclasses
 * override to look up their widgets and hook callbacks. SetGridData is the hook a subclass
 * overrides to fill the row from an object array.
 */
using UnityEngine;

public class CustomGridFunction : MonoBehaviour
{
	protected virtual void Awake()
	{
		this.BindControls();
		this.BindEvents();
	}
	protected virtual void BindControls()
	{

	}
	protected virtual void BindEvents()
	{
		
	}

	public virtual void SetGridData(object[] obj)
	{
	}

	/// <summary>
	/// Adds the callback to onClick for a UIButton, or to onChange for a toggle, slider or input,
	/// testing in that order; a null control logs a warning, and other component types are ignored.
	/// </summary>
	public virtual void BindEvent( UnityEngine.Component _control, EventDelegate.Callback _del )
	{
		if( _control == null ) {
			Debug.LogWarning( " UI컨트롤이 null값을 가지고 있습니다." );
			return;
		}

		if( _control as UIButton ) {
			EventDelegate.Add( (_control as UIButton).onClick, _del );
		} else if( _control as UIToggle ) {
			EventDelegate.Add( (_control as UIToggle).onChange, _del );
		} else if( _control as UISlider ) {
			EventDelegate.Add( (_control as UISlider).onChange, _del );
		} else if( _control as UIInput ) {
			EventDelegate.Add( (_control as UIInput).onChange, _del );
		}
	}

	/// <summary>
	/// Finds the named child and takes its ComponentIdx-th component of type T. If the child or the
	/// component is missing, it logs an error and leaves _control as it was; ComponentIdx must be
	/// below the number of matching components.
	/// </summary>
	public void BindControl<T>(Transform trans, ref T _control, string _name, int ComponentIdx = 0) where T : Component
	{
		Transform child = NkUtil.GetChild(trans, _name);
		T[] components = null;
		// components stays null only when no child was found.
		if(child != null)
			components = child.gameObject.GetComponents<T>();
		if(components == null)
		{
			Debug.LogError(string.Format("{0} 이름의 Prefab에서 {1}를 찾을 수 없습니다. 프리펩을 확인해주세요", trans.name, _name));
			return;
		}
			
		if (components.Length <= 0) {
			Debug.LogError (string.Format ("Not Find Control___{0}___{1}", trans.name, _name));
			return;
		}
		_control = components [ComponentIdx];
	}
}
