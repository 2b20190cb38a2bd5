/*
 * Starts the application by running the main window on a single-threaded apartment thread.
 */
using System;
using System.Windows.Forms;

namespace mp4muxer
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
