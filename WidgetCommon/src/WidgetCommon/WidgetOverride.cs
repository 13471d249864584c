/*
 * Holds a widget with a position; SetLefPoz adds the leading digits of the widget's location to
 * Left.
 */
using System.Text.RegularExpressions;
using XMLSchema;

namespace WidgetCommon
{
    public class WidgetOverride
    {
        internal int Top;
        internal int Left;
        internal Widget Led;

        internal void SetLefPoz()
        {
            Match match = Regex.Match(Led.location, "\\d*");
            Left += int.Parse(match.Value);
        }
    }
}
