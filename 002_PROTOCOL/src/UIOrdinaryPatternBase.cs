/*
 * Base for patterns started after an enable pattern; EndOrdinaryPattern here only logs completion.
 */
using UnityEngine;

public class UIOrdinaryPatternBase : MonoBehaviour
{
    public virtual void PlayOrdinaryPattern()
    {
    }

    public virtual void Stop()
    {
    }

    public void EndOrdinaryPattern()
    {
        Debug.Log("EndOrdinaryPattern Done");
    }
}
