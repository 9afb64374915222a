/*
 * Declares three internal install phases, valued 0, 1 and 2 in declaration order.
 */
namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime
{
    enum SetupPhase
    {
        PreInstall,
        Install,
        PostInstall,
    }
}
