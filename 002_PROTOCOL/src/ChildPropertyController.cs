/*
 * On each Update, in edit mode as well, overwrites the whole color of every UIWidget cached at
 * OnEnable with the serialized color, alpha included.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChildPropertyController : MonoBehaviour
{
    UIWidget[] _widgets;

    // BlendColor
    [SerializeField]
    private Color _aniColor = Color.white;


    void OnEnable()
    {
        _widgets = GetComponentsInChildren<UIWidget>();
    }

    void Update()
    {
        ColorSetting();
    }

    void ColorSetting()
    {
        if (_widgets == null)
            return;

        foreach (UIWidget widget in _widgets)
        {
            widget.color = _aniColor;
        }
    }
}
