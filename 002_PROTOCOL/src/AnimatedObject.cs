using UnityEngine;

/// <summary>
/// A 3D unit's model that can blink: StartBlink with a value above zero switches its materials'
/// colour between white and (r, g, b), that many times a second, until StartBlink with zero ends it.
/// </summary>
public class AnimatedObject : MonoBehaviour
{
	private float blinkValue = 0f;
	private Color blinkColor = Color.white;

	public void StartBlink(float blinkValue, float r, float g, float b)
	{
		this.blinkValue = blinkValue;
		this.blinkColor = new Color(r, g, b);
		if (blinkValue <= 0f)
		{
			MaterialController.ChangeColor(gameObject, "_Color", Color.white);
		}
	}

	private void Update()
	{
		if (blinkValue <= 0f)
		{
			return;
		}
		bool on = ((int)(Time.time * blinkValue * 2f) % 2) == 0;
		MaterialController.ChangeColor(gameObject, "_Color", on ? blinkColor : Color.white);
	}
}
