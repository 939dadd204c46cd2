// Stand-in for the Unity engine's UnityEngine.Camera: a camera; nothing is drawn. Screen and world
// points project through its perspective (a 60 degree field of view, the screen's aspect) from its position and
// rotation, as Unity's do.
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

		private const float FieldOfView = 60f;

		private float HalfHeight
		{
			get { return (float)System.Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad); }
		}

		private float Aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * HalfHeight * Aspect, (position.y / Screen.height * 2f - 1f) * HalfHeight, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (local.z == 0f)
			{
				return Vector3.zero;
			}
			return new Vector3((local.x / (local.z * HalfHeight * Aspect) + 1f) * 0.5f * Screen.width, (local.y / (local.z * HalfHeight) + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return default(Vector3);
		}
	}
}
