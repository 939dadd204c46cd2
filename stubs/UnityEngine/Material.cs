// Stand-in for the Unity engine's UnityEngine.Material: a material; nothing is drawn. The values
// set on it are kept, so that what the code sets it reads back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }

		public Texture mainTexture { get; set; }

		public Vector2 mainTextureOffset { get; set; }

		public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

		public bool HasProperty(string propertyName)
		{
			return m_Values.ContainsKey(propertyName);
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
		}

		public void SetColor(string propertyName, Color color)
		{
			m_Values[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			object value;
			return m_Values.TryGetValue(propertyName, out value) ? (Color)value : default(Color);
		}

		public void SetFloat(string propertyName, float value)
		{
			m_Values[propertyName] = value;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_Values[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			object value;
			return m_Values.TryGetValue(propertyName, out value) ? value as Texture : null;
		}
	}
}
