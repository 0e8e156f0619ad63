/*
 * Runs once at start: it centres this quad on the main camera's view axis and sizes it to cover
 * the view at its distance, plus a margin on each side. It then parents the quad to the camera so
 * it follows the camera.
 */
using UnityEngine;

public class ScaleQuadToCameraExtents : MonoBehaviour
{
    public float bgHwiggle = 2.0f;
    public float bgVwiggle = 2.0f;
    private Camera mainCam = null;

    void Start()
    {
        mainCam = Camera.main;
        if (null == mainCam)
        {
            Debug.LogError("Background could not scale: cannot find Main Camera");
            return;
        }

        // Under the camera, the local x and y are offsets from the view axis, so zeroing them
        // centres the quad and keeps its depth.
        Transform tP = transform.parent;
        transform.parent = mainCam.transform;
        Vector3 p = transform.localPosition;
        p.x = p.y = 0;
        transform.localPosition = p;
        transform.parent = tP;

        float distance = Vector3.Distance(transform.position, mainCam.transform.position);

        Vector3 topLft = mainCam.ViewportToWorldPoint(new Vector3(0, 0, distance));
        Vector3 botRgt = mainCam.ViewportToWorldPoint(new Vector3(1, 1, distance));

        topLft.x -= bgHwiggle;
        topLft.y -= bgVwiggle;
        botRgt.x += bgHwiggle;
        botRgt.y += bgVwiggle;

        // Each side grows by the wiggle value, so a view 10 units wide with bgHwiggle 2 gives an x
        // scale of 14.
        transform.localScale = new Vector3(botRgt.x - topLft.x, botRgt.y - topLft.y, 1);

        transform.parent = mainCam.transform;
    }
}
