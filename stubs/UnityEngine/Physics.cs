// Stand-in for the Unity engine's UnityEngine.Physics: a ray hits the box of an active object's
// BoxCollider (its center and size, scaled, about the object's position; rotation is not taken) on
// the layers of the mask, else the map's ground, whose art is not in the files: the square of the
// plane y = 0 from (0, 0) to (EngineLoop.GroundSize, EngineLoop.GroundSize), which every ray that
// reaches it hits (with no collider).
namespace UnityEngine
{
	public class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			float nearest = distance;
			bool hit = false;
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				BoxCollider box = go.activeInHierarchy ? (BoxCollider)go.FindComponent(typeof(BoxCollider)) : null;
				float at;
				if (box != null && box.enabled && (layerMask & (1 << go.layer)) != 0 && HitsBox(ray, box, out at) && at <= nearest)
				{
					nearest = at;
					hitInfo.point = ray.GetPoint(at);
					hitInfo.collider = box;
					hit = true;
				}
			}
			if (!hit && ray.direction.y < 0f && -ray.origin.y / ray.direction.y <= distance)
			{
				Vector3 ground = ray.GetPoint(-ray.origin.y / ray.direction.y);
				hit = ground.x >= 0f && ground.z >= 0f && ground.x <= EngineLoop.GroundSize && ground.z <= EngineLoop.GroundSize;
				hitInfo.point = hit ? ground : Vector3.zero;
			}
			return hit;
		}

		private static bool HitsBox(Ray ray, BoxCollider box, out float at)
		{
			Vector3 scale = box.transform.lossyScale;
			Vector3 center = box.transform.position + Vector3.Scale(box.center, scale);
			Vector3 half = Vector3.Scale(box.size, scale) * 0.5f;
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z }, direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] mid = { center.x, center.y, center.z }, size = { Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z) };
			float near = float.MinValue, far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float o = origin[i], d = direction[i], min = mid[i] - size[i], max = mid[i] + size[i];
				if (d == 0f)
				{
					if (o < min || o > max)
					{
						at = 0f;
						return false;
					}
					continue;
				}
				float t1 = (min - o) / d, t2 = (max - o) / d;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			at = Mathf.Max(near, 0f);
			return near <= far && far >= 0f;
		}
	}
}
