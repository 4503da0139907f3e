using UnityEngine;

/// <summary>
/// What the player's fingers do on the level, read from the engine's Input once a frame (the
/// mouse counts as one finger when nothing touches the screen):
/// a tap is a press let go without wandering more than TapSlop pixels and without a second finger;
/// a drag is one finger moving after it has wandered that far, and DragDelta is the pan that keeps
/// the ground under the finger (the opposite of the finger's move, in pixels);
/// a pinch is two fingers, and ScaleDelta is how much closer they came this frame (in pixels), so
/// pinching in zooms out and spreading zooms in.
/// </summary>
public static class TouchInput
{
    const float TapSlop = 10f;

    static int readFrame = -1;

    static bool tapped;
    static Vector2 tapPosition;
    static bool dragging;
    static Vector2 dragDelta;
    static bool scaling;
    static float scaleDelta;

    // The press being followed.
    static bool pressed;
    static bool wandered;
    static bool pinched;
    static Vector2 pressStart;
    static Vector2 lastPosition;
    static float lastSpan = -1f;

    public static bool Tapped { get { Read(); return tapped; } }
    public static Vector2 TapPosition { get { Read(); return tapPosition; } }
    public static bool Dragging { get { Read(); return dragging; } }
    public static Vector2 DragDelta { get { Read(); return dragDelta; } }
    public static bool Scaling { get { Read(); return scaling; } }
    public static float ScaleDelta { get { Read(); return scaleDelta; } }

    static void Read()
    {
        if (readFrame == Time.frameCount)
            return;
        readFrame = Time.frameCount;

        tapped = false;
        dragging = false;
        dragDelta = Vector2.zero;
        scaling = false;
        scaleDelta = 0f;

        Touch[] touches = Input.touches;
        if (touches.Length >= 2)
        {
            float span = (touches[0].position - touches[1].position).magnitude;
            if (lastSpan >= 0f)
            {
                scaleDelta = lastSpan - span;
                scaling = scaleDelta != 0f;
            }
            lastSpan = span;
            // A press that had a second finger is never a tap; the finger left after it drags.
            pressed = true;
            pinched = true;
            wandered = true;
            lastPosition = touches[0].position;
            return;
        }
        lastSpan = -1f;

        bool down, held, up;
        Vector2 position;
        if (touches.Length == 1)
        {
            Touch touch = touches[0];
            position = touch.position;
            down = touch.phase == TouchPhase.Began;
            up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
            held = !down && !up;
            if (touch.phase == TouchPhase.Canceled)
                pinched = true;
            if (!pressed && !down && !up)
            {
                // The finger left from a pinch, or one pressed before the level read any input.
                pressed = true;
                wandered = true;
                pinched = true;
                pressStart = position;
                lastPosition = position;
            }
        }
        else
        {
            position = Input.mousePosition;
            down = Input.GetMouseButtonDown(0);
            up = Input.GetMouseButtonUp(0);
            held = !down && !up && Input.GetMouseButton(0);
        }

        if (down)
        {
            pressed = true;
            wandered = false;
            pinched = false;
            pressStart = position;
            lastPosition = position;
            return;
        }
        if (!pressed)
            return;

        if (!wandered && (position - pressStart).magnitude > TapSlop)
            wandered = true;
        if (wandered && position != lastPosition)
        {
            dragging = true;
            dragDelta = lastPosition - position;
        }
        lastPosition = position;

        if (up)
        {
            if (!wandered && !pinched)
            {
                tapped = true;
                tapPosition = position;
            }
            pressed = false;
        }
        else if (!held)
        {
            // The press ended without its release being seen.
            pressed = false;
        }
    }
}
