using System;
using System.IO;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Core;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime;
using Xunit;

namespace TafMaster.Tests
{
    /// <summary>
    /// The host stand-in driving a new master, joined as the example joins them, with the trace
    /// that they write.
    /// </summary>
    public sealed class Pendant : IDisposable
    {
        private readonly TextWriter _stdout = Console.Out;
        private readonly StringWriter _trace = new StringWriter();
        private readonly DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime.TafMaster _master =
            new DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime.TafMaster();

        public readonly TafCore Core = new TafCore();

        public Pendant()
        {
            Calls.Log.Clear();
            Calls.Views.Clear();
            Console.SetOut(_trace);
            Core.Master = Master;
            Core.Show();
            Master.Initialize(Core, Core, Core);
        }

        public ITafMaster Master { get { return _master; } }
        public ITafProdScr ProdScr { get { return _master; } }
        public ITafProdScrAttention Attention { get { return _master; } }
        public string Trace { get { return _trace.ToString(); } }

        /// <summary>
        /// A launch info naming a type of this test assembly by the assembly's file name.
        /// </summary>
        public static TacLaunchInfo Info<T>(TacContainerType containerType = TacContainerType.Screen, object initData = null)
        {
            return Fill(new TacLaunchInfo(), typeof(T), containerType, initData);
        }

        public static UIShowTacLaunchInfo UIShow<T>(object initData = null)
        {
            return (UIShowTacLaunchInfo)Fill(new UIShowTacLaunchInfo(), typeof(T), TacContainerType.Screen, initData);
        }

        private static TacLaunchInfo Fill(TacLaunchInfo info, Type type, TacContainerType containerType, object initData)
        {
            info.AssemblyName = "TafMaster.Tests.dll";
            info.ControlType = type.FullName;
            info.ContainerType = containerType;
            info.InitData = initData;
            return info;
        }

        /// <summary>
        /// Starts as the core does: the app root, then the system items.
        /// </summary>
        public void Start(TacLaunchInfo appRoot, params TacLaunchInfo[] systemItems)
        {
            Core.AppRootCtrl = appRoot;
            Core.SystemItems.AddRange(systemItems);
            Assert.True(Master.CreateAppRootItem());
            Assert.True(Master.CreateSystemItems());
        }

        /// <summary>
        /// Launches through the master; false when it refuses.
        /// </summary>
        public bool Launch(TacLaunchInfo info)
        {
            TacContainerContext containerContext;
            return Master.CreateItem(ref info, out containerContext);
        }

        public TacContainerContext Create(TacLaunchInfo info)
        {
            TacContainerContext containerContext;
            Assert.True(Master.CreateItem(ref info, out containerContext));
            return containerContext;
        }

        /// <summary>
        /// Opens a view and returns it as the active item.
        /// </summary>
        public T Open<T>(TacContainerType containerType = TacContainerType.Screen, object initData = null)
        {
            Create(Info<T>(containerType, initData));
            return (T)Master.GetActiveItem();
        }

        public TacContainerContext ContextOf(object item)
        {
            return Master.GetContainerContextForItem(item);
        }

        public void Dispose()
        {
            Console.SetOut(_stdout);
            Core.Dispose();
        }
    }
}
