/*
 * Keypad and CA signal sounds. Each is a 3-byte mask of 24 slots of 2016 samples, played once with
 * completion reported through SoundBroker.
 */
using AudioMixer.Sound.Functions;

namespace AudioMixer.Sound
{
    public class SoundCA : SoundsEffects
    {
        public void OverflowedKeypadBuffer()
        {
            var mask = new byte[] { 0x3F, 0x3F, 0x00 };
            PlayMaskOnce(mask);
        }

        public void KeyBeep()
        {
            // 0xC0 sounds the first two slots, 4032 samples or about 91 ms, followed by 22 silent
            // slots.
            var mask = new byte[] { 0xC0, 0x00, 0x00 };
            PlayMaskOnce(mask);
        }

        public void InvalidKey()
        {
            var mask = new byte[] { 0x3F, 0x3F, 0x00 };
            PlayMaskOnce(mask);
        }

        public void CA_LostConnection()
        {
            // 0x33 is 00110011, so each byte gives two silent slots then two tone slots, twice
            // over.
            var mask = new byte[] { 0x33, 0x33, 0x33 };
            PlayMaskOnce(mask);
        }

        public void CA_RestoredConnection()
        {
            var mask = new byte[] { 0x33, 0x33, 0x1F };
            PlayMaskOnce(mask);
        }

        public void FunctionOK()
        {
            var mask = new byte[] { 0xCC, 0xCC, 0xFC };
            PlayMaskOnce(mask);
        }

        private void Test()
        {
            // With all bits set, one unbroken tone runs over the whole buffer.
            var mask = new byte[] { 0xFF, 0xFF, 0xFF };
            PlayMaskOnce(mask);
        }

        public override void VolumeTest(int volume)
        {
            TestVolumeFunction(volume, Test);
        }
    }
}
