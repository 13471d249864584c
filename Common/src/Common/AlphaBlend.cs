using System.Drawing;

namespace Common
{
    public static class AlphaBlend
    {
        /// <summary>
        /// Rysuje obraz z kanałem alfa na tle w kolorze background, w punkcie (x, y).
        /// </summary>
        public static void DrawAlpha(Graphics g, IImage image, Color background, int x, int y)
        {
            ImageInfo info;
            image.GetImageInfo(out info);
            using (Bitmap bmp = new Bitmap((int)info.Width, (int)info.Height))
            {
                using (Graphics gBmp = Graphics.FromImage(bmp))
                {
                    gBmp.Clear(background);
                    image.Draw(gBmp, new Rectangle(0, 0, (int)info.Width, (int)info.Height));
                }
                g.DrawImage(bmp, x, y);
            }
        }
    }
}
