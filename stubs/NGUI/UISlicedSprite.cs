// Stand-in for NGUI's UISlicedSprite, the older name of a UISprite drawn nine-sliced.
public class UISlicedSprite : UISprite
{
}
