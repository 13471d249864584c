using System.Drawing;

namespace WidgetCommon
{
    public static class DrawAlert
    {
        /// <summary>
        /// Wypisuje komunikaty wygaszacza, wiersz pod wierszem, na środku ekranu w×h.
        /// </summary>
        public static void Print(BuffMessagesSaver messagesSaver, Graphics g, Color color, int w, int h)
        {
            if (messagesSaver == null || messagesSaver.messages == null) return;
            using (Font font = new Font("Arial", 28, FontStyle.Bold, GraphicsUnit.Pixel))
            using (SolidBrush brush = new SolidBrush(color))
            {
                int lineH = font.Height + 4;
                int top = (h - lineH * messagesSaver.messages.Length) / 2;
                foreach (string txt in messagesSaver.messages)
                {
                    SizeF size = g.MeasureString(txt, font);
                    g.DrawString(txt, font, brush, (w - size.Width) / 2, top);
                    top += lineH;
                }
            }
        }
    }
}
