/*
 * Holds a flying icon's scene, type and old and new amounts; OnFinish flags it for
 * CResourceGathering.Update.
 */
using UnityEngine;
using Teldetec.Framework.Stage;

public class ResourceGatheringObject : MonoBehaviour
{
    public Scene.Type _scene_type;
	public ResourceUIManager.eResourceType _resource_type;
	public int		value_old;
	public int		value_new;
	public bool		_remove;
	public void OnFinish()
	{
		_remove = true;
	}
}
