namespace App.Logowarki
{
    using System;
    using System.IO;

    /// <summary>
    /// Loger zapisujący linie do pliku (z rotacją co 10 MB z LogerBase).
    /// </summary>
    public class FileLoger : LogerBase
    {
        public FileLoger(String path)
        {
            logFilepath = path;
            LogerOnOff = true;
        }

        public FileLoger(String path, LogToOtherProceDelegate toOther) : this(path)
        {
            LogToOtherProce = toOther;
        }

        public override void WriteToFile(String tx)
        {
            if (!LogerOnOff)
                return;

            lock (logObject)
            {
                CheckLogsFile(logFilepath);
                using (streamWriter = new StreamWriter(logFilepath, true))
                {
                    streamWriter.WriteLine(InsertDateTime(tx));
                }
                streamWriter = null;
            }
        }

        public override void Debug(String tx)
        {
            WriteToFile(tx);
        }

        public override void LogAnyByCmd(String tx, DEBUG_SRC typ)
        {
            WriteToFile(tx);
            if (LogToOtherProce != null)
                LogToOtherProce(tx, typ);
        }

        public override void Send(Object obj, Exception se)
        {
            Send(obj, se, false);
        }

        public override void Send(Object obj, Exception se, Boolean skipTelnet)
        {
            WriteToFile(String.Format("{0}: {1}", obj == null ? "null" : obj.GetType().FullName, se));
        }
    }
}
