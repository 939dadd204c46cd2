// Stand-in for Prime31's MonoBehaviourGUI: the base of the plug-ins' demo screens; the screens here
// use none of its drawing helpers.
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour
	{
	}
}
