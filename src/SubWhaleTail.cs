/*
 * Swaps the texture on every painting surface as the tail turns, and opens a chest after the whole
 * set has been shown. Update takes the fractional part of the tail interpolator's value and calls
 * GetNewTexture each time it crosses 0.25 or 0.75. GetNewTexture deals from a shuffled bucket
 * built from otherTextures. When the bucket is empty it shows keyTexture, refills the bucket and
 * opens the chest, and the next deal closes it again.
 */
using UnityEngine;
using System.Collections.Generic;
using Gnog;

public class SubWhaleTail : MonoBehaviour
{
    List<Texture> textureBucket = new List<Texture>();
    /// <summary>
    /// All surfaces that are used for painting.
    /// </summary>
    public GameObject[] paintingSurfaces;
    /// <summary>
    /// Other textures besides the current screen texture.
    /// </summary>
    public Texture[] otherTextures;
    public Texture keyTexture;
    public Interpolator tailInterpolator;
    public Interpolator chestInterpolator;
    public float chestOnLerp = 0.1f, chestOffLerp = 0.1f;
    public AnimationClip chestOpenClip;
    public SoundEffectBasic sndChestOpen, sndChestClosed;

    float prevValue;
    bool chestOpen;

    void RefillTextureBucket()
    {
        // The texture currently on the first surface is read before shuffling so it can be kept
        // out of first place.
        Texture firstTexture = paintingSurfaces[0].GetComponent<Renderer>().material.mainTexture;
        textureBucket.Clear();
        foreach (var tex in otherTextures)
        {
            textureBucket.Add(tex);
        }
        Gnog.TypedUtility<Texture>.FisherYatesShuffle(textureBucket);
        // Moving a match to second place means the next texture dealt differs from the one already
        // showing.
        if (textureBucket[0] == firstTexture)
        {
            var temp = textureBucket[0];
            textureBucket[0] = textureBucket[1];
            textureBucket[1] = temp;
        }
    }

    void GetNewTexture()
    {
        Texture newTexture = null;
        // An empty bucket means every texture has been shown, so the key texture appears and the
        // chest opens.
        if (0 == textureBucket.Count)
        {
            newTexture = keyTexture;
            RefillTextureBucket();
            OpenChest();
        }
        else
        {
            newTexture = textureBucket[0];
            textureBucket.RemoveAt(0);
            if (chestOpen)
            {
                CloseChest();
            }
        }
        foreach (var it in paintingSurfaces)
        {
            it.GetComponent<Renderer>().material.mainTexture = newTexture;
        }
    }

    void OpenChest()
    {
        chestOpen = true;
        chestInterpolator.GoTo(new SmoothingData(1, chestOnLerp), Smoothing.LowPass);
    }

    void CloseChest()
    {
        chestOpen = false;
        chestInterpolator.GoTo(new SmoothingData(0, chestOffLerp), Smoothing.LowPass);
        // The close sound plays through the AudioSource on the scene object named "2D SFX", which
        // is looked up on every close.
        GameObject.Find("2D SFX").GetComponent<AudioSource>().PlayOneShot(sndChestClosed.snd, sndChestClosed.vol);
    }

    // Use this for initialization
    void Start()
    {
        // The bucket is filled first, so the first deal shows a real texture instead of the key
        // and does not open the chest.
        RefillTextureBucket();
        GetNewTexture();
        Utility.ConnectWidgetToIca(gameObject.GetComponent<Widget>(), chestInterpolator, chestOpenClip);
    }

    // Update is called once per frame
    void Update()
    {
        // This is the fractional part of the absolute value; for example, -2.3 gives 2.3 - 2 =
        // 0.3.
        float scaledValue = Mathf.Abs(tailInterpolator.Value) - Mathf.Abs((int)tailInterpolator.Value);
        // A jump of 0.5 or more, such as 0.95 to 0.05 when wrapping past a whole number, is not
        // treated as a crossing. For example, going from 0.2 to 0.3 crosses 0.25 and deals a new
        // texture.
        if (0.5f > Mathf.Abs(scaledValue - prevValue))
        {
            if ((prevValue < 0.25f && scaledValue > 0.25f) ||
                (prevValue > 0.25f && scaledValue < 0.25f) ||
                (prevValue < 0.75f && scaledValue > 0.75f) ||
                (prevValue > 0.75f && scaledValue < 0.75f))
            {
                GetNewTexture();
            }
        }
        prevValue = scaledValue;
    }
}
