/*
 * Loops the TWe pattern: 0xA0 is 10100000, so tone, silence, tone, then 21 silent slots before the
 * loop repeats. Its test path plays the pattern once, even when muted.
 */
namespace AudioMixer.Sound
{
    public class SoundTWe : SoundsEffects
    {
        private static readonly byte[] MaskTwe = { 0xA0, 0x0, 0x0 };

        public SoundTWe()
        {
            volumeReduction = 1.0;
        }

        public void Play()
        {
            PrepareMask(MaskTwe);
            PlayLooping();
        }

        private void Test()
        {
            PrepareMask(MaskTwe);
            PlayTest();
        }

        public override void VolumeTest(int volume)
        {
            TestVolumeFunction(volume, Test);
        }
    }
}
