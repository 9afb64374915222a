using System.Windows.Forms;

using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;

namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime
{
    /// <summary>
    /// Interface specifying master that is responsible for the lifecyle of the application. 
    /// </summary>
    public interface ITafMaster
	{
        #region Master Methods

        /// <summary>
        /// Perform initialization
        /// </summary>
        /// <param name="site">Site reference providing information useful to the master.</param>
        /// <param name="internalSite">Internal information provided at creation.</param>
        /// <param name="componentManager">Reference to the currently active component manager.</param>
        void Initialize(ITafSite site, ITafInternalSite internalSite, ITafComponentManager componentManager);

        /// <summary>
        /// Create the application root item.
        /// </summary>
        /// <returns>Success/Failure</returns>
        bool CreateAppRootItem();

        /// <summary>
        /// Create the items that shall always exist (system items).
        /// </summary>
        /// <returns>Success/Failure</returns>
        bool CreateSystemItems();

        #endregion

        #region Launch Item Methods

        /// <summary>
		/// Create the item (open container context).
		/// </summary>
		/// <param name="launchInfo">Launch info containing the information necessary to launch item</param>
		/// <param name="containerContext">The container context that should be created (out)</param>
		/// <returns>Success/Failure</returns>
		bool CreateItem(ref TacLaunchInfo launchInfo, out TacContainerContext containerContext);

		/// <summary>
		/// Close container context containing item.
		/// </summary>
		/// <param name="containerContext">The container context to close</param>
		void CloseItem(ref TacContainerContext containerContext);

		/// <summary>
		/// Close active item.
		/// </summary>
		/// <returns>False if active item is a system item, otherwise result of closing of active view item.</returns>
		bool CloseActiveViewItem();

		/// <summary>
		/// Close all items.
		/// </summary>
		void CloseAllItems();
        /// <summary>
        /// Closes all items, simple. This function is introduced to speed up the
        /// application exit, and does only remove the exit item and destroy the 
        /// root item.
        /// </summary>
        void CloseAllItemsEx();
		#endregion

		#region Container Context Methods

		/// <summary>
		/// Activate item - aka activate container context
		/// </summary>
		/// <param name="item">The item to activate</param>
		void ActivateItem(ref object item);

		/// <summary>
		/// Deactivate item - aka deactivate container context
		/// </summary>
		/// <param name="item">The item to deactivate</param>
		void DeactivateItem(ref object item);

		/// <summary>
		/// Activate previous item.
		/// </summary>
		/// <returns>Success/Failure.</returns>
		bool ActivatePreviousItem();

		/// <summary>
		/// Get the container context known to the master for the active item.
		/// </summary>
		/// <returns>Container context for active item.</returns>
		TacContainerContext GetContainerContextForActiveItem(); 

        /// <summary>
        /// Get the context object for the active item based on item type
        /// </summary>
        /// <returns>Context object that contains specific information for the item type.</returns>
        TacContext GetContextObjectForActiveItem();

		/// <summary>
		/// Get the container context known to the master for the item.
		/// </summary>
		/// <returns>Container context for item.</returns>
		TacContainerContext GetContainerContextForItem(object item);

		/// <summary>
		/// Get active item
		/// </summary>
		/// <returns>Active item</returns>
		object GetActiveItem();

		#endregion

		#region Child Item Methods

		/// <summary>
		/// Add child item as a 'child' to some other item
		/// </summary>
		/// <param name="parentContainerContext">Parent container context</param>
		/// <param name="childItem">Child item</param>
		/// <returns>Success/Failure</returns>
		bool AddChildItem(ref TacContainerContext parentContainerContext, object childItem);

		/// <summary>
		/// Close child item.
		/// </summary>
		/// <param name="parentContainerContext">Parent container context</param>
		/// <param name="childItem">Child item</param>
		/// <returns>Success/Failure</returns>
		bool CloseChildItem(ref TacContainerContext parentContainerContext, object childItem);

		/// <summary>
		/// Add child item as a 'system child' to some other item. System child item should not be closable by the user.
		/// </summary>
		/// <param name="parentContainerContext">Parent container context</param>
		/// <param name="systemChildItem">System child item</param>
		/// <returns>Success/Failure</returns>
		bool AddSystemChildItem(ref TacContainerContext parentContainerContext, object systemChildItem);

		/// <summary>
		/// Close system child item.
		/// </summary>
		/// <param name="parentContainerContext">Parent container context</param>
		/// <param name="systemChildItem">System child item</param>
		/// <returns>Success/Failure</returns>
		bool CloseSystemChildItem(ref TacContainerContext parentContainerContext, object systemChildItem);

		/// <summary>
		/// Add system dialog item as a 'system child' to some other item. 
		/// A system dialog item defines some (dialog) view that the TAF core shall open at startup.
		/// System dialog item should not be closable by the user.
		/// </summary>
		/// <param name="parentContainerContext">Parent container context</param>
		/// <param name="systemDialog">System dialog item</param>
		/// <param name="status">Status for system dialog to use.</param>
		/// <returns>Success/Failure</returns>
		bool AddSystemDialog(ref TacContainerContext parentContainerContext, object systemDialog, out TacDialogStatus status);

		/// <summary>
		/// Close system dialog item.
		/// </summary>
		/// <param name="systemDialog">System dialog item</param>
		/// <param name="dialogResultObject">Result of closing the dialog</param>
		/// <returns>Success/Failure</returns>
		bool CloseSystemDialog(object systemDialog, out object dialogResultObject);

		#endregion

		/// <summary>
		/// Get taskbar button text of specified container context.
		/// </summary>
		/// <param name="parentContainerContext">container context</param>
		/// <returns>taskbar button text</returns>
		string GetTaskBarButtonText(ref TacContainerContext parentContainerContext);

		/// <summary>
		/// Set taskbar button text on specified container context.
		/// </summary>
		/// <param name="parentContainerContext">container context</param>
		/// <param name="text">the button text to set</param>
		/// <returns>Success/Failure</returns>
		bool SetTaskBarButtonText(ref TacContainerContext parentContainerContext, string text);

        /// <summary>
        /// Specifies if the active item shows a close-button or not.
        /// This is a rule specified by the TAF framework, but can still be wrong to do.
        /// This method gives the master a chance to disable that logic and assure correct behavior.
        /// </summary>
        /// <returns>True if the master implementation decides to keep the current rule, false if a close-button should not be visible</returns>
        bool AllowActiveCloseButton();

        #region Public Properties

        /// <summary>
        /// Get a boolean value indicating whether the close button should be visible or not.
        /// </summary>
        /// <returns>True if the active item is "closeable", false otherwise</returns>
        bool ShowCloseButton
        {
            // The getter is the only accessor, so callers can read close-button visibility here
            // but never set it through this property. Changes to what is shown go through
            // UpdateCloseButton instead. The doc comment above describes the value as whether the
            // active item is closeable. Since it is an interface member, each master decides how
            // it is derived. It may or may not agree with AllowActiveCloseButton, because the
            // contract does not tie the two together.
            get;
        }

        /// <summary>
        /// Update the visibility of an App Button linked to the active application, or a user
        /// application on the Taskbar.
        /// </summary>
        /// <param name="ctrl">button id</param>
        /// <param name="value">value</param>
        void UpdateCloseButton(object ctrl, bool value);

        /// <summary>
        /// Gets a boolean value indicating whether there is a System dialog open or not.
        /// </summary>
        bool IsSystemDialogOpen
        {
            // This is another read-only flag, so an implementation is free to compute it from its
            // own dialog bookkeeping rather than store it. The related members it sits beside are
            // AddSystemDialog, which reports a TacDialogStatus through an out parameter, and
            // CloseSystemDialog, which hands back a result object through an out parameter.
            // Nothing in the contract says whether both of those calls are required to keep this
            // flag accurate. A master that opens dialogs by other means would therefore need to
            // decide for itself what this property reports. Callers that need a dependable answer
            // should check how their particular master keeps track of open system dialogs, and
            // should not assume this flag follows every dialog the framework shows.
            get;
        }
		
        #endregion
	}
}
