// Stand-in for InControl's OneAxisInputControl, InputControl and TwoAxisInputControl (a stand-in, not the library).
// A control's value is committed once per frame by InputManager; WasPressed/WasReleased are the edges of that frame.
using System;

namespace InControl
{
    public class OneAxisInputControl
    {
        // A control counts as pressed when its value is further than this from zero.
        private const float PressThreshold = 0.5f;

        private float setValue;
        private float value;
        private bool isPressed;
        private bool wasPressed;
        private bool wasReleased;

        public float Value
        {
            get { return value; }
        }

        public bool IsPressed
        {
            get { return isPressed; }
        }

        public bool WasPressed
        {
            get { return wasPressed; }
        }

        public bool WasReleased
        {
            get { return wasReleased; }
        }

        /// <summary>
        /// Stand-in only: sets the raw value a test wants the control to have; it is committed at the next frame
        /// and held until set again. While it is non-zero it wins over the keyboard.
        /// </summary>
        public void SetValue(float rawValue)
        {
            setValue = rawValue;
        }

        internal void Clear()
        {
            setValue = 0f;
            value = 0f;
            isPressed = false;
            wasPressed = false;
            wasReleased = false;
        }

        internal void Commit(float keyboardValue)
        {
            value = (0f != setValue) ? setValue : keyboardValue;
            bool pressed = Math.Abs(value) > PressThreshold;
            wasPressed = pressed && !isPressed;
            wasReleased = !pressed && isPressed;
            isPressed = pressed;
        }

        public static implicit operator float(OneAxisInputControl control)
        {
            return control.Value;
        }
    }

    public class InputControl : OneAxisInputControl
    {
    }

    public class TwoAxisInputControl
    {
        private float x;
        private float y;
        private bool hasChanged;

        public float X
        {
            get { return x; }
        }

        public float Y
        {
            get { return y; }
        }

        public bool HasChanged
        {
            get { return hasChanged; }
        }

        internal void Clear()
        {
            x = 0f;
            y = 0f;
            hasChanged = false;
        }

        internal void Commit(float newX, float newY)
        {
            hasChanged = newX != x || newY != y;
            x = newX;
            y = newY;
        }
    }
}
