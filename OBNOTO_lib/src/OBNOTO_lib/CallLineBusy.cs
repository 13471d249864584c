/*
 * Keeps one shared busy flag and the number that set it, under one lock. The first SetBusyLine
 * wins, and later calls change nothing until ClearBusyLine is given that number or no owner is
 * stored.
 */
namespace OBNOTO_lib
{
    public static class CallLineBusy
    {
        static readonly object lockField = new object();
        static bool busyLine = false;
        static int numTelVTO = 0;
        public static void SetBusyLine(int fnumTelVTO)
        {
            lock (lockField)
            {
                if (busyLine)
                    return;
                numTelVTO = fnumTelVTO;
                busyLine = true;
            }
        }
        public static void ClearBusyLine(int fnumTelVTO)
        {
            lock (lockField)
            {
                if (numTelVTO == 0 || numTelVTO == fnumTelVTO)
                {
                    numTelVTO = 0;
                    busyLine = false;
                }
            }
        }
        public static bool IsBusyLine(int fnumTelVTO)
        {
            lock (lockField)
            {
                // Both the owner and the no-owner case read as free, so after SetBusyLine(0) the
                // line never shows busy.
                if (numTelVTO == 0 || numTelVTO == fnumTelVTO)
                    return false;
                return busyLine;
            }
        }
    }
}
