/*
 * Defines the screensaver type values 0 to 4 and the queue names that Message2P2 opens for alert
 * and status traffic.
 */
using OpenNETCF.WindowsCE.Messaging;
using DataParser;
using Common;

public enum EnumTypScrSaver
{
    ECONOMIC = 0,
    DIGITALCLOCK = 1,
    FOTOFRAME = 2,
    ANALOGCLOCK = 3,
    WEATHERCLOCK = 4,
}

public static class MsgSendConst
{
    public const string ScreensaverMessage = "ScreensaverMessage";
    public const string Reguest_STATUS = "Reguest_STATUS";
    public const string MSG_CA_STATUS = "MSG_CA_STATUS";
}
