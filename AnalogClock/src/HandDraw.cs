/*
 * This is the base for hand styles, which store the centre and height through SetCenter and read
 * them in Paint and DrawCenter. Until SetCenter is called, all three values are zero.
 */
using System.Drawing;
using Common;

namespace AnalogClock
{
    public abstract class HandDraw : IHandDraw
    {
        internal int XCenter, YCenter, PHeight;

        public abstract void Paint(float thickness, double length, Color color, float radians, Graphics g, int num);

        public abstract void DrawCenter(Graphics g);

        public void SetCenter(int xCenter, int yCenter, int pHeight)
        {
            XCenter = xCenter;
            YCenter = yCenter;
            PHeight = pHeight;
        }
    }
}
