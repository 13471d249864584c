/*
 * Declares the logging operations subclasses must supply and shares helpers for them: a UTC
 * timestamp prefix, and rotation that renames an oversized log file into numbered backups.
 * Subclasses keep the path, writer and lock object, and may forward entries to another process
 * through a delegate.
 */
namespace App.Logowarki
{
    using System;
    using System.Diagnostics;
    using System.IO;

    public abstract class LogerBase
    {
        protected LogerBase()
        {
        }

        protected String logFilepath = String.Empty;
        protected readonly Object logObject = new Object();
        protected StreamWriter streamWriter;

        public abstract void WriteToFile(String tx);

        public abstract void Debug(String tx);

        public abstract void LogAnyByCmd(String tx, DEBUG_SRC typ);

        public abstract void Send(Object obj, Exception se);

        public abstract void Send(Object obj, Exception se, Boolean skipTelnet);

        public Boolean LogerOnOff { get; set; }

        protected String InsertDateTime(String text)
        {
            return $"{Const.DateFormats.UtcNowString()} {text}";
        }

        protected void CheckLogsFile(String logPth)
        {
            var baseFn = Path.GetFileNameWithoutExtension(logPth);
            var dir = Path.GetDirectoryName(logPth);
            var info = new FileInfo(logPth);

            // Rotation runs only past 10,000,000 bytes; for example, app.log becomes app.0, the
            // old app.0 becomes app.1, and app.1 becomes app.2.
            if (info != null && info.Exists && info.Length > 10000000) // limit rozmiaru log pliku
            {
                var srcId = Path.Combine(dir, $"{baseFn}.2");
                var srcIdm1 = Path.Combine(dir, $"{baseFn}.1");
                var srcIdm2 = Path.Combine(dir, $"{baseFn}.0");
                // Shifting the oldest backup first keeps each newer one from being overwritten
                // before it moves.
                MoveFile(srcIdm1, srcId);
                MoveFile(srcIdm2, srcIdm1);
                MoveFile(logPth, srcIdm2);
            }
        }

        private void MoveFile(String src, String dst)
        {
            // File.Move throws when the destination exists, so it is deleted first; a missing
            // source is skipped.
            if (File.Exists(dst))
                File.Delete(dst);

            if (File.Exists(src))
                File.Move(src, dst);
        }

        public delegate void LogToOtherProceDelegate(String tx, DEBUG_SRC typ); // delegat do logowana do innego procesu np windowsform
        protected LogToOtherProceDelegate LogToOtherProce;
    }
}
