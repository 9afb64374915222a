/*
 * Keeps a table of registered components keyed by container context and drives each component
 * through optional interfaces: setup, activation with notification, deactivation, and removal with
 * uninstall and disposal. SetupAndActivateAllItems runs three install phases over a snapshot of
 * the keys, handling AppRoot items before SysItem items, while a second thread redraws a native
 * progress bar from _progressMessage until that message is cleared. The public methods pass caught
 * exceptions to ExceptionHelp and return the value they started with.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
using DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime;

namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime
{
	/// <summary>
	/// TacController, the class is used to control the distribution of TAF components
	/// to the container framework. 
	/// </summary>
	internal sealed class TacController
	{
		#region Private fields

		private readonly ITafSite _siteServices;
		/// <summary>
		/// Maps each TacContainerContext, the registration key, to its TacItemDescriptor; lookups
		/// by item instead scan the values.
		/// </summary>
		private Hashtable _tacItems;
		/// <summary>
		/// Written by the calling thread and polled by progressFunc on the progress thread; an
		/// empty string ends that thread's loop.
		/// </summary>
		private string _progressMessage;
		private Thread _progressThread;
		/// <summary>
		/// When false, RemoveItem still uninstalls and disposes an item and returns its context but
		/// leaves its descriptor registered.
		/// </summary>
		private bool _unregisterItems = true;
		[DllImport("GTPUServicesClient.dll", EntryPoint = "progress_bar", CharSet=CharSet.Unicode)]
		internal static extern int progress_bar(string message, uint color, int value, bool waiting);

		/// <summary>
		/// Shared with progressFunc: the first run starts at 350 and climbs by _progress_stepsize
		/// each tick; after a run both are reset, so a later run starts at 0 with a step of 6.
		/// </summary>
		private int _progress=350;
		private int _progress_stepsize=1;

		#endregion

		#region Constructor(s)
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="siteServices"></param>
		public TacController(ITafSite siteServices)
		{
			try
			{
				_siteServices = siteServices;
				_tacItems = new Hashtable();
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "TacController", ex);
			}

		}
		#endregion

		#region Public accessors

		public ICollection TacItemKeys
		{
			// Returns the live key collection, so it changes with later registrations and
			// removals.
			get { return _tacItems.Keys; }
		}

		internal bool UnregisterItems
		{
			get
			{
				return _unregisterItems;
			}
			set
			{
				_unregisterItems = value;
			}
		}

		
		#endregion

		#region Public Methods

		/// <summary>
		/// RegisterItem
		/// </summary>
		/// <param name="item"></param>
		/// <param name="initData"></param>
		/// <param name="context"></param>
		public void RegisterItem(ref Object item, Object initData, ref TacContext context)
		{
			try
			{
				// The container context is the key, so a second item under an equal context makes
				// Hashtable.Add throw and nothing is added. Items registered here get type
				// Unspecified, which neither install pass in InstallItems picks up.
				_tacItems.Add(context.ContainerContext, new TacItemDescriptor(item, initData, context, TacItemDescriptor.ItemType.Unspecified));
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "RegisterItem", ex);
			}
		}

		/// <summary>
		/// The type decides whether SetupAndActivateAllItems installs the item in the AppRoot pass,
		/// the SysItem pass, or not at all.
		/// </summary>
		internal void RegisterItem(ref Object item, Object initData, ref TacContext context, TacItemDescriptor.ItemType type)
		{
			try
			{
				_tacItems.Add(context.ContainerContext, new TacItemDescriptor(item, initData, context, type));
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "RegisterItem", ex);
			}
		}


		/// <summary>
		/// SetupItem()
		/// </summary>
		/// <param name="item"></param>
		public void SetupItem(ref Object item, Object initData)
		{
			try
			{
				// Installs directly, outside the phased run; components without ITacSetup are
				// skipped.
				ITacSetup tac = item as ITacSetup;
				if (tac != null)
				{
					tac.Install(_siteServices, initData);
				}
			}
			catch (Exception x)
			{
				ExceptionHelp.GenerateException(this, "SetupItem", x);
			}
		}

		/// <summary>
		/// FindItem()
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public Object FindItem(Type type)
		{
			Object resultItem = null;
			try
			{
				foreach (TacItemDescriptor descriptor in _tacItems.Values)
				{
					// Matches the exact runtime type only, so a subclass is not found; with
					// several matches the first in Hashtable order wins, and no match gives null.
					if (descriptor.Item.GetType() == type)
					{
						resultItem = descriptor.Item;
						break;
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "FindItem", ex);
			}
			return resultItem;
		}


		/// <summary>
		/// GetItem()
		/// </summary>
		/// <param name="containerContext"></param>
		/// <returns></returns>
		public Object GetItem(ref TacContainerContext containerContext)
		{
			Object contextItem = null;
			try
			{
				// An unknown context makes the indexer return null and the member access throw, so
				// the result is null.
				contextItem = ((TacItemDescriptor)_tacItems[containerContext]).Item;

			}
			catch (Exception x)
			{
				ExceptionHelp.GenerateException(this, "GetItem", x);
			}

			return contextItem;
		}

		/// <summary>
		/// GetItemContext()
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public TacContext GetItemContext(object item)
		{
			TacContext context = null;
			TacItemDescriptor descriptor = null;
			try
			{
				ICollection keys = _tacItems.Keys;
				foreach (object key in keys)
				{
					descriptor = (TacItemDescriptor)_tacItems[key];
					if (descriptor.Item == item)
					{
						context = descriptor.Context;
						break;
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "GetItemContext", ex);
			}
			return context;
		}

		/// <summary>
		/// GetItemContext()
		/// </summary>
		/// <param name="containerContext"></param>
		/// <returns></returns>
		public TacContext GetItemContext(ref TacContainerContext containerContext)
		{
			TacContext context = null;
			try
			{
				context = ((TacItemDescriptor)_tacItems[containerContext]).Context;
			}
			catch (Exception x)
			{
				ExceptionHelp.GenerateException(this, "GetItemContext", x);
			}
			return context;
		}



		/// <summary>
		/// CreateChildItemContext()
		/// </summary>
		/// <param name="parentContainerContext"></param>
		/// <param name="childContainerType"></param>
		/// <param name="childControl"></param>
		/// <returns></returns>
		public TacContext CreateChildItemContext(ref TacContainerContext parentContainerContext,
			ref TacContainerType childContainerType, ref Control childControl)
		{
			TacContext parentContext;
			TacContext childContext = null;
			try
			{
				// The parent must already be registered, otherwise the lookup throws and null is
				// returned. The child context is attached through AddChildControl but is not added
				// to the table.
				parentContext = ((TacItemDescriptor)_tacItems[parentContainerContext]).Context;
				if (parentContext != null)
				{
					childContext = new TacContext(childContainerType, parentContext);
					parentContext.AddChildControl(childControl, childContext);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "CreateChildItemContext", ex);
			}
			return childContext;
		}

		/// <summary>
		/// Uninstalls an item.
		/// </summary>
		/// <param name="item"></param>
		public void UninstallItem(Object item)
		{
			try
			{
				ITacSetup tac = item as ITacSetup;
				if (tac != null)
				{
					tac.Uninstall();
				}
			}
			catch (Exception x)
			{
				ExceptionHelp.GenerateException(this, "UninstallItem", x);
			}
		}

		/// <summary>
		/// ActivateItem()
		/// </summary>
		/// <param name="item"></param>
		public void ActivateItem(ref Object item)
		{
			try
			{
				ITacActivation tac = item as ITacActivation;
				if (tac != null)
				{
					try
					{
						// Activation comes first, then the notification with true, then focus for
						// controls. If Activate throws, notification and focus are skipped and the
						// failure is only traced.
						tac.Activate();
						NotifyObjects(item, true);
						Control ctrl = item as Control;
						if (ctrl != null)
						{
							ctrl.Focus();
						}
					}
					catch (Exception x)
					{
						ExceptionHelp.TraceUnhandledSystemExceptions(this, "ActivateItem", x);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "ActivateItem", ex);
			}
		}
        /// <summary>
        /// Calls ITacContext.InitNewContext.
        /// </summary>
        /// <param name="item"></param>
        public void ItemInitNewContext(ref object item, object context)
        {
            try
            {
                ITacContext tac = item as ITacContext;
                if (tac != null)
                {
                    try
                    {
                        tac.InitNewContext(context);
                    }
                    catch (Exception x)
                    {
                        ExceptionHelp.TraceUnhandledSystemExceptions(this, "ItemInitNewContext", x);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "ItemInitNewContext", ex);
            }
        }

		/// <summary>
		/// Redraws the bar every 80 ms until _progressMessage is empty. With the first run's start
		/// of 350 and step 1, the value reaches the cap of 600 after 250 ticks, about 20 seconds,
		/// and stays there; a later run from 0 with step 6 reaches it after 100 ticks.
		/// </summary>
		private void progressFunc()
		{
			while(_progressMessage!="")
			{
				_progress += _progress_stepsize;
				if(_progress<600)
				{
					progress_bar(_progressMessage, 0x000000|0xff0000, _progress, false);
				}
				else
				{
					progress_bar(_progressMessage, 0x000000|0xff0000, 600, false);
				}
				Thread.Sleep(80);
			}
			progress_bar("", 0x000000|0x0000ff, 0, false); // To make sure progress bar disappears
			_progress_stepsize=6; // Fast progress to 100 %
			_progress = 0;
		}

        /// <summary>
        /// Setup and Activate all Tac Items.
        /// </summary>
        public void SetupAndActivateAllItems()
        {
            try
            {
				int result = 0;

				// Indexed in step with phases, so phase i shows message i.
				string[] phaseMessage = {"Setting up components", "Synchronizing with controller", "Finalizing"};
				// The keys are copied into an array because installation code may register or
				// remove items. Enumerating the live Hashtable keys while that happens would
				// throw. InstallItems skips a key that was removed meanwhile.
				Object[] keys = new Object[_tacItems.Keys.Count];
				// Get all registred item keys
				this._tacItems.Keys.CopyTo(keys, 0); 
				SetupPhase[] phases = {SetupPhase.PreInstall, SetupPhase.Install, SetupPhase.PostInstall};

				// Set before the thread starts, since an empty message would make progressFunc
				// exit at once.
				_progressMessage = "Starting application";
				_progressThread = new Thread(new ThreadStart(progressFunc));
				_progressThread.Start();
				// A negative result skips every later phase; a login failure in PreInstall returns
				// -1, so Install and PostInstall are only logged as not performed.
				for (int i=0; i<phases.Length; i++)
				{
					_progressMessage = phaseMessage[i];
					// check login result state
					if (result >= 0)
					{
						result = InstallItems(phases[i], keys);
					}
					else
					{
						NetTrace.Write(string.Format("[TafMaster] InstallItems {0} not performed - status: {1} [{2}]\n", phases[i].ToString(), result, System.Environment.TickCount));
					}
				}
				_progressMessage = ""; // Indicate that progress is done
				_progressThread.Join();
				_progressThread = null;
				TafReflector.SendTafReflectorMessage(new TafReflectionMessage("STARTUPREADY", ""));
            }
            catch (Exception ex)
            {
				// Lets progressFunc leave its loop; on this path the thread is not joined and
				// STARTUPREADY is not sent.
				_progressMessage = ""; // Indicate that progress is done
                	ExceptionHelp.GenerateException(this, "SetupAndActivateAllItems", ex);
            }
        }

        /// <summary>
        /// PreInstall uses ITacSetupPrePhase, Install uses ITacSetup and PostInstall uses
        /// ITacSetupPostPhase; an item lacking that phase's interface, or a key no longer in the
        /// table, does nothing. start stays 0 when no install ran, which suppresses the timing
        /// trace. Exceptions from Install are not caught here.
        /// </summary>
        private void InstallItem(SetupPhase phase, Object key)
        {
            int start = 0, end = 0;
            TacItemDescriptor tacItemDescriptor = _tacItems[key] as TacItemDescriptor;
            if (tacItemDescriptor != null)
            {
                if (phase == SetupPhase.PreInstall)
                {
                    ITacSetupPrePhase tac = tacItemDescriptor.Item as ITacSetupPrePhase;
                    if (tac != null)
                    {
                        start = Environment.TickCount;
                        tac.Install(_siteServices, tacItemDescriptor.InitData);
                        end = Environment.TickCount;
                    }
                }
                if (phase == SetupPhase.Install)
                {
                    ITacSetup tac = tacItemDescriptor.Item as ITacSetup;
                    if (tac != null)
                    {
                        start = Environment.TickCount;
                        tac.Install(_siteServices, tacItemDescriptor.InitData);
                        end = Environment.TickCount;
                    }
                }
                if (phase == SetupPhase.PostInstall)
                {
                    ITacSetupPostPhase tac = tacItemDescriptor.Item as ITacSetupPostPhase;
                    if (tac != null)
                    {
                        start = Environment.TickCount;
                        tac.Install(_siteServices, tacItemDescriptor.InitData); 
                        end = Environment.TickCount;
                    }
                }
                if (start != 0)
                    NetTrace.Write(string.Format("[TafMaster] {0} : '{1}' - {2} ms [{3}]\n", phase.ToString(), tacItemDescriptor.Item.GetType().ToString(), end-start ,end));
            }
        }

		/// <summary>
		/// Two passes per phase: every AppRoot item, then every SysItem item. A TafLoginException
		/// from an AppRoot item sets -1 but the other AppRoot items still run; any other exception,
		/// or one from a SysItem item, leaves this method.
		/// </summary>
		private int InstallItems(SetupPhase phase, Object[] keys)
		{
			int result = 0;
			NetTrace.Write(string.Format("[TafMaster] .... {0} .... [{1}]\n", phase.ToString(), System.Environment.TickCount));
			foreach (object key in keys)
			{
				// AppRoot items
				if (_tacItems.Contains(key) && ((TacItemDescriptor)_tacItems[key]).Type == TacItemDescriptor.ItemType.AppRoot)
				{
					try
					{
						InstallItem(phase, key);
					}
					catch (TafLoginException)
					{
						// just log that login failed...
						result = -1;
						NetTrace.Write(string.Format("[TafMaster] {0} login error detected (in AppRoot) [{1}]\n", phase.ToString(), System.Environment.TickCount));
					}
				}
			}
			// Example: one AppRoot item throwing TafLoginException and one SysItem item give -1,
			// and the SysItem item is not installed in this phase.
			if (result >= 0)
			{
				foreach (object key in keys)
				{
					// system items
					if (_tacItems.Contains(key) && ((TacItemDescriptor)_tacItems[key]).Type == TacItemDescriptor.ItemType.SysItem)
					{
						InstallItem(phase, key);
					}
				}
			}
			NetTrace.Write(string.Format("[TafMaster] {0} done [{1}]\n", phase.ToString(), System.Environment.TickCount));
			return result;
		}

		/// <summary>
		/// Deactivate an item.
		/// </summary>
		/// <param name="item"></param>
		public void DeactivateItem(ref Object item)
		{
			try
			{
				ITacActivation tac = item as ITacActivation;
				if (tac != null)
				{
					try
					{
						// Like ActivateItem but without focus; a throwing Deactivate skips the
						// notification with false.
						tac.Deactivate();
						NotifyObjects(item, false);
					}
					catch (Exception x)
					{
						ExceptionHelp.TraceUnhandledSystemExceptions(this, "DeactivateItem", x);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "DeactivateItem", ex);
			}
		}

		/// <summary>
		/// Send notify to the object. If the object is a Tac user control (paged dlg) then the 
		/// notify is forwarded to its first child control.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="value"></param>
		private void NotifyObjects(Object item, bool value)
		{
			try
			{
				// Only the item or its first child is tried; other children and deeper descendants
				// are never notified.
				ITpsNotify notify = item as ITpsNotify;
				if (notify == null)  // The object itself doesn't implement ITpsNotify
				{
					Control ctrl = item as Control;
					if ((ctrl != null) && (ctrl.Controls.Count > 0))
					{
						notify = ctrl.Controls[0] as ITpsNotify;  // Try its first child control
					}
				}
				// Send notify to the control
				if(notify != null)
					notify.Notify(value);
			}
			catch (Exception x)
			{
				ExceptionHelp.GenerateException(this, "NotifyObjects", x);
			}
		}

		/// <summary>
		/// RemoveItem(), overloaded method, the active item is also returned
		/// </summary>
		/// <param name="containerContext"></param>
		/// <param name="activeItem"></param>
		/// <returns></returns>
		public TacContext RemoveItem(ref TacContainerContext containerContext, 
			out Control activeItem)
		{
			activeItem = null; 
			try
			{
				// An unknown context gives null here without an exception, so null is returned and
				// activeItem stays null.
				TacItemDescriptor descriptor = (TacItemDescriptor)_tacItems[containerContext];
				if (descriptor != null)
				{
					// By the time this returns, RemoveItem(object) has already hidden and disposed
					// this control, unless that step failed.
					activeItem = descriptor.Item as Control;
					return RemoveItem(descriptor.Item);
				}
			}
			catch (Exception x)
			{
				ExceptionHelp.GenerateException(this, "RemoveItem", x);
			}
			return null;
		}

		/// <summary>
		/// RemoveItem(), removes the item, called by TafSite object.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public TacContext RemoveItem(object item)
		{
			if (item==null)
			{
				return null;
			}
			TacContext context = null;
			try
			{
				try
				{
					// UninstallItem catches its own exceptions; this catch keeps anything that
					// still escapes from stopping disposal and unregistration.
					UninstallItem(item);
				}
				catch (Exception ex)
				{
					// Catch exceptions in Uninstall() and continue to Remove()
					ExceptionHelp.HandleException(this, "RemoveItem", ex);
				}

				// Unconditionally try to hide and dispose the control
				Control ctrl = null;
				try
				{
					ctrl = item as Control;
					if(ctrl != null)
					{
						try
						{
							// Hide and Dispose the control
							ctrl.Hide();
						}
						finally
						{
							// Dispose runs in finally so a throwing Hide still releases the
							// control.
							ctrl.Dispose();
						}
					}
				}
				catch (Exception ex)
				{
					ExceptionHelp.HandleException(this, "RemoveItem", ex);
				}

				ICollection keys = _tacItems.Keys;
				foreach (object key in keys)
				{
					TacItemDescriptor itemDescriptor = (TacItemDescriptor)_tacItems[key];
					if (itemDescriptor.Item == item)
					{
						context = itemDescriptor.Context;
						if (_unregisterItems)
						{
							// The break right after Remove ends the enumeration, which would
							// otherwise throw on the modified Hashtable.
							_tacItems.Remove(key);
						}
						break;
					}
				}
			}
			catch (Exception x)
			{
				ExceptionHelp.GenerateException(this, "RemoveItem", x);
			}

			return context;
		}

		#endregion
	}
}
