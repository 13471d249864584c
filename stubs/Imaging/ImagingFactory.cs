// Stand-in for the Windows CE imaging factory (COM class ImagingFactory, CLSID 327ABDA8-072B-11D3-9D7B-0000F81EF32E):
// CreateImageFromFile gives a Common.IImage over a System.Drawing.Bitmap, drawn with its alpha channel.
using System;
using System.Drawing;
using Common;

namespace Imaging
{
    public class ImagingFactory : IImagingFactory
    {
        public uint CreateImageFromFile(string filename, out IImage image)
        {
            try
            {
                image = new BitmapImage(new Bitmap(filename));
                return 0;
            }
            catch (Exception)
            {
                image = null;
                return 0x80004005; // E_FAIL
            }
        }
    }

    class BitmapImage : IImage
    {
        readonly Bitmap bitmap;

        internal BitmapImage(Bitmap bmp)
        {
            bitmap = bmp;
        }

        public uint GetImageInfo(out ImageInfo info)
        {
            info = new ImageInfo { Width = (uint)bitmap.Width, Height = (uint)bitmap.Height };
            return 0;
        }

        public uint Draw(Graphics g, Rectangle dstRect)
        {
            lock (bitmap)
            {
                g.DrawImage(bitmap, dstRect);
            }
            return 0;
        }
    }
}
