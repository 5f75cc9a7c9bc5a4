/// <summary>
/// Six store targets, with DefaultMarket at zero as the default.
/// </summary>
public enum Markets
{
    DefaultMarket,
    PlayStore,
    CafeBazaar,
    Myket,
    IranApps,
    AppStore
}
