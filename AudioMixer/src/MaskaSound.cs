/*
 * Flag values that can be combined with bitwise OR. The named members set single bits from 1 << 2
 * up to 1 << 10, and OFF sets none.
 */
using System;

namespace AudioMixer.Sound
{
    [Flags]
    public enum MaskaSound : ulong
    {
        FLS_Intercom = 1 << 10,
        FLS_ALRM_FIRE = 1 << 9,
        FLS_BRAK_POLACZENIA_CA = 1 << 8,
        FLS_TWE = 1 << 7,
        FLS_TWY_More_10s = 1 << 6,
        FLS_TWY_Less_10s = 1 << 5,
        FLS_TWY_Finished = 1 << 6,
        FLS_ALRMY = 1 << 4,
        FLS_AWARIE = 1 << 3,
        FLS_GONG = 1 << 2,
        OFF = 0,
    }
}
