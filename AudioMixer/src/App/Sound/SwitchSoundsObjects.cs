/*
 * Keeps a set of sound flags for each of 256 addresses, ORs them into one combined state, and on
 * each PoolState call plays the sound for the highest-priority flag when that state has changed.
 * Address 0 carries the intercom flag, which blocks alarm playback and single sounds while it is
 * set. Single sounds such as the gong and keypad tones stop all playback, mark the player as in
 * use and subscribe to the broker's once-finished event. That event clears the mark and resets
 * temporaryState, so the next poll plays the current state again. All of this state is static and
 * is written under objLock.
 */
using AudioMixer.Sound;
using AudioMixer.Sound.Functions;

namespace App.Sound
{
    public class SwitchSoundsObjects
    {
        private const int AudioIntercomAddr = 0;
        /// <summary>
        /// One flag mask per address, indexed 0 to 255. An address outside that range throws
        /// IndexOutOfRangeException in Set, Clear and ClearMaskAdr.
        /// </summary>
        private static readonly ulong[] tabSoundMask = new ulong[256];
        /// <summary>
        /// The OR of every slot in tabSoundMask, recomputed under objLock after each change to a
        /// slot.
        /// </summary>
        private static ulong actualyState;
        /// <summary>
        /// The combined state that PoolState last acted on. Clear copies actualyState here so the
        /// next poll sees no change, and the once-finished handler sets it to 0.
        /// </summary>
        private static ulong temporaryState;
        private static readonly object objLock = new object();
        /// <summary>
        /// True from the start of a single sound until its once-finished event fires. While it is
        /// set, single sounds and partition ending actions are refused.
        /// </summary>
        private static bool anySoundObjectInUse;

        #region funkcje prywatne

        #region funkcje pomocnicze
        private static bool TestState(MaskaSound fl)
        {
            return (actualyState & (ulong)fl) != 0;
        }
        private static bool TestThisMask(ulong mask, MaskaSound fl)
        {
            return (mask & (ulong)fl) != 0;
        }
        private bool TestTemporaty(MaskaSound fl)
        {
            return (temporaryState & (ulong)fl) != 0;
        }
        #endregion

        /// <summary>
        /// Called only inside objLock. Example: slot 0 holds FLS_Intercom and slot 5 holds FLS_TWE,
        /// so the result has both flags; a table of all zeros gives 0.
        /// </summary>
        private static ulong FindValue()
        {
            ulong tmpstate = 0;
            foreach (var mask in tabSoundMask)
            {
                tmpstate |= mask;
            }
            return tmpstate;
        }

        public static void Set(int adr, MaskaSound fl)
        {
            lock (objLock)
            {
                // Flags are ORed in, so setting a flag that is already set leaves the slot
                // unchanged.
                tabSoundMask[adr] |= (ulong)fl;
                actualyState = FindValue();
            }
        }
        /// <summary>
        /// Removes only the given flags and keeps any other flags in the same slot.
        /// </summary>
        private static void Clear(int adr, MaskaSound fl)
        {
            lock (objLock)
            {
                tabSoundMask[adr] &= ~(ulong)fl;
                actualyState = FindValue();
                temporaryState = actualyState;
            }
        }

        /// <summary>
        /// Drops every flag of one address at once, as used when a partition's state ends.
        /// </summary>
        private static void ClearMaskAdr(int adr)
        {
            lock (objLock)
            {
                tabSoundMask[adr] = 0;
                actualyState = FindValue();
            }
        }

        private static bool TestSoundIntercomIsPlaying()
        {
            return TestState(MaskaSound.FLS_Intercom) || anySoundObjectInUse;
        }

        private delegate void ExecuteFuncPlay();

        /// <summary>
        /// Returns false without playing when the intercom flag or another single sound holds
        /// playback. A null func only reserves playback, so the caller can start the sound itself,
        /// as SoundCA_Mask does.
        /// </summary>
        private static bool TestAndPlaySingleSound(ExecuteFuncPlay func)
        {
            if (TestSoundIntercomIsPlaying())
            {
                return false;
            }

            lock (objLock)
            {
                anySoundObjectInUse = true;
                SoundBroker.StopAll();
                // The handler unsubscribes itself when it fires, so each single sound adds one
                // subscription and removes it when the sound finishes.
                SoundBroker.FinishedPlayOnceSoundEvent += SoundBrokerOnFinishedPlayOnceSoundEvent;
            }
            if (func != null)
            {
                func();
            }
            return true;
        }

        /// <summary>
        /// Setting temporaryState to 0 makes the next PoolState see a change whenever any flag is
        /// set, so an alarm stopped by the single sound starts again.
        /// </summary>
        private static void SoundBrokerOnFinishedPlayOnceSoundEvent()
        {
            lock (objLock)
            {
                anySoundObjectInUse = false;
                temporaryState = 0;
                SoundBroker.FinishedPlayOnceSoundEvent -= SoundBrokerOnFinishedPlayOnceSoundEvent;
            }
        }

        #endregion
        public static void PlayGong()
        {
            TestAndPlaySingleSound(TeldeviaSound.Instance.SoundGong.PlayOnceAndWait);
        }

        /// <summary>
        /// Runs func only when neither the intercom nor a single sound holds playback; otherwise
        /// the call is dropped, not queued.
        /// </summary>
        private void ExecuteSoundAfterStatePartition(ExecuteFuncPlay func)
        {
            if (!TestSoundIntercomIsPlaying())
            {
                if (func != null)
                {
                    func();
                }
            }
        }

        public void StatePartitionFiniszed(int adr)
        {
            // Captured before ClearMaskAdr so the checks below see which flags were active before
            // this address was cleared.
            var state = actualyState;

            ClearMaskAdr(adr);
            // While another address still holds flags, nothing is stopped; an ending action is
            // chosen only when the last flags are gone.
            if (actualyState != 0)
            {
                return;
            }

            // The checks run in order and the first match wins. For example, a prior state with
            // both FLS_TWE and FLS_ALRMY only stops SoundTWe.
            var mask = MaskaSound.FLS_TWE;
            if (TestThisMask(state, mask))
            {
                ExecuteSoundAfterStatePartition(TeldeviaSound.Instance.SoundTWe.Stop);
                return;
            }

            mask = MaskaSound.FLS_TWY_More_10s | MaskaSound.FLS_TWY_Less_10s;
            if (TestThisMask(state, mask))
            {
                ExecuteSoundAfterStatePartition(TeldeviaSound.Instance.SoundTWy.PlayLongSignal);
                return;
            }

            mask = MaskaSound.FLS_TWY_More_10s;
            if (TestThisMask(state, mask))
            {
                ExecuteSoundAfterStatePartition(TeldeviaSound.Instance.SoundTWy.Stop);
                return;
            }

            mask = MaskaSound.FLS_ALRMY;
            if (TestThisMask(state, mask))
            {
                ExecuteSoundAfterStatePartition(TeldeviaSound.Instance.SoundAlarm.Stop);
                return;
            }

            mask = MaskaSound.FLS_ALRM_FIRE;
            if (TestThisMask(state, mask))
            {
                ExecuteSoundAfterStatePartition(TeldeviaSound.Instance.SoundFireAlarm.Stop);
            }
        }

        /// <summary>
        /// The mask bytes are passed to PlayMaskOnce only if playback could be reserved.
        /// </summary>
        public static void SoundCA_Mask(byte[] mask)
        {
            if (TestAndPlaySingleSound(null))
            {
                TeldeviaSound.Instance.SoundCA.PlayMaskOnce(mask);
            }
        }

        public static void OverflowedKeypadBuffer()
        {
            TestAndPlaySingleSound(TeldeviaSound.Instance.SoundCA.OverflowedKeypadBuffer);
        }

        public void KeyBeep()
        {
            TestAndPlaySingleSound(TeldeviaSound.Instance.SoundCA.KeyBeep);
        }

        public void InvalidKey()
        {
            TestAndPlaySingleSound(TeldeviaSound.Instance.SoundCA.InvalidKey);
        }

        public void CA_LostConnection()
        {
            TestAndPlaySingleSound(TeldeviaSound.Instance.SoundCA.CA_LostConnection);
        }

        public void CA_RestoredConnection()
        {
            TestAndPlaySingleSound(TeldeviaSound.Instance.SoundCA.CA_RestoredConnection);
        }

        /// <summary>
        /// Setting the flag first makes TestSoundIntercomIsPlaying true, so single sounds and
        /// partition ending actions are refused while the ring plays.
        /// </summary>
        public static void StartPlayIntercom(string soundPth)
        {
            Set(AudioIntercomAddr, MaskaSound.FLS_Intercom);
            SoundBroker.StopAll();
            TeldeviaSound.Instance.SoundIntercomRing.LoadFromFile(soundPth);
            TeldeviaSound.Instance.SoundIntercomRing.Play();
        }

        public static void StopPlayIntercom()
        {
            // Clear then copies the new state into temporaryState, so the next PoolState call sees
            // no change and starts nothing.
            MuteSouindIntercom();
            Clear(AudioIntercomAddr, MaskaSound.FLS_Intercom);
        }

        /// <summary>
        /// Stops the ring but keeps the intercom flag, so other sounds stay blocked until
        /// StopPlayIntercom.
        /// </summary>
        public static void MuteSouindIntercom()
        {
            TeldeviaSound.Instance.SoundIntercomRing.Stop();
        }

        /// <summary>
        /// Returns early while the intercom flag is set, without updating temporaryState, so a
        /// pending change is handled on a later call.
        /// </summary>
        public void PoolState()
        {
            if (actualyState == 0 || actualyState == temporaryState)
            {
                return;
            }
            if (TestState(MaskaSound.FLS_Intercom))
            {
                return;
            }

            // Only the highest-priority flag plays, in the order TWE, TWY under 10 s, TWY over 10
            // s, ALRMY, then the fire alarm.
            if (TestState(MaskaSound.FLS_TWE))
            {
                TeldeviaSound.Instance.SoundTWe.Play();
            }
            else if (TestState(MaskaSound.FLS_TWY_Less_10s))
            {
                TeldeviaSound.Instance.SoundTWy.PlayTWyLess10s();
            }
            else if (TestState(MaskaSound.FLS_TWY_More_10s))
            {
                TeldeviaSound.Instance.SoundTWy.PlayTWyMore10s();
            }
            else if (TestState(MaskaSound.FLS_ALRMY))
            {
                TeldeviaSound.Instance.SoundAlarm.Play();
            }
            else if (TestState(MaskaSound.FLS_ALRM_FIRE))
            {
                TeldeviaSound.Instance.SoundFireAlarm.Play();
            }
            else if (actualyState == 0)
            {
                if (TestTemporaty(MaskaSound.FLS_TWE))
                {
                    TeldeviaSound.Instance.SoundTWe.Stop();
                }
                else if (TestTemporaty(MaskaSound.FLS_TWY_More_10s))
                {
                    ExecuteSoundAfterStatePartition(TeldeviaSound.Instance.SoundTWy.PlayLongSignal);
                }
                else if (TestTemporaty(MaskaSound.FLS_TWY_Less_10s))
                {
                    TeldeviaSound.Instance.SoundTWy.Stop();
                }
                else if (TestTemporaty(MaskaSound.FLS_ALRMY))
                {
                    TeldeviaSound.Instance.SoundAlarm.Stop();
                }
                else if (TestTemporaty(MaskaSound.FLS_ALRM_FIRE))
                {
                    TeldeviaSound.Instance.SoundFireAlarm.Stop();
                }
            }
            // Remembers the state just handled, so later calls with no change do not restart the
            // same sound.
            temporaryState = actualyState;
        }
    }
}
