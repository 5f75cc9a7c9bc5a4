/// <summary>
/// Three coin states on one line, with Dropped at zero as the default.
/// </summary>
public enum CoinState
{
    Dropped, Collected, InPool
}
