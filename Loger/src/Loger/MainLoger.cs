namespace Loger
{
  using App.Logowarki;

  public static class MainLoger
  {
    /// <summary>
    /// zapisuje informacje
    /// </summary>
    public static App.Logowarki.LogerBase LogFile;

    /// <summary>
    /// zapis gdy wystąpi nie spodziewany wyjątek
    /// </summary>
    public static App.Logowarki.LogerBase CatchErrors;
  }
}
