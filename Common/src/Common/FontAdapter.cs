using System.Drawing;

namespace Common
{
    /// <summary>
    /// Dopasowanie tekstu do szerokości: zmniejsza rozmiar czcionki aż do minSize, a gdy i tak się nie mieści, skraca tekst.
    /// </summary>
    public class FontAdapter
    {
        public string NewTxtValue;
        public float SizeFont;

        public void Calculate(Graphics g, Font font, int width, string txt, int minSize)
        {
            NewTxtValue = txt;
            for (SizeFont = font.Size; SizeFont > minSize; SizeFont--)
            {
                if (Fits(g, font, width))
                {
                    return;
                }
            }
            SizeFont = minSize;
            while (NewTxtValue.Length > 0 && !Fits(g, font, width))
            {
                NewTxtValue = NewTxtValue.Substring(0, NewTxtValue.Length - 1);
            }
        }

        private bool Fits(Graphics g, Font font, int width)
        {
            using (Font f = new Font(font.Name, SizeFont, font.Style))
            {
                return g.MeasureString(NewTxtValue, f).Width <= width;
            }
        }
    }
}
