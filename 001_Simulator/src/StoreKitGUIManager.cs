using UnityEngine;
using Prime31;
using ICSharpCode.SharpZipLib.Zip;


/// <summary>
/// An empty subclass that only inherits MonoBehaviourGUI behaviour.
/// </summary>
public class StoreKitGUIManager : MonoBehaviourGUI
{
}
