// Stand-in for the framework's message reflector (DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime, see
// README): every message becomes one trace line; the close-button messages also reach the core.
using System;
using DRAVEVIO.Robotics.Dcl;

namespace DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime
{
    /// <summary>
    /// A message with its value and data.
    /// </summary>
    public class TafReflectionMessage
    {
        internal readonly string _message;
        internal readonly string _value;

        public TafReflectionMessage(string message, string value)
        {
            _message = message;
            _value = value;
        }

        /// <summary>
        /// The sender is not part of the trace line.
        /// </summary>
        public TafReflectionMessage(string message, string value, object sender) : this(message, value)
        {
        }

        public object Data { get; set; }
    }

    /// <summary>
    /// Sends messages to the framework; here each is traced.
    /// </summary>
    public static class TafReflector
    {
        /// <summary>
        /// Hands the close-button messages on to the core: true to activate, false to deactivate.
        /// </summary>
        public static event Action<bool> CloseButtonChanged;

        public static void SendTafReflectorMessage(TafReflectionMessage message)
        {
            NetTrace.Write("[TafReflector] {0} {1} {2}\n", message._message, message._value, message.Data);
        }

        public static void ActivateTafCloseButton()
        {
            NetTrace.Write("[TafReflector] CLOSEBUTTON ACTIVATE\n");
            if (CloseButtonChanged != null) CloseButtonChanged(true);
        }

        public static void DecactivateTafCloseButton()
        {
            NetTrace.Write("[TafReflector] CLOSEBUTTON DEACTIVATE\n");
            if (CloseButtonChanged != null) CloseButtonChanged(false);
        }
    }
}
