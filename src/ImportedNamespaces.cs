/*
 * Namespaces some scripts import but take nothing from; declaring them keeps those imports legal.
 */
namespace grumpwagon
{
}

namespace States
{
}

namespace Sub.Gnog
{
}
