/*
 * Declares an empty GUI component that derives from MonoBehaviourGUI.
 */
using UnityEngine;
using Prime31;


public class StoreKitGUIManager : MonoBehaviourGUI
{
}
