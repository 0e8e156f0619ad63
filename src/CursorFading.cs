/*
 * Fades the cursor's renderers in and out through their material colour's alpha. Rest fades the
 * cursor out slowly and RestFast quickly (during scripted moments); WakeFast fades it back in
 * quickly and Reset brings it back at the normal pace (after a tap is released). A resting cursor
 * wakes by itself once it moves while controls are on. While Disabled it stays faded out.
 */
using UnityEngine;

public class CursorFading : MonoBehaviour
{
    public float restTime = 1.0f;
    public float fastTime = 0.2f;
    public float wakeTime = 0.5f;

    bool disabled;
    float alpha = 1f;
    float targetAlpha = 1f;
    float fadeSpeed = 1f;
    Renderer[] renderers;
    CursorControls cursor;
    Vector2 lastPos;

    public bool Disabled
    {
        get { return disabled; }
        set
        {
            disabled = value;
            if (disabled && 0f < targetAlpha)
            {
                FadeTo(0f, fastTime);
            }
        }
    }

    public void Rest()
    {
        FadeTo(0f, restTime);
    }

    public void RestFast()
    {
        FadeTo(0f, fastTime);
    }

    public void WakeFast()
    {
        if (!disabled)
        {
            FadeTo(1f, fastTime);
        }
    }

    public void Reset()
    {
        if (!disabled)
        {
            FadeTo(1f, wakeTime);
        }
    }

    void FadeTo(float target, float time)
    {
        targetAlpha = target;
        fadeSpeed = (0f < time) ? 1f / time : float.MaxValue;
    }

    void ApplyAlpha()
    {
        foreach (Renderer r in renderers)
        {
            if (r)
            {
                Color c = r.material.color;
                c.a = alpha;
                r.material.color = c;
            }
        }
    }

    void Start()
    {
        renderers = GetComponentsInChildren<Renderer>(true);
        cursor = GetComponent<CursorControls>();
        if (cursor)
        {
            lastPos = cursor.ScreenPos;
        }
    }

    void Update()
    {
        if (cursor)
        {
            Vector2 pos = cursor.ScreenPos;
            if (cursor.ControlsEnabled && !disabled && 0f == targetAlpha && 1e-6f < (pos - lastPos).sqrMagnitude)
            {
                FadeTo(1f, wakeTime);
            }
            lastPos = pos;
        }

        if (alpha != targetAlpha)
        {
            float step = fadeSpeed * Time.deltaTime;
            alpha = (alpha < targetAlpha) ? Mathf.Min(alpha + step, targetAlpha) : Mathf.Max(alpha - step, targetAlpha);
            ApplyAlpha();
        }
    }
}
