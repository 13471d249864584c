/*
 * Maps the summary zone state statStref to one icon, and returns PicUnknown for a null buffer.
 */
using Common;

namespace WidgetCommon
{
    class GetIkoStanStrefy
    {
        internal IImage PicDisarm;
        internal IImage Arm0;
        internal IImage Arm1;
        internal IImage Arm2;
        internal IImage Arm3;
        internal IImage PicExitDelay;
        internal IImage PicEntryDelay;
        internal IImage PicUnknown;
        internal IImage Get(BufStatus bufStatus, bool formDefault)
        {
            if (bufStatus == null) return PicUnknown;
            // A zero termWygasStrCzu disables the timeout. Otherwise, once Const.Tools.Ticks()
            // exceeds it and formDefault is true, PicUnknown replaces the state icon.
            bool czyWygasIkoPosCzuw = false;
            if (bufStatus.termWygasStrCzu > 0)
                czyWygasIkoPosCzuw = bufStatus.termWygasStrCzu < Const.Tools.Ticks();


            if (formDefault)
            {
                if (czyWygasIkoPosCzuw) return PicUnknown;//żegna stany posercowe
            }

            // Only exact single-bit values match, so zero or combined bits such as 0x21 fall
            // through to PicDisarm.
            switch (bufStatus.statStref)
            {
                default: return PicDisarm;
                case MEM_CYKL.BIT_CZAS_WYJ:
                case MEM_CYKL.BIT_CZAS_WYJ10: return PicExitDelay;
                case MEM_CYKL.BIT_CZAS_NA_WEJ: return PicEntryDelay;
                case MEM_CYKL.BIT_ARM_0: return Arm0;
                case MEM_CYKL.BIT_ARM_1: return Arm1;
                case MEM_CYKL.BIT_ARM_2: return Arm2;
                case MEM_CYKL.BIT_ARM_3: return Arm3;
            }
        }
    }
}
