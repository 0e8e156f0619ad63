using UnityEngine;

public class Widget : MonoBehaviour
{
    // Express the non-trivial draggable parts of this widget object.
    public GameObject colliderObject;
    public Animation animationCmp;
    public string hoverAnimParamName = string.Empty;
    public string grabAnimParamName = string.Empty;
    public bool widgetMoves = true;

    /// <summary>
    /// colliderObject defaults to this object, and grab messages are compared against it.
    /// </summary>
    void Start()
    {
        if (null == this.colliderObject)
        {
            this.colliderObject = gameObject;
        }
    }
}
