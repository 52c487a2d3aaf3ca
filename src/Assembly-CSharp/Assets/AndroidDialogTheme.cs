/// <summary>
/// Dialog themes: device default or Holo in dark or light, or traditional.
/// </summary>
public enum AndroidDialogTheme
{
    ThemeDeviceDefaultDark = 0,
    ThemeDeviceDefaultLight = 1,
    ThemeHoloDark = 2,
    ThemeHoloLight = 3,
    ThemeTraditional = 4,
}
