// Stand-in for the framework's core program (see README): the pendant window that loads the
// master and drives it. It is the master's site, internal site and component manager.
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime;
using DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime;

namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Core
{
    /// <summary>
    /// A pendant-sized window: a view area and, at the bottom, a taskbar with a Close button, one
    /// launcher button per offered launch info and one button per open view.
    /// </summary>
    public class TafCore : Form, ITafSite, ITafInternalSite, ITafComponentManager
    {
        #region Private fields

        private readonly Panel _viewArea = new Panel();
        private readonly Button _close = new Button();
        // Set by the master's CLOSEBUTTON ACTIVATE, cleared by CLOSEBUTTON DEACTIVATE.
        private bool _closeButtonActive;
        private readonly FlowLayoutPanel _taskBar = new FlowLayoutPanel();
        // The taskbar button of each view that has one.
        private readonly Hashtable _taskBarButtons = new Hashtable();
        private readonly TacLaunchInfos _systemItems = new TacLaunchInfos();
        private readonly ResourceManager _resourceManager =
            new ResourceManager("DRAVEVIO.Robotics.WinCore.TPAppFwk.Core.Strings", typeof(TafCore).Assembly);

        #endregion

        #region Constructor(s)

        public TafCore()
        {
            Text = "TafCore";
            ClientSize = new Size(640, 480);
            _viewArea.Dock = DockStyle.Fill;
            _taskBar.Dock = DockStyle.Bottom;
            _taskBar.Height = 36;
            Controls.Add(_viewArea);
            Controls.Add(_taskBar);

            _close.Text = "Close";
            _close.Visible = false;
            _close.Click += delegate { Run("Close", delegate { Master.CloseActiveViewItem(); }); };
            _taskBar.Controls.Add(_close);
            TafReflector.CloseButtonChanged += TafReflector_CloseButtonChanged;
            Disposed += delegate { TafReflector.CloseButtonChanged -= TafReflector_CloseButtonChanged; };
        }

        #endregion

        #region Host

        /// <summary>
        /// The master that this core drives.
        /// </summary>
        public ITafMaster Master { get; set; }

        /// <summary>
        /// Puts a launcher button on the taskbar that opens the launch info through the master.
        /// </summary>
        public void Offer(string text, TacLaunchInfo launchInfo)
        {
            Button launcher = new Button();
            launcher.Text = text;
            launcher.AutoSize = true;
            launcher.Click += delegate
            {
                Run("CreateItem", delegate
                {
                    TacLaunchInfo info = launchInfo;
                    TacContainerContext containerContext;
                    Master.CreateItem(ref info, out containerContext);
                });
            };
            _taskBar.Controls.Add(launcher);
        }

        /// <summary>
        /// Closes every item but the system ones when the window closes.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Run("CloseAllItemsEx", delegate { Master.CloseAllItemsEx(); });
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Hides and deactivates the active item, then shows and activates the button's view.
        /// </summary>
        private void TaskBarButton_Pressed(object sender, EventArgs e)
        {
            Run("TaskBarButtonPressed", delegate { SwitchTo(((TaskBarButton)sender).View); });
        }

        /// <summary>
        /// Hides and deactivates the active item, then shows and activates the view.
        /// </summary>
        private void SwitchTo(object view)
        {
            object active = Master.GetActiveItem();
            if (active is Control)
            {
                ((Control)active).Hide();
                Master.DeactivateItem(ref active);
            }
            ((Control)view).Show();
            Master.ActivateItem(ref view);
        }

        /// <summary>
        /// The master activates the Close button for a new or activated item and deactivates it
        /// when no view is left.
        /// </summary>
        private void TafReflector_CloseButtonChanged(bool active)
        {
            _closeButtonActive = active;
            UpdateCloseButton();
        }

        /// <summary>
        /// Shows the Close button while it is active and the master allows and shows it for the
        /// active item.
        /// </summary>
        private void UpdateCloseButton()
        {
            _close.Visible = _closeButtonActive && Master.AllowActiveCloseButton() && Master.ShowCloseButton;
        }

        /// <summary>
        /// The master reports its errors by throwing; the core traces them and goes on. The Close
        /// button then follows the master's active item.
        /// </summary>
        private void Run(string method, MethodInvoker action)
        {
            try
            {
                action();
                UpdateCloseButton();
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, method, ex);
            }
        }

        #endregion

        #region ITafInternalSite Members

        public int AddControl(TacContext context, Control control, bool newInstance)
        {
            if (_viewArea.Controls.Contains(control))
            {
                control.BringToFront();
                // A reopened view is switched to as its taskbar button does.
                if (GetTaskBarButton(control) != null)
                {
                    SwitchTo(control);
                }
                return 0;
            }
            // Dialogs and message boxes keep their own size on top of the view.
            if (context.ContainerType != TacContainerType.Dialog && context.ContainerType != TacContainerType.MessageBox)
            {
                control.Dock = DockStyle.Fill;
            }
            _viewArea.Controls.Add(control);
            control.Show();
            control.BringToFront();
            if (context.HasTaskBarButton)
            {
                TaskBarButton button = new TaskBarButton(control, TaskBarButton_Pressed);
                _taskBarButtons[control] = button;
                _taskBar.Controls.Add(button);
            }
            return 1;
        }

        public void RemoveControl(TacContext context, Control control)
        {
            _viewArea.Controls.Remove(control);
            Control button = GetTaskBarButton(control);
            if (button != null)
            {
                _taskBarButtons.Remove(control);
                button.Dispose();
            }
        }

        public Control GetTaskBarButton(Control control)
        {
            return (Control)_taskBarButtons[control];
        }

        public int ButtonsCount
        {
            get { return _taskBarButtons.Count; }
        }

        #endregion

        #region ITafComponentManager Members

        public TacLaunchInfo AppRootCtrl { get; set; }

        public TacLaunchInfos SystemItems
        {
            get { return _systemItems; }
        }

        /// <returns>The context of the info's container type, null when it names no control type.</returns>
        /// <exception cref="TypeLoadException">The named assembly does not hold the type.</exception>
        public TacContext BuildTacContext(TacLaunchInfo launchInfo)
        {
            if (string.IsNullOrEmpty(launchInfo.ControlType))
            {
                return null;
            }
            // An unknown type throws, as the framework's context builder does.
            TafAssembly.Load(launchInfo.AssemblyName).GetType(launchInfo.ControlType, true);
            return new TacContext(launchInfo.ContainerType, null);
        }

        public ResourceManager ResourceManager
        {
            get { return _resourceManager; }
        }

        #endregion

        /// <summary>
        /// A view's taskbar button. The master finds the private TaskBarButtonPressed field by name
        /// and invokes it; a click raises it too.
        /// </summary>
        private sealed class TaskBarButton : Button
        {
            private event EventHandler TaskBarButtonPressed;

            internal TaskBarButton(Control view, EventHandler pressed)
            {
                View = view;
                Text = view.GetType().Name;
                AutoSize = true;
                TaskBarButtonPressed += pressed;
            }

            internal Control View { get; private set; }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
                TaskBarButtonPressed(this, e);
            }
        }
    }
}
