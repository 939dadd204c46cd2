/*
 * Starting a disable pattern stops any ordinary pattern on the object. Ending one calls
 * EndPattern, then the subclass exit hook, then deactivates the object.
 */
using UnityEngine;

public class UIDisablePatternBase : UIPatternBase
{
    public virtual void PlayDisablePattern()
    {
        UIOrdinaryPatternBase ordinaryPattern = GetComponent<UIOrdinaryPatternBase>();
        if ( null == ordinaryPattern ) return;
        ordinaryPattern.Stop();
    }
    
    public virtual void EndDisablePatternExit()
    {
    }

    public void EndDisablePattern()
    {
        EndPattern();

        EndDisablePatternExit();
        NGUITools.SetActive(gameObject, false);
    }
}
