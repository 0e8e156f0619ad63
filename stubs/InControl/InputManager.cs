// Stand-in for InControl's InputManager and InControlManager (a stand-in, not the library).
// ActiveDevice is never null; its controls are updated at the start of every engine frame.
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        private static readonly InputDevice activeDevice = new InputDevice();

        static InputManager()
        {
            EngineLoop.FrameStarted += activeDevice.UpdateControls;
            EngineLoop.Resetting += activeDevice.Clear;
        }

        public static InputDevice ActiveDevice
        {
            get { return activeDevice; }
        }
    }

    // The component the game's Meta object carries; it has no members of its own.
    public class InControlManager : MonoBehaviour
    {
    }
}
