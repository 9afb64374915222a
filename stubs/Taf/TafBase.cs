// Stand-in for the framework's component interfaces (DRAVEVIO.Robotics.Taf.Base, see README).
using System;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;

namespace DRAVEVIO.Robotics.Taf.Base
{
    /// <summary>
    /// A component that is set up with its init data when it is opened and uninstalled when closed.
    /// </summary>
    public interface ITacSetup
    {
        void Install(ITafSite site, object initData);
        void Uninstall();
    }

    /// <summary>
    /// Start-up phase run before ITacSetup.Install.
    /// </summary>
    public interface ITacSetupPrePhase
    {
        void Install(ITafSite site, object initData);
    }

    /// <summary>
    /// Start-up phase run after ITacSetup.Install.
    /// </summary>
    public interface ITacSetupPostPhase
    {
        void Install(ITafSite site, object initData);
    }

    /// <summary>
    /// A component told when it becomes, or stops being, the active item.
    /// </summary>
    public interface ITacActivation
    {
        void Activate();
        void Deactivate();
    }

    /// <summary>
    /// A view that takes new init data when it is reused.
    /// </summary>
    public interface ITacContext
    {
        void InitNewContext(object context);
    }

    /// <summary>
    /// A system dialog, told when it opens and asked for its result when it closes.
    /// </summary>
    public interface ITacDialog
    {
        void OpenDialog();
        void CloseDialog(out object result);
    }

    /// <summary>
    /// Thrown by an application root whose login fails during start-up.
    /// </summary>
    public class TafLoginException : Exception
    {
        public TafLoginException(string message) : base(message)
        {
        }
    }
}
