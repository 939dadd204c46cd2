// Stand-in for NGUI's UISprite: a widget that shows one sprite of an atlas, by name.
public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}
