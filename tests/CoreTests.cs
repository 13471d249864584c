using System;
using System.Diagnostics;
using System.IO;
using AssemblyInfo;
using Norvinia.Integra.TELDEVIA;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Backlight and the native file version through the coredll stand-in (out/libcoredll.so).
    /// </summary>
    public class CoreTests
    {
        [Fact]
        public void BacklightKeepsFloorCachesBatteryAndRestoresOnlyAfterTurnOff()
        {
            Backlight.SetOnAc(200);
            Backlight.TurnOn();
            Assert.Equal(200, Backlight.GetOnAc());

            Backlight.SetOnAc(10);
            Assert.Equal(15, Backlight.GetOnAc());

            Backlight.SetOnBattery(40);
            Backlight.SetOnAc(100);
            Assert.Equal(40, Backlight.GetOnBattery());
            Assert.Equal(100, Backlight.GetOnAc());

            Backlight.TurnOff();
            Assert.Equal(0, Backlight.GetOnAc());
            Backlight.TurnOn();
            Assert.Equal(100, Backlight.GetOnAc());
            Assert.Equal(40, Backlight.GetOnBattery());

            Backlight.SetOnAc(50);
            Backlight.TurnOn();
            Assert.Equal(50, Backlight.GetOnAc());
        }

        [Fact]
        public void NativeVersionOfBuiltAssemblyAndMissingFile()
        {
            var log = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Loger.ManiLoger.LogFile = new App.Logowarki.FileLoger(log);
            var file = typeof(FactAttribute).Assembly.Location;
            var info = FileVersionInfo.GetVersionInfo(file);

            Assert.Equal(new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart),
                         AssemblyAttributes.GetVersionFromNative(file));
            Assert.Null(AssemblyAttributes.GetVersionFromNative(file + ".missing"));
            Assert.Contains("File no found", File.ReadAllText(log));
        }
    }
}
