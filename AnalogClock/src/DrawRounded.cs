/*
 * Draws the centre hub as a small black disc with a gray outline, and the disc's top-left corner
 * sits at the stored centre point.
 */
using System.Drawing;

namespace AnalogClock
{
    public class DrawRounded : HandDraw
    {
        public override void Paint(float thickness, double length, Color color, float radians, Graphics g, int num)
        {
        }

        public override void DrawCenter(Graphics g)
        {
            g.FillEllipse(new SolidBrush(Color.Black), XCenter, YCenter, 3, 3);
            g.DrawEllipse(new Pen(Color.Gray), XCenter, YCenter, 2, 2);
        }
    }
}
