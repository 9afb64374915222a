/*
 * Each test builds its own Pendant around a fresh master and checks one rule: a failed login in
 * the app root halting startup, the status a refused UI show launch reports, the six-view limit,
 * and refusal of calls given an empty parent container context. The Pendant clears the shared
 * Calls log, captures console output as the trace, and restores the console when disposed.
 */
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
using Xunit;

namespace TafMaster.Tests
{
    /// <summary>
    /// The rules that the jobs rest on, each through a path of its own.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void LoginFailureInTheAppRoot_StopsTheSystemItemsAndTheLaterPhases()
        {
            using (Pendant p = new Pendant())
            {
                // Both items are invisible, and "login fails" is the app root's init data, which
                // also shows in each logged call.
                p.Start(Pendant.Info<TpsAppRootCtrl>(TacContainerType.Invisible, "login fails"),
                        Pendant.Info<Component>(TacContainerType.Invisible, "sys"));
                // Both PreInstalls run, but only the app root's Install follows, so the system
                // item is never installed.
                Assert.Equal(new[] { "TpsAppRootCtrl.PreInstall login fails", "Component.PreInstall sys",
                                     "TpsAppRootCtrl.Install login fails" }, Calls.Log);
                // The trace is the captured console output, where the master reports skipping the
                // PostInstall phase.
                Assert.Contains("InstallItems PostInstall not performed", p.Trace);
            }
        }

        [Fact]
        public void UIShowLaunch_ReportsWhyItFailed()
        {
            using (Pendant p = new Pendant())
            {
                UIShowTacLaunchInfo open = Pendant.UIShow<ViewA>();
                p.Create(open);

                UIShowTacLaunchInfo mismatch = Pendant.UIShow<ViewB>();
                // Reuses the open view's instance ID with a different control type.
                mismatch.InstanceID = open.InstanceID;
                Assert.False(p.Launch(mismatch));
                Assert.Equal(UIShowTacLaunchInfo.StatusValues.ErrorMismatchInstanceId, mismatch.Status);

                UIShowTacLaunchInfo missing = Pendant.UIShow<ViewB>();
                missing.AssemblyName = "Missing.dll";
                Assert.False(p.Launch(missing));
                Assert.Equal(UIShowTacLaunchInfo.StatusValues.ErrorLoadAssembly, missing.Status);

                UIShowTacLaunchInfo noContext = Pendant.UIShow<ViewB>();
                // A null control type gives a status of its own, unlike the unknown type name
                // below.
                noContext.ControlType = null;
                Assert.False(p.Launch(noContext));
                Assert.Equal(UIShowTacLaunchInfo.StatusValues.ErrorBuildTackContext, noContext.Status);

                UIShowTacLaunchInfo unknownType = Pendant.UIShow<ViewB>();
                unknownType.ControlType = "TafMaster.Tests.NoSuchView";
                Assert.False(p.Launch(unknownType));
                Assert.Equal(UIShowTacLaunchInfo.StatusValues.ErrorGetType, unknownType.Status);
                // Only one button after four refusals, so no refused launch added one.
                Assert.Equal(1, p.Core.ButtonsCount);
            }
        }

        [Fact]
        public void SixViewLimit_StillReopensAnOpenSingleInstanceView()
        {
            using (Pendant p = new Pendant())
            {
                TacLaunchInfo single = Pendant.Info<ViewB>();
                single.CreateNewInstance = false;
                TacContainerContext opened = p.Create(single);
                // The single-instance ViewB plus five ViewA make six open views.
                for (int i = 0; i < 5; i++)
                {
                    p.Open<ViewA>();
                }
                // Relaunching the open single-instance view returns its existing context instead
                // of counting as a seventh.
                Assert.Equal(opened, p.Create(single));

                UIShowTacLaunchInfo seventh = Pendant.UIShow<ViewA>();
                Assert.False(p.Launch(seventh));
                Assert.Equal(UIShowTacLaunchInfo.StatusValues.ErrorMoreThanSixViews, seventh.Status);
            }
        }

        [Fact]
        public void EmptyParentContainerContext_IsRefusedByTheChildAndDialogCalls()
        {
            using (Pendant p = new Pendant())
            {
                // A default context names no parent, so each of the five calls must return false.
                TacContainerContext empty = new TacContainerContext();
                ViewB child = new ViewB();
                TacDialogStatus status;
                Assert.False(p.Master.AddChildItem(ref empty, child));
                Assert.False(p.Master.CloseChildItem(ref empty, child));
                Assert.False(p.Master.AddSystemChildItem(ref empty, child));
                Assert.False(p.Master.CloseSystemChildItem(ref empty, child));
                Assert.False(p.Master.AddSystemDialog(ref empty, child, out status));
                Assert.Equal(TacDialogStatus.Error, status);
                // The child was never attached by any of the refused calls.
                Assert.Null(child.Parent);
            }
        }
    }
}
