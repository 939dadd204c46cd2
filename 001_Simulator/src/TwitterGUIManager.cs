/*
 * Prime31 GUI behaviour with no members of its own beyond MonoBehaviourGUI.
 */
using UnityEngine;
using Prime31;


public class TwitterGUIManager : MonoBehaviourGUI
{
}
