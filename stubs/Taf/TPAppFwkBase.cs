// Stand-in for the framework's base library (DRAVEVIO.Robotics.WinCore.TPAppFwk.Base, see README):
// the site interfaces the core hands the master, item contexts and launch infos.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;

namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Base
{
    #region Site interfaces

    /// <summary>
    /// Site handed to components when they are set up.
    /// </summary>
    public interface ITafSite
    {
    }

    /// <summary>
    /// The core's view area and taskbar.
    /// </summary>
    public interface ITafInternalSite
    {
        /// <returns>1 when the control was added, 0 when it was already there.</returns>
        int AddControl(TacContext context, Control control, bool newInstance);
        void RemoveControl(TacContext context, Control control);
        Control GetTaskBarButton(Control control);
        int ButtonsCount { get; }
    }

    /// <summary>
    /// The configured application: its root, its system items, contexts and texts.
    /// </summary>
    public interface ITafComponentManager
    {
        TacLaunchInfo AppRootCtrl { get; }
        TacLaunchInfos SystemItems { get; }
        TacContext BuildTacContext(TacLaunchInfo launchInfo);
        ResourceManager ResourceManager { get; }
    }

    #endregion

    #region Enums

    public enum TacContainerType
    {
        Screen,
        SDKScreen,
        Invisible,
        Dialog,
        MessageBox,
    }

    public enum TacDialogStatus
    {
        Error,
        Queued,
        Open,
    }

    #endregion

    /// <summary>
    /// Names an item by its descriptor; zero means no item. Copies with equal descriptors are equal.
    /// </summary>
    public class TacContainerContext
    {
        public TacContainerContext()
        {
        }

        /// <summary>
        /// The descriptor is taken from the item's hash code.
        /// </summary>
        public TacContainerContext(object item) : this(new IntPtr(item.GetHashCode()))
        {
        }

        public TacContainerContext(IntPtr descriptor)
        {
            Descriptor = descriptor;
        }

        public IntPtr Descriptor { get; set; }

        public override bool Equals(object obj)
        {
            TacContainerContext other = obj as TacContainerContext;
            return other != null && other.Descriptor == Descriptor;
        }

        public override int GetHashCode()
        {
            return Descriptor.GetHashCode();
        }
    }

    /// <summary>
    /// The context of an item: its container type, its parent and its child controls.
    /// </summary>
    public class TacContext
    {
        private readonly TacContainerType _containerType;
        private readonly TacContext _parent;
        private readonly Hashtable _children = new Hashtable();

        public TacContext(TacContainerType containerType, TacContext parent)
        {
            _containerType = containerType;
            _parent = parent;
            // A context of its own until the master names the item, so a child can be registered.
            ContainerContext = new TacContainerContext(this);
        }

        public TacContainerType ContainerType
        {
            get { return _containerType; }
        }

        public TacContainerContext ContainerContext { get; set; }

        /// <summary>
        /// Screens that are no one's child get a taskbar button.
        /// </summary>
        public bool HasTaskBarButton
        {
            get
            {
                return _parent == null && (_containerType == TacContainerType.Screen ||
                                           _containerType == TacContainerType.SDKScreen);
            }
        }

        public void AddChildControl(Control control, TacContext context)
        {
            _children[control] = context;
        }

        /// <returns>The removed child's context, null for an unknown control.</returns>
        public TacContext RemoveChildControl(Control control)
        {
            TacContext context = (TacContext)_children[control];
            _children.Remove(control);
            return context;
        }

        public TacContext GetParentContext()
        {
            return _parent;
        }
    }

    #region Launch infos

    /// <summary>
    /// What to launch: a type in an assembly file, with its settings and init data.
    /// </summary>
    public class TacLaunchInfo
    {
        /// <summary>
        /// File name of the assembly, such as "Views.dll".
        /// </summary>
        public string AssemblyName { get; set; }
        /// <summary>
        /// Full name of the type to create.
        /// </summary>
        public string ControlType { get; set; }
        public bool CreateNewInstance { get; set; } = true;
        public bool NoCloseBtn { get; set; }
        public object InitData { get; set; }
        /// <summary>
        /// Named by the caller here; the framework reads it from the application's description.
        /// </summary>
        public TacContainerType ContainerType { get; set; }
    }

    public class TacLaunchInfos : List<TacLaunchInfo>
    {
    }

    /// <summary>
    /// A launch that comes through the UIShowControl request, with an instance id and a status.
    /// </summary>
    public class UIShowTacLaunchInfo : TacLaunchInfo
    {
        public enum StatusValues
        {
            NoError,
            ErrorMismatchInstanceId,
            ErrorGetType,
            ErrorBuildTackContext,
            ErrorLoadAssembly,
            ErrorMoreThanSixViews,
        }

        public int InstanceID { get; set; }

        public StatusValues Status { get; private set; }

        public void SetStatus(StatusValues status)
        {
            Status = status;
        }
    }

    #endregion

    /// <summary>
    /// Loads the framework's assemblies by file name from the application's directory.
    /// </summary>
    public static class TafAssembly
    {
        /// <exception cref="FileNotFoundException">The file is not there.</exception>
        public static Assembly Load(string fileName)
        {
            return Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName));
        }
    }

    /// <summary>
    /// Traces errors; GenerateException and ReThrowException also throw.
    /// </summary>
    public static class ExceptionHelp
    {
        public static void GenerateException(object source, string method, Exception exception)
        {
            Trace(source, method, exception.Message);
            throw new Exception(source + "." + method + ": " + exception.Message, exception);
        }

        public static void GenerateException(object source, string method, string message)
        {
            Trace(source, method, message);
            throw new Exception(source + "." + method + ": " + message);
        }

        public static void ReThrowException(object source, string method, Exception exception, string message)
        {
            Trace(source, method, message);
            throw new Exception(message, exception);
        }

        public static void HandleException(object source, string method, Exception exception)
        {
            Trace(source, method, exception.Message);
        }

        public static void TraceUnhandledSystemExceptions(object source, string method, Exception exception)
        {
            Trace(source, method, exception.Message);
        }

        public static void TraceHandledSystemExceptions(object source, string method, Exception exception)
        {
            Trace(source, method, exception.Message);
        }

        private static void Trace(object source, string method, string message)
        {
            NetTrace.Write("[ExceptionHelp] {0}.{1}: {2}\n", source, method, message);
        }
    }
}
