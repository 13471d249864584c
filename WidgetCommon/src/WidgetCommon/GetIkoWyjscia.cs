/*
 * Turns an output's status word into an icon. GetOutputState classifies the bits, and Get(uint)
 * maps that class to one of four images. Get(BufStatus, int) first finds the output's word by its
 * number.
 */
using Common;

namespace WidgetCommon
{
    public class GetIkoWyjscia
    {
        public enum EnumOutputState { ON, RolShutterUp, RolShutterDown, OFF };

        public const ulong WYJ_ROLETA_GORA_ACT = 0x8000;//roleta góra++
        public const ulong WYJ_ROLETA_DOL_ACT = 0x4000;//roleta dol++

        public IImage OuputOn;
        public IImage OuputOff;
        public IImage RoletaUp;
        public IImage RoletaDown;

        /// <summary>
        /// Tests run in order and the first set bit wins. For example, 0xC001 has the 0x8000 bit,
        /// so it reports RolShutterUp even though bit 0x0001 is also set. A word with none of the
        /// tested bits is OFF.
        /// </summary>
        public static EnumOutputState GetOutputState(uint stan)
        {
            if ((stan & WYJ_ROLETA_GORA_ACT) > 0) { return EnumOutputState.RolShutterUp; }
            if ((stan & WYJ_ROLETA_DOL_ACT) > 0) { return EnumOutputState.RolShutterDown; }
            if ((stan & MEM_CYKL.BIT_WYJ_AKT) > 0) { return EnumOutputState.ON; }
            
            if ((stan & MEM_CYKL.BIT_WYJ_NAKT_EXTRA) > 0) { return EnumOutputState.ON; }//EXTRA
            return EnumOutputState.OFF;
        }

        public IImage Get(uint stan)
        {
            EnumOutputState st = GetOutputState(stan);
            switch (st)
            {
                case EnumOutputState.ON: return OuputOn;
                case EnumOutputState.RolShutterUp: return RoletaUp;
                case EnumOutputState.RolShutterDown: return RoletaDown;
                default: return OuputOff;
            }
        }

        /// <summary>
        /// adrWyjsc and stanWyjsc are read as parallel arrays. A null buffer, null array or unknown
        /// number yields OuputOff.
        /// </summary>
        public IImage Get(BufStatus bufStatus, int num)
        {
            if (bufStatus == null) return OuputOff;
            if (bufStatus.adrWyjsc == null) return OuputOff;
            bool find = false;
            uint stan = 0;
            for (int i = 0; i < bufStatus.adrWyjsc.Length; i++)
            {
                if (bufStatus.adrWyjsc[i] == num)
                {
                    stan = bufStatus.stanWyjsc[i];
                    find = true;
                    break;
                }
            }
            if (!find) return OuputOff;
            return Get(stan);
        }
    }
}
