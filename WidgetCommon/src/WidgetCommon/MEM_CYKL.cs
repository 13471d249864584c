/*
 * Holds the bit masks for zone, input and output status words, plus a set of ushort constants from
 * CA_NAR0_4 onward. GetIkoStanStref and GetIkoStanStrefy test the zone bits, and GetIkoWyjscia
 * tests the output bits. The FILTR_ and SUMA_ values are unions of single bits, used to test
 * several states in one mask.
 */
namespace WidgetCommon
{
    public static class MEM_CYKL
    {
        /// <summary>
        /// Zero means no bit is set; GetIkoStanStref matches it only when all seven masked bits are
        /// clear.
        /// </summary>
        public const uint BIT_DISARM = 0x00;
        public const uint BIT_ARM_0 = 0x01;
        public const uint BIT_CZAS_NA_WEJ = 0x02;
        public const uint BIT_CZAS_WYJ = 0x04;
        public const uint BIT_CZAS_WYJ10 = 0x08;
        public const uint BIT_ARM_1 = 0x10;
        public const uint BIT_ARM_2 = 0x20;
        public const uint BIT_ARM_3 = 0x40;
        /// <summary>
        /// Bits from 0x80 upward lie outside SUMA_BITOW_STREFA_UZBROJONA, so GetIkoStanStref tests
        /// them separately after it picks the base icon.
        /// </summary>
        public const uint BIT_STREFY_AL = 0x80;
        public const uint BIT_STREFY_FIRE = 0x100;
        public const uint BIT_STREFY_PAM_AL = 0x200;
        public const uint BIT_STREFY_PAM_FIRE = 0x400;
        public const uint BIT_STREFY_PAM_AL_WERYFIK = 0x800;
        public const uint BIT_STREFY_BLOK_CZAS = 0x1000;
        public const uint BIT_STREFY_BLOK_OBCHOD_WARTOWNIKA = 0x2000;
        public const uint BIT_STREFY_PAM_ALARMU_OSTRZEGAWCZEGO = 0x4000;
        public const uint BIT_DISARM_EXTRA = 0x8000;
        /// <summary>
        /// 0x7F is the union of the seven bits from BIT_ARM_0 (0x01) to BIT_ARM_3 (0x40).
        /// </summary>
        public const uint SUMA_BITOW_STREFA_UZBROJONA = 0x7F;
        /// <summary>
        /// 0x4780 is 0x80 + 0x100 + 0x200 + 0x400 + 0x4000: BIT_STREFY_AL, BIT_STREFY_FIRE,
        /// BIT_STREFY_PAM_AL, BIT_STREFY_PAM_FIRE and BIT_STREFY_PAM_ALARMU_OSTRZEGAWCZEGO.
        /// </summary>
        public const uint SUMA_BITOW_ALARMOW = 0x4780;
        /// <summary>
        /// 32768 is 0x8000, the same bit as BIT_DISARM_EXTRA.
        /// </summary>
        public const uint FILTR_STREF_NIE_CZUWAJA = 32768;//obsolette
        /// <summary>
        /// 0x71 is BIT_ARM_0 | BIT_ARM_1 | BIT_ARM_2 | BIT_ARM_3 (0x01 + 0x10 + 0x20 + 0x40).
        /// </summary>
        public const uint FILTR_STREF_CZUWAJA = 0x71;
        /// <summary>
        /// 0x280 is BIT_STREFY_AL | BIT_STREFY_PAM_AL.
        /// </summary>
        public const uint FILTR_STREF_ALARMY = 0x280;
        public const uint FILTR_STREF_CZASEM_NA_WEJ = 0x02;
        /// <summary>
        /// 0xC is BIT_CZAS_WYJ | BIT_CZAS_WYJ10.
        /// </summary>
        public const uint FILTR_STREF_CZASEM_NA_WYJ = 0xC;
        /// <summary>
        /// 0x0D00 is BIT_STREFY_FIRE | BIT_STREFY_PAM_FIRE | BIT_STREFY_PAM_AL_WERYFIK (0x100 +
        /// 0x400 + 0x800).
        /// </summary>
        public const uint FILTR_STREF_Z_AL_POZ = 0x0D00;
        /// <summary>
        /// This filter and the two after it each repeat one zone bit: 0x2000, 0x1000 and 0x4000.
        /// </summary>
        public const uint FILTR_STREF_OBCHOD_WARTOWNIKA = 0x2000;
        public const uint FILTR_STREF_CZASOWA_BLOKADA = 0x1000;
        public const uint FILTR_STREF_Z_AL_OSTRZEGAWCZYM = 0x4000;


        //WEJ[i].bajtStan;
        public const uint BIT_WEJ_OK = 0x00000000;
        public const uint BIT_WEJ_NAR = 0x00000001;
        public const uint BIT_WEJ_SAB = 0x00000002;
        public const uint BIT_WEJ_AL = 0x00000004;
        public const uint BIT_WEJ_AL_SAB = 0x00000008;
        public const uint BIT_WEJ_PAM_AL = 0x00000010;
        public const uint BIT_WEJ_PAM_AL_SAB = 0x00000020;
        public const uint BIT_WEJ_BLOK = 0x00000040;
        public const uint BIT_WEJ_BLOK_TRWALE = 0x00000800;
        public const uint BIT_WEJ_AW_BRAK_NAR = 0x00001000;
        public const uint BIT_WEJ_AW_LONG_NAR = 0x00002000;
        public const uint BIT_WEJ_ZAMASKOWANE = 0x00004000;
        public const uint BIT_WEJ_PAM_ZAMASKOWANE = 0x00008000;
        public const uint BIT_WEJ_AL_POZAROWE = 0x00010000;
        public const uint BIT_WEJ_PAM_AL_POZAROWEGO = 0x00020000;
        public const uint BIT_WEJ_OK_EXTRA = 0x10000000;
        //WEJ[i].bajtStan filtry
        public const uint FILTR_NIE_NARUSZEN = 0x10000000;//Wejscia bez naruszeń, nie NIE_AKTYWNE)
        public const uint FILTR_NARUSZEN = 0x000000001;
        /// <summary>
        /// Union of BIT_WEJ_SAB, BIT_WEJ_AL_SAB and BIT_WEJ_PAM_AL_SAB.
        /// </summary>
        public const uint FILTR_SABOTAZ = 0x000000002 | 0x000000008 | 0x000000020;
        /// <summary>
        /// Union of BIT_WEJ_AL, BIT_WEJ_PAM_AL, BIT_WEJ_AL_POZAROWE and BIT_WEJ_PAM_AL_POZAROWEGO.
        /// </summary>
        public const uint FILTR_ALARMY = 0x000000004 | 0x000000010 | 0x00010000 | 0x00020000; //wg.1.0d from 2011.02.25
        /// <summary>
        /// Union of BIT_WEJ_BLOK and BIT_WEJ_BLOK_TRWALE.
        /// </summary>
        public const uint FILTR_BLOKADY = 0x000000040 | 0x00000800;
        /// <summary>
        /// Union of BIT_WEJ_AW_BRAK_NAR and BIT_WEJ_AW_LONG_NAR.
        /// </summary>
        public const uint FILTR_AWARIE = 0x00001000 | 0x00002000;//przemysł brak, dłudze naruszenie
        /// <summary>
        /// Union of BIT_WEJ_ZAMASKOWANE and BIT_WEJ_PAM_ZAMASKOWANE.
        /// </summary>
        public const uint FILTR_MASEK = 0x00004000 | 0x00008000;

        //WYJ[i].bajtStan;
        public const uint BIT_WYJ_AKT = 0x00000001;
        public const uint BIT_WYJ_NAKT_EXTRA = 0x00008000;

        public const uint PELNA_MASKA = 0xFFFFFFFF;

        /// <summary>
        /// From CA_NAR0_4 to STREF_PAM_AL_FIRE, the values rise in steps of 4, from 0 to 192.
        /// </summary>
        public const ushort CA_NAR0_4 = 0;
        public const ushort CA_NAR0_5 = 4;
        public const ushort CA_NAR1_4 = 8;
        public const ushort CA_NAR1_5 = 12;
        public const ushort CA_SAB0_4 = 16;
        public const ushort CA_SAB0_5 = 20;
        public const ushort CA_SAB1_4 = 24;
        public const ushort CA_SAB1_5 = 28;
        public const ushort CA_AL0_4 = 32;
        public const ushort CA_AL0_5 = 36;
        public const ushort CA_AL1_4 = 40;
        public const ushort CA_AL1_5 = 44;
        public const ushort CA_AL_SAB0_4 = 48;
        public const ushort CA_AL_SAB0_5 = 52;
        public const ushort CA_AL_SAB1_4 = 56;
        public const ushort CA_AL_SAB1_5 = 60;
        public const ushort CA_PAM_AL0_4 = 64;
        public const ushort CA_PAM_AL0_5 = 68;
        public const ushort CA_PAM_AL1_4 = 72;
        public const ushort CA_PAM_AL1_5 = 76;
        public const ushort CA_PAM_AL_SAB0_4 = 80;
        public const ushort CA_PAM_AL_SAB0_5 = 84;
        public const ushort CA_PAM_AL_SAB1_4 = 88;
        public const ushort CA_PAM_AL_SAB1_5 = 92;
        public const ushort CA_WE_BLOK0_4 = 96;
        public const ushort CA_WE_BLOK0_5 = 100;
        public const ushort CA_WE_BLOK1_4 = 104;
        public const ushort CA_WE_BLOK1_5 = 108;
        public const ushort CA_AW_WE_BRAK0_4 = 112;
        public const ushort CA_AW_WE_BRAK0_5 = 116;
        public const ushort CA_AW_WE_BRAK1_4 = 120;
        public const ushort CA_AW_WE_BRAK1_5 = 124;
        public const ushort CA_AW_WE_LONG0_4 = 128;
        public const ushort CA_AW_WE_LONG0_5 = 132;
        public const ushort CA_AW_WE_LONG1_4 = 136;
        public const ushort CA_AW_WE_LONG1_5 = 140;
        public const ushort STREF_CZUW = 144;
        public const ushort STREF_NA_WEJ = 148;
        public const ushort STREF_BLOK_CZAS = 152;
        public const ushort STREF_WYJ = 156;
        public const ushort STREF_BLOK_OBCHOD_WART = 160;
        public const ushort STREF_10S = 164;        //Blok zgloszenia w przegl. new
        public const ushort STREF_ARM_2 = 168;
        public const ushort STREF_AL = 172;
        public const ushort STREF_ARM_3 = 176;
        public const ushort STREF_AL_FIRE = 180;
        public const ushort STREF_PAM_AL = 184;
        public const ushort STREF_PAM_AL_WER = 188;
        public const ushort STREF_PAM_AL_FIRE = 192;
        public const ushort STREF_Z_AL_OSTRZEGAWCZYM = 1158;

        /// <summary>
        /// From here the values no longer step evenly; they run from 196 up to CA_StrFire_4 at
        /// 1154.
        /// </summary>
        public const ushort DATA_CZAS = 196;
        public const ushort BYTE_SERVIS_MODE = 202; //BIT 7 = Service mode ON
        /// <summary>
        /// 0x80 is the top bit of a byte, which matches the bit 7 note on BYTE_SERVIS_MODE.
        /// </summary>
        public const ushort BIT_SERVIS_MODE = 0x80; //Bit informar o serwisie
        public const ushort CA_WYJSCIA = 203;
        public const ushort CA_WE_BLOK_TRWALE = 699;
        public const ushort CA_OTHERS_WEJ_MASK = 729;
        public const ushort CA_OTHERS_WEJ_PAM_MASK = 745;
        public const ushort CA_NAR0_I256 = 761;
        public const ushort CA_NAR1_I256 = 769;
        public const ushort CA_SAB0_I256 = 777;
        public const ushort CA_SAB1_I256 = 785;
        public const ushort CA_AL0_I256 = 793;
        public const ushort CA_AL1_I256 = 801;
        public const ushort CA_AL_SAB0_I256 = 809;
        public const ushort CA_AL_SAB1_I256 = 817;
        public const ushort CA_PAM_AL0_I256 = 825;
        public const ushort CA_PAM_AL1_I256 = 833;
        public const ushort CA_PAM_AL_SAB0_I256 = 841;
        public const ushort CA_PAM_AL_SAB1_I256 = 849;
        public const ushort CA_WE_BLOK0_I256 = 857;
        public const ushort CA_WE_BLOK1_I256 = 865;
        public const ushort CA_AW_WE_BRAK0_I256 = 873;
        public const ushort CA_AW_WE_BRAK1_I256 = 881;
        public const ushort CA_AW_WE_LONG0_I256 = 889;
        public const ushort CA_AW_WE_LONG1_I256 = 897;
        public const ushort CA_WE_BLOK_TRWALE__I256 = 905;
        public const ushort CA_OTHERS_WEJ_MASK_I256 = 921;
        public const ushort CA_OTHERS_WEJ_PAM_MASK_I256 = 937;
        public const ushort CA_LP_I256 = 953;
        public const ushort CA_Awarie_6 = 969;
        public const ushort CA_PamAwarii_6 = 1014;
        public const ushort CA_Awarie_7 = 1059;
        public const ushort CA_PamAwarii_7 = 1106;
        public const ushort CA_StrFire_4 = 1154;
    }
}
