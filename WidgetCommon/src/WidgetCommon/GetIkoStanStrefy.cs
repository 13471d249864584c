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
            bool czyWygasIkoPosCzuw = false;
            if (bufStatus.termWygasStrCzu > 0)
                czyWygasIkoPosCzuw = bufStatus.termWygasStrCzu < Const.Tools.Ticks();


            if (formDefault)
            {
                if (czyWygasIkoPosCzuw) return PicUnknown;//żegna stany posercowe
            }

            switch (bufStatus.statStref)
            {
                default: return PicDisarm;
                case 4:
                case 8: return PicExitDelay;
                case 2: return PicEntryDelay;
                case 1: return Arm0;
                case 16: return Arm1;
                case 32: return Arm2;
                case 64: return Arm3;
            }
        }
    }
}
