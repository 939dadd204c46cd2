// Stand-in for the Unity engine's UnityEngine.AnimationCurve: keys joined by Hermite curves,
// evaluated for real (clamped before the first and after the last key).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationCurve
	{
		private readonly List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			foreach (Keyframe key in keys)
			{
				AddKey(key);
			}
		}

		public int AddKey(Keyframe key)
		{
			int index = 0;
			while (index < m_Keys.Count && m_Keys[index].time < key.time)
			{
				index++;
			}
			if (index < m_Keys.Count && m_Keys[index].time == key.time)
			{
				return -1;
			}
			m_Keys.Insert(index, key);
			return index;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public float Evaluate(float time)
		{
			if (m_Keys.Count == 0)
			{
				return 0f;
			}
			if (time <= m_Keys[0].time)
			{
				return m_Keys[0].value;
			}
			Keyframe last = m_Keys[m_Keys.Count - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int i = 1;
			while (m_Keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = m_Keys[i - 1];
			Keyframe k1 = m_Keys[i];
			float dt = k1.time - k0.time;
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
		}
	}
}
