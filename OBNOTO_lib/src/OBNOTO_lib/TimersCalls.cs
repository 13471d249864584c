/*
 * Holds process-wide call time limits, defaulting to 30 for leave, 30 for ring and 120 for talk.
 * SetTimers overwrites ring and talk from the configuration entry and keeps the current values
 * when given null. The leave limit is never changed here.
 */
using XMLSchema;

namespace OBNOTO_lib
{
    public static class TimersCalls
    {
        private static int maxLeaveTime = 30;
        private static int maxRingTime = 30;
        private static int maxTalkTime = 120;

        public static int MaxLeaveTime
        {
            get { return maxLeaveTime; }
        }

        public static int MaxRingTime
        {
            get { return maxRingTime; }
        }

        public static int MaxTalkTime
        {
            get { return maxTalkTime; }
            set { maxTalkTime = value; }
        }

        public static void SetTimers(OBNOTO obnoto)
        {
            if (obnoto == null) return;
            maxRingTime = obnoto.maxRingTime;
            maxTalkTime = obnoto.maxTalkTime;
        }
    }
}
