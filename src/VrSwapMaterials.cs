/*
 * Keeps a renderer's shared material in step with the VR state: set once in Start, then swapped on
 * each VR enabled or disabled message.
 */
using UnityEngine;

// This script allows us to switch materials when VR is enabled/disabled.
public class VrSwapMaterials : MonoBehaviour
{
    [SerializeField] private Material nonVrMaterial;
    [SerializeField] private Material vrMaterial;
    private Renderer render;

    void MsgVrDisabled()
    {
        this.Swap(false);
    }
    void MsgVrEnabled()
    {
        this.Swap(true);
    }

    /// <summary>
    /// The renderer is cached on first use, and without one the call does nothing. Setting
    /// sharedMaterial replaces the asset reference rather than creating a per-object copy.
    /// </summary>
    void Swap(bool vr)
    {
        if (null == this.render)
        {
            this.render = this.GetComponent<Renderer>();
        }
        if (this.render)
        {
            this.render.sharedMaterial = vr ? this.vrMaterial : this.nonVrMaterial;
        }
    }

    void Start()
    {
        this.Swap(Gnog.Utility.GetVrEnabled());
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtVrDisabled);
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtVrEnabled);
    }
}
