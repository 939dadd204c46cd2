// Stand-in for the Unity engine's UnityEngine.Camera: a camera; nothing is drawn, points do not project.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public int cullingMask { get; set; } = -1;

		public static Camera main
		{
			get
			{
				foreach (Camera camera in allCameras)
				{
					if (camera.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (Camera camera in (Camera[])FindObjectsOfType(typeof(Camera)))
				{
					if (camera.enabled)
					{
						cameras.Add(camera);
					}
				}
				return cameras.ToArray();
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return default(Ray);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return default(Vector3);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return default(Vector3);
		}
	}
}
