/*
 * Holds default values as public fields: a speed setting, and fixed name, description, version,
 * settings flag and screensaver-type metadata.
 */
using System;
namespace PhotoFrame
{
    public class ClassCFG
    {
        public int speed = 50;
    }

    public class InfoAssembly
    {
        public String nazwa = "Photo Frame";
        public string opis = "ScreenSaver Photo Frame";
        public string version = "1.5.0";
        public Boolean setings = true;
        public EnumTypScrSaver typ = EnumTypScrSaver.FOTOFRAME;
    }
}
