// Stand-in for the pendant's system message box (see README): writes caption and text to standard output.
using System;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Told when the message box closes.
    /// </summary>
    public delegate void MessageBoxEventHandler(object sender, EventArgs e);

    /// <summary>
    /// The system message box.
    /// </summary>
    public static class GTPUMessageBox
    {
        public static void Show(Control parent, MessageBoxEventHandler handler, string text, string caption,
                                MessageBoxIcon icon, MessageBoxButtons buttons, bool modal, object[] resources)
        {
            Console.WriteLine("[GTPUMessageBox] {0}: {1}", caption, text);
        }
    }
}
