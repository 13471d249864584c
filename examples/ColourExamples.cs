using System;
using System.Drawing;
using System.Windows.Forms;
using ColorPalette;

namespace Examples
{
    static class ColourExamples
    {
        // colour [R G B] [X Y]: Rainbow na cały ekran; po OK wypisuje to, co dostały jego delegaty.
        public static int Colour(string[] a)
        {
            Color color = a.Length >= 4 ? Color.FromArgb(int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3])) : Color.White;
            bool xy = a.Length == 3 || a.Length >= 6;
            int x = xy ? int.Parse(a[a.Length - 2]) : 0;
            int y = xy ? int.Parse(a[a.Length - 1]) : 0;
            var rainbow = new Rainbow(color, x, y);
            rainbow.Wybrano_Color_Proc = c => Console.WriteLine("colour " + c.R + " " + c.G + " " + c.B);
            rainbow.ReturnXYpos_Proc = (px, py) => Console.WriteLine("position " + px + " " + py);
            Application.Run(rainbow);
            return 0;
        }
    }
}
