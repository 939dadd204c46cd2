using UnityEngine;

/// <summary>
/// UI Widgets use this touch interface in order to manuall
/// create simulated touches for mouse and in the future via
/// hardware games console inputs.
/// </summary>
public struct tk2dUITouch {
    /// <summary>
    /// Finger id given to touches simulated from the mouse.
    /// </summary>
    public const int MOUSE_POINTER_FINGER_ID = 9999;

    /// <summary>
    /// The call to this() is needed so a struct with auto-properties is fully assigned before the
    /// setters run.
    /// </summary>
    public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime) : this() {
        phase = _phase;
        fingerId = _fingerId;
        position = _position;
        deltaPosition = _deltaPosition;
        deltaTime = _deltaTime;
    }

    /// <summary>
    /// Copies only these five values from the Unity Touch.
    /// </summary>
    public tk2dUITouch(Touch touch) : this() {
        phase = touch.phase;
        fingerId = touch.fingerId;
        position = touch.position;
        deltaPosition = touch.deltaPosition;
        deltaTime = touch.deltaTime;
    }

    /// <summary>
    /// The phase of the touch.
    /// </summary>
    public TouchPhase phase { get; private set; }

    /// <summary>
    /// The finger ID that the touch corresponds to.
    /// </summary>
    public int fingerId { get; private set; }

    /// <summary>
    /// The position of the touch.
    /// </summary>
    public Vector2 position { get; private set; }

    /// <summary>
    /// The delta position of the touch.
    /// </summary>
    public Vector2 deltaPosition { get; private set; }

    /// <summary>
    /// Delta time since last update.
    /// </summary>
    public float deltaTime { get; private set; }

    /// <summary>
    /// Comma-separated in the order phase, fingerId, position, deltaPosition, deltaTime, for
    /// logging.
    /// </summary>
    public override string ToString() {
        return string.Concat(
            phase.ToString(), ",",
            fingerId, ",",
            position, ",",
            deltaPosition, ",",
            deltaTime
        );
    }
}
