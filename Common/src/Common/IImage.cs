using System.Drawing;

namespace Common
{
    /// <summary>
    /// Obraz z fabryki obrazów (IImage Windows CE): jego rozmiar i rysowanie z kanałem alfa.
    /// </summary>
    public interface IImage
    {
        uint GetImageInfo(out ImageInfo info);
        uint Draw(Graphics g, Rectangle dstRect);
    }

    /// <summary>
    /// Rozmiar obrazu w pikselach.
    /// </summary>
    public struct ImageInfo
    {
        public uint Width;
        public uint Height;
    }

    /// <summary>
    /// Fabryka obrazów: wczytuje obraz z pliku.
    /// </summary>
    public interface IImagingFactory
    {
        uint CreateImageFromFile(string filename, out IImage image);
    }
}
