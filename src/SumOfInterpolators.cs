/*
 * Each frame sums every input interpolator's value times its multiplier and eases
 * resultInterpolator toward that sum at moveLerp. For example, values 0.5 and 1 with multipliers 2
 * and -1 give a target of 0.
 */
using UnityEngine;

public class SumOfInterpolators : MonoBehaviour
{
    [System.Serializable]
    public class InputInterpolator
    {
        public Interpolator interpolator;
        public float multiplier;
    }

    [SerializeField] InputInterpolator[] input;
    [SerializeField] Interpolator resultInterpolator;
    [SerializeField] float moveLerp = 1;

    // Update is called once per frame
    void Update()
    {
        float res = 0;
        for (int i = 0; i < input.Length; ++i)
        {
            res += input[i].interpolator.Value * input[i].multiplier;
        }
        resultInterpolator.GoTo(new SmoothingData(res, moveLerp), Smoothing.LowPass);
    }
}
