/*
 * Flags an effect when its callback fires, so CResourceGathering.Update destroys it.
 */
using UnityEngine;
using Teldetec.Framework.Stage;

public class ResourceGatheringEffect : MonoBehaviour
{
	public bool		_remove;
	public void OnFinish()
	{
		_remove = true;
	}
}
