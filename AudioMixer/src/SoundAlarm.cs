/*
 * Alarm sound from a WAV resource, played in a loop until stopped. Its volume test plays it once
 * and then applies the test volume, with volumeReduction 5.0.
 */
using AudioMixer.Sound.Functions;

namespace AudioMixer.Sound
{
    public class SoundAlarm : WavFileLoader
    {
        public SoundAlarm()
        {
            volumeReduction = 5.0;
            defaultResourceSoundName = @"Sounds\alarm.wav";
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
