using System;
using System.IO;
using System.Linq;
using System.Threading;
using App.Sound;
using AudioMixer.Sound;
using AudioMixer.Sound.Functions;
using Common;
using Media;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tones and sounds of AudioMixer on the sound device's stand-in (stubs/alsa, loaded through the run
    /// settings: what is played lands raw in the file ALSA_SOUND_FILE names, 44.1 kHz 16-bit mono here).
    /// </summary>
    public class SoundTests
    {
        private static readonly string dir = Path.Combine(Path.GetTempPath(), "core-sound-" + Guid.NewGuid().ToString("N"));
        private static readonly SwitchSoundsObjects sounds = new SwitchSoundsObjects();

        static SoundTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("COREDLL_WAVE_FILE", Path.Combine(dir, "voice.wav"));
            WavFileLoader.ResourcesLoader = new FolderResourcesLoader(dir);
            TeldeviaSound.Instance.LoadFromFile();
        }

        [Fact]
        public void MaskAndPwmWavesMatchTheirHeadersAndBits()
        {
            var wav = new WaveGenerator().GetMaskWave(new byte[] { 0xA0, 0x01 });
            Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
            Assert.Equal(wav.Length - 44, BitConverter.ToInt32(wav, 40));
            var samples = Samples(wav.Skip(44).ToArray());
            int perBit = samples.Length / 16;
            for (int bit = 0; bit < 16; bit++)
            {
                bool set = bit == 0 || bit == 2 || bit == 15;
                Assert.Equal(set, samples.Skip(bit * perBit).Take(perBit).Any(s => s != 0));
            }

            var pwm = new WaveGenerator().GetPWMWave(1000, 3000);
            Assert.Equal(pwm.Length - 44, BitConverter.ToInt32(pwm, 40));
            var pwmSamples = Samples(pwm.Skip(44).ToArray());
            int tone = pwmSamples.Length / 4;
            Assert.True(pwmSamples.Take(tone).Any(s => s != 0));
            Assert.True(pwmSamples.Skip(tone + 1).All(s => s == 0));
        }

        [Fact]
        public void EachStatePlaysItsSoundUntilThePartitionFinishes()
        {
            TeldeviaSound.Instance.SoundAlarm.LoadFromFile(Wav("alarm.wav", 1000));
            TeldeviaSound.Instance.SoundFireAlarm.LoadFromFile(Wav("fire.wav", 2000));
            var cases = new[]
            {
                Tuple.Create(MaskaSound.FLS_TWE, Data(new WaveGenerator().GetMaskWave(new byte[] { 0xA0, 0x0, 0x0 }))),
                Tuple.Create(MaskaSound.FLS_TWY_Less_10s, Data(new WaveGenerator().GetMaskWave(new byte[] { 0xcc, 0xcc, 0xcc }))),
                Tuple.Create(MaskaSound.FLS_TWY_More_10s, Data(new WaveGenerator().GetPWMWave(1000, 3000))),
                Tuple.Create(MaskaSound.FLS_ALRMY, Data(File.ReadAllBytes(Path.Combine(dir, "alarm.wav")))),
                Tuple.Create(MaskaSound.FLS_ALRM_FIRE, Data(File.ReadAllBytes(Path.Combine(dir, "fire.wav")))),
            };
            foreach (var c in cases)
            {
                var played = Device(c.Item1.ToString());
                SwitchSoundsObjects.Set(3, c.Item1);
                sounds.PoolState();
                var start = WaitForBytes(played, 16384);
                Assert.True(c.Item2.Take(16384).SequenceEqual(start.Take(16384)), c.Item1 + " plays its sound");
                Device(c.Item1 + "-end");
                sounds.StatePartitionFiniszed(3);
                Assert.True(StopsGrowing(played), c.Item1 + " stops when the partition finishes");
            }
        }

        [Fact]
        public void RingPlaysItsFileAndRefusesOneShotsWhileOn()
        {
            var played = Device("ring");
            SwitchSoundsObjects.StartPlayIntercom(Wav("ring.wav", 3000));
            Assert.True(Samples(WaitForBytes(played, 16384)).All(s => s == 3000));

            var beepPlayed = Device("beep");
            Assert.False(OneShotFinishes(sounds.KeyBeep, 1000));
            Assert.False(File.Exists(beepPlayed));

            SwitchSoundsObjects.StopPlayIntercom();
            Assert.True(OneShotFinishes(sounds.KeyBeep, 5000));
            Assert.True(Samples(WaitForBytes(beepPlayed, 16384)).Any(s => s != 0));
        }

        [Fact]
        public void MissingRingFileFallsBackToTheEmbeddedSound()
        {
            var played = Device("embedded");
            Assert.True(TeldeviaSound.Instance.SoundIntercomRing.LoadFromFile(@"#Sounds.bright"));
            TeldeviaSound.Instance.SoundIntercomRing.Play();
            try
            {
                Assert.True(Samples(WaitForBytes(played, 16384)).All(s => s == 0));
            }
            finally
            {
                TeldeviaSound.Instance.SoundIntercomRing.Stop();
            }
        }

        [Fact]
        public void ExitDelayMaskPlaysAgainAfterThePwm()
        {
            var twy = TeldeviaSound.Instance.SoundTWy;
            var before = Device("twy-before");
            twy.PlayTWyLess10s();
            WaitForBytes(before, 4096);
            var pwm = Device("twy-pwm");
            twy.PlayTWyMore10s();
            WaitForBytes(pwm, 4096);
            var played = Device("twy-again");
            twy.PlayTWyLess10s();
            try
            {
                var mask = Data(new WaveGenerator().GetMaskWave(new byte[] { 0xcc, 0xcc, 0xcc }));
                Assert.True(mask.Take(16384).SequenceEqual(WaitForBytes(played, 16384).Take(16384)));
            }
            finally
            {
                twy.Stop();
            }
        }

        // After a volume test and a muted one-shot the next one plays, at its own volume: a wave
        // output opened then scales a sample of 10000 by 80 %.
        [Fact]
        public void OneShotAfterAVolumeTestAndAMutedOnePlaysAtItsVolume()
        {
            var ca = TeldeviaSound.Instance.SoundCA;
            Device("volume-test");
            ca.Volume = 80;
            ca.VolumeTest(30);
            ca.Stop();
            ca.Mute = true;
            sounds.InvalidKey();
            ca.Mute = false;
            Assert.True(OneShotFinishes(sounds.InvalidKey, 5000));

            var path = Path.Combine(dir, "volume.wav");
            Environment.SetEnvironmentVariable("COREDLL_WAVE_FILE", path);
            var output = new AudioOut(new AudioOutDevice(0, "volume", 1), 16000, 16, 1);
            output.Write(BitConverter.GetBytes((short)10000), 0, 2);
            output.Close();
            Assert.Equal(8000, BitConverter.ToInt16(File.ReadAllBytes(path), 44));
        }

        // A playing device writes every 50 ms.
        private static bool StopsGrowing(string path)
        {
            long size = -1;
            for (int still = 0, i = 0; i < 40; i++, Thread.Sleep(100))
            {
                long now = new FileInfo(path).Length;
                still = now == size ? still + 1 : 0;
                size = now;
                if (still == 5)
                {
                    return true;
                }
            }
            return false;
        }

        [Fact]
        public void VoiceGoesToTheWaveOutputAs16kHzPcm()
        {
            var pcm = new byte[3200];
            for (int i = 0; i < pcm.Length; i += 2)
            {
                BitConverter.GetBytes((short)(i - 1600)).CopyTo(pcm, i);
            }
            TeldeviaSound.Instance.SoundIntercomVoice.Play(pcm);
            var wav = File.ReadAllBytes(Path.Combine(dir, "voice.wav"));
            Assert.Equal(16000, BitConverter.ToInt32(wav, 24));
            Assert.Equal(pcm.Length, BitConverter.ToInt32(wav, 40));
            Assert.Equal(pcm, wav.Skip(44).ToArray());
        }

        private static bool OneShotFinishes(Action play, int ms)
        {
            var finished = new ManualResetEvent(false);
            SoundBroker.BroadCastDelegate done = () => finished.Set();
            SoundBroker.FinishedPlayOnceSoundEvent += done;
            try
            {
                play();
                return finished.WaitOne(ms);
            }
            finally
            {
                SoundBroker.FinishedPlayOnceSoundEvent -= done;
            }
        }

        // The file the next sound the device opens is written into.
        private static string Device(string name)
        {
            var path = Path.Combine(dir, name + ".raw");
            Environment.SetEnvironmentVariable("ALSA_SOUND_FILE", path);
            return path;
        }

        private static byte[] WaitForBytes(string path, int count)
        {
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(path) && new FileInfo(path).Length >= count)
                {
                    return File.ReadAllBytes(path);
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException(path + " got no " + count + " bytes");
        }

        // 1.5 s of one constant sample, 44.1 kHz 16-bit mono.
        private static string Wav(string name, short value)
        {
            var path = Path.Combine(dir, name);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                int n = 66150;
                w.Write(0x46464952); w.Write(36 + 2 * n); w.Write(0x45564157); w.Write(0x20746d66);
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(44100); w.Write(88200);
                w.Write((short)2); w.Write((short)16); w.Write(0x61746164); w.Write(2 * n);
                for (int i = 0; i < n; i++)
                {
                    w.Write(value);
                }
            }
            return path;
        }

        private static byte[] Data(byte[] wav)
        {
            return wav.Skip(44).ToArray();
        }

        private static short[] Samples(byte[] pcm)
        {
            var s = new short[pcm.Length / 2];
            Buffer.BlockCopy(pcm, 0, s, 0, s.Length * 2);
            return s;
        }
    }
}
