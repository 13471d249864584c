/*
 * Chooses a zone's state icon from its status word. Get(BufStatus, int) finds the word for a zone
 * number and hands it to Get(uint). Get(uint) first maps the arming and delay bits to a base icon.
 * Each set status bit then overrides it in a fixed order, so fire bits beat alarm bits, which beat
 * the block and verification bits.
 */
using Common;

namespace WidgetCommon
{
    class GetIkoStanStref
    {
        internal IImage pam_fire_alarm_20;
        internal IImage fire_alarm_20;
        internal IImage pam_alarm_20;
        internal IImage alarm_20;
        internal IImage obchod_wartownika_20;
        internal IImage blokada_czasowa_20;
        internal IImage armDisarmn;
        internal IImage arm0n;
        internal IImage armOUT_10;
        internal IImage armOUT_10n;
        internal IImage arm1n;
        internal IImage arm2n;
        internal IImage arm3n;
        internal IImage edit_20;
        internal IImage strefyZpamAlOstrzegowczego; 
        internal IImage armCancel;
        internal IImage entryDelay;
        internal IImage alPamWer;

        internal IImage Get(uint stan)
        {
            IImage NewIkona = armDisarmn;
            // Masking with SUMA_BITOW_STREFA_UZBROJONA keeps only the seven low bits, so alarm and
            // block bits cannot change which case matches.
            uint stanBit = stan & MEM_CYKL.SUMA_BITOW_STREFA_UZBROJONA;
            switch (stanBit)//stan poszczególnych stref
            {
                case MEM_CYKL.BIT_DISARM:
                    NewIkona = armDisarmn;
                    break;
                case MEM_CYKL.BIT_ARM_0:
                    NewIkona = arm0n;
                    break;
                case MEM_CYKL.BIT_CZAS_WYJ10:
                case MEM_CYKL.BIT_CZAS_WYJ10 | MEM_CYKL.BIT_ARM_2:
                case MEM_CYKL.BIT_CZAS_WYJ10 | MEM_CYKL.BIT_ARM_3:
                    NewIkona = armOUT_10;
                    break;
                case MEM_CYKL.BIT_CZAS_NA_WEJ:
                    NewIkona = entryDelay;
                    break;
                case MEM_CYKL.BIT_CZAS_WYJ:
                case MEM_CYKL.BIT_CZAS_WYJ | MEM_CYKL.BIT_ARM_2:
                case MEM_CYKL.BIT_CZAS_WYJ | MEM_CYKL.BIT_ARM_3:
                    NewIkona = armOUT_10n;
                    break;
                case MEM_CYKL.BIT_ARM_0 | MEM_CYKL.BIT_ARM_1:
                    NewIkona = arm1n;
                    break;
                case MEM_CYKL.BIT_ARM_0 | MEM_CYKL.BIT_ARM_2:
                    NewIkona = arm2n;
                    break;
                case MEM_CYKL.BIT_ARM_0 | MEM_CYKL.BIT_ARM_3:
                    NewIkona = arm3n;
                    break;
                // Combinations that are not listed land here: 0x03 (BIT_ARM_0 | BIT_CZAS_NA_WEJ)
                // shows entryDelay, while 0x10 alone keeps armDisarmn.
                default:
                    if ((stanBit & MEM_CYKL.BIT_CZAS_NA_WEJ) > 0) NewIkona = entryDelay;
                    break;
            }

            // Each later test that passes replaces the icon, so the order sets the priority. For
            // example, 0xA1 maps to arm2n above, and then bit 0x80 turns it into alarm_20.
            if (Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_PAM_AL_WERYFIK)) NewIkona = alPamWer;
            if (Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_BLOK_CZAS)) NewIkona = blokada_czasowa_20;
            if (Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_BLOK_OBCHOD_WARTOWNIKA)) NewIkona = obchod_wartownika_20;

            //ALARMY
            if (Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_PAM_AL)) NewIkona = pam_alarm_20;
            if (Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_AL)) NewIkona = alarm_20;

            //ostrzegawczy
            if (Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_AL) && Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_PAM_ALARMU_OSTRZEGAWCZEGO))
                NewIkona = strefyZpamAlOstrzegowczego;

            // Together with the test above, BIT_STREFY_PAM_ALARMU_OSTRZEGAWCZEGO shows
            // strefyZpamAlOstrzegowczego, except when BIT_STREFY_PAM_AL is set while BIT_STREFY_AL
            // is clear; then pam_alarm_20 stays.
            if (!Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_PAM_AL) && Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_PAM_ALARMU_OSTRZEGAWCZEGO))
                NewIkona = strefyZpamAlOstrzegowczego;
            
            
            //ALARMY POZAROWE
            if (Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_PAM_FIRE)) NewIkona = pam_fire_alarm_20;
            // The fire tests run last, so they outrank every other icon.
            if (Const.Tools.IsBit(stan, MEM_CYKL.BIT_STREFY_FIRE)) NewIkona = fire_alarm_20;


            return NewIkona;
        }

        /// <summary>
        /// Looks up the zone in adrStref and reads stanStref at the same index. A null buffer, null
        /// array or unknown zone gives armDisarmn.
        /// </summary>
        internal IImage Get(BufStatus bufStatus, int num)
        {
            if (bufStatus == null) return armDisarmn;
            if (bufStatus.adrStref == null) return armDisarmn;
            bool find = false;
            uint stan = 0;
            for (int i = 0; i < bufStatus.adrStref.Length; i++)
            {
                if (bufStatus.adrStref[i] == num)
                {
                    stan = bufStatus.stanStref[i];
                    find = true;
                    break;
                }
            }
            if (!find) return armDisarmn;
            return Get(stan);
        }
    }
}
