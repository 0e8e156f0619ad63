/*
 * Creates the cursor: an instance of pfbCursor, parented here so it lives and unloads with this
 * object's scene. With spawnOnStart it does so in Start; ForceSpawn does it at once (the intro and
 * the outro call it when their cursor is due). Nothing is spawned while a cursor already exists.
 */
using UnityEngine;

public class CursorSpawner : MonoBehaviour
{
    public GameObject pfbCursor;
    public bool spawnOnStart = true;

    public void ForceSpawn()
    {
        if (null == pfbCursor || FindObjectOfType<CursorControls>())
        {
            return;
        }
        GameObject cursor = Instantiate(pfbCursor, transform);
        cursor.SetActive(true);
    }

    void Start()
    {
        if (spawnOnStart)
        {
            ForceSpawn();
        }
    }
}
