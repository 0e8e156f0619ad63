/*
 * A global input lock: Any is true while every input may act. One interaction sets it false while it
 * owns the input (BedroomNose while the nose is held), and CursorControls grabs nothing until it is
 * true again.
 */
public static class InputMutex
{
    public static bool Any = true;
}
