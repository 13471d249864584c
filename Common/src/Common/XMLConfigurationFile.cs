using System.IO;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// Plik konfiguracji XML: odczyt (null/default gdy pliku brak) i zapis obiektu T
    /// </summary>
    public static class XMLConfigurationFile
    {
        public static T Read<T>(string path)
        {
            if (!File.Exists(path))
            {
                return default(T);
            }
            using (var fs = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(fs);
            }
        }

        public static void Write<T>(T obj, string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            using (var fs = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(fs, obj);
            }
        }
    }
}
