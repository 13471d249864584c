/*
 * Intercom ring from a named resource, looped until stopped. Its volume test plays it once and
 * then applies the test level.
 */
using AudioMixer.Sound.Functions;

namespace AudioMixer.Sound
{
    public class SoundIntercomRing : WavFileLoader
    {
        public SoundIntercomRing()
        {
            volumeReduction = 1.0;
            defaultResourceSoundName = @"#Sounds.bright";
        }

        public void Play()
        {
            PlayLooping();
        }

        public override void VolumeTest(int volume)
        {
            TestVolumeFunction(volume, PlayOnce);
        }
    }
}
