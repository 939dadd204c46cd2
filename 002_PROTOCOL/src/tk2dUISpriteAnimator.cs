using UnityEngine;

/// <summary>
/// Sprite animator that isn't affected by Time.timeScale.
/// Works best when used in conjunction with tk2dUITime.
/// </summary>
[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator {
    /// <summary>
    /// It's LateUpdate now instead of Update in the base class.
    /// </summary>
    public override void LateUpdate() {
        // Advances by tk2dUITime.deltaTime, so the animation keeps playing while Time.timeScale is
        // 0.
        UpdateAnimation(tk2dUITime.deltaTime);
    }
}
