// Stand-in for NGUI's UIDragScrollView: lets a drag on its object scroll the scroll view; there is
// no dragging here.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
