/*
 * Drives the shader property "_Ampl": Space sets amplitude to maxAmp, and each frame it moves a
 * stopLerp fraction of the way to 0. With 16 and 0.1, the value goes 14.4, then 12.96, and so on.
 */
using UnityEngine;

public class SynthSurface : MonoBehaviour
{
    float amplitude;
    public float maxAmp = 16;
    public float stopLerp = 0.1f;
    void Pulse()
    {
        amplitude = maxAmp;
    }

    // Use this for initialization
    void OnEnable()
    {
        GetComponent<Renderer>().material.SetFloat("_Ampl", 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)) Pulse();
        amplitude = Mathf.Lerp(amplitude, 0, stopLerp);
        GetComponent<Renderer>().material.SetFloat("_Ampl", amplitude);
    }
}
