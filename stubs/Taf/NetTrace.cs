// Stand-in for the framework's trace library (DRAVEVIO.Robotics.Dcl, see README): writes to standard output.
using System;

namespace DRAVEVIO.Robotics.Dcl
{
    /// <summary>
    /// The framework's trace; every line goes to standard output.
    /// </summary>
    public static class NetTrace
    {
        /// <summary>
        /// Writes the text as it is.
        /// </summary>
        public static void Write(string text)
        {
            Console.Write(text);
        }

        /// <summary>
        /// Writes the formatted text.
        /// </summary>
        public static void Write(string format, params object[] args)
        {
            Console.Write(format, args);
        }
    }
}
