/*
 * Abstract logger contract: subclasses implement the three output methods and can share the
 * timestamp prefix helper.
 */
namespace Loger
{
    public abstract class LogerBase
    {

        public abstract void WriteToFile(string tx);
        public abstract void Debug(string tx);
        public abstract void LogAnyByCmd(string tx, DEBUG_SRC typ);

        protected string InsertDateTime(string text)
        {
            // Result is the timestamp string, one space, then the text.
            return string.Format("{0} {1}", Const.DateFormats.UtcNowString(), text);
        }
    }
}
