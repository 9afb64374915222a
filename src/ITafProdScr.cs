using System;

namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime
{
	/// <summary>
	/// Interface specifying the ProductionScreen COM interface
	/// </summary>
	public interface ITafProdScr
    {
        /// <summary>
        /// Register prodscreen.
        /// </summary>
        /// <param name="prodScreen">The prodcreen (DRAVEVIO.Robotics.TPAppFwk.Native.IProdScreen)</param>
        void RegisterProdScr(object prodScreen);

        /// <summary>
        /// Activate any application that shall control the ProductionScreen
        /// </summary>
        /// <param name="assembly">The assembly name of the control application (e.g. "DRAVEVIO.Robotics.RoboJog)</param>
        /// <param name="type">The type representing the control (e.g. "DRAVEVIO.Robotics.RoboJog.Program_jog")</param>
        /// <returns>Success/Failure</returns>
        bool ActivateApplication(string assembly, string type);

        /// <summary>
        /// Register control using prodscreen.
        /// </summary>
        /// <param name="obj">Object (typically a string) identifying the control (may be NULL)</param>
        /// <param name="assemblyName">The assembly name of the control</param>
        /// <param name="controlType">The type representing the control</param>
        /// <param name="cookie">An object controlling the lifetime of the dock (out)</param>
        /// <returns>Success/Failure</returns>
        bool RegisterApp(object obj, string assemblyName, string controlType, out object cookie);

        /// <summary>
        /// Unregister control from prodscreen.
        /// </summary>
        /// <param name="cookie">Cookie returned when registering control.</param>
        /// <returns>Success/Failure</returns>
        bool UnregisterApp(object cookie);

        /// <summary>
        /// Check if control is current running.
        /// </summary>
        /// <param name="assembly">The assembly name of the control</param>
        /// <param name="type">The type representing the control</param>
        /// <returns>Success/Failure</returns>
        bool IsAppRunning(string assembly, string type);
	}
}
