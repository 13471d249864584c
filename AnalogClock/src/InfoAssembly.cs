/*
 * Holds fixed descriptive metadata for this screen saver as public, mutable fields, including
 * whether it offers settings.
 */
namespace AnalogClock
{
    public class InfoAssembly
    {
        public string nazwa = "Analog Clock";
        public string opis = "ScreenSaver Analog Clock";
        public string version = "1.1.0";
        public EnumTypScrSaver typ = EnumTypScrSaver.ANALOGCLOCK;
        public bool setings = false;
    }
}
