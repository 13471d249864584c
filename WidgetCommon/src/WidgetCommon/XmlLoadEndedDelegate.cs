/*
 * Declares XmlLoadEndedDelegate, a callback type that takes no arguments and returns nothing.
 */
namespace WidgetCommon
{
    public delegate void XmlLoadEndedDelegate();
}
