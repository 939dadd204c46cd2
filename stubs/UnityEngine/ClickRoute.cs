// Part of the UnityEngine stand-in: the click route a prefab's art gives a control (the handler
// set on its button in the editor). A "NAME -> TARGET.Method" line of a NAME.prefab file puts one
// on NAME: a click on it sends Method to TARGET, the object of that name in the same prefab.
namespace UnityEngine
{
	internal class ClickRoute : MonoBehaviour
	{
		public GameObject target;

		public string method;

		private void OnClick()
		{
			target.SendMessage(method);
		}
	}
}
