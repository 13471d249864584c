/*
 * Runs Form1, built from the command-line arguments, as the message loop and disposes it
 * afterwards; exceptions escaping the loop are shown in a message box.
 */
using System;
using System.Windows.Forms;
using AssemblyInfo;
using PhotoFrame;

namespace PhotoFrame
{
    internal static class Program
    {
        [MTAThread]
        private static void Main(string[] args)
        {
            using (PhotoFrame.Form1 frm = new PhotoFrame.Form1(args))
            {
                try
                {
                    AppDomain.CurrentDomain.UnhandledException +=
                        CurrentDomainUnhandledException;
                    Application.Run(frm);
                }
                catch (Exception xc)
                {
                    // The placeholders reorder the arguments, so the text reads app name, full
                    // version, version date-time, then the exception message on a new line.
                    MessageBox.Show(String.Format("{2} {0} {1}\n{3}", AssemblyInfo.AssemblyAttributes.NUM_VERSION_FULL, AssemblyInfo.AssemblyAttributes.DATE_TIME_VERSION, AssemblyInfo.AssemblyAttributes.APP_NAME, xc.Message));
                }


            }
        }

        private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
              
            // With a debugger attached, execution stops here for inspection; otherwise Exit asks
            // the message loops to close.
            if (System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break();
            else
                Application.Exit();
        }
    }
}
