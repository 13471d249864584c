/*
 * Gong from a WAV resource. Test plays it once with completion signalled through SoundBroker, and
 * the volume test plays it once and then applies the test level.
 */
using AudioMixer.Sound.Functions;

namespace AudioMixer.Sound
{
    public class SoundGong : WavFileLoader
    {
        public SoundGong()
        {
            volumeReduction = 1.0;
            defaultResourceSoundName = @"Sounds\ding.wav";
        }

        public void Test()
        {
            PlayOnceAndWait();
        }

        public override void VolumeTest(int volume)
        {
            TestVolumeFunction(volume, PlayOnce);
        }
    }
}
