/*
 * Base for every sound: a mute flag, a volume and a per-sound volume test.
 */
namespace AudioMixer.Sound.Functions
{
    public abstract class SoundObject
    {
        public bool Mute { get; set; }

        public virtual int Volume { get; set; }

        public abstract void VolumeTest(int volume);
    }
}
