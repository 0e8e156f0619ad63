// Stand-in for iTween (a stand-in, not the library). Each ValueTo/ScaleTo adds one iTween component to the target;
// its Update advances the tween by the scaled frame time and removes the component when done.
// ValueTo sends the "onupdate" message with the current float every frame and "oncomplete" at the end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutElastic
    }

    private enum TweenKind
    {
        Value,
        Scale
    }

    private TweenKind kind;
    private float duration;
    private float elapsed;
    private EaseType easeType = EaseType.linear;
    private float fromValue;
    private float toValue;
    private Vector3 fromScale;
    private Vector3 toScale;
    private string onUpdate;
    private string onComplete;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Tweens a float from "from" to "to" over "time" seconds, sending it to the "onupdate" method each frame.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, TweenKind.Value);
        tween.fromValue = Convert.ToSingle(args["from"]);
        tween.toValue = Convert.ToSingle(args["to"]);
        tween.onUpdate = args["onupdate"] as string;
    }

    /// <summary>
    /// Scales the target's transform from its current local scale to "scale" over "time" seconds.
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, TweenKind.Scale);
        tween.fromScale = target.transform.localScale;
        tween.toScale = (Vector3)args["scale"];
    }

    private static iTween Launch(GameObject target, Hashtable args, TweenKind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        if (args.ContainsKey("easetype"))
        {
            tween.easeType = (EaseType)args["easetype"];
        }
        tween.onComplete = args["oncomplete"] as string;
        return tween;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float t = (duration <= 0f) ? 1f : Math.Min(elapsed / duration, 1f);
        float eased = Ease(t);

        if (TweenKind.Value == kind)
        {
            if (null != onUpdate)
            {
                gameObject.SendMessage(onUpdate, fromValue + (toValue - fromValue) * eased, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            transform.localScale = fromScale + (toScale - fromScale) * eased;
        }

        if (t >= 1f)
        {
            // Removed first, so an oncomplete that destroys the object finds nothing left to run.
            Destroy(this);
            if (null != onComplete)
            {
                gameObject.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private float Ease(float t)
    {
        if (EaseType.easeOutElastic == easeType)
        {
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            // Overshoots and settles on 1 with a period of 0.3.
            const float period = 0.3f;
            return (float)(Math.Pow(2.0, -10.0 * t) * Math.Sin((t - period / 4f) * (2.0 * Math.PI) / period) + 1.0);
        }
        return t;
    }
}
