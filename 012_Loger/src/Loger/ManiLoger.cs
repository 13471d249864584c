namespace Loger
{
    public static class ManiLoger
    {
        public static LogerBase LogFile = null;
    }
}
