/*
 * Holds the loaded flag and hands a rewound memory stream to NewWaveStreamEvent subscribers,
 * setting the flag only when delivery succeeds.
 */
using System.IO;

namespace AudioMixer.Sound.Functions
{
    public abstract class ResourceBuffor : SoundObject
    {
        protected bool ResourceBufforLoaded { get; set; }

        public delegate void NewWaveStreamDelegate(MemoryStream ms);

        public event NewWaveStreamDelegate NewWaveStreamEvent;

        internal void SetNewStream(MemoryStream ms)
        {
            // Cleared first, so a null, empty or undelivered stream leaves the object marked not
            // loaded, and players refuse to play.
            ResourceBufforLoaded = false;

            if (ms == null || ms.Length <= 0 || NewWaveStreamEvent == null)
            {
                return;
            }

            try
            {
                ms.Seek(0, SeekOrigin.Begin);
                NewWaveStreamEvent(ms);
                ResourceBufforLoaded = true;
            }
            catch
            {
                ResourceBufforLoaded = false;
            }
        }
    }
}
