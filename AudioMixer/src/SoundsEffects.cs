/*
 * Generates tone streams on demand for mask and PWM signals. It keeps the last mask so that an
 * unchanged pattern is not rebuilt or sent to the player again.
 */
using System.IO;
using AudioMixer.Sound.Functions;

namespace AudioMixer.Sound
{
    public abstract class SoundsEffects : PhysicPlayer
    {
        private MemoryStream lastMs;
        private byte[] lastmask;

        /// <summary>
        /// Compares contents, so equal masks held in different arrays count as the same, and two
        /// nulls are equal.
        /// </summary>
        private bool cmp(byte[] b1, byte[] b2)
        {
            if (b1 == null && b2 == null)
            {
                return true;
            }

            if (b1 == null)
            {
                return false;
            }

            if (b2 == null)
            {
                return false;
            }

            var arrLen = b1.Length;

            if (arrLen != b2.Length)
            {
                return false;
            }

            for (var i = 0; i < arrLen; i++)
            {
                if (b1[i] != b2[i])
                {
                    return false;
                }
            }
            return true;
        }

        protected void PrepareMask(byte[] mask)
        {
            // If the mask matches the last one, the player keeps its current stream.
            if ((lastMs == null) || (lastmask == null) || (!cmp(lastmask, mask)))
            {
                lastMs = new WaveGenerator().GetMaskWaveStream(mask);
                SetNewStream(lastMs);
                lastmask = mask;
            }
        }

        private void PlayPWM(int timeSig, int timePause)
        {
            SetNewStream(new WaveGenerator().GetPWMWaveStream(timeSig, timePause));
            // Cleared so the next mask request rebuilds its stream, even when the mask matches the
            // one used before the PWM.
            lastmask = null;
        }

        protected void PlayMaskLooping(byte[] buff)
        {
            PrepareMask(buff);
            PlayLooping();
        }

        public void PlayMaskOnce(byte[] buff)
        {
            PrepareMask(buff);
            // Returns at once; completion is reported through SoundBroker.
            PlayOnceAndWait();
        }

        protected void PlayPWMLooping(int timeSig, int timePause)
        {
            PlayPWM(timeSig, timePause);
            PlayLooping();
        }
    }
}
