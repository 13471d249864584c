/*
 * Hooks a process-wide handler for unhandled exceptions before running the screen-saver form, so
 * failures inside the form's message loop reach that handler. It also defines static name and
 * description fields in a separate namespace.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime;

namespace System.Reflection
{
    public static class ProgramInfo
    {
        public static string Name = "Analog Clock";
        public static string Descryption = "Analog Clock Screen saver";
        public static bool parameter;
    }
}

namespace AnalogClock
{
    internal static class Program
    {
        [MTAThread]
        private static void Main()
        {
            AppDomain.CurrentDomain.UnhandledException +=
                CurrentDomainUnhandledException;

            Application.Run(new Form1());
        }

        private static void CurrentDomainUnhandledException(object sender,
                                                            UnhandledExceptionEventArgs e)
        {
            // When a debugger is attached, the handler breaks into it; otherwise it asks the
            // application to exit.
            if (Debugger.IsAttached)
                Debugger.Break();
            else
                Application.Exit();
        }
    }
}
