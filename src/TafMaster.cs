/*
 * Manages the life of the views the framework launches. Each view's assembly is loaded by
 * reflection, a Control instance is wrapped in a TacObject, and the item is registered with
 * TacController and added to the internal site. _activeViewCtrlArr works as a stack of open views,
 * and its last entry becomes active when the current view closes. System dialogs wait in
 * _dialogArr and are shown one at a time while _dialogLock is held. The production screen members
 * switch views by invoking a task bar button's private TaskBarButtonPressed delegate.
 * ITafMaster.Initialize must run first, because nearly every other member uses the controller,
 * site or component manager it stores.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime;
using DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime;
using System.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;

namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime
{
    public sealed class TafMaster : ITafMaster, ITafProdScr, ITafProdScrAttention
	{
        #region private field members

        // An arraylist that keeps a collection of all active viewControls, with the exception
        // of those viewControls which are managed by the taskbar manager (TPAppFwkUIManager).
        private ArrayList                               _activeViewCtrlArr      = new ArrayList();

        // An arraylist that keeps a collection of all active production screen applications
        private ArrayList                               _activeProdScrAppArr    = new ArrayList();

        /// <summary>
        /// Created in ITafMaster.Initialize. It holds the registry of items keyed by
        /// TacContainerContext together with their contexts, and every item lookup, activation and
        /// removal goes through it.
        /// </summary>
        private TacController                           _tacController;
        /// <summary>
        /// The object passed to RegisterProdScr. It is compared by reference with
        /// _activeCtrl.Control to tell whether the production screen is the active view, and it
        /// stays null until registration, which turns the production screen members into no-ops
        /// returning false.
        /// </summary>
        private Object                                  _prodScrCtrl            = null;
        /// <summary>
        /// Set by ActivateProdScr to the view that was active when it switched away.
        /// DeactivateProdScr presses that view's task bar button to return to it and clears the
        /// field in its finally block, so one activation allows at most one return.
        /// </summary>
        private Control                                 _deactivatedByProdScr   = null;
      
        // Keeps track of the controls added with a container type of 'Invisible'.
        // Such controls are always closed, so they never have to be removed from this collection.
        private ArrayList                               _invisibleComponentsArr = new ArrayList();

        // This variable keeps track of the active control
        private TacObject                               _activeCtrl             = null;
        
        /// <summary>
        /// Supplies the launch infos for the application root and system items, builds TacContext
        /// objects from launch infos, and provides the resource strings for the too-many-views
        /// message.
        /// </summary>
        private ITafComponentManager                    _componentManager;
        /// <summary>
        /// Adds and removes controls in the UI and owns the task bar buttons. Its AddControl result
        /// drives the branches here: a positive value means the control was accepted.
        /// </summary>
        private ITafInternalSite                        _internalSite = null;

        /// <summary>
        /// Guards Initialize, so a second call keeps the site objects and controller from the first
        /// call.
        /// </summary>
        private bool                                    _initialized            = false;
       
        /// <summary>
        /// Queue of DialogItemInfo entries. Entry 0 is the dialog shown, or about to be shown.
        /// Later entries wait until CloseSystemDialog removes the one ahead of them.
        /// </summary>
        private ArrayList                               _dialogArr              = new ArrayList();
        /// <summary>
        /// True while a dialog owns the screen. OpenSystemDialog and CreateItem set it for Dialog
        /// containers. CloseItem clears it when a dialog closes, and OpenSystemDialog clears it
        /// when the site refuses the dialog. While it is set, AddSystemDialog only queues dialogs
        /// and ITafMaster.CreateItem creates nothing.
        /// </summary>
        private bool                                    _dialogLock             = false;

        /// <summary>
        /// Maps the ITpsForm user control inside an SDK view wrapper to the wrapper itself.
        /// TacSDKForm_Closed can then close the registered wrapper item when only the inner form
        /// raises Closed.
        /// </summary>
        private Hashtable                               _sdkViewWrappers        = new Hashtable();
        
        // To load and instanciate DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMessageBox without a direct
        // reference, but aside of that only once. These members will hold the objects that WILL finally
        // be built
        private Assembly _gtpuWinForm;
        /// <summary>
        /// Resolved once from _gtpuWinForm on first use and reused by later ShowSystemDialog calls,
        /// so the reflection lookup is not repeated for every message.
        /// </summary>
        private Type _typeMsgBox;
        private Type _typeMsgBoxEventHandler;

        #endregion

        #region Structs

        /// <summary>
        /// Pairs a dialog's context with its control so a queued dialog can be opened later with
        /// the context built when it was requested. As a struct it gets field-by-field Equals,
        /// which lets ArrayList.Remove find an entry by passing a fresh instance with the same
        /// values.
        /// </summary>
        private struct DialogItemInfo
        {
            public TacContext DialogContext;
            public Control DialogControl;

            public DialogItemInfo(ref TacContext context, Control ctrl)
            {
                try
                {
                    // The context is a class instance, so this stores a reference to the caller's
                    // context. The ref parameter is only read.
                    DialogContext = context;
                    DialogControl = ctrl;
                }
                catch(Exception ex)
                {
                    ExceptionHelp.GenerateException("TafMaster.cs", "DialogItemInfo", ex);
                    throw new Exception("Unreachable code ...");
                }
            }
        }
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor.
        /// </summary>
        public TafMaster()
        {
        }

        #endregion

        /// <summary>
        /// Shared creation path for user views and system items. It reuses an open instance when
        /// the launch allows it and otherwise instantiates the type by reflection. It then adds the
        /// control to the site, updates the view stack and _activeCtrl, and registers the item with
        /// the controller. The result is false only on an instance ID mismatch or a negative
        /// AddControl result. For example, an AddControl result of 0 skips the stack update and
        /// registration but still returns true.
        /// </summary>
        private bool CreateItem(ref TacLaunchInfo launchInfo, ref TacContext context,
                                bool setAsActiveCtrl, bool sysItem)
		{
            // retValue keeps false when an exception reaches the catch block. res collects the
            // AddControl result, or 1 for a stored invisible object.
            bool retValue = false;
            int res = 0;
            
            try
            {
                // Find out if the control is already open. It may already be open if it has
                // the 'NoNewInstance' setting enabled in the description file.
                Object ctrl = null;
                
                // If the TacLaunchInfo object is of type UIShowTacLaunchInfo, it means that it 
                // comes from Taf using REST API UIShowControl
                UIShowTacLaunchInfo uiShowLaunchInfo = launchInfo as UIShowTacLaunchInfo;

                // If the InstanceId is set, we want to find that instance first
                if(uiShowLaunchInfo != null)
                {
                    // A UIShow launch that names an InstanceID first looks for that exact open
                    // view. If the ID matches but the assembly or type differ, the launch is
                    // rejected with ErrorMismatchInstanceId and nothing is created.
                    foreach (TacObject item in _activeViewCtrlArr)
                    {
                        if (item.InstanceID == uiShowLaunchInfo.InstanceID)
                        {
                            if ( item.AssemblyName == uiShowLaunchInfo.AssemblyName
                                && item.ControlType == uiShowLaunchInfo.ControlType)
                            {
                                ctrl = item;
                                // The reused view gets a container context wrapping its TacObject.
                                // CreateNewInstance is cleared so the later AddControl call is
                                // told this is not a new instance.
                                context.ContainerContext = new TacContainerContext(ctrl);
                                launchInfo.CreateNewInstance = false;
                                // The close button permission of a reused view follows the latest
                                // UIShow request.
                                item.AllowCloseButton = !uiShowLaunchInfo.NoCloseBtn;
                                if (uiShowLaunchInfo.InitData != null)
                                {
                                    Object viewControl = item.Control;
                                    // New InitData reaches the already running view through
                                    // ItemInitNewContext. RegisterItem and SetupItem below are for
                                    // newly created items.
                                    _tacController.ItemInitNewContext(ref viewControl, uiShowLaunchInfo.InitData);
                                }
                                break;
                            }
                            else
                            {
                                // source assembly & type don't match
                                uiShowLaunchInfo.SetStatus(UIShowTacLaunchInfo.StatusValues.ErrorMismatchInstanceId);
                                return false;
                            }
                        }
                    }
                }

                // SDKScreen views, and launches with CreateNewInstance cleared, reuse the first
                // open view whose assembly and type match. The context the controller already
                // holds for that view is kept.
                if (context.ContainerType == TacContainerType.SDKScreen || !launchInfo.CreateNewInstance)
                {
                    if (ctrl == null)
                    {
                        foreach (TacObject item in _activeViewCtrlArr)
                        {
                            // The context is fetched for every stack entry, although it is only
                            // used when the assembly and type match.
                            TacContext ctx = _tacController.GetItemContext(item.Control);
                            // If the control already exists
                            if (item.AssemblyName == launchInfo.AssemblyName
                                && item.ControlType == launchInfo.ControlType)
                            {
                                ctrl = item;
                                context.ContainerContext = ctx.ContainerContext;

                                // if controller version, we must update the LaunchInfo.InstanceId to
                                // be able to identify that specific view
                                if (uiShowLaunchInfo != null)
                                {
                                    // The InstanceID of the view that was found is written back so
                                    // the REST caller can address this instance later.
                                    uiShowLaunchInfo.InstanceID = item.InstanceID;
                                    item.AllowCloseButton = !uiShowLaunchInfo.NoCloseBtn;
                                    if (uiShowLaunchInfo.InitData != null)
                                    {
                                        Object viewControl = item.Control;
                                        _tacController.ItemInitNewContext(ref viewControl, uiShowLaunchInfo.InitData);
                                    }
                                    
                                }
                                break;
                            }
                        }
                    }
                }

                if (ctrl == null)
                {
                    // if the container type of this control is invisible, then we check to see if there are
                    // other (invisible) instances that hasn't been shown and use that one instead.
                    if (context.ContainerType == TacContainerType.Invisible)
                    {
                        // Invisible launches scan the stored invisible objects. The first one of
                        // the same type and Invisible container leaves _invisibleComponentsArr,
                        // and the loop stops right after Remove so the list is not enumerated
                        // further after being changed.
                        foreach (Object item in _invisibleComponentsArr)
                        {

                            // The invisible list can hold raw objects as well as TacObjects, so a
                            // TacObject is unwrapped to its control before the context lookup.
                            TacContext ctx = _tacController.GetItemContext(item is TacObject ? ((TacObject)item).Control : item);

                            if (ctx.ContainerType == TacContainerType.Invisible && 
                                item.GetType().ToString() == launchInfo.ControlType)
                            {
                                _invisibleComponentsArr.Remove(item);
                                break;
                            }
                        }
                    }

                    // create new instance of control
                    Assembly assembly = TafAssembly.Load(launchInfo.AssemblyName);
                    Type infotype = null;

                    // A null assembly sets ErrorGetType for UIShow callers and reports the load
                    // failure. infotype then stays null, which leads to the branch at the end of
                    // this block.
                    if (assembly != null) infotype = assembly.GetType(launchInfo.ControlType);
                    else
                    {
                        if(uiShowLaunchInfo != null) uiShowLaunchInfo.SetStatus(UIShowTacLaunchInfo.StatusValues.ErrorGetType);

                        StringBuilder message = new StringBuilder("Couldn't load assembly - ");
                        message.Append(launchInfo.AssemblyName);
                        ExceptionHelp.GenerateException(this, "CreateItem", message.ToString());
                    }

                    if (infotype != null)
                    {
                        // Assembly.CreateInstance with the full type name calls the public
                        // parameterless constructor.
                        Object newObj = assembly.CreateInstance(infotype.FullName);

                        // Only Control instances are wrapped in a TacObject, which records the
                        // close button permission and the assembly and type used for later
                        // identity checks. Other objects are kept as they are and can only take
                        // the invisible branch below.
                        if (newObj is Control)
                            ctrl = new TacObject(newObj, !launchInfo.NoCloseBtn,
                                 uiShowLaunchInfo == null ? launchInfo.AssemblyName : uiShowLaunchInfo.AssemblyName,
                                 uiShowLaunchInfo == null ? launchInfo.ControlType : uiShowLaunchInfo.ControlType);
                        else
                            ctrl = newObj;

                        // A new TacObject gets its own InstanceID, which is written back so the
                        // UIShow caller learns which instance it created.
                        if (uiShowLaunchInfo != null && ctrl is TacObject)
                        {
                            uiShowLaunchInfo.InstanceID = ((TacObject)ctrl).InstanceID;
                        }

                        if (ctrl == null)
                        {
                            ExceptionHelp.GenerateException(this, "CreateItem", string.Format("Could not create instance of assembly with type {0}", infotype.FullName));
                        }
                    }
                    else
                    {
                        if (uiShowLaunchInfo != null) uiShowLaunchInfo.SetStatus(UIShowTacLaunchInfo.StatusValues.ErrorBuildTackContext);
                        ExceptionHelp.GenerateException(this, "CreateItem", string.Format("Could not get type of assembly {0}", launchInfo.AssemblyName));
                    }
                }

                // Only TacObject-wrapped controls go to the site. Raw objects are accepted only
                // for the Invisible container type, and anything else is reported as not being a
                // Control.
                TacObject tacCtrl = ctrl as TacObject;
                if (ctrl != null && tacCtrl != null)
                {
                    // add an entry to the TPAppFwkUIManager
                    res = _internalSite.AddControl(context, (Control)tacCtrl, launchInfo.CreateNewInstance);

                    if (res > 0)
                    {
                        // The context of the view that was active before this one decides whether
                        // the old view gets hidden or kept in the stack.
                        TacContext activeContext = _tacController.GetItemContext(_activeCtrl == null ? null : _activeCtrl.Control);

                        // A screen opened over a screen hides and deactivates the old one, which
                        // already sits in the stack from when it was opened. A screen opened over
                        // a non-screen item pushes that item if it is not in the stack yet.
                        if (context.ContainerType == TacContainerType.Screen || context.ContainerType == TacContainerType.SDKScreen)
                        {
                            if (activeContext != null)
                            {
                                if (activeContext.ContainerType == TacContainerType.Screen ||
                                    activeContext.ContainerType == TacContainerType.SDKScreen)
                                {
                                    if (_activeCtrl != null)
                                    {
                                        Object activeItem = (Control)_activeCtrl;
                                        ((Control)_activeCtrl).Hide();
                                        _tacController.DeactivateItem(ref activeItem);
                                    }
                                }
                                else
                                {
                                    if (!_activeViewCtrlArr.Contains(_activeCtrl))
                                        _activeViewCtrlArr.Add(_activeCtrl);
                                }
                            }
                        }

                        // For a dialog the current view is pushed, so CloseItem can pop it and
                        // make it active again when the dialog closes. The dialog lock then blocks
                        // further creations until the dialog closes.
                        if (context.ContainerType == TacContainerType.Dialog)
                        {
                            _activeViewCtrlArr.Add(_activeCtrl);
                            _dialogLock = true;
                        }

                        // System items pass false here, so they never become active. Invisible
                        // items never become active either.
                        if (setAsActiveCtrl && context.ContainerType != TacContainerType.Invisible)
                            _activeCtrl = tacCtrl;

                        // Tells the UI to offer the close button now that a view has been added.
                        TafReflector.ActivateTafCloseButton();

                        // The new screen becomes the top of the stack, also when setAsActiveCtrl is
                        // false (system items), where it is not the active item.
                        if (context.ContainerType == TacContainerType.Screen || context.ContainerType == TacContainerType.SDKScreen)
                        {
                            _activeViewCtrlArr.Add(tacCtrl);
                        }
                    }
                }
                else if (ctrl != null && context.ContainerType == TacContainerType.Invisible)
                {
                    // A non-Control invisible object is kept in the invisible list, and res is set
                    // to 1 so it still takes the registration path below.
                    _invisibleComponentsArr.Add(ctrl);
                    res = 1;
                }
                else
                {
                    StringBuilder errMsg = new StringBuilder("The specified control type [");
                    errMsg.Append(launchInfo.ControlType);
                    errMsg.Append("] that should be launched is not a Control");

                    ExceptionHelp.GenerateException(this, "CreateItem", errMsg.ToString());
                }

				// Registration happens only after the site accepted the control. The container
				// context wraps the TacObject or the raw object, and the controller always
				// receives the unwrapped control.
				if (res > 0)
				{
                    if (ctrl != null || context.ContainerType == TacContainerType.Invisible)
                    {
                        context.ContainerContext = new TacContainerContext(ctrl);
                        Object tmpObj = null;

                        if (ctrl is TacObject) tmpObj = ((TacObject)ctrl).Control;
                        else tmpObj = ctrl;

                        // System items are only registered here, with the SysItem type.
                        // CreateSystemItems sets up and activates all of them together once every
                        // one is registered.
                        if (sysItem)
                        {
                            _tacController.RegisterItem(ref tmpObj, launchInfo.InitData, ref context, TacItemDescriptor.ItemType.SysItem);
                        }
                        else
                        {
                            // User items are registered, set up with their InitData and activated
                            // in this order, because setup and activation work on an item the
                            // controller already knows.
                            _tacController.RegisterItem(ref tmpObj, launchInfo.InitData, ref context);
                            _tacController.SetupItem(ref tmpObj, launchInfo.InitData);
                            _tacController.ActivateItem(ref tmpObj);

                            if (context.ContainerType == TacContainerType.Screen ||
                                context.ContainerType == TacContainerType.SDKScreen)
                            {
                                // Screens get a Closed listener, so a form that closes itself
                                // still passes through CloseItem and leaves the stack and the
                                // site.
                                AddTacClosedListener(tacCtrl.Control);
                            }
                        }
                    }
                    else
                    {
                        context.ContainerContext = new TacContainerContext();
                    }
                }

                // Only a negative site result counts as failure. A result of 0 or above returns
                // true.
                if (res < 0)
                    retValue = false;
                else
                    retValue = true;
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "CreateItem",  e);
            }

            return retValue;
        }

        /// <summary>
        /// Subscribes TacForm_Closed on a view that is itself an ITpsForm. For an SDK view wrapper,
        /// recognised by its base type name, the single child user control is checked instead. If
        /// that child is an ITpsForm, it gets TacSDKForm_Closed and is mapped to the wrapper.
        /// Wrappers with zero or several children get no listener.
        /// </summary>
        private void AddTacClosedListener(object tacControl)
        {
            try
            {
                if (tacControl == null)
                    throw new ArgumentNullException("tacControl");

                ITpsForm tpsForm = tacControl as ITpsForm;
                if (tpsForm != null)
                {
                    tpsForm.Closed += new EventHandler(TacForm_Closed);
                }
                else
                {
                    //Check if 'Sdk.' Tac
                    Type baseType = tacControl.GetType().BaseType;
                    if (baseType != null && baseType.ToString() == "DRAVEVIO.Robotics.Tps.SDK.Base.SDKViewWrapper")
                    {
                        Control control = tacControl as Control;
                        if (control != null && control.Controls.Count == 1)
                        {
                            Control userControl = control.Controls[0];
                            tpsForm = userControl as ITpsForm;
                            if (tpsForm != null)
                            {
                                tpsForm.Closed += new EventHandler(TacSDKForm_Closed);
                                _sdkViewWrappers[tpsForm] = tacControl;
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                ExceptionHelp.GenerateException(this, "AddTacClosedListener", e);
            }
        }

        /// <summary>
        /// Undoes AddTacClosedListener. Delegates compare equal by target and method, so removing a
        /// newly built handler detaches the one added earlier. For wrappers the map is searched by
        /// value, and the loop breaks right after Remove because changing a Hashtable invalidates
        /// the enumeration of its Keys.
        /// </summary>
        private void RemoveTacClosedListener(object tacControl)
        {
            try
            {
                if (tacControl == null)
                    throw new ArgumentNullException("tacControl");

                ITpsForm tpsForm = tacControl as ITpsForm;
                if (tpsForm != null)
                {
                    tpsForm.Closed -= new EventHandler(TacForm_Closed);
                }
                else
                {
                    foreach (object key in _sdkViewWrappers.Keys)
                    {
                        if (_sdkViewWrappers[key] == tacControl)
                        {
                            tpsForm = key as ITpsForm;
                            if (tpsForm != null)
                            {
                                tpsForm.Closed -= new EventHandler(TacSDKForm_Closed);
                            }
                            _sdkViewWrappers.Remove(key);
                            break;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                ExceptionHelp.GenerateException(this, "RemoveTacClosedListener", e);
            }
        }

        /// <summary>
        /// Scans the registered container contexts for one with the same Descriptor and only then
        /// asks the controller for the item. It returns null when no key matches or on an
        /// exception, so callers can test the result before using it.
        /// </summary>
        private Object GetItemForContainerContext(ref TacContainerContext containerContext)
        {
            try
            {
                foreach (TacContainerContext ctx in _tacController.TacItemKeys)
                {
                    if (containerContext.Descriptor == ctx.Descriptor)
                        return _tacController.GetItem(ref containerContext);
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "GetItemForContainerContext", e);
            }

            return null;
        }

        /// <summary>
        /// Finds the TacObject in the view stack that wraps ctrl. With search set, the walk moves
        /// up the Parent chain and stops at null or at the top-level control, which is not compared
        /// itself. Example: a button on a panel inside view V matches on the second step up. With
        /// search cleared, only ctrl itself is compared. A disposed parent ends the walk, and the
        /// result is null.
        /// </summary>
        private TacObject FindTacObject(Control ctrl, bool search)
        {
            Control ctrlParent = ctrl;
            try
            {
                do
                {
                    if (ctrlParent != null)
                    {
                        foreach (TacObject tci in _activeViewCtrlArr)
                        {
                            if (tci.Control.Equals(ctrlParent))
                            {
                                return tci;
                            }
                        }
                        if (search)
                        {
                            try
                            {
                                ctrlParent = ctrlParent.Parent;
                            }
                            catch (ObjectDisposedException e)
                            {
                                // A parent that has been disposed is traced and handled, and the
                                // walk breaks, so the method returns null instead of failing.
                                NetTrace.Write("[TafMaster] FindTacObject ctrl: {0}\n", ctrlParent.GetType().ToString());
                                ExceptionHelp.HandleException(this, "FindTacObject", e);
                                break;
                            }
                        }
                    }

                } while (search && ctrlParent != null && ctrlParent != ctrl.TopLevelControl);
            }
            catch(Exception e)
            {
                ExceptionHelp.GenerateException(this, "FindTacObject", e);
            }

            return null;
        }


        /// <summary>
        /// Shows a message box with an OK button and no owner. The GTPU forms assembly is loaded by
        /// reflection, and its static eight-parameter Show method is found and invoked. It returns
        /// true only when Show was invoked. Each missing type or method is traced and gives false.
        /// </summary>
        private bool ShowSystemDialog(string text, string caption, MessageBoxIcon icon)
        {
            bool retVal = false;
            try
            {

                // The assembly and both types are cached in fields, so the reflection lookups run
                // only until they first succeed.
                if (_gtpuWinForm == null)
                {
                    _gtpuWinForm = TafAssembly.Load("DRAVEVIO.Robotics.GTPU.Windows.Forms.dll");
                }

                if (_typeMsgBox == null)
                {
                    _typeMsgBox = _gtpuWinForm.GetType("DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMessageBox", false);
                }

                if (_typeMsgBox != null)
                {
                    if (_typeMsgBoxEventHandler == null)
                    {
                        _typeMsgBoxEventHandler = _gtpuWinForm.GetType("DRAVEVIO.Robotics.Tps.Windows.Forms.MessageBoxEventHandler", false);
                    }

                    if (_typeMsgBoxEventHandler != null)
                    {
                        // Get the method info that is necessary to call the messagebox show method
                        Type[] typeMessageBoxShow = {
                                                   typeof(Control),
                                                   _typeMsgBoxEventHandler,
                                                   typeof(string),
                                                   typeof(string),
                                                   typeof(MessageBoxIcon),
                                                   typeof(MessageBoxButtons),
                                                   typeof(bool),
                                                   typeof(object[])};


                        // The parameter type array must match the Show overload exactly, including
                        // the event handler type found by reflection, or GetMethod returns null.
                        MethodInfo methodInfoMsgBoxShow = _typeMsgBox.GetMethod("Show",
                            BindingFlags.Static | BindingFlags.Public, null, typeMessageBoxShow, null);
                        if (methodInfoMsgBoxShow != null)
                        {

                            // pass in the argurments
                            object[] argsMessageBoxShow = {
                                                          null,
                                                          null, //No event handler needed
                                                          text,
                                                          caption,
                                                          icon,
                                                          MessageBoxButtons.OK,
                                                          false,
                                                          null // "resources" parameter - not needed
                                                      };


                            // Invoke and be done
                            methodInfoMsgBoxShow.Invoke(null, argsMessageBoxShow);
                            retVal = true;
                        }
                        else
                        {
                            NetTrace.Write("[TafMaster].ShowSystemDialog: MethodInfo of GTPUMessageBox.Show is null! No message could be displayed!\n");
                        }
                    }
                    else
                    {
                        NetTrace.Write("[TafMaster].ShowSystemDialog: Type of MessageBoxEventHandler is null! No message could be displayed!\n");
                    }
                }
                else
                {
                    NetTrace.Write("[TafMaster].ShowSystemDialog: Type of GTPUMessageBox is null! No message could be displayed!\n");
                }
            }
            catch (Exception e)
            {
                // No more messagebox can be displayed at this point
                // Just trace the exception and continue
                ExceptionHelp.TraceUnhandledSystemExceptions(this, "ShowSystemDialog", e);
            }
            return retVal;
        }
        #region ITafMaster Members
        /// <summary>
        /// Stores the site objects and creates the TacController on the first call only. Because
        /// other members use these fields without checks, it must run before them.
        /// </summary>
        void ITafMaster.Initialize(ITafSite site, ITafInternalSite internalSite, ITafComponentManager componentManager)
        {
            try
            {
                if (!_initialized)
                {
                    _internalSite      = internalSite;
                    _componentManager  = componentManager;
                    _tacController     = new TacController(site);
                    _initialized       = true;
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.Initialize", e);
            }
        }

		/// <summary>
		/// Creates the application root item. Its context must use the Invisible container type,
		/// and otherwise an error is raised and false returned. The root is created by reflection,
		/// and its container context descriptor is built from the object's hash code because no
		/// site entry is made for it. It is then registered as AppRoot, and the creation time is
		/// traced. Without a root launch info the method returns true.
		/// </summary>
		bool ITafMaster.CreateAppRootItem()
        {
            Object appRootObj = null;
            
            try
            {
                TacLaunchInfo info = _componentManager.AppRootCtrl;
                
                if (info != null)
                {
                    // Environment.TickCount is in milliseconds, so the difference of two readings
                    // gives the time taken to create the item.
                    int time_start = Environment.TickCount;
                    TacContext context = _componentManager.BuildTacContext(info);
                    if (context != null)
                    {
                        if (context.ContainerType == TacContainerType.Invisible)
                        {
                            Assembly assembly = TafAssembly.Load(info.AssemblyName);
                            Type infotype     = null;

                            if (assembly != null)
                                infotype = assembly.GetType(info.ControlType);
                            else
                                ExceptionHelp.GenerateException(this, "ITafMaster.CreateAppRootItem", "Couldn't load assembly - " + info.AssemblyName);

                            appRootObj = assembly.CreateInstance(infotype.FullName);

                            if (appRootObj != null)
                            {
                                context.ContainerContext = new TacContainerContext(
                                                                        new IntPtr(appRootObj.GetHashCode()));
                                
                                _tacController.RegisterItem(ref appRootObj, info.InitData, ref context, TacItemDescriptor.ItemType.AppRoot);
                                int time_end = Environment.TickCount;
                                NetTrace.Write(string.Format("[TafMaster] AppRootItem : '{0}' created - {1} ms [{2}]\n",
                                                                info.ControlType, time_end - time_start, time_end));
                                return true;
                            }
                        }
                        else
                        {
                            ExceptionHelp.GenerateException(this, "ITafMaster.CreateAppRootItem",
                                    "An application root control must specify the container type 'Invisible'");
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.CreateAppRootItem", e);
            }

            return true;
        }


        /// <summary>
		/// Creates system items
		/// </summary>
		bool ITafMaster.CreateSystemItems()
        {
            // success keeps the result of the last created system item. For example, if the first
            // of three items fails and the other two succeed, the method returns true. A null
            // context ends the loop with false, and SetupAndActivateAllItems still runs for the
            // items registered so far.
            bool success = true;

            try
            {
                NetTrace.Write("[TafMaster] CreateSystemItems .... [{0}]\n", Environment.TickCount);

                TacLaunchInfos taci = _componentManager.SystemItems;

                foreach (TacLaunchInfo tali in taci)
                {
                    TacContext context = _componentManager.BuildTacContext(tali);
                    TacLaunchInfo sysItemLaunchTci = tali;
                    
                    if (context != null)
                    {
                        int time_start  = Environment.TickCount;
                        // setAsActiveCtrl is false and sysItem true, so the item is only
                        // registered and never becomes the active view.
                        success         = CreateItem(ref sysItemLaunchTci, ref context, false, true);
                        int time_end    = Environment.TickCount;
                        NetTrace.Write(string.Format("[TafMaster] SystemItem : '{0}' created - {1} ms [{2}]\n",
                                                     tali.ControlType, time_end - time_start, time_end));
                    }
                    else
                    {
                        success = false;
                        break;
                    }
                }

                // Setup and activation run once, after every system item is registered.
                _tacController.SetupAndActivateAllItems();
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.CreateSystemItems", e);
            }

            return success;
        }

		/// <summary>
		/// Creates an item.
		/// </summary>
		/// <param name="launchInfo">TacLaunchInfo object in order to find the type that
        /// should be instantiated.</param>
		bool ITafMaster.CreateItem(ref TacLaunchInfo launchInfo, out TacContainerContext containerContext)
        {
			// Public entry for launching a view. It first redirects launches of registered
			// production screen apps, then checks that the assembly exists for UIShow launches,
			// builds the context, enforces the six-view limit and the dialog lock, and finally
			// calls the private CreateItem as a user item that becomes active. Failures on the
			// UIShow path are reported through SetStatus rather than by exceptions.
			bool                    retValue    = false;
            TacObject               prodScrApp  = null;

            try
            {
                // When a production screen is registered and the launch matches an app registered
                // through RegisterApp, no view is created. If another view is active, the
                // production screen's task bar button is pressed to switch to it. A reflector
                // message then carries the app's control, and the call returns false with an empty
                // context.
                if (_prodScrCtrl != null)
                {
                    foreach (Object item in _activeProdScrAppArr)
                    {
                        prodScrApp = item as TacObject;
                        if (prodScrApp != null)
                        {
                            if (prodScrApp.AssemblyName == launchInfo.AssemblyName &&
                                prodScrApp.ControlType == launchInfo.ControlType)
                            {
                                if (_activeCtrl != null && _activeCtrl.Control != _prodScrCtrl)
                                {
                                    Control taskBarButton = _internalSite.GetTaskBarButton(_prodScrCtrl as Control);
                                    Type type             = taskBarButton.GetType();
                                    // TaskBarButtonPressed is read as a private instance field
                                    // holding the button's event delegate. Invoking that delegate
                                    // acts as a press on the button.
                                    FieldInfo finfo       = type.GetField("TaskBarButtonPressed", BindingFlags.NonPublic | BindingFlags.Instance);
                                    if (finfo != null)
                                    {
                                        Delegate del = finfo.GetValue(taskBarButton) as Delegate;
                                        (del as EventHandler).Invoke(taskBarButton, EventArgs.Empty);
                                    }
                                }

                                TafReflectionMessage message = new TafReflectionMessage("PRODUCTION SCREEN", "CREATEDBYTAF");
                                message.Data = prodScrApp.Control;
                                TafReflector.SendTafReflectorMessage(message);

                                containerContext = new TacContainerContext();
                                return false;
                            }
                        }
                    }
                }

                TacContext context = null;
                UIShowTacLaunchInfo uiLaunchInfo = launchInfo as UIShowTacLaunchInfo;
                
                // For UIShow launches a missing assembly is reported as ErrorLoadAssembly before a
                // context is built. On Windows CE existence is checked with File.Exists next to
                // the executing assembly. Elsewhere a load is attempted instead.
                if (uiLaunchInfo != null)
                {
                    // Check assembly exist
                    StringBuilder path = new StringBuilder();
                    path.Append(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
                    path.Append("\\");
                    path.Append(launchInfo.AssemblyName);

                    bool assemblyExist = false;
                    if (Environment.OSVersion.Platform != PlatformID.WinCE)
                    {
                        if( path.ToString().StartsWith("file:"))
                        {
                            path.Remove(0,6);
                        }
                        Assembly assembly   = null;
                        try
                        {
                            assembly = TafAssembly.Load(launchInfo.AssemblyName);
                        }
                        catch (Exception e)
                        {
                            // GetBaseException returns the innermost exception. Only a
                            // FileNotFoundException is traced, and any failed load leaves
                            // assemblyExist false.
                            Exception exception = e.GetBaseException();
                            if (exception is FileNotFoundException)
                            {
                                assemblyExist = false;
                                ExceptionHelp.TraceHandledSystemExceptions(this, "ITafMaster.CreateItem", e);
                            }
                        }
                        if (assembly != null)
                        {
                            assemblyExist = true;
                        }
                    }
                    else
                    {
                        assemblyExist = File.Exists(path.ToString());
                    }

                    if (!assemblyExist)
                    {
                        containerContext = null;
                        uiLaunchInfo.SetStatus(UIShowTacLaunchInfo.StatusValues.ErrorLoadAssembly);
                        return false;
                    }
                }

                // this exception need to be handled seperately for Taf service so that
                // the information is sent back properly.
                try
                {
                    // If the context cannot be built, a UIShow caller gets ErrorBuildTackContext
                    // for a null context or ErrorGetType for an exception, along with false. Other
                    // callers get the exception rethrown with the assembly name added.
                    context = _componentManager.BuildTacContext(launchInfo);

                    if (context == null)
                    {
                        if (uiLaunchInfo != null)
                        {
                            uiLaunchInfo.SetStatus(UIShowTacLaunchInfo.StatusValues.ErrorBuildTackContext);
                        }
                        containerContext = null;
                        return false;
                    }

                }
                catch (Exception e)
                {
                    // UIShowControl
                    if (uiLaunchInfo != null)
                    {
                        uiLaunchInfo.SetStatus(UIShowTacLaunchInfo.StatusValues.ErrorGetType);
                        ExceptionHelp.TraceHandledSystemExceptions(this, "ITafMaster.CreateItem", e);
                        containerContext = null;
                        return false;
                    }

                    ExceptionHelp.ReThrowException(this, "ITafMaster.CreateItem", e,
                                    String.Format(" Could not get TacContext for '{0}' ", (launchInfo.AssemblyName)));
                }


                // verify that no more than six view controls are open
                if (context.HasTaskBarButton && _internalSite.ButtonsCount >= 6 )
                {
                    bool viewAlreadyOpened = false;
                    if (context.ContainerType == TacContainerType.SDKScreen ||
                        context.ContainerType == TacContainerType.Screen)
                    {
                        foreach (TacObject item in _activeViewCtrlArr)
                        {
                            TacContext ctx = _tacController.GetItemContext(item.Control);

                            // The open view's type name comes from GetType().ToString(), which
                            // gives the full type name, and it is compared with the launch info's
                            // ControlType.
                            if (ctx.ContainerType == TacContainerType.SDKScreen
                                && item.Control.GetType().ToString() == launchInfo.ControlType)
                            {
                                viewAlreadyOpened = true;
                                break;
                            }
                            else if (ctx.ContainerType == TacContainerType.Screen &&
                                item.Control.GetType().ToString() == launchInfo.ControlType
                                && !launchInfo.CreateNewInstance)
                            {
                                viewAlreadyOpened = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // if controller version, there's need to check instanceId
                        if (uiLaunchInfo != null)
                        {
                            foreach (TacObject item in _activeViewCtrlArr)
                            {
                                if (item.InstanceID == uiLaunchInfo.InstanceID)
                                {
                                    viewAlreadyOpened = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (!viewAlreadyOpened)
                    {
                        bool success = ShowSystemDialog(
                            _componentManager.ResourceManager.GetString("TAFMST_TXT_TOMANYVIEWS"),
                            _componentManager.ResourceManager.GetString("TAFMST_TXT_TOMANYVIEWS_CAPT"),
                            MessageBoxIcon.Asterisk);
                        if(!success)
                        {
                            NetTrace.Write("[TafMaster]: More than six views opened. ShowSystemDialog retured false!\n");
                        }
                        containerContext = new TacContainerContext();

                        if (uiLaunchInfo != null)
                        {
                            uiLaunchInfo.SetStatus(UIShowTacLaunchInfo.StatusValues.ErrorMoreThanSixViews);
                        }
                        return false;
                    }
                }


                if (context != null)
                {
                    // While a dialog holds the lock nothing is created and retValue, still false,
                    // is returned with an empty context. A launch that is itself a Dialog also
                    // raises an error.
                    if (_dialogLock)
                    {
                        if (context.ContainerType == TacContainerType.Dialog)
                        {
                            ExceptionHelp.GenerateException(this, "ITafMaster.CreateItem",
                                    "Can't have more than one dialog box at the time!");
                        }

                        containerContext = new TacContainerContext();
                        return retValue;
                    }

                    // setAsActiveCtrl is true and sysItem false, so the new view becomes active
                    // and is registered, set up and activated.
                    retValue = CreateItem(ref launchInfo, ref context, true, false);
                    containerContext = context.ContainerContext;
                }
                else
                {
                    containerContext = new TacContainerContext();
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.CreateItem", e);
                throw new Exception("Unreachable code ...");
            }
            return retValue;
		}


        /// <summary>
		/// Closes an item.
		/// </summary>
		void ITafMaster.CloseItem(ref TacContainerContext containerContext)
        {
            // External closes pass closingAll as false, so the next view in the stack becomes
            // active again.
            CloseItem(ref containerContext, false);
		}

        /// <summary>
        /// Closes one registered item. The item is deactivated, loses its Closed listener if it is
        /// a screen, and is removed from the controller. The view stack and _activeCtrl are then
        /// updated, the control leaves the site, any dialog lock is released, and the next view is
        /// shown and reactivated. closingAll leaves _activeCtrl null instead of choosing a
        /// successor, because the remaining views are about to be closed too.
        /// </summary>
        private void CloseItem(ref TacContainerContext containerContext, bool closingAll)
        {
            TacContext context = null;
            Control topViewControl;
            bool topControlVisible = true;

            try
            {
                Object item = _tacController.GetItem(ref containerContext);
                // The item is deactivated and its context read before RemoveItem drops it from the
                // controller.
                _tacController.DeactivateItem(ref item);

                TacContext tempContext = _tacController.GetItemContext(item);
                if (tempContext.ContainerType == TacContainerType.Screen ||
                    tempContext.ContainerType == TacContainerType.SDKScreen)
                {
                    RemoveTacClosedListener(item);
                }

                // RemoveItem returns the removed item's context and its top view control. These
                // drive the stack and site updates below.
                context = _tacController.RemoveItem(ref containerContext, out topViewControl);

                if (topViewControl != null && context != null && context.ContainerType != TacContainerType.Invisible)
                {
                    // For a non-dialog view its TacObject leaves the stack. If the closed view was
                    // active, the new last entry becomes active. Example: stack [A, B, C] with C
                    // active and B closed gives [A, C]. C stays active, and topControlVisible is
                    // false, so C is shown but not reactivated.
                    if (_activeViewCtrlArr.Count > 0 && context.ContainerType != TacContainerType.Dialog)
                    {
                        _activeViewCtrlArr.Remove(FindTacObject(topViewControl,false));
                    	
                        if (_activeViewCtrlArr.Count > 0 && !closingAll)
                        {
                            if (_activeCtrl.Control == topViewControl)
                                _activeCtrl = (TacObject)_activeViewCtrlArr[_activeViewCtrlArr.Count-1];
                            else
                                topControlVisible = false;
                        }
                        else
                        {
                            _activeCtrl = null;
                        }
                    }
                    else if (context.ContainerType == TacContainerType.Dialog && _activeCtrl != null
                        && _activeCtrl.Control == topViewControl)
                    {
                        // The active dialog was opened by CreateItem, which pushed the view under
                        // it: that view is the active item again.
                        _activeCtrl = (TacObject)_activeViewCtrlArr[_activeViewCtrlArr.Count - 1];
                        _activeViewCtrlArr.RemoveAt(_activeViewCtrlArr.Count - 1);
                    }

                    _internalSite.RemoveControl(context, topViewControl);

                    // Closing any dialog releases the lock, so the next queued dialog or a new
                    // item can open.
                    if (context.ContainerType == TacContainerType.Dialog
                    && _dialogLock)
                    {
                        _dialogLock = false;
                    }

                    // The new active view is shown. It is reactivated through ActivateItem only
                    // when it is the view that was on top and the closed item was not a dialog.
                    if (_activeCtrl != null)
                    {
                        ((Control)_activeCtrl).Show();
                        item = (Control)_activeCtrl;

                        if (topControlVisible
                            && context.ContainerType != TacContainerType.Dialog)
                        {
                            (this as ITafMaster).ActivateItem(ref item);
                        }
                        // When the production screen becomes active again this way, a reflector
                        // message reports the task bar activation.
                        if (_prodScrCtrl != null && _activeCtrl.Control == _prodScrCtrl)
                        {
                            TafReflectionMessage message = new TafReflectionMessage("TASK BAR ITEM", "ACTIVATEDBYTAF");
                            message.Data = null;
                            TafReflector.SendTafReflectorMessage(message);
                        }
                    }
                }
                else if (item != null && context != null && context.ContainerType == TacContainerType.Invisible
                    && _invisibleComponentsArr.Count > 0)
                {
                    _invisibleComponentsArr.Remove(item);
                }

                // if all views are closed, make sure there is no "Close ()" button present.
                if (_activeCtrl == null)
                {
                    TafReflector.DecactivateTafCloseButton();
                }

            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.CloseItem", e);
            }
        }

        /// <summary>
        /// Closes the currently active view control.
        /// </summary>
        bool ITafMaster.CloseActiveViewItem()
        {
            // Closes the active view through its own container context. It returns true when views
            // remain in the stack, telling the caller another view is available. Without an active
            // view the context lookup fails, the failure goes to the catch block, and false is
            // returned.
            bool ret = false;

            try
            {
                TacContext activeContext = _tacController.GetItemContext(_activeCtrl.Control);
                TacContainerContext containerContext = activeContext.ContainerContext;
                (this as ITafMaster).CloseItem(ref containerContext);

                if (_activeViewCtrlArr.Count > 0)
                {
                    ret = true;
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.CloseActiveViewItem", e);
            }

            return ret;
        }

        /// <summary>
        /// Closes all items.
        /// </summary>
        void ITafMaster.CloseAllItems()
        {
        	try
        	{
	            // Closes every registered item with closingAll set, so no view is reactivated
	            // between closes. UnregisterItems is set to false first, whereas CloseAllItemsEx
	            // sets it to true.
	            TacContainerContext containerContext;
	            ICollection coll = _tacController.TacItemKeys;
	            _tacController.UnregisterItems = false;
	            foreach (Object item in coll)
	            {
	                containerContext = (TacContainerContext)item;
	                CloseItem(ref containerContext, true);
	            }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.CloseAllItems", e);
            }
        }

        /// <summary>
        /// Closes all items, except for system items
        /// </summary>
        void ITafMaster.CloseAllItemsEx()
        {
            try
            {
                // Closes every item except the message boxes and the application root. It first
                // closes all queued dialogs, then closes the remaining items, and ends with no
                // active view. UnregisterItems is set to true before any closing starts.
                TacContainerContext containerContext;
                ITafMaster tafMaster = this;
                ICollection coll = _tacController.TacItemKeys;
                ArrayList controlsToClose = new ArrayList();
                _tacController.UnregisterItems = true;

                //close any open dialogs
                object result;
                while (_dialogArr.Count > 0)
                {
                    // CloseSystemDialog removes entry 0 when its control matches, so each pass
                    // shrinks the queue and the loop ends.
                    DialogItemInfo dialogInfo = (DialogItemInfo)_dialogArr[0]; //this list is updated when we close
                    tafMaster.CloseSystemDialog(dialogInfo.DialogControl, out result);
                }

                // Items are kept or skipped by the suffix of their ToString text. The keys to
                // close are collected first and closed in a second loop, so the registry's key
                // collection is not changed while it is being enumerated.
                foreach (Object item in coll)
                {
                    containerContext = (TacContainerContext)item;
                    Object registeredItem = GetItemForContainerContext(ref containerContext);
                    //dont close system items
                    string itemName = registeredItem.ToString();
                    if (!itemName.EndsWith("TpsMessageBox") && !itemName.EndsWith("GTPUMessageBox")
                         && !itemName.EndsWith("TpsAppRootCtrl") )
                    { controlsToClose.Add(item); }
                }
                foreach (Object item in controlsToClose)
                {
                    containerContext = (TacContainerContext)item;
                    CloseItem(ref containerContext, true);
                }

                _activeCtrl = null;
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.CloseAllItemsEx", e);
            }
        }

		bool ITafMaster.AllowActiveCloseButton()
        {
            // Without an active view the close button is allowed. Otherwise the TacObject's flag,
            // set from NoCloseBtn when the view was created or reused, decides.
            bool val = true;

            try
            {
                if (_activeCtrl != null)
                {
                    val = _activeCtrl.AllowCloseButton;
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.AllowActiveCloseButton", e);
            }

            return val;
		}

        bool ITafMaster.ShowCloseButton
        {
            get
            {
                // True when no view is active. Otherwise it returns the value last set on the
                // active view by UpdateCloseButton.
                bool val = true;

                try
                {
                    if (_activeCtrl != null)
                    {
                        val = _activeCtrl.ShowCloseButton;
                    }
                }
                catch (Exception e)
                {
                    ExceptionHelp.GenerateException(this, "ITafMaster.get_ShowCloseButton", e);
                }

                return val;
            }
        }

		void ITafMaster.UpdateCloseButton(object item, bool value)
        {
            try
            {
                // The control may be any child inside a view, because FindTacObject walks up the
                // parents to the view's TacObject. A control in no stacked view changes nothing.
                TacObject tci = null;

                if (item != null)
                {
                    Control ctrl = item as Control;

                    if (ctrl != null)
                    {
                        tci = FindTacObject(ctrl, true);
                    }
                }

                if (tci != null)
                {
                    tci.ShowCloseButton = value;
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.UpdateCloseButton", e);
            }
		}

        void ITafMaster.ActivateItem(ref Object item)
        {
            try
            {
                // The controller activates the item first. _activeCtrl then follows only when the
                // control is itself a stacked TacObject. There is no parent search here.
                _tacController.ActivateItem(ref item);

                Control ctrl = item as Control;
                if (ctrl != null)
                {
                    TacObject tci = FindTacObject(ctrl, false);
                    if (tci != null)
                    {
                        _activeCtrl = tci;
                    }
                }

                TafReflector.ActivateTafCloseButton();
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.ActivateItem", e);
            }
        }

        void ITafMaster.DeactivateItem(ref Object item)
        {
            try
            {
                _tacController.DeactivateItem(ref item);
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.DeactivateItem", e);
            }
        }

		bool ITafMaster.ActivatePreviousItem()
        {
            try
            {
                // Pops the top of the view stack and shows it as the active view. Controller
                // activation is not called. An empty stack returns false.
                if (_activeViewCtrlArr.Count > 0)
                {
                    TacObject item = (TacObject)_activeViewCtrlArr[_activeViewCtrlArr.Count - 1];
                    _activeViewCtrlArr.Remove(item);

                    Control ctrl = item.Control as Control;

                    if (ctrl != null)
                    {
                        ctrl.Show();
                        _activeCtrl = item;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.ActivatePreviousItem", e);
            }

            return false;
		}

		TacContainerContext ITafMaster.GetContainerContextForActiveItem()
        {
            try
            {
                // Returns a new container context carrying only the active item's Descriptor. With
                // no registered context, or no active view, an empty context is returned.
                TacContext context = _tacController.GetItemContext(_activeCtrl.Control);

                if (context != null)
                {
                    TacContainerContext ccc = new TacContainerContext();
                    ccc.Descriptor = context.ContainerContext.Descriptor;
                    return ccc;
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.GetContainerContextForActiveItem", e);
            }

            return new TacContainerContext();
		}

		TacContext ITafMaster.GetContextObjectForActiveItem()
        {
            TacContext context = null;

            try
            {
                // Null is returned when no context is found. Without an active view the lookup
                // fails and also yields null.
                context = _tacController.GetItemContext(_activeCtrl.Control);
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.GetContextObjectForActiveItem", e);
            }

            return context;
		}

		Object ITafMaster.GetActiveItem()
        {
            // The wrapped control is returned, not the TacObject, so callers get the same object
            // the controller registered.
            if (_activeCtrl != null)
            {
                return _activeCtrl.Control;
            }

            return null;
		}

		TacContainerContext ITafMaster.GetContainerContextForItem(Object item)
        {
            try
            {
                // Accepts a TacObject or a raw control. An item with no registered context yields
                // an empty container context.
                TacContainerContext ccc = new TacContainerContext();

                TacContext context = _tacController.GetItemContext((item is TacObject) ? ((TacObject)item).Control : item);

                if (context != null)
                {
                    ccc = context.ContainerContext;
                }

                return ccc;
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.GetContainerContextForItem", e);
            }

            throw new Exception("Unreachable code ...");
		}

		/// <summary>
		/// Adds a child item to another item.
		/// </summary>
		bool ITafMaster.AddChildItem(ref TacContainerContext parentContainerContext, Object childItem)
        {
            bool retValue = false;
            int  res      = 0;
            try
            {
                // A zero Descriptor stands for no parent item, so nothing is added and false is
                // returned.
                if (parentContainerContext.Descriptor.ToInt32() == 0)
                    return retValue;

                Control tac       = childItem as Control;
                // The child context is created with the Screen container type. A Screen or
                // SDKScreen parent is hidden once the site accepts the child, and the child is
                // shown in front.
                TacContainerType containerType = TacContainerType.Screen;

                TacContext tacc    = _tacController.CreateChildItemContext(ref parentContainerContext,
                                                        ref containerType, ref tac);

                if (tacc != null && tac != null)
                {
                    res = _internalSite.AddControl(tacc, tac, true);

                    if (res > 0)
				        retValue = true;
                    else
                        retValue = false;

                    if (retValue)
                    {
                        Object               parentCtrl = _tacController.GetItem(ref parentContainerContext);
                        Control parentTacCtrl = parentCtrl as Control;
                        TacContext parentContext    = _tacController.GetItemContext(ref parentContainerContext);

                        if (parentTacCtrl != null && parentContext != null)
                        {
                            if ((parentContext.ContainerType == TacContainerType.Screen) || (parentContext.ContainerType == TacContainerType.SDKScreen))
                            {
                                parentTacCtrl.Hide();
                            }
                        }

                        tac.Show();
                        tac.BringToFront();
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.AddChildItem", e);
            }

            return retValue;
		}

		/// <summary>
		/// Closes a child item.
		/// </summary>
		bool ITafMaster.CloseChildItem(ref TacContainerContext parentContainerContext, Object childItem)
        {
            bool retValue = false;

            try
            {
                if (parentContainerContext.Descriptor.ToInt32() == 0)
                    return retValue;

                // The child is removed from the parent context first and then from the site. The
                // parent is shown again when the removed child's context still reports a parent.
                TacContext parentTc = _tacController.GetItemContext(ref parentContainerContext);

                if (parentTc != null)
                {
                    Control childCtrl = childItem as Control;

                    if (childCtrl != null)
                    {
                        TacContext childTc = parentTc.RemoveChildControl(childCtrl);
                        _internalSite.RemoveControl(childTc, childCtrl);
                        TacContext parentTci = childTc.GetParentContext();

                        if (parentTci != null)
                        {
                            Control parentCtrl      = _tacController.GetItem(ref parentContainerContext) as Control;

                            if (parentCtrl != null)
                            {
                                parentCtrl.Show();
                            }
                        }

                        retValue = true;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.CloseChildItem", e);
            }

            return retValue;
		}

        /// <summary>
        /// Adds a system child item to another item (eg. a MessageBox).
        /// </summary>
        bool ITafMaster.AddSystemChildItem(ref TacContainerContext parentContainerContext, Object systemChildItem)
        {
            // Like AddChildItem but with the MessageBox container type. The parent stays visible
            // and the child is only shown.
            bool retValue = false;
            int  res      = 0;
            try
            {
                if (parentContainerContext.Descriptor.ToInt32() == 0)
                    return retValue;

                Control systcc = systemChildItem as Control;
                TacContainerType containerType = TacContainerType.MessageBox;

                TacContext tacc = _tacController.CreateChildItemContext(ref parentContainerContext,
                                                        ref containerType, ref systcc);

                if (tacc != null && systcc != null)
                {
                    res = _internalSite.AddControl(tacc, systcc, true);

                    if (res > 0)
                        retValue = true;
                    else
                        retValue = false;

                    if (retValue)
                    {
                        systcc.Show();
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.AddSystemChildItem", e);
            }

            return retValue;
        }

        /// <summary>
        /// Closes a child item.
        /// </summary>
        bool ITafMaster.CloseSystemChildItem(ref TacContainerContext parentContainerContext, Object systemChildItem)
        {
            // Removes the system child from its parent context and from the site. Unlike
            // CloseChildItem, the parent is not shown again.
            bool retValue = false;

            try
            {
                if (parentContainerContext.Descriptor.ToInt32() == 0)
                    return retValue;

                TacContext parentTc = _tacController.GetItemContext(ref parentContainerContext);

                if (parentTc != null)
                {
                    Control systCtrl = systemChildItem as Control;

                    if (systCtrl != null)
                    {
                        TacContext childTc = parentTc.RemoveChildControl(systCtrl);
                        _internalSite.RemoveControl(childTc, systCtrl);
                        retValue = true;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.CloseSystemChildItem", e);
            }

            return retValue;
        }

        private bool OpenSystemDialog(ref TacContext contextDialog, Object dialogControl)
        {
            // The lock is set before AddControl, so a dialog requested while this one is being set
            // up gets queued instead of opened. A dialog that AddControl refuses leaves the queue and
            // releases the lock.
            _dialogLock = true;
            bool retValue = false;
            try
            {
                // Once the site accepts the dialog it is shown, registered, set up and focused
                // before ITacDialog.OpenDialog runs. The lock stays set until CloseItem closes the
                // dialog.
                Control dlgControl = (Control)dialogControl;
                
                if (_internalSite.AddControl(contextDialog, dlgControl, true) > 0)
                {
                    dlgControl.Show();
                    _tacController.RegisterItem(ref dialogControl, null, ref contextDialog);
                    _tacController.SetupItem(ref dialogControl, null);
                    dlgControl.Focus();

                    ITacDialog iDialog = dialogControl as ITacDialog;
                    if (iDialog != null)
                    {
                        iDialog.OpenDialog();
                    }

                    // Releases any mouse capture held by the dialog's parent, so later mouse input
                    // is not routed to that parent.
                    dlgControl.Parent.Capture = false;

                    retValue = true;
                }
                else
                {
                    // A new DialogItemInfo with the same context and control equals the queued one
                    // field by field, so this removes the queued entry.
                    _dialogArr.Remove(new DialogItemInfo(ref contextDialog, dlgControl));
                    _dialogLock = false;
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "OpenSystemDialog", e);
            }

            return retValue;
        }

        /// <summary>
        /// Displays a system dialog (eg. a MessageBox).
        /// </summary>
        bool ITafMaster.AddSystemDialog(ref TacContainerContext parentContainerContext, Object dialogControl, out TacDialogStatus status)
        {
            // Every dialog is queued first. While another dialog holds the lock, the result is
            // true with status Queued. Otherwise the dialog opens at once with status Open or
            // Error. Example: two requests in a row give Open then Queued, and closing the first
            // makes CloseSystemDialog open the second.
            bool retValue = false;

            status = TacDialogStatus.Error;

            try
            {
                if (parentContainerContext.Descriptor.ToInt32() == 0)
                    return retValue;

                Control dlgc = dialogControl as Control;
                TacContainerType containerType = TacContainerType.Dialog;
                TacContext tacc = _tacController.CreateChildItemContext(ref parentContainerContext,
                                                                        ref containerType, ref dlgc);

                if (tacc != null && dlgc != null)
                {
                    retValue = true;

                    _dialogArr.Add(new DialogItemInfo(ref tacc, dlgc));

                    if (_dialogLock)
                    {
                        status = TacDialogStatus.Queued;
                    }
                    else
                    {
                        retValue = OpenSystemDialog(ref tacc, dlgc);
                        status = retValue ? TacDialogStatus.Open : TacDialogStatus.Error;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.AddSystemDialog", e);
            }

            return retValue;
        }

        /// <summary>
        /// Query if a system dialog is open (For SDK only for now)
        /// </summary>
        bool ITafMaster.IsSystemDialogOpen
        {
            get
            {
                // Queued dialogs count as well, so this is true from AddSystemDialog until the
                // queue is empty.
                return _dialogArr.Count > 0;
            }
        }

        /// <summary>
        /// Closes a dialog.
        /// </summary>
        bool ITafMaster.CloseSystemDialog(Object dialogControl, out Object dialogResultObject)
        {
            // Returns false only when no dialog is queued. The dialog at the head of the queue is
            // closed through CloseItem, which releases the lock and restores the view below it.
            // Matching queued entries are only dropped. The next queued dialog is then opened, and
            // an empty queue is announced through the reflector.
            dialogResultObject = null;
            try
            {
                // if no dialog is displayed, the CloseItem was outside TAF and we can ignore it here [RET#427]
                if (_dialogArr.Count == 0)
                {
                    return false;
                }

                Control dlgCtrl = dialogControl as Control;

                // The dialog is detached from its parent context's children before the close.
                if (dlgCtrl != null)
                {
                    TacContext tmpContext = _tacController.GetItemContext(dlgCtrl);
                    if (tmpContext != null)
                    {
                        TacContext parentContext = tmpContext.GetParentContext();
                        if (parentContext != null)
                        {
                            parentContext.RemoveChildControl(dlgCtrl);
                        }
                    }
                }

                DialogItemInfo dii = (DialogItemInfo)_dialogArr[0];

                if (dii.DialogControl.Equals(dialogControl))
                {
	                // The entry leaves the queue before CloseItem runs, so the queue no longer
	                // holds it when the lock is released.
	                _dialogArr.RemoveAt(0);
	
	                ITafMaster tafMaster = this;
	                TacContainerContext containerContext = tafMaster.GetContainerContextForItem(dialogControl);

                    tafMaster.CloseItem(ref containerContext);
                    Control topViewControl;
                    _tacController.RemoveItem(ref containerContext, out topViewControl);

                    // The result object comes from ITacDialog.CloseDialog after the item has been
                    // removed.
                    ITacDialog iDialog = dialogControl as ITacDialog;

                    if (iDialog != null)
                    {
                        iDialog.CloseDialog(out dialogResultObject);
                    }
                }
                else
                {
                    // The loop runs backwards so RemoveAt does not shift the entries still to be
                    // visited.
                    for (int i = _dialogArr.Count - 1; i >= 0; --i)
                    {
                        Object ctrl = ((DialogItemInfo)_dialogArr[i]).DialogControl;
                        if (ctrl.Equals(dialogControl))
                        {
                            ITacDialog iDialog = ctrl as ITacDialog;
                            if (iDialog != null)
                            {
                                iDialog.CloseDialog(out dialogResultObject);
                            }
                            _dialogArr.RemoveAt(i);
                        }
                    }
                }

                // With the lock released and entries left, the new head of the queue opens with
                // the context stored when it was requested.
                if (!_dialogLock && _dialogArr.Count > 0)
                {
                    dii = (DialogItemInfo)_dialogArr[0];
                    OpenSystemDialog(ref dii.DialogContext, dii.DialogControl);
                }

                if (_dialogArr.Count == 0)
                {
                    TafReflector.SendTafReflectorMessage(new TafReflectionMessage("SYSTEM_DIALOG", "NONE"));
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.CloseSystemDialog", e);
            }

            return true;
		}

        /// <summary>
        /// Gets the text of the task bar button.
        /// </summary>
        /// <param name="parentContainerContext">The container context that identifies
        /// the item.</param>
        /// <returns>A string.</returns>
        string ITafMaster.GetTaskBarButtonText(ref TacContainerContext parentContainerContext)
        {
            try
            {
                // An unknown container context, or an item that is not a Control, gives an empty
                // string, as does an item without a task bar button.
                Object ctrl = GetItemForContainerContext(ref parentContainerContext);

                if (ctrl != null && ctrl is Control)
                {
                    Control button = _internalSite.GetTaskBarButton(ctrl as Control);

                    if (button != null)
                    {
                        return button.Text;
                    }
                }
            }
            catch(Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.GetTaskBarButtonText", e);
            }

            return String.Empty;
        }

        /// <summary>
        /// Sets the text of the task bar button.
        /// </summary>
        /// <param name="parentContainerContext">The container context that identifies
        /// the item.</param>
        bool ITafMaster.SetTaskBarButtonText(ref TacContainerContext parentContainerContext, string text)
        {
            try
            {
                // Returns true only when the item is a Control with a task bar button whose text
                // was set.
                Object ctrl = GetItemForContainerContext(ref parentContainerContext);

                if (ctrl != null && ctrl is Control)
                {
                    Control button = _internalSite.GetTaskBarButton(ctrl as Control);

                    if (button != null)
                    {
                        button.Text = text;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "ITafMaster.SetTaskBarButtonText", e);
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Handles control close during runtime.
        /// </summary>
        private void TacForm_Closed(object sender, EventArgs e)
        {
            try
            {
                // The sender is the registered view, so its context gives the container context
                // CloseItem needs.
                TacContext tci = _tacController.GetItemContext(sender);
                TacContainerContext containerContext = tci.ContainerContext;
                CloseItem(ref containerContext, false);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "TacForm_Closed", ex);
            }
        }

        /// <summary>
        /// Handles 'SDK.' control close during runtime
        /// </summary>
        private void TacSDKForm_Closed(object sender, EventArgs e)
        {
            try
            {
                // The sender is the user control inside an SDK wrapper. The wrapper recorded in
                // AddTacClosedListener is the registered item that gets closed.
                object wrapper = _sdkViewWrappers[sender];
                if (wrapper != null)
                {
                    TacForm_Closed(wrapper, e);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "TacSDKForm_Closed", ex);
            }
        }
        #region ITafProdScr Members

        void ITafProdScr.RegisterProdScr(object prodScreen)
        {
            // The object is stored by reference. Passing null turns the production screen members
            // back into no-ops.
            _prodScrCtrl = prodScreen;
        }

        bool ITafProdScr.ActivateApplication(string assembly, string type)
        {
            return ActivateApplication(assembly, type);
        }

        private bool ActivateApplication(string assembly, string type)
        {
            try
            {
                // The first stacked view with the same assembly and type is brought forward by
                // pressing its task bar button. The result is true once a button is found, even if
                // the private delegate field is missing.
                Control ctrl = null;
                
                foreach (TacObject tci in _activeViewCtrlArr)
                {
                    if (tci.AssemblyName == assembly && tci.ControlType == type)
                    {
                        ctrl = tci.Control as Control;
                        break;
                    }
                }

                if (ctrl == null)
                    return false;
                
                Control taskBarButton = _internalSite.GetTaskBarButton(ctrl);
                
                if (taskBarButton == null)
                    return false;
                
                Type buttonType = taskBarButton.GetType();
                FieldInfo finfo = buttonType.GetField("TaskBarButtonPressed", BindingFlags.NonPublic | BindingFlags.Instance);

                if (finfo != null)
                {
                    Delegate del = finfo.GetValue(taskBarButton) as Delegate;
                    (del as EventHandler).Invoke(taskBarButton, EventArgs.Empty);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "ActivateApplication", ex);
            }

            return false;
        }

        bool ITafProdScr.RegisterApp(object obj, string assemblyName, string controlType, out Object cookie)
        {
            return RegisterApp(obj, assemblyName, controlType, out cookie);
        }

        private bool RegisterApp(object obj, string assemblyName, string controlType, out Object cookie)
        {
            cookie = null;
            
            try
            {
                // The returned cookie is the TacObject itself. It is flagged with no close button,
                // and UnregisterApp removes it by reference.
                TacObject tci = new TacObject(obj, false, assemblyName, controlType);
                _activeProdScrAppArr.Add(tci);
                cookie = tci;
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "RegisterApp", ex);
                return false;
            }

            return true;
        }

        bool ITafProdScr.UnregisterApp(Object cookie)
        {
            return UnregisterApp(cookie);
        }

        private bool UnregisterApp(Object cookie)
        {
            bool retVal = false;
            
            try
            {
                if (_activeProdScrAppArr.Count > 0)
                {
                    // ArrayList.Remove leaves the list unchanged when the cookie is not in it, so
                    // an unknown cookie still returns true.
                    _activeProdScrAppArr.Remove(cookie);
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "UnregisterApp", ex);
            }

            return retVal;
        }

        bool ITafProdScr.IsAppRunning(string assembly, string type)
        {
            return IsAppRunning(assembly, type);
        }

        private bool IsAppRunning(string assembly, string type)
        {
            bool retVal = false;

            try
            {
                // Only views in the stack count. Apps registered through RegisterApp are not
                // checked here.
                foreach (TacObject tci in _activeViewCtrlArr)
                {
                    if (tci.AssemblyName == assembly && tci.ControlType == type)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "IsAppRunning", ex);
            }

            return retVal;
        }

        #endregion

        #region ITafProdScrAttention Members

        bool ITafProdScrAttention.ActivateProdScr()
        {
            return ActivateProdScr();
        }

        private bool ActivateProdScr()
        {
            // Switches to the production screen when another view is active. That view is
            // remembered for DeactivateProdScr, and the production screen's task bar button is
            // pressed. If the production screen is already active, the result is true with no
            // action.
            if (_prodScrCtrl == null)
                return false;

            try
            {
                if (_activeCtrl != null && _activeCtrl.Control != _prodScrCtrl)
                {
                    _deactivatedByProdScr = _activeCtrl.Control as Control;
                    Control taskBarButton = _internalSite.GetTaskBarButton(_prodScrCtrl as Control);
                    
                    if (taskBarButton == null)
                        return false;
                    
                    Type type = taskBarButton.GetType();
                    FieldInfo finfo = type.GetField("TaskBarButtonPressed", BindingFlags.NonPublic | BindingFlags.Instance);

                    // If the button's own type has no TaskBarButtonPressed field, the lookup is
                    // repeated on its base type.
                    if (finfo == null)
                    {
                        finfo = type.BaseType.GetField("TaskBarButtonPressed", BindingFlags.NonPublic | BindingFlags.Instance);
                    }

                    if (finfo != null)
                    {
                        Delegate del = finfo.GetValue(taskBarButton) as Delegate;
                        (del as EventHandler).Invoke(taskBarButton, EventArgs.Empty);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "ActivateProdScr", ex);
                return false;
            }
        }

        bool ITafProdScrAttention.DeactivateProdScr()
        {
            return DeactivateProdScr();
        }

        private bool DeactivateProdScr()
        {
            // Returns to the view remembered by ActivateProdScr, but only while the production
            // screen is still active. True means that view's button was pressed. The finally block
            // clears the remembered view on every path, so a second call returns false.
            if (_prodScrCtrl == null)
                return false;

            try
            {
                if (_activeCtrl != null && _activeCtrl.Control == _prodScrCtrl && _deactivatedByProdScr != null)
                {
                    Control taskBarButton = _internalSite.GetTaskBarButton(_deactivatedByProdScr);
                    
                    if (taskBarButton == null)
                        return false;
                    
                    Type type = taskBarButton.GetType();
                    FieldInfo finfo = type.GetField("TaskBarButtonPressed", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (finfo != null)
                    {
                        Delegate del = finfo.GetValue(taskBarButton) as Delegate;
                        (del as EventHandler).Invoke(taskBarButton, EventArgs.Empty);
                        return true;
                    }
                }
                
                return false;
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "DeactivateProdScr", ex);
                return false;
            }
            finally
            {
                _deactivatedByProdScr = null;
            }
        }

        bool ITafProdScrAttention.ActivateBlink()
        {
            return ActivateBlink();
        }

        private bool ActivateBlink()
        {
            // Asks the UI through the reflector to start flashing the production screen's task bar
            // button. It returns false when no production screen Control or button exists.
            Control prodScrCtrl = _prodScrCtrl as Control;
            
            if (prodScrCtrl == null)
                return false;

            try
            {
                Control taskBarButton = _internalSite.GetTaskBarButton(prodScrCtrl);
               
                if (taskBarButton == null)
                    return false;

                TafReflectionMessage message = new TafReflectionMessage("TASKBARFLASHBUTTON", "BLINKON", this);
                message.Data = taskBarButton;
                TafReflector.SendTafReflectorMessage(message);

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "ActivateBlink", ex);
                return false;
            }
        }

        bool ITafProdScrAttention.DeactivateBlink()
        {
            return DeactivateBlink();
        }

        private bool DeactivateBlink()
        {
            // Mirror of ActivateBlink that sends BLINKOFF for the same button.
            Control prodScrCtrl = _prodScrCtrl as Control;
            if (prodScrCtrl == null)
            {
                return false;
            }

            try
            {
                Control taskBarButton = _internalSite.GetTaskBarButton(prodScrCtrl);
                if (taskBarButton == null)
                {
                    return false;
                }

                TafReflectionMessage message = new TafReflectionMessage("TASKBARFLASHBUTTON", "BLINKOFF", this);
                message.Data = taskBarButton;
                TafReflector.SendTafReflectorMessage(message);

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "DeactivateBlink", ex);
                return false;
            }
        }

        #endregion
    }
}
