/*
 * In VR the wands and the ray cursor reach into the scene's depth, so the Decorative walls must stop
 * them as well: CheckVrDepthColliders switches on the colliders of the Decorative objects when VR is
 * on (LevelMaster calls it as a level starts). Without VR nothing changes.
 */
using UnityEngine;

public static class VrCursorDepthCheck
{
    public static void CheckVrDepthColliders()
    {
        if (!Gnog.Utility.GetVrEnabled())
        {
            return;
        }
        foreach (Collider c in Object.FindObjectsOfType<Collider>())
        {
            if (c.gameObject.CompareTag(GlobalStrings.TAG_DECORATIVE))
            {
                c.enabled = true;
            }
        }
    }
}
