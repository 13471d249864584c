/*
 * Volume test with a continuous tone: an all-ones mask plays in a loop until stopped, and then the
 * test level is applied.
 */
namespace AudioMixer.Sound
{
    public class SoundPowerTest : SoundsEffects
    {
        public SoundPowerTest()
        {
            volumeReduction = 1.0;
        }

        private void Test()
        {
            var mask = new byte[] { 0xFF, 0xFF, 0xFF };
            PlayMaskLooping(mask);
        }

        public override void VolumeTest(int volume)
        {
            TestVolumeFunction(volume, Test);
        }
    }
}
