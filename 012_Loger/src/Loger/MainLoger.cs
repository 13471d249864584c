namespace Loger
{
  using App.Logowarki;

  public static class MainLoger
  {
    /// <summary>
    /// zapisuje informacje
    /// </summary>
    public static LogerBase LogFile;

    /// <summary>
    /// zapis gdy wystąpi nie spodziewany wyjątek
    /// </summary>
    public static LogerBase CatchErrors;
  }
}
