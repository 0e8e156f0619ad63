// Stand-ins for engine namespaces the game's files import but use nothing from (UnityEngine.Events, .Timeline,
// .PlayerLoop, .Assertions). Each holds one empty type of a real name so that the namespace exists; the names
// are chosen not to clash with names those files use.
namespace UnityEngine.Events
{
    public class UnityEvent { }
}

namespace UnityEngine.Timeline
{
    public class TimelineAsset { }
}

namespace UnityEngine.PlayerLoop
{
    public struct Initialization { }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}
