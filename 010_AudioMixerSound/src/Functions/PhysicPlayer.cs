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
                    SoundPlayer.Stream.Position = 0;
                    SoundPlayer.Play();
                    SoundBroker.FinishedPlayOnceSound();
                }
                catch
                { }

            }).Start();
           
        }

        protected void PlayTest()
        {
            SoundPlayer.Play();
        }

        internal void PlayOnce()
        {
            if (IsPlayerReady())
            {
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
