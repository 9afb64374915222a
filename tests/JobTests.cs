/*
 * Drives the master through a Pendant, one fact per job, the way the host would drive it.
 * Assertions read three things: Calls.Log for the calls the test components receive, Calls.Views
 * for the views created, and the core's taskbar state or p.Trace, the traced output. Calls is
 * static and shared, so the exact log comparisons and every Calls.Views[0] lookup only hold if
 * both lists are empty whenever a Pendant starts. Several tests clear the log after opening
 * earlier views so that only the calls of the step under test are compared.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
using Xunit;

namespace TafMaster.Tests
{
    /// <summary>
    /// One test for each job of the master, driven as the host drives it.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartUp_CreatesTheInvisibleAppRoot_AndRefusesAScreen()
        {
            using (Pendant p = new Pendant())
            {
                p.Core.AppRootCtrl = Pendant.Info<TpsAppRootCtrl>(TacContainerType.Invisible, "root");
                Assert.True(p.Master.CreateAppRootItem());
                Assert.Contains("AppRootItem : 'TafMaster.Tests.TpsAppRootCtrl' created", p.Trace);
                // Install of the root is checked only after CreateSystemItems; CreateAppRootItem
                // on its own is only expected to trace the creation.
                Assert.True(p.Master.CreateSystemItems());
                Assert.Contains("TpsAppRootCtrl.Install root", Calls.Log);
            }
            using (Pendant p = new Pendant())
            {
                // A root with a Screen container is refused by throwing, and nothing is traced as
                // created.
                p.Core.AppRootCtrl = Pendant.Info<TpsAppRootCtrl>(TacContainerType.Screen);
                Assert.ThrowsAny<Exception>(() => p.Master.CreateAppRootItem());
                Assert.DoesNotContain("created", p.Trace);
            }
        }

        [Fact]
        public void SystemItems_InstallPhaseByPhase_AppRootFirst_ThenStartupReady()
        {
            using (Pendant p = new Pendant())
            {
                p.Start(Pendant.Info<TpsAppRootCtrl>(TacContainerType.Invisible, "root"),
                        Pendant.Info<Component>(TacContainerType.Invisible, "sys"));
                // Phases run across all components before the next phase begins: every PreInstall,
                // then every Install, then every PostInstall, with the application root ahead of
                // the system items in each phase.
                Assert.Equal(new[] { "TpsAppRootCtrl.PreInstall root", "Component.PreInstall sys",
                                     "TpsAppRootCtrl.Install root", "Component.Install sys",
                                     "TpsAppRootCtrl.PostInstall root", "Component.PostInstall sys" }, Calls.Log);
                Assert.EndsWith("STARTUPREADY", p.Trace.TrimEnd());
            }
            using (Pendant p = new Pendant())
            {
                // No root here. The component's install closes Calls.Views[0], the system screen,
                // yet start-up still reaches PostInstall and ends with STARTUPREADY.
                p.Start(null, Pendant.Info<SystemScreen>(),
                        Pendant.Info<Component>(TacContainerType.Invisible, "closes a view"));
                Assert.True(Calls.Views[0].IsDisposed);
                Assert.Contains("Component.PostInstall closes a view", Calls.Log);
                Assert.EndsWith("STARTUPREADY", p.Trace.TrimEnd());
            }
        }

        [Fact]
        public void OpenView_SetsItUpAndActivatesIt_AndCoversTheScreenBelow()
        {
            using (Pendant p = new Pendant())
            {
                ViewA a = p.Open<ViewA>();
                Calls.Log.Clear();
                ViewB b = p.Open<ViewB>(TacContainerType.Screen, "b");
                // Opening B first deactivates A and notifies it with false, then installs,
                // activates and notifies B.
                Assert.Equal(new[] { "ViewA.Deactivate", "ViewA.Notify False",
                                     "ViewB.Install b", "ViewB.Activate", "ViewB.Notify True" }, Calls.Log);
                Assert.False(a.Visible);
                Assert.True(b.Visible);
                Assert.NotNull(p.Core.GetTaskBarButton(b));
                // Two buttons, because A and B are both parentless screens and so each gets a
                // taskbar button from the core.
                Assert.Equal(2, p.Core.ButtonsCount);
            }
        }

        [Fact]
        public void Reopen_ReusesTheOpenView()
        {
            using (Pendant p = new Pendant())
            {
                TacLaunchInfo single = Pendant.Info<ViewA>();
                // With CreateNewInstance false, a second launch of ViewA must return the open view
                // rather than a new one.
                single.CreateNewInstance = false;
                TacContainerContext first = p.Create(single);
                object view = p.Master.GetActiveItem();
                p.Open<ViewB>();
                // Equal means the same descriptor, since TacContainerContext compares descriptors;
                // the reused view also becomes active and visible again over B.
                Assert.Equal(first, p.Create(single));
                Assert.Same(view, p.Master.GetActiveItem());
                Assert.True(((ViewA)view).Visible);

                TacLaunchInfo sdk = Pendant.Info<SdkView>(TacContainerType.SDKScreen);
                // The SDK screen is reused even though its info keeps the default
                // CreateNewInstance true. That gives 3 buttons in all: ViewA, ViewB and the SDK
                // view.
                Assert.Equal(p.Create(sdk), p.Create(sdk));
                Assert.Equal(3, p.Core.ButtonsCount);
            }
        }

        [Fact]
        public void UIShowLaunch_ReturnsTheInstanceId_AndReusesThatView()
        {
            using (Pendant p = new Pendant())
            {
                UIShowTacLaunchInfo first = Pendant.UIShow<ViewA>();
                TacContainerContext opened = p.Create(first);
                // The master fills in a non-zero instance id on the first UIShow launch; the
                // second launch hands that id back.
                Assert.NotEqual(0, first.InstanceID);

                UIShowTacLaunchInfo again = Pendant.UIShow<ViewA>("new data");
                again.InstanceID = first.InstanceID;
                Assert.Equal(opened, p.Create(again));
                // The reused view receives the new data through InitNewContext instead of a second
                // Install, and only one taskbar button exists.
                Assert.Contains("ViewA.InitNewContext new data", Calls.Log);
                Assert.Equal(UIShowTacLaunchInfo.StatusValues.NoError, again.Status);
                Assert.Equal(1, p.Core.ButtonsCount);
            }
        }

        [Fact]
        public void SixViewLimit_RefusesASeventhView_WithTheSystemMessageBox()
        {
            using (Pendant p = new Pendant())
            {
                for (int i = 0; i < 6; i++)
                {
                    p.Open<ViewA>();
                }
                Assert.False(p.Launch(Pendant.Info<ViewB>()));
                // The system message box writes "caption: text", so the expected line names the
                // caption Too many views; the count stays at the six earlier buttons.
                Assert.Contains("[GTPUMessageBox] Too many views: No more than six views can be open.", p.Trace);
                Assert.Equal(6, p.Core.ButtonsCount);
            }
        }

        [Fact]
        public void InvisibleComponent_IsSetUpWithoutAView_AndUninstalledOnClose()
        {
            using (Pendant p = new Pendant())
            {
                TacContainerContext component = p.Create(Pendant.Info<Component>(TacContainerType.Invisible, "data"));
                // A component opened directly gets only Install, without the pre and post phases,
                // and no taskbar button.
                Assert.Equal(new[] { "Component.Install data" }, Calls.Log);
                Assert.Equal(0, p.Core.ButtonsCount);
                p.Master.CloseItem(ref component);
                Assert.Equal("Component.Uninstall", Calls.Log[1]);
            }
        }

        [Fact]
        public void Dialog_IsTheOnlyOne_AndClosingItMakesTheViewBelowActive()
        {
            using (Pendant p = new Pendant())
            {
                ViewA a = p.Open<ViewA>();
                DialogView dialog = p.Open<DialogView>(TacContainerType.Dialog);
                Assert.True(dialog.Visible);
                // A second dialog while one is open is refused by throwing.
                Assert.ThrowsAny<Exception>(() => p.Launch(Pendant.Info<DialogView>(TacContainerType.Dialog)));

                Calls.Log.Clear();
                TacContainerContext containerContext = p.ContextOf(dialog);
                p.Master.CloseItem(ref containerContext);
                Assert.True(dialog.IsDisposed);
                Assert.Same(a, p.Master.GetActiveItem());
                Assert.True(a.Visible);
                // Closing the dialog brings A back as the active, visible item without a fresh
                // Activate call.
                Assert.DoesNotContain("ViewA.Activate", Calls.Log);

                // Returns false here, where no view remains afterwards, yet A is still closed and
                // disposed.
                Assert.False(p.Master.CloseActiveViewItem());
                Assert.True(a.IsDisposed);
                Assert.Null(p.Master.GetActiveItem());
            }
        }

        [Fact]
        public void Close_RemovesTheView_AndBringsBackThePreviousOne()
        {
            using (Pendant p = new Pendant())
            {
                SdkView sdk = p.Open<SdkView>(TacContainerType.SDKScreen);
                ViewA a = p.Open<ViewA>();
                ViewB b = p.Open<ViewB>();
                Calls.Log.Clear();
                Assert.True(p.Master.CloseActiveViewItem());
                // Closing goes through deactivation, notification and Uninstall of B before A is
                // activated and notified.
                Assert.Equal(new[] { "ViewB.Deactivate", "ViewB.Notify False", "ViewB.Uninstall",
                                     "ViewA.Activate", "ViewA.Notify True" }, Calls.Log);
                Assert.True(b.IsDisposed);
                // The core removes and disposes B's taskbar button together with the view.
                Assert.Null(p.Core.GetTaskBarButton(b));
                Assert.True(a.Visible);

                // Closed raised by the view itself closes it just as the master's close does,
                // making the SDK view active.
                a.Close();
                Assert.True(a.IsDisposed);
                Assert.Same(sdk, p.Master.GetActiveItem());

                // For the SDK view, Closed comes from its inner form, and it closes the wrapper.
                // With no view left the trace ends on CLOSEBUTTON DEACTIVATE.
                sdk.Form.Close();
                Assert.True(sdk.IsDisposed);
                Assert.Equal(0, p.Core.ButtonsCount);
                Assert.Null(p.Master.GetActiveItem());
                Assert.EndsWith("CLOSEBUTTON DEACTIVATE", p.Trace.TrimEnd());
            }
        }

        [Fact]
        public void SystemScreen_StaysOnTheStack_AndIsActiveAgainWhenTheViewAboveCloses()
        {
            using (Pendant p = new Pendant())
            {
                // A system screen started as a system item stays under the opened view and is
                // activated and notified again once that view closes.
                p.Start(null, Pendant.Info<SystemScreen>());
                SystemScreen system = (SystemScreen)Calls.Views[0];
                p.Open<ViewA>();
                Assert.True(p.Master.CloseActiveViewItem());
                Assert.Same(system, p.Master.GetActiveItem());
                Assert.True(system.Visible);
                Assert.Equal("SystemScreen.Notify True", Calls.Log[Calls.Log.Count - 1]);
            }
        }

        [Fact]
        public void CloseAll_ClosesEveryItem_AndCloseAllItemsEx_KeepsTheAppRoot()
        {
            using (Pendant p = new Pendant())
            {
                p.Start(Pendant.Info<TpsAppRootCtrl>(TacContainerType.Invisible));
                ViewA a = p.Open<ViewA>();
                // CloseAllItems also uninstalls the application root.
                p.Master.CloseAllItems();
                Assert.True(a.IsDisposed);
                Assert.Contains("TpsAppRootCtrl.Uninstall", Calls.Log);
            }
            using (Pendant p = new Pendant())
            {
                p.Start(Pendant.Info<TpsAppRootCtrl>(TacContainerType.Invisible));
                ViewA a = p.Open<ViewA>();
                TacContainerContext parent = p.ContextOf(a);
                TacDialogStatus status;
                DialogView dialog = new DialogView();
                // A system dialog is added so that CloseAllItemsEx can be seen to dispose it and
                // leave no system dialog open, while the root is kept.
                p.Master.AddSystemDialog(ref parent, dialog, out status);
                p.Master.CloseAllItemsEx();
                Assert.True(a.IsDisposed);
                Assert.True(dialog.IsDisposed);
                Assert.False(p.Master.IsSystemDialogOpen);
                Assert.DoesNotContain("TpsAppRootCtrl.Uninstall", Calls.Log);
            }
        }

        [Fact]
        public void Switch_ActivatesThePressedView_AndThePreviousStackedOne()
        {
            using (Pendant p = new Pendant())
            {
                ViewA a = p.Open<ViewA>();
                ViewB b = p.Open<ViewB>();
                Calls.Log.Clear();
                ((Button)p.Core.GetTaskBarButton(a)).PerformClick();
                // PerformClick raises the button's pressed event, and the core hides and
                // deactivates B before showing and activating A.
                Assert.Equal(new[] { "ViewB.Deactivate", "ViewB.Notify False", "ViewA.Activate", "ViewA.Notify True" }, Calls.Log);
                Assert.True(a.Visible);
                Assert.False(b.Visible);
                Assert.Same(a, p.Master.GetActiveItem());
                Assert.Equal(p.ContextOf(a), p.Master.GetContainerContextForActiveItem());
                Assert.Equal(p.ContextOf(a), p.Master.GetContextObjectForActiveItem().ContainerContext);

                // The first two calls make B and then A active again; the third returns false.
                Assert.True(p.Master.ActivatePreviousItem());
                Assert.True(b.Visible);
                Assert.Same(b, p.Master.GetActiveItem());
                Assert.True(p.Master.ActivatePreviousItem());
                Assert.Same(a, p.Master.GetActiveItem());
                Assert.False(p.Master.ActivatePreviousItem());
            }
        }

        [Fact]
        public void ChildItem_CoversItsParent_UntilItCloses()
        {
            using (Pendant p = new Pendant())
            {
                ViewA a = p.Open<ViewA>();
                TacContainerContext parent = p.ContextOf(a);
                ViewB child = new ViewB();
                // A child item hides its parent and adds no taskbar button, so the count stays at
                // 1.
                Assert.True(p.Master.AddChildItem(ref parent, child));
                Assert.False(a.Visible);
                Assert.True(child.Visible);
                Assert.Equal(1, p.Core.ButtonsCount);
                // Closing the child shows the parent again and detaches the child.
                Assert.True(p.Master.CloseChildItem(ref parent, child));
                Assert.True(a.Visible);
                Assert.Null(child.Parent);
            }
        }

        [Fact]
        public void SystemChildItem_IsShownOverItsParent_AndRemoved()
        {
            using (Pendant p = new Pendant())
            {
                ViewA a = p.Open<ViewA>();
                TacContainerContext parent = p.ContextOf(a);
                Label box = new Label();
                // Unlike a child item, a system child item leaves its parent visible.
                Assert.True(p.Master.AddSystemChildItem(ref parent, box));
                Assert.True(box.Visible);
                Assert.True(a.Visible);
                Assert.True(p.Master.CloseSystemChildItem(ref parent, box));
                Assert.Null(box.Parent);
            }
        }

        [Fact]
        public void SystemDialogs_OpenOneAtATime_InTheOrderTheyCame()
        {
            using (Pendant p = new Pendant())
            {
                TacContainerContext parent = p.ContextOf(p.Open<ViewA>());
                Label shown = new Label();
                TacDialogStatus refused;
                Assert.True(p.Master.AddSystemChildItem(ref parent, shown));
                // A control already shown as a system child item is refused as a system dialog
                // with status Error, and no dialog counts as open.
                Assert.False(p.Master.AddSystemDialog(ref parent, shown, out refused));
                Assert.Equal(TacDialogStatus.Error, refused);
                Assert.False(p.Master.IsSystemDialogOpen);

                DialogView[] dialogs = { new DialogView(), new DialogView(), new DialogView() };
                TacDialogStatus[] statuses = new TacDialogStatus[3];
                for (int i = 0; i < 3; i++)
                {
                    // Renamed so the Dialog filter below matches only OpenDialog and CloseDialog
                    // calls; with the default name DialogView, every call would match.
                    dialogs[i].Name = "D" + i;
                    Assert.True(p.Master.AddSystemDialog(ref parent, dialogs[i], out statuses[i]));
                }
                // Only the first dialog opens; the other two wait in arrival order.
                Assert.Equal(new[] { TacDialogStatus.Open, TacDialogStatus.Queued, TacDialogStatus.Queued }, statuses);
                Assert.True(p.Master.IsSystemDialogOpen);

                object result;
                // Closing a queued dialog still returns its result, but it opens nothing. Closing
                // D0, the open one, then opens D1, the next one still queued.
                Assert.True(p.Master.CloseSystemDialog(dialogs[2], out result));
                Assert.Equal("D2 result", result);
                Assert.True(p.Master.CloseSystemDialog(dialogs[0], out result));
                Assert.Equal("D0 result", result);
                Assert.True(dialogs[0].IsDisposed);
                Assert.Equal(new[] { "D0.OpenDialog", "D2.CloseDialog", "D0.CloseDialog", "D1.OpenDialog" },
                             Calls.Log.FindAll(call => call.Contains("Dialog")));
                Assert.DoesNotContain("SYSTEM_DIALOG NONE", p.Trace);

                Assert.True(p.Master.CloseSystemDialog(dialogs[1], out result));
                // SYSTEM_DIALOG NONE is traced only when the last dialog closes. A second close of
                // the same dialog returns false.
                Assert.Contains("SYSTEM_DIALOG NONE", p.Trace);
                Assert.False(p.Master.IsSystemDialogOpen);
                Assert.False(p.Master.CloseSystemDialog(dialogs[1], out result));
            }
        }

        [Fact]
        public void TaskBarText_IsReadAndSet()
        {
            using (Pendant p = new Pendant())
            {
                ViewA a = p.Open<ViewA>();
                TacContainerContext containerContext = p.ContextOf(a);
                // The button text starts as the view's type name, as set by the core's taskbar
                // button.
                Assert.Equal("ViewA", p.Master.GetTaskBarButtonText(ref containerContext));
                Assert.True(p.Master.SetTaskBarButtonText(ref containerContext, "Jog"));
                Assert.Equal("Jog", p.Core.GetTaskBarButton(a).Text);
                Assert.Equal("Jog", p.Master.GetTaskBarButtonText(ref containerContext));
            }
        }

        [Fact]
        public void CloseButton_IsShownOnlyWhenRequestedAndAllowed()
        {
            using (Pendant p = new Pendant())
            {
                TacLaunchInfo noClose = Pendant.Info<ViewA>();
                noClose.NoCloseBtn = true;
                // NoCloseBtn wins even over an explicit request to show the Close button: neither
                // allowing nor showing is reported.
                p.Create(noClose);
                ViewA a = (ViewA)p.Master.GetActiveItem();
                p.Master.UpdateCloseButton(a, true);
                Assert.False(p.Master.AllowActiveCloseButton());
                Assert.False(p.Master.ShowCloseButton);

                ViewB b = p.Open<ViewB>();
                Assert.True(p.Master.ShowCloseButton);
                Label inner = new Label();
                b.Controls.Add(inner);
                // An inner control of B can hide the Close button while closing stays allowed. The
                // core shows the button only when both hold and the button is active.
                p.Master.UpdateCloseButton(inner, false);
                Assert.False(p.Master.ShowCloseButton);
                Assert.True(p.Master.AllowActiveCloseButton());
            }
        }

        [Fact]
        public void ProductionScreen_TakesTheLaunchesOfItsApps_UntilTheyUnregister()
        {
            using (Pendant p = new Pendant())
            {
                p.Start(null, Pendant.Info<SystemScreen>());
                SystemScreen production = (SystemScreen)Calls.Views[0];
                p.ProdScr.RegisterProdScr(production);
                ViewB b = p.Open<ViewB>();
                object cookie;
                Assert.True(p.ProdScr.RegisterApp("jog", "TafMaster.Tests.dll", typeof(ViewA).FullName, out cookie));

                TacLaunchInfo app = Pendant.Info<ViewA>();
                // Once ViewA is registered as an app of the production screen, launching it
                // returns false. The launch is handed on through the trace, and the production
                // screen becomes active over B.
                Assert.False(p.Launch(app));
                Assert.Contains("PRODUCTION SCREEN CREATEDBYTAF jog", p.Trace);
                Assert.Same(production, p.Master.GetActiveItem());
                Assert.False(b.Visible);

                Assert.True(p.ProdScr.ActivateApplication("TafMaster.Tests.dll", typeof(ViewB).FullName));
                Assert.Same(b, p.Master.GetActiveItem());
                // ViewA never opened, so it is not running.
                Assert.False(p.ProdScr.IsAppRunning("TafMaster.Tests.dll", typeof(ViewA).FullName));

                Assert.True(p.ProdScr.UnregisterApp(cookie));
                // After unregistering, the same launch opens ViewA normally, giving three buttons:
                // production screen, B and A.
                p.Create(app);
                Assert.True(p.ProdScr.IsAppRunning("TafMaster.Tests.dll", typeof(ViewA).FullName));
                Assert.Equal(3, p.Core.ButtonsCount);
            }
        }

        [Fact]
        public void ProductionScreenAttention_SwitchesAndBlinks_OnlyWithAProductionScreen()
        {
            using (Pendant p = new Pendant())
            {
                p.Start(null, Pendant.Info<SystemScreen>());
                SystemScreen production = (SystemScreen)Calls.Views[0];
                ViewA a = p.Open<ViewA>();
                // All four requests return false until a production screen is registered.
                Assert.False(p.Attention.ActivateProdScr());
                Assert.False(p.Attention.DeactivateProdScr());
                Assert.False(p.Attention.ActivateBlink());
                Assert.False(p.Attention.DeactivateBlink());

                p.ProdScr.RegisterProdScr(production);
                Assert.True(p.Attention.ActivateProdScr());
                Assert.Same(production, p.Master.GetActiveItem());
                Assert.False(a.Visible);
                Assert.True(p.Attention.DeactivateProdScr());
                Assert.Same(a, p.Master.GetActiveItem());

                Control button = p.Core.GetTaskBarButton(production);
                Assert.True(p.Attention.ActivateBlink());
                // The button is concatenated with its own string form, matching how the trace
                // formats the same object.
                Assert.Contains("TASKBARFLASHBUTTON BLINKON " + button, p.Trace);
                Assert.True(p.Attention.DeactivateBlink());
                Assert.Contains("TASKBARFLASHBUTTON BLINKOFF " + button, p.Trace);
            }
        }
    }
}
