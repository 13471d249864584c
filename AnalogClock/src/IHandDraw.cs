/*
 * Contract for a hand style: set the centre and height, paint one hand, and draw the hub.
 */
using System.Drawing;

namespace AnalogClock
{
    public interface IHandDraw
    {
        void SetCenter(int xCenter, int yCenter, int pHeight);
        void Paint(float thickness, double length, Color color, float radians, Graphics g, int num);
        void DrawCenter(Graphics g);
    }
}
