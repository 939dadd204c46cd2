/*
 * Prime31 GUI behaviour exposing a public cube GameObject field, assignable in the Inspector.
 */
using UnityEngine;
using Prime31;


public class FacebookGUIManager : MonoBehaviourGUI
{
	public GameObject cube;
}
