/*
 * Turns a 0–100 volume into a level scaled by volumeReduction and passes it to
 * NativeWaveMeth.waveOutSetVolume. The last value applied is kept in a static field that all
 * players share.
 */
using System;
using Media;

namespace AudioMixer.Sound.Functions
{
    public abstract class LogicFunctions : ResourceBuffor
    {
        internal double volumeReduction = 1.0;

        private static int temporaryVolume = -1;

        private const double MaxVolume = 1.0;

        private int SetVolume(bool isInterComSlider)
        {
            return SetVolume(Volume);
        }

        internal int SetVolume(int volume)
        {
            temporaryVolume = volume;

            var maxVolume = (ushort)(ushort.MaxValue * volumeReduction);

            var setVol = (int)((volume * maxVolume) / 100.0);
            // The same level goes in both 16-bit halves: volume 50 at reduction 1.0 gives 32767,
            // packed as 0x7FFF7FFF.
            var setVolValue = setVol + (setVol << 16);
            return NativeWaveMeth.waveOutSetVolume(IntPtr.Zero, setVolValue);
        }

        internal void SetVolume()
        {
            if (temporaryVolume != Volume)
            {
                SetVolume(false);
            }
        }
    }
}
