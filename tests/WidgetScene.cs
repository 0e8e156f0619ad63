/*
 * The scene the widget tests share. A main camera looks along +z from the origin; the cursor
 * (CursorControls with CursorFading) is fed by MouseControls; a widget is an Interactive box 5 units in front
 * of the camera with a Widget and an Animation. A person points the mouse at it, presses, drags and lets go.
 */
using InControl;
using UnityEngine;

public static class WidgetScene
{
    public static CursorControls Cursor()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        GameObject cursor = new GameObject("Cursor");
        CursorControls controls = cursor.AddComponent<CursorControls>();
        cursor.AddComponent<CursorFading>();
        new GameObject("Mouse").AddComponent<MouseControls>();
        return controls;
    }

    /// <summary>A pad (JoystickControls): its stick puts the cursor in Continuous mode, Action1 grabs.</summary>
    public static InputDevice Pad()
    {
        JoystickControls pad = new GameObject("Pad").AddComponent<JoystickControls>();
        pad.accelInterpolator = new GameObject("Accel").AddComponent<Interpolator>();
        pad.responseSteepExp = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        return InputManager.ActiveDevice;
    }

    /// <summary>An inactive widget at world x; add its parts, then activate it as a scene load would.</summary>
    public static Widget Make(string name, float x = 0f)
    {
        GameObject obj = new GameObject(name);
        obj.SetActive(false);
        obj.tag = GlobalStrings.TAG_INTERACTIVE;
        obj.transform.position = new Vector3(x, 0f, 5f);
        obj.AddComponent<BoxCollider>();
        Widget widget = obj.AddComponent<Widget>();
        widget.animationCmp = obj.AddComponent<Animation>();
        return widget;
    }

    public static Interpolator Interp(GameObject obj) { return obj.AddComponent<Interpolator>(); }

    static void Frame() { EngineLoop.Step(1f / 60f); }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Frame();
    }

    /// <summary>Moves the mouse over the widget (from a little aside, so the mouse wakes) and lets the cursor settle.</summary>
    public static void Point(Widget widget)
    {
        Vector3 at = Camera.main.WorldToScreenPoint(widget.transform.position);
        at.z = 0f;
        EngineInput.mousePosition = at + new Vector3(40f, 0f, 0f);
        Frame();
        EngineInput.mousePosition = at;
        Frames(30);
    }

    public static void Press()
    {
        EngineInput.SetMouseButton(0, true);
        Frame();
    }

    public static void Release()
    {
        EngineInput.SetMouseButton(0, false);
        Frame();
    }

    /// <summary>A click: press, a frame held, let go.</summary>
    public static void Click()
    {
        Press();
        Frame();
        Release();
    }

    /// <summary>Moves the mouse by (dx, dy) pixels per frame for n frames.</summary>
    public static void Drag(float dx, float dy, int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineInput.mousePosition += new Vector3(dx, dy, 0f);
            Frame();
        }
    }
}
