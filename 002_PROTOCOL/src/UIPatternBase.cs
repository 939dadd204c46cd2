/*
 * Holds one optional end callback; SetEndCallback replaces any previous one, and EndPattern
 * invokes it only when one is set.
 */
using UnityEngine;

public class UIPatternBase : MonoBehaviour
{
    public delegate void EndCallBack();
    protected EndCallBack _endCallback;

    public void SetEndCallback(EndCallBack callback)
    {
        _endCallback = callback;
    }

    protected void EndPattern()
    {
        if (_endCallback == null)
            return;

        _endCallback();
    }
}
