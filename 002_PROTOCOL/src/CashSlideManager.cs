/*
 * AppFirstLaunched creates a persistent "CashSlide" GameObject with CashSlide attached, and that
 * component's Awake starts the launch report.
 */
using UnityEngine;

public class CashSlideManager : NrTSingleton<CashSlideManager>
{
    private CashSlideManager()
    {

    }

    public void AppFirstLaunched()
    {
        GameObject go = new GameObject();
        go.name = "CashSlide";
        go.AddComponent<CashSlide>();
        Object.DontDestroyOnLoad(go);
    }
}
