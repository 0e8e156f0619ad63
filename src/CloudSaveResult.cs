/*
 * Outcome of a backend's last cloud save; backends that have no cloud report Unknown.
 */
namespace gnog
{
    public enum CloudSaveResult
    {
        Unknown
    }
}
