// Stand-in for Oculus.Platform.Message (a stand-in, not the library). There is no Oculus platform service here,
// so a message always reports an error (an entitlement check is refused).
namespace Oculus.Platform
{
    public class Message
    {
        public bool IsError
        {
            get { return true; }
        }
    }
}
