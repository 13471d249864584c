using System;
using System.Drawing;

namespace Common
{
    /// <summary>
    /// Linie wygładzane algorytmem Wu, rysowane na grafice kontekstu HDC.
    /// </summary>
    public class Antialiasing
    {
        private IntPtr hdc;

        public void SetHDC(IntPtr _hdc)
        {
            hdc = _hdc;
        }

        public void DrawWuLine(int x0, int y0, int x1, int y1, Color color)
        {
            using (Graphics g = Graphics.FromHdc(hdc))
            {
                bool steep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);
                if (steep)
                {
                    Swap(ref x0, ref y0);
                    Swap(ref x1, ref y1);
                }
                if (x0 > x1)
                {
                    Swap(ref x0, ref x1);
                    Swap(ref y0, ref y1);
                }
                double gradient = x1 == x0 ? 0 : (double)(y1 - y0) / (x1 - x0);
                double y = y0;
                for (int x = x0; x <= x1; x++)
                {
                    int iy = (int)Math.Floor(y);
                    double f = y - iy;
                    Plot(g, steep, x, iy, 1 - f, color);
                    Plot(g, steep, x, iy + 1, f, color);
                    y += gradient;
                }
            }
        }

        private static void Plot(Graphics g, bool steep, int x, int y, double jasnosc, Color color)
        {
            int alpha = (int)(jasnosc * 255);
            if (alpha <= 0) return;
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, color)))
            {
                if (steep) g.FillRectangle(brush, y, x, 1, 1);
                else g.FillRectangle(brush, x, y, 1, 1);
            }
        }

        private static void Swap(ref int a, ref int b)
        {
            int t = a;
            a = b;
            b = t;
        }
    }
}
