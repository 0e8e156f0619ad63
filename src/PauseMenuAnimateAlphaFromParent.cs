/*
 * Keeps this object's material or TextMesh alpha equal to the pageAlpha of the nearest
 * PauseMenuPage on it or its parents, copying it every frame. Start finds the page and caches the
 * target chosen by type, and removes this component if no page is found.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PauseMenuAnimateAlphaFromParent : MonoBehaviour
{
    [SerializeField] private Type type;

    private PauseMenuPage page;
    private Material mat;
    private TextMesh textMesh;

    public enum Type
    {
        Material,
        TextMesh
    }

    /// <summary>
    /// Runs through the language-change registration made in Start, fetching the renderer's
    /// material again so the alpha goes to the current one.
    /// </summary>
    void MsgChangeLanguage()
    {
        mat = GetComponent<Renderer>().material;
    }

    void UpdateAlpha()
    {
        Color c = Color.white;

        switch (type)
        {
            case Type.Material:
                c = mat.color;
                c.a = page.pageAlpha;
                mat.color = c;
                break;

            case Type.TextMesh:
                c = textMesh.color;
                c.a = page.pageAlpha;
                textMesh.color = c;
                break;
        }
    }

    void Start()
    {
        page = GetComponentInParent<PauseMenuPage>();
        if (!page)
        {
            Destroy(this);
            return;
        }

        switch (type)
        {
            case Type.Material:
                // Renderer.material gives this renderer its own material instance, so changing its
                // color leaves other users of the material alone.
                mat = GetComponent<Renderer>().material;
                break;

            case Type.TextMesh:
                textMesh = GetComponent<TextMesh>();
                break;
        }

        // setup smart localization stuff
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtChangeLanguage);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateAlpha();
    }
}
