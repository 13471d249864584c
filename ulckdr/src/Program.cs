/*
 * Hides the pointer, then passes two non-empty arguments to CmdUnLock and starts the unlock; any
 * missing or empty argument ends the program with no unlock.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using OBNOTO_lib.VT_Mngr.cmd2VTO;

namespace ulckdr
{
    static class Program
    {
        [DllImport("coredll.dll")]
        private static extern IntPtr SetCursor(IntPtr hCursor);

        static void Main(string[] args)
        {
            // A null handle clears the native pointer image before Windows Forms also hides it.
            SetCursor(IntPtr.Zero);
            Cursor.Hide();
            if (args.Length < 2)
            {
                return;
            }
            if (string.IsNullOrEmpty(args[0]) || string.IsNullOrEmpty(args[1]))
            {
                return;
            }
            CmdUnLock unLockTask = new CmdUnLock();
            unLockTask.Init(args[0], args[1]);
            unLockTask.StarUnLock();
        }
    }
}
