/*
 * Key click from a WAV resource at volumeReduction 0.5, so volume 100 maps to a level of 32767
 * instead of 65535.
 */
using AudioMixer.Sound.Functions;

namespace AudioMixer.Sound
{
    public class SoundKeyClick : WavFileLoader
    {

        public SoundKeyClick()
        {
            volumeReduction = 0.5;
            defaultResourceSoundName = @"Sounds\keyloud.wav";
        }

        public override void VolumeTest(int volume)
        {
            TestVolumeFunction(volume, PlayOnce);
        }
    }
}
