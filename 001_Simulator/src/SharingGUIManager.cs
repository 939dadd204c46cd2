/*
 * Prime31 GUI behaviour that adds nothing to MonoBehaviourGUI.
 */
using UnityEngine;
using Prime31;


public class SharingGUIManager : MonoBehaviourGUI
{
}
