using System.IO;
using System.Media;
using System.Threading;

namespace AudioMixer.Sound.Functions
{
    public abstract class PhysicPlayer : LogicFunctions
    {
        private SoundPlayer SoundPlayer;
        private bool streamRead;

        internal PhysicPlayer()
        {
            NewWaveStreamEvent += ms =>
            {
                streamRead = false;

                if (SoundPlayer == null)
                {
                    SoundPlayer = new SoundPlayer(ms);
                    SetStreamReadFlag(ResourceBufforLoaded);
                    SoundBroker.StopAllEvent += Stop;
                    SoundPlayer.StreamChanged += (sender, args) =>
                    {
                        SetStreamReadFlag(ResourceBufforLoaded);
                    };
                    return;
                }

                SoundPlayer.Stream = ms;
            };
        }

        private void SetStreamReadFlag(bool fl)
        {
            streamRead = SoundPlayer.IsLoadCompleted;
            streamRead = fl;
        }

        /// <summary>
        /// Mono's SoundPlayer plays on in its own thread until stopped, and a second play of the same
        /// player runs beside the first on one ALSA device. As PlaySound on the device, a new play ends
        /// the one before: the player stops and a new one takes the same stream from its start.
        /// </summary>
        private void NewPlayer()
        {
            var ms = SoundPlayer.Stream;
            SoundPlayer.Stop();
            ms.Position = 0;
            SoundPlayer = new SoundPlayer(ms);
        }

        private bool IsPlayerReady()
        {
            if (Mute || !ResourceBufforLoaded)
            {
                return false;
            }
            SetVolume();
            return true;
        }

        protected void PlayLooping()
        {
            if (IsPlayerReady())
            {
                NewPlayer();
                SoundPlayer.PlayLooping();
            }
        }

        public void PlayOnceAndWait()
        {
            if (!IsPlayerReady())
            {
                return;
            }

            new Thread(() =>
            {
                try
                {
                    NewPlayer();
                    SoundPlayer.PlaySync();
                    SoundBroker.FinishedPlayOnceSound();
                }
                catch
                { }

            }).Start();
           
        }

        protected void PlayTest()
        {
            NewPlayer();
            SoundPlayer.Play();
        }

        internal void PlayOnce()
        {
            if (IsPlayerReady())
            {
                NewPlayer();
                SoundPlayer.Play();
            }
        }

        public void Stop()
        {
            if (SoundPlayer != null)
            {
                SoundPlayer.Stop();
            }
        }

        protected delegate void TestVolumeDelegate();

        protected void TestVolumeFunction(int testVolume, TestVolumeDelegate func)
        {
            if (func != null)
            {
                SetVolume(testVolume);
                func();
            }
        }
    }
}
