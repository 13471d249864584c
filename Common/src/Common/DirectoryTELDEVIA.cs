using System.IO;

namespace Common
{
    /// <summary>
    /// Operacje na katalogach panelu
    /// </summary>
    public static class DirectoryTELDEVIA
    {
        /// <summary>
        /// tworzy katalog (razem z brakującymi katalogami nadrzędnymi)
        /// </summary>
        public static DirectoryInfo CreateDirectory(string path)
        {
            return Directory.CreateDirectory(path);
        }
    }
}
