/*
 * The kind of hardware driving the cursor, as CursorControls.ControlType reports it from the
 * cursor's mode: Mouse (or no input yet), Touch, Gamepad (stick) and VrWand (pointer or touching
 * wand). Vibration only rumbles when it is not Mouse.
 */
public enum ControlType
{
    Mouse,
    Touch,
    Gamepad,
    VrWand
}
