/*
 * Provides a public Trigger method with no body, so calls to it have no effect.
 */
using UnityEngine;


public class HelpUnitUIAnimationEventTrigger : MonoBehaviour
{
    public void Trigger()
    {
    }
}
