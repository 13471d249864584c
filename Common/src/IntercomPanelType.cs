/// <summary>
/// Rodzaj numeracji panelu (OBNOTO) w instalacji domofonowej, wyliczany z numeru pokoju.
/// </summary>
public enum IntercomPanelType
{
    Unknown,
    Dahua720,
    Dahua10
}
