/*
 * Declares the callback signatures for position reports, colour selection and key presses.
 */
using System.Windows.Forms;
using System.Drawing;
using ColorPalette.Properties;
namespace ColorPalette
{
    public delegate void ReturnXYpos_Delegate(int x, int y);
    public delegate void Wybrano_Color_Delegate(Color color);
    public delegate void NacisnietoKlawisz_Delegate();
}
