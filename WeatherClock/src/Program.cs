using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace WeatherClock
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
            if (Debugger.IsAttached)
                Debugger.Break();
            else
                Application.Exit();
        }
    }
}
