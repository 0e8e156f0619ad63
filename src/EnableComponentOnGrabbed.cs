using UnityEngine;

/// <summary>
/// Enables a chosen component only while this object's widget is held. A grab message naming the
/// widget's collider object turns the component on, and a release message turns it off. Start finds
/// the widget on the same object and leaves the component disabled.
/// </summary>
public class EnableComponentOnGrabbed : MonoBehaviour {

    	//
    	// exposed
    	//

    	[SerializeField]
        private MonoBehaviour component;

	    //
        // vars
	    //

	    Widget widget;

	    bool grabbed = false;

        //
        // messsages
        //
	    void MsgGrabbedWidget (GameObject obj)
        {
            if (this.widget.colliderObject == obj)
            {
                this.TurnOn();
            }
        }

        void MsgReleasedWidget ()
        {
            // Release messages carry no object, so any release turns the component off while it is
            // on.
            if (this.grabbed)
            {
                this.TurnOff();
            }
        }
        //
        // work
        //

        void TurnOn ()
        {
            this.grabbed = true;
            this.component.enabled = true;
        }

        void TurnOff ()
        {
            this.grabbed = false;
            this.component.enabled = false;
        }

	    //
	    // Start
	    //

		void Start () {
		    this.widget = Gnog.Utility.GetComponentOnSelf<Widget> (this, true);
		    this.TurnOff ();
        }

}
