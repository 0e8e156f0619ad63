// Stand-in for InControl's InputDevice (a stand-in, not the library): the one device the game reads.
// By default the keyboard drives it (arrow keys -> left stick and d-pad, Return -> Action1, Escape -> Command);
// a test may set any control with SetValue.
using UnityEngine;

namespace InControl
{
    public class InputDevice
    {
        public OneAxisInputControl LeftStickX { get; } = new OneAxisInputControl();
        public OneAxisInputControl LeftStickY { get; } = new OneAxisInputControl();
        public OneAxisInputControl RightStickX { get; } = new OneAxisInputControl();
        public OneAxisInputControl RightStickY { get; } = new OneAxisInputControl();
        public TwoAxisInputControl LeftStick { get; } = new TwoAxisInputControl();
        public TwoAxisInputControl RightStick { get; } = new TwoAxisInputControl();
        public InputControl Action1 { get; } = new InputControl();
        public InputControl Action2 { get; } = new InputControl();
        public InputControl Action3 { get; } = new InputControl();
        public InputControl Action4 { get; } = new InputControl();
        public InputControl DPadUp { get; } = new InputControl();
        public InputControl DPadDown { get; } = new InputControl();
        public InputControl DPadLeft { get; } = new InputControl();
        public InputControl DPadRight { get; } = new InputControl();
        public InputControl LeftTrigger { get; } = new InputControl();
        public InputControl RightTrigger { get; } = new InputControl();
        public InputControl LeftBumper { get; } = new InputControl();
        public InputControl RightBumper { get; } = new InputControl();
        public InputControl Command { get; } = new InputControl();

        // Pressed while any button control (actions, d-pad, triggers, bumpers, command) is pressed.
        public InputControl AnyButton { get; } = new InputControl();

        public bool AnyButtonWasPressed
        {
            get { return AnyButton.WasPressed; }
        }

        public bool CommandWasPressed
        {
            get { return Command.WasPressed; }
        }

        public bool CommandWasReleased
        {
            get { return Command.WasReleased; }
        }

        /// <summary>
        /// Stand-in only: the intensity last passed to Vibrate (0 = off). No motor is driven.
        /// </summary>
        public float VibrationIntensity { get; private set; }

        public void Vibrate(float intensity)
        {
            VibrationIntensity = intensity;
        }

        // Back to no input at EngineLoop.Reset, including values a test set.
        internal void Clear()
        {
            foreach (OneAxisInputControl control in new OneAxisInputControl[] { LeftStickX, LeftStickY, RightStickX,
                RightStickY, Action1, Action2, Action3, Action4, DPadUp, DPadDown, DPadLeft, DPadRight, LeftTrigger,
                RightTrigger, LeftBumper, RightBumper, Command, AnyButton })
            {
                control.Clear();
            }
            LeftStick.Clear();
            RightStick.Clear();
            VibrationIntensity = 0f;
        }

        internal void UpdateControls()
        {
            float left = Input.GetKey(KeyCode.LeftArrow) ? 1f : 0f;
            float right = Input.GetKey(KeyCode.RightArrow) ? 1f : 0f;
            float up = Input.GetKey(KeyCode.UpArrow) ? 1f : 0f;
            float down = Input.GetKey(KeyCode.DownArrow) ? 1f : 0f;

            LeftStickX.Commit(right - left);
            LeftStickY.Commit(up - down);
            // Unlike InControl, where these controls read a connected controller, the right stick
            // and every control below that has no key here stay at zero unless a test has called
            // SetValue on it.
            RightStickX.Commit(0f);
            RightStickY.Commit(0f);
            LeftStick.Commit(LeftStickX.Value, LeftStickY.Value);
            RightStick.Commit(RightStickX.Value, RightStickY.Value);

            Action1.Commit(Input.GetKey(KeyCode.Return) ? 1f : 0f);
            Action2.Commit(0f);
            Action3.Commit(0f);
            Action4.Commit(0f);
            DPadUp.Commit(up);
            DPadDown.Commit(down);
            DPadLeft.Commit(left);
            DPadRight.Commit(right);
            LeftTrigger.Commit(0f);
            RightTrigger.Commit(0f);
            LeftBumper.Commit(0f);
            RightBumper.Commit(0f);
            Command.Commit(Input.GetKey(KeyCode.Escape) ? 1f : 0f);

            bool any = false;
            foreach (InputControl button in new InputControl[] { Action1, Action2, Action3, Action4, DPadUp, DPadDown,
                DPadLeft, DPadRight, LeftTrigger, RightTrigger, LeftBumper, RightBumper, Command })
            {
                any |= button.IsPressed;
            }
            AnyButton.Commit(any ? 1f : 0f);
        }
    }
}
