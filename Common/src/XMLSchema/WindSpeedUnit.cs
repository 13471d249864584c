namespace XMLSchema
{
    public enum WindSpeedUnit
    {
        MS,
        KPH,
        MPH,
        BFT,
        KN,
        Per_Hour
    }
}
