/*
 * Plays the current wave stream through one SoundPlayer on a background thread, one play at a time
 * per object. The player is built from the first stream that NewWaveStreamEvent delivers, and that
 * first stream also subscribes Stop to SoundBroker.StopAllEvent. Later streams only replace the
 * player's Stream.
 */
using System.IO;
using System.Media;
using System.Threading;

namespace AudioMixer.Sound.Functions
{
    public abstract class PhysicPlayer : LogicFunctions
    {
        private SoundPlayer SoundPlayer;
        private bool streamRead;
        private Thread playThread;
        /// <summary>
        /// Written by callers of Stop and StartPlay and read by the play thread's loop test, hence
        /// volatile.
        /// </summary>
        private volatile bool looping;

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

        /// <summary>
        /// Mono's SoundPlayer plays each Play/PlayLooping in a thread of its own, and a new play of the
        /// same player runs beside the one before on one ALSA device. As PlaySound on the device, a new
        /// play ends the one before: here the sound plays in one thread, started when the previous ended.
        /// </summary>
        private void StartPlay(bool loop, SoundBroker.BroadCastDelegate finished)
        {
            // Stop joins the previous thread, so the old play has ended before the new one starts.
            Stop();
            looping = loop;
            playThread = new Thread(() =>
            {
                // An exception, such as one from a player that was never created, ends the thread
                // and skips finished.
                try
                {
                    do
                    {
                        // PlaySync blocks until the sound ends or SoundPlayer.Stop is called;
                        // because Stop clears looping first, the loop exits after that return.
                        SoundPlayer.PlaySync();
                    } while (looping);
                    if (finished != null)
                    {
                        // Runs on the play thread, and also runs when Stop cut the play short.
                        finished();
                    }
                }
                catch
                { }
            });
            playThread.IsBackground = true;
            playThread.Start();
        }

        protected void PlayLooping()
        {
            if (IsPlayerReady())
            {
                StartPlay(true, null);
            }
        }

        public void PlayOnceAndWait()
        {
            if (!IsPlayerReady())
            {
                // Listeners still get the completion signal when nothing will play, so a waiter is
                // not left pending.
                SoundBroker.FinishedPlayOnceSound();
                return;
            }

            StartPlay(false, SoundBroker.FinishedPlayOnceSound);
        }

        protected void PlayTest()
        {
            // Skips IsPlayerReady, so it plays while muted and does not reapply Volume.
            StartPlay(false, null);
        }

        internal void PlayOnce()
        {
            if (IsPlayerReady())
            {
                StartPlay(false, null);
            }
        }

        public void Stop()
        {
            if (SoundPlayer != null)
            {
                looping = false;
                SoundPlayer.Stop();
                // Joining the play thread from itself would never return, so that case is skipped.
                if (playThread != null && playThread != Thread.CurrentThread)
                {
                    playThread.Join();
                }
            }
        }

        protected delegate void TestVolumeDelegate();

        protected void TestVolumeFunction(int testVolume, TestVolumeDelegate func)
        {
            if (func != null)
            {
                // Playback starts first, and then the test level overrides the level IsPlayerReady
                // applied. The static last value now holds the test level, so a later normal play
                // restores Volume if the two differ.
                func();
                SetVolume(testVolume);
            }
        }
    }
}
