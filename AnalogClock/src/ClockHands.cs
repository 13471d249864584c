/*
 * Forwards centre setup, hub drawing and hand painting to the single HandDraw style given at
 * construction, so the same calls draw whichever hand shape was chosen.
 */
using System.Drawing;

namespace AnalogClock
{
    public class ClockHands
    {
        private readonly HandDraw handDraw;

        internal ClockHands(HandDraw handDraw)
        {
            this.handDraw = handDraw;
        }

        public void DrawCenter(Graphics g)
        {
            handDraw.DrawCenter(g);
        }

        public void SetCenter(int xCenter, int yCenter, int pHeight)
        {
            handDraw.SetCenter(xCenter, yCenter, pHeight);
        }

        public void Paint(float fThickness, double fLength, Color color, float fRadians, Graphics g,
            int num)
        {
            // A null style makes painting a no-op; SetCenter and DrawCenter do not have this
            // check.
            if (handDraw == null)
            {
                return;
            }
            handDraw.Paint(fThickness, fLength, color, fRadians, g, num);
        }
    }
}
