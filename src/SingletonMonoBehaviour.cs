/*
 * Base for components that have one instance in play. Instance returns the cached instance, or
 * finds one in the loaded scenes the first time it is asked for. OnDestroy forgets the instance
 * when it is this one, so the next Instance looks again. Subclasses declare their own Awake and
 * handle duplicates and DontDestroyOnLoad themselves.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (null == instance)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
