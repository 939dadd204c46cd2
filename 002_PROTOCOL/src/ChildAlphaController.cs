/*
 * On each Update, in edit mode as well, sets the alpha of every UIWidget cached at OnEnable to the
 * serialized value and keeps each widget's RGB.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChildAlphaController : MonoBehaviour
{
    UIWidget[] _widgets;
    [SerializeField]
    private float _alpha = 1.0f;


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
            // Widgets already at that alpha are skipped, so their color is not reassigned.
            if (widget.color.a == _alpha)
                continue;

            widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, _alpha);
        }
    }
}
