// Stand-in for NGUI's UISprite: a widget that shows one sprite of an atlas, by name. On blank art
// (a placeholder's) its atlas is a blank one, as the art would give every sprite one.
public class UISprite : UIBasicSprite
{
	private UIAtlas mAtlas;
	public string spriteName;

	public UIAtlas atlas
	{
		get
		{
			if (mAtlas == null && gameObject.IsPlaceholder)
			{
				mAtlas = gameObject.AddComponent<UIAtlas>();
			}
			return mAtlas;
		}
		set { mAtlas = value; }
	}
}
