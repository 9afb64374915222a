/*
 * Starts a pendant host for two sample views. The core gets an invisible application root and one
 * launcher button per view. A new master is then created, attached to the core and started before
 * the window's message loop runs. The core serves as the master's site, internal site and
 * component manager, so the same object is passed three times. Each view is reached through the
 * core's BuildTacContext by assembly file name and full type name, which Info fills in.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Core;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime;

namespace TafExample
{
    /// <summary>
    /// Does the host's part: configures the core, hands it a new master and starts them.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            TafCore core = new TafCore();
            core.AppRootCtrl = Info(typeof(TpsAppRootCtrl), TacContainerType.Invisible, "example");
            core.Offer("Open first view", Info(typeof(FirstView), TacContainerType.Screen, "First view"));
            core.Offer("Open second view", Info(typeof(SecondView), TacContainerType.Screen, "Second view"));

            ITafMaster master = new DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime.TafMaster();
            // Set before any click can happen: each launcher, the Close button and the
            // close-button event all call through core.Master.
            core.Master = master;
            master.Initialize(core, core, core);
            master.CreateAppRootItem();
            master.CreateSystemItems();
            Application.Run(core);
        }

        /// <summary>
        /// A launch info naming a type of this program by its assembly's file name.
        /// </summary>
        private static TacLaunchInfo Info(Type type, TacContainerType containerType, string initData)
        {
            TacLaunchInfo info = new TacLaunchInfo();
            // Only the file name is kept, and the core loads it from the application's base
            // directory. A location ending in Example.exe becomes Example.exe, so the file must
            // sit in that directory.
            info.AssemblyName = Path.GetFileName(type.Assembly.Location);
            info.ControlType = type.FullName;
            info.ContainerType = containerType;
            info.InitData = initData;
            return info;
        }
    }

    /// <summary>
    /// The application root: it traces its setup phases.
    /// </summary>
    public class TpsAppRootCtrl : ITacSetupPrePhase, ITacSetup, ITacSetupPostPhase
    {
        void ITacSetupPrePhase.Install(ITafSite site, object initData)
        {
            NetTrace.Write("[TafExample] pre-install {0}\n", initData);
        }

        public void Install(ITafSite site, object initData)
        {
            NetTrace.Write("[TafExample] install {0}\n", initData);
        }

        void ITacSetupPostPhase.Install(ITafSite site, object initData)
        {
            NetTrace.Write("[TafExample] post-install {0}\n", initData);
        }

        public void Uninstall()
        {
        }
    }

    /// <summary>
    /// A view with a label that shows its init data.
    /// </summary>
    public class SampleView : UserControl, ITacSetup
    {
        private readonly Label _label = new Label();

        public SampleView()
        {
            _label.Dock = DockStyle.Fill;
            _label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            Controls.Add(_label);
        }

        public void Install(ITafSite site, object initData)
        {
            // Each launcher's init data is a string; init data of any other type would throw on
            // this cast.
            _label.Text = (string)initData;
        }

        public void Uninstall()
        {
        }
    }

    /// <summary>
    /// Separate types give each launcher its own control type, and the core labels each taskbar
    /// button with the view's type name, here FirstView and SecondView.
    /// </summary>
    public class FirstView : SampleView
    {
    }

    public class SecondView : SampleView
    {
    }
}
