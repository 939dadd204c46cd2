// Stand-in for NGUI's UIWidgetContainer: the base of the controls that hold widgets.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
