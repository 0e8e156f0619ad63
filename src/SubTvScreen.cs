/*
 * Swaps the TV screen's material to match what the periscope acquires. The key, whale and squid
 * messages stop the UV scroll and show their material, and a lost target restores the basic
 * material and resumes scrolling. It also holds a shuffled bag of bad-target materials:
 * GetNextBadKey draws from the front and refills and reshuffles when empty. A swap makes the first
 * draw of a new bag differ from the last one drawn.
 */
using UnityEngine;
using System.Collections.Generic; //For effective shuffling of bad key materials

public class SubTvScreen : MonoBehaviour 
{
    [SerializeField] GameObject screenObj;
    [SerializeField] Material basicMat, keyMat, whaleMat, squidMat;
   
    [SerializeField] Material[] badTargetMats;

    private ScrollUVs scrollUvs;

    /// <summary>
    /// Holds the bad-target materials not yet drawn from the current shuffle.
    /// </summary>
    List<Material> matBucket = new List<Material>();
    
    /// <summary>
    /// The last material drawn, compared against the head of each new bag.
    /// </summary>
    private Material lastMaterial = null;
    //---------------------------------------------------------------------
    private void MsgAcquireKey()
    {
        scrollUvs.enabled = false;
        screenObj.GetComponent<Renderer>().material = keyMat;
    }

    private void MsgAcquireWhale()
    {
        scrollUvs.enabled = false;
        screenObj.GetComponent<Renderer>().material = whaleMat;
    }

    private void MsgAcquireSquid()
    {
        scrollUvs.enabled = false;
        screenObj.GetComponent<Renderer>().material = squidMat;
    }

    private void MsgLoseTarget()
    {
        scrollUvs.enabled = true;
        screenObj.GetComponent<Renderer>().material = basicMat;
    }

    private void FillMatBucket()
    {
        foreach(Material m in badTargetMats)
        {
            matBucket.Add(m);
        }
        // Shuffles the bag in place.
        Gnog.TypedUtility<Material>.FisherYatesShuffle(matBucket);

        // For example, if the last draw was A and the bag shuffles to [A, C, B], the swap makes it
        // [C, A, B], so A is not drawn twice in a row.
        if(null != lastMaterial && lastMaterial == matBucket[0])
        {
            Material swap = matBucket[0];
            matBucket[0] = matBucket[1];
            matBucket[1] = swap;
        }
    }

    private Material GetNextBadKey()
    {
        if(matBucket.Count == 0)
        {
            FillMatBucket();
        }
        // Draws from index 0 and removes it, so each material appears once per bag.
        Material currMat = matBucket[0];
        lastMaterial = currMat;
        matBucket.RemoveAt(0);

        return currMat;
    }

    private void Awake()
    {
        // ScrollUVs must sit on screenObj, since every message handler toggles it.
        scrollUvs = screenObj.GetComponent<ScrollUVs>();
    }
}
