/*
 * Static hub that lets any code stop every subscribed player at once and lets waiters learn that a
 * one-shot sound has finished. Both raise methods do nothing when no handler is attached.
 */
namespace AudioMixer.Sound.Functions
{
    public static class SoundBroker
    {
        public delegate void BroadCastDelegate();

        internal static event BroadCastDelegate StopAllEvent;

        public static event BroadCastDelegate FinishedPlayOnceSoundEvent;

        public static void StopAll()
        {
            if (StopAllEvent != null)
            {
                StopAllEvent();
            }
        }

        public static void FinishedPlayOnceSound()
        {
            if (FinishedPlayOnceSoundEvent != null)
            {
                FinishedPlayOnceSoundEvent();
            }
        }
    }
}
