// Stand-in for Microsoft.WindowsCE.Forms (.NET Compact Framework): the LOGFONT structure and
// its enums, with only the fields the panel's code sets. Nothing draws from it directly.
namespace Microsoft.WindowsCE.Forms
{
    public enum LogFontQuality
    {
        Default = 0,
        Draft = 1,
        NonAntiAliased = 3,
        AntiAliased = 4,
        ClearType = 5
    }

    public enum LogFontPitchAndFamily
    {
        Default = 0,
        Fixed = 1,
        Variable = 2
    }

    public class LogFont
    {
        public int Height;
        public int Escapement;
        public int Orientation;
        public LogFontQuality Quality;
        public LogFontPitchAndFamily PitchAndFamily;
        public string FaceName;
    }
}
