/*
 * Holds one static logger slot, which stays null until code assigns it.
 */
namespace Loger
{
    public static class ManiLoger
    {
        public static App.Logowarki.LogerBase LogFile = null;
    }
}
