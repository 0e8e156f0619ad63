using System.Collections;
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;

public class PauseMenuItemSlider : ISettingItem {
    [System.Serializable]
    public class DiscreteOptions {
        public int numSettings;
        public float discreteLerp = 0.4f;
    }

    [System.Serializable]
    public class ContinuousOptions {
        public float stickMult;
    }

    public enum SliderMode
    {
        Discrete,
        Continuous
    }

    [SerializeField]
    private SliderMode mode;

    [SerializeField]
    private PauseMenuItemSlider.DiscreteOptions discreteOptions;

    [SerializeField]
    private PauseMenuItemSlider.ContinuousOptions continuousOptions;

    [SerializeField]
    private PauseMenu pauseMenu;

    [SerializeField]
    private TitleScreenMenu titleMenu;

    [SerializeField]
    private Camera cam;

    public float minVal = 0.0f, maxVal = 1.0f;
    [SerializeField]
    private int discreteLevel = -1;

    public float currentValue;

    [SerializeField]
    private Transform xfmMarker;

    [SerializeField]
    private Transform xfmMinPos, xfmMaxPos;

    private MenuSounds menuSounds;

    private bool selected = false;

    private bool discreteClicked = false;

    private float discreteOffsets;

    private bool isDirty = false;

    private bool moved = false;

    void MsgArriveOnPage()
    {
        isDirty = false;
    }

    void MsgSelect()
    {
        selected = true;
    }

    void MsgDeselect()
    {
        selected = false;
    }

    /// IMenuItem / ISettingItem functions
    // Override this to return whether there are changes to save
    override public bool IsDirty()
    {
        return isDirty;
    }

    // Override this to clear the dirty flag
    override public void ClearDirty()
    {
        isDirty = false;
    }

    // Override this to load the selected item from its local storage
    override public void LoadItemFromStorage()
    {
    }

    // Override this to select the actual item from the local storage and make it active
    override public void SelectItem()
    {
    }

    // Override this to deselect the actual item from the local storage and make it inert
    override public void DeselectItem()
    {
    }

    // Override this to save any dirty items into the local storage
    override public void SaveItemToStorage()
    {
    }

    /// Specific

    void UpdateContinuous()
    {
        // update stick
        float stickVal = InputManager.ActiveDevice.LeftStickX.Value * continuousOptions.stickMult;
        // isDirty is true when the stick is almost still, below 0.01 after scaling.
        isDirty = 0.01f > Mathf.Abs(stickVal);
        currentValue = Mathf.Clamp(currentValue + stickVal, minVal, maxVal);

        // Maps the value linearly between the end markers. For example, with min 0, max 1 and
        // value 0.25 the marker sits a quarter of the way. maxVal must differ from minVal.
        xfmMarker.position = xfmMinPos.position + (xfmMaxPos.position - xfmMinPos.position) * (currentValue - minVal) / (maxVal - minVal);
    }

    void UpdateDiscrete()
    {
        // update stick
        float stickVal = InputManager.ActiveDevice.LeftStickX.Value;

        // can only click again when we "unclick" and move stick to neutral
        float low = 0.75f;

        if (discreteClicked)
        {
            if (low > Mathf.Abs(stickVal))
            {
                discreteClicked = false;
            }
        }
        else
        {
            // detect click and reduce the discrete level appropriately
            if (low < Mathf.Abs(stickVal))
            {
                DoClick(0 > stickVal);
            }
            else if (DigitalInputChecks.PressedLeft())
            {
                DoClick(true);
            }
            else if (DigitalInputChecks.PressedRight())
            {
                DoClick(false);
            }
        }

        Vector3 newPos = xfmMinPos.position + (xfmMaxPos.position - xfmMinPos.position) * (currentValue - minVal) / (maxVal - minVal);
        // Eases the marker toward its target each frame at a fraction of discreteLerp, so movement
        // depends on frame rate.
        xfmMarker.position = Vector3.Lerp(xfmMarker.position, newPos, discreteOptions.discreteLerp);
    }

    void UpdatePointer()
    {
        if (isHeld)
        {
            if(Input.GetMouseButtonUp(0))
            {
                isHeld = false;
                return;
            }

            // calculate current click position
            float clickPos = cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * (xfmMarker.position.z - cam.transform.position.z)).x;

            // find nearest discrete option
            int bestItem = 0;
            float bestDist = 9999;
            for(int i = 0; i < discreteOptions.numSettings; i++)
            {
                // find position of this discrete option
                float item_x = (xfmMinPos.position + i * (xfmMaxPos.position - xfmMinPos.position) / ((float)discreteOptions.numSettings - 1)).x;

                // if relative distance less than current best distance, then update
                if (Mathf.Abs(clickPos - item_x) < bestDist)
                {
                    bestItem = i;
                    bestDist = Mathf.Abs(clickPos - item_x);
                }
            }

            // if our picked discrete option is greater than our current value, then increment by a discrete step and vice versa
            float target_x = minVal + bestItem * discreteOffsets;

            if (this.currentValue > target_x)
            {
                DoClick(true);
            }
            else if (this.currentValue < target_x)
            {
                DoClick(false);
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // detect press on the marker
            Ray r = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only the marker on the GUI layer, tagged Interactive, within 1000 units, starts a
            // drag.
            if (Physics.Raycast(r, out hit, 1000.0f, LayerMask.GetMask("GUI"))
                && hit.transform == xfmMarker
                && "Interactive" == hit.transform.tag)
            {
                isHeld = true;
            }
        }

        Vector3 newPos = xfmMinPos.position + (xfmMaxPos.position - xfmMinPos.position) * (currentValue - minVal) / (maxVal - minVal);
        xfmMarker.position = Vector3.Lerp(xfmMarker.position, newPos, discreteOptions.discreteLerp);
    }

    GenericVrWandControls vrWand;
    Plane vrWandPlane;

    bool isHeld = false;

    void UpdateWand()
    {
        if (null == vrWand)
        {
            return;
        }

        if (Gnog.Utility.IsMobile())
        {
            // temporary for debug mode
            if (OVRInput.GetDown(OVRInput.Button.DpadLeft, OVRInput.Controller.Active))
            {
                DoClick(true);
            }
            else if (OVRInput.GetDown(OVRInput.Button.DpadRight, OVRInput.Controller.Active))
            {
                DoClick(false);
            }
        }

        if (isHeld)
        {
            // check for worldspace wand trigger release
            if (vrWand.ActionButtonReleased())
            {
                // allow pause menu to move again
                if (pauseMenu)
                {
                    pauseMenu.SetAnimating(false);
                }
                if (titleMenu)
                {
                    titleMenu.SetAnimating(false);
                }

                isHeld = false;
                return;
            }

            // calculate current click position = intersection of wand and marker plane (we move xfmMarker, remember)
            Ray ray = new Ray(vrWand.transform.position, vrWand.transform.forward);
            float rayDist = 0;
            // The result is ignored. If the ray is parallel to the plane, rayDist is 0 and the
            // wand position is used.
            vrWandPlane.Raycast(ray, out rayDist);
            float clickPos = ray.GetPoint(rayDist).x;


            // find nearest discrete option
            int bestItem = 0;
            float bestDist = 9999;
            for (int i = 0; i < discreteOptions.numSettings; i++)
            {
                // find position of this discrete option
                float item_x = (xfmMinPos.position + i * (xfmMaxPos.position - xfmMinPos.position) / ((float)discreteOptions.numSettings - 1)).x;

                // if relative distance less than current best distance, then update
                if (Mathf.Abs(clickPos - item_x) < bestDist)
                {
                    bestItem = i;
                    bestDist = Mathf.Abs(clickPos - item_x);
                }
            }

            // if our picked discrete option is greater than our current value, then increment by a discrete step and vice versa
            float target_x = minVal + bestItem * discreteOffsets;

            if (this.currentValue > target_x)
            {
                DoClick(true);
            }
            else if (this.currentValue < target_x)
            {
                DoClick(false);
            }
        }
        else if (vrWand.ActionButtonPressed())
        {
            // pause pause menu motion
            if (pauseMenu)
            {
                pauseMenu.SetAnimating(true);
            }
            if (titleMenu)
            {
                titleMenu.SetAnimating(true);
            }

            isHeld = true;
        }
        else
        {
            // choose the bigger stick of the two
            Vector2 thumbstick_left = OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick, OVRInput.Controller.Active);
            Vector2 thumbstick_right = OVRInput.Get(OVRInput.Axis2D.SecondaryThumbstick, OVRInput.Controller.Active);
            // Uses whichever stick is deflected more.
            Vector2 thumbstick = thumbstick_left.sqrMagnitude > thumbstick_right.sqrMagnitude ? thumbstick_left : thumbstick_right;

            // can only click again when we "unclick" and move stick to neutral
            float low = 0.75f;

            if (moved)
            {
                // Re-arming and firing both compare the x axis with 0.75.
                if (low > Mathf.Abs(thumbstick.x))
                {
                    moved = false;
                }
            }
            else
            {
                // detect click and reduce the discrete level appropriately
                if (-low > thumbstick.x)
                {
                    moved = true;
                    DoClick(true);
                }
                else if (low < thumbstick.x)
                {
                    moved = true;
                    DoClick(false);
                }
            }
        }

        Vector3 newPos = xfmMinPos.position + (xfmMaxPos.position - xfmMinPos.position) * (currentValue - minVal) / (maxVal - minVal);
        xfmMarker.position = Vector3.Lerp(xfmMarker.position, newPos, discreteOptions.discreteLerp);
    }

    void DoClick(bool left)
    {
        discreteClicked = true;
        isDirty = true;

        // reduce the discrete level appropriately
        if (left)
        {
            if (0 < discreteLevel)
            {
                discreteLevel--;
            }
        }
        else
        {
            // Clamps the level to 0..numSettings-1, so repeated clicks at an end only replay the
            // sound.
            if (discreteOptions.numSettings - 1 > discreteLevel)
            {
                discreteLevel++;
            }
        }

        // The value starts at minVal. For example, with 0..1 and 5 settings the
        // offset is 0.25 and level 2 gives 0.5.
        currentValue = minVal + discreteOffsets * discreteLevel;

        // play click sound
        if (menuSounds.srcAudio)
        {
            menuSounds.srcAudio.PlayOneShot(left ? menuSounds.sndClickSliderLt : menuSounds.sndClickSliderRt);
        }
    }

    // Use this for setting the slider's current value from a component code.
    public void SetCurrentValue(float v)
    {
        currentValue = v;

        xfmMarker.position = xfmMinPos.position + (xfmMaxPos.position - xfmMinPos.position) * (currentValue - minVal) / (maxVal - minVal);

        // if discrete, update the discrete level index too.
        switch (mode)
        {
            case SliderMode.Continuous:
                break;
            case SliderMode.Discrete:
                // Rounds to the nearest level, so 0.49 with offset 0.25 gives level 2. If Awake returned
                // early, discreteOffsets is 0.
                discreteLevel = Mathf.RoundToInt((currentValue - minVal) / discreteOffsets);
                break;
        }
    }

    void Awake()
    {
        if (null == pauseMenu)
        {
            if (null == titleMenu)
            {
                // Returning here leaves menuSounds and discreteOffsets unset.
                Debug.Log("Must specify a pause or title menu for " + this.name + "!");
                return;
            }
            menuSounds = titleMenu.menuSounds;
        }
        else
        {
            menuSounds = pauseMenu.pauseSounds;
        }

        switch (mode)
        {
            case SliderMode.Continuous:
                break;
            case SliderMode.Discrete:
                // With numSettings of 1 this divides by zero.
                discreteOffsets = (maxVal - minVal) / (float)(discreteOptions.numSettings - 1);
                break;
        }
    }

    IEnumerator Start ()
    {
        // wait a tic?
        yield return null;

        // try to find the VR wand (two frames after currentdeviceinitialized)
        if (Gnog.Utility.GetVrEnabled())
        {
            // Polls every half second until a right-hand tactile wand or an Oculus wand exists.
            // The loop never ends if none appears.
            while (null == vrWand)
            {
                yield return new WaitForSeconds(0.5f);

                GenericVrWandControls[] WandComps = FindObjectsOfType<GenericVrWandControls>();

                if (WandComps != null)
                {
                    foreach (GenericVrWandControls w in WandComps)
                    {
                        if (null != w.GetComponent<TactileVrControls>()
                            && w.GetComponent<TactileVrControls>().Hand == VrHand.Right)
                        {
                            vrWand = w;
                            break;
                        }
                        else if (null != w.GetComponent<OculusWandControls>())
                        {
                            vrWand = w;
                            break;
                        }
                    }
                }
            }

            // The plane faces -Z through the marker's start position. Wand rays are intersected
            // with it later.
            vrWandPlane = new Plane(Vector3.back, xfmMarker.position);
        }
    }

    void Update ()
    {
        if (selected)
        {
            switch (mode)
            {
                case SliderMode.Continuous:
                    UpdateContinuous();
                    break;
                case SliderMode.Discrete:
                    if(Gnog.Utility.GetVrEnabled())
                    {
                        UpdateWand();
                    }
                    else
                    {
                        UpdateDiscrete();
                        UpdatePointer();
                    }
                    break;
            }
        }
        else
        {
            // detect press on the marker if currently mouse over
            Ray r = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(r, out hit, 1000.0f, LayerMask.GetMask("GUI"))
                && hit.transform == xfmMarker
                && "Interactive" == hit.transform.tag)
            {
                // convert a "is pressed" to "selected"
                GetComponent<PauseMenuItem>().Select();
            }
        }
	}
}
