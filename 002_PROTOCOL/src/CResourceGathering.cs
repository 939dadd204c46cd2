/*
 * Flies a resource icon from a world object to its counter in the UI, then updates that counter
 * once the flight ends. Add projects the source position into the UI camera's space, spawns the
 * icon prefab there, registers a ResourceGatheringObject in objs and starts a tween. The tween's
 * finish callback sets _remove on that object. Update, called each frame from outside, destroys
 * every flagged entry of objs and effects. Then, for rice and tree only, it passes the stored old
 * and new amounts to ResourceUIManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ValtaNix;
using Teldetec.Framework.Stage;

public class CResourceGathering : NrTSingleton<CResourceGathering>
{
	/// <summary>
	/// Icons currently in flight; Add appends them, and Update removes those whose tween has
	/// finished.
	/// </summary>
	public List<ResourceGatheringObject>	objs = new List<ResourceGatheringObject>();
	/// <summary>
	/// Update destroys and drops each effect once its _remove flag is set.
	/// </summary>
	public List<ResourceGatheringEffect>	effects = new List<ResourceGatheringEffect>();

	private CResourceGathering () {}

	public new bool Initialize()
	{
		return true;
	}

	public void Update()
	{
		// Flagged entries are collected first, because removing from a List inside its own foreach
		// throws InvalidOperationException.
		List<ResourceGatheringObject>	delete_obj = new List<ResourceGatheringObject>();
		List<ResourceGatheringEffect>	delete_effect = new List<ResourceGatheringEffect>();

		foreach(ResourceGatheringObject o in objs)
		{
			if(o._remove)
			{
				delete_obj.Add(o);
			}
		}

		foreach(ResourceGatheringEffect o in effects)
		{
			if(o._remove)
			{
				delete_effect.Add(o);
			}
		}

		foreach(ResourceGatheringObject o in delete_obj)
		{
			GameObject.Destroy(o.gameObject);
			objs.Remove(o);
		}

		foreach(ResourceGatheringEffect o in delete_effect)
		{
			GameObject.Destroy(o.gameObject);
			effects.Remove(o);
		}

		// The counter update runs after removal and covers only RICE and TREE; other types, such
		// as the prison icon, are just destroyed.
		foreach(ResourceGatheringObject o in delete_obj)
		{
			if(o._resource_type == ResourceUIManager.eResourceType.RICE)
			{
				NrTSingleton<ResourceUIManager>.Instance.SetRice(o.value_old, o.value_new);
			}
			else if(o._resource_type == ResourceUIManager.eResourceType.TREE)
			{
				NrTSingleton<ResourceUIManager>.Instance.SetTree(o.value_old, o.value_new);
			}
		}

		delete_obj.Clear();
		delete_effect.Clear();
	}

	/// <summary>
	/// Rotates _target counterclockwise about _center in the XY plane by degree, keeping _target.z.
	/// For example, (1,0) about (0,0) by 90 gives cos 0 and sin 1, so x = 1·0 − 0·1 = 0 and y = 0·0
	/// + 1·1 = 1, which is (0,1).
	/// </summary>
	Vector3 _rotate(Vector3 _target, Vector3 _center, float degree) 
	{ 
		Vector3 pos_new = new Vector3(); 
		pos_new.z = _target.z; 
        
		double rad = degree * (System.Math.PI) / 180.0; 
		float cosValue = (float)(System.Math.Cos(rad)); 
		float sinValue = (float)(System.Math.Sin(rad)); 
		float dx = _target.x - _center.x; 
		float dy = _target.y - _center.y; 
		pos_new.x = dx * cosValue - dy * sinValue; 
		pos_new.y = dy * cosValue + dx * sinValue; 
		pos_new.x += _center.x; 
		pos_new.y += _center.y; 

		return pos_new; 
	}

	public void Add(Scene.Type _scene, ResourceUIManager.eResourceType _resource,
		GameObject _src, 
		int value_old,
		int value_new)
	{
		// A null result means no open dialog shows this resource in this scene, so nothing is
		// spawned and nothing is logged.
		ResourceUIData	data = NrTSingleton<ResourceUIManager>.Instance.GetResourceUIData(_scene, _resource);
		
		if(null == data)
			return;
		
		GameObject _dest = data.icon.gameObject;

		if(null == _dest)
		{
			NDebug.LogError("_dest is null. scene:{0}, resource:{1}", _scene, _resource);
			return;
		}

		Camera _src_cam = NGUITools.FindCameraForLayer(_src.layer);

		if(null == _src_cam)
		{
			NDebug.LogError("_src_cam is null");
			return;
		}

		Camera _dest_cam = NGUITools.FindCameraForLayer(_dest.layer);

		if(null == _dest_cam)
		{
			NDebug.LogError("_dest_cam is null");
			return;
		}

		// The source's world position goes to screen space through its own camera and back to
		// world space through the UI camera, so the icon appears over the same screen spot. Its z
		// is then taken from the destination so it lies on the UI plane.
		Vector3 dest_pos = _dest_cam.ScreenToWorldPoint(_src_cam.WorldToScreenPoint(_src.transform.position));
		dest_pos.z = _dest.transform.position.z;

		string	path = "Interface/";

		// RICE and TREE have their own prefabs; every other type falls back to the prison icon.
		if(_resource == ResourceUIManager.eResourceType.RICE)
			path += "RiceIcon";
		else if(_resource == ResourceUIManager.eResourceType.TREE)
			path += "TreeIcon";
		else
			path += "PrisonIcon";

		UnityEngine.Object		prefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);

		if(null == prefab)
		{
			NDebug.LogError("Can't find obj prefab " + path);
			return;
		}

		GameObject movingobj = UnityEngine.Object.Instantiate(prefab) as GameObject;

		if(null == movingobj)
		{
			NDebug.LogError("movingobj is null.");
			return;
		}

		movingobj.transform.position = dest_pos;
		// Sharing the destination's parent, local scale and layer lets the destination's camera
		// render the icon at the counter icon's size.
		movingobj.transform.parent = _dest.transform.parent;
		movingobj.transform.localScale = _dest.transform.localScale;
		movingobj.layer = _dest.layer;
		
		ResourceGatheringObject	script = movingobj.AddComponent<ResourceGatheringObject>() as ResourceGatheringObject;
		script._scene_type = _scene;
		script._resource_type = _resource;
		script.value_old		= value_old;
		script.value_new		= value_new;

		objs.Add(script);

		Vector3 start = movingobj.transform.position;
		Vector3 end = _dest.transform.position;
		Vector3 dir = (end - start);
		dir.Normalize();
		dir = new Vector3(-dir.y, dir.x) * 0.1f;
		Vector3 center = (end + start) / 2;
		Vector3 end2 = center + dir;
		
		Vector3[] paths = {end2, end};
		// The tween runs from the spawn point to the counter icon. Its OnFinish callback only
		// flags the object; the next Update destroys it and changes the counter.
		TsTween.Helper.ItemMoveTo(movingobj, _dest_cam, "Drain", start, end, new Action(script.OnFinish));
	}

	/// <summary>
	/// Destroys each in-flight icon and empties objs without passing any pending amounts to
	/// ResourceUIManager.
	/// </summary>
	public void Clear()
	{
		foreach(ResourceGatheringObject o in objs)
		{
			GameObject.Destroy(o.gameObject);
		}

		objs.Clear();
	}
}
