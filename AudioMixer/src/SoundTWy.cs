/*
 * TWy signals: a looped 1000 ms tone with a 3000 ms pause, a looped 0xcc pattern of two tone slots
 * and two silent slots, and a single unbroken tone played once.
 */
namespace AudioMixer.Sound
{
    public class SoundTWy : SoundsEffects
    {
        private static readonly byte[] MaskTwyLess10 = { 0xcc, 0xcc, 0xcc };

        public SoundTWy()
        {
            volumeReduction = 1.0;
        }

        public void PlayTWyMore10s()
        {
            PlayPWMLooping(1000, 3000);
        }

        public void PlayTWyLess10s()
        {
            PlayMaskLooping(MaskTwyLess10);
        }

        public void PlayLongSignal()
        {
            PlayMaskOnce(new byte[] { 0xff, 0xff, 0xff });
        }

        private void Test()
        {
            // The mask is prepared here because PlayTest does not load one itself.
            PrepareMask(MaskTwyLess10);
            PlayTest();
        }

        public override void VolumeTest(int volume)
        {
            TestVolumeFunction(volume, Test);
        }
    }
}
