// Stand-in for NGUI's UIBasicSprite: the base of sprites and textures, holding how it is filled
// and flipped.
public class UIBasicSprite : UIWidget
{
	public enum FillDirection
	{
		Radial360,
	}

	public enum Flip
	{
		Nothing,
		Horizontally,
	}

	public FillDirection fillDirection = FillDirection.Radial360;
	public float fillAmount = 1f;
	public bool invert;
	public Flip flip = Flip.Nothing;
}
