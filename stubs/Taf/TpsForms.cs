// Stand-in for the pendant's form library (DRAVEVIO.Robotics.Tps.Windows.Forms and the SDK's
// view wrapper, see README).
using System;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// A view that can close itself.
    /// </summary>
    public interface ITpsForm
    {
        event EventHandler Closed;
    }

    /// <summary>
    /// A control told when it is activated (true) or deactivated (false).
    /// </summary>
    public interface ITpsNotify
    {
        void Notify(bool value);
    }
}

namespace DRAVEVIO.Robotics.Tps.SDK.Base
{
    /// <summary>
    /// Hosts one SDK view (an ITpsForm control) as its only child.
    /// </summary>
    public class SDKViewWrapper : UserControl
    {
    }
}
