/// <summary>
/// Stan centrali alarmowej, przysyłany przez program panelu kolejką MSG_CA_STATUS.
/// </summary>
public class BufStatus
{
    public uint statStref;              //stan systemu: bity MEM_CYKL stanu stref
    public int termWygasStrCzu;         //Ticks, po którym ikona stanu systemu wygasa; 0 - nie wygasa
    public bool statAwarie;
    public bool flCzyCzuwaWszystko;
    public bool flCzyCosCzuwa;
    public bool sygIkoAlramWCzuCzesc;   //pokazuj awarie, gdy czuwa część stref
    public bool statSerwis;
    public int[] adrStref;
    public uint[] stanStref;
    public int[] adrWyjsc;
    public uint[] stanWyjsc;
    public int[] adrThermo;
    public uint[] stanThermo;

    public void SetStus(BufStatus bufStatus)
    {
        statStref = bufStatus.statStref;
        termWygasStrCzu = bufStatus.termWygasStrCzu;
        statAwarie = bufStatus.statAwarie;
        flCzyCzuwaWszystko = bufStatus.flCzyCzuwaWszystko;
        flCzyCosCzuwa = bufStatus.flCzyCosCzuwa;
        sygIkoAlramWCzuCzesc = bufStatus.sygIkoAlramWCzuCzesc;
        statSerwis = bufStatus.statSerwis;
        adrStref = bufStatus.adrStref;
        stanStref = bufStatus.stanStref;
        adrWyjsc = bufStatus.adrWyjsc;
        stanWyjsc = bufStatus.stanWyjsc;
        adrThermo = bufStatus.adrThermo;
        stanThermo = bufStatus.stanThermo;
    }
}

/// <summary>
/// Komunikaty (alerty) panelu dla wygaszacza, kolejką ScreensaverMessage.
/// </summary>
public class BuffMessagesSaver
{
    public string[] messages;
}
