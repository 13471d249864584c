/*
 * Loads a named sound into the player. The static ResourcesLoader, which must be set before any
 * load, resolves the name to a path, and the file's bytes become the new stream. A missing file
 * falls back to WarehouseRes by resource name.
 */
using System;
using System.IO;
using Common;
using Warehouse;

namespace AudioMixer.Sound.Functions
{
    public abstract class WavFileLoader : PhysicPlayer
    {
        internal string defaultResourceSoundName;
        private string lastResourcePth;

        public static ResourcesLoaderBase ResourcesLoader;

        public bool LoadFromFile()
        {
            return LoadFromFile(defaultResourceSoundName);
        }

        public bool LoadFromFile(string resourceName)
        {
            var fullpth = ResourcesLoader.GetSound(string.IsNullOrEmpty(resourceName)
                                                 ? defaultResourceSoundName
                                                 : resourceName);

            if (string.IsNullOrEmpty(fullpth))
            {
                return false;
            }

            // If the same path is already loaded, nothing is reread.
            if (!string.IsNullOrEmpty(lastResourcePth) && lastResourcePth.Equals(fullpth) && ResourceBufforLoaded)
            {
                return true;
            }

            // The path is recorded before the load, but a failed load is still retried next time
            // because ResourceBufforLoaded stays false.
            lastResourcePth = fullpth;
            if (!File.Exists(fullpth))
            {
                if (string.IsNullOrEmpty(resourceName))
                {
                    resourceName = defaultResourceSoundName;
                }

                // An empty name becomes the default here too, since this lookup needs a name
                // rather than a path.
                SetNewStream(new WarehouseRes().GetWavMemoryStream(resourceName));

                return true;
            }

            using (var fs = new FileStream(fullpth, FileMode.Open, FileAccess.Read))
            {
                var readBuff = new byte[fs.Length];
                fs.Read(readBuff, 0, (int)fs.Length);
                SetNewStream(new MemoryStream(readBuff));
            }
            return ResourceBufforLoaded;
        }
    }
}
