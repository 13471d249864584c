/*
 * Routes log lines to two delegate slots that the host can replace at any time. If a slot is
 * unassigned, its Add call does nothing.
 */
using System.Drawing;

namespace OBNOTO_lib
{
    public static class Log
    {
        public static LogVTO_Delegate LogVTO_Proc;
        public static LogOBNOTO_Delegate LogOBNOTO_Proc;
        public static void AddVTO(string ipVTO, int numTelVTO, string tx, Color color)
        {
            // The delegate is read into a local first, so it cannot become null between the check
            // and the call.
            var proc = LogVTO_Proc;
            if (proc != null) proc(ipVTO, numTelVTO, tx, color);
        }
        public static void AddOBNOTO(string tx, Color color)
        {
            var proc = LogOBNOTO_Proc;
            if (proc != null) proc(tx, color);
        }
        public static void AddOBNOTO(string hdrName, string tx, Color color)
        {
            AddOBNOTO(hdrName + ": " + tx, color);
        }
    }
}
