using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Tps.SDK.Base;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Core;

namespace TafMaster.Tests
{
    /// <summary>
    /// The calls that the test components receive, as "Name.Call argument".
    /// </summary>
    public static class Calls
    {
        public static readonly List<string> Log = new List<string>();
        /// <summary>
        /// Every view created, in order, as the host holds them.
        /// </summary>
        public static readonly List<View> Views = new List<View>();
    }

    /// <summary>
    /// A view that records every call from the master and can close itself.
    /// </summary>
    public class View : UserControl, ITacSetup, ITacActivation, ITpsNotify, ITpsForm, ITacContext
    {
        public View()
        {
            Name = GetType().Name;
            Calls.Views.Add(this);
        }

        public event EventHandler Closed;

        public void Close()
        {
            Closed(this, EventArgs.Empty);
        }

        protected void Add(string call)
        {
            Calls.Log.Add(Name + "." + call);
        }

        public void Install(ITafSite site, object initData) { Add("Install " + initData); }
        public void Uninstall() { Add("Uninstall"); }
        public void Activate() { Add("Activate"); }
        public void Deactivate() { Add("Deactivate"); }
        public void Notify(bool value) { Add("Notify " + value); }
        public void InitNewContext(object context) { Add("InitNewContext " + context); }
    }

    public class ViewA : View { }
    public class ViewB : View { }
    public class SystemScreen : View { }

    public class DialogView : View, ITacDialog
    {
        public void OpenDialog() { Add("OpenDialog"); }

        public void CloseDialog(out object result)
        {
            Add("CloseDialog");
            result = Name + " result";
        }
    }

    /// <summary>
    /// An SDK view: its inner form raises Closed.
    /// </summary>
    public class SdkView : SDKViewWrapper
    {
        public readonly SdkForm Form = new SdkForm();

        public SdkView()
        {
            Controls.Add(Form);
        }
    }

    public class SdkForm : UserControl, ITpsForm
    {
        public event EventHandler Closed;

        public void Close()
        {
            Closed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A component without a view that records its setup phases; init data "login fails" makes
    /// its install throw TafLoginException, "closes a view" makes it close the first view through
    /// its site, the core.
    /// </summary>
    public class Component : ITacSetupPrePhase, ITacSetup, ITacSetupPostPhase
    {
        private void Add(string phase, object initData)
        {
            Calls.Log.Add(GetType().Name + "." + phase + " " + initData);
        }

        void ITacSetupPrePhase.Install(ITafSite site, object initData) { Add("PreInstall", initData); }

        public void Install(ITafSite site, object initData)
        {
            Add("Install", initData);
            if ("login fails".Equals(initData))
            {
                throw new TafLoginException("login failed");
            }
            if ("closes a view".Equals(initData))
            {
                TacContainerContext view = ((TafCore)site).Master.GetContainerContextForItem(Calls.Views[0]);
                ((TafCore)site).Master.CloseItem(ref view);
            }
        }

        void ITacSetupPostPhase.Install(ITafSite site, object initData) { Add("PostInstall", initData); }

        public void Uninstall() { Calls.Log.Add(GetType().Name + ".Uninstall"); }
    }

    /// <summary>
    /// The application root; the master keeps a control of this name on CloseAllItemsEx.
    /// </summary>
    public class TpsAppRootCtrl : Component { }
}
