/*
 * Sends a named message to a target object at random intervals, and optionally once at Start. The
 * first interval can be drawn from a separate initial range, and each later one comes from minTime
 * to maxTime. The message carries the string argument if one is set, otherwise the float argument
 * if it differs from -1, otherwise no argument.
 */
using UnityEngine;

public class DoIntermittentAction : MonoBehaviour {

    	//
    	// public vars
    	//

    	public bool fireOnStart;
	/// <summary>
	/// -1 marks an unset value: Awake copies minTime and maxTime into both initial values if either
	/// one is still -1.
	/// </summary>
	public float initialMinTime = -1.0f;
	    public float initialMaxTime = -1.0f;
	    public float minTime = 1.0f;
	    public float maxTime = 10.0f;

	    public GameObject targetObject;
        public string actionName;
	    public string actionArgumentStr = string.Empty;
	    public float actionArgumentFloat = -1.0f;
	    
	    //
	    // vars
        //

        private float nextActionTime;

	    //
        // methods
        //

	    private void FireAction ()
        {
            // Because -1 means "no float", a float argument of exactly -1 is sent as a plain
            // message with no argument.
            if (string.Empty != this.actionArgumentStr)
            {
                this.targetObject.SendMessage(this.actionName, this.actionArgumentStr);
            }
            else if (-1.0f != this.actionArgumentFloat)
            {
                this.targetObject.SendMessage(this.actionName, this.actionArgumentFloat);
            }
            else
            {
                this.targetObject.SendMessage(this.actionName);
            }
        }

        private void SetNextTime ()
        {
	        float low = this.minTime, hi = this.maxTime;
	        // The initial range is used once and then overwritten with the regular range. Example:
	        // initial 0..2 and regular 1..10 give a first delay between 0 and 2 seconds and later
	        // ones between 1 and 10. Changing minTime or maxTime at runtime makes them differ
	        // again, so the next delay uses the previous range one more time.
	        if (this.initialMinTime != this.minTime || this.initialMaxTime != this.maxTime) {
		        low = this.initialMinTime; hi = this.initialMaxTime;
		        this.initialMinTime = this.minTime;
		        this.initialMaxTime = this.maxTime;
	        }
            this.nextActionTime = Time.time + UnityEngine.Random.Range(low, hi);
        }

        void Awake ()
        {
	        if ((-1.0f == this.initialMinTime) || (-1.0f == this.initialMaxTime)) {
		        this.initialMinTime = this.minTime;
				this.initialMaxTime = this.maxTime;
	        }
			if (null == this.targetObject) {
				this.targetObject = this.gameObject;
			}
        }

        void Start ()
        {
            if (this.fireOnStart) {
                this.FireAction ();
            }
	        SetNextTime ();
        }

        void Update ()
        {
            // Firing reschedules from the current time, so late frames never make actions pile up.
            if (Time.time > this.nextActionTime) {
                this.FireAction ();
	            SetNextTime ();
            }
        }

}
