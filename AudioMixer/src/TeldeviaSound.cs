/*
 * Holds one shared instance, built by the static constructor, with one object per sound.
 * LoadFromFile loads the WAV-based sounds from their default resources.
 */
using AudioMixer.Sound.Functions;

namespace AudioMixer.Sound
{
    public sealed class TeldeviaSound
    {
        private static readonly TeldeviaSound instance;

        static TeldeviaSound()
        {
            // Creating the instance runs the field initializers, so SoundIntercomVoice opens its
            // audio device here.
            instance = new TeldeviaSound();
        }

        public readonly SoundGong SoundGong = new SoundGong();
        public readonly SoundTWe SoundTWe = new SoundTWe();
        public readonly SoundTWy SoundTWy = new SoundTWy();
        public readonly SoundKeyClick SoundKeyClick = new SoundKeyClick();
        public readonly SoundCA SoundCA = new SoundCA();
        public readonly SoundIntercomRing SoundIntercomRing = new SoundIntercomRing();
        public readonly SoundIntercomVoice SoundIntercomVoice = new SoundIntercomVoice();
        public readonly SoundAlarm SoundAlarm = new SoundAlarm();
        public readonly SoundFireAlarm SoundFireAlarm = new SoundFireAlarm();

        private TeldeviaSound()
        {
        }

        public static TeldeviaSound Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// WavFileLoader.ResourcesLoader must be set first. The mask-based sounds need no loading,
        /// as they build their streams when played.
        /// </summary>
        public void LoadFromFile()
        {
            SoundGong.LoadFromFile();
            SoundKeyClick.LoadFromFile();
            SoundFireAlarm.LoadFromFile();
            SoundIntercomRing.LoadFromFile();
            SoundAlarm.LoadFromFile();
            SoundFireAlarm.LoadFromFile();
        }
    }
}
