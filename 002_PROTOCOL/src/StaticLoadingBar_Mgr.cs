/*
 * Drives a loading-bar panel. Initialize_loadingBar opens the panel and caches its slider and
 * labels, and SetLoadingBar_Value then updates them. Before initialization the controls are null,
 * so updates do nothing.
 */
using UnityEngine;

static public class StaticLoadingBar_Mgr
{
    static private UISlider sliderProgress;
    static private UILabel labelProgress;
    static private UILabel labelTitle;

    static private UIPanel mainPanel = null;

    static public void Initialize_loadingBar(string _strTitle)
    {
        mainPanel = UITool.OpenPanel("LoadingBar");

        sliderProgress = UITool.GetControl<UISlider>(mainPanel, "LoadingBarUISlider");
        labelProgress = UITool.GetControl<UILabel>(mainPanel, "LoadingBar_PercentText");
        labelTitle = UITool.GetControl<UILabel>(mainPanel, "LoadingBar_Text");

        if ( null != labelTitle )
        {
            labelTitle.text = _strTitle;
        }

    }

    static public void SetLoadingBar_Value(float _values)
    {
        if (null != sliderProgress)
        {
            sliderProgress.value = _values;
        }

        if (null != labelProgress)
        {
            // The value is a 0 to 1 fraction shown as a rounded percent; 0.456 shows "46%".
            labelProgress.text = string.Format("{0:###,0}%", _values * 100.0f);
        }

    }
}
