/*
 * Each frame sets the alpha of a list of TextMeshes to the public alpha value, keeping their RGB;
 * an empty list falls back to all child TextMeshes, inactive ones included, and the component
 * removes itself if there are none.
 */
using UnityEngine;

// this script fades the text (only) inside a page
public class PauseMenuAnimatePageAlpha : MonoBehaviour {
    [SerializeField] private TextMesh[] textToAnimate;
    [Range(0.0f, 1.0f)] public float alpha;

    void Awake() {
        if (textToAnimate.Length == 0) {
            textToAnimate = GetComponentsInChildren<TextMesh>(true);
            if (textToAnimate.Length == 0) {
                Destroy(this);
                return;
            }
        }
    }

    void Update() {
        for (int i = 0; i < textToAnimate.Length; ++i) {
            Color c = textToAnimate[i].color;
            c.a = alpha;
            textToAnimate[i].color = c;
        }
    }
}
