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
                Assert.True(p.Master.CreateSystemItems());
                Assert.Contains("TpsAppRootCtrl.Install root", Calls.Log);
            }
            using (Pendant p = new Pendant())
            {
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
                Assert.Equal(new[] { "TpsAppRootCtrl.PreInstall root", "Component.PreInstall sys",
                                     "TpsAppRootCtrl.Install root", "Component.Install sys",
                                     "TpsAppRootCtrl.PostInstall root", "Component.PostInstall sys" }, Calls.Log);
                Assert.EndsWith("STARTUPREADY", p.Trace.TrimEnd());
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
                Assert.ThrowsAny<Exception>(() => p.Launch(Pendant.Info<DialogView>(TacContainerType.Dialog)));

                Calls.Log.Clear();
                TacContainerContext containerContext = p.ContextOf(dialog);
                p.Master.CloseItem(ref containerContext);
                Assert.True(dialog.IsDisposed);
                Assert.Same(a, p.Master.GetActiveItem());
                Assert.True(a.Visible);
                Assert.DoesNotContain("ViewA.Activate", Calls.Log);

                Assert.False(p.Master.CloseActiveViewItem());
                Assert.True(a.IsDisposed);
                Assert.Null(p.Master.GetActiveItem());
            }
        }

        [Fact]
        public void SystemScreen_StaysOnTheStack_AndIsActiveAgainWhenTheViewAboveCloses()
        {
            using (Pendant p = new Pendant())
            {
                p.Start(null, Pendant.Info<SystemScreen>());
                SystemScreen system = (SystemScreen)Calls.Views[0];
                p.Open<ViewA>();
                Assert.False(p.Master.CloseActiveViewItem());
                Assert.Same(system, p.Master.GetActiveItem());
                Assert.True(system.Visible);
                Assert.Equal("SystemScreen.Notify True", Calls.Log[Calls.Log.Count - 1]);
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
                Assert.Equal(new[] { "ViewB.Deactivate", "ViewB.Notify False", "ViewA.Activate", "ViewA.Notify True" }, Calls.Log);
                Assert.True(a.Visible);
                Assert.False(b.Visible);
                Assert.Same(a, p.Master.GetActiveItem());
                Assert.Equal(p.ContextOf(a), p.Master.GetContainerContextForActiveItem());
                Assert.Equal(p.ContextOf(a), p.Master.GetContextObjectForActiveItem().ContainerContext);

                Assert.True(p.Master.ActivatePreviousItem());
                Assert.True(b.Visible);
                Assert.Same(b, p.Master.GetActiveItem());
                Assert.True(p.Master.ActivatePreviousItem());
                Assert.Same(a, p.Master.GetActiveItem());
                Assert.False(p.Master.ActivatePreviousItem());
            }
        }
    }
}
