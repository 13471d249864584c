using System.IO;

namespace Common
{
    /// <summary>
    /// Zasoby leżące w katalogu programu: nazwa "Sounds\ding.wav" to plik Sounds/ding.wav pod tym katalogiem,
    /// pełna ścieżka zostaje jak jest.
    /// </summary>
    public class FolderResourcesLoader : ResourcesLoaderBase
    {
        private readonly string folder;

        public FolderResourcesLoader(string folder)
        {
            this.folder = folder;
        }

        public override string GetSound(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            return Path.Combine(folder, name.Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
