/*
 * Keeps a step index clamped to 0..numSteps-1 and, on every change, moves the marker's local x
 * evenly between minX and maxX. The value is read back as the raw index or as a fraction.
 */
using UnityEngine;

public class SettingSlider : MonoBehaviour {
    public Transform xfmMarker;
    public float minX, maxX;

    public int startingStepNumber = -1;
    int currentStepNumber = 0;
    [Range(2,100)] public int numSteps = 2;


    public void SetStepNumberInArray (int step) {
        currentStepNumber = Mathf.Clamp(step, 0, numSteps - 1);

        PlaceMarker();
    }

    public int GetStepNumberInArray () {
        return currentStepNumber;
    }

    public void IncSlider () {
        currentStepNumber = Mathf.Clamp(currentStepNumber + 1, 0, numSteps - 1);
        
        PlaceMarker();
    }

    public void DecSlider () {
        currentStepNumber = Mathf.Clamp(currentStepNumber - 1, 0, numSteps - 1);

        PlaceMarker();
    }

    public float CurrentSliderValue () {
        // With 5 steps, index 0 gives 1/6 and index 4 gives 5/6, so the fraction never reaches 0
        // or 1.
        return (currentStepNumber + 1) / ((float)numSteps + 1);
    }

    void PlaceMarker () {
        float step = (maxX - minX) / (numSteps - 1);
        Vector3 newMarkerPos = xfmMarker.localPosition;
        newMarkerPos.x = minX + (currentStepNumber * step);
        xfmMarker.localPosition = newMarkerPos;
    }
}
