using System.Drawing;

namespace OBNOTO_lib
{
    public static class Log
    {
        public static LogVTO_Delegate LogVTO_Proc;
        public static LogOBNOTO_Delegate LogOBNOTO_Proc;
        public static void AddVTO(string ipVTO, int numTelVTO, string tx, Color color)
        {
        }
        public static void AddOBNOTO(string tx, Color color)
        {
        }
        public static void AddOBNOTO(string hdrName, string tx, Color color)
        {
        }
    }
}
