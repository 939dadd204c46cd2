// Stand-in for NGUI's UILabel: a widget that shows text; it holds the text, font and effect colour.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 16;
	public Color effectColor = Color.black;
	public UIFont bitmapFont;
}
