// Stand-in for the Unity engine's UnityEngine.TextAsset: a text file read by Resources.Load.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] m_Bytes;
		private readonly string m_Text;

		internal TextAsset(string name, byte[] bytes, string text)
		{
			this.name = name;
			m_Bytes = bytes;
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}

		public override string ToString()
		{
			return m_Text;
		}
	}
}
