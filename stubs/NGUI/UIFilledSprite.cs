// Stand-in for NGUI's UIFilledSprite, the older name of a UISprite drawn partly filled.
public class UIFilledSprite : UISprite
{
}
