using System;
using AssemblyInfo;
using Norvinia.Integra.TELDEVIA;

namespace Examples
{
    /// <summary>
    /// Podkomendy części wołających coredll (stubs/coredll, out/libcoredll.so).
    /// </summary>
    static class CoreExamples
    {
        // backlight LEVEL
        public static int Backlight(string[] a)
        {
            byte level = byte.Parse(a[1]);
            Norvinia.Integra.TELDEVIA.Backlight.SetOnAc(level);
            Console.WriteLine("SetOnAc({0}): GetOnAc() = {1}", level, Norvinia.Integra.TELDEVIA.Backlight.GetOnAc());
            Norvinia.Integra.TELDEVIA.Backlight.SetOnBattery(level);
            Console.WriteLine("SetOnBattery({0}): GetOnBattery() = {1}", level, Norvinia.Integra.TELDEVIA.Backlight.GetOnBattery());
            Norvinia.Integra.TELDEVIA.Backlight.TurnOff();
            Console.WriteLine("TurnOff(): GetOnAc() = {0}", Norvinia.Integra.TELDEVIA.Backlight.GetOnAc());
            Norvinia.Integra.TELDEVIA.Backlight.TurnOn();
            Console.WriteLine("TurnOn(): GetOnAc() = {0}, GetOnBattery() = {1}",
                Norvinia.Integra.TELDEVIA.Backlight.GetOnAc(), Norvinia.Integra.TELDEVIA.Backlight.GetOnBattery());
            return 0;
        }

        // version FILE LOGFILE
        public static int NativeVersion(string[] a)
        {
            if (a.Length < 3)
            {
                Console.WriteLine("usage: version FILE LOGFILE");
                return 2;
            }
            Loger.ManiLoger.LogFile = new App.Logowarki.FileLoger(a[2]);
            var version = AssemblyAttributes.GetVersionFromNative(a[1]);
            Console.WriteLine("GetVersionFromNative({0}) = {1}", a[1], version == null ? "null" : version.ToString());
            return 0;
        }
    }
}
