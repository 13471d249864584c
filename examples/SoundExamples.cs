using System;
using System.Globalization;
using System.IO;
using System.Threading;
using App.Sound;
using AudioMixer.Sound;
using AudioMixer.Sound.Functions;
using Common;

namespace Examples
{
    /// <summary>
    /// sound COMMAND ...: dźwięki panelu (AudioMixer, Media) na zastępniku urządzenia dźwięku (stubs/alsa, coredll).
    /// </summary>
    static class SoundExamples
    {
        public static int Sound(string[] a)
        {
            if (a.Length < 2)
            {
                Console.WriteLine("usage: sound gong|beep|invalid|lost|restored | mask HEX... | ring FILE SECONDS | state twe|twy10|twy|alarm|fire SECONDS | voice FILE.raw");
                return 2;
            }
            WavFileLoader.ResourcesLoader = new FolderResourcesLoader(AppDomain.CurrentDomain.BaseDirectory);
            TeldeviaSound.Instance.LoadFromFile();
            var sounds = new SwitchSoundsObjects();
            switch (a[1])
            {
                case "gong": OneShot("gong", SwitchSoundsObjects.PlayGong); return 0;
                case "beep": OneShot("KeyBeep", sounds.KeyBeep); return 0;
                case "invalid": OneShot("InvalidKey", sounds.InvalidKey); return 0;
                case "lost": OneShot("CA_LostConnection", sounds.CA_LostConnection); return 0;
                case "restored": OneShot("CA_RestoredConnection", sounds.CA_RestoredConnection); return 0;
                case "mask":
                    var mask = new byte[a.Length - 2];
                    for (int i = 0; i < mask.Length; i++)
                        mask[i] = byte.Parse(a[i + 2], NumberStyles.HexNumber);
                    OneShot("SoundCA_Mask " + BitConverter.ToString(mask), () => SwitchSoundsObjects.SoundCA_Mask(mask));
                    return 0;
                case "ring":
                    Console.WriteLine("StartPlayIntercom({0})", a[2]);
                    SwitchSoundsObjects.StartPlayIntercom(Path.GetFullPath(a[2]));
                    var start = DateTime.Now;
                    OneShot("gong during the ring", SwitchSoundsObjects.PlayGong);
                    Wait(double.Parse(a[3], CultureInfo.InvariantCulture) - (DateTime.Now - start).TotalSeconds);
                    SwitchSoundsObjects.StopPlayIntercom();
                    Console.WriteLine("StopPlayIntercom()");
                    return 0;
                case "state":
                    MaskaSound fl;
                    string name;
                    switch (a[2])
                    {
                        case "twe": fl = MaskaSound.FLS_TWE; name = "FLS_TWE"; break;
                        case "twy10": fl = MaskaSound.FLS_TWY_Less_10s; name = "FLS_TWY_Less_10s"; break;
                        case "twy": fl = MaskaSound.FLS_TWY_More_10s; name = "FLS_TWY_More_10s"; break;
                        case "alarm": fl = MaskaSound.FLS_ALRMY; name = "FLS_ALRMY"; break;
                        case "fire": fl = MaskaSound.FLS_ALRM_FIRE; name = "FLS_ALRM_FIRE"; break;
                        default: Console.WriteLine("unknown state " + a[2]); return 2;
                    }
                    const int partition = 1;
                    Console.WriteLine("Set({0}, {1}), PoolState()", partition, name);
                    SwitchSoundsObjects.Set(partition, fl);
                    sounds.PoolState();
                    Wait(double.Parse(a[3], CultureInfo.InvariantCulture));
                    Console.WriteLine("StatePartitionFiniszed({0})", partition);
                    sounds.StatePartitionFiniszed(partition);
                    Wait(fl == MaskaSound.FLS_TWY_Less_10s || fl == MaskaSound.FLS_TWY_More_10s ? 2 : 0.3);
                    return 0;
                case "voice":
                    var pcm = File.ReadAllBytes(a[2]);
                    TeldeviaSound.Instance.SoundIntercomVoice.Play(pcm);
                    Console.WriteLine("SoundIntercomVoice.Play: {0} bytes of 16 kHz PCM", pcm.Length);
                    return 0;
            }
            Console.WriteLine("unknown sound command " + a[1]);
            return 2;
        }

        // Jednorazowy dźwięk: czeka na koniec odtwarzania (FinishedPlayOnceSound), bez niego odmówiony.
        private static void OneShot(string name, Action play)
        {
            var finished = new ManualResetEvent(false);
            SoundBroker.BroadCastDelegate done = () => finished.Set();
            SoundBroker.FinishedPlayOnceSoundEvent += done;
            play();
            bool played = finished.WaitOne(3000);
            SoundBroker.FinishedPlayOnceSoundEvent -= done;
            Console.WriteLine(played ? "{0}: played" : "{0}: refused (a sound of the intercom is on)", name);
        }

        private static void Wait(double seconds)
        {
            if (seconds > 0)
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
        }
    }
}
