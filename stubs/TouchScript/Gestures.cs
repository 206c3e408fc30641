// Stand-in for TouchScript's press, release and screen-transform gestures, polling the engine's pointer.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        public Vector2 ScreenPosition => Input.mousePosition;
    }

    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;

        void Update()
        {
            if (Input.GetMouseButtonDown(0)) Pressed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;

        void Update()
        {
            if (Input.GetMouseButtonUp(0)) Released?.Invoke(this, EventArgs.Empty);
        }
    }

    // A class, not a namespace, so that `TransformGestures.ScreenTransformGesture` resolves under `using TouchScript.Gestures;`.
    public static class TransformGestures
    {
        // Transformed in each frame after the press in which the held pointer has moved.
        public class ScreenTransformGesture : Gesture
        {
            public event EventHandler<EventArgs> Transformed;
            Vector2 last;

            void Update()
            {
                var p = ScreenPosition;
                if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && p != last) Transformed?.Invoke(this, EventArgs.Empty);
                last = p;
            }
        }
    }
}
