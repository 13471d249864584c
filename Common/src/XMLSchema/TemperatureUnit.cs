namespace XMLSchema
{
    public enum TemperatureUnit
    {
        Celcium,
        Fahrenheit
    }
}
