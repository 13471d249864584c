/*
 * Sends raw sample buffers straight to an AudioOut opened at 16000 Hz, 16-bit mono, instead of
 * going through the SoundPlayer path. Volume reads and writes AudioOut.Volume directly, and the
 * volume test does nothing.
 */
using AudioMixer.Sound.Functions;
using Media;

namespace AudioMixer.Sound
{
    public class SoundIntercomVoice : SoundObject
    {
        private const int Rate = 16000;

        readonly AudioOut AudioOut;

        private int volume;

        internal SoundIntercomVoice()
        {
            const int bitsPerSample = 16;
            const int channels = 1; // single channel
            var aodevice = new AudioOutDevice(AudioFormatsConst.DeviceNo, "SoundIntercomVoice", channels);
            AudioOut = new AudioOut(aodevice, Rate, bitsPerSample, channels);
            AudioOut.Volume = 100;
        }

        public void Play(byte[] buff)
        {
            // The whole buffer is written, and Mute is not consulted.
            AudioOut.Write(buff, 0, buff.Length);

        }
        public override void VolumeTest(int volume)
        {
        }

        public override int Volume
        {
            get
            {
                return AudioOut.Volume;
            }
            set
            {
                AudioOut.Volume = value;
            }
        }
    }
}
