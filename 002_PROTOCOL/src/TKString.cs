/// <summary>
/// Moves text between strings and the fixed char buffers of the packets, which end at the first
/// '\0'.
/// </summary>
public class TKString
{
	public static string NEWString(char[] buffer)
	{
		if (buffer == null)
			return string.Empty;
		int length = System.Array.IndexOf(buffer, '\0');
		if (length < 0)
			length = buffer.Length;
		return new string(buffer, 0, length);
	}

	public static char[] StringChar(string text)
	{
		char[] buffer = null;
		StringChar(text, ref buffer);
		return buffer;
	}

	/// <summary>
	/// Copies text into buffer, cut to leave room for the closing '\0', and clears the rest. A null
	/// buffer is made just long enough.
	/// </summary>
	public static void StringChar(string text, ref char[] buffer)
	{
		if (text == null)
			text = string.Empty;
		if (buffer == null)
			buffer = new char[text.Length + 1];
		int length = System.Math.Min(text.Length, buffer.Length - 1);
		for (int i = 0; i < buffer.Length; i++)
			buffer[i] = (i < length) ? text[i] : '\0';
	}
}
