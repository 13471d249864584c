/*
 * Draws a clock hand as a filled six-point polygon: two points beside the centre, two behind it,
 * and a narrow tip out along the hand's angle. After the fill through GDI+, it traces the same
 * points again through the raw device context with the Antialiasing helper. The centre hub is
 * drawn the same way as in DrawRounded.
 */
using System;
using System.Drawing;

namespace AnalogClock
{
    public class DrawTrapeze : HandDraw
    {
        private readonly Common.Antialiasing _antialiasing;

        public DrawTrapeze()
        {
            _antialiasing = new Common.Antialiasing();
        }
        public override void Paint(float thickness, double length, Color color, float radians, Graphics g, int num)
        {
            // The tip radius is half the stored height scaled by length, and PHeight / 2 is
            // integer division. Example: PHeight 400 and length 0.8 give a = 160.
            float a = (int)((PHeight / 2) * length);
            // This equals 2√2·thickness, so the rear corners at ±135° lie 2·thickness behind the
            // centre and 2·thickness to each side, which squares off the tail. Example: thickness
            // 3 gives c ≈ 8.49.
            float c = (float)Math.Sqrt(4 * thickness * thickness + 4 * thickness * thickness);
            // Angles run clockwise from twelve o'clock because x adds sin and y subtracts cos in
            // screen coordinates, and every coordinate is truncated to int. With a = 160, the
            // ±0.023 rad spread puts the two tip points about 7 px apart.
            Point[] points =
                        {
                new Point(
                    (int) (XCenter + (thickness * 2)*Math.Sin(radians + Math.PI/2)),
                    (int) (YCenter - (thickness * 2)*Math.Cos(radians + Math.PI/2))
                    ),// start point of first line

                new Point(
                    (int) (XCenter + c*Math.Sin(radians + (3 * Math.PI/4))),
                    (int) (YCenter - c*Math.Cos(radians + (3 * Math.PI/4)))
                    ),// end point of first line (use as start point for line 2)

                new Point(
                    (int) (XCenter + c *Math.Sin(radians + ((5 * Math.PI)/4))),
                    (int) (YCenter - c*Math.Cos(radians + ((5 * Math.PI)/4)))
                    ),// end point of line 2 (use as start point for line 3)

                new Point(
                    (int) (XCenter + (thickness * 2) * Math.Sin(radians - Math.PI / 2)),
                    (int) (YCenter - (thickness * 2) * Math.Cos(radians - Math.PI / 2))
                    ),//start point of line 4

                new Point(
                    (int) (XCenter + a * Math.Sin(radians - 0.023)),
                    (int) (YCenter - a * Math.Cos(radians - 0.023))
                    ),// end point of line 4 (use as start point for line 5)

                new Point(
                    (int) (XCenter + a * Math.Sin(radians + 0.023)),
                    (int) (YCenter - a * Math.Cos(radians + 0.023))
                    ),// end point of line 5 (use as start point for line 6)

            };

            // The fill must happen before GetHdc, because the Graphics object cannot be drawn on
            // while its device context is held.
            using (var brush = new SolidBrush(color))
                g.FillPolygon(brush, points);
            DrawAntialiasingCircuit(g, points, Color.Black);
        }

        public override void DrawCenter(Graphics g)
        {
            g.FillEllipse(new SolidBrush(Color.Black), XCenter, YCenter, 3, 3);
            g.DrawEllipse(new Pen(Color.Gray), XCenter, YCenter, 2, 2);
        }

        /// <summary>
        /// Draws each edge in point order, and wrapping to index 0 joins the last tip point back to
        /// the first side point so the outline closes. The HDC is released only after every edge is
        /// drawn.
        /// </summary>
        private void DrawAntialiasingCircuit(Graphics g, Point[] points, Color color)
        {
            IntPtr hdc = g.GetHdc();
            _antialiasing.SetHDC(hdc);
            for (int i = 0; i < points.Length; i++)
            {
                int nextP = i + 1;
                if (nextP >= points.Length)
                {
                    nextP = 0;//пересчитать следующую точку
                }
                _antialiasing.DrawWuLine(points[i].X, points[i].Y, points[nextP].X, points[nextP].Y, color);
            }
            g.ReleaseHdc(hdc);
        }
    }
}
