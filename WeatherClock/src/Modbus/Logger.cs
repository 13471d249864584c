namespace Modbus.Common.Logger
{
    /// <summary>
    /// Log przez plik logów ManiLoger.LogFile (gdy ustawiony)
    /// </summary>
    public static class Logger
    {
        public static void Log(string text)
        {
            if (Loger.ManiLoger.LogFile != null)
            {
                Loger.ManiLoger.LogFile.WriteToFile(text);
            }
        }
    }
}
