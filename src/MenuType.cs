/// <summary>
/// Które itemy menu są widoczne.
/// </summary>
public enum MenuType
{
    MENU_NONE,
    MENU_MAIN,
    MENU_SETTINGS,
    MENU_HOWTOPLAY
}
