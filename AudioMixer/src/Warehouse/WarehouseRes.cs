using System.IO;

namespace Warehouse
{
    /// <summary>
    /// Dźwięki zapisane w samym zestawie: nazwa "#Sounds.bright" to zasób "Sounds.bright".
    /// </summary>
    public class WarehouseRes
    {
        public MemoryStream GetWavMemoryStream(string name)
        {
            if (string.IsNullOrEmpty(name) || name[0] != '#')
            {
                return null;
            }
            using (var res = typeof(WarehouseRes).Assembly.GetManifestResourceStream(name.Substring(1)))
            {
                if (res == null)
                {
                    return null;
                }
                var ms = new MemoryStream();
                res.CopyTo(ms);
                return ms;
            }
        }
    }
}
