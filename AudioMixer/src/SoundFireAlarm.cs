/*
 * Fire alarm sound, loaded from the same default WAV resource as SoundAlarm but at volumeReduction
 * 1.0. It loops until stopped, and its volume test plays it once.
 */
using AudioMixer.Sound.Functions;

namespace AudioMixer.Sound
{
    public class SoundFireAlarm : WavFileLoader
    {
        public SoundFireAlarm()
        {
            volumeReduction = 1.0;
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
